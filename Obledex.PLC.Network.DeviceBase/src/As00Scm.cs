/*
 * Describes one configurable module in a hardware configuration. It exposes its builder tools,
 * product catalog, group attributes and parameter numbers, and computes image rectangles for the
 * module drawing. It maps two function-card positions onto DDF parameters: the card type and
 * protocol for physical port 0 are params 0 and 1, and those for port 1 are params 20 and 21.
 * Changes to those four parameters arrive through the property-changed subscription, which resizes
 * the function card box and empties a port's data exchange tables when no card is left there.
 * Communication-side exchange items are turned into DDF data exchange rows, and their remote
 * addresses are mapped onto local start addresses.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Appearance;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Protocol.HWCONFIG.Ddf;
using Obledex.PLC.DescriptionFile.DdfParameter;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.Language;
using Obledex.PLC.ProjectFile.V0003;
using Obledex.PLC.Common.Communication.Protocol.AS;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using IProductInfo = Obledex.PLC.Common.Interface.DescriptionFile.IProductInfo;
using IRemoteDeviceType = Obledex.PLC.ProjectFile.V0003.DeviceType;
using System.Net;
using Obledex.PLC.Common.Communication;
using Obledex.PLC.Define.Project;

namespace Obledex.PLC.Network.DeviceBase
{
    public class As00Scm : Obledex.PLC.Network.DeviceBase.HardwareConfigurationImp, IExternalBuilderSupport, IProductCatalog
    {
        /// <summary>
        /// The names of these values are compared as strings with the Name of DDF ParamRW entries
        /// in GetParamRwList. Renaming a value breaks that match without any compile error.
        /// </summary>
        private enum ParamRW
        {
            ModuleSetting,
            RTU_Setting,
            RTU_Ethernet_Basic,
            RTU_Ethernet_Advance,
        }

        /// <summary>
        /// Physical port ids for the two function-card positions. They are compared with the ids
        /// passed into the slot, protocol and image-position methods, so port 0 pairs with params
        /// 0/1 and port 1 with params 20/21.
        /// </summary>
        public static readonly ushort Card1_PhysicalPort_Id = 0;
        public static readonly ushort Card2_PhysicalPort_Id = 1;

        private static readonly Builder BUILDER_SCMSOFT = new Builder(ExternalExecute.Soft.CANopenBuilderNonBasic, "SCMSoft");
        private static readonly Builder BUILDER_CANOPEN_BUILDER_WITH_FCOPM = new Builder(ExternalExecute.Soft.CANopenBuilder, "CANopen Builder (AS-FCOPM)");
        /// <summary>
        /// Returned as-is by GetSupportFunctionCardBoxType, so callers share this single list
        /// instance.
        /// </summary>
        private static readonly IEnumerable<FunctionCardBoxType> SUPPORT_FUNCTION_CARD_BOX_TYPE = new List<FunctionCardBoxType>()
                                                                                                  { FunctionCardBoxType.SubModule1Slot };

        /// <summary>
        /// DDF Param_N numbers holding the first card's type and protocol as hex strings. The
        /// switch in DdfParameterValue_PropertyChanged repeats these numbers as literal case
        /// labels, so both places must change together.
        /// </summary>
        const int Card1_Function_Card_Type = 0;
        const int Card1_Protocol = 1;

        /// <summary>
        /// The second card's parameters sit at 20 and 21. Each offset is 20 from the matching
        /// first-card parameter.
        /// </summary>
        const int Card2_Function_Card_Type = 20;
        const int Card2_Protocol = 21;
        #region 建構子
        /// <summary>
        /// Copy constructor. It assigns the source's Catalogs reference instead of reading the
        /// product list again.
        /// </summary>
        public As00Scm(As00Scm as00Scm) : base(as00Scm)
        {
            Catalogs = as00Scm.Catalogs;
        }

        public As00Scm(long deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice) : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
            // The catalog is read once here, keyed by Name with no protocol filter. ReloadCatalogs
            // repeats the same query to refresh it later.
            Catalogs = DiaReader.GetDeviceViewProductList(ProtocolType.None, Name);
        }
        #endregion

        #region 支援建立器功能
        /// <summary>
        /// Lists every builder this module type can offer. A group master offers none, and any
        /// other module offers both, whatever cards are fitted.
        /// </summary>
        public Builder[] SupportBuilder
        {
            get
            {
                if (IsGroupMaster)
                {
                    return new Builder[] { } ;
                }
                
                return new Builder[]
                                            {
                                                BUILDER_SCMSOFT,
                                                BUILDER_CANOPEN_BUILDER_WITH_FCOPM
                                            };
            }
        }

        /// <summary>
        /// Narrows the builder list to the current hardware. The CANopen builder is offered only
        /// while some slot in the function card box holds an AS30SCMCanOpen card. Otherwise only
        /// the SCM builder remains, and a group master again gets an empty array.
        /// </summary>
        public Builder[] CurrentSupportBuilder 
        {
            get
            {
                if (IsGroupMaster)
                {
                    return new Builder[] { };
                }

                if (FunctionCardBox.FunctionCardSlotList.Any(x => x.Type == FunctionCardSlotType.AS30SCMCanOpen))
                {
                    return new Builder[]
                                            {
                                                BUILDER_SCMSOFT,
                                                BUILDER_CANOPEN_BUILDER_WITH_FCOPM
                                            };
                }
                else
                {
                    return new Builder[]
                                            {
                                                BUILDER_SCMSOFT,
                                            };
                }
        }
    }
        #endregion

        #region Implements IProductCatalog Interface
        public IEnumerable<Obledex.PLC.Common.Interface.DescriptionFile.IProductInfo> Catalogs { get; private set; }

        /// <summary>
        /// Only the right-hand position in modular mode is answered. Every other mode or position
        /// falls through to the ArgumentOutOfRangeException, so callers must stay within that
        /// single case.
        /// </summary>
        public virtual IEnumerable<Obledex.PLC.Common.Interface.DescriptionFile.IProductInfo> GetProductListByInstallRestriction(ModulePosition position)
        {
            switch (_moduleMode)
            {
                case ModuleMode.ModularMode:
                    {
                        switch (position)
                        {
                            case ModulePosition.Right:
                                {
                                    // Because && binds tighter than ||, the product-name check
                                    // applies only to AS04SDA entries. All AS320 and AS300
                                    // products pass regardless of name.
                                    return Catalogs.Where(x => x.ProductType == DetailModuleType.AS320
                                                                            || x.ProductType == DetailModuleType.AS300
                                                                            || x.ProductType == DetailModuleType.AS04SDA && x.ProductName == "AS04SIL-A");
                                }
                        }
                        break;
                    }

                default:
                    break;
            }

            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Picks group attributes by role in a fixed priority: group master first, then main
        /// module, then any other module. Only the last case receives three attributes.
        /// </summary>
        public override List<string> GetSupportGroupAttributeList()
        {
            var groupAttributeList = new List<string>();

            if (IsGroupMaster)
            {
                groupAttributeList.Add(GroupAttributeDefine.AS00SCM_HW_RTU);
            }
            else
            {
                if (IsMainModule)
                {
                    groupAttributeList.Add(GroupAttributeDefine.AS00SCM_EIP_RTU);
                }
                else
                {
                    groupAttributeList.Add(GroupAttributeDefine.RESERVE_1);
                    groupAttributeList.Add(GroupAttributeDefine.RESERVE_2);
                    groupAttributeList.Add(GroupAttributeDefine.SUBGROUP);                  
                }
            }
            return groupAttributeList;
        }

        /// <summary>
        /// Collects the parameter numbers that are read and written for this module. A main module
        /// uses the two RTU Ethernet entries, and any other module uses only ModuleSetting. Numbers
        /// are appended in DDF order and duplicates are kept.
        /// </summary>
        public override List<uint> GetParamRwList()
        {
            var paramNoList = new List<uint>();

            var ddfParamRWs = new List<IParamRW>();
            if (IsMainModule)
            {
                ddfParamRWs = DdfInfo.UserDefine.ParamRWList.Where(x => x.Name.Equals(ParamRW.RTU_Ethernet_Advance.ToString())
                                                                || x.Name.Equals(ParamRW.RTU_Ethernet_Basic.ToString())).ToList();
            }
            else
            {
                ddfParamRWs = DdfInfo.UserDefine.ParamRWList.Where(x => x.Name.Equals(ParamRW.ModuleSetting.ToString())).ToList();
            }

            

            foreach (var ddfParamRW in ddfParamRWs)
            {
                // Each entry's ParamNo text may expand to several numbers, and all of them are
                // appended.
                paramNoList.AddRange(ddfParamRW.ParamNo.SplitParamNoToList());
            }

            return paramNoList;
        }

        /// <summary>
        /// Slot1 writes param 0, and every other slot value writes param 20. The card number is
        /// stored as four uppercase hex digits, for example 26 becomes "001A". The result is
        /// whatever SetValue reports.
        /// </summary>
        public override bool SetFunctionCard(FunctionCardBoxSlot slot, int cardNo)
        {
            if (slot == FunctionCardBoxSlot.Slot1)
            {
                return DdfParameterValueList.FirstOrDefault(x => x.Param_N == Card1_Function_Card_Type).SetValue(cardNo.ToString("X4"));
            }

            return DdfParameterValueList.FirstOrDefault(x => x.Param_N == Card2_Function_Card_Type).SetValue(cardNo.ToString("X4"));
        }

        /// <summary>
        /// Reverse of SetFunctionCard: Slot1 reads param 0, any other slot reads param 20, and the
        /// stored hex text is parsed back into a ushort.
        /// </summary>
        public override ushort GetFunctionCard(FunctionCardBoxSlot functionCardBoxSlot)
        {
           
            if (functionCardBoxSlot == FunctionCardBoxSlot.Slot1)
            {
                return DdfParameterValueList.FirstOrDefault(x => x.Param_N == Card1_Function_Card_Type).Value.ConvertHexStringToUInt16();
            }
            
            return DdfParameterValueList.FirstOrDefault(x => x.Param_N == Card2_Function_Card_Type).Value.ConvertHexStringToUInt16();
        }

        public override IEnumerable<FunctionCardBoxType> GetSupportFunctionCardBoxType()
        {
            return SUPPORT_FUNCTION_CARD_BOX_TYPE;
        }

        /// <summary>
        /// Reports Unused for every port, including null.
        /// </summary>
        public override CardDetectMode GetFunctionCardDetectionMode(int? functionCardPhysicalPortId)
        {
            return CardDetectMode.Unused;
        }


        /// <summary>
        /// The property-changed subscription is re-established after the base reload, so parameter
        /// handlers stay attached to the state that base.Reload leaves behind.
        /// </summary>
        public override void Reload()
        {
            base.Reload();
            SubscribePropertyChangedEvent();
        }

        public void ReloadCatalogs()
        {
            Catalogs = DiaReader.GetDeviceViewProductList(ProtocolType.None, Name);
        }

        /// <summary>
        /// Returns one (table id, visible) pair for each exchange table on the port that also
        /// exists in the DDF data exchange list. Every pair carries the same flag.
        /// </summary>
        public IList<ValueTuple<int, bool>> IsDataExchangeTableVisible(ushort physicalPortId, FunctionCardSlotType? slotType)
        {
            var visibilityList = new List<ValueTuple<int, bool>>();
            // The port must exist. FirstOrDefault returns null for an unknown id, and the
            // DataExchangeList access would then throw.
            var dataExchangeList = GetPhysicalPorts().FirstOrDefault(x => x.Id == physicalPortId).DataExchangeList;
            if (dataExchangeList == null || !dataExchangeList.Any())
            {
                return visibilityList;
            }

            bool isEnable;
            // A null slotType is not equal to Empty, so it also takes the protocol branch. Tables
            // are enabled only when a card is present and its protocol is neither Modbus RTU nor
            // Modbus TCP.
            if (slotType != FunctionCardSlotType.Empty)
            {
                var functionCardProtocol = GetFunctionCardProtocol(physicalPortId);
                isEnable = functionCardProtocol != AS00SCM_FunctionCardProtocol.Modbus_RTU && functionCardProtocol != AS00SCM_FunctionCardProtocol.Modbus_TCP;
            }
            else
            {
                isEnable = false;
            }

            foreach (var dataExchange in dataExchangeList)
            {

                if (this.DataExchangeBehavior.DdfDataExchangeList.FirstOrDefault(x => x.Id == dataExchange.Id) != null)
                {
                    visibilityList.Add(((int)dataExchange.Id, isEnable));
                }
            }

            return visibilityList;
        }

        /// <summary>
        /// Rebuilds each DDF exchange table from the communication-side items. A table whose Id
        /// has no DDF counterpart is skipped, and the later tables in the list are still
        /// processed.
        /// </summary>
        public override void SetDataExchangeTable(IEnumerable<object> dataExchangeList)
        {
           
            // Items are skipped individually (blank EtherNet/IP address, Modbus TCP station 0, or
            // no read/write row), while the table itself is still rebuilt.
            foreach (var dataExchangeTable in dataExchangeList.Cast<AsDataExchange>())
            {
                var ddfDataExchange = DdfDataExchangeList.FirstOrDefault(x => x.Id == dataExchangeTable.Id);
                if (ddfDataExchange == null)
                {
                    continue;
                }
                
                // The counter advances only for accepted items, so info numbers stay contiguous.
                // With three items where the second is skipped, the kept ones are numbered 1 and
                // 2.
                var dataExchangeCounter = 0;
                // The existing rows are removed first, so the table is replaced by the incoming
                // items rather than merged with them.
                ddfDataExchange.DdfDataExchangeInfoList.Clear();
                foreach (var dataExchange in dataExchangeTable.DataExchangeItemList)
                {
                    if (dataExchangeTable.ProtocolType == ProtocolType.EtherNetIp)
                    {
                        // An all-zero remote IP marks an unused EtherNet/IP entry.
                        if (dataExchange.RemoteIp.All(x => x == 0x00))
                        {
                            continue;
                        }
                    }
                   
                    if (dataExchangeTable.ProtocolType == ProtocolType.ModbusTcp && dataExchange.StationId == 0x00)
                    {
                        continue;
                    }
                    
                    // Both directions are required. If either row builder returns null, for
                    // example for an AS300 remote device or an ArgumentException during mapping,
                    // the whole item is dropped.
                    var readDataExchange = GetDataExchangeRowByCommunication(dataExchangeTable.Id, dataExchange, true);
                    var writeDataExchange = GetDataExchangeRowByCommunication(dataExchangeTable.Id, dataExchange, false);

                    if (readDataExchange == null || writeDataExchange == null)
                    {
                        Log.Write(Level.Debug, Message.LoadDataExchangeFailed);
                        continue;
                    }

                    var ddfDataExchangeInfo = new DdfDataExchangeInfo(++dataExchangeCounter)
                    {
                        IsEnabled = Convert.ToBoolean(dataExchange.Enabled),
                        SlaveAddress = dataExchange.StationId,
                    };

                    
                    if (dataExchangeTable.ProtocolType == ProtocolType.EtherNetIp)
                    {
                        // Only EtherNet/IP items get an address string. The byte array is turned
                        // into dotted text by IPAddress, and a 4-byte array gives an IPv4 address.
                        ddfDataExchangeInfo.IpAddress = new IPAddress(dataExchange.RemoteIp).ToString();
                    }

                    ddfDataExchangeInfo.ConnectionTimeout = dataExchange.Timeout;
                    ddfDataExchangeInfo.UpdateCycle = dataExchange.RequestPacketInterval;

                    
                    // Synchronized read/write support is derived from the read function code
                    // alone.
                    ddfDataExchangeInfo.IsSupportReadWriteSynchronization = DdfMappingTable.IsSyncReadWriteFunctionCode(dataExchange.ReadFunctionCode);

                    
                    ddfDataExchangeInfo.RemoteDeviceType = DdfMappingTable.GetRemoteDeviceTypeEnumByByteArray(dataExchange.RemoteDeviceType);

                    ddfDataExchangeInfo.Rows.Add(readDataExchange);
                    ddfDataExchangeInfo.Rows.Add(writeDataExchange);
                    ddfDataExchange.DdfDataExchangeInfoList.Add(ddfDataExchangeInfo);
                }

                // Mode and first-time auto scan are copied from the table even when every one of
                // its items was skipped.
                ddfDataExchange.DataExchangeMode = dataExchangeTable.OpMode.ChangeToEnum<DataExchangeMode>();
                ddfDataExchange.AutoScanFirstTime = Convert.ToBoolean(dataExchangeTable.AutoScanEnable);
            }
        }
        #endregion

        #region Override
        /// <summary>
        /// Writes the card number for a newly chosen slot type into the port's card-type parameter.
        /// It returns true when nothing changed or the write succeeded, and false on a null port, a
        /// failed write or any exception inside the try. An unknown port id throws before the try
        /// and so reaches the caller.
        /// </summary>
        protected override bool FunctionCardSlotChangedEvent(int? functionCardPhysicalPortId, FunctionCardSlotType slotType)
        {
            if (functionCardPhysicalPortId == null)
            {
                return false;
            }

            int paramN;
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
                var andCode = DdfParameterValueList.FirstOrDefault(x => x.Param_N == paramN);
                var newFunctionCard = GetFunctionCardNoByFunctionCardSlotType(slotType);

                // Both values are compared as integers, so hex strings that differ only in padding
                // or case count as equal. An unchanged card returns early and leaves the exchange
                // tables untouched.
                var currentAndValue = andCode.Value.ConvertHexStringToInt32();
                var currentFunctionCardValue = newFunctionCard.ConvertHexStringToInt32();
                if (currentAndValue == currentFunctionCardValue)
                {
                    return true;
                }
                                
                var result = andCode.SetValue(newFunctionCard);
                if (!result)
                {
                    return result;
                }
                
                // The flag is based on the new card number. Switching a port to card number 0
                // therefore empties that port's exchange tables after the parameter is written.
                var isOptionCard = currentFunctionCardValue != 0;
                ClearDataExchangeTableIfRequired(functionCardPhysicalPortId.Value, isOptionCard);
                
                return result;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Limits the subscription to the four card parameters. These are exactly the Param_N
        /// values DdfParameterValue_PropertyChanged can handle without throwing.
        /// </summary>
        protected override bool IsRequiredToSubscribePropertyChangedEvent(IDdfParameterValue ddfParameterValue)
        {
            return ddfParameterValue.Param_N == Card1_Function_Card_Type
                || ddfParameterValue.Param_N == Card2_Function_Card_Type
                || ddfParameterValue.Param_N == Card1_Protocol
                || ddfParameterValue.Param_N == Card2_Protocol;
        }

        protected override void DdfParameterValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only when the Value of a DDF parameter changes, and ignores all other
            // properties and senders.
            if (!(sender is DdfParameterValue ddfParameterValue) 
                || e.PropertyName != nameof(DdfParameterValue.Value))
            {
                return;
            }

            if (IsGroupMaster)
            {
                // For a group master, every change first re-adds an AS30SCMCanOpen card at slot
                // index 1. That type falls to the default branch of ChangeFunctionCardSlot, so the
                // box is set to one slot. The switch then forces port 0 to Empty and port 1 to
                // AS30SCMCanOpen, whatever value was entered.
                ChangeFunctionCardSlot(1, FunctionCardSlotType.AS30SCMCanOpen);

                switch (ddfParameterValue.Param_N)
                {
                    case 0: FunctionCardSlotChangedEvent(Card1_PhysicalPort_Id, FunctionCardSlotType.Empty); break;
                    case 20: FunctionCardSlotChangedEvent(Card2_PhysicalPort_Id, FunctionCardSlotType.AS30SCMCanOpen); break;

                    // Protocol changes on a group master need no slot update.
                    case 1: break;

                    case 21: break;

                    default: throw new NotImplementedException($"Param-{ddfParameterValue.Param_N} changed but no action is implemented");
                }
            }
            else
            {
                switch (ddfParameterValue.Param_N)
                {
                    // In module mode all four card parameters share one handler, which works out
                    // the port from the parameter number.
                    case 0:
                    case 1:
                    case 20:
                    case 21:
                        {
                            OnCardPropertyChangedInModuleMode(ddfParameterValue);
                            break;
                        }

                    default:
                        throw new NotImplementedException($"Param-{ddfParameterValue.Param_N} changed but no action is implemented");
                }
            }
        }
        #endregion

        #region Helper Function
        /// <summary>
        /// Builds one read or write row for an exchange item, or returns null. Direction selects
        /// the function code, quantity and address fields. The remote register type and split
        /// address come from the mapping table. The local start address is computed from the card
        /// fitted on the physical port that owns this table.
        /// </summary>
        private DdfDataExchangeInfoRow GetDataExchangeRowByCommunication(int dataExchangeTableId, AsDataExchangeItem dataExchange, bool isRead)
        {
            var remoteDeviceType = DdfMappingTable.GetRemoteDeviceTypeEnumByByteArray(dataExchange.RemoteDeviceType);
            var functionCode = isRead ? dataExchange.ReadFunctionCode : dataExchange.WriteFunctionCode;
            var quantity = isRead ? dataExchange.ReadQuantity : dataExchange.WriteQuantity;
            var remoteAddress = isRead ? dataExchange.InAddress : dataExchange.OutAddress;
            var localAddress = isRead ? dataExchange.ReadAddress : dataExchange.WriteAddress;
            var localAddressType = dataExchange.AddressType;

            // AS300 remote devices produce no row, which makes SetDataExchangeTable drop the item.
            if (remoteDeviceType == IRemoteDeviceType.AS300)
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

                var registerType = DdfMappingTable
                    .DevicesRegisterInfo[remoteDeviceType]
                    .GetRegisterType(functionCode, localAddress, localAddressType, isRead);


                row.RemoteStartAddressType = registerType;

                // Splits the address into an integer part and a decimal-point part according to
                // the device and register type. Both parts are stored on the row.
                DdfMappingTable
                    .GetSeparateAddress(remoteDeviceType, registerType, localAddress, out var integer, out var decimalPoint);

                row.RemoteStartAddressInteger = integer;
                row.RemoteStartAddressDecimalPoint = decimalPoint;

                var registerData = DdfMappingTable
                    .DevicesRegisterInfo[remoteDeviceType]
                    .RegistersInfo[row.RemoteStartAddressType]
                    .GetDataUnitByFunctionCode(row.FunctionCode);               

                row.LocalStartAddressType = RegisterType.Constant;

                // Finds the port that owns the table, then the card slot on that port. A missing
                // port or slot leads to a NullReferenceException, which the ArgumentException
                // handler does not catch.
                var physicalPort = GetPhysicalPorts()
                    .FirstOrDefault(x => x.DataExchangeList.Any(y => y.Id == dataExchangeTableId));

                var functionCard = FunctionCardBox.FunctionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == physicalPort.Id);

                // The card's input start value is the base for the local address, so the same
                // remote address lands at different local addresses on different cards.
                row.LocalStartAddressInteger = CreateAS00SCMStartAddressInteger(isRead, remoteAddress, functionCard.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue);

                row.LocalStartAddressDecimalPoint = 0;

                return row;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }
        
        /// <summary>
        /// Folds two 100-address windows per direction onto one local block. Reads map to
        /// base+0..99 and writes to base+100..199. With a base of 1000, reading address 520 gives
        /// 1008 and writing address 260 gives 1104. An address outside the windows returns 0.
        /// </summary>
        private uint CreateAS00SCMStartAddressInteger(bool isRead,uint address, uint deviceRange)
        { 
            if (isRead)//讀 範圍Out(00~99) In(512~611)
            {
                if (address >= 0 && address <= 99)
                {
                    return (deviceRange + address);
                }
                else if (address >= 512 && address <= 611)
                {
                    return (deviceRange + address - 512);
                }
                else
                {
                    return 0;
                }
            }
            else //寫 範圍Out(256~355) In(768~867)
            {
                // Both write windows add the same 100 offset, so addresses 256 and 768 both map to
                // base+100.
                if (address >= 256 && address <= 355)
                {
                    return (deviceRange + 100 + (address - 256));
                }
                else if (address >= 768 && address <= 867)
                {
                    return (deviceRange + 100 + (address - 768));
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Chooses the box size from the card type: 2, 3, 4 or 5 slots for the four listed types,
        /// and 1 slot for any other type, including Empty. The box type is changed only when it
        /// differs, and the card is then added at the given index.
        /// </summary>
        private void ChangeFunctionCardSlot(int functionCardSlotIndex, FunctionCardSlotType functionCardSlotType)
        {
            switch (functionCardSlotType)
            {
                case FunctionCardSlotType.AS00SCMCanOpen:
                    {
                        if (this._functionCardBox.Type != FunctionCardBoxType.SubModule2Slot)
                        {
                            this._functionCardBox.ChangeBoxType(FunctionCardBoxType.SubModule2Slot);
                        }

                        break;
                    }

                case FunctionCardSlotType.AS300CanOpen:
                    {
                        if (this._functionCardBox.Type != FunctionCardBoxType.SubModule3Slot)
                        {
                            this._functionCardBox.ChangeBoxType(FunctionCardBoxType.SubModule3Slot);
                        }

                        break;
                    }

                case FunctionCardSlotType.AS320QEIM:
                    {
                        if (this._functionCardBox.Type != FunctionCardBoxType.SubModule4Slot)
                        {
                            this._functionCardBox.ChangeBoxType(FunctionCardBoxType.SubModule4Slot);
                        }

                        break;
                    }

                case FunctionCardSlotType.AS320SCM28Ch:
                    {
                        if (this._functionCardBox.Type != FunctionCardBoxType.SubModule5Slot)
                        {
                            this._functionCardBox.ChangeBoxType(FunctionCardBoxType.SubModule5Slot);
                        }

                        break;
                    }

                default:
                    {
                        if (this._functionCardBox.Type != FunctionCardBoxType.SubModule1Slot)
                        {
                            this._functionCardBox.ChangeBoxType(FunctionCardBoxType.SubModule1Slot);
                        }

                        break;
                    }
            }

            this._functionCardBox.AddFunctionCardSlot(functionCardSlotIndex, functionCardSlotType);
        }

        /// <summary>
        /// Reads the port's protocol parameter (1 for port 0, 21 for port 1) as hex and casts it to
        /// the protocol enum. Any other port id throws NotImplementedException.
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

            // The parameter must exist. FirstOrDefault returns null otherwise, and the GetValue
            // call would then fail.
            var protocol = DdfParameterValueList.FirstOrDefault(x => x.Param_N == paramN)
                                    .GetValue()
                                    .ConvertHexStringToUInt16();
            try
            {
                return (AS00SCM_FunctionCardProtocol)protocol;
            }
            catch (Exception)
            {
                return AS00SCM_FunctionCardProtocol.Unknown;
            }
        }

        /// <summary>
        /// Handles a module-mode change to a card-type or protocol parameter. It resolves the port,
        /// looks up the card number in the mode information to get a slot type, rebuilds the slot
        /// only when the card type itself changed, clears tables when no card is selected, and
        /// always raises the slot-changed notification.
        /// </summary>
        private void OnCardPropertyChangedInModuleMode(DdfParameterValue ddfParameterValue)
        {
            int functionCardTypeParam_N;
            int physicalPortId;

            // A protocol change, for example param 21, still resolves to the card-type parameter
            // of its own card, here 20, because the slot type comes from that card-type parameter.
            if (ddfParameterValue.Param_N == Card1_Function_Card_Type || ddfParameterValue.Param_N == Card1_Protocol)
            {
                physicalPortId = Card1_PhysicalPort_Id;
                functionCardTypeParam_N = Card1_Function_Card_Type;
            }
            else if (ddfParameterValue.Param_N == Card2_Function_Card_Type || ddfParameterValue.Param_N == Card2_Protocol)
            {
                physicalPortId = Card2_PhysicalPort_Id;
                functionCardTypeParam_N = Card2_Function_Card_Type;
            }
            else
            {
                throw new NotImplementedException($"No action defined for Param-{ddfParameterValue.Param_N}");
            }

            var functionCardTypePresentValue = false;
            if (ddfParameterValue.Param_N == Card1_Function_Card_Type
                || ddfParameterValue.Param_N == Card2_Function_Card_Type)
            {
                functionCardTypePresentValue = true;
            }

            var functionCardTypeDdf = DdfParameterValueList.FirstOrDefault(x => x.Param_N == functionCardTypeParam_N);
            // A missing card-type parameter is logged as a warning and the handler stops before
            // any slot or table changes.
            if (functionCardTypeDdf == null)
            {
                Log.Write(Level.Warning, $"Cannot find Param-{functionCardTypeParam_N}");
                return;
            }

            // Card numbers are searched across all physical ports of the mode information. The
            // first card whose CardNo equals the stored value decides the slot type.
            var functionCardSet = GetModeInformation().PhysicalPortList.SelectMany(x => x.FunctionCardList);
            var intfunctionCardTypeDdf = functionCardTypeDdf.Value.ConvertHexStringToInt32();
            var functionCardTypeBind = functionCardSet.FirstOrDefault(x => x.CardNo == intfunctionCardTypeDdf);

            var functionCardSlotType = FunctionCardSlotType.Empty;
            

            if(functionCardTypeBind != null)
            {
                // The slot type is the card's ModuleID parsed as hex. An unknown card number
                // leaves the slot Empty.
                functionCardSlotType = (FunctionCardSlotType)functionCardTypeBind.ModuleID.ConvertHexStringToInt32();
            }
            
            if (functionCardTypePresentValue)
            {
                
                // The physical port id doubles as the slot index here, so port 0 uses slot 0 and
                // port 1 uses slot 1.
                ChangeFunctionCardSlot(physicalPortId, functionCardSlotType);
            }

            // A slot type whose numeric value is 0 counts as no card, and that port's exchange
            // tables are emptied before the notification goes out.
            var isOptionCard = (int)functionCardSlotType != 0;
            ClearDataExchangeTableIfRequired(physicalPortId, isOptionCard);
            _functionCardBox.SlotChangedNotify.Invoke(new SlotChangedEventArgs 
                                            {   
                                                FunctionCardPhysicalPortId = physicalPortId, 
                                                FunctionCardSlotType = functionCardSlotType
                                            });
        }

        /// <summary>
        /// Removes the info rows from each DDF table that belongs to the port. The tables
        /// themselves remain, and an empty or null port list returns at once.
        /// </summary>
        private void ClearDataExchangeTableUnderPhysicalPort(int portId)
        {
            var dataExchangeList = GetPhysicalPorts().FirstOrDefault(x => x.Id == portId).DataExchangeList;
            if (dataExchangeList == null || !dataExchangeList.Any())
            {
                return;
            }
            
            foreach (var dataExchange in dataExchangeList)
            {
                var dataExchangeTable = DataExchangeBehavior.DdfDataExchangeList.FirstOrDefault(x => x.Id == dataExchange.Id);
                if (dataExchangeTable != null && dataExchangeTable.DdfDataExchangeInfoList != null)
                {
                    dataExchangeTable.DdfDataExchangeInfoList.Clear();
                }
            }
        }

        /// <summary>
        /// Clearing happens only when no card is selected. Choosing a card never removes existing
        /// rows.
        /// </summary>
        private void ClearDataExchangeTableIfRequired(int physicalPortId, bool hasCardSelected)
        {
            if (!hasCardSelected)
            {
                ClearDataExchangeTableUnderPhysicalPort(physicalPortId);
            }
        }
        #endregion

        #region FunctionCard Position
        /// <summary>
        /// Scales fixed image coordinates to the drawable module height, which is the module height
        /// minus padding on both sides. The float cast avoids integer division. For example, a
        /// drawable height of 100 and an image height of 200 give scale 0.5, X 6.5 and width 7.5.
        /// </summary>
        public override RectangleF GetExtensionIOImagePostition()
        {
            var width = 15;
            var imageHeight = Image.Height;
            var moduleHeight = AppearanceDefine.MODULE_HEIGHT;
            var padding = AppearanceDefine.PADDING_SIZE;
            var scale = (float)(moduleHeight - padding - padding) / imageHeight;
            var left = 13;

            var position = new RectangleF();
            position.X = left * scale;
            position.Y = 0;
            position.Width = width * scale;
            position.Height = moduleHeight - padding - padding;

            return position;
        }

        /// <summary>
        /// Coordinates are in image units scaled by 41 divided by the image height. Both ports
        /// share X, width and height, and only Y differs (8.2 for port 0, 42 for port 1). Null or
        /// any other port returns an all-zero rectangle.
        /// </summary>
        public override RectangleF GetFunctionCardSlotImagePostition(int? functionCardPhysicalPortId)
        {
            var position = new RectangleF();
            var width = 8;
            var imageHeight = Image.Height;
            var scale = (float)41 / imageHeight;
            var left = 3.5f;
            var height = 26.4f;

            if (functionCardPhysicalPortId == Card1_PhysicalPort_Id)
            {
                position.X = left * scale;
                position.Y = 8.2f * scale;
                position.Width = width * scale;
                position.Height = height * scale;
            }
            else if (functionCardPhysicalPortId == Card2_PhysicalPort_Id)
            {
                position.X = left * scale;
                position.Y = 42 * scale;
                position.Width = width * scale;
                position.Height = height * scale;
            }

            return position;
        }

        /// <summary>
        /// Only the location is set. Width and height stay 0, so callers use this as a point just
        /// right of the image's horizontal centre.
        /// </summary>
        public override RectangleF GetErrorLight()
        {
            var position = new RectangleF();
            position.X = Image.Width / 2 + 4.5f;
            position.Y = 4;
            return position;
        }
        #endregion
    }
}
