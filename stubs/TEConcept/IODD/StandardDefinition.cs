// Stand-in for the TEConcept IO-Link IODD library: one loaded IODD standard definitions file.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TEConcept.IOLink.IODD.Types;

namespace TEConcept.IOLink.IODD
{
    /// <summary>
    /// The standard variables, datatypes, error types, events and texts of an
    /// IODD-StandardDefinitions file, found by id or code.
    /// </summary>
    internal sealed class StandardDefinition
    {
        internal StandardDefinition(XElement root)
        {
            Root = root;
            XElement texts = root.Descendant("ExternalTextCollection");
            Texts = texts == null ? new ExternalTextCollection_t() : new ExternalTextCollection_t(texts);
            Variables = root.Descendants().Where(x => x.Name.LocalName == "Variable" && x.Attr("id") != null).ToDictionary(x => x.Attr("id"));
            Datatypes = root.Descendant("DatatypeCollection").Children("Datatype").ToDictionary(x => x.Attr("id"));
        }

        internal XElement Root { get; }

        internal ExternalTextCollection_t Texts { get; }

        internal Dictionary<string, XElement> Variables { get; }

        internal Dictionary<string, XElement> Datatypes { get; }
    }
}
