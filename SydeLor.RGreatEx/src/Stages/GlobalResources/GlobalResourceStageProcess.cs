/*
 * Flags resource-access calls in ASP.NET web projects whose class name or resource key does not
 * resolve. ProcessPSI loads the project's global resource files by class name and the page's local
 * resource file, then walks the tree. ProcessAfterInterior matches each call's full method name
 * against the known accessor methods, checks the constant arguments against the loaded keys, and
 * reports a highlighting along with its rehighlighted range. Failures are logged without stopping
 * the daemon.
 */
using System;
using System.Collections.Generic;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.Util;
using SydeLor.RGreatEx.Components;
using SydeLor.RGreatEx.i18n;
using SydeLor.RGreatEx.i18n.XmlResource.Aspx;
using SydeLor.RGreatEx.Services.PSI;
using SydeLor.RGreatEx.Stages.Highlightings;

namespace SydeLor.RGreatEx.Stages.GlobalResources
{
    public class GlobalResourceStageProcess : DaemonStageProcessBase
    {
        /// <summary>
        /// Full names of all accessor methods, global and local together, so a single lookup
        /// rejects unrelated calls early.
        /// </summary>
        private readonly HashSet<string> methods = new HashSet<string>();
        /// <summary>
        /// Maps a class name to the resource files that define it; it is filled for each run and
        /// cleared after the walk.
        /// </summary>
        private OneToListMap<string, ResourceFile> globalResources;
        /// <summary>
        /// Resource file of the current page, or null when there is none, in which case local
        /// accessor calls go unchecked.
        /// </summary>
        private ResourceFile localResource;
        private PsiService psiService;

        public GlobalResourceStageProcess(IDaemonProcess process)
            : base(process)
        {
            methods.UnionWith(GlobalResourceCodeProvider.AvailableMethods);
            methods.UnionWith(LocalResourceCodeProvider.AvailableMethods);
        }

        protected override void ProcessPSI(IFile file)
        {
            if (file == null)
                throw new ArgumentNullException("file");
            try
            {
                // Only web projects are analysed; for any other project nothing is highlighted,
                // but the file is still marked fully rehighlighted.
                if(AspxResxFileProvider.CheckProjectIsWeb(file.GetProject())){
                    globalResources = GlobalResourceCodeProvider.GetGlobalResources(file.GetProject(), ResourceManager.GetAvailableResources(file.GetProject()));
                    localResource = GetLocalResource(file.GetProjectFile());
                    psiService = PsiService.GetInstance(file);
                    file.ProcessDescendants(this);
                    globalResources.Clear();
                    localResource = null;
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged silently, and highlightings added before the failure stay
                // in the list that Execute commits.
                Logger.LogExceptionSilently(e);
            }
            finally
            {
                // Set on every outcome, so AddRehighlightedRange ignores any further ranges after
                // this run.
                FullyRehighlighted = true;
            }
        }

        public override void ProcessAfterInterior(IElement element)
        {
            var argumentsOwner = element as IArgumentsOwner;
            if (argumentsOwner != null)
            {
                var methodFullName = psiService.GetMethodFullName(argumentsOwner);
                if (methodFullName != null && methods.Contains(methodFullName))
                {
                    Dictionary<string, IArgument> args = psiService.GetArguments(argumentsOwner);
                    HighlightingBase highlight;
                    // A name found in both method sets is checked only as a global accessor.
                    if (GlobalResourceCodeProvider.AvailableMethods.Contains(methodFullName))
                    {
                        highlight = ValidateGlobalResouceUsage(argumentsOwner, args);
                        if (highlight != null)
                        {
                            AddHighlighting(highlight);
                            // The highlighting's range is also queued for rehighlighting.
                            AddRehighlightedRange(highlight.Range.TextRange);
                        }
                    }
                    else if (localResource != null && LocalResourceCodeProvider.AvailableMethods.Contains(methodFullName))
                    {
                        highlight = ValidateLocalResouceUsage(args);
                        if (highlight != null)
                        {
                            AddHighlighting(highlight);
                            AddRehighlightedRange(highlight.Range.TextRange);
                        }
                    }
                }
            }
        }

        private static ResourceFile GetLocalResource(IProjectFile projectFile)
        {
            // Returns null when LocalResourceCodeProvider finds no local resource for the page;
            // otherwise returns the ResourceManager's entry for it.
            IProjectFile localResource = LocalResourceCodeProvider.GetLocalResource(projectFile);
            if (localResource != null)
            {
                ResourceManager manager = ResourceManager.GetInstance(projectFile.GetProject());
                return manager.FindAvailableResourceFile(localResource);
            }
            return null;
        }

        private HighlightingBase ValidateGlobalResouceUsage(IArgumentsOwner argumentsOwner, IDictionary<string, IArgument> args)
        {
            IArgument classNameArgument;
            IArgument resourceKeyArgument;
            // Both named arguments must be present and evaluate to strings; otherwise no
            // highlighting is produced.
            if (args.TryGetValue("className", out classNameArgument) && args.TryGetValue("resourceKey", out resourceKeyArgument))
            {
                var className = GetArgumentValue(classNameArgument);
                var resourceKey = GetArgumentValue(resourceKeyArgument);
                if (className != null && resourceKey != null)
                {
                    // A className that names no known class is reported on the className argument,
                    // before the key is looked at.
                    if (globalResources.ContainsKey(className))
                    {
                        // A key found in a file of the class suggests the safer accessor; a key
                        // that no file of the class has is reported on resourceKey.
                        foreach (ResourceFile file in globalResources[className])
                        {
                            if (file.AllKeys.ContainsKey(resourceKey))
                                return new UseMoreSafetyResourceAccessor(argumentsOwner, null, file, resourceKey);
                        }
                        return new CannotResolveResource(resourceKeyArgument);
                    }
                    else
                        return new CannotResolveResource(classNameArgument);
                }
            }
            return null;
        }

        /// <summary>
        /// Called only when localResource is non-null; a key missing from the page's resource file
        /// is reported on the resourceKey argument.
        /// </summary>
        private HighlightingBase ValidateLocalResouceUsage(IDictionary<string, IArgument> args)
        {
            IArgument resourceKeyArgument;
            if (args.TryGetValue("resourceKey", out resourceKeyArgument))
            {
                var resourceKey = GetArgumentValue(resourceKeyArgument);
                // A value that cannot be computed as a constant produces no highlighting, as in
                // the global check.
                if (resourceKey != null && !localResource.AllKeys.ContainsKey(resourceKey))
                    return new CannotResolveResource(resourceKeyArgument);
            }
            return null;
        }

        private string GetArgumentValue(IArgument className)
        {
            // Evaluates the argument and turns the result into a string, with null meaning the
            // value could not be found; both validators skip such arguments.
            return psiService.GetValueSafety(psiService.GetArgumentValue(className));
        }
    }
}
