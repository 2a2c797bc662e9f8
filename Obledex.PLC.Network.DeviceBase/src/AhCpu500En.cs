/*
 * Describes one CPU model purely by fixed device ranges: every property is a getter that returns a
 * constant, and all construction is left to AhCpu5x0Base. The class adds no fields, so its copy
 * constructor only hands the source instance to the base. The range getters are plain public
 * members, not overrides, and the class also lists IDeviceRangeRule.
 */
using Obledex.PLC.Common;
using Obledex.PLC.Common.Interface;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.DescriptionFile.DdfParameter;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.DeviceBase
{
    public class AhCpu500En : AhCpu5x0Base, IDeviceRangeRule
    {
        
        public AhCpu500En(AhCpu500En hardwareConfiguration) : base(hardwareConfiguration)
        {
        }

        public AhCpu500En(long deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice) :base(deviceId,isMainModule,isGroupMaster, hostDevice)
        {
            
        }
        public uint START_DEVICERANGE_CPU_TYPE_D
        {
            get { return 0; }
        }

        public uint END_DEVICERANGE_CPU_TYPE_D
        {
            // 16 * 1024 = 16384, counted from a start of 0.
            get { return 16 * 1024; }
        }
        public uint START_DEVICERANGE_CPU_TYPE_D_WRITE
        {
            get { return 0; }
        }

        /// <summary>
        /// Start and end are both 0 here, the same pair the RTU D range returns below.
        /// </summary>
        public uint END_DEVICERANGE_CPU_TYPE_D_WRITE
        {
            get { return 0; }
        }

        public uint START_DEVICERANGE_TYPE_X
        {
            get { return 0; }
        }

        public uint END_DEVICERANGE_TYPE_X
        {
            get { return 64; }
        }

        public uint START_DEVICERANGE_TYPE_Y
        {
            get { return 0; }
        }

        public uint END_DEVICERANGE_TYPE_Y
        {
            get { return 64; }
        }

        public uint START_DEVICERANGE_RTU_TYPE_D
        {
            get { return 0; }
        }

        public uint END_DEVICERANGE_RTU_TYPE_D
        {
            get { return 0; }
        }

        public uint TYPE_XADDY_DEVICERANGE_COUNT
        {
            // 16 * 16 + 16 = 272, the same count that every CPU class in this group returns.
            get { return 16 * 16 + 16; }
        }
        public uint DEVICERANGE_D_SIZE
        {
            get { return 0; }
        }
    }
}
