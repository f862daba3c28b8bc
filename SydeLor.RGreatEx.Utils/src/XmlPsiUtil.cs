/*
 * Helpers for editing and querying XML PSI trees. ChangeAttribute rebuilds an attribute value
 * token in place. GetAttribute finds an attribute by name and value. FindNodes collects the tags
 * with a given name through XmlElementFinder. Values are run through XmlUtil.EscapeXmlString so
 * they compare to, and are written as, the stored escaped text.
 */
using System;
using System.Collections.Generic;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.ExtensionsAPI;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Psi.Xml;
using JetBrains.ReSharper.Psi.Xml.Impl.Tree;
using JetBrains.ReSharper.Psi.Xml.Parsing;
using JetBrains.ReSharper.Psi.Xml.Tree;
using JetBrains.Util;
using SydeLor.RGreatEx.Utils.Visitors;

namespace SydeLor.RGreatEx.Utils
{
	public class XmlPsiUtil
	{
		private const string SinlgeQuoteChar = "'";

		private const string SingleQuoteStringFormat = "'{0}'";

		private const string DoubleQuoteStringFromat = "\"{0}\"";

		/// <summary>
		/// Replaces the attribute's value and keeps its quote style: a value written as 'x' and set
		/// to y becomes 'y', and anything not starting with a single quote gets double quotes.
		/// Nothing changes when the value is not an XmlValueToken.
		/// </summary>
		public static void ChangeAttribute(IXmlAttribute xmlAttribute, string value)
		{
			Assertion.IsNotNull(xmlAttribute, "xmlAttribute");

			var valueToken = xmlAttribute.Value as XmlValueToken;
			if (valueToken != null)
			{
				string format;
				if (xmlAttribute.Value.GetText().StartsWith(SinlgeQuoteChar))
					format = SingleQuoteStringFormat;
				else
					format = DoubleQuoteStringFromat;

				StringBuffer buffer = new StringBuffer(string.Format(format, XmlUtil.EscapeXmlString(value)));

				var valueNode = XmlElementFactory.GetElementFactory(xmlAttribute)
					.CreateAttributeValue(valueToken.GetTokenType(), buffer, 0, buffer.Length).ToTreeNode();

				// Swaps the old token for the new one directly in the tree, as a single-node child
				// range.
				LowLevelModificationUtil.ReplaceChildRange(valueToken, valueToken, new[] { valueNode });
			}
		}

		public static IXmlAttribute GetAttribute(IElement node, string fullName, string value)
		{
			Assertion.IsNotNull(node, "node");
			Assertion.IsNotNullOrEmpty(fullName, "fullName");
			Assertion.IsNotNull(value, "value");

			// The value is escaped because UnquotedValue is compared against the escaped text as
			// written in the file.
			string xmlValue = XmlUtil.EscapeXmlString(value);

			// Attribute containers are checked before tags. Any other node kind gives null.
			if (node is IXmlAttributeContainer)
				return ((IXmlAttributeContainer)node).GetAttribute(attr =>
					StringUtil.Equals(attr.AttributeName, fullName) && StringUtil.Equals(attr.UnquotedValue, xmlValue));
			if (node is IXmlTag)
				return ((IXmlTag)node).GetAttribute(attr =>
					StringUtil.Equals(attr.AttributeName, fullName) && StringUtil.Equals(attr.UnquotedValue, xmlValue));
			return null;
		}

		public static ICollection<IElement> FindNodes(IElement rootNode, string tagName)
		{
			Assertion.IsNotNull(rootNode, "rootNode");

			return FindNodes(rootNode, tagName, obj => true);
		}

		public static ICollection<IElement> FindNodes(IElement rootNode, string tagName, Predicate<IElement> predicate)
		{
			Assertion.IsNotNull(rootNode, "rootNode");
			Assertion.IsNotNull(predicate, "predicate");

			// The caller's predicate runs only on IXmlTag nodes whose FullTagName equals tagName.
			// The default overload passes a predicate that accepts every such tag.
			var finder = new XmlElementFinder(obj =>
				{
					IXmlTag tag = obj as IXmlTag;

					if (tag != null &&
						StringUtil.Equals(tag.FullTagName, tagName) &&
						predicate(obj))
						return true;
					return false;
				});

			finder.ProcessElement(rootNode);
			return finder.Elements;
		}
	}
}
