/*
 * USB physical port that only sets InterfaceType to USB, keeping the base SinglePort type and Id
 * -1.
 */
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Network.DeviceBase
{
    internal class PortUSB : PhysicalPortBase
    {
        #region Constructor

        public PortUSB() : base(PortConnectionType.SinglePort)
        {
            InterfaceType = InterfaceType.USB;
        }

        #endregion Constructor
    }
}
