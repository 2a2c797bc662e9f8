/*
 * Overrides the AhCpu5x1Base range getters with constants for one model and supports only the
 * firmware update tool. It shares its D end with AhCpu521En but has half its X and Y ends. Both
 * constructors forward to the base unchanged.
 */
using Obledex.PLC.Common;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.DeviceBase
{
    public class AhCpu521Rs2 : AhCpu5x1Base
    {
        public AhCpu521Rs2(AhCpu521Rs2 hardwareConfiguration) : base(hardwareConfiguration)
        {
        }

        public AhCpu521Rs2(long deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice) : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }
        public override uint START_DEVICERANGE_CPU_TYPE_D
        {
            get { return 0; }
        }

        public override uint END_DEVICERANGE_CPU_TYPE_D
        {
            // 96 * 1024 = 98304.
            get { return 96 * 1024; }
        }

        public override uint START_DEVICERANGE_TYPE_X
        {
            get { return 0; }
        }

        public override uint END_DEVICERANGE_TYPE_X
        {
            // X and Y both end at 512.
            get { return 512; }
        }

        public override uint START_DEVICERANGE_TYPE_Y
        {
            get { return 0; }
        }

        public override uint END_DEVICERANGE_TYPE_Y
        {
            get { return 512; }
        }
        public override uint TYPE_XADDY_DEVICERANGE_COUNT
        {
            get { return 16 * 16 + 16; }
        }

        /// <summary>
        /// A new array is built on each read, so CurrentSupportBuilder below also returns a fresh
        /// array.
        /// </summary>
        public override Builder[] SupportBuilder { get => new Builder[]{ AhCpuBase.FIRMWARE_UPDATE_TOOL }; }

        public override Builder[] CurrentSupportBuilder { get => SupportBuilder; }

    }
}
