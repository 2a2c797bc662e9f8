/*
 * Common base for the device-range rule classes that implement IDeviceRangeBehavior. It stores the
 * station it was built for and leaves every operation abstract except IsSpaceAvailable.
 * IsSpaceAvailable throws NotSupportedException unless a derived rule overrides it.
 */
using System;
using System.Collections.Generic;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.Network.Structure;

namespace Obledex.PLC.Network.Rules.DeviceRange
{
    public abstract class DeviceRangeRuleBase : IDeviceRangeBehavior
    {
        /// <summary>
        /// The station is set once here; derived rules read their master node from it when they are
        /// constructed.
        /// </summary>
        public DeviceRangeRuleBase(StationBase station)
        {
            this.Station = station;
        }

        /// <summary>
        /// Read-only after construction, so a rule stays bound to one station for its lifetime.
        /// </summary>
        public StationBase Station
        {
            get;
        }

        /// <summary>
        /// Derived rules pass each module's Id and its range list to the callback before returning
        /// the combined list.
        /// </summary>
        public abstract IList<IDeviceRangeInformation> GetAllDeviceRanges(Action<Guid, List<IDeviceRangeInformation>> postProcessing);

        /// <summary>
        /// Only the AH rule allocates device ranges by address; the other rules do not support it.
        /// </summary>
        public virtual MyResult IsSpaceAvailable(DataType dataType, uint startAddress, uint length, Action<Guid, List<IDeviceRangeInformation>> allDeviceRangeListPostProcessing)
        {
            // Rules that do not override this method fail at call time rather than reporting that
            // space is unavailable.
            throw new NotSupportedException();
        }

        public abstract void ArrangeAfterInitial();

        public abstract bool CanSetFunctionCardStartValue(DeviceRangeInOut deviceRangeInOut);

        public abstract bool CanSetModuleStartValue(Guid rackId, ModuleBase moduleBase, DeviceRangeInOut deviceRangeInOut);

        public abstract MyResult CheckIfCreateModule(Guid targetRackId, ModuleBase creatModuleBase);

        public abstract MyResult CheckIfMoveModule(Guid srcRackId, Guid dstRackId, ModuleBase moduleBase);

        public abstract string GetDeviceRangeDescription(DataType dataType);

        public abstract uint GetEndValueOfRackIndex(int rackIndex, DataType type);

        public abstract void Rearrange();

        public abstract MyResult ResetStartValue(Guid targetId, DataType type, uint value, DeviceRangeInOut deviceRangeInOut);

        public abstract MyResult SetCreateModule(ModuleBase creatModuleBase);

        public abstract void Update();

        public abstract void UpdateFunctionCard();

        public abstract MyResult ResetDeviceRange(ModuleBase moduleBase);
    }
}
