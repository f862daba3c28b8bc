namespace SydeLor.RGreatEx.Components
{
	using JetBrains.ComponentModel;
	using JetBrains.ProjectModel;
	

	using SydeLor.RGreatEx.i18n.XmlResource;


	/// <summary>
	/// Класс, отвечающий за контроль над ресурсами проекта.
	/// </summary>
	[ProjectComponentInterface(ProgramConfigurations.ALL, ProjectKind.REGULAR_PROJECT)]
	[ProjectComponentImplementation(ProgramConfigurations.ALL)]
	internal class ProjectResourceManager : ResourceManagerBase
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="project">Проект, в котором будут отслеживаться ресурсные файлы.</param>
		public ProjectResourceManager(IProject project)
			: base(project)
		{
			// Only the ResX factory is registered, so RegisterResourceProviders creates providers
			// from it alone.
			providerFactories.Add(new ResxFileProviderFactory());
		}
	}
}
