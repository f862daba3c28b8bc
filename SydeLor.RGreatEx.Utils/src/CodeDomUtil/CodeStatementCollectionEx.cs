/*
 * Appends variable declarations and return statements to a CodeDOM statement list and returns each
 * new statement for further building. Variable types come from the generic argument, written with
 * the global qualifier.
 */
using System;
using System.CodeDom;

using SydeLor.Annotations;

namespace SydeLor.RGreatEx.Utils.CodeDomUtil {
    public static class CodeStatementCollectionEx {
        /// <summary>
        /// Delegates to the overload without an initializer, so the statement is already in the
        /// collection when InitExpression is set; a null initExpression leaves a bare declaration.
        /// </summary>
        [NotNull]
        public static CodeVariableDeclarationStatement AddVariable<T>([NotNull] this CodeStatementCollection collection, string name, CodeExpression initExpression) {
            if (collection == null)
                throw new ArgumentNullException("collection");
            var statement        = collection.AddVariable<T>(name);
            statement.InitExpression = initExpression;
            return statement;
        }

        [NotNull]
        public static CodeVariableDeclarationStatement AddVariable<T>([NotNull] this CodeStatementCollection collection, string name) {
            if (collection == null)
                throw new ArgumentNullException("collection");
            var statement        = new CodeVariableDeclarationStatement(new CodeTypeReference(typeof(T), CodeTypeReferenceOptions.GlobalReference), name);                        
            collection.Add(statement);
            return statement;
        }

        /// <summary>
        /// The return has no value yet; the CodeMethodReturnStatementEx helpers set it to a call or
        /// a cast.
        /// </summary>
        [NotNull]
        public static CodeMethodReturnStatement Return([NotNull] this CodeStatementCollection collection) {
            if (collection == null)
                throw new ArgumentNullException("collection");
            CodeMethodReturnStatement statement = new CodeMethodReturnStatement();
            collection.Add(statement);
            return statement;
        }
    }
}
