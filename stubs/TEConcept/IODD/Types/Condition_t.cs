// Stand-in for the TEConcept IO-Link IODD library: a Condition (variable, subindex, value) of an IODD.
using System.Xml.Linq;

namespace TEConcept.IOLink.IODD.Types
{
    /// <summary>
    /// Holds when the variable (or its record item at Subindex) has Value.
    /// </summary>
    public sealed class Condition_t
    {
        internal Condition_t(XElement condition)
        {
            VariableId = condition.Attr("variableId");
            Subindex = (byte)condition.AttrLong("subindex", 0);
            Value = condition.Attr("value");
        }

        public string VariableId { get; }

        public byte Subindex { get; }

        public string Value { get; }
    }
}
