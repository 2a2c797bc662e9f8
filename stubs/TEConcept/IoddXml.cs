// Stand-in for the TEConcept IO-Link IODD library: XML helpers of the stand-in's IODD reader.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace TEConcept.IOLink
{
    /// <summary>
    /// Element and attribute look-ups by local name, so IODD 1.0.1 and 1.1 files (two XML
    /// namespaces) are read by the same code.
    /// </summary>
    internal static class IoddXml
    {
        private static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";

        public static XElement Child(this XElement element, string name)
        {
            return element?.Elements().FirstOrDefault(x => x.Name.LocalName == name);
        }

        public static IEnumerable<XElement> Children(this XElement element, string name)
        {
            return element == null ? Enumerable.Empty<XElement>() : element.Elements().Where(x => x.Name.LocalName == name);
        }

        public static XElement Descendant(this XElement element, string name)
        {
            return element?.Descendants().FirstOrDefault(x => x.Name.LocalName == name);
        }

        public static string Attr(this XElement element, string name)
        {
            return (string)element?.Attribute(name);
        }

        public static bool AttrBool(this XElement element, string name)
        {
            string value = element.Attr(name);
            return value == "true" || value == "1";
        }

        public static long AttrLong(this XElement element, string name, long defaultValue)
        {
            string value = element.Attr(name);
            return value == null ? defaultValue : long.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The xsi:type of a datatype element without its prefix, such as "RecordT".
        /// </summary>
        public static string XsiType(this XElement element)
        {
            string type = (string)element.Attribute(Xsi + "type") ?? string.Empty;
            return type.Substring(type.IndexOf(':') + 1);
        }
    }
}
