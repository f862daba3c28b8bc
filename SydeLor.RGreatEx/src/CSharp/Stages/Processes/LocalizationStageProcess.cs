/*
 * Highlights C# string literals that could be localized. ProcessFile sets up a resource manager
 * for the file's project and walks the syntax tree. VisitLiteralExpression then checks each
 * literal that is localizable and not inside the configured regions. It can report a
 * move-to-resource suggestion, a use-resource suggestion, or both. The manager field is valid only
 * during that walk.
 */
namespace SydeLor.RGreatEx.CSharp.Stages.Processes {
  using JetBrains.Diagnostics;
  using JetBrains.ReSharper.Daemon.CSharp.Stages;
  using JetBrains.ReSharper.Psi.CSharp.Tree;
  using JetBrains.ReSharper.Psi.Tree;
  using SydeLor.RGreatEx.Resources;
  using SydeLor.RGreatEx.Utils.Services;
  using SydeLor.RGreatEx.Options.Languages;
  using SydeLor.RGreatEx.Utils.Visitors;
  using JetBrains.ReSharper.Daemon;
  using System;
  using SydeLor.RGreatEx.Components;
  using SydeLor.RGreatEx.CSharp.Stages.Suggestions;
  using JetBrains.Util;

  public class LocalizationStageProcess : CSharpDaemonStageProcessBase {
    private ResourceManager resourceFileManager;

    public LocalizationStageProcess(IDaemonProcess process)
      : base(process) {
    }

    public override void ProcessFile(ICSharpFile file) {
      try {
        // The tree is walked only when IsFileMatch returns false for the file name with the
        // current mask settings; otherwise nothing is highlighted.
        if (!FilteredStringLiteralSearcher.IsFileMatch(file.ProjectItem.Location.Name, 
          CommonOptions.Instance.UseFileMasks, 
          CommonOptions.Instance.FileMasks)) {
          resourceFileManager = ResourceManager.GetInstance(file.GetProject());
          file.ProcessDescendants(this);
        }
      } catch(Exception e) {
        Logger.LogExceptionSilently(e);
      } finally {
        // The finally block clears the manager even when the walk throws, so a later file never
        // sees a stale project's resources. It also marks the file as fully rehighlighted.
        resourceFileManager = null;
        FullyRehighlighted = true;
      }
    }

    public override void VisitLiteralExpression(ILiteralExpression expression) {
      Assertion.IsNotNull(expression, "expression");
      StringLiteralService stringLiteralService = 
        StringLiteralService.GetInstance(expression);
      if (stringLiteralService.IsLocalizebleString(expression)) {
        if (!SearchService.GetInstance(expression)
          .IsNodeInRegions(expression.ToTreeNode(), 
          CommonOptions.Instance.UseRegions, 
          CommonOptions.Instance.RegionNames)) {
          // A null value means the literal's text could not be read, and the literal is skipped.
          string stringValue = stringLiteralService.GetValueSafety(expression);
          if (stringValue != null) {
            StringKind stringKind = stringLiteralService.GetStringKind(expression);
            CSharpHighlightingBase suggestion = null;
            // The move suggestion is kept unless suppression is on and the suppressed kind equals
            // this literal's kind.
            if (!CSharpOptions.Instance.SuppressMoveStringWarning || 
              CSharpOptions.Instance.SuppressMoveStringWarningFor != stringKind) {
                suggestion = new StringCouldBeMoveToResource(expression);
            }
            if(!CSharpOptions.Instance.SuppressUseResourceWarning || 
              CSharpOptions.Instance.SuppressUseResourceWarningFor != stringKind) {
              // Only resource files whose code provider can emit code for this expression and that
              // already hold the exact string value count.
              foreach (ResourceFile resourceFile in resourceFileManager.ResourceFiles) {
                ResourceCodeProvider codeProvider = resourceFileManager.
                  GetCodeProvider(resourceFile);
                if (codeProvider.CanGetCodeForStrings(resourceFile, new IExpression[] { expression }) && 
                  resourceFile.KeysByString.ContainsKey(stringValue)) {
                  // With this option on, the use-resource suggestion replaces the move suggestion.
                  // Otherwise both are reported, and the use-resource one is added here.
                  if (CommonOptions.Instance.SuppressMoveWhenReplaceWarningIsAvailable) {
                    suggestion = new UseResourceInsteadOfString(expression);
                  } else {
                    var suggestionUseResourceInstead = 
                      new UseResourceInsteadOfString(expression);
                    AddHighlighting(suggestionUseResourceInstead);
                    AddRehighlightedRange(suggestionUseResourceInstead.Range.TextRange);
                  }
                  // The search stops at the first matching resource file, so at most one
                  // use-resource suggestion is made per literal.
                  break;
                }
              }
            }
            if(suggestion != null) {
              AddHighlighting(suggestion);
              AddRehighlightedRange(suggestion.Range.TextRange);
            }
          }
        }
      }
      // The base call continues the descent into child nodes.
      base.VisitLiteralExpression(expression);
    }
  }
}
