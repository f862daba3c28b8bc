/*
 * Base for options pages that adapts the dialog's page interface to overridable members. Each
 * interface call forwards to a protected virtual member whose default does nothing or returns
 * true.
 */
using System.ComponentModel;
using System.Windows.Forms;
using JetBrains.ReSharper;
using JetBrains.UI.Options;
using SydeLor.RGreatEx.Utils;

namespace SydeLor.RGreatEx.UI.Options
{
  public class OptionPageBase : UserControl, IOptionsPage
  {
    private readonly IOptionsDialog optionsDialog_;
    private readonly string id_;

    public OptionPageBase()
    {
    }

    public OptionPageBase(IOptionsDialog dialog, string id)
      : this()
    {
      optionsDialog_ = dialog;
      id_ = id;
    }

    [Browsable(false)]
    public IOptionsDialog OptionsDialog
    {
      get { return optionsDialog_; }
    }

    Control IOptionsPage.Control
    {
      get
      {
        // Runs each time the dialog requests the control, so stored values are reloaded into it
        // before display.
        InitializeUI();
        return this;
      }
    }

    public virtual string Id
    {
      get { return id_; }
    }

    protected virtual void InitializeUI()
    {
    }

    void IOptionsPage.OnActivated(bool activated)
    {
      Activated(activated);
    }

    bool IOptionsPage.ValidatePage()
    {
      return OnValidatePage();
    }

    bool IOptionsPage.OnOk()
    {
      return PressOk();
    }

    protected virtual void Activated(bool activated)
    {
    }

    protected virtual bool OnValidatePage()
    {
      return true;
    }

    protected virtual bool PressOk()
    {
      return true;
    }

    protected void RefreshHighlightings()
    {
      // Highlighting is refreshed only when the dialog's data context holds a solution, so saving
      // with none open simply skips the refresh.
      if (OptionsDialog.DataContext.CheckAllNotNull(DataConstants.SOLUTION))
        PsiUtil.RefreshHighlightings(OptionsDialog.DataContext.GetData(DataConstants.SOLUTION));
    }
  }
}
