/*
 * Exposes the power-on IO allocation mode through a getter and an event handler typed with that
 * mode.
 */
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Network.DeviceBase
{
    public interface IModuleEnable
    {
        MyEventHandler<IoAllocationSettingWhenPowerOnMode> IoAllocationSettingWhenPowerOnChanged { get; }

        IoAllocationSettingWhenPowerOnMode GetIoAllocationSettingWhenPowerOnMode();
    }
}
