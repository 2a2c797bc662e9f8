/*
 * Builds and reads the CPU-side parameter and data-exchange configuration of a CPU device on top
 * of HardwareConfigurationImp, working on the shared DdfParameterValueList and
 * DdfDataExchangeList. The CAN port working-mode parameter decides which parameter holds the
 * remote module count, and the count and RTU group code read, write and report that value through
 * ChangeGroupCountEventNotify. Parameter groups listed in DdfInfo.UserDefine.ParamRWList are
 * packed into word blocks by GetCpuParameterInfoList and written back from a hex string by
 * SetCpuParameterByAddress, both using the same word-swap rule. Data-exchange tables are loaded
 * from AsDataExchange items and checked for entries that are enabled with zero read and write
 * quantities. Catalogs must be filled by ReloadCatalogs before GetProductListByInstallRestriction
 * filters products by module position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Obledex.PLC.Common.Communication.Protocol.AS;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.DescriptionFile.DdfParameter;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Protocol.HWCONFIG.Ddf;
using Obledex.PLC.Language;
using Obledex.PLC.ProjectFile.V0003;
using static Obledex.PLC.DescriptionFile.Manager.DiaReader;

namespace Obledex.PLC.Network.DeviceBase
{
    /// <summary>
    /// Abstract base for the CPU variants; each subclass only has to supply
    /// IsDataExchangeTableVisible, and everything else here works on the inherited parameter and
    /// data-exchange lists.
    /// </summary>
    public abstract class As300VariantCpuBase : HardwareConfigurationImp, IAsCpuParameter, IModuleEnable, IProductCatalog, IDeviceRangeRule
    {
        #region Constants

        /// <summary>
        /// Parameter numbers, compared against Param_N of entries in the DDF parameter lists, not
        /// addresses.
        /// </summary>
        protected internal const int IO_Allocation_Setting_When_Power_On = 4;
        protected internal const int Card1_Detect_Mode = 500;
        protected internal const int Card1_Manual_Select_Card = 501;
        protected internal const int Card2_Detect_Mode = 600;
        protected internal const int Card2_Manual_Select_Card = 601;
        protected internal const int CAN_PORT_Working_Mode = 615;
        protected internal const int AS_Remote_Module_No = 617;
        protected internal const int Number_Of_Remote_Module_For_ASDA = 625;

        /// <summary>
        /// Shared Builder descriptors pairing an external tool kind with its display name; each
        /// tool kind appears twice, once with and once without a card name in the label.
        /// </summary>
        protected internal static readonly Builder BUILDER_EIP_BUILDER = new Builder(ExternalExecute.Soft.EipBuilder, "EIP Builder");
        protected internal static readonly Builder BUILDER_CANOPEN_BUILDER = new Builder(ExternalExecute.Soft.CanopenBuilder, "CANopen Builder");
        protected internal static readonly Builder BUILDER_EIP_BUILDER_WITH_FEN02 = new Builder(ExternalExecute.Soft.EipBuilder, "EIP Builder (AS-FEN02)");
        protected internal static readonly Builder BUILDER_CANOPEN_BUILDER_WITH_FCOPM = new Builder(ExternalExecute.Soft.CanopenBuilder, "CANopen Builder (AS-FCOPM)");

        #endregion Constants

        #region Implementation of IHardwareConfiguration

        /// <summary>
        /// Returns, for each data-exchange table ID, whether it is shown for the given physical
        /// port and optional function card slot type.
        /// </summary>
        public abstract IList<(int tableId, bool visibility)> IsDataExchangeTableVisible(ushort physicalPortId, FunctionCardSlotType? slotType);

        #endregion Implementation of IHardwareConfiguration

        #region Properties

        /// <summary>
        /// Created once per instance and exposed get-only, so subscribers keep the same handler
        /// object for the life of the device.
        /// </summary>
        public MyEventHandler<IoAllocationSettingWhenPowerOnMode> IoAllocationSettingWhenPowerOnChanged { get; } = new MyEventHandler<IoAllocationSettingWhenPowerOnMode>();

        #endregion Properties

        #region Constructors

        internal As300VariantCpuBase(HardwareConfigurationImp hardwareConfiguration) : base(hardwareConfiguration)
        {
        }

        internal As300VariantCpuBase(long deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }

        #endregion Constructors

        #region Override Functions

        /// <summary>
        /// Only a visible working-mode parameter counts; a missing or hidden one gives false.
        /// </summary>
        public override bool IsRtuMode
        {
            get
            {
                var parameterEntryControlAreaNetwork = DdfParameterValueList.FirstOrDefault(x => x.Visible && x.Param_N == CAN_PORT_Working_Mode);

                if (parameterEntryControlAreaNetwork == null)
                {
                    return false;
                }

                // The stored value is a hex string, for example "1", converted to an integer and
                // cast to the mode enum; any value other than Slave, including one outside the
                // enum, gives true.
                var mode = (ASCanPortWorkingMode)parameterEntryControlAreaNetwork.Value.ConvertHexStringToInt32();

                if (mode == ASCanPortWorkingMode.Slave)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Resubscribes to property-changed events after the base reload has run.
        /// </summary>
        public override void Reload()
        {
            base.Reload();

            SubscribePropertyChangedEvent();
        }

        /// <summary>
        /// Stays null until ReloadCatalogs runs; GetProductListByInstallRestriction calls Where on
        /// it, which throws on null.
        /// </summary>
        public IEnumerable<Obledex.PLC.Common.Interface.DescriptionFile.IProductInfo> Catalogs { get; protected set; }

        /// <summary>
        /// Refills the catalog from the product list for this device's Name, with no protocol
        /// filter.
        /// </summary>
        public void ReloadCatalogs()
        {
            Catalogs = DiaReader.GetDeviceViewProductList(ProtocolType.None, Name);
        }

        public override int GetWorkingModeParameterNo() => CAN_PORT_Working_Mode;

        public override int GetMaxSupportModuleCount() => 32;

        public override uint GetMaxRemoteModuleCount() => 15;

        /// <summary>
        /// Reads parameter 4 whether or not it is visible or enabled, converting its hex value to
        /// the enum.
        /// </summary>
        public IoAllocationSettingWhenPowerOnMode GetIoAllocationSettingWhenPowerOnMode() => (IoAllocationSettingWhenPowerOnMode)DdfParameterValueList.FirstOrDefault(x => x.Param_N == IO_Allocation_Setting_When_Power_On).Value.ConvertHexStringToInt32();

        /// <summary>
        /// Filters Catalogs by where a module may be installed; ModulePosition.All returns the
        /// whole catalog unfiltered.
        /// </summary>
        public virtual IEnumerable<Obledex.PLC.Common.Interface.DescriptionFile.IProductInfo> GetProductListByInstallRestriction(ModulePosition position)
        {
            switch (position)
            {
                case ModulePosition.CenterCpu:
                    return Catalogs.Where(x => x.ProductType == DetailModuleType.Cpu);

                case ModulePosition.AreaNetwork1:
                    // The network slot takes Ethernet/IP, CANopen and EtherCAT slave products,
                    // plus CtLink products except the one named by DiaReader.As00ScmFEN02.
                    return Catalogs.Where(x => x.ProductType == DetailModuleType.Eip ||
                                               x.ProductType == DetailModuleType.Canopen ||
                                               (x.ProductType == DetailModuleType.CtLink && x.ProductName != DiaReader.As00ScmFEN02) ||
                                               x.ProductType == DetailModuleType.EthercatSlave);

                case ModulePosition.Left:
                case ModulePosition.Right:
                    // A product qualifies when any of its install restrictions read from its
                    // description file names this exact side; null restriction entries are skipped
                    // by the null-conditional check.
                    return Catalogs.Where(x => DiaReader.GetInstallRestrictionsFromFile(x.DeviceId).Any(y => y?.Position == position));

                case ModulePosition.All:
                    return Catalogs;

                default:
                    // Any other position throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Builds one ParameterInfo per ParamRWList entry: the words of each parameter in the group
        /// are laid out by address, giving a contiguous block that starts at the first parameter's
        /// address and spans WordCount words.
        /// </summary>
        public List<ParameterInfo> GetCpuParameterInfoList()
        {
            var parameterInfoList = new List<ParameterInfo>();

            foreach (var s in DdfInfo.UserDefine.ParamRWList)
            {
                // ParamNo holds several parameter numbers; the first and last define where the
                // block starts and ends.
                var paramNoList = s.ParamNo.SplitParamNoToList();

                var parameterInfo = new ParameterInfo();

                var beginDdfParameter = ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == paramNoList.FirstOrDefault());
                // LastOrDefault is used for the end so that, when a parameter number occurs more
                // than once, the block ends at the last matching entry.
                var endDdfParameter = ParameterBehavior.DdfParameterValueList.LastOrDefault(x => x.Param_N == paramNoList.LastOrDefault());

                // A blank address on the first parameter gives a start address of 0.
                parameterInfo.BeginAddr = string.IsNullOrWhiteSpace(beginDdfParameter.Address) ? 0 : beginDdfParameter.Address.ConvertHexStringToUInt32();

                for (var paramNo = 0; paramNo < paramNoList.Count; paramNo++)
                {
                    // A parameter number with no value entry is skipped and adds no words, so the
                    // block shrinks by that parameter's slot.
                    if (!(ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == paramNoList[paramNo]) is DdfParameterValue ddfParameterValue))
                    {
                        continue;
                    }

                    // The last parameter has no following address to size against, so all of its
                    // communication words are appended as they are.
                    if (paramNo == paramNoList.Count - 1)
                    {
                        var isWordSwap = IsParameterValueNeedWordSwapOnCommunication(ddfParameterValue);
                        var words = ddfParameterValue.GetCommunicationValue(isWordSwap).ConvertHexStringToWords();
                        parameterInfo.DataList.AddRange(words);
                    }
                    else
                    {
                        var additionalParameter = ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == paramNoList[paramNo + 1]);

                        if (additionalParameter == null ||
                            string.IsNullOrWhiteSpace(additionalParameter.Address) ||
                            string.IsNullOrWhiteSpace(ddfParameterValue.Address))
                        {
                            continue;
                        }

                        // The slot size is the address gap to the next parameter in the list, in
                        // words. Example: this parameter at 0x100 and the next at 0x103 gives a
                        // three-word slot, whatever the value's own length.
                        var words = new ushort[additionalParameter.Address.ConvertHexStringToInt32() - ddfParameterValue.Address.ConvertHexStringToInt32()];

                        var isWordSwap = IsParameterValueNeedWordSwapOnCommunication(ddfParameterValue);
                        var value = ddfParameterValue.GetCommunicationValue(isWordSwap).ConvertHexStringToWords();

                        // u8,u8
                        if (value.Length > words.Length)
                        {
                            if (ddfParameterValue.Type == "u8")
                            {
                                Array.Copy(value, 0, words, 0, words.Length);
                            }
                            else
                            {
                                // Example: a four-word value in a two-word slot copies value[2]
                                // and value[3].
                                Array.Copy(value, value.Length - words.Length, words, 0, words.Length);

                            }
                        }

                        // (u32,fl32)
                        else if (value.Length == words.Length)
                        {
                            // An exact fit uses the converted words directly.
                            words = value;
                        }

                        // (u16)
                        else
                        {
                            // A shorter value fills the start of the slot and the rest stays zero.
                            // Example: a one-word value in a two-word slot gives [value, 0].
                            Array.Clear(words, 0, words.Length);
                            Array.Copy(value, 0, words, 0, value.Length);
                        }

                        parameterInfo.DataList.AddRange(words);
                    }
                }

                // A group whose first or last parameter has no address is dropped from the result,
                // though its words were already collected.
                if (string.IsNullOrWhiteSpace(endDdfParameter.Address) || string.IsNullOrWhiteSpace(beginDdfParameter.Address))
                {
                    continue;
                }

                // The span runs from the first address to the end of the last parameter. Example:
                // begin 0x100, end 0x104 with Size 2 gives 0x104 + 2 - 0x100 = 6 words.
                parameterInfo.WordCount = (ushort)(endDdfParameter.Address.ConvertHexStringToUInt32() + endDdfParameter.Size - beginDdfParameter.Address.ConvertHexStringToUInt32());
                parameterInfo.Id = (int)s.Id;
                parameterInfoList.Add(parameterInfo);
            }

            return parameterInfoList;
        }

        /// <summary>
        /// Writes a hex data block into the parameter group that contains the parameter at the
        /// given address, walking the group in ParamNo order and cutting each parameter's hex text
        /// out of data by its address. Returns false when no parameter has that address, when no
        /// group contains it, or when data is too short for a parameter.
        /// </summary>
        public bool SetCpuParameterByAddress(string address, string data, Func<IDdfParameterValue, bool> confirmLoadParam)
        {
            // Uses the list from _parameterDataCreator, not DdfParameterValueList, for both the
            // address lookup and the values written.
            var list = _parameterDataCreator.GetDdfParameterValuesList().Cast<DdfParameterValue>();

            // Addresses are compared as converted integers rather than as text; parameters without
            // an address can never match.
            var ddfParameter = list.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.Address) && x.Address.ConvertHexStringToInt32() == address.ConvertHexStringToInt32());

            if (ddfParameter == null)
            {
                return false;
            }

            // Only the first group containing the parameter is written, and writing starts at that
            // group's first parameter, not at the parameter the address pointed to.
            var paramRw = DdfInfo.UserDefine.ParamRWList.FirstOrDefault(x => x.ParamNo.SplitParamNoToList().Contains(ddfParameter.Param_N));

            if (paramRw == null)
            {
                return false;
            }

            // Every "0x" in data is removed, not only a leading one, so data is treated as plain
            // hex digits.
            data = data.Replace("0x", string.Empty);

            var paramNoList = paramRw.ParamNo.SplitParamNoToList();

            var offset = 0u;

            // offset counts hex characters into data: four characters per word.
            for (var i = 0; i < paramNoList.Count; i++)
            {
                var ddfParameterValue = list.FirstOrDefault(x => x.Param_N == paramNoList[i]);

                if (ddfParameterValue == null)
                {
                    continue;
                }

                if (i == 0)
                {
                    // Size is in words, so bytes are Size * 2 and hex characters are bytes * 2.
                    // Example: Size 2 gives 4 bytes and 8 characters, and offset becomes 8.
                    var parameterBytes = ddfParameterValue.Size * 2;

                    // The first parameter must fit completely in data or nothing is written.
                    if (data.Length < parameterBytes * 2)
                    {
                        return false;
                    }

                    var value = data.Substring(0, (int)parameterBytes * 2);

                    var parameterInfo = DdfInfo.Parameter.ParameterList.FirstOrDefault(x => x.Id == paramNoList[i]);

                    // A parameter is written when it has no description entry, when no
                    // confirmation callback is given, or when the callback accepts it. offset
                    // advances for every parameter, written or not.
                    if (parameterInfo == null || confirmLoadParam == null || confirmLoadParam(ddfParameterValue))
                    {
                        // String parameters are decoded from hex to text and re-encoded with the
                        // matching encoding before storing, so the stored hex follows that
                        // encoding's byte layout.
                        if (parameterInfo != null && parameterInfo.Type == "u8" && parameterInfo.Field == "30") // Unicode String
                        {
                            value = value.ConvertHexStringToUnicodeString();
                            var hexValue = Encoding.Unicode.GetBytes(value).ByteArrayToHexString();
                            SetParameterValue(ddfParameterValue, hexValue);
                        }
                        else if (parameterInfo != null && parameterInfo.Type == "u8") // ASCII String
                        {
                            value = value.ConvertHexStringToAnsiString();
                            var hexValue = Encoding.Default.GetBytes(value).ByteArrayToHexString();
                            SetParameterValue(ddfParameterValue, hexValue);
                        }
                        else
                        {
                            // Like all later parameters, the first parameter goes through
                            // SetParameterValue.
                            SetParameterValue(ddfParameterValue, value);
                        }
                    }

                    // offset moves past the first parameter even when the callback declined it, so
                    // later parameters still line up with data.
                    offset = offset + parameterBytes * 2;
                }
                else
                {
                    // Despite its name, this is the parameter before the current one in the group
                    // (index i - 1), used to measure the address gap between them.
                    var nextDdfParameterValue = list.FirstOrDefault(x => x.Param_N == paramNoList[i - 1]);

                    var additionalAddressOffset = ParameterOperator.GetAddressOffset(ddfParameterValue, nextDdfParameterValue);

                    // The word gap is turned into hex characters: words * 2 bytes * 2 characters.
                    // Example: a gap of 1 word moves offset 4 characters.
                    offset = offset + additionalAddressOffset * 2 * 2; // Size = Word

                    var parameterByte = ddfParameterValue.Size * 2; // to Byte

                    // A parameter running past the end of data stops the walk and returns false;
                    // parameters written before it keep their new values.
                    if (offset + (parameterByte) * 2 > data.Length)
                    {
                        return false;
                    }

                    var value = data.Substring((int)offset, (int)parameterByte * 2);

                    var parameterInfo = DdfInfo.Parameter.ParameterList.FirstOrDefault(x => x.Id == paramNoList[i]);

                    if (parameterInfo == null || confirmLoadParam == null || confirmLoadParam(ddfParameterValue))
                    {
                        if (parameterInfo != null && parameterInfo.Type == "u8" && parameterInfo.Field == "30") // Unicode String
                        {
                            value = value.ConvertHexStringToUnicodeString();
                            var hexValue = Encoding.Unicode.GetBytes(value).ByteArrayToHexString();
                            SetParameterValue(ddfParameterValue, hexValue);
                        }
                        else if (parameterInfo != null && parameterInfo.Type == "u8") // ASCII String
                        {
                            value = value.ConvertHexStringToAnsiString();
                            var hexValue = Encoding.Default.GetBytes(value).ByteArrayToHexString();
                            SetParameterValue(ddfParameterValue, hexValue);
                        }
                        else
                        {
                            SetParameterValue(ddfParameterValue, value);
                        }
                    }

                    // Advances past this parameter's own characters, so the next gap is added from
                    // its end.
                    offset = offset + parameterByte * 2;
                }
            }

            return true;
        }

        /// <summary>
        /// Applies the same word-swap rule used when reading, so a value read with
        /// GetCpuParameterInfoList and written back keeps its word order.
        /// </summary>
        private bool SetParameterValue(IDdfParameterValue parameter, string value)
        {
            var isWordSwap = IsParameterValueNeedWordSwapOnCommunication(parameter);
            return ((DdfParameterValue)parameter).SetCommunicationValue(value, isWordSwap);
        }

        /// <summary>
        /// Only 32-bit types (u32, s32, fl32) with the default field type swap words; every other
        /// type or field type is sent as stored.
        /// </summary>
        public override bool IsParameterValueNeedWordSwapOnCommunication(IDdfParameterValue val)
        {
            return (val.Type == "u32" || val.Type == "s32" || val.Type == "fl32") &&
                   val.FieldType == FieldType.Default;
        }

        public override ushort GetCanPortWorkingMode()
        {
            // Reads the working-mode parameter whether or not it is visible or enabled, unlike
            // IsRtuMode.
            return DdfParameterValueList.FirstOrDefault(x => x.Param_N == CAN_PORT_Working_Mode).Value.ConvertHexStringToUInt16();
        }

        /// <summary>
        /// Master mode takes the range of parameter 617, both hybrid modes the range of parameter
        /// 625; Slave and unknown modes return false with min and max left at 0.
        /// </summary>
        public override bool GetRemoteModuleCountRangeLimit(int workingMode, out int min, out int max)
        {
            min = 0;
            max = 0;

            switch ((ASCanPortWorkingMode)workingMode)
            {
                case ASCanPortWorkingMode.Master:
                    GetParameterRangeLimit(AS_Remote_Module_No, out min, out max);
                    return true;

                case ASCanPortWorkingMode.Hybrid:
                case ASCanPortWorkingMode.ExpandHybrid:
                    GetParameterRangeLimit(Number_Of_Remote_Module_For_ASDA, out min, out max);
                    return true;

                case ASCanPortWorkingMode.Slave:
                    return false;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Picks the same parameter as the range lookup and converts its hex value; Slave and
        /// unknown modes give false with count 0.
        /// </summary>
        public override bool GetRemoteModuleCount(int workingMode, out int count)
        {
            count = 0;

            switch ((ASCanPortWorkingMode)workingMode)
            {
                case ASCanPortWorkingMode.Master:
                    count = DdfParameterValueList.FirstOrDefault(x => x.Param_N == AS_Remote_Module_No).Value.ConvertHexStringToInt32();
                    return true;

                case ASCanPortWorkingMode.Hybrid:
                case ASCanPortWorkingMode.ExpandHybrid:
                    count = DdfParameterValueList.FirstOrDefault(x => x.Param_N == Number_Of_Remote_Module_For_ASDA).Value.ConvertHexStringToInt32();
                    return true;

                case ASCanPortWorkingMode.Slave:
                    return false;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Reads the mode from the parameter named by GetWorkingModeParameterNo, which a subclass
        /// may override.
        /// </summary>
        public override bool GetRemoteModuleCount(out int count)
        {
            var workingModeParameterNo = GetWorkingModeParameterNo();

            var paramCanPortWorkingMode = DdfParameterValueList.FirstOrDefault(x => x.Param_N == workingModeParameterNo);

            // A disabled or hidden working-mode parameter means no remote modules: count 0 and a
            // true result.
            if (paramCanPortWorkingMode.Enabled == false || paramCanPortWorkingMode.Visible == false)
            {
                count = 0;
                return true;
            }

            var mode = paramCanPortWorkingMode.Value.ConvertHexStringToInt32();

            return GetRemoteModuleCount(mode, out count);
        }

        /// <summary>
        /// Writes the count as uppercase hex into the parameter chosen by mode, for example 12
        /// becomes "C".
        /// </summary>
        public override bool SetRemoteModuleCount(int workingMode, int count)
        {
            IDdfParameterValue parameter;

            switch ((ASCanPortWorkingMode)workingMode)
            {
                case ASCanPortWorkingMode.Master:
                    parameter = DdfParameterValueList.FirstOrDefault(x => x.Param_N == AS_Remote_Module_No);
                    break;

                case ASCanPortWorkingMode.Hybrid:
                case ASCanPortWorkingMode.ExpandHybrid:
                    parameter = DdfParameterValueList.FirstOrDefault(x => x.Param_N == Number_Of_Remote_Module_For_ASDA);
                    break;

                case ASCanPortWorkingMode.Slave:
                    return false;

                default:
                    return false;
            }

            // If SetValue rejects the value, the parameter is reset to its default; the result is
            // true when either step succeeds.
            return (parameter.SetValue(count.ToString("X")) || parameter.SetDefaultValue());
        }

        public override bool SetRemoteModuleCount(int count)
        {
            var workingModeParameterNo = GetWorkingModeParameterNo();
            // Reads the mode from the parameter named by GetWorkingModeParameterNo and delegates
            // to the mode-specific overload.
            var mode = DdfParameterValueList.FirstOrDefault(x => x.Param_N == workingModeParameterNo).Value.ConvertHexStringToInt32();
            return SetRemoteModuleCount(mode, count);
        }

        public override bool RemoveAllRemoteRack()
        {
            // The try/finally resumes group-count notifications on every path, including the early
            // return for a non-main module.
            try
            {
                ChangeGroupCountEventNotify.SuspendNotify();

                if (!IsMainModule)
                {
                    return false;
                }

                var mode = DdfParameterValueList.FirstOrDefault(x => x.Param_N == CAN_PORT_Working_Mode).Value.ConvertHexStringToInt32();

                // Setting the count to 0 clears every remote rack in one write.
                return SetRemoteModuleCount(mode, 0);
            }
            finally
            {
                ChangeGroupCountEventNotify.ResumeNotify();
            }
        }

        public override bool RemoveRemoteRack()
        {
            try
            {
                ChangeGroupCountEventNotify.SuspendNotify();

                if (!IsMainModule)
                {
                    return false;
                }

                var mode = DdfParameterValueList.FirstOrDefault(x => x.Param_N == CAN_PORT_Working_Mode).Value.ConvertHexStringToInt32();

                // Its return value is ignored; for Slave or unknown modes count stays 0 and the
                // following SetRemoteModuleCount returns false for the same mode.
                GetRemoteModuleCount(mode, out var count);

                // Example: a current count of 3 is written back as 2.
                return SetRemoteModuleCount(mode, count - 1);
            }
            finally
            {
                ChangeGroupCountEventNotify.ResumeNotify();
            }
        }

        /// <summary>
        /// Writes the given mode as uppercase hex into the CAN port working-mode parameter; returns
        /// false only when that parameter does not exist, and true otherwise whatever SetValue
        /// returns.
        /// </summary>
        public override bool SetWorkingModeParameterNo(int workingMode)
        {
            var paramCanPortWorkingMode = DdfParameterValueList.FirstOrDefault(x => x.Param_N == CAN_PORT_Working_Mode);

            if (paramCanPortWorkingMode == null)
            {
                return false;
            }

            paramCanPortWorkingMode.SetValue(workingMode.ToString("X"));

            return true;
        }

        /// <summary>
        /// True for the two parameters that hold a remote module count, 617 and 625.
        /// </summary>
        public override bool IsRtuCountParameter(int paramN) => (paramN == AS_Remote_Module_No || paramN == Number_Of_Remote_Module_For_ASDA);

        /// <summary>
        /// Checks one connection of a table, using newSetting when given or else the stored
        /// connection, and fails when the table auto-scans on first run, always auto-updates, and
        /// the connection is enabled with zero read and zero write quantities.
        /// </summary>
        public override MyResult IsNewSettingValid(int tableId, int connectionId,
            IDdfDataExchangeInfo newSetting)
        {
            var table = DdfDataExchangeList.FirstOrDefault(x => x.Id == tableId);

            if (table == null)
            {
                return MyResult.Failure("Table not found");
            }

            var connection = table.DdfDataExchangeInfoList.FirstOrDefault(x => x.IdCellMerge == connectionId);

            if (connection == null)
            {
                return MyResult.Failure("Connection not found");
            }

            IDdfDataExchangeInfoRow rowIn, rowOut;
            bool isEnabled;

            if (newSetting == null)
            {
                // Rows[0] is the read row and Rows[1] the write row, the order
                // SetDataExchangeTable adds them in.
                rowIn = connection.Rows[0];
                rowOut = connection.Rows[1];
                isEnabled = connection.IsEnabled;
            }
            else
            {
                rowIn = newSetting.Rows[0];
                rowOut = newSetting.Rows[1];
                isEnabled = newSetting.IsEnabled;
            }

            var readLength = rowIn.Quantity;
            var writeLength = rowOut.Quantity;
            var autoScanFirstTime = table.AutoScanFirstTime;

            if (autoScanFirstTime && table.DataExchangeMode == DataExchangeMode.AlwaysAutoUpdate && isEnabled && readLength == 0 && writeLength == 0)
            {
                var myResult = MyResult.Failure(Message.AsCpuOlderFirmwareBugPreventionMessage1);
                myResult.ErrorInfo1 = "AutoScanFirstTime";
                // ErrorInfo1 and ErrorInfo2 name the two settings involved so the caller can point
                // at them.
                myResult.ErrorInfo2 = "Quantity";

                return myResult;
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Validates a whole table: first the same zero-quantity rule for every enabled entry, then
        /// the slave-ID rule.
        /// </summary>
        public override MyResult IsDataExchangeTableSettingValid(int tableId)
        {
            var table = DdfDataExchangeList.FirstOrDefault(x => x.Id == tableId);

            if (table == null)
            {
                return MyResult.Failure("Table not found");
            }

            var mode = table.DataExchangeMode;
            var scan = table.AutoScanFirstTime;

            if (mode == DataExchangeMode.AlwaysAutoUpdate && scan && HasDataExchangeTableEntryEnabledWithReadWriteLengthSetToZero(table))
            {
                return MyResult.Failure(Message.AsCpuOlderFirmwareBugPreventionMessage1);
            }

            var result = CanDataExchangeTableSlaveIdDiffer(tableId);

            // The slave-ID result only matters when the table's entries use more than one distinct
            // slave address; with one or none it is ignored.
            if (!result.Result && GetAllSlaveAddressUnderDataExchangeTable(tableId).Count > 1)
            {
                return result;
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Check if the entry exchange is enabled and the size is zero.
        /// 由於此 AS CPU 的韌體有時會在設置 Auto Scan First Time 與 0 Size 上當機
        /// 故此添加回傳此錯誤訊息給使用者再決定是否需要保存。
        /// </summary>
        private bool HasDataExchangeTableEntryEnabledWithReadWriteLengthSetToZero(IDdfDataExchange table)
        {
            // Disabled entries are never checked, so a disabled entry with zero quantities passes.
            foreach (var dataExchange in table.DdfDataExchangeInfoList)
            {
                if (dataExchange.IsEnabled)
                {
                    var readQuantity = dataExchange.Rows[0].Quantity;
                    var writeQuantity = dataExchange.Rows[1].Quantity;

                    if (readQuantity == 0 && writeQuantity == 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public override void SetDataExchangeTable(IEnumerable<object> dataExchangeList)
        {
            // Each item must be an AsDataExchange, or the cast throws. A table ID with no matching
            // table is skipped, and the tables after it are still loaded.
            foreach (AsDataExchange dataExchangeTable in dataExchangeList)
            {
                var ddfTable = DdfDataExchangeList.FirstOrDefault(x => x.Id == dataExchangeTable.Id);

                if (ddfTable == null)
                {
                    continue;
                }

                // Counts only the entries kept, so connection IDs run 1..n with no gaps for
                // skipped items.
                var connectionId = 0;

                // The table's existing connections are discarded before loading, so the result
                // holds only the loaded items.
                ddfTable.DdfDataExchangeInfoList.Clear();

                foreach (var dataExchange in dataExchangeTable.DataExchangeItemList)
                {
                    // Ethernet entries whose remote IP bytes are all zero count as empty slots and
                    // are skipped.
                    if (dataExchangeTable.ProtocolType == ProtocolType.Ethernet &&
                        dataExchange.RemoteIp.All(x => x == 0))
                    {
                        continue;
                    }

                    // CAN entries with station ID 0 are skipped the same way.
                    if (dataExchangeTable.ProtocolType == ProtocolType.OpenCAN && dataExchange.StationId == 0)
                    {
                        continue;
                    }

                    var inRow = GetDataExchangeRow(dataExchangeTable.Id, dataExchange, true);
                    var outRow = GetDataExchangeRow(dataExchangeTable.Id, dataExchange, false);

                    // An entry whose read or write row cannot be built is logged and skipped; the
                    // rest of the table still loads.
                    if (inRow == null || outRow == null)
                    {
                        Log.Write(Level.Error, Message.LoadDataExchangeFailed);
                        continue;
                    }

                    var connectionInfo = new DdfDataExchangeInfo(++connectionId)
                    {
                        IsEnabled = Convert.ToBoolean(dataExchange.Enabled),
                        SlaveAddress = dataExchange.StationId,
                    };

                    if (dataExchangeTable.ProtocolType == ProtocolType.Ethernet)
                    {
                        // RemoteIp is passed as the byte array of an IPAddress, so its length
                        // decides whether it reads as IPv4 or IPv6.
                        connectionInfo.IpAddress = new IPAddress(dataExchange.RemoteIp).ToString();
                    }

                    connectionInfo.ConnectionTimeout = dataExchange.Timeout;
                    connectionInfo.UpdateCycle = dataExchange.RequestPacketInterval;
                    connectionInfo.IsSupportReadWriteSynchronization = DdfMappingTable.IsSyncReadWriteFunctionCode((uint)dataExchange.ReadFunctionCode);
                    connectionInfo.RemoteDeviceType = DdfMappingTable.GetRemoteDeviceTypeEnumByByteArray(dataExchange.RemoteDeviceType);

                    connectionInfo.Rows.Add(inRow);
                    connectionInfo.Rows.Add(outRow);

                    ddfTable.DdfDataExchangeInfoList.Add(connectionInfo);
                }

                // Mode and auto-scan flag are set even when every entry was skipped.
                ddfTable.DataExchangeMode = dataExchangeTable.OpMode.ChangeToEnum<DataExchangeMode>();
                ddfTable.AutoScanFirstTime = Convert.ToBoolean(dataExchangeTable.AutoScanEnable);
            }
        }

        /// <summary>
        /// 通知 UI，使 Device 樹狀結構重新建立 Group
        /// </summary>
        protected void ChangeRTUGroup(bool checkCardDetectionMode)
        {
            const int DetectLocalCardMode = 0;

            if (checkCardDetectionMode)
            {
                var cardDetectMode = DdfParameterValueList.FirstOrDefault(x =>
                    x.Enabled && x.Visible && x.Param_N == Card2_Detect_Mode);

                // Card detect mode 0 means a local card, so no RTU group is built. If parameter
                // 600 is hidden or disabled, no RTU group is built either.
                if (cardDetectMode == null || cardDetectMode.Value.ConvertHexStringToInt32() == DetectLocalCardMode)
                {
                    // 若不是使用自動功能卡，則不額外多建 Group node
                    ChangeGroupCountEventNotify.Invoke(0);
                    return;
                }
            }

            // The working-mode parameter must be both enabled and visible here, a stricter test
            // than IsRtuMode's visibility check.
            var canPortWorkingMode = DdfParameterValueList.FirstOrDefault(x =>
                x.Enabled && x.Visible && x.Param_N == CAN_PORT_Working_Mode);

            if (canPortWorkingMode == null)
            {
                ChangeGroupCountEventNotify.Invoke(0);
                return;
            }

            if (!IsRtuMode)
            {
                ChangeGroupCountEventNotify.Invoke(0);
                return;
            }

            // Master mode reports the value of parameter 617 and both hybrid modes the value of
            // parameter 625, each only when that parameter is enabled and visible.
            var mode = (ASCanPortWorkingMode)canPortWorkingMode.Value.ConvertHexStringToInt32();

            switch (mode)
            {
                case ASCanPortWorkingMode.Master:
                    {
                        var asRemoteModuleNo = DdfParameterValueList.FirstOrDefault(x =>
                            x.Enabled && x.Visible && x.Param_N == AS_Remote_Module_No);

                        if (asRemoteModuleNo == null)
                        {
                            ChangeGroupCountEventNotify.Invoke(0);
                            break;
                        }

                        ChangeGroupCountEventNotify.Invoke(asRemoteModuleNo.Value.ConvertHexStringToInt32());
                        break;
                    }

                case ASCanPortWorkingMode.Hybrid:
                case ASCanPortWorkingMode.ExpandHybrid:
                    {
                        var numberOfRemoteModuleForAsda = DdfParameterValueList.FirstOrDefault(x =>
                            x.Enabled && x.Visible && x.Param_N == Number_Of_Remote_Module_For_ASDA);

                        if (numberOfRemoteModuleForAsda == null)
                        {
                            ChangeGroupCountEventNotify.Invoke(0);
                            break;
                        }

                        ChangeGroupCountEventNotify.Invoke(numberOfRemoteModuleForAsda.Value.ConvertHexStringToInt32());
                        break;
                    }

                case ASCanPortWorkingMode.Slave:
                    break;

                default:
                    break;
            }
        }

        #endregion Override Functions

        #region Private Functions

        /// <summary>
        /// Builds one read or write row of a connection from a loaded item; returns null when the
        /// remote device type maps to None or when a mapping lookup throws ArgumentException.
        /// </summary>
        private DdfDataExchangeInfoRow GetDataExchangeRow(int dataExchangeTableId, AsDataExchangeItem dataExchange,
            bool isRead)
        {
            var remoteDeviceType = DdfMappingTable.GetRemoteDeviceTypeEnumByByteArray(dataExchange.RemoteDeviceType);
            // Each field comes from the read or write half of the item depending on isRead, while
            // device type and address type are shared.
            var functionCode = isRead ? dataExchange.ReadFunctionCode : dataExchange.WriteFunctionCode;
            var quantity = isRead ? dataExchange.ReadQuantity : dataExchange.WriteQuantity;
            var localAddress = isRead ? dataExchange.InAddress : dataExchange.OutAddress;
            var remoteAddress = isRead ? dataExchange.ReadAddress : dataExchange.WriteAddress;
            var remoteAddressType = dataExchange.AddressType;

            if (remoteDeviceType == DeviceType.None)
            {
                return null;
            }

            try
            {
                var rowType = isRead ? DataExchangeInfoRowTypeOptions.Read : DataExchangeInfoRowTypeOptions.Write;
                var row = new DdfDataExchangeInfoRow()
                {
                    RowType = rowType,
                    Quantity = quantity,
                    FunctionCode = functionCode,
                };

                var remoteRegisterType = DdfMappingTable.DevicesRegisterInfo[remoteDeviceType].GetRegisterType(functionCode, remoteAddress, remoteAddressType, isRead);

                row.RemoteStartAddressType = remoteRegisterType;

                // Splits the remote address into integer and decimal-point parts according to the
                // device and register type.
                DdfMappingTable.GetSeparateAddress(
                    remoteDeviceType,
                    remoteRegisterType,
                    remoteAddress,
                    out var integer,
                    out var decimalPoint);

                row.RemoteStartAddressInteger = integer;
                row.RemoteStartAddressDecimalPoint = decimalPoint;

                var dataUnit = DdfMappingTable.DevicesRegisterInfo[remoteDeviceType].RegistersInfo[row.RemoteStartAddressType].GetDataUnitByFunctionCode(row.FunctionCode);

                // Bit-unit data maps to local X registers and anything else to W registers, always
                // starting at a whole address with decimal point 0.
                row.LocalStartAddressType = dataUnit == DataUnit.Bit ? RegisterType.X : RegisterType.W;
                row.LocalStartAddressInteger = localAddress;
                row.LocalStartAddressDecimalPoint = 0;

                return row;
            }
            catch(ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// Collects the distinct slave addresses of a table's entries; duplicates collapse in the
        /// HashSet, and an unknown table ID gives an empty set.
        /// </summary>
        private HashSet<uint> GetAllSlaveAddressUnderDataExchangeTable(int tableId)
        {
            var slaveAddressList = new HashSet<uint>();

            var table = DdfDataExchangeList.FirstOrDefault(x => x.Id == tableId);

            if (table == null)
            {
                return slaveAddressList;
            }

            foreach (var dataExchange in table.DdfDataExchangeInfoList)
            {
                slaveAddressList.Add(dataExchange.SlaveAddress);
            }

            return slaveAddressList;
        }

        #endregion Private Functions

        #region Properties

        /// <summary>
        /// Fixed device ranges reported through IDeviceRangeRule: the CPU D range and the RTU D
        /// range meet at 29000, and the X and Y ranges start at the default 0.
        /// </summary>
        public uint START_DEVICERANGE_CPU_TYPE_D { get; } = 28000;
        public uint END_DEVICERANGE_CPU_TYPE_D { get; } = 29000;
        public uint START_DEVICERANGE_CPU_TYPE_D_WRITE => 0;
        public uint END_DEVICERANGE_CPU_TYPE_D_WRITE => 0;

        public uint START_DEVICERANGE_RTU_TYPE_D { get; } = 29000;
        public uint END_DEVICERANGE_RTU_TYPE_D { get; } = 30000;
        public uint DEVICERANGE_D_SIZE { get; }  = 20;
        public uint START_DEVICERANGE_TYPE_X { get; }
        public uint END_DEVICERANGE_TYPE_X { get; } = 64;
        public uint START_DEVICERANGE_TYPE_Y { get; }
        public uint END_DEVICERANGE_TYPE_Y { get; } = 64;
        public uint TYPE_XADDY_DEVICERANGE_COUNT { get; } = 64;

        #endregion Properties
    }
}
