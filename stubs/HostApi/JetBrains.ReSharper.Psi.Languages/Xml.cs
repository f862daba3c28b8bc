// Stand-in for the host's API: the XML PSI (JetBrains.ReSharper.Psi.Xml, .Tree, .Parsing, .Impl.Tree,
// .Impl.Util), written from the plug-in's calls only. A small parser keeps the document offsets of tags,
// attributes and values.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Editor;
using JetBrains.ReSharper.Psi.ExtensionsAPI;
using JetBrains.ReSharper.Psi.ExtensionsAPI.Tree;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Psi.Xml.Impl.Tree;
using JetBrains.ReSharper.Psi.Xml.Parsing;
using JetBrains.ReSharper.Psi.Xml.Tree;
using JetBrains.Util;

namespace JetBrains.ReSharper.Psi.Xml
{
  public class XmlLanguageService
  {
    public static readonly XmlLanguageService Instance = new XmlLanguageService();
    public PsiLanguageType LanguageType { get { return PsiLanguageType.XML; } }
  }
}

namespace JetBrains.ReSharper.Psi.Xml.Tree
{
  public interface IXmlTagContainer : IElement
  {
    IList<IXmlTag> InnerTags { get; }
  }

  public interface IXmlAttributeContainer : IElement
  {
    IXmlAttribute GetAttribute(Predicate<IXmlAttribute> predicate);
  }

  public interface IXmlFile : IFile, IXmlTagContainer
  {
  }

  public interface IXmlTag : IXmlTagContainer, IXmlAttributeContainer
  {
    string TagName { get; }
    string FullTagName { get; }
    IXmlTag GetTag(Predicate<IXmlTag> predicate);
    IList<IXmlAttribute> Attributes { get; }
    /// <summary>The text between the start and the end tag.</summary>
    string InnerText { get; }
  }

  public interface IXmlTagNode : IXmlTag, ITreeNode
  {
    XmlNameNode NameNode { get; }
  }

  public interface IXmlValueToken : ITokenNode
  {
  }

  public interface IXmlAttribute : IElement
  {
    string XmlName { get; }
    string AttributeName { get; }
    string UnquotedValue { get; }
    IXmlValueToken Value { get; }
  }

  public class XmlNameNode : TokenElement
  {
    public string XmlName { get { return GetText(); } }
  }
}

namespace JetBrains.ReSharper.Psi.Xml.Parsing
{
  /// <summary>Creates XML files and nodes; the plug-in may give its own file class through CreateFile.</summary>
  public class XmlElementFactory
  {
    public XmlElementFactory(PsiLanguageType languageType) { LanguageType = languageType; }
    public PsiLanguageType LanguageType { get; private set; }

    public static XmlElementFactory GetElementFactory(IElement element)
    {
      var file = element.GetContainingFile() as XmlFile;
      return file != null && file.Factory != null ? file.Factory : new XmlElementFactory(PsiLanguageType.XML);
    }

    public virtual IXmlFile CreateFile() { return new XmlFile(XmlElementType.FILE); }

    /// <summary>A tag parsed from the text, outside any file's document.</summary>
    public static IXmlTag CreateTag(string xml, XmlElementFactory factory)
    {
      var file = new XmlFile(XmlElementType.FILE) { Factory = factory };
      XmlParser.Fill(file, xml, null);
      return file.InnerTags.FirstOrDefault();
    }

    public IElement CreateAttributeValue(object tokenType, StringBuffer buffer, int start, int end)
    {
      var file = new XmlFile(XmlElementType.FILE) { Factory = this };
      string text = buffer.ToString().Substring(start, end - start);
      file.Text = text;
      file.Length = text.Length;
      var token = new XmlValueToken { Offset = 0, Length = text.Length };
      file.AddChild(token);
      return token;
    }
  }

  public class XmlTreeBuilder
  {
    private readonly XmlElementFactory factory;

    /// <summary>
    /// This stub ignores the lexer and the language type and parses the document's text itself,
    /// unlike the host's builder, which builds the tree from that lexer's tokens.
    /// </summary>
    public XmlTreeBuilder(XmlElementFactory factory, object lexer, PsiLanguageType languageType) { this.factory = factory; }

    public IXmlFile BuildXml(IProjectFile projectFile)
    {
      IDocument document = JetBrains.ProjectModel.DocumentManager.GetInstance(projectFile.GetSolution()).GetDocument(projectFile);
      return XmlParser.Build(factory, document, projectFile);
    }
  }

  /// <summary>Parses XML text into the stand-in's nodes, with the offset of every tag, attribute and value.</summary>
  public static class XmlParser
  {
    public static XmlFile Build(XmlElementFactory factory, IDocument document, IProjectFile projectFile)
    {
      var file = (XmlFile) factory.CreateFile();
      file.Factory = factory;
      if (file.ProjectFile == null) file.SetProjectFile(projectFile);
      Fill(file, document.GetText(), document);
      return file;
    }

    public static void Fill(XmlFile file, string text, IDocument document)
    {
      file.Text = text;
      file.Document = document;
      file.Offset = 0;
      file.Length = text.Length;
      int position = 0;
      ParseContent(file, text, ref position);
    }

    private static void ParseContent(TreeElement parent, string text, ref int position)
    {
      while (position < text.Length)
      {
        int start = position;
        if (text[position] != '<')
        {
          int next = text.IndexOf('<', position);
          position = next < 0 ? text.Length : next;
          parent.AddChild(new XmlTextToken { Offset = start, Length = position - start });
          continue;
        }
        if (Starts(text, position, "</")) return;
        if (Starts(text, position, "<!--")) position = Skip(text, position, "-->");
        else if (Starts(text, position, "<![CDATA[")) position = Skip(text, position, "]]>");
        else if (Starts(text, position, "<?")) position = Skip(text, position, "?>");
        else if (Starts(text, position, "<!")) position = Skip(text, position, ">");
        else
        {
          parent.AddChild(ParseTag(text, ref position));
          continue;
        }
        parent.AddChild(new XmlTextToken { Offset = start, Length = position - start });
      }
    }

    private static XmlTag ParseTag(string text, ref int position)
    {
      var tag = new XmlTag { Offset = position };
      position++;
      int nameStart = position;
      while (position < text.Length && IsNameChar(text[position])) position++;
      tag.AddChild(new XmlNameNode { Offset = nameStart, Length = position - nameStart });
      while (position < text.Length)
      {
        SkipSpace(text, ref position);
        if (Starts(text, position, "/>")) { position += 2; tag.Length = position - tag.Offset; return tag; }
        if (text[position] == '>') { position++; break; }
        tag.AddChild(ParseAttribute(text, ref position));
      }
      tag.ContentStart = position;
      ParseContent(tag, text, ref position);
      tag.ContentEnd = position;
      if (Starts(text, position, "</")) position = Skip(text, position, ">");
      tag.Length = position - tag.Offset;
      return tag;
    }

    private static XmlAttribute ParseAttribute(string text, ref int position)
    {
      var attribute = new XmlAttribute { Offset = position };
      int nameStart = position;
      while (position < text.Length && IsNameChar(text[position])) position++;
      if (position == nameStart) position++;
      attribute.AddChild(new XmlNameNode { Offset = nameStart, Length = position - nameStart });
      SkipSpace(text, ref position);
      if (position < text.Length && text[position] == '=')
      {
        position++;
        SkipSpace(text, ref position);
        if (position < text.Length && (text[position] == '"' || text[position] == '\''))
        {
          int end = text.IndexOf(text[position], position + 1);
          end = end < 0 ? text.Length : end + 1;
          attribute.AddChild(new XmlValueToken { Offset = position, Length = end - position });
          position = end;
        }
      }
      attribute.Length = position - attribute.Offset;
      return attribute;
    }

    private static bool IsNameChar(char c) { return char.IsLetterOrDigit(c) || c == ':' || c == '_' || c == '-' || c == '.'; }
    private static void SkipSpace(string text, ref int position) { while (position < text.Length && char.IsWhiteSpace(text[position])) position++; }
    private static bool Starts(string text, int position, string prefix) { return string.CompareOrdinal(text, position, prefix, 0, prefix.Length) == 0; }
    private static int Skip(string text, int position, string end) { int index = text.IndexOf(end, position, StringComparison.Ordinal); return index < 0 ? text.Length : index + end.Length; }
  }
}

namespace JetBrains.ReSharper.Psi.Xml.Impl.Tree
{
  public interface IRangeTranslator
  {
    IDocument Document { get; }
    DocumentRange[] GetIntersectingRanges(TextRange range);
    DocumentRange Translate(TextRange range);
    TextRange Translate(DocumentRange range);
  }

  public class XmlElementType
  {
    public static readonly CompositeNodeType FILE = new CompositeNodeType("XML_FILE");
  }

  public class XmlFile : FileElement, IXmlFile
  {
    /// <summary>
    /// This stub ignores the node type it is given, unlike the host's XmlFile, which keeps it as
    /// the file's node type.
    /// </summary>
    public XmlFile(CompositeNodeType elementType) { }

    public XmlElementFactory Factory { get; set; }
    public IRangeTranslator RangeTranslator { get; set; }
    public void SetProjectFile(IProjectFile projectFile) { ProjectFile = projectFile; }
    public override PsiLanguageType Language { get { return PsiLanguageType.XML; } }
    public IList<IXmlTag> InnerTags { get { return Children.OfType<IXmlTag>().ToList(); } }

    public override FileElement Reparse()
    {
      Replaced = true;
      IDocument document = ((IFile) this).ParsedDocument;
      return XmlParser.Build(Factory ?? new XmlElementFactory(PsiLanguageType.XML), document, ProjectFile);
    }
  }

  public class XmlTag : TreeElement, IXmlTagNode
  {
    public int ContentStart { get; set; }
    public int ContentEnd { get; set; }
    public XmlNameNode NameNode { get { return Children.OfType<XmlNameNode>().First(); } }
    public string TagName { get { string name = FullTagName; int colon = name.IndexOf(':'); return colon < 0 ? name : name.Substring(colon + 1); } }
    public string FullTagName { get { return NameNode.XmlName; } }
    public IList<IXmlTag> InnerTags { get { return Children.OfType<IXmlTag>().ToList(); } }
    public IList<IXmlAttribute> Attributes { get { return Children.OfType<IXmlAttribute>().ToList(); } }
    public IXmlTag GetTag(Predicate<IXmlTag> predicate) { return InnerTags.FirstOrDefault(t => predicate(t)); }
    public IXmlAttribute GetAttribute(Predicate<IXmlAttribute> predicate) { return Attributes.FirstOrDefault(a => predicate(a)); }
    public string InnerText
    {
      get { return ContentEnd > ContentStart ? System.Net.WebUtility.HtmlDecode(File.Text.Substring(ContentStart, ContentEnd - ContentStart)) : string.Empty; }
    }
  }

  public class XmlAttribute : TreeElement, IXmlAttribute
  {
    public string XmlName { get { return Children.OfType<XmlNameNode>().First().XmlName; } }
    public string AttributeName { get { return XmlName; } }
    public IXmlValueToken Value { get { return Children.OfType<XmlValueToken>().FirstOrDefault(); } }

    public string UnquotedValue
    {
      get
      {
        IXmlValueToken value = Value;
        if (value == null) return null;
        string text = value.GetText();
        return System.Net.WebUtility.HtmlDecode(text.Length >= 2 ? text.Substring(1, text.Length - 2) : text);
      }
    }
  }

  public class XmlValueToken : TokenElement, IXmlValueToken
  {
    public object GetTokenType() { return "XML_VALUE"; }
  }

  public class XmlTextToken : TokenElement
  {
  }
}

namespace JetBrains.ReSharper.Psi.Xml.Impl.Util
{
  public static class XmlTagContainerUtil
  {
    /// <summary>Writes the tag's text after the anchor tag (or at the start of the container's content).</summary>
    public static IXmlTag AddTagAfter(IXmlTagContainer container, IXmlTag tag, IXmlTag anchor)
    {
      int offset;
      if (anchor != null) offset = ((TreeElement) anchor).Offset + ((TreeElement) anchor).Length;
      else offset = container is XmlTag ? ((XmlTag) container).ContentStart : ((TreeElement) container).Length;
      var file = ((TreeElement) container).File;
      return LowLevelModificationUtil.Replace(file, new TextRange(offset), tag.GetText()) as IXmlTag;
    }
  }
}
