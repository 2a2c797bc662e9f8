/*
 * Settable event handlers for a virtual rack's module changes: the first module added, a module
 * appended or inserted, and a pending and completed removal sharing one argument type. Unlike
 * IEntityRackNotify it has no port-state event.
 */
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Network.DeviceBase;

namespace Obledex.PLC.Network.Structure
{
    public interface IVirtualRackNotify
    {
        Common.Utility.Extension.MyEventHandler<AddedFirstModuleEventArgs> AddedFirstModuleNotify { get; set; }
        Common.Utility.Extension.MyEventHandler<AppendedModuleEventArgs> AppendedModuleNotify { get; set; }
        Common.Utility.Extension.MyEventHandler<InsertedModuleEventArgs> InsertedModuleNotifty { get; set; }
        Common.Utility.Extension.MyEventHandler<RemoveModuleEventArgs> WillRemoveModuleNotifty { get; set; }
        Common.Utility.Extension.MyEventHandler<RemoveModuleEventArgs> RemoveModuleNotifty { get; set; }
    }

}
