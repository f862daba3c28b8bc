using System;
using System.Collections.Generic;
using System.Xml;
using JetBrains.DocumentModel;
using JetBrains.Application;
using JetBrains.ReSharper.Psi.Xml.Parsing;
using XmlLanguageService=JetBrains.ReSharper.Psi.Xml.XmlLanguageService;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Psi.ExtensionsAPI;
using JetBrains.ReSharper.Psi.ExtensionsAPI.Tree;
using JetBrains.ReSharper.Psi.Xml.Impl.Tree;
using JetBrains.ReSharper.Psi.Impl.PsiManagerImpl;
using JetBrains.ReSharper.Psi.Xml.Tree;
using JetBrains.ProjectModel;
using SydeLor.RGreatEx.Utils.Visitors;
using JetBrains.Util;
using JetBrains.Text;
using SydeLor.Annotations;
using XmlElementFactory=JetBrains.ReSharper.Psi.Xml.Parsing.XmlElementFactory;

namespace SydeLor.RGreatEx.Utils.Xml {
  /// <summary>
  /// Работа с PSI элементами.
  /// </summary>
  public static class XmlPsiUtil {
    /// <summary>
    /// The double quote string fromat.
    /// </summary>
    private const string DoubleQuoteStringFromat = "\"{0}\"";

    /// <summary>
    /// The single quote string format.
    /// </summary>
    private const string SingleQuoteStringFormat = "'{0}'";

    /// <summary>
    /// The SINLGE quote char.
    /// </summary>
    private const string SinlgeQuoteChar = "'";

    /// <summary>
    /// Changes the attribute value.
    /// </summary>
    /// <param name="xmlAttribute">The XML attribute.</param>
    /// <param name="value">The value.</param>
    /// <exception cref="T:System.ArgumentNullException">
    /// xmlAttribute
    /// </exception>
    public static void ChangeAttribute([NotNull] this IXmlAttribute xmlAttribute, [CanBeNull] String value) {
      // A null value is still passed to EscapeXmlString and formatted, so its result decides what
      // gets written; the method does not clear or remove the attribute.
      if (xmlAttribute == null)
        throw new ArgumentNullException("xmlAttribute");

      // Only a value held as a single XmlValueToken is rewritten; a missing value or any other
      // node shape leaves the attribute untouched and the call returns silently.
      var attributeValue = xmlAttribute.Value as XmlValueToken;

      if ((attributeValue != null) && (xmlAttribute.Value != null)) {
        string format;

        // The new value keeps the quote style of the old one, so a value that opened with a single
        // quote stays single-quoted and the rest of the tag's text is not disturbed.
        if (xmlAttribute.Value.GetText().StartsWith(SinlgeQuoteChar))
          format = SingleQuoteStringFormat;
        else
          format = DoubleQuoteStringFromat;

        /* собираем буфер */
        StringBuffer stringBuffer = new StringBuffer(string.Format(format, XmlUtil.EscapeXmlString(value)));

        /* собираем значение аттрибута */
        var attributeValueNode =
          JetBrains.ReSharper.Psi.Xml.Parsing.XmlElementFactory.GetElementFactory(xmlAttribute).CreateAttributeValue(
            attributeValue.GetTokenType(), stringBuffer, 0, stringBuffer.Length).ToTreeNode();

        /* перезаписываем аттрибут */
        LowLevelModificationUtil.ReplaceChildRange(attributeValue, attributeValue, new[] { attributeValueNode });
      }
    }

    /// <summary>
    /// Gets the attribute.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <param name="fullName">The full name.</param>
    /// <returns></returns>
    /// <exception cref="T:System.ArgumentNullException">
    /// node <br/>
    /// fullName
    /// </exception>
    public static IXmlAttribute GetAttribute([NotNull] this IElement node, [NotNull] String fullName) {
      if (node == null)
        throw new ArgumentNullException("node");

      // An empty name is refused as well as null, though the overload that takes a tag name
      // accepts an empty string.
      if (string.IsNullOrEmpty(fullName))
        throw new ArgumentNullException("fullName");

      // Names are compared ordinally and case-sensitively on the full name, so a prefixed name
      // must be given with its prefix.
      if (node is IXmlAttributeContainer)
        return ((IXmlAttributeContainer)node).GetAttribute(attr => StringUtil.EqualsOrdinal(attr.AttributeName, fullName));

      if (node is IXmlTag)
        return ((IXmlTag)node).GetAttribute(attr => StringUtil.EqualsOrdinal(attr.AttributeName, fullName));

      return null;
    }

    /// <summary>
    /// Gets the attribute.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <param name="fullName">The full name.</param>
    /// <param name="value">The value.</param>
    /// <returns></returns>
    /// <exception cref="T:System.ArgumentNullException">
    /// node <br/>
    /// fullName <br/>
    /// value
    /// </exception>
    public static IXmlAttribute GetAttribute([NotNull] this IElement node, [NotNull] String fullName, [NotNull] String value) {
      if (node == null)
        throw new ArgumentNullException("node");

      if (string.IsNullOrEmpty(fullName))
        throw new ArgumentNullException("fullName");

      if (value == null)
        throw new ArgumentNullException("value");

      // The search value is escaped before comparison because UnquotedValue holds the raw source
      // text. For example, searching for a&b matches an attribute written as "a&amp;b".
      string xmlValue = XmlUtil.EscapeXmlString(value);

      // An attribute container is tried first; a tag is only reached through the second check when
      // it does not implement the container interface.
      if (node is IXmlAttributeContainer)
        return
          ((IXmlAttributeContainer)node).GetAttribute(
            attr => StringUtil.EqualsOrdinal(attr.AttributeName, fullName) && StringUtil.EqualsOrdinal(attr.UnquotedValue, xmlValue));

      if (node is IXmlTag)
        return
          ((IXmlTag)node).GetAttribute(attr => StringUtil.EqualsOrdinal(attr.AttributeName, fullName) && StringUtil.EqualsOrdinal(attr.UnquotedValue, xmlValue));

      return null;
    }

    /// <summary>
    /// Finds the nodes.
    /// </summary>
    /// <param name="rootNode">The root node.</param>
    /// <param name="tagName">Name of the tag.</param>
    /// <returns></returns>
    /// <exception cref="T:System.ArgumentNullException">
    /// rootNode <br/>
    /// tagName
    /// </exception>
    [NotNull]
    public static ICollection<IElement> FindNodes([NotNull] this IElement rootNode, [NotNull] String tagName) {
      if (rootNode == null)
        throw new ArgumentNullException("rootNode");

      if (tagName == null)
        throw new ArgumentNullException("tagName");

      // This is the same search with a predicate that accepts every tag whose name matches.
      return FindNodes(rootNode, tagName, obj => true);
    }

    /// <summary>
    /// Finds the nodes.
    /// </summary>
    /// <param name="rootNode">The root node.</param>
    /// <param name="tagName">Name of the tag.</param>
    /// <param name="predicate">The predicate.</param>
    /// <returns></returns>
    /// <exception cref="T:System.ArgumentNullException">
    /// rootNode <br/>
    /// tagName <br/>
    /// predicate
    /// </exception>
    [NotNull]
    public static ICollection<IElement> FindNodes(
      [NotNull] this IElement rootNode, [NotNull] String tagName, [NotNull] Predicate<IElement> predicate) {
      if (rootNode == null)
        throw new ArgumentNullException("rootNode");

      if (tagName == null)
        throw new ArgumentNullException("tagName");

      if (predicate == null)
        throw new ArgumentNullException("predicate");

      // The tag test runs before the caller's predicate, so the predicate only ever sees tags with
      // a matching full name and can cast without checking.
      XmlElementFinder xmlElementFinder =
        new XmlElementFinder(obj => obj is IXmlTag && StringUtil.EqualsOrdinal(((IXmlTag)obj).FullTagName, tagName) && predicate(obj));

      xmlElementFinder.ProcessElement(rootNode);

      return xmlElementFinder.Elements;
    }

    /// <summary>
    /// Determines whether [is valid] [the specified attribute name].
    /// </summary>
    /// <param name="xmlAttribute">The XML attribute.</param>
    /// <param name="attributeName">Name of the attribute.</param>
    /// <param name="xmlTagName">Name of the XML tag.</param>
    /// <returns>
    /// 	<c>true</c> if [is valid] [the specified attribute name]; otherwise, <c>false</c>.
    /// </returns>
    /// <exception cref="T:System.ArgumentNullException">
    /// xmlAttribute <br/>
    /// attributeName <br/>
    /// xmlTagName
    /// </exception>
    public static bool IsValid([NotNull] this IXmlAttribute xmlAttribute, [NotNull] String attributeName, [NotNull] String xmlTagName) {
      if (xmlAttribute == null)
        throw new ArgumentNullException("xmlAttribute");

      if (attributeName == null)
        throw new ArgumentNullException("attributeName");

      if (xmlTagName == null)
        throw new ArgumentNullException("xmlTagName");

      // Unlike the lookups above, this check ignores case and compares the local XmlName and
      // TagName, so "Name" on "item" matches "name" on "Item" whatever their prefixes are.
      if (xmlAttribute.IsValid() && StringUtil.EqualsIgnoreCase(xmlAttribute.XmlName, attributeName)) {
        // The false argument is passed on to GetContainingElement, so the attribute is checked
        // against the tag found from it.
        IXmlTag xmlTag = xmlAttribute.GetContainingElement<IXmlTag>(false);
        if (xmlTag != null && StringUtil.EqualsIgnoreCase(xmlTag.TagName, xmlTagName))
          return true;
      }

      return false;
    }

    /// <summary>
    /// Convert Psi to XML
    /// </summary>
    /// <param name="element">PSI element.</param>
    /// <returns></returns>
    /// <exception cref="T:System.ArgumentNullException">
    /// element
    /// </exception>
    [NotNull]
    public static String WriteToXml([NotNull] this IElement element) {
      if (element == null)
        throw new ArgumentNullException("element");

      // Any failure, including text that is not a well-formed document on its own, is logged and
      // turned into an empty string, so callers cannot tell bad XML from an empty element.
      try {
        var document = new XmlDocument();
        // Clearing the resolver stops LoadXml from fetching external DTDs or entities named in the
        // element text.
        document.XmlResolver = null;
        /* загружаем документ */
        document.LoadXml(element.GetText());
        /* проверяем документ */
        if (document.DocumentElement != null)
          return document.DocumentElement.InnerText;

        return string.Empty;
      }
      catch (Exception e) {
        Logger.LogExceptionSilently(e);
        return string.Empty;
      }
    }

    /// <summary>
    /// Gets the XML PSI.
    /// </summary>
    /// <param name="projectFile">The project file.</param>
    /// <returns></returns>
    /// <exception cref="T:System.ArgumentNullException">
    /// </exception>
    [CanBeNull]
    public static IXmlFile GetXmlPsi([NotNull] this IProjectFile projectFile) {
      if (projectFile == null)
        throw new ArgumentNullException("projectFile");

      // The language is matched by the exact name "XML". Any other file is parsed into a detached
      // tree that the PSI manager does not track.
      if (projectFile.LanguageType.Name == "XML")
        return PsiManager.PsiFile(projectFile) as IXmlFile;

      return projectFile.ParseXmlFile();
    }

    /// <summary>
    /// Получает анализированный PSI файл.
    /// </summary>
    /// <param name="file">The file.</param>
    /// <returns></returns>
    /// <exception cref="T:System.ArgumentNullException">
    /// file
    /// </exception>
    [CanBeNull]
    public static IXmlFile GetXmlPsi([NotNull] this IFile file) {
      if (file == null)
        throw new ArgumentNullException("file");

      IXmlFile xmlFile = null;

      // The manager's cached tree is used only when the file is still valid and has a document;
      // otherwise the project file is parsed again.
      if (file.IsValid() && file.ParsedDocument != null)
        xmlFile = file.GetManager().GetPsiFile(file.ParsedDocument) as IXmlFile;

      // file.ProjectFile is passed to ParseXmlFile without a check, so a file with no project file
      // makes that call throw ArgumentNullException.
      return xmlFile ?? ParseXmlFile(file.ProjectFile);
    }

    /// <summary>
    /// Парсит файл как XML.
    /// </summary>
    /// <param name="projectFile">The project file.</param>
    /// <returns></returns>
    /// <exception cref="T:System.ArgumentNullException">
    /// projectFile
    /// </exception>
    [CanBeNull]
    public static IXmlFile ParseXmlFile([NotNull] this IProjectFile projectFile) {
      if (projectFile == null)
        throw new ArgumentNullException("projectFile");

      // The private factory defined below hides the SDK class of the same name, so the built tree
      // is rooted in the temporary XmlFile with this project file and range translator.
      var xmlElementFactory = new XmlElementFactory(XmlLanguageService.Instance.LanguageType, projectFile);
      var treeBuilder = new XmlTreeBuilder(xmlElementFactory, null, XmlLanguageService.Instance.LanguageType);

      return treeBuilder.BuildXml(projectFile);
    }

    /// <summary>
    /// Фабрика для создания временных деревьев обработки XML файлов.
    /// </summary>
    private class XmlElementFactory : JetBrains.ReSharper.Psi.Xml.Parsing.XmlElementFactory {
      /// <summary>
      /// The project file_.
      /// </summary>
      private readonly IProjectFile projectFile_;

      /// <summary>
      /// Initializes a new instance of the <see cref="XmlElementFactory"/> class.
      /// </summary>
      /// <param name="languageType">Type of the language.</param>
      /// <param name="projectFile">The project file.</param>
      public XmlElementFactory(PsiLanguageType languageType, IProjectFile projectFile)
        : base(languageType) {
        projectFile_ = projectFile;
      }

      /// <summary>
      /// Creates an XML file.
      /// </summary>
      /// <returns></returns>
      public override IXmlFile CreateFile() {
        // The file is tied to the project file and its document here; without them, IsValid and
        // ParsedDocument below would have nothing to report.
        var xmlFile = new XmlFile(XmlElementType.FILE);

        /* инициализируем */
        xmlFile.SetProjectFile(projectFile_);
        xmlFile.RangeTranslator = new RangeTranslator(projectFile_);

        return xmlFile;
      }

      /// <summary>
      /// Транслятор диапазонов.
      /// </summary>
      internal class RangeTranslator : IRangeTranslator {
        /// <summary>
        /// The document_.
        /// </summary>
        private readonly IDocument document_;

        /// <summary>
        /// Initializes a new instance of the <see cref="RangeTranslator"/> class.
        /// </summary>
        /// <param name="projectFile">The project file.</param>
        public RangeTranslator(IProjectFile projectFile) {
          // The document is taken once, when the translator is built; later range checks read its
          // current length.
          document_ = DocumentManager.GetInstance(projectFile.GetSolution()).GetDocument(projectFile);
        }

        #region Implementation of IRangeTranslator

        /// <summary>
        /// Gets the document.
        /// </summary>
        /// <value>The document.</value>
        public IDocument Document {
          get { return document_; }
        }

        /// <summary>
        /// Gets the intersecting ranges.
        /// </summary>
        /// <param name="range">The range.</param>
        /// <returns></returns>
        public DocumentRange[] GetIntersectingRanges(TextRange range) {
          // The tree maps one to one onto the document, so any range intersects exactly one
          // document range, namely itself.
          return new[] { Translate(range) };
        }

        /// <summary>
        /// Translates the specified range.
        /// </summary>
        /// <param name="range">The range.</param>
        /// <returns></returns>
        public DocumentRange Translate(TextRange range) {
          if (!range.IsValid())
            return DocumentRange.InvalidRange;

          // A range reaching past the document end becomes invalid instead of raising an error.
          // This happens when the document has shrunk since the tree was parsed.
          if (range.EndOffset > Document.GetTextLength())
            return DocumentRange.InvalidRange;

          return new DocumentRange(Document, range);
        }

        /// <summary>
        /// Translates the specified range.
        /// </summary>
        /// <param name="range">The range.</param>
        /// <returns></returns>
        public TextRange Translate(DocumentRange range) {
          // Offsets are shared one to one, so turning a document range back into a tree range only
          // drops the document.
          return range.TextRange;
        }

        #endregion
      }

      /// <summary>
      /// Временный XML файл.
      /// </summary>
      private class XmlFile : JetBrains.ReSharper.Psi.Xml.Impl.Tree.XmlFile, IXmlFile {
        /// <summary>
        /// Initializes a new instance of the <see cref="XmlFile"/> class.
        /// </summary>
        /// <param name="elementType">Type of the element.</param>
        public XmlFile(CompositeNodeType elementType)
          : base(elementType) {
        }

        #region Implementation of IFile

        /// <summary>
        /// Gets the parsed document.
        /// </summary>
        /// <value>The parsed document.</value>
        IDocument IFile.ParsedDocument {
          get {
            // The cast holds because CreateFile is the only place these files are made, and it
            // always installs this translator.
            return ((RangeTranslator)RangeTranslator).Document;
          }
        }

        #endregion

        #region Overrides of XmlFile

        /// <summary>
        /// Determines whether this instance is valid.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsValid() {
          // Validity follows the project file alone, since a detached tree has no PSI manager to
          // invalidate it.
          return ProjectFile != null && ProjectFile.IsValid;
        }

        #endregion
      }
    }
  }
}
