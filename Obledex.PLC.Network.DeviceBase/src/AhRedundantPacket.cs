/*
 * Carries one redundancy notification: which of the three kinds of change occurred, held in
 * PacketType, and the boolean Status that goes with it.
 */
namespace Obledex.PLC.Network.DeviceBase
{
    public sealed class AhRedundantPacket
    {
        public enum RedundantPacketType
        {
            RedundantModeChanged, //冗餘模式變更
            ConnectedMasterStatusChanged, //冗餘連線狀態變更
            FiberOpticCableStatusChanged, //光纖斷線狀態變更
        }

        public RedundantPacketType PacketType
        {
            get;
            set;
        }

        public bool Status
        {
            get;
            set;
        }
    }
}
