/*
 * Describes one row of a connection's exchange mapping. The local and the remote start address are
 * each split into a register type, a uint integer part and a uint decimal part, followed by a
 * ushort quantity and function code.
 */
using Obledex.PLC.Define.Enum;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.DeviceBase
{
    public interface IDdfDataExchangeInfoRow
    {
        DataExchangeInfoRowTypeOptions RowType { get; set; }
        RegisterType LocalStartAddressType { get; set; }
        uint LocalStartAddressInteger { get; set; }
        uint LocalStartAddressDecimalPoint { get; set; }
        RegisterType RemoteStartAddressType { get; set; }
        uint RemoteStartAddressInteger { get; set; }
        uint RemoteStartAddressDecimalPoint { get; set; }
        ushort Quantity { get; set; }
        ushort FunctionCode { get; set; }
    }
}
