/*
 * Builds a CodeDOM method-call expression from a target, a method name and arguments.
 */
using System.CodeDom;
using System.CodeDom.Compiler;

namespace SydeLor.RGreatEx.Utils.CodeDomUtil {
    public static class CodeFactory {
        public static CodeMethodInvokeExpression InokeMethod(CodeExpression targetObject, string name, params object[] args) {
            CodeMethodInvokeExpression expression = new CodeMethodInvokeExpression(targetObject, name);
            if (args != null) {
                // CodeExpression arguments are used as they are. Anything else, null included, is
                // wrapped in a primitive expression, so a null element emits a null literal.
                foreach (var o in args) {
                    CodeExpression expr = o as CodeExpression;
                    if (expr != null)
                        expression.Parameters.Add(expr);
                    else
                        expression.Parameters.Add(new CodePrimitiveExpression(o));
                }
            }
            return expression;
        }
    }
}
