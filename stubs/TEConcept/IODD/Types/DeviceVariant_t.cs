// Stand-in for the TEConcept IO-Link IODD library: one DeviceVariant of an IODD.
using System.Xml.Linq;

namespace TEConcept.IOLink.IODD.Types
{
    /// <summary>
    /// A product of the device: its product id, name and description texts, and the file names of
    /// its symbol and icon (null when the IODD names none).
    /// </summary>
    public sealed class DeviceVariant_t
    {
        internal DeviceVariant_t(XElement deviceVariant, IoddContext context)
        {
            ProductId = deviceVariant.Attr("productId");
            DeviceSymbol = deviceVariant.Attr("deviceSymbol");
            DeviceIcon = deviceVariant.Attr("deviceIcon");
            Name = context.TextOf(deviceVariant, "Name");
            Description = context.TextOf(deviceVariant, "Description");
        }

        public string ProductId { get; }

        public Text_t Name { get; }

        public Text_t Description { get; }

        public string DeviceSymbol { get; }

        public string DeviceIcon { get; }
    }
}
