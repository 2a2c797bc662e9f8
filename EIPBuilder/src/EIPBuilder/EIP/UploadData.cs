using System.Collections.Generic;
using EIPBuilder.NetworkNode;

namespace EIPBuilder.EIP
{
    /// <summary>
    /// A data exchange table uploaded from one port of a module: where it belongs in the project
    /// and the adapters it names.
    /// </summary>
    public struct UploadData
    {
        public int NetworkId;
        public int StationId;
        public int PortInx;
        public ModuleInfo ModInfo;
        public List<AdaterData> Adapters;
    }
}
