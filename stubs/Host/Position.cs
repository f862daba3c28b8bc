// The host program: a place in a file of the solution (file:line:col[-line:col], 1-based) opened in a text control.
using System;
using System.IO;
using System.Reflection;
using JetBrains.DocumentModel.Impl;
using JetBrains.ProjectModel;
using JetBrains.TextControl;
using JetBrains.Util;
using StandIn;

public static class Position
{
  public static ITextControl Open(Solution solution, string position)
  {
    string[] range = position.Split('-');
    string[] start = range[0].Split(':');
    string path = Path.Combine(solution.Folder, start[0]);
    ProjectFile file = solution.FindFile(path);
    if (file == null) throw new ArgumentException("no file " + start[0] + " in the solution");
    var document = (DocumentBase) DocumentManager.GetInstance(solution).GetDocument(file);
    int from = document.GetOffsetByCoords(int.Parse(start[1]) - 1, int.Parse(start[2]) - 1);
    int to = from;
    if (range.Length > 1)
    {
      string[] end = range[1].Split(':');
      to = document.GetOffsetByCoords(int.Parse(end[0]) - 1, int.Parse(end[1]) - 1);
    }
    var control = new HeadlessTextControl(document, new TextRange(from, to));
    TextControlManager.Register(control);
    return control;
  }
}

/// <summary>The data context the host gives an action at a text control: the solution, the document, the caret and what is under it.</summary>
public static class ActionContext
{
  public static JetBrains.IDE.DataContext Create(ISolution solution, ITextControl control)
  {
    var context = new JetBrains.IDE.DataContext();
    JetBrains.ReSharper.Editor.IDocument document = control.Document;
    int offset = control.CaretModel.Offset;
    context.SetData(JetBrains.IDE.DataConstants.SOLUTION, solution);
    context.SetData(JetBrains.IDE.DataConstants.TEXT_CONTROL, control);
    context.SetData(JetBrains.IDE.DataConstants.DOCUMENT, document);
    context.SetData(JetBrains.IDE.DataConstants.DOCUMENT_OFFSET, new JetBrains.DocumentModel.DocumentOffset(document, offset));
    var file = JetBrains.ReSharper.Psi.PsiManager.GetInstance(solution).GetPsiFile(document) as JetBrains.ReSharper.Psi.ExtensionsAPI.Tree.TreeElement;
    if (file == null) return context;
    context.SetData(JetBrains.IDE.DataConstants.PSI_LANGUAGE_TYPE, ((JetBrains.ReSharper.Psi.Tree.IFile) file).Language);
    for (var element = file.FindTokenAt(offset) as JetBrains.ReSharper.Psi.ExtensionsAPI.Tree.TreeElement; element != null; element = element.Parent as JetBrains.ReSharper.Psi.ExtensionsAPI.Tree.TreeElement)
    {
      PropertyInfo property = element.GetType().GetProperty("Reference", typeof (JetBrains.ReSharper.Psi.Tree.IReference));
      if (property == null) continue;
      var reference = (JetBrains.ReSharper.Psi.Tree.IReference) property.GetValue(element, null);
      context.SetData(JetBrains.IDE.DataConstants.REFERENCE, reference);
      context.SetData(JetBrains.IDE.DataConstants.DECLARED_ELEMENT, reference.Resolve().DeclaredElement);
      break;
    }
    return context;
  }
}
