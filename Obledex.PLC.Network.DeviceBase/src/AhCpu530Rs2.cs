using System;
using Obledex.PLC.Common.Interface;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.DeviceBase
{
    /// <summary>
    /// 此機種沒有 EIP_BUILDER
    /// </summary>
    public class AhCpu530Rs2 : AhCpu5x0Base, IDeviceRangeRule
    {
        #region IDeviceRangeRule Members

        /// <summary>
        /// D (CPU Type)設備區域起始值
        /// </summary>
        public uint START_DEVICERANGE_CPU_TYPE_D
        {
            // This model's values match the 530En model member for member, so a change to one is
            // likely needed in the other.
            get { return 0; }
        }

        /// <summary>
        /// D (CPU Type)設備區域結束值
        /// </summary>
        public uint END_DEVICERANGE_CPU_TYPE_D
        {
            // The D range is 0 to 65536.
            get { return 65536; }
        }

        /// <summary>
        /// D (CPU Type Write)設備區域起始值
        /// </summary>
        public uint START_DEVICERANGE_CPU_TYPE_D_WRITE
        {
            get { return 0; }
        }


        /// <summary>
        /// D (CPU Type Write)設備區域結束值
        /// </summary>
        public uint END_DEVICERANGE_CPU_TYPE_D_WRITE
        {
            // Both ends of the write range are 0, so no write area is offered.
            get { return 0; }
        }

        /// <summary>
        /// X存器設備區域起始值
        /// </summary>
        public uint START_DEVICERANGE_TYPE_X
        {
            get { return 0; }
        }

        /// <summary>
        /// X存器設備區域結束值
        /// </summary>
        public uint END_DEVICERANGE_TYPE_X
        {
            // X and Y each end at 512.
            get { return 512; }
        }

        /// <summary>
        /// Y存器設備區域起始值
        /// </summary>
        public uint START_DEVICERANGE_TYPE_Y
        {
            get { return 0; }
        }

        /// <summary>
        /// Y存器設備區域結束值
        /// </summary>
        public uint END_DEVICERANGE_TYPE_Y
        {
			get { return 512; }
        }

        /// <summary>
        /// D (RTU Type)設備區域起始值
        /// </summary>
        public uint START_DEVICERANGE_RTU_TYPE_D
        {
            get { return 0; }
        }

        /// <summary>
        /// D (RTU Type)設備區域結束值
        /// </summary>
        public uint END_DEVICERANGE_RTU_TYPE_D
        {
            // The RTU D range is empty.
            get { return 0; }
        }

        /// <summary>
        /// X、Y存器總Count（用于計算Address）
        /// </summary>
        public uint TYPE_XADDY_DEVICERANGE_COUNT
        {
            // This combined count is 272, apart from the X and Y ends.
            get { return 272; }
        }


        /// <summary>
        /// DM設備所占用字節數
        /// </summary>
        /// <value>The devicerange D_ size.</value>
        public uint DEVICERANGE_D_SIZE
        {
            // A DM size of 0.
            get { return 0; }
        }

        #endregion
        /// <see cref="HardwareBase(HardwareBase)"/>
        public AhCpu530Rs2(AhCpu530Rs2 hardwareConfiguration)
            : base(hardwareConfiguration)
        {
        }

        /// <see cref="HardwareBase(long, bool, bool, RoughProductSeries)"/>
        public AhCpu530Rs2(long deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }
    }
}
