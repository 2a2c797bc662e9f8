using System.Collections.Generic;

namespace Obledex.PLC.Common.Communication.Protocol.AS
{
    /// <summary>
    /// Error log of the CPU or of a module.
    /// </summary>
    public class AsModuleDiagnosis
    {
        public ushort ErrorLogCount { get; set; }

        public List<AsErrorLogItem> ErrorLogItems { get; set; } = new List<AsErrorLogItem>();
    }
}
