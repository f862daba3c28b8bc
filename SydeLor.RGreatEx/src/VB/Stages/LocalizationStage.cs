/*
 * Daemon stage for VB that runs after the file structure collector and creates a localization
 * process for supported files. Unsupported files get null, so no process runs.
 */
namespace SydeLor.RGreatEx.VB.Stages
{
	using JetBrains.ReSharper.Daemon;
	using JetBrains.ReSharper.Daemon.VB.Stages;
	using JetBrains.ProjectModel;

	using SydeLor.RGreatEx.VB.Stages.Processes;


	/// <summary>
	/// Создает <see cref="LocalizationStageProcess"/> необходимую для локализации
	/// </summary>
	[DaemonStage(StagesBefore = new[] { typeof(FileStructureCollectorStage) }, RunForInvisibleDocument = false)]
	internal class LocalizationStage : VBDaemonStageBase
	{
		public override IDaemonStageProcess CreateProcess(IDaemonProcess process)
		{
			if (!IsSupported(process.ProjectFile))
				return null;

			return new LocalizationStageProcess(process);
		}


		public override ErrorStripeRequest NeedsErrorStripe(IProjectFile projectFile)
		{
			// Asks for both the error stripe and error marks for every file, whether or not it is
			// supported.
			return ErrorStripeRequest.STRIPE_AND_ERRORS;
		}
	}
}
