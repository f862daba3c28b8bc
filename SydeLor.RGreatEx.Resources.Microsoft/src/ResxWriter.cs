/*
 * Writes .resx XML through an XmlTextWriter that keeps line breaks inside value elements. Starting
 * an element named value, in any case and with no prefix or namespace, sets a flag; the next
 * WriteString call then writes each CR and LF as a character entity. Every WriteString call clears
 * the flag, so only the first text written after that start tag is handled this way.
 */
using System.IO;
using System.Text;
using System.Xml;
using SydeLor.RGreatEx.Utils;

namespace SydeLor.RGreatEx.Resources.Microsoft
{
  public class ResxWriter : XmlTextWriter
  {
    const string ValueTagName = "value";
    bool inValue = false;

    public ResxWriter(Stream w, Encoding encoding)
      : base(w, encoding) {}
    public ResxWriter(string filename, Encoding encoding)
      : base(filename, encoding) {}
    public ResxWriter(TextWriter w)
      : base(w) {}

    public override void WriteStartElement(string prefix, string localName, string ns)
    {
      if (prefix == string.Empty && ns == string.Empty && StringUtil.EqualsIgnoreCase(localName, ValueTagName))
        inValue = true;

      base.WriteStartElement(prefix, localName, ns);
    }
    
    public override void WriteString(string text)
    {
      try
      {
        if (string.IsNullOrEmpty(text))
          base.WriteString(text);
        // special hack to preserve ENTER
        else if (inValue && (text.IndexOfAny(new[] { '\r', '\n' }) >= 0))
        {
          // Each CR or LF is written as an entity and all other characters as text, so "a\r\nb"
          // becomes a&#xD;&#xA;b.
          for (int i=0; i<text.Length; i++)
          {
            char c = text[i];

            // Character references survive reading as written, while XML parsers normalize literal
            // CR and CRLF to LF.
            if (c == '\r' || c == '\n')
              WriteCharEntity(c);
            else 
              base.WriteString(c.ToString());
          }
        }
        else
          base.WriteString(text);
      }
      finally
      {
        inValue = false;
      }
    }
  }
}
