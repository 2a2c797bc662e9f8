/*
 * Bound to one port index that cannot change later; its setting and both process data blocks start
 * as empty defaults that the caller replaces or fills.
 */
namespace Obledex.PLC.Common.Communication.Protocol.IO_Link
{
    /// <summary>What a download writes to one IO-Link master port.</summary>
    public class DownloadPortInfo
    {
        public DownloadPortInfo(byte portIndex)
        {
            PortIndex = portIndex;
        }

        public byte PortIndex { get; }

        public DeviceSetting DeviceSetting { get; set; } = new DeviceSetting();

        public ProcessData ProcessDataInput { get; set; } = new ProcessData();

        public ProcessData ProcessDataOutput { get; set; } = new ProcessData();
    }
}
