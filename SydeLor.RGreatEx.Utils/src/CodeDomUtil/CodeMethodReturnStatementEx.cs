/*
 * Sets the value of a return statement to a method call or a cast and returns that new expression
 * for further building. Cast leaves the operand empty and CodeCastExpressionEx.InvokeMethod fills
 * it, so statements.Return().Cast<T>().InvokeMethod(target, name) produces a return of a call
 * result cast to T.
 */
using System;
using System.CodeDom;

using SydeLor.Annotations;

namespace SydeLor.RGreatEx.Utils.CodeDomUtil {
    public static class CodeMethodReturnStatementEx {
        public static CodeMethodInvokeExpression InvokeMethod([NotNull] this CodeMethodReturnStatement statement, CodeExpression targetObject, string name, params object[] args) {
            if (statement == null)
                throw new ArgumentNullException("statement");
            CodeMethodInvokeExpression code = CodeFactory.InokeMethod(targetObject, name, args);
            statement.Expression = code;
            return code;
        }

        /// <summary>
        /// Calls a static method on T, referenced with the global qualifier so the generated code
        /// names T from the namespace root.
        /// </summary>
        public static CodeMethodInvokeExpression InvokeMethod<T>([NotNull] this CodeMethodReturnStatement statement, string name, params object[] args) {
            if (statement == null)
                throw new ArgumentNullException("statement");
            return statement.InvokeMethod(new CodeTypeReferenceExpression(new CodeTypeReference(typeof(T), CodeTypeReferenceOptions.GlobalReference)), name, args);
        }

        public static CodeCastExpression Cast<T>([NotNull] this CodeMethodReturnStatement statement) {
            if (statement == null)
                throw new ArgumentNullException("statement");
            return statement.Cast(new CodeTypeReference(typeof(T), CodeTypeReferenceOptions.GlobalReference));
        }

        /// <summary>
        /// Replaces any expression the statement already had.
        /// </summary>
        public static CodeCastExpression Cast([NotNull] this CodeMethodReturnStatement statement, CodeTypeReference type) {
            if (statement == null)
                throw new ArgumentNullException("statement");
            var expr = new CodeCastExpression {TargetType = type};
            statement.Expression = expr;
            return expr;
        }
    }
}
