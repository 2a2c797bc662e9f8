using Obledex.PLC.Common.Utility;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.DeviceBase
{
    /// <summary>
    /// 基本的Memory Map
    /// </summary>
    public abstract class AhCpu5x1Base : AhCpuBase, IDeviceRangeRule, IExternalBuilderSupport
    {
        /// <see cref="HardwareBase(HardwareBase)"/>
        public AhCpu5x1Base(AhCpu5x1Base hardwareConfiguration)
            : base(hardwareConfiguration)
        {
        }

        /// <see cref="HardwareBase(long, bool, bool, RoughProductSeries)"/>
        public AhCpu5x1Base(long deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }

        #region IDeviceRangeRule成员

        /// <summary>
        /// D存器(CPU Type)设备区域起始值
        /// </summary>
        public abstract uint START_DEVICERANGE_CPU_TYPE_D { get; }

        /// <summary>
        /// D存器(CPU Type)设备区域结束值
        /// </summary>
        public abstract uint END_DEVICERANGE_CPU_TYPE_D { get; }

        /// <summary>
        /// D存器(CPU Type Write)设备区域起始值
        /// </summary>
        public virtual uint START_DEVICERANGE_CPU_TYPE_D_WRITE
        {
            // The write range defaults to 0 to 0, an empty range; no derived class shown overrides
            // it.
            get { return 0; }
        }


        /// <summary>
        /// D存器(CPU Type Write)设备区域结束值
        /// </summary>
        public virtual uint END_DEVICERANGE_CPU_TYPE_D_WRITE
        {
            get { return 0; }
        }

        /// <summary>
        /// X存器设备区域起始值
        /// </summary>
        public abstract uint START_DEVICERANGE_TYPE_X { get; }

        /// <summary>
        /// X存器设备区域结束值
        /// </summary>
        public abstract uint END_DEVICERANGE_TYPE_X { get; }

        /// <summary>
        /// Y存器设备区域起始值
        /// </summary>
        public abstract uint START_DEVICERANGE_TYPE_Y { get; }

        /// <summary>
        /// Y存器设备区域结束值
        /// </summary>
        public abstract uint END_DEVICERANGE_TYPE_Y { get; }

        /// <summary>
        /// D存器(RTU Type)设备区域起始值
        /// </summary>
        public virtual uint START_DEVICERANGE_RTU_TYPE_D
        {
            // The RTU range defaults to empty, and every 5x1 model shown keeps this.
            get { return 0; }
        }

        /// <summary>
        /// D存器(RTU Type)设备区域结束值
        /// </summary>
        public virtual uint END_DEVICERANGE_RTU_TYPE_D
        {
            get { return 0; }
        }

        /// <summary>
        /// X、Y存器总Count（用于计算Address）
        /// </summary>
        public abstract uint TYPE_XADDY_DEVICERANGE_COUNT { get; }


        /// <summary>
        /// DM设备所占用字节数
        /// </summary>
        /// <value>The devicerange D_ size.</value>
        public virtual uint DEVICERANGE_D_SIZE
        {
            // The default DM size is 0, and every 5x1 model shown keeps it.
            get { return 0; }
        }
        #endregion

        #region IExternalBuilder Members

        /// <summary>
        /// 支持的Builder列表
        /// </summary>
        public abstract Builder[] SupportBuilder { get; }

        /// <summary>
        /// 當前支持的
        /// </summary>
        public abstract Builder[] CurrentSupportBuilder { get; }

        #endregion

        /// <summary>
        /// 5x1 共通的模組參數Mapping的支援度
        /// </summary>
        public override bool SupportModuleParamMapping
        {
            // Every 5x1 model reports support for module parameter mapping.
            get { return true; }
        }
    }
}
