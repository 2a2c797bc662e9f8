namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Card slot of a function card box: Slot1 is the card on the lowest card port (card 1), Slot2 the one on the highest (card 2).
    /// </summary>
    public enum FunctionCardBoxSlot
    {
        Slot1 = 0,
        Slot0 = Slot1,
        Slot_1 = Slot1,
        COM1 = Slot1,
        LeftSlot1 = Slot1,
        Front = Slot1,
        FunctionCardBoxCommunication = Slot1,
        Ethernet1 = Slot1,
        Slot2,
        COM2 = Slot2,
        Back = Slot2,
        FunctionCardBoxCard = Slot2
    }
}
