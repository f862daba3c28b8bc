/*
 * Registers a daemon stage that runs after the file structure collector, including for documents
 * not on screen, and gives each supported file a LocalizationStageProcess to do the analysis.
 */
namespace SydeLor.RGreatEx.CSharp.Stages
{
  using JetBrains.ProjectModel;
  using JetBrains.ReSharper.Daemon;
  using JetBrains.ReSharper.Daemon.CSharp.Stages;
  using SydeLor.RGreatEx.CSharp.Stages.Processes;


  [DaemonStage(StagesBefore = new[] { typeof(FileStructureCollectorStage) }, RunForInvisibleDocument = true)]
  internal class LocalizationStage : CSharpDaemonStageBase
  {
    public override IDaemonStageProcess CreateProcess(IDaemonProcess process)
    {
      // Unsupported files get no process, so this stage does nothing for them.
      if (!CSharpDaemonStageBase.IsSupported(process.ProjectFile))
        return null;
      return new LocalizationStageProcess(process);
    }

    public override ErrorStripeRequest NeedsErrorStripe(IProjectFile projectFile)
    {
      return ErrorStripeRequest.STRIPE_AND_ERRORS;
    }
  }
}
