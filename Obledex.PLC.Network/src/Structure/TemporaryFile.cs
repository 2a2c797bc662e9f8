using Obledex.PLC.Common.Utility;
using Obledex.PLC.Network.DeviceBase;
using System.Collections.Generic;

namespace Obledex.PLC.Network.Structure
{
    /// <summary>
    /// 暫存檔。
    /// </summary>
    public class TemporaryFile
    {
        /// <summary>
        /// 停機旗標。
        /// </summary>
        public ReferenceBool IsStopPlc { get; set; } = new ReferenceBool() { Value = false };

        /// <summary>
        /// 通行代碼。
        /// </summary>
        public ReferenceInt AccessCode { get; set; } = new ReferenceInt();

        /// <summary>
        /// 強制值映射表。
        /// </summary>
        public Dictionary<ModuleBase, bool> ForceDeviceMap { get; set; } = new Dictionary<ModuleBase, bool>();
    } //TemporaryFile
}
