// Stand-in for the host's API: JetBrains.Util (and Util.DataStructures, Annotations, DataFlow),
// written from the plug-in's calls only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using JetBrains.Application.Progress;

namespace JetBrains.Util
{
  public struct TextRange
  {
    public TextRange(int start, int end) { StartOffset = start; EndOffset = end; }
    public TextRange(int offset) : this(offset, offset) { }
    public int StartOffset { get; private set; }
    public int EndOffset { get; private set; }
    public int Length { get { return EndOffset - StartOffset; } }
    public bool IsEmpty { get { return Length == 0; } }
    public bool IsValid() { return StartOffset >= 0 && StartOffset <= EndOffset; }
    public static readonly TextRange InvalidRange = new TextRange(-1, -1);
    public TextRange Join(TextRange other) { return new TextRange(Math.Min(StartOffset, other.StartOffset), Math.Max(EndOffset, other.EndOffset)); }
    public bool Contains(int offset) { return StartOffset <= offset && offset <= EndOffset; }
    public bool Contains(TextRange range) { return StartOffset <= range.StartOffset && range.EndOffset <= EndOffset; }
    public bool IntersectsOrContacts(TextRange range) { return StartOffset <= range.EndOffset && range.StartOffset <= EndOffset; }
    public TextRange Shift(int delta) { return new TextRange(StartOffset + delta, EndOffset + delta); }
    public override string ToString() { return string.Format("({0}-{1})", StartOffset, EndOffset); }
  }

  public struct Pair<TFirst, TSecond>
  {
    public Pair(TFirst first, TSecond second) { First = first; Second = second; }
    public TFirst First { get; private set; }
    public TSecond Second { get; private set; }
  }

  public class HashSet<T> : System.Collections.Generic.HashSet<T>
  {
    public HashSet() { }
    /// <summary>
    /// The capacity is ignored in this stub, so the set starts empty with the default capacity; the
    /// contents behave the same as when presized.
    /// </summary>
    public HashSet(int capacity) { }
    public HashSet(IEqualityComparer<T> comparer) : base(comparer) { }
    public HashSet(IEnumerable<T> items) : base(items) { }
    public void AddAll(IEnumerable<T> items) { if (items != null) foreach (T item in items) Add(item); }
    public T[] ToArray() { return Enumerable.ToArray(this); }
  }

  public class OneToListMap<TKey, TValue> : IEnumerable<KeyValuePair<TKey, IList<TValue>>>
  {
    private readonly Dictionary<TKey, IList<TValue>> map;
    public OneToListMap() { map = new Dictionary<TKey, IList<TValue>>(); }
    public OneToListMap(IEqualityComparer<TKey> comparer) { map = new Dictionary<TKey, IList<TValue>>(comparer); }
    public void AddValue(TKey key, TValue value)
    {
      IList<TValue> list;
      if (!map.TryGetValue(key, out list)) map[key] = list = new List<TValue>();
      list.Add(value);
    }
    public void Clear() { map.Clear(); }
    public bool ContainsKey(TKey key) { return map.ContainsKey(key); }
    public ICollection<TKey> Keys { get { return map.Keys; } }
    public IList<TValue> this[TKey key] { get { IList<TValue> list; return map.TryGetValue(key, out list) ? list : new List<TValue>(); } }
    public IEnumerator<KeyValuePair<TKey, IList<TValue>>> GetEnumerator() { return map.GetEnumerator(); }
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
  }

  public class OneToSetMap<TKey, TValue>
  {
    private readonly Dictionary<TKey, ICollection<TValue>> map = new Dictionary<TKey, ICollection<TValue>>();
    public void Add(TKey key, TValue value)
    {
      ICollection<TValue> set;
      if (!map.TryGetValue(key, out set)) map[key] = set = new System.Collections.Generic.HashSet<TValue>();
      set.Add(value);
    }
    public bool ContainsKey(TKey key) { return map.ContainsKey(key); }
    public ICollection<TKey> Keys { get { return map.Keys; } }
    public ICollection<TValue> this[TKey key] { get { ICollection<TValue> set; return map.TryGetValue(key, out set) ? set : new List<TValue>(); } }
  }

  public class OneToManyMap<TKey, TValue, TCollection> where TCollection : ICollection<TValue>, new()
  {
    private readonly Dictionary<TKey, TCollection> map;
    public OneToManyMap() { map = new Dictionary<TKey, TCollection>(); }
    public OneToManyMap(IEqualityComparer<TKey> comparer) { map = new Dictionary<TKey, TCollection>(comparer); }
    public void AddValue(TKey key, TValue value)
    {
      TCollection collection;
      if (!map.TryGetValue(key, out collection)) map[key] = collection = new TCollection();
      collection.Add(value);
    }
    public void Clear() { map.Clear(); }
    public bool ContainsKey(TKey key) { return map.ContainsKey(key); }
    public ICollection<TKey> Keys { get { return map.Keys; } }
    public TCollection this[TKey key] { get { TCollection collection; return map.TryGetValue(key, out collection) ? collection : new TCollection(); } }
  }

  public static class EmptyArray<T>
  {
    public static readonly T[] Instance = new T[0];
  }

  public class Key<T>
  {
    public Key(string name) { Name = name; }
    public string Name { get; private set; }
    public override string ToString() { return Name; }
  }

  public interface IUserDataHolder
  {
    T GetData<T>(Key<T> key) where T : class;
    void PutData<T>(Key<T> key, T value) where T : class;
  }

  /// <summary>A dictionary-backed IUserDataHolder.</summary>
  public class UserDataHolder : IUserDataHolder
  {
    private readonly Dictionary<object, object> data = new Dictionary<object, object>();
    public T GetData<T>(Key<T> key) where T : class { object value; return data.TryGetValue(key, out value) ? (T) value : null; }
    public void PutData<T>(Key<T> key, T value) where T : class { data[key] = value; }
  }

  public enum LoggingLevel { VERBOSE, NORMAL }

  public static class Logger
  {
    public static bool Verbose = Environment.GetEnvironmentVariable("HOST_VERBOSE") != null;

    public static void Assert(bool condition, string message) { if (!condition) Console.Error.WriteLine("[assert] " + message); }
    public static void LogException(Exception e) { Console.Error.WriteLine("[log] " + (Verbose ? e.ToString() : e.GetType().Name + ": " + e.Message)); }
    public static void LogExceptionSilently(Exception e) { LogException(e); }
    public static void LogMessage(string message, params object[] args)
    {
      if (Verbose) Console.Error.WriteLine("[log] " + (args.Length > 0 ? string.Format(message, args) : message));
    }
    public static void LogMessage(LoggingLevel level, string message) { LogMessage(message, new object[0]); }
  }

  public class LogCookie : IDisposable
  {
    public LogCookie(string name) { Logger.LogMessage(name); }
    public void Dispose() { }
  }

  public static class MessageBox
  {
    public static void ShowError(string text, string caption) { Console.WriteLine("[message] {0}: {1}", caption, text); }
    public static void ShowInfo(string text, string caption) { Console.WriteLine("[message] {0}: {1}", caption, text); }
  }

  public static class ListUtil
  {
    public static string ToString<T>(IEnumerable<T> items) { return string.Join(", ", items.Select(i => Convert.ToString(i)).ToArray()); }
  }

  public static class XmlUtil
  {
    public static string EscapeXmlString(string text) { return System.Security.SecurityElement.Escape(text); }
    public static XmlElement CreateElement(XmlNode parent, string name)
    {
      XmlDocument document = parent as XmlDocument ?? parent.OwnerDocument;
      XmlElement element = document.CreateElement(name);
      parent.AppendChild(element);
      return element;
    }
    public static XmlAttribute CreateAttributeWithValue(XmlElement element, string name, string value)
    {
      XmlAttribute attribute = element.OwnerDocument.CreateAttribute(name);
      attribute.Value = value;
      element.Attributes.Append(attribute);
      return attribute;
    }
  }

  public class FileSystemPath
  {
    public FileSystemPath(string path) { FullPath = Path.GetFullPath(path); }
    public string FullPath { get; private set; }
    public string Name { get { return Path.GetFileName(FullPath); } }
    public string NameWithoutExtension { get { return Path.GetFileNameWithoutExtension(FullPath); } }
    public string ExtensionWithDot { get { return Path.GetExtension(FullPath); } }
    public FileSystemPath Directory { get { string dir = Path.GetDirectoryName(FullPath); return dir == null ? null : new FileSystemPath(dir); } }
    public bool ExistsFile { get { return File.Exists(FullPath); } }
    public FileSystemPath Combine(string relative) { return new FileSystemPath(Path.Combine(FullPath, relative)); }
    public string ConvertToRelativePath(FileSystemPath basePath)
    {
      var baseUri = new Uri(basePath.FullPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar);
      return Uri.UnescapeDataString(baseUri.MakeRelativeUri(new Uri(FullPath)).ToString()).Replace('/', Path.DirectorySeparatorChar);
    }
    public override bool Equals(object obj) { var other = obj as FileSystemPath; return other != null && other.FullPath == FullPath; }
    public override int GetHashCode() { return FullPath.GetHashCode(); }
    public override string ToString() { return FullPath; }
    public static bool operator ==(FileSystemPath left, FileSystemPath right) { return Equals(left, right); }
    public static bool operator !=(FileSystemPath left, FileSystemPath right) { return !Equals(left, right); }
  }

  public enum EnsureWritableResult { SUCCESS, CANCEL, CANCELED = CANCEL, CANCELLED = CANCEL, FAILED, FAILURE = FAILED, InterruptedByUser = CANCEL }

  public class ModificationCookie : IDisposable
  {
    public ModificationCookie(EnsureWritableResult result) { EnsureWritableResult = result; }
    public EnsureWritableResult EnsureWritableResult { get; private set; }
    public void Dispose() { }
  }

  /// <summary>The R#3 task executor shape; the plug-in's BackgroundExecuter implements it.</summary>
  public interface ITaskExecutor : IDisposable
  {
    object ExecuteTask(TaskWithProgress task, string title, out bool cancelled);
    object ExecuteTaskNonCancelable(TaskWithProgress task, string title);
    event EventHandler<EventArgs<System.Threading.Thread>> BeforeTaskStarted;
    event EventHandler<EventArgs<System.Threading.Thread>> AfterTaskFinished;
  }

  public static class TaskExecutorExtensions
  {
    /// <summary>The R#4.5 call shape: true when the task ran to its end.</summary>
    public static bool ExecuteTask(this ITaskExecutor executor, string title, TaskCancelable cancelable, Action<IProgressIndicator> task)
    {
      bool cancelled;
      executor.ExecuteTask(pi => { task(pi); return null; }, title, out cancelled);
      return !cancelled;
    }
  }

  public interface ICommand
  {
    string Name { get; }
  }

  public class CommandProcessor
  {
    private class Command : ICommand
    {
      public string Name { get; set; }
    }

    private readonly List<Action> beforeFinished = new List<Action>();
    public static readonly CommandProcessor Instance = new CommandProcessor();
    public ICommand CurrentCommand { get; private set; }
    public bool IsExecutingCommand { get { return CurrentCommand != null; } }
    public void BeginCommand(string name) { if (CurrentCommand == null) CurrentCommand = new Command { Name = name }; }
    public void EndCommand()
    {
      Action[] actions = beforeFinished.ToArray();
      beforeFinished.Clear();
      foreach (Action action in actions) action();
      CurrentCommand = null;
    }
    public void ExecuteBeforeCurrentCommandFinished(JetBrains.Shell.Action action)
    {
      if (IsExecutingCommand) beforeFinished.Add(() => action()); else action();
    }
  }

  public class EventArgs<T> : EventArgs
  {
    public EventArgs(T value) { Value = value; }
    public T Value { get; private set; }
  }

  public class StringBuffer
  {
    private readonly string text;
    public StringBuffer(string text) { this.text = text; }
    public int Length { get { return text.Length; } }
    public char this[int index] { get { return text[index]; } }
    public string GetText(TextRange range) { return text.Substring(range.StartOffset, range.Length); }
    public override string ToString() { return text; }
  }

  [AttributeUsage(AttributeTargets.All)]
  public sealed class NotNullAttribute : Attribute { }

  [AttributeUsage(AttributeTargets.All)]
  public sealed class CanBeNullAttribute : Attribute { }
}

namespace JetBrains.Util.DataStructures
{
  public class OneToListMap<TKey, TValue> : JetBrains.Util.OneToListMap<TKey, TValue>
  {
    public OneToListMap() { }
    public OneToListMap(IEqualityComparer<TKey> comparer) : base(comparer) { }
  }
}

namespace JetBrains.Util.DataStructures.TreeModel
{
  /// <summary>A flat tree model: one node per item.</summary>
  public class TreeModel
  {
    public readonly List<TreeModelNode> Nodes = new List<TreeModelNode>();
  }

  public class TreeModelNode
  {
    public TreeModelNode(object dataValue) { DataValue = dataValue; }
    public object DataValue { get; private set; }
  }
}

namespace JetBrains.Annotations
{
  [AttributeUsage(AttributeTargets.All)]
  public sealed class NotNullAttribute : Attribute { }

  [AttributeUsage(AttributeTargets.All)]
  public sealed class CanBeNullAttribute : Attribute { }
}

namespace JetBrains.DataFlow
{
  public interface IProperty<T>
  {
    T Value { get; set; }
    T GetValue();
    void SetValue(T value);
    event EventHandler Changed;
  }

  public class Property<T> : IProperty<T>
  {
    private T value;
    public Property(string name, T value) { Name = name; this.value = value; }
    public string Name { get; private set; }
    public T Value { get { return value; } set { SetValue(value); } }
    public T GetValue() { return value; }
    public void SetValue(T newValue)
    {
      bool changed = !Equals(value, newValue);
      value = newValue;
      if (changed && Changed != null) Changed(this, EventArgs.Empty);
    }
    public event EventHandler Changed;
  }

  public class EventArgs<T> : JetBrains.Util.EventArgs<T>
  {
    public EventArgs(T value) : base(value) { }
  }
}
