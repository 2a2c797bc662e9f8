/*
 * Builds the configuration data that an AS-series node writes to an INI file and sends for a
 * hardware-configuration download. SaveIniFile first checks the main module. It then fills an
 * IspSoftIniInfo from the COMMGR connector settings, the rack-0 device ranges, and the DDF
 * parameters of each Ahp01 module, and hands it to HwConfigConverter.SaveIspSoftIni. SaveHwFile
 * and SaveParaFile report success without writing anything. AsPacketHWCONFIGDownload assembles an
 * AsSeriesInfo packet from rack and module data. AsPacketHWCONFIGOnline reuses that packet, turns
 * off label-name comparison, and flags the CPU's parameters and exchanges, plus the function-card
 * exchanges in rack 0, for download.
 */
using Obledex.PLC.Common.Communication.Protocol.AS;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Interface.ProjectConverter;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Language;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.Network.ProjectConverter.HWCONFIG;
using Obledex.PLC.Network.Structure.Connector;
using Obledex.PLC.ProjectFile.V0003;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Obledex.PLC.Network.Structure
{
    partial class NodeInfo_AS
    {
        /// <summary>
        /// Returns a failure result instead of throwing for most bad data, because the whole build
        /// runs inside the try below. The two checks before the try run outside it, so an exception
        /// while reading the main module's configuration there propagates to the caller.
        /// </summary>
        public override MyResult<bool> SaveIniFile(string path)
        {
            ModuleBase mainModule = GetMainModuleBase();

            // An As00ScmFEN02 main module counts as success with no INI file written at all.
            if (mainModule.FieldBus.HardwareConfiguration is As00ScmFEN02)
            {
                return MyResult<bool>.OK(true);
            }

            // Only a main module whose product series is Ahp01 can produce the INI data; any other
            // series returns WrongCpuValue before anything is built.
            if (mainModule.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries != ProjectFile.V0003.DeviceType.Ahp01)
            {
                return MyResult<bool>.Failure(Message.WrongCpuValue);
            }

            IspSoftIniInfo info = new IspSoftIniInfo();

            try
            {
                // The current UI culture name is converted by LanguageNameConverter, and the
                // result is stored as the INI language.
                var iso639_1 = LanguageNameConverter.CultureNameToWindowsThreeLetter(Thread.CurrentThread.CurrentUICulture.Name);

                info.Language = iso639_1;
                info.CPU = mainModule.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.MachineCode.CpuCode;
                info.DeviceLabel = mainModule.FieldBus.HardwareConfiguration.ProductInfo.GetModuleLabelName();
                // These identity and display fields are written as fixed values for every node,
                // whatever the project holds.
                info.SyncId = string.Empty;
                info.PriPath = string.Empty;
                info.MonitorRadix = 0;
                info.DeviceType = 1;

                // Only a COMMGR connector supplies driver, address and interface data. For any
                // other source these fields keep the defaults of a new IspSoftIniInfo, and a
                // warning is logged instead.
                if (ConnectorSetting.DataSource is CommgrConnectorSource commgrConnectorInfo)
                {
                    // Negative driver ids are clamped to 0, for example -1 becomes 0 while 3 stays
                    // 3. The same rule applies to ComNumber and ConnectInterface below.
                    info.DriverId = commgrConnectorInfo.DriverId > 0 ? commgrConnectorInfo.DriverId : 0;
                    info.DriverName = commgrConnectorInfo.DriverName;
                    info.LocalIp = string.Empty;
                    info.TargetIp = commgrConnectorInfo.TargetIpAddressInfo.IpAddress;
                    info.TargetPort = commgrConnectorInfo.TargetIpAddressInfo.Port;
                    info.TargetStation = commgrConnectorInfo.SlaveID ;
                    info.IsNnu = commgrConnectorInfo.IsNnu;
                    info.ComNumber = commgrConnectorInfo.ComNumber > 0 ? commgrConnectorInfo.ComNumber : 0;
                    info.ConnectInterface = commgrConnectorInfo.ConInterface > 0 ? commgrConnectorInfo.ConInterface : 0;
                    info.FirstStationSyncId = commgrConnectorInfo.FirstStation;
                    info.EthCardName = commgrConnectorInfo.EthCardName;
                    info.EthCardMacAddress = commgrConnectorInfo.EthCardMacAddress;
                }
                else
                {
                    Log.Write(Level.Warn, "One of the nodes does not communicating via COMMGR, some features or external softwares may be unavailable");
                }

                // CPUs derived from As524cVariantCpuBase get no rack id or EIP RTU addresses. For
                // the others, the end value of rack index 0's X, Y and D ranges is written as the
                // start address, as a decimal string.
                if (!(mainModule.FieldBus.HardwareConfiguration is As524cVariantCpuBase))
                {
                    uint deviceInputStartRange = GetDeviceRangeEndValueOfRackIndex(0, DataType.X);
                    uint deviceOutputStartRange = GetDeviceRangeEndValueOfRackIndex(0, DataType.Y);
                    uint deviceREgisterStartRange = GetDeviceRangeEndValueOfRackIndex(0, DataType.D);

                    info.RackId = "1";
                    info.EipRtuStartAddressX = deviceInputStartRange.ToString();
                    info.EipRtuStartAddressY = deviceOutputStartRange.ToString();
                    info.EipRtuStartAddressD = deviceREgisterStartRange.ToString();
                }

                // Walks every rack and every module in it. Only modules whose
                // ProductInfo.DeviceType is Ahp01 produce a slot entry and device lines; all
                // others are skipped silently.
                foreach (var rackId in GetAllRackId())
                {
                    foreach (var module in GetAllModulebaseByRackId(rackId))
                    {
                        if (module.FieldBus.HardwareConfiguration.ProductInfo.DeviceType == ProjectFile.V0003.DeviceType.Ahp01)
                        {
                            // The board and slot numbers come back as int and are narrowed to
                            // ushort for the slot record.
                            GetModuleLocation(module, out int bid, out int sid);

                            HwSlotInfo slotInfo = new HwSlotInfo()
                            {
                                BID = (ushort)bid,
                                SID = (ushort)sid,
                            };

                            string moduleCode = module.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode;
                            // The module id is the last seven characters of ProdCode read as hex.
                            // For example, a code ending in "00A1B2C" gives 0xA1B2C = 662316. A
                            // code shorter than seven characters makes Substring throw, which the
                            // catch turns into a failure.
                            slotInfo.ModuleId = int.Parse(moduleCode.Substring(moduleCode.Length - 7, 7), System.Globalization.NumberStyles.HexNumber);
                            // SyncId must hold a value here; otherwise reading Value throws and
                            // the save fails through the catch.
                            slotInfo.SynchId = module.SyncId.Value;

                            // Every lookup below finds a parameter by its Param_N with
                            // FirstOrDefault and then reads Value. A parameter missing from this
                            // list therefore throws, which fails the whole save instead of leaving
                            // that field empty.
                            var ddfValueList = module.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList;

                            
                            // The main module is written in one of two layouts, chosen by whether
                            // its configuration derives from As524cVariantCpuBase.
                            if (module.IsMainModule)
                            {
                                // In this layout, station addresses, DHCP, protocol, retry, delay,
                                // timeout and COPM fields are left null, so they are absent from
                                // the record. Only IP, mask, CANopen and motion values are filled.
                                if (module.FieldBus.HardwareConfiguration is As524cVariantCpuBase)
                                {
                                    slotInfo.StationAddress1 = null;
                                    slotInfo.StationAddress2 = null;

                                    // The IP parameter is held as a hex string, parsed to a uint,
                                    // and then formatted by ToIpAddressString. For example,
                                    // "C0A80001" parses to 3232235521 before formatting.
                                    uint decIp1 = uint.Parse(ddfValueList.FirstOrDefault(x => x.Param_N == 0x2F).Value, System.Globalization.NumberStyles.HexNumber);
                                    slotInfo.Ip1 = decIp1.ToIpAddressString();
                                    // The second port's IP and mask are always written as "0" in
                                    // both main-module layouts.
                                    slotInfo.Ip2 = "0";

                                    uint decIp3 = uint.Parse(ddfValueList.FirstOrDefault(x => x.Param_N == 0x31).Value, System.Globalization.NumberStyles.HexNumber);
                                    slotInfo.Mask1 = decIp3.ToIpAddressString();
                                    slotInfo.Mask2 = "0";

                                    slotInfo.Dhcp1 = null;
                                    slotInfo.Dhcp2 = null;

                                    slotInfo.Protocol1 = null;
                                    slotInfo.Protocol2 = null;

                                    slotInfo.RetryTimes1 = null;
                                    slotInfo.RetryTimes2 = null;
                                    slotInfo.DelayTimeToReplay1 = null;
                                    slotInfo.DelayTimeToReplay2 = null;
                                    slotInfo.Timeout1 = null;
                                    slotInfo.Timeout2 = null;

                                    slotInfo.AsFCopmStation = null;
                                    slotInfo.AsFCopmRate = null;

                                    // Each of these parameters is converted with
                                    // ConvertHexStringToInt32 and written back as a decimal
                                    // string. The CANopen and motion fields are only filled in
                                    // this layout and are null in the other.
                                    slotInfo.CanopenBaudRate = ddfValueList.FirstOrDefault(x => x.Param_N == 0x04)
                                                                                         .Value.ConvertHexStringToInt32()
                                                                                         .ToString();

                                    slotInfo.MotionBaudRate = ddfValueList.FirstOrDefault(x => x.Param_N == 0x07)
                                                                                        .Value.ConvertHexStringToInt32()
                                                                                        .ToString();

                                    slotInfo.CanopenStation = ddfValueList.FirstOrDefault(x => x.Param_N == 0x03)
                                                                                        .Value.ConvertHexStringToInt32()
                                                                                        .ToString();
                                }
                                else
                                {
                                    // The other main-module layout reads the station addresses,
                                    // IP, mask, DHCP, delay, timeout and COPM parameters from the
                                    // DDF list.
                                    slotInfo.StationAddress1 = ddfValueList.FirstOrDefault(x => x.Param_N == 0x050)
                                                                                         .Value.ConvertHexStringToInt32()
                                                                                         .ToString();

                                    slotInfo.StationAddress2 = ddfValueList.FirstOrDefault(x => x.Param_N == 0x05F)
                                                                                         .Value.ConvertHexStringToInt32()
                                                                                         .ToString();

                                    uint decIp1 = uint.Parse(ddfValueList.FirstOrDefault(x => x.Param_N == 0x6A).Value, System.Globalization.NumberStyles.HexNumber);
                                    slotInfo.Ip1 = decIp1.ToIpAddressString();
                                    slotInfo.Ip2 = "0";

                                    uint decIp3 = uint.Parse(ddfValueList.FirstOrDefault(x => x.Param_N == 0x6B).Value, System.Globalization.NumberStyles.HexNumber);
                                    slotInfo.Mask1 = decIp3.ToIpAddressString();
                                    slotInfo.Mask2 = "0";

                                    // Unlike the other parameters, the DHCP value is parsed by
                                    // Convert.ToUInt16 as a decimal string. Only the value 2 maps
                                    // to "1", and any other number maps to "0".
                                    slotInfo.Dhcp1 = Convert.ToUInt16(ddfValueList.FirstOrDefault(x => x.Param_N == 0x6E).Value) == 2 ? "1" : "0";
                                    slotInfo.Dhcp2 = "0";

                                    // Protocol and retry counts are fixed at "0" for both ports in
                                    // this layout.
                                    slotInfo.Protocol1 = "0";
                                    slotInfo.Protocol2 = "0";

                                    slotInfo.RetryTimes1 = "0";
                                    slotInfo.RetryTimes2 = "0";
                                    // Delay and timeout values come from separate parameters for
                                    // port 1 and port 2, each converted from its hex parameter
                                    // string.
                                    slotInfo.DelayTimeToReplay1 = ddfValueList.FirstOrDefault(x => x.Param_N == 0x58)
                                                                                         .Value.ConvertHexStringToInt32()
                                                                                         .ToString();

                                    slotInfo.DelayTimeToReplay2 = ddfValueList.FirstOrDefault(x => x.Param_N == 0x67)
                                                                                         .Value.ConvertHexStringToInt32()
                                                                                         .ToString();

                                    slotInfo.Timeout1 = ddfValueList.FirstOrDefault(x => x.Param_N == 0x59)
                                                                                         .Value.ConvertHexStringToInt32()
                                                                                         .ToString();

                                    slotInfo.Timeout2 = ddfValueList.FirstOrDefault(x => x.Param_N == 0x68)
                                                                                         .Value.ConvertHexStringToInt32()
                                                                                         .ToString();

                                    slotInfo.AsFCopmStation = ddfValueList.FirstOrDefault(x => x.Param_N == 0x268)
                                                                                         .Value.ConvertHexStringToInt32()
                                                                                         .ToString();

                                    slotInfo.AsFCopmRate = ddfValueList.FirstOrDefault(x => x.Param_N == 0x26F)
                                                                                         .Value.ConvertHexStringToInt32()
                                                                                         .ToString();

                                    // CANopen and motion fields are null here, mirroring the null
                                    // station and network fields of the other layout.
                                    slotInfo.CanopenBaudRate = null;
                                    slotInfo.MotionBaudRate = null;
                                    slotInfo.CanopenStation = null;
                                }
                            }
                            else if (module.FieldBus.HardwareConfiguration is As00Scm && module.IsGroupMaster == false)
                            {
                                        //---GroupMaster no More SLOT
                                slotInfo.CardType1 = ddfValueList.FirstOrDefault(x => x.Param_N == 0x00).Value.ConvertHexStringToInt32();
                                // This branch handles As00Scm modules that are not group masters.
                                // The protocol is written one lower than the DDF value, so a
                                // parameter of 1 becomes "0" and 3 becomes "2".
                                slotInfo.Protocol1 = ((ddfValueList.FirstOrDefault(x => x.Param_N == 0x01).Value.ConvertHexStringToInt32()) - 1).ToString();
                                slotInfo.StationAddress1 = ddfValueList.FirstOrDefault(x => x.Param_N == 0x04).Value.ConvertHexStringToInt32().ToString();
                                // Baud rate, format and card type stay integers, while protocol
                                // and station address are stored as strings.
                                slotInfo.BaudRate1 = ddfValueList.FirstOrDefault(x => x.Param_N == 0x05).Value.ConvertHexStringToInt32();
                                slotInfo.Format1 = ddfValueList.FirstOrDefault(x => x.Param_N == 0x06).Value.ConvertHexStringToInt32();
                                slotInfo.CardType2 = ddfValueList.FirstOrDefault(x => x.Param_N == 0x014).Value.ConvertHexStringToInt32();
                                slotInfo.Protocol2 = ((ddfValueList.FirstOrDefault(x => x.Param_N == 0x015).Value.ConvertHexStringToInt32()) - 1).ToString();
                                slotInfo.StationAddress2 = ddfValueList.FirstOrDefault(x => x.Param_N == 0x018).Value.ConvertHexStringToInt32().ToString();
                                slotInfo.BaudRate2 = ddfValueList.FirstOrDefault(x => x.Param_N == 0x019).Value.ConvertHexStringToInt32();
                                slotInfo.Format2 = ddfValueList.FirstOrDefault(x => x.Param_N == 0x01A).Value.ConvertHexStringToInt32();
                                //AS0EMMD1-A DO NO NEED DHCP & IP
                                slotInfo.Dhcp1 = "0";
                                // Both ports of this module get "0" for IP, mask and DHCP, so no
                                // network settings reach the INI.
                                slotInfo.Ip1 = "0";
                                slotInfo.Mask1 = "0";
                                slotInfo.Dhcp2 = "0";
                                slotInfo.Ip2 = "0";
                                slotInfo.Mask2 = "0";
                                // The current firmware version is derived from the
                                // CurrentDdfVersion string through DataConvert. The latest version
                                // is always written as 0.
                                slotInfo.CurrentFwVersion = ((int)DataConvert.GetDdfVersionFromString(module.FieldBus.HardwareConfiguration.CurrentDdfVersion));
                                slotInfo.LatestFwVersion = 0;

                                // The as-casts assume the As00Scm configuration implements
                                // IFunctionCardBehavior. If it did not, the null result would
                                // throw here and the save would fail through the catch.
                                if ((module.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.Type != FunctionCardBoxType.Empty)
                                {
                                    slotInfo.IsSupportFunctionCard = true;
                                    // Finds the card in the box's communication position by
                                    // matching PhysicalPortId against the port id the box reports
                                    // for that position.
                                    FunctionCardSlot functionCardCommunication =
                                        (module.FieldBus.HardwareConfiguration as IFunctionCardBehavior)
                                        .FunctionCardBox.FunctionCardSlotList
                                        .FirstOrDefault(x => x.PhysicalPortId == (module.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.FunctionCardBoxCommunication));

                                    // An empty communication position writes 0 for its extended
                                    // input and output addresses instead of leaving them unset.
                                    if (functionCardCommunication == null)
                                    {
                                        slotInfo.ExtInputAddress1 = 0;
                                        slotInfo.ExtOutputAddress1 = 0;
                                    }
                                    else
                                    {
                                        // The extended addresses are the start values of the
                                        // card's device range, cast to int.
                                        slotInfo.ExtInputAddress1 = (int)functionCardCommunication.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue;
                                        slotInfo.ExtOutputAddress1 = (int)functionCardCommunication.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.OutputStartValue;
                                    }

                                    // The same lookup is repeated for the box's card position,
                                    // which feeds the second set of extended addresses.
                                    FunctionCardSlot functionCardCard =
                                        (module.FieldBus.HardwareConfiguration as IFunctionCardBehavior)
                                        .FunctionCardBox.FunctionCardSlotList
                                        .FirstOrDefault(x => x.PhysicalPortId == (module.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.FunctionCardBoxCard));

                                    if (functionCardCard == null)
                                    {
                                        slotInfo.ExtInputAddress2 = 0;
                                        slotInfo.ExtOutputAddress2 = 0;
                                    }
                                    else
                                    {
                                        slotInfo.ExtInputAddress2 = (int)functionCardCard.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue;
                                        slotInfo.ExtOutputAddress2 = (int)functionCardCard.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.OutputStartValue;
                                    }
                                }
                                else
                                {
                                    // Without a function-card box, the extended addresses are
                                    // never assigned and keep their defaults.
                                    slotInfo.IsSupportFunctionCard = false;
                                }

                            }
                            else if (module.FieldBus.HardwareConfiguration is As01DeviceNet asDeviceNet)
                            {
                                // The DeviceNet start addresses come from its data exchange. The
                                // counts are the fixed INPUT_LENGTH and OUTPUT_LENGTH constants,
                                // not values read from the module.
                                slotInfo.InputAddr = (int)asDeviceNet.DataExchange.InputStartValue;
                                slotInfo.InputCount = (int)FunctionCardDeviceRange.INPUT_LENGTH;
                                slotInfo.OutputAddr = (int)asDeviceNet.DataExchange.OutputStartValue;
                                slotInfo.OutputCount = (int)FunctionCardDeviceRange.OUTPUT_LENGTH;
                            }
                            else if (module.FieldBus.HardwareConfiguration is As04Sil asSil)
                            {
                                // SIL modules take their start addresses from the process data
                                // range and use the same fixed lengths as DeviceNet.
                                slotInfo.InputAddr = (int)asSil.ProcessDataDeviceRange.InputStartValue;
                                slotInfo.InputCount = (int)FunctionCardDeviceRange.INPUT_LENGTH;
                                slotInfo.OutputAddr = (int)asSil.ProcessDataDeviceRange.OutputStartValue;
                                slotInfo.OutputCount = (int)FunctionCardDeviceRange.OUTPUT_LENGTH;
                            }
                            else
                            {
                                // Any other Ahp01 module keeps its location and module id, but its
                                // sync id is reset to 0.
                                slotInfo.SynchId = 0;
                            }

                            // Every Ahp01 module adds one slot entry, including the modules that
                            // fell through to the last branch.
                            info.SlotInfoList.Add(slotInfo);


                            // Device lines are written when either direction has a data type. Both
                            // the input and the output line are added even if only one side is
                            // set.
                            if (module.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType != DataType.NONE ||
                                module.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType != DataType.NONE)
                            {
                                string type1 = module.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType.ToString();
                                string type2 = module.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType.ToString();

                                string slot = string.Empty;

                                // Builds the location label. BID 1 with SID 0 gives "0,0", BID 1
                                // with SID 3 gives "1,2" because the slot is shifted down by one,
                                // and BID 2 with SID 3 gives "2,3".
                                if (slotInfo.BID == 1 && slotInfo.SID == 0)
                                {
                                    slot += "0,0";
                                }
                                else if (slotInfo.BID == 1 && slotInfo.SID > 0)
                                {
                                    slot += "1,";
                                    slot += slotInfo.SID - 1;
                                }
                                else
                                {
                                    slot += slotInfo.BID;
                                    slot += ",";
                                    slot += slotInfo.SID;
                                }

                                // input size
                                uint inWordSize = module.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize;
                                // Each line is the type's display name followed by the start
                                // value, "#", the filled word count, " ,[HWCONFIG], L[", the
                                // location, "], ", the module name, and ", I/O".
                                HardwareDeviceItem hardwareDeviceInput = new HardwareDeviceItem()
                                {
                                    Value = module.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType.GetDisplayName()
                                };

                                hardwareDeviceInput.Value += module.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue.ToString();
                                hardwareDeviceInput.Value += "#";
                                hardwareDeviceInput.Value += inWordSize.ToString();
                                hardwareDeviceInput.Value += " ,[HWCONFIG], L[";
                                hardwareDeviceInput.Value += slot;
                                hardwareDeviceInput.Value += "], ";
                                hardwareDeviceInput.Value += module.FieldBus.HardwareConfiguration.ProductInfo.Name;
                                hardwareDeviceInput.Value += ", I/O";

                                info.HardwareDevice.ItemList.Add(hardwareDeviceInput);

                                // output
                                uint outWordSize = module.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize;
                                // The output line uses the same format with the output range's
                                // type, start and filled word size. Its text also ends in ", I/O".
                                HardwareDeviceItem hardwareDeviceOutput = new HardwareDeviceItem()
                                {
                                    Value = module.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType.GetDisplayName()
                                };
                                hardwareDeviceOutput.Value += module.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue.ToString();
                                hardwareDeviceOutput.Value += "#";
                                hardwareDeviceOutput.Value += outWordSize.ToString();
                                hardwareDeviceOutput.Value += " ,[HWCONFIG], L[";
                                hardwareDeviceOutput.Value += slot;
                                hardwareDeviceOutput.Value += "], ";
                                hardwareDeviceOutput.Value += module.FieldBus.HardwareConfiguration.ProductInfo.Name;
                                hardwareDeviceOutput.Value += ", I/O";

                                info.HardwareDevice.ItemList.Add(hardwareDeviceOutput);

                                // Count is kept equal to the number of entries in ItemList, since
                                // each qualifying module adds exactly two lines.
                                info.HardwareDevice.Count += 2;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception inside the try, such as a missing parameter, a short product code
                // or a bad hex string, becomes a failure carrying the full exception text, and
                // nothing is saved.
                return MyResult<bool>.Failure(ex.ToString());
            }

            // The converter's result is returned as is, so a write failure there reaches the
            // caller unchanged.
            return HwConfigConverter.SaveIspSoftIni(info, path); 
        }

        /// <summary>
        /// Nothing is written; the call always reports success.
        /// </summary>
        public override MyResult<bool> SaveHwFile(string path)
        {

            return MyResult<bool>.OK(true);
        }
        /// <summary>
        /// Like SaveHwFile, this always reports success without writing anything.
        /// </summary>
        public override MyResult<bool> SaveParaFile(string path)
        {
            return MyResult<bool>.OK(true);
        }
    }
}

namespace Obledex.PLC.Network.Structure
{
    partial class NodeInfo_AS
    {
        /// <summary>
        /// Treats the first rack id as the main rack, so First throws when the node has no racks.
        /// Later fields depend on earlier ones, so the order of assignments matters.
        /// </summary>
        public AsSeriesInfo AsPacketHWCONFIGDownload()
        {
            AsSeriesInfo data = new AsSeriesInfo();
            var rackList = GetAllRackId();

            List<Guid> moduleIdList = GetAllModuleIdByRackId(rackList.First());

            // Counts virtual modules in the first rack only, looking up each module by its id to
            // read its detail type.
            int virtualModuleCount = moduleIdList.Count(x => GetModuleBase(rackList.First(), x).FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.VIR);
            
            data.LabelName = GetMainModuleBase().FieldBus.HardwareConfiguration.ProductInfo.GetModuleLabelName();
            // The first rack's module count minus the main module and the virtual modules. For
            // example, 6 modules with 1 virtual gives 4. Convert.ToByte throws if the result is
            // below 0 or above 255.
            data.MpuModuleAmount = Convert.ToByte(moduleIdList.Count() - 1 - virtualModuleCount);
            data.RemoteModuleAmount = CreateRemoteModuleAmount(rackList);
            // Counts modules across all racks but subtracts only the first rack's virtual modules.
            // For example, 6 modules in the first rack, 4 in others and 1 virtual gives 8. The
            // cast to ushort is unchecked.
            data.IOConfigQuantity = (ushort)(GetAllModuleId().Count - 1 - virtualModuleCount);
            data.RackInfoList = CreateRackInfoList(rackList);
            // The checksum is computed from the rack list built on the line above, so it must come
            // after that list.
            data.IOConfigChecksum = CalculateAllModuleCheckSum(data.RackInfoList);

            data.CpuSlotInfo = CreateAsSeriesSlotInfo(GetMainModuleBase());
            data.ModuleEnable = GetModuleConfigurationEnable(GetMainModuleBase(), rackList);

            // The packet assembled so far is passed in whole. Computing this any earlier would
            // hand over a packet with unset fields.
            data.IOTableCode = (uint)CalculateIOTableCode(data);

            // A download packet asks for the label names to be compared; the online variant turns
            // this off.
            data.IsNeedToCompareLabelName = true;
            return data;
        }

        /// <summary>
        /// Builds the same packet as a download and then changes only the label comparison and the
        /// download flags.
        /// </summary>
        public AsSeriesInfo AsPacketHWCONFIGOnline()
        {
            AsSeriesInfo data = AsPacketHWCONFIGDownload();
            data.IsNeedToCompareLabelName = false;
            // Every CPU parameter and every CPU data exchange is flagged for download, whatever
            // the download packet set.
            foreach (ParameterInfo parameter in data.CpuSlotInfo.ParameterInfoList)
            {
                parameter.IsDownload = true;
            }

            foreach (AsDataExchange dataExchange in data.CpuSlotInfo.DataExchangeList)
            {
                dataExchange.IsDownload = true;
            }

            // Requires at least one rack entry before indexing the rack list at 0.
            if (data.RackInfoList.Count >= 1 && data.MpuModuleAmount >= 0)
            {
                AsSeriesRackInfo rack0 = data.RackInfoList[0];

                for (int j = 0; j < rack0.SlotInfoList.Count; j++)
                {
                    AsSeriesSlotInfo slot = rack0.SlotInfoList[j];

                    // Only slots in rack 0 that support a function card have their data exchanges
                    // flagged. Slots in other racks keep the flags from the download packet.
                    if (slot.IsSupportFunctionCard == true)
                    {
                        foreach (AsDataExchange dataExchange in slot.DataExchangeList)
                        {
                            dataExchange.IsDownload = true;
                        }
                    }
                }
            }

            return data;
        }
    }
}
