/*
 * Wizard page of the translate-resource-entry refactoring. Initialize adds the only translation
 * service and selects it. That selection fills the source-language list, and choosing a source
 * language in turn fills the target-language list, so all three combo boxes depend on one another
 * in that order. The Translate button runs the service under a read lock as a wizard task and
 * writes the result into the text box. Its TextChanged handler greys out text equal to the
 * original value. Commit copies the box's text into the workflow.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using JetBrains.Application;
using JetBrains.Application.Communication;
using JetBrains.Application.Progress;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Refactorings.Workflow;
using JetBrains.ReSharper.Refactorings.Workflow.WinForms;
using JetBrains.UI.Application.Progress;
using JetBrains.Util;
using SydeLor.RGreatEx.i18n.XmlResource.Aspx;
using SydeLor.RGreatEx.Refactoring.Resources;
using SydeLor.RGreatEx.Services.Translation;
using SydeLor.RGreatEx.Utils;

namespace SydeLor.RGreatEx.UI.Refactoring.Translate
{
    public partial class InitialPage : RefactoringPageBase
    {
        private readonly TranslateResourceEntryWorkflow workflow;

        public InitialPage(TranslateResourceEntryWorkflow workflow)
        {
            InitializeComponent();
            this.workflow = workflow;
        }

        private TranslationService CurrentTranslareService
        {
            // Assumes an item is selected; with no selection the cast yields null and reading
            // Value fails.
            get { return ((ComboBoxItem<TranslationService>)cmbTranslationService.SelectedItem).Value; }
        }

        private CultureInfo CultureFrom
        {
            get { return ((ComboBoxItem<CultureInfo>)cmbLanguageFrom.SelectedItem).Value; }
        }

        private CultureInfo CultureTo
        {
            get { return ((ComboBoxItem<CultureInfo>)cmbLanguageTo.SelectedItem).Value; }
        }

        public override bool Initialize(IProgressIndicator progressIndicator)
        {
            // Only the Google service is offered.
            GoogleTranslationService service = new GoogleTranslationService();
            cmbTranslationService.Items.Add(new ComboBoxItem<TranslationService>(service.Name, service));
            // Setting the index raises SelectedIndexChanged, which fills both language lists
            // through the handlers below.
            cmbTranslationService.SelectedIndex = 0;
            // Prefilled with the untranslated value, which IsValueTranslated treats as not
            // translated, so it shows in grey.
            txtTranslatedText.Text = workflow.Entry.Value;
            btnTranslate.Select();
            btnTranslate.Focus();
            return true;
        }

        public override bool ConfirmBeforeShow()
        {
            return true;
        }

        public override bool RefreshContents(IProgressIndicator progressIndicator)
        {
            // The page stays usable only while both the source and the target resources are valid.
            return workflow.SourceResource.IsValid() && workflow.TargetResource.IsValid();
        }

        public override IRefactoringPage Commit(IProgressIndicator progressIndicator, CustomPageCommitFlags flags)
        {
            // The text box content, edited or not, becomes the translated value; null is returned
            // in place of a next page.
            workflow.TranslatedValue = txtTranslatedText.Text;
            return null;
        }

        private void OnBtnTranslateClick(object sender, EventArgs e)
        {
            // Queued under the name "Translate.RunTranslation" so that RunTranslation runs while a
            // read lock is held.
            Shell.Instance.Invocator.ExecuteOrQueueReadLock("Translate.RunTranslation", RunTranslation);
        }

        private void RunTranslation()
        {
            // The cast requires the page to be hosted in a RefactoringWizardForm.
            ITaskExecutor executor = ((RefactoringWizardForm)TopLevelControl).CreateTaskExecutor(default(TaskThreadAffinity));
            executor.ExecuteTask(workflow.Title, default(TaskCancelable), progress =>
            {
                try
                {
                    progress.TaskName = workflow.Title;
                    // The task reports a single unit of work.
                    progress.Start(1);
                    // Only web-based services get the proxy from the saved proxy settings.
                    WebTranslationService webService = CurrentTranslareService as WebTranslationService;
                    if (webService != null)
                    {
                        ProxySettings settings = ProxySettingsUtil.LoadSettings();
                        webService.WebProxy = settings.Proxy;
                    }
                    // Assigning the result raises TextChanged, which recolors the text and updates
                    // the continue state.
                    txtTranslatedText.Text = CurrentTranslareService.Translate(workflow.Entry.Value, CultureFrom, CultureTo, progress);
                }
                catch (Exception ex)
                {
                    // Any failure, including a failed web call, is shown as an error box titled
                    // with the workflow title; finally stops progress either way.
                    JetBrains.Util.MessageBox.ShowError(ex.Message, workflow.Title);
                }
                finally
                {
                    progress.Stop();
                }
            });
        }

        private void OnTranslationServiceChanged(object sender, EventArgs e)
        {
            // The proxy link is enabled only for web services.
            lnkProxySettings.Enabled = CurrentTranslareService is WebTranslationService;
            cmbLanguageFrom.Items.Clear();
            foreach (string language in CurrentTranslareService.SourceLanguages)
            {
                try
                {
                    // Language codes that CultureInfo cannot resolve throw; they are logged and
                    // skipped instead of aborting the list.
                    CultureInfo culture = CultureInfo.GetCultureInfo(language);
                    cmbLanguageFrom.Items.Add(new ComboBoxItem<CultureInfo>(culture.DisplayName, culture));
                }
                catch (Exception ex)
                {
                    Logger.LogExceptionSilently(ex);
                }
            }
            // If no language could be added, nothing is selected, and the target list is not
            // refilled.
            if (cmbLanguageFrom.Items.Count > 0)
            {
                // The source resource's culture, using a web-project flag taken from the target
                // resource's project, is mapped to a service language; null means there is no
                // match, and the first entry is used.
                string sourceLanguage = CurrentTranslareService.GetSourceLanguage(
                    workflow.SourceResource.GetCultureInfo(AspxResxFileProvider.CheckProjectIsWeb(workflow.TargetResource.ProjectFile.GetProject())));
                if (sourceLanguage == null)
                    cmbLanguageFrom.SelectedIndex = 0;
                else
                {
                    try
                    {
                        CultureInfo culture = CultureInfo.GetCultureInfo(sourceLanguage);
                        // The setter looks the new item up in Items, so an entry is selected only
                        // if ComboBoxItem equality matches it.
                        cmbLanguageFrom.SelectedItem = new ComboBoxItem<CultureInfo>(culture.DisplayName, culture);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogExceptionSilently(ex);
                        cmbLanguageFrom.SelectedIndex = 0;
                    }
                }
            }
        }

        private void OnLanguageFromChanged(object sender, EventArgs e)
        {
            cmbLanguageTo.Items.Clear();
            // Targets are keyed by the source culture's name; a null entry becomes an empty list,
            // which leaves the target box empty.
            ICollection<string> targetLanguages = CurrentTranslareService.TargetLanguages[CultureFrom.Name] ?? EmptyArray<string>.Instance;
            foreach (string language in targetLanguages)
            {
                try
                {
                    CultureInfo culture = CultureInfo.GetCultureInfo(language);
                    cmbLanguageTo.Items.Add(new ComboBoxItem<CultureInfo>(culture.DisplayName, culture));
                }
                catch (Exception ex)
                {
                    Logger.LogExceptionSilently(ex);
                }
            }
            if (cmbLanguageTo.Items.Count > 0)
            {
                // Same pattern as the source side: the target resource's culture picks the default
                // target, and the first entry is the fallback.
                string targetLanguage = CurrentTranslareService.GetTargetLanguage(CultureFrom.Name,
                    workflow.TargetResource.GetCultureInfo(AspxResxFileProvider.CheckProjectIsWeb(workflow.TargetResource.ProjectFile.GetProject())));
                if (targetLanguage == null)
                    cmbLanguageTo.SelectedIndex = 0;
                else
                {
                    try
                    {
                        CultureInfo culture = CultureInfo.GetCultureInfo(targetLanguage);
                        cmbLanguageTo.SelectedItem = new ComboBoxItem<CultureInfo>(culture.DisplayName, culture);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogExceptionSilently(ex);
                        cmbLanguageTo.SelectedIndex = 0;
                    }
                }
            }
        }

        private void OnTranslatedTextChanged(object sender, EventArgs e)
        {
            // For example, if the entry's value is "Save", the box stays grey until its text
            // differs from "Save", then it switches to the normal text color.
            if (IsValueTranslated(txtTranslatedText.Text))
                txtTranslatedText.ForeColor = SystemColors.ControlText;
            else
                txtTranslatedText.ForeColor = SystemColors.GrayText;
            // Lets the wizard re-check whether Continue should be enabled.
            OnContinueEnabledChanged(EventArgs.Empty);
        }

        private bool IsValueTranslated(string value)
        {
            // Plain ordinal comparison, so any change, even whitespace, counts as translated.
            return value != workflow.Entry.Value;
        }

        private void OnLnkProxySettingsLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
        }
    }
}
