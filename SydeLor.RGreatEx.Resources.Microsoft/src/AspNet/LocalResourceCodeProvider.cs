/*
 * Generates code that reads ASP.NET local resources through the one-parameter
 * GetLocalResourceObject method of System.Web's UI.TemplateControl, for resource files whose
 * project is named App_LocalResources. CanGetCode and CanGetCodeForStrings decide whether string
 * literals may be turned into resource lookups. GetTypedAccessForResource pairs the found method
 * with the escaped key in a ResourceTypedAccess. CreateExpression later turns that object into a
 * call of the form GetLocalResourceObject("key").ToString(). Key lookup, accessor listing and
 * renaming are handed to NULL, and availability requires the resource and code projects to share a
 * root project.
 */
using System;
using System.Collections.Generic;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.Shell.Progress;
using SydeLor.RGreatEx.Common;
using SydeLor.RGreatEx.Common.Util.CSharp;
using SydeLor.RGreatEx.Utils;
using SydeLor.RGreatEx.Utils.Services;

namespace SydeLor.RGreatEx.Resources.Microsoft.AspNet {
    public class LocalResourceCodeProvider : AspNetResourceCodeProvider {
        public const string GetResourceObjectMethodName = "GetLocalResourceObject";
        public const string ResourceFolderName          = "App_LocalResources";

        public LocalResourceCodeProvider(ResourceProvider resourceProvider)
            : base(resourceProvider) {
        }


        public override bool CanGetCode(ResourceFile resourceFile) {
            Assertion.IsNotNull(resourceFile, "resourceFile");
            // The test uses the file's validity and its project's name, compared ignoring case,
            // not the folder the file sits in.
            return IsSupported(resourceFile.ProjectFile);
        }


        public override bool CanGetCodeForStrings(ResourceFile file, params IExpression[] strings) {
            IFile file2;
            // Work goes on only when FromOneFile succeeds and supplies file2, the code file
            // holding the literals; otherwise the result is false.
            if (FromOneFile(strings, out file2))
                if (CanGetCode(file)) {
                    // A literal not accessed through this method rejects the whole batch, so one
                    // mismatch returns false.
                    var             findMethod      = FindMethod(file.ProjectFile.GetSolution());
                    foreach (IExpression stringLiteral in strings)
                        if (!TypeUtil.IsAccessed(stringLiteral, findMethod))
                            return false;
                    // Files of the ASP language type keep their full name with extension; other
                    // files drop their extension, so the name can be compared with the resource
                    // file's base name.
                    string          fileName        = file2.ProjectItem.LanguageType == ProjectFileType.ASP ? file2.ProjectItem.Location.Name : file2.ProjectItem.Location.NameWithoutExtension;
                    IProject        codeProject     = file2.GetProject();
                    IProject        resourceProject = file.ProjectFile.GetProject();
                    // The match is tried only when the code project references the resource
                    // project; the resource name, without its culture part, must equal fileName
                    // ignoring case.
                    if (PsiUtil.IsReferences(codeProject, resourceProject)) {
                        string resourceFileName = GetFileNameWithoutCultureName(file);
                        return StringUtil.EqualsIgnoreCase(resourceFileName, fileName);
                    }
                }

            return false;
        }


        public override object GetTypedAccessForResource(ResourceFile file, IExpression stringLiteral, string key, string value) {
            // The key is escaped with EscapeToRegular before it is stored; when no method is found
            // the result is null.
            if (FindMethod(file.ProjectFile.GetSolution()) is IMethod method)
                return new ResourceTypedAccess(method, StringLiteralConverter.EscapeToRegular(key));
            return null;
        }


        protected static IMethod FindMethod(ISolution solution) {
            // The first method named GetLocalResourceObject with exactly one parameter is
            // returned; any other overload is skipped.
            ITypeElement templateControl = TypeUtil.FindTypeElement(solution, "System.Web", "UI.TemplateControl");
            foreach (IMethod method in templateControl.Methods)
                if (method.Parameters.Count == 1 && StringUtil.Equals(method.ShortName, GetResourceObjectMethodName))
                    return method;
            return null;
        }


        public override void ReplaceStringLiteral(IExpression stringLiteral, IExpression expression) {
            Assertion.IsNotNull(stringLiteral, "stringLiteral");
            Assertion.IsNotNull(expression, "expression");
            StringLiteralService.GetInstance(stringLiteral).ReplaceStringLiteral(stringLiteral, expression);
        }


        public override IExpression CreateExpression(object typedAccess, ExpressionsService expressionsService) {
            Assertion.IsNotNull(expressionsService, "expressionsService");
            if (typedAccess is ResourceTypedAccess dynamicTypedAccess) {
                ISolution solution = ResourceProvider.Project.GetSolution();
                // The $0 placeholder is filled by a string expression built from the stored key,
                // and the result is converted with ToString().
                return expressionsService.CreateExpression(solution, string.Format("{0}($0).ToString()", dynamicTypedAccess.Method.ShortName),
                                                           expressionsService.CreateStringExpression(solution, dynamicTypedAccess.Key));
            }

            // Any typedAccess that is not a ResourceTypedAccess, null included, cancels the
            // operation by throwing rather than returning an expression.
            throw new ProcessCancelledException();
        }


        public override string VerifyResourceName(string name) {
            // Names are accepted unchanged.
            return name;
        }


        public static bool IsSupported(IProjectFile file) {
            if (file.IsValid && StringUtil.EqualsIgnoreCase(ResourceFolderName, file.GetProject().Name))
                return true;
            return false;
        }


        public override string GetResourceKey(IDeclaredElement declaredElement) {
            return NULL.GetResourceKey(declaredElement);
        }


        public override ICollection<IDeclaredElement> GetTypedAccessors(ResourceFile resourceFile, string resourceKey) {
            return NULL.GetTypedAccessors(resourceFile, resourceKey);
        }


        public override string GetNewName(IDeclaredElement declaredElement, string newIdentifierName) {
            return NULL.GetNewName(declaredElement, newIdentifierName);
        }


        public override bool IsAvailable(ResourceFile resourceFile, IProject codeProject) {
            Assertion.IsNotNull(resourceFile, "resourceFile");
            Assertion.IsNotNull(codeProject, "codeProject");
            IProject resourceProject = resourceFile.ProjectFile.GetProject();
            // Availability compares the root projects of both sides with Equals, not the projects
            // themselves.
            return Equals(PsiUtil.GetRootProject(resourceProject),
                          PsiUtil.GetRootProject(codeProject));
        }


        /// <summary>
        /// Immutable pair of the lookup method and escaped key; ToString formats both through
        /// SR.WebSiteLocalResourceAccessorFormat.
        /// </summary>
        private class ResourceTypedAccess {
            private readonly string key;
            private readonly IMethod method;


            public ResourceTypedAccess(IMethod method, string key) {
                this.method = method;
                this.key    = key;
            }


            public IMethod Method => method;

            public string Key => key;


            public override string ToString() {
                return SR.WebSiteLocalResourceAccessorFormat(method.ShortName, key);
            }
        }
    }
}
