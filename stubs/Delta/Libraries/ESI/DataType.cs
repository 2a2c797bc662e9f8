// Stand-in for the maker's ESI data type codes: the CoE base data types by their ESI names,
// with BasedOn (0) for any type that is defined from others (records, arrays, enums).
namespace Delta.Libraries.ESI
{
    public enum DataType : ushort
    {
        BasedOn = 0x0000,
        BOOL = 0x0001,
        SINT = 0x0002,
        INT = 0x0003,
        DINT = 0x0004,
        USINT = 0x0005,
        UINT = 0x0006,
        UDINT = 0x0007,
        REAL = 0x0008,
        STRING = 0x0009,
        LREAL = 0x0011,
        LINT = 0x0015,
        ULINT = 0x001B,
        BYTE = 0x001E,
    }
}
