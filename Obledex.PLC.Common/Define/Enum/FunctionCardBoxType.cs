namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Kind of function card box (the enclosure that holds a CPU's or module's function cards).
    /// </summary>
    public enum FunctionCardBoxType
    {
        None,
        Empty = None,
        Mode1,
        Mode2,
        Mode3,
        Mode4,
        Mode5,
        Standard,
        AS_FEN01,
        AS_FEN02,
        AS_FPFN02,
        AS_FOPC02,
        AS_FFTP01,
        Slot_1,
        Slot_2,
        Slot_6,
        Slot_6_Double,
        Slot_8,
        SubModule1Slot,
        SubModule2Slot,
        SubModule3Slot,
        SubModule4Slot,
        SubModule5Slot,
        NoSlot,
        FourSlots,
        EightSlots,
        TwelveSlots,
        SixteenSlots
    }
}
