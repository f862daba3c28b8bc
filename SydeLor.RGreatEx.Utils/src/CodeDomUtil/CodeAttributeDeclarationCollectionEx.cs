/*
 * Adds a CodeDOM attribute of type T, with its constructor arguments, to an attribute collection
 * and returns it so callers can keep building it. Plain values become primitive expressions. Enum
 * values go through EnumExpression, which turns the enum's ToString text into field references or
 * a cast.
 */
using System;
using System.CodeDom;

using SydeLor.Annotations;

namespace SydeLor.RGreatEx.Utils.CodeDomUtil {
    public static class CodeAttributeDeclarationCollectionEx {
        [NotNull]
        public static CodeAttributeDeclaration Add<T>([NotNull] this CodeAttributeDeclarationCollection collection, params object[] args) {
            if (collection == null)
                throw new ArgumentNullException("collection");

            CodeAttributeDeclaration attribute = new CodeAttributeDeclaration(new CodeTypeReference(typeof(T), CodeTypeReferenceOptions.GlobalReference));
            // Null or empty args produce an attribute with no arguments.
            if (args != null && args.Length > 0) {
                foreach (object arg in args) {
                    // An enum value is emitted as Type.Member, an OR of members, or a cast number
                    // because a primitive expression cannot represent it.
                    if (arg is Enum) {
                        attribute.Arguments.Add(new CodeAttributeArgument(EnumExpression((Enum)arg)));
                    } else {
                        attribute.Arguments.Add(new CodeAttributeArgument(new CodePrimitiveExpression(arg)));
                    }
                } // foreach
            }
            collection.Add(attribute);
            return attribute;
        }

        /// <summary>
        /// ToString gives a member name, comma-separated names for a flag combination, or a number
        /// when no name matches. Example: flags A and B give "A, B", emitted as T.A | T.B; an
        /// unnamed value 5 gives "5", emitted as 5 cast to T.
        /// </summary>
        private static CodeExpression EnumExpression(Enum value) {
            Type type = value.GetType();
            string text = value.ToString();
            // A leading digit or minus sign means ToString produced a number, so the underlying
            // integral value is cast back to the enum type.
            if (text.Length > 0 && (char.IsDigit(text[0]) || text[0] == '-'))
                return new CodeCastExpression(new CodeTypeReference(type, CodeTypeReferenceOptions.GlobalReference),
                                              new CodePrimitiveExpression(Convert.ChangeType(value, Enum.GetUnderlyingType(type))));
            CodeExpression result = null;
            foreach (string name in text.Split(new[] { ", " }, StringSplitOptions.None)) {
                CodeExpression field = new CodeFieldReferenceExpression(
                    new CodeTypeReferenceExpression(new CodeTypeReference(type, CodeTypeReferenceOptions.GlobalReference)), name);
                result = result == null ? field : new CodeBinaryOperatorExpression(result, CodeBinaryOperatorType.BitwiseOr, field);
            }
            return result;
        }
    }
}
