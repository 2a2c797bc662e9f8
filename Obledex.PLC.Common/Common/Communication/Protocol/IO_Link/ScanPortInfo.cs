namespace Obledex.PLC.Common.Communication.Protocol.IO_Link
{
    /// <summary>One port of an IO-Link master to scan, and what the scan found on it.</summary>
    public class ScanPortInfo
    {
        public ScanPortInfo(byte portIndex)
        {
            PortIndex = portIndex;
        }

        /// <summary>Port number from 0.</summary>
        public byte PortIndex { get; }

        public ScanStatus ScanStatus { get; } = new ScanStatus();

        private ScanInformation _scanInformation;

        /// <summary>The device on the port; set only when one exists. It takes the port's index.</summary>
        public ScanInformation ScanInformation
        {
            get { return _scanInformation; }
            set
            {
                _scanInformation = value;
                if (value != null)
                {
                    value.PortIndex = PortIndex;
                }
            }
        }
    }
}
