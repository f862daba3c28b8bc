/*
 * Runs a task delegate on the calling thread and reports its progress through the current
 * solution's PSI cache notifier, or through a null progress indicator when there is no notifier.
 * Both execute methods raise BeforeTaskStarted first and AfterTaskFinished last, each with the
 * current thread. Each hides the notifier only if it showed the notifier itself. A caught
 * exception is logged and the method returns null instead of passing the exception on; only the
 * cancelable variant reports cancellation, through its out flag.
 */
namespace SydeLor.RGreatEx.Utils {
    using System;
    using System.Threading;

    using JetBrains.ProjectModel;
    using JetBrains.ReSharper.Psi.Impl.Caches2;
    using JetBrains.Shell.Progress;
    using JetBrains.Util;

    public class BackgroundExecuter : ITaskExecutor {
        #region fields (private)

        /// <summary>
        /// Header text written into the notifier on every run, replacing any header it already had.
        /// </summary>
        private readonly string headerName;

        #endregion


        #region construct/destruct

        public BackgroundExecuter(string headerName) {
            this.headerName = headerName;
        }

        /// <summary>
        /// Holds no resources, so there is nothing to release.
        /// </summary>
        public void Dispose() {}

        #endregion


        #region events (public)

        /// <summary>
        /// Raised inside the try block, so an exception from a handler is logged like a task
        /// failure and the task never runs.
        /// </summary>
        public event EventHandler<EventArgs<Thread>> BeforeTaskStarted;
        /// <summary>
        /// Raised from the finally blocks, so it fires after success, cancellation and failure
        /// alike; an exception from its handler is not caught here.
        /// </summary>
        public event EventHandler<EventArgs<Thread>> AfterTaskFinished;

        #endregion


        #region methods (public)

        public object ExecuteTask(TaskWithProgress task, string taskName, out bool canceled) {
            canceled = false;
            var cacheNotifier = (PsiCacheNotifier) null;
            var isCacheNotifierStarted = false;
            try {
                this.OnBeforeStarted();
                cacheNotifier = PsiCacheNotifier.GetInstance(SolutionManager.Instance.CurrentSolution);
                if (cacheNotifier != null) {
                    if (!cacheNotifier.IsShown) {
                        // Set only when this call shows the notifier, so finally does not hide a
                        // notifier that was already visible.
                        isCacheNotifierStarted = true;
                        cacheNotifier.Show();
                    }
                    cacheNotifier.SetHeaderText(this.headerName);
                    var executer = new PsiCacheNotifierAdapter(cacheNotifier);
                    // The return passes through finally, so the notifier is hidden and
                    // AfterTaskFinished fires before the caller receives the result.
                    return task(executer);
                }
                return task(NullProgressIndicator.INSTANCE);
            } catch (ProcessCancelledException) {
                canceled = true;
            } catch (Exception e) {
                Logger.LogException(e);
            } finally {
                if (cacheNotifier != null && isCacheNotifierStarted) cacheNotifier.Hide();
                this.OnAfterTaskFinished();
            }
            // Reached only after a caught exception; the null result then means cancelled or
            // failed, and only the canceled flag tells them apart.
            return null;
        }

        /// <summary>
        /// Same steps as ExecuteTask, but a ProcessCancelledException is dropped with no signal, so
        /// the caller sees only a null result.
        /// </summary>
        public object ExecuteTaskNonCancelable(TaskWithProgress task, string taskName) {
            var cacheNotifier = (PsiCacheNotifier) null;
            var isCacheNotifierStarted = false;
            try {
                this.OnBeforeStarted();
                cacheNotifier = PsiCacheNotifier.GetInstance(SolutionManager.Instance.CurrentSolution);
                if (cacheNotifier != null) {
                    if (!cacheNotifier.IsShown) {
                        isCacheNotifierStarted = true;
                        cacheNotifier.Show();
                    }
                    cacheNotifier.SetHeaderText(this.headerName);
                    var executer = new PsiCacheNotifierAdapter(cacheNotifier);
                    return task(executer);
                }
                return task(NullProgressIndicator.INSTANCE);
            } catch (ProcessCancelledException) {
            } catch (Exception e) {
                Logger.LogException(e);
            } finally {
                if (cacheNotifier != null && isCacheNotifierStarted) cacheNotifier.Hide();
                this.OnAfterTaskFinished();
            }
            return null;
        }

        #endregion


        #region methods (private)

        private void OnBeforeStarted() {
            if (this.BeforeTaskStarted != null)
                this.BeforeTaskStarted(this, new EventArgs<Thread>(Thread.CurrentThread));
        }

        private void OnAfterTaskFinished() {
            if (this.AfterTaskFinished != null)
                this.AfterTaskFinished(this, new EventArgs<Thread>(Thread.CurrentThread));
        }

        #endregion
    }
}
