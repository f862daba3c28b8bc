/*
 * Offers a VB context action on a string literal that is passed as an argument. Its caption names
 * the member that receives the argument. IsAvailableInternal fills the expression and text fields.
 * Text only returns what the last availability check stored.
 */
namespace SydeLor.RGreatEx.VB.ContextActions
{
	using JetBrains.ReSharper.Daemon.VB.ContextActions.Util;
	using JetBrains.ProjectModel;
	using JetBrains.ReSharper.Psi;
	using JetBrains.ReSharper.Psi.Tree;
	using JetBrains.ReSharper.TextControl;
	using JetBrains.Util;

	using SydeLor.RGreatEx.Common;
	using SydeLor.RGreatEx.Components;
	using SydeLor.RGreatEx.Resources;
	using SR = SydeLor.RGreatEx.Common.SR;
	using SydeLor.RGreatEx.Utils;
	using SydeLor.RGreatEx.Utils.Services;

	using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
	using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
	using WindowUtil = JetBrains.UI.Shell.WindowUtil;
	using JetBrains.ReSharper.Daemon;


	[ContextAction(Group = "VB", Name = "Mark as (non) localizable", Description = "Marks argument as (non) localizable.", Priority = 4)]
	class LocalizableMarker : OneItemContextActionBase
	{
		IExpression expression;
		string text;


		public LocalizableMarker(ISolution solution, ITextControl textControl) : base(solution, textControl) { }
		

		public override string Text
		{
			get { return text; }
		}


		protected override bool IsAvailableInternal()
		{
			expression = Provider.GetSelectedElement<IExpression>(true, true);
			if (Assertion.IsAllNotNull(expression, Provider.Solution))
			{
				var service = LanguageSpecific.Instance.Get<StringLiteralService>(expression.Language);
				if (service.IsString(expression))
				{
					if (service.GetArgument(expression) != null)
					{
						// First is a name and Second is member info. The action is offered only
						// when both are present and the manager does not skip the member.
						Pair<string, MemberInfo> info = service.GetNonLocalizableMemberInfo(expression, true);
						var manager = LocalizableManager.GetInstanse(Provider.Solution);
						if (info.Second != null && !string.IsNullOrEmpty(info.First)
							&& !manager.IsSkipped(info.Second))
						{
							string printedInfo = ExpressionsService.GetInstance(expression).PrintMember(info.Second, info.First);

							// The caption offers the opposite of the current state. A member that
							// is already non-localizable is offered as localizable, and any other
							// member as non-localizable.
							if (manager.IsNonLocalizable(info.Second))
								text = SR.MarkAsLocalizableFormat(printedInfo);
							else
								text = SR.MarkAsNonLocalizableFormat(printedInfo);
							return true;
						}
					}
				}
			}
			return false;
		}


		protected override void ExecuteInternal()
		{
			// Running the action changes no marking. It only shows an informational message box.
			WindowUtil.ShowMessageBox(SR.IsNotAvailableInTheLightVersion, "RGreatEx Light", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
	}
}
