/*
 * Exposes an IO-Link master with its port count and process data device range.
 */
namespace Obledex.PLC.Network.DeviceBase
{
    public interface IIoLinkInfo
    {
        IOLinkMaster IoLinkMaster { get; }
        int PortCount { get; }
        FunctionCardDeviceRange ProcessDataDeviceRange { get; }
    }
}
