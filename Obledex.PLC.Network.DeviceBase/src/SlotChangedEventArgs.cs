/*
 * Event data naming which function-card slot changed, by its physical port id, and the slot type
 * involved.
 */
using Obledex.PLC.Define.Enum;
using System;

namespace Obledex.PLC.Network.DeviceBase
{
    public sealed class SlotChangedEventArgs : EventArgs
    {
        public int FunctionCardPhysicalPortId { get; set; }

        public FunctionCardSlotType FunctionCardSlotType { get; set; }
    }
}
