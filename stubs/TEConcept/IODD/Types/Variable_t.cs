// Stand-in for the TEConcept IO-Link IODD library: a Variable (ISDU parameter) of an IODD.
using System.Linq;
using System.Xml.Linq;
using TEConcept.IOLink.IODD.Datatypes;

namespace TEConcept.IOLink.IODD.Types
{
    /// <summary>
    /// A parameter at an ISDU index: its datatype holds the current value, which starts at the
    /// default value (for records, the RecordItemInfo default of each item).
    /// </summary>
    public sealed class Variable_t
    {
        private readonly XElement _definition;
        private readonly IoddContext _context;

        /// <summary>
        /// Reads a Variable or DirectParameterOverlay element; for a StdVariableRef, the standard
        /// definition with the reference's default value and single value restrictions.
        /// </summary>
        internal Variable_t(XElement definition, IoddContext context, XElement standardReference)
        {
            _definition = definition;
            _context = context;
            Id = definition.Attr("id");
            Index = (ushort)definition.AttrLong("index", 0);
            AccessRights = ToAccess(definition.Attr("accessRights"));
            Name = context.TextOf(definition, "Name");
            Description = context.TextOf(definition, "Description");
            Datatype = Datatype_t.Of(definition, context);
            Datatype.DefaultValue = standardReference?.Attr("defaultValue") ?? definition.Attr("defaultValue");
            foreach (XElement info in definition.Children("RecordItemInfo"))
            {
                Datatype.GetSubindex((byte)info.AttrLong("subindex", 0)).DefaultValue = info.Attr("defaultValue");
            }
            if (standardReference != null)
            {
                Datatype.RestrictSingleValues(standardReference.Children("StdSingleValueRef"));
                foreach (XElement item in standardReference.Children("StdRecordItemRef"))
                {
                    Datatype_t itemDatatype = Datatype.GetSubindex((byte)item.AttrLong("subindex", 0));
                    itemDatatype.DefaultValue = item.Attr("defaultValue") ?? itemDatatype.DefaultValue;
                    itemDatatype.RestrictSingleValues(item.Children("StdSingleValueRef"));
                }
            }
            Datatype.Reset();
        }

        public string Id { get; }

        public ushort Index { get; }

        public Text_t Name { get; }

        public Text_t Description { get; }

        public Access AccessRights { get; }

        public string DefaultValue
        {
            get { return Datatype.DefaultValue; }
        }

        public Datatype_t Datatype { get; }

        /// <summary>
        /// "ro", "wo" or "rw" (the default).
        /// </summary>
        internal static Access ToAccess(string accessRights)
        {
            return accessRights == "ro" ? Access.READ : accessRights == "wo" ? Access.WRITE : Access.READ_WRITE;
        }

        /// <summary>
        /// A second datatype of this variable's kind, holding its own value.
        /// </summary>
        internal Datatype_t NewDatatype()
        {
            return Datatype_t.Of(_definition, _context);
        }

        /// <summary>
        /// The standard variable that a StdVariableRef names; null when no standard definitions
        /// file defines it.
        /// </summary>
        internal static Variable_t FromStandard(XElement reference, IoddContext context)
        {
            XElement definition = null;
            if (context.Standard == null || !context.Standard.Variables.TryGetValue(reference.Attr("id"), out definition))
            {
                return null;
            }
            return new Variable_t(definition, context, reference);
        }
    }
}
