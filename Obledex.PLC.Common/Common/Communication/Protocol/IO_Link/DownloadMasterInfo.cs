/*
 * Fixes the target module's BID, SID, slave id and port count at construction, while the port list
 * starts empty and holds only the ports the caller adds.
 */
using System.Collections.Generic;

namespace Obledex.PLC.Common.Communication.Protocol.IO_Link
{
    /// <summary>An IO-Link master module to download, with the ports to write.</summary>
    public class DownloadMasterInfo
    {
        public DownloadMasterInfo(int bid, int sid, short slaveId, byte portCount)
        {
            BID = bid;
            SID = sid;
            SlaveId = slaveId;
            PortCount = portCount;
        }

        public int BID { get; }

        public int SID { get; }

        public short SlaveId { get; }

        public byte PortCount { get; }

        /// <summary>
        /// Nothing here checks this list against PortCount.
        /// </summary>
        public List<DownloadPortInfo> DownloadPortInfoList { get; } = new List<DownloadPortInfo>();
    }
}
