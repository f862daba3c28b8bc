using System;
using SydeLor.Annotations;

namespace SydeLor.RGreatEx.i18n {
  /// <summary>
  /// Provides access to the code that provides a string with a specific resource 
  /// key from a specific resource file.
  /// </summary>
  /// <remarks>
  /// The key-value pairs from the resource file are made available to the 
  /// programmer in different ways:
  /// <para>
  /// They can for instance be accessed directly using a reference to the 
  /// resource file, in which case the string will be provided using for example
  /// <code>
  /// string s = Resources.MyResources.MyString;
  /// </code>
  /// Alternatively they can be accessed indirectly through a static reference on
  /// the resource file:
  /// <code>
  /// string s = MyClass.Resources.MyResources.MyString;
  /// </code>
  /// The access method does also depend on the type of code used to retrieve the
  /// string. In ASPX files, you may for instance use either a local or a global
  /// resource in order to access the string.
  /// </para>
  /// </remarks>
  public class ResourceAccessor {
    #region Private Fields
    private ResourceFile resourceFile_;
    private string resourceKey_;
    /// <summary>
    /// Kept as a plain object because each code provider decides what form its accessor takes; only
    /// that provider interprets it.
    /// </summary>
    private object accessor_;
    /// <summary>
    /// The provider that produced this accessor. UseResourceAccessors groups accessors by this
    /// value, so it must name the provider able to apply them.
    /// </summary>
    private ResourceCodeProvider codeProvider_;
    #endregion

    #region C-tor
    /// <summary>
    /// All four arguments are required; the properties are set only here, so an accessor never
    /// changes after construction.
    /// </summary>
    public ResourceAccessor([NotNull] ResourceCodeProvider codeProvider, [NotNull] object accessor, [NotNull] ResourceFile resourceFile, [NotNull] string resourceKey) {
      if (codeProvider == null)
        throw new ArgumentNullException("codeProvider");
      if (accessor == null)
        throw new ArgumentNullException("accessor");
      if (resourceFile == null)
        throw new ArgumentNullException("resourceFile");
      if (resourceKey == null)
        throw new ArgumentNullException("resourceKey");

      // Assignment goes through the private setters so the properties stay read-only to callers.
      this.CodeProvider = codeProvider;
      this.Accessor = accessor;
      this.ResourceFile = resourceFile;
      this.ResourceKey = resourceKey;
    }
    #endregion

    #region Public Properties
    /// <value>
    /// Gets the resource file of this accessor.
    /// </value>
    [NotNull]
    public ResourceFile ResourceFile {
      get { return resourceFile_; }
      private set { resourceFile_ = value; }
    }

    /// <value>
    /// Gets the resource key of this accessor.
    /// </value>
    [NotNull]
    public string ResourceKey {
      get { return resourceKey_; }
      private set { resourceKey_ = value; }
    }

    /// <value>
    /// Gets an object that accesses the string for the specified resource key in 
    /// the specified resource file.
    /// </value>
    [NotNull]
    public object Accessor {
      get { return accessor_; }
      private set { accessor_ = value; }
    }

    /// <value>
    /// Gets the resource code provider to which this code access object 
    /// belongs.
    /// </value>
    [NotNull]
    public ResourceCodeProvider CodeProvider {
      get { return codeProvider_; }
      private set { codeProvider_ = value; }
    }
    #endregion
  }
}
