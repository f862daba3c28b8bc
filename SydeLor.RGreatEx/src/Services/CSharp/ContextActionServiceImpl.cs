/*
 * The C# implementation of ContextActionService, registered for the CSHARP language, which reports
 * its language type and strips parentheses from expressions.
 */
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.CSharp;
using JetBrains.ReSharper.Psi.CSharp.Resolve;
using JetBrains.ReSharper.Psi.CSharp.Tree;
using JetBrains.ReSharper.Psi.Tree;

namespace SydeLor.RGreatEx.Services.CSharp
{
	[LanguageSpecificImplementation ( "CSHARP", typeof ( ContextActionService ) )]
	internal class ContextActionServiceImpl : ContextActionService
	{
		#region Implementation of ContextActionService

		public override PsiLanguageType LanguageType
		{
			get { return CSharpLanguageService.CSHARP; }
		}

		/// <summary>
		/// Unwraps nested parentheses, so "((x))" yields "x". An expression that is not a C#
		/// expression yields null. If an inner expression is not a C# expression, the loop stops
		/// and null is returned.
		/// </summary>
		public override IExpression Deparenthesize ( IExpression expression )
		{

			var current = expression as ICSharpExpression;
			if ( current != null )
			{
				for ( var p = current as IParenthesizedExpression ; p != null ; p = current as IParenthesizedExpression )
					current = p.Expression as ICSharpExpression;
			}
			return current;
		}
		#endregion

	}
}
