/*
 * Supplies default IHighlighting behaviour that hides the highlighting: DO_NOT_SHOW severity,
 * empty tooltip, no stripe colour, zero navigation offset, and IsValid always true. Subclasses
 * must supply Range and override Severity and ToolTip to make anything appear. ErrorStripeToolTip
 * returns ToolTip, so overriding ToolTip changes both texts.
 */
using System.Drawing;
using JetBrains.DocumentModel;
using JetBrains.ReSharper.Daemon;

namespace SydeLor.RGreatEx.Stages
{
  public abstract class HighlightingBase : IHighlighting
  {
    public virtual Color ColorOnStripe
    {
      get
      {
        return Color.Empty;
      }
    }

    public abstract DocumentRange Range { get; }

    /// <inheritdoc />
    public virtual Severity Severity { get { return Severity.DO_NOT_SHOW; } }

    public virtual bool ShowToolTipInStatusBar { get { return true; } }

    public virtual string ErrorStripeToolTip
    {
      get
      {
        return ToolTip;
      }
    }

    public virtual int NavigationOffsetPatch
    {
      get
      {
        return 0;
      }
    }

    public virtual bool IsValid()
    {
      return true;
    }

    /// <inheritdoc />
    public virtual string ToolTip
    {
      get { return string.Empty; }
    }
  }
}
