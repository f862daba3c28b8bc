// Stand-in for the host's API: JetBrains.Application, Shell, ComponentModel and Threading,
// written from the plug-in's calls only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using System.Xml;
using JetBrains.ComponentModel;
using JetBrains.DataFlow;

namespace JetBrains.Application
{
  /// <summary>The host's shell: its components, locks and primary thread (one thread here, locks are no-ops).</summary>
  public class Shell
  {
    private static readonly Shell instance = new Shell();
    private readonly Dictionary<Type, object> components = new Dictionary<Type, object>();

    public static Shell Instance { get { return instance; } }

    public Shell()
    {
      PrimaryThread = Thread.CurrentThread;
      Invocator = new ShellInvocator();
      PrimaryDispatcher = new ShellDispatcher();
    }

    /// <summary>Registers a component under its type (the host's container does this at start).</summary>
    public void RegisterComponent(object component)
    {
      for (Type type = component.GetType(); type != null && type != typeof (object); type = type.BaseType)
        components[type] = component;
    }

    public IEnumerable<object> Components { get { return components.Values; } }

    public T GetComponent<T>() where T : class
    {
      object component;
      if (components.TryGetValue(typeof (T), out component)) return (T) component;
      foreach (object value in components.Values)
        if (value is T) return (T) value;
      return null;
    }

    public Shell Locks { get { return this; } }
    public bool IsWriteAccessAllowed { get { return true; } }
    public bool IsWriteLockHeld { get { return true; } }
    public bool IsReadLockHeld { get { return true; } }
    public void AcquireReadLock() { }
    public void ReleaseReadLock() { }
    public void AssertReadAccessAllowed() { }
    public void AssertIsPrimaryThread() { }
    public Thread PrimaryThread { get; private set; }
    public ShellInvocator Invocator { get; private set; }
    public ShellDispatcher PrimaryDispatcher { get; private set; }

    public class ShellInvocator
    {
      public void ExecuteOrQueueReadLock(string name, System.Action action) { action(); }
    }

    /// <summary>Runs the action on the primary thread (this one); in batch mode a window is not shown but printed.</summary>
    public class ShellDispatcher
    {
      public void Invoke(string name, System.Action action)
      {
        if (JetBrains.UI.Shell.WindowUtil.BatchMode && name.StartsWith("Show ")) Console.WriteLine("[dialog] {0} (batch mode: not shown)", name.Substring(5));
        else action();
      }
    }
  }

  public static class ReadLockCookie
  {
    public static IDisposable Create() { return new WriteLockCookie(); }
  }

  public class WriteLockCookie : IDisposable
  {
    public static WriteLockCookie Create() { return new WriteLockCookie(); }
    public void Dispose() { }
  }

  /// <summary>The host's global settings: one XML file in the settings folder (see SettingsStore).</summary>
  public class GlobalSettingsTable
  {
    private static readonly GlobalSettingsTable instance = new GlobalSettingsTable();
    public static GlobalSettingsTable Instance { get { return instance; } }

    public bool GetBoolean(string name, bool defaultValue) { string value = GetString(name, null); return value == null ? defaultValue : bool.Parse(value); }
    public void SetBoolean(string name, bool value) { SetString(name, value.ToString()); }
    public int GetInteger(string name, int defaultValue) { string value = GetString(name, null); return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture); }
    public void SetInteger(string name, int value) { SetString(name, value.ToString(CultureInfo.InvariantCulture)); }
    public string GetString(string name, string defaultValue) { return SettingsStore.Get("global", name) ?? defaultValue; }
    public void SetString(string name, string value) { SettingsStore.Set("global", name, value); }
    /// <summary>
    /// Stores the value as plain text, as SetString does, unlike the host's, which encrypts it.
    /// </summary>
    public void SetEncryptedString(string name, string value) { SetString(name, value); }
  }

  /// <summary>
  /// Where the host keeps its settings: settings.xml in the folder of HOST_SETTINGS_DIR (the host program's
  /// --settings sets it), else ~/.host-standin.
  /// </summary>
  public static class SettingsStore
  {
    private static XmlDocument document;

    public static string FilePath
    {
      get
      {
        string folder = Environment.GetEnvironmentVariable("HOST_SETTINGS_DIR");
        if (string.IsNullOrEmpty(folder))
          folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".host-standin");
        return Path.Combine(folder, "settings.xml");
      }
    }

    private static XmlDocument Document
    {
      get
      {
        if (document == null)
        {
          document = new XmlDocument();
          if (File.Exists(FilePath)) document.Load(FilePath);
          else document.AppendChild(document.CreateElement("settings"));
        }
        return document;
      }
    }

    /// <summary>Forgets what was read, so that the next access reads the file again.</summary>
    public static void Reload() { document = null; }

    public static string Get(string table, string name)
    {
      var element = (XmlElement) Document.DocumentElement.SelectSingleNode(string.Format("entry[@table='{0}' and @name='{1}']", table, name));
      return element == null ? null : element.InnerText;
    }

    public static void Set(string table, string name, string value)
    {
      var element = (XmlElement) Document.DocumentElement.SelectSingleNode(string.Format("entry[@table='{0}' and @name='{1}']", table, name));
      if (element == null)
      {
        element = Document.CreateElement("entry");
        element.SetAttribute("table", table);
        element.SetAttribute("name", name);
        Document.DocumentElement.AppendChild(element);
      }
      element.InnerText = value ?? string.Empty;
      Save();
    }

    public static XmlElement GetElement(string table)
    {
      var element = (XmlElement) Document.DocumentElement.SelectSingleNode(string.Format("component[@name='{0}']", table));
      if (element == null)
      {
        element = Document.CreateElement("component");
        element.SetAttribute("name", table);
        Document.DocumentElement.AppendChild(element);
      }
      return element;
    }

    public static void Save()
    {
      Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
      Document.Save(FilePath);
    }
  }
}

namespace JetBrains.Application.Progress
{
  public interface IProgressIndicator
  {
    void Start(int units);
    void Stop();
    void Advance(double units = 1);
    string CurrentItemText { get; set; }
    string TaskName { get; set; }
    bool IsCanceled { get; }
  }

  /// <summary>Counts the work done; prints nothing.</summary>
  public class ProgressIndicator : IProgressIndicator
  {
    public int Total;
    public double Done;
    public virtual void Start(int units) { Total = units; Done = 0; }
    public virtual void Stop() { }
    public virtual void Advance(double units = 1) { Done += units; }
    public string CurrentItemText { get; set; }
    public string TaskName { get; set; }
    public bool IsCanceled { get; set; }
  }

  public class SubProgressIndicator : ProgressIndicator, IDisposable
  {
    private readonly IProgressIndicator parent;
    private readonly double units;
    public SubProgressIndicator(IProgressIndicator parent, double units) { this.parent = parent; this.units = units; }
    public SubProgressIndicator(IProgressIndicator parent) : this(parent, 1) { }
    public void Dispose() { if (parent != null) parent.Advance(units); }
    public new bool IsCanceled { get { return parent != null && parent.IsCanceled; } }
  }

  public class NullProgressIndicator : ProgressIndicator
  {
    public static readonly NullProgressIndicator Instance = new NullProgressIndicator();
    public static readonly NullProgressIndicator INSTANCE = Instance;
  }

  public class ProcessCancelledException : Exception
  {
  }

  public enum TaskCancelable { YES, Yes = YES, NO, No = NO }

  public enum TaskThreadAffinity { MainThreadOnly, Any }

  public delegate object TaskWithProgress(IProgressIndicator progress);
}

namespace JetBrains.Application.Communication
{
  public class ProxySettings
  {
    public IProperty<bool> CustomProxy = new Property<bool>("CustomProxy", false);
    public IProperty<string> Host = new Property<string>("Host", string.Empty);
    public IProperty<int> Port = new Property<int>("Port", 0);
    public IProperty<string> Login = new Property<string>("Login", string.Empty);
    public IProperty<string> Password = new Property<string>("Password", string.Empty);

    /// <summary>The custom proxy when one is set, else the system's (http_proxy).</summary>
    public IWebProxy Proxy
    {
      get
      {
        if (!CustomProxy.GetValue() || string.IsNullOrEmpty(Host.GetValue())) return WebRequest.DefaultWebProxy;
        var proxy = new WebProxy(Host.GetValue(), Port.GetValue());
        if (!string.IsNullOrEmpty(Login.GetValue())) proxy.Credentials = new NetworkCredential(Login.GetValue(), Password.GetValue());
        return proxy;
      }
    }
  }
}

namespace JetBrains.Shell
{
  public static class Shell
  {
    public static JetBrains.Application.Shell Instance { get { return JetBrains.Application.Shell.Instance; } }
  }

  public delegate void Action();

  /// <summary>A settings table kept in the host's settings file under its tag name.</summary>
  public abstract class SettingsTableBase : IXmlExternalizableComponent
  {
    private readonly Dictionary<string, string> values = new Dictionary<string, string>();
    public virtual string TagName { get { return GetType().FullName; } }
    public abstract XmlExternalizationScope Scope { get; }
    public virtual void Init() { }
    public virtual void Dispose() { }
    public virtual void SetString(string name, string value) { values[name] = value; }
    public virtual string GetString(string name) { string value; return values.TryGetValue(name, out value) ? value : null; }
    public virtual string GetString(string name, string defaultValue) { return GetString(name) ?? defaultValue; }
    public virtual void ReadFromXml(XmlElement element)
    {
      foreach (XmlElement setting in element.SelectNodes("setting")) values[setting.GetAttribute("name")] = setting.InnerText;
    }
    public virtual bool WriteToXml(XmlElement element)
    {
      foreach (KeyValuePair<string, string> pair in values)
      {
        XmlElement setting = element.OwnerDocument.CreateElement("setting");
        setting.SetAttribute("name", pair.Key);
        setting.InnerText = pair.Value ?? string.Empty;
        element.AppendChild(setting);
      }
      return values.Count > 0;
    }
  }
}

namespace JetBrains.ComponentModel
{
  public interface IComponent : IDisposable
  {
    void Init();
  }

  public interface IShellComponent : IComponent
  {
  }

  public interface IXmlExternalizable
  {
    void ReadFromXml(XmlElement element);
    bool WriteToXml(XmlElement element);
  }

  public interface IXmlExternalizableComponent : IXmlExternalizable, IComponent
  {
    string TagName { get; }
    XmlExternalizationScope Scope { get; }
  }

  public enum XmlExternalizationScope { GLOBAL, WorkspaceSettings, Solution }

  [Flags]
  public enum ProgramConfigurations { VS_ADDIN = 1, STANDALONE = 2, ALL = VS_ADDIN | STANDALONE }

  public delegate void ComponentEventHandler(object sender);

  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
  public class ShellComponentInterfaceAttribute : Attribute
  {
    public ShellComponentInterfaceAttribute(ProgramConfigurations configurations) { Configurations = configurations; }
    public ProgramConfigurations Configurations { get; private set; }
  }

  [AttributeUsage(AttributeTargets.Class)]
  public class ShellComponentImplementationAttribute : Attribute
  {
    public ShellComponentImplementationAttribute() : this(ProgramConfigurations.ALL) { }
    public ShellComponentImplementationAttribute(ProgramConfigurations configurations) { Configurations = configurations; }
    public ProgramConfigurations Configurations { get; private set; }
  }
}
