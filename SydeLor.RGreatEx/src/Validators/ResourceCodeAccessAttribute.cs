/*
 * Checks that code can be produced for the selector's literals in the selected resource file.
 * BuildValidator keeps the host as the selector and wraps IsValid in a predicate validator with
 * the attribute's message.
 */
using System.Windows.Forms;
using JetBrains.CommonControls.Validation;
using JetBrains.Shell;
using JetBrains.UI.RichText;
using JetBrains.Util;
using SydeLor.RGreatEx.Components;
using SydeLor.RGreatEx.Common;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.i18n;
using SydeLor.RGreatEx.UI.Refactoring.MoveStringToResource;

namespace SydeLor.RGreatEx.Validators
{
	public class ResourceCodeAccessAttribute : ValidationAttribute
	{
		private IResourceFileSelector resourceFileSelector;

		public ResourceCodeAccessAttribute(string message, ValidatorSeverity severity)
			: base(message, severity)
		{
		}

		public override IValidator BuildValidator(Control control, object host)
		{
			Assertion.IsNotNull(control, "control");
			Assertion.IsNotNull<IResourceFileSelector>(host, "host");

			resourceFileSelector = (IResourceFileSelector) host;

			return new PredicateValidator(control, Severity, Message, IsValid);
		}

		private bool IsValid()
		{
			ResourceFile resourceFile = resourceFileSelector.SelectedResourceFile;
			// Fails when no file is selected, the file is not valid, or no resource manager is
			// returned for its project.
			if (resourceFile != null && resourceFile.IsValid())
			{
				ResourceManager manager = ResourceManager.GetInstance(resourceFile.ProjectFile.GetProject());
				if (manager != null)
					return manager.CanGetCode(resourceFile, this.resourceFileSelector.GetLiterals());
			}
			return false;
		}
	}
}
