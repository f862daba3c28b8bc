/*
 * ResourceFile loads a resource file's entries into three maps: string values by key, keys by
 * string value, and every key. A subclass's ReadResourceData override fills them. Reset empties
 * the maps, and the next call to StringByKey, KeysByString, AllKeys, FindStringKeys,
 * GetUniqueResourceKey or IsValid reloads them while holding the lock on syncObj. The class also
 * relates neutral and culture-specific files in one directory and works out a culture. That
 * culture comes from the file name, then the project's NeutralResourcesLanguageAttribute, then the
 * primary thread's UI culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using SydeLor.Annotations;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.Utils;

using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Impl.Caches2;
using JetBrains.Application;
using JetBrains.Util;
using JetBrains.UI.Application;

namespace SydeLor.RGreatEx.i18n
{
	/// <summary>
	/// Contains the common properties of resource files.
	/// </summary>
	public abstract class ResourceFile
	{
		#region ReSharper 3.1 tweaks

		/// <summary>
		/// Holds every key read, including keys of non-string entries, compared ordinally, so keys
		/// that differ only in case stay distinct here.
		/// </summary>
		[NotNull]
		readonly Dictionary<string, string> allKeys;

		/// <summary>
		/// Maps each string value to all keys that hold it, with ordinal matching.
		/// </summary>
		[NotNull]
		readonly OneToListMap<string, string> keysByString;

		/// <summary>
		/// Holds only string entries, with case-insensitive lookups.
		/// </summary>
		[NotNull]
		readonly Dictionary<string, string> stringByKey;

		/// <summary>
		/// Prefix for generated keys, as in "String1".
		/// </summary>
		public const string ResourceKeyStartName = "String";

		#endregion ReSharper 3.1 tweaks

		#region Variable declarations

		IProjectFile	projectFile;
		bool			isInitialized;
		object syncObj;

		#endregion

		#region Constructors

		protected ResourceFile([NotNull] IProjectFile projectFile)
		{
			// Reset, called below, locks on syncObj, so it must exist before Reset runs.
			syncObj = new object();
			if (projectFile == null)
			{
				throw new ArgumentNullException("projectFile");
			}

			this.stringByKey = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			this.allKeys = new Dictionary<string, string>(StringComparer.Ordinal);
			this.keysByString = new OneToListMap<string, string>(StringComparer.Ordinal);
			this.ProjectFile = projectFile;
			// Leaves IsInitialized false, so the first access to the data triggers a read.
			this.Reset();
		}

		#endregion

		#region Properties

		[NotNull]
		public IProjectFile ProjectFile
		{
			get
			{
				return this.projectFile;
			}
			private set
			{
				this.projectFile = value;
			}
		}

		public bool IsInitialized
		{
			get
			{
				return this.isInitialized;
			}
			private set
			{
				this.isInitialized = value;
			}
		}

		/// <summary>
		/// The lock covers only the load; the caller gets the internal dictionary itself, so it can
		/// lock SyncObject while it works on it.
		/// </summary>
		[NotNull]
		public Dictionary<string, string> StringByKey
		{
			get
			{
				lock (this.syncObj)
				{
					this.Initialize();
					return this.stringByKey;
				}
			}
		}

		[NotNull]
		public OneToListMap<string, string> KeysByString
		{
			get
			{
				lock (this.syncObj)
				{
					this.Initialize();
					return this.keysByString;
				}
			}
		}

		[NotNull]
		public Dictionary<string, string> AllKeys
		{
			get
			{
				lock (this.syncObj)
				{
					this.Initialize();
					return this.allKeys;
				}
			}
		}

		public string CustomTool
		{
			get
			{
				return CustomToolProperty.GetByProjectFile(this.ProjectFile);
			}
		}

		[NotNull]
		public object SyncObject
		{
			get
			{
				return this.syncObj;
			}
			private set
			{
				this.syncObj = value;
			}
		}

		/// <summary>
		/// True whenever ResourceFileUtil.GetCultureName returns a name for the file name without
		/// its extension.
		/// </summary>
		public bool IsCultureSpecific
		{
			get
			{
				return this.CultureName != null;
			}
		}

		[CanBeNull]
		public string CultureName
		{
			get
			{
				return ResourceFileUtil.GetCultureName(this.ProjectFile.Location.NameWithoutExtension);
			}
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Takes no lock of its own; every caller shown already holds syncObj.
		/// </summary>
		private void Initialize()
		{
			if (!this.IsInitialized)
			{
				this.ReadResourceData();
			}
		}
		#region ReSharper 3.1 tweaks

		public override string ToString()
		{
			// Path of this file relative to the root project's location.
			var relativePath = this.ProjectFile.Location.ConvertToRelativePath(
				this.ProjectFile.GetRootProject().Location);
			return relativePath.ToString();
		}

		#endregion ReSharper 3.1 tweaks

		#region ReSharper 3.2 tweaks

		/// <summary>
		/// IsInitialized is set in the finally block, so a failed read is logged and not retried on
		/// every access. The maps keep whatever the subclass added before the exception.
		/// </summary>
		public void ReadResourceData()
		{
			lock (this.SyncObject)
			{
				this.IsInitialized = false;
				try
				{
					this.Reset();
					this.ReadResourceData(this.stringByKey, this.keysByString, this.allKeys);
				}
				catch (Exception ex)
				{
					JetBrains.Util.Logger.LogExceptionSilently(ex);
				}
				finally
				{
					this.IsInitialized = true;
				}
			}
		}

		#endregion ReSharper 3.2 tweaks

		#region ReSharper 3.1 tweaks

		/// <summary>
		/// Resetting forces the next data access to read the file again.
		/// </summary>
		public void Reset()
		{
			lock (this.SyncObject)
			{
				this.stringByKey.Clear();
				this.allKeys.Clear();
				this.keysByString.Clear();
				this.IsInitialized = false;
			}
		}

		#endregion ReSharper 3.1 tweaks

		#region IsValid
		#region ReSharper 3.1 tweaks

		public bool IsValid()
		{
			if (this.ProjectFile.IsValid)
			{
				lock (this.SyncObject)
				{
					this.Initialize();
					// ReadResourceData always ends with the flag set, so this is true whenever the
					// project file is valid.
					return this.isInitialized;
				}
			}
			else
			{
				return false;
			}
		}

		#endregion ReSharper 3.1 tweaks


		#endregion IsValid
		#region GetUniqueResourceKey
		#region ReSharper 3.1 tweaks

		public string GetUniqueResourceKey()
		{
			lock (this.SyncObject)
			{
				// Checks against allKeys rather than StringByKey so keys of non-string entries are
				// not reused. Initialize runs first so the keys already in the file are loaded.
				this.Initialize();
				// Checks against allKeys rather than StringByKey, so keys of non-string entries
				// are not reused.
				return ResourceFile.GetUniqueResourceKey(
					obj => !this.allKeys.ContainsKey(obj));
			}
		}

		/// <summary>
		/// Tries String1, String2, … up to String99999 and returns the first key the predicate
		/// accepts, or null if it rejects them all. If String1 and String2 are taken, the result is
		/// "String3".
		/// </summary>
		public static string GetUniqueResourceKey(Predicate<string> predicate)
		{
			for (var i = 1; i < 100000; ++i)
			{
				var key = ResourceFile.ResourceKeyStartName + i;
				if (predicate(key))
				{
					return key;
				}
			}

			return null;
		}

		#endregion ReSharper 3.1 tweaks

		#endregion GetUniqueResourceKey
		#region FindStringKey
		#region ReSharper 3.1 tweaks

		public ICollection<string> FindStringKeys([NotNull] string value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			lock (this.SyncObject)
			{
				this.Initialize();
				// Value matching uses the map's ordinal comparer, so the search is case-sensitive.
				return this.keysByString[value];
			}
		}

		#endregion ReSharper 3.1 tweaks

		#endregion FindStringKey
		#region GetText
		#region ReSharper 3.1 tweaks

		/// <summary>
		/// Reads the text of the document the solution's DocumentManager holds for this project
		/// file.
		/// </summary>
		[NotNull]
		public virtual string GetText()
		{
			var solution = this.ProjectFile.GetSolution();
			var documentManager = DocumentManager.GetInstance(solution);
			var document = documentManager.GetDocument(this.ProjectFile);
			return document.GetText();
		}

		#endregion ReSharper 3.1 tweaks

		#endregion GetText
		#region GetName
		#region ReSharper 3.1 tweaks

		/// <summary>
		/// Returns the plain relative path when the given project shares this file's root project
		/// or has an item at this file's location. Otherwise the owning project's name is put in
		/// front, so "Core" and "Res\Strings.resx" give "Core\Res\Strings.resx".
		/// </summary>
		public string GetName([NotNull] IProject project)
		{
			if (project == null)
			{
				throw new ArgumentNullException("project");
			}

			var currentProject = this.ProjectFile.GetProject();
			if ((project.GetRootProject() == currentProject.GetRootProject()) ||
				(project.FindProjectItemByLocation(this.ProjectFile.Location) != null))
			{
				return this.ToString();
			}
			else
			{
				return System.IO.Path.Combine(currentProject.Name, this.ToString());
			}
		}

		#endregion ReSharper 3.1 tweaks


		#endregion GetName
		#region ReSharper 3.1 tweaks

		/// <summary>
		/// Indicates whether the specified <see cref="ResourceFile"/> has the same name as the the current,
		/// indicating that the specified resource file is a default version for the current one.
		/// </summary>
		/// <param name="resourceFile">The resource file.</param>
		/// <returns>
		///     <c>true</c> if... is culture specific for the specified resource file; otherwise, <c>false</c>.
		/// </returns>
		public bool IsCultureSpecificFor([NotNull] ResourceFile resourceFile)
		{
			if (resourceFile == null)
			{
				throw new ArgumentNullException("resourceFile");
			}

			// Matches only a different object in the same directory, with both project files
			// valid. This file's name without its culture part must then equal the other file's
			// name without extension, ignoring case.
			if ((resourceFile != this) &&
				resourceFile.ProjectFile.IsValid &&
				this.ProjectFile.IsValid &&
				(resourceFile.ProjectFile.Location.Directory ==
				this.ProjectFile.Location.Directory))
			{
				var nameWithoutCultureName =
					ResourceFileUtil.GetNameWithoutCultureName(this.ProjectFile);
				return nameWithoutCultureName.EqualsIgnoreCase(
					resourceFile.ProjectFile.Location.NameWithoutExtension);
			}

			return false;
		}

		/// <summary>
		/// Indicates whether the specified <see cref="ResourceFile"/> has a name that starts with the
		/// name of the current one, indicating that this file is the default version of the
		/// specified resource file.
		/// </summary>
		/// <param name="resourceFile">The resource file.</param>
		/// <returns>
		/// <c>true</c> if the current <see cref="ResourceFile"/> is the default version of
		/// the specified file; otherwise, <c>false</c>.
		/// </returns>
		public bool IsDefaultCultureFor(ResourceFile resourceFile)
		{
			if (resourceFile == null)
			{
				throw new ArgumentNullException("resourceFile");
			}

			// Swaps the roles: this file is the default when the other one is culture-specific for
			// it.
			return resourceFile.IsCultureSpecificFor(this);
		}

		public CultureInfo GetCultureInfo()
		{
			return GetCultureInfo(true);
		}

		public CultureInfo GetCultureInfo(bool silent)
		{
			// CultureInfo.GetCultureInfo throws for a name it does not know, so an unrecognised
			// culture name fails here rather than falling back.
			if (this.IsCultureSpecific && (this.CultureName != null))
			{
				return CultureInfo.GetCultureInfo(this.CultureName);
			}

			return this.GetDefualtCultureInfo(silent);
		}

		/// <summary>
		/// Reads the module attributes of the project's primary PSI module under a read lock. The
		/// first NeutralResourcesLanguageAttribute whose first positional argument is a constant
		/// string gives the culture. An invalid file, a null project or no usable attribute ends in
		/// the primary thread's UI culture.
		/// </summary>
		[NotNull]
		public CultureInfo GetDefualtCultureInfo(bool silent)
		{
			if (this.IsValid())
			{
				using (var readLockCookie = ReadLockCookie.Create())
				{
					var project = this.ProjectFile.GetProject();
					var clrTypeName = new CLRTypeName("System.Resources.NeutralResourcesLanguageAttribute");
					if (project != null)
					{
						var moduleAttributes = CacheManagerEx.GetInstance(project.GetSolution()).
							GetModuleAttributes(
								PsiModuleManager.GetInstance(project.GetSolution()).
								GetPrimaryPsiModule(project));
						foreach (var attributeInstance in
							moduleAttributes.GetAttributeInstances(clrTypeName))
						{
							// Attribute instances without positional arguments give no culture
							// name and are skipped.
							if (attributeInstance.PositionParameterCount == 0)
							{
								continue;
							}

							var attributeValue = attributeInstance.PositionParameter(0);
							if (attributeValue.IsConstant && attributeValue.ConstantValue.IsString())
							{
								return CultureInfo.GetCultureInfo(
									(string)attributeValue.ConstantValue.Value);
							}
						}

						// The notice appears only when the project was found but no usable
						// attribute was, and only when the caller did not ask for silence.
						if (!silent)
						{
							MessageBox.ShowInfo(
								SR.AttributeNotAppliedFormat(clrTypeName.ClrName, project.Name),
								"RGreatEx");
						}
					}
				}
			}

			return Shell.Instance.PrimaryThread.CurrentUICulture;
		}

		#endregion ReSharper 3.1 tweaks

		#region Abstract members

		[CanBeNull]
		public abstract IProjectFile GetGeneratedCodeFile();

		/// <summary>
		/// Implementations add entries to the three maps passed in, which Reset has already
		/// emptied.
		/// </summary>
		protected abstract void ReadResourceData(
			Dictionary<string, string> stringsByKey,
			OneToListMap<string, string> keysByString,
			Dictionary<string, string> allKeys);

		#endregion

		#endregion Methods
	}
}
