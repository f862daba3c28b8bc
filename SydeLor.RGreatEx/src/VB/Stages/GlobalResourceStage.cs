/*
 * Daemon stage for VB files that runs after the file-structure collector, even for documents that
 * are not visible. It creates a global-resource process only for supported project files.
 */
namespace SydeLor.RGreatEx.VB.Stages {
  using JetBrains.ReSharper.Daemon;
  using JetBrains.ReSharper.Daemon.VB.Stages;
  using JetBrains.ReSharper.Psi.VB.Tree;
  using JetBrains.ProjectModel;
  using SydeLor.RGreatEx.VB.Stages.Processes;

  [DaemonStage(StagesBefore = new[] { typeof(FileStructureCollectorStage) }, 
    RunForInvisibleDocument = true)]
  internal class GlobalResourceStage : VBDaemonStageBase {
    public override IDaemonStageProcess CreateProcess(IDaemonProcess process) {
      // Returning null makes no process for an unsupported file.
      if (!IsSupported(process.ProjectFile))
        return null;
      return new GlobalResourceStageProcess(process);
    }

    public override ErrorStripeRequest NeedsErrorStripe(IProjectFile projectFile) {
      // Every file gets both the error stripe and error marks.
      return ErrorStripeRequest.STRIPE_AND_ERRORS;
    }
  }
}
