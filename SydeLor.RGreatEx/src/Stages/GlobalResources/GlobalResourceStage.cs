/*
 * Sets up the daemon stage for global resource access. It registers two severity ids, so a process
 * starts when either is visible, and each accepted run gets a new GlobalResourceStageProcess. The
 * language is supplied by the concrete subclass.
 */
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Psi;

namespace SydeLor.RGreatEx.Stages.GlobalResources
{
  internal abstract class GlobalResourceStage : DaemonStageBase
  {
    protected GlobalResourceStage(PsiLanguageType psiLanguageType)
      : base(psiLanguageType)
    {
      // The ids must be registered here, during construction. With none registered, the base stage
      // would never create a process.
      RegisterHighlighting("CannotResolveResource");
      RegisterHighlighting("UseMoreSafetyResourceAccessor");
    }

    #region Overrides of DaemonStageBase

    protected override IDaemonStageProcess CreateProcessImpl(IDaemonProcess process)
    {
      return new GlobalResourceStageProcess(process);
    }
    #endregion
  }
}
