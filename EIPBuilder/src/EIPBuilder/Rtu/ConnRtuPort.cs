using EIPBuilder.NetworkNode;
using System;
using EIPBuilder.Utility;

namespace EIPBuilder.Rtu
{
    /// <summary>
    /// AH RTU Port
    /// </summary>
    [Serializable]
    public class ConnRtuPort
    {
        /// <summary>
        /// RTU 硬體組態的掃瞄器種類
        /// </summary>
        public enum RtuHwScannerType
        {
            /// <summary>
            /// Translation of the summary above: scanner kind of the RTU hardware configuration.
            /// </summary>
            AHCPU,
            AHEN_MODULE,
            THIRDPARTY
        }

        /// <summary>
        /// Network id
        /// </summary>
        public int NodeId { get; set; }

        /// <summary>
        /// Right or left side module.
        /// </summary>
        public bool IsRightModule { get; set; }

        /// <summary>
        /// Slot index module located.
        /// </summary>
        public int SlotIndex { get; set; }

        /// <summary>
        /// Module type.
        /// </summary>
        public ModuleType ModuleType { get; set; }

        /// <summary>
        /// Printed as "P" plus this number in GetOwnerName.
        /// </summary>
        public int PortIndex { get; set; }

        public ModuleInfo GetModule()
        {
            BaseOperator @operator = ProjectInfo.GetOperator();
            return @operator.GetModule(NodeId, IsRightModule, SlotIndex, ModuleType);
        }

        /// <summary>
        /// The label is "Name (P port)" for a CPU and "Name (Rrack:Sslot:Pport)" otherwise, for
        /// example "X (R0:S2:P1)". Throws if the module no longer resolves.
        /// </summary>
        public string GetOwnerName()
        {
            string strName;
            if (this.GetModule().Type == ModuleType.CPU)
            {
                strName = this.GetModule().Name + " (P" + PortIndex + ")";
            }
            else
            {
                strName = this.GetModule().Name + " (R" + this.GetModule().Rack + ":S" + this.GetModule().Slot + ":P" + PortIndex + ")";
            }
            return strName;

        }
    }
}
