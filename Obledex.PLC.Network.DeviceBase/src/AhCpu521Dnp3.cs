/*
 * Sets the fixed device-range limits and builder lists for one CPU model on top of AhCpu5x1Base,
 * which makes these members abstract and supplies zero defaults for the D write range, the RTU D
 * range and the D size. Both constructors only forward to the base class. Every value is a
 * constant, so the model's limits and its builder list never change at run time.
 */
using System;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.DeviceBase
{
    /// <summary>
    /// 此機種與 <see cref="AhCpu522RS2"/> 完全相同
    /// </summary>
    public class AhCpu521Dnp3 : AhCpu5x1Base
    {
        /// <see cref="HardwareBase(HardwareBase)"/>
        public AhCpu521Dnp3(AhCpu521Dnp3 hardwareConfiguration)
            : base(hardwareConfiguration)
        {
        }
        /// <see cref="HardwareBase(long, bool, bool, RoughProductSeries)"/>
        public AhCpu521Dnp3(long deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }

        /// <summary>
        /// D (CPU Type)設備區域起始值
        /// </summary>
        public override uint START_DEVICERANGE_CPU_TYPE_D
        {
            get { return 0; }
        }

        /// <summary>
        /// D (CPU Type)設備區域結束值
        /// </summary>
        public override uint END_DEVICERANGE_CPU_TYPE_D
        {
            // D addresses for this model run from 0 up to this end value of 98304.
            get { return 98304; }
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
            // The X and Y ranges share the same end value of 1024.
            get { return 1024; }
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
            get { return 1024; }
        }

        /// <summary>
        /// X、Y存器總Count（用于計算Address）
        /// </summary>
        public override uint TYPE_XADDY_DEVICERANGE_COUNT
        {
            // This stays 272 in every model shown, whatever their X and Y ends are (here 1024 +
            // 1024).
            get { return 272; }
        }

        /// <summary>
        /// 支持的Builder列表
        /// </summary>
        public override Builder[] SupportBuilder
        {
            // A new array is built on each read, so a caller that changes the returned array does
            // not change what later reads return.
            get { return new[] { EIP_BUILDER, FIRMWARE_UPDATE_TOOL }; }
        }

        /// <summary>
        /// 當前支持的Builder列表，與硬件安裝的配置有關係，可能會動態變化的。
        /// </summary>
        public override Builder[] CurrentSupportBuilder
        {
            get
            {
                // Reuses SupportBuilder unchanged, so for this model the current list never
                // differs from the full list.
                return SupportBuilder;
            }
        }
    }
}
