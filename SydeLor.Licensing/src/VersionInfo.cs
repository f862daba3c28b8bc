/*
 * Holds an immutable product name, version and release date, and builds a list of them from an XML
 * document. LoadVersionInfos reads the whole reader into a DOM and selects the version elements
 * under the product element whose name attribute matches. It then parses each element's name and
 * date attributes.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace SydeLor.Licensing
{
    public class VersionInfo
    {
        public VersionInfo(string productName, Version version, DateTime releaseDate)
        {
            productName_ = productName;
            version_ = version;
            releaseDate_ = releaseDate;
        }

        public Version Version { get { return version_; } }

        public DateTime ReleaseDate { get { return releaseDate_; } }

        public string ProductName { get { return productName_; } }

        public static List<VersionInfo> LoadVersionInfos(string productName, XmlReader xmlReader)
        {
            var doc = new XmlDocument();
            doc.Load(xmlReader);

            // No matching product yields an empty list. A version element lacking a name or date
            // attribute fails with NullReferenceException on the attribute's InnerText.
            var nodes = doc.SelectNodes(string.Format("/data/product[@name='{0}']/version", productName));
            var result = new List<VersionInfo>(nodes.Count);
            foreach (XmlNode node in nodes)
            {
                string versionText = node.Attributes["name"].InnerText;
                DateTime date = ReleaseDateAttribute.GetDate(node.Attributes["date"].InnerText);
                // Version needs at least major and minor parts, so text such as "2.1" parses but
                // "1" or "abc" throws.
                result.Add(new VersionInfo(productName, new Version(versionText), date));
            }
            return result;
        }

        private readonly Version version_;
        private readonly DateTime releaseDate_;
        private readonly string productName_;
    }
}
