/*
 * Serves as the WinForms base for refactoring wizard pages. It stores the title and description,
 * exposes the control itself as the view, and gates the page through license validation in
 * Initialize. Subclasses raise ContinueEnabledChanged when their input changes and override Commit
 * to return the next page. Returning null from Commit means there is no following page.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using JetBrains.Application.Progress;
using JetBrains.DataFlow;
using JetBrains.UI.Interop;
using JetBrains.ReSharper.Refactorings.Workflow;

namespace SydeLor.RGreatEx.UI.Refactoring
{
  [DefaultProperty("Title")]
  public class RefactoringPageBase : UserControl, IRefactoringPage
  {
    private EventHandler continueEnabledChanged;

    private string title;

    private string description;

    /// <summary>
    /// Matches the designer size used by the derived pages.
    /// </summary>
    protected override System.Drawing.Size DefaultSize => new System.Drawing.Size(420, 340);

    [Category("RefactoringPage")]
    [DefaultValue("")]
    public string Title
    {
      get
      {
        return this.title;
      }
      set
      {
        this.title = value;
      }
    }

    [Category("RefactoringPage")]
    [DefaultValue("")]
    public string Description
    {
      get
      {
        return this.description;
      }
      set
      {
        this.description = value;
      }
    }

    [Browsable(false)]
    public virtual EitherControl View
    {
      get
      {
        return this;
      }
    }

    public bool IsBatchMode => false;

    /// <summary>
    /// Each access creates a new property holding the current Enabled value, so it is a snapshot
    /// rather than a live binding.
    /// </summary>
    [Browsable(false)]
    public virtual IProperty<bool> ContinueEnabled => new Property<bool>("ContinueEnabled", Enabled);

    public virtual bool Initialize(IProgressIndicator progressIndicator)
    {
      // Page enablement follows the license check. A failed check disables the page and makes
      // Initialize return false.
      Enabled = Components.LicenseManager.Instance.ValidateLicense();
      return Enabled;
    }

    [Browsable(false)]
    public event EventHandler ContinueEnabledChanged
    {
      // Synchronized accessors lock on the instance while subscribers are added or removed.
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        this.continueEnabledChanged += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        this.continueEnabledChanged -= value;
      }
    }

    protected void OnContinueEnabledChanged(EventArgs args)
    {
      // Raising with no subscribers does nothing.
      if (this.continueEnabledChanged != null)
        this.continueEnabledChanged(this, args);
    }

    public virtual bool RefreshContents(IProgressIndicator progressIndicator)
    {
      return true;
    }

    public virtual IRefactoringPage Commit(IProgressIndicator progressIndicator, CustomPageCommitFlags flags)
    {
      return null;
    }

    public virtual bool ConfirmBeforeShow()
    {
      return true;
    }
  }
}
