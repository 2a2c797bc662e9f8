using System.Collections.Generic;

namespace Obledex.PLC.Common.Communication.Protocol.AH
{
    /// <summary>
    /// Error log of a module.
    /// </summary>
    public class AhModuleDiagnosis
    {
        public ushort ErrorLogCount { get; set; }

        public List<AhErrorLogItem> ErrorLogItems { get; set; } = new List<AhErrorLogItem>();
    }
}
