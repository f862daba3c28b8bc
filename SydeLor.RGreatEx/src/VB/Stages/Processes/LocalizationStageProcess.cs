/*
 * VB daemon process that walks a file's literal expressions and highlights strings that could be
 * localized. For each localizable literal outside the configured regions it adds a
 * move-to-resource suggestion. When a resource file in this project's manager already maps the
 * literal's value to a key, it adds a use-resource highlighting, either instead of the suggestion
 * or beside it, as an option decides. The manager field is set per file in ProcessFile and cleared
 * in finally, so the visitor only works during ProcessFile.
 */
using System;

using JetBrains.Application;
using JetBrains.ReSharper.Psi.VB.Tree;
using JetBrains.Util;

using SydeLor.RGreatEx.Utils.Services;

namespace SydeLor.RGreatEx.VB.Stages.Processes
{
  internal class LocalizationStageProcess : VBDaemonStageProcessBase
  {
    private Components.ResourceManager resourceFileManager;

    public LocalizationStageProcess(JetBrains.ReSharper.Daemon.IDaemonProcess process) : base(process)
    {
    }

    public override void ProcessFile(IVBFile file)
    {
      try
	  {
        // The file is processed only when IsFileMatch returns false for its name with the
        // configured mask options.
        if (!Utils.Visitors.FilteredStringLiteralSearcher.IsFileMatch(file.ProjectItem.Location.Name, Options.Languages.CommonOptions.Instance.UseFileMasks, Options.Languages.CommonOptions.Instance.FileMasks))
        {
		  resourceFileManager = Components.ResourceManager.GetInstance(file.GetProject());

          file.ProcessDescendants(this);
        }
	  }
      catch (Exception e)
      {
        Logger.LogExceptionSilently(e);
      }
      finally
	  {
        resourceFileManager = null;

        // Set in finally, so the file is reported as fully rehighlighted even when it was skipped
        // or processing failed.
        FullyRehighlighted = true;
	  }
    }

    public override void VisitLiteralExpression(ILiteralExpression expression)
    {
      Assertion.IsNotNull(expression, "expression");

      var literalSearchService = StringLiteralService.GetInstance(expression);

      if (literalSearchService.IsLocalizebleString(expression))
      {
        var searchService = SearchService.GetInstance(expression);

        if (!searchService.IsNodeInRegions(expression.ToTreeNode(), Options.Languages.CommonOptions.Instance.UseRegions, Options.Languages.CommonOptions.Instance.RegionNames))
        {
          // Only literals with a non-null value are highlighted, and that value is the key looked
          // up in KeysByString.
          var valueSafety = literalSearchService.GetValueSafety(expression);

          if (valueSafety != null)
          {
            JetBrains.ReSharper.Daemon.VB.Stages.VBHighlightingBase suggestion = new Suggestions.StringCouldBeMoveToResource(expression);

            foreach (var file in resourceFileManager.ResourceFiles)
            {
              var codeProvider = resourceFileManager.GetCodeProvider(file);

              if (codeProvider.CanGetCodeForStrings(file, expression) && file.KeysByString.ContainsKey(valueSafety))
              {
                // With this option on, the use-resource warning replaces the move suggestion;
                // otherwise both are added, the warning here and the suggestion below.
                if (Options.Languages.CommonOptions.Instance.SuppressMoveWhenReplaceWarningIsAvailable)
				  suggestion = new Suggestions.UseResourceInsteadOfString(expression);
                else
                {
                  var instance = new Suggestions.UseResourceInsteadOfString(expression);
                  AddHighlighting(instance);
                  AddRehighlightedRange(instance.Range.TextRange);
                }

                // Only the first resource file that can serve the literal and holds its value
                // counts.
                break;
              }
            }

            AddHighlighting(suggestion);
            AddRehighlightedRange(suggestion.Range.TextRange);
          }
        }
      }

      base.VisitLiteralExpression(expression);
    }
  }
}
