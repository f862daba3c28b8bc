/*
 * Offers a context action on a selected empty string literal. Its caption names either the string
 * keyword form or the full System.String form, depending on a shared option. As with the new-line
 * action, availability is checked under a read lock and executing only shows a message box.
 */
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
  [ContextAction(Group = "C#", Name = "Use System.String.Empty",
    Description = "Use System.String.Empty instead of empty string literal.",
    Priority = 20)]
  internal class UseStringEmpty : OneItemContextActionBase
  {
    private const string UsedClassName = "System.String.Empty";
    private const string UsedKeyWord = "string.Empty";
    /// <summary>
    /// Written by each availability check and not read anywhere else in this class.
    /// </summary>
    private IExpression stringLiteral;

    public UseStringEmpty(ISolution solution, ITextControl textControl) :
      base(solution, textControl)
    {
    }

    /// <summary>
    /// Built on each read, so a changed UseKeywordsWherePossible option shows up in the caption
    /// without recreating the action.
    /// </summary>
    public override string Text => SR.UseStringEmptyFormat(GetExperssion());

    protected override bool IsAvailableInternal()
    {
      using (ReadLockCookie.Create())
      {
        stringLiteral = GetSelectedString();
        if (stringLiteral == null) return false;
        var stringService = StringLiteralService.GetInstance(stringLiteral);
        // Both conditions must hold: a non-empty literal, or one the service reports as a constant
        // expression, makes the action unavailable.
        return stringService.IsEmptyString(stringLiteral) && !stringService.IsConstantExpression(stringLiteral);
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

    private static string GetExperssion()
    {
      return CommonOptions.Instance.UseKeywordsWherePossible ? UsedKeyWord : UsedClassName;
    }
  }
}
