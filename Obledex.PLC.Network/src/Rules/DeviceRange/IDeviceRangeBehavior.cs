/*
 * Declares the device-range rules a node applies to its modules: checking whether an address span
 * of a data type is free, listing all ranges with a per-Guid post-processing callback, rebuilding
 * and rearranging ranges, and validating or applying start values when modules are created, moved
 * or reset. Most checks return MyResult, while the two start-value permission checks return bool.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Network.DeviceBase;
using System;
using System.Collections.Generic;

namespace Obledex.PLC.Network.Rules.DeviceRange
{
    public interface IDeviceRangeBehavior
    {
        /// <summary>
        /// Takes the same post-processing callback shape as GetAllDeviceRanges: a Guid with its
        /// list of range information.
        /// </summary>
        MyResult IsSpaceAvailable(DataType dataType, uint startAddress, uint length, Action<Guid, List<IDeviceRangeInformation>> allDeviceRangeListPostProcessing);
        IList<IDeviceRangeInformation> GetAllDeviceRanges(Action<Guid, List<IDeviceRangeInformation>> postProcessing);
        void Update();
        void Rearrange();
        void UpdateFunctionCard();

        uint GetEndValueOfRackIndex(int rackIndex, DataType type);
        MyResult ResetStartValue(Guid targetId, DataType type, uint value, DeviceRangeInOut deviceRangeInOut);
        MyResult ResetDeviceRange(ModuleBase moduleBase);
        MyResult CheckIfMoveModule(Guid srcRackId, Guid dstRackId, ModuleBase moduleBase);
        MyResult CheckIfCreateModule(Guid targetRackId, ModuleBase createModuleBase);
        MyResult SetCreateModule(ModuleBase createModuleBase);
        bool CanSetModuleStartValue(Guid rackId, ModuleBase moduleBase, DeviceRangeInOut deviceRangeInOut);
        bool CanSetFunctionCardStartValue(DeviceRangeInOut deviceRangeInOut);
        string GetDeviceRangeDescription(DataType dataType);

        void ArrangeAfterInitial();
    }
}
