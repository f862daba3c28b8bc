// Stand-in for the host: the node classes shared by the C# and VB trees (built from Roslyn syntax).
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.ExtensionsAPI;
using JetBrains.ReSharper.Psi.ExtensionsAPI.Tree;
using JetBrains.ReSharper.Psi.Tree;

namespace StandIn.Roslyn
{
  public class CodeNode : TreeElement, ISyntaxElement
  {
    public SyntaxNode SyntaxNode { get; set; }

    protected SemanticModel Model { get { var file = File as CodeFile; return file == null ? null : file.Model; } }
    protected SyntaxNode CurrentSyntax { get { var file = File as CodeFile; return file == null ? SyntaxNode : file.Syntax(this, SyntaxNode); } }

    protected T Child<T>() where T : class { return Children.OfType<T>().FirstOrDefault(); }
  }

  public class CodeExpression : CodeNode, IExpression
  {
    public ConstantValue2 ConstantValue { get { return Constants.Of(Model, CurrentSyntax, Language); } }
    public ConstantValue2 CompileTimeConstantValue() { return ConstantValue; }
    public bool IsCompileTimeConstant() { return !ConstantValue.IsBadValue(); }
    public bool IsConstantValue() { return IsCompileTimeConstant(); }
    public JetBrains.DocumentModel.DocumentRange GetRange() { return GetDocumentRange(); }

    public IType Type()
    {
      SemanticModel model = Model;
      if (model == null) return null;
      TypeInfo info = model.GetTypeInfo(CurrentSyntax);
      return CodeType.Of(info.Type ?? info.ConvertedType, model.Compilation);
    }

    /// <summary>Writes the expression's text in place of this one; the file is parsed again.</summary>
    public IExpression ReplaceBy(IExpression expression)
    {
      return LowLevelModificationUtil.Replace(File, GetTreeTextRange(), expression.GetText()) as IExpression;
    }
  }

  public class CodeDeclaration : CodeNode, IDeclaration
  {
    /// <summary>The syntax whose symbol is declared (a field's first variable, say).</summary>
    protected virtual SyntaxNode DeclaringSyntax { get { return CurrentSyntax; } }

    public IDeclaredElement DeclaredElement
    {
      get
      {
        SemanticModel model = Model;
        if (model == null) return null;
        return Elements.Of(model.GetDeclaredSymbol(DeclaringSyntax), GetSolution(), model.Compilation);
      }
    }

    public string DeclaredName { get { IDeclaredElement element = DeclaredElement; return element == null ? null : element.ShortName; } }
  }

  public class CodeArgumentList : CodeNode, IArgumentListNode
  {
  }

  public class CodeAttribute : CodeNode, IAttribute
  {
  }

  /// <summary>A region directive; the converter links it to the end directive.</summary>
  public class CodeRegion : TokenElement
  {
    public string RegionText { get; set; }
    public ITreeNode EndRegion { get; set; }
  }

  public class CodeEndRegion : TokenElement
  {
  }

  /// <summary>
  /// Builds a code file's nodes from a Roslyn tree, for either language: a node per syntax node (of the kind the language
  /// makes for it), a leaf per token, and a node per #region / #endregion directive (paired afterwards).
  /// </summary>
  public sealed class TreeBuilder
  {
    private readonly Func<SyntaxNode, CodeNode> create;
    private readonly Func<SyntaxTrivia, TokenElement> directive;
    private readonly Func<TreeElement, SyntaxNode, SyntaxNode, bool> inline;

    /// <param name="create">The node the language makes for a syntax node.</param>
    /// <param name="directive">The region start or end node of a trivia, or null for other trivia.</param>
    /// <param name="inline">True when a child syntax node's own children go straight under the parent node.</param>
    public TreeBuilder(Func<SyntaxNode, CodeNode> create, Func<SyntaxTrivia, TokenElement> directive, Func<TreeElement, SyntaxNode, SyntaxNode, bool> inline)
    {
      this.create = create;
      this.directive = directive;
      this.inline = inline;
    }

    public void Fill(CodeFile file, SyntaxNode root)
    {
      file.Offset = 0;
      file.Length = file.Text.Length;
      AddChildren(file, root, new HashSet<int>());
      LinkRegions(file);
    }

    private void AddChildren(TreeElement parent, SyntaxNode syntax, HashSet<int> emitted)
    {
      foreach (SyntaxNodeOrToken child in syntax.ChildNodesAndTokens())
      {
        SyntaxToken first = child.IsToken ? child.AsToken() : child.AsNode().GetFirstToken(true);
        foreach (SyntaxTrivia trivia in first.LeadingTrivia)
        {
          TokenElement region = directive(trivia);
          if (region == null || !emitted.Add(trivia.SpanStart)) continue;
          region.Offset = trivia.Span.Start;
          region.Length = trivia.Span.Length;
          parent.AddChild(region);
        }

        if (child.IsToken)
        {
          SyntaxToken token = child.AsToken();
          if (token.Span.Length > 0) parent.AddChild(new TokenElement { Offset = token.SpanStart, Length = token.Span.Length });
          continue;
        }

        SyntaxNode node = child.AsNode();
        if (inline(parent, syntax, node))
        {
          AddChildren(parent, node, emitted);
          continue;
        }
        CodeNode element = create(node);
        element.SyntaxNode = node;
        element.Offset = node.SpanStart;
        element.Length = node.Span.Length;
        parent.AddChild(element);
        AddChildren(element, node, emitted);
      }
    }

    /// <summary>Pairs each #region with its #endregion, in text order.</summary>
    private static void LinkRegions(TreeElement root)
    {
      var open = new Stack<CodeRegion>();
      foreach (TreeElement node in root.Descendants().OrderBy(n => n.Offset))
      {
        if (node is CodeRegion) open.Push((CodeRegion) node);
        else if (node is CodeEndRegion && open.Count > 0) open.Pop().EndRegion = node;
      }
    }
  }
}
