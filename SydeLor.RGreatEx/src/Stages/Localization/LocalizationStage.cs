/*
 * Registers the localization daemon stage once for Visual Basic and once for C#. Each is declared
 * to run after that language's smart resolver stage. Both share a base that registers the
 * UseResourceInsteadOfString and LocalizableString highlightings and creates a
 * LocalizationStageProcess for each daemon run.
 */
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.CSharp;
using JetBrains.ReSharper.Psi.VB;

namespace SydeLor.RGreatEx.Stages.Localization
{
  [DaemonStage(StagesBefore = new[] {typeof (JetBrains.ReSharper.Daemon.VB.Stages.SmartResolverStage)})]
  internal class LocalizationStageVbImpl : LocalizationStage
  {
    public LocalizationStageVbImpl()
      : base(VBLanguageService.VBASIC)
    {
    }
  }

  [DaemonStage(StagesBefore = new[] {typeof (JetBrains.ReSharper.Daemon.CSharp.Stages.SmartResolverStage)})]
  internal class LocalizationStageCsImpl : LocalizationStage
  {
    public LocalizationStageCsImpl()
      : base(CSharpLanguageService.CSHARP)
    {
    }
  }

  internal abstract class LocalizationStage : DaemonStageBase
  {
    protected LocalizationStage(PsiLanguageType psiLanguageType)
      : base(psiLanguageType)
    {
      RegisterHighlighting("UseResourceInsteadOfString");
      RegisterHighlighting("LocalizableString");
    }

    protected override IDaemonStageProcess CreateProcessImpl(IDaemonProcess process)
    {
      return new LocalizationStageProcess(process);
    }
  }
}
