using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using SydeLor.Annotations;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.i18n.XmlResource;
using SydeLor.RGreatEx.Utils;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Xml;
using JetBrains.DocumentModel.Impl;
using JetBrains.Util;

namespace SydeLor.RGreatEx.i18n.XmlResource
{
	public class ResxFile : ResourceFile
	{
		public ResxFile(IProjectFile projectFile)
			: base(projectFile)
		{
		}

		[CanBeNull]
		public override IProjectFile GetGeneratedCodeFile()
		{
			return this.ProjectFile.GetGeneratedCode();
		}

		protected override void ReadResourceData(
			[NotNull] Dictionary<string, string> stringsByKey,
			[NotNull] OneToListMap<string, string> keysByString,
			[NotNull] Dictionary<string, string> allKeys)
		{
			if (stringsByKey == null)
			{
				throw new ArgumentNullException("stringsByKey");
			}

			if (keysByString == null)
			{
				throw new ArgumentNullException("keysByString");
			}

			if (allKeys == null)
			{
				throw new ArgumentNullException("allKeys");
			}

			using (TextReader reader = new StringReader(this.GetText()))
			{
				ResxFileReader.Load(reader, stringsByKey, keysByString, allKeys);
			}
		}

		#region ReSharper 3.1 tweaks

		public override string GetText() // This is overriden because the ResourceFile object has no knowledge of encoding
		{
			var documentManager = DocumentManager.GetInstance(this.ProjectFile.GetSolution());
			var document = (DocumentBase)documentManager.GetDocument(this.ProjectFile);
			var encoding = ResxFileReader.GetEncodingFromXml(document.GetText());
			// The document encoding is switched only when the XML declaration names a resolvable
			// encoding that differs, and the text is then fetched again so it is decoded with that
			// encoding.
			if ((encoding != null) && !Equals(document.Encoding, encoding))
			{
				document.Encoding = encoding;
			}

			return document.GetText();
		}

		#endregion ReSharper 3.1 tweaks
	}

	public class ResxFileProviderFactory : ResourceProviderFactory
	{
		public override ResourceProvider Create(IProject project)
		{
			return new ResxFileProvider(project);
		}
	}

	#region from ReSharper 3.1

	/// <summary>
	/// A reader/parser for .resx file contents using Microsoft DataNode format.
	/// </summary>
	public class ResxFileReader
	{
		private const string DataNode = "data";
		private const string MimeTypeAttribute = "mimetype";
		private const string NameAttribute = "name";
		private const string TypeAttribute = "type";
		private const string ValueNode = "value";

		/// <summary>
		/// Loads string entries from the specified <paramref name="path" />.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <param name="stringsByKey">The strings by key.</param>
		/// <param name="keysByString">The keys by string.</param>
		/// <param name="keys">The keys.</param>
		/// <exception cref="System.ArgumentNullException">
		/// Thrown if <paramref name="path" /> is <c>null</c>, <paramref name="stringsByKey" /> is
		/// <c>null</c>, <paramref name="keysByString" /> is <c>null</c>, or <paramref name="keys" /> is <c>null</c>.
		/// </exception>
		public static void Load(
			[NotNull] string path,
			[NotNull] IDictionary<string, string> stringsByKey,
			[NotNull] OneToListMap<string, string> keysByString,
			[NotNull] IDictionary<string, string> keys)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}

			if (stringsByKey == null)
			{
				throw new ArgumentNullException("stringsByKey");
			}

			if (keysByString == null)
			{
				throw new ArgumentNullException("keysByString");
			}

			if (keys == null)
			{
				throw new ArgumentNullException("keys");
			}

			using (var fileStream = File.Open(
				path, FileMode.Open, FileAccess.Read, FileShare.Read))
			using (var reader = new StreamReader(fileStream, GetEncodingFromFile(path) ?? Encoding.UTF8))
			{
				Load(reader, stringsByKey, keysByString, keys);
			}
		}

		/// <summary>
		/// Loads string entries from the specified <paramref name="reader" />.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="stringsByKey">The strings by key.</param>
		/// <param name="keysByString">The keys by string.</param>
		/// <param name="keys">The keys.</param>
		/// <exception cref="System.ArgumentNullException">
		/// Thrown if <paramref name="reader" /> is <c>null</c>, <paramref name="stringsByKey" /> is
		/// <c>null</c>, <paramref name="keysByString" /> is <c>null</c>, or <paramref name="keys" /> is <c>null</c>.
		/// </exception>
		public static void Load([NotNull] TextReader reader,
			[NotNull] IDictionary<string, string> stringsByKey,
			[NotNull] OneToListMap<string, string> keysByString,
			[NotNull] IDictionary<string, string> keys)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			if (stringsByKey == null)
			{
				throw new ArgumentNullException("stringsByKey");
			}

			if (keysByString == null)
			{
				throw new ArgumentNullException("keysByString");
			}

			if (keys == null)
			{
				throw new ArgumentNullException("keys");
			}

			using (var xmlReader = new XmlTextReader(reader))
			{
				// A null resolver stops external DTDs and entities from being fetched while
				// parsing.
				xmlReader.XmlResolver = null;
				xmlReader.WhitespaceHandling = WhitespaceHandling.None;
				ParseXml(xmlReader, stringsByKey, keysByString, keys);
			}
		}

		/// <summary>
		/// Reads the xml data, setting the output <paramref name="encoding" /> to the file's content encoding.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <param name="encoding">The encoding.</param>
		/// <returns>The XML content of the file.</returns>
		/// <exception cref="ArgumentNullException">Thrown if <paramref name="path" /> is <c>null</c>.</exception>
		public static string ReadXml([NotNull] string path, [CanBeNull] out Encoding encoding)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}

			using (var fileStream = File.Open(
				path, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				// Opens the file a second time while fileStream is still open; FileShare.Read on
				// both handles allows this.
				encoding = GetEncodingFromFile(path);
				using (var reader = new StreamReader(fileStream, encoding ?? Encoding.UTF8))
				{
					return reader.ReadToEnd();
				}
			}
		}

		/// <summary>
		/// Gets the encoding from file.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <returns></returns>
		[CanBeNull]
		public static Encoding GetEncodingFromFile([NotNull] string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				throw new ArgumentNullException("path");
			}

			using (var fileStream = File.Open(
				path, FileMode.Open, FileAccess.Read, FileShare.Read))
			using (var reader = new StreamReader(fileStream, true))
			{
				return GetEncodingFromXml(reader);
			}
		}

		/// <summary>
		/// Gets the encoding of the specified <paramref name="xmlContent" />.
		/// If it's not specified, it returns <c>null</c>.
		/// </summary>
		/// <param name="xmlContent">Content of the XML.</param>
		/// <returns>The charset encoding based on the xml content.</returns>
		/// <exception cref="System.ArgumentNullException">Thrown if <paramref name="xmlContent" /> is <c>null</c>.</exception>
		public static Encoding GetEncodingFromXml([NotNull] string xmlContent)
		{
			if (xmlContent == null)
			{
				throw new ArgumentNullException("xmlContent");
			}

			using (var reader = new StringReader(xmlContent))
			{
				return GetEncodingFromXml(reader);
			}
		}

		/// <summary>
		/// Gets the encoding of the specified <paramref name="xmlContent" />.
		/// If it's not specified, it returns <c>null</c>.
		/// </summary>
		/// <param name="xmlContent">The XML content.</param>
		/// <returns>The charset encoding based on the xml content.</returns>
		/// <exception cref="System.ArgumentNullException">
		/// Thrown if <paramref name="xmlContent" /> is <c>null</c>.
		/// </exception>
		[CanBeNull]
		public static Encoding GetEncodingFromXml([NotNull] TextReader xmlContent)
		{
			if (xmlContent == null)
			{
				throw new ArgumentNullException("xmlContent");
			}

			using (var xmlReader = new XmlTextReader(xmlContent))
			{
				xmlReader.XmlResolver = null;
				// Scans the whole document when no declaration exists; only the first
				// declaration's encoding attribute is used.
				while (xmlReader.Read())
				{
					if (xmlReader.NodeType != XmlNodeType.XmlDeclaration)
					{
						continue;
					}

					for (int i = 0; i < xmlReader.AttributeCount; ++i)
					{
						xmlReader.MoveToAttribute(i);
						switch (xmlReader.Name.ToLowerInvariant())
						{
							case "encoding":
								try
								{
									return Encoding.GetEncoding(xmlReader.Value);
								}
								catch
								{
									// An unknown or unsupported encoding name yields null rather
									// than an exception.
									return null;
								}
						}
					}
				}

				return null;
			}
		}
		#region Parsing methods
		private static void ParseXml([NotNull] XmlTextReader reader,
			[NotNull] IDictionary<string, string> stringsByKey,
			[NotNull] OneToListMap<string, string> keysByString,
			[NotNull] IDictionary<string, string> keys)
		{
			try
			{
				ResxFileReader.ParseDataNode(reader, stringsByKey, keysByString, keys);
			}
			catch (Exception ex)
			{
				// keysByString is not cleared here, so after a failed parse it can still hold
				// entries whose keys are gone from the other two maps.
				stringsByKey.Clear();
				keys.Clear();
				throw new InvalidOperationException(SR.ResXFileIsInvalid, ex);
			}
		}

		private static void ParseDataNode([NotNull] XmlTextReader reader,
			[NotNull] IDictionary<string, string> stringsByKey,
			[NotNull] OneToListMap<string, string> keysByString,
			[NotNull] IDictionary<string, string> keys)
		{
			while (reader.Read())
			{
				// Read followed by ReadToFollowing skips at least one node per loop. Data elements
				// are found anywhere in the document, not only under the root.
				if (!reader.ReadToFollowing(ResxFileReader.DataNode))
				{
					continue;
				}

				var key = reader[ResxFileReader.NameAttribute];
				var typeName = reader[ResxFileReader.TypeAttribute];
				var mimeType = reader[ResxFileReader.MimeTypeAttribute];

				// If a data element has no value child, this jumps ahead to the next value in the
				// document, possibly inside a later data element, so it pairs with the wrong key.
				if (!reader.ReadToFollowing(ResxFileReader.ValueNode))
				{
					continue;
				}

				WhitespaceHandling oldMode = reader.WhitespaceHandling;
				try
				{
					// Significant whitespace is kept only while reading the value so leading and
					// trailing spaces in texts survive; the old mode is restored for the rest of
					// the scan.
					reader.WhitespaceHandling = WhitespaceHandling.Significant;
					string value = reader.ReadString();
					if ((key != null) && !keys.ContainsKey(key))
					{
						// Entries with a mime type or a non-string type are recorded only in keys,
						// so they still block reuse of their names.
						if ((value != null) && (ResxFileReader.IsStringType(typeName) &&
							string.IsNullOrEmpty(mimeType)))
						{
							stringsByKey.Add(key, value);
							keysByString.AddValue(value, key);
						}

						// When a key is repeated in a file, only the first one takes effect.
						keys.Add(key, key);
					}
				}
				finally
				{
					reader.WhitespaceHandling = oldMode;
				}
			}
		}
		#endregion

		#region Utils
		private static bool IsStringType(string typeName)
		{
			if (string.IsNullOrEmpty(typeName))
			{
				// A missing type denotes a string
				return true;
			}

			return
				SydeLor.RGreatEx.Utils.StringUtil.EqualsOrdinal(
					ResxFileReader.GetTypeFromTypeName(typeName),
					typeof(string).FullName);
		}

		private static string GetTypeFromTypeName(string typeName)
		{
			// Drops the assembly qualifier, for example "System.String, mscorlib, Version=..."
			// becomes "System.String".
			var commaIndex = typeName.IndexOf(',');
			return (commaIndex < 0) ? typeName : typeName.Substring(0, commaIndex);
		}
		#endregion
	}
	#endregion
}
