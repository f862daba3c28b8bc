/*
 * Offers a C# context action for verbatim string literals under the caret or selection.
 * IsAvailableInternal finds the literal, stores it in a field and checks that it is verbatim. When
 * the action is chosen, ExecuteInternal only shows a message box.
 */
using System;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Daemon.ContextActions;
using JetBrains.ReSharper.Daemon.CSharp.ContextActions.Util;
using JetBrains.ReSharper.Psi.CSharp;
using JetBrains.ReSharper.Psi.CSharp.Tree;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.TextControl;
using JetBrains.UI.Shell;
using JetBrains.Util;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using SydeLor.RGreatEx.Common;
using SydeLor.RGreatEx.Utils.Services;
using System.Windows.Forms;

namespace SydeLor.RGreatEx.CSharp.ContextActions
{
    [ContextAction(Group = "C#", Name = "Convert to regular string", Description = "Converts verbatim string @\"\" to regular string \"\".", Priority = 15)]
    class ConvertVerbatimStringToRegular: OneItemContextActionBase
    {
        /// <summary>
        /// Reassigned on every availability check, so it is null whenever no literal expression is
        /// selected.
        /// </summary>
        private ILiteralExpression stringLiteral;
        public ConvertVerbatimStringToRegular(ISolution solution, ITextControl textControl)
            : base(solution, textControl)
        {
        }

        public override string Text
        {
            get { return SR.ConvertToRegularString; }
        }

        protected override bool IsAvailableInternal()
        {
            stringLiteral = Provider.GetSelectedElement<ILiteralExpression>(true, true);

            // The null check runs first, so the service lookup never receives null; a regular
            // literal returns false and hides the action.
            return stringLiteral != null && StringLiteralService.GetInstance(stringLiteral).IsVerbatimString(stringLiteral);
        }

        protected override void ExecuteInternal()
        {
            // Shows an informational box with one OK button and leaves the document text
            // unchanged.
            WindowUtil.ShowMessageBox(SR.IsNotAvailableInTheLightVersion, "RGreatEx Light", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
    }
}
