/*
 * Base wizard page for the refactoring workflow: a user control implementing the custom page
 * contract with permissive defaults, title and description properties and a continue-enabled
 * event. Its size is written to the global settings table on every resize and read back when a
 * subclass calls RestoreSavedSize, both only while the save-window-size option is on. Any settings
 * or conversion error is logged and swallowed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JetBrains.ReSharper.Refactorings.Workflow;
using JetBrains.Shell;
using JetBrains.Shell.Progress;
using JetBrains.Util;

namespace SydeLor.RGreatEx.UI.Refactoring
{
  [DefaultProperty("Title")]
  public class CustomPageBase : UserControl, ICustomPage
  {
    private static readonly SizeConverter SizeConverter = new SizeConverter();

    private string description;

    private string title;

    protected override Size DefaultSize
    {
      get { return new Size(420, 340); }
    }

    /// <summary>
    /// Example: for the SecondPage type this yields the key
    /// "SydeLor.RGreatEx.UI.Refactoring.MoveStringToResource.FromEditor.SecondPage.Size".
    /// </summary>
    private string SizeSettingName
    {
      get
      {
        // Keyed by the runtime type of UI, so each derived page keeps its own size, and a subclass
        // that overrides UI changes the key.
        return string.Format("{0}.Size", UI.GetType().FullName);
      }
    }

    [DefaultValue("")]
    [Category("CustomPage")]
    public string Title
    {
      get { return title; }
      set { title = value; }
    }

    [DefaultValue("")]
    [Category("CustomPage")]
    public string Description
    {
      get { return description; }
      set { description = value; }
    }

    [Browsable(false)]
    public virtual Control UI
    {
      get { return this; }
    }

    [Browsable(false)]
    public virtual bool ContinueEnabled
    {
      get { return Enabled; }
    }

    [Browsable(false)]
    public event EventHandler ContinueEnabledChanged;

    /// <summary>
    /// Returns Enabled, so a disabled page reports that initialization failed.
    /// </summary>
    public virtual bool Initialize(IProgressIndicator progressIndicator)
    {
      return Enabled;
    }

    public virtual bool ConfirmBeforeShow()
    {
      return true;
    }

    public virtual bool RefreshContents(IProgressIndicator progressIndicator)
    {
      return true;
    }

    public virtual ICustomPage Commit(IProgressIndicator progressIndicator, CustomPageCommitFlags flags)
    {
      return null;
    }

    protected void OnContinueEnabledChanged(EventArgs args)
    {
      if (ContinueEnabledChanged != null)
        ContinueEnabledChanged(this, args);
    }

    /// <summary>
    /// SaveSize runs before the base handler, and also for size changes made by InitializeComponent
    /// or by RestoreSavedSize itself, which then writes back the value it just read.
    /// </summary>
    protected override void OnSizeChanged(EventArgs e)
    {
      SaveSize();

      base.OnSizeChanged(e);      
    }

    private void SaveSize()
    {
      try
      {
        if (RGreatEx.Options.LocalizationOptions.Instance.SaveWindowsSize)
          GlobalSettingsTable.Instance.SetString(SizeSettingName, SizeConverter.ConvertToInvariantString(Size));
      }
      catch (Exception e)
      {
        Logger.LogExceptionSilently(e);
      }
    }

    protected void RestoreSavedSize()
    {
      try
      {
        if (RGreatEx.Options.LocalizationOptions.Instance.SaveWindowsSize)
        {
          // The current Size is passed as the default, so when nothing is stored the page is set
          // to its own size and stays unchanged.
          var value = GlobalSettingsTable.Instance.GetString(SizeSettingName, SizeConverter.ConvertToInvariantString(Size));

          Size = (Size)SizeConverter.ConvertFromInvariantString(value);
        }
      }
      catch (Exception e)
      {
        // A stored string that cannot be converted ends up here, leaving the size as it was.
        Logger.LogExceptionSilently(e);
      }
    }
  }
}
