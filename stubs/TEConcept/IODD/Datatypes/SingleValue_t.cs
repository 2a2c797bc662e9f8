// Stand-in for the TEConcept IO-Link IODD library: a named SingleValue of a datatype.
using System.Xml.Linq;
using TEConcept.IOLink.IODD.Types;

namespace TEConcept.IOLink.IODD.Datatypes
{
    public sealed class SingleValue_t
    {
        internal SingleValue_t(XElement singleValue, IoddContext context)
        {
            Value = singleValue.Attr("value");
            Name = context.TextOf(singleValue, "Name");
        }

        public string Value { get; }

        public Text_t Name { get; }

        /// <summary>
        /// "Name (value)", as formatted values show a value that has a name.
        /// </summary>
        internal string Format()
        {
            return Name == null ? Value : Name.Value + " (" + Value + ")";
        }
    }
}
