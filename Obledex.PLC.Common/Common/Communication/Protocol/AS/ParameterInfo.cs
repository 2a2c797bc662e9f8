using System.Collections.Generic;

namespace Obledex.PLC.Common.Communication.Protocol.AS
{
    /// <summary>
    /// One parameter block of the CPU: its words from BeginAddr on, or of an area.
    /// </summary>
    public class ParameterInfo
    {
        public int Id { get; set; }

        public ushort AreaCode { get; set; }

        public uint BeginAddr { get; set; }

        public ushort WordCount { get; set; }

        public List<ushort> DataList { get; set; } = new List<ushort>();

        /// <summary>Whether a download writes this block.</summary>
        public bool IsDownload { get; set; }
    }
}
