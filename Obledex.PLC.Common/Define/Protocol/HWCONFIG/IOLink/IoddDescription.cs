namespace Obledex.PLC.Define.Protocol.HWCONFIG.IOLink
{
    /// <summary>
    /// Names that IODD files use.
    /// </summary>
    public static class IoddDescription
    {
        /// <summary>IODD type name of a boolean process data item.</summary>
        public const string DATA_TYPE_BOOLEAN = "BooleanT";
    }
}
