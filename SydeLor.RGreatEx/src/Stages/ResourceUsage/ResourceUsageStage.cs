using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.CSharp;
using JetBrains.ReSharper.Psi.VB;

namespace SydeLor.RGreatEx.Stages.ResourceUsage
{
  /// <summary>
  /// Each language variant runs after that language's SmartResolverStage, so the format calls are
  /// resolved when their resource arguments are checked.
  /// </summary>
  [DaemonStage(StagesBefore = new[] {typeof (JetBrains.ReSharper.Daemon.VB.Stages.SmartResolverStage)})]
  internal class ResourceUsageStageVbImpl : ResourceUsageStage
  {
    public ResourceUsageStageVbImpl()
      : base(VBLanguageService.VBASIC)
    {
    }
  }

  [DaemonStage(StagesBefore = new[] {typeof (JetBrains.ReSharper.Daemon.CSharp.Stages.SmartResolverStage)})]
  internal class ResourceUsageStageCsImpl : ResourceUsageStage
  {
    public ResourceUsageStageCsImpl()
      : base(CSharpLanguageService.CSHARP)
    {
    }
  }

  internal abstract class ResourceUsageStage : DaemonStageBase
  {
    protected ResourceUsageStage(PsiLanguageType psiLanguageType)
      : base(psiLanguageType)
    {
      // The ids of the two highlightings that ResourceUsageStageProcess produces.
      RegisterHighlighting("InvalidResourceUsage");
      RegisterHighlighting("UseMoreSafetyResourceAccessor");
    }

    protected override IDaemonStageProcess CreateProcessImpl(IDaemonProcess process)
    {
      return new ResourceUsageStageProcess(process);
    }
  }
}
