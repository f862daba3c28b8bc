/*
 * Registers the VB instance of GlobalResourceStage by passing the VB language to its base; like
 * the C# one, its attribute orders it after SmartResolverStage.
 */
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Psi.VB;
using JetBrains.Util;
using JetBrains.ReSharper.Psi;
using JetBrains.DocumentModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Daemon.VB.Stages;

namespace SydeLor.RGreatEx.Stages.GlobalResources {
  [DaemonStage(StagesBefore = new[] {typeof (SmartResolverStage)})]
  class GlobalResourceStageVbImpl : GlobalResourceStage {

    public GlobalResourceStageVbImpl()
      : base(VBLanguageService.VBASIC) {
    }
    
  }
}
