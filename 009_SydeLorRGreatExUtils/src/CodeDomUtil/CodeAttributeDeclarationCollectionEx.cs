using System;
using System.CodeDom;

using SydeLor.Annotations;

namespace SydeLor.RGreatEx.Utils.CodeDomUtil {
    public static class CodeAttributeDeclarationCollectionEx {
        [NotNull]
        public static CodeAttributeDeclaration Add<T>([NotNull] this CodeAttributeDeclarationCollection collection, params object[] args) {
            if (collection == null)
                throw new ArgumentNullException("collection");

            // The global reference makes the generated code emit global:: so the name cannot
            // collide with a local type.
            CodeAttributeDeclaration attribute = new CodeAttributeDeclaration(new CodeTypeReference(typeof(T), CodeTypeReferenceOptions.GlobalReference));
            if (args != null && args.Length > 0) {
                foreach (object arg in args) {
                    // An enum value is emitted as Type.Member because a primitive expression
                    // cannot represent it.
                    if (arg is Enum) {
                        attribute.Arguments.Add(new CodeAttributeArgument(
                                                    new CodeFieldReferenceExpression(
                                                        new CodeTypeReferenceExpression(new CodeTypeReference(arg.GetType(), CodeTypeReferenceOptions.GlobalReference)
                                                        ), arg.ToString())));
                    } else {
                        // Any other value must be one that CodePrimitiveExpression can emit, or
                        // code generation fails later.
                        attribute.Arguments.Add(new CodeAttributeArgument(new CodePrimitiveExpression(arg)));
                    }
                } // foreach
            }
            collection.Add(attribute);
            return attribute;
        }
    }
}
