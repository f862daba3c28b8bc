/*
 * Offers a VB context action whenever a valid, non-empty text range is selected, and running it
 * only shows a message box. Two private helpers build a VB string expression from text.
 * GetStringLiteral escapes the text and quotes it, and hands text that has line breaks to
 * ProcessMultiLine, which splits it into quoted pieces joined with VB line-ending constants.
 */
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Daemon.VB.ContextActions.Util;
using SydeLor.RGreatEx.Common;
using JetBrains.ReSharper.TextControl;
using SydeLor.RGreatEx.Common.Util.CSharp;
using System;
using System.Windows.Forms;
using JetBrains.UI.Shell;
using System.Text;

namespace SydeLor.RGreatEx.VB.ContextActions
{
	[ContextAction(
		 Group = "VB",
		 Name = "Surround with \"\"",
		 Description = "Creates string literal of selection text.",
		 Priority = 0)]
	class CreateStringLiteral : OneItemContextActionBase
	{
		public CreateStringLiteral(ISolution solution, ITextControl textControl)
			: base(solution, textControl)
		{

		}

		public override string Text
		{
			get { return SR.CreateStringLiteral; }
		}

		protected override bool IsAvailableInternal()
		{
			return !Provider.SelectedRange.IsEmpty && Provider.SelectedRange.IsValid();
		}

		protected override void ExecuteInternal()
		{
			WindowUtil.ShowMessageBox(
				SR.IsNotAvailableInTheLightVersion,
				"RGreatEx Light",
				MessageBoxButtons.OK,
				MessageBoxIcon.Asterisk);
		}

		private static string GetStringLiteral(string text)
		{
			// Null or empty text yields just an empty pair of quotes.
			if (string.IsNullOrEmpty(text))
				return "\"\"";

			string textToAdd = StringLiteralConverter.EscapeToVerbatim(text);

			// process string(s) with more then one line
			if (text.Contains("\r") || text.Contains("\n"))
				return ProcessMultiLine(textToAdd);

			return string.Format("\"{0}\"", textToAdd);
		}

		private static string ProcessMultiLine(string text)
		{
			var sb = new StringBuilder(text.Length);
			// True while the builder ends right after a line-ending constant, outside any open
			// quote. It decides whether a closing quote is needed before the next & and at the
			// end.
			bool isAfterNewLine = false;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				switch (c)
				{
					case '\r':
						string lineEndingConstant = "vbCr";
						// A CR directly followed by LF becomes a single vbCrLf, and the LF is
						// skipped.
						if (i + 1 < text.Length && text[i + 1] == '\n')
						{
							lineEndingConstant = "vbCrLf";
							i++;
						}
						if (sb.Length == 0)
							sb.Append(lineEndingConstant);
						else
						{
							if (isAfterNewLine)
								sb.Append(" & " + lineEndingConstant);
							else
								sb.Append("\" & " + lineEndingConstant);
						}
						isAfterNewLine = true;
						break;
					case '\n':
						if (i == 0)
							sb.Append("vbLf");
						else
						{
							if (isAfterNewLine)
								sb.AppendFormat(" & vbLf");
							else
								sb.AppendFormat("\" & vbLf");
						}
						isAfterNewLine = true;
						break;
					default:
						if (sb.Length == 0)
							sb.Append('"');
						if (isAfterNewLine)
						{
							// For a, CR, LF, b the result is "a" & vbCrLf & _ and then "b" on a
							// new line. Each text piece that follows a line break starts its own
							// source line.
							sb.AppendLine(" & _");
							sb.Append('"');
							isAfterNewLine = false;
						}
						sb.Append(c);
						break;
				}
			}
			if (!isAfterNewLine)
				sb.Append('"');

			return sb.ToString();
		}
	}
}
