/*
 * Static helpers for resx project files and the code generated from them. IsResxFile and
 * IsSupported classify a file by its XML or RESX language type and a case-insensitive .resx
 * extension; IsSupported also rejects generated files. GetResourcePropertyAccessExpression finds a
 * resx file's generated code file and passes it to GetPropertyAccessExpression. That method
 * searches the code for string literals equal to the key and returns the first enclosing static
 * property that passes the literal to ResourceManager.GetString. GetResourceKeyByDeclaration works
 * the other way, returning the first string literal found for a declaration in a file.
 */
using System;
using System.IO;

using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Editor;
using JetBrains.ReSharper.Psi;
using JetBrains.Shell.Progress;
using JetBrains.Util;
using SydeLor.RGreatEx.Utils;
using SydeLor.RGreatEx.Utils.Services;
using SydeLor.RGreatEx.Utils.Visitors;
using StringUtil = SydeLor.RGreatEx.Utils.StringUtil;

namespace SydeLor.RGreatEx.Resources.Microsoft
{
    /// <summary>
    /// Utilities to access resx files.
    /// </summary>
    public class ResxFileUtil
    {
        /// <summary>
        /// Compared case-sensitively with the full name of the member that receives the literal.
        /// </summary>
        private const string ResourceManagerGetStringMethod = "System.Resources.ResourceManager.GetString";
        private const string ResXLanguageName = "RESX";
        private const string ResXExtension = ".resx";

        public static ITypeMemberDeclaration GetResourcePropertyAccessExpression(ISolution solution, IProjectFile resourceFile, string resourceKey)
        {
            Assertion.IsNotNull(solution, "solution");
            Assertion.IsNotNull(resourceFile, "resourceFile");
            Assertion.IsNotNull(resourceKey, "resourceKey");

            // With no generated code file there is nothing to search, so the result is null.
            IProjectFile codeFile = PsiUtil.FindGeneratedCodeFile(resourceFile);
            if (codeFile != null)
                return GetPropertyAccessExpression(solution, codeFile, resourceKey);
            return null;
        }

        public static ITypeMemberDeclaration GetPropertyAccessExpression(ISolution solution, IProjectFile codeFile, string resourceKey)
        {
            Assertion.IsNotNull(solution, "solution");
            Assertion.IsNotNull(codeFile, "codeFile");
            Assertion.IsNotNull(resourceKey, "resourceKey");

            PsiManager psiManager = PsiManager.GetInstance(solution);
            DocumentManager documentManager = DocumentManager.GetInstance(solution);
            IDocument document = documentManager.GetDocument(codeFile);
            // If PSI is not built for the code file, the search is skipped and null is returned.
            if (psiManager.ShouldBuildPSI(codeFile))
            {
                IFile psiFile = psiManager.GetPsiFile(document);
                if (psiFile != null)
                {
                    string resolvedValue = resourceKey;
                    // Literals are matched by their exact text. For example, key "Title" matches
                    // the "Title" in ResourceManager.GetString("Title", culture) inside a
                    // generated Title property.
                    var matchingNodes = StringLiteralSearcher.FindSame(resolvedValue, null, codeFile, NullProgressIndicator.INSTANCE);
                    if (matchingNodes.Count > 0)
                    {
                        foreach (StringLiteralDescriptor descriptor in matchingNodes)
                        {
                            IExpression stringLiteral = descriptor.Expression;
                            if (stringLiteral != null)
                            {
                                Pair<string, MemberInfo> info =
                                    StringLiteralService.GetInstance(stringLiteral).CreateMemberInfo(stringLiteral);
                                if (info.Second != null)
                                {
                                    // Literals passed to anything other than the GetString method,
                                    // or with no resolved member, are skipped.
                                    if (info.Second.MemberKind == MemberKind.Method &&
                                        String.Equals(info.Second.FullName, ResourceManagerGetStringMethod))
                                    {
                                        ITypeMemberDeclaration typeMember =
                                            stringLiteral.GetContainingElement<ITypeMemberDeclaration>(false);
                                        // The first match that is a static property is returned. A
                                        // match inside another kind of member, such as a method,
                                        // is skipped and the loop continues to later literals.
                                        if (ExpressionsService.GetInstance(stringLiteral).IsStaticProperty(typeMember.DeclaredElement))
                                            return typeMember;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        public static bool IsResxFile(IProjectFile projectFile)
        {
			try
			{
                // Invalid or missing files return false, and any exception thrown while inspecting
                // the file also returns false.
                if (projectFile != null && projectFile.IsValid && !projectFile.IsMissing)
                {
                    ProjectFileType langType = projectFile.LanguageType;
                    // For example, "Strings.resx" or "Strings.RESX" with an XML or RESX language
                    // type gives true, while "Strings.xml" gives false.
                    if (langType != null && (langType.Name == "XML" ||
                                              langType.Name == ResXLanguageName))
                    {
                        if (projectFile.Name != null)
                        {
                            string extension = Path.GetExtension(projectFile.Name);
                            if (StringUtil.EqualsIgnoreCase(extension, ResXExtension))
                                return true;
                        }
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        public static bool IsSupported(IProjectFile projectFile)
        {
            // Generated resx files are excluded even though they pass the resx checks.
            return IsResxFile(projectFile) && !PsiUtil.IsFileGenerated(projectFile);
        }

        public static IExpression GetResourceKeyByDeclaration(IProjectFile projectFile, IDeclaredElement declaredElement)
        {
            // The declared element must have a declaration in this file; otherwise the result is
            // null without parsing.
            if (projectFile != null && declaredElement != null && declaredElement.HasDeclarationsInProjectFile(projectFile))
            {
                IFile psiFile = PsiManager.PsiFile(projectFile);
                if (psiFile != null)
                {
                    var searcher = new StringLiteralSearcher(null, null, NullProgressIndicator.INSTANCE);
                    searcher.FindStringLiterals(psiFile, (ITreeNode)declaredElement);
                    foreach (StringLiteralDescriptor stringLiteralDescriptor in searcher.TextOccurences)
                    {
                        // Returns the first literal found; when the searcher finds none, the loop
                        // is skipped and null is returned.
                        return stringLiteralDescriptor.Expression;
                    }
                }
            }
            return null;
        }
    }
}
