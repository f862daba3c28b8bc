// Stand-in for the host's API: the language-neutral PSI (JetBrains.ReSharper.Psi, .Tree, .Resolve, .Services),
// written from the plug-in's calls only. The stand-in's syntax trees implement these interfaces.
using System;
using System.Collections.Generic;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Editor;
using JetBrains.ReSharper.Psi.Resolve;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.TextControl;
using JetBrains.Util;

namespace JetBrains.ReSharper.Psi
{
  /// <summary>The PSI of a solution: files by project file, transactions and commits.</summary>
  public class PsiManager
  {
    private static readonly Dictionary<ISolution, PsiManager> instances = new Dictionary<ISolution, PsiManager>();
    public static Func<ISolution, PsiManager> Factory = solution => new PsiManager(solution);

    protected PsiManager(ISolution solution) { Solution = solution; }

    public static PsiManager GetInstance(ISolution solution)
    {
      PsiManager manager;
      if (!instances.TryGetValue(solution, out manager)) instances[solution] = manager = Factory(solution);
      return manager;
    }

    public ISolution Solution { get; private set; }

    public virtual IFile GetPsiFile(IProjectFile projectFile) { throw new NotImplementedException(); }
    public virtual IFile GetPsiFile(IDocument document) { throw new NotImplementedException(); }
    public static IFile PsiFile(IProjectFile projectFile) { return projectFile == null ? null : GetInstance(projectFile.GetSolution()).GetPsiFile(projectFile); }
    public virtual bool ShouldBuildPsi(IProjectFile projectFile) { return projectFile != null && projectFile.LanguageType.PsiLanguage != PsiLanguageType.UNKNOWN; }
    public bool ShouldBuildPSI(IProjectFile projectFile) { return ShouldBuildPsi(projectFile); }
    /// <summary>
    /// Always true here, where the host reports whether the file's document still has changes not
    /// yet committed to the PSI.
    /// </summary>
    public virtual bool IsCommitted(IProjectFile projectFile) { return true; }
    /// <summary>
    /// Does nothing here, unlike the host, which brings the PSI up to date with pending document
    /// changes.
    /// </summary>
    public virtual void CommitAllDocuments() { }
    public virtual void UpdateCaches() { }

    /// <summary>
    /// Runs the handler with no transaction around it and always reports SUCCESS, where the host
    /// can also report a read-only file or an error.
    /// </summary>
    public virtual TransactionResult DoTransaction(TransactionHandler handler, params object[] args)
    {
      handler(args);
      CommitAllDocuments();
      return new TransactionResult(TransactionResultEnum.SUCCESS);
    }

    public static IElementPointer<T> CreateElementPointer<T>(T element) where T : class, IDeclaredElement { return new ElementPointer<T>(element); }

    public virtual IDeclarationsCache GetDeclarationsCache(DeclarationsCacheScope scope, bool caseSensitive) { throw new NotImplementedException(); }
    public bool AreInternalsVisibleTo(IModule from, IModule to) { return PsiModuleManager.InternalsVisibility(from as IPsiModule, to as IPsiModule); }
    public virtual PredefinedType PredefinedType { get { throw new NotImplementedException(); } }

    /// <summary>
    /// Holds the element itself, so it gives null once the element is invalid, where the host's
    /// pointer can find the element again after a reparse.
    /// </summary>
    private class ElementPointer<T> : IElementPointer<T> where T : class, IDeclaredElement
    {
      private readonly T element;
      public ElementPointer(T element) { this.element = element; }
      public T FindDeclaredElement() { return element != null && element.IsValid() ? element : null; }
    }
  }

  public delegate void TransactionHandler(params object[] args);

  public enum TransactionResultEnum { SUCCESS, ERROR_READ_ONLY, ERROR }

  public class TransactionResult
  {
    public TransactionResult(TransactionResultEnum result) { Result = result; }
    public TransactionResultEnum Result { get; private set; }
    public bool Succeded { get { return Result == TransactionResultEnum.SUCCESS; } }
  }

  public class DeclarationsCacheScope
  {
    private DeclarationsCacheScope(ISolution solution, bool withLibraries) { Solution = solution; WithLibraries = withLibraries; }
    public ISolution Solution { get; private set; }
    public bool WithLibraries { get; private set; }
    public static DeclarationsCacheScope SolutionScope(ISolution solution, bool withLibraries) { return new DeclarationsCacheScope(solution, withLibraries); }
  }

  public interface IDeclarationsCache
  {
    ITypeElement[] GetTypeElementsByCLRName(string clrName);
  }

  /// <summary>A PSI language, compared by reference; its name matches LanguageSpecificImplementation's.</summary>
  public class PsiLanguageType
  {
    private PsiLanguageType(string name) { Name = name; }
    public string Name { get; private set; }
    public static readonly PsiLanguageType UNKNOWN = new PsiLanguageType("UNKNOWN");
    public static readonly PsiLanguageType CSHARP = new PsiLanguageType("CSHARP");
    public static readonly PsiLanguageType VBASIC = new PsiLanguageType("VBASIC");
    public static readonly PsiLanguageType XML = new PsiLanguageType("XML");
    public override string ToString() { return Name; }
  }

  public class PsiModuleManager
  {
    private static readonly PsiModuleManager instance = new PsiModuleManager();
    /// <summary>
    /// One instance serves every solution, since the argument is ignored; the host keeps one per
    /// solution.
    /// </summary>
    public static PsiModuleManager GetInstance(ISolution solution) { return instance; }
    public IPsiModule GetPrimaryPsiModule(IProject project) { return project as IPsiModule; }
    /// <summary>
    /// By default internals are visible only within the same module, where the host also honours
    /// InternalsVisibleTo attributes.
    /// </summary>
    public static Func<IPsiModule, IPsiModule, bool> InternalsVisibility = (from, to) => from == to;
    public bool AreInternalsVisibleTo(IPsiModule from, IPsiModule to) { return InternalsVisibility(from, to); }
  }

  public interface IPsiModule : IModule
  {
    PsiLanguageType PsiLanguage { get; }
    string Name { get; }
  }

  public interface IDeclaredElement
  {
    string ShortName { get; }
    PsiLanguageType Language { get; }
    bool IsValid();
    PsiManager GetManager();
    ITypeElement GetContainingType();
    IList<IDeclaration> GetDeclarations();
    IList<IProjectFile> GetProjectFiles();
    bool HasDeclarationsInProjectFile(IProjectFile projectFile);
  }

  public interface ITypeElement : IDeclaredElement
  {
    string CLRName { get; }
    IEnumerable<IMethod> Methods { get; }
    IPsiModule Module { get; }
  }

  public interface IParametersOwner : IDeclaredElement
  {
    IList<IParameter> Parameters { get; }
  }

  public interface IMethod : IParametersOwner
  {
  }

  public interface IConstructor : IParametersOwner
  {
  }

  public interface IAccessor : IParametersOwner
  {
  }

  public interface IProperty : IParametersOwner
  {
    IAccessor Setter { get; }
    bool IsStatic { get; }
  }

  public interface IField : IDeclaredElement, ITypeOwner
  {
  }

  public interface IParameter : IDeclaredElement, ITypeOwner
  {
    IParametersOwner ContainingParametersOwner { get; }
    ParameterKind Kind { get; }
    bool IsParameterArray { get; }
  }

  public enum ParameterKind { VALUE, REFERENCE, OUTPUT }

  public interface IOverridableMember : IDeclaredElement
  {
    IList<OverridableMemberInstance> GetRootSuperMembers(bool searchQuasi);
  }

  public class OverridableMemberInstance
  {
    public OverridableMemberInstance(IOverridableMember member) { Member = member; }
    public IOverridableMember Member { get; private set; }
  }

  public interface ITypeOwner
  {
    IType Type { get; }
  }

  public interface IType
  {
    bool IsResolved { get; }
    bool IsImplicitlyConvertibleTo(IType type, PsiLanguageType language);
  }

  /// <summary>What the stand-in's types tell of their shape (its own index-check actions use it).</summary>
  public interface ITypeShape
  {
    bool IsArray { get; }
    bool IsString { get; }
    /// <summary>True for a type with an int indexer and a Count (a list or collection).</summary>
    bool IsIndexedCollection { get; }
  }

  public static class TypeFactory
  {
    public static Func<ITypeElement, IType> Factory;
    public static IType CreateType(ITypeElement typeElement) { return Factory(typeElement); }
  }

  public class PredefinedType
  {
    public static Func<IPsiModule, PredefinedType> Factory;
    public static PredefinedType GetInstance(IPsiModule module) { return Factory(module); }
    public IType Byte, Sbyte, Short, Ushort, Int, Uint, Long, Ulong, Unknown, String, Char, Bool, Double, Float, Decimal, Object;
  }

  /// <summary>A constant value and its type, with its presentation in a language's literal syntax.</summary>
  public class ConstantValue2
  {
    public ConstantValue2(object value, IType type) { Value = value; Type = type; }
    public object Value { get; private set; }
    public IType Type { get; private set; }
    public static readonly ConstantValue2 BAD_VALUE = new ConstantValue2(null, null);
    public bool IsBadValue() { return ReferenceEquals(this, BAD_VALUE); }
    public bool IsString() { return Value is string; }
    public Func<PsiLanguageType, string> Presenter;
    public string GetPresentation(PsiLanguageType language) { return Presenter != null ? Presenter(language) : Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture); }
  }

  public class CLRTypeName
  {
    public CLRTypeName(string clrName) { ClrName = clrName; }
    public string ClrName { get; private set; }
    public string ShortName { get { int dot = ClrName.LastIndexOf('.'); return dot < 0 ? ClrName : ClrName.Substring(dot + 1); } }
    public override string ToString() { return ClrName; }
  }

  public interface IElementPointer<T> where T : class
  {
    T FindDeclaredElement();
  }

  public interface IRecursiveElementProcessor
  {
    bool InteriorShouldBeProcessed(IElement element);
    void ProcessBeforeInterior(IElement element);
    void ProcessAfterInterior(IElement element);
    bool ProcessingIsFinished { get; }
  }

  /// <summary>Language services by language: what [LanguageSpecificImplementation] registers.</summary>
  public class LanguageSpecific
  {
    private readonly Dictionary<KeyValuePair<string, Type>, object> services = new Dictionary<KeyValuePair<string, Type>, object>();
    public static readonly LanguageSpecific Instance = new LanguageSpecific();

    public void Register(string languageName, Type serviceType, object service) { services[new KeyValuePair<string, Type>(languageName, serviceType)] = service; }

    public T Get<T>(PsiLanguageType language) where T : class
    {
      object service;
      return language != null && services.TryGetValue(new KeyValuePair<string, Type>(language.Name, typeof (T)), out service) ? (T) service : null;
    }
  }

  public class LanguageServiceManager
  {
    public static readonly LanguageServiceManager Instance = new LanguageServiceManager();
    public LanguageService GetLanguageService(PsiLanguageType language) { return new LanguageService(language); }
  }

  public class LanguageService
  {
    public LanguageService(PsiLanguageType language) { Language = language; }
    public PsiLanguageType Language { get; private set; }
    public CodeFormatter CodeFormatter { get { return null; } }
  }

  /// <summary>A language's code formatter; the stand-in has none, so LanguageService.CodeFormatter is null.</summary>
  public class CodeFormatter
  {
    public void Optimize(IFile file, DocumentRange range, bool optimizeUsings, bool shortenReferences, Application.Progress.IProgressIndicator progressIndicator) { }
  }

  public class DeclaredElementPresenter
  {
    public static readonly object KIND_QUALIFIED_NAME_PRESENTER = new object();

    /// <summary>
    /// Ignores the language and style: it gives the type's CLR name, or the containing type's CLR
    /// name plus the short name.
    /// </summary>
    public static string Format(PsiLanguageType language, object style, IDeclaredElement element)
    {
      ITypeElement type = element as ITypeElement ?? element.GetContainingType();
      if (element is ITypeElement) return type.CLRName;
      return type == null ? element.ShortName : type.CLRName + "." + element.ShortName;
    }
  }

  public static class AccessUtil
  {
    /// <summary>
    /// Every element counts as accessible by default, where the host checks the access rules at the
    /// context.
    /// </summary>
    public static Func<IDeclaredElement, ElementAccessContext, bool> Checker = (element, context) => true;
    public static bool IsSymbolAccessible(IDeclaredElement element, ElementAccessContext context) { return Checker(element, context); }
  }

  public class ElementAccessContext
  {
    public ElementAccessContext(IElement element) { Element = element; }
    public IElement Element { get; private set; }
  }

  public class CodeAnnotationsCache
  {
    private static readonly CodeAnnotationsCache instance = new CodeAnnotationsCache();
    public static CodeAnnotationsCache GetInstance(ISolution solution) { return instance; }

    /// <summary>The parameter marked as the format string by a "StringFormatMethod" annotation; null when none.</summary>
    public IParameter GetStringFormatMethodParameter(IMethod method)
    {
      var annotated = method as IAnnotatedMethod;
      return annotated == null ? null : annotated.StringFormatParameter;
    }
  }

  /// <summary>What the stand-in's methods tell of their annotations.</summary>
  public interface IAnnotatedMethod
  {
    IParameter StringFormatParameter { get; }
  }

  public interface IAttributesSet
  {
    IList<IAttributeInstance> GetAttributeInstances(CLRTypeName typeName);
  }

  public interface IAttributeInstance
  {
    int PositionParameterCount { get; }
    AttributeValue PositionParameter(int index);
  }

  public class AttributeValue
  {
    public AttributeValue(ConstantValue2 constantValue) { ConstantValue = constantValue; }
    public bool IsConstant { get { return ConstantValue != null; } }
    public ConstantValue2 ConstantValue { get; private set; }
  }
}

namespace JetBrains.ReSharper.Psi.Tree
{
  public interface IElement
  {
    PsiLanguageType Language { get; }
    bool IsValid();
    ITreeNode ToTreeNode();
    string GetText();
    T GetContainingElement<T>(bool returnThis) where T : IElement;
    T GetContainingElement<T>() where T : IElement;
    IFile GetContainingFile();
    PsiManager GetManager();
    IPsiModule GetPsiModule();
    IProject GetProject();
    IProjectFile GetProjectFile();
    DocumentRange GetDocumentRange();
    DocumentRange GetNavigationRange();
    TextRange GetTreeTextRange();
    int GetTreeStartOffset();
    CharArrayRange GetTextAsCharArrayRange();
    void ProcessDescendants(IRecursiveElementProcessor processor);
    IElement FindTokenAt(int offset);
  }

  public struct CharArrayRange
  {
    public CharArrayRange(char[] array, int startOffset, int endOffset) : this() { Array = array; StartOffset = startOffset; EndOffset = endOffset; }
    public char[] Array { get; private set; }
    public int StartOffset { get; private set; }
    public int EndOffset { get; private set; }
  }

  public interface ITreeNode : IElement
  {
    ITreeNode Parent { get; }
    ITreeNode FirstChild { get; }
    ITreeNode NextSibling { get; }
    ITreeNode PrevSibling { get; }
  }

  public interface ITokenNode : ITreeNode
  {
  }

  public interface IFile : IElement
  {
    IProjectFile ProjectFile { get; }
    IProjectFile ProjectItem { get; }
    IDocument ParsedDocument { get; }
    IElement FindElementAt(TextRange range);
    IElement FindTokenAt(DocumentRange range);
    DocumentRange GetDocumentRange(TextRange range);
    DocumentRange[] GetIntersectingRanges(TextRange range);
    TextRange Translate(DocumentRange range);
  }

  public interface IExpression : IElement
  {
    ConstantValue2 ConstantValue { get; }
    ConstantValue2 CompileTimeConstantValue();
    bool IsCompileTimeConstant();
    bool IsConstantValue();
    DocumentRange GetRange();
    ISolution GetSolution();
  }

  public interface ILiteralExpression : IExpression
  {
    IExpression ReplaceBy(IExpression expression);
  }

  public interface IParenthesizedExpression : IExpression
  {
    IExpression Expression { get; }
  }

  public interface IArgument : IElement
  {
  }

  public interface IArgumentsOwner : IElement
  {
    IList<IArgument> Arguments { get; }
  }

  public interface IObjectCreationExpression : IExpression, IArgumentsOwner
  {
    IReference ConstructorReference { get; }
  }

  public interface IArgumentListNode : ITreeNode
  {
  }

  public interface IAttribute : IElement
  {
  }

  public interface IDeclaration : IElement
  {
    IDeclaredElement DeclaredElement { get; }
    string DeclaredName { get; }
  }

  public interface ITypeDeclaration : IDeclaration
  {
  }

  public interface ITypeMemberDeclaration : IDeclaration
  {
  }

  public interface IPropertyDeclaration : ITypeMemberDeclaration
  {
    bool IsStatic { get; }
  }

  public interface IConstantDeclaration : ITypeMemberDeclaration
  {
  }

  public interface IReference
  {
    IElement GetElement();
    bool IsValid();
    DocumentRange GetDocumentRange();
    ResolveResult Resolve();
  }
}

namespace JetBrains.ReSharper.Psi.Resolve
{
  public class ResolveResult
  {
    public ResolveResult(IDeclaredElement declaredElement, IList<IDeclaredElement> candidates) { DeclaredElement = declaredElement; Candidates = new CandidateList(candidates ?? new IDeclaredElement[0]); }
    public IDeclaredElement DeclaredElement { get; private set; }
    public CandidateList Candidates { get; private set; }
    public bool IsValid() { return DeclaredElement != null; }
  }
}

namespace JetBrains.ReSharper.Psi.Resolve
{
  /// <summary>The candidates of a resolve; host versions read their number as Count and as Length.</summary>
  public class CandidateList : System.Collections.ObjectModel.ReadOnlyCollection<IDeclaredElement>
  {
    public CandidateList(IList<IDeclaredElement> candidates) : base(candidates) { }
    public int Length { get { return Count; } }
  }
}

namespace JetBrains.ReSharper
{
  /// <summary>The same constants as JetBrains.IDE.DataConstants, for files that import only JetBrains.ReSharper.</summary>
  public static class DataConstants
  {
    public static readonly JetBrains.IDE.DataConstant<ISolution> SOLUTION = JetBrains.IDE.DataConstants.SOLUTION;
    public static readonly JetBrains.IDE.DataConstant<IDocument> DOCUMENT = JetBrains.IDE.DataConstants.DOCUMENT;
    public static readonly JetBrains.IDE.DataConstant<ITextControl> TEXT_CONTROL = JetBrains.IDE.DataConstants.TEXT_CONTROL;
    public static readonly JetBrains.IDE.DataConstant<JetBrains.ReSharper.Psi.PsiLanguageType> PSI_LANGUAGE_TYPE = JetBrains.IDE.DataConstants.PSI_LANGUAGE_TYPE;
    public static readonly JetBrains.IDE.DataConstant<JetBrains.ReSharper.Psi.IDeclaredElement> DECLARED_ELEMENT = JetBrains.IDE.DataConstants.DECLARED_ELEMENT;
    public static readonly JetBrains.IDE.DataConstant<IReference> REFERENCE = JetBrains.IDE.DataConstants.REFERENCE;
  }
}

namespace JetBrains.ReSharper.Psi.Services
{
  public static class DataConstants
  {
    public static readonly JetBrains.IDE.DataConstant<ISolution> SOLUTION = JetBrains.IDE.DataConstants.SOLUTION;
    public static readonly JetBrains.IDE.DataConstant<IDocument> DOCUMENT = JetBrains.IDE.DataConstants.DOCUMENT;
    public static readonly JetBrains.IDE.DataConstant<ITextControl> TEXT_CONTROL = JetBrains.IDE.DataConstants.TEXT_CONTROL;
    public static readonly JetBrains.IDE.DataConstant<DocumentOffset> DOCUMENT_OFFSET = JetBrains.IDE.DataConstants.DOCUMENT_OFFSET;
    public static readonly JetBrains.IDE.DataConstant<PsiLanguageType> PSI_LANGUAGE_TYPE = JetBrains.IDE.DataConstants.PSI_LANGUAGE_TYPE;
    public static readonly JetBrains.IDE.DataConstant<IDeclaredElement> DECLARED_ELEMENT = JetBrains.IDE.DataConstants.DECLARED_ELEMENT;
    public static readonly JetBrains.IDE.DataConstant<IReference> REFERENCE = JetBrains.IDE.DataConstants.REFERENCE;
  }

  public class CommitCookie : IDisposable
  {
    private CommitCookie(ISolution solution) { PsiManager = PsiManager.GetInstance(solution); PsiManager.CommitAllDocuments(); }
    public static CommitCookie Commit(ISolution solution) { return new CommitCookie(solution); }
    public PsiManager PsiManager { get; private set; }
    public bool Cancelled { get { return false; } }
    /// <summary>
    /// Returns at once without waiting or showing progress, and Cancelled is always false; the
    /// host's waits for caches and can be cancelled.
    /// </summary>
    public CommitCookie WaitForCaches(string caption, string cancelText) { return this; }
    public void Dispose() { PsiManager.CommitAllDocuments(); }
  }

  public static class TextControlToPsi
  {
    /// <summary>The innermost T around the caret.</summary>
    public static T GetElement<T>(ISolution solution, ITextControl textControl) where T : class, IElement
    {
      IFile file = PsiManager.GetInstance(solution).GetPsiFile(textControl.Document);
      if (file == null) return null;
      IElement token = file.FindTokenAt(textControl.CaretModel.Offset);
      if (token == null && textControl.CaretModel.Offset > 0) token = file.FindTokenAt(textControl.CaretModel.Offset - 1);
      return token == null ? null : token.GetContainingElement<T>(true);
    }
  }
}
