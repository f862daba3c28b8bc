/*
 * Creates a type declaration with the given name, appends it to the collection and returns it so
 * members and base types can be added.
 */
using System;
using System.CodeDom;

using SydeLor.Annotations;

namespace SydeLor.RGreatEx.Utils.CodeDomUtil {
    public static class CodeTypeDeclarationCollectionEx {
        [NotNull]
        public static CodeTypeDeclaration Add([NotNull] this CodeTypeDeclarationCollection collection, string name) {
            if (collection == null)
                throw new ArgumentNullException("collection");
            
            var type = new CodeTypeDeclaration(name);
            collection.Add(type);
            return type;
        }
    }
}
