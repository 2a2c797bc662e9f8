using System;
using Obledex.PLC.Common.Interface;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.DeviceBase
{
    /// <summary>
    /// 此机种与 <see cref="AhCpu510En"/> 完全相同
    /// </summary>
    public class AhCpu510Rs2 : AhCpu5x0Base, IDeviceRangeRule
    {
        #region IDeviceRangeRule 成员

        /// <summary>
        /// D存器(CPU Type)设备区域起始值
        /// </summary>
        public uint START_DEVICERANGE_CPU_TYPE_D
        {
            // The D range runs from this start to the end value below, 0 to 32768 here, so a model
            // with a larger memory overrides both rather than one.
            get { return 0; }
        }

        /// <summary>
        /// D存器(CPU Type)设备区域结束值
        /// </summary>
        public uint END_DEVICERANGE_CPU_TYPE_D
        {
            // This end is half of the 65536 used by the 520 and 530 models, and the X and Y ends
            // are likewise the smallest in the family.
            get { return 32768; }
        }

        /// <summary>
        /// D存器(CPU Type Write)设备区域起始值
        /// </summary>
        public uint START_DEVICERANGE_CPU_TYPE_D_WRITE
        {
            get { return 0; }
        }

        /// <summary>
        /// D存器(CPU Type Write)设备区域结束值
        /// </summary>
        public uint END_DEVICERANGE_CPU_TYPE_D_WRITE
        {
            // A zero end equal to the zero start gives an empty write range, so no D registers are
            // offered as a write area on this model.
            get { return 0; }
        }

        /// <summary>
        /// X存器设备区域起始值
        /// </summary>
        public uint START_DEVICERANGE_TYPE_X
        {
            get { return 0; }
        }

        /// <summary>
        /// X存器设备区域结束值
        /// </summary>
        public uint END_DEVICERANGE_TYPE_X
        {
            // X and Y each end at 128 here, yet the combined count below stays at 272 as on every
            // other model shown.
            get { return 128; }
        }

        /// <summary>
        /// Y存器设备区域起始值
        /// </summary>
        public uint START_DEVICERANGE_TYPE_Y
        {
            get { return 0; }
        }

        /// <summary>
        /// Y存器设备区域结束值
        /// </summary>
        public uint END_DEVICERANGE_TYPE_Y
        {
            get { return 128; }
        }

        /// <summary>
        /// D存器(RTU Type)设备区域起始值
        /// </summary>
        public uint START_DEVICERANGE_RTU_TYPE_D
        {
            get { return 0; }
        }

        /// <summary>
        /// D存器(RTU Type)设备区域结束值
        /// </summary>
        public uint END_DEVICERANGE_RTU_TYPE_D
        {
            // The RTU D range is empty on this model, the same as the value the 5x1 base returns
            // by default.
            get { return 0; }
        }

        /// <summary>
        /// X、Y存器总Count（用于计算Address）
        /// </summary>
        public uint TYPE_XADDY_DEVICERANGE_COUNT
        {
            // This count is the same 272 on every model shown, whatever their X and Y ends are, so
            // it does not follow from them.
            get { return 272; }
        }

        /// <summary>
        /// DM设备所占用字节数
        /// </summary>
        public uint DEVICERANGE_D_SIZE
        {
            get { return 0; }
        }


        #endregion
		/// <see cref="HardwareBase(HardwareBase)"/>
		public AhCpu510Rs2(AhCpu510Rs2 hardwareConfiguration)
			: base(hardwareConfiguration)
		{
		}

		/// <see cref="HardwareBase(long, bool, bool, RoughProductSeries)"/>
		public AhCpu510Rs2(long deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
			: base(deviceId, isMainModule, isGroupMaster, hostDevice)
		{
		}
	}
}
