/*
 * Fills a cast expression's operand with a method call built by CodeFactory and returns that call,
 * which completes chains such as a return statement's cast from CodeMethodReturnStatementEx.
 */
using System;
using System.CodeDom;

using SydeLor.Annotations;

namespace SydeLor.RGreatEx.Utils.CodeDomUtil {
    public static class CodeCastExpressionEx {
        public static CodeMethodInvokeExpression InvokeMethod([NotNull] this CodeCastExpression expression, CodeExpression targetObject, string name, params object[] args) {
            if (expression == null)
                throw new ArgumentNullException("expression");
            CodeMethodInvokeExpression code = CodeFactory.InokeMethod(targetObject, name, args);
            expression.Expression = code;
            return code;
        }
    }
}
