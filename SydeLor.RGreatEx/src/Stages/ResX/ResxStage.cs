/*
 * Registers a daemon stage that declares six resource-file highlighting ids and creates a
 * ResxStageProcess for each daemon run.
 */
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Intentions.Extensibility;

namespace SydeLor.RGreatEx.Stages.ResX
{
  [DaemonStage]
  internal class ResxStage : DaemonStageBase
  {
    public ResxStage()
    {
      this.RegisterHighlighting("InvalidResourceValue");
      this.RegisterHighlighting("DuplicateResourceName");
      this.RegisterHighlighting("DuplicateResourceValue");
      this.RegisterHighlighting("ResourceNotDeclared");
      this.RegisterHighlighting("ResourceNotTranslated");
      this.RegisterHighlighting("ResourceSameWithDefault");
    }
    #region Method overrides
    /// <summary>
    /// A new process is built for each daemon process, and the stage itself keeps no per-run state.
    /// </summary>
    protected override IDaemonStageProcess CreateProcessImpl(IDaemonProcess process)
    {
      return new ResxStageProcess(process);
    }
    #endregion
  }
}
