using System;
namespace EIPBuilder.NetworkNode
{
    /// <summary>
    /// One entry per module port; AddModule creates one per port with LineId -1 until a line is
    /// attached.
    /// </summary>
    [Serializable]
    public class ConnectionInfo
    {
        /// <summary>connection id for line</summary>
        public int LineId { get; set; }

        /// <summary> node that connect to</summary>
        public int NodeId { get; set; }

        /// <summary> ModuleType.NORMAL / ModuleType.CPU</summary>
        /// <remarks>module type</remarks>
        public ModuleType ModuleType { get; set; }

        /// <summary>port that connect to</summary>
        public int PortIdx { get; set; }

        /// <summary>is the module on right side of cpu</summary>
        public bool IsRightModule { get; set; }

        /// <summary>module slot index</summary>
        public int SlotIdx { get; set; }

        /// <summary>Module connection port IP </summary>
        public uint PortIPAddr { get; set; }

        /// <summary>
        /// Defaults mark an unattached, unused port: -1 ids and indexes, UNUSED type, IP 0.
        /// </summary>
        public ConnectionInfo()
        {
            LineId = -1;
            NodeId = -1;
            ModuleType = ModuleType.UNUSED;
            PortIdx = -1;
            IsRightModule = false;
            SlotIdx = -1;
            PortIPAddr = 0;
        }
    }
}
