/*
 * Flags C# calls to GetGlobalResourceObject whose class-name and resource-key arguments can be
 * read as strings, by checking them against the project's global resource files. ProcessFile fills
 * two fields, the string literal service and the map of resource groups, then walks the file's
 * tree. That walk calls VisitInvocationExpression for invocations, which hands matching calls to
 * ValidateCall. Both fields exist only for the length of one ProcessFile run: the finally block
 * resets them, and the visitor does nothing while the service is null. Each failure inside the run
 * is logged without being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Daemon.CSharp.Stages;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.CSharp.Tree;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.Util;
using SydeLor.RGreatEx.CSharp.Stages.Suggestions;
using SydeLor.RGreatEx.Components;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.Resources.Microsoft.AspNet;
using SydeLor.RGreatEx.Utils.Services;

namespace SydeLor.RGreatEx.CSharp.Stages.Processes
{
    public class GlobalResourceStageProcess : CSharpDaemonStageProcessBase
    {
        private StringLiteralService service;
        /// <summary>
        /// Holds "&lt;full type name&gt;.GetGlobalResourceObject" for TemplateControl and
        /// HttpContext, in the same form as the name built from CLRName and ShortName in
        /// VisitInvocationExpression, so a plain set lookup decides which calls are checked.
        /// </summary>
        private readonly HashSet<string> methods = new HashSet<string>(2);
        private readonly OneToManyMap<string, ResourceFile, List<ResourceFile>> globalResources =
            new OneToManyMap<string, ResourceFile, List<ResourceFile>>();

        public GlobalResourceStageProcess(IDaemonProcess process) : base(process)
        {
            methods.Add(typeof(TemplateControl).FullName + ".GetGlobalResourceObject");
            methods.Add(typeof(HttpContext).FullName + ".GetGlobalResourceObject");
        }

        public override void ProcessFile(ICSharpFile file)
        {
            Assertion.IsNotNull(file, "file");
            try
            {
                // Must be set before the tree walk, because VisitInvocationExpression skips every
                // invocation while service is null.
                service = StringLiteralService.GetInstance(file);

                var files = ResourceManager.GetAvailableResources(file.ProjectItem.GetProject());

                foreach (var resourceFile in files)
                {
					// Only files GlobalResourceCodeProvider supports are kept, grouped by the name
					// GetFileNameWithoutCultureName returns, so files it maps to one name share
					// one list under that key.
					if (GlobalResourceCodeProvider.IsSupported(resourceFile.ProjectFile))
					    globalResources.AddValue(ResourceCodeProvider.GetFileNameWithoutCultureName(resourceFile), resourceFile);
                }

                file.ProcessDescendants(this);
            }
            catch (Exception ex)
            {
                Logger.LogExceptionSilently(ex);
            }
            finally
            {
                service = null;
                // The map is an instance field that AddValue only appends to, so it is emptied
                // after each run to keep a later run from seeing this file's resources.
                globalResources.Clear();
                // Set in the finally block, so it is set even when the run ended in an exception.
                FullyRehighlighted = true;
            }
        }

        public override void VisitInvocationExpression(IInvocationExpression expression)
        {
            Assertion.IsNotNull(expression, "expression");
            if (service != null)
            {
                var parametersOwner = service.GetParametersOwner(expression);
                if (parametersOwner != null)
                {
                    ITypeElement containingType = parametersOwner.GetContainingType();
                    if (containingType != null)
                    {
                        // For a call to HttpContext's method this gives
                        // "System.Web.HttpContext.GetGlobalResourceObject", which matches one
                        // entry of methods; any other method or owner type is skipped.
                        var name = string.Format("{0}.{1}", containingType.CLRName, parametersOwner.ShortName);
                        if (methods.Contains(name))
                        {
                            // Both maps ignore case, so ValidateCall's lookups of "className" and
                            // "resourceKey" match whatever casing CreateMemberInfo returns.
                            var values = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                            var arguments = new Dictionary<string, ICSharpArgument>(StringComparer.InvariantCultureIgnoreCase);
                            foreach (ICSharpArgument arg in expression.Arguments)
                            {
                                Pair<string, MemberInfo> pair = service.CreateMemberInfo(arg);
                                // Only arguments that CreateMemberInfo maps to a non-empty name
                                // and a member are kept; a second argument with the same name,
                                // ignoring case, would make Add throw, and ProcessFile's handler
                                // logs it.
                                if (!(string.IsNullOrEmpty(pair.First) || pair.Second == null))
                                {
                                    arguments.Add(pair.First, arg);
                                    // An argument is recorded in values only when a string value
                                    // can be read from it; otherwise it stays in arguments alone.
                                    var value = service.GetValueSafety(arg.Value);
                                    if (value != null)
                                        values.Add(pair.First, value);
                                }
                            }

                            // The range is also added as rehighlighted, because ProcessFile marks
                            // the run as fully rehighlighted.
                            var highlighting = ValidateCall(expression, arguments, values);
                            if (highlighting != null)
                            {
                                AddHighlighting(highlighting);
                                AddRehighlightedRange(highlighting.Range.TextRange);
                            }
                        }
                    }
                }
            }
            base.VisitInvocationExpression(expression);
        }

        private CSharpHighlightingBase ValidateCall(IElement expression, IDictionary<string, ICSharpArgument> args, IDictionary<string, string> values)
        {
            string className, resourceKey;
            // Unless both values could be read as strings, the call gets no highlighting; a
            // missing class group puts the warning on the className argument, and a key found in
            // the group yields a suggestion on the whole call.
            if (values.TryGetValue("className", out className) && values.TryGetValue("resourceKey", out resourceKey))
            {
                if (globalResources.ContainsKey(className))
                {
                    foreach (var resourceFile in globalResources[className])
                    {
                        // Every file in the class-name group is checked; a key in any culture
                        // resolves.
                        if (resourceFile.AllKeys.ContainsKey(resourceKey))
                            return new UseMoreSafetyResourceAccessor(expression);
                    }

                    // If the key is missing from every file, the warning is placed on the
                    // resourceKey argument.
                    return new CannotResolveResource(args["resourceKey"]);
                }
                else
                    return new CannotResolveResource(args["className"]);
            }
            return null;
        }
    }
}
