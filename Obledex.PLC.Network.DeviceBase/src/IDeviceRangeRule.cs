/*
 * Supplies device address bounds as read-only uint start and end pairs: D registers for CPU, CPU
 * write and RTU, plus X and Y. Two further values give an X and Y count and a D size.
 */
namespace Obledex.PLC.Network.DeviceBase
{
    public interface IDeviceRangeRule
    {
        uint START_DEVICERANGE_CPU_TYPE_D { get; }

        uint END_DEVICERANGE_CPU_TYPE_D { get; }

        uint START_DEVICERANGE_CPU_TYPE_D_WRITE { get; }

        uint END_DEVICERANGE_CPU_TYPE_D_WRITE { get; }

        uint START_DEVICERANGE_TYPE_X { get; }

        uint END_DEVICERANGE_TYPE_X { get; }
        
        uint START_DEVICERANGE_TYPE_Y { get; }

        uint END_DEVICERANGE_TYPE_Y { get; }

        uint START_DEVICERANGE_RTU_TYPE_D { get; }

        uint END_DEVICERANGE_RTU_TYPE_D { get; }

        uint TYPE_XADDY_DEVICERANGE_COUNT { get; }

        uint DEVICERANGE_D_SIZE { get; }
    }
}
