using System;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.DeviceBase
{
	/// <summary>
	/// 此机种与 <see cref="AhCpu532En"/> 完全相同
	/// </summary>
	public class AhCpu531Rs2 : AhCpu5x1Base
	{
		/// <see cref="HardwareBase(HardwareBase)"/>
		public AhCpu531Rs2(AhCpu531Rs2 hardwareConfiguration)
			: base(hardwareConfiguration)
		{
		}

		/// <see cref="HardwareBase(long, bool, bool, RoughProductSeries)"/>
		public AhCpu531Rs2(long deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
			: base(deviceId, isMainModule, isGroupMaster, hostDevice)
		{
		}

		/// <summary>
		/// D (CPU Type)設備區域起始值
		/// </summary>
		public override uint START_DEVICERANGE_CPU_TYPE_D
		{
			// The ranges match the 531En exactly; only the builder list differs.
			get { return 0; }
		}

		/// <summary>
		/// D (CPU Type) 設備區域結束值
		/// </summary>
		public override uint END_DEVICERANGE_CPU_TYPE_D
		{
			// The D range is 0 to 131072.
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
			// X and Y each end at 1024.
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
			get { return 272; }
		}

		/// <summary>
		/// 支持的Builder列表
		/// </summary>
		public override Builder[] SupportBuilder
		{
			// Unlike the 531En, this model lists only the firmware update tool and no EIP builder.
			get { return new[] { FIRMWARE_UPDATE_TOOL }; }
		}

		/// <summary>
		/// 當前支持的Builder列表，與硬件安裝的配置有關係，可能會動態變化的。
		/// </summary>
		public override Builder[] CurrentSupportBuilder
		{
			get
			{
				// The current list always equals this single-entry list.
				return SupportBuilder;
			}
		}
	}
}
