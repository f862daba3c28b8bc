using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.Util;
using JetBrains.ReSharper.Psi.CSharp;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Psi.VB;
using JetBrains.Shell.Progress;

using Microsoft.VisualBasic;
using Microsoft.CSharp;

using SydeLor.RGreatEx.Utils;
using SydeLor.RGreatEx.Utils.Services;

namespace SydeLor.RGreatEx.Resources
{
    /// <summary>
    /// Provides code access for resources.
    /// </summary>
    /// 
    /// <remarks>
    /// A resource code provider is used to get:
    /// <ul>
    /// <li>typed accessor expressions given resource key (value for global resources, or to get Typed Accessors (ie items in the (Typed)Designer class) </li>
    /// <li>the key string literal which identifies a resource in code. </li>
    /// </ul>
    /// </remarks>
    public abstract class ResourceCodeProvider
    {
        ///<summary>The NULL resource code provider is used when the language of the project is not supported at present</summary>
        public static readonly ResourceCodeProvider NULL = new NullResourceCodeProvider(ResourceProvider.Null);

        /// <summary>
        /// Gets the associated resource provider.
        /// </summary>
        public ResourceProvider ResourceProvider { get { return resourceProvider_; } }

        /// <summary>
        /// Determines whether it is generally possible to get code for strings. Strings are (possibly) code references (via LanguageUsageDeclaredElement) to resource keys.
        /// </summary>
        /// <param name="file">Resource file.</param>
        /// <param name="strings">String literals which are provided as reference, in order to determine the source of the expressions (for example when 2 key lookups exist)</param>
        /// <returns>
        /// <c>true</c> if it is generally possible to get code for strings,
        /// <c>false</c> otherwise.
        /// </returns>
        public abstract bool CanGetCodeForStrings(ResourceFile file, params IExpression[] strings);

        /// <summary>
        /// Gets the typed access for resource.
        /// </summary>
        /// <param name="file">Resource file.</param>
        /// <param name="expression">The reference expression (in code?).</param>
        /// <param name="key">Resource Key.</param>
        /// <param name="value">Resource Value (optional)</param>
        /// <remarks>
        /// Only strings from one source are allowed, and <seealso cref="FromOneFile"/> is used to determine whether this is the case or not.
        /// </remarks>
        public abstract object GetTypedAccessForResource(ResourceFile file, IExpression expression, string key, string value);

        /// <summary>
        /// Replaces the string literal.
        /// </summary>
        /// <param name="stringLiteral">String literal.</param>
        /// <param name="expression">Expression.</param>
        public abstract void ReplaceStringLiteral(IExpression stringLiteral, IExpression expression);

        /// <summary>
        /// Creates the expression from the typed access.
        /// </summary>
        /// <param name="typedAccess">Typed access (or key value or so).</param>
        /// <param name="expressionsService">The expression service.</param>
        /// <returns>Code expression.</returns>
        public abstract IExpression CreateExpression(object typedAccess, ExpressionsService expressionsService);

        /// <summary>
        /// Verifies the name provided against naming rules of the underlying language.
        /// </summary>
        /// <param name="name">Name to verify.</param>
        public abstract string VerifyResourceName(string name);

        /// <summary>
        /// Gets the code provider.
        /// </summary>
        public virtual CodeDomProvider GetCodeProvider()
        {
            // Chooses the CodeDOM provider from the PSI language of the resource provider, so
            // identifiers and code are checked with that language's rules.
            if (ResourceProvider.PsiLanguageType == CSharpLanguageService.CSHARP)
            {
                return new CSharpCodeProvider();
            }
            if (ResourceProvider.PsiLanguageType == VBLanguageService.VBASIC)
            {
                return new VBCodeProvider();
            }
            // Any language other than C# or VB falls back to C# rules rather than failing, so
            // callers always get a provider here; only the null provider returns null.
            return new CSharpCodeProvider();
        }

        /// <summary>
        /// Determines whether this instance can get code for the specified resource file.
        /// </summary>
        /// <param name="resourceFile">The resource file to inspect.</param>
        /// <returns>
        /// <c>true</c> if it can get code for the specified resource file; otherwise, <c>false</c>.
        /// </returns>
        public abstract bool CanGetCode(ResourceFile resourceFile);

        /// <summary>
        /// Gets the resource key associated to the given declared element, which may have come from a previous provision through <seealso cref="CanGetCodeForStrings"/>.
        /// </summary>
        /// <param name="declaredElement">The declaration.</param>
        /// <returns>The resource key (using string format given previously), or null if not a valid resource declared element.</returns>
        public abstract string GetResourceKey(IDeclaredElement declaredElement);

        /// <summary>
        /// Gets the typed accessors, which are like symbol references (ie copies of String literals) to access resources from the code.
        /// </summary>
        /// <param name="resourceFile">The resource file.</param>
        /// <param name="resourceKey">The resource key.</param>
        /// <returns>The typed Accessors for the given resource file and resource key.</returns>
        public abstract ICollection<IDeclaredElement> GetTypedAccessors(ResourceFile resourceFile, string resourceKey);

        /// <summary>
        /// Determines whether it is generally possible to get code for writing in the specified file.
        /// </summary>
        /// <param name="resourceFile">The resource file from which access methods can be created.</param>
        /// <param name="codeProject">The project from which access methods will be created.</param>
        /// <returns>
        /// <c>true</c> if it is generally possible to get code for writing in the specified file,
        /// <c>false</c> otherwise.
        /// </returns>
        /// <remarks>This relates to File Access (the old WinForms Resource Generator model) or the more modern (WinForms, WPF and other) "Designer" page access model, or Global Resources (again the old model). In addition, the resource provider may reflect a Compile Action which can't be overwritten.</remarks>
        public abstract bool IsAvailable(ResourceFile resourceFile, IProject codeProject);

        /// <summary>
        /// Set once in the constructor; the null provider is built over ResourceProvider.Null, so
        /// this field is not null for that instance.
        /// </summary>
        private readonly ResourceProvider resourceProvider_;

        /// <summary>
        /// Creates a new resource code provider.
        /// </summary>
        /// <param name="resourceProvider">The resource provider to use.</param>
        protected ResourceCodeProvider(ResourceProvider resourceProvider)
        {
            resourceProvider_ = resourceProvider;
        }

        /// <summary>
        /// Stands in for languages with no real support: every query answers "not available",
        /// lookups return null or an empty collection, and replacement does nothing, so callers can
        /// skip null checks on the provider itself.
        /// </summary>
        private class NullResourceCodeProvider : ResourceCodeProvider
        {

            public NullResourceCodeProvider(ResourceProvider resourceProvider)
                :
                    base(resourceProvider)
            {
            }

            public override bool CanGetCodeForStrings(ResourceFile file, params IExpression[] strings)
            {
                return false;
            }

            public override object GetTypedAccessForResource(ResourceFile file, IExpression stringLiteral, string key, string value)
            {
                return null;
            }

            public override void ReplaceStringLiteral(IExpression stringLiteral, IExpression expression)
            {
                //NOP
            }

            public override IExpression CreateExpression(object typedAccess, ExpressionsService expressionsService)
            {
                return null;
            }

            /// <summary>
            /// Returns an empty string rather than the input, so no name ever passes as valid for
            /// an unsupported language.
            /// </summary>
            public override string VerifyResourceName(string name)
            {
                return String.Empty;
            }

            /// <summary>
            /// Overrides the C# fallback of the base class; callers that use this instance must
            /// handle a null code provider.
            /// </summary>
            public override CodeDomProvider GetCodeProvider()
            {
                return null;
            }

            public override bool CanGetCode(ResourceFile resourceFile)
            {
                return false;
            }

            public override string GetResourceKey(IDeclaredElement declaredElement)
            {
                return null;
            }

            public override ICollection<IDeclaredElement> GetTypedAccessors(ResourceFile resourceFile, string resourceKey)
            {
                // Returns a shared empty array instead of null, so callers can enumerate the
                // result without a check.
                return EmptyArray<IDeclaredElement>.Instance;
            }

            public override string GetNewName(IDeclaredElement declaredElement, string newIdentifierName)
            {
                // Passes the requested name through unchanged, because there is no
                // language-specific naming to apply.
                return newIdentifierName;
            }

            public override bool IsAvailable(ResourceFile resourceFile, IProject codeProject)
            {
                return false;
            }
        }


        /// <summary>
        /// Determines whether strings come from the same resource file.
        /// </summary>
        /// <param name="strings">The strings strings to check.</param>
        /// <param name="stringsFile">The common string file.</param>
        /// <returns>True if they come from the same file</returns>
        public static bool FromOneFile(IExpression[] strings, out IFile stringsFile)
        {
            // Collects the distinct containing files; the capacity is only a sizing hint.
            JetBrains.Util.HashSet<IFile> files = new JetBrains.Util.HashSet<IFile>(strings.Length);
            stringsFile = null;
            foreach (IExpression stringLiteral in strings)
            {
                // Invalid expressions are skipped and take no part in the decision, so an array of
                // only invalid expressions yields false with a null out file.
                if (stringLiteral.IsValid())
                {
                    IFile file = stringLiteral.GetContainingFile();
                    // Adding is allowed while at most one file is held; a second distinct file
                    // raises the count to 2, and the next valid literal then returns false.
                    // Example: literals in A, B, A add A then B, and the third sees a count of 2.
                    if (files.Count <= 1)
                    {
                        files.Add(file);
                        // Holds the last file added, which is only meaningful when the method
                        // returns true.
                        stringsFile = file;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            // An empty array leaves the set empty and gives false; two distinct files that end the
            // loop also give false through the count.
            return (files.Count == 1);
        }

        #region Static Methods

        /// <summary>
        /// Gets the name of the file without the Culture Name (file format).
        /// </summary>
        /// <param name="file">The resource file.</param>
        /// <returns>The file name without culture and without the .resx extension</returns>
        public static string GetFileNameWithoutCultureName(ResourceFile file)
        {
            Assertion.IsNotNull(file, "file");
            // Example: "Strings.de-DE.resx" gives "Strings.de-DE" here, and "Strings" once the
            // culture part is removed below.
            string name = file.ProjectFile.Location.NameWithoutExtension;
            String cultureName = GetCultureName(name);
            // When a culture suffix is found, Path.GetFileNameWithoutExtension strips the text
            // after the last dot, which is that suffix and not a real extension.
            return (cultureName == null ? name : Path.GetFileNameWithoutExtension(name));
        }


        /// <summary>
        /// Gets the Culture Name from the file name without extension (file format).
        /// </summary>
        /// <param name="fileNameWithoutExtension">The file name without extension .resx.</param>
        /// <returns>The culture name (include default value CultureInfo.InvariantCulture) if exists,
        /// <c>null</c> otherwise.</returns>
        public static String GetCultureName(String fileNameWithoutExtension)
        {
            if (fileNameWithoutExtension == null)
            {
                return null;
            }

            // Only the text after the last dot is tested, so "Form1.en.designer" yields no
            // culture, because "designer" is not a culture name.
            int lastDot = fileNameWithoutExtension.LastIndexOf('.');
            if (lastDot < 0)
            {
                return null;
            }

            // A trailing dot leaves an empty suffix, which IsCultureName rejects.
            String cultureName = fileNameWithoutExtension.Substring(lastDot + 1);
            if (!IsCultureName(cultureName))
            {
                return null;
            }

            return cultureName;
        }


        /// <summary>
        /// Determines whether the string is a valid Culture Name (exists in Global Culture Infomation)
        /// </summary>
        /// <param name="name">The string containes the Culture Name to check.</param>
        /// <returns><c>true</c> if exists; otherwise, <c>false</c>.</returns>
        public static bool IsCultureName(String name)
        {
            // Checks null and empty before construction, because new CultureInfo("") would give
            // the invariant culture and make every dotted name look localized.
            if (string.IsNullOrEmpty(name)) { return false; }
            try
            {
                // An unknown name makes the constructor throw ArgumentException, which is caught
                // below; that exception is the real test, not the null check.
                var ci = CultureInfo.ReadOnly(new CultureInfo(name));
                return !(ci == null);
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// Optimize the usings of the expression of a special file
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="projectFile">The project file.</param>
        /// <param name="progressIndicator">The progress indicator.</param>
        public virtual void OptimizeUsings(IExpression expression, IProjectFile projectFile, IProgressIndicator progressIndicator)
        {
            // ASP files are skipped, because using cleanup is applied only to code files with a
            // PSI file of their own.
            if (projectFile.LanguageType != ProjectFileType.ASP)
            {
                PsiUtil.OptimizeUsings(expression, PsiManager.PsiFile(projectFile), progressIndicator);
            }
        }

        /// <summary>
        /// Optimize the usings of a file which is only generated 
        /// </summary>
        /// <param name="projectFile">The project file.</param>
        /// <param name="progressIndicator">The progress indicator.</param>
        public void OptimizeUsings(IProjectFile projectFile, IProgressIndicator progressIndicator)
        {
            if (projectFile.LanguageType != ProjectFileType.ASP)
            {
                IFile file = PsiManager.PsiFile(projectFile);
                PsiUtil.OptimizeUsings(file, progressIndicator);
            }
        }
        #endregion

        /// <summary>
        /// Renaming is off by default; subclasses that support it must override this.
        /// </summary>
        public virtual bool CanRename(IDeclaredElement declaredElement)
        {
            return false;
        }

        public abstract string GetNewName(IDeclaredElement declaredElement, string newIdentifierName);
    }
}
