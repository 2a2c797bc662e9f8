using System;
using System.Collections.Generic;

namespace EIPBuilder.Parameter
{
    /// <summary>
    /// The rack configuration of a remote I/O adapter: the chassis EDS and the EDS of each slot
    /// (slot number to EDS path). Saved in the module's .conf file.
    /// </summary>
    [Serializable]
    public class ConfigurationData
    {
        public Dictionary<int, string> Config { get; set; }
        public string ChassisEdsPath { get; set; }
    }
}
