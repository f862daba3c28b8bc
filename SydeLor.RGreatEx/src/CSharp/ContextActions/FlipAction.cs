/*
 * Offers a context action on the operator of a relational expression that rewrites it with the
 * operands swapped and the operator mirrored, so the comparison keeps its meaning.
 * IsAvailableInternal checks that the caret is on the operator sign and builds the menu caption.
 * ExecuteInternal reads the selected expression again, builds the replacement from a template and
 * puts it into the tree in place of the old node.
 */
using JetBrains.Application;
using JetBrains.ReSharper.Intentions;
using JetBrains.ReSharper.Intentions.CSharp.ContextActions;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.CSharp;
using JetBrains.ReSharper.Psi.CSharp.Parsing;
using JetBrains.ReSharper.Psi.CSharp.Tree;
using JetBrains.ReSharper.Psi.ExtensionsAPI;
using JetBrains.ReSharper.Psi.Tree;
using SydeLor.RGreatEx.Services.PSI;
using SydeLor.RGreatEx.Utils;

namespace SydeLor.RGreatEx.CSharp.ContextActions
{
    [ContextAction(Group = "C#", Name = "Flip an relational expression", Description = "Flips the current relational expression e.g. list.Cont > 1 to list.Cont < 1.", Priority = 15)]
    internal class FlipAction : OneItemContextAction
    {
        /// <summary>
        /// Menu caption computed by IsAvailableInternal and returned by Text; it keeps the last
        /// value computed.
        /// </summary>
        private string text;

        public FlipAction(ICSharpContextActionDataProvider provider)
            : base(provider)
        {
        }

        public override string Text
        {
            get { return text; }
        }

        protected override bool IsAvailableInternal()
        {
            using (ReadLockCookie.Create())
            {
                IRelationalExpression element = GetSelectedElement<IRelationalExpression>(false);
                // The action is offered only when the caret sits on the operator sign, not
                // anywhere else inside the expression.
                if (element != null && PsiUtil.IsCursorAtSign<IRelationalExpression>(element, Provider.CaretOffset))
                {
                    ITokenNode operatorSign = element.ToTreeNode().OperatorSign;
                    if (operatorSign != null)
                    {
                        text = string.Format("Flip '{0}' to '{1}'", operatorSign.GetText(), FlipSign(operatorSign.GetText()));
                        return true;
                    }
                }
                return false;
            }
        }

        protected override void ExecuteInternal()
        {
            IRelationalExpression expression = GetSelectedElement<IRelationalExpression>(false);
            // FlipSign returns null for any operator other than the four relational ones, and then
            // the tree is left unchanged.
            string filpSign = FlipSign(expression.ToTreeNode().OperatorSign.GetText());
            if (filpSign != null)
            {
                // Placeholder $0 takes the left operand and $1 the right, so the operands trade
                // places: for a <= b the template is "$1 >= $0", which gives b >= a.
                string text = string.Format("$1 {0} $0", filpSign);
                ICSharpExpression cSharpExpression = Provider.ElementFactory.CreateExpression(text, expression.LeftOperand, expression.RightOperand);
                if (cSharpExpression != null)
                    LowLevelModificationUtil.ReplaceChildRange(expression.ToTreeNode(), expression.ToTreeNode(), new ITreeNode[] { cSharpExpression.ToTreeNode() });
            }
        }

        private static string FlipSign(string opSign)
        {
            switch (opSign)
            {
                case "<":
                    return ">";
                case "<=":
                    return ">=";
                case ">":
                    return "<";
                case ">=":
                    return "<=";
                default:
                    return null;
            }
        }
    }
}
