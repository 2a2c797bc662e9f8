/*
 * Holds one group of monitored registers: its direction, data type, word count and read values.
 * Nothing here ties WordCount to ValueList.Count.
 */
using System.Collections.Generic;
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Common.Communication.Protocol.AH
{
    /// <summary>
    /// Monitored input or output registers.
    /// </summary>
    public class AhSeriesRegisterInfo
    {
        public bool IsInput { get; set; }

        public DataType Type { get; set; }

        public ushort WordCount { get; set; }

        public List<ushort> ValueList { get; set; } = new List<ushort>();
    }
}
