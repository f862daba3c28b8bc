/*
 * Highlighting for a duplicated resource value that marks a given element's document range with a
 * fixed message and with the severity configured under the DuplicateResourceValue id.
 */
namespace SydeLor.RGreatEx.Stages.Highlightings;

using System;
using JetBrains.DocumentModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Psi.Tree;
using SydeLor.RGreatEx.Resources;

[ConfigurableSeverityHighlighting(SEVERITY_ID, OverlapResolve = OverlapResolveKind.WARNING)]
internal class DuplicateResourceValue : HighlightingBase
{
	internal const string SEVERITY_ID = "DuplicateResourceValue";
	private readonly DocumentRange documentRange_;

	private readonly string message_;

	private readonly Severity severity_;

	public DuplicateResourceValue(IElement element)
	{
		if (element == null)
			throw new ArgumentNullException("element");

		message_ = SR.DuplicateResourceValueName;
		documentRange_ = element.GetDocumentRange();
		// The severity is read once here and stored, so a later settings change does not alter
		// highlightings already created.
		severity_ = HighlightingSettingsManager.Instance.Settings.GetSeverity(SeverityId);
	}

	public override DocumentRange Range
	{
		get { return documentRange_; }
	}

	public override Severity Severity
	{
		get { return severity_; }
	}

	public override string ToolTip
	{
		get { return message_; }
	}

	public string SeverityId
	{
		get { return SEVERITY_ID; }
	}
}
