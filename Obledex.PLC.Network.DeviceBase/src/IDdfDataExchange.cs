/*
 * Describes one data exchange table: a read-only id, name, protocol and list of connection
 * entries, together with settable table-wide mode and flags.
 */
using Obledex.PLC.Common.Utility;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.DeviceBase
{
    public interface IDdfDataExchange
    {
        int Id { get; }
        string Name { get; }
        ProtocolType ProtocolType { get; }
        BindingListEx<IDdfDataExchangeInfo> DdfDataExchangeInfoList { get; }

        DataExchangeMode DataExchangeMode { get; set; }

        bool AutoScanFirstTime { get; set; }
        bool UpdateCycleApplyToAll { get; set; }
        bool ConnectionTimeoutApplyToAll { get; set; }

        /// <summary>
        /// Both creators return an IDdfDataExchangeInfo, the element type of
        /// DdfDataExchangeInfoList.
        /// </summary>
        IDdfDataExchangeInfo AddNewDdfDataExchangeInfoList();
        IDdfDataExchangeInfo CloneDdfDataExchangeInfo(int oldeConnectionId, int newConnectionId);
    }
}
