using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Obledex.PLC.DescriptionFile.Parser
{
    /// <summary>
    /// The instance reader that the EDS Builder, the EIP Builder and the File Manager use
    /// (GetInstance, then ReadString / ReadStringList / ReadAllKeys / ReadAllSections), over the
    /// static readers of this class, and the product catalog (ProdCatalog.edsit) look-ups by EDS file.
    /// </summary>
    public sealed partial class EdsParser
    {
        private static readonly EdsParser _instance = new EdsParser();

        private EdsParser()
        {
        }

        public static EdsParser GetInstance()
        {
            return _instance;
        }

        /// <summary>
        /// Every call rereads the file, so there is nothing to clear.
        /// </summary>
        public void ClearCache()
        {
        }

        public void ReadAllSections(string filePath, ref List<string> sections)
        {
            sections = GetAllSections(filePath) ?? new List<string>();
        }

        public void ReadAllKeys(string filePath, string section, ref List<string> keys)
        {
            keys = GetAllKeys(filePath, section) ?? new List<string>();
        }

        /// <summary>
        /// The key's value without comments and the ending ';'; quoted text comes without its quotes
        /// (strings that follow each other are joined). defaultValue when the key is missing or empty.
        /// </summary>
        public void ReadString(string filePath, string section, string key, string defaultValue, out string value)
        {
            var fields = new List<string>();
            ReadStringList(filePath, section, key, ref fields);
            value = string.Join(",", fields);
            if (value == string.Empty)
            {
                value = defaultValue;
            }
        }

        /// <summary>
        /// The key's comma-separated fields (a comma inside quotes stays in its field), without
        /// comments and the ending ';'. keepQuotes leaves quoted fields as they are written.
        /// </summary>
        public void ReadStringList(string filePath, string section, string key, ref List<string> values, bool keepQuotes = false)
        {
            values = new List<string>();
            string pure = GetPureFieldValue(GetValue(filePath, section, key)).Trim().TrimEnd(';').Trim();
            if (pure == string.Empty)
            {
                return;
            }

            var field = new StringBuilder();
            bool quoted = false;
            foreach (char c in pure + ",")
            {
                if (c == '"')
                {
                    quoted = !quoted;
                }
                if (c != ',' || quoted)
                {
                    field.Append(c);
                    continue;
                }
                string text = field.ToString().Trim();
                if (!keepQuotes && text.StartsWith("\""))
                {
                    text = string.Concat(Regex.Matches(text, "\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value));
                }
                values.Add(text);
                field.Clear();
            }
        }

        /// <summary>
        /// A link path as whole hex bytes: "20 4 24 1" becomes "20 04 24 01".
        /// </summary>
        public void LinkPathComplement(ref string linkPath)
        {
            linkPath = string.Join(" ", linkPath.Trim('"').Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries)
                .Select(b => b.PadLeft(2, '0').ToUpper()));
        }

        /// <summary>
        /// The installed EDS files of the same device (vendor, type and code, the first 12 characters
        /// of the file name) in the catalog: file name to its version "MajRev.MinRev" (MinRev in two
        /// digits, as the EIP builder shows it).
        /// </summary>
        public Dictionary<string, string> GetAllEdsVersionFromXmlList(string edsPath, string xmlListPath)
        {
            var versions = new Dictionary<string, string>();
            string device = Path.GetFileNameWithoutExtension(edsPath);
            if (!File.Exists(xmlListPath) || device.Length < 12)
            {
                return versions;
            }

            foreach (var eds in XElement.Load(xmlListPath).Descendants().Where(e => e.Name.LocalName.StartsWith("EdsName")))
            {
                string name = eds.Name.LocalName.Substring(7);
                if (name.StartsWith(device.Substring(0, 12)))
                {
                    versions[name] = int.Parse((string)eds.Attribute("MajRev")) + "." + int.Parse((string)eds.Attribute("MinRev")).ToString("D2");
                }
            }
            return versions;
        }

        /// <summary>
        /// Removes the EDS file's entry from the catalog, and its class and vendor when they are left empty.
        /// </summary>
        public void RemoveEdsFromXmlList(string edsPath, string xmlListPath)
        {
            if (!File.Exists(xmlListPath))
            {
                return;
            }

            var catalog = XElement.Load(xmlListPath);
            foreach (var eds in catalog.Descendants("EdsName" + Path.GetFileNameWithoutExtension(edsPath)).ToList())
            {
                var prodClass = eds.Parent;
                eds.Remove();
                if (!prodClass.HasElements && prodClass.Parent != null)
                {
                    var vendor = prodClass.Parent;
                    prodClass.Remove();
                    if (!vendor.HasElements && vendor.Parent != null)
                    {
                        vendor.Remove();
                    }
                }
            }
            catalog.Save(xmlListPath);
        }
    }
}
