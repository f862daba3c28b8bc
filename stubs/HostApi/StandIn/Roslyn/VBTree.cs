// Stand-in for the host: the VB PSI. A Roslyn VisualBasic syntax tree converted into the stand-in's mutable nodes, which
// implement the PSI interfaces the plug-in uses; the element factory parses expressions the same way.
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.VisualBasic;
using Microsoft.CodeAnalysis.VisualBasic.Syntax;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Editor;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.ExtensionsAPI.Tree;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Psi.VB;
using JetBrains.ReSharper.Psi.VB.Tree;

namespace StandIn.Roslyn
{
  public class VbFile : CodeFile, IVBFile
  {
    public override PsiLanguageType Language { get { return PsiLanguageType.VBASIC; } }
    public override FileElement Reparse() { Replaced = true; return VbConverter.Parse(ProjectFile, ParsedDocument); }
  }

  public class VbExpression : CodeExpression, IVBExpression
  {
  }

  public class VbLiteral : VbExpression, ILiteralExpression
  {
  }

  public class VbExpressionArgument : CodeNode, IExpressionArgument, IVBArgumentNode
  {
    public IVBExpression Expression { get { return Child<IVBExpression>(); } }
  }

  public class VbNamedArgument : VbExpressionArgument, INamedArgument
  {
    public string ParameterName { get { return ((SimpleArgumentSyntax) SyntaxNode).NameColonEquals.Name.Identifier.ValueText; } }
  }

  /// <summary>x(...): a call or an indexer.</summary>
  public class VbIndexExpression : VbExpression, IIndexExpression
  {
    public IReference Reference { get { return new CodeReference(this, SyntaxNode); } }
    public IList<IArgument> Arguments { get { CodeArgumentList list = Child<CodeArgumentList>(); return list == null ? new List<IArgument>() : list.Children.OfType<IArgument>().ToList(); } }
  }

  public class VbObjectCreation : VbExpression, IObjectCreationExpression
  {
    public IReference ConstructorReference { get { return new CodeReference(this, SyntaxNode); } }
    public IList<IArgument> Arguments { get { CodeArgumentList list = Child<CodeArgumentList>(); return list == null ? new List<IArgument>() : list.Children.OfType<IArgument>().ToList(); } }
  }

  public class VbParenthesized : VbExpression, IParenthesizedExpression
  {
    public IExpression Expression { get { return Child<IExpression>(); } }
  }

  public class VbAssignment : CodeNode, IAssignmentStatement
  {
    public IVBExpression LValue { get { return Child<IVBExpression>(); } }
  }

  public class VbLocalDeclaration : CodeNode, ILocalDeclarationStatement
  {
    public LocalDeclarationKind Kind
    {
      get
      {
        var modifiers = ((LocalDeclarationStatementSyntax) SyntaxNode).Modifiers;
        return modifiers.Any(SyntaxKind.ConstKeyword) ? LocalDeclarationKind.CONST : modifiers.Any(SyntaxKind.StaticKeyword) ? LocalDeclarationKind.STATIC : LocalDeclarationKind.DIM;
      }
    }
  }

  public class VbCase : CodeNode, ICaseStatementNode
  {
  }

  public class VbGoto : CodeNode, IGotoStatement
  {
  }

  public class VbTypeDeclaration : CodeDeclaration, ITypeDeclaration
  {
    protected override SyntaxNode DeclaringSyntax { get { return CurrentSyntax is TypeBlockSyntax ? ((TypeBlockSyntax) CurrentSyntax).BlockStatement : CurrentSyntax is EnumBlockSyntax ? ((EnumBlockSyntax) CurrentSyntax).EnumStatement : CurrentSyntax; } }
  }

  public class VbMemberDeclaration : CodeDeclaration, ITypeMemberDeclaration
  {
    protected override SyntaxNode DeclaringSyntax
    {
      get
      {
        if (CurrentSyntax is FieldDeclarationSyntax) return ((FieldDeclarationSyntax) CurrentSyntax).Declarators.First().Names.First();
        if (CurrentSyntax is MethodBlockBaseSyntax) return ((MethodBlockBaseSyntax) CurrentSyntax).BlockStatement;
        if (CurrentSyntax is PropertyBlockSyntax) return ((PropertyBlockSyntax) CurrentSyntax).PropertyStatement;
        return CurrentSyntax;
      }
    }

    protected SyntaxTokenList Modifiers
    {
      get
      {
        SyntaxNode syntax = DeclaringSyntax;
        if (syntax is ModifiedIdentifierSyntax) return ((FieldDeclarationSyntax) CurrentSyntax).Modifiers;
        return syntax is MethodBaseSyntax ? ((MethodBaseSyntax) syntax).Modifiers : default(SyntaxTokenList);
      }
    }
  }

  public class VbPropertyDeclaration : VbMemberDeclaration, IPropertyDeclaration
  {
    public bool IsStatic { get { return Modifiers.Any(SyntaxKind.SharedKeyword); } }
  }

  public class VbConstantDeclaration : VbMemberDeclaration, IConstantDeclaration
  {
  }

  /// <summary>#Region "name"; RegionName is the quoted name.</summary>
  public class VbRegion : CodeRegion, IRegionPreprocessorDirectiveNode
  {
    public ITreeNode RegionName { get { return (ITreeNode) FirstChild; } }
  }

  /// <summary>Converts a Roslyn VB syntax tree into the stand-in's nodes.</summary>
  public static class VbConverter
  {
    public static FileElement Parse(IProjectFile projectFile, IDocument document)
    {
      string text = document.GetText();
      var file = new VbFile { ProjectFile = projectFile, Document = document, Text = text, Tree = VisualBasicSyntaxTree.ParseText(text, path: projectFile == null ? string.Empty : projectFile.Location.FullPath) };
      Fill(file, file.Tree.GetRoot());
      return file;
    }

    private static readonly TreeBuilder Builder = new TreeBuilder(Create, Directive, (parent, syntax, node) => false);

    private static void Fill(CodeFile file, SyntaxNode root) { Builder.Fill(file, root); }

    /// <summary>#Region "name" keeps its quoted name as a child token (RegionName).</summary>
    private static TokenElement Directive(SyntaxTrivia trivia)
    {
      if (trivia.IsKind(SyntaxKind.RegionDirectiveTrivia))
      {
        SyntaxToken name = ((RegionDirectiveTriviaSyntax) trivia.GetStructure()).Name;
        var region = new VbRegion { RegionText = name.ValueText };
        region.AddChild(new TokenElement { Offset = name.SpanStart, Length = name.Span.Length });
        return region;
      }
      return trivia.IsKind(SyntaxKind.EndRegionDirectiveTrivia) ? new CodeEndRegion() : null;
    }

    private static CodeNode Create(SyntaxNode node)
    {
      if (node is LiteralExpressionSyntax) return new VbLiteral();
      if (node is InvocationExpressionSyntax) return new VbIndexExpression();
      if (node is ObjectCreationExpressionSyntax) return new VbObjectCreation();
      if (node is ParenthesizedExpressionSyntax) return new VbParenthesized();
      if (node is ExpressionSyntax) return new VbExpression();
      if (node is SimpleArgumentSyntax) return ((SimpleArgumentSyntax) node).IsNamed ? new VbNamedArgument() : new VbExpressionArgument();
      if (node is ArgumentListSyntax) return new CodeArgumentList();
      if (node is AssignmentStatementSyntax) return new VbAssignment();
      if (node is LocalDeclarationStatementSyntax) return new VbLocalDeclaration();
      if (node is CaseStatementSyntax) return new VbCase();
      if (node is GoToStatementSyntax) return new VbGoto();
      if (node is TypeBlockSyntax || node is EnumBlockSyntax) return new VbTypeDeclaration();
      if (node is PropertyBlockSyntax || node is PropertyStatementSyntax && !(node.Parent is PropertyBlockSyntax)) return new VbPropertyDeclaration();
      if (node is FieldDeclarationSyntax) return ((FieldDeclarationSyntax) node).Modifiers.Any(SyntaxKind.ConstKeyword) ? new VbConstantDeclaration() : new VbMemberDeclaration();
      if (node is MethodBlockBaseSyntax && !(node is AccessorBlockSyntax)) return new VbMemberDeclaration();
      if (node is AttributeSyntax) return new CodeAttribute();
      return new CodeNode();
    }

    /// <summary>A tree of its own for text that is not in a document (the element factory's expressions).</summary>
    public static VbFile ParseDetached(string text, SyntaxNode root)
    {
      var file = new VbFile { Text = text };
      Fill(file, root);
      return file;
    }
  }

  public class VbElementFactory : VBElementFactory
  {
    public override IVBExpression CreateExpression(string format, params object[] args)
    {
      string text = CsConverter.Substitute(format, args ?? new object[0], ".");
      // Parsed inside parentheses, so that the expression itself is a child of the detached file.
      ExpressionSyntax syntax = SyntaxFactory.ParseExpression("(" + text + ")");
      VbFile file = VbConverter.ParseDetached(syntax.ToFullString(), syntax);
      return file.Children.OfType<IVBExpression>().First();
    }
  }
}
