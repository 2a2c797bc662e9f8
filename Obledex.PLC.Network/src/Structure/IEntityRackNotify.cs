/*
 * Groups settable event handlers for a rack's module changes: the first module added, any module
 * added, a pending and a completed removal sharing one argument type, and rack port state changes.
 */
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Network.DeviceBase;

namespace Obledex.PLC.Network.Structure
{
    public interface IEntityRackNotify
    {
        MyEventHandler<AddedFirstModuleEventArgs> AddedFirstModuleNotify { get; set; }
        MyEventHandler<AddedModuleEventArgs> AddedModuleNotify { get; set; }
        MyEventHandler<RemoveModuleEventArgs> WillRemoveModuleNotifty { get; set; }
        MyEventHandler<RemoveModuleEventArgs> RemoveModuleNotifty { get; set; }

        MyEventHandler<RackPortStateChangedEventArgs> RackPortStateChangedNotify { get; set; }
    }

}
