using System.Collections.Generic;
using EIPBuilder.NetworkNode;

namespace EIPBuilder.EIP
{
    /// <summary>
    /// The chassis configuration of one remote I/O adapter found in an uploaded table: the EDS of
    /// each slot (slot number to EDS path) and the station and module it belongs to.
    /// </summary>
    public class RTUData
    {
        public Dictionary<int, string> Config { get; set; }
        public ModuleInfo ModInfo { get; set; }
        public NodeInfo NodeInfo { get; set; }
        public string ChassisEdsPath { get; set; }
    }
}
