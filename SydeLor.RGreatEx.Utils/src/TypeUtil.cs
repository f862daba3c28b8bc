/*
 * Finds type elements by assembly and type name in a solution's declarations cache, and turns them
 * into types. FindType builds on FindTypeElement and falls back to the predefined Unknown type
 * when nothing matches. The two-argument overload searches the current solution from
 * SolutionManager. IsAccessed checks the visibility of a declared element from a point in the
 * tree.
 */
namespace SydeLor.RGreatEx.Utils {
    using JetBrains.ProjectModel;
    using JetBrains.ReSharper.Psi;
    using JetBrains.ReSharper.Psi.Caches;
    using JetBrains.ReSharper.Psi.Resolve;
    using JetBrains.ReSharper.Psi.Tree;
    using JetBrains.ReSharper.Psi.Util;

    public static class TypeUtil {
        #region constant fields (public)

        /// <summary>
        /// Used to join the assembly and type names into the CLR name that the cache is searched
        /// by.
        /// </summary>
        public const string FullNameFormat = "{0}.{1}";

        #endregion


        #region methods (public)

        public static IType FindType(ISolution solution, string assemblyName, string typeName) {
            Assertion.IsNotNull(solution, "solution");
            Assertion.IsNotNullOrEmpty(assemblyName, "assemblyName");
            Assertion.IsNotNullOrEmpty(typeName, "typeName");
            var element = FindTypeElement(solution, assemblyName, typeName);
            // A missing element gives the solution's Unknown predefined type instead of null.
            return
                element == null ? PsiManager.GetInstance(solution).PredefinedType.Unknown : TypeFactory.CreateType(element);
        }

        public static ITypeElement FindTypeElement(string assemblyName, string typeName) {
            return FindTypeElement(SolutionManager.Instance.CurrentSolution, assemblyName, typeName);
        }

        public static ITypeElement FindTypeElement(ISolution solution, string assemblyName, string typeName) {
            Assertion.IsNotNull(solution, "solution");
            Assertion.IsNotNullOrEmpty(assemblyName, "assemblyName");
            Assertion.IsNotNullOrEmpty(typeName, "typeName");
            // For example, "System" and "String" give "System.String", and a match also needs a
            // module named exactly "System", so the first argument is both the namespace prefix
            // and the module name.
            var fullName = string.Format(FullNameFormat, assemblyName, typeName);
            var psiManager = PsiManager.GetInstance(solution);
            if (psiManager != null) {
                var cache = psiManager.GetDeclarationsCache(DeclarationsCacheScope.SolutionScope(solution, true), true);
                if (cache != null)
                    foreach (var element in cache.GetTypeElementsByCLRName(fullName))
                        if (element.Module.Name == assemblyName) return element;
            }
            // Null when the manager or cache is missing, or when no element with that CLR name
            // comes from a module of that name; otherwise the first such element wins.
            return null;
        }

        /// <summary>
        /// Checks if the specified expression can access the declared element.
        /// </summary>
        /// <param name="expression">The expression in the context that is checked.</param>
        /// <param name="declaredElement">The element that is checked.</param>
        public static bool IsAccessed(IElement expression, IDeclaredElement declaredElement) {
            Assertion.IsNotNull(expression, "expression");
            Assertion.IsNotNull(declaredElement, "declaredElement");
            // The expression becomes the access context, so visibility is judged from where it
            // sits in the tree.
            var context = new ElementAccessContext(expression);
            return AccessUtil.IsSymbolAccessible(declaredElement, context);
        }

        #endregion
    }
}
