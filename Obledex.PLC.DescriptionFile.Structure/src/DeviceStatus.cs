/*
 * Pairs a port index with the one exchange item that reports its status.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.DescriptionFile.Structure
{
    public class DeviceStatus : IDeviceStatus
    {
        public uint PortIndex { get; set; }
        public INormalExchangeItem NormalExchangeItem { get; set; }
    }
}
