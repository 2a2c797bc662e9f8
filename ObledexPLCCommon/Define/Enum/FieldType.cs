namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Edit field of a DDF parameter (the Field attribute: a member name or its number).
    /// </summary>
    public enum FieldType
    {
        Default = 0x01,
        COMBO = 0x05,
        COMBO_GRP = 0x06,
        TIME_ZONE = 0x0C,
        MAC_ADDR = 0x18,
        STRING_A = 0x70,
        ANSI_String = STRING_A,
        ANSIString = STRING_A,
        STRING_A_0x01 = 0x72,
        STRING_U = 0x73,
        Unicode_String = STRING_U,
        VisbleString = STRING_U,
        FILE_STRING_U = 0x75,
        FILE_STRING_XA0X02 = 0x77,
        FILE_STRING_A_0XREF = 0x79,
        IP_ADDR = 0x83
    }
}
