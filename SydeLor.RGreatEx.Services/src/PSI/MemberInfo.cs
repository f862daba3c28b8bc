/*
 * Describes one member of a CLR type (a constructor, method or property) by the type's full name,
 * the member's name, its kind and a list of argument strings. The static factories check their
 * input, turn a null argument array into an empty one and call the protected constructor, which
 * copies the arguments into a fresh list. The implicit conversion rebuilds the same member as the
 * Utils services MemberInfo by choosing that class's factory from the kind. AddArguments and
 * RemoveArguments edit the argument list afterwards, and AddArguments keeps it free of new
 * duplicates.
 */
using System;
using System.Collections.Generic;
using JetBrains.ReSharper.Psi;
using SydeLor.Annotations;
using JetBrains.ReSharper.Psi.Impl;
using JetBrains.Util;

namespace SydeLor.RGreatEx.Services.PSI
{
    public class MemberInfo
    {
        /// <summary>
        /// Every instance made by CreateConstructor uses this as its element name, the CLR's
        /// metadata name for an instance constructor.
        /// </summary>
        private const string ConstructorName = ".ctor";

        private CLRTypeName clrTypeName_;
        private string elementName_;
        private MemberKind mkind_;
        private List<string> arguments_;

        /// <summary>
        /// Empty strings are rejected as well as null, both with ArgumentNullException, and the
        /// argument sequence is copied into a new list so later changes to the caller's sequence do
        /// not reach this instance. Duplicates in the input are kept here.
        /// </summary>
        protected MemberInfo([NotNull] string typeFullName,
                             [NotNull] string elementName,
                             MemberKind memberKind_,
                             [NotNull] IEnumerable<string> argumentNames)
        {
            if (string.IsNullOrEmpty(typeFullName))
                throw new ArgumentNullException(nameof(typeFullName));
            if (string.IsNullOrEmpty(elementName))
                throw new ArgumentNullException(nameof(elementName));
            if (argumentNames == null)
                throw new ArgumentNullException(nameof(argumentNames));

            CLRTypeName = new CLRTypeName(typeFullName);
            ElementName = elementName;
            MemberKind = memberKind_;

            Arguments = new List<string>(argumentNames);
        }

        public CLRTypeName CLRTypeName
        {
            get => clrTypeName_;
            private set => clrTypeName_ = value;
        }

        public string ElementName
        {
            get => elementName_;
            private set => elementName_ = value;
        }

        public MemberKind MemberKind
        {
            get => mkind_;
            private set => mkind_ = value;
        }

        /// <summary>
        /// The getter returns the live list, so callers can change it directly without the
        /// duplicate check that AddArguments applies.
        /// </summary>
        public List<string> Arguments
        {
            get => arguments_;
            private set => arguments_ = value;
        }

        /// <summary>
        /// Read back from CLRTypeName rather than from the string given to the constructor.
        /// </summary>
        public string TypeFullName => CLRTypeName.ClrName;

        /// <summary>
        /// For example, type "System.String" with element "Format" gives "System.String.Format",
        /// and a constructor of that type gives "System.String..ctor".
        /// </summary>
        public string FullName => $"{TypeFullName}.{ElementName}";

        #region Service methods

        /// <summary>
        /// An explicit null for the params array is replaced by an empty array, so Arguments is
        /// never null.
        /// </summary>
        public static MemberInfo CreateConstructor([NotNull] string typeFullName,
                                                   [CanBeNull] params string[] arguments)
        {
            if (string.IsNullOrEmpty(typeFullName))
                throw new ArgumentNullException(nameof(typeFullName));

            return new MemberInfo(typeFullName, ConstructorName,
                                  MemberKind.Constructor,
                                  arguments??EmptyArray<string>.Instance);
        }

        public static MemberInfo CreateMethod([NotNull] string typeFullName,
                                              [NotNull] string name,
                                              [CanBeNull] params string[] arguments)
        {
            if (string.IsNullOrEmpty(typeFullName))
                throw new ArgumentNullException(nameof(typeFullName));
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException(nameof(name));

            return new MemberInfo(typeFullName, name, MemberKind.Method,
                                  arguments??EmptyArray<string>.Instance);
        }

        public static MemberInfo CreateProperty([NotNull] string typeFullName,
                                                [NotNull] string name,
                                                [CanBeNull] params string[] arguments)
        {
            if (string.IsNullOrEmpty(typeFullName))
                throw new ArgumentNullException(nameof(typeFullName));
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException(nameof(name));

            return new MemberInfo(typeFullName, name, MemberKind.Property,
                                  arguments??EmptyArray<string>.Instance);
        }

        /// <summary>
        /// The same member as the Utils services describe it, the form LocalizableManager keeps.
        /// </summary>
        public static implicit operator SydeLor.RGreatEx.Utils.Services.MemberInfo(MemberInfo info)
        {
            // A null source converts to null instead of throwing.
            if (info == null)
                return null;
            var arguments = info.Arguments.ToArray();
            // Any kind other than Constructor or Method, Property included, is rebuilt through
            // CreateProperty.
            switch (info.MemberKind)
            {
                case MemberKind.Constructor:
                    // The element name is not passed for constructors, because the target factory
                    // takes only the type name and arguments.
                    return SydeLor.RGreatEx.Utils.Services.MemberInfo.CreateConstructor(info.TypeFullName, arguments);
                case MemberKind.Method:
                    return SydeLor.RGreatEx.Utils.Services.MemberInfo.CreateMethod(info.TypeFullName, info.ElementName, arguments);
                default:
                    return SydeLor.RGreatEx.Utils.Services.MemberInfo.CreateProperty(info.TypeFullName, info.ElementName, arguments);
            }
        }

        /// <summary>
        /// Each argument is added only if it is not already present, so repeats in the input
        /// collapse too: Arguments ["a"] plus ["a", "b", "b"] gives ["a", "b"]. The input is copied
        /// first, so passing Arguments itself does not change the list while it is being
        /// enumerated.
        /// </summary>
        public void AddArguments([NotNull] IEnumerable<string> arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException(nameof(arguments));

            foreach (var argument in new List<string>(arguments))
                if (!Arguments.Contains(argument))
                    Arguments.Add(argument);
        }

        /// <summary>
        /// List.Remove drops only the first match, so an argument held twice since construction
        /// keeps one copy. The input is copied for the same reason as in AddArguments.
        /// </summary>
        public void RemoveArguments([NotNull] IEnumerable<string> arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException(nameof(arguments));

            foreach (var argument in new List<string>(arguments))
                if (Arguments.Contains(argument))
                    Arguments.Remove(argument);
        }

        #endregion
    }
}
