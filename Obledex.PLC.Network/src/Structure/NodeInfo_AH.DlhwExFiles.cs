/*
 * Builds the two hardware-configuration export files for an AH-series node from the rack model and
 * hands each finished structure to HwConfigConverter to be written to disk. SaveDlhwFile walks the
 * rack list three times. The first pass collects module blocks. The second turns modules into
 * numbered Device entries. The third builds comma-separated label and comment strings per rack by
 * looking those Device entries up by rack number, slot and position side, so the second pass must
 * finish before the third. SaveExFile turns the main module's data-exchange settings into ports
 * and blocks, padding each port up to its connection count. Exceptions raised inside either
 * method's try block come back as a MyResult failure carrying the exception text.
 */
#pragma warning disable IDE0060 // 移除未使用的參數
using System;
using System.Linq;
using Obledex.PLC.Common.Interface.ProjectConverter;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Protocol.HWCONFIG.Ddf;
using Obledex.PLC.Language;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.Network.ProjectConverter.HWCONFIG;
using Obledex.PLC.ProjectFile.V0003;
using StringExtension = Obledex.PLC.Common.Utility.Extension.StringExtension;

namespace Obledex.PLC.Network.Structure
{
    partial class NodeInfo_AH : NodeInfoBase
    {
        #region From node info

        /// <summary>
        /// Fills an HwDlhwInfo from the racks and writes it to path. Only the AH series is
        /// accepted; any other series returns WrongCpuValue before any work is done.
        /// </summary>
        public override MyResult<bool> SaveDlhwFile(string path)
        {
            var hwMainModule = GetMainModuleBase();

            var productSeries = hwMainModule.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries;
            if (productSeries != DeviceType.AH)
            {
                return MyResult<bool>.Failure(Message.WrongCpuValue);
            }

            // ModuleCode is read as a hex string. This parse sits outside the try block, so a
            // malformed code throws to the caller instead of becoming a failure result.
            var machineCode = ushort.Parse(hwMainModule.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.MachineCode.ModuleCode, System.Globalization.NumberStyles.HexNumber);
            var deviceType = DdfMappingTable.GetDeviceType(productSeries, machineCode);
            var hwInfo = new HwDlhwInfo
            {
                DeviceType = deviceType,
                AhSeriesInfo = AhPacketHWCONFIGDownload()
            };

            try
            {
                //0 is main rack
                var rackIdList = GetAllRackId();

                foreach (var rackId in rackIdList)
                {
                    GetEntityRackByRackId(rackId);
                    var hwModuleBaseList = GetAllModulebaseByRackId(rackId);
                    foreach (var hwModuleBase in hwModuleBaseList)
                    {
                        // Power supplies contribute no module block; every other module does, when
                        // GetModuleBlock returns one.
                        if (hwModuleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.Power)
                        {
                            continue;
                        }
                        var moduleBlock = GetModuleBlock(hwModuleBase);
                        if (moduleBlock != null) { hwInfo.ModuleBlockList.Add(moduleBlock); }
                    }
                }

                hwInfo.HW_Check = "OBLEDEX-IABG";
                // deviceIndex runs across all racks and yields the 1-based Device.Number.
                // rackIndex is the position in rackIdList, not the rack id itself.
                uint deviceIndex = 0;
                var rackIndex = 0;
                foreach (var rackId in rackIdList)
                {
                    var entityRack = GetEntityRackByRackId(rackId);
                    var hwModuleBaseList = entityRack.GetModuleBaseList();
                    // slotIndex is advanced only by power entries here. It exists so that only the
                    // first power module of each rack is recorded.
                    uint slotIndex = 1;

                    foreach (var hwModuleBase in hwModuleBaseList)
                    {
                        var deviceInfo = new Device();

                        if (hwModuleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.Power)
                        {
                            if (slotIndex > 1) continue;
                            // On power entries, MainModulePosition is the marker the rack pass
                            // later searches for (RackNo == rackIndex) to fill the power field.
                            deviceInfo.PositionSide = ModulePosition.MainModulePosition;
                            deviceInfo.RackNo = Convert.ToUInt16(rackIndex);
                            deviceInfo.SlotIndex = Convert.ToUInt16(0);
                            deviceInfo.ModuleName = "AHPS05-5A";

                            // With an AhXxEmc main module, the id is taken from the last seven
                            // characters of the power module's ProdCode, read as hex. A ProdCode
                            // shorter than seven characters throws inside Substring and ends in a
                            // failure result. A blank tail leaves ModuleId at its default.
                            if (hwMainModule.FieldBus.HardwareConfiguration is AhXxEmc)
                            {
                                var prodCode = hwModuleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode;
                                var productCode = prodCode.Substring(prodCode.Length - 7, 7);
                                if (!string.IsNullOrWhiteSpace(productCode)) deviceInfo.ModuleId = Convert.ToInt32("0x" + productCode, 16);
                            }
                            else
                            {
                                deviceInfo.ModuleId = 1;
                            }

                            deviceInfo.ModuleVersion = 0;
                            // Labels are 1-based by rack position, e.g. rackIndex 0 gives PWR_1.
                            deviceInfo.ModuleLabel = $@"PWR_{rackIndex + 1}";
                            deviceInfo.SyncId = 0;
                            slotIndex++;
                        }
                        else
                        {
                            // The main module, and any group master, is recorded once as the
                            // Battery-position entry at rack 0, slot 1. Matching modules on later
                            // racks are skipped.
                            if (hwModuleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.MainModule || hwModuleBase.IsGroupMaster)
                            {
                                if (rackIndex != 0) continue;
                                deviceInfo.PositionSide = ModulePosition.Battery;
                                deviceInfo.RackNo = Convert.ToUInt16(0);
                                deviceInfo.SlotIndex = Convert.ToUInt16(1);
                                deviceInfo.ModuleLabel = hwModuleBase.FieldBus.HardwareConfiguration.ProductInfo.GetModuleLabelName();
                            }
                            else
                            {
                                // rackNumber from GetModuleLocation is used only to pick the slot
                                // offset. RackNo still comes from the list position.
                                GetModuleLocation(hwModuleBase, out int rackNumber, out int slotNumber);
                                deviceInfo.PositionSide = ModulePosition.ExModulePositionOnSameRackWithM;
                                deviceInfo.RackNo = Convert.ToUInt16(rackIndex);
                                // Example: slotNumber 3 gives SlotIndex 4 when rackNumber is 1,
                                // otherwise 3. In both cases the label on rack position 0 is
                                // Dev1_2.
                                deviceInfo.SlotIndex = rackNumber == 1 ? (ushort)(slotNumber + 1) : (ushort)slotNumber;
                                deviceInfo.ModuleLabel = $@"Dev{rackIndex + 1}_{slotNumber - 1}";
                            }

                            deviceInfo.ModuleName = hwModuleBase.FieldBus.HardwareConfiguration.ProductInfo.Name;

                            var prodCode = hwModuleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode;
                            var productCode = prodCode.Substring(prodCode.Length - 7, 7);
                            // Same rule as for power modules: the last seven ProdCode characters,
                            // parsed as hex, become the module id.
                            if (!string.IsNullOrWhiteSpace(productCode)) deviceInfo.ModuleId = Convert.ToInt32("0x" + productCode, 16);

                            deviceInfo.ModuleVersion = (int)DataConvert.GetDdfVersionFromString(hwModuleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion);
                            deviceInfo.SyncId = (uint)hwModuleBase.SyncId.Value;
                        }

                        // Skipped modules (the continue branches) do not advance deviceIndex, so
                        // numbers stay consecutive over recorded entries only.
                        deviceInfo.Number = deviceIndex + 1;
                        deviceInfo.InputDataType = hwModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType;
                        deviceInfo.InputAddress = hwModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue;
                        // WordCountFillSize is narrowed to ushort, so values above 65535 wrap.
                        deviceInfo.InputLength = (ushort)hwModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize;
                        deviceInfo.OutputDataType = hwModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType;
                        deviceInfo.OutputAddress = hwModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue;
                        deviceInfo.OutputLength = (ushort)hwModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize;
                        var comment = hwModuleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment;
                        // Commas are turned into dots because device comments are later joined
                        // into comma-separated rack fields. A comma inside a comment would shift
                        // every following field.
                        deviceInfo.Comment = comment == null ? string.Empty : comment.Replace(",", ".");

                        hwInfo.DeviceList.Add(deviceInfo);
                        deviceIndex++;
                    }

                    rackIndex++;
                }

                // rackId_t and rackInfo_t collect one comma-separated value per rack. They become
                // hwInfo.RackId and hwInfo.RackInfo.
                string rackId_t = string.Empty, rackInfo_t = string.Empty;
                rackIndex = 0;
                foreach (var rackId in rackIdList)
                {
                    var entityRack = GetEntityRackByRackId(rackId);
                    var rack = new Rack
                    {
                        Number = Convert.ToUInt16(rackIndex + 1)
                    };

                    // The first rack in the list uses the main-rack code. All later racks use the
                    // extension-rack code. Both are hex strings turned into ushort, then appended
                    // in decimal.
                    if (rackIndex == 0)
                    {
                        rack.RackId = entityRack.DdfInfo.UserDefine.MachineCode.MainRackCode.ConvertHexStringToUInt16();
                    }
                    else
                    {
                        rack.RackId = entityRack.DdfInfo.UserDefine.MachineCode.ExtensionRackCode.ConvertHexStringToUInt16();
                    }
                    if (!string.IsNullOrEmpty(rackId_t)) rackId_t += ",";
                    rackId_t += rack.RackId;
                    // Every field appended to AbbrName and Comment ends with a comma, so both
                    // strings end in a trailing comma and line up field for field.
                    rack.AbbrName = $@"BP_{rackIndex + 1}" + ",";
                    rack.Comment = string.Empty;


                    // If no power entry was recorded for this rack, the default PWR_n label and an
                    // empty comment field keep the field positions intact.
                    var powerSupplyDevice = hwInfo.DeviceList.FirstOrDefault(x => x.RackNo == rackIndex && x.PositionSide == ModulePosition.MainModulePosition);
                    if (powerSupplyDevice == null)
                    {
                        rack.AbbrName += $@"PWR_{rackIndex + 1}" + ",";
                        rack.Comment += ",";
                    }
                    else
                    {
                        rack.AbbrName += powerSupplyDevice.ModuleLabel + ",";
                        rack.Comment += powerSupplyDevice.Comment + ",";
                    }
                    // Only the first rack carries a field for the main-module (Battery) entry,
                    // which is placed right after the power field.
                    if (rackIndex == 0)
                    {
                        var dummyBatteryDevice = hwInfo.DeviceList.FirstOrDefault(x => x.RackNo == rackIndex && x.PositionSide == ModulePosition.Battery);
                        if (dummyBatteryDevice == null)
                        {
                            rack.AbbrName += ",";
                            rack.Comment += ",";
                        }
                        else
                        {
                            rack.AbbrName += dummyBatteryDevice.ModuleLabel + ",";
                            rack.Comment += dummyBatteryDevice.Comment + ",";
                        }
                    }
                    // Slot numbering for the lookup starts at 2 on the first rack, because slot 1
                    // there belongs to the Battery entry, and at 1 on other racks.
                    var slotIndex = rackIndex == 0 ? (ushort)2 : (ushort)1;
                    ushort count = 0;
                    foreach (var slot in entityRack.SlotInfoList)
                    {
                        // Only slots that accept neither a power supply nor a main module are
                        // listed. Each such slot adds one field and one to count, whether it is
                        // empty or not.
                        if (!slot.SupportModuleTypeList.Any(x => x == DetailModuleType.Power))
                        {
                            if (!slot.SupportModuleTypeList.Any(x => x == DetailModuleType.MainModule))
                            {
                                if (slot.ModuleInfo == null)
                                {
                                    rack.AbbrName += ",";
                                    rack.Comment += ",";
                                }
                                else
                                {
                                    // An occupied slot with no matching Device entry still gets an
                                    // empty field, so later fields stay aligned.
                                    var moduleDevice = hwInfo.DeviceList.FirstOrDefault(x => x.RackNo == rackIndex && x.SlotIndex == slotIndex && x.PositionSide == ModulePosition.ExModulePositionOnSameRackWithM);
                                    if (moduleDevice == null)
                                    {
                                        rack.AbbrName += ",";
                                        rack.Comment += ",";
                                    }
                                    else
                                    {
                                        rack.AbbrName += moduleDevice.ModuleLabel + ",";
                                        rack.Comment += moduleDevice.Comment + ",";
                                    }
                                }
                                count++;
                                slotIndex++;
                            }
                        }
                    }
                    // Example: two racks with 4 and 8 listed slots give rackInfo_t "4,8", and
                    // rackId_t holds the two rack codes in the same order.
                    if (!string.IsNullOrEmpty(rackInfo_t)) rackInfo_t += ",";
                    rackInfo_t += count;

                    hwInfo.RackList.Add(rack);
                    rackIndex++;
                }

                // AhCpu5x0Base and AhCpu5x1Base main modules add one extra trailing separator to
                // both rack strings.
                if (hwMainModule.FieldBus.HardwareConfiguration is AhCpu5x0Base || hwMainModule.FieldBus.HardwareConfiguration is AhCpu5x1Base)
                {
                    rackId_t += ",";
                    rackInfo_t += ",";
                }

                hwInfo.RackId = rackId_t;
                hwInfo.RackInfo = rackInfo_t;
                hwInfo.RackInst = hwInfo.RackList.Count();

                var tmpValue = 0;
                foreach (var rackId in rackIdList)
                {
                    var entityRack = GetEntityRackByRackId(rackId);
                    // NIOCount counts I/O extension modules on every rack, leaving out AhXxScm
                    // modules.
                    tmpValue += entityRack.GetModuleBaseList().Where(x => x.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType
                        == DetailModuleType.IoExtensionModule && !(x.FieldBus.HardwareConfiguration is Obledex.PLC.Network.DeviceBase.AhXxScm)).Count();
                }
                hwInfo.NIOCount = tmpValue;
                hwInfo.FileVersion = 3;
                // OnlineCode is the I/O table code as uppercase hex without a prefix, e.g. 255
                // becomes "FF".
                hwInfo.OnlineCode = hwInfo.AhSeriesInfo.IOTableCode.ToString("X");
                // Max throws on an empty DeviceList, which the catch below turns into a failure
                // result.
                hwInfo.SynchId = hwInfo.DeviceList.Max(x => (int)x.SyncId);

                if (!string.IsNullOrWhiteSpace(Remark))
                {
                    // Remark is split into lines. Stray '\r' is removed so CRLF and LF text give
                    // the same lines. Example: "A\r\nB\r\n" splits into "A\r", "B\r" and "", and
                    // only "A" and "B" are kept.
                    var rts = Remark.Split('\n').ToList();

                    for (var i = 0; i < rts.Count; i++)
                    {
                        var rt = rts[i].Replace("\r", string.Empty);
                        // Only a blank last line is dropped, which is the empty piece left by a
                        // trailing newline. Blank lines in the middle are kept.
                        if (i == rts.Count - 1)
                        {
                            if (string.IsNullOrWhiteSpace(rt))
                            {
                                break;
                            }
                        }

                        hwInfo.SysCommentList.Add(rt);
                    }
                }

                hwInfo.IsFromDUP = false;
                hwInfo.CPUVersion = 0;
                hwInfo.OnlineCodeForDup = 0;
                hwInfo.DDFVersion = 0;
            }
            catch (Exception ex)
            {
                // Any exception from the passes above, such as a short ProdCode, becomes a failure
                // whose message is the full exception text.
                return MyResult<bool>.Failure(ex.ToString());
            }

            // Returns the writer's own result, so a failure while writing the file also reaches
            // the caller.
            return HwConfigConverter.SaveHwDlhw(hwInfo, path);
        }

        /// <summary>
        /// Writes the data-exchange settings of the main module to path. An AhCpu5x0Base main
        /// module returns success without writing anything.
        /// </summary>
        public override MyResult<bool> SaveExFile(string path)
        {
            var hwMainModule = GetMainModuleBase();
            if (hwMainModule.FieldBus.HardwareConfiguration is AhCpu5x0Base)
            {
                return MyResult<bool>.OK(true);
            }
            var productSeries = hwMainModule.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries;

            if (productSeries != DeviceType.AH)
            {
                return MyResult<bool>.Failure(Message.WrongCpuValue);
            }

            // The file-level DeviceType is the product series (AH here). The machine-code mapping
            // below is used only for function codes.
            var exInfo = new HwExInfo
            {
                DeviceType = productSeries
            };

            try
            {
                var machineCode = ushort.Parse(hwMainModule.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.MachineCode.ModuleCode, System.Globalization.NumberStyles.HexNumber);
                var deviceType = DdfMappingTable.GetDeviceType(productSeries, machineCode);
                var prodCode = hwMainModule.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode;
                // MasterDeviceType is the last seven ProdCode characters read as hex and stored as
                // a decimal string, e.g. a tail of 00000FF gives "255".
                exInfo.MasterDeviceType = Convert.ToInt32("0x" + prodCode.Substring(prodCode.Length - 7, 7),16).ToString();
                // Ports are emitted in ascending Id order. Entries whose Id has no match in
                // GetDataExchangeMenu are dropped. An Id above 255 makes Convert.ToByte throw,
                // which ends in a failure result.
                foreach (var ddfDataExchange in hwMainModule.FieldBus.HardwareConfiguration.DataExchangeBehavior.DdfDataExchangeList.OrderBy(x => x.Id))
                {
                    if (!hwMainModule.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu()
                        .FirstOrDefault(x => x.Id == Convert.ToByte(ddfDataExchange.Id)).IsNull())
                    {
                        // Port Index is the 1-based form of the Id, e.g. Id 0 becomes port 1.
                        var hwExPortInfo = new HwExPortInfo
                        {
                            Index = (ushort)(ddfDataExchange.Id + 1),
                            ProtocolType = hwMainModule.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu()
                                .FirstOrDefault(x => x.Id == Convert.ToByte(ddfDataExchange.Id)).DataExchange.ProtocolType,
                            Mode = ddfDataExchange.DataExchangeMode,
                            IsAutoScan = ddfDataExchange.AutoScanFirstTime,
                        };

                        foreach (var ddfDataExchangeInfo in ddfDataExchange.DdfDataExchangeInfoList)
                        {
                            var hwExBlockInfo = new HwExBlockInfo
                            {
                                Enabled = ddfDataExchangeInfo.IsEnabled,
                                StationAddr = ddfDataExchangeInfo.SlaveAddress
                            };
                            // Only TCP/IP ports carry a remote address. IPAddress.Parse throws on
                            // a malformed string, which ends the whole export with a failure.
                            if (hwExPortInfo.ProtocolType == ProtocolType.TcpIp)
                                hwExBlockInfo.RemoteIp = System.Net.IPAddress.Parse(ddfDataExchangeInfo.IpAddress);

                            hwExBlockInfo.DeviceTypeCode = ddfDataExchangeInfo.RemoteDeviceType;
                            hwExBlockInfo.IntervalTime = ddfDataExchangeInfo.UpdateCycle;
                            hwExBlockInfo.Timeout = (ushort)ddfDataExchangeInfo.ConnectionTimeout;

                            // Each block needs one Read row and one Write row. If either is
                            // missing, FirstOrDefault yields null and the property reads below
                            // throw, so the export fails.
                            var dataExchangeInfoRow =
                                ddfDataExchangeInfo.Rows.FirstOrDefault(x => x.RowType == DataExchangeInfoRowTypeOptions.Read);
                            var writeInfoRow =
                                ddfDataExchangeInfo.Rows.FirstOrDefault(x => x.RowType == DataExchangeInfoRowTypeOptions.Write);

                            var remoteStartAddressInfoSoureType = dataExchangeInfoRow.RemoteStartAddressType;
                            var remoteStartAddressInfoTargetType = writeInfoRow.RemoteStartAddressType;

                            //input
                            hwExBlockInfo.InAddress = dataExchangeInfoRow.LocalStartAddressInteger;
                            hwExBlockInfo.OutAddress = writeInfoRow.LocalStartAddressInteger;

                            // The combined address type is only computed when the remote device is
                            // AH. Every other remote type writes 0.
                            if (ddfDataExchangeInfo.RemoteDeviceType == DeviceType.AH)
                            {
                                hwExBlockInfo.AddrType = (ushort)DdfMappingTable.GetAddressTypeByRemoteDeviceType(
                                    remoteStartAddressInfoSoureType, remoteStartAddressInfoTargetType);
                            }
                            else
                            {
                                hwExBlockInfo.AddrType = 0x0;
                            }

                            uint readAddress = 0;
                            // GetTotalAddress combines the address type, integer part and
                            // decimal-point part into one address through its ref argument. The
                            // function code is then chosen from that address together with the row
                            // type and quantity.
                            DdfMappingTable.GetTotalAddress(ddfDataExchangeInfo.RemoteDeviceType, remoteStartAddressInfoSoureType,
                                dataExchangeInfoRow.RemoteStartAddressInteger, dataExchangeInfoRow.RemoteStartAddressDecimalPoint, ref readAddress);
                            hwExBlockInfo.ReadAddress = readAddress;
                            hwExBlockInfo.ReadAmount = dataExchangeInfoRow.Quantity;
                            hwExBlockInfo.ReadFunctionCode = DdfMappingTable.GetFunctionCode(ddfDataExchangeInfo.IsSupportReadWriteSynchronization,
                                deviceType,
                                ddfDataExchangeInfo.RemoteDeviceType, dataExchangeInfoRow.RemoteStartAddressType, dataExchangeInfoRow.RowType, hwExBlockInfo.ReadAddress, dataExchangeInfoRow.RemoteStartAddressInteger,
                                (uint)dataExchangeInfoRow.Quantity);

                            uint writeAddress = 0;
                            DdfMappingTable.GetTotalAddress(ddfDataExchangeInfo.RemoteDeviceType, remoteStartAddressInfoTargetType,
                                writeInfoRow.RemoteStartAddressInteger, writeInfoRow.RemoteStartAddressDecimalPoint, ref writeAddress);
                            hwExBlockInfo.WriteAddress = writeAddress;
                            hwExBlockInfo.WriteAmount = writeInfoRow.Quantity;
                            hwExBlockInfo.WriteFunctionCode = DdfMappingTable.GetFunctionCode(ddfDataExchangeInfo.IsSupportReadWriteSynchronization,
                                deviceType,
                                ddfDataExchangeInfo.RemoteDeviceType, writeInfoRow.RemoteStartAddressType, writeInfoRow.RowType, hwExBlockInfo.WriteAddress, writeInfoRow.RemoteStartAddressInteger,
                                (uint)writeInfoRow.Quantity);

                            hwExPortInfo.BlockList.Add(hwExBlockInfo);
                        }

                        // connections is the slot count that the menu entry declares for this
                        // port.
                        var connections = Convert.ToUInt16(hwMainModule.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu()
                            .FirstOrDefault(x => x.Id == Convert.ToByte(ddfDataExchange.Id)).DataExchange.Connections);
                        // Short ports are padded with disabled, zeroed blocks so each port carries
                        // exactly connections blocks. Example: 3 configured blocks and 8
                        // connections add 5 placeholders. A port that already has connections or
                        // more blocks is left as is.
                        if (hwExPortInfo.BlockList.Count < connections)
                        {
                            for (ushort i = (ushort)hwExPortInfo.BlockList.Count; i < connections; i++)
                            {
                                var hwExBlockInfo = new HwExBlockInfo
                                {
                                    Enabled = false,
                                    StationAddr = 0
                                };
                                if (hwExPortInfo.ProtocolType == ProtocolType.TcpIp)
                                    hwExBlockInfo.RemoteIp = System.Net.IPAddress.Parse("0.0.0.0");

                                // Placeholders still need a device type code, and GX_Developer is
                                // the one written for them.
                                hwExBlockInfo.DeviceTypeCode = DeviceType.GX_Developer;
                                hwExBlockInfo.IntervalTime = 0;
                                hwExBlockInfo.Timeout = 0;

                                hwExBlockInfo.AddrType = 0x0;

                                hwExBlockInfo.InAddress = 0;
                                hwExBlockInfo.OutAddress = 0;

                                hwExBlockInfo.ReadAddress = 0;
                                hwExBlockInfo.ReadAmount = 0;
                                hwExBlockInfo.ReadFunctionCode = 0x0;

                                hwExBlockInfo.WriteAddress = 0;
                                hwExBlockInfo.WriteAmount = 0;
                                hwExBlockInfo.WriteFunctionCode = 0x0;

                                hwExPortInfo.BlockList.Add(hwExBlockInfo);
                            }
                        }
                        exInfo.PortList.Add(hwExPortInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                return MyResult<bool>.Failure(ex.ToString());
            }

            // Returns the writer's own result, so a failure while writing the file also reaches
            // the caller.
            return HwConfigConverter.SaveHwEx(exInfo, path);
        }

        #endregion
    }
}
