/*
 * Offers a context action on a binary expression whose operator is under the caret. It rewrites "a
 * op b" as "!(a op' b)", where op' is the complementary comparison, so the meaning is kept.
 * IsAvailableInternal checks the operator and stores the caption that Text returns.
 * ExecuteInternal builds the new expression with the element factory and swaps it in.
 * ClearExpression then folds any "!" operators that already wrapped the original expression.
 */
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.ReSharper.Intentions;
using JetBrains.ReSharper.Intentions.CSharp.ContextActions;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.CSharp.Tree;
using JetBrains.ReSharper.Psi.ExtensionsAPI;
using JetBrains.ReSharper.Psi.Tree;
using SydeLor.RGreatEx.Utils;

namespace SydeLor.RGreatEx.CSharp.ContextActions {
  /// <summary>
  /// A context action which negates a relational expression
  /// </summary>
  [ContextAction(Group = "C#",
    Name = "Negate an relational expression",
    Description = "Negates the current relational expression e.g. list.Cont > 1 to list.Cont <= 1.",
    Priority = 15)]
  internal class NegateAction: OneItemContextAction {
    /// <summary>
    /// Caption set by IsAvailableInternal each time the action is offered; it is null until then.
    /// </summary>
    private string text;

    public NegateAction(ICSharpContextActionDataProvider provider)
      : base(provider) {
    }

    public override string Text {
      get { return text; }
    }

    protected override bool IsAvailableInternal() {
      using(ReadLockCookie.Create()) {
        var expression = GetSelectedElement<IBinaryExpression>(false);
        if(expression != null) {
          // The action is offered only when PsiUtil.IsCursorAtSign accepts the caret offset for
          // this expression.
          if(PsiUtil.IsCursorAtSign(expression, Provider.CaretOffset)) {
            var operatorSign = expression.ToTreeNode().OperatorSign;
            if(operatorSign != null) {
              var negSign = NegateSign(operatorSign.GetText());
              // Arithmetic and logical operators yield null here, which keeps the action hidden.
              if(negSign != null) {
                text = string.Format("Negate '{0}' to '{1}'", operatorSign.GetText(), negSign);
                return true;
              }
            }
          }
        }
      }
      return false;
    }

    protected override void ExecuteInternal() {
      var expression = GetSelectedElement<IBinaryExpression>(false);
      string negSign = NegateSign(expression.ToTreeNode().OperatorSign.GetText());
      if(negSign != null) {
        // $0 and $1 are the element factory's placeholders for the left and right operands, so "x
        // > 1" becomes "!(x <= 1)".
        string formatString = string.Format("!($0 {0} $1)", negSign);
        var result = Provider.ElementFactory.CreateExpression(formatString, expression.LeftOperand, expression.RightOperand);
        if(result != null) {
          LowLevelModificationUtil.ReplaceChildRange(expression.ToTreeNode(), expression.ToTreeNode(), result.ToTreeNode());
          // This runs after the replacement so that the new node's parents are the surrounding
          // tree.
          ClearExpression(result);
        }
      }
    }

    /// <summary>
    /// Maps each equality or relational operator to its logical complement; any other sign returns
    /// null.
    /// </summary>
    private static string NegateSign(string opSign) {
      switch(opSign) {
        case "==": return "!=";
        case "!=": return "==";
        case "<": return ">=";
        case "<=": return ">";
        case ">": return "<=";
        case ">=": return "<";
      }
      return null;
    }

    #region Clear expression
    /// <summary>
    /// Walks up from the new "!" through parentheses and collects each enclosing "!" operator. For
    /// "!(x &gt; 1)", the new "!(x &lt;= 1)" has one enclosing "!", so conut is 2 and even, and the
    /// outer "!" node is replaced with "x &lt;= 1". When the total is odd, the second-outermost "!"
    /// is replaced instead, which leaves the outermost one in place.
    /// </summary>
    private void ClearExpression(ICSharpExpression notExpression) {
      if(notExpression != null) {
        ITreeNode node = notExpression.ToTreeNode();
        if(IsNotExpression(node)) {
          List<ITreeNode> list = new List<ITreeNode>();
          while(node != null) {
            ITreeNode parent = node.Parent;
            if(parent is IParenthesizedExpressionNode) {
              node = parent;
            }
            else if(IsNotExpression(parent)) {
              node = parent;
              list.Add(node);
            }
            else break;
          }
          if(list.Count > 0) {
            // The casts hold because the node was built from the "!($0 op $1)" pattern, so its
            // operand is a parenthesized expression.
            var result = Provider.ElementFactory.CreateExpression(((IParenthesizedExpression)((IUnaryOperatorExpression)notExpression).Operand).Expression.GetText());
            if(result != null) {
              int conut = list.Count + 1;
              ITreeNode target;
              if(conut >= 2 && conut % 2 == 0)
                target = list[list.Count - 1];
              else
                target = list[list.Count - 2];
              LowLevelModificationUtil.ReplaceChildRange(target, target, result.ToTreeNode());
            }
          }
        }
      }
    }

    private static bool IsNotExpression(ITreeNode node) {
      IUnaryOperatorExpressionNode operatorExpression = node as IUnaryOperatorExpressionNode;
      return operatorExpression != null && operatorExpression.OperatorSign.GetText() == "!";
    }
    #endregion
  }
}
