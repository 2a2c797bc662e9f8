using System;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.DeviceBase
{
    /// <summary>
    /// 此机种与 <see cref="AhCpu512RS2"/> 完全相同
    /// </summary>
    public class AhCpu511En : AhCpu5x1Base
    {
        /// <see cref="HardwareBase(HardwareBase)"/>
        public AhCpu511En(AhCpu511En hardwareConfiguration)
            : base(hardwareConfiguration)
        {
        }

        /// <see cref="HardwareBase(long, bool, bool, RoughProductSeries)"/>
        public AhCpu511En(long deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }

        /// <summary>
        /// D (CPU Type)設備區域起始值
        /// </summary>
        public override uint START_DEVICERANGE_CPU_TYPE_D
        {
            // Only the abstract members of the 5x1 base are overridden; the write, RTU and DM-size
            // members keep the base value of 0.
            get { return 0; }
        }

        /// <summary>
        /// D (CPU Type) 設備區域結束值
        /// </summary>
        public override uint END_DEVICERANGE_CPU_TYPE_D
        {
            // The D range is 0 to 49152, which is 1.5 times the 32768 of the 510 model.
            get { return 49152; }
        }

        /// <summary>
        /// X設備區域起始值
        /// </summary>
        public override uint START_DEVICERANGE_TYPE_X
        {
            get { return 0; }
        }

        /// <summary>
        /// X設備區域結束值
        /// </summary>
        public override uint END_DEVICERANGE_TYPE_X
        {
            // X and Y each end at 256, as on the 520, while the combined count below stays 272.
            get { return 256; }
        }

        /// <summary>
        /// Y設備區域起始值
        /// </summary>
        public override uint START_DEVICERANGE_TYPE_Y
        {
            get { return 0; }
        }

        /// <summary>
        /// Y設備區域結束值
        /// </summary>
        public override uint END_DEVICERANGE_TYPE_Y
        {
            get { return 256; }
        }

        /// <summary>
        /// X、Y存器總Count（用于計算Address）
        /// </summary>
        public override uint TYPE_XADDY_DEVICERANGE_COUNT
        {
            get { return 272; }
        }

        /// <summary>
        /// 支持的Builder列表
        /// </summary>
        public override Builder[] SupportBuilder
        {
            // A new array is built on each read, so a caller that edits the result does not change
            // this list for later callers.
            get { return new[] {EIP_BUILDER, FIRMWARE_UPDATE_TOOL}; }
        }

        /// <summary>
        /// 當前支持的Builder列表，與硬件安裝的配置有關係，可能會動態變化的。
        /// </summary>
        public override Builder[] CurrentSupportBuilder
        {
            // This returns the fixed list unchanged, so the current list never differs from the
            // full list on this model.
            get { return SupportBuilder; }
        }
    }
}
