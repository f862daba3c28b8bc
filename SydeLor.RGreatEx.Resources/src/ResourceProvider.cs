/*
 * Defines the per-project strategy for one resource format. It decides which project files it
 * handles, wraps them as ResourceFile objects, finds keys already holding a string, suggests and
 * checks keys, adds strings and renames keys. The default implementations send lookups straight to
 * the ResourceFile cache. Adding, renaming, listing compiled resources and supplying code
 * providers are left to subclasses. The shared Null instance answers every query with an empty or
 * negative result and ignores writes, so callers can hold a provider without null checks.
 */
using System;
using System.Collections.Generic;
using JetBrains.NewRefactorings.Util;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.CSharp;
using JetBrains.ReSharper.Psi.CSharp.Tree;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Refactorings.TextReplace;
using JetBrains.Util;
using SydeLor.RGreatEx.Common;
using SydeLor.RGreatEx.Utils;
using SydeLor.RGreatEx.Utils.Services;

namespace SydeLor.RGreatEx.Resources
{
  public abstract class ResourceProvider
  {
    #region Fields

    private readonly IProject project_;

    #endregion

    #region NULL

    /// <summary>
    /// Built with a null project, so Project, PsiLanguageType and ExpressionsService have no
    /// project to work from.
    /// </summary>
    private class NullResourceFileProcessor : ResourceProvider
    {
      #region Constructors

      public NullResourceFileProcessor(IProject project)
        : base(project)
      {
      }
      #endregion

      #region Overrides

      public override ICollection<IProjectFile> GetAllCompiledResources(IProject project)
      {
        return EmptyArray<IProjectFile>.Instance;
      }

      public override IList<ResourceCodeProvider> CodeProviders
      {
        get
        {
          // A single NULL entry, so GetCodeProvider on this instance returns
          // ResourceCodeProvider.NULL.
          return new ResourceCodeProvider[] { ResourceCodeProvider.NULL };
        }
      }

      public override bool IsSupported(IProjectFile file)
      {
        return false;
      }

      public override ICollection<string> FindStringKeys(ResourceFile resourceFile, string value)
      {
        return EmptyArray<string>.Instance;
      }

      public override ICollection<string> GetResourceKeySuggestions(ResourceFile resourceFile, string value)
      {
        return EmptyArray<string>.Instance;
      }

      public override bool CanAddStringWithKey(ResourceFile resourceFile, string value, string resourceKey)
      {
        return false;
      }

      public override void AddStringToResxFile(ResourceFile resourceFile, string resourceKey, string value)
      {
      }

      public override string FindResourceStringWithKey(ResourceFile resourceFile, string value, string resourceKey)
      {
        return null;
      }

      public override void AddStringsToResxFile(ResourceFile resourceFile, Dictionary<string, string> values)
      {
      }

      /// <summary>
      /// Unreachable through CreateResourceFile, because IsSupported always returns false here.
      /// </summary>
      protected override ResourceFile CreateResourceFileImpl(IProjectFile file)
      {
        return null;
      }

      public override void RenameResourceKey(ResourceFile resourceFile, ICollection<IElementPointer<IDeclaredElement>> pointers, string resourceKey, string newResourceKey)
      {        
      }
      #endregion
    };
    #endregion

    #region Properties

    /// <summary>
    /// Shared null object.
    /// </summary>
    public static readonly ResourceProvider Null = new NullResourceFileProcessor(null);

    public IProject Project
    {
      get { return project_; }
    }

    public ExpressionsService ExpressionsService
    {
      // Resolved again on every access from the project's PSI language; nothing is cached.
      get { return ExpressionsService.GetInstance(PsiLanguageType); }
    }

    public PsiLanguageType PsiLanguageType
    {
      get { return ProjectFileLanguageServiceManager.Instance.GetPsiLanguageType(Project); }
    }
    #endregion

    #region Constructors

    public ResourceProvider(IProject project)
    {
      project_ = project;
    }
    #endregion

    #region Methods

    /// <summary>
    /// The first code provider wins; the resourceFile argument is not consulted by this default.
    /// </summary>
    public virtual ResourceCodeProvider GetCodeProvider(ResourceFile resourceFile)
    {
      if (CodeProviders.Count > 0)
        return CodeProviders[0];

      return ResourceCodeProvider.NULL;
    }

    public abstract ICollection<IProjectFile> GetAllCompiledResources(IProject project);

    public abstract IList<ResourceCodeProvider> CodeProviders { get; }

    public abstract bool IsSupported(IProjectFile file);

    public virtual ICollection<String> FindStringKeys(ResourceFile resourceFile, string value)
    {
      return resourceFile.FindStringKeys(value);
    }

    public virtual ICollection<string> GetResourceKeySuggestions(ResourceFile resourceFile, string value)
    {
      // By default the suggestions are the keys that already hold exactly this value.
      return FindStringKeys(resourceFile, value);
    }

    public virtual bool CanAddStringWithKey(ResourceFile resourceFile, string value, string resourceKey)
    {
      // The check is case-insensitive because of the AllKeys comparer: with "Title" present,
      // "TITLE" is rejected.
      return !resourceFile.AllKeys.ContainsKey(resourceKey);
    }

    public abstract void AddStringToResxFile(ResourceFile resourceFile, string resourceKey, string value);

    public virtual string FindResourceStringWithKey(ResourceFile resourceFile, string value, string resourceKey)
    {
      string str;

      // The key is found case-insensitively, but the value must match exactly, case-sensitive and
      // ordinal. Otherwise the result is null.
      if (resourceFile.StringByKey.TryGetValue(resourceKey, out str))
        if (string.Equals(str, value))
          return resourceFile.AllKeys[resourceKey];
    
      return null;
    }

    public abstract void AddStringsToResxFile(ResourceFile resourceFile, Dictionary<string, string> values);

    public virtual ResourceFile CreateResourceFile(IProjectFile file)
    {
      // Unsupported files yield null instead of reaching the subclass factory.
      if (IsSupported(file))
        return CreateResourceFileImpl(file);

      return null;
    }

    protected abstract ResourceFile CreateResourceFileImpl(IProjectFile file);

    public abstract void RenameResourceKey(
        ResourceFile resourceFile, 
        ICollection<IElementPointer<IDeclaredElement>> pointers, string resourceKey, string newResourceKey);
    #endregion
  }
}
