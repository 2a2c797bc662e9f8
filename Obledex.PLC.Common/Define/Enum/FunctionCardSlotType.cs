namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Kind of function card: the number is the card's DDF ModuleID (a hex string such as 0x2000107), the primary
    /// keyword the product name (ProdType) of the card's own DDF.
    /// </summary>
    public enum FunctionCardSlotType
    {
        None = 0,
        Empty = None,
        [Obledex.PLC.Common.Utility.Extension.EnumExtension.PrimaryKeyword("AS-F232")]
        Rs232 = 0x2000101,
        Card_RS232 = Rs232,
        Rs422 = 0x2000102,
        Card_RS422_4 = Rs422,
        Rs422Isol = 0x2000103,
        Rs422With5Vdc = 0x2000104,
        Rs422With12Vdc = 0x2000105,
        Ethernet = 0x2000106,
        Card_Enet = Ethernet,
        AS_FEN02 = 0x2000107,
        AS_FPFN02 = 0x2000108,
        AS_FOPC02 = 0x2000109,
        AS_FFTP01 = 0x200010A,
        Card_AI_2_AO_2 = 0x200010B,
        Card_AI_4_AO_4 = 0x200010C,
        Card_Temperature = 0x200010D,
        Card_USB = 0x200010E,
        Card_RS485_2 = 0x200010F,
        RS485_2W = Card_RS485_2,
        RS485_4W = 0x2000110,
        BD_RS232 = 0x2000111,
        BD_RS422 = 0x2000112,
        BD_CAN = 0x2000113,
        AD4 = 0x2000114,
        DA4 = 0x2000115,
        DI4_DO4 = 0x2000116,
        DO8 = 0x2000117,
        AS00SCMCanOpen = 0x2000118,
        AS30SCMCanOpen = 0x2000119,
        AS300CanOpen = 0x200011A,
        AS320QEIM = 0x200011B,
        AS320SCM28Ch = 0x200011C,
        RTU_2 = 0x200011D,
        DMC20_1 = 0x200011E,
        HH_ILINK_MASTER = 0x200011F,
        NotImplemented = 0x20001FF
    }
}
