/*
 * Puts generic exception handling in front of the IRefactoringWorkflow steps. Each explicit
 * interface method checks its argument and calls a protected virtual hook named after it with an
 * Internal suffix. ProcessCancelledException is rethrown; any other exception is logged silently
 * and turned into false or a plain return. The default hooks allow everything: availability and
 * initialization return true, the execute steps do nothing, and the two progress-based checks
 * complete the indicator and report success. Subclasses must supply Title and override only the
 * hooks they need; the properties default to no conflict searcher, no pending pages, possible
 * multi-document changes and an unknown language.
 */
using System;

using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Refactorings.Conflicts;
using JetBrains.ReSharper.Refactorings.Workflow;
using JetBrains.ActionManagement;
using JetBrains.Shell.Progress;
using JetBrains.ReSharper.TreeModelBrowser;
using JetBrains.Util;

namespace SydeLor.RGreatEx.Refactoring
{
  /* 
   * A skeletal implementation of generic refactoring exception handling.
   * 
   */
  public abstract class RefactoringWorkflowBase : IRefactoringWorkflow
  {
    public abstract string Title { get; }

    /// <summary>
    /// A null context yields false without calling IsAvailableInternal.
    /// </summary>
    bool IRefactoringWorkflow.IsAvailable(IDataContext context)
    {
      try
      {
        if (context != null)
          return IsAvailableInternal(context);

        return false;
      }
      catch (ProcessCancelledException)
      {
        // Without this rethrow the general catch below would log a cancellation and turn it into a
        // normal false result.
        throw;
      }
      catch (Exception exception)
      {
        // Logs the failure without showing it and reports the workflow as unavailable.
        Logger.LogExceptionSilently(exception);
        return false;
      }
    }

    bool IRefactoringWorkflow.Initialize(IDataContext context, IInitializationContext initializationContext)
    {
      try
      {
        if (context != null)
          return InitializeInternal(context, initializationContext);
        
        return false;
      }
      catch (ProcessCancelledException)
      {
        throw;
      }
      catch (Exception exception)
      {
        Logger.LogExceptionSilently(exception);
        return false;
      }
    }

    bool IRefactoringWorkflow.PreExecute(TaskExecutorCreator taskExecutorCreator)
    {
      try
      {
        // The ArgumentNullException is thrown inside the try block, so the general catch logs it
        // and the method returns false instead of letting it reach the caller; the same holds for
        // the other argument checks below.
        if (taskExecutorCreator == null)
          throw new ArgumentNullException("taskExecutorCreator");

        return PreExecuteInternal(taskExecutorCreator);
      }
      catch (ProcessCancelledException)
      {
        throw;
      }
      catch (Exception exception)
      {
        Logger.LogExceptionSilently(exception);
        return false;
      }
    }

    /// <summary>
    /// Has no return value, so a failure in RollbackPreExecuteInternal is only logged and the
    /// caller cannot detect it.
    /// </summary>
    void IRefactoringWorkflow.RollbackPreExecute(TaskExecutorCreator taskExecutorCreator)
    {
      try
      {
        if (taskExecutorCreator == null)
          throw new ArgumentNullException("taskExecutorCreator");

        RollbackPreExecuteInternal(taskExecutorCreator);
      }
      catch (ProcessCancelledException)
      {
        throw;
      }
      catch (Exception exception)
      {
        Logger.LogExceptionSilently(exception);
      }
    }

    /// <summary>
    /// Like the rollback step, a failure during ExecuteInternal is only logged; callers see a
    /// normal return.
    /// </summary>
    void IRefactoringWorkflow.Execute(IProgressIndicator progressIndicator)
    {
      try
      {
        if (progressIndicator == null)
          throw new ArgumentNullException("progressIndicator");

        ExecuteInternal(progressIndicator);
      }
      catch (ProcessCancelledException)
      {
        throw;
      }
      catch (Exception exception)
      {
        Logger.LogExceptionSilently(exception);
      }
    }

    void IRefactoringWorkflow.PostExecute(TaskExecutorCreator taskExecutorCreator)
    {
      try
      {
        if (taskExecutorCreator == null)
          throw new ArgumentNullException("taskExecutorCreator");

        PostExecuteInternal(taskExecutorCreator);
      }
      catch (ProcessCancelledException)
      {
        throw;
      }
      catch (Exception exception)
      {
        Logger.LogExceptionSilently(exception);
      }
    }

    /// <summary>
    /// A false result comes either from the hook or from an exception caught here.
    /// </summary>
    bool IRefactoringWorkflow.RecoverAfterExternalChanges(IProgressIndicator progressIndicator)
    {
      try
      {
        if (progressIndicator == null)
          throw new ArgumentNullException("progressIndicator");

        return RecoverAfterExternalChangesInternal(progressIndicator);
      }
      catch (ProcessCancelledException)
      {
        throw;
      }
      catch (Exception exception)
      {
        Logger.LogExceptionSilently(exception);
        return false;
      }
    }

    bool IRefactoringWorkflow.CheckInternalState(IProgressIndicator progressIndicator)
    {
      try
      {
        if (progressIndicator == null)
          throw new ArgumentNullException("progressIndicator");

        return CheckInternalStateInternal(progressIndicator);
      }
      catch (ProcessCancelledException)
      {
        throw;
      }
      catch (Exception exception)
      {
        Logger.LogExceptionSilently(exception);
        return false;
      }
    }

    /// <summary>
    /// Returns null by default; override to supply a conflict searcher.
    /// </summary>
    public virtual IConflictSearcher ConflictSearcher 
    {
      get 
      {
        return null;
      }
    }

    public virtual IRefactoringPage FirstPendingRefactoringPage
    {
      get
      {
        return null;
      }
    }

    public virtual ICustomPage FirstPendingCustomPage 
    {
      get 
      {
        return null;
      }
    }

    /// <summary>
    /// Defaults to true; override when a workflow touches only a single document.
    /// </summary>
    public virtual bool MightModifyManyDocuments 
    {
      get 
      {
        return true;
      }
    }

    public virtual PsiLanguageType InvocationLanguage 
    {
      get 
      {
        return PsiLanguageType.UNKNOWN;
      }
    }

    protected virtual bool IsAvailableInternal(IDataContext context)
    {
      return true;
    }

    protected virtual bool InitializeInternal(IDataContext context, IInitializationContext initializationContext)
    {
      return true;
    }

    protected virtual bool PreExecuteInternal(TaskExecutorCreator taskExecutorCreator)
    {
      return true;
    }

    protected virtual void RollbackPreExecuteInternal(TaskExecutorCreator taskExecutorCreator)
    {
    }

    protected virtual void ExecuteInternal(IProgressIndicator progressIndicator)
    {
    }

    protected virtual void PostExecuteInternal(TaskExecutorCreator taskExecutorCreator)
    {
    }

    protected virtual bool RecoverAfterExternalChangesInternal(IProgressIndicator progressIndicator)
    {
      // Starts the indicator with one unit of work and stops it at once, so it is completed even
      // though no work was done.
      progressIndicator.Start(1);
      progressIndicator.Stop();
      return true;
    }

    protected virtual bool CheckInternalStateInternal(IProgressIndicator progressIndicator)
    {
      progressIndicator.Start(1);
      progressIndicator.Stop();
      return true;
    }
  }
}
