/*
 * Holds one saved data exchange table: its identity, protocol, update mode and apply-to-all flags,
 * plus the remote device entries it lists.
 */
using System.Collections.Generic;

namespace Obledex.PLC.ProjectFile.V0003
{
    /// <summary>
    /// One saved data exchange table of a module.
    /// </summary>
    public class ProjectDdfDataExchange
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public ProtocolType ProtocolType { get; set; }

        public DataExchangeMode DataExchangeMode { get; set; }

        public bool AutonScanFirstTime { get; set; }

        public bool UpdateCycleApplyToAll { get; set; }

        public bool ConnectionTimeoutApplyToAll { get; set; }

        /// <summary>
        /// Starts empty rather than null, so entries can be added at once.
        /// </summary>
        public List<ProjectDdfDataExchangeInfo> DdfDataExchangeInfoList { get; set; } = new List<ProjectDdfDataExchangeInfo>();
    }
}
