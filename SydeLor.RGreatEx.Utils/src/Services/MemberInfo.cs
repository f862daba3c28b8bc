namespace SydeLor.RGreatEx.Utils.Services {
    using System.Collections.Generic;

    using JetBrains.ReSharper.Psi;
    using JetBrains.Util;

    /// <summary>
    /// Describes a member of a type by type name, member name, kind and argument names, for use in
    /// lookups.
    /// </summary>
    public class MemberInfo {
        #region constant fields (private)

        /// <summary>
        /// The CLR name under which constructors are recorded.
        /// </summary>
        private const string ConstructorName = ".ctor";

        #endregion


        #region fields (private)

        private readonly List<string> argumentNames;
        private readonly CLRTypeName clrTypeName;
        private readonly string elementName;
        private readonly MemberKind memberKind_;

        #endregion


        #region construct/destruct

        /// <summary>
        /// Copies argumentNames, so later changes to the caller's sequence do not affect this
        /// instance.
        /// </summary>
        protected MemberInfo(
            string typeFullName, string elementName, MemberKind memberKind_, IEnumerable<string> argumentNames) {
            Assertion.IsNotNullOrEmpty(typeFullName, "typeFullName");
            Assertion.IsNotNullOrEmpty(elementName, "elementName");
            Assertion.IsNotNull(argumentNames, "argumentNames");
            this.clrTypeName = new CLRTypeName(typeFullName);
            this.elementName = elementName;
            this.memberKind_ = memberKind_;
            this.argumentNames = new List<string>(argumentNames);
        }

        #endregion


        #region properties (public)

        /// <summary>
        /// Gets a name of the type.
        /// </summary>
        public string TypeFullName {
            get { return this.clrTypeName.ClrName; }
        }

        public CLRTypeName CLRTypeName {
            get { return this.clrTypeName; }
        }

        /// <summary>
        /// Gets a name of the element.
        /// </summary>
        public string ElementName {
            get { return this.elementName; }
        }

        /// <summary>
        /// Gets the kind of member.
        /// </summary>
        public MemberKind MemberKind {
            get { return this.memberKind_; }
        }

        /// <summary>
        /// Gets a full name of the member.
        /// </summary>
        public string FullName {
            // Joins the type name and the member name, e.g. "System.String" and "Format" give
            // "System.String.Format".
            get { return string.Format("{0}.{1}", this.TypeFullName, this.ElementName); }
        }

        /// <summary>
        /// Gets a list of the argument names.
        /// </summary>
        public IList<string> ArgumentNames {
            get { return this.argumentNames.AsReadOnly(); }
        }

        #endregion


        #region methods (public, static)

        /// <summary>
        /// Creates the constructor description.
        /// </summary>
        /// <param name="typeFullName">The type name.</param>
        /// <param name="argumentNames">List of the argument names.</param>
        /// <returns>A instance of the <see cref="MemberInfo"/> class.</returns>
        public static MemberInfo CreateConstructor(string typeFullName, params string[] argumentNames) {
            Assertion.IsNotNullOrEmpty(typeFullName, "typeFullName");
            return new MemberInfo(typeFullName, ConstructorName, MemberKind.Constructor,
                argumentNames ?? EmptyArray<string>.Instance);
        }

        /// <summary>
        /// Creates the method description.
        /// </summary>
        /// <param name="typeFullName">The type name.</param>
        /// <param name="methodName">The method name.</param>
        /// <param name="argumentNames">List of the argument names.</param>
        /// <returns>A instance of the <see cref="MemberInfo"/> class.</returns>
        public static MemberInfo CreateMethod(string typeFullName, string methodName, params string[] argumentNames) {
            Assertion.IsNotNullOrEmpty(typeFullName, "typeFullName");
            Assertion.IsNotNullOrEmpty(methodName, "methodName");
            return new MemberInfo(typeFullName, methodName, MemberKind.Method, argumentNames ?? EmptyArray<string>.Instance);
        }

        /// <summary>
        /// Creates the property description.
        /// </summary>
        /// <param name="typeFullName">The name of the type.</param>
        /// <param name="propertyName">The property name.</param>
        /// <param name="argumentNames">List of the argument names (indexer arguments).</param>
        /// <returns>A instance of the <see cref="MemberInfo"/> class.</returns>
        public static MemberInfo CreateProperty(string typeFullName, string propertyName, params string[] argumentNames) {
            Assertion.IsNotNullOrEmpty(typeFullName, "typeFullName");
            Assertion.IsNotNullOrEmpty(propertyName, "propertyName");
            return new MemberInfo(typeFullName, propertyName, MemberKind.Property,
                                  argumentNames ?? EmptyArray<string>.Instance);
        }

        #endregion


        #region methods (public)

        /// <summary>
        /// Adds only names not yet present, so no name is stored twice; the input is copied first,
        /// so passing ArgumentNames itself does not break the enumeration.
        /// </summary>
        public void AddArgumentNames(IEnumerable<string> names) {
            Assertion.IsNotNull(names, "names");
            foreach (var name in new List<string>(names)) // Защита от исключения при перечислении коллекции для модификации.
                if (!this.argumentNames.Contains(name))
                    this.argumentNames.Add(name);
        }

        /// <summary>
        /// Removes one occurrence of each given name, and names that are absent are ignored; the
        /// input is copied so the internal list itself can be passed.
        /// </summary>
        public void RemoveArgumentNames(IList<string> names) {
            Assertion.IsNotNull(names, "names");
            foreach (var name in new List<string>(names))
                if (this.argumentNames.Contains(name))
                    this.argumentNames.Remove(name);
        }

        #endregion
    }
}
