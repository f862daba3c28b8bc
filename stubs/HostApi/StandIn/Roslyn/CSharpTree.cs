// Stand-in for the host: the C# PSI. A Roslyn C# syntax tree converted into the stand-in's mutable nodes, which
// implement the PSI interfaces the plug-in uses; the element factory parses expressions the same way.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Editor;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.CSharp;
using JetBrains.ReSharper.Psi.CSharp.Tree;
using JetBrains.ReSharper.Psi.ExtensionsAPI;
using JetBrains.ReSharper.Psi.ExtensionsAPI.Tree;
using JetBrains.ReSharper.Psi.Tree;
using IBinaryExpression = JetBrains.ReSharper.Psi.CSharp.Tree.IBinaryExpression;

namespace StandIn.Roslyn
{
  public class CsFile : CodeFile, ICSharpFile
  {
    public override PsiLanguageType Language { get { return PsiLanguageType.CSHARP; } }
    public override FileElement Reparse() { Replaced = true; return CsConverter.Parse(ProjectFile, ParsedDocument); }
  }

  public class CsExpression : CodeExpression, ICSharpExpression
  {
  }

  public class CsLiteral : CsExpression, ILiteralExpression
  {
  }

  public class CsArgument : CodeNode, ICSharpArgument, ICSharpArgumentNode
  {
    public ICSharpExpression Value { get { return Child<ICSharpExpression>(); } }
  }

  public class CsInvocation : CsExpression, IInvocationExpression, IInvocationExpressionNode
  {
    public ICSharpExpression InvokedExpression { get { return Child<ICSharpExpression>(); } }
    private IEnumerable<CsArgument> ArgumentNodes { get { CodeArgumentList list = Child<CodeArgumentList>(); return list == null ? new CsArgument[0] : list.Children.OfType<CsArgument>(); } }
    IList<IArgument> IArgumentsOwner.Arguments { get { return ArgumentNodes.Cast<IArgument>().ToList(); } }
    IList<ICSharpArgumentNode> IInvocationExpressionNode.Arguments { get { return ArgumentNodes.Cast<ICSharpArgumentNode>().ToList(); } }
    public ICSharpExpression ReplaceBy(ICSharpExpression expression) { return (ICSharpExpression) base.ReplaceBy(expression); }
    IInvocationExpressionNode IInvocationExpression.ToTreeNode() { return this; }
    public IReference Reference { get { return new CodeReference(this, SyntaxNode); } }
  }

  public class CsReferenceExpression : CsExpression, IReferenceExpression, IReferenceExpressionNode
  {
    public ICSharpExpression QualifierExpression { get { return SyntaxNode is MemberAccessExpressionSyntax ? Child<ICSharpExpression>() : null; } }
    public IReference Reference { get { return new CodeReference(this, SyntaxNode); } }
    IReferenceExpressionNode IReferenceExpression.ToTreeNode() { return this; }
    public ITokenNode NameIdentifier { get { return Children.OfType<TokenElement>().LastOrDefault(t => !(t is CodeRegion) && t.GetText() != "." && t.GetText() != "->"); } }
    public ITreeNode TypeArgumentList { get { return Children.OfType<CodeNode>().FirstOrDefault(c => c.SyntaxNode is TypeArgumentListSyntax); } }
    public int TypeArgumentsNumber { get { var list = TypeArgumentList as CodeNode; return list == null ? 0 : ((TypeArgumentListSyntax) list.SyntaxNode).Arguments.Count; } }
  }

  public class CsBinary : CsExpression, IBinaryExpression, IBinaryExpressionNode
  {
    public ICSharpExpression LeftOperand { get { return Children.OfType<ICSharpExpression>().FirstOrDefault(); } }
    public ICSharpExpression RightOperand { get { return Children.OfType<ICSharpExpression>().Skip(1).FirstOrDefault(); } }
    public ITokenNode OperatorSign { get { return Children.OfType<TokenElement>().FirstOrDefault(); } }
    IBinaryExpressionNode IBinaryExpression.ToTreeNode() { return this; }
  }

  public class CsRelational : CsBinary, IRelationalExpression
  {
  }

  public class CsUnary : CsExpression, IUnaryOperatorExpression, IUnaryOperatorExpressionNode
  {
    public ICSharpExpression Operand { get { return Child<ICSharpExpression>(); } }
    public ITokenNode OperatorSign { get { return Children.OfType<TokenElement>().FirstOrDefault(); } }
  }

  public class CsParenthesized : CsExpression, IParenthesizedExpression, IParenthesizedExpressionNode
  {
    public IExpression Expression { get { return Child<IExpression>(); } }
  }

  public class CsAssignment : CsExpression, IAssignmentExpression
  {
    public ICSharpExpression Dest { get { return Child<ICSharpExpression>(); } }
  }

  public class CsElementAccess : CsExpression, IElementAccessExpression
  {
    public IReference Reference { get { return new CodeReference(this, SyntaxNode); } }
    public ICSharpExpression Operand { get { return Child<ICSharpExpression>(); } }
    public IList<IArgument> Arguments { get { CodeArgumentList list = Child<CodeArgumentList>(); return list == null ? new List<IArgument>() : list.Children.OfType<IArgument>().ToList(); } }
  }

  public class CsObjectCreation : CsExpression, IObjectCreationExpression
  {
    public IReference ConstructorReference { get { return new CodeReference(this, SyntaxNode); } }
    public IList<IArgument> Arguments { get { CodeArgumentList list = Child<CodeArgumentList>(); return list == null ? new List<IArgument>() : list.Children.OfType<IArgument>().ToList(); } }
  }

  public class CsConstructorInitializer : CodeNode, IConstructorInitializer
  {
    public IReference Reference { get { return new CodeReference(this, SyntaxNode); } }
    public IList<IArgument> Arguments { get { CodeArgumentList list = Child<CodeArgumentList>(); return list == null ? new List<IArgument>() : list.Children.OfType<IArgument>().ToList(); } }
  }

  public class CsTypeDeclaration : CodeDeclaration, ITypeDeclaration
  {
  }

  public class CsMemberDeclaration : CodeDeclaration, ITypeMemberDeclaration
  {
    protected override SyntaxNode DeclaringSyntax
    {
      get
      {
        var fieldSyntax = CurrentSyntax as BaseFieldDeclarationSyntax;
        // A field statement with several variables is one declaration here, named for its first
        // variable only; the host gives each variable a declaration of its own.
        return fieldSyntax != null ? fieldSyntax.Declaration.Variables.First() : CurrentSyntax;
      }
    }
  }

  public class CsPropertyDeclaration : CsMemberDeclaration, IPropertyDeclaration
  {
    public bool IsStatic { get { return ((MemberDeclarationSyntax) SyntaxNode).Modifiers.Any(SyntaxKind.StaticKeyword); } }
  }

  public class CsConstantDeclaration : CsMemberDeclaration, IConstantDeclaration
  {
  }

  public class CsStatement : CodeNode, ICSharpStatement
  {
  }

  public class CsLocalConstant : CodeDeclaration, ILocalConstantDeclaration, ICSharpStatement
  {
    /// <summary>
    /// As with fields, a local constant statement with several variables is one declaration, for
    /// its first variable only.
    /// </summary>
    protected override SyntaxNode DeclaringSyntax { get { return ((LocalDeclarationStatementSyntax) CurrentSyntax).Declaration.Variables.First(); } }
  }

  public class CsGotoCase : CsStatement, IGotoCaseStatement
  {
  }

  public class CsSwitchLabel : CodeNode, ISwitchLabelStatement
  {
  }

  public class CsRegion : CodeRegion, IStartRegionNode
  {
    public string Name { get { return RegionText; } }
  }

  /// <summary>Converts a Roslyn C# syntax tree into the stand-in's nodes.</summary>
  public static class CsConverter
  {
    public static FileElement Parse(IProjectFile projectFile, IDocument document)
    {
      string text = document.GetText();
      var file = new CsFile { ProjectFile = projectFile, Document = document, Text = text, Tree = CSharpSyntaxTree.ParseText(text, path: projectFile == null ? string.Empty : projectFile.Location.FullPath) };
      Fill(file, file.Tree.GetRoot());
      return file;
    }

    /// <summary>A tree of its own for text that is not in a document (the element factory's expressions).</summary>
    public static CsFile ParseDetached(string text, SyntaxNode root)
    {
      var file = new CsFile { Text = text };
      Fill(file, root);
      return file;
    }

    private static readonly TreeBuilder Builder = new TreeBuilder(Create, Directive,
      // A member access's name: its identifier goes straight under the reference expression.
      (parent, syntax, node) => parent is CsReferenceExpression && syntax is MemberAccessExpressionSyntax && node == ((MemberAccessExpressionSyntax) syntax).Name);

    private static void Fill(CodeFile file, SyntaxNode root) { Builder.Fill(file, root); }

    private static TokenElement Directive(SyntaxTrivia trivia)
    {
      if (trivia.IsKind(SyntaxKind.RegionDirectiveTrivia))
        return new CsRegion { RegionText = ((RegionDirectiveTriviaSyntax) trivia.GetStructure()).EndOfDirectiveToken.LeadingTrivia.ToString().Trim() };
      return trivia.IsKind(SyntaxKind.EndRegionDirectiveTrivia) ? new CodeEndRegion() : null;
    }

    private static readonly SyntaxKind[] Relational = { SyntaxKind.LessThanExpression, SyntaxKind.GreaterThanExpression, SyntaxKind.LessThanOrEqualExpression, SyntaxKind.GreaterThanOrEqualExpression };

    private static CodeNode Create(SyntaxNode node)
    {
      if (node is LiteralExpressionSyntax) return new CsLiteral();
      if (node is InvocationExpressionSyntax) return new CsInvocation();
      if (node is MemberAccessExpressionSyntax || node is SimpleNameSyntax && !(node.Parent is TypeDeclarationSyntax)) return new CsReferenceExpression();
      if (node is BinaryExpressionSyntax) return Relational.Contains(node.Kind()) ? new CsRelational() : new CsBinary();
      if (node is PrefixUnaryExpressionSyntax) return new CsUnary();
      if (node is ParenthesizedExpressionSyntax) return new CsParenthesized();
      if (node is AssignmentExpressionSyntax) return new CsAssignment();
      if (node is ElementAccessExpressionSyntax) return new CsElementAccess();
      if (node is ObjectCreationExpressionSyntax) return new CsObjectCreation();
      if (node is ExpressionSyntax) return new CsExpression();
      if (node is ArgumentSyntax) return new CsArgument();
      if (node is BaseArgumentListSyntax) return new CodeArgumentList();
      if (node is ConstructorInitializerSyntax) return new CsConstructorInitializer();
      if (node is BaseTypeDeclarationSyntax || node is DelegateDeclarationSyntax) return new CsTypeDeclaration();
      if (node is BasePropertyDeclarationSyntax) return new CsPropertyDeclaration();
      if (node is FieldDeclarationSyntax) return ((FieldDeclarationSyntax) node).Modifiers.Any(SyntaxKind.ConstKeyword) ? new CsConstantDeclaration() : new CsMemberDeclaration();
      if (node is MemberDeclarationSyntax && !(node is BaseNamespaceDeclarationSyntax)) return new CsMemberDeclaration();
      if (node is LocalDeclarationStatementSyntax && ((LocalDeclarationStatementSyntax) node).IsConst) return new CsLocalConstant();
      if (node.IsKind(SyntaxKind.GotoCaseStatement)) return new CsGotoCase();
      if (node is StatementSyntax) return new CsStatement();
      if (node is SwitchLabelSyntax) return new CsSwitchLabel();
      if (node is AttributeSyntax) return new CodeAttribute();
      return new CodeNode();
    }

    /// <summary>The text that stands for a factory argument: an element's text, a declared element's qualified name.</summary>
    public static string ArgumentText(object argument, string separator)
    {
      var element = argument as IElement;
      if (element != null) return element.GetText();
      var declaration = argument as IDeclaration;
      if (declaration != null) argument = declaration.DeclaredElement;
      var type = argument as ITypeElement;
      if (type != null) return type.CLRName.Replace('+', '.');
      var declared = argument as IDeclaredElement;
      if (declared != null)
      {
        ITypeElement containing = declared.GetContainingType();
        return containing == null ? declared.ShortName : containing.CLRName.Replace('+', '.') + separator + declared.ShortName;
      }
      return Convert.ToString(argument, System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string Substitute(string format, object[] args, string separator)
    {
      string text = format;
      for (int i = args.Length - 1; i >= 0; i--) text = text.Replace("$" + i, ArgumentText(args[i], separator));
      return text;
    }
  }

  public class CsElementFactory : CSharpElementFactory
  {
    /// <summary>
    /// Arguments are pasted in as text, with declared elements written as qualified names, and
    /// nothing is bound to them. The host's factory binds the reference it makes for a
    /// declared-element argument to that element.
    /// </summary>
    public override ICSharpExpression CreateExpression(string format, params object[] args)
    {
      string text = CsConverter.Substitute(format, args ?? new object[0], ".");
      // Parsed inside parentheses, so that the expression itself is a child of the detached file.
      ExpressionSyntax syntax = SyntaxFactory.ParseExpression("(" + text + ")");
      CsFile file = CsConverter.ParseDetached(syntax.ToFullString(), syntax);
      return file.Children.OfType<ICSharpExpression>().First();
    }
  }
}
