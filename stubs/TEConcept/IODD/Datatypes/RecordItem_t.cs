// Stand-in for the TEConcept IO-Link IODD library: a RecordItem of a RecordT.
using System.Xml.Linq;
using TEConcept.IOLink.IODD.Types;

namespace TEConcept.IOLink.IODD.Datatypes
{
    /// <summary>
    /// An item of a record: its subindex, its bit offset from the least significant bit of the
    /// record, its name and its simple datatype, which holds the item's value.
    /// </summary>
    public sealed class RecordItem_t
    {
        internal RecordItem_t(XElement recordItem, IoddContext context)
        {
            Subindex = (byte)recordItem.AttrLong("subindex", 0);
            BitOffset = (ushort)recordItem.AttrLong("bitOffset", 0);
            Name = context.TextOf(recordItem, "Name");
            Description = context.TextOf(recordItem, "Description");
            Datatype = Datatype_t.Of(recordItem, context);
        }

        public byte Subindex { get; }

        public ushort BitOffset { get; }

        public Text_t Name { get; }

        public Text_t Description { get; }

        public Datatype_t Datatype { get; }

        public int GetBitLength()
        {
            return Datatype.BitLength;
        }
    }
}
