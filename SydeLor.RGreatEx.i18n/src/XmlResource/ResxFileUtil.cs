/*
 * Extension helpers for .resx project files: they decide whether a project file is a resx, find
 * the static property in the generated code that reads a key through ResourceManager.GetString,
 * find literal expressions for a declared element, and add, change or rename data entries.
 * AddStringsToResx, ChangeEntry and RenameResource each parse the file's current text into an
 * XmlDocument and edit data elements under root. They then serialize the result with Print and
 * write it back through CommitChanges. GetResourceEntry goes the other way, reading name, value
 * and comment from a PSI XML tag into a ResourceEntry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Text;
using System.Xml;
using JetBrains.Application.Progress;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.Util;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Impl.Search.Finders;
using JetBrains.ReSharper.Psi.Search;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Psi.Util;
using JetBrains.ReSharper.Psi.Xml.Tree;
using JetBrains.ReSharper.Refactorings.ChangeSignature;
using JetBrains.ReSharper.Feature.Services.Daemon;
using SydeLor.Annotations;
using SydeLor.RGreatEx.Services.PSI;
using SydeLor.RGreatEx.Services.Visitors;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.Resources.Microsoft;
using SydeLor.RGreatEx.Utils;
using SydeLor.RGreatEx.Utils.Xml;

namespace SydeLor.RGreatEx.i18n.XmlResource
{
  public static class ResxFileUtil
  {
    /// <summary>
    /// The resolved method's full name must equal this string exactly, so literals passed to any
    /// other call are ignored.
    /// </summary>
    private const string ResourceManagerGetStringMethod = "System.Resources.ResourceManager.GetString";

    [CanBeNull]
    public static ITypeMemberDeclaration GetResourceProperty([NotNull] this IProjectFile resourceFile, [NotNull] string resourceKey)
    {
      if (resourceFile == null)
        throw new ArgumentNullException("resourceFile");
      if (resourceKey == null)
        throw new ArgumentNullException("resourceKey");

      // The search runs only over the code file generated from the resource file; without it or a
      // solution there is nothing to search, so the result is null.
      var generatedCodeFile = resourceFile.GetGeneratedCode();
      var solution = resourceFile.GetSolution();
      if (generatedCodeFile == null || solution == null)
        return null;

      var psiManager = PsiManager.GetInstance(solution);
      var docManager = DocumentManager.GetInstance(solution);
      var document = docManager.GetDocument(generatedCodeFile);
      // When the PSI manager declines to build PSI for the generated file, the method falls
      // through and returns null.
      if (psiManager.ShouldBuildPsi(generatedCodeFile))
      {
        var psiFile = psiManager.GetPsiFile(document);
        if (psiFile == null)
          return null;

        // The key is turned into a string literal of the generated file's language so that its
        // text can be matched against literals in that file. For example, key Title becomes the
        // literal "Title" with its quotes. FindSame then searches only generatedCodeFile.
        var literal = PsiService.GetInstance(psiFile).CreateStringLiteral(psiFile.GetPsiModule(), resourceKey);
        var literalText = literal.GetText();
        var literalUsages = StringLiteralSearcher.FindSame(literalText, null, generatedCodeFile, NullProgressIndicator.Instance);

        foreach (var literalUsage in literalUsages)
        {
          var expression = literalUsage.Expression;
          var memberInfo = PsiService.GetInstance(expression).CreateMemberInfo(expression);
          // Literals with nothing in the second part of their member info are skipped.
          if (memberInfo.Second == null)
            continue;

          // Only a literal used with a call resolving to GetString counts; the same text used
          // anywhere else does not identify a property.
          if (memberInfo.Second.MemberKind == MemberKind.Method && string.Equals(memberInfo.Second.FullName, ResourceManagerGetStringMethod))
          {
            var declarationForProperty = expression.GetContainingElement<ITypeMemberDeclaration>();
            if (declarationForProperty != null)
            {
              // The first matching static member found is returned, and later matches are not
              // examined.
              var isStaticProperty = PsiService.GetInstance(expression).IsStaticProperty(declarationForProperty.DeclaredElement);
              if (isStaticProperty)
                return declarationForProperty;
            }
          }
        }
      }
      return null;
    }

    public static bool IsResxFile([NotNull] this IProjectFile projectFile)
    {
      if (projectFile == null)
        throw new ArgumentNullException("projectFile");

      // Any exception raised while querying the project file makes it count as not a resx file.
      try
      {
        if (!projectFile.IsValid || projectFile.IsMissing)
          return false;
        var type = projectFile.LanguageType;
        if (type == null)
          return false;
        // The language type name must be XML or RESX; files of any other language are rejected
        // even if they end in .resx.
        if (!String.Equals(type.Name, "XML") && !type.Name.EqualsOrdinal("RESX"))
          return false;
        if (projectFile.Name == null)
          return false;

        string extension = Path.GetExtension(projectFile.Name);
        // The extension test ignores case, so Strings.RESX passes while Strings.resx.cs, whose
        // extension is .cs, does not.
        if (extension != null && extension.EqualsIgnoreCase(".resx"))
          return true;
      }
      catch
      {
        return false;
      }
      return false;
    }

    public static bool IsSupported([CanBeNull] this IProjectFile projectFile)
    {
      // Generated files are excluded even when they are resx files.
      return projectFile != null && projectFile.IsResxFile() && !projectFile.IsGeneratedFile();
    }

    public static IExpression GetResourceKeyByDeclaration([NotNull] this IProjectFile projectFile,
                                                          [NotNull] IDeclaredElement declaredElement)
    {
      if (projectFile == null)
        throw new ArgumentNullException("projectFile");
      if (declaredElement == null)
        throw new ArgumentNullException("declaredElement");

      // Searching happens only when the element is declared in this project file; otherwise the
      // result is null.
      if (declaredElement.HasDeclarationsInProjectFile(projectFile))
      {
        var psiFile = PsiManager.PsiFile(projectFile);
        if (psiFile != null)
        {
          var stringLiteralSearcher = new StringLiteralSearcher(null, null, NullProgressIndicator.Instance);
          // The declared element is passed on as a tree node, so it must also implement ITreeNode
          // or the cast throws.
          stringLiteralSearcher.FindStringLiterals(psiFile, (ITreeNode) declaredElement);
          // Only the first literal occurrence is returned; null means none was found.
          foreach (var stringLiteralDescriptor in stringLiteralSearcher.TextOccurences)
          {
            return stringLiteralDescriptor.Expression;
          }
        }
      }
      return null;
    }

    public static void AddStringsToResx([NotNull] this ResourceFile resourceFile,
                                        [NotNull] IDictionary<string, ResourceEntry> values)
    {
      if (resourceFile == null)
        throw new ArgumentNullException("resourceFile");
      if (values == null)
        throw new ArgumentNullException("values");

      var xml = new XmlDocument();
      // Malformed XML makes LoadXml throw before anything is committed.
      xml.LoadXml(resourceFile.GetText());
      var root = xml.SelectSingleNode("//root");
      // Without a root element no entries are added, but the file text is still reformatted and
      // committed below.
      if (root != null)
      {
        // Dictionary keys are not used; each data element takes its name from the entry. An entry
        // whose name already exists gets a second data element.
        foreach (var tpl in values.Values)
        {
          var newElement = xml.CreateElement("data");
          var nameAttr = xml.CreateAttribute("name");
          nameAttr.InnerText = tpl.Name;
          newElement.Attributes.Append(nameAttr);
          // xml:space="preserve" is added only for a non-empty value, so surrounding whitespace in
          // the value is kept on reload.
          if (!string.IsNullOrEmpty(tpl.Value))
          {
            var xmlSpaceAttr = xml.CreateAttribute("xml:space", xml.GetNamespaceOfPrefix("xml"));
            xmlSpaceAttr.InnerText = "preserve";
            newElement.Attributes.Append(xmlSpaceAttr);
          }
          var valueElement = xml.CreateElement("value");
          valueElement.InnerText = tpl.Value;
          newElement.AppendChild(valueElement);
          // The comment child is written only when there is a comment, so entries without one have
          // just a value element.
          if (!string.IsNullOrEmpty(tpl.Comment))
          {
            var commentElement = xml.CreateElement("comment");
            commentElement.InnerText = tpl.Comment;
            newElement.AppendChild(commentElement);
          }
          root.AppendChild(newElement);
        }
      }
      resourceFile.CommitChanges(xml.Print());
    }

    public static void ChangeEntry([NotNull] this ResourceFile resourceFile,
                                   [NotNull] string name,
                                   [NotNull] string value,
                                   [CanBeNull] string comment)
    {
      if (resourceFile == null)
        throw new ArgumentNullException("resourceFile");
      if (name == null)
        throw new ArgumentNullException("name");
      if (value == null)
        throw new ArgumentNullException("value");
      
      var resourceEntry = new ResourceEntry(name, value, comment);
      var xml = new XmlDocument();
      xml.LoadXml(resourceFile.GetText());
      // The name is passed through SecurityElement.Escape before it goes into the single-quoted
      // XPath literal. Only the first data element directly under root with that name is edited.
      var dataNode = xml.SelectSingleNode(string.Format("/root/data[@name='{0}']", SecurityElement.Escape(name)));
      // When no entry matches, nothing changes, but the text is still re-printed and committed.
      if (dataNode != null)
      {
        dataNode.ChangeChildNode("value", resourceEntry.Value);
        // The value child is always written and created if missing, while an empty or null comment
        // removes any existing comment element.
        dataNode.ChangeOptionalChildNode("comment", resourceEntry.Comment);
      }
      resourceFile.CommitChanges(xml.Print());
    }

    public static void RenameResource([NotNull] this ResourceFile resourceFile,
                                      [NotNull] string oldName,
                                      [NotNull] string newName)
    {
      if (resourceFile == null)
        throw new ArgumentNullException("resourceFile");
      if (oldName == null)
        throw new ArgumentNullException("oldName");
      if (newName == null)
        throw new ArgumentNullException("newName");

      var xml = new XmlDocument();
      xml.LoadXml(resourceFile.GetText());
      var dataNode = xml.SelectSingleNode(string.Format("/root/data[@name='{0}']", SecurityElement.Escape(oldName)));
      // Unlike ChangeEntry, the file is committed only when the entry was found.
      if (dataNode != null)
      {
        // No check is made that newName is unused, so a rename can produce two entries with the
        // same name.
        dataNode.Attributes["name"].Value = newName;
        resourceFile.CommitChanges(xml.Print());
      }
    }

    // <summary>
    // Изменяет дочерний элемент, или создает его, если он отсутствует.
    // </summary>
    private static void ChangeChildNode([NotNull] this XmlNode parent,
                                       [NotNull] string tagName,
                                       [CanBeNull] string value)
    {
      if (parent == null)
        throw new ArgumentNullException("parent");
      if (tagName == null)
        throw new ArgumentNullException("tagName");

      // The tag name is used as a relative XPath, so only the first direct child with that name is
      // found.
      var node = parent.SelectSingleNode(tagName);
      // Элемента не было, создадим
      if (node == null)
      {
        node = parent.OwnerDocument.CreateElement(tagName);
        parent.AppendChild(node);
      }
      // A null value leaves the element present with empty text.
      node.InnerText = value;
    }

    // <summary>
    // Изменяет дочерний элемент, но не создает его, если он отсутствует и не создает пустой, если передано empty или null
    // </summary>
    // <param name="parent">Родитель</param>
    // <param name="tagName">Имя дочернего узла</param>
    // <param name="value">Значение узла</param>
    private static void ChangeOptionalChildNode([NotNull] this XmlNode parent,
                                               [NotNull] string tagName,
                                               [CanBeNull] string value)
    {
      if (parent == null)
        throw new ArgumentNullException("parent");
      if (tagName == null)
        throw new ArgumentNullException("tagName");

      var node = parent.SelectSingleNode(tagName);
      // Worked cases: value "" with an existing comment removes that element; value "" with no
      // comment does nothing; value "x" updates the element, creating it first if needed.
      if (string.IsNullOrEmpty(value) && node != null)
        parent.RemoveChild(node);
      else if (!string.IsNullOrEmpty(value))
      {
        // Элемента не было, создадим
        if (node == null)
        {
          node = parent.OwnerDocument.CreateElement(tagName);
          parent.AppendChild(node);
        }
        node.InnerText = value;
      }
    }

    private static void CommitChanges([NotNull] this ResourceFile resourceFile,
                                      [NotNull] string xmlText)
    {
      if (resourceFile == null)
        throw new ArgumentNullException("resourceFile");
      if (xmlText == null)
        throw new ArgumentNullException("xmlText");

      // The whole text of the project file's document is replaced in one SetText call.
      var docManager = DocumentManager.GetInstance(resourceFile.ProjectFile.GetSolution());
      var document = docManager.GetDocument(resourceFile.ProjectFile);
      document.SetText(xmlText);
    }

    [CanBeNull]
    public static ResourceEntry GetResourceEntry([NotNull] this IXmlTag element)
    {
      if (element == null)
        throw new ArgumentNullException("element");

      string name = null;
      string value = null;
      string comment = null;

      var nameXmlAttr = element.GetAttribute("name");
      // UnquotedValue gives the attribute text without its surrounding quotes.
      if (nameXmlAttr != null)
        name = nameXmlAttr.UnquotedValue;

      // Only the first value node is read, because the loop breaks after one pass; the comment
      // loop below works the same way.
      foreach (var v in element.FindNodes("value"))
      {
        IElement e = v;
        value = e.WriteToXml();
        break;
      }
      foreach (var v in element.FindNodes("comment"))
      {
        IElement e = v;
        comment = e.WriteToXml();
        break;
      }

      // An entry is produced only when both name and value were found; comment stays null when
      // absent.
      if (name != null && value != null)
        return new ResourceEntry(name, value, comment);
      return null;
    }

    [NotNull]
    private static string Print([NotNull] this XmlNode xml)
    {
      if (xml == null)
        throw new ArgumentNullException("xml");
      
      var sb = new StringBuilder();
      var writer = XmlWriter.Create(sb, new XmlWriterSettings
                                          {
                                            Indent = true
                                          });
      if (writer != null)
      {
        // The text comes from a ResxWriter writing into the same StringBuilder with indented
        // formatting. Leaving the using block disposes it, which flushes it before sb is read.
        using (var resXWriter = new ResxWriter(new StringWriter(sb)) { Formatting = Formatting.Indented })
        {
          // WriteContentTo writes the node's children rather than the node itself; for an
          // XmlDocument that is the full document content.
          xml.WriteContentTo(resXWriter);
        }
      }
      return sb.ToString();
    }
  }
}
