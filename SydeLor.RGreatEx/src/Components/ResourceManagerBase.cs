namespace SydeLor.RGreatEx.Components
{
	using System;
	using System.Collections.Generic;

	using JetBrains.ProjectModel;
	using JetBrains.ReSharper.Editor;
	using JetBrains.ReSharper.Psi.Tree;
	using JetBrains.Shell;
	using JetBrains.Util;
	using JetBrains.VSAddin.ProjectModel;

	using SydeLor.RGreatEx.Resources;
	using SydeLor.RGreatEx.i18n;
	using SydeLor.RGreatEx.Utils;
	using SydeLor.RGreatEx.Utils.Visitors;

	using Action = JetBrains.Shell.Action;


	/// <summary>
	/// Менеджер ресурсов верхнего уровня - поддерживает работу с
	/// ресурсами проекта.
	/// </summary>
	internal abstract class ResourceManagerBase : ResourceManager
	{
		#region Fields

		/// <summary>
		/// Коллекция зарегистрированных провайдеров ресурсов.
		/// </summary>
		protected readonly List<ResourceProvider> resourceProviders = new List<ResourceProvider>();

		/// <summary>
		/// Коллекция фабрик, регистрирующих провайдеры.
		/// </summary>
		protected readonly List<ResourceProviderFactory> providerFactories = new List<ResourceProviderFactory>();

		/// <summary>
		/// Коллекция доступных для данного менеджера ресурсных файлов.
		/// </summary>
		protected readonly HashSet<ResourceFile> resourceFiles = new HashSet<ResourceFile>();
		#endregion


		#region Constructors

		/// <summary>
		/// Конструктор верхнего уровня - принимает в качестве аргумента
		/// тот проект, с которым должен работать менеджер ресурсов.
		/// </summary>
		/// <param name="project"></param>
		public ResourceManagerBase(IProject project) : base(project)
		{
		}

		#endregion


		#region Properties

		/// <summary>
		/// Получает невиртуализованную коллекцию ресурсных файлов.
		/// </summary>
		public override HashSet<ResourceFile> ResourceFiles
		{
			get
			{
				// Returns a copy taken under the lock, so callers can enumerate it while event
				// handlers add or remove files.
				lock (SyncRoot)
					return new HashSet<ResourceFile>(resourceFiles);
			}
		}


		/// <summary>
		/// Получает невиртуализованную коллекцию провайдеров ресурсов.
		/// </summary>
		public override ICollection<ResourceProvider> ResourceProviders
		{
			get
			{
				// The read-only wrapper is a view over the live list, not a copy; a later
				// RegisterResourceProviders or Clear changes what the caller sees.
				lock (SyncRoot)
					return resourceProviders.AsReadOnly();
			}
		}


		/// <summary>
		/// Получает или задаёт последний выбранный в данном проекте
		/// ресурсный файл.
		/// </summary>
		public override ResourceFile LastSelectedResourceFile
		{
			get
			{
				ProjectSettingsTable table = ProjectSettingsTable.GetInstance(Project);
				// The stored value is the project file's persistent ID, or an empty string when
				// nothing was selected, and it is resolved back to a currently registered file.
				return table != null ? FindAvailableResourceFile(table.GetString(LAST_SELECTED_RESOURCE_FILE, string.Empty)) : null;
			}
			set
			{
				ProjectSettingsTable table = ProjectSettingsTable.GetInstance(Project);
				if (table != null)
					table.SetString(LAST_SELECTED_RESOURCE_FILE, value != null ? value.ProjectFile.GetPersistentID() : string.Empty);
			}
		}


		/// <summary>
		/// Получает менеджера документов решения.
		/// </summary>
		public override DocumentManager DocumentManager
		{
			get
			{
				return DocumentManager.GetInstance(Project.GetSolution());
			}
		}


		/// <summary>
		/// Возвращает проект, к которому относится WebSite
		/// </summary>
		public override IProject WebSiteProject
		{
			get { return Project; }
		}

		#endregion


		#region Methods

		#region Event handlers

		/// <summary>
		/// Обработчик события срабатывает после открытия проекта.
		/// При этом происходит регистрация ресурсных провайдеров
		/// и поиск всех поддерживаемых файлов в проекте, после чего
		/// файлы регистрируются.
		/// </summary>
		protected override void OnAfterProjectOpened()
		{
			using (new LogCookie(string.Format("[RM] {0} {1}", Project.Name, "ProjectOpened")))
			{
				RegisterResourceProviders();
				// Providers must be registered first: FindAllSupportedResources asks them which
				// files are supported and builds the resource files.
				FindAllSupportedResources();

				ChangeManager.Instance.Changed += OnChanged;
				// Subscriptions come after the initial scan, so change events only update a
				// populated set.
				ProjectModelSynchronizer.GetInstance(Project.GetSolution()).AddProjectModelEventHandler(Project, this);
			}
		}


		/// <summary>
		/// Обработчик события закрытия проекта. Здесь производится
		/// отписка от обработчиков события Changed и просмотра проекта.
		/// </summary>
		protected override void OnBeforeProjectClosed()
		{
			using (new LogCookie(string.Format("[RM] {0} {1}", Project.Name, "ProjectClosed")))
			{
				// Unsubscribes before Clear, so no change event arrives while the providers list
				// is empty.
				ChangeManager.Instance.Changed -= OnChanged;
				ProjectModelSynchronizer.GetInstance(Project.GetSolution()).RemoveProjectModelEventHandler(this);

				Clear();
			}
		}

		protected override void OnDispose()
		{
			Logger.LogMessage("[RM] {0} {1}", Project.Name, "Dispose");
		}

		#endregion


		#region IProjectModelEventHandler
		
		/// <summary>
		/// О событии добавления файла в проект
		/// </summary>
		protected internal override void ItemAdded(IProjectItem item)
		{
			Assertion.IsNotNull(item, "item");

			using (new LogCookie(string.Format("[RM] {0} {1}", Project.Name, "ItemAdded")))
			{
				IProject project = item.GetProject();
				if (project != null)
				{
					// The item may belong to another project; that project's manager gets the
					// event as well as this one.
					ResourceManager addiction = ResourceManager.GetInstance(project);
					if (IsOtherManager(addiction))
						addiction.ItemAdded(item);
				}


				// A generated file, such as a designer file, maps to the resource file it depends
				// upon, so its change re-registers that resource file.
				IProjectFile file = GetResourcePerojectFile(item);
				if (file != null && IsSupportedResource(file))
				{
					lock (SyncRoot)
					{
						Logger.LogMessage(file.Location.FullPath);

						// Any existing entry for the same file is replaced, so adding a file twice
						// leaves one entry.
						ResourceFile oldFile = FindAvailableResourceFile(file);
						if (oldFile != null)
							resourceFiles.Remove(oldFile);

						ResourceFile newFile = CreateResourceFile(file);
						if (newFile != null)
							resourceFiles.Add(newFile);
					}
				}
			}
		}


		/// <summary>
		/// О событии удаления файла из проекта
		/// </summary>
		protected internal override void ItemRemoved(IProjectItem item)
		{
			Assertion.IsNotNull(item, "item");

			using (new LogCookie(string.Format("[RM] {0} {1}", Project.Name, "ItemRemoved")))
			{
				IProject project = item.GetProject();
				if (project != null)
				{
					ResourceManager addiction = ResourceManager.GetInstance(project);
					if (IsOtherManager(addiction))
						addiction.ItemRemoved(item);
				}


				IProjectFile file = item as IProjectFile;
				if (file != null && IsSupportedResource(file))
				{
					// The lookup runs outside the lock; only the removal is locked.
					ResourceFile resourceFile = FindAvailableResourceFile(item);
					if (resourceFile != null)
					{
						lock (SyncRoot)
						{
							Logger.LogMessage(item.Location.FullPath);
							resourceFiles.Remove(resourceFile);
						}
					}
				}
			}
		}


		/// <summary>
		/// О событии перемещения или переименования файла в проекте
		/// </summary>
		protected internal override void ItemMovedOrRenamed(IProjectItem item, string newName, IProjectFolder newParentFolder)
		{
			Assertion.IsNotNull(item, "item");

			using (new LogCookie(string.Format("[RM] {0} {1}", Project.Name, "ItemMovedOrRenamed")))
			{
				IProject project = item.GetProject();
				if (project != null)
				{
					ResourceManager addiction = ResourceManager.GetInstance(project);
					if (IsOtherManager(addiction))
						addiction.ItemMovedOrRenamed(item, newName, newParentFolder);
				}

				IProjectFile file = item as IProjectFile;
				if (file != null && IsSupportedResource(file))
				{
					// A rename only logs the path here; the registered ResourceFile is neither
					// replaced nor re-created.
					ResourceFile resourceFile = FindAvailableResourceFile(item);
					if (resourceFile != null)
					{
						lock (SyncRoot)
						{
							Logger.LogMessage(item.Location.FullPath);
						}
					}
				}
			}
		}


		/// <summary>
		/// О событии изменения файла в проекте
		/// </summary>
		protected internal override void ItemChanged(IProjectFile item)
		{
			Assertion.IsNotNull(item, "item");

			using (new LogCookie(string.Format("[RM]:: {0} {1}", Project.Name, "ItemChanged")))
			{
				IProject project = item.GetProject();
				if (project != null)
				{
					ResourceManager addiction = ResourceManager.GetInstance(project);

					if (IsOtherManager(addiction))
						addiction.ItemChanged(item);
				}

				ResourceFile resorceFile;

				// For a file that is not itself a resource, the file it depends upon is looked up
				// instead, so editing a dependent file refreshes its resource file.
				if (!IsSupportedResource(item))
				{
					IProjectFile childProjectFile = DependsUponRelationship.GetDependsUponItemForItem(item);
					resorceFile = FindAvailableResourceFile(childProjectFile);
				}
				else
				{
					resorceFile = FindAvailableResourceFile(item);
				}

				if (resorceFile != null)
				{
					Logger.LogMessage(resorceFile.ProjectFile.Location.FullPath);

					lock (SyncRoot)
					{
						// The entry is rebuilt from the project file so it reflects the new
						// contents; if no provider can create it, it stays removed.
						resourceFiles.Remove(resorceFile);

						var newFile = CreateResourceFile(resorceFile.ProjectFile);
						if (newFile != null)
							resourceFiles.Add(newFile);

						// Highlightings across the solution are refreshed so warnings reflect the
						// changed resources.
						PsiUtil.RefreshHighlightings(Project.GetSolution());
					}
				}
			}
		}


		/// <summary>
		/// Определяет, что указанный менеджер не моего проекта
		/// </summary>
		/// <param name="resourceManager">Проверяемый менеджер</param>
		/// <returns>Истина, если у менеджера другой проект</returns>
		private bool IsOtherManager(ResourceManager resourceManager)
		{
			// False when the manager or its project is null, or when it manages this same project,
			// which keeps an event from being forwarded back to this manager.
			return resourceManager != null && Assertion.IsAllNotNull(resourceManager, resourceManager.Project) && !Equals(resourceManager.Project, Project);
		}
		#endregion


		#region Public

		/// <summary>
		/// Проверяет, является ли файл поддерживаемым. Проверка производится всеми
		/// зарегистрированными ресурсными провайдерами.
		/// </summary>
		/// <param name="file">Файл, который нужно проверить.</param>
		/// <returns>Истина, если у кого-то зарегистрированного ресурсного провайдера файл
		/// поддерживается.</returns>
		public override bool IsSupportedResource(IProjectFile file)
		{
			// The first provider that supports the file decides; an empty provider list means
			// nothing is supported.
			lock (SyncRoot)
				foreach (ResourceProvider provider in resourceProviders)
					if (provider.IsSupported(file))
						return true;
			return false;
		}


		/// <summary>
		/// Создаёт новый ресурсный файл. Проверка производится всеми
		/// зарегистрированными ресурсными провайдерами.
		/// </summary>
		/// <param name="file">Файл проекта, из которого следует создать
		/// ресурсный файл.</param>
		/// <returns>Созданный ресурсный файл или null. При этом файл не проверяется
		/// на то, зарегистрирован он в менеджере ресурсов или нет.</returns>
		public override ResourceFile CreateResourceFile(IProjectFile file)
		{
			lock (SyncRoot)
				foreach (ResourceProvider provider in resourceProviders)
					{
						// Providers are tried in registration order and the first non-null result
						// wins.
						ResourceFile resourceFile = provider.CreateResourceFile(file);
						if (resourceFile != null)
							return resourceFile;
					}
			return null;
		}


		/// <summary>
		/// Получает ресурсный провайдер по ресурсному файлу.
		/// </summary>
		/// <param name="resourceFile">Ресурсный файл.</param>
		/// <returns>Ресурсный провайдер или NULL ресурсный провайдер.
		/// Ни в коем случае не возвращает null.</returns>
		public override ResourceProvider GetResourceProvider(ResourceFile resourceFile)
		{
			// Unlike the other lookups, this one does not take SyncRoot.
			foreach (ResourceProvider provider in resourceProviders)
				if (provider.IsSupported(resourceFile.ProjectFile))
					return provider;
			return ResourceProvider.Null;
		}


		/// <summary>
		/// Получает ресурсный кодопровайдер по ресурсному файлу.
		/// </summary>
		/// <param name="resourceFile">Ресурсный файл.</param>
		/// <returns>Ресурсный кодопровайдер или NULL кодопровайдер.
		/// Ни в коем случае не возвращает null.</returns>
		public override ResourceCodeProvider GetCodeProvider(ResourceFile resourceFile)
		{
			Assertion.IsNotNull(resourceFile, "resourceFile");

			foreach (ResourceProvider provider in resourceProviders)
				if (provider.IsSupported(resourceFile.ProjectFile))
					foreach (ResourceCodeProvider codeProvider in provider.CodeProviders)
						if (codeProvider.Supported(resourceFile))
							return codeProvider;
			return ResourceCodeProvider.NULL;
		}


		/// <summary>
		/// Проверяет, можно ли получить код для переданной строки или коллекции
		/// строк, зная тот ресурсный файл, в котором поиск производится.
		/// </summary>
		/// <param name="resourceFile">Ресурсный файл.</param>
		/// <param name="strings">Строка или коллекция строк.</param>
		/// <returns>Истина если код может быть получен, ложь, если нет.</returns>
		public override bool CanGetCode(ResourceFile resourceFile, params IExpression[] strings)
		{
			bool isCan = false;
			foreach (ResourceProvider provider in resourceProviders)
				isCan = isCan || provider.CanGetCodeForStrings(resourceFile, strings);
			return isCan;
		}
		#endregion


		#region Private

		/// <summary>
		/// Обработчик изменения любого элемента решения
		/// </summary>
		/// <param name="sender">Подписчик события</param>
		/// <param name="arguments">Аргументы события</param>
		protected void OnChanged(object sender, ChangeEventArgs arguments)
		{
			IDocumentChange docChange = arguments.ChangeMap.GetChange(DocumentManager.ChangeProvider) as IDocumentChange;

			if (docChange == null)
				return;

			ChangeManager manager = ChangeManager.Instance;

			foreach (var document in docChange.ChangedDocuments)
			{
				Action action = null;
				Action postAction = null;

				var projectFile = DocumentManager.GetProjectFile(document);
				// Only documents whose root project is this project are handled; documents of
				// other projects are skipped.
				if (projectFile == null || (PsiUtil.GetRootProject(projectFile.GetProject()) != Project))
					continue;

				// Inside a running command the refresh is deferred until just before the command
				// ends, and inside a change it runs after the change, so resources are not rebuilt
				// mid-edit.
				if (CommandProcessor.Instance.IsExecutingCommand)
				{
					CommandProcessor.Instance.ExecuteBeforeCurrentCommandFinished(action ?? (action = () =>
					{
						string commandName = CommandProcessor.Instance.CurrentCommand.Name;

						using (new LogCookie(string.Format("[RM]:: {0} {1}", commandName, "ExecuteBeforeCurrentCommandFinished")))
							ItemChanged(projectFile);
					}));
				}
				else if (manager.IsInChange)
				{
					manager.ExecuteAfterChange(postAction ?? (postAction = () =>
					{
						using (new LogCookie(string.Format("[RM]:: {0} {1}", DocumentManager.GetProjectFile(document).GetPresentableProjectPath(), "ExecuteAfterChange")))
							ItemChanged(projectFile);
					}));
				}
				else
				{
					ItemChanged(projectFile);
				}
			}
		}


		/// <summary>
		/// Регистрация ресурсных провайдеров
		/// </summary>
		protected void RegisterResourceProviders()
		{
			lock (SyncRoot)
			{
				resourceProviders.Clear();
				ISolution solution = Project.GetSolution();
				if (solution != null)
				{
					foreach (ResourceProviderFactory providerFactory in providerFactories)
					{
						ResourceProvider provider = providerFactory.Create(Project);
						// Null and Null-provider results are dropped, so only real providers are
						// checked.
						if (provider != null && provider != ResourceProvider.Null)
							resourceProviders.Add(provider);
					}
				}
				else
					resourceProviders.Add(ResourceProvider.Null);
			}
		}


		/// <summary>
		/// Очистка менеджера ресурсов.
		/// </summary>
		private void Clear()
		{
			lock (SyncRoot)
			{
				resourceFiles.Clear();
				resourceProviders.Clear();
			}
		}


		/// <summary>
		/// Находит все поддерживаемые ресурсные файлы в проекте и ищет
		/// для них соответствующие ресурсные файлы.
		/// </summary>
		protected void FindAllSupportedResources()
		{
			lock (SyncRoot)
			{
				// The set is rebuilt from scratch, so calling this again does not leave stale
				// entries.
				resourceFiles.Clear();
				foreach (IProjectFile file in FindAllSupportedFiles())
				{
					ResourceFile resourceFile = CreateResourceFile(file);
					if (resourceFile != null)
					{
						Logger.LogMessage(resourceFile.ProjectFile.Location.FullPath);
						resourceFiles.Add(resourceFile);
					}
				}
			}
		}


		/// <summary>
		/// Ищет поддерживаемые файлы в проекте и возвращает коллекцию
		/// найденных ресурсных файлов.
		/// </summary>
		/// <returns>Коллекция найденных поддерживаемых по ресурсным
		/// провайдерам файлов.</returns>
		private IEnumerable<IProjectFile> FindAllSupportedFiles()
		{
			ProjectFilesSearcher visitor = new ProjectFilesSearcher(IsSupportedResource);
			Project.Accept(visitor);
			return visitor.Files;
		}


		/// <summary>
		/// Проверяет, является ли файл ресурсным либо генерируемым из ресурсного
		/// (например, файлы дизайнера), и возвращает соответствующий
		/// ресурсный файл (его "отцовский" файл в обоих случаях).
		/// </summary>
		/// <param name="item">Файл.</param>
		/// <returns>Ресурсный файл или null, если файл не является ресурсным.</returns>
		private IProjectFile GetResourcePerojectFile(IProjectItem item)
		{
			IProjectFile file = item as IProjectFile;
			if (file != null)
			{
				if (IsSupportedResource(file))
					return file;
				else if (PsiUtil.IsFileGenerated(file))
					return DependsUponRelationship.GetDependsUponItemForItem(file);
			}
			return null;
		}
		#endregion

		#endregion
	}
}
