// Stand-in for the TEConcept IO-Link IODD library: identity and communication features of an IODD.
using System.Xml.Linq;

namespace TEConcept.IOLink.IODD.Types
{
    /// <summary>
    /// Vendor and device identity (DeviceIdentity), data storage (Features) and the physical
    /// layer's minimum cycle time in microseconds, SIO and ISDU support (CommNetworkProfile).
    /// </summary>
    public sealed class DeviceBasicInfo_t
    {
        internal DeviceBasicInfo_t(IODDVersion version, XElement root, DeviceVariantCollection_t deviceVariants, IoddContext context)
        {
            XElement profileBody = root.Child("ProfileBody");
            XElement identity = profileBody.Child("DeviceIdentity");
            XElement physicalLayer = root.Child("CommNetworkProfile").Descendant("PhysicalLayer");
            IoddVersion = version;
            VendorId = (ushort)identity.AttrLong("vendorId", 0);
            DeviceId = (uint)identity.AttrLong("deviceId", 0);
            VendorName = identity.Attr("vendorName");
            VendorUrl = context.TextOf(identity, "VendorUrl")?.Value;
            VendorLogo = identity.Child("VendorLogo").Attr("name");
            DeviceName = context.TextOf(identity, "DeviceName")?.Value;
            DeviceFamily = context.TextOf(identity, "DeviceFamily")?.Value;
            DeviceVariantCollection = deviceVariants;
            DataStorageSupported = profileBody.Child("DeviceFunction").Child("Features").AttrBool("dataStorage");
            MinCycleTime = (uint)physicalLayer.AttrLong("minCycleTime", 0);
            SioSupported = physicalLayer.AttrBool("sioSupported");
            // Bit 0 of the M-sequence capability tells that the device answers ISDU requests.
            IsduSupported = (physicalLayer.AttrLong("mSequenceCapability", 0) & 1) != 0;
        }

        public IODDVersion IoddVersion { get; }

        public ushort VendorId { get; }

        public uint DeviceId { get; }

        public string VendorName { get; }

        public string VendorUrl { get; }

        public string VendorLogo { get; }

        public string DeviceName { get; }

        public string DeviceFamily { get; }

        public DeviceVariantCollection_t DeviceVariantCollection { get; }

        public uint MinCycleTime { get; }

        public bool DataStorageSupported { get; }

        public bool SioSupported { get; }

        public bool IsduSupported { get; }
    }
}
