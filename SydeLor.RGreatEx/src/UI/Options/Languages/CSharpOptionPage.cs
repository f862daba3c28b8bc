/*
 * Options page for C# string warnings and resource-name suggestions, bound to the CSharpOptions
 * singleton. The constructor fills the combo boxes, InitializeUI copies stored values into the
 * controls when the dialog asks for the page, and PressOk writes them back and refreshes
 * highlightings. Combo selection is mapped by position in one direction and by item value in the
 * other, so item order and enum values must stay in step.
 */
using System.ComponentModel;
using System.Windows.Forms;
using JetBrains.UI.Options;
using SydeLor.RGreatEx.Common;
using SydeLor.RGreatEx.Options;
using SydeLor.RGreatEx.Options.Languages;
using SydeLor.RGreatEx.Resources;
using SR = SydeLor.RGreatEx.Resources.SR;
using SydeLor.RGreatEx.Services.PSI;

namespace SydeLor.RGreatEx.UI.Options.Languages
{
  [OptionsPage("SydeLor.RGreatEx.Options.Languages.CSharpOptions", TITLE, IMG,
    ParentId = "SydeLor.RGreatEx.Options.LocalizationOptions", SupportedEditions = new[] { "Csharp" }, Sequence = 1)]
  public partial class CSharpOptionPage : OptionPageBase
  {
    private const string TITLE = "C#";
    private const string IMG = "CSharp.png";

    private TextBox txtUserTemplate;
    private CheckBox chkSuppressMoveStringWarning;
    private CheckBox chkSuppressUseResourceWarning;
    private ComboBox cmbSuppressUseResourceWarning;
    private ComboBox cmbSuppressMoveStringWarning;
    private ComboBox cmbSuggestions;
    private TextBox textBox1;

    private System.ComponentModel.IContainer components = null;

    public CSharpOptionPage(IOptionsDialog dialog)
      : base(dialog, "SydeLor.RGreatEx.Options.Languages.CSharpOptions")
    {
      InitializeComponent();
      // Items are added in the order of the enums' underlying values because InitializeUI selects
      // by casting the enum to an index: the item added second must belong to the member whose
      // value is 1, or the wrong entry is shown.
      cmbSuppressMoveStringWarning.Items.Add(new ComboBoxItem<StringKind>(SR.RegularString, StringKind.Regular));
      cmbSuppressMoveStringWarning.Items.Add(new ComboBoxItem<StringKind>(SR.VerbatimString, StringKind.Verbatim));
      cmbSuppressUseResourceWarning.Items.Add(new ComboBoxItem<StringKind>(SR.RegularString, StringKind.Regular));
      cmbSuppressUseResourceWarning.Items.Add(new ComboBoxItem<StringKind>(SR.VerbatimString, StringKind.Verbatim));
      cmbSuggestions.Items.Add(new ComboBoxItem<SuggestionsKind>(SR.Smart, SuggestionsKind.Smart));
      cmbSuggestions.Items.Add(new ComboBoxItem<SuggestionsKind>(SR.UserTemplate, SuggestionsKind.UserTemplate));
      cmbSuggestions.Items.Add(new ComboBoxItem<SuggestionsKind>(SR.Shortest, SuggestionsKind.Shortest));
      cmbSuggestions.Items.Add(new ComboBoxItem<SuggestionsKind>(SR.Longest, SuggestionsKind.Longest));
    }

    protected override void InitializeUI()
    {
      base.InitializeUI();
      chkSuppressMoveStringWarning.Checked = CSharpOptions.Instance.SuppressMoveStringWarning;
      // An enum value with no matching item makes the SelectedIndex setter throw
      // ArgumentOutOfRangeException.
      cmbSuppressMoveStringWarning.SelectedIndex = (int) CSharpOptions.Instance.SuppressMoveStringWarningFor;
      chkSuppressUseResourceWarning.Checked = CSharpOptions.Instance.SuppressUseResourceWarning;
      cmbSuppressUseResourceWarning.SelectedIndex = (int) CSharpOptions.Instance.SuppressUseResourceWarningFor;
      cmbSuggestions.SelectedIndex = (int) CSharpOptions.Instance.SuggestionsKind;
      txtUserTemplate.Text = CSharpOptions.Instance.SuggestionUserTemplate;
    }

    protected override bool PressOk()
    {
      CSharpOptions.Instance.SuppressMoveStringWarning = chkSuppressMoveStringWarning.Checked;
      // SelectedItem is cast back to the item type to read its Value, so saving does not depend on
      // positions; it relies on InitializeUI having selected an item.
      CSharpOptions.Instance.SuppressMoveStringWarningFor =
        ((ComboBoxItem<StringKind>) cmbSuppressMoveStringWarning.SelectedItem).Value;
      CSharpOptions.Instance.SuppressUseResourceWarning = chkSuppressUseResourceWarning.Checked;
      CSharpOptions.Instance.SuppressUseResourceWarningFor =
        ((ComboBoxItem<StringKind>) cmbSuppressUseResourceWarning.SelectedItem).Value;
      CSharpOptions.Instance.SuggestionsKind = ((ComboBoxItem<SuggestionsKind>) cmbSuggestions.SelectedItem).Value;
      CSharpOptions.Instance.SuggestionUserTemplate = txtUserTemplate.Text;
      // Runs after all values are stored, so re-highlighting sees the new suppression settings.
      RefreshHighlightings();
      return base.PressOk();
    }

  }
}
