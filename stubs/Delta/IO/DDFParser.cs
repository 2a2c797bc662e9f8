// Stand-in for the maker's Delta.IO.DDFParser, written from how the suite calls it. It reads a
// device description kept as XML in the DDF folder: a file <id in 16 hex digits>*.xml whose root
// holds one element per part ("Parameter" ...), each with a Version attribute, and below it the
// sections (Group, Param, BitPar ...) as elements with attributes. The maker's own DDF encoding
// is not read.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Delta.IO
{
    public class DDFParser
    {
        private readonly string folder;

        public DDFParser(string ddfFolder)
        {
            this.folder = ddfFolder;
        }

        /// <summary>The highest Version of the description's parts; version stays as it was when none.</summary>
        public void GetNewestVersion(ulong id, ref string version)
        {
            string newest = this.Load(id).SelectMany(x => x.Root.Elements()).Select(x => (string)x.Attribute("Version"))
                .Where(x => x != null).OrderBy(x => x, StringComparer.Ordinal).LastOrDefault();
            if (newest != null)
            {
                version = newest;
            }
        }

        /// <summary>
        /// The element that the path names ("Parameter->Version": the Parameter element of that
        /// Version) with everything below it; language selects nothing here, as the names of all
        /// languages are attributes of each element.
        /// </summary>
        public void ApiForAll(ulong id, string path, string version, string language, ref DDF_Elements result)
        {
            string part = path.Split(new[] { "->" }, StringSplitOptions.None)[0];
            XElement element = this.Load(id).SelectMany(x => x.Root.Elements(part))
                .FirstOrDefault(x => (string)x.Attribute("Version") == version);
            if (element != null)
            {
                result = Convert(element);
            }
        }

        private XDocument[] Load(ulong id)
        {
            if (!Directory.Exists(this.folder))
            {
                return new XDocument[0];
            }
            return Directory.GetFiles(this.folder, id.ToString("X16") + "*.xml").Select(XDocument.Load).ToArray();
        }

        private static DDF_Elements Convert(XElement element)
        {
            DDF_Elements result = new DDF_Elements { ElementName = element.Name.LocalName };
            foreach (XAttribute attribute in element.Attributes())
            {
                result.Attributes[attribute.Name.LocalName] = attribute.Value;
            }
            result.ChildElements = element.Elements().Select(Convert).ToList();
            return result;
        }
    }
}
