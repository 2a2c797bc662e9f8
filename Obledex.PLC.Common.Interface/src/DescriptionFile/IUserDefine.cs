/*
 * Gathers the sections of a description file into one read-only view. Repeated sections come as
 * enumerable lists and single sections as one object each. Nothing here adds, removes or replaces
 * entries, so consumers can only read what an implementation supplies.
 */
using System.Collections.Generic;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface IUserDefine
    {
        IEnumerable<IDataExchange> DataExchangeList { get; }

        IEnumerable<IEds> EdsList { get; }

        IInstallRestrictions InstallRestrictions { get; }

        IInstallRestrictionsForCPU InstallRestrictionsForCPU { get; }

        IMachineCode MachineCode { get; }

        IEnumerable<IMode> ModeList { get; }

        IEnumerable<IParamRW> ParamRWList { get; }

        IPurchaseList PurchaseList { get; }

        IParamComm ParamComm { get; }

        IEnumerable<ISlot> SlotList { get; }

        IEnumerable<ISupportBackplane> SupportBackplaneList { get; }

        IEnumerable<ISupportPower> SupportPowerList { get; }

        IEnumerable<IMappingRedundant> MappingRedundantList { get; }

    }
}
