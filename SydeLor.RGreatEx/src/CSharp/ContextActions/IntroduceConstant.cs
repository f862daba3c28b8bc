/*
 * Offers a C# context action on a selected compile-time constant expression that does not sit
 * inside a constant declaration. The availability check also runs the language's
 * introduce-variable CheckExpression on it. Running the action only shows a message box and does
 * not edit code.
 */
using System;
using SydeLor.RGreatEx.Common;
using JetBrains.ProjectModel;
using System.Windows.Forms;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Psi.CSharp.Tree;
using JetBrains.UI.Shell;
using JetBrains.ReSharper.TextControl;
using JetBrains.ReSharper.Daemon.CSharp.ContextActions.Util;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Refactorings.Common;
using JetBrains.ReSharper.Refactorings.IntroduceVariable;

namespace SydeLor.RGreatEx.CSharp.ContextActions
{
	[ContextAction(
		 Group = "C#",
		 Name = "Introduce Constant",
		 Description = "Introduces constant for selected literal.",
		 Priority = 5)]
	class IntroduceConstant : OneItemContextActionBase
	{
		/// <summary>
		/// Set on each availability check. IsNotConstantDeclarationInitializer reads it, so it must
		/// be assigned before that call.
		/// </summary>
		IExpression expression_;

		public IntroduceConstant(ISolution solution, ITextControl textControl)
			: base(solution, textControl)
		{

		}

		public override string Text
		{
			get
			{
				return SR.IntroduceConstant;
			}
		}

		protected override bool IsAvailableInternal()
		{
			// Any exception in this block, including one from the cast or from CheckExpression,
			// hides the action instead of propagating.
			try
			{
				expression_ = Provider.GetSelectedElement<IExpression>(true, true);
				if (expression_ != null && expression_.IsCompileTimeConstant())
				{
					((IIntroduce)LanguageSpecific.Instance.Get<IIntroduceVariable>(expression_.Language)).CheckExpression(expression_);
					return IsNotConstantDeclarationInitializer();
				}
				return false;
			}
			catch (Exception)
			{
				return false;
			}
		}

		private bool IsNotConstantDeclarationInitializer()
		{
			// Both local and member-level constant declarations are checked, and being inside
			// either one hides the action.
			var localConstantDecl = expression_.GetContainingElement<ILocalConstantDeclaration>(false);
			var constantDecl = expression_.GetContainingElement<IConstantDeclaration>(false);
			return localConstantDecl == null && constantDecl == null;
		}

		protected override void ExecuteInternal()
		{
			WindowUtil.ShowMessageBox(
				SR.IsNotAvailableInTheLightVersion,
				"RGreatEx Light",
				MessageBoxButtons.OK,
				MessageBoxIcon.Asterisk);
		}
	}
}
