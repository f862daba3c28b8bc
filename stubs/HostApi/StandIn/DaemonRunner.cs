// Stand-in for the host: the daemon runner (every registered daemon stage on a file, in the order their StagesBefore
// give) and the quick fixes of the highlightings at a place.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Editor;
using JetBrains.ReSharper.Feature.Services.Bulbs;
using JetBrains.ReSharper.Intentions;
using JetBrains.Util;

namespace StandIn
{
  public static class DaemonRunner
  {
    /// <summary>The highlightings of the file's stages, ordered by place.</summary>
    public static List<HighlightingInfo> Run(Container container, ISolution solution, IProjectFile file)
    {
      var visible = new VisibleDocumentDaemonProcess
      {
        Solution = solution, ProjectFile = file, Document = DocumentManager.GetInstance(solution).GetDocument(file), CustomData = new UserDataHolder()
      };
      var result = new List<HighlightingInfo>();
      foreach (Type type in Ordered(container.DaemonStages))
      {
        var stage = (IDaemonStage) Activator.CreateInstance(type, true);
        IDaemonStageProcess stageProcess = stage.CreateProcess(visible, DaemonProcessKind.VISIBLE_DOCUMENT);
        if (stageProcess != null) stageProcess.Execute(stageResult => result.AddRange(stageResult.Highlightings));
      }
      return result.OrderBy(info => info.Range.TextRange.StartOffset).ToList();
    }

    /// <summary>A stage runs after the registered stages named in its StagesBefore (the host's own stages are not here).</summary>
    private static IEnumerable<Type> Ordered(List<Type> stages)
    {
      var done = new List<Type>();
      while (done.Count < stages.Count)
        foreach (Type stage in stages.Where(s => !done.Contains(s)).ToList())
        {
          Type[] before = ((DaemonStageAttribute) stage.GetCustomAttributes(typeof (DaemonStageAttribute), false)[0]).StagesBefore ?? new Type[0];
          if (before.All(b => done.Contains(b) || !stages.Contains(b))) done.Add(stage);
        }
      return done;
    }

    /// <summary>"line:col-line:col severity id tooltip" (1-based).</summary>
    public static string Describe(HighlightingInfo info)
    {
      DocumentCoords start = info.Range.Document.GetCoordsByOffset(info.Range.TextRange.StartOffset);
      DocumentCoords end = info.Range.Document.GetCoordsByOffset(info.Range.TextRange.EndOffset);
      return string.Format("{0}:{1}-{2}:{3} {4} {5} {6}", start.Line + 1, start.Column + 1, end.Line + 1, end.Column + 1,
        DaemonUtil.GetAttributes(info.Highlighting).Severity, Id(info.Highlighting), info.Highlighting.ToolTip);
    }

    /// <summary>The severity id of a highlighting: its [ConfigurableSeverityHighlighting] id, else its type's name.</summary>
    public static string Id(IHighlighting highlighting)
    {
      var attribute = (ConfigurableSeverityHighlightingAttribute) Attribute.GetCustomAttribute(highlighting.GetType(), typeof (ConfigurableSeverityHighlightingAttribute));
      return attribute != null ? attribute.ConfigurableSeverityId : highlighting.GetType().Name;
    }

    /// <summary>The available quick fixes of the highlightings whose range holds the offset, each created with its highlighting.</summary>
    public static List<IBulbItem> QuickFixes(Container container, ISolution solution, IProjectFile file, int offset)
    {
      var items = new List<IBulbItem>();
      foreach (HighlightingInfo info in Run(container, solution, file).Where(i => i.Range.TextRange.StartOffset <= offset && offset <= i.Range.TextRange.EndOffset))
        foreach (Type type in QuickFixTable.Instance.GetFixTypes(info.Highlighting))
        {
          var fix = (QuickFixBase) Activator.CreateInstance(type, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new object[] { info.Highlighting }, null);
          if (!fix.IsAvailable(new UserDataHolder())) continue;
          // A fix that offers several items lists them under its Items.
          System.Reflection.PropertyInfo several = type.GetProperty("Items", typeof (IBulbItem[]));
          items.AddRange(several != null ? (IBulbItem[]) several.GetValue(fix, null) : new IBulbItem[] { fix });
        }
      return items;
    }
  }

  /// <summary>A daemon run over the document shown in the editor.</summary>
  public class VisibleDocumentDaemonProcess : IDaemonProcess
  {
    public ISolution Solution { get; set; }
    public IProjectFile ProjectFile { get; set; }
    public IDocument Document { get; set; }
    public bool InterruptFlag { get; set; }
    public IUserDataHolder CustomData { get; set; }
  }
}
