namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// IEC 61131-3 names of the PLC registers.
    /// </summary>
    public static class DataTypeExtension
    {
        /// <summary>
        /// The IEC prefix of a register: %I for inputs (X), %Q for outputs (Y), %M for memory (M, D);
        /// other registers keep their own name.
        /// </summary>
        public static string GetIecAliasName(this DataType dataType)
        {
            switch (dataType)
            {
                case DataType.X:
                    return "%I";
                case DataType.Y:
                    return "%Q";
                case DataType.M:
                case DataType.D:
                    return "%M";
                default:
                    return dataType.ToString();
            }
        }
    }
}
