using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Common.Communication.Protocol.AH
{
    /// <summary>
    /// Module found in a slot by a scan.
    /// </summary>
    public class AhSlotBasicInformation
    {
        public ushort ModuleID { get; set; }

        public ushort Version { get; set; }

        public AhModuleStatus ModuleStatus { get; set; }

        public ushort ModuleErrorCode { get; set; }
    }
}
