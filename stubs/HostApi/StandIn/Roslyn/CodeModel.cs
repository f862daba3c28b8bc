// Stand-in for the host: resolve, constant values and types of C# and VB code, from a Roslyn compilation per project
// (the project's code files as their documents hold them, the net48 reference assemblies and the referenced projects).
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using Microsoft.CodeAnalysis;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.ExtensionsAPI.Tree;
using JetBrains.ReSharper.Psi.Resolve;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.Util;
using CS = Microsoft.CodeAnalysis.CSharp;
using VB = Microsoft.CodeAnalysis.VisualBasic;

namespace StandIn.Roslyn
{
  /// <summary>A code file's tree: the Roslyn tree it was built from, and its nodes by syntax.</summary>
  public abstract class CodeFile : FileElement
  {
    public SyntaxTree Tree { get; set; }

    /// <summary>The semantic model of the tree in its project's compilation (null for a detached tree).</summary>
    public SemanticModel Model
    {
      get
      {
        if (ProjectFile == null || !IsCurrent) return null;
        Compilation compilation = CodeModel.For(ProjectFile.GetProject()).Compilation(ProjectFile.LanguageType.PsiLanguage);
        SyntaxTree tree = compilation.SyntaxTrees.FirstOrDefault(t => t.FilePath == ProjectFile.Location.FullPath);
        if (tree == null) return null;
        if (tree.GetText().ToString() != Text) return null;
        Tree = tree;
        return compilation.GetSemanticModel(tree);
      }
    }

    /// <summary>
    /// The syntax of this file's tree at the node's range now (the file's tree may be the compilation's copy, and a node
    /// may have moved since it was made, when an edit before it was grafted into this tree).
    /// </summary>
    public SyntaxNode Syntax(TreeElement element, SyntaxNode original)
    {
      var span = new Microsoft.CodeAnalysis.Text.TextSpan(element.Offset, element.Length);
      if (Tree == null || original.SyntaxTree == Tree && original.Span == span) return original;
      return Tree.GetRoot().FindNode(span, getInnermostNodeForTie: true)
        .AncestorsAndSelf().FirstOrDefault(n => n.Span == span && n.RawKind == original.RawKind) ?? original;
    }

    /// <summary>After an edit grafted into this tree, the tree is the new file's.</summary>
    protected override void Grafted(FileElement newFile) { Tree = ((CodeFile) newFile).Tree; }
  }

  /// <summary>A node made from a Roslyn syntax node.</summary>
  public interface ISyntaxElement
  {
    SyntaxNode SyntaxNode { get; }
  }

  /// <summary>The compilations of one project, made again when a code document has changed.</summary>
  public class CodeModel
  {
    private static readonly Dictionary<IProject, CodeModel> models = new Dictionary<IProject, CodeModel>();
    private static ImmutableArray<MetadataReference> frameworkReferences;
    private readonly IProject project;
    private readonly Dictionary<PsiLanguageType, KeyValuePair<string, Compilation>> compilations = new Dictionary<PsiLanguageType, KeyValuePair<string, Compilation>>();

    private CodeModel(IProject project) { this.project = project; }

    public static CodeModel For(IProject project)
    {
      CodeModel model;
      if (!models.TryGetValue(project, out model)) models[project] = model = new CodeModel(project);
      return model;
    }

    /// <summary>The net48 reference assemblies: Mono's 4.8-api folder (or REFERENCE_ASSEMBLIES).</summary>
    public static ImmutableArray<MetadataReference> FrameworkReferences
    {
      get
      {
        if (frameworkReferences.IsDefault)
        {
          string folder = Environment.GetEnvironmentVariable("REFERENCE_ASSEMBLIES") ?? "/usr/lib/mono/4.8-api";
          string[] names = { "mscorlib", "System", "System.Core", "System.Xml", "System.Data", "System.Drawing", "System.Windows.Forms",
                             "System.Web", "System.Configuration", "Microsoft.VisualBasic", "System.Xml.Linq" };
          frameworkReferences = names.Select(n => Path.Combine(folder, n + ".dll")).Where(File.Exists)
            .Select(p => (MetadataReference) MetadataReference.CreateFromFile(p)).ToImmutableArray();
        }
        return frameworkReferences;
      }
    }

    private IEnumerable<IProjectFile> CodeFiles(PsiLanguageType language)
    {
      var visitor = new Collector();
      project.Accept(visitor);
      return visitor.Files.Where(f => f.LanguageType.PsiLanguage == language && !f.IsMissing &&
        (BuildActionProperty.GetBuildActionProperty(f) == BuildAction.COMPILE));
    }

    private class Collector : RecursiveProjectVisitor
    {
      public readonly List<IProjectFile> Files = new List<IProjectFile>();
      public override void VisitProjectFile(IProjectFile projectFile) { Files.Add(projectFile); }
    }

    /// <summary>The compilation of the project's files of the language, as their documents hold them now.</summary>
    public Compilation Compilation(PsiLanguageType language)
    {
      DocumentManager documents = DocumentManager.GetInstance(project.GetSolution());
      var files = CodeFiles(language).Select(f => new KeyValuePair<string, string>(f.Location.FullPath, documents.GetDocument(f).GetText())).ToList();
      string stamp = string.Join("\0", files.Select(f => f.Key + "\0" + f.Value.GetHashCode()).ToArray());
      KeyValuePair<string, Compilation> cached;
      if (compilations.TryGetValue(language, out cached) && cached.Key == stamp) return cached.Value;

      var references = FrameworkReferences.ToList();
      foreach (IProjectReference reference in project.GetProjectReferences())
      {
        IProject referenced = reference.ResolveReferencedProject();
        if (referenced != null && referenced != project)
          references.Add(For(referenced).Compilation(referenced.LanguageType.PsiLanguage).ToMetadataReference());
      }

      string name = (project as Project) != null ? ((Project) project).AssemblyName : project.Name;
      Compilation compilation;
      if (language == PsiLanguageType.VBASIC)
        compilation = VB.VisualBasicCompilation.Create(name, files.Select(f => VB.VisualBasicSyntaxTree.ParseText(f.Value, path: f.Key)), references,
          new VB.VisualBasicCompilationOptions(OutputKind.DynamicallyLinkedLibrary, rootNamespace: (project as Project) != null ? ((Project) project).RootNamespace : string.Empty));
      else
        compilation = CS.CSharpCompilation.Create(name, files.Select(f => CS.CSharpSyntaxTree.ParseText(f.Value, path: f.Key)), references,
          new CS.CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
      compilations[language] = new KeyValuePair<string, Compilation>(stamp, compilation);
      return compilation;
    }

    /// <summary>The types of the solution's compilations with this metadata name.</summary>
    public static IEnumerable<INamedTypeSymbol> TypesByClrName(ISolution solution, string clrName)
    {
      foreach (IProject project in solution.GetAllProjects())
      {
        INamedTypeSymbol type = For(project).Compilation(project.LanguageType.PsiLanguage).GetTypeByMetadataName(clrName);
        if (type != null) yield return type;
      }
    }

    public static IProject ProjectOf(ISolution solution, Compilation compilation)
    {
      return solution.GetAllProjects().FirstOrDefault(p => For(p).compilations.Values.Any(c => c.Value == compilation));
    }
  }

  /// <summary>A type, by its Roslyn symbol; equal types are equal.</summary>
  public class CodeType : IType, ITypeShape
  {
    public CodeType(ITypeSymbol symbol, Compilation compilation) { Symbol = symbol; Compilation = compilation; }
    public ITypeSymbol Symbol { get; private set; }
    public Compilation Compilation { get; private set; }
    public bool IsResolved { get { return Symbol != null && Symbol.TypeKind != TypeKind.Error; } }

    public bool IsImplicitlyConvertibleTo(IType type, PsiLanguageType language)
    {
      var other = type as CodeType;
      if (other == null || !IsResolved || !other.IsResolved) return false;
      return Compilation.ClassifyCommonConversion(Symbol, other.Symbol).IsImplicit;
    }

    public bool IsArray { get { return Symbol is IArrayTypeSymbol; } }
    public bool IsString { get { return Symbol != null && Symbol.SpecialType == SpecialType.System_String; } }

    public bool IsIndexedCollection
    {
      get
      {
        return Symbol != null && !IsArray && !IsString &&
          (Symbol.GetMembers("Count").OfType<IPropertySymbol>().Any() || Symbol.AllInterfaces.Any(i => i.Name == "IList" || i.Name == "ICollection"));
      }
    }

    public override bool Equals(object obj) { var other = obj as CodeType; return other != null && SymbolEqualityComparer.Default.Equals(Symbol, other.Symbol); }
    public override int GetHashCode() { return Symbol == null ? 0 : SymbolEqualityComparer.Default.GetHashCode(Symbol); }
    public override string ToString() { return Symbol == null ? "?" : Symbol.Name; }

    public static CodeType Of(ITypeSymbol symbol, Compilation compilation) { return symbol == null ? null : new CodeType(symbol, compilation); }
  }

  public static class Constants
  {
    /// <summary>The constant value of an expression, or ConstantValue2.BAD_VALUE.</summary>
    public static ConstantValue2 Of(SemanticModel model, SyntaxNode expression, PsiLanguageType language)
    {
      if (model == null) return ConstantValue2.BAD_VALUE;
      Optional<object> value = model.GetConstantValue(expression);
      if (!value.HasValue) return ConstantValue2.BAD_VALUE;
      ITypeSymbol type = model.GetTypeInfo(expression).Type;
      var constant = new ConstantValue2(value.Value, CodeType.Of(type, model.Compilation));
      constant.Presenter = l => Present(value.Value, l);
      return constant;
    }

    /// <summary>A constant in a language's literal syntax.</summary>
    public static string Present(object value, PsiLanguageType language)
    {
      if (language == PsiLanguageType.VBASIC) return VB.SymbolDisplay.FormatPrimitive(value, true, false);
      return CS.SymbolDisplay.FormatPrimitive(value, true, false);
    }
  }

  public static class Elements
  {
    /// <summary>The stand-in's declared element for a Roslyn symbol.</summary>
    public static IDeclaredElement Of(ISymbol symbol, ISolution solution, Compilation compilation)
    {
      if (symbol == null) return null;
      switch (symbol.Kind)
      {
        case SymbolKind.Method:
          var method = (IMethodSymbol) symbol;
          if (method.MethodKind == MethodKind.Constructor || method.MethodKind == MethodKind.StaticConstructor) return new ConstructorElement(method, solution, compilation);
          if (method.MethodKind == MethodKind.PropertyGet || method.MethodKind == MethodKind.PropertySet) return new AccessorElement(method, solution, compilation);
          return new MethodElement(method, solution, compilation);
        case SymbolKind.Property: return new PropertyElement((IPropertySymbol) symbol, solution, compilation);
        case SymbolKind.Field: return new FieldElement((IFieldSymbol) symbol, solution, compilation);
        case SymbolKind.Parameter: return new ParameterElement((IParameterSymbol) symbol, solution, compilation);
        case SymbolKind.NamedType: return new TypeElement((INamedTypeSymbol) symbol, solution, compilation);
        default: return new DeclaredElement(symbol, solution, compilation);
      }
    }

    public static string ClrName(INamedTypeSymbol type)
    {
      string name = type.MetadataName;
      for (INamedTypeSymbol outer = type.ContainingType; outer != null; outer = outer.ContainingType) name = outer.MetadataName + "+" + name;
      string ns = type.ContainingNamespace == null || type.ContainingNamespace.IsGlobalNamespace ? null : type.ContainingNamespace.ToDisplayString();
      return ns == null ? name : ns + "." + name;
    }
  }

  public class DeclaredElement : IDeclaredElement
  {
    public DeclaredElement(ISymbol symbol, ISolution solution, Compilation compilation) { Symbol = symbol; Solution = solution; Compilation = compilation; }
    public ISymbol Symbol { get; private set; }
    public ISolution Solution { get; private set; }
    public Compilation Compilation { get; private set; }
    public string ShortName { get { return Symbol.Kind == SymbolKind.Method && ((IMethodSymbol) Symbol).MethodKind == MethodKind.Constructor ? ".ctor" : Symbol.Name; } }
    public PsiLanguageType Language { get { return Symbol.Language == LanguageNames.VisualBasic ? PsiLanguageType.VBASIC : PsiLanguageType.CSHARP; } }
    /// <summary>
    /// Always true in this stub. In the host, an element stops being valid once its declaration or
    /// module is gone.
    /// </summary>
    public bool IsValid() { return true; }
    public PsiManager GetManager() { return PsiManager.GetInstance(Solution); }
    public ITypeElement GetContainingType() { return Symbol.ContainingType == null ? null : new TypeElement(Symbol.ContainingType, Solution, Compilation); }

    public IList<IDeclaration> GetDeclarations()
    {
      var result = new List<IDeclaration>();
      foreach (SyntaxReference reference in Symbol.DeclaringSyntaxReferences)
      {
        var projectFile = FileOf(reference.SyntaxTree);
        var file = projectFile == null ? null : PsiManager.GetInstance(Solution).GetPsiFile(projectFile) as CodeFile;
        if (file == null) continue;
        SyntaxNode syntax = reference.GetSyntax();
        List<TreeElement> declarations = file.Descendants().Where(n => n is IDeclaration).ToList();
        TreeElement node = declarations.FirstOrDefault(n => n.Offset == syntax.SpanStart && n.Length == syntax.Span.Length)
          ?? declarations.Where(n => n.Offset <= syntax.SpanStart && syntax.Span.End <= n.Offset + n.Length).OrderBy(n => n.Length).FirstOrDefault();
        if (node != null) result.Add((IDeclaration) node);
      }
      return result;
    }

    private IProjectFile FileOf(SyntaxTree tree)
    {
      var solution = Solution as Solution;
      return solution == null ? null : solution.FindFile(tree.FilePath);
    }

    public IList<IProjectFile> GetProjectFiles() { return Symbol.DeclaringSyntaxReferences.Select(r => FileOf(r.SyntaxTree)).Where(f => f != null).Distinct().ToList(); }
    public bool HasDeclarationsInProjectFile(IProjectFile projectFile) { return GetProjectFiles().Contains(projectFile); }

    public override bool Equals(object obj) { var other = obj as DeclaredElement; return other != null && SymbolEqualityComparer.Default.Equals(Symbol.OriginalDefinition, other.Symbol.OriginalDefinition); }
    public override int GetHashCode() { return SymbolEqualityComparer.Default.GetHashCode(Symbol.OriginalDefinition); }
    /// <summary>The qualified name (Namespace.Type.Member), the same in C# and VB.</summary>
    public override string ToString() { return Symbol.ToDisplayString(QualifiedName); }

    private static readonly SymbolDisplayFormat QualifiedName = new SymbolDisplayFormat(
      typeQualificationStyle: SymbolDisplayTypeQualificationStyle.NameAndContainingTypesAndNamespaces, memberOptions: SymbolDisplayMemberOptions.IncludeContainingType);
  }

  public class TypeElement : DeclaredElement, ITypeElement
  {
    public TypeElement(INamedTypeSymbol symbol, ISolution solution, Compilation compilation) : base(symbol, solution, compilation) { }
    private INamedTypeSymbol Type { get { return (INamedTypeSymbol) Symbol; } }
    public string CLRName { get { return Elements.ClrName(Type); } }
    public IEnumerable<IMethod> Methods { get { return Type.GetMembers().OfType<IMethodSymbol>().Where(m => m.MethodKind == MethodKind.Ordinary).Select(m => (IMethod) new MethodElement(m, Solution, Compilation)); } }

    public IPsiModule Module
    {
      get
      {
        IProject project = Type.Locations.Any(l => l.IsInSource) ? CodeModel.ProjectOf(Solution, Compilation) : null;
        return project as IPsiModule ?? new AssemblyModule(Type.ContainingAssembly == null ? string.Empty : Type.ContainingAssembly.Name, Solution);
      }
    }
  }

  /// <summary>A referenced assembly as a module.</summary>
  public class AssemblyModule : IPsiModule
  {
    private readonly ISolution solution;
    public AssemblyModule(string name, ISolution solution) { Name = name; this.solution = solution; }
    public string Name { get; private set; }
    public PsiLanguageType PsiLanguage { get { return PsiLanguageType.UNKNOWN; } }
    public ISolution GetSolution() { return solution; }
  }

  public class ParametersOwnerElement : DeclaredElement, IParametersOwner, IOverridableMember, IAnnotatedMethod
  {
    public ParametersOwnerElement(ISymbol symbol, ISolution solution, Compilation compilation) : base(symbol, solution, compilation) { }

    public IList<IParameter> Parameters
    {
      get
      {
        ImmutableArray<IParameterSymbol> parameters = Symbol is IMethodSymbol ? ((IMethodSymbol) Symbol).Parameters : Symbol is IPropertySymbol ? ((IPropertySymbol) Symbol).Parameters : ImmutableArray<IParameterSymbol>.Empty;
        return parameters.Select(p => (IParameter) new ParameterElement(p, Solution, Compilation)).ToList();
      }
    }

    /// <summary>
    /// Only override chains are followed here, and searchQuasi is ignored. The host also counts the
    /// interface members a member implements as its super members.
    /// </summary>
    public IList<OverridableMemberInstance> GetRootSuperMembers(bool searchQuasi)
    {
      ISymbol root = Symbol;
      for (ISymbol next = Overridden(root); next != null; next = Overridden(next)) root = next;
      var result = new List<OverridableMemberInstance>();
      if (!SymbolEqualityComparer.Default.Equals(root, Symbol)) result.Add(new OverridableMemberInstance((IOverridableMember) Elements.Of(root, Solution, Compilation)));
      return result;
    }

    private static ISymbol Overridden(ISymbol symbol)
    {
      if (symbol is IMethodSymbol) return ((IMethodSymbol) symbol).OverriddenMethod;
      if (symbol is IPropertySymbol) return ((IPropertySymbol) symbol).OverriddenProperty;
      return null;
    }

    /// <summary>The parameter that a [StringFormatMethod("name")] attribute marks as the format string; of the
    /// framework's String.Format overloads, as the host's external annotations tell, "format".</summary>
    public IParameter StringFormatParameter
    {
      get
      {
        string name;
        AttributeData attribute = Symbol.GetAttributes().FirstOrDefault(a => a.AttributeClass != null && a.AttributeClass.Name == "StringFormatMethodAttribute");
        if (attribute != null && attribute.ConstructorArguments.Length > 0) name = attribute.ConstructorArguments[0].Value as string;
        else if (Symbol.Name == "Format" && Symbol.ContainingType != null && Symbol.ContainingType.SpecialType == SpecialType.System_String) name = "format";
        else return null;
        return Parameters.FirstOrDefault(p => p.ShortName == name);
      }
    }
  }

  public class MethodElement : ParametersOwnerElement, IMethod
  {
    public MethodElement(IMethodSymbol symbol, ISolution solution, Compilation compilation) : base(symbol, solution, compilation) { }
  }

  public class ConstructorElement : ParametersOwnerElement, IConstructor
  {
    public ConstructorElement(IMethodSymbol symbol, ISolution solution, Compilation compilation) : base(symbol, solution, compilation) { }
  }

  public class AccessorElement : ParametersOwnerElement, IAccessor
  {
    public AccessorElement(IMethodSymbol symbol, ISolution solution, Compilation compilation) : base(symbol, solution, compilation) { }
  }

  public class PropertyElement : ParametersOwnerElement, IProperty, ITypeOwner
  {
    public PropertyElement(IPropertySymbol symbol, ISolution solution, Compilation compilation) : base(symbol, solution, compilation) { }
    private IPropertySymbol Property { get { return (IPropertySymbol) Symbol; } }
    public IAccessor Setter { get { return Property.SetMethod == null ? null : new AccessorElement(Property.SetMethod, Solution, Compilation); } }
    public bool IsStatic { get { return Property.IsStatic; } }
    public IType Type { get { return CodeType.Of(Property.Type, Compilation); } }
  }

  public class FieldElement : DeclaredElement, IField
  {
    public FieldElement(IFieldSymbol symbol, ISolution solution, Compilation compilation) : base(symbol, solution, compilation) { }
    public IType Type { get { return CodeType.Of(((IFieldSymbol) Symbol).Type, Compilation); } }
  }

  public class ParameterElement : DeclaredElement, IParameter
  {
    public ParameterElement(IParameterSymbol symbol, ISolution solution, Compilation compilation) : base(symbol, solution, compilation) { }
    private IParameterSymbol Parameter { get { return (IParameterSymbol) Symbol; } }
    public IParametersOwner ContainingParametersOwner { get { return Elements.Of(Parameter.ContainingSymbol, Solution, Compilation) as IParametersOwner; } }
    public ParameterKind Kind { get { return Parameter.RefKind == RefKind.None ? ParameterKind.VALUE : Parameter.RefKind == RefKind.Out ? ParameterKind.OUTPUT : ParameterKind.REFERENCE; } }
    public bool IsParameterArray { get { return Parameter.IsParams; } }
    public IType Type { get { return CodeType.Of(Parameter.Type, Compilation); } }
  }

  /// <summary>A reference in code: what the syntax binds to in the semantic model.</summary>
  public class CodeReference : IReference
  {
    private readonly TreeElement element;
    private readonly SyntaxNode syntax;

    public CodeReference(TreeElement element, SyntaxNode syntax) { this.element = element; this.syntax = syntax; }
    public IElement GetElement() { return element; }
    public bool IsValid() { return element.IsValid(); }
    public JetBrains.DocumentModel.DocumentRange GetDocumentRange() { return element.GetDocumentRange(); }

    public ResolveResult Resolve()
    {
      var file = element.File as CodeFile;
      SemanticModel model = file == null ? null : file.Model;
      if (model == null) return new ResolveResult(null, null);
      SymbolInfo info = model.GetSymbolInfo(file.Syntax(element, syntax));
      ISolution solution = element.GetSolution();
      return new ResolveResult(Elements.Of(info.Symbol, solution, model.Compilation),
        info.CandidateSymbols.Select(s => Elements.Of(s, solution, model.Compilation)).ToList());
    }
  }
}
