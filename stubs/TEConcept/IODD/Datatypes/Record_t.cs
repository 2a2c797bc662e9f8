// Stand-in for the TEConcept IO-Link IODD library: RecordT.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace TEConcept.IOLink.IODD.Datatypes
{
    /// <summary>
    /// Items packed at their bit offsets into bitLength bits; the items hold the values, and the
    /// record's raw value is built from them. Shown in hex.
    /// </summary>
    public sealed class Record_t : Datatype_t
    {
        internal Record_t(XElement datatype, IoddContext context) : base(datatype, context, (int)datatype.AttrLong("bitLength", 0))
        {
            Items = datatype.Children("RecordItem").Select(x => new RecordItem_t(x, context)).ToList();
        }

        public List<RecordItem_t> Items { get; }

        public override byte[] GetRawValue()
        {
            return Pack(BitLength, Items.Select(x => (x.Datatype, (int)x.BitOffset)));
        }

        public override void SetRawValue(byte[] data, ReceivedValueType receivedValueType)
        {
            base.SetRawValue(data, receivedValueType);
            Unpack(Raw, Items.Select(x => (x.Datatype, (int)x.BitOffset)));
        }

        internal override string GetValueText()
        {
            return ToHex(GetRawValue());
        }

        internal override bool TryParse(string text, out byte[] raw, out string errorMessage)
        {
            return TryParseHex(text, out raw, out errorMessage);
        }

        internal override Datatype_t GetSubindex(byte subindex)
        {
            RecordItem_t item = Items.FirstOrDefault(x => x.Subindex == subindex)
                ?? throw new ArgumentException("The record has no subindex " + subindex + ".");
            return item.Datatype;
        }

        /// <summary>
        /// Each item goes back to its own default value.
        /// </summary>
        internal override void Reset()
        {
            foreach (RecordItem_t item in Items)
            {
                item.Datatype.Reset();
            }
        }
    }
}
