// Stand-in for the TEConcept IO-Link IODD library: ArrayT.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace TEConcept.IOLink.IODD.Datatypes
{
    /// <summary>
    /// count elements of one simple datatype; element 1 (subindex 1) takes the most significant
    /// bits. Shown in hex.
    /// </summary>
    public sealed class Array_t : Datatype_t
    {
        internal Array_t(XElement datatype, IoddContext context) : base(datatype, context, 0)
        {
            Elements = Enumerable.Range(0, (int)datatype.AttrLong("count", 0)).Select(x => Of(datatype, context)).ToList();
            BitLength = Elements.Sum(x => x.BitLength);
        }

        public List<Datatype_t> Elements { get; }

        public override byte[] GetRawValue()
        {
            return Pack(BitLength, Parts());
        }

        public override void SetRawValue(byte[] data, ReceivedValueType receivedValueType)
        {
            base.SetRawValue(data, receivedValueType);
            Unpack(Raw, Parts());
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
            if (subindex < 1 || subindex > Elements.Count)
            {
                throw new ArgumentException("The array has no subindex " + subindex + ".");
            }
            return Elements[subindex - 1];
        }

        private IEnumerable<(Datatype_t, int)> Parts()
        {
            int elementBits = Elements.Count == 0 ? 0 : Elements[0].BitLength;
            return Elements.Select((x, i) => (x, (Elements.Count - 1 - i) * elementBits));
        }
    }
}
