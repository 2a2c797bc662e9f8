using System.Collections.Generic;

namespace Obledex.PLC.Common.Communication.Protocol.AH
{
    /// <summary>
    /// One parameter area of the CPU and its words.
    /// </summary>
    public class ParameterInfo
    {
        public int Id { get; set; }

        public ushort AreaCode { get; set; }

        public ushort WordCount { get; set; }

        public List<ushort> DataList { get; set; } = new List<ushort>();

        /// <summary>Whether a download writes this area.</summary>
        public bool IsDownload { get; set; }
    }
}
