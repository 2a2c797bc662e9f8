/*
 * Groups communication settings: Display starts null, while the serial, CAN and Ethernet lists
 * start empty through property initializers.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Define.Enum;
using System.Collections.Generic;

namespace Obledex.PLC.DescriptionFile.Structure
{
    public class ParamComm : IParamComm
    {
        public IDisplay Display { get; set; }
        public IEnumerable<ICom> ComList { get; set; } = new List<ICom>();
        public IEnumerable<ICan> CanList { get; set; } = new List<ICan>();
        public IEnumerable<IEth> EthList { get; set; } = new List<IEth>();
    }
}
