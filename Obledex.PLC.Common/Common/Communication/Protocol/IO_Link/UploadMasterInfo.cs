/*
 * Unlike the download and scan counterparts, the constructor creates an entry for every port up
 * front, so an upload covers the whole module.
 */
using System.Collections.Generic;

namespace Obledex.PLC.Common.Communication.Protocol.IO_Link
{
    /// <summary>An IO-Link master module to upload, with an entry for each of its ports.</summary>
    public class UploadMasterInfo
    {
        public UploadMasterInfo(int bid, int sid, short slaveId, byte portCount)
        {
            BID = bid;
            SID = sid;
            SlaveId = slaveId;
            PortCount = portCount;
            // The list's initializer has already run here, so adding works; portCount 4 gives
            // ports 0, 1, 2 and 3, and 0 leaves the list empty.
            for (byte port = 0; port < portCount; port++)
            {
                UploadPortInfoList.Add(new UploadPortInfo(port));
            }
        }

        public int BID { get; }

        public int SID { get; }

        public short SlaveId { get; }

        public byte PortCount { get; }

        public List<UploadPortInfo> UploadPortInfoList { get; } = new List<UploadPortInfo>();
    }
}
