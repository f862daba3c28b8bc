/*
 * Offers a C# context action on a selected literal expression that the string literal service
 * reports as a regular string. Running the action only shows a message box and does not edit code.
 */
using System;
using SydeLor.RGreatEx.Common;
using SydeLor.RGreatEx.Utils.Services;
using JetBrains.ProjectModel;
using System.Windows.Forms;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Psi.CSharp.Tree;
using JetBrains.UI.Shell;
using JetBrains.ReSharper.TextControl;
using JetBrains.ReSharper.Daemon.CSharp.ContextActions.Util;
using SydeLor.RGreatEx.Common.Util.CSharp;

namespace SydeLor.RGreatEx.CSharp.ContextActions
{
	[ContextAction(
		 Group = "C#",
		 Name = "Convert to verbatim string",
		 Description = "Converts regular string \"\" to verbatim string @\"\".",
		 Priority = 15)]
	internal class ConvertRegularStringToVerbatim : OneItemContextActionBase
	{
		/// <summary>
		/// Holds the literal found by the latest availability check, or null when that check
		/// failed. ExecuteInternal does not read it.
		/// </summary>
		private ILiteralExpression stringLiteral;

		public ConvertRegularStringToVerbatim(ISolution solution, ITextControl textControl)
			: base(solution, textControl)
		{
		}

		public override string Text
		{
			get
			{
				return SR.ConvertToVerbatimString;
			}
		}

		protected override bool IsAvailableInternal()
		{
			// Cleared first so that a literal from an earlier check cannot make the action
			// available at a caret that is now elsewhere.
			stringLiteral = null;
			var literal = Provider.GetSelectedElement<ILiteralExpression>(true, true);
			if (literal != null)
			{
				StringLiteralService stringifyService = StringLiteralService.GetInstance(literal);
				// When no service is returned for the literal, the action stays unavailable.
				if (stringifyService != null)
				{
					if (stringifyService.IsRegularString(literal))
						stringLiteral = literal;
				}
			}

			return stringLiteral != null;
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
