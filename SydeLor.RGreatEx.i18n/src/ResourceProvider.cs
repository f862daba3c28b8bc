using System;
using System.Collections.Generic;
using SydeLor.Annotations;
using JetBrains.Application;
using JetBrains.Application.Progress;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using SydeLor.RGreatEx.Services.PSI;
using SydeLor.RGreatEx.Utils;
using JetBrains.Util;

namespace SydeLor.RGreatEx.i18n {
  /// <summary>
  /// Abstract base class for resource provider implementations.
  /// <para>
  /// The provider does manage and operate on resource file accessors of all 
  /// language types handled in the project.
  /// </para>
  /// <para>
  /// The resource provider can also be used to acquire instances of e.g. code 
  /// accessors, resource keys and resource file handles.
  /// </para>
  /// </summary>
  public abstract class ResourceProvider {
    #region Private Fields
    private IProject project_;
    private List<ResourceCodeProvider> codeProviders_;
    #endregion

    #region C-tor

    /// <summary>
    /// Private, so every subclass must go through the project constructor; the code provider list
    /// always exists before any provider is added.
    /// </summary>
    private ResourceProvider() {
      this.CodeProviders = new List<ResourceCodeProvider>();
    }

    protected ResourceProvider([NotNull] IProject project)
      : this() {
      if (project == null)
        throw new ArgumentNullException("project");
      this.Project = project;
    }
    #endregion

    #region Static Fields

    /// <summary>
    /// Represents a resource provider that currently doesn't handle any 
    /// supported files.
    /// </summary>
    public static readonly ResourceProvider Null = new NullResourceProvider();

    /// <summary>
    /// Shared no-op provider that supports no file. CreateResourceFile therefore always returns
    /// null for it and every query returns an empty result.
    /// </summary>
    private class NullResourceProvider : ResourceProvider {
      public override ICollection<IProjectFile> GetAllCompiledResources(IProject project) {
        return EmptyArray<IProjectFile>.Instance;
      }

      public override bool IsSupported(IProjectFile file) {
        return false;
      }

      public override ICollection<string> FindStringKeys(ResourceFile resourceFile, string value) {
        return EmptyArray<string>.Instance;
      }

      public override ICollection<string> GetResourceKeySuggestions(ResourceFile resourceFile, string value) {
        return EmptyArray<string>.Instance;
      }

      public override bool CanAddStringWithKey(ResourceFile resourceFile, string value, string resourceKey) {
        return false;
      }

      public override void AddStringToResxFile(ResourceFile resourceFile, string resourceKey, string value,
                                               string comment) {
        // do nothing
      }

      public override string FindResourceStringWithKey(ResourceFile resourceFile, string value,
                                                       string resourceKey) {
        return null;
      }

      public override void AddStringsToResxFile(ResourceFile resourceFile, IDictionary<string, ResourceEntry> values) {
        // do nothing
      }

      protected override ResourceFile CreateResourceFileImpl(IProjectFile file) {
        return null;
      }

      public override void RenameResourceKey(ResourceFile resourceFile, string oldName, string newName) {
        // do nothing
      }
    }
    #endregion

    #region Abstract Methods
    /// <summary>
    /// Gets the resource files in the project that are used by the compiler to 
    /// build the project.
    /// </summary>
    /// <remarks>
    /// The string key-value pairs from the returned files are made available to
    /// the programmer using a strongly typed resource accessor class. The 
    /// accessor class will be located in the same project as the resource file. 
    /// </remarks>
    public abstract ICollection<IProjectFile> GetAllCompiledResources(IProject project);

    public abstract bool IsSupported(IProjectFile file);

    public abstract void AddStringToResxFile(ResourceFile resourceFile, string resourceName, string value, string resourceComment);

    public abstract void AddStringsToResxFile(ResourceFile resourceFile, IDictionary<string, ResourceEntry> values);

    protected abstract ResourceFile CreateResourceFileImpl(IProjectFile file);

    public abstract void RenameResourceKey(ResourceFile resourceFile, string oldName, string newName);
    #endregion

    #region Public Properties
    /// <summary>
    /// Gets the project to which this resource provider belongs.
    /// </summary>
    [NotNull]
    public IProject Project {
      get { return project_; }
      private set { project_ = value; }
    }

    /// <value>
    /// Gets the list of code providers managed by this instance.
    /// </value>
    [NotNull]
    public List<ResourceCodeProvider> CodeProviders {
      get { return codeProviders_; }
      private set { codeProviders_ = value; }
    }

    /// <value>
    /// Gets the psi service for the resource language type of this resource 
    /// provider.
    /// </value>
    [NotNull]
    public PsiService PsiService {
      // Evaluated on every access from the project's language, so nothing is cached here.
      get { return PsiService.GetInstance(PsiLanguageType); }
    }

    /// <value>
    /// Gets the psi language type for this resource provider.
    /// </value>
    [NotNull]
    public PsiLanguageType PsiLanguageType {
      get { return ProjectModelUtil.GetPsiLanguageType(Project); }
    }
    #endregion

    #region Public Methods

    public virtual ICollection<string> FindStringKeys([NotNull] ResourceFile resourceFile, [NotNull] string value) {
      if (resourceFile == null)
        throw new ArgumentNullException("resourceFile");
      if (value == null)
        throw new ArgumentNullException("value");
      return resourceFile.FindStringKeys(value);
    }

    public virtual ICollection<string> GetResourceKeySuggestions([NotNull] ResourceFile resourceFile, [NotNull] string value) {
      if (resourceFile == null)
        throw new ArgumentNullException("resourceFile");
      if (value == null)
        throw new ArgumentNullException("value");

      // By default the suggestions are the keys that already hold this value; subclasses may
      // override this.
      return FindStringKeys(resourceFile, value);
    }

    public virtual bool CanAddStringWithKey([NotNull] ResourceFile resourceFile, [NotNull] string value, [NotNull] string resourceKey) {
      if (resourceFile == null)
        throw new ArgumentNullException("resourceFile");
      if (value == null)
        throw new ArgumentNullException("value");
      if (resourceKey == null)
        throw new ArgumentNullException("resourceKey");
      // A key may be added only when no entry with that name exists, whatever its value.
      return !resourceFile.AllKeys.ContainsKey(resourceKey);
    }

    [CanBeNull]
    public virtual string FindResourceStringWithKey([NotNull] ResourceFile resourceFile, [NotNull] string value, [NotNull] string resourceKey) {
      if (resourceFile == null)
        throw new ArgumentNullException("resourceFile");
      if (value == null)
        throw new ArgumentNullException("value");
      if (resourceKey == null)
        throw new ArgumentNullException("resourceKey");

      string currentValue;
      // The key is returned only when it exists and its current value matches exactly with an
      // ordinal, case-sensitive comparison; a different value counts as not found.
      if (resourceFile.StringByKey.TryGetValue(resourceKey, out currentValue)) {
        if (string.Equals(currentValue, value))
          return resourceFile.AllKeys[resourceKey];
      }
      return null;
    }

    public void AddStringToResxFile([NotNull] ResourceFile resourceFile, [NotNull] string resourceKey, [NotNull] string value) {
      if (resourceFile == null)
        throw new ArgumentNullException("resourceFile");
      if (resourceKey == null)
        throw new ArgumentNullException("resourceKey");
      if (value == null)
        throw new ArgumentNullException("value");
      // Convenience overload that adds the entry without a comment.
      AddStringToResxFile(resourceFile, resourceKey, value, null);
    }

    public virtual void ChangeEntry(ResourceFile resourceFile, string name, string value, string comment) {
      // do nothing
    }

    [CanBeNull]
    public virtual ResourceFile CreateResourceFile([NotNull] IProjectFile file) {
      if (file == null)
        throw new ArgumentNullException("file");
      // Returns null for unsupported files, so CreateResourceFileImpl only ever sees files that
      // passed IsSupported.
      return IsSupported(file)
              ? CreateResourceFileImpl(file)
              : null;
    }

    [CanBeNull]
    public string GetResourceKey([NotNull] IElement usage) {
      if (usage == null)
        throw new ArgumentNullException("usage");
      // Providers are asked in the order they were added, and the first non-null key wins;
      // changing the registration order changes the result.
      foreach (ResourceCodeProvider provider in CodeProviders) {
        string result = provider.GetResourceKey(usage);
        if (result != null)
          return result;
      }
      return null;
    }

    /// <summary>
    /// Tries to find the resources that are referenced in the specified 
    /// expression.
    /// </summary>
    /// <param name="usage">
    /// The expression containing a usage of the resource.
    /// </param>
    [NotNull]
    public ICollection<IProjectFile> FindResourcesByUsage([NotNull] IElement usage) {
      if (usage == null)
        throw new ArgumentNullException("usage");
      // The set removes duplicates when several providers report the same resource file.
      HashSet<IProjectFile> files = new HashSet<IProjectFile>();
      foreach (ResourceCodeProvider provider in CodeProviders) {
        files.UnionWith(provider.FindResourcesByUsage(usage));
      }
      return files;
    }

    public bool CanRename([NotNull] IElement usage) {
      if (usage == null)
        throw new ArgumentNullException("usage");
      foreach (ResourceCodeProvider provider in CodeProviders) {
        if (provider.CanRename(usage)) {
          return true;
        }
      }
      return false;
    }

    [NotNull]
    public PsiLanguageType GetCodeLanguageType([NotNull] ResourceFile resourceFile) {
      if (resourceFile == null)
        throw new ArgumentNullException("resourceFile");
      foreach (ResourceCodeProvider provider in CodeProviders) {
        if (provider.Supported(resourceFile)) {
          PsiLanguageType result = provider.GetCodeLanguageType(resourceFile);
          // UNKNOWN from one provider does not end the search; the next supporting provider is
          // tried.
          if (result != PsiLanguageType.UNKNOWN)
            return result;
        }
      }
      return PsiLanguageType.UNKNOWN;
    }

    /// <summary>
    /// Returns whether there exists code that can make the specified resource
    /// file available in the specified project.
    /// </summary>
    /// <param name="codeProject">
    /// The project to which the resource file should be made available.
    /// </param>
    public bool IsAvailable([NotNull] ResourceFile resourceFile, [NotNull] IProject codeProject) {
      if (resourceFile == null)
        throw new ArgumentNullException("resourceFile");
      if (codeProject == null)
        throw new ArgumentNullException("codeProject");
      foreach (ResourceCodeProvider provider in CodeProviders) {
        if (provider.Supported(resourceFile)) {
          if (provider.IsAvailable(resourceFile, codeProject))
            return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Returns whether the string value indicated by the specified expression 
    /// can be resolved into a code that accesses the string in the resource 
    /// file.
    /// </summary>
    /// <param name="resourceFile">
    /// The name of the resource file.
    /// </param>
    /// <param name="args">
    /// The expressions that are parameters in an invocation of a method and 
    /// whose string values can be resolved as part of the resource key.
    /// </param>
    public bool CanGetCodeForStrings([NotNull] ResourceFile resourceFile, params IExpression[] args) {
      if (resourceFile == null)
        throw new ArgumentNullException("resourceFile");

      foreach (ResourceCodeProvider provider in CodeProviders) {
        if (provider.Supported(resourceFile)) {
          if (provider.CanGetCodeForStrings(resourceFile, args))
            return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Tries to optimize the usings in the specified project file, by for 
    /// instance shortening the namespace names and removing unused usings.
    /// </summary>
    /// <remarks>
    /// If the project file is not from this application, then nothing will be 
    /// done.
    /// </remarks>
    /// <param name="file">
    /// The code project file.
    /// </param>
    /// <param name="pi">
    /// A indicator that can be used to monitor progress and can be used to 
    /// cancel the optimization.
    /// </param>
    public void OptimizeUsings([NotNull] IProjectFile file, [NotNull] IProgressIndicator pi) {
      if (file == null)
        throw new ArgumentNullException("file");
      if (pi == null)
        throw new ArgumentNullException("pi");
      foreach (ResourceCodeProvider provider in CodeProviders) {
        // Stops at the first provider that reports it handled the file, so at most one provider
        // changes the usings.
        if (provider.OptimizeUsings(file, pi)) {
          break;
        }
      }
    }

    /// <summary>
    /// Tries to optimize the usings for the specified expression in the 
    /// specified project file, by for instance shortening the namespace names 
    /// and removing unused usings.
    /// </summary>
    /// <remarks>
    /// If the project file is not from this application, then nothing will be 
    /// done.
    /// </remarks>
    /// <param name="file">
    /// The code project file.
    /// </param>
    /// <param name="expression">
    /// The expression of which usings should be optimized.
    /// </param>
    /// <param name="pi">
    /// A indicator that can be used to monitor progress and can be used to 
    /// cancel the optimization.
    /// </param>
    public void OptimizeUsings([NotNull] IProjectFile file, [NotNull] IExpression expression, [NotNull] IProgressIndicator pi) {
      if (file == null)
        throw new ArgumentNullException("file");
      if (expression == null)
        throw new ArgumentNullException("expression");
      if (pi == null)
        throw new ArgumentNullException("pi");
      foreach (ResourceCodeProvider provider in CodeProviders) {
        if (provider.OptimizeUsings(file, expression, pi)) {
          break;
        }
      }
    }

    /// <summary>
    /// Verifies that the specified resource name is valid.
    /// </summary>
    /// <remarks>
    /// The name of the resource may not be a keyword or contain spaces, etc. 
    /// Also the name must not conflict with other names in the same namespace.
    /// </remarks>
    /// <param name="resourceFile">
    /// The resource file with which the resource name should be verified.
    /// </param>
    /// <param name="name">
    /// The resource name.
    /// </param>
    public string VerifyResourceName([NotNull] ResourceFile resourceFile, [NotNull] string name) {
      if (resourceFile == null)
        throw new ArgumentNullException("resourceFile");
      if (name == null)
        throw new ArgumentNullException("name");
      string result;
      // The first supporting provider that returns a message decides; null means every supporting
      // provider accepted the name.
      foreach (ResourceCodeProvider provider in CodeProviders) {
        if (provider.Supported(resourceFile)) {
          result = provider.VerifyResourceName(name);
          if (result != null)
            return result;
        }
      }
      return null;
    }

    /// <summary>
    /// Gets the declared element that has the specified usage.
    /// </summary>
    /// <param name="usage">
    /// An element that is a usage, which would be possible to find all 
    /// references for in the find usages dialog.
    /// </param>
    [CanBeNull]
    public IDeclaredElement GetDeclaredElement([NotNull] IElement usage) {
      if (usage == null)
        throw new ArgumentNullException("usage");
      IDeclaredElement result;
      foreach (ResourceCodeProvider provider in CodeProviders) {
        result = provider.GetDeclaredElement(usage);
        if (result != null)
          return result;
      }
      return null;
    }

    /// <summary>
    /// Gets the available resource accessors for the string with the specified 
    /// resource key in the specified resource file.
    /// </summary>
    /// <param name="resourceFile">
    /// The resource file containing the specified resource key.
    /// </param>
    /// <param name="name">
    /// The resource key name.
    /// </param>
    /// <returns>
    /// The method does not return null, but may return an empty list.
    /// </returns>
    [NotNull]
    public IList<ResourceAccessor> GetResourceAccessors([NotNull] ResourceFile resourceFile, [NotNull] string name) {
      if (resourceFile == null)
        throw new ArgumentNullException("resourceFile");
      if (name == null)
        throw new ArgumentNullException("name");
      // The set keeps an accessor from being added twice. It uses the accessor's own equality, and
      // ResourceAccessor does not override it, so this is reference equality. The result is copied
      // into an array, and its order follows the set, not the provider order.
      HashSet<ResourceAccessor> accessors = new HashSet<ResourceAccessor>();
      foreach (ResourceCodeProvider provider in CodeProviders) {
        if (provider.Supported(resourceFile)) {
          foreach (ResourceAccessor accessor in provider.GetResourceAccessors(resourceFile, name)) {
            accessors.Add(accessor);
          }
        }
      }
      ResourceAccessor[] ary = new ResourceAccessor[accessors.Count];
      accessors.CopyTo(ary);
      return ary;
    }

    /// <summary>
    /// Tries to use any of the specified accessors as a replacement for the
    /// text in the specified expression. If any of the accessors can be used,
    /// then the expression is replaced with a code resolved by that accessor.
    /// </summary>
    /// <remarks>
    /// Note that this method does its best to resolve code that accesses the 
    /// string from the specified resource file with the specified resource key.
    /// <para>
    /// Note also that the string value of the specified expression may have
    /// changed.
    /// </para>
    /// </remarks>
    /// <param name="expression">
    /// Any expression that can be a string expression.
    /// </param>
    /// <param name="accessors">
    /// A list of accessors that can be used to access the string with the 
    /// resource key in the resource file.
    /// </param>
    /// <returns>
    /// Null if no accessor can be used for the specified expression.
    /// </returns>
    public virtual IExpression UseResourceAccessors(
            [NotNull] IExpression expression, [NotNull] IList<ResourceAccessor> accessors) {
      if (expression == null)
        throw new ArgumentNullException("expression");
      if (accessors == null)
        throw new ArgumentNullException("accessors");
      // The write lock is held while grouping and while the providers rewrite the expression. The
      // finally block releases it even when a provider throws or a result is returned early.
      WriteLockCookie lockCookie = WriteLockCookie.Create();
      try {
        // Accessors are grouped by their owning provider so that each provider receives only the
        // accessors it created.
        OneToListMap<ResourceCodeProvider, ResourceAccessor> map = new OneToListMap<ResourceCodeProvider, ResourceAccessor>();
        foreach (ResourceAccessor accessor in accessors) {
          map.AddValue(accessor.CodeProvider, accessor);
        }
        foreach (KeyValuePair<ResourceCodeProvider, IList<ResourceAccessor>> pair in map) {
          IExpression result = pair.Key.UseResourceAccessor(pair.Value, expression);
          if (result != null)
            return result;
        }
      }
      finally {
        lockCookie.Dispose();
      }
      return null;
    }

    /// <summary>
    /// Renames a value identified with the specified key name to the specified
    /// new name.
    /// </summary>
    /// <param name="resourceFile">
    /// The resource file.
    /// </param>
    /// <param name="oldName">
    /// The current resource resourceKey name.
    /// </param>
    /// <param name="newName">
    /// The resource resourceKey name to which oldName should be changed.
    /// </param>
    /// <param name="indicator">
    /// A indicator that can be used to monitor progress and can be used to 
    /// cancel the renaming.
    /// </param>
    public void RenameResource([NotNull] ResourceFile resourceFile, [NotNull] string oldName, [NotNull] string newName, [NotNull] IProgressIndicator indicator) {
      if (resourceFile == null)
        throw new ArgumentNullException("resourceFile");
      if (oldName == null)
        throw new ArgumentNullException("oldName");
      if (newName == null)
        throw new ArgumentNullException("newName");
      if (indicator == null)
        throw new ArgumentNullException("indicator");
      using (SubProgressIndicator subPi = new SubProgressIndicator(indicator, 1.0)) {
        // One step per provider plus one spare step. Supporting providers are expected to advance
        // the indicator themselves, and unsupported ones are advanced here. Nothing happens when
        // the provider does not support the file.
        subPi.Start(CodeProviders.Count + 1);
        if (IsSupported(resourceFile.ProjectFile)) {
          foreach (ResourceCodeProvider provider in CodeProviders) {
            if (provider.Supported(resourceFile))
              provider.RenameResource(subPi, resourceFile, oldName, newName);
            else
              subPi.Advance(1.0);
          }
        }
      }
    }

    protected void AddCodeProvider([NotNull] ResourceCodeProvider codeProvider) {
      if (codeProvider == null)
        throw new ArgumentNullException("codeProvider");
      // Duplicate registrations are ignored, so a subclass constructor may safely add a provider
      // that is already present.
      if (!CodeProviders.Contains(codeProvider))
        CodeProviders.Add(codeProvider);
    }

    /// <summary>
    /// Removes all code providers that are of the specified type.
    /// </summary>
    protected void RemoveCodeProvider<T>() where T : ResourceCodeProvider {
      // Matches are collected first because removing from the list while enumerating it would
      // throw.
      List<ResourceCodeProvider> remove = new List<ResourceCodeProvider>();
      foreach (ResourceCodeProvider provider in CodeProviders) {
        if (provider is T)
          remove.Add(provider);
      }
      CodeProviders.RemoveAll(remove.Contains);
    }
    #endregion

    #region Navigation

    public virtual void GoToResource(ResourceFile resourceFile, string resourceKey) {
      // do nothing
    }
    #endregion
  }
}
