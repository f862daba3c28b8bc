/*
 * Appends a method parameter whose type is T, written with the global namespace qualifier, and
 * returns it so the caller can set its direction or attributes.
 */
using System;
using System.CodeDom;

using SydeLor.Annotations;

namespace SydeLor.RGreatEx.Utils.CodeDomUtil {
    public static class CodeParameterDeclarationExpressionCollectionEx {
        [NotNull]
        public static CodeParameterDeclarationExpression Add<T>([NotNull] this CodeParameterDeclarationExpressionCollection collection, string name) {
            if (collection == null)
                throw new ArgumentNullException("collection");

            var p = new CodeParameterDeclarationExpression(new CodeTypeReference(typeof(T), CodeTypeReferenceOptions.GlobalReference), name);
            collection.Add(p);
            return p;
        }
    }
}
