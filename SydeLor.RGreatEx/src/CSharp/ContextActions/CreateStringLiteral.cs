/*
 * Offers a context action only while the editor selection is a valid, non-empty range, and running
 * it shows an informational message box rather than editing text. A helper builds a C# string
 * literal, choosing verbatim or regular form.
 */
using SydeLor.RGreatEx.Common;
using SydeLor.RGreatEx.Common.Util.CSharp;
using JetBrains.UI.Shell;
using JetBrains.Util;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.TextControl;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Daemon.ContextActions;
using JetBrains.ReSharper.Daemon.CSharp.ContextActions.Util;
using System.Windows.Forms;

namespace SydeLor.RGreatEx.CSharp.ContextActions
{
  [ContextAction(Group = "C#", Name = @"Surround with """"", Description = "Creates string literal of selection text.")]
  internal class CreateStringLiteral : OneItemContextActionBase
  {
    public CreateStringLiteral(ISolution solution, ITextControl textControl)
    : base(solution, textControl)
    {
    }

    public override string Text
    {
      get
      {
        return SR.CreateStringLiteral;
      }
    }

    protected override bool IsAvailableInternal()
    {
      // The check uses the selected range, not the caret position, so a caret with nothing
      // selected hides the action.
      return IsValidRange(this.Provider.SelectedRange);
    }

    private static bool IsValidRange(TextRange range)
    {
      // A valid range can still have zero length, so both conditions are required.
      return range.IsValid() && !range.IsEmpty;
    }

    protected override void ExecuteInternal()
    {
      WindowUtil.ShowMessageBox(SR.IsNotAvailableInTheLightVersion, "RGreatEx Light", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
    }

    private static string GetStringLiteral(string text)
    {
      // Null or empty text yields the two-quote empty literal.
      if (string.IsNullOrEmpty(text))
        return @"""""";

      // Text containing a carriage return or line feed becomes an @-prefixed verbatim literal, and
      // any other text becomes a regular quoted literal.
      if (text.Contains("\r") || text.Contains("\n"))
        return string.Format("@\"{0}\"", StringLiteralConverter.EscapeToVerbatim(text));

      return string.Format("\"{0}\"", StringLiteralConverter.EscapeToRegular(text));
    }
  }
}
