/*
 * Wraps one found occurrence of a string literal as a textual refactoring change and keeps the
 * expression it came from.
 */
using JetBrains.ReSharper.Psi.Search;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Refactorings.Workflow;

namespace SydeLor.RGreatEx.Utils.Visitors
{
	public class StringLiteralDescriptor : TextualRefactoringChange
	{
		/// <summary>
		/// The literal expression behind the occurrence. Filters such as regions read it. It is
		/// never null.
		/// </summary>
		private readonly IExpression expression;

		public StringLiteralDescriptor(FindResultText occurence, IExpression expression)
			: base(occurence)
		{
			Assertion.IsNotNull(occurence, "occurence");
			Assertion.IsNotNull(expression, "expression");

			this.expression = expression;
		}

		public IExpression Expression
		{
			get { return expression; }
		}
	}
}
