/*
 * Gives a rack a display name and the list of its module bases.
 */
using System.Collections.Generic;
using Obledex.PLC.Network.DeviceBase;

namespace Obledex.PLC.Network.Structure
{
    public interface IRackInfo
    {
        string ShowName { get; }
        List<ModuleBase> GetModuleBaseList();
    }
}
