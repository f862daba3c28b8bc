/*
 * Resolves a per-language context action service for a provider and supplies language-neutral
 * defaults: an unknown language type, availability tied to having a provider, and deparenthesizing
 * that returns the expression unchanged. GetInstance is the only place the provider is set, so it
 * must run first.
 */
using System;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Refactorings;
using JetBrains.Util;

using SydeLor.Annotations;
using SydeLor.RGreatEx.ContextActions;
using SydeLor.RGreatEx.Services;
using SydeLor.RGreatEx.Services.PSI;
using SydeLor.RGreatEx.Services.VB;

namespace SydeLor.RGreatEx.Services {
  public class ContextActionService : LanguageSpecificServiceBase<ContextActionService>, ILanguageSpecificRefactoringService {
    public static readonly ContextActionService DefaultImpl = new ContextActionService();
    private IContextActionDataProvider provider;

    public virtual PsiLanguageType LanguageType {
      get { return PsiLanguageType.UNKNOWN; }
    }

    public IContextActionDataProvider ContextDataProvider {
      get { return provider; }
    }

    public static ContextActionService GetInstance([NotNull] IContextActionDataProvider provider) {
      if (provider == null)
        throw new ArgumentNullException("provider");

      try {
        IProjectFile projectFile = provider.ProjectFile;
        if (projectFile != null && projectFile.IsValid) {
          PsiLanguageType languageType = ProjectFileLanguageServiceManager.Instance.GetPsiLanguageType(projectFile.LanguageType);
          ContextActionService service = LanguageSpecific.Instance.Get<ContextActionService>(languageType);

          if (service != null) {
            // The provider is written onto the looked-up instance, which keeps whichever provider
            // was passed most recently.
            service.provider = provider;

            return service;
          }
        }
      } catch (Exception ex) {
        Logger.LogExceptionSilently(ex);
      }

      // Reached when the project file is missing or invalid, no service is found, or lookup
      // throws; DefaultImpl is not given this provider.
      return DefaultImpl;
    }

    public virtual bool IsAvailable() {
      return provider != null;
    }

    public virtual IExpression Deparenthesize(IExpression expression) {
      return expression;
    }
  }
}
