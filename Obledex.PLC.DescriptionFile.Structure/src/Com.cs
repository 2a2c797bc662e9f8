/*
 * Holds one serial setting: interface, baud rate, data format, station number and mode, each as an
 * unparsed string.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{
    public class Com : ICom
    {
        public string Interface { get; set; }
        public string BaudRate { get; set; }
        public string DataFormat { get; set; }
        public string StationNum { get; set; }
        public string Mode { get; set; }
    }
}
