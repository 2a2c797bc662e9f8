/*
 * Holds the user-defined part of a description: data exchange, EDS, install limits, machine codes,
 * modes, parameter read/write, purchase list, communication settings, slots, backplanes, power and
 * redundancy mapping. The constructor creates every member, so a freshly built UserDefine has no
 * null top-level property.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using System.Collections.Generic;

namespace Obledex.PLC.DescriptionFile.Structure
{
    public class UserDefine : IUserDefine
    {
        public UserDefine()
        {
            // List members start empty, and object members start with their own defaults:
            // InstallRestrictions has false flags, PurchaseList holds three fresh purchase
            // sections, and ParamComm has empty lists with a null Display.
            this.DataExchangeList = new List<IDataExchange>();
            this.EdsList = new List<IEds>();
            this.InstallRestrictions = new InstallRestrictions();
            this.InstallRestrictionsForCPU = new InstallRestrictionsForCPU();
            this.MachineCode = new MachineCode();
            this.ModeList = new List<IMode>();
            this.ParamRWList = new List<IParamRW>();
            this.PurchaseList = new PurchaseList();
            this.ParamComm = new ParamComm();
            this.SlotList = new List<ISlot>();
            this.SupportBackplaneList = new List<ISupportBackplane>();
            this.SupportPowerList = new List<ISupportPower>();
            this.MappingRedundantList = new List<IMappingRedundant>();
        }
        public IEnumerable<IDataExchange> DataExchangeList { get; set; }
        public IEnumerable<IEds> EdsList { get; set; }
        public IInstallRestrictions InstallRestrictions { get; set; }
        public IInstallRestrictionsForCPU InstallRestrictionsForCPU { get; set; }
        public IMachineCode MachineCode { get; set; }
        public IEnumerable<IMode> ModeList { get; set; }
        public IEnumerable<IParamRW> ParamRWList { get; set; }
        public IPurchaseList PurchaseList { get; set; }
        public IParamComm ParamComm { get; set; }
        public IEnumerable<ISlot> SlotList { get; set; }
        public IEnumerable<ISupportBackplane> SupportBackplaneList { get; set; }
        public IEnumerable<ISupportPower> SupportPowerList { get; set; }
        public IEnumerable<IMappingRedundant> MappingRedundantList { get; set; }
    }
}
