/*
 * Declares how a device manages its function card box and slots. Slots are addressed by a nullable
 * physical port id and carry a FunctionCardSlotType. Each add and remove call has matching Support
 * and Can queries. Card numbers are set and read per FunctionCardBoxSlot, detection mode is set
 * per port, and the box type can be changed.
 */
using Obledex.PLC.Define.Enum;
using System.Collections.Generic;

namespace Obledex.PLC.Network.DeviceBase
{
    public interface IFunctionCardBehavior
    {
        IFunctionCardBox FunctionCardBox { get; }

        bool AddFunctionCardSlot(int? functionCardPhysicalPortId, FunctionCardSlotType slotType);
        bool RemoveFunctionCardSlot(int? functionCardPhysicalPortId);

        void ChangeBoxType(FunctionCardBoxType functionCardBoxType);

        bool SupportFunctionCardSlot(int? functionCardPhysicalPortId, FunctionCardSlotType functionCardSlotType);
        IEnumerable<FunctionCardSlotType> GetFunctionCardSlotSupportList(int? functionCardPhysicalPortId);

        bool CanRemoveFunctionCardBox();
        bool CanRemoveFunctionCardSlot(int? functionCardPhysicalPortId);

        /// <summary>
        /// Takes an int card number but GetFunctionCard returns a ushort.
        /// </summary>
        bool SetFunctionCard(FunctionCardBoxSlot slot, int cardNo);

        ushort GetFunctionCard(FunctionCardBoxSlot functionCardBoxSlot);

        ushort GetCanPortWorkingMode();

        IEnumerable<FunctionCardBoxType> GetSupportFunctionCardBoxType();

        void SetFunctionCardDetectionMode(int? functionCardPhysicalPortId , CardDetectMode cardDetectMode);
        CardDetectMode GetFunctionCardDetectionMode(int? functionCardPhysicalPortId);
    }
}
