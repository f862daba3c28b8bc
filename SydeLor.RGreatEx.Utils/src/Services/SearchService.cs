namespace SydeLor.RGreatEx.Utils.Services
{
#region
  using JetBrains.ReSharper.Psi;
  using JetBrains.ReSharper.Psi.Tree;
  using JetBrains.ReSharper.Refactorings;
  
#endregion
  /// <summary>
  /// A service providing search functionality.
  /// </summary>
  public class SearchService : ServiceBase<SearchService>, ILanguageSpecificRefactoringService
  {
    #region Constants
    /// <summary>
    /// Default implementation
    /// </summary>
    private static readonly SearchService DefaultImpl = new SearchService();
    #endregion

    #region Public Methods

    /// <summary>
    /// Gets a service for a specified psi language.
    /// </summary>
    /// <param name="psiLanguageType">Language type.</param>
    /// <returns>
    /// Service instance.
    /// </returns>
    public static SearchService GetInstance(PsiLanguageType psiLanguageType)
    {
      // If no implementation is registered for the language, the shared base instance is returned.
      return GetImplementation(psiLanguageType, DefaultImpl);
    }

    
    /// <summary>
    /// Gets a service for a specified element.
    /// </summary>
    /// <param name="element">Element.</param>
    /// <returns>
    /// Service instance.
    /// </returns>
    public static SearchService GetInstance(IElement element)
    {
      return GetImplementation(element, DefaultImpl);
    }

    /// <summary>
    /// Determines whether the specified node is in regions.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <param name="useRegions"> if set to <c>true</c> [use regions].</param>
    /// <param name="regions">The regions.</param>
    /// <returns>
    /// 	<c>true</c> if the specified node is in regions; otherwise, <c>false</c>.
    /// </returns>
    public virtual bool IsNodeInRegions(ITreeNode node, bool useRegions, string[] regions)
    {
      // The base service reports every node as outside all regions, whatever the arguments.
      // Language services override this.
      return false;
    }
    #endregion
  }
}
