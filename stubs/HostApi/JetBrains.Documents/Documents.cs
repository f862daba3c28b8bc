// Stand-in for the host's API: documents, ranges and the (headless) text control
// (JetBrains.ReSharper.Editor, DocumentModel, TextControl, EditorManager), written from the plug-in's calls only.
using System;
using System.Collections.Generic;
using System.Text;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Editor;
using JetBrains.TextControl;
using JetBrains.Util;

namespace JetBrains.ReSharper.Editor
{
  public interface IDocument
  {
    string GetText();
    int GetTextLength();
    void SetText(string text);
    void ReplaceText(TextRange range, string text);
    void InsertText(int offset, string text);
    void DeleteText(TextRange range);
    ModificationCookie EnsureWritable();
    DocumentCoords GetCoordsByOffset(int offset);
    int GetLineStartOffset(int line);
    event EventHandler<DocumentChangeEventArgs> Changed;
  }

  public struct DocumentCoords
  {
    public DocumentCoords(int line, int column) { Line = line; Column = column; }
    public int Line { get; private set; }
    public int Column { get; private set; }
  }

  public class DocumentChangeEventArgs : EventArgs
  {
    public DocumentChangeEventArgs(TextRange oldRange, string newText) { OldRange = oldRange; NewText = newText; }
    public TextRange OldRange { get; private set; }
    public string NewText { get; private set; }
  }

  public interface IDocumentChange
  {
    ICollection<IDocument> ChangedDocuments { get; }
  }
}

namespace JetBrains.DocumentModel
{
  public struct DocumentRange
  {
    public DocumentRange(IDocument document, TextRange range) : this() { Document = document; TextRange = range; }
    public DocumentRange(IDocument document, int offset) : this(document, new TextRange(offset)) { }
    public IDocument Document { get; private set; }
    public TextRange TextRange { get; private set; }
    public bool IsValid() { return Document != null && TextRange.IsValid(); }
    public static readonly DocumentRange InvalidRange = new DocumentRange(null, TextRange.InvalidRange);

    /// <summary>Shows the range: the text control of its document gets the selection.</summary>
    public void GoTo()
    {
      if (!IsValid()) return;
      ITextControl textControl = TextControlManager.GetTextControl(Document);
      if (textControl != null) textControl.SelectionModel.SetRange(TextRange);
    }

    public override string ToString() { return TextRange.ToString(); }
  }

  public class DocumentOffset
  {
    public DocumentOffset(IDocument document, int value) { Document = document; Value = value; }
    public IDocument Document { get; private set; }
    public int Value { get; private set; }
  }
}

namespace JetBrains.DocumentModel.Impl
{
  /// <summary>A document: a text buffer with line coordinates.</summary>
  public class DocumentBase : IDocument
  {
    private readonly StringBuilder text;

    public DocumentBase(string text) { this.text = new StringBuilder(text ?? string.Empty); Encoding = new UTF8Encoding(true); }

    public Encoding Encoding { get; set; }
    public string Moniker { get; set; }
    public int ModificationStamp { get; private set; }
    public event EventHandler<DocumentChangeEventArgs> Changed;

    public string GetText() { return text.ToString(); }
    public string GetText(TextRange range) { return text.ToString(range.StartOffset, range.Length); }
    public int GetTextLength() { return text.Length; }
    public void SetText(string newText) { ReplaceText(new TextRange(0, text.Length), newText); }

    public void ReplaceText(TextRange range, string newText)
    {
      text.Remove(range.StartOffset, range.Length);
      text.Insert(range.StartOffset, newText ?? string.Empty);
      ModificationStamp++;
      if (Changed != null) Changed(this, new DocumentChangeEventArgs(range, newText ?? string.Empty));
    }

    public void InsertText(int offset, string newText) { ReplaceText(new TextRange(offset), newText); }
    public void DeleteText(TextRange range) { ReplaceText(range, string.Empty); }
    /// <summary>
    /// Always reports success; the host checks whether the file can be made writable, but nothing
    /// is checked here.
    /// </summary>
    public ModificationCookie EnsureWritable() { return new ModificationCookie(EnsureWritableResult.SUCCESS); }

    public DocumentCoords GetCoordsByOffset(int offset)
    {
      int line = 0, lineStart = 0;
      for (int i = 0; i < offset && i < text.Length; i++)
        if (text[i] == '\n') { line++; lineStart = i + 1; }
      return new DocumentCoords(line, offset - lineStart);
    }

    public int GetLineStartOffset(int line)
    {
      int current = 0;
      for (int i = 0; i < text.Length; i++)
      {
        if (current == line) return i;
        if (text[i] == '\n') current++;
      }
      return current == line ? text.Length : -1;
    }

    public int GetOffsetByCoords(int line, int column) { return GetLineStartOffset(line) + column; }
  }
}

namespace JetBrains.TextControl
{
  public interface ITextControl
  {
    IDocument Document { get; }
    ICaretModel CaretModel { get; }
    ISelectionModel SelectionModel { get; }
    IWindowModel WindowModel { get; }
    ILockedRange LockRange(TextRange range);
  }

  public interface ICaretModel
  {
    int Offset { get; }
    void MoveTo(int offset, TextControlScrollType scrollType);
  }

  public interface ISelectionModel
  {
    TextRange Range { get; }
    void SetRange(TextRange range);
    string GetSelectionText();
  }

  public interface IWindowModel
  {
    void Focus();
  }

  public interface ILockedRange : IDisposable
  {
  }

  public enum TextControlScrollType { NONE, CENTERED, MAKE_VISIBLE }

  /// <summary>A text control without a window: a document, a caret and a selection.</summary>
  public class HeadlessTextControl : ITextControl, ICaretModel, ISelectionModel, IWindowModel, ILockedRange
  {
    private TextRange selection;

    public HeadlessTextControl(IDocument document, TextRange selection)
    {
      Document = document;
      this.selection = selection;
      Offset = selection.EndOffset;
    }

    public IDocument Document { get; private set; }
    public ICaretModel CaretModel { get { return this; } }
    public ISelectionModel SelectionModel { get { return this; } }
    public IWindowModel WindowModel { get { return this; } }
    /// <summary>
    /// Returns the control itself, whose Dispose does nothing, so no range is locked against edits.
    /// </summary>
    public ILockedRange LockRange(TextRange range) { return this; }

    public int Offset { get; private set; }
    /// <summary>
    /// The scroll type is ignored; there is no window to scroll.
    /// </summary>
    public void MoveTo(int offset, TextControlScrollType scrollType) { Offset = offset; selection = new TextRange(offset); }

    public TextRange Range { get { return selection; } }
    public void SetRange(TextRange range) { selection = range; Offset = range.EndOffset; }
    public string GetSelectionText() { return Document.GetText().Substring(selection.StartOffset, selection.Length); }

    public void Focus() { }

    public void Dispose() { }
  }

  /// <summary>The text controls the host has open, by document.</summary>
  public static class TextControlManager
  {
    private static readonly Dictionary<IDocument, ITextControl> controls = new Dictionary<IDocument, ITextControl>();

    public static ITextControl GetTextControl(IDocument document)
    {
      ITextControl control;
      return controls.TryGetValue(document, out control) ? control : null;
    }

    public static ITextControl Open(IDocument document)
    {
      ITextControl control = GetTextControl(document);
      if (control == null) controls[document] = control = new HeadlessTextControl(document, new TextRange(0));
      return control;
    }

    public static void Register(ITextControl control) { controls[control.Document] = control; }
  }
}

namespace JetBrains.ReSharper.EditorManager
{
  public class EditorManager : JetBrains.IDE.EditorManager
  {
    private EditorManager(ISolution solution) : base(solution) { }
    public new static EditorManager GetInstance(ISolution solution) { return new EditorManager(solution); }
  }
}

namespace JetBrains.IDE
{
  public class EditorManager
  {
    private readonly ISolution solution;
    protected EditorManager(ISolution solution) { this.solution = solution; }
    public static EditorManager GetInstance(ISolution solution) { return JetBrains.ReSharper.EditorManager.EditorManager.GetInstance(solution); }

    public bool IsOpenedInTextControl(IProjectFile projectFile)
    {
      return TextControlManager.GetTextControl(JetBrains.ProjectModel.DocumentManager.GetInstance(solution).GetDocument(projectFile)) != null;
    }

    public ITextControl GetTextControl(IProjectFile projectFile)
    {
      return TextControlManager.GetTextControl(JetBrains.ProjectModel.DocumentManager.GetInstance(solution).GetDocument(projectFile));
    }

    /// <summary>Opens the file in a text control; the host prints which file it opened.</summary>
    public ITextControl OpenProjectFile(IProjectFile projectFile, bool activate)
    {
      // Prints the path where the host would open the file in an editor window.
      Console.WriteLine("[open] {0}", projectFile.Location.FullPath);
      return TextControlManager.Open(JetBrains.ProjectModel.DocumentManager.GetInstance(solution).GetDocument(projectFile));
    }
  }
}
