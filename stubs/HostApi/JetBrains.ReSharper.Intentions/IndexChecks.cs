// Stand-in for the host: its built-in C# context actions "Check array/collection/string index value", which the
// plug-in subclasses without adding anything. Offered on an element access of the right kind; they wrap the
// statement that holds it in a range check of the index.
using System.Linq;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Daemon.CSharp.ContextActions.Util;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.CSharp.Tree;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.TextControl;
using JetBrains.Util;

namespace JetBrains.ReSharper.Daemon
{
  public abstract class CheckIndexValueBase : OneItemContextActionBase
  {
    protected CheckIndexValueBase(ISolution solution, ITextControl textControl) : base(solution, textControl) { }

    protected abstract string SizeMember { get; }
    protected abstract bool IsOfKind(ITypeShape shape);

    private IElementAccessExpression Access
    {
      get
      {
        var access = Provider.GetSelectedElement<IElementAccessExpression>(true, true);
        if (access == null || access.Operand == null || access.Arguments.Count != 1) return null;
        var shape = access.Operand.Type() as ITypeShape;
        return shape != null && IsOfKind(shape) && access.GetContainingElement<ICSharpStatement>(false) != null ? access : null;
      }
    }

    protected override bool IsAvailableInternal() { return Access != null; }

    protected override void ExecuteInternal()
    {
      IElementAccessExpression access = Access;
      if (access == null) return;
      IElement statement = access.GetContainingElement<ICSharpStatement>(false);
      string index = access.Arguments[0].GetText();
      string operand = access.Operand.GetText();
      TextRange range = statement.GetDocumentRange().TextRange;
      var document = statement.GetDocumentRange().Document;
      string text = document.GetText();
      int lineStart = text.LastIndexOf('\n', range.StartOffset > 0 ? range.StartOffset - 1 : 0) + 1;
      string indent = new string(text.Skip(lineStart).TakeWhile(c => c == ' ' || c == '\t').ToArray());
      string check = string.Format("if ({0} >= 0 && {0} < {1}.{2})\n{3}{{\n{3}    {4}\n{3}}}", index, operand, SizeMember, indent, statement.GetText());
      document.ReplaceText(range, check);
    }
  }

  public abstract class CheckArrayIndexValue : CheckIndexValueBase
  {
    protected CheckArrayIndexValue(ISolution solution, ITextControl textControl) : base(solution, textControl) { }
    public override string Text { get { return "Check array index value"; } }
    protected override string SizeMember { get { return "Length"; } }
    protected override bool IsOfKind(ITypeShape shape) { return shape.IsArray; }
  }

  public abstract class CheckCollectionIndexValue : CheckIndexValueBase
  {
    protected CheckCollectionIndexValue(ISolution solution, ITextControl textControl) : base(solution, textControl) { }
    public override string Text { get { return "Check collection index value"; } }
    protected override string SizeMember { get { return "Count"; } }
    protected override bool IsOfKind(ITypeShape shape) { return shape.IsIndexedCollection; }
  }

  public abstract class CheckStringIndexValue : CheckIndexValueBase
  {
    protected CheckStringIndexValue(ISolution solution, ITextControl textControl) : base(solution, textControl) { }
    public override string Text { get { return "Check string index value"; } }
    protected override string SizeMember { get { return "Length"; } }
    protected override bool IsOfKind(ITypeShape shape) { return shape.IsString; }
  }
}
