/*
 * Registers a C# daemon stage that runs after file structure collection, also for documents not
 * shown, and hands each supported file to a GlobalResourceStageProcess.
 */
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Daemon.CSharp.Stages;

using SydeLor.RGreatEx.CSharp.Stages.Processes;

namespace SydeLor.RGreatEx.CSharp.Stages
{
  [DaemonStage(StagesBefore = new[] { typeof(FileStructureCollectorStage) }, RunForInvisibleDocument = true)]
  internal class GlobalResourceStage : CSharpDaemonStageBase
  {
    public override IDaemonStageProcess CreateProcess(IDaemonProcess process)
    {
      // Returning null for an unsupported file means the daemon runs no process of this stage for
      // it.
      return IsSupported(process.ProjectFile)
               ? new GlobalResourceStageProcess(process)
               : null;
    }

    public override ErrorStripeRequest NeedsErrorStripe(JetBrains.ProjectModel.IProjectFile projectFile)
    {
      return ErrorStripeRequest.STRIPE_AND_ERRORS;
    }
  }
}
