// Stand-in for the host: the PSI services that answer from the Roslyn compilations (types, accessibility, caches).
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Impl.Caches2;
using JetBrains.ReSharper.Psi.Tree;

namespace StandIn.Roslyn
{
  public static class Semantics
  {
    public static void Register()
    {
      PredefinedType.Factory = module => Predefined(module as IProject);
      TypeFactory.Factory = element => { var type = element as TypeElement; return type == null ? null : CodeType.Of((ITypeSymbol) type.Symbol, type.Compilation); };
      AccessUtil.Checker = Accessible;
      CacheManagerEx.Factory = solution => new AttributesCache();
      StandInPsiManager.DeclarationsCacheFactory = solution => new DeclarationsCache(solution);
      PsiModuleManager.InternalsVisibility = (from, to) => from == to || from is IProject && to is IProject && InternalsVisible((IProject) from, (IProject) to);
    }

    private static PredefinedType Predefined(IProject project)
    {
      Compilation compilation = project == null ? null : CodeModel.For(project).Compilation(project.LanguageType.PsiLanguage);
      if (compilation == null) return new PredefinedType();
      System.Func<SpecialType, IType> type = special => CodeType.Of(compilation.GetSpecialType(special), compilation);
      return new PredefinedType
      {
        Byte = type(SpecialType.System_Byte), Sbyte = type(SpecialType.System_SByte), Short = type(SpecialType.System_Int16), Ushort = type(SpecialType.System_UInt16),
        Int = type(SpecialType.System_Int32), Uint = type(SpecialType.System_UInt32), Long = type(SpecialType.System_Int64), Ulong = type(SpecialType.System_UInt64),
        String = type(SpecialType.System_String), Char = type(SpecialType.System_Char), Bool = type(SpecialType.System_Boolean), Double = type(SpecialType.System_Double),
        Float = type(SpecialType.System_Single), Decimal = type(SpecialType.System_Decimal), Object = type(SpecialType.System_Object),
        Unknown = new CodeType(null, compilation)
      };
    }

    private static bool Accessible(IDeclaredElement element, ElementAccessContext context)
    {
      var declared = element as DeclaredElement;
      var node = context.Element as CodeNode;
      var file = node == null ? null : node.File as CodeFile;
      SemanticModel model = file == null ? null : file.Model;
      if (declared == null || model == null) return true;
      ISymbol symbol = declared.Symbol;
      if (symbol.ContainingAssembly != null && !SymbolEqualityComparer.Default.Equals(symbol.ContainingAssembly, model.Compilation.Assembly))
        symbol = model.Compilation.GetTypeByMetadataName(Elements.ClrName(symbol as INamedTypeSymbol ?? symbol.ContainingType)) as ISymbol ?? symbol;
      return model.IsAccessible(node.Offset, symbol);
    }

    private static bool InternalsVisible(IProject from, IProject to)
    {
      IAssemblySymbol assembly = CodeModel.For(from).Compilation(from.LanguageType.PsiLanguage).Assembly;
      IAssemblySymbol other = CodeModel.For(to).Compilation(to.LanguageType.PsiLanguage).Assembly;
      return assembly.GivesAccessTo(other);
    }

    private class DeclarationsCache : IDeclarationsCache
    {
      private readonly ISolution solution;
      public DeclarationsCache(ISolution solution) { this.solution = solution; }

      public ITypeElement[] GetTypeElementsByCLRName(string clrName)
      {
        return solution.GetAllProjects().Select(p => new { Project = p, Compilation = CodeModel.For(p).Compilation(p.LanguageType.PsiLanguage) })
          .Select(c => new { c.Compilation, Type = c.Compilation.GetTypeByMetadataName(clrName) })
          .Where(c => c.Type != null).Select(c => (ITypeElement) new TypeElement(c.Type, solution, c.Compilation)).ToArray();
      }
    }

    private class AttributesCache : CacheManagerEx
    {
      public override IAttributesSet GetModuleAttributes(IPsiModule module)
      {
        var project = module as IProject;
        return new Attributes(project == null ? null : CodeModel.For(project).Compilation(project.LanguageType.PsiLanguage));
      }
    }

    private class Attributes : IAttributesSet
    {
      private readonly Compilation compilation;
      public Attributes(Compilation compilation) { this.compilation = compilation; }

      public IList<IAttributeInstance> GetAttributeInstances(CLRTypeName typeName)
      {
        if (compilation == null) return new List<IAttributeInstance>();
        return compilation.Assembly.GetAttributes().Where(a => a.AttributeClass != null && Elements.ClrName(a.AttributeClass) == typeName.ClrName)
          .Select(a => (IAttributeInstance) new Instance(a, compilation)).ToList();
      }
    }

    private class Instance : IAttributeInstance
    {
      private readonly AttributeData attribute;
      private readonly Compilation compilation;
      public Instance(AttributeData attribute, Compilation compilation) { this.attribute = attribute; this.compilation = compilation; }
      public int PositionParameterCount { get { return attribute.ConstructorArguments.Length; } }

      public AttributeValue PositionParameter(int index)
      {
        TypedConstant argument = attribute.ConstructorArguments[index];
        var value = new ConstantValue2(argument.Value, CodeType.Of(argument.Type, compilation));
        return new AttributeValue(value);
      }
    }
  }
}
