// Stand-in for the TEConcept IO-Link IODD library: what the readers of one IODD share.
using System.Collections.Generic;
using System.Xml.Linq;
using TEConcept.IOLink.IODD.Types;

namespace TEConcept.IOLink.IODD
{
    /// <summary>
    /// The texts in the chosen language, the DatatypeCollection and the standard definitions that
    /// the parts of one IODD are read with.
    /// </summary>
    internal sealed class IoddContext
    {
        private readonly ExternalTextCollection_t _texts;
        private readonly Languages? _language;
        private readonly Dictionary<string, XElement> _datatypes = new Dictionary<string, XElement>();

        internal IoddContext(ExternalTextCollection_t texts, Languages? language, XElement datatypeCollection, StandardDefinition standard)
        {
            _texts = texts;
            _language = language;
            Standard = standard;
            foreach (XElement datatype in datatypeCollection.Children("Datatype"))
            {
                _datatypes[datatype.Attr("id")] = datatype;
            }
        }

        internal StandardDefinition Standard { get; }

        /// <summary>
        /// The text of a textId in the chosen language, else in the primary language, first from
        /// the IODD and then from the standard definitions; empty when neither has it.
        /// </summary>
        internal string Text(string textId)
        {
            return _texts.GetText(textId, _language) ?? Standard?.Texts.GetText(textId, _language) ?? string.Empty;
        }

        /// <summary>
        /// The text that the child element (such as Name or Description) refers to by its textId;
        /// null when the element has no such child.
        /// </summary>
        internal Text_t TextOf(XElement owner, string childName)
        {
            XElement child = owner.Child(childName);
            return child == null ? null : new Text_t(child.Attr("textId"), Text(child.Attr("textId")));
        }

        internal XElement Datatype(string datatypeId)
        {
            if (_datatypes.TryGetValue(datatypeId, out XElement datatype) || (Standard != null && Standard.Datatypes.TryGetValue(datatypeId, out datatype)))
            {
                return datatype;
            }
            throw new KeyNotFoundException("Unknown datatypeId " + datatypeId + ".");
        }
    }
}
