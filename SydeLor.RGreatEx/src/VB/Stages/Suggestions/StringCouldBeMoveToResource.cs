/*
 * Highlighting that marks an element as a string that could be moved to resources. The message,
 * the document range and the severity are taken once in the constructor. An instance therefore
 * keeps the severity configured when it was created, even if the setting changes later.
 */
namespace SydeLor.RGreatEx.VB.Stages.Suggestions
{
	using System;
	using System.Drawing;

	using JetBrains.ReSharper.Daemon;
	using JetBrains.ReSharper.Daemon.VB.Stages;
	using JetBrains.ReSharper.Editor;
	using JetBrains.ReSharper.Psi.Tree;

	using SydeLor.RGreatEx.Common;


	/// <summary>
	/// Строка необходимо перенести в ресурсы.
	/// </summary>
	[ConfigurableSeverityHighlighting(SEVERITY_ID)]
	internal class StringCouldBeMoveToResource : VBHighlightingBase
	{
		internal const string SEVERITY_ID = "StringCouldBeMoveToResource";
		private readonly string _message;
		private readonly Severity _severity;
		private readonly DocumentRange _documentRange;


		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="element">Элемент</param>
		public StringCouldBeMoveToResource(IElement element)
		{
			Assertion.IsNotNull(element, "element");

			_message = SR.StringCouldBeMoveToResource;
			_documentRange = element.GetDocumentRange();
			// SeverityId returns the same constant that the attribute uses, so the configured
			// severity is read under that identifier. The call reads no instance field.
			_severity = HighlightingSettingsManager.Instance.Settings.GetSeverity(SeverityId);
		}


		public override DocumentRange Range
		{
			get { return _documentRange; }
		}


		public string AttributeId
		{
			get { return "ReSharper Warning"; }
		}


		public Color ColorOnStripe
		{
			get { return Color.Empty; }
		}


		public bool ShowToolTipInStatusBar
		{
			get { return true; }
		}


		public int NavigationOffsetPatch
		{
			get { return 0; }
		}


		public OverlapResolvePolicy OverlapResolvePolicy
		{
			get { return OverlapResolvePolicy.WARNING; }
		}


		public Severity Severity
		{
			get { return _severity; }
		}


		public string ToolTip
		{
			get { return _message; }
		}


		public string ErrorStripeToolTip
		{
			// The error stripe shows the same text as the tooltip.
			get { return ToolTip; }
		}


		public string SeverityId
		{
			get { return SEVERITY_ID; }
		}
	}
}
