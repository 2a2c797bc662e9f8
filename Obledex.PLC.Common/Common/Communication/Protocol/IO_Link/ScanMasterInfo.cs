using System.Collections.Generic;
using Obledex.PLC.Common.Utility;

namespace Obledex.PLC.Common.Communication.Protocol.IO_Link
{
    /// <summary>
    /// An IO-Link master module to scan. The scan command word holds the command in its high byte
    /// (1 scan, 0 cancel) and a bit per port to scan in its low byte. The scan status word holds two
    /// bits per port in its low byte, port 0 lowest: 0 scanning, 1 device found, 2 no device.
    /// </summary>
    public class ScanMasterInfo
    {
        /// <summary>Ports that the status byte can report.</summary>
        public const int MAX_PORT_COUNT = 4;

        public ScanMasterInfo(int bid, int sid, short slaveId, byte portCount)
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

        public List<ScanPortInfo> ScanPortInfoList { get; } = new List<ScanPortInfo>();

        /// <summary>The scan command word, or null when there are more ports than it can name.</summary>
        public byte[] ScanPack(bool isCancel)
        {
            if (ScanPortInfoList.Count > MAX_PORT_COUNT)
            {
                return null;
            }
            byte ports = 0;
            foreach (ScanPortInfo port in ScanPortInfoList)
            {
                ports |= (byte)(1 << port.PortIndex);
            }
            return isCancel ? new byte[] { 0x00, 0x00 } : new byte[] { 0x01, ports };
        }

        /// <summary>Sets each port's state from the scan status word.</summary>
        public MyResult ScanStatusUnpack(byte[] data)
        {
            if (data == null || data.Length < 2)
            {
                return MyResult.Failure(Language.DataLengthError);
            }
            foreach (ScanPortInfo port in ScanPortInfoList)
            {
                switch ((data[1] >> (port.PortIndex * 2)) & 0x03)
                {
                    case 0:
                        port.ScanStatus.DeviceStatus = ScanDeviceStatus.Scanning;
                        break;
                    case 1:
                        port.ScanStatus.DeviceStatus = ScanDeviceStatus.Exist;
                        break;
                    case 2:
                        port.ScanStatus.DeviceStatus = ScanDeviceStatus.NotExist;
                        break;
                    default:
                        return MyResult.Failure(Language.ScanStatusError);
                }
            }
            return MyResult.OK();
        }
    }
}
