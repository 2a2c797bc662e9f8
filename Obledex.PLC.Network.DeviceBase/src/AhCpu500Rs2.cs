/*
 * Describes a CPU module on the AhCpu5x0Base configuration. It supplies the fixed device-range
 * limits that the IDeviceRangeRule contract asks for. Each limit is a read-only instance property
 * that returns a constant, even though the region is labeled static. For example, D spans 0 to
 * 16384 and X and Y span 0 to 64. The write, RTU and D-size values are all zero.
 */
using Obledex.PLC.ProjectFile.V0003;
using System;

namespace Obledex.PLC.Network.DeviceBase
{
    public class AhCpu500Rs2 : AhCpu5x0Base, IDeviceRangeRule
    {
        public AhCpu500Rs2(AhCpu500Rs2 hardwareConfiguration)
            : base(hardwareConfiguration)
        {
        }

        public AhCpu500Rs2(Int64 deviceId, Boolean isMainModule, Boolean isGroupMaster, RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }

        #region STATIC Property

        /// <summary>
        /// Start and end limits come in pairs; any code comparing device addresses against these
        /// reads the pairs together, so change both sides of a pair consistently.
        /// </summary>
        public UInt32 START_DEVICERANGE_CPU_TYPE_D { get { return 0; } }
        public UInt32 END_DEVICERANGE_CPU_TYPE_D { get { return 16384; } }
        public UInt32 START_DEVICERANGE_CPU_TYPE_D_WRITE { get { return 0; } }
        public UInt32 END_DEVICERANGE_CPU_TYPE_D_WRITE { get { return 0; } }
        public UInt32 START_DEVICERANGE_TYPE_X { get { return 0; } }
        public UInt32 END_DEVICERANGE_TYPE_X { get { return 64; } }
        public UInt32 START_DEVICERANGE_TYPE_Y { get { return 0; } }
        public UInt32 END_DEVICERANGE_TYPE_Y { get { return 64; } }
        public UInt32 START_DEVICERANGE_RTU_TYPE_D { get { return 0; } }
        public UInt32 END_DEVICERANGE_RTU_TYPE_D { get { return 0; } }
        /// <summary>
        /// The X-plus-Y count of 272 matches the value AhCpu501En returns, even though its X and Y
        /// ends differ from this class's.
        /// </summary>
        public UInt32 TYPE_XADDY_DEVICERANGE_COUNT { get { return 272; } }
        public UInt32 DEVICERANGE_D_SIZE { get { return 0; } }

        #endregion
    }
}
