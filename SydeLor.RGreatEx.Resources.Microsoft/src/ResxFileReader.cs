/*
 * Parses .resx XML into three maps: string values by key, keys by string value, and every entry
 * name regardless of type. The path-based entry points first read the encoding from the XML
 * declaration, falling back to UTF-8, and then decode the file with it. Parsing walks data
 * elements in document order, takes their name, type and mimetype attributes, and reads the text
 * of the following value element. Any failure during parsing is rethrown as
 * InvalidOperationException, with the string and key maps cleared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using JetBrains.Util.DataStructures;
using SydeLor.RGreatEx.Common;
using SydeLor.RGreatEx.Utils;

namespace SydeLor.RGreatEx.Resources.Microsoft
{
  public class ResxFileReader
  {
    private const string DataNode = "data";
    private const string ValueNode = "value";

    private const string NameAttribute = "name";
    private const string TypeAttribute = "type";
    private const string MimeTypeAttribute = "mimetype";

    /// <summary>
    /// The file is opened a second time inside GetEncodingFromFile while this stream is open; both
    /// opens use read access with FileShare.Read, which lets them coexist.
    /// </summary>
    public static void Load(string path, IDictionary<string, string> stringsByKey, OneToListMap<string, string> keysByString, IDictionary<string, string> keys)
    {
      using (var fileStream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
      using (var reader = new StreamReader(fileStream, GetEncodingFromFile(path) ?? Encoding.UTF8))
      {
        Load(reader, stringsByKey, keysByString, keys);
      }
    }

    public static void Load(TextReader reader, IDictionary<string, string> stringsByKey, OneToListMap<string, string> keysByString, IDictionary<string, string> keys)
    {
      using (var xmlReader = new XmlTextReader(reader))
      {
        // With no resolver, external DTDs and entities are not fetched while reading.
        xmlReader.XmlResolver = null;
        // otherwise whitespaces will be concatenated!
        xmlReader.WhitespaceHandling = WhitespaceHandling.None;
        ParseXml(xmlReader, stringsByKey, keysByString, keys);
      }
    }

    public static string ReadXml(string path, out Encoding encoding)
    {
      using (var fileStream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
      {
         // The out encoding is the one actually used for decoding: the declared one, or UTF-8 when
         // the declaration names none or an unknown one.
         encoding = GetEncodingFromFile(path) ?? Encoding.UTF8;
        using (var reader = new StreamReader(fileStream, encoding))
        {
          return reader.ReadToEnd();
        }
      }
    }

    public static Encoding GetEncodingFromFile(string path)
    {
      Assertion.IsNotNullOrEmpty(path, "path");
      using (var fileStream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
      using (var reader = new StreamReader(fileStream, true))
      {
        var encodingFromXml = GetEncodingFromXml(reader);
        if (encodingFromXml != null)
          return encodingFromXml;
        return null;
      }
    }
    public static Encoding GetEncodingFromXml(string xmlContent)
    {
      using (StringReader stringReader = new StringReader(xmlContent))
      {
        var encodingFromXml = GetEncodingFromXml(stringReader);
        if (encodingFromXml != null)
          return encodingFromXml;
      }
      return null;
    }
    /// <summary>
    /// Reads nodes until the XML declaration and returns the encoding named by its encoding
    /// attribute, matched without case. An unknown encoding name makes Encoding.GetEncoding throw,
    /// which becomes null; a declaration without that attribute lets reading go on to the end,
    /// which also gives null.
    /// </summary>
    public static Encoding GetEncodingFromXml(TextReader xmlContent)
    {
      using (var textReader = new XmlTextReader(xmlContent))
      {
        textReader.XmlResolver = null;
        while (textReader.Read())
        {
          switch (textReader.NodeType)
          {
            case XmlNodeType.XmlDeclaration:
              for (var index = 0; index < textReader.AttributeCount; index++)
              {
                textReader.MoveToAttribute(index);
                switch (textReader.Name.ToLowerInvariant())
                {
                  case "encoding":
                    try
                    {
                      return Encoding.GetEncoding(textReader.Value);
                    }
                    catch
                    {
                      return null;
                    }
                }
              }
              break;
          }
        }
        return null;
      }
    }

    /// <summary>
    /// On any exception, the string and key maps are cleared and the error is wrapped with the
    /// SR.ResXFileIsInvalid message, keeping the original as the inner exception.
    /// </summary>
    private static void ParseXml(XmlTextReader reader, IDictionary<string, string> stringsByKey, OneToListMap<string,string> keysByString, IDictionary<string, string> keys)
    {
      try
      {
        ParseDataNode(reader, stringsByKey, keysByString, keys);
      }
      catch (Exception e)
      {
        stringsByKey.Clear();
        keys.Clear();
        throw new InvalidOperationException(SR.ResXFileIsInvalid, e);
      }
    }

    /// <summary>
    /// Each loop pass moves to the next data element and then to the first value element after it,
    /// reading the text inside the value tags.
    /// </summary>
    private static void ParseDataNode(XmlTextReader reader, IDictionary<string, string> stringsByKey, OneToListMap<string, string> keysByString, IDictionary<string, string> keys)
    {
      while (reader.Read())
      {
        if (reader.ReadToFollowing(DataNode))
        {
          // The indexer returns null for a missing attribute, so an entry without a name makes the
          // whole parse fail below.
          string key = reader[NameAttribute];
          string typeName = reader[TypeAttribute];
          string mimeType =  reader[MimeTypeAttribute];

          if (reader.ReadToFollowing(ValueNode))
          {
            WhitespaceHandling init = reader.WhitespaceHandling;
            try
            {
              // Whitespace is switched to Significant only while the value is read, so
              // whitespace-only values such as a single space are kept; Load sets None for the
              // rest of the document, and the finally block restores it.
              reader.WhitespaceHandling = WhitespaceHandling.Significant;
              var value = reader.ReadString();
              if (key == null)
                throw new InvalidOperationException(SR.InvalidResourceNameFormat(value));
              // ignore resources other than pure strings
              if (value != null && IsStringType(typeName) && string.IsNullOrEmpty(mimeType))
              {
                // Add throws on a duplicate name, which ParseXml turns into the invalid-file
                // error; for name Hello and value Hi, Hello maps to Hi and Hi lists Hello.
                stringsByKey.Add(key, value);
                keysByString.AddValue(value, key);
              }
              // Every named entry with a value is added here, including non-string ones, so keys
              // holds all names in use.
              keys.Add(key, key);
            }
            finally
            {
              reader.WhitespaceHandling = init;
            }
          }
        }
      }
    }

    /// <summary>
    /// A missing type means a plain string; otherwise everything from the first comma on is
    /// dropped, so "System.String, mscorlib" becomes System.String and matches
    /// typeof(string).FullName.
    /// </summary>
    private static bool IsStringType(string typeName)
    {
      if (string.IsNullOrEmpty(typeName))
        return true;
      return StringUtil.Equals(GetTypeFromTypeName(typeName), typeof(string).FullName);
    }

    private static string GetTypeFromTypeName(string typeName)
    {
      var commaIndex = typeName.IndexOf(',');
      return commaIndex < 0 ? typeName : typeName.Substring(0, commaIndex);
    }
  }
}
