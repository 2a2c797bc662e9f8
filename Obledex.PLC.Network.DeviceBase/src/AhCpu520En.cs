/*
 * Declares constant device ranges for one AhCpu5x0Base model, with D ending at 64 * 1024 and X and
 * Y ending at 256. Its members and layout mirror AhCpu500En and AhCpu510En, and only the end
 * values differ. Both constructors pass straight to the base.
 */
using Obledex.PLC.Common;
using Obledex.PLC.Common.Interface;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.DeviceBase
{
    public class AhCpu520En : AhCpu5x0Base, IDeviceRangeRule
    {
        

        public AhCpu520En(AhCpu520En hardwareConfiguration) : base(hardwareConfiguration)
        {
        }

        public AhCpu520En(long deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice) :base(deviceId,isMainModule,isGroupMaster, hostDevice)
        {
            
        }
        public uint START_DEVICERANGE_CPU_TYPE_D
        {
            get { return 0; }
        }

        public uint END_DEVICERANGE_CPU_TYPE_D
        {
            // 64 * 1024 = 65536.
            get { return 64 * 1024; }
        }
        public uint START_DEVICERANGE_CPU_TYPE_D_WRITE
        {
            get { return 0; }
        }

        public uint END_DEVICERANGE_CPU_TYPE_D_WRITE
        {
            // The write range is empty at both ends: start 0 and end 0.
            get { return 0; }
        }

        public uint START_DEVICERANGE_TYPE_X
        {
            get { return 0; }
        }

        public uint END_DEVICERANGE_TYPE_X
        {
            get { return 256; }
        }

        public uint START_DEVICERANGE_TYPE_Y
        {
            get { return 0; }
        }

        public uint END_DEVICERANGE_TYPE_Y
        {
            get { return 256; }
        }

        public uint START_DEVICERANGE_RTU_TYPE_D
        {
            get { return 0; }
        }

        public uint END_DEVICERANGE_RTU_TYPE_D
        {
            get { return 0; }
        }

        public uint TYPE_XADDY_DEVICERANGE_COUNT
        {
            // 16 * 16 + 16 = 272.
            get { return 16 * 16 + 16; }
        }
        public uint DEVICERANGE_D_SIZE
        {
            get { return 0; }
        }
    }
}
