namespace Obledex.PLC.Common.Communication.Protocol.IO_Link
{
    /// <summary>The settings uploaded from one IO-Link master port.</summary>
    public class UploadPortInfo
    {
        public UploadPortInfo(byte portIndex)
        {
            PortIndex = portIndex;
        }

        public byte PortIndex { get; }

        public DeviceSetting DeviceSetting { get; set; }
    }
}
