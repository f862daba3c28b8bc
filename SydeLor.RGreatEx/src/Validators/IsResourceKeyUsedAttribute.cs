/*
 * Validates a resource key typed into a dialog control, accepting it when unused in the selected
 * resource file or already holding exactly the string being moved. BuildValidator must run first,
 * since it stores the host that IsValid reads.
 */
using System;
using System.Windows.Forms;
using JetBrains.CommonControls.Validation;
using JetBrains.Shell;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.i18n;
using SydeLor.RGreatEx.UI.Refactoring.MoveStringToResource;
using SydeLor.RGreatEx.Utils;

namespace SydeLor.RGreatEx.Validators
{
    public class IsResourceKeyUsedAttribute : ValidationAttribute
    {
        public IsResourceKeyUsedAttribute(string message, ValidatorSeverity severity) : base(message, severity)
        {
        }

        public override IValidator BuildValidator(Control control, object host)
        {
            Assertion.IsNotNull(control, "control");
            Assertion.IsNotNull<IResourceFileSelector>(host, "host");
            resourceFileSelector = (IResourceFileSelector)host;
            return ValidatorFactory.CreateTextValidator(control, Severity, Message, IsValid);
        }

        private bool IsValid(string resourceKey)
        {
            using (ReadLockCookie.Create())
            {
                ResourceFile resourceFile = resourceFileSelector.SelectedResourceFile;
                if (resourceFile != null)
                {
                    string value = resourceFileSelector.CurrentStringValue;
                    if (value != null)
                    {
                        // Example: if "Title" maps to "Hello" and the current string is "Hello",
                        // the key is reused and valid; with current string "Hi" it fails, as
                        // "Title" is taken.
                        if (resourceFile.StringByKey.ContainsKey(resourceKey) && StringUtil.Equals(value, resourceFile.StringByKey[resourceKey])) return true;
                        if (!resourceFile.AllKeys.ContainsKey(resourceKey)) return true;
                        return false;
                    }
                }
                // Without a selected file or current string there is nothing to compare, so any
                // key passes.
                return true;
            }
        }

        private IResourceFileSelector resourceFileSelector;
    }
}
