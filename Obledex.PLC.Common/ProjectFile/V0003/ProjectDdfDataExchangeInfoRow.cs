namespace Obledex.PLC.ProjectFile.V0003
{
    /// <summary>
    /// One saved row of a data exchange entry. The address types are kept as their keywords.
    /// </summary>
    public class ProjectDdfDataExchangeInfoRow
    {
        public DataExchangeInfoRowTypeOptions RowType { get; set; }

        public string LocalStartAddressType { get; set; }

        public uint LocalStartAddressInteger { get; set; }

        public uint LocalStartAddressDecimalPoint { get; set; }

        public string RemoteStartAddressType { get; set; }

        public uint RemoteStartAddressInteger { get; set; }

        public uint RemoteStartAddressDecimalPoint { get; set; }

        public ushort Quantity { get; set; }

        public ushort FunctionCode { get; set; }
    }
}
