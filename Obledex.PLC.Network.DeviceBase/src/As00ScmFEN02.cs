/*
 * Models a communication expansion module that has two function-card ports, physical ports 0 and
 * 1. For the hardware configuration it supplies device ranges, product catalogs, parameter
 * read/write numbers, drawing rectangles and capability flags. Value changes on DDF parameters
 * arrive through DdfParameterValue_PropertyChanged, which maps each card's type and protocol
 * parameter to a port and rebuilds that port's slot in the function-card box. It also clears the
 * port's data exchange tables when no card is selected and raises the box's slot-changed
 * notification. FunctionCardSlotChangedEvent works in the opposite direction, writing a slot type
 * back into the card-type parameter. The mode-dependent range getters return values only in
 * ExpansionModule mode and throw in every other mode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Obledex.PLC.Common.Interface;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define;
using System.Drawing;
using Obledex.PLC.Common.Communication;
using Obledex.PLC.Common.Communication.Protocol;
using Obledex.PLC.Common.Communication.Protocol.AS;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.DescriptionFile.DdfParameter;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.Define.Appearance;
using Obledex.PLC.Define.Protocol.HWCONFIG.Ddf;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.DeviceBase
{
    public class As00ScmFEN02 : HardwareConfigurationImp, IDeviceRangeRule, IProductCatalog, ICommunication
    {
        /// <summary>
        /// Port ids that identify card 1 and card 2 in the slot, protocol, data exchange and
        /// drawing lookups. They are compared against both int and ushort arguments, so any other
        /// id falls through to a throw or to an empty result.
        /// </summary>
        public readonly static ushort Card1_PhysicalPort_Id = 0;
        public readonly static ushort Card2_PhysicalPort_Id = 1;
        /// <summary>
        /// Param_N numbers in DdfParameterValueList that hold each card's type and protocol. Card
        /// 2's numbers are card 1's plus 20, so type 0 pairs with 20 and protocol 1 pairs with 21.
        /// </summary>
        private const int Card1_Function_Card_Type = 0;
        private const int Card1_Protocol = 1;
        private const int Card2_Function_Card_Type = 20;
        private const int Card2_Protocol = 21;

        /// <summary>
        /// Fixed at 0x14, which is 20, in every module mode; unlike the range getters below, it
        /// never checks _moduleMode.
        /// </summary>
        public uint DEVICERANGE_D_SIZE { get; } = 0x14U;

        /// <summary>
        /// GetParamRwList matches these member names as strings against the Name of entries in
        /// DdfInfo.UserDefine.ParamRWList, so renaming a member changes which entries match.
        /// </summary>
        private enum ParamRW
        {
            ModuleSetting,
            RTU_Setting,
            RTU_Ethernet_Basic,
            RTU_Ethernet_Advance
        }

        /// <summary>
        /// Copy constructor. It first builds the default port-1 slot and then takes the source's
        /// Catalogs enumerable as is, without reading the catalog again.
        /// </summary>
        public As00ScmFEN02(As00ScmFEN02 as00ScmFen02) : base(as00ScmFen02)
        {
            InitializeClassMembers();
            Catalogs = as00ScmFen02.Catalogs;
        }

        /// <summary>
        /// Builds the default port-1 slot, then loads Catalogs from the description reader for the
        /// AS protocol, keyed by this device's Name.
        /// </summary>
        public As00ScmFEN02(long deviceId,
                           bool isMainModule,
                           bool isGroupMaster,
                           RoughProductSeries hostDevice)
                            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
            InitializeClassMembers();
            this.Catalogs = DiaReader.GetDeviceViewProductList(ProjectFile.V0003.ProtocolType.AS, Name);
        }

        /// <summary>
        /// Each mode-dependent range getter follows the same pattern. ExpansionModule returns a
        /// fixed bound, MainModule and GroupMaster throw NotImplementedException, and any other
        /// mode value falls out of the switch and throws ArgumentException.
        /// </summary>
        public uint START_DEVICERANGE_CPU_TYPE_D
        {
            get
            {
                switch (_moduleMode)
                {
                    case Define.Enum.ModuleMode.ExpansionModule:
                        return 0;

                    case Define.Enum.ModuleMode.MainModule:
                    case Define.Enum.ModuleMode.GroupMaster:
                        throw new NotImplementedException();
                }
                throw new ArgumentException();
            }
        }

        public uint END_DEVICERANGE_CPU_TYPE_D
        {
            get
            {
                switch (_moduleMode)
                {
                    case Define.Enum.ModuleMode.ExpansionModule:
                        // In ExpansionModule mode the CPU D range runs from 0 to 180.
                        return 180;

                    case Define.Enum.ModuleMode.MainModule:
                    case Define.Enum.ModuleMode.GroupMaster:
                        throw new NotImplementedException();
                }
                throw new ArgumentException();
            }
        }

        /// <summary>
        /// The D write range and the RTU D range below are constant 0 in every mode, so these
        /// getters never throw.
        /// </summary>
        public uint START_DEVICERANGE_CPU_TYPE_D_WRITE
        {
            get
            {
                return 0;
            }
        }

        public uint END_DEVICERANGE_CPU_TYPE_D_WRITE
        {
            get
            {
                return 0;
            }
        }

        public uint START_DEVICERANGE_TYPE_X
        {
            get
            {
                switch (_moduleMode)
                {
                    case Define.Enum.ModuleMode.ExpansionModule:
                        return 0;

                    case Define.Enum.ModuleMode.MainModule:
                    case Define.Enum.ModuleMode.GroupMaster:
                        throw new NotImplementedException();
                }
                throw new ArgumentException();
            }
        }

        public uint END_DEVICERANGE_TYPE_X
        {
            get
            {
                switch (_moduleMode)
                {
                    case Define.Enum.ModuleMode.ExpansionModule:
                        // In ExpansionModule mode the X and Y ranges each run from 0 to 32, which
                        // matches TYPE_XADDY_DEVICERANGE_COUNT.
                        return 32;

                    case Define.Enum.ModuleMode.MainModule:
                    case Define.Enum.ModuleMode.GroupMaster:
                        throw new NotImplementedException();
                }
                throw new ArgumentException();
            }
        }

        public uint START_DEVICERANGE_TYPE_Y
        {
            get
            {
                switch (_moduleMode)
                {
                    case Define.Enum.ModuleMode.ExpansionModule:
                        return 0;

                    case Define.Enum.ModuleMode.MainModule:
                    case Define.Enum.ModuleMode.GroupMaster:
                        throw new NotImplementedException();
                }
                throw new ArgumentException();
            }
        }

        public uint END_DEVICERANGE_TYPE_Y
        {
            get
            {
                switch (_moduleMode)
                {
                    case Define.Enum.ModuleMode.ExpansionModule:
                        return 32;

                    case Define.Enum.ModuleMode.MainModule:
                    case Define.Enum.ModuleMode.GroupMaster:
                        throw new NotImplementedException();
                }
                throw new ArgumentException();
            }
        }

        public uint START_DEVICERANGE_RTU_TYPE_D
        {
            get
            {
                return 0;
            }
        }

        public uint END_DEVICERANGE_RTU_TYPE_D
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Throws in the same modes as the range getters. In ExpansionModule mode it returns the
        /// same 32 as the X and Y end values.
        /// </summary>
        public uint TYPE_XADDY_DEVICERANGE_COUNT
        {
            get
            {
                switch (_moduleMode)
                {
                    case Define.Enum.ModuleMode.ExpansionModule:
                        return 32;

                    case Define.Enum.ModuleMode.MainModule:
                    case Define.Enum.ModuleMode.GroupMaster:
                        throw new NotImplementedException();
                }
                throw new ArgumentException();
            }
        }

        public IEnumerable<Obledex.PLC.Common.Interface.DescriptionFile.IProductInfo> Catalogs { get; private set; }

        /// <summary>
        /// Reads the catalog again on every call instead of using Catalogs. In any of the three
        /// known modes, only ModulePosition.EXPANSION is accepted, and the result is filtered to IO
        /// and IO_MIX products. Any other position, or any other mode value, throws
        /// ArgumentException. The filter is lazy and runs over the freshly built list.
        /// </summary>
        public virtual IEnumerable<Obledex.PLC.Common.Interface.DescriptionFile.IProductInfo> GetProductListByInstallRestriction(Define.Enum.ModulePosition position)
        {
            List<Obledex.PLC.Common.Interface.DescriptionFile.IProductInfo> catalogList = DiaReader.GetDeviceViewProductList(ProjectFile.V0003.ProtocolType.AS, Name).ToList();

            switch (_moduleMode)
            {
                case Define.Enum.ModuleMode.MainModule:
                case Define.Enum.ModuleMode.GroupMaster:
                case Define.Enum.ModuleMode.ExpansionModule:
                    switch (position)
                    {
                        case ModulePosition.EXPANSION:
                            return catalogList.Where(x => (x.ProductType == DetailModuleType.IO
                                                    || x.ProductType == DetailModuleType.IO_MIX));

                        default:
                            throw new ArgumentException();
                    }

                default:
                    throw new ArgumentException();
            }
        }

        public override List<string> GetSupportGroupAttributeList()
        {
            // The group attributes come from the current mode information and are copied into a
            // new list for each call.
            return GetModeInformation().GroupAttributeList.ToList();
        }

        /// <summary>
        /// Main modules collect the RTU Ethernet Basic and Advance entries, and all other modules
        /// collect only ModuleSetting. Each matching entry's ParamNo text is split into numbers and
        /// appended in list order, so the same number can appear twice when two entries share it.
        /// If nothing matches, the result is empty.
        /// </summary>
        public override List<uint> GetParamRwList()
        {
            var paramNos = new List<uint>();
            IEnumerable<IParamRW> rwList = new List<IParamRW>();
            if (IsMainModule)
            {
                rwList = DdfInfo.UserDefine.ParamRWList.Where(x => x.Name.Equals(ParamRW.RTU_Ethernet_Advance.ToString())
                                                                || x.Name.Equals(ParamRW.RTU_Ethernet_Basic.ToString()));
            }
            else
            {
                rwList = DdfInfo.UserDefine.ParamRWList.Where(x => x.Name.Equals(ParamRW.ModuleSetting.ToString()));
            }

            foreach (var item in rwList)
            {
                paramNos.AddRange(item.ParamNo.SplitParamNoToList());
            }
            return paramNos;
        }

        /// <summary>
        /// Returns one (Id, flag) pair for each data exchange on the port that also exists in
        /// DataExchangeBehavior.DdfDataExchangeList. The flag is true only when a card is in the
        /// slot and the card's protocol is neither Modbus serial nor Modbus Ethernet. For example,
        /// a slotType of None gives false for every pair. A null or empty exchange list gives an
        /// empty result.
        /// </summary>
        public IList<(int Id, bool IdHasValue)>
            IsDataExchangeTableVisibleToUser(ushort physicalPortId,
                                             Define.Enum.FunctionCardSlotType slotType)
        {
            var listDxToDisaleRow = new List<(int Id, bool IdHasValue)>();

            // Reads the port's protocol parameter before the list check, so a port id other than 0
            // or 1 throws even when the port has no exchanges.
            var cardProtocol = GetFunctionCardProtocol(physicalPortId);
            // The port id must exist in GetPhysicalPorts, because the FirstOrDefault result is
            // dereferenced without a check.
            var dataExchangeList = GetPhysicalPorts().FirstOrDefault(x => x.Id == physicalPortId).DataExchangeList;
            if (dataExchangeList == null
                || !dataExchangeList.Any())
            {
                return listDxToDisaleRow;
            }

            bool isCardSelected = (slotType != FunctionCardSlotType.None);
            bool isProtocolCanBeSupported =
                (cardProtocol != AS00SCM_FunctionCardProtocol.MODBUS_SERIAL) &&
                (cardProtocol != AS00SCM_FunctionCardProtocol.MODBUS_ETHERNET);

            var dxIsLock = isCardSelected && isProtocolCanBeSupported;
            foreach (IDataExchange dataExchange in dataExchangeList)
            {
                var ddfDataExchange = DataExchangeBehavior.DdfDataExchangeList.FirstOrDefault(x => x.Id == dataExchange.Id);

                if (ddfDataExchange != null)
                {
                    listDxToDisaleRow.Add(((int)dataExchange.Id, dxIsLock));
                }
            }

            return listDxToDisaleRow;
        }

        /// <summary>
        /// Replaces Catalogs with a fresh read, using the same query as the device-id constructor.
        /// </summary>
        public void ReloadCatalogs()
        {
            this.Catalogs = DiaReader.GetDeviceViewProductList(ProjectFile.V0003.ProtocolType.AS, Name);
        }

        /// <summary>
        /// Handles only changes to Value on a DdfParameterValue sender; other senders and other
        /// properties return at once. In both branches, a parameter number that is not one of the
        /// four card parameters throws NotImplementedException.
        /// </summary>
        protected override void DdfParameterValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is DdfParameterValue ddfParameterValue)) return;
            if (e.PropertyName != nameof(DdfParameterValue.Value)) return;

            if (IsGroupMaster)
            {
                // In group-master mode, every value change first switches port 1 to an RS485_4W
                // slot, before the changed parameter is examined.
                ChangeFunctionCardSlot(1, Define.Enum.FunctionCardSlotType.RS485_4W);

                switch (ddfParameterValue.Param_N)
                {
                    //Param-000
                    case AS00SCM_FwParameter.CARD1_FUNCTION_CARD_TYPE:
                        // A card-type change here pushes a fixed slot type back through
                        // FunctionCardSlotChangedEvent, which writes it into that card's type
                        // parameter. Protocol changes are accepted and do nothing further.
                        FunctionCardSlotChangedEvent(Card1_PhysicalPort_Id, Define.Enum.FunctionCardSlotType.None);
                        break;
                    //Param-020
                    case AS00SCM_FwParameter.CARD2_FUNCTION_CARD_TYPE:
                        FunctionCardSlotChangedEvent(Card2_PhysicalPort_Id, Define.Enum.FunctionCardSlotType.RS485_4W);
                        break;
                    //Param-001
                    case AS00SCM_FwParameter.CARD1_PROTOCAL:
                    //Param-021
                    case AS00SCM_FwParameter.CARD2_PROTOCAL:
                        break;
                    default:
                        throw new NotImplementedException($"Param-{ddfParameterValue.Param_N} changed but no action is implemented");
                }
            }
            else
            {
                // Outside group-master mode, all four card parameters go to a single handler,
                // which works out the port from the parameter number.
                switch (ddfParameterValue.Param_N)
                {
                    //Param-000
                    case AS00SCM_FwParameter.CARD1_FUNCTION_CARD_TYPE:
                    //Param-001
                    case AS00SCM_FwParameter.CARD1_PROTOCAL:
                    //Param-020
                    case AS00SCM_FwParameter.CARD2_FUNCTION_CARD_TYPE:
                    //Param-021
                    case AS00SCM_FwParameter.CARD2_PROTOCAL:
                        OnCardPropertyChangedInModuleMode(ddfParameterValue);
                        break;
                    default:
                        throw new NotImplementedException($"Param-{ddfParameterValue.Param_N} changed but no action is implemented");
                }
            }
        }

        /// <summary>
        /// Writes the parameter value for a slot type into the given port's card-type parameter (0
        /// or 20). A null port, a failed SetValue or any exception inside the try returns false.
        /// Port ids other than 0 and 1 throw InvalidEnumArgumentException before the try, so that
        /// exception is not caught here.
        /// </summary>
        protected override bool FunctionCardSlotChangedEvent(int? functionCardPhysicalPortId, Define.Enum.FunctionCardSlotType slotType)
        {
            int paramN;
            if (!functionCardPhysicalPortId.HasValue)
            {
                return false;
            }

            if (functionCardPhysicalPortId == Card1_PhysicalPort_Id)
            {
                paramN = Card1_Function_Card_Type;
            }
            else if (functionCardPhysicalPortId == Card2_PhysicalPort_Id)
            {
                paramN = Card2_Function_Card_Type;
            }
            else
            {
                throw new InvalidEnumArgumentException();
            }

            try
            {
                //Step 1. Retrieve the parameter from DdfParameterValueList
                IDdfParameterValue slfDdfParameterValue = DdfParameterValueList
                    .FirstOrDefault(x => x.Param_N == paramN);

                //Step 2. convert function card slot type to param value
                string paramValue = GetFunctionCardNoByFunctionCardSlotType(slotType);

                // The current and new values are compared as parsed integers rather than as text,
                // so two spellings of the same number count as unchanged. In that case the method
                // returns true without writing or clearing anything.
                int currentCardNo = slfDdfParameterValue.Value.ConvertHexStringToInt32();
                int newCardNo = paramValue.ConvertHexStringToInt32();
                if (currentCardNo == newCardNo) return true;
                bool isOk = slfDdfParameterValue.SetValue(paramValue);
                if (!isOk) return isOk;
                // A card number of 0 counts as an empty slot. Only then does the call below clear
                // the port's data exchange tables; a non-zero card keeps them.
                bool hasCardSelected = newCardNo != 0;
                ClearDataExchangeTableIfRequired(functionCardPhysicalPortId.GetValueOrDefault(), hasCardSelected);
                return isOk;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Initialize class members
        /// </summary>
        private void InitializeClassMembers()
        {
            // Every instance starts with port 1 holding an RS485_2W slot, which selects the
            // FourSlots box layout before anything else touches the box.
            ChangeFunctionCardSlot(1, Define.Enum.FunctionCardSlotType.RS485_2W);
        }

        /// <summary>
        /// Aggregate DataExchange request data and reply data
        /// </summary>
        private DdfDataExchangeInfoRow GetDataExchangeRowByCommunication(int dataExchangeTableId,
                                                                         AsDataExchangeItem dataExchange,
                                                                         bool isRead)
        {
            // Builds one READ or WRITE row. The isRead flag chooses the function code, word
            // quantity, local address and remote Modbus PDU offset from either the read fields or
            // the write fields. The method returns null when the remote device type maps to NONE,
            // or when any mapping lookup below throws ArgumentException. Other exceptions
            // propagate to the caller.
            var remoteDivceType = DdfMappingTable.GetRemoteDeviceTypeEnumByByteArray(dataExchange.RemoteDeviceType);
            //read data exchange as master
            var functionCode = isRead ? dataExchange.ReadFunctionCode : dataExchange.WriteFunctionCode;
            var quantity = isRead ? dataExchange.ReadQuantity : dataExchange.WriteQuantity; //Modbus format; word
            var selfAddress = isRead ? dataExchange.InAddress : dataExchange.OutAddress;

            var remoteStartAddressOffset = isRead ? dataExchange.ReadAddress : dataExchange.WriteAddress; //present value of address is MODBUS PDU Offset
            var addressType = dataExchange.AddressType;

            if (remoteDivceType == ProjectFile.V0003.DeviceType.NONE)
            {
                return null;
            }

            try
            {
                DdfDataExchangeInfoRow ddfDataExchangeInfoRow = new DdfDataExchangeInfoRow
                {
                    RowType = isRead ? DataExchangeInfoRowTypeOptions.READ : DataExchangeInfoRowTypeOptions.WRITE,
                    Quantity = quantity,
                    FunctionCode = functionCode
                };

                // The remote device's register map picks the register type from the function code,
                // offset, address type and direction. GetSeparateAddress then splits the offset
                // into the integer part and decimal-point part stored on the row.
                Define.Enum.RegisterType remoteRegisterType = DdfMappingTable.DevicesRegisterInfo[remoteDivceType]
                        .GetRegisterType(functionCode, remoteStartAddressOffset, addressType, isRead);
                ddfDataExchangeInfoRow.RemoteStartAddressType = remoteRegisterType;

                uint integer, decimalPoint;
                DdfMappingTable.GetSeparateAddress(
                    deviceType: remoteDivceType,
                    registerType: remoteRegisterType,
                    address: remoteStartAddressOffset,
                    address_Integer: out integer,
                    address_DecimalPoint: out decimalPoint);

                ddfDataExchangeInfoRow.RemoteStartAddressInteger = integer;
                ddfDataExchangeInfoRow.RemoteStartAddressDecimalPoint = decimalPoint;
                var deviceDataUnitByFunctionCode = DdfMappingTable
                    .DevicesRegisterInfo[remoteDivceType]
                    .RegistersInfo[ddfDataExchangeInfoRow.RemoteStartAddressType]
                    .GetDataUnitByFunctionCode(ddfDataExchangeInfoRow.FunctionCode);
                // The local side is always addressed as word registers, with a decimal point of 0.
                ddfDataExchangeInfoRow.LocalStartAddressType = RegisterType.Word;

                // The owning port is found by searching every port's exchange list for the table
                // id. That port's function-card slot supplies the input start value, which is the
                // base for the local address.
                IPhysicalPort physicalPort = GetPhysicalPorts()
                    .FirstOrDefault(x => x.DataExchangeList.Any(y => y.Id == dataExchangeTableId));

                FunctionCardSlot slot = this.FunctionCardBox.FunctionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == physicalPort.Id);

                ddfDataExchangeInfoRow.LocalStartAddressInteger =
                    CreateAS00SCMStartAddressInteger(isRead,
                                                     selfAddress,
                                                     slot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue);



                ddfDataExchangeInfoRow.LocalStartAddressDecimalPoint = 0;

                return ddfDataExchangeInfoRow;
            }
            catch (ArgumentException ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Create address for AS00 expansion card when readwrite is true
        /// </summary>
        private uint CreateAS00SCMStartAddressInteger(bool isRead, uint address, uint deviceRange)
        {
            // Maps a card-relative address into the slot's device range. Reads accept 0–99 and
            // 512–611, and writes accept 256–355 and 768–867, each a 100-address window. Writes
            // land 100 above the base. For example, with base 1000, a read at 515 gives 1003 and a
            // write at 260 gives 1000+100+4=1104. An address outside its window returns 0.
            if (isRead)
            {
                if ((address >= 0) && (address <= 99))
                {
                    return deviceRange + address;
                }
                else if ((address >= 512) && (address <= 611))
                {
                    return deviceRange + address - 512;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                if ((address >= 256) && (address <= 355))
                {
                    return deviceRange + 100 + address - 256;
                }
                else if ((address >= 768) && (address <= 867))
                {
                    return deviceRange + 100 + address - 768;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Chooses the box layout from the slot type: RS485_2W gives FourSlots, BD_RS422
        /// EightSlots, BD_RS232 TwelveSlots, BD_CAN SixteenSlots, and any other type NoSlot.
        /// ChangeBoxType runs only when the layout differs. The slot for the port is added in every
        /// case, whether or not the layout changed.
        /// </summary>
        private void ChangeFunctionCardSlot(int functionCardPhysicalPortId, Define.Enum.FunctionCardSlotType functionCardSlotType)
        {
            switch (functionCardSlotType)
            {
                case Define.Enum.FunctionCardSlotType.RS485_2W:
                    if (this._functionCardBox.Type != FunctionCardBoxType.FourSlots)
                    {
                        _functionCardBox.ChangeBoxType(FunctionCardBoxType.FourSlots);
                    }
                    break;

                case Define.Enum.FunctionCardSlotType.BD_RS422:
                    if (this._functionCardBox.Type != FunctionCardBoxType.EightSlots)
                    {
                        _functionCardBox.ChangeBoxType(FunctionCardBoxType.EightSlots);
                    }
                    break;

                case Define.Enum.FunctionCardSlotType.BD_RS232:
                    if (this._functionCardBox.Type != FunctionCardBoxType.TwelveSlots)
                    {
                        _functionCardBox.ChangeBoxType(FunctionCardBoxType.TwelveSlots);
                    }
                    break;

                case Define.Enum.FunctionCardSlotType.BD_CAN:
                    if (this._functionCardBox.Type != FunctionCardBoxType.SixteenSlots)
                    {
                        _functionCardBox.ChangeBoxType(FunctionCardBoxType.SixteenSlots);
                    }
                    break;

                default:
                    if (this._functionCardBox.Type != FunctionCardBoxType.NoSlot)
                    {
                        _functionCardBox.ChangeBoxType(FunctionCardBoxType.NoSlot);
                    }
                    break;

            }
            _functionCardBox.AddFunctionCardSlot(functionCardPhysicalPortId, functionCardSlotType);
        }

        /// <summary>
        /// Reads the port's protocol parameter (1 or 21), parses its text as a 16-bit number and
        /// casts it to the protocol enum. Port ids other than 0 and 1 throw
        /// NotImplementedException. The parameter must exist in DdfParameterValueList, because
        /// GetValue is called on the lookup result without a check.
        /// </summary>
        private AS00SCM_FunctionCardProtocol GetFunctionCardProtocol(ushort portId)
        {
            int paramN;
            if (portId == Card1_PhysicalPort_Id)
            {
                paramN = Card1_Protocol;
            }
            else if (portId == Card2_PhysicalPort_Id)
            {
                paramN = Card2_Protocol;
            }
            else
            {
                throw new NotImplementedException("unknown port ID");
            }

            //Step 1. Retrieve the parameter from DdfParameterValueList
            IDdfParameterValue slfDdfParameterValue = DdfParameterValueList
                .FirstOrDefault(x => x.Param_N == paramN);

            ushort protocolApId = slfDdfParameterValue.GetValue().ConvertHexStringToUInt16();

            try
            {
                return (AS00SCM_FunctionCardProtocol)protocolApId;
            }
            catch (Exception)
            {
                return AS00SCM_FunctionCardProtocol.NOT_SET_PA;
            }
        }

        /// <summary>
        /// Maps the changed parameter to its port and that port's card-type parameter. It then
        /// finds the function card whose CardNo equals the current type value and turns its
        /// ModuleID into a slot type. Only card-type changes rebuild the slot. Both type and
        /// protocol changes clear the port's tables when no card is selected, and both raise
        /// SlotChangedNotify.
        /// </summary>
        private void OnCardPropertyChangedInModuleMode(DdfParameterValue ddfParameterValue)
        {
            int functionCardTypeParam_N;
            int functionCardPhysicalPortId;
            if (ddfParameterValue.Param_N == AS00SCM_FwParameter.CARD1_FUNCTION_CARD_TYPE
                || ddfParameterValue.Param_N == AS00SCM_FwParameter.CARD1_PROTOCAL)
            {
                functionCardPhysicalPortId = Card1_PhysicalPort_Id;
                functionCardTypeParam_N = Card1_Function_Card_Type;
            }
            else if (ddfParameterValue.Param_N == AS00SCM_FwParameter.CARD2_FUNCTION_CARD_TYPE
                || ddfParameterValue.Param_N == AS00SCM_FwParameter.CARD2_PROTOCAL)
            {
                functionCardPhysicalPortId = Card2_PhysicalPort_Id;
                functionCardTypeParam_N = Card2_Function_Card_Type;
            }
            else
            {
                // The caller filters to the four card parameters first, so this branch is reached
                // only if the method is called some other way.
                throw new NotImplementedException($"No action defined for Param-{ddfParameterValue.Param_N}");
            }

            bool isChangeFunctionCardTypeEvent =
                (ddfParameterValue.Param_N == AS00SCM_FwParameter.CARD1_FUNCTION_CARD_TYPE)
                || (ddfParameterValue.Param_N == AS00SCM_FwParameter.CARD2_FUNCTION_CARD_TYPE);

            IDdfParameterValue paramFunctionCardType = DdfParameterValueList.FirstOrDefault(x => x.Param_N == functionCardTypeParam_N);

            // A missing type parameter is logged, and the method returns before any slot change,
            // table clearing or notification happens.
            if (paramFunctionCardType == null)
            {
                Log.Write(Obledex.PLC.Common.Logger.Level.ERROR, $"Cannot find Param-{functionCardTypeParam_N}");
                return;
            }

            IEnumerable<IFunctionCard> functionCardList = GetModeInformation().PhysicalPortList.SelectMany(x => x.FunctionCardList);
            int paramFunctionCardTypePresentValue = paramFunctionCardType.Value.ConvertHexStringToInt32();
            // Searches every port's function-card list, not just this port's. If no card has the
            // parsed number, the slot type stays None, which counts as no card and clears the
            // port's tables.
            IFunctionCard selectedFunctionCard = functionCardList.FirstOrDefault(x => x.CardNo == paramFunctionCardTypePresentValue);

            var functionCardSlotType = Define.Enum.FunctionCardSlotType.None;
            if (selectedFunctionCard != null)
            {
                functionCardSlotType = (Define.Enum.FunctionCardSlotType)selectedFunctionCard.ModuleID.ConvertHexStringToInt32();
            }

            if (isChangeFunctionCardTypeEvent)
            {
                ChangeFunctionCardSlot(functionCardPhysicalPortId, functionCardSlotType);
            }

            bool hasCardSelected = functionCardSlotType != FunctionCardSlotType.None;
            ClearDataExchangeTableIfRequired(functionCardPhysicalPortId, hasCardSelected);

            // SlotChangedNotify is invoked without a null check, so it must be assigned before any
            // card parameter changes outside group-master mode.
            _functionCardBox.SlotChangedNotify.Invoke(
                new SlotChangedEventArgs
                {
                    FunctionCardPhysicalPortId = functionCardPhysicalPortId,
                    FunctionCardSlotType = functionCardSlotType
                });
        }

        /// <summary>
        /// On change the protocol of the the expansion card
        /// </summary>
        private void ClearDataExchangeTableUnderPhysicalPort(int portId)
        {
            // Empties the DDF info rows of each exchange on the port that has a DDF counterpart;
            // the exchanges themselves stay in the list. The port id must exist, because the
            // lookup result is dereferenced directly.
            var dataExchangeList = GetPhysicalPorts()
                .FirstOrDefault(x => x.Id == portId).DataExchangeList;

            if (dataExchangeList == null
                || !dataExchangeList.Any())
            {
                return;
            }

            foreach (IDataExchange dataExchange in dataExchangeList)
            {
                IDdfDataExchange objDataExchange = DataExchangeBehavior.DdfDataExchangeList.FirstOrDefault(x => x.Id == dataExchange.Id);
                if (objDataExchange != null && objDataExchange.DdfDataExchangeInfoList != null)
                {
                    objDataExchange.DdfDataExchangeInfoList.Clear();
                }
            }
        }

        /// <summary>
        /// Clears only when no card is selected, so a card change that leaves a card in the slot
        /// keeps the existing exchange rows.
        /// </summary>
        private void ClearDataExchangeTableIfRequired(int physicalPortId, bool hasCardSelected)
        {
            if (!hasCardSelected)
            {
                ClearDataExchangeTableUnderPhysicalPort(physicalPortId);
            }
        }

        /// <summary>
        /// Maps a fixed band of the module image to the drawn module. The scale factor is the drawn
        /// height divided by the image height, so the band stays aligned for any image size.
        /// </summary>
        public override RectangleF GetExtensionIOImagePostition()
        {
            float width = 15f;
            // Image pixels are scaled by moduleHeight/imageHeight to the drawn module height.
            // For example, with moduleHeight = 100 and an image height of 50, X = 26 and Width = 30.
            float imageHeight = Image.Height;
            // The drawn module height excludes the padding at the top and the bottom.
            float moduleHeight = AppearanceDefine.MODULE_HEIGHT - AppearanceDefine.PADDING_SIZE - AppearanceDefine.PADDING_SIZE;

            float left = 13;
            return new RectangleF
            {
                X = left * moduleHeight / imageHeight,
                Y = 0,
                Width = width * moduleHeight / imageHeight,
                Height = moduleHeight
            };
        }

        /// <summary>
        /// Card slot rectangles are given in image units and scaled by 41 / Image.Height. Both
        /// cards share X, width and height, and card 2 sits lower, with Y 42 instead of 8.2. For
        /// example, an image height of 82 gives a ratio of 0.5, so card 1 is at X 1.75, Y 4.1, with
        /// width 4 and height 13.2. Any other port id returns an empty rectangle.
        /// </summary>
        public override RectangleF GetFunctionCardSlotImagePostition(int? functionCardPhysicalPortId)
        {
            RectangleF rectangleF = new RectangleF();
            float width = 8F;
            float imageHeight = Image.Height;
            float ratio = (float)41 / Image.Height;
            float padding = 3.5F;
            float height = 26.4f;

            if (functionCardPhysicalPortId == Card1_PhysicalPort_Id)
            {
                rectangleF.X = padding * ratio;
                rectangleF.Y = 8.2f * ratio;
                rectangleF.Width = width * ratio;
                rectangleF.Height = height * ratio;
            }
            else if (functionCardPhysicalPortId == Card2_PhysicalPort_Id)
            {
                rectangleF.X = padding * ratio;
                rectangleF.Y = 42 * ratio;
                rectangleF.Width = width * ratio;
                rectangleF.Height = height * ratio;
            }

            return rectangleF;
        }

        /// <summary>
        /// Only the position is set; width and height stay 0. X is placed 4.5 past the horizontal
        /// middle of the image.
        /// </summary>
        public override RectangleF GetErrorLight()
        {
            return new RectangleF()
            {
                X = Image.Width / 2 + 4.5f,
                Y = 4f
            };
        }

        /// <summary>
        /// Upload, download and scan are reported as unsupported, and only online access is
        /// reported as supported.
        /// </summary>
        public override bool SupportUpload
        {
            get { return false; }
        }

        public override bool SupportDownload
        {
            get { return false; }
        }

        public override bool SupportScan
        {
            get { return false; }
        }

        public override bool SupportOnline
        {
            get { return true; }
        }
    }
}
