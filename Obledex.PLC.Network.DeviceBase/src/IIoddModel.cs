/*
 * Two IODD views. One holds the IOLinkDeviceDescription_t model with all and modified parameter
 * lists. The other holds the version plus device, vendor and product ids.
 */
using TEConcept.IOLink.IODD.Types;
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Network.DeviceBase
{
    public interface IIoddParameter{
        IOLinkDeviceDescription_t IoddModel { get; }
        System.Collections.Generic.List<IoddParameter> AllParameterList { get; }
        System.Collections.Generic.List<IoddParameter> ModifiedParameterList { get; }
    }

    public interface IIoddUnique{
        IoddVersion Version { get; }

        uint DeviceId { get; }
        uint VendorId { get; }
        string ProductId { get; }
    }
}
