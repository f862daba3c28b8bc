/*
 * Supports resx files in an ASP.NET project's App_GlobalResources folder, which code can reach in
 * two ways: an untyped GetGlobalResourceObject("Class", "Key") call, or a typed
 * Resources.Class.Key property, which counts as the safer one. GetResourceAccessors builds both
 * kinds of accessor for a key. UseResourceAccessor and CanBeMoreSafely look for the typed accessor
 * through GetSafelyAccessor. CreateExpression turns the chosen accessor into code.
 * FindResourcesByUsage and GetResourceKey work the other way: they recognise a
 * GetGlobalResourceObject call by its full method name and read back its className or resourceKey
 * argument. Projects are compared by their root project throughout, not by the project that
 * directly holds a file.
 */
using System;
using System.Collections.Generic;
using JetBrains.Util;
using SydeLor.Annotations;
using SydeLor.RGreatEx.Common.Util.CSharp;
using SydeLor.RGreatEx.Services.PSI;
using SydeLor.RGreatEx.Utils;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Asp;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Asp.Util;

namespace SydeLor.RGreatEx.i18n.XmlResource.Aspx
{
    /// <summary>
    /// Replaces the base class's custom-tool check with a check on folder and language type, and
    /// adds untyped method access next to the generated typed properties.
    /// </summary>
    public class GlobalResourceCodeProvider : ResxStronglyTypedCodeProvider
    {
        /// <summary>
        /// Full "Type.Method" names that PsiService.GetMethodFullName must return for a call to
        /// count as a global resource lookup, for example
        /// "System.Web.HttpContext.GetGlobalResourceObject". The set is filled once in the static
        /// constructor and is read by FindResourcesByUsage and GetResourceKey.
        /// </summary>
        [NotNull]
        public static readonly HashSet<string> AvailableMethods;

        public const string GetResourceObjectMethodName = "GetGlobalResourceObject";

        /// <summary>
        /// Looked up as a direct sub-item of the root project in FindResourcesByUsage, so resx
        /// files in nested folders below it are not matched there.
        /// </summary>
        public const string ResourceFolderName = "App_GlobalResources";

        static GlobalResourceCodeProvider()
        {
            AvailableMethods = new HashSet<string>();
            AvailableMethods.Add(string.Format("{0}.{1}", typeof(System.Web.UI.TemplateControl).FullName, GetResourceObjectMethodName));
            AvailableMethods.Add(string.Format("{0}.{1}", typeof(System.Web.HttpContext).FullName, GetResourceObjectMethodName));
        }

        public GlobalResourceCodeProvider([NotNull] ResourceProvider resourceProvider)
            : base(resourceProvider)
        {
        }

        /// <summary>
        /// Culture-specific files are rejected, so only the neutral file of a resource class is
        /// offered. IsSupported then checks the folder and the language type.
        /// </summary>
        public override bool Supported([NotNull] ResourceFile resourceFile)
        {
            if (resourceFile == null) throw new ArgumentNullException("resourceFile");

            return !resourceFile.IsCultureSpecific && IsSupported(resourceFile.ProjectFile);
        }

        public override bool CanGetCodeForStrings([NotNull] ResourceFile file, [NotNull] params IExpression[] strings)
        {
            if (file == null) throw new ArgumentNullException("file");
            if (strings == null) throw new ArgumentNullException("strings");

            // An empty strings array still returns true for a supported file.
            if (this.Supported(file))
            {
                IProject tempProject = ProjectModelUtil.GetRootProject(file.ProjectFile.GetProject());
                foreach (IExpression literalDeclaration in strings)
                {
                    // A single invalid expression, or one that lies under a different root project
                    // than the resource file, makes the whole batch fail.
                    if (!literalDeclaration.IsValid() || !Equals(ProjectModelUtil.GetRootProject(literalDeclaration.GetProject()), tempProject))
                        return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns null when the expression has no PSI module, when the accessor is of neither
        /// private kind, or when no GetGlobalResourceObject overload is found and accessible from
        /// the expression.
        /// </summary>
        public override IExpression CreateExpression([NotNull] ResourceAccessor accessor, [NotNull] IExpression expression)
        {
            if (accessor == null) throw new ArgumentNullException("accessor");
            if (expression == null) throw new ArgumentNullException("expression");

            PsiService psiService = PsiService.GetInstance(expression);
            IPsiModule psiModule = expression.GetPsiModule();
            if (psiModule != null)
            {
                // TypedResourceAccess.ToString yields C# source such as "Resources.Strings.Hello",
                // which is parsed directly as the new expression.
                if (accessor.Accessor is TypedResourceAccess)
                    return psiService.CreateExpression(psiModule, accessor.Accessor.ToString(), new object[0]);

                if (accessor.Accessor is UntypedResourceAccess)
                {
                    // Class names are given relative to System.Web, matching the two types listed
                    // in AvailableMethods. TemplateControl is tried before HttpContext.
                    IMethod methodTemplate = FindMethod("UI.TemplateControl");
                    IMethod methodHttpContext = FindMethod("HttpContext");
                    UntypedResourceAccess untypedAccess = (UntypedResourceAccess)accessor.Accessor;
                    // For ClassKey "Strings" and Key "Hello", the template becomes $0("Strings",
                    // "Hello").ToString(), with $0 bound to the found method. The .ToString()
                    // turns the returned object into a string.
                    if(methodTemplate != null && TypeUtil.IsAccessed(expression, methodTemplate))
                        return psiService.CreateExpression(psiModule, string.Format("$0(\"{0}\", \"{1}\").ToString()", untypedAccess.ClassKey, untypedAccess.Key), new object[] { methodTemplate });

                    if (methodHttpContext != null && TypeUtil.IsAccessed(expression, methodHttpContext))
                        return psiService.CreateExpression(psiModule, string.Format("$0(\"{0}\", \"{1}\").ToString()", untypedAccess.ClassKey, untypedAccess.Key), new object[] { methodHttpContext });
                }
            }

            return null;
        }

        /// <summary>
        /// Unlike the base class, this performs no Supported or reference check: any code under the
        /// same root project as the resource file may use it.
        /// </summary>
        public override bool IsAvailable([NotNull] ResourceFile resourceFile, [NotNull] IProject codeProject)
        {
            if (resourceFile == null) throw new ArgumentNullException("resourceFile");
            if (codeProject == null) throw new ArgumentNullException("codeProject");

            IProject resProject = resourceFile.ProjectFile.GetProject();
            return Equals(ProjectModelUtil.GetRootProject(resProject), ProjectModelUtil.GetRootProject(codeProject));
        }

        public override string GetResourceKey(IDeclaredElement element)
        {
            return NULL.GetResourceKey(element);
        }

        /// <summary>
        /// Returns the first method named GetGlobalResourceObject that takes exactly two
        /// parameters, the class key and the resource key. It returns null when the type is not
        /// found or has no such overload.
        /// </summary>
        [CanBeNull]
        private static IMethod FindMethod([NotNull] string className)
        {
            if (className == null) throw new ArgumentNullException("className");

            ITypeElement cls = TypeUtil.FindTypeElement("System.Web", className);
            if (cls != null)
            {
                foreach (IMethod method in cls.Methods)
                {
                    if (method.Parameters.Count == 2 && method.ShortName.EqualsOrdinal(GetResourceObjectMethodName))
                        return method;
                }
            }

            return null;
        }

        /// <summary>
        /// The untyped accessor is always first and always present. The typed one is added only
        /// when both names pass VerifyResourceName.
        /// </summary>
        [NotNull]
        public override IList<ResourceAccessor> GetResourceAccessors([NotNull] ResourceFile resourceFile, [NotNull] string resourceKey)
        {
            if (resourceFile == null) throw new ArgumentNullException("resourceFile");
            if (resourceKey == null) throw new ArgumentNullException("resourceKey");

            // The file name with its culture part removed, which is the class key that
            // GetGlobalResourceObject expects.
            string className = ResourceFileUtil.GetNameWithoutCultureName(resourceFile.ProjectFile);
            var resourceAccessors = new List<ResourceAccessor>{new ResourceAccessor(this, new UntypedResourceAccess(className, resourceKey), resourceFile, resourceKey)};

            // StronglyTypedResourceBuilder may change a name, for example "my key" becomes
            // "my_key". The typed accessor then uses the changed name, while the ResourceAccessor
            // keeps the original resourceKey.
            string verifiedClassName = VerifyResourceName(className);
            string verifiedResourceName = VerifyResourceName(resourceKey);
            if (verifiedClassName != null && verifiedResourceName != null)
                resourceAccessors.Add(new ResourceAccessor(this, new TypedResourceAccess(verifiedClassName, verifiedResourceName), resourceFile, resourceKey));

            return resourceAccessors;
        }

        public override bool CanRename(IDeclaredElement declaredElement)
        {
            return NULL.CanRename(declaredElement);
        }

        /// <summary>
        /// Shared by Supported and GetGlobalResources. The language type must be the very instance
        /// AspDocumentManager.GlobalResourcesLanguageType, not just an equal one.
        /// </summary>
        public static bool IsSupported([NotNull] IProjectFile file)
        {
            if (file == null) throw new ArgumentNullException("file");

            return file.IsValid && WebFilesUtil.InAppGlobalResourcesFolder(file) && ReferenceEquals(file.LanguageType, AspDocumentManager.GlobalResourcesLanguageType);
        }

        /// <summary>
        /// The first typed accessor in the collection wins. Only if there is none does the base
        /// class choose.
        /// </summary>
        [CanBeNull]
        public override IExpression UseResourceAccessor([NotNull] ICollection<ResourceAccessor> resourceAccessors, [NotNull] IExpression expression)
        {
            if (expression == null) throw new ArgumentNullException("expression");
            if (resourceAccessors == null) throw new ArgumentNullException("resourceAccessors");

            ResourceAccessor safelyAccessor = GetSafelyAccessor(resourceAccessors);
            if (safelyAccessor != null)
                return this.UseResourceAccessor(safelyAccessor, expression);

            return base.UseResourceAccessor(resourceAccessors, expression);
        }

        /// <summary>
        /// True exactly when the key yields a typed accessor, that is, when both the class name and
        /// the key survive VerifyResourceName. An empty key throws just as a null one does.
        /// </summary>
        public override bool CanBeMoreSafely([NotNull] ResourceFile resourceFile, [NotNull] string resourceKey, [NotNull] IExpression usage)
        {
            if (resourceFile == null) throw new ArgumentNullException("resourceFile");
            if (string.IsNullOrEmpty(resourceKey)) throw new ArgumentNullException("resourceKey");
            if (usage == null) throw new ArgumentNullException("usage");

            ResourceAccessor safelyAccessor = GetSafelyAccessor(this.GetResourceAccessors(resourceFile, resourceKey));
            return safelyAccessor != null;
        }

        /// <summary>
        /// Returns the first typed accessor in enumeration order, or null if there is none,
        /// including when the sequence is empty.
        /// </summary>
        [CanBeNull]
        private static ResourceAccessor GetSafelyAccessor([NotNull] IEnumerable<ResourceAccessor> resourceAccessors)
        {
            if (resourceAccessors == null) throw new ArgumentNullException("resourceAccessors");

            foreach (ResourceAccessor safelyAccessor in resourceAccessors)
            {
                if (IsSafelyAccessor(safelyAccessor))
                    return safelyAccessor;
            }

            return null;
        }

        private static bool IsSafelyAccessor([NotNull] ResourceAccessor resourceAccessor)
        {
            if (resourceAccessor == null) throw new ArgumentNullException("resourceAccessor");

            return resourceAccessor.Accessor is TypedResourceAccess;
        }

        /// <summary>
        /// ToString produces the C# source that CreateExpression parses, for example ClassName
        /// "Strings" and PropertyName "Hello" give "Resources.Strings.Hello".
        /// </summary>
        private class TypedResourceAccess
        {
            public TypedResourceAccess([NotNull] string className, [NotNull] string propertyName)
            {
                if (className == null) throw new ArgumentNullException("className");
                if (propertyName == null) throw new ArgumentNullException("propertyName");

                this.ClassName = className;
                this.PropertyName = propertyName;
            }

            [NotNull]
            public string ClassName { get; private set; }

            [NotNull]
            public string PropertyName { get; private set; }

            public override string ToString()
            {
                return string.Format("Resources.{0}.{1}", this.ClassName, this.PropertyName);
            }
        }

        /// <summary>
        /// Both keys are escaped when constructed so they can be placed between quotes in the C#
        /// template in CreateExpression. That template formats ClassKey and Key itself, rather than
        /// using this ToString.
        /// </summary>
        private class UntypedResourceAccess
        {
            public UntypedResourceAccess([NotNull] string classKey, [NotNull] string key)
            {
                if (classKey == null) throw new ArgumentNullException("classKey");
                if (key == null) throw new ArgumentNullException("key");

                this.ClassKey = StringLiteralConverter.EscapeToRegular(classKey);
                this.Key = StringLiteralConverter.EscapeToRegular(key);
            }

            public string ClassKey { get; private set; }

            public string Key { get; private set; }

            public override string ToString()
            {
                return string.Format("method {0}(\"{1}\", \"{2}\")", GetResourceObjectMethodName, this.ClassKey, this.Key);
            }
        }

        /// <summary>
        /// Looks at the nearest call that owns the usage, including the usage itself. If that call
        /// is a known GetGlobalResourceObject and the root project is a web project, it compares
        /// the className argument's value with the culture-free name of each file directly in
        /// App_GlobalResources. The first match is returned alone; otherwise the base lookup runs.
        /// </summary>
        [NotNull]
        public override IList<IProjectFile> FindResourcesByUsage([NotNull] IElement usage)
        {
            if (usage == null) throw new ArgumentNullException("usage");

            IArgumentsOwner expression = usage.GetContainingElement<IArgumentsOwner>(true);
            if (expression != null)
            {
                PsiService psiService = PsiService.GetInstance(expression);
                string methodFullName = psiService.GetMethodFullName(expression);
                if (methodFullName != null && AvailableMethods.Contains(methodFullName))
                {
                    Dictionary<string, IArgument> arguments = psiService.GetArguments(expression);
                    IArgument argument;
                    if (arguments.TryGetValue("className", out argument))
                    {
                        IProject expressionProject = ProjectModelUtil.GetRootProject(usage.GetProject());
                        if (AspxResxFileProvider.CheckProjectIsWeb(expressionProject))
                        {
                            IProjectItem globalFolder = expressionProject.GetSubItem(ResourceFolderName);
                            if (globalFolder != null)
                            {
                                foreach (IProjectItem item in globalFolder.GetSubItems())
                                {
                                    IProjectFile itemFile = item as IProjectFile;
                                    if (itemFile != null)
                                    {
                                        string projectClassName = psiService.GetValueSafety(psiService.GetArgumentValue(argument));
                                        if (ResourceFileUtil.GetNameWithoutCultureName(itemFile).EqualsOrdinal(projectClassName))
                                            return new IProjectFile[] { itemFile };
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return base.FindResourcesByUsage(usage);
        }

        /// <summary>
        /// For a recognised GetGlobalResourceObject call, the key is the value of its resourceKey
        /// argument. Otherwise the base class resolves the usage to a declared element.
        /// </summary>
        [CanBeNull]
        public override string GetResourceKey([NotNull] IElement usage)
        {
            if (usage == null) throw new ArgumentNullException("usage");

            IArgumentsOwner expression = usage.GetContainingElement<IArgumentsOwner>(true);
            if (expression != null)
            {
                PsiService psiService = PsiService.GetInstance(expression);
                string methodFullName = psiService.GetMethodFullName(expression);
                if (methodFullName != null && AvailableMethods.Contains(methodFullName))
                {
                    Dictionary<string, IArgument> arguments = psiService.GetArguments(expression);
                    IArgument argument;
                    if (arguments.TryGetValue("resourceKey", out argument))
                        return psiService.GetValueSafety(psiService.GetArgumentValue(argument));
                }
            }

            return base.GetResourceKey(usage);
        }

        /// <summary>
        /// Groups supported files by their culture-free name, so Strings.resx and its culture
        /// variants fall under one key. IsSupported, unlike Supported, does not exclude
        /// culture-specific files, so those variants are included.
        /// </summary>
        [NotNull]
        public static OneToListMap<string, ResourceFile> GetGlobalResources([NotNull] IProject project, [NotNull] IEnumerable<ResourceFile> resourceFiles)
        {
            if (project == null) throw new ArgumentNullException("project");
            if (resourceFiles == null) throw new ArgumentNullException("resourceFiles");

            OneToListMap<string, ResourceFile> result = new OneToListMap<string, ResourceFile>();
            foreach (ResourceFile resourceFile in resourceFiles)
            {
                if (IsSupported(resourceFile.ProjectFile))
                    result.AddValue(ResourceFileUtil.GetNameWithoutCultureName(resourceFile.ProjectFile), resourceFile);
            }
            return result;
        }
    }
}
