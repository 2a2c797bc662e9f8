/*
 * Builds an AH-series hardware-configuration download packet from this node's racks, slots, module
 * parameters and the main module's data-exchange tables. The rack pass fills the packet's rack and
 * slot entries and, at the same time, builds two word lists (ioTableChecksum, ioConfgChecksum) and
 * one running integer (ioTableCode). Once every rack is in the packet, the lists become LRC
 * checksums over byte-swapped byte arrays, and CalMStoDChecksum receives the filled packet. After
 * that, CPU parameters are attached when the main module supports them. The data-exchange section
 * is built inline, or by GetAh5x0DataExchangeList when IsAh5x0 accepts the main module code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obledex.PLC.Common.Communication.Protocol.AH;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.Common.Interface;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Protocol.Communication;
using Obledex.PLC.Define.Protocol.HWCONFIG.Ddf;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.Structure
{
    partial class NodeInfo_AH : NodeInfoBase
    {
        /// <summary>
        /// Builds a new packet on each call. A rack whose BID cannot be resolved is skipped
        /// completely: it adds no rack entry, no checksum words and nothing to the table code.
        /// </summary>
        public AhSeriesInfo AhPacketHWCONFIGDownload()
        {
            // The main module base is read again later for the EMC type test, the CPU parameters,
            // the module code and the data-exchange tables.
            ModuleBase mainModulebase = this.GetMainModuleBase();
            // For each rack this list gets the rack number, the rack id and one power word. Then
            // each non-power slot adds a BID/SID word and ten configuration words, whether or not
            // the slot holds a module.
            List<ushort> ioTableChecksum = new List<ushort>() { };
            // Only slots that hold a module add to this list: the slot word, the parameter
            // checksum, every parameter word, then the parameter count.
            List<ushort> ioConfgChecksum = new List<ushort>() { };
            // Plain int accumulator for the table code. It is cast to uint only at the end, so a
            // negative running total keeps its bit pattern.
            int ioTableCode = 0;

            AhSeriesInfo ahPacketHWCONFIG = new AhSeriesInfo();
            this.GetAllRackId();
            // The packet's label name comes from the main module's product info, not from any
            // rack.
            ahPacketHWCONFIG.LabelName = this.GetMainModuleBase().FieldBus.HardwareConfiguration.ProductInfo.GetModuleLabelName();
            // Counts the slots that hold a module across all racks. It goes up by one at the end
            // of each populated slot.
            ahPacketHWCONFIG.IOConfigQuantity = 0;
            foreach (var rackId in this.GetAllRackId())
            {
                this.IsMainModuleRack(rackId);
                // The BID decides whether this rack is emitted at all. Its value also becomes the
                // rack number.
                var bidResult = this.GetBidByRackId(rackId);
                if (bidResult.Result)
                {
                    var entityRack = this.GetEntityRackByRackId(rackId);
                    // The BID goes both to the constructor and, cast to ushort, to RackNo.
                    AhSeriesRackInfo ahRackInfo = new AhSeriesRackInfo(bidResult.ReturnValue);
                    ahRackInfo.RackNo = (ushort)bidResult.ReturnValue;
                    ioTableChecksum.Add(ahRackInfo.RackNo);
                    // Only rack number 1 reads the main-rack code. Every other rack reads the
                    // extension-rack code.
                    bool isRack1 = ahRackInfo.RackNo == 1;
                    // This depends only on whether the main module's configuration is AhXxEmc, so
                    // it has the same value for every rack. When true, it rules out the
                    // redundant-rack path and selects the module code as the power id.
                    bool isRack2 = mainModulebase.FieldBus.HardwareConfiguration is AhXxEmc ? true : false;
                    //Rack id
                    if (isRack1)
                    {
                        // Machine codes are stored as hex strings and converted to ushort here.
                        ahRackInfo.RackId = entityRack.DdfInfo.UserDefine.MachineCode.MainRackCode.ConvertHexStringToUInt16();
                    }
                    else
                    {
                        ahRackInfo.RackId = entityRack.DdfInfo.UserDefine.MachineCode.ExtensionRackCode.ConvertHexStringToUInt16();
                    }
                    // The redundant-rack test is made only when the main module is not AhXxEmc. It
                    // depends on whether this is rack 1 and on the rack id.
                    bool isRunExpansionRack = !isRack2 && MapAhSeries.IsRundantRack(isRack1, ahRackInfo.RackId);
                    ioTableChecksum.Add((ushort)ahRackInfo.RackId);
                    // Doubles the running code before adding the rack id, so racks seen earlier
                    // carry more weight. For example, ids 0x10 then 0x20 starting from 0 give 16,
                    // then 2*16+32 = 64.
                    ioTableCode = ioTableCode + ioTableCode + ahRackInfo.RackId;
                    /************************************************************************/
                    /* Power slot
                    /************************************************************************/
                    if (isRunExpansionRack == false)
                    {
                        // A non-redundant rack takes its single power entry from the first
                        // Power_Cpu module. The next lines read its codes with no null check, so
                        // the rack is expected to hold one.
                        var powerCpuBase = entityRack.GetModuleBaseList().FirstOrDefault(x => x.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.Power_Cpu);
                        ushort powerModuleCode = powerCpuBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.MachineCode.ModuleCode.ConvertHexStringToUInt16();
                        ushort powerCode = powerCpuBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.MachineCode.PowerCode.ConvertHexStringToUInt16();
                        AhSeriesPowerInfo ahSeriesPowerInfo = new AhSeriesPowerInfo
                        {
                            PowerId = isRack2 ? powerModuleCode : powerCode,
                        };
                        ahRackInfo.PowerInfoList.Add(ahSeriesPowerInfo);
                        // One power word per non-redundant rack.
                        ioTableChecksum.Add((ushort)ahSeriesPowerInfo.PowerId);
                    }
                    else
                    {
                        // A redundant rack reads power from slots 0 and 1. An empty slot leaves
                        // its power code at 0.
                        var powerSlotZeroModuleInfo = entityRack.GetModuleInfoBySlotIndex(0);
                        var powerSlotOneModuleInfo = entityRack.GetModuleInfoBySlotIndex(1);
                        ushort firstPowerCode = 0;
                        if (powerSlotZeroModuleInfo != null)
                        {
                            string tempString = powerSlotZeroModuleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.MachineCode.PowerCode;
                            // Keeps only the last two hex digits of the power code. A code string
                            // ending in "CD", for example, gives 0xCD = 205. The string must have
                            // at least two characters.
                            firstPowerCode = tempString.Substring(tempString.Length - 2, 2).ConvertHexStringToUInt16();
                        }
                        AhSeriesPowerInfo ahSeriesCpuPowerInfo = new AhSeriesPowerInfo
                        {
                            PowerId = firstPowerCode,
                        };
                        // Two power entries are always added for a redundant rack: slot 0 first,
                        // then slot 1, even when a slot is empty.
                        ahRackInfo.PowerInfoList.Add(ahSeriesCpuPowerInfo);
                        ushort secondPowerCode = 0;
                        if (powerSlotOneModuleInfo != null)
                        {
                            string tempString = powerSlotOneModuleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.MachineCode.PowerCode;
                            secondPowerCode = tempString.Substring(tempString.Length - 2, 2).ConvertHexStringToUInt16();
                        }
                        AhSeriesPowerInfo ahSeriesPowerInfo = new AhSeriesPowerInfo
                        {
                            PowerId = secondPowerCode,
                        };
                        ahRackInfo.PowerInfoList.Add(ahSeriesPowerInfo);
                        // Packs both codes into one word with the slot-0 code in the high byte.
                        // For example, 0x12 and 0x34 give 0x1234.
                        ioTableChecksum.Add((ushort)(firstPowerCode << 8 | secondPowerCode));
                    }
                    /************************************************************************/
                    /* Slot
                    /************************************************************************/
                    byte sid = 1;
                    // SID counts from 1 and goes up only for non-power slots. Power slots
                    // therefore use no SID, and the first other slot is always SID 1.
                    foreach (var slotInfo in entityRack.SlotInfoList)
                    {
                        // Slots that can hold a Power_Cpu or Power module are left out of the slot
                        // list and every checksum.
                        if (!slotInfo.SupportModuleTypeList.Any(x => x == DetailModuleType.Power_Cpu) && !slotInfo.SupportModuleTypeList.Any(x => x == DetailModuleType.Power))
                        {
                            AhSeriesSlotInfo ahSeriesSlotInfo = new AhSeriesSlotInfo
                            {
                                SID = sid,
                            };
                            // The slot word puts the rack's BID in the high byte and the SID in
                            // the low byte. For example, BID 1 and SID 3 give 0x0103. It is added
                            // for empty slots too.
                            var slotChecksum = (ushort)(ahRackInfo.BID << 8 | ahSeriesSlotInfo.SID);
                            ioTableChecksum.Add(slotChecksum);
                            // A populated slot copies its module's identity and register ranges.
                            // An empty slot gets fixed placeholder values instead.
                            if (slotInfo.ModuleInfo != null)
                            {
                                ahSeriesSlotInfo.AhSlotConfigData.ModuleId = slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.MachineCode.ModuleCode.ConvertHexStringToUInt16();
                                // The DDF version string is converted to a number, then cast to
                                // ushort.
                                ahSeriesSlotInfo.AhSlotConfigData.Version = (ushort)DataConvert.GetDdfVersionFromString(slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.CurrentDdfVersion);
                                ahSeriesSlotInfo.AhSlotConfigData.InDeviceType = (ushort)slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType;
                                ahSeriesSlotInfo.AhSlotConfigData.InStartNo = slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue;
                                // The word counts use the fill sizes of the input and output
                                // ranges.
                                ahSeriesSlotInfo.AhSlotConfigData.InWordCount = (ushort)slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize;
                                ahSeriesSlotInfo.AhSlotConfigData.OutDeviceType = (ushort)slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType;
                                ahSeriesSlotInfo.AhSlotConfigData.OutStartNo = slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue;
                                ahSeriesSlotInfo.AhSlotConfigData.OutWordCount = (ushort)slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize;

                                // All parameter values of the module, as a word list. The same
                                // list is stored in the slot, checksummed and appended to the
                                // config checksum list.
                                var parameterDecimal = slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ParameterBehavior.GetAllParameter();
                                // The per-slot checksum is an LRC over the parameter words turned
                                // into bytes and byte-swapped, the same way as the packet-level
                                // checksums.
                                ahSeriesSlotInfo.ConfigDataChecksum = DataConvert.CalculateLRCCheckSum(DataConvert.ConvertWordListToByteList(parameterDecimal).ToArray().ByteArraySwap());
                                ahSeriesSlotInfo.ConfigData = parameterDecimal;
                                // The length is a count of parameter words, not bytes.
                                ahSeriesSlotInfo.ConfigDataLength = (ushort)parameterDecimal.Count;

                                // The order slot word, checksum, parameters, length defines the
                                // bytes behind IOConfigChecksum.
                                ioConfgChecksum.Add(slotChecksum);
                                ioConfgChecksum.Add(ahSeriesSlotInfo.ConfigDataChecksum);
                                ioConfgChecksum.AddRange(parameterDecimal);
                                ioConfgChecksum.Add(ahSeriesSlotInfo.ConfigDataLength);
                                // Each populated slot adds its BID, SID and all eight
                                // configuration fields to the table code. The 32-bit start numbers
                                // are added whole.
                                ioTableCode = ioTableCode + ahRackInfo.BID;
                                ioTableCode = ioTableCode + ahSeriesSlotInfo.SID;

                                ioTableCode = ioTableCode + ahSeriesSlotInfo.AhSlotConfigData.ModuleId;
                                ioTableCode = ioTableCode + ahSeriesSlotInfo.AhSlotConfigData.Version;
                                ioTableCode = ioTableCode + ahSeriesSlotInfo.AhSlotConfigData.InDeviceType;
                                ioTableCode = ioTableCode + (int)ahSeriesSlotInfo.AhSlotConfigData.InStartNo;
                                ioTableCode = ioTableCode + ahSeriesSlotInfo.AhSlotConfigData.InWordCount;
                                ioTableCode = ioTableCode + ahSeriesSlotInfo.AhSlotConfigData.OutDeviceType;
                                ioTableCode = ioTableCode + (int)ahSeriesSlotInfo.AhSlotConfigData.OutStartNo;
                                ioTableCode = ioTableCode + ahSeriesSlotInfo.AhSlotConfigData.OutWordCount;
                                // 1-based weight for each parameter's contribution. It is advanced
                                // at the bottom of the loop, so parameters skipped by continue do
                                // not use up a position.
                                int indexCount = 1;
                                bool isSupportMsToD = false;
                                // Every parameter of the module is visited in list order. Which
                                // branch applies depends on mapping, size and type, checked in
                                // that order.
                                foreach (var item in slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.ToList())
                                {
                                    if (item.MappingInformation != null)
                                    {
                                        // A DWord-mapped parameter becomes an MS-to-D entry. A
                                        // parameter mapped to any other type is skipped without
                                        // adding to the code or moving the weight.
                                        if (item.MappingInformation.DataType == DataType.DWord)
                                        {
                                            isSupportMsToD = true;
                                            // The mapping start value is turned into text and that
                                            // text is read as hex, then multiplied by Param_N+1.
                                            // For example, start value 100 reads as 0x100 = 256,
                                            // and with Param_N 2 the result is 768.
                                            var msToDCode = (int)item.MappingInformation.StartValue.ToString().ConvertHexStringToUInt32() * ((int)item.Param_N + 1);
                                            ioTableCode = ioTableCode + msToDCode;
                                            AhMsToDData ahMsToDData = new AhMsToDData
                                            {
                                                MsNumber = item.Param_N + 1,
                                                DNumber = item.MappingInformation.StartValue,
                                                Size = (byte)item.Size,
                                            };
                                            ahSeriesSlotInfo.AhMsToDDataList.Add(ahMsToDData);
                                            // MsToDAmount matches the number of entries added to
                                            // AhMsToDDataList for this slot.
                                            ahSeriesSlotInfo.MsToDAmount = (ushort)(ahSeriesSlotInfo.MsToDAmount + 1);
                                        }
                                        else
                                        {
                                            continue;
                                        }
                                    }
                                    else if (item.Size == 2)
                                    {
                                        // A 2-size parameter that is empty or zero still adds its
                                        // weight alone. This way even a zero parameter changes the
                                        // code at its position.
                                        if (string.IsNullOrEmpty(item.Value) || item.Value.Replace("0x", string.Empty).ConvertHexStringToInt32() == 0)
                                        {
                                            ioTableCode = ioTableCode + indexCount;
                                        }
                                        else
                                        {
                                            // Reads the first four hex digits after removing "0x"
                                            // and weights them. An eight-digit value also adds its
                                            // last four digits. For example, "0x00010002" at
                                            // weight 3 adds 1*3 + 2*3 = 9. The value needs at
                                            // least four digits.
                                            var upperTwoByte = item.Value.Replace("0x", string.Empty).Substring(0, 4).ConvertHexStringToInt32();
                                            ioTableCode = ioTableCode + (upperTwoByte * indexCount);
                                            if (item.Value.Replace("0x", string.Empty).Length == 8)
                                            {
                                                var lowerTwoByte = item.Value.Replace("0x", string.Empty).Substring(4, 4).ConvertHexStringToInt32();
                                                ioTableCode = ioTableCode + (lowerTwoByte * indexCount);
                                            }
                                        }
                                    }
                                    else if (item.Type == "u8")
                                    {
                                        // For u8 parameters, each character's UTF-16 code is
                                        // weighted. For example, "AB" at weight 2 adds (65+66)*2 =
                                        // 262.
                                        foreach (char parmeterStringValue in item.Value.ToCharArray())
                                        {
                                            var toCalIoTableCode = Convert.ToInt32(parmeterStringValue);
                                            ioTableCode = ioTableCode + (toCalIoTableCode * indexCount);
                                        }
                                    }
                                    else if (item.Size == 4)
                                    {
                                        // Parsed as 64-bit, then cast to int. In the default
                                        // unchecked context this keeps the low 32 bits, so
                                        // "FFFFFFFF" counts as -1 times the weight.
                                        var toCalIoTableCode = (int)item.Value.Replace("0x", string.Empty).ConvertHexStringToInt64();
                                        ioTableCode = ioTableCode + (toCalIoTableCode * indexCount);
                                    }
                                    else
                                    {
                                        // Any other parameter is read as a hex Int32 and weighted.
                                        var toCalIoTableCode = item.Value.Replace("0x", string.Empty).ConvertHexStringToInt32();
                                        ioTableCode = ioTableCode + (toCalIoTableCode * indexCount);
                                    }

                                    indexCount++;
                                }
                                // Counted only for populated slots, after all their parameters are
                                // processed.
                                ahPacketHWCONFIG.IOConfigQuantity = (ushort)(ahPacketHWCONFIG.IOConfigQuantity + 1);
                                if (isSupportMsToD)
                                {
                                    // Counts slots with at least one DWord-mapped parameter, not
                                    // the total number of MS-to-D entries.
                                    ahPacketHWCONFIG.IOMStoDQuantity = (ushort)(ahPacketHWCONFIG.IOMStoDQuantity + 1);
                                }
                            }
                            else
                            {
                                ahSeriesSlotInfo.AhSlotConfigData.ModuleId = 0;
                                ahSeriesSlotInfo.AhSlotConfigData.Version = 0;
                                // An empty slot has zero id, version, start numbers and counts,
                                // with 65535 for both device types. These values are still written
                                // into the table checksum below.
                                ahSeriesSlotInfo.AhSlotConfigData.InDeviceType = 65535;
                                ahSeriesSlotInfo.AhSlotConfigData.InStartNo = 0x00;
                                ahSeriesSlotInfo.AhSlotConfigData.InWordCount = 0;
                                ahSeriesSlotInfo.AhSlotConfigData.OutDeviceType = 65535;
                                ahSeriesSlotInfo.AhSlotConfigData.OutStartNo = 0x00;
                                ahSeriesSlotInfo.AhSlotConfigData.OutWordCount = 0;
                            }
                            ioTableChecksum.Add(ahSeriesSlotInfo.AhSlotConfigData.ModuleId);
                            ioTableChecksum.Add(ahSeriesSlotInfo.AhSlotConfigData.Version);
                            ioTableChecksum.Add(ahSeriesSlotInfo.AhSlotConfigData.InDeviceType);
                            // Each 32-bit start number goes in as two words, high half first. For
                            // example, 0x00012345 becomes 0x0001 then 0x2345.
                            ioTableChecksum.Add((ushort)((ahSeriesSlotInfo.AhSlotConfigData.InStartNo & 0xFFFF0000) >> 16));
                            ioTableChecksum.Add((ushort)(ahSeriesSlotInfo.AhSlotConfigData.InStartNo & 0xFFFF));
                            ioTableChecksum.Add(ahSeriesSlotInfo.AhSlotConfigData.InWordCount);

                            ioTableChecksum.Add(ahSeriesSlotInfo.AhSlotConfigData.OutDeviceType);
                            ioTableChecksum.Add((ushort)((ahSeriesSlotInfo.AhSlotConfigData.OutStartNo & 0xFFFF0000) >> 16));
                            ioTableChecksum.Add((ushort)(ahSeriesSlotInfo.AhSlotConfigData.OutStartNo & 0xFFFF));
                            ioTableChecksum.Add(ahSeriesSlotInfo.AhSlotConfigData.OutWordCount);

                            // A slot is added to the rack only after its checksum words are
                            // written, so the slot order and the checksum order match.
                            ahRackInfo.SlotInfoList.Add(ahSeriesSlotInfo);
                            sid++;
                        }
                    }
                    // The rack joins the packet only after all its slots are built.
                    ahPacketHWCONFIG.RackInfoList.Add(ahRackInfo);
                }
            }
            // Set only after every rack is processed, so the final value depends on the order of
            // the racks.
            ahPacketHWCONFIG.IOTableCode = (uint)ioTableCode;
            // Both list checksums use the same LRC over byte-swapped bytes. An empty list is
            // passed through unchanged.
            ahPacketHWCONFIG.IOTableChecksum = DataConvert.CalculateLRCCheckSum(DataConvert.ConvertWordListToByteList(ioTableChecksum).ToArray().ByteArraySwap());
            ahPacketHWCONFIG.IOConfigChecksum = DataConvert.CalculateLRCCheckSum(DataConvert.ConvertWordListToByteList(ioConfgChecksum).ToArray().ByteArraySwap());
            // Runs after the rack loop, because it reads the packet's rack and slot data.
            ahPacketHWCONFIG.IOMStoDChecksum = this.CalMStoDChecksum(ahPacketHWCONFIG);
            /************************************************************************/
            /* CPU 參數
            /************************************************************************/
            if (mainModulebase.FieldBus.HardwareConfiguration is IAhCpuParameter)
            {
                // Only main modules whose configuration implements IAhCpuParameter get a CPU
                // parameter list. Otherwise the field is left as it is.
                ahPacketHWCONFIG.CpuSlotInfo.ParameterInfoList = (mainModulebase.FieldBus.HardwareConfiguration as IAhCpuParameter).GetCpuParameterInfoList();
            }
            DeviceType deviceType = mainModulebase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType;
            // The module code is parsed with the hex style. A non-hex string would make
            // ushort.Parse throw a FormatException.
            ushort moduleCode = ushort.Parse(mainModulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.MachineCode.ModuleCode, System.Globalization.NumberStyles.HexNumber);
            // This device type is used for local addresses and function codes. The remote side
            // uses each item's own remote device type.
            DeviceType dataExchangeDeviceType = DdfMappingTable.GetDeviceType(deviceType, moduleCode);
            // Only one of the two data-exchange lists is filled. AH5x0 modules use the dedicated
            // builder; all others use the inline loop below.
            if (!MapAhSeries.IsAh5x0(moduleCode))
            {
                List<AhDataExchange> dataList = new List<AhDataExchange>();
                foreach (var dataExchangeTable in mainModulebase.FieldBus.HardwareConfiguration.DataExchangeBehavior.DdfDataExchangeList)
                {
                    AhDataExchange ahDataExchange = new AhDataExchange();
                    // Tables whose Id has no matching menu entry are left out of the packet
                    // completely.
                    var menuSelected = mainModulebase.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().FirstOrDefault(x => x.Id == Convert.ToByte(dataExchangeTable.Id));
                    if (menuSelected != null)
                    {
                        // Looked up with the same Id predicate as menuSelected, to get the
                        // protocol type. The connection count below is read the same way.
                        ahDataExchange.ProtocolType = mainModulebase.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().FirstOrDefault(x => x.Id == Convert.ToByte(dataExchangeTable.Id)).DataExchange.ProtocolType;
                        ahDataExchange.Id = Convert.ToByte(dataExchangeTable.Id);
                        ahDataExchange.Name = dataExchangeTable.Name;
                        ahDataExchange.OpMode = (byte)dataExchangeTable.DataExchangeMode;
                        ahDataExchange.AutoScanEnable = Convert.ToByte(dataExchangeTable.AutoScanFirstTime);
                        ahDataExchange.Connections = Convert.ToUInt16(mainModulebase.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().FirstOrDefault(x => x.Id == Convert.ToByte(dataExchangeTable.Id)).DataExchange.Connections);
                        // The area code is parsed as a hex UInt32 and then truncated to ushort.
                        ahDataExchange.AreaCode = (ushort)menuSelected.DataExchange.AreaCode.ConvertHexStringToUInt32();
                        foreach (var item in dataExchangeTable.DdfDataExchangeInfoList)
                        {
                            AhDataExchangeItem ahDataExchangeItem = new AhDataExchangeItem
                            {
                                Enable = item.IsEnabled == true ? (ushort)1 : (ushort)0,
                                StationId = (ushort)item.SlaveAddress,
                            };
                            // A remote IP is set only for EtherNet/IP, in inverse byte order. For
                            // other protocols the field keeps its default.
                            if (ahDataExchange.ProtocolType == ProtocolType.EthernetIp)
                            {
                                ahDataExchangeItem.RemoteIp = StringExtension.IpStringToByteArray(item.IpAddress, ByteOrder.InverseOrder);
                            }
                            ahDataExchangeItem.RemoteDeviceType = DdfMappingTable.GetRemoteDeviceTypeByteArrayByEnum(item.RemoteDeviceType);
                            ahDataExchangeItem.RequestPacketInterval = (ushort)item.UpdateCycle;
                            ahDataExchangeItem.Timeout = (ushort)item.ConnectionTimeout;
                            // Row3 holds the read settings and Row4 the write settings. Both rows
                            // are dereferenced without a null check, so every item is expected to
                            // have them.
                            var rowRead = item.Rows.FirstOrDefault(x => x.RowType == DataExchangeInfoRowTypeOptions.Row3);
                            var rowWrite = item.Rows.FirstOrDefault(x => x.RowType == DataExchangeInfoRowTypeOptions.Row4);
                            var remoteStartAddressTypeRead = rowRead.RemoteStartAddressType;
                            var remoteStartAddressTypeWrite = rowWrite.RemoteStartAddressType;
                            // The address type is derived from the read and write remote types
                            // only when the remote device is AH. Otherwise it is 0.
                            if (item.RemoteDeviceType == DeviceType.AH)
                            {
                                ahDataExchangeItem.AddressType = DdfMappingTable.GetAddressTypeByRemoteDeviceType(remoteStartAddressTypeRead, remoteStartAddressTypeWrite);
                            }
                            else
                            {
                                ahDataExchangeItem.AddressType = 0;
                            }
                            uint inAddress = 0;
                            uint outAddress = 0;
                            // Local in and out addresses are combined from type, integer part and
                            // decimal part, using the main module's data-exchange device type.
                            DdfMappingTable.GetTotalAddress(dataExchangeDeviceType, rowRead.LocalStartAddressType, rowRead.LocalStartAddressInteger, rowRead.LocalStartAddressDecimalPoint, ref inAddress);
                            DdfMappingTable.GetTotalAddress(dataExchangeDeviceType, rowWrite.LocalStartAddressType, rowWrite.LocalStartAddressInteger, rowWrite.LocalStartAddressDecimalPoint, ref outAddress);
                            ahDataExchangeItem.InAddress = inAddress;
                            ahDataExchangeItem.OutAddress = outAddress;
                            uint totalAddressRead = 0;
                            // The remote read address is combined using the item's remote device
                            // type.
                            DdfMappingTable.GetTotalAddress(item.RemoteDeviceType, remoteStartAddressTypeRead, rowRead.RemoteStartAddressInteger, rowRead.RemoteStartAddressDecimalPoint, ref totalAddressRead);
                            ahDataExchangeItem.ReadAddress = totalAddressRead;

                            ahDataExchangeItem.ReadQuantity = rowRead.Quantity;

                            // The read function code depends on the synchronization flag, both
                            // device types, the remote address type, the row type, the combined
                            // address and the quantity.
                            ahDataExchangeItem.ReadFunctionCode = DdfMappingTable.GetFunctionCode(item.IsSupportReadWriteSynchronization, dataExchangeDeviceType, item.RemoteDeviceType, remoteStartAddressTypeRead, rowRead.RowType, ahDataExchangeItem.ReadAddress, rowRead.RemoteStartAddressInteger, (uint)(rowRead.Quantity));
                            uint totalAddressWrite = 0;
                            DdfMappingTable.GetTotalAddress(item.RemoteDeviceType, remoteStartAddressTypeWrite, rowWrite.RemoteStartAddressInteger, rowWrite.RemoteStartAddressDecimalPoint, ref totalAddressWrite);
                            ahDataExchangeItem.WriteAddress = totalAddressWrite;

                            ahDataExchangeItem.WriteQuantity = rowWrite.Quantity;

                            ahDataExchangeItem.WriteFunctionCode = DdfMappingTable.GetFunctionCode(item.IsSupportReadWriteSynchronization, dataExchangeDeviceType, item.RemoteDeviceType, remoteStartAddressTypeWrite, rowWrite.RowType, ahDataExchangeItem.WriteAddress, rowWrite.RemoteStartAddressInteger, (uint)(rowWrite.Quantity));
                            ahDataExchange.DataExchangeItemList.Add(ahDataExchangeItem);
                        }
                        // Pads the item list up to the menu's connection count. For example, 32
                        // connections with 5 items adds 27 blank items. A negative difference adds
                        // none.
                        int itemCountForPadding = ahDataExchange.Connections - dataExchangeTable.DdfDataExchangeInfoList.Count;
                        List<AhDataExchangeItem> blankList = new List<AhDataExchangeItem>();
                        for (int i = 0; i < itemCountForPadding; i++)
                        {
                            AhDataExchangeItem tempItem = new AhDataExchangeItem();
                            blankList.Add(tempItem);
                        }
                        ahDataExchange.DataExchangeItemList.AddRange(blankList);
                        // Computed after padding, so the blank items are part of the checksummed
                        // bytes.
                        ahDataExchange.Checksum = DataConvert.CalculateLRCCheckSum(this.CreateDataExchangeByteArray(ahDataExchange).ByteArraySwap());
                        dataList.Add(ahDataExchange);
                    }
                }
                // Replaces the data-exchange list with only the tables that matched a menu entry.
                ahPacketHWCONFIG.CpuSlotInfo.DataExchangeList = dataList;
            }
            else
            {
                // AH5x0 modules build their list from the device type alone. The generic
                // data-exchange list is not set.
                ahPacketHWCONFIG.CpuSlotInfo.Ah5x0DataExchangeList = this.GetAh5x0DataExchangeList(deviceType);
            }
            // The packet holds the racks, the checksums, the table code, any CPU parameters, and
            // one of the two data-exchange lists.
            return ahPacketHWCONFIG;
        }
    }
}
