// Stand-in for the host: the context-action data provider and the bulb runner (the context actions offered at a caret
// or selection, with the plug-in's data builders run first; the quick fixes of the highlightings there).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Editor;
using JetBrains.ReSharper.Feature.Services.Bulbs;
using JetBrains.ReSharper.Intentions.CSharp.ContextActions;
using JetBrains.ReSharper.Intentions.VB;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.CSharp;
using JetBrains.ReSharper.Psi.ExtensionsAPI.Tree;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Psi.VB;
using JetBrains.ReSharper.TextControl;
using JetBrains.TextControl;
using JetBrains.Util;

namespace StandIn
{
  public class DataProvider : ICSharpContextActionDataProvider, IVBContextActionDataProvider
  {
    public DataProvider(ISolution solution, ITextControl textControl) { Solution = solution; TextControl = textControl; }

    public ISolution Solution { get; private set; }
    public ITextControl TextControl { get; private set; }
    public IDocument Document { get { return TextControl.Document; } }
    public IProjectFile ProjectFile { get { return DocumentManager.GetInstance(Solution).GetProjectFile(Document); } }
    public IProject Project { get { IProjectFile file = ProjectFile; return file == null ? null : file.GetProject(); } }
    public IFile PsiFile { get { return PsiManager.GetInstance(Solution).GetPsiFile(Document); } }
    public TextRange SelectedRange { get { return TextControl.SelectionModel.Range; } }
    public int CaretOffset { get { return TextControl.CaretModel.Offset; } }
    CSharpElementFactory ICSharpContextActionDataProvider.ElementFactory { get { return CSharpElementFactory.GetInstance(Solution); } }
    VBElementFactory IVBContextActionDataProvider.ElementFactory { get { return VBElementFactory.GetInstance(Project as IPsiModule); } }

    /// <summary>The innermost T around the selection, or around the caret (the token at it, else the one before it).</summary>
    public T GetSelectedElement<T>(bool allowEmptySelection, bool searchInside) where T : class, IElement
    {
      var file = PsiFile as TreeElement;
      if (file == null) return null;
      TextRange selection = SelectedRange;
      if (!selection.IsEmpty)
        return file.FindElementContaining(selection).GetContainingElement<T>(true);
      foreach (int offset in new[] { CaretOffset, CaretOffset - 1 })
      {
        IElement token = offset >= 0 ? file.FindTokenAt(offset) : null;
        T element = token == null ? null : token.GetContainingElement<T>(true);
        if (element != null) return element;
      }
      return null;
    }
  }

  public static class BulbRunner
  {
    /// <summary>What the host's bulb offers there: the context actions' items, then the quick fixes of the highlightings at the caret.</summary>
    public static List<IBulbItem> Bulbs(Container container, ISolution solution, ITextControl textControl)
    {
      List<IBulbItem> bulbs = ContextActions(container, solution, textControl);
      bulbs.AddRange(DaemonRunner.QuickFixes(container, solution, DocumentManager.GetInstance(solution).GetProjectFile(textControl.Document), textControl.CaretModel.Offset));
      return bulbs;
    }

    /// <summary>The context actions' items offered at the text control's caret or selection, by their texts.</summary>
    public static List<IBulbItem> ContextActions(Container container, ISolution solution, ITextControl textControl)
    {
      var cache = new UserDataHolder();
      foreach (Type type in container.ContextActionDataBuilders)
        ((IContextActionDataBuilder) Activator.CreateInstance(type, true)).Build(solution, textControl, cache);

      IProjectFile file = DocumentManager.GetInstance(solution).GetProjectFile(textControl.Document);
      string group = file == null ? null : file.LanguageType == ProjectFileType.CSHARP ? "C#" : file.LanguageType == ProjectFileType.VBASIC ? "VB" : null;
      var items = new List<IBulbItem>();
      foreach (Type type in container.ContextActions)
      {
        try
        {
          var action = (JetBrains.ReSharper.Intentions.Legacy.ContextActionBase) Create(type, solution, textControl, group);
          if (action != null && action.IsAvailable(cache)) items.AddRange(action.Items);
        }
        catch (Exception e)
        {
          Logger.LogException(e is TargetInvocationException ? e.InnerException : e);
        }
      }
      return items;
    }

    /// <summary>An action of the other language (by its data provider's type, else by its group) is not created (null).</summary>
    private static object Create(Type type, ISolution solution, ITextControl textControl, string group)
    {
      foreach (ConstructorInfo constructor in type.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
      {
        ParameterInfo[] parameters = constructor.GetParameters();
        if (parameters.Length == 2 && parameters[0].ParameterType == typeof (ISolution) && parameters[1].ParameterType == typeof (ITextControl))
        {
          var attribute = (ContextActionAttribute) type.GetCustomAttributes(typeof (ContextActionAttribute), false)[0];
          return attribute.Group != null && attribute.Group != group ? null : constructor.Invoke(new object[] { solution, textControl });
        }
        if (parameters.Length == 1 && parameters[0].ParameterType.IsAssignableFrom(typeof (DataProvider)))
        {
          if (parameters[0].ParameterType == typeof (IVBContextActionDataProvider) ? group != "VB" : parameters[0].ParameterType == typeof (ICSharpContextActionDataProvider) && group != "C#") return null;
          return constructor.Invoke(new object[] { new DataProvider(solution, textControl) });
        }
      }
      throw new InvalidOperationException("No constructor the host knows on " + type);
    }
  }
}
