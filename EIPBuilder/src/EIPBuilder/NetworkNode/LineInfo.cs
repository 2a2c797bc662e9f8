using System;
namespace EIPBuilder.NetworkNode
{
    /// <summary>
    /// Drawn link between ports; ConnectionInfo.LineId refers to Id here.
    /// </summary>
    [Serializable]
    public class LineInfo
    {
        /// <summary>The connection is in running</summary>
        public bool IsEnable { get; set; }

        /// <summary>Line id</summary>
        public int Id { get; set; }

        /// <summary>Line color</summary>
        public int Color { get; set; }

        /// <summary>Protocol Type</summary>
        public int Protocol { get; set; }

        /// <summary>Line name</summary>
        public string Name { get; set; }
    }
}
