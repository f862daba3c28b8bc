/*
 * Offers a VB context action on an empty string literal outside constant expressions; its menu
 * text is built from the System.String.Empty name, but running it only shows a message box and
 * leaves the code unchanged.
 */
using JetBrains.ActionManagement;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Daemon.ContextActions;
using JetBrains.ReSharper.Daemon.VB.ContextActions.Util;
using JetBrains.ReSharper.Psi.VB.Tree;
using JetBrains.ReSharper.TextControl;
using JetBrains.Shell;
using JetBrains.UI.Shell;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using SydeLor.RGreatEx.Common;
using SydeLor.RGreatEx.Utils.Services;
using System;
using System.Windows.Forms;

namespace SydeLor.RGreatEx.VB.ContextActions {
    [ContextAction(Group = "VB", Name = "Use System.String.Empty", Description = "Use System.String.Empty instead of \"\" literal.", Priority = 20)]
    internal class UseStringEmpty : OneItemContextActionBase {
        private const string Exprassion = "System.String.Empty";
        /// <summary>
        /// Set on each availability check, and stays null when no literal expression is selected.
        /// </summary>
        private IExpression _stringLiteral;

        public UseStringEmpty(ISolution solution, ITextControl textControl) : base(solution, textControl) {
        }

        public override string Text => SR.UseStringEmptyFormat (GetExperssion ());

        protected override bool IsAvailableInternal() {
            // The syntax tree is read under a read lock, so the literal is inspected only while
            // the lock is held.
            using (ReadLockCookie.Create()) {
                _stringLiteral = GetSelectedString();

			    if (_stringLiteral != null) {
				    var stringLiteralService = StringLiteralService.GetInstance(_stringLiteral);
				    // Constant expressions are excluded because System.String.Empty is a read-only
				    // field rather than a constant, so it cannot stand in a constant context.
				    return stringLiteralService.IsEmptyString(_stringLiteral) && !stringLiteralService.IsConstantExpression(_stringLiteral);
			    }
			    return false;
            }
        }        

        protected IExpression GetSelectedString() {
		    return Provider.GetSelectedElement<ILiteralExpression>(true, true);
	    }

        protected override void ExecuteInternal() {
            // Execution edits nothing and only displays this notice.
            WindowUtil.ShowMessageBox(SR.IsNotAvailableInTheLightVersion, "RGreatEx Light", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
	    }

        private static string GetExperssion() {
		    return Exprassion;
	    }
    }
}
