/*
 * Caches the key/value entries of one project resource file in three lookup tables, which are
 * filled lazily by a read that subclasses supply. Each public table accessor takes the shared lock
 * and calls Initialize, which rereads when no load has succeeded yet or when the file's on-disk
 * write time differs from the time the project model recorded. Only then does the accessor return
 * the live table. ReadResourceData clears the tables through Reset, which bumps Version, and then
 * refills them. A failed read is logged and leaves the file uninitialized, so the next access
 * tries again. Unique key generation, display names and editor text retrieval all build on this
 * cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Editor;
using JetBrains.Text;
using JetBrains.Util;
using JetBrains.Util.DataStructures;
using JetBrains.Threading;
using SydeLor.RGreatEx.Utils;

namespace SydeLor.RGreatEx.Resources
{
  public abstract class ResourceFile
  {
    /// <summary>
    /// Prefix for generated keys: GetUniqueResourceKey appends 1, 2, and so on, giving "String1",
    /// "String2".
    /// </summary>
    public const string ResourceKeyStartName = "String";

    private readonly string customTool;

    private readonly IProjectFile projectFile_;

    private bool isInitialized_;

    /// <summary>
    /// Case-insensitive (see constructor), so "Title" and "title" are the same key. Only the
    /// subclass's ReadResourceData overload puts entries into these tables.
    /// </summary>
    private readonly Dictionary<string, string> allKeys_;
    private readonly OneToListMap<string, string> keysByString_;
    private readonly Dictionary<string, string> stringByKey_;
    /// <summary>
    /// Guards the three tables and isInitialized_. It is exposed through SyncObject so callers can
    /// hold it across several lookups, as SmartSuggestionsCreator.GetUniqueName does.
    /// </summary>
    private readonly object syncObject = new object();

    /// <summary>
    /// Incremented on every Reset, including the one at the start of each reread, so a changed
    /// value means the tables were cleared or rebuilt.
    /// </summary>
    private long version = 0;


    protected ResourceFile(IProjectFile projectFile)
    {
      Assertion.IsNotNull(projectFile, "projectFile");

      stringByKey_ = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
      allKeys_ = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
      keysByString_ = new OneToListMap<string, string>();
      projectFile_ = projectFile;

      customTool = CustomToolProperty.GetByProjectFile(projectFile);

      // Empties the new tables and makes Version start at 1; nothing is read until the first
      // accessor runs.
      Reset();
    }

    public IProjectFile ProjectFile
    {
      get { return projectFile_; }
    }

    public bool IsInitialized
    {
      get { return isInitialized_; }
    }

    /// <summary>
    /// Returns the live dictionary, not a copy, and the lock covers only the fetch. Callers that
    /// iterate it or combine several lookups need to hold SyncObject themselves.
    /// </summary>
    public Dictionary<string, string> StringByKey
    {
      get
      {
        lock (SyncObject)
        {
          Initialize();
          return stringByKey_;
        }
      }
    }

    public OneToListMap<string, string> KeysByString
    {
      get
      {
        lock (SyncObject)
        {
          Initialize();
          return keysByString_;
        }
      }
    }

    public Dictionary<string, string> AllKeys
    {
      get
      {
        lock (SyncObject)
        {
          Initialize();
          return allKeys_;
        }
      }
    }

    /// <summary>
    /// Every caller here already holds SyncObject. IsChanged queries the file system on each call,
    /// so every accessor touches the disk even when the cache is valid.
    /// </summary>
    private void Initialize()
    {
      if (!IsInitialized || IsChanged)
        ReadResourceData();
    }

    public string CustomTool
    {
      get { return customTool; }
    }

    public bool IsChanged
    {
      get
      {
        DateTime lastTime = File.GetLastWriteTime(ProjectFile.Location.FullPath);
        // Any difference, earlier or later, counts as a change and forces a reread.
        return lastTime != ProjectFile.LastWriteTime;
      }
    }

    public long Version
    {
      get { return version; }
    }

    public object SyncObject
    {
      get { return syncObject; }
    }

    public override string ToString()
    {
      // The path is relative to the root project's location; GetName uses it as the display name.
      FileSystemPath path = ProjectFile.Location.ConvertToRelativePath(
        PsiUtil.GetRootProject(ProjectFile).Location);

      return path.ToString();
    }
    

    public abstract IProjectFile GetGeneratedCodeFile();

    public void ReadResourceData()
    {
      lock (SyncObject)
      {
        // Cleared before the try so that a read that throws leaves the file marked uninitialized.
        isInitialized_ = false;

        try
        {
          Reset();
          ReadResourceData(stringByKey_, keysByString_, allKeys_);
          isInitialized_ = true;
        }
        catch (Exception exception)
        {
          isInitialized_ = false;
          // The exception is swallowed; it surfaces only as IsValid returning false and as empty
          // tables.
          Logger.LogExceptionSilently(exception);
        }
      }
    }

    /// <summary>
    /// Receives the cached tables themselves, already cleared by Reset, and must fill them in
    /// place.
    /// </summary>
    protected abstract void ReadResourceData(
      Dictionary<string, string> stringsByKey,
      OneToListMap<string, string> keysByString,
      Dictionary<string, string> allKeys);

    public void Reset()
    {
      lock (SyncObject)
      {
        stringByKey_.Clear();
        allKeys_.Clear();
        keysByString_.Clear();
        isInitialized_ = false;
        version++;
      }
    }

    /// <summary>
    /// Triggers a load if one is needed and reports whether the load succeeded.
    /// </summary>
    public bool IsValid()
    {
      lock (SyncObject)
      {
        Initialize();
        return isInitialized_;
      }
    }


    /// <summary>
    /// Returns the first "StringN" absent from AllKeys, compared case-insensitively. For example,
    /// with String1 and string2 present, the result is String3.
    /// </summary>
    public string GetUniqueResourceKey()
    {
      string key;
      lock (SyncObject)
      {
        Initialize();
        key = GetUniqueResourceKey(delegate(string obj)
        {
          return !allKeys_.ContainsKey(obj);
        });
      }
      return key;
    }

    /// <summary>
    /// Tries String1 through String99999 in order and returns null if the predicate rejects all of
    /// them.
    /// </summary>
    public static string GetUniqueResourceKey(Predicate<string> predicate)
    {
      for (int i = 1; i < 100000; i++)
      {
        string key = string.Format("{0}{1}", ResourceKeyStartName, i);
        if (predicate.Invoke(key))
          return key;
      }
      return null;
    }

    /// <summary>
    /// Reads the cache, loading the file first if needed.
    /// </summary>
    public ICollection<string> FindStringKeys(string value)
    {
      lock (SyncObject)
      {
        Initialize();
        return keysByString_[value];
      }
    }

    public virtual string GetText()
    {
      // The text comes from the solution's document manager rather than straight from disk;
      // subclasses may override this.
      DocumentManager documentManager = DocumentManager.GetInstance(this.ProjectFile.GetSolution());

      JetBrains.ReSharper.Editor.IDocument document = documentManager.GetDocument(this.ProjectFile);
      return document.GetText();
    }

    public string GetName(IProject project)
    {
      Assertion.IsNotNull(project, "project");

      IProject parent = ProjectFile.GetProject();

      // The plain relative path is returned when both projects share a root project, or when the
      // given project already contains an item at this file's location.
      if (PsiUtil.GetRootProject(project) == PsiUtil.GetRootProject(parent) || project.FindProjectItemByLocation(ProjectFile.Location) != null)
        return ToString();

      // Otherwise the owning project's name is prefixed, giving a result such as "OwnerProject\"
      // followed by the relative path.
      return string.Format("{0}\\{1}", parent.Name, this);
    }
  }
}
