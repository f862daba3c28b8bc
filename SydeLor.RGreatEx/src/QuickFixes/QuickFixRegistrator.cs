/*
 * A shell component that, on Init, records in the shared QuickFixTable which quick-fix types
 * belong to each highlighting type, with a number for each pair. Where one highlighting gets
 * several fixes, the numbers run 10, 9, 8 in the order the fixes are registered. Dispose does
 * nothing.
 */
using System;
using JetBrains.Application;
using JetBrains.ComponentModel;
using JetBrains.ReSharper.Daemon;
using SydeLor.RGreatEx.Stages.Highlightings;

namespace SydeLor.RGreatEx.QuickFixes {
  [ShellComponentImplementation(ProgramConfigurations.ALL)]
  public class QuickFixRegistrator : IShellComponent {
    void IComponent.Init() {
      var table = QuickFixTable.Instance;
      table.RegisterQuickFix(typeof(UseMoreSafetyResourceAccessor), typeof(UseMoreSafetyResourceAccessorFix), 10);
      
      // UseResourceInsteadOfString is the only highlighting with three fixes. LocalizableString
      // reuses two of them with the numbers shifted up by one.
      table.RegisterQuickFix(typeof(UseResourceInsteadOfString), typeof(UseResourceInsteadOfStringFix), 10);
      table.RegisterQuickFix(typeof(UseResourceInsteadOfString), typeof(MoveStringToResourceFix), 9);
      table.RegisterQuickFix(typeof(UseResourceInsteadOfString), typeof(MarkAsNonLocalizableFix), 8);

      table.RegisterQuickFix(typeof(LocalizableString), typeof(MoveStringToResourceFix), 10);
      table.RegisterQuickFix(typeof(LocalizableString), typeof(MarkAsNonLocalizableFix), 9);

      table.RegisterQuickFix(typeof(ResourceNotDeclared), typeof(TranslateResourceFix), 10);
      table.RegisterQuickFix(typeof(ResourceNotDeclared), typeof(RemoveResourceFix), 9);

      table.RegisterQuickFix(typeof(ResourceSameWithDefault), typeof(TranslateResourceFix), 10);
      table.RegisterQuickFix(typeof(ResourceSameWithDefault), typeof(RemoveResourceFix), 9);

      // A duplicate name is only offered removal, not translation.
      table.RegisterQuickFix(typeof(DuplicateResourceName), typeof(RemoveResourceFix), 10);

      // ResourceNotTranslated gets one fix, and its number is 9 rather than 10.
      table.RegisterQuickFix(typeof(ResourceNotTranslated), typeof(TranslateResourceFix), 9);
    }

    void IDisposable.Dispose() {
    }
  }
}
