/*
 * Connects ASP.NET local resources, which are resx files kept in an App_LocalResources folder
 * beside a page or control, to the code that reads them through GetLocalResourceObject.
 * CanGetCodeForStrings decides whether string expressions in a page can be moved into its local
 * resource file. GetResourceAccessors and CreateExpression then turn a key into a call of the form
 * Method("key").ToString(). Going the other way, FindResourcesByUsage and GetResourceKey take a
 * usage inside such a call back to its resource file and key. A resource file is paired with a
 * page when its name without culture matches the page name, which keeps its extension for ASP
 * files and drops it otherwise. Renaming and safer rewrites are never offered.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.Util;
using SydeLor.Annotations;
using SydeLor.RGreatEx.Common.Util.CSharp;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.Services.PSI;
using SydeLor.RGreatEx.Utils;

namespace SydeLor.RGreatEx.i18n.XmlResource.Aspx
{
    public class LocalResourceCodeProvider : ResourceCodeProvider
    {
        /// <summary>
        /// Used both to build the full names in AvailableMethods and to pick the TemplateControl
        /// method in FindMethod.
        /// </summary>
        public const string GetResourceObjectMethodName = "GetLocalResourceObject";
        public const string ResourceFolderName = "App_LocalResources";

        [NotNull]
        public static readonly HashSet<string> AvailableMethods;

        static LocalResourceCodeProvider()
        {
            AvailableMethods = new HashSet<string>();

            AvailableMethods.Add(string.Format("{0}.{1}",
                typeof (TemplateControl).FullName, GetResourceObjectMethodName));
            AvailableMethods.Add(string.Format("{0}.{1}",
                typeof (HttpContext).FullName, GetResourceObjectMethodName));
        }

        public LocalResourceCodeProvider([NotNull] ResourceProvider resourceProvider)
            : base(resourceProvider)
        {
        }

        /// <summary>
        /// True only for a valid resource file whose direct parent folder is named
        /// App_LocalResources, compared without case.
        /// </summary>
        public override bool Supported([NotNull] ResourceFile resourceFile)
        {
            if (resourceFile == null)
                throw new ArgumentNullException("resourceFile");

            return IsSupported(resourceFile.ProjectFile);
        }

        public override bool CanGetCodeForStrings([NotNull] ResourceFile file,
            [NotNull] params IExpression[] strings)
        {
            if (file == null)
                throw new ArgumentNullException("file");

            if (strings == null)
                throw new ArgumentNullException("strings");

            IFile ownerFile;
            // Fails when the expressions come from more than one file; even on success the owner
            // file may still be null, which is checked next.
            if (PsiUtil.FromOneFile(strings, out ownerFile))
            {
                if (ownerFile != null)
                {
                    if (Supported(file))
                    {
                        // Without a resolvable TemplateControl method no call can be generated, so
                        // the strings are refused.
                        var method = FindMethod();
                        if (method == null)
                            return false;

                        // One expression from which the method cannot be reached is enough to
                        // refuse the whole set.
                        foreach (var expression in strings)
                        {
                            if (!TypeUtil.IsAccessed(expression, method))
                                return false;
                        }

                        // check, that resource is located in App_LocalResources
                        string fileName = GetFileName(ownerFile);

                        if (ownerFile.ProjectFile.ParentFolder != null)
                        {
                            // The App_LocalResources folder must be a sibling of the page, and the
                            // resource's own parent must be that very folder; a same-named folder
                            // elsewhere does not count.
                            var folder = ownerFile.ProjectFile.ParentFolder.GetSubItem(ResourceFolderName);
                            if (folder != null && Equals(folder, file.ProjectFile.ParentFolder))
                            {
                                // The names are compared without case here, whereas
                                // GetLocalResource compares them ordinally.
                                string name = ResourceFileUtil.GetNameWithoutCultureName(file.ProjectFile);
                                return StringUtil.EqualsIgnoreCase(name, fileName);
                            }
                        }
                    }
                }
            }

            return false;
        }

        [CanBeNull]
        public override IExpression CreateExpression([NotNull] ResourceAccessor accessor,
            [NotNull] IExpression expression)
        {
            if (accessor == null)
                throw new ArgumentNullException("accessor");

            if (expression == null)
                throw new ArgumentNullException("expression");

            // Only this class can build ResourceTypedAccess, because it is private and nested;
            // accessors made by other providers therefore yield null.
            var typedAccess = accessor.Accessor as ResourceTypedAccess;
            if (typedAccess != null)
            {
                var module = expression.GetPsiModule();
                if (module != null)
                {
                    var service = PsiService.GetInstance(expression);
                    // The key becomes a string literal bound to the $0 placeholder, so key "Title"
                    // with method GetLocalResourceObject gives
                    // GetLocalResourceObject("Title").ToString().
                    var resourceKeyStringLiteralExpression = service.CreateStringLiteral(module, typedAccess.Key);
                    return service.CreateExpression(module, String.Format("{0}($0).ToString()",
                        typedAccess.Method.ShortName), resourceKeyStringLiteralExpression);
                }
            }


            return null;
        }

        /// <summary>
        /// Pairs the resolved method with the escaped key so that CreateExpression can rebuild the
        /// call; ToString supplies the text shown for this accessor.
        /// </summary>
        private class ResourceTypedAccess
        {
            [NotNull]
            public IMethod Method { get; private set; }

            [NotNull]
            public string Key { get; private set; }

            public ResourceTypedAccess([NotNull] IMethod method, [NotNull] string key)
            {
                if (method == null)
                    throw new ArgumentNullException("method");

                if (key == null)
                    throw new ArgumentNullException("key");

                Method = method;
                Key = key;
            }

            public override string ToString()
            {
                return SR.WebSiteLocalResourceAccessorFormat(Method.ShortName, Key);
            }
        }

        #region Nothing or do nothing

        public override string VerifyResourceName(string name)
        {
            return name;
        }

        public override string GetResourceKey(IDeclaredElement element)
        {
            return NULL.GetResourceKey(element);
        }

        #endregion

        [NotNull]
        public override IList<ResourceAccessor> GetResourceAccessors([NotNull] ResourceFile resourceFile,
            [NotNull] string resourceKey)
        {
            if (resourceFile == null)
                throw new ArgumentNullException("resourceFile");

            if (resourceKey == null)
                throw new ArgumentNullException("resourceKey");

            // Returns a single accessor when the method resolves, and otherwise an empty list,
            // never null.
            var method = FindMethod();
            if (method != null)
            {
                // The typed access keeps the key escaped for a regular string literal, while the
                // accessor itself keeps the raw key.
                var escapedResourceKey = StringLiteralConverter.EscapeToRegular(resourceKey);
                return new[] {new ResourceAccessor(this,
                        new ResourceTypedAccess(method, escapedResourceKey), resourceFile, resourceKey)};
            }

            return EmptyArray<ResourceAccessor>.Instance;
        }

        public override string GetNewName(IDeclaredElement element, string newIdentifierName)
        {
            return NULL.GetNewName(element, newIdentifierName);
        }

        public override bool IsAvailable([NotNull] ResourceFile resourceFile,
            [NotNull] IProject codeProject)
        {
            if (resourceFile == null)
                throw new ArgumentNullException("resourceFile");

            if (codeProject == null)
                throw new ArgumentNullException("codeProject");

            // Code in any project under the same root project as the resource may use it, not just
            // the resource's own project.
            var resourceProject = resourceFile.ProjectFile.GetProject();
            return Equals(resourceProject.GetRootProject(), codeProject.GetRootProject());
        }

        public override bool CanRename(IElement usage)
        {
            return false;
        }

        public override bool CanBeMoreSafely(ResourceFile resourceFile, string resourceKey, IExpression usage)
        {
            return false;
        }

        [NotNull]
        public override IList<IProjectFile> FindResourcesByUsage([NotNull] IElement usage)
        {
            if (usage == null)
                throw new ArgumentNullException("usage");

            // Starts at the usage itself and climbs to the nearest call, then needs that call to
            // be one of AvailableMethods with an argument named "resourceKey".
            var containingArgumentsOwner = usage.GetContainingElement<IArgumentsOwner>(true);
            if (containingArgumentsOwner != null)
            {
                var @service = PsiService.GetInstance(containingArgumentsOwner);

                var containingMethodName = @service.GetMethodFullName(containingArgumentsOwner);
                if (containingMethodName != null && AvailableMethods.Contains(containingMethodName))
                {
                    var dictionary = @service.GetArguments(containingArgumentsOwner);
                    if (dictionary.ContainsKey("resourceKey"))
                    {
                        IProjectFile file = usage.GetProjectFile();
                        if (file != null)
                        {
                            // The resource is looked up beside the file that holds the usage; when
                            // nothing is found, the base class's search is used instead.
                            IProjectFile resource = GetLocalResource(file);
                            if (resource != null)
                                return new[] {resource};
                        }
                    }
                }
            }

            return base.FindResourcesByUsage(usage);
        }

        [CanBeNull]
        public override string GetResourceKey([NotNull] IElement usage)
        {
            if (usage == null)
                throw new ArgumentNullException("usage");

            // Uses the same call test as FindResourcesByUsage but returns the value of the
            // "resourceKey" argument; the result is null outside such a call or when that argument
            // is absent.
            var containingArgumentsOwner = usage.GetContainingElement<IArgumentsOwner>(true);
            if (containingArgumentsOwner != null)
            {
                var @service = PsiService.GetInstance(containingArgumentsOwner);

                var containingMethodName = @service.GetMethodFullName(containingArgumentsOwner);
                if (containingMethodName != null && AvailableMethods.Contains(containingMethodName))
                {
                    var dictionary = @service.GetArguments(containingArgumentsOwner);
                    IArgument argument;
                    if (dictionary.TryGetValue("resourceKey", out argument))
                        return @service.GetValueSafety(@service.GetArgumentValue(argument));
                }
            }

            return null;
        }

        public static bool IsSupported([NotNull] IProjectFile file)
        {
            if (file == null)
                throw new ArgumentNullException("file");

            return file.IsValid && file.ParentFolder != null &&
                   StringUtil.EqualsIgnoreCase(ResourceFolderName, file.ParentFolder.Name);
        }

        /// <summary>
        /// Searches only the App_LocalResources folder beside the file and only in web
        /// projects; null when none matches.
        /// </summary>
        public static IProjectFile GetLocalResource([NotNull] IProjectFile projectFile)
        {
            if (projectFile == null)
                throw new ArgumentNullException("projectFile");

            IProject project = projectFile.GetProject();
            if (!AspxResxFileProvider.CheckProjectIsWeb(project))
                return null;

            IProjectItem folder = projectFile.ParentFolder != null
                ? projectFile.ParentFolder.GetSubItem(ResourceFolderName) : null;
            if (folder == null)
                return null;

            // For ASP files the full name is kept, so a page named Default.aspx is matched as
            // "Default.aspx"; other files drop their extension, so Default.aspx.cs gives
            // "Default.aspx".
            string fileName = projectFile.Location.NameWithoutExtension;
            if (projectFile.LanguageType == ProjectFileType.ASP)
                fileName = projectFile.Location.Name;

            // Items that are not project files, such as subfolders, are skipped; the first match
            // in enumeration order wins.
            foreach (var item in folder.GetSubItems())
            {
                var resourceFile = item as IProjectFile;
                if (resourceFile != null)
                {
                    // Ordinal comparison, so a case difference prevents a match here.
                    if (StringUtil.EqualsOrdinal(ResourceFileUtil.GetNameWithoutCultureName(resourceFile),
                        fileName))
                        return resourceFile;
                }
            }

            return null;
        }

        #region Utils

        [CanBeNull]
        private static IMethod FindMethod()
        {
            // Resolves TemplateControl from the System.Web module; null when it cannot be found.
            var typeElement = TypeUtil.FindTypeElement("System.Web", "UI.TemplateControl");
            if (typeElement != null)
            {
                foreach (var method in typeElement.Methods)
                {
                    // Takes the first GetLocalResourceObject overload with exactly one parameter,
                    // so overloads with more parameters are passed over.
                    if (method.Parameters.Count == 1 &&
                        StringUtil.EqualsOrdinal(method.ShortName, GetResourceObjectMethodName))
                        return method;
                }
            }

            return null;
        }

        /// <summary>
        /// Applies the same naming rule as GetLocalResource, so CanGetCodeForStrings and
        /// GetLocalResource pair the same names.
        /// </summary>
        private static string GetFileName([NotNull] IFile file)
        {
            return file.ProjectFile.LanguageType == ProjectFileType.ASP
                ? file.ProjectFile.Location.Name
                : file.ProjectFile.Location.NameWithoutExtension;
        }

        #endregion
    }
}
