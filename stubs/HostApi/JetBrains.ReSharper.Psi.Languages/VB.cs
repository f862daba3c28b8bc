// Stand-in for the host's API: the VB PSI (JetBrains.ReSharper.Psi.VB, .Tree), written from the plug-in's
// calls only. The stand-in's VB syntax trees implement these interfaces.
using System;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Psi.VB.Tree;

namespace JetBrains.ReSharper.Psi.VB
{
  public class VBLanguageService
  {
    public static PsiLanguageType VBASIC { get { return PsiLanguageType.VBASIC; } }
  }

  /// <summary>Creates VB expressions from text; $0..$n in the format stand for the arguments.</summary>
  public abstract class VBElementFactory
  {
    public static Func<IPsiModule, VBElementFactory> Factory;
    public static VBElementFactory GetInstance(IPsiModule module) { return Factory(module); }
    public static VBElementFactory GetInstance(JetBrains.ProjectModel.ISolution solution) { return Factory(null); }
    public abstract IVBExpression CreateExpression(string format, params object[] args);
  }
}

namespace JetBrains.ReSharper.Psi.VB.Tree
{
  public interface IVBFile : IFile
  {
  }

  public interface IVBExpression : IExpression
  {
  }

  public interface IVBArgument : IArgument
  {
  }

  public interface IVBArgumentNode : ITreeNode
  {
  }

  public interface IExpressionArgument : IVBArgument
  {
    IVBExpression Expression { get; }
  }

  public interface INamedArgument : IVBArgument
  {
    string ParameterName { get; }
  }

  public interface IIndexExpression : IVBExpression, IArgumentsOwner
  {
    IReference Reference { get; }
  }

  public interface IAssignmentStatement : IElement
  {
    IVBExpression LValue { get; }
  }

  public interface ILocalDeclarationStatement : IElement
  {
    LocalDeclarationKind Kind { get; }
  }

  public enum LocalDeclarationKind { DIM, CONST, Const = CONST, STATIC }

  public interface ICaseStatementNode : ITreeNode
  {
  }

  public interface IGotoStatement : IElement
  {
  }

  public interface IRegionPreprocessorDirectiveNode : ITreeNode
  {
    ITreeNode RegionName { get; }
    ITreeNode EndRegion { get; }
  }
}
