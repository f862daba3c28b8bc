/*
 * Creates validation listeners for combo boxes only. IsAvailable reports which controls qualify,
 * and CreateListener returns null for any other control.
 */
namespace SydeLor.RGreatEx.Validators
{
	using System.Windows.Forms;

	using JetBrains.CommonControls.Validation;


	class ComboBoxListenerProvider : IControlListenerProvider
	{
		public IControlListener CreateListener(Control control)
		{
			var combobox = control as ComboBox;
			if (combobox != null)
				return new ComboBoxListener(combobox);

			return null;
		}


		public bool IsAvailable(Control control)
		{
			return control is ComboBox;
		}
	}
}
