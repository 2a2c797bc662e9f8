/*
 * MII physical port that only sets InterfaceType to MII, keeping the base SinglePort type and Id
 * -1.
 */
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Network.DeviceBase
{
    internal class PortMII : PhysicalPortBase
    {
        #region Constructor

        public PortMII() : base(PortConnectionType.SinglePort)
        {
            InterfaceType = InterfaceType.MII;
        }

        #endregion Constructor
    }
}
