/*
 * Forwards device-range work for this node to the IDeviceRangeBehavior set through
 * SetDeviceRangeRule, and that rule holds all range state. When no rule is set, the update methods
 * do nothing, IsSpaceAvailable fails, GetAllDeviceRanges returns an empty list and
 * GetDeviceRangeEndValueOfRackIndex throws; the CanSet and description methods require a rule to
 * be present. Resetting a module's start value checks permission first, then picks the id the
 * range is stored under, and recompiles the hardware configuration afterwards.
 */
using System;
using System.Collections.Generic;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.Network.Rules.DeviceRange;
using Obledex.PLC.ProjectFile.V0003;
namespace Obledex.PLC.Network.Structure
{
    partial class NodeInfoBase
    {
        #region 設備範圍
        /// <summary>
        /// 設定設備範圍運算演算法
        /// </summary>
        public void SetDeviceRangeRule(IDeviceRangeBehavior deviceRangeRule)
        {
            // Replaces any previous rule; every other member here reads _DeviceRangeRule at call
            // time, so a new rule takes effect on the next call.
            _DeviceRangeRule = deviceRangeRule;
        }

        public void UpdateDeviceRange()
        {
            _DeviceRangeRule?.Update();
        }

        public void RearrangeDeviceRange()
        {
            _DeviceRangeRule?.Rearrange();
        }

        /// <summary>
        /// Virtual so node types can add their own checks; the optional callback is passed
        /// unchanged to the rule, with a Guid and a range list as its arguments.
        /// </summary>
        public virtual MyResult IsSpaceAvailable(DataType dataType, uint startAddress, uint length, Action<Guid, List<IDeviceRangeInformation>>? allDeviceRangeListPostProcessing = null)
        {
            if (_DeviceRangeRule == null)
            {
                return MyResult.Failure("no device available");
            }
            return _DeviceRangeRule.IsSpaceAvailable(dataType, startAddress, length, allDeviceRangeListPostProcessing);
        }

        public IList<IDeviceRangeInformation> GetAllDeviceRanges(Action<Guid, List<IDeviceRangeInformation>>? postProcessing)
        {
            if (_DeviceRangeRule == null)
            {
                return new List<IDeviceRangeInformation>();
            }
            return _DeviceRangeRule.GetAllDeviceRanges(postProcessing);
        }

        public MyResult ResetDeviceRangeStartValue(ModuleBase moduleBase, DeviceRangeInOut deviceRangeInOut, uint value)
        {
            // The null-forgiving operator makes this a precondition: moduleBase must sit in one of
            // this node's racks, since GetBuildingBlockByModuleBase returns null otherwise.
            var buildingBlock = GetBuildingBlockByModuleBase(moduleBase);
            var rackId = buildingBlock!.RackId;
            if (CanSetModuleDeviceRangeStartValue(rackId, moduleBase, deviceRangeInOut) == false)
            {
                return MyResult.Failure("Can not change the device range of this module.");
            }

            // Ranges of a group master module are addressed by the module's own Id; for any other
            // module the id used is that of the rack it sits in.
            var targetId = moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType == DeviceType.分組模組Master ?
                moduleBase.Id : rackId;

            if (deviceRangeInOut == DeviceRangeInOut.Input)
            {
                var type = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType;
                // Ranges whose data type is 指定元件 are refused here before the rule is asked.
                if (type == DataType.指定元件)
                {
                    return MyResult.Failure("Can not change the device range of this module.");
                }
                return ResetDeviceRangeStartValue(targetId, type, value, deviceRangeInOut);
            }
            else
            {
                var type = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType;
                if (type == DataType.指定元件)
                {
                    return MyResult.Failure("Can not change the device range of this module.");
                }
                return ResetDeviceRangeStartValue(targetId, type, value, deviceRangeInOut);
            }
        }

        /// <summary>
        /// Recompiles the hardware configuration after the rule has run, whether the reset
        /// succeeded or not, so compiled data follows the current ranges.
        /// </summary>
        public MyResult ResetDeviceRangeStartValue(Guid targetId, DataType type, uint value, DeviceRangeInOut deviceRangeInOut)
        {
            var result = _DeviceRangeRule?.ResetStartValue(targetId, type, value, deviceRangeInOut);
            CompileHardwareConfiguration();
            return result;
        }

        public MyResult ResetDeviceRange(ModuleBase moduleBase)
        {
            return _DeviceRangeRule?.ResetDeviceRange(moduleBase);
        }

        public uint GetDeviceRangeEndValueOfRackIndex(int rackIndex, DataType type)
        {
            // Unlike the other forwarding members, a missing rule is reported by throwing
            // InvalidOperationException instead of returning a default value.
            return _DeviceRangeRule?.GetEndValueOfRackIndex(rackIndex, type) ?? throw new InvalidOperationException();
        }

        public void ResetFunctionCardDeviceRangeDataExchange()
        {
            _DeviceRangeRule?.UpdateFunctionCard();
        }

        public bool CanSetModuleDeviceRangeStartValue(Guid rackId, ModuleBase moduleBase, DeviceRangeInOut deviceRangeInOut)
        {
            // There is no null check, so a rule must have been set before this or
            // ResetDeviceRangeStartValue is called.
            return _DeviceRangeRule.CanSetModuleStartValue(rackId, moduleBase, deviceRangeInOut);
        }

        public bool CanSetFunctionCardDeviceRangeStartValue(DeviceRangeInOut deviceRangeInOut)
        {
            return _DeviceRangeRule.CanSetFunctionCardStartValue(deviceRangeInOut);
        }

        public string GetDeviceRange(DataType dataType)
        {
            return _DeviceRangeRule.GetDeviceRangeDescription(dataType);
        }
        #endregion
    }
}
