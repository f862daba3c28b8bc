/*
 * Pairs a text search hit, passed to the TextualRefactoringChange base, with the expression found
 * at that hit. Both are required, and the expression cannot be replaced after construction.
 */
using System;
using JetBrains.ReSharper.Psi.Search;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Refactorings.Workflow;
using SydeLor.Annotations;

namespace SydeLor.RGreatEx.Services.Visitors
{
    public class StringLiteralDescriptor : TextualRefactoringChange
    {
        private IExpression expression;
        
        public StringLiteralDescriptor ([NotNull] FindResultText occurence, [NotNull] IExpression expression) 
            : base(occurence)
        {
            if (occurence == null)
                throw new ArgumentNullException ("occurence");
            if (expression == null)
                throw new ArgumentNullException ("expression");

            Expression = expression;
        }

        /// <summary>
        /// Whether the literal is to be changed too (the search page's check box); found literals start included.
        /// </summary>
        public bool Included { get; set; } = true;

        /// <summary>
        /// Set only by the constructor after its null check, so it is never null.
        /// </summary>
        [NotNull]
        public IExpression Expression
        {
            get { return expression; }
            private set { expression = value; }
        }        
    }
}
