/*
 * Builds ModuleBase instances, either from explicit settings or, for a CPU module, from its
 * machine code.
 */
using Obledex.PLC.Common.Utility;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.DeviceBase
{
    public static class ModuleBaseFactory
    {
        public static ModuleBase CreateModuleBase(long deviceId, ReferenceInt syncId, bool isMainModule, bool isGroupMaster, bool isMasterNode, RoughProductSeries hostDevice)
        {
            return new ModuleBase(deviceId, syncId, isMainModule, isGroupMaster, isMasterNode, hostDevice);
        }

        /// <summary> CPU模組. </summary>
        /// <param name="machineCode"></param>
        /// <returns></returns>
        public static ModuleBase CreateModuleBase(ushort machineCode)
        {
            // The machine code is looked up by its decimal text. The result is a main, master-node
            // module that is not a group master and has a null sync id.
            return new ModuleBase(DiaReader.GetDeviceIdByCpuModuleNo(machineCode.ToString()), null, true, false, true, RoughProductSeries.ProductTypeInfo_Manual_Start);
        }
    }
}
