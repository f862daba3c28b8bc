/*
 * Adds constructors, fields, methods and properties to a CodeDOM member list and returns each one
 * so callers can fill in the bodies. Member types come from the generic argument, written with the
 * global qualifier. The three public property helpers differ only in the get and set flags they
 * pass to the private AddProperty, which creates an accessor shell with empty statement lists.
 */
using System;
using System.CodeDom;

using SydeLor.Annotations;

namespace SydeLor.RGreatEx.Utils.CodeDomUtil {
    public static class CodeTypeMemberCollectionEx {
        /// <summary>
        /// The constructor starts with no parameters or statements; attributes sets its access and
        /// modifiers.
        /// </summary>
        [NotNull]
        public static CodeConstructor AddConstructor([NotNull] this CodeTypeMemberCollection collection, MemberAttributes attributes) {
            if (collection == null)
                throw new ArgumentNullException("collection");

            var member = new CodeConstructor { Attributes = attributes };
            collection.Add(member);
            return member;
        }

        [NotNull]
        public static CodeMemberProperty AddProperty<T>([NotNull] this CodeTypeMemberCollection collection, string name, MemberAttributes propertyAttributes) {
            if (collection == null)
                throw new ArgumentNullException("collection");

            return collection.AddProperty<T>(name, propertyAttributes, true, true);
        }

        /// <summary>
        /// HasGet true, HasSet false: only a getter is generated.
        /// </summary>
        [NotNull]
        public static CodeMemberProperty AddReadOnlyProperty<T>([NotNull] this CodeTypeMemberCollection collection, string name, MemberAttributes propertyAttributes) {
            if (collection == null)
                throw new ArgumentNullException("collection");

            return collection.AddProperty<T>(name, propertyAttributes, true, false);
        }

        /// <summary>
        /// HasGet false, HasSet true: only a setter is generated.
        /// </summary>
        [NotNull]
        public static CodeMemberProperty AddWriteOnlyProperty<T>([NotNull] this CodeTypeMemberCollection collection, string name, MemberAttributes propertyAttributes) {
            if (collection == null)
                throw new ArgumentNullException("collection");
            return collection.AddProperty<T>(name, propertyAttributes, false, true);
        }

        [NotNull]
        public static CodeMemberField AddField<T>([NotNull] this CodeTypeMemberCollection collection, string name, MemberAttributes attibutes) {
            if (collection == null)
                throw new ArgumentNullException("collection");
            
            var field = new CodeMemberField(new CodeTypeReference(typeof(T), CodeTypeReferenceOptions.GlobalReference), name) { Attributes = attibutes };
            collection.Add(field);
            return field;
        }

        /// <summary>
        /// Only Name and ReturnType are set; Attributes keeps the CodeMemberMethod default, and the
        /// caller adds parameters and body.
        /// </summary>
        [NotNull]
        public static CodeMemberMethod AddMethod<T>([NotNull] this CodeTypeMemberCollection collection, string name) {
            if (collection == null)
                throw new ArgumentNullException("collection");
            var method = new CodeMemberMethod {Name = name, ReturnType = new CodeTypeReference(typeof(T), CodeTypeReferenceOptions.GlobalReference)};
            collection.Add(method);
            return method;
        }

        /// <summary>
        /// With both flags false the property would have no accessors; the public helpers never
        /// pass that combination.
        /// </summary>
        [NotNull]
        static CodeMemberProperty AddProperty<T>([NotNull] this CodeTypeMemberCollection collection, string name, MemberAttributes propertyAttributes, bool hasGet, bool hasSet) {
            if (collection == null)
                throw new ArgumentNullException("collection");
            var property        = new CodeMemberProperty {Name=name, HasGet=hasGet, HasSet=hasSet, Type = new CodeTypeReference(typeof(T), CodeTypeReferenceOptions.GlobalReference), Attributes = propertyAttributes};
            collection.Add(property);
            return property;
        }
    }
}
