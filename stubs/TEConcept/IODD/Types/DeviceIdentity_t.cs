// Stand-in for the TEConcept IO-Link IODD library: the DeviceIdentity of an IODD.
using System.Xml.Linq;

namespace TEConcept.IOLink.IODD.Types
{
    public sealed class DeviceIdentity_t
    {
        internal DeviceIdentity_t(XElement deviceIdentity, IoddContext context)
        {
            DeviceVariantCollection = new DeviceVariantCollection_t(deviceIdentity.Child("DeviceVariantCollection"), context);
        }

        public DeviceVariantCollection_t DeviceVariantCollection { get; }
    }
}
