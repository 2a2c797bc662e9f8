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
        private static DDFParser instance;
        private readonly string folder;

        public DDFParser(string ddfFolder)
        {
            this.folder = ddfFolder;
        }

        /// <summary>The parser of the DDF folder beside the program.</summary>
        public static DDFParser Instance
        {
            get { return instance ?? (instance = new DDFParser(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DDF"))); }
        }

        /// <summary>
        /// One value that the path names: "Product->Version->ProdDescr->ProdFuncName" is the
        /// ProdFuncName attribute of the ProdDescr element of the Product part of that Version.
        /// value stays as it was when the path leads nowhere.
        /// </summary>
        public void ApiForAll(ulong id, string path, string version, string language, ref string value)
        {
            string[] names = path.Split(new[] { "->" }, StringSplitOptions.None);
            XElement element = this.Load(id).SelectMany(x => x.Root.Elements(names[0]))
                .FirstOrDefault(x => (string)x.Attribute("Version") == version);
            for (int i = 2; element != null && i < names.Length - 1; i++)
            {
                element = element.Element(names[i]);
            }
            string last = names[names.Length - 1];
            string found = element == null ? null : (string)element.Attribute(last) ?? (string)element.Element(last);
            if (found != null)
            {
                value = found;
            }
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
