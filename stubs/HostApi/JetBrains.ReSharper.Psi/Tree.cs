// Stand-in for the host's API: the mutable PSI node base and tree modification
// (JetBrains.ReSharper.Psi.ExtensionsAPI, .ExtensionsAPI.Tree), written from the plug-in's calls only.
// Node ranges are document offsets. An edit rewrites the document text and the file is parsed again;
// the old nodes then report IsValid() == false.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Editor;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.Util;

namespace JetBrains.ReSharper.Psi.ExtensionsAPI.Tree
{
  public class CompositeNodeType
  {
    public CompositeNodeType(string name) { Name = name; }
    public string Name { get; private set; }
    public override string ToString() { return Name; }
  }

  /// <summary>A node: its children, and its range in the file's text.</summary>
  public abstract class TreeElement : ITreeNode
  {
    private readonly List<TreeElement> children = new List<TreeElement>();
    private TreeElement parent;

    public int Offset { get; set; }
    public int Length { get; set; }
    public IList<TreeElement> Children { get { return children; } }

    public void AddChild(TreeElement child)
    {
      child.parent = this;
      children.Add(child);
    }

    /// <summary>Puts the new child in the old one's place; the old one leaves the tree.</summary>
    public void Swap(TreeElement oldChild, TreeElement newChild)
    {
      children[children.IndexOf(oldChild)] = newChild;
      newChild.parent = this;
      oldChild.parent = null;
    }

    public virtual FileElement File { get { return parent == null ? this as FileElement : parent.File; } }
    public virtual PsiLanguageType Language { get { return File == null ? PsiLanguageType.UNKNOWN : File.Language; } }
    public virtual bool IsValid() { FileElement file = File; return file != null && file.IsCurrent; }
    public ITreeNode ToTreeNode() { return this; }
    public virtual string GetText() { FileElement file = File; return file == null ? string.Empty : file.Text.Substring(Offset, Length); }

    public T GetContainingElement<T>(bool returnThis) where T : IElement
    {
      for (TreeElement node = returnThis ? this : parent; node != null; node = node.parent)
        if (node is T) return (T) (object) node;
      return default(T);
    }

    public T GetContainingElement<T>() where T : IElement { return GetContainingElement<T>(false); }
    public IFile GetContainingFile() { return File; }
    public PsiManager GetManager() { IProjectFile file = GetProjectFile(); return file == null ? null : PsiManager.GetInstance(file.GetSolution()); }
    public IPsiModule GetPsiModule() { IProject project = GetProject(); return project as IPsiModule; }
    public IProject GetProject() { IProjectFile file = GetProjectFile(); return file == null ? null : file.GetProject(); }
    public IProjectFile GetProjectFile() { FileElement file = File; return file == null ? null : file.ProjectFile; }
    public ISolution GetSolution() { IProjectFile file = GetProjectFile(); return file == null ? null : file.GetSolution(); }
    public virtual DocumentRange GetDocumentRange() { FileElement file = File; return file == null ? DocumentRange.InvalidRange : file.GetDocumentRange(GetTreeTextRange()); }
    public DocumentRange GetNavigationRange() { return GetDocumentRange(); }
    public TextRange GetTreeTextRange() { return new TextRange(Offset, Offset + Length); }
    public int GetTreeStartOffset() { return Offset; }
    public CharArrayRange GetTextAsCharArrayRange() { return new CharArrayRange(File.Text.ToCharArray(), Offset, Offset + Length); }

    public void ProcessDescendants(IRecursiveElementProcessor processor)
    {
      foreach (TreeElement child in children.ToArray())
      {
        if (processor.ProcessingIsFinished) return;
        child.Process(processor);
      }
    }

    private void Process(IRecursiveElementProcessor processor)
    {
      processor.ProcessBeforeInterior(this);
      if (processor.InteriorShouldBeProcessed(this)) ProcessDescendants(processor);
      if (!processor.ProcessingIsFinished) processor.ProcessAfterInterior(this);
    }

    /// <summary>The innermost node at the offset with no children (a token).</summary>
    public IElement FindTokenAt(int offset)
    {
      if (offset < Offset || offset > Offset + Length) return null;
      foreach (TreeElement child in children)
        if (offset >= child.Offset && offset < child.Offset + child.Length) return child.FindTokenAt(offset);
      return children.Count == 0 && offset < Offset + Length ? this : null;
    }

    /// <summary>The innermost node that holds the whole range.</summary>
    public TreeElement FindElementContaining(TextRange range)
    {
      foreach (TreeElement child in children)
        if (child.Offset <= range.StartOffset && range.EndOffset <= child.Offset + child.Length && child.Length > 0)
          return child.FindElementContaining(range);
      return this;
    }

    public IEnumerable<TreeElement> Descendants()
    {
      foreach (TreeElement child in children)
      {
        yield return child;
        foreach (TreeElement descendant in child.Descendants()) yield return descendant;
      }
    }

    public ITreeNode Parent { get { return parent; } }
    public ITreeNode FirstChild { get { return children.Count > 0 ? children[0] : null; } }
    public ITreeNode NextSibling { get { return Sibling(1); } }
    public ITreeNode PrevSibling { get { return Sibling(-1); } }

    private ITreeNode Sibling(int delta)
    {
      if (parent == null) return null;
      int index = parent.children.IndexOf(this) + delta;
      return index >= 0 && index < parent.children.Count ? parent.children[index] : null;
    }

    public override string ToString() { return GetType().Name + " " + GetTreeTextRange() + " '" + GetText() + "'"; }
  }

  /// <summary>A leaf node.</summary>
  public class TokenElement : TreeElement, ITokenNode
  {
  }

  /// <summary>
  /// A file's tree. It is current while its document has the text it was parsed from; an edit of a node replaces
  /// the node's text in the document.
  /// </summary>
  public abstract class FileElement : TreeElement, IFile
  {
    public string Text { get; set; }
    public IDocument Document { get; set; }
    public virtual IProjectFile ProjectFile { get; set; }
    public IProjectFile ProjectItem { get { return ProjectFile; } }
    public virtual IDocument ParsedDocument { get { return Document; } }
    public override FileElement File { get { return this; } }
    public abstract override PsiLanguageType Language { get; }
    public bool Replaced { get; set; }

    public bool IsCurrent { get { return !Replaced && (Document == null || Document.GetText() == Text); } }
    public override bool IsValid() { return IsCurrent; }

    public IElement FindElementAt(TextRange range) { return FindElementContaining(range); }
    public IElement FindTokenAt(DocumentRange range) { return FindTokenAt(range.TextRange.StartOffset); }
    public DocumentRange GetDocumentRange(TextRange range) { return new DocumentRange(ParsedDocument, range); }
    public DocumentRange[] GetIntersectingRanges(TextRange range) { return new[] { GetDocumentRange(range) }; }
    public TextRange Translate(DocumentRange range) { return range.TextRange; }

    /// <summary>The file of the document's text now (parsed again after an edit).</summary>
    public abstract FileElement Reparse();

    /// <summary>
    /// Keeps this tree after an edit of one node's exact range, as the host's incremental reparse does: that node is
    /// swapped for the new file's node at the new range, the nodes after it move by the change in length, and this file
    /// takes the new text, so its other nodes stay valid. Returns the new node, or null (and this file stays replaced)
    /// when no single node covered the range.
    /// </summary>
    public TreeElement Graft(TextRange range, FileElement newFile, TreeElement newNode)
    {
      TreeElement old = Descendants().FirstOrDefault(n => n.Offset == range.StartOffset && n.Length == range.Length && n.Length > 0);
      if (old == null || newNode == null || newNode == newFile || newNode.Length == 0) return null;
      int delta = newNode.Length - old.Length;
      var inside = new System.Collections.Generic.HashSet<TreeElement>(old.Descendants());
      foreach (TreeElement node in Descendants().ToList())
        if (node != old && !inside.Contains(node) && node.Offset >= range.EndOffset) node.Offset += delta;
      for (TreeElement ancestor = old.Parent as TreeElement; ancestor != null; ancestor = ancestor.Parent as TreeElement) ancestor.Length += delta;
      ((TreeElement) newNode.Parent).Children.Remove(newNode);
      TreeElement parent = (TreeElement) old.Parent;
      parent.Swap(old, newNode);
      Text = newFile.Text;
      Replaced = false;
      Grafted(newFile);
      return newNode;
    }

    /// <summary>Takes what else of the new file the tree needs after a graft.</summary>
    protected virtual void Grafted(FileElement newFile) { }

    /// <summary>The outermost node of the new file whose range is the given one.</summary>
    public static TreeElement NodeAt(FileElement file, TextRange range)
    {
      TreeElement best = null;
      foreach (TreeElement node in new[] { (TreeElement) file }.Concat(file.Descendants()))
        if (node.Offset == range.StartOffset && node.Length == range.Length && (best == null || node.Length > 0)) { best = node; break; }
      return best ?? file.FindElementContaining(range);
    }
  }
}

namespace JetBrains.ReSharper.Psi.ExtensionsAPI
{
  using JetBrains.ReSharper.Psi.ExtensionsAPI.Tree;

  public static class LowLevelModificationUtil
  {
    /// <summary>Replaces the nodes first..last (siblings) by the text of the new nodes; returns the first new node.</summary>
    public static ITreeNode ReplaceChildRange(ITreeNode first, ITreeNode last, params ITreeNode[] newNodes)
    {
      var from = (TreeElement) first;
      var to = (TreeElement) last;
      string text = string.Concat(newNodes.Select(n => n.GetText()).ToArray());
      return Replace(from.File, new TextRange(from.Offset, to.Offset + to.Length), text);
    }

    /// <summary>Writes text over the range of the file's document and parses the file again.</summary>
    public static TreeElement Replace(FileElement file, TextRange range, string text)
    {
      IDocument document = file.ParsedDocument;
      document.ReplaceText(range, text);
      FileElement newFile = file.Reparse();
      TreeElement node = FileElement.NodeAt(newFile, new TextRange(range.StartOffset, range.StartOffset + text.Length));
      return file.Graft(range, newFile, node) ?? node;
    }
  }
}

namespace JetBrains.ReSharper.Psi.ExtensionsAPI.Tree
{
  public static class ModificationUtil
  {
    public static ITreeNode ReplaceChild(ITreeNode oldChild, ITreeNode newChild)
    {
      return JetBrains.ReSharper.Psi.ExtensionsAPI.LowLevelModificationUtil.ReplaceChildRange(oldChild, oldChild, newChild);
    }
  }
}
