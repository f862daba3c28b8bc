/*
 * Validation attribute that marks a control invalid until the host's resource file selector holds
 * a valid resource file. BuildValidator keeps the host as the selector and returns a
 * PredicateValidator that calls IsValid, so the selection is read again on each validation.
 */
namespace SydeLor.RGreatEx.Validators
{
    using System.Windows.Forms;

    using JetBrains.CommonControls.Validation;
    using JetBrains.ReSharper.Daemon.CSharp.Stages;

    using SydeLor.RGreatEx.UI.Refactoring.MoveStringToResource;
    using JetBrains.UI.RichText;

    public class ValidResourceFileAttribute : ValidationAttribute
    {
        #region Fields

        /// <summary>
        /// Set by BuildValidator; a later call replaces it with the newer host.
        /// </summary>
        private IResourceFileSelector resourceFileSelector;

        #endregion

         #region Constructors and Destructors

        public ValidResourceFileAttribute(string message, ValidatorSeverity severity)
            : base(message, severity)
        {
        }

        #endregion

        #region Methods

        public override IValidator BuildValidator(Control control, object host)
        {
            Assertion.IsNotNull(control, "control");
            Assertion.IsNotNull<IResourceFileSelector>(host, "host");

            this.resourceFileSelector = (IResourceFileSelector)host;

            return new PredicateValidator(
                control, this.Severity, (RichText)this.Message, this.IsValid);
        }

        private bool IsValid()
        {
            // Having no selection counts as invalid, as does a selected file whose IsValid returns
            // false.
            return this.resourceFileSelector.SelectedResourceFile != null
                   && this.resourceFileSelector.SelectedResourceFile.IsValid();
        }
        #endregion
    }
}
