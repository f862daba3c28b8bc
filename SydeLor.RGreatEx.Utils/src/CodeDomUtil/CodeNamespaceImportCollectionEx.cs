/*
 * Creates an import directive for the given namespace name, adds it to the collection and returns
 * the new import object.
 */
using System;
using System.CodeDom;

using SydeLor.Annotations;

namespace SydeLor.RGreatEx.Utils.CodeDomUtil {
    public static class CodeNamespaceImportCollectionEx {
        [NotNull]
        public static CodeNamespaceImport Add([NotNull] this CodeNamespaceImportCollection collection, string name) {
            if (collection == null)
                throw new ArgumentNullException("collection");

            CodeNamespaceImport ns = new CodeNamespaceImport(name);
            
            collection.Add(ns);
            
            return ns;
        }
    }
}
