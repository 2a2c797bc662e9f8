// Stand-in for the TEConcept IO-Link IODD library: the DeviceVariantCollection of an IODD.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace TEConcept.IOLink.IODD.Types
{
    public sealed class DeviceVariantCollection_t
    {
        internal DeviceVariantCollection_t(XElement collection, IoddContext context)
        {
            DeviceVariants = collection.Children("DeviceVariant").Select(x => new DeviceVariant_t(x, context)).ToList();
        }

        public List<DeviceVariant_t> DeviceVariants { get; }
    }
}
