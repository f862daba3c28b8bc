/*
 * A daemon stage that finds a file's string literals and highlights those that could be localized,
 * or that already have a matching resource string. ProcessPSI collects literals while honoring the
 * file-mask and region options, then loads the project's resource manager, resources and PSI
 * service for ProcessString to use on each literal. CanUseResourceInsteadOfString searches the
 * resources for an accessor that can stand in for the literal. The suppression options are read
 * once, when the process is created.
 */
namespace SydeLor.RGreatEx.Stages.Localization
{
  using System;
  using System.Collections.Generic;

  using JetBrains.Application.Progress;
  using JetBrains.ReSharper.Daemon;
  using JetBrains.ReSharper.Psi.Tree;

  using SydeLor.RGreatEx.Components;
  using SydeLor.RGreatEx.i18n;
  using SydeLor.RGreatEx.Options;
  using SydeLor.RGreatEx.Services.PSI;
  using SydeLor.RGreatEx.Services.Visitors;
  using SydeLor.RGreatEx.Stages.Highlightings;
  using JetBrains.Util;
  using ResourceManager = Components.ResourceManager;
  using PsiService = Services.PSI.PsiService;

  public class LocalizationStageProcess : DaemonStageProcessBase
  {
    private ICollection<ResourceFile> availableResources;
    private ResourceManager resourceFileManager;
    private PsiService psiService;
    /// <summary>
    /// Captured at construction, so option changes take effect only for later processes.
    /// </summary>
    private readonly bool suppressMoveStringWarning = Options.Languages.CSharpOptions.Instance.SuppressMoveStringWarning;
    private readonly StringKind suppressMoveStringWarningFor = Options.Languages.CSharpOptions.Instance.SuppressMoveStringWarningFor;
    private readonly bool suppressMoveWhenReplaceWarningIsAvailable = Options.Languages.CommonOptions.Instance.SuppressMoveWhenReplaceWarningIsAvailable;
    private readonly bool suppressUseResourceWarning = Options.Languages.CSharpOptions.Instance.SuppressUseResourceWarning;
    private readonly StringKind suppressUseResourceWarningFor = Options.Languages.CSharpOptions.Instance.SuppressUseResourceWarningFor;

    public LocalizationStageProcess(IDaemonProcess process) : base(process)
    {
    }

    protected override void ProcessPSI(IFile file)
    {
      try
      {
        // Empty mask and region arrays are passed when the matching option is off; the searcher
        // then gets no file-mask or region filter.
        // A file that matches a mask is not searched (the searcher itself checks masks only per project file).
        if (FilteredStringLiteralSearcher.IsFileMatch(file.ProjectFile.Location.Name, true, GetFileMasks())) return;
        var stringLiteralSearcher = new FilteredStringLiteralSearcher(GetFileMasks(), GetRegionNames(), null, null, NullProgressIndicator.Instance);
        stringLiteralSearcher.FindStringLiterals(file, file.ToTreeNode());
        // The resource manager and resources are loaded only when at least one literal was found.
        if (stringLiteralSearcher.TextOccurences.Count > 0)
        {
          resourceFileManager = ResourceManager.GetInstance(file.GetProject());

          availableResources = ResourceManager.GetAvailableResources(file.GetProject());
          psiService = PsiService.GetInstance(file);
          foreach (StringLiteralDescriptor item in stringLiteralSearcher.TextOccurences)
          {
            ProcessString(item.Expression);
          }
        }
      }
      catch (Exception ex)
      {
        // Failures are only logged; finally still marks the file fully rehighlighted and clears
        // the manager reference.
        Logger.LogExceptionSilently(ex);
      }
      finally
      {
        resourceFileManager = null;
        FullyRehighlighted = true;
      }
    }

    private static string[] GetFileMasks()
    {
      if (Options.Languages.CommonOptions.Instance.UseFileMasks)
      {
        return Options.Languages.CommonOptions.Instance.FileMasks;
      }
      return EmptyArray<string>.Instance;
    }

    private static string[] GetRegionNames()
    {
      if (Options.Languages.CommonOptions.Instance.UseRegions)
      {
        return Options.Languages.CommonOptions.Instance.RegionNames;
      }
      return EmptyArray<string>.Instance;
    }

    private void ProcessString(IExpression expression)
    {
      if (psiService.IsLocalizebleString(expression))
      {
        string value = psiService.GetValueSafety(expression);
        if (value != null)
        {
          StringKind stringKind = psiService.GetStringKind(expression);
          HighlightingBase highlighting = null;
          // The move-string warning is dropped only when suppression is on and the literal's kind
          // equals the suppressed kind; with suppression on for one kind, a literal of any other
          // kind is still flagged.
          if (!suppressMoveStringWarning || suppressMoveStringWarningFor != stringKind)
          {
            highlighting = new LocalizableString(expression);
          }
          if (!suppressUseResourceWarning || suppressUseResourceWarningFor != stringKind)
          {
            if (CanUseResourceInsteadOfString(value, expression))
            {
              // With this option on, the use-resource highlighting replaces the move-string one;
              // otherwise both are added.
              if (suppressMoveWhenReplaceWarningIsAvailable)
              {
                highlighting = new UseResourceInsteadOfString(expression, availableResources);
              }
              else
              {
                var useResourceInsteadOfString = new UseResourceInsteadOfString(expression, availableResources);
                AddHighlighting(useResourceInsteadOfString);
                AddRehighlightedRange(useResourceInsteadOfString.Range.TextRange);
              }
            }
          }
          if (highlighting != null)
          {
            AddHighlighting(highlighting);
            AddRehighlightedRange(highlighting.Range.TextRange);
          }
        }
      }
    }

    /// <summary>
    /// Returns true at the first resource containing the value where any provider yields an
    /// accessor whose code provider can generate code for this expression. KeysByString filters out
    /// resources that lack the value.
    /// </summary>
    private bool CanUseResourceInsteadOfString(string value, IExpression expression)
    {
      foreach (ResourceFile resourceFile in availableResources)
      {
        ResourceFile defaultResxFile = resourceFile;
        if (resourceFile.KeysByString.ContainsKey(value))
        {
          // Accessors are looked up in the default-culture file for a culture-specific resource,
          // falling back to the resource itself when no default exists.
          if (resourceFile.IsCultureSpecific) { defaultResxFile = resourceFileManager.FindDefaultCultureResource(resourceFile); }
          if (defaultResxFile == null) { defaultResxFile = resourceFile; }
          foreach (var key in resourceFile.FindStringKeys(value))
          {
            foreach (var provider in resourceFileManager.ResourceProviders)
            {
              IList<ResourceAccessor> accessorsList = provider.GetResourceAccessors(defaultResxFile, key);
              foreach (ResourceAccessor accessor in accessorsList)
              {
                if (accessor.CodeProvider.CanGetCodeForStrings(defaultResxFile, new IExpression[] { expression }))
                {
                  return true;
                }
              }
            }
          }
        }
      }
      // No resource holds the value with a usable accessor.
      return false;
    }
  }
}
