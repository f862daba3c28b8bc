/*
 * Provides code access to resx files whose custom tool generates a strongly typed class. Accessors
 * are found by parsing the generated code file for string literals equal to the resource key that
 * are passed to ResourceManager.GetString, GetObject or GetStream. The member that encloses such a
 * literal becomes the accessor. GetResourceKey follows the reverse path, from a declared member to
 * the literal in its body. IsAvailable decides whether another project may use the generated
 * class, based on the generator tool, project references, InternalsVisibleTo and web root
 * projects.
 */
using System;
using System.Collections.Generic;
using JetBrains.Util;
using SydeLor.Annotations;
using SydeLor.RGreatEx.i18n.XmlResource.SafeResx;
using SydeLor.RGreatEx.Services.PSI;
using SydeLor.RGreatEx.Services.Visitors;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.Utils;
using JetBrains.DocumentModel;
using JetBrains.Application.Progress;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;

namespace SydeLor.RGreatEx.i18n.XmlResource
{
    public class ResxStronglyTypedCodeProvider : ResourceCodeProvider
    {
        /// <summary>
        /// Resx files keep designer metadata under keys that begin with "&gt;&gt;".
        /// VerifyResourceName rejects such keys, so no property is proposed for them.
        /// </summary>
        private const string DesignerResourceNamePrefix = ">>";

        /// <summary>
        /// Generators whose class is public. IsAvailable lets any referencing project use them.
        /// Tool names are compared case-insensitively.
        /// </summary>
        [NotNull]
        protected readonly HashSet<string> PublicTools = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Full method names compared ordinally against the member that a literal in generated code
        /// is passed to.
        /// </summary>
        [NotNull]
        protected readonly HashSet<string> ResourceAccessors = new HashSet<string>(StringComparer.Ordinal);

        [NotNull]
        protected readonly HashSet<string> SupportedTools = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public ResxStronglyTypedCodeProvider([NotNull] ResourceProvider resourceProvider)
            : base(resourceProvider)
        {
            this.PublicTools.Clear();
            this.PublicTools.Add("PublicResXFileCodeGenerator");
            this.PublicTools.Add("PublicVbMyResourcesResXFileCodeGenerator");

            this.SupportedTools.Clear();
            this.SupportedTools.Add("ResXFileCodeGenerator");
            this.SupportedTools.Add("GlobalResourceProxyGenerator");
            this.SupportedTools.Add("VbMyResourcesResXFileCodeGenerator");
            // Public generators are also supported tools, so Supported accepts both kinds.
            this.SupportedTools.UnionWith(this.PublicTools);

            this.ResourceAccessors.Add("System.Resources.ResourceManager.GetString");
            this.ResourceAccessors.Add("System.Resources.ResourceManager.GetObject");
            this.ResourceAccessors.Add("System.Resources.ResourceManager.GetStream");
        }

        /// <summary>
        /// A null file or a culture-specific file returns false. The neutral file must use a listed
        /// tool and be valid.
        /// </summary>
        public override bool Supported([CanBeNull] ResourceFile resourceFile)
        {
            if (resourceFile != null && !resourceFile.IsCultureSpecific)
                return this.SupportedTools.Contains(resourceFile.CustomTool) && resourceFile.IsValid();

            return false;
        }

        /// <summary>
        /// The expressions are ignored; only the file decides.
        /// </summary>
        public override bool CanGetCodeForStrings([CanBeNull] ResourceFile file, [CanBeNull] params IExpression[] strings)
        {
            return Supported(file);
        }

        /// <summary>
        /// Returns an empty list when there is no generated code file, when no PSI should be built
        /// for it, or when no literal matches. In typical generated code, a Hello property that
        /// calls ResourceManager.GetString("Hello", ...) becomes the accessor for the key "Hello".
        /// </summary>
        [NotNull]
        public override IList<ResourceAccessor> GetResourceAccessors([NotNull] ResourceFile resourceFile, [NotNull] string resourceKey)
        {
            if (resourceFile == null) throw new ArgumentNullException("resourceFile");
            if (resourceKey == null) throw new ArgumentNullException("resourceKey");

            List<ResourceAccessor> accessors = new List<ResourceAccessor>();
            ISolution solution = resourceFile.ProjectFile.GetSolution();
            PsiManager psiManager = PsiManager.GetInstance(solution);
            DocumentManager documentManager = DocumentManager.GetInstance(solution);
            IProjectFile generatedCodeFile = resourceFile.GetGeneratedCodeFile();

            if (generatedCodeFile != null)
            {
                IDocument document = documentManager.GetDocument(generatedCodeFile);

                if (psiManager.ShouldBuildPsi(generatedCodeFile))
                {
                    IFile file = psiManager.GetPsiFile(document);

                    if (file != null)
                    {
                        HashSet<StringLiteralDescriptor> textOccurences = StringLiteralSearcher.FindSame(
                            resourceKey, null, generatedCodeFile, NullProgressIndicator.Instance);

                        if (textOccurences.Count > 0)
                        {
                            foreach (StringLiteralDescriptor literalDescriptor in textOccurences)
                            {
                                Pair<string, MemberInfo> methodInfo = PsiService.GetInstance(literalDescriptor.Expression).CreateMemberInfo(literalDescriptor.Expression);
                                // Literals for which no member info can be created cannot be
                                // checked against ResourceAccessors, so they are skipped.
                                if (methodInfo.Second == null)
                                    continue;

                                if (methodInfo.Second.MemberKind == MemberKind.Method && this.ResourceAccessors.Contains(methodInfo.Second.FullName))
                                {
                                    ITypeMemberDeclaration methodDeclaration = literalDescriptor.Expression.GetContainingElement<ITypeMemberDeclaration>(false);
                                    if (methodDeclaration != null)
                                    {
                                        // Declared elements that CanRename rejects are not offered
                                        // as accessors.
                                        if (this.CanRename(methodDeclaration.DeclaredElement))
                                            accessors.Add(new ResourceAccessor(this, methodDeclaration.DeclaredElement, resourceFile, resourceKey));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return accessors;
        }

        /// <summary>
        /// "$0" is bound to the accessor's declared element, so the new expression refers to the
        /// generated member.
        /// </summary>
        [CanBeNull]
        public override IExpression CreateExpression([NotNull] ResourceAccessor accessor, [NotNull] IExpression expression)
        {
            if (accessor == null) throw new ArgumentNullException("accessor");
            if (expression == null) throw new ArgumentNullException("expression");

            PsiService psiService = PsiService.GetInstance(expression);
            return psiService.CreateExpression(expression.GetPsiModule(), "$0", new object[] { accessor.Accessor });
        }

        /// <summary>
        /// A null name returns null. Otherwise the result is the identifier that
        /// StronglyTypedResourceBuilder accepts for the language's code provider, or null when
        /// there is none, when ResxGenerator.Names already uses it, or when the original name
        /// starts with "&gt;&gt;". For example, "&gt;&gt;button1.Name" gives null.
        /// </summary>
        [CanBeNull]
        public override string VerifyResourceName([CanBeNull] string name)
        {
            if (name != null)
            {
                string resultName = System.Resources.Tools.StronglyTypedResourceBuilder.VerifyResourceName(name, base.GetCodeProvider());
                if (resultName == null || ResxGenerator.Names.IsUsed(resultName) || name.StartsWith(DesignerResourceNamePrefix))
                    return null;

                return resultName;
            }

            return name;
        }

        /// <summary>
        /// Any valid element is renamable. The base class decides only for null or invalid
        /// elements.
        /// </summary>
        public override bool CanRename([CanBeNull] IDeclaredElement declaredElement)
        {
            if (declaredElement != null && declaredElement.IsValid())
                return true;

            return base.CanRename(declaredElement);
        }

        /// <summary>
        /// Searches each declaration of the element across the element's project files. The first
        /// string literal that is passed to a ResourceManager accessor method supplies the key, for
        /// example "Hello" from GetString("Hello", ...). Returns null if no such literal exists.
        /// </summary>
        [CanBeNull]
        public override string GetResourceKey([NotNull] IDeclaredElement element)
        {
            if (element == null) throw new ArgumentNullException("element");

            foreach (IDeclaration declaration in element.GetDeclarations())
            {
                ITreeNode node = declaration.ToTreeNode();
                if (node != null)
                {
                    StringLiteralSearcher stringLiteralSearcher = new StringLiteralSearcher(null, null, NullProgressIndicator.Instance);
                    PsiManager psiManager = PsiManager.GetInstance(element.GetManager().Solution);
                    foreach (IProjectFile projectFile in element.GetProjectFiles())
                    {
                        stringLiteralSearcher.FindStringLiterals(psiManager.GetPsiFile(projectFile), node);

                        foreach (StringLiteralDescriptor literalDescriptor in stringLiteralSearcher.TextOccurences)
                        {
                            Pair<string, MemberInfo> methodInfo = PsiService.GetInstance(literalDescriptor.Expression).CreateMemberInfo(literalDescriptor.Expression);
                            if (methodInfo.Second == null)
                                continue;

                            if (methodInfo.Second.MemberKind == MemberKind.Method && this.ResourceAccessors.Contains(methodInfo.Second.FullName))
                            {
                                PsiService psiService = PsiService.GetInstance(literalDescriptor.Expression);
                                return psiService.GetValueSafety(literalDescriptor.Expression);
                            }
                        }
                    }
                }
            }

            return null;
        }

        public override string GetNewName(IDeclaredElement element, string newIdentifierName)
        {
            return newIdentifierName;
        }

        /// <summary>
        /// Checks run in this order: a referencing project may use a public generator; the same
        /// project may always use it; a referencing project may use an internal one through
        /// InternalsVisibleTo; and a web application project may use it under the same root
        /// project. Unsupported files are never available.
        /// </summary>
        public override bool IsAvailable([NotNull] ResourceFile resourceFile, [NotNull] IProject codeProject)
        {
            if (resourceFile == null) throw new ArgumentNullException("resourceFile");
            if (codeProject == null) throw new ArgumentNullException("codeProject");

            if (this.Supported(resourceFile))
            {
                IProject resProject = resourceFile.ProjectFile.GetProject();
                if (codeProject.References(resProject) && this.PublicTools.Contains(resourceFile.CustomTool))
                    return true;

                if (Equals(resProject, codeProject))
                    return true;

                PsiModuleManager psiModuleManager = PsiModuleManager.GetInstance(codeProject.GetSolution());
                if (codeProject.References(resProject) && ProjectModelUtil.AreInternalsVisibleTo(psiModuleManager.GetPrimaryPsiModule(resProject), psiModuleManager.GetPrimaryPsiModule(codeProject)))
                    return true;

                if (IsWebApplicationProperty.IsWebApplication(codeProject) && Equals(ProjectModelUtil.GetRootProject(codeProject), ProjectModelUtil.GetRootProject(resProject)))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Resolves the usage to a declared element and reads the key from it. If the usage does
        /// not resolve, the result is null.
        /// </summary>
        public override string GetResourceKey([CanBeNull] IElement usage)
        {
            IDeclaredElement declaredElement = GetDeclaredElement(usage);
            return declaredElement == null ? null : this.GetResourceKey(declaredElement);
        }

        /// <summary>
        /// Resolves the usage the same way, and returns false when it does not resolve.
        /// </summary>
        public override bool CanRename([CanBeNull] IElement usage)
        {
            IDeclaredElement declaredElement = GetDeclaredElement(usage);
            return declaredElement != null && this.CanRename(declaredElement);
        }

        /// <summary>
        /// Access through the generated properties is never reported as able to be made safer.
        /// GlobalResourceCodeProvider overrides this.
        /// </summary>
        public override bool CanBeMoreSafely(ResourceFile resourceFile, string resourceKey, IExpression usage)
        {
            return false;
        }
    }
}
