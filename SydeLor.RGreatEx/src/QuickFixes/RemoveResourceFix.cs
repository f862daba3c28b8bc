using System;
using System.Collections;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Psi.Xml.Tree;
using JetBrains.TextControl;
using JetBrains.Util;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.Stages.Highlightings;

namespace SydeLor.RGreatEx.QuickFixes {
  /// <summary>
  /// Removes the &lt;data&gt; entry that holds the highlighted element from its .resx file.
  /// </summary>
  internal class RemoveResourceFix : FixBase {
    private readonly IElement element;

    /// <summary>
    /// Each constructor takes a different highlighting but keeps only its Element. A null warning
    /// throws at once.
    /// </summary>
    public RemoveResourceFix(ResourceNotDeclared warning) {
      if (warning == null) throw new ArgumentNullException("warning");
      element = warning.Element;
    }

    public RemoveResourceFix(ResourceSameWithDefault warning) {
      if (warning == null) throw new ArgumentNullException("warning");
      element = warning.Element;
    }

    public RemoveResourceFix(DuplicateResourceName warning) {
      if (warning == null) throw new ArgumentNullException("warning");
      element = warning.Element;
    }

    protected override bool IsValid {
      get { return Valid(element); }
    }

    protected override string GetText() {
      return SR.RemoveResourceEntry;
    }

    protected override bool IsAvailableEx() {
      return IsValid && DataTag != null;
    }

    private IXmlTag DataTag {
      get {
        // The walk starts at the element itself and moves outward, so the nearest enclosing data
        // tag is returned.
        for (var tag = element.GetContainingElement<IXmlTag>(true); tag != null; tag = tag.GetContainingElement<IXmlTag>(false))
          if (tag.TagName == "data")
            return tag;
        return null;
      }
    }

    /// <summary>
    /// Deletes the tag's text, and the indentation before it, from the document.
    /// </summary>
    protected override void ExecuteImpl(ISolution solution, ITextControl textControl) {
      IXmlTag tag = DataTag;
      if (tag == null)
        return;
      var range = tag.GetDocumentRange();
      var document = range.Document;
      string text = document.GetText();
      int start = range.TextRange.StartOffset;
      // Only spaces and tabs count as indentation here.
      while (start > 0 && (text[start - 1] == ' ' || text[start - 1] == '\t'))
        start--;
      int end = range.TextRange.EndOffset;
      // A trailing line break is removed only when the tag starts its own line. For "\n
      // <data/>\r\n" the indentation, the tag and the "\r\n" pair all go. A lone "\r" or "\n"
      // removes one character.
      if (start > 0 && text[start - 1] == '\n' && end < text.Length && (text[end] == '\r' || text[end] == '\n'))
        end += text[end] == '\r' && end + 1 < text.Length && text[end + 1] == '\n' ? 2 : 1;
      document.DeleteText(new TextRange(start, end));
    }

    protected override IEnumerable AffectedElements() {
      return new[] { element };
    }
  }
}
