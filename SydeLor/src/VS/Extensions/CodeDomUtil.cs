using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;

namespace SydeLor.VS.Extensions
{
	public class CodeDomUtil
	{
		public static readonly char[] CharsToReplace = new char[] { ' ', '\xa0', '.', ',', ';', '|', '~', '@', '#', '%', '^', '&', '*', '+', '-', '/', '\\', '<', '>', '?', '[', ']', '(', ')', '{', '}', '"', '\'', ':', '!', '$' };
		private const char UnderscoreChar = '_';
		private const char DotChar = '.';
		private const char ColonChar = ':';

		public static void AddToSummaryComments(CodeCommentStatementCollection codeComment, params string[] lines)
		{
			if (lines != null && lines.Length > 0)
			{
				List<string> commentLines = new List<string>(lines.Length);
				// Null and empty entries are dropped, and a summary block is written only if at
				// least one line survives.
				Array.ForEach(lines, delegate(string obj) { if (!String.IsNullOrEmpty(obj)) commentLines.Add(obj); });
				if (commentLines.Count > 0)
				{
					codeComment.Add(new CodeCommentStatement("<summary>", true));
					foreach (string line in commentLines)
					{
						// Multi-line entries become one comment line per
						// Environment.NewLine-separated part.
						foreach(string subLine in line.Split(new string[]{Environment.NewLine}, StringSplitOptions.None))
							codeComment.Add(new CodeCommentStatement(subLine, true));
					}
					codeComment.Add(new CodeCommentStatement("</summary>", true));
				}
			}
		}

		public static string VerifyIdentifier(CodeDomProvider codeDomProvider, string name)
		{
			return VerifyIdentifier(codeDomProvider, name, false);
		}

		/// <summary>
		/// Returns the name unchanged when it is already valid or when no repair attempt yields a
		/// valid identifier, so callers must still check the result.
		/// </summary>
		public static string VerifyIdentifier(CodeDomProvider codeDomProvider, string name, bool isNameSpace)
		{
			Assertion.IsNotNull(codeDomProvider, "codeDomProvider");
			Assertion.IsNotNull(name, "name");

			if (!codeDomProvider.IsValidIdentifier(name))
			{
				string modifiedName = name;
				if (modifiedName.Length > 0)
				{
					foreach (char ch in CharsToReplace)
					{
						// Namespaces keep dots and colons so their segments survive.
						if (isNameSpace && (ch == '.' || ch == ':'))
							continue;
						modifiedName = modifiedName.Replace(ch, '_');
					}
				}
				else
				{
					// An empty name becomes a single underscore.
					modifiedName = UnderscoreChar.ToString();
				}

				if (codeDomProvider.IsValidIdentifier(modifiedName))
					return modifiedName;

				modifiedName = codeDomProvider.CreateValidIdentifier(modifiedName);

				if (codeDomProvider.IsValidIdentifier(modifiedName))
					return modifiedName;

				// A leading underscore covers names that still start with a character an
				// identifier cannot begin with, such as a digit.
				modifiedName = UnderscoreChar + modifiedName;

				if (codeDomProvider.IsValidIdentifier(modifiedName))
					return modifiedName;
			}

			return name;
		}

		public static bool IsValidNamespace(string typeNamespace, CodeDomProvider codeDomProvider)
		{
			if (!String.IsNullOrEmpty(typeNamespace))
			{
				foreach (string part in typeNamespace.Split('.'))
				{
					string p = part.Trim();
					// Blank segments, as in "A..B" or a trailing dot, make the namespace invalid.
					if (String.IsNullOrEmpty(p) || !codeDomProvider.IsValidIdentifier(p))
						return false;
				}
				return true;
			}
			return false;
		}

		public static CodeConstructor CreateConstructor(MemberAttributes attributes)
		{
			return new CodeConstructor() { Attributes = attributes };
		}

		public static CodeMemberProperty CreateProperty(string name, Type type, MemberAttributes propertyAttributes, bool hasGet, bool hasSet)
		{
			return new CodeMemberProperty()
			{
				Name = name,
				HasGet = hasGet,
				HasSet = hasSet,
				Type = new CodeTypeReference(type, CodeTypeReferenceOptions.GlobalReference),
				Attributes = propertyAttributes
			};
		}

		public static CodeMemberField CreateField(string fieldName, Type fieldType, MemberAttributes attibutes)
		{
			return new CodeMemberField(new CodeTypeReference(fieldType, CodeTypeReferenceOptions.GlobalReference), fieldName) { Attributes = attibutes };
		}

		/// <summary>
		/// Finds the smallest argument count, up to the number of placeholders, that String.Format
		/// accepts. "{0} {2}" has 2 placeholders, but both 1 and 2 fail on index 2, so it returns
		/// 0.
		/// </summary>
		public static int GetFormatArgsCount(string value)
		{
			if (!String.IsNullOrEmpty(value))
			{
				int bracesCount = GetBracesCount(value);
				for (int argCount = 1; argCount <= bracesCount; argCount++)
				{
					try
					{
						object[] args = new object[argCount];
						String.Format(value, args);
						return argCount;
					}
					catch (FormatException)
					{
						//do nothing continue for()
					}
					catch
					{
						// Any error other than FormatException stops the search and yields 0.
						break;
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Counts unescaped brace pairs; doubled braces are skipped as escapes and an unmatched
		/// closing brace is ignored.
		/// </summary>
		private static int GetBracesCount(string value)
		{
			int curBraceCount = 0;
			int count = 0;
			int length = value.Length;
			for (int i = 0; i < length; i++)
			{
				char ch = value[i];
				switch (ch)
				{
					case '{':
						int ni = i + 1;
						if (ni < length && value[ni] == '{')
						{
							i = ni;
							continue;
						}
						else
						{
							curBraceCount++;
						}
						break;
					case '}':
						ni = i + 1;
						if (ni < length && value[ni] == '}')
						{
							i = ni;
							continue;
						}
						else if (curBraceCount > 0)
						{
							curBraceCount--;
							count++;
						}
						break;
					default:
						continue;
				}
			}
			return count;
		}
	}
}
