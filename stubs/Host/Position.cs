// The host program: a place in a file of the solution (file:line:col[-line:col], 1-based) opened in a text control.
using System;
using System.IO;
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
