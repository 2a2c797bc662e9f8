using System.Collections.Generic;

namespace Obledex.PLC.ProjectFile.V0003
{
    /// <summary>
    /// One saved remote device entry of a data exchange table, with its rows.
    /// </summary>
    public class ProjectDdfDataExchangeInfo
    {
        public bool IsEnabled { get; set; }

        public uint UpdateCycle { get; set; }

        public uint ConnectionTimeout { get; set; }

        public bool IsSupportReadWriteSynchronization { get; set; }

        public uint SlaveAddress { get; set; }

        public string IpAddress { get; set; }

        public DeviceType RemoteDeviceType { get; set; }

        public int IdCellMerge { get; set; }

        public List<ProjectDdfDataExchangeInfoRow> Rows { get; set; } = new List<ProjectDdfDataExchangeInfoRow>();
    }
}
