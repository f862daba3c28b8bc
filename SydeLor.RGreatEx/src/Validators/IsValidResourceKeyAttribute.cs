/*
 * Checks, under a read lock, that a key typed into a text control can serve as a resource name in
 * the selected resource file. BuildValidator keeps the host as the file selector, and the text
 * validator calls IsResourceKeyNotUsed with the control's text. A key passes only when the file's
 * code provider returns a name for it.
 */
using System.Windows.Forms;
using JetBrains.CommonControls.Validation;
using JetBrains.Shell;
using JetBrains.Util;
using SydeLor.RGreatEx.Common;
using SydeLor.RGreatEx.Components;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.i18n;
using SydeLor.RGreatEx.UI.Refactoring.MoveStringToResource;

namespace SydeLor.RGreatEx.Validators
{
    public class IsValidResourceKeyAttribute : ValidationAttribute
    {
        private IResourceFileSelector resourceFileSelector;

        public IsValidResourceKeyAttribute(string message, ValidatorSeverity severity)
            : base(message, severity)
        {
        }

        public override IValidator BuildValidator(Control control, object host)
        {
            Assertion.IsNotNull(control, "control");
            Assertion.IsNotNull<IResourceFileSelector>(host, "host");

            resourceFileSelector = (IResourceFileSelector)host;

            return ValidatorFactory.CreateTextValidator(control, Severity, Message, IsResourceKeyNotUsed);
        }

        private bool IsResourceKeyNotUsed(string resourceKey)
        {
            using (ReadLockCookie.Create())
            {
                ResourceFile resourceFile = resourceFileSelector.SelectedResourceFile;
                if (resourceFile != null)
                {
                    ResourceManager resourceManager = ResourceManager.GetInstance(resourceFile.ProjectFile.GetProject());
                    ResourceCodeProvider codeProvider = resourceManager.GetCodeProvider(resourceFile);
					// VerifyResourceName returns null for a name the provider rejects; any
					// non-null result is accepted as is.
					return codeProvider.VerifyResourceName(resourceKey) != null;
                }
                // With no selected resource file, every key fails.
                return false;
            }
        }
    }
}
