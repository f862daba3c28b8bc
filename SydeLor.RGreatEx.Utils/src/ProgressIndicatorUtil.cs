/*
 * Checks a progress indicator for cancellation: it throws ProcessCancelledException when the
 * indicator is canceled and otherwise returns true, never false, so it can sit in loop conditions.
 */
using System;

using JetBrains.Application.Progress;

using SydeLor.Annotations;

namespace SydeLor.RGreatEx.Utils {
    public static class ProgressIndicatorUtil {
        public static bool IsNotCanceled([NotNull] this IProgressIndicator progressIndicator) {
            if (progressIndicator == null)
                throw new ArgumentNullException("progressIndicator");

            if (progressIndicator.IsCanceled)
                throw new ProcessCancelledException();
            
            return true;
        }
    }
}
