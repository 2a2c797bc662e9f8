namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Names of data units in the PLC programming software.
    /// </summary>
    public static class DataUnitExtension
    {
        /// <summary>
        /// The programming software's data type of one unit: BOOL, WORD or DWORD.
        /// </summary>
        public static string GetISPAttribute(this DataUnit dataUnit)
        {
            switch (dataUnit)
            {
                case DataUnit.Bit_1:
                    return "BOOL";
                case DataUnit.Bit_32:
                    return "DWORD";
                default:
                    return "WORD";
            }
        }
    }
}
