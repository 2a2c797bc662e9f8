/*
 * Holds one Ethernet setting: mode, IP, mask and port, each as a string.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{
    public class Eth : IEth
    {
        public string Mode { get; set; }
        public string IP { get; set; }
        public string Mask { get; set; }
        public string Port { get; set; }
    }
}
