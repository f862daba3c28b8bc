using JetBrains.ProjectModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Daemon.SolutionAnalysis;
using JetBrains.ReSharper.Psi;
using JetBrains.Util;

using SydeLor.Annotations;

using System;
using System.Collections.Generic;

namespace SydeLor.RGreatEx.Stages
{
  public abstract class DaemonStageBase : IDaemonStage
  {
    /// <summary>
    /// Severity ids registered by subclasses. If the set is empty, CanApplyHighlightings returns
    /// false and the stage never creates a process.
    /// </summary>
    private readonly HashSet<string> highlightings = new HashSet<string>();

    /// <summary>
    /// Null means the stage accepts files of any PSI language.
    /// </summary>
    private readonly PsiLanguageType psiLanguageType;
    #region IDaemonStage Implementation

    /// <inheritdoc />
    IDaemonStageProcess IDaemonStage.CreateProcess(IDaemonProcess process, DaemonProcessKind processKind)
    {
      // Returning null tells the daemon to skip this stage for the file. The PSI check runs first,
      // so the severity lookups are skipped for files without committed PSI.
      if (IsValidPsi(process.ProjectFile) && CanApplyHighlightings(process))
        return CreateProcessImpl(process);
      return null;
    }
    #endregion

    protected DaemonStageBase()
      : this(null)
    {
    }

    protected abstract IDaemonStageProcess CreateProcessImpl(IDaemonProcess process);

    protected DaemonStageBase(
      [CanBeNull] PsiLanguageType psiLanguageType)
    {
      this.psiLanguageType = psiLanguageType;
    }

    #region IDaemonStage Implementation

    /// <inheritdoc />
    public virtual ErrorStripeRequest NeedsErrorStripe(IProjectFile projectFile)
    {
      if (IsValidPsi(projectFile))
        return ErrorStripeRequest.STRIPE_AND_ERRORS;
      return ErrorStripeRequest.NONE;
    }

    #endregion

    public static bool ForErrorOnly(IDaemonProcess process)
    {
      return process is InvisibleDocumentDaemonProcess;
    }

    protected virtual bool CanApplyHighlightings(IDaemonProcess process)
    {
      // Reference comparison of language types. A single visible registered severity is enough to
      // run the stage.
      if (this.psiLanguageType == null || ProjectFileLanguageServiceManager.Instance.GetPsiLanguageType(process.ProjectFile) == this.psiLanguageType)
      {
        foreach (string severity in highlightings)
        {
          if (CanApplyHighlighting(severity, process))
            return true;
        }
      }
      return false;
    }

    protected virtual bool IsValidPsi(IProjectFile projectFile)
    {
      if (projectFile != null)
      {
        var psiManager = PsiManager.GetInstance(projectFile.GetSolution());
        // An uncommitted file reports no valid PSI, so neither a process nor an error stripe is
        // requested until the PSI is committed.
        if (psiManager.IsCommitted(projectFile))
          return psiManager.GetPsiFile(projectFile) != null;
      }
      return false;
    }

    protected void RegisterHighlighting(string severityId)
    {
      if (string.IsNullOrEmpty(severityId)) throw new ArgumentNullException("severityId");
      highlightings.Add(severityId);
    }

    public static bool CanApplyHighlighting(string severityId, IDaemonProcess process)
    {
      if (string.IsNullOrEmpty(severityId)) throw new ArgumentNullException("severityId");
      Severity severity = HighlightingSettingsManager.Instance.Settings.GetSeverity(severityId);
      // For invisible-document processes, only ids configured as ERROR pass. For example, a
      // WARNING id returns false here but true for a normal process.
      if (ForErrorOnly(process))
        return severity == Severity.ERROR;

      return severity != Severity.DO_NOT_SHOW;
    }
  }
}
