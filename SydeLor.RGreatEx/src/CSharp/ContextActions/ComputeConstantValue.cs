/*
 * A context action that replaces a C# expression whose value is known at compile time with the
 * text of that value, so "1 + 1" becomes "2". The availability check runs under a read lock. It
 * finds the expression at the caret, climbs to the outermost enclosing constant expression and
 * stores it in a field. Execution reuses that stored expression, so it depends on the availability
 * check having run first.
 */
using JetBrains.Application;
using JetBrains.ReSharper.Intentions;
using JetBrains.ReSharper.Intentions.CSharp.ContextActions;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.CSharp.Tree;
using JetBrains.ReSharper.Psi.ExtensionsAPI;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Daemon;
using SydeLor.RGreatEx.Services.PSI;

namespace SydeLor.RGreatEx.CSharp.ContextActions
{
	[ContextAction ( Name = "Compute constant value", Group = "C#", Description = "Computes value of the current experssion and replace it (e.g. 1 + 1 replaced by 2).", Priority = 15 )]
	internal class ComputeConstantValue : OneItemContextAction
	{
		/// <summary>
		/// Set by IsAvailableInternal and read by ExecuteInternal; null when the action is not
		/// available.
		/// </summary>
		IExpression expression;

		public ComputeConstantValue ( ICSharpContextActionDataProvider provider )
			: base ( provider )
		{
		}

		public override string Text
		{
			get { return "Compute constant value"; }
		}

		protected override bool IsAvailableInternal ()
		{
			// The action is offered only for a bare caret, never for a selection.
			if ( !Provider.SelectedRange.IsEmpty )
				return false;
			using ( ReadLockCookie.Create () )
			{
				expression = GetExpression ( Provider.GetSelectedElement<IExpression> ( true, true ) );
				return expression != null && !expression.ConstantValue.IsBadValue ();
			}
		}

		private static IExpression GetExpression ( IExpression current )
		{
			// Returns null when the caret expression is not constant, when the outermost constant
			// is already a literal, or when it carries a reference such as a named constant.
			if ( IsConstantValue ( current ) )
			{
				IExpression result = current;
				// Climbs while the parent is also constant: with the caret on "1" in "(1 + 1) *
				// 2", the result becomes the whole product.
				while ( IsConstantValue ( result ) )
				{
					IExpression parent = result.GetContainingElement<IExpression> ( false );
					if ( IsConstantValue ( parent ) )
						result = parent;
					else
						break;
				}
				// Literals are rejected because replacing them would change nothing.
				if ( !( result is ILiteralExpression ) )
				{
					IReference reference = PsiService.GetInstance ( result ).GetReference ( result );
					if ( reference == null )
						return result;
				}
			}
			return null;
		}

		/// <summary>
		/// A parenthesized expression counts as constant when its inner expression is, so the climb
		/// can pass through parentheses.
		/// </summary>
		private static bool IsConstantValue ( IExpression exp )
		{
			try
			{
				return exp != null && ( exp.IsConstantValue () ||
										exp is IParenthesizedExpression
										&& ( ( IParenthesizedExpression ) exp ).Expression.IsConstantValue () );
			}
			catch
			{
				// Any exception while evaluating is treated as a non-constant expression.
				return false;
			}
		}

		protected override void ExecuteInternal ()
		{
			ConstantValue2 value = expression.ConstantValue;
			// A null value leaves the tree untouched.
			if ( value.Value != null )
			{
				// The value's presentation text for the expression's language is parsed back into
				// a new expression, which then replaces the old node in place.
				IExpression newExpression = Provider.ElementFactory.CreateExpression ( value.GetPresentation ( expression.Language ) );
				if ( newExpression != null )
					LowLevelModificationUtil.ReplaceChildRange ( expression.ToTreeNode (), expression.ToTreeNode (), newExpression.ToTreeNode () );
			}
		}
	}
}
