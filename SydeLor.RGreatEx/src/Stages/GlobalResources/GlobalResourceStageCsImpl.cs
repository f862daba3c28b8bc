/*
 * Registers the C# instance of GlobalResourceStage by passing the C# language to its base; the
 * attribute orders it after SmartResolverStage.
 */
using JetBrains.ProjectModel;
using JetBrains.Util;
using JetBrains.ReSharper.Psi.CSharp;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.DocumentModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Daemon.CSharp.Stages;

namespace SydeLor.RGreatEx.Stages.GlobalResources {
  [DaemonStage(StagesBefore = new[] {typeof (SmartResolverStage)})]
  class GlobalResourceStageCsImpl : GlobalResourceStage {

    public GlobalResourceStageCsImpl()
      : base(CSharpLanguageService.CSHARP) {
    }
    
  }
}
