/*
 * Creates a CodeDOM namespace with the given name, adds it to the collection and returns it so
 * types and imports can be added to it.
 */
using System;
using System.CodeDom;

using SydeLor.Annotations;

namespace SydeLor.RGreatEx.Utils.CodeDomUtil {
    public static class CodeNamespaceCollectionEx {
        [NotNull]
        public static CodeNamespace Add([NotNull] this CodeNamespaceCollection collection, string name) {
            if (collection == null)
                throw new ArgumentNullException("collection");

            CodeNamespace ns = new CodeNamespace(name);
            
            collection.Add(ns);
            
            return ns;
        }
    }
}
