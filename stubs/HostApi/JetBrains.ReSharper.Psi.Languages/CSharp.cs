// Stand-in for the host's API: the C# PSI (JetBrains.ReSharper.Psi.CSharp, .Tree, .Util), written from the
// plug-in's calls only. The stand-in's C# syntax trees implement these interfaces.
using System;
using System.Collections.Generic;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi.CSharp.Tree;
using JetBrains.ReSharper.Psi.Tree;

namespace JetBrains.ReSharper.Psi.CSharp
{
  public class CSharpLanguageService
  {
    public static PsiLanguageType CSHARP { get { return PsiLanguageType.CSHARP; } }
  }

  /// <summary>Creates C# expressions from text; $0..$n in the format stand for the arguments.</summary>
  public abstract class CSharpElementFactory
  {
    public static Func<object, CSharpElementFactory> Factory;
    public static CSharpElementFactory GetInstance(ISolution solution) { return Factory(solution); }
    public static CSharpElementFactory GetInstance(IPsiModule module) { return Factory(module); }
    public abstract ICSharpExpression CreateExpression(string format, params object[] args);
  }
}

namespace JetBrains.ReSharper.Psi.CSharp.Util
{
  public static class CSharpDeclaredElementUtil
  {
    public static bool IsProperty(IDeclaredElement element) { return element is IProperty; }
  }
}

namespace JetBrains.ReSharper.Psi.CSharp.Tree
{
  public interface ICSharpFile : IFile
  {
  }

  public interface ICSharpExpression : IExpression
  {
    IType Type();
  }

  public interface ICSharpArgument : IArgument
  {
    ICSharpExpression Value { get; }
  }

  public interface ICSharpArgumentNode : ITreeNode
  {
    ICSharpExpression Value { get; }
  }

  public interface IInvocationExpressionNode : ITreeNode
  {
    IList<ICSharpArgumentNode> Arguments { get; }
  }

  public interface IInvocationExpression : ICSharpExpression, IArgumentsOwner
  {
    ICSharpExpression InvokedExpression { get; }
    ICSharpExpression ReplaceBy(ICSharpExpression expression);
    new IInvocationExpressionNode ToTreeNode();
  }

  public interface IReferenceExpressionNode : ITreeNode
  {
    ITokenNode NameIdentifier { get; }
    ITreeNode TypeArgumentList { get; }
    int TypeArgumentsNumber { get; }
  }

  public interface IReferenceExpression : ICSharpExpression
  {
    ICSharpExpression QualifierExpression { get; }
    IReference Reference { get; }
    new IReferenceExpressionNode ToTreeNode();
  }

  public interface IBinaryExpressionNode : ITreeNode
  {
    ITokenNode OperatorSign { get; }
  }

  public interface IBinaryExpression : ICSharpExpression
  {
    ICSharpExpression LeftOperand { get; }
    ICSharpExpression RightOperand { get; }
    new IBinaryExpressionNode ToTreeNode();
  }

  public interface IRelationalExpression : IBinaryExpression
  {
  }

  public interface IUnaryOperatorExpression : ICSharpExpression
  {
    ICSharpExpression Operand { get; }
  }

  public interface IUnaryOperatorExpressionNode : ITreeNode
  {
    ITokenNode OperatorSign { get; }
  }

  public interface IParenthesizedExpressionNode : ITreeNode
  {
  }

  public interface IAssignmentExpression : ICSharpExpression
  {
    ICSharpExpression Dest { get; }
  }

  public interface IElementAccessExpression : ICSharpExpression, IArgumentsOwner
  {
    IReference Reference { get; }
    ICSharpExpression Operand { get; }
  }

  public interface ICSharpStatement : IElement
  {
  }

  public interface IConstructorInitializer : IArgumentsOwner
  {
    IReference Reference { get; }
  }

  public interface ILocalConstantDeclaration : IDeclaration
  {
  }

  public interface ISwitchLabelStatement : IElement
  {
  }

  public interface IGotoCaseStatement : IElement
  {
  }

  public interface IStartRegionNode : ITreeNode
  {
    string Name { get; }
    ITreeNode EndRegion { get; }
  }
}

namespace JetBrains.ReSharper.Psi.Tree
{
  public static class ArgumentListNodeNavigator
  {
    public static IArgumentListNode GetByArgument(ICSharpArgumentNode argument) { return argument == null ? null : argument.Parent as IArgumentListNode; }
    public static IArgumentListNode GetByArgument(JetBrains.ReSharper.Psi.VB.Tree.IVBArgumentNode argument) { return argument == null ? null : argument.Parent as IArgumentListNode; }
  }
}
