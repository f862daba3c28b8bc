/*
 * At shell start-up, registers a combo box listener provider with the control listener factory so
 * that its validation code can track combo boxes.
 */
namespace SydeLor.RGreatEx.Components
{
	using JetBrains.CommonControls.Validation;
	using JetBrains.ComponentModel;
	using JetBrains.Shell;

	using SydeLor.RGreatEx.Validators;


	[ShellComponentImplementation]
	[ShellComponentInterface(ProgramConfigurations.ALL)]
	sealed class ControlListenerRegistrator : IShellComponent
	{
		public void Init()
		{
			ControlListenerFactory.RegisterProvider(new ComboBoxListenerProvider());	
		}


		public void Dispose(){}
	}
}
