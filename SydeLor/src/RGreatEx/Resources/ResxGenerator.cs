using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security;
using SydeLor.RGreatEx.Common;
using SydeLor.RGreatEx.Common.Util.CSharp;
using SydeLor.VS.Extensions;

namespace SydeLor.RGreatEx.Resources
{
	/// <summary>
	/// Builds a CodeDOM tree for a sealed wrapper class with a lazily created ResourceManager, a
	/// Culture property, one property per resource and a Format method for each string with
	/// placeholders.
	/// </summary>
	public class ResxGenerator
	{
		#region Private stuff

		public const string ArgNameFormat = "arg{0}";
		public const string MethodNameFormat = "{0}Format";
		public const string PluralSuffix = "s";
		
		private const string GetObjectMethod = "GetObject";
		private const string GetStringMethod = "GetString";
		private const string GetStreamMethod = "GetStream";
		private const string ResourceManField = "resourceMan";
		private const string ResourceManagerProperty = "ResourceManager";
		private const string ResourceCultureField = "resourceCulture";
		private const string CultureProperty = "Culture";
		private static readonly Type VoidType;

		static ResxGenerator() {
			VoidType = typeof (void);

			// Static field initializers run before this body, so usedNames already exists even
			// though it is declared further down. These names are taken by the generated members.
			usedNames.Add(ResourceManField, string.Empty);
			usedNames.Add(ResourceManagerProperty, string.Empty);
			usedNames.Add(ResourceCultureField, string.Empty);
			usedNames.Add(CultureProperty, string.Empty);
		}

		private readonly CodeDomProvider codeDomProvider;
		private List<ErrorData> errors;
		private static readonly Dictionary<string, string> usedNames = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

		#endregion

		public ResxGenerator(CodeDomProvider codeDomProvider) {
			Assertion.IsNotNull(codeDomProvider, "codeDomProvider");
			this.codeDomProvider = codeDomProvider;
		}

		/// <summary>
		/// Gets error data for resources with processing errors
		/// </summary>
		public List<ErrorData> Errors { get { return errors; } }

		/// <summary>
		/// Generates CodeDom for RESX file
		/// </summary>
		/// <param name="resxFile">Path to RESX file</param>
		/// <param name="typeName">
		/// The name of the wrapping class. Can't be <lang cref="null"/> or empty.
		/// If the name is not a valid language identifier, the name is escaped.
		/// </param>
		/// <param name="typeNamespace">
		/// The namespace of the wrapping class.
		/// If the name is not a valid language identifier, the name is escaped.
		/// </param>
		/// <param name="isPublic">
		/// Indicates the accessor level of the generated wrapper class.
		/// </param>
		/// <param name="resourceNamespace">
		/// The namespace, in which the real resource file is located.
		/// </param>
		/// <returns>CodeDom of the wrapper class</returns>
		public CodeCompileUnit Generate(string resxFile, string typeName, string typeNamespace, bool isPublic, string resourceNamespace) {
			Assertion.IsNotNullOrEmpty(resxFile, "resxFile");
			using (ResXResourceReader reader = new ResXResourceReader(resxFile)) {
				// The cast below depends on this: the reader then yields ResXDataNode values
				// instead of deserialized objects. BasePath lets relative file references resolve
				// against the RESX folder.
				reader.UseResXDataNodes = true;
				reader.BasePath = Path.GetDirectoryName(resxFile);
				return Generate(reader, typeName, typeNamespace, isPublic, resourceNamespace);
			}
    	}

		/// <summary>
		/// Generates CodeDom for resources read by a RESX reader
		/// </summary>
		public CodeCompileUnit Generate(ResXResourceReader resourceReader, string typeName, string typeNamespace, bool isPublic, string resourceNamespace) {
			// Keys are kept as they are; of two that differ only by case, VerifyResourceNames drops
			// both and reports the later one.
			Dictionary<string, ResXDataNode> dict = new Dictionary<string, ResXDataNode>();
			foreach (DictionaryEntry entry in resourceReader)
				dict.Add((string)entry.Key, (ResXDataNode)entry.Value);
			return Generate(dict, typeName, typeNamespace, isPublic, resourceNamespace);
		}

		/// <summary>
		/// Generates CodeDom for resources
		/// </summary>
		/// <param name="items">
		/// A collection of resources
		/// </param>
		/// <param name="typeName">
		/// The name of the wrapping class. Can't be <lang cref="null"/> or empty.
		/// If the name is not a valid language identifier, the name is escaped.
		/// </param>
		/// <param name="typeNamespace">
		/// The namespace of the wrapping class.
		/// If the name is not a valid language identifier, the name is escaped.
		/// </param>
		/// <param name="isPublic">
		/// Indicates the accessor level of the generated wrapper class.
		/// </param>
		/// <param name="resourceNamespace">
		/// The namespace, in which the real resource file is located.
		/// </param>
		/// <returns>CodeDom of the wrapper class</returns>
		public CodeCompileUnit Generate(IDictionary<string, ResXDataNode> items, string typeName, string typeNamespace, bool isPublic, 
			string resourceNamespace)
		{
			// verify identifier
			string validTypeName = CodeDomUtil.VerifyIdentifier(codeDomProvider, typeName);
			typeNamespace = CodeDomUtil.VerifyIdentifier(codeDomProvider, typeNamespace, true);
			
			// Checked again after escaping; a name that is still invalid throws ArgumentException.
			if (!codeDomProvider.IsValidIdentifier(validTypeName))
				throw new ArgumentException(SR.IdentifierIsNotValidFormat(validTypeName));

			if (!CodeDomUtil.IsValidNamespace(typeNamespace, codeDomProvider))
				throw new ArgumentException(SR.IdentifierIsNotValidFormat(typeNamespace));

			// prepare container
			CodeCompileUnit unit = new CodeCompileUnit();
			// The GeneratedCode and EditorBrowsable attributes used below are defined in
			// System.dll.
			unit.ReferencedAssemblies.Add("System.dll");

			// set some custom user data for C#
			unit.UserData.Add("AllowLateBound", false);
			unit.UserData.Add("RequireVariableDeclaration", true);

			CodeNamespace ns = new CodeNamespace(typeNamespace);
			ns.Imports.Add(new CodeNamespaceImport("System"));
			unit.Namespaces.Add(ns);

			// class declaration
			CodeTypeDeclaration wrapper =
				new CodeTypeDeclaration(validTypeName);

			ns.Types.Add(wrapper);

			CodeDomUtil.AddToSummaryComments(wrapper.Comments, SR.ResourceWrapperSummaryCommentsFormat(typeof(ResxGenerator).Name));

			AddAttributesForWrapper(wrapper);

			// class atributes
			wrapper.TypeAttributes =
				(isPublic ? TypeAttributes.Public : TypeAttributes.NotPublic);

			wrapper.TypeAttributes |= TypeAttributes.Sealed;

			// Internal wrappers are always static; public ones are static only when the provider
			// supports public static members.
			bool useStatic = (!isPublic) || codeDomProvider.Supports(GeneratorSupport.PublicStaticMembers);

			// Emit ReourceManager and Culture properties
			EmitSceleton(wrapper, typeName, typeNamespace, resourceNamespace, !isPublic, useStatic);

			// Errors is recreated on each call, before VerifyResourceNames adds to it, so it holds
			// only the latest call's results.
			errors = new List<ErrorData>();

			// emit accessors
			SortedList<string, ResXDataNode> filtered = VerifyResourceNames(items, codeDomProvider, typeName);

			string identifier;
			int argCount;
			foreach (KeyValuePair<string, ResXDataNode> entry in filtered) {
				identifier = CodeDomUtil.VerifyIdentifier(codeDomProvider, entry.Key);
				// The runtime lookup uses entry.Value.Name, the original resource name, because
				// the sorted key may be the escaped identifier.
				if (EmitResourceAccessors(identifier, entry.Value.Name, entry.Value, wrapper, !isPublic, useStatic, entry.Value.Comment)) {
					// Only string resources yield a value here, and a positive placeholder count
					// adds a Format method.
					argCount = CodeDomUtil.GetFormatArgsCount(GetStringValue(entry.Value));
					if (argCount > 0) 
						EmitFormatResourceAccessors(identifier, entry.Value.Name, argCount, wrapper, !isPublic, useStatic);
				} else 
					errors.Add(new ErrorData(entry.Value.Name, entry.Value));
			}
			
			// additional validation
			CodeGenerator.ValidateIdentifiers(unit);
			return unit;
		}

		/// <summary>
		/// Returns the value only when its type name resolves to System.String; otherwise,
		/// including when the type cannot be resolved, it returns null.
		/// </summary>
		private static string GetStringValue(ResXDataNode dataNode) {
			Type valueType = Type.GetType(dataNode.GetValueTypeName((AssemblyName[]) null));
			if (valueType == typeof(string)) return dataNode.GetValue((AssemblyName[]) null) as string;
			return null;
		}

		/// <summary>
		/// Indicates wether a name is used by the generator (i.e. "ResourceManager", "Culture").
		/// Ignores case.
		/// </summary>
		/// <returns><lang cref="true"/> if the specified name is reserved</returns>
		public static bool NameIsUsed(string name, string typeName) {
			Assertion.IsNotNullOrEmpty(typeName, "typeName");
			// C# rejects a member with the same name as its enclosing class, so the class name
			// counts as used.
			return NameIsUsed(name) || string.Equals(name, typeName, StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Indicates wether a name is used by the generator (i.e. "ResourceManager", "Culture").
		/// Ignores case.
		/// </summary>
		/// <returns><lang cref="true"/> if the specified name is reserved</returns>
		public static bool NameIsUsed(string name) {
			Assertion.IsNotNull(name, "name");
			return usedNames.ContainsKey(name);
		}

		/// <summary>
		/// The names the generator uses (see NameIsUsed).
		/// </summary>
		public static class Names
		{
			public static bool IsUsed(string name) { return NameIsUsed(name); }

			public static bool IsUsed(string name, string typeName) { return NameIsUsed(name, typeName); }
		}

		/// <summary>
		/// Adds attribute information for generated class
		/// </summary>
		private static void AddAttributesForWrapper(CodeTypeMember typeMember) {
			// GlobalReference emits global:: so that a user type or namespace named System cannot
			// shadow the attribute type.
			CodeAttributeDeclaration attrib = new CodeAttributeDeclaration(
				new CodeTypeReference(typeof(GeneratedCodeAttribute), CodeTypeReferenceOptions.GlobalReference));

			attrib.Arguments.Add(new CodeAttributeArgument(new CodePrimitiveExpression(typeof(ResxGenerator).FullName)));
			attrib.Arguments.Add(new CodeAttributeArgument(new CodePrimitiveExpression("1.0.6.0")));

			typeMember.CustomAttributes.Add(attrib);

			attrib = new CodeAttributeDeclaration(
				new CodeTypeReference(typeof(DebuggerNonUserCodeAttribute), CodeTypeReferenceOptions.GlobalReference));
			// DebuggerNonUserCode makes the debugger step over the generated members.
			typeMember.CustomAttributes.Add(attrib);

			attrib = new CodeAttributeDeclaration(
				new CodeTypeReference(typeof(CompilerGeneratedAttribute), CodeTypeReferenceOptions.GlobalReference));
			typeMember.CustomAttributes.Add(attrib);
		}

		/// <summary>
		/// Creates skeleton types for code generation
		/// </summary>		
		private static void EmitSceleton(CodeTypeDeclaration wrapper, string typeName, string nameSpace, string resourcesNamespace, bool internalClass, bool useStatic) {
			MemberAttributes fldAttributes = MemberAttributes.Private;
			MemberAttributes propAttributes = (internalClass ? MemberAttributes.Assembly : MemberAttributes.Public);

			if (useStatic) {
				fldAttributes |= MemberAttributes.Static;
				propAttributes |= MemberAttributes.Static;
			}

			// build wrapper name for resource manager
			string fullWrappedName;
			// A null resourcesNamespace falls back to the class namespace, while an empty one
			// means no prefix. For example, ("App.Res", "Strings") gives "App.Res.Strings", and
			// (null, namespace "App") gives "App.Strings".
			if (resourcesNamespace != null) {
				if (resourcesNamespace.Length > 0) fullWrappedName = resourcesNamespace + '.' + typeName;
				else fullWrappedName = typeName;
			} else if (!string.IsNullOrEmpty(nameSpace)) fullWrappedName = nameSpace + '.' + typeName;
			else fullWrappedName = typeName;

			// skeleton fields
			wrapper.Members.Add(CodeDomUtil.CreateField(ResourceManField, typeof (ResourceManager), fldAttributes));
			wrapper.Members.Add(CodeDomUtil.CreateField(ResourceCultureField, typeof (CultureInfo), fldAttributes));

			// constructor

			wrapper.Members.Add(CodeDomUtil.CreateConstructor(MemberAttributes.Private));

			// emit Editor properties with modern syntax (either as static, or private properties)
			CodeAttributeDeclaration editorBrowsableAttrib = new CodeAttributeDeclaration(
				new CodeTypeReference(typeof (EditorBrowsableAttribute), CodeTypeReferenceOptions.GlobalReference),
				new CodeAttributeArgument(
					new CodeFieldReferenceExpression(
						new CodeTypeReferenceExpression(new CodeTypeReference(typeof (EditorBrowsableState), CodeTypeReferenceOptions.GlobalReference)),
						"Advanced")
					)
				);

			// ResourceManager Property
			CodeMemberProperty resourceManProp = CodeDomUtil.CreateProperty(ResourceManagerProperty, typeof (ResourceManager), propAttributes,
			                                                                true, false);

			CodeDomUtil.AddToSummaryComments(resourceManProp.Comments, SR.ResourceManagerPropertySummaryComments);
			resourceManProp.CustomAttributes.Add(editorBrowsableAttrib);

			CodeFieldReferenceExpression resourceManFieldRef = new CodeFieldReferenceExpression(null, ResourceManField);

			CodeMethodReferenceExpression refEquals = new CodeMethodReferenceExpression(new CodeTypeReferenceExpression(typeof (object)), "ReferenceEquals");

			CodeMethodInvokeExpression condition = new CodeMethodInvokeExpression(refEquals,
				resourceManFieldRef, new CodePrimitiveExpression(null));

			// Resources are looked up in the assembly that contains the generated class.
			CodePropertyReferenceExpression typeOfAssembly = new CodePropertyReferenceExpression(
				new CodeTypeOfExpression(new CodeTypeReference(wrapper.Name)), "Assembly");

			CodeObjectCreateExpression objectCreate = new CodeObjectCreateExpression(typeof (ResourceManager),
				new CodePrimitiveExpression(fullWrappedName), typeOfAssembly);

			CodeStatement[] falseStatements = new CodeStatement[] {
				new CodeVariableDeclarationStatement(typeof (ResourceManager), "temp", objectCreate),
				new CodeAssignStatement(resourceManFieldRef, new CodeVariableReferenceExpression("temp"))
			};

			// These statements run when the field is still null, so the ResourceManager is created
			// on first access and the cached instance is returned after that.
			resourceManProp.GetStatements.Add(new CodeConditionStatement(condition, falseStatements));
			resourceManProp.GetStatements.Add(new CodeMethodReturnStatement(resourceManFieldRef));

			wrapper.Members.Add(resourceManProp);


			// Culture property
			CodeMemberProperty cultrueProp = CodeDomUtil.CreateProperty(CultureProperty, typeof (CultureInfo), propAttributes, true, true);

			// A null Culture, the default, makes ResourceManager use the current UI culture and
			// string.Format use the current culture.
			CodeDomUtil.AddToSummaryComments(cultrueProp.Comments, SR.CulturePropertySummaryComments);
			cultrueProp.CustomAttributes.Add(editorBrowsableAttrib);

			CodeFieldReferenceExpression resourceCultureRef = new CodeFieldReferenceExpression(null, ResourceCultureField);
			cultrueProp.GetStatements.Add(new CodeMethodReturnStatement(resourceCultureRef));

			CodePropertySetValueReferenceExpression valueRef = new CodePropertySetValueReferenceExpression();
			cultrueProp.SetStatements.Add(new CodeAssignStatement(resourceCultureRef, valueRef));

			wrapper.Members.Add(cultrueProp);
		}

		/// <returns>Resources with valid name and key</returns>
		private SortedList<string, ResXDataNode> VerifyResourceNames(IDictionary<string, ResXDataNode> items,
			CodeDomProvider codeProvider,
			string typeName) {
			// some uniqueness checks
			Dictionary<string, string> names = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

			// Because this is a case-insensitive sorted list, accessors are emitted in name order
			// and names that differ only by case count as the same member.
			SortedList<string, ResXDataNode> ret = new SortedList<string, ResXDataNode>(items.Count, StringComparer.InvariantCultureIgnoreCase);

            // An entry is dropped and reported when its key is null, reserved, equal to the class
            // name, of type System.Void, or still not a valid identifier after escaping. A type
            // name that does not resolve passes here and is rejected later by
            // EmitResourceAccessors.
            foreach (KeyValuePair<string, ResXDataNode> entry in items) {
				string key = entry.Key;

				// check for valid resource keys
				// resourceName must not be null
				// resourceName must not be a reserved name. 
				// data must not be of type "System.Void"
				if (key == null ||
					NameIsUsed(key, typeName) ||
					VoidType == Type.GetType(entry.Value.GetValueTypeName((AssemblyName[]) null))) {

					errors.Add(new ErrorData(key, entry.Value));
					continue;
				}

				// check for valid identifiers
				string identifier = CodeDomUtil.VerifyIdentifier(codeProvider, key);
				if (!codeProvider.IsValidIdentifier(identifier)) {
					errors.Add(new ErrorData(key, entry.Value));
					continue;
				}

				// Had the accessor name been already escaped?
				if (identifier != entry.Key /* entry.Key could be null, but this is ok*/) {

					// must be unique, not yet added with the same "identifier"
					string resourceKey;
					// When two keys escape to the same identifier, both leave the result. The
					// earlier key is reported only if it is not already in errors.
					if (names.TryGetValue(identifier, out resourceKey)) {
						if (errors.Find(delegate(ErrorData i) { return i.ResourceKey == resourceKey; }) == null) 
							errors.Add(new ErrorData(resourceKey, items[resourceKey]));

						if (ret.ContainsKey(identifier)) ret.Remove(identifier);
						errors.Add(new ErrorData(entry.Key, entry.Value));
						continue;
					}

					// Escaped keys are recorded under their identifier so that a later clash can
					// name the original key. From here on the result is keyed by the identifier.
					names[identifier] = key;

					key = identifier;
				}

				ResXDataNode value = entry.Value;
				if (!ret.ContainsKey(key)) {
					ret.Add(key, value);
					continue;
				}

				// must be unique, not yet added resource key
				string otherKey;
				// When the name is already taken (ignoring case), both entries are dropped. If
				// names holds an original key for it, that key is reported once and removed from
				// names.
				if (names.TryGetValue(key, out otherKey)) {
					if (errors.Find(delegate(ErrorData i) { return i.ResourceKey == otherKey; }) == null) 
						errors.Add(new ErrorData(otherKey, items[otherKey]));
					names.Remove(key);
				}

				errors.Add(new ErrorData(entry.Key, entry.Value));
				ret.Remove(key);
			}
			return ret;
		}

		/// <summary>
		/// Generates CodeDom elements for resource accessors
		/// </summary>
		private static bool EmitResourceAccessors(string propertyName, string resourceName, ResXDataNode data,
			CodeTypeDeclaration wrapper, bool internalClass, bool useStatic, string userComment) {

			CodeMemberProperty property = new CodeMemberProperty();
			property.Name = propertyName;
			property.HasGet = true;
			property.HasSet = false;

			Type resourceType = Type.GetType(data.GetValueTypeName((AssemblyName[]) null));
			if (resourceType == null) return false;
			// ResourceManager.GetStream returns UnmanagedMemoryStream, so stream resources are
			// typed as that.
			if (resourceType == typeof (MemoryStream)) 
				resourceType = typeof (UnmanagedMemoryStream);

			while (!resourceType.IsPublic) resourceType = resourceType.BaseType;
			// now we have a public accessible type
			CodeTypeReference returnType = new CodeTypeReference(resourceType);

			property.Type = returnType;

			if (internalClass) property.Attributes = MemberAttributes.Assembly;
			else property.Attributes = MemberAttributes.Public;

			if (useStatic) property.Attributes |= MemberAttributes.Static;

			CodePropertyReferenceExpression resourceManRef =
				new CodePropertyReferenceExpression(null, ResourceManagerProperty);

			// With a null target this prints as the bare name Culture, which binds to the
			// generated Culture property.
			CodeExpression cultureRef =
				new CodeFieldReferenceExpression(
					(useStatic ? null : new CodeThisReferenceExpression()),
					CultureProperty);

			string getResourceMethod;
			string xmlComment;
			if (resourceType == typeof (string)) {
				getResourceMethod = GetStringMethod;

				// Because CodeComment converts "special" characters to their XML representation,
				// we have to do some pre-processing, to preserve the string as source code.

				xmlComment = data.GetValue((AssemblyName[]) null) as string ?? string.Empty;
				CodeDomUtil.AddToSummaryComments(property.Comments, userComment,
					SR.ResourceAccessorsPropertySummaryCommentsFormat(SecurityElement.Escape(StringLiteralConverter.EscapeToRegular(xmlComment))));
			} else {
				if (resourceType == typeof(UnmanagedMemoryStream) ||
					resourceType == typeof(MemoryStream))
					getResourceMethod = GetStreamMethod;
				else
					getResourceMethod = GetObjectMethod;

				CodeDomUtil.AddToSummaryComments(property.Comments, userComment);
			}

			CodeMethodInvokeExpression getResourceExpr =
				new CodeMethodInvokeExpression(resourceManRef, getResourceMethod, new CodePrimitiveExpression(resourceName), cultureRef);

			CodeMethodReturnStatement returnStmt;
			// GetString and GetStream already return the property type. Other values come back as
			// object and are cast.
			if (resourceType == typeof (string) || resourceType == typeof(UnmanagedMemoryStream) || resourceType == typeof(MemoryStream))
				returnStmt = new CodeMethodReturnStatement(getResourceExpr);
			else {
				CodeVariableDeclarationStatement objVar = new CodeVariableDeclarationStatement(typeof (object), "obj", getResourceExpr);

				property.GetStatements.Add(objVar);
				returnStmt = new CodeMethodReturnStatement(
					new CodeCastExpression(returnType, new CodeVariableReferenceExpression("obj")));
			}

			property.GetStatements.Add(returnStmt);
            wrapper.Members.Add(property);
			return true;
		}


		/// <summary>
		/// Generates CodeDom elements for resource accessors
		/// </summary>
		private static void EmitFormatResourceAccessors(string identifier, string resourceName, int argCount,
		                                                CodeTypeDeclaration wrapperClass, bool isInternal, bool isStatic) {

			if (argCount <= 0) return;

			// Passed to the comment formats: empty for one argument, "s" for more than one.
			string plural = argCount > 1 ? PluralSuffix : string.Empty;

			Type returnType = typeof (string);
			Type formatItemType = typeof(object);

			CodeTypeReference returnTypeRef = new CodeTypeReference(returnType, CodeTypeReferenceOptions.GlobalReference);

			CodeMemberMethod method = new CodeMemberMethod();
			// For example, identifier Greeting with two placeholders gives GreetingFormat(object
			// arg0, object arg1), which returns string.Format(Culture, format, arg0, arg1).
			method.Name = string.Format(MethodNameFormat, identifier);
			method.ReturnType = returnTypeRef;

			if (isInternal)
				method.Attributes = MemberAttributes.Assembly;
			else
				method.Attributes = MemberAttributes.Public;

			if (isStatic) method.Attributes |= MemberAttributes.Static;

			// add parameters
			int i;
			for (i = 0; i < argCount; ++i)
				method.Parameters.Add(
					new CodeParameterDeclarationExpression(formatItemType, string.Format(ArgNameFormat, i)));

			// add XML comments
			CodeDomUtil.AddToSummaryComments(method.Comments, SR.FormatMethodCommentFormat(identifier, Print(method.Parameters), plural));

			// add param statements

			for (i = 0; i < argCount; ++i) 
				method.Comments.Add(new CodeCommentStatement(SR.ParamCommentStatementFormat(i), true));
			
			// add returns statement:
			method.Comments.Add(new CodeCommentStatement(
					SR.ReturnValueCommentFormat(identifier, GetFormatItems(argCount), plural, Print(method.Parameters)), true));

			// Get resource
			CodePropertyReferenceExpression resourceManRef =
				new CodePropertyReferenceExpression(null, ResourceManagerProperty);

			CodePropertyReferenceExpression cultureRef =
				new CodePropertyReferenceExpression(null, CultureProperty);

			CodeExpression getResourceExpr =
				new CodeMethodInvokeExpression(resourceManRef, GetStringMethod, new CodePrimitiveExpression(resourceName), cultureRef);

			CodeVariableDeclarationStatement formatVar = new CodeVariableDeclarationStatement(returnTypeRef, "format", getResourceExpr);

			method.Statements.Add(formatVar);

			CodeMethodReferenceExpression formatMethod =
				new CodeMethodReferenceExpression(new CodeTypeReferenceExpression(returnTypeRef), "Format");

			// The culture comes first so the IFormatProvider overload is chosen, then the format
			// string, then one slot per argument.
			CodeExpression[] args = new CodeExpression[2 + argCount];
			args[0] = cultureRef;
			args[1] = new CodeVariableReferenceExpression(formatVar.Name);

			for (i = 0; i < method.Parameters.Count; i++)
				args[2 + i] = new CodeVariableReferenceExpression(method.Parameters[i].Name);

			CodeExpression retExp = new CodeMethodInvokeExpression(formatMethod, args);

			method.Statements.Add(new CodeMethodReturnStatement(retExp));

			// add generated method
			wrapperClass.Members.Add(method);
		}

		/// <summary>
		/// For example, two parameters give &lt;paramref name="arg0"/&gt;, &lt;paramref
		/// name="arg1"/&gt;, and no parameters give an empty string.
		/// </summary>
		private static string Print(CodeParameterDeclarationExpressionCollection parameters) {
			System.Text.StringBuilder sb = new System.Text.StringBuilder(parameters.Count * 5);

			for (int i = 0; i < parameters.Count; i++) {
				CodeParameterDeclarationExpression curr = parameters[i];
				if (i + 1 < parameters.Count) {
					sb.AppendFormat("<paramref name=\"{0}\"/>, ", curr.Name);
				} else {
					sb.AppendFormat("<paramref name=\"{0}\"/>", curr.Name);
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// For example, 3 gives "{0}, {1}, {2}"; the doubled braces in the pattern are literal
		/// braces.
		/// </summary>
		private static string GetFormatItems(int argCount) {
			System.Text.StringBuilder sb = new System.Text.StringBuilder(argCount * 5);

			for (int i = 0; i < argCount; i++) {
				if (i + 1 < argCount) {
					sb.AppendFormat("{{{0}}}, ", i);
				} else {
					sb.AppendFormat("{{{0}}}", i);
				}
			}

			return sb.ToString();
		}
	}
}
