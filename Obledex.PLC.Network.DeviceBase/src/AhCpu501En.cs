/*
 * Describes a CPU module on AhCpu5x1Base. It overrides the base class's device-range limits with
 * this model's values: D runs from 0 to 24576, X and Y from 0 to 128, and the X-plus-Y count is
 * 272. It lists two supported tools, the shared EIP builder and the firmware update tool instances
 * from AhCpuBase.
 */
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.ProjectFile.V0003;
using System;
using static Obledex.PLC.Common.Utility.ExternalExecute;

namespace Obledex.PLC.Network.DeviceBase
{
    public class AhCpu501En : AhCpu5x1Base
    {
        public AhCpu501En(AhCpu501En hardwareConfiguration)
            : base(hardwareConfiguration)
        {
        }

        public AhCpu501En(long deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }

        #region STATIC Property
        public override UInt32 START_DEVICERANGE_CPU_TYPE_D { get { return 0; } }
        public override UInt32 END_DEVICERANGE_CPU_TYPE_D { get { return 24576; } }

        public override UInt32 START_DEVICERANGE_TYPE_X { get { return 0; } }
        public override UInt32 END_DEVICERANGE_TYPE_X { get { return 128; } }
        public override UInt32 START_DEVICERANGE_TYPE_Y { get { return 0; } }
        public override UInt32 END_DEVICERANGE_TYPE_Y { get { return 128; } }
        public override UInt32 TYPE_XADDY_DEVICERANGE_COUNT { get { return 272; } }

        /// <summary>
        /// The array is new on every read, but its elements are the shared static Builder instances
        /// from AhCpuBase rather than new objects.
        /// </summary>
        public override Builder[] SupportBuilder =>
          new[]
          {
            AhCpuBase.EIP_BUILDER,
            AhCpuBase.FIRMWARE_UPDATE_TOOL,
          };

        /// <summary>
        /// Ties the currently supported tools to the full supported list. Because SupportBuilder
        /// rebuilds its array, each read of this property also yields a fresh array.
        /// </summary>
        public override Builder[] CurrentSupportBuilder => SupportBuilder;
        #endregion
    }
}
