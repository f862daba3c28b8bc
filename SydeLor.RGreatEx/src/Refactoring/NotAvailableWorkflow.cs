/*
 * A refactoring workflow that never proceeds: initialization shows an informational message that
 * the feature is unavailable in the light version and returns false, so nothing executes.
 */
using System.Windows.Forms;
using JetBrains.ActionManagement;
using JetBrains.ReSharper.Refactorings.Workflow;
using JetBrains.UI.Shell;
using SydeLor.RGreatEx.Common;
using SydeLor.RGreatEx.Options.Languages;
using SydeLor.RGreatEx.Utils;

namespace SydeLor.RGreatEx.Refactoring
{
    internal class NotAvailableWorkflow : RefactoringWorkflowBase
    {
        public override string Title
        {
            // No title is shown because the workflow stops at initialization.
            get { return string.Empty; }
        }

        protected override bool InitializeInternal(IDataContext context, IInitializationContext initializationContext)
        {
            WindowUtil.ShowMessageBox(SR.IsNotAvailableInTheLightVersion, "RGreatEx Light", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return false;
        }
    }
}
