// Stand-in for the host: the node classes shared by the C# and VB trees (built from Roslyn syntax).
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
}
