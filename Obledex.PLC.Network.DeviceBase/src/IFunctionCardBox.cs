/*
 * Describes a function card box: its type, bitmap, slot list and slot-change event handler.
 */
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using System.Collections.Generic;
using System.Drawing;

namespace Obledex.PLC.Network.DeviceBase
{
    public interface IFunctionCardBox
    {
        IEnumerable<FunctionCardSlot> FunctionCardSlotList { get; }
        FunctionCardBoxType Type { get; }
        MyEventHandler<SlotChangedEventArgs> SlotChangedNotify { get; }
        Bitmap Image { get; }

        /// <summary>
        /// The nullable result lets a box slot map to no port id.
        /// </summary>
        int? GetFunctionCardPortId(FunctionCardBoxSlot functionCardBoxSlot);
    }
}
