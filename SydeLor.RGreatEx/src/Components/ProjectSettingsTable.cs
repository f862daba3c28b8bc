/*
 * Holds settings for one project. Projects without this component share a single static default
 * table. Writes that go through SetString raise ContentsChanged.
 */
namespace SydeLor.RGreatEx.Components
{
	using JetBrains.ComponentModel;
	using JetBrains.ProjectModel;
	using JetBrains.Shell;


	/// <summary>
	/// Таблица настроек для проекта.
	/// </summary>
	[ProjectComponentInterface(ProgramConfigurations.ALL, ProjectKind.REGULAR_PROJECT | ProjectKind.WEB_SITE)]
	[ProjectComponentImplementation]
	public class ProjectSettingsTable : SettingsTableBase, IXmlExternalizableProjectComponent
	{
		/// <summary>
		/// Возвращает настройки для заданного проекта
		/// </summary>
		/// <param name="project">Проект</param>
		/// <returns>Таблица настроек для заданного проекта</returns>
		public static ProjectSettingsTable GetInstance(IProject project)
		{
			// If the project has no registered component, the call falls through to Default.
			// Values written there are then shared by every such project.
			ProjectSettingsTable settings = project.GetComponent<ProjectSettingsTable>();

			if (settings != null)
				return settings;

			return Default;
		}


		public override XmlExternalizationScope Scope
		{
			// Its contents are stored with the workspace settings.
			get { return XmlExternalizationScope.WorkspaceSettings; }
		}


		public event ComponentEventHandler ContentsChanged;


		void IProjectComponent.AfterProjectOpened()
		{
		}


		void IProjectComponent.BeforeProjectClosed()
		{
		}


		protected void OnContentsChanged()
		{
			if (ContentsChanged != null)
				ContentsChanged(this);
		}


		/// <summary>
		/// This hides the base method instead of overriding it. ContentsChanged fires only when the
		/// call is made through a ProjectSettingsTable reference.
		/// </summary>
		public new void SetString(string settingName, string value)
		{
			base.SetString(settingName, value);
			OnContentsChanged();
		}


		public static readonly ProjectSettingsTable Default = new ProjectSettingsTable();
	}
}
