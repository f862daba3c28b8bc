/*
 * Offers a context action on a selected string literal whose value is a line-break sequence that
 * System.Environment.NewLine contains. Availability is decided under a read lock, and executing
 * the action only shows an informational message box without editing the literal.
 */
using System;
using System.Windows.Forms;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Daemon.ContextActions;
using JetBrains.ReSharper.Daemon.CSharp.ContextActions.Util;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.CSharp.Tree;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.TextControl;
using JetBrains.Shell;
using JetBrains.UI.Shell;
using SydeLor.RGreatEx.Common;
using SydeLor.RGreatEx.Options.Languages;
using SydeLor.RGreatEx.Utils;
using SydeLor.RGreatEx.Utils.Services;

namespace SydeLor.RGreatEx.CSharp.ContextActions
{
  [ContextAction(Group = "C#", Name = "Use System.Environment.NewLine",
    Description = "Use System.Environment.NewLine instead of \"\\n\", \"\\r\" or \"\\r\\n\" literal.",
    Priority = 20)]
  internal class UseEnvironmentNewLine : OneItemContextActionBase
  {
    /// <summary>
    /// Written by each availability check and left holding the last selected literal, or null.
    /// </summary>
    private IExpression stringLiteral;

    public UseEnvironmentNewLine(ISolution solution, ITextControl textControl) :
      base(solution, textControl)
    {
    }

    public override string Text => SR.UseEnvironmentNewLine;

    protected override bool IsAvailableInternal()
    {
      using (ReadLockCookie.Create())
      {
        stringLiteral = GetSelectedString();
        if (stringLiteral != null)
        {
          var stringService = StringLiteralService.GetInstance(stringLiteral);
          // Empty strings are excluded because every string contains the empty string, so the
          // Contains test below would always pass.
          if (!stringService.IsConstantExpression(stringLiteral) && !stringService.IsEmptyString(stringLiteral))
          {
            var value = stringService.GetValueSafety(stringLiteral);
            if (value != null)
              return System.Environment.NewLine.Contains(value);
          }
        }
        return false;
      }
    }

    private IExpression GetSelectedString()
    {
      return Provider.GetSelectedElement<ILiteralExpression>(true, true);
    }

    protected override void ExecuteInternal()
    {
      WindowUtil.ShowMessageBox(SR.IsNotAvailableInTheLightVersion, "RGreatEx Light", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
    }
  }
}
