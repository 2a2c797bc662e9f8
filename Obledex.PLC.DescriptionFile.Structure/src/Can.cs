/*
 * Holds one CAN setting's input and output addresses and counts, all kept as unparsed strings.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{
    public class Can : ICan
    {
        public string InputAddr { get; set; }
        public string InputCount { get; set; }
        public string OutputAddr { get; set; }
        public string OutputCount { get; set; }
    }
}
