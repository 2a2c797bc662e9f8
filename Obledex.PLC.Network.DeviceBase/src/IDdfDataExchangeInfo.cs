/*
 * Describes one connection in a data exchange table: enable state, uint update cycle and timeout,
 * remote target by slave address, IP address and device type, and a bindable list of rows.
 */
using Obledex.PLC.ProjectFile.V0003;
using System.ComponentModel;

namespace Obledex.PLC.Network.DeviceBase
{
    public interface IDdfDataExchangeInfo
    {
        BindingList<IDdfDataExchangeInfoRow> Rows { get; }

        bool IsEnabled { get; set; }
        uint UpdateCycle { get; set; }
        uint ConnectionTimeout { get; set; }
        bool IsSupportReadWriteSynchronization { get; set; }
        uint SlaveAddress { get; set; }
        string IpAddress { get; set; }
        DeviceType RemoteDeviceType { get; set; }
        int IdCellMerge { get; set; }

        /// <summary>
        /// Returns an IDdfDataExchangeInfoRow, the element type of Rows.
        /// </summary>
        IDdfDataExchangeInfoRow AddNewRow();
    }
}
