// Stand-in for the host's API: data contexts and actions (JetBrains.IDE, JetBrains.ActionManagement),
// written from the plug-in's calls only.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.ActionManagement;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Editor;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.TextControl;

namespace JetBrains.IDE
{
  public class DataConstant<T> where T : class
  {
    public DataConstant(string name) { Name = name; }
    public string Name { get; private set; }
    public override string ToString() { return Name; }
  }

  public static class DataConstants
  {
    public static readonly DataConstant<ISolution> SOLUTION = new DataConstant<ISolution>("SOLUTION");
    public static readonly DataConstant<IDocument> DOCUMENT = new DataConstant<IDocument>("DOCUMENT");
    public static readonly DataConstant<ITextControl> TEXT_CONTROL = new DataConstant<ITextControl>("TEXT_CONTROL");
    public static readonly DataConstant<DocumentOffset> DOCUMENT_OFFSET = new DataConstant<DocumentOffset>("DOCUMENT_OFFSET");
    public static readonly DataConstant<PsiLanguageType> PSI_LANGUAGE_TYPE = new DataConstant<PsiLanguageType>("PSI_LANGUAGE_TYPE");
    public static readonly DataConstant<IDeclaredElement> DECLARED_ELEMENT = new DataConstant<IDeclaredElement>("DECLARED_ELEMENT");
    public static readonly DataConstant<IReference> REFERENCE = new DataConstant<IReference>("REFERENCE");
    public static readonly DataConstant<IProjectModelElement[]> SELECTED_PROJECT_ELEMENTS = new DataConstant<IProjectModelElement[]>("SELECTED_PROJECT_ELEMENTS");
  }

  public class DataContext : IDataContext
  {
    private readonly Dictionary<object, object> data = new Dictionary<object, object>();

    public void SetData<T>(DataConstant<T> constant, T value) where T : class { data[constant] = value; }

    public T GetData<T>(DataConstant<T> constant) where T : class { object value; return data.TryGetValue(constant, out value) ? (T) value : null; }

    public bool CheckAllNotNull(params object[] constants) { return constants.All(c => data.ContainsKey(c) && data[c] != null); }
  }
}

namespace JetBrains.IDE.TreeBrowser
{
  public enum UpdateKind { Update, Structure }

  public class TreeModelBrowserPanel : System.Windows.Forms.UserControl
  {
  }
}

namespace JetBrains.ActionManagement
{
  public delegate bool DelegateUpdate();

  public delegate void DelegateExecute();

  public interface IActionHandler
  {
    bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate);
    void Execute(IDataContext context, DelegateExecute nextExecute);
  }

  public interface IDataContext
  {
    T GetData<T>(JetBrains.IDE.DataConstant<T> constant) where T : class;
    bool CheckAllNotNull(params object[] constants);
  }

  [AttributeUsage(AttributeTargets.Class)]
  public class ActionHandlerAttribute : Attribute
  {
    public ActionHandlerAttribute(string actionId) { ActionId = actionId; }
    public string ActionId { get; private set; }
  }

  public class ActionPresentation
  {
    public string Text { get; set; }
    public bool Visible { get; set; }
  }

  public interface IUpdatableAction
  {
    string Id { get; }
    void AddHandler(IActionHandler handler);
    void RemoveHandler(IActionHandler handler);
    bool Update(IDataContext context);
    void Execute(IDataContext context);
  }

  /// <summary>An action: its handlers form a chain, the last added first; each may hand on to the next.</summary>
  public class UpdatableAction : IUpdatableAction
  {
    private readonly List<IActionHandler> handlers = new List<IActionHandler>();
    private readonly Func<IDataContext, bool> defaultUpdate;
    private readonly Action<IDataContext> defaultExecute;

    public UpdatableAction(string id, Func<IDataContext, bool> defaultUpdate, Action<IDataContext> defaultExecute)
    {
      Id = id;
      this.defaultUpdate = defaultUpdate;
      this.defaultExecute = defaultExecute;
    }

    public string Id { get; private set; }
    public void AddHandler(IActionHandler handler) { handlers.Insert(0, handler); }
    public void RemoveHandler(IActionHandler handler) { handlers.Remove(handler); }

    public bool Update(IDataContext context) { return Update(context, 0); }

    private bool Update(IDataContext context, int index)
    {
      if (index >= handlers.Count) return defaultUpdate(context);
      // Each handler gets a new presentation that is then thrown away, so any Text or Visible a
      // handler sets has no effect here, unlike the host's shown action.
      return handlers[index].Update(context, new ActionPresentation(), () => Update(context, index + 1));
    }

    public void Execute(IDataContext context) { Execute(context, 0); }

    private void Execute(IDataContext context, int index)
    {
      if (index >= handlers.Count) defaultExecute(context);
      else handlers[index].Execute(context, () => Execute(context, index + 1));
    }
  }

  public class ActionManager
  {
    private readonly Dictionary<string, IUpdatableAction> actions = new Dictionary<string, IUpdatableAction>();
    public static readonly ActionManager Instance = new ActionManager();

    public IUpdatableAction GetAction(string id) { IUpdatableAction action; return actions.TryGetValue(id, out action) ? action : null; }
    public void AddAction(IUpdatableAction action) { actions[action.Id] = action; }
    public IEnumerable<IUpdatableAction> Actions { get { return actions.Values; } }
  }

  public enum ActionScope { Solution, Project, ProjectFile, Selection, Directory }
}
