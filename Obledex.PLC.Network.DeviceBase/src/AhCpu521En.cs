/*
 * Gives one AhCpu5x1Base model constant ranges and, unlike the RS2 variants, lists two supported
 * builders. Its D end equals AhCpu521Rs2's, but its X and Y ranges end at 1024 instead of 512.
 */
using Obledex.PLC.Common;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.DeviceBase
{
    public class AhCpu521En : AhCpu5x1Base
    {
        public AhCpu521En(AhCpu521En hardwareConfiguration) : base(hardwareConfiguration)
        {

        }

        public AhCpu521En(long deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice) : base(deviceId, isMainModule, isGroupMaster, hostDevice)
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
            // X and Y both end at 1024, twice the AhCpu521Rs2 value.
            get { return 1024; }
        }

        public override uint START_DEVICERANGE_TYPE_Y
        {
            get { return 0; }
        }

        public override uint END_DEVICERANGE_TYPE_Y
        {
            get { return 1024; }
        }
        public override uint TYPE_XADDY_DEVICERANGE_COUNT
        {
            get { return 16 * 16 + 16; }
        }

        /// <summary>
        /// Each read builds a new two-element array: the EIP builder first, then the firmware
        /// update tool. Callers that depend on order will see this sequence.
        /// </summary>
        public override Builder [] SupportBuilder { get => new Builder [] { AhCpuBase.EIP_BUILDER, AhCpuBase.FIRMWARE_UPDATE_TOOL }; }

        public override Builder[] CurrentSupportBuilder { get => SupportBuilder; }

    }
}
