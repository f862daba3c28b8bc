/*
 * Keeps a per-solution registry of members whose string arguments should not be treated as
 * localizable. It also keeps a static set of string-building methods (Format, Concat, Join) that
 * are "skipped", which passes the decision on to the enclosing expression. Entries are keyed by
 * member full name, and entries with the same name are merged by their argument names. ReadFromXml
 * and WriteToXml save these entries as Method, Property and Constructor elements, and Init seeds
 * defaults only when no settings were read. GetNonLocalizableElement starts from a call argument
 * and checks its root super members, then the member itself, against the solution's manager or the
 * shared fallback.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using JetBrains.ComponentModel;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.Util;
using SydeLor.RGreatEx.Utils;
using SydeLor.RGreatEx.Utils.Services;

namespace SydeLor.RGreatEx.Components
{
	[SolutionComponentImplementation]
	[SolutionComponentInterface(ProgramConfigurations.ALL)]
	public class LocalizableManager : IXmlExternalizableSolutionComponent
	{
		private const string SettingsTagName = "NonLocalizable";
		private const string ConstructorTag = "Constructor";
		private const string PropertyTag = "Property";
		private const string MethodTag = "Method";

		private const string TypeNameAttribute = "TypeName";
		private const string ArgumentsAttribute = "Arguments";
		private const string NameAttribute = "Name";

		/// <summary>
		/// Returned when nothing matches; its Second is null, which Contains always reports as not
		/// found.
		/// </summary>
		private static readonly Pair<string, MemberInfo> Empty = new Pair<string, MemberInfo>();
		/// <summary>
		/// Fallback used by GetInstanse when there is no solution or no registered component.
		/// </summary>
		private static readonly LocalizableManager Default = new LocalizableManager();

		/// <summary>
		/// Shared by every instance and filled once by the static constructor; unlike
		/// nonLocalizable it is never persisted.
		/// </summary>
		internal static readonly Dictionary<string, MemberInfo> skipped = new Dictionary<string, MemberInfo>();

		private readonly Dictionary<string, MemberInfo> nonLocalizable = new Dictionary<string, MemberInfo>();
		private readonly object lockObject = new object();

		/// <summary>
		/// Set only by ReadFromXml with a non-null element; once true, Init leaves the loaded
		/// entries untouched.
		/// </summary>
		private bool readed = false;

		static LocalizableManager()
		{
			AddSkippedElement(MemberInfo.CreateMethod(typeof(string).FullName, "Format"));
			AddSkippedElement(MemberInfo.CreateMethod(typeof(string).FullName, "Concat"));
			AddSkippedElement(MemberInfo.CreateMethod(typeof(string).FullName, "Join"));
		}

		public void Init()
		{
			// Defaults are seeded only when no settings were read, e.g. the ArgumentException
			// constructors are registered with just their paramName argument, and each add raises
			// ContentsChanged.
			if (!readed)
			{
				nonLocalizable.Clear();
				AddNonLocalizableElementInfo(MemberInfo.CreateConstructor(typeof(ArgumentException).FullName, "paramName"));
				AddNonLocalizableElementInfo(MemberInfo.CreateConstructor(typeof(ArgumentNullException).FullName, "paramName"));
				AddNonLocalizableElementInfo(MemberInfo.CreateConstructor(typeof(ArgumentOutOfRangeException).FullName, "paramName"));

				AddNonLocalizableElementInfo(MemberInfo.CreateMethod(typeof(System.Web.UI.TemplateControl).FullName, "GetLocalResourceObject"));
				AddNonLocalizableElementInfo(MemberInfo.CreateMethod(typeof(System.Web.UI.TemplateControl).FullName, "GetGlobalResourceObject"));
				AddNonLocalizableElementInfo(MemberInfo.CreateMethod(typeof(System.Web.HttpContext).FullName, "GetLocalResourceObject"));
				AddNonLocalizableElementInfo(MemberInfo.CreateMethod(typeof(System.Web.HttpContext).FullName, "GetGlobalResourceObject"));
			}
		}

		private static void AddSkippedElement(MemberInfo memberInfo)
		{
			// Duplicate full names are ignored rather than merged.
			if (!skipped.ContainsKey(memberInfo.FullName))
				skipped.Add(memberInfo.FullName, memberInfo);
		}

		public void Dispose()
		{
		}

		void ISolutionComponent.AfterSolutionOpened()
		{
		}

		void ISolutionComponent.BeforeSolutionClosed()
		{
		}

		public event ComponentEventHandler ContentsChanged;

		#region IXmlExternalizableComponent Members

		string IXmlExternalizableComponent.TagName
		{
			get { return SettingsTagName; }
		}

		XmlExternalizationScope IXmlExternalizableComponent.Scope
		{
			get { return XmlExternalizationScope.GLOBAL; }
		}

		void IXmlExternalizable.ReadFromXml(XmlElement element)
		{
			// With a null element the flag stays false, so a later Init still seeds the defaults.
			readed = false;
			if (element != null)
			{
				try
				{
					// Saved settings replace the current entries entirely, and repeated full names
					// in the XML are merged by AddNonLocalizableElementInfo.
					nonLocalizable.Clear();
					foreach (XmlElement methodElement in element.SelectNodes(MethodTag))
					{
						// A missing TypeName or Name attribute makes the indexer return null, so
						// .Value throws; the exception propagates, but the finally block still
						// marks the settings as read.
						MemberInfo elementInfo = MemberInfo.CreateMethod(methodElement.Attributes[TypeNameAttribute].Value, methodElement.Attributes[NameAttribute].Value, GetArguments(methodElement));
						AddNonLocalizableElementInfo(elementInfo);
					}

					foreach (XmlElement propertyElement in element.SelectNodes(PropertyTag))
					{
						MemberInfo elementInfo = MemberInfo.CreateProperty(propertyElement.Attributes[TypeNameAttribute].Value, propertyElement.Attributes[NameAttribute].Value, GetArguments(propertyElement));
						AddNonLocalizableElementInfo(elementInfo);
					}

					foreach (XmlElement ctorElement in element.SelectNodes(ConstructorTag))
					{
						MemberInfo elementInfo = MemberInfo.CreateConstructor(ctorElement.Attributes[TypeNameAttribute].Value, GetArguments(ctorElement));
						AddNonLocalizableElementInfo(elementInfo);
					}
				}
				finally
				{
					readed = true;
				}
			}
		}

		bool IXmlExternalizable.WriteToXml(XmlElement element)
		{
			// Holding the lock keeps Add and Remove from changing the dictionary while it is
			// enumerated.
			lock (lockObject)
			{
				if (element != null)
				{
					foreach (MemberInfo memberInfo in nonLocalizable.Values)
						WriteElementInfo(memberInfo, element);
				}
				// Reports success even when the element is null and nothing was written.
				return true;
			}
		}
		#endregion

		public static LocalizableManager GetInstanse(ISolution solution)
		{
			return solution != null ? solution.GetComponent<LocalizableManager>() ?? Default : Default;
		}

		public void AddNonLocalizableElementInfo(MemberInfo memberInfo)
		{
			Assertion.IsNotNull(memberInfo, "memberInfo");
			lock (lockObject)
			{
				// An existing entry absorbs the new argument names instead of being replaced; a
				// new entry stores the passed object itself.
				if (nonLocalizable.ContainsKey(memberInfo.FullName))
					nonLocalizable[memberInfo.FullName].AddArgumentNames(memberInfo.ArgumentNames);
				else
					nonLocalizable.Add(memberInfo.FullName, memberInfo);
			}
			OnContentsChanged();
		}

		public void RemoveElementInfo(MemberInfo memberInfo)
		{
			Assertion.IsNotNull(memberInfo, "elementInfo");
			lock (lockObject)
			{
				if (nonLocalizable.ContainsKey(memberInfo.FullName))
				{
					MemberInfo item = nonLocalizable[memberInfo.FullName];
					// Only the given argument names are removed, and the entry goes only when none
					// remain, e.g. {paramName, message} minus {message} leaves {paramName}.
					item.RemoveArgumentNames(memberInfo.ArgumentNames);
					if (item.ArgumentNames.Count == 0)
						nonLocalizable.Remove(memberInfo.FullName);
				}
			}
			OnContentsChanged();
		}

		public bool IsSkipped(MemberInfo memberInfo)
		{
			return Contains(skipped, memberInfo);
		}

		public bool IsNonLocalizable(MemberInfo memberInfo)
		{
			return Contains(nonLocalizable, memberInfo);
		}

		private bool Contains(IDictionary<string, MemberInfo> members, MemberInfo memberInfo)
		{
			if (memberInfo != null)
			{
				MemberInfo element;
				lock (lockObject)
				{
					if (members.TryGetValue(memberInfo.FullName, out element))
					{
						// An entry with no argument names, or with an empty name, matches any
						// call; otherwise every queried argument must be listed. E.g. the entry
						// {paramName} matches a query {paramName} but not {message}, and a query
						// with no arguments always matches.
						if (element.ArgumentNames.Count > 0 && !element.ArgumentNames.Contains(String.Empty))
						{
							foreach (string argument in memberInfo.ArgumentNames)
							{
								if (!element.ArgumentNames.Contains(argument))
									return false;
							}
						}
						return true;
					}
				}
			}
			return false;
		}

		protected void OnContentsChanged()
		{
			if (ContentsChanged != null)
				ContentsChanged(this);
		}

		/// <summary>
		/// A null parametersOwner yields Empty. For overridable members, each root super member is
		/// checked first through recursion, and its match wins over the member's own entry. The
		/// create flag is only passed through to StringLiteralService.
		/// </summary>
		public static Pair<string, MemberInfo> GetNonLocalizableElement(IArgument argument, IArgumentsOwner argumentsOwner, IParametersOwner parametersOwner, bool create)
		{
			Assertion.IsNotNull(argument, "argument");
			Assertion.IsNotNull(argumentsOwner, "argumentsOwner");

			if (parametersOwner != null)
			{
				LocalizableManager manager = GetInstanse(argument.GetProject().GetSolution());
				IOverridableMember overridableMember = parametersOwner as IOverridableMember;
				if (overridableMember != null)
				{
					foreach (OverridableMemberInstance memberInstance in overridableMember.GetRootSuperMembers(true))
					{
						Pair<string, MemberInfo> nonLocalizableMember = GetNonLocalizableElement(argument, argumentsOwner, memberInstance.Member as IParametersOwner, create);
						if (manager.IsNonLocalizable(nonLocalizableMember.Second))
							return nonLocalizableMember;
						if (manager.IsSkipped(nonLocalizableMember.Second))
							return StringLiteralService.GetInstance(argument).GetNonLocalizableMemberInfo(argument.GetContainingElement<IExpression>(false), create);
					}
				}

				Pair<string, MemberInfo> memberInfo = StringLiteralService.GetInstance(argument).CreateMemberInfo(argument, argumentsOwner, parametersOwner);
				if (manager.IsNonLocalizable(memberInfo.Second))
					return memberInfo;
				if (manager.IsSkipped(memberInfo.Second))
					return StringLiteralService.GetInstance(argument).GetNonLocalizableMemberInfo(argument.GetContainingElement<IExpression>(false), create);
				// The member is neither non-localizable nor skipped, so there is no match.
				return Empty;
			}

			return Empty;
		}

		private static void WriteElementInfo(MemberInfo memberInfo, XmlNode element)
		{
			switch (memberInfo.MemberKind)
			{
				case MemberKind.Constructor:
					WriteConstructor(memberInfo, element);
					break;
				case MemberKind.Method:
					WriteMethod(memberInfo, element);
					break;
				case MemberKind.Property:
					WriteProperty(memberInfo, element);
					break;
				// Unknown member kinds are written as Method elements.
				default:
					WriteMethod(memberInfo, element);
					break;
			}
		}

		private static void WriteConstructor(MemberInfo memberInfo, XmlNode element)
		{
			XmlElement ctorElement = XmlUtil.CreateElement(element, ConstructorTag);
			XmlUtil.CreateAttributeWithValue(ctorElement, TypeNameAttribute, memberInfo.TypeFullName);
			// Constructors carry no Name attribute, matching ReadFromXml, which reads only
			// TypeName and Arguments for them.
			XmlUtil.CreateAttributeWithValue(ctorElement, ArgumentsAttribute, GetArguments(memberInfo));
		}

		private static void WriteMethod(MemberInfo memberInfo, XmlNode element)
		{
			XmlElement methodElement = XmlUtil.CreateElement(element, MethodTag);
			XmlUtil.CreateAttributeWithValue(methodElement, TypeNameAttribute, memberInfo.TypeFullName);
			XmlUtil.CreateAttributeWithValue(methodElement, NameAttribute, memberInfo.ElementName);
			XmlUtil.CreateAttributeWithValue(methodElement, ArgumentsAttribute, GetArguments(memberInfo));
		}

		private static void WriteProperty(MemberInfo memberInfo, XmlNode element)
		{
			XmlElement propertyElement = XmlUtil.CreateElement(element, PropertyTag);
			XmlUtil.CreateAttributeWithValue(propertyElement, TypeNameAttribute, memberInfo.TypeFullName);
			XmlUtil.CreateAttributeWithValue(propertyElement, NameAttribute, memberInfo.ElementName);
			XmlUtil.CreateAttributeWithValue(propertyElement, ArgumentsAttribute, GetArguments(memberInfo));
		}

		private static string GetArguments(MemberInfo memberInfo)
		{
			return ListUtil.ToString<string>(memberInfo.ArgumentNames);
		}

		private static string[] GetArguments(XmlNode element)
		{
			if (element != null)
			{
				XmlAttribute arguments = element.Attributes[ArgumentsAttribute];
				if (arguments != null)
				{
					string value = arguments.Value ?? String.Empty;
					// E.g. "a,,b" gives ["a","b"], but ", ," leaves " ", which trims to an empty
					// name that Contains treats as matching any arguments.
					string[] argumentNames = value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
					for (int i = 0; i < argumentNames.Length; i++)
						argumentNames[i] = argumentNames[i].Trim();
					return argumentNames;
				}
			}
			// A missing Arguments attribute gives no argument names, so the resulting entry
			// matches any call.
			return EmptyArray<string>.Instance;
		}
	}
}
