/*
 * Sets the fixed limits and builder lists for a sealed CPU model by overriding the abstract
 * members of AhCpu5x1Base. The class inherits the base's zero defaults for the D write range, the
 * RTU D range and the D size. The constructors add no state of their own.
 */
using System;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.DeviceBase
{
    /// <summary>
    ///	此机种与 <see cref="AhCpu532Rs2"/> 完全相同
    /// </summary>
    public sealed class AhCpu531En : AhCpu5x1Base
    {
        /// <see cref="HardwareBase(HardwareBase)"/>
        public AhCpu531En(AhCpu531En hardwareConfiguration)
            : base(hardwareConfiguration)
        {
        }

        /// <see cref="HardwareBase(long, bool, bool, RoughProductSeries)"/>
        public AhCpu531En(long deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice) 
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }

        #region 供硬件配置界面表格控件使用的属性
        /// <summary>
        /// D (CPU Type)設備區域起始值
        /// </summary>
        public override uint START_DEVICERANGE_CPU_TYPE_D
        {
            get { return 0; }
        }

        /// <summary>
        /// D (CPU Type) 設備區域結束值
        /// </summary>
        public override uint END_DEVICERANGE_CPU_TYPE_D
        {
            // The D range ends at 131072, higher than the 98304 used by AhCpu521Dnp3.
            get { return 131072; }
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
            // X and Y both end at 1024, the same as AhCpu531Rs2.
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
            // This is the same constant 272 used by every model shown, and it is not derived from
            // the X and Y end values.
            get { return 272; }
        }

        /// <summary>
        /// 支持的Builder列表
        /// </summary>
        public override Builder[] SupportBuilder
        {
            // Unlike AhCpu531Rs2, which offers only FIRMWARE_UPDATE_TOOL, this model also offers
            // EIP_BUILDER. Each read returns a new array.
            get { return new[] { EIP_BUILDER, FIRMWARE_UPDATE_TOOL }; }
        }

        /// <summary>
        /// 當前支持的Builder列表，與硬件安裝的配置有關係，可能會動態變化的。
        /// </summary>
        public override Builder[] CurrentSupportBuilder
        {
            get
            {
                // The current list is the full list, so no hardware-dependent filtering happens
                // here.
                return SupportBuilder;
            }
        }
        #endregion
    }
}
