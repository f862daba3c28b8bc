/*
 * Flags VB calls to GetGlobalResourceObject on TemplateControl or HttpContext whose class and key
 * arguments have known values, checking them against the project's global resource files.
 * ProcessFile first groups the supported global resource files by name without culture, then walks
 * the tree. VisitIndexExpression matches each call's signature, collects argument values and
 * passes them to ValidateCall, which picks the highlighting. The service and grouped files live
 * only for one ProcessFile run and are reset in its finally block.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Web.UI;
using System.Collections.Generic;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Daemon.VB.Stages;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Psi.VB.Tree;
using JetBrains.Util;
using SydeLor.RGreatEx.Components;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.Utils;
using SydeLor.RGreatEx.Utils.Services;
using SydeLor.RGreatEx.VB.Stages.Suggestions;

namespace SydeLor.RGreatEx.VB.Stages.Processes
{
    [SuppressMessage(
        "Microsoft.Maintainability",
        "CA1506:AvoidExcessiveClassCoupling")]
    internal class GlobalResourceStageProcess : VBDaemonStageProcessBase
    {
        public GlobalResourceStageProcess([NotNull] IDaemonProcess process)
            : base(process)
        {
            // Signatures are compared case-insensitively as the containing type's CLR name, a dot
            // and the method short name, the same form VisitIndexExpression builds.
            methods.Add(typeof (TemplateControl).FullName + ".GetGlobalResourceObject");
            methods.Add(typeof (System.Web.HttpContext).FullName + ".GetGlobalResourceObject");
        }

        public override void ProcessFile([NotNull] IVBFile file)
        {
            Assertion.IsNotNull(file, "file");
            try
            {
                service = StringLiteralService.GetInstance(file);
                ICollection<ResourceFile> resources = ResourceManager.GetAvailableResources(file.ProjectItem.GetProject());
                foreach (ResourceFile resourceFile in resources)
                {
                    // Files differing only in culture name land under the same key, so one class
                    // name maps to all its culture variants.
                    if (Resources.Microsoft.AspNet.GlobalResourceCodeProvider.IsSupported(resourceFile.ProjectFile)) globalResources.AddValue(ResourceCodeProvider.GetFileNameWithoutCultureName(resourceFile), resourceFile);
                }
                file.ProcessDescendants(this);
            }
            catch (Exception e)
            {
                // A failure is logged silently so one file does not break highlighting; the
                // finally block still runs.
                JetBrains.Util.Logger.LogExceptionSilently(e);
            }
            finally
            {
                service = null;
                globalResources.Clear();
                // Clearing means the next file starts without stale resources; the file is marked
                // fully rehighlighted even after an exception.
                FullyRehighlighted = true;
            }
        }

        /// <summary>
        /// VB writes method calls with parentheses, so GetGlobalResourceObject calls arrive here as
        /// index expressions.
        /// </summary>
        public override void VisitIndexExpression([NotNull] IIndexExpression expression)
        {
            Assertion.IsNotNull(expression, "expression");
            if (service != null)
            {
                IParametersOwner methodElement = service.GetParametersOwner(expression);
                if (methodElement != null)
                {
                    JetBrains.ReSharper.Psi.ITypeElement @class = methodElement.GetContainingType();
                    if (@class != null)
                    {
                        string signature = string.Format("{0}.{1}", @class.CLRName, methodElement.ShortName);
                        if (methods.Contains(signature))
                        {
                            // Both maps are keyed by the name CreateMemberInfo returns per
                            // argument; values holds only arguments whose value GetValueSafety
                            // could compute, so its keys are a subset of args.
                            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                            Dictionary<string, IVBArgument> args = new Dictionary<string, IVBArgument>(StringComparer.InvariantCultureIgnoreCase);
                            foreach (IVBArgument argument in expression.Arguments)
                            {
                                Pair<string, MemberInfo> pair = service.CreateMemberInfo(argument);
                                if (!string.IsNullOrEmpty(pair.First) && pair.Second != null)
                                {
                                    args.Add(pair.First, argument);
                                    IExpression expr = null;
                                    if (argument is IExpressionArgument) expr = ((IExpressionArgument) argument).Expression;
                                    string value = service.GetValueSafety(expr);
                                    if (value != null) values.Add(pair.First, value);
                                }
                            }
                            // Example: if values maps className to "Strings" and resourceKey to
                            // "Title", and a file grouped under "Strings" has key "Title", the
                            // call gets UseMoreSafetyResourceAccessor; otherwise the resourceKey
                            // argument gets CannotResolveResource.
                            VBHighlightingBase highlighting = ValidateCall(expression, args, values);
                            if (highlighting != null)
                            {
                                AddHighlighting(highlighting);
                                AddRehighlightedRange(highlighting.Range.TextRange);
                            }
                        }
                    }
                }
            }
            base.VisitIndexExpression(expression);
        }

        /// <summary>
        /// Returns null, so no highlighting, unless both className and resourceKey have known
        /// values; a call with a computed argument is left alone.
        /// </summary>
        private VBHighlightingBase ValidateCall([NotNull] IElement expression, [NotNull] IDictionary<string, IVBArgument> args, [NotNull] IDictionary<string, string> values)
        {
            string className, resourceKey;
            if (values.TryGetValue("className", out className)
                && values.TryGetValue("resourceKey", out resourceKey))
            {
                if (globalResources.ContainsKey(className))
                {
                    // Every file grouped under the class name is checked; a key in any of them
                    // resolves.
                    foreach (ResourceFile resourseFile in globalResources[className])
                    {
                        if (resourseFile.AllKeys.ContainsKey(resourceKey)) return new UseMoreSafetyResourceAccessor(expression);
                    }
                    // args has this entry because each name in values was added to args first.
                    return new CannotResolveResource(args["resourceKey"]);
                }
                else return new CannotResolveResource(args["className"]);
            }
            return null;
        }

        /// <summary>
        /// Maps a culture-free resource file name to every supported global resource file with that
        /// name; filled anew in each ProcessFile.
        /// </summary>
        [NotNull]
        private readonly OneToManyMap<string, ResourceFile, List<ResourceFile>> globalResources = new OneToManyMap<string, ResourceFile, List<ResourceFile>>();
        [NotNull]
        private readonly HashSet<string> methods = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
        private StringLiteralService service;
    }
}
