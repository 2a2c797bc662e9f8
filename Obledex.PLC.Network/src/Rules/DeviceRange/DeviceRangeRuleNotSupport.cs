/*
 * Serves as the fallback device-range rule for a station whose hardware configuration offers no
 * device-range rule. Query members return empty or negative answers: an empty list, false, or an
 * empty description. Update, rearrange and arrange members do nothing, so callers can run them
 * without effect. Members that compute rack end values, reset start values or ranges, or check and
 * create module placement throw InvalidOperationException instead of returning a result.
 */
using System;
using System.Collections.Generic;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Network.Structure;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.Common.Communication;

namespace Obledex.PLC.Network.Rules.DeviceRange
{
    public class DeviceRangeRuleNotSupport : DeviceRangeRuleBase
    {
        public DeviceRangeRuleNotSupport(StationBase station)
            : base(station)
        {

        }
        /// <summary>
        /// The postProcessing callback is never invoked, and each call returns a new empty list.
        /// </summary>
        public override IList<Common.Interface.DescriptionFile.IDeviceRangeInformation> GetAllDeviceRanges(Action<Guid, List<Common.Interface.DescriptionFile.IDeviceRangeInformation>> postProcessing)
        {
            return new List<IDeviceRangeInformation>();
        }
        public override void Update()
        {

        }
        public override void Rearrange()
        {

        }

        public override void UpdateFunctionCard()
        {

        }
        /// <summary>
        /// Throws for every rackIndex and type, so callers must not ask for rack end values under
        /// this rule.
        /// </summary>
        public override uint GetEndValueOfRackIndex(int rackIndex, DataType type)
        {
            throw new InvalidOperationException();

        }
        /// <summary>
        /// The resets and the module move and create checks below all throw in the same way rather
        /// than returning a MyResult.
        /// </summary>
        public override MyResult ResetStartValue(Guid rackId, DataType type, uint value, DeviceRangeInOut deviceRangeInOut)
        {
            throw new InvalidOperationException();

        }
        public override MyResult ResetDeviceRange(ModuleBase moduleBase)
        {
            throw new InvalidOperationException();

        }
        public override MyResult CheckIfMoveModule(Guid srcRackId, Guid dstRackId, ModuleBase moduleBase)
        {
            throw new InvalidOperationException();

        }
        public override MyResult CheckIfCreateModule(Guid targetRackId, ModuleBase creatModuleBase)
        {
            throw new InvalidOperationException();

        }
        public override MyResult SetCreateModule(ModuleBase creatModuleBase)
        {
            throw new InvalidOperationException();

        }
        /// <summary>
        /// False for any rack, module and direction, so no module start value can be set under this
        /// rule.
        /// </summary>
        public override bool CanSetModuleStartValue(Guid rackId, ModuleBase moduleBase, DeviceRangeInOut deviceRangeInOut)
        {
            return false;

        }
        public override bool CanSetFunctionCardStartValue(DeviceRangeInOut deviceRangeInOut)
        {
            return false;

        }
        public override string GetDeviceRangeDescription(DataType dataType)
        {
            return string.Empty;
        }

        /// <summary>
        /// DeviceRangeRuleManager calls this right after storing the rule on the node, and here it
        /// leaves the station unchanged.
        /// </summary>
        public override void ArrangeAfterInitial()
        {
            // do nothing
        }
    }
}
