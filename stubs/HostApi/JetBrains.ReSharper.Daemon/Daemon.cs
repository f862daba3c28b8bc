// Stand-in for the host's API: the daemon (JetBrains.ReSharper.Daemon and its stage namespaces),
// written from the plug-in's calls only.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Editor;
using JetBrains.Util;

namespace JetBrains.ReSharper.Daemon
{
  public enum DaemonProcessKind { VISIBLE_DOCUMENT, SOLUTION_ANALYSIS, OTHER }

  public enum ErrorStripeRequest { NONE, STRIPE_AND_ERRORS }

  public enum Severity { DO_NOT_SHOW, HINT, SUGGESTION, WARNING, ERROR, INFO }

  public enum OverlapResolveKind { NONE, WARNING, ERROR }

  public enum OverlapResolvePolicy { DEFAULT, WARNING, ERROR }

  public interface IDaemonStage
  {
    IDaemonStageProcess CreateProcess(IDaemonProcess process, DaemonProcessKind processKind);
    ErrorStripeRequest NeedsErrorStripe(IProjectFile projectFile);
  }

  public interface IDaemonStageProcess
  {
    void Execute(Action<DaemonStageResult> commiter);
  }

  public interface IDaemonProcess
  {
    ISolution Solution { get; }
    IProjectFile ProjectFile { get; }
    IDocument Document { get; }
    bool InterruptFlag { get; }
    IUserDataHolder CustomData { get; }
  }

  /// <summary>A daemon run over a file the user does not see.</summary>
  public class InvisibleDocumentDaemonProcess : IDaemonProcess
  {
    public ISolution Solution { get; set; }
    public IProjectFile ProjectFile { get; set; }
    public IDocument Document { get; set; }
    public bool InterruptFlag { get; set; }
    public IUserDataHolder CustomData { get; set; }
  }

  public interface IHighlighting
  {
    string ToolTip { get; }
    string ErrorStripeToolTip { get; }
    int NavigationOffsetPatch { get; }
    bool IsValid();
    Severity Severity { get; }
  }

  public class HighlightingInfo
  {
    public HighlightingInfo(DocumentRange range, IHighlighting highlighting) { Range = range; Highlighting = highlighting; }
    public DocumentRange Range { get; private set; }
    public IHighlighting Highlighting { get; private set; }
  }

  public class DaemonStageResult
  {
    public DaemonStageResult(ICollection<HighlightingInfo> highlightings) { Highlightings = highlightings.ToList(); }
    public IList<HighlightingInfo> Highlightings { get; private set; }
  }

  public class EmbeddedObjectInfo
  {
  }

  [AttributeUsage(AttributeTargets.Class)]
  public class DaemonStageAttribute : Attribute
  {
    public Type[] StagesBefore { get; set; }
    public bool RunForInvisibleDocument { get; set; }
  }

  [AttributeUsage(AttributeTargets.Class)]
  public class ConfigurableSeverityHighlightingAttribute : Attribute
  {
    public ConfigurableSeverityHighlightingAttribute(string configurableSeverityId) { ConfigurableSeverityId = configurableSeverityId; }
    public string ConfigurableSeverityId { get; private set; }
    public OverlapResolveKind OverlapResolve { get; set; }
    public string AttributeId { get; set; }
  }

  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public class PublicIdAttribute : Attribute
  {
    public PublicIdAttribute(string id) { Id = id; }
    public string Id { get; private set; }
  }

  public class HighlightingAttributes
  {
    public HighlightingAttributes(Severity severity) { Severity = severity; }
    public Severity Severity { get; private set; }
  }

  public static class DaemonUtil
  {
    /// <summary>The severity configured for the highlighting's id, else its own.</summary>
    public static HighlightingAttributes GetAttributes(IHighlighting highlighting)
    {
      var attribute = (ConfigurableSeverityHighlightingAttribute) Attribute.GetCustomAttribute(highlighting.GetType(), typeof (ConfigurableSeverityHighlightingAttribute));
      return new HighlightingAttributes(attribute != null
        ? HighlightingSettingsManager.Instance.Settings.GetSeverity(attribute.ConfigurableSeverityId)
        : highlighting.Severity);
    }
  }

  /// <summary>Configurable severities: the defaults registered by the plug-in, overridden by the host's settings.</summary>
  public class HighlightingSettingsManager
  {
    public static readonly HighlightingSettingsManager Instance = new HighlightingSettingsManager();
    private readonly Dictionary<string, Severity> defaults = new Dictionary<string, Severity>();

    public HighlightingSettingsManager() { Settings = new HighlightingSettings(this); }
    public HighlightingSettings Settings { get; private set; }
    public IEnumerable<string> RegisteredIds { get { return defaults.Keys; } }

    public void RegisterConfigurableSeverity(string id, string group, string title, string description, Severity defaultSeverity)
    {
      defaults[id] = defaultSeverity;
    }

    public class HighlightingSettings
    {
      private readonly HighlightingSettingsManager manager;
      public HighlightingSettings(HighlightingSettingsManager manager) { this.manager = manager; }

      /// <summary>The host's setting "Severity.id" if there is one, else the registered default; WARNING for an id nobody registered.</summary>
      public Severity GetSeverity(string id)
      {
        string configured = JetBrains.Application.GlobalSettingsTable.Instance.GetString("Severity." + id, null);
        if (configured != null) return (Severity) Enum.Parse(typeof (Severity), configured);
        Severity severity;
        return manager.defaults.TryGetValue(id, out severity) ? severity : Severity.WARNING;
      }
    }
  }

  /// <summary>Quick fixes by highlighting type.</summary>
  public class QuickFixTable
  {
    public static readonly QuickFixTable Instance = new QuickFixTable();
    private readonly List<KeyValuePair<Type, Type>> fixes = new List<KeyValuePair<Type, Type>>();

    /// <summary>
    /// The priority is ignored; fixes come back in registration order.
    /// </summary>
    public void RegisterQuickFix(Type highlightingType, Type fixType, int priority) { fixes.Add(new KeyValuePair<Type, Type>(highlightingType, fixType)); }

    /// <summary>The fix types registered for the highlighting's type.</summary>
    public IEnumerable<Type> GetFixTypes(IHighlighting highlighting)
    {
      return fixes.Where(pair => pair.Key.IsInstanceOfType(highlighting)).Select(pair => pair.Value);
    }
  }

  public class IgnoreWarningsRegionsInfo
  {
    public static readonly Key<Dictionary<IProjectFile, IgnoreWarningsRegionsInfo>> INFO_IN_CUSTOM_DATA_KEY =
      new Key<Dictionary<IProjectFile, IgnoreWarningsRegionsInfo>>("IgnoreWarningsRegionsInfo");
    /// <summary>
    /// Both always return true, so no region ever suppresses a highlighting, unlike the host, which
    /// honours regions where warnings are turned off.
    /// </summary>
    public bool HighlightWarningsInRange(TextRange range) { return true; }
    public bool HighlightSpecificWarningInRange(string id, TextRange range) { return true; }
  }

  public class Daemon
  {
    private static readonly Daemon instance = new Daemon();
    public static Daemon GetInstance(ISolution solution) { return instance; }
    public int Invalidations { get; private set; }
    /// <summary>
    /// Only counts the call; nothing is analysed again.
    /// </summary>
    public void InvalidateAll() { Invalidations++; }
  }

  public class FileStructureCollectorStage
  {
  }

  public interface IContextActionDataProvider
  {
    ISolution Solution { get; }
    IProject Project { get; }
    IProjectFile ProjectFile { get; }
    JetBrains.ReSharper.Psi.Tree.IFile PsiFile { get; }
    JetBrains.TextControl.ITextControl TextControl { get; }
    IDocument Document { get; }
    TextRange SelectedRange { get; }
    int CaretOffset { get; }
    T GetSelectedElement<T>(bool allowEmptySelection, bool searchInside) where T : class, JetBrains.ReSharper.Psi.Tree.IElement;
  }

  [AttributeUsage(AttributeTargets.Class)]
  public class ContextActionAttribute : Attribute
  {
    public string Group { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public short Priority { get; set; }
  }
}

namespace JetBrains.ReSharper.Daemon.CSharp.Stages
{
  public class SmartResolverStage
  {
  }
}

namespace JetBrains.ReSharper.Daemon.VB.Stages
{
  public class SmartResolverStage
  {
  }
}
