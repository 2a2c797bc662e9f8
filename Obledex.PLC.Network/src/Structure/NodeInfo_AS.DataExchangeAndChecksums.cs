/*
 * Builds the AS-series node's data exchange tables and the checksum values for its configuration.
 * CreateDataExchangeList turns each matched data exchange table of a module into an AsDataExchange
 * and pads it with empty connections up to the configured connection count. It then serializes the
 * result through CreateDataExchangeByteArray and stores an LRC over the swapped bytes.
 * CalculateAllModuleCheckSum runs a CRC over the per-slot configuration checksums, and
 * CalculateIOTableCode adds up a position-weighted code over the node's modules plus the enable
 * bitmask that GetModuleConfigurationEnable produces. GetProjectIoLinkMaster copies IO-Link device
 * settings into project-file objects.
 */
using Obledex.PLC.Common.Communication.Protocol.AS;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Protocol.HWCONFIG.Ddf;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.ProjectFile.V0003;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using MoreLinq;

namespace Obledex.PLC.Network.Structure
{
    internal partial class NodeInfo_AS : NodeInfoBase
    {
        #region Init

        /// <summary>
        /// Produces one AsDataExchange for each data exchange table that has a menu entry with the
        /// same byte id; tables without one are skipped. Protocol type, connection count and begin
        /// address come from the menu entry, and the remaining header fields come from the table
        /// itself.
        /// </summary>
        private List<AsDataExchange> CreateDataExchangeList(ModuleBase moduleBase)
        {
            List<AsDataExchange> asDataExchangeList = new List<AsDataExchange>();

            foreach (var dataExchangeTable in moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.DdfDataExchangeList)
            {
                var asDataExchange = new AsDataExchange();

                // The table id goes through Convert.ToByte before it is compared, so an id outside
                // 0 to 255 throws OverflowException here rather than failing to match.
                var ddfMenu = moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().FirstOrDefault(x => x.Id == Convert.ToByte(dataExchangeTable.Id));

                if (ddfMenu != null)
                {
                    asDataExchange.ProtocolType = moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().FirstOrDefault(x => x.Id == Convert.ToByte(dataExchangeTable.Id)).DataExchange.ProtocolType;
                    asDataExchange.Id = Convert.ToByte(dataExchangeTable.Id);
                    asDataExchange.Name = dataExchangeTable.Name;
                    asDataExchange.OpMode = (byte)dataExchangeTable.DataExchangeMode;
                    asDataExchange.AutoScanEnable = Convert.ToByte(dataExchangeTable.AutoScanFirstTime);
                    asDataExchange.Connections = Convert.ToUInt16(moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().FirstOrDefault(x => x.Id == Convert.ToByte(dataExchangeTable.Id)).DataExchange.Connections);
                    asDataExchange.BeginAddress = ddfMenu.DataExchange.Address.ConvertHexStringToUInt32();

                    // Each configured connection becomes one item, in list order; padding items
                    // are appended only after this loop.
                    foreach (IDdfDataExchangeInfo dataExchangeInfoTable in dataExchangeTable.DdfDataExchangeInfoList)
                    {
                        var info = new AsDataExchangeItem()
                        {
                            Enabled = dataExchangeInfoTable.IsEnabled ? (ushort)1 : (ushort)0,
                            StationId = (ushort)dataExchangeInfoTable.SlaveAddress,
                        };

                        // RemoteIp is filled only for Ethernet, which matches the serializer,
                        // since that is the only place where an IP field is written.
                        if (asDataExchange.ProtocolType == ProtocolType.Ethernet)
                        {
                            info.RemoteIp = dataExchangeInfoTable.IpAddress.IpStringToByteArray(ByteOrder.BigEndian);
                        }

                        info.RemoteDeviceType = DdfMappingTable.GetRemoteDeviceTypeByteArrayByEnum(dataExchangeInfoTable.RemoteDeviceType);
                        info.RequestPacketInterval = (ushort)dataExchangeInfoTable.UpdateCycle;
                        info.Timeout = (ushort)dataExchangeInfoTable.ConnectionTimeout;

                        // Every info table needs both a Read row and a Write row. If either is
                        // missing, FirstOrDefault returns null and the property reads just below
                        // throw NullReferenceException.
                        IDdfDataExchangeInfoRow readDataExchangeRow = dataExchangeInfoTable.Rows.FirstOrDefault(x => x.RowType == DataExchangeInfoRowTypeOptions.Read);
                        IDdfDataExchangeInfoRow writeDataExchangeRow = dataExchangeInfoTable.Rows.FirstOrDefault(x => x.RowType == DataExchangeInfoRowTypeOptions.Write);

                        RegisterType readType = readDataExchangeRow.RemoteStartAddressType;
                        RegisterType writeType = writeDataExchangeRow.RemoteStartAddressType;

                        // Only SDO remote devices get an address type computed from the read and
                        // write register types; every other device type sends 0.
                        if (dataExchangeInfoTable.RemoteDeviceType == DeviceType.SDO)
                        {
                            info.AddressType = DdfMappingTable.GetAddressTypeByRemoteDeviceType(readType, writeType);
                        }
                        else
                        {
                            info.AddressType = 0;
                        }

                        // On the main module the local start addresses are sent as they are. On
                        // other modules they are rebased against the input range of the function
                        // card slot that owns the physical port carrying this table.
                        if (moduleBase.IsMainModule)
                        {
                            info.InAddress = readDataExchangeRow.LocalStartAddressInteger;
                            info.OutAddress = writeDataExchangeRow.LocalStartAddressInteger;
                        }
                        else
                        {
                            // Finds the physical port whose data exchange list contains this
                            // table's id, then the function card slot bound to that port.
                            var isEthernetPhysicalPort = moduleBase.FieldBus.HardwareConfiguration.GetPhysicalPorts().FirstOrDefault(x => x.DataExchangeList.Any(y => y.Id == dataExchangeTable.Id));
                            var functionCardSlot = (moduleBase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.FunctionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == isEthernetPhysicalPort.Id);

                            // Connections on the Ethernet1 port use offsets 0 for input and 256
                            // for output, and the other port uses 512 and 768. For example, with
                            // InputStartValue 1000 and a read row starting at 1010, InAddress is
                            // 10 on Ethernet1 and 522 otherwise. A write row starting at
                            // InputStartValue + INPUT_LENGTH + 4 gives 260 or 772.
                            if (functionCardSlot.PhysicalPortId == (moduleBase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.Ethernet1))
                            {
                                info.InAddress = readDataExchangeRow.LocalStartAddressInteger - functionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue;
                                info.OutAddress = writeDataExchangeRow.LocalStartAddressInteger - (functionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue
                                                                  + FunctionCardDeviceRange.INPUT_LENGTH) + 256;
                            }
                            else
                            {
                                info.InAddress = readDataExchangeRow.LocalStartAddressInteger - functionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue + 512;
                                info.OutAddress = writeDataExchangeRow.LocalStartAddressInteger - (functionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue
                                                                  + FunctionCardDeviceRange.INPUT_LENGTH) + 768;
                            }
                        }

                        // GetTotalAddress writes its result through the ref argument, combining
                        // the register type with the integer and decimal parts of the remote start
                        // address.
                        uint totalAddress = default;
                        DdfMappingTable.GetTotalAddress(dataExchangeInfoTable.RemoteDeviceType, readType, readDataExchangeRow.RemoteStartAddressInteger, readDataExchangeRow.RemoteStartAddressDecimalPoint, ref totalAddress);

                        info.ReadAddress = totalAddress;
                        info.ReadQuantity = readDataExchangeRow.Quantity;
                        // The function code depends on read/write synchronization support, RTC as
                        // the local device type, the remote device and register types, the row
                        // direction, the computed address and the quantity. The write side below
                        // uses the same inputs from the write row.
                        info.ReadFunctionCode = DdfMappingTable.GetFunctionCode(dataExchangeInfoTable.IsSupportReadWriteSynchronization, DeviceType.RTC, dataExchangeInfoTable.RemoteDeviceType, readDataExchangeRow.RemoteStartAddressType, readDataExchangeRow.RowType, info.ReadAddress, readDataExchangeRow.RemoteStartAddressInteger, (uint)readDataExchangeRow.Quantity);

                        uint totalAddress2 = default;
                        DdfMappingTable.GetTotalAddress(dataExchangeInfoTable.RemoteDeviceType, writeType, writeDataExchangeRow.RemoteStartAddressInteger, writeDataExchangeRow.RemoteStartAddressDecimalPoint, ref totalAddress2);

                        info.WriteAddress = totalAddress2;
                        info.WriteQuantity = writeDataExchangeRow.Quantity;
                        info.WriteFunctionCode = DdfMappingTable.GetFunctionCode(dataExchangeInfoTable.IsSupportReadWriteSynchronization, DeviceType.RTC, dataExchangeInfoTable.RemoteDeviceType, writeDataExchangeRow.RemoteStartAddressType, writeDataExchangeRow.RowType, info.WriteAddress, writeDataExchangeRow.RemoteStartAddressInteger, (uint)writeDataExchangeRow.Quantity);

                        asDataExchange.DataExchangeItemList.Add(info);
                    }

                    // Both branches pad the item list with Connections minus the number of
                    // configured entries. For example, 8 connections with 3 configured entries add
                    // 5 default items, so the list holds 8. The serializer depends on this count
                    // because it indexes items 0 to Connections - 1.
                    if (asDataExchange.Name.Contains("FEN02", System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        asDataExchange.DataExchangeItemList.AddRange(CreateDefaultConnection(asDataExchange.ProtocolType, asDataExchange.Connections - dataExchangeTable.DdfDataExchangeInfoList.Count, true));
                    }
                    else
                    {
                        asDataExchange.DataExchangeItemList.AddRange(CreateDefaultConnection(asDataExchange.ProtocolType, asDataExchange.Connections - dataExchangeTable.DdfDataExchangeInfoList.Count, false));
                    }
                    // The checksum is taken only after padding, because the serialized bytes
                    // include every connection slot. The byte array is passed through
                    // ByteArraySwap before the LRC is calculated.
                    asDataExchange.Checksum = DataConvert.CalculateLRCCheckSum(this.CreateDataExchangeByteArray(asDataExchange).ByteArraySwap());
                    asDataExchangeList.Add(asDataExchange);
                }
            }

            return asDataExchangeList;
        }

        /// <summary>
        /// Returns defaultConnection new items with default field values. A zero or negative count
        /// leaves the loop unentered and returns an empty list.
        /// </summary>
        private List<AsDataExchangeItem> CreateDefaultConnection(ProtocolType protocolType, int defaultConnection, bool isFEN02)
        {
            List<AsDataExchangeItem> asDataExchangeItemList = new List<AsDataExchangeItem>();

            for (var c = 0; c < defaultConnection; c++)
            {
                AsDataExchangeItem asDataExchangeItem = new AsDataExchangeItem();
                asDataExchangeItemList.Add(asDataExchangeItem);
            }

            return asDataExchangeItemList;
        }

        /// <summary>
        /// Writes a fixed-layout record for each connection, followed by the table's trailing
        /// fields. BinaryWriter writes little-endian, so the ReverseBytes calls on multi-byte
        /// values put them on the stream most-significant byte first.
        /// </summary>
        private byte[] CreateDataExchangeByteArray(AsDataExchange asDataExchange)
        {
            bool isEthernet = asDataExchange.ProtocolType == ProtocolType.Ethernet;

            using (MemoryStream memoryStream = new MemoryStream())
            using (BinaryWriter binWriter = new BinaryWriter(memoryStream))
            {
                // The loop runs to Connections rather than to the list length. The item list must
                // therefore hold at least Connections items, or the indexer throws
                // ArgumentOutOfRangeException.
                for (int i = 0; i < asDataExchange.Connections; i++)
                {
                    var info = asDataExchange.DataExchangeItemList[i];
                    binWriter.Write(info.Enabled.ReverseBytes());
                    binWriter.Write(info.StationId.ReverseBytes());
                    // Ethernet records carry the remote IP bytes and serial records do not, so the
                    // record length depends on the protocol type.
                    if (isEthernet)
                    {
                        binWriter.Write(info.RemoteIp);
                    }
                    binWriter.Write(info.RemoteDeviceType);
                    binWriter.Write(info.RemoteDeviceFirmwareVersion);
                    binWriter.Write(info.Reserved1.ReverseBytes());
                    binWriter.Write(info.Reserved2);
                    binWriter.Write(info.AddressType);
                    // On the stream, the output and write addresses come before the input and read
                    // addresses, and write quantity and function code come before the read ones.
                    // This order is the record layout and differs from the order in which the
                    // fields were filled.
                    binWriter.Write(info.OutAddress.ReverseBytes());
                    binWriter.Write(info.WriteAddress.ReverseBytes());
                    binWriter.Write(info.InAddress.ReverseBytes());
                    binWriter.Write(info.ReadAddress.ReverseBytes());
                    binWriter.Write(info.WriteQuantity.ReverseBytes());
                    binWriter.Write(info.ReadQuantity.ReverseBytes());
                    binWriter.Write(info.WriteFunctionCode.ReverseBytes());
                    binWriter.Write(info.ReadFunctionCode.ReverseBytes());
                    binWriter.Write(info.RequestPacketInterval.ReverseBytes());
                    binWriter.Write(info.Timeout.ReverseBytes());
                }

                // After the connection records come the operating mode and one trailing field:
                // Reserved for Ethernet, AutoScanEnable otherwise.
                binWriter.Write(asDataExchange.OpMode);
                if (isEthernet)
                {
                    binWriter.Write(asDataExchange.Reserved);
                }
                else
                {
                    binWriter.Write(asDataExchange.AutoScanEnable);
                }

                return memoryStream.ToArray();
            }
        }

        #endregion Init

        #region Checksum

        /// <summary>
        /// Collects each slot's ConfigDataChecksum in rack order and then slot order, reversing the
        /// bytes of each, and flattens the words to bytes for the CRC. Changing the iteration order
        /// changes the result. The CRC value is cast down to ushort.
        /// </summary>
        private ushort CalculateAllModuleCheckSum(List<AsSeriesRackInfo> asSeriesRackInfos)
        {
            List<ushort> sumChecksumList = new List<ushort>();
            foreach (var rackInfo in asSeriesRackInfos)
            {
                foreach (var slotInfo in rackInfo.SlotInfoList)
                {
                    sumChecksumList.Add(slotInfo.ConfigDataChecksum.ReverseBytes());
                }
            }

            return (ushort)DataConvert.CalculateCRCCheckSum(DataConvert.ConvertWordListToByteList(sumChecksumList));
        }

        /// <summary>
        /// Reports no module enable data when the hardware configuration does not implement
        /// IModuleEnable, or when its power-on IO allocation mode is anything other than
        /// ArrivableMode. Otherwise it collects Enabled flags.
        /// </summary>
        private AsSeriesModuleEnable GetModuleConfigurationEnable(ModuleBase mainModuleBase, IEnumerable<Guid> rackList)
        {
            AsSeriesModuleEnable asSeriesModuleEnable = new AsSeriesModuleEnable();
            if (!(mainModuleBase.FieldBus.HardwareConfiguration is IModuleEnable))
            {
                asSeriesModuleEnable.HasModuleConfiguationEnable = false;
                return asSeriesModuleEnable;
            }

            if ((mainModuleBase.FieldBus.HardwareConfiguration as IModuleEnable).GetIoAllocationSettingWhenPowerOnMode() != IoAllocationSettingWhenPowerOnMode.ArrivableMode)
            {
                asSeriesModuleEnable.HasModuleConfiguationEnable = false;
                return asSeriesModuleEnable;
            }

            List<bool> moduleEnable = new List<bool>();
            foreach (var rackId in rackList)
            {
                // Only racks for which IsMainModuleRack returns true are scanned, taking modules
                // to the right. A module whose Enabled has no value adds no entry, so array
                // positions follow only the modules that do carry a flag.
                if (IsMainModuleRack(rackId))
                {
                    foreach (var moduleBase in GetModuleBaseListByDirection(rackId, AppendDirection.Right))
                    {
                        if (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Enabled.HasValue)
                        {
                            moduleEnable.Add(moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Enabled.Value);
                        }
                    }
                }
            }
            asSeriesModuleEnable.HasModuleConfiguationEnable = true;
            asSeriesModuleEnable.ModuleConfigurationEnable = moduleEnable.ToArray();

            return asSeriesModuleEnable;
        }

        /// <summary>
        /// Sums a code over every module found, in visiting order: the main module first, then
        /// occupied slots rack by rack. Each module's terms are multiplied by its 1-based visit
        /// number, so the same modules in a different order give a different code.
        /// </summary>
        private int CalculateIOTableCode(AsSeriesInfo asSeriesInfo)
        {
            int checksum = 0;
            int moduleCount = 1;

            // The local function shares checksum and moduleCount with the outer method.
            // moduleCount advances only when a module is found at the location, so missing
            // locations use up no weight.
            void CalculateIOTableCode(int BID, int SID)
            {
                var moduleBase = GetModuleByLocation(BID, SID);
                if (moduleBase == null)
                {
                    return;
                }

                DataType inputDataType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType;
                DataType outputDataType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType;
                ushort inputWordCountFillSize = (ushort)moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize;
                ushort outputWordCountFillSize = (ushort)moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize;

                // The location term is (BID - 1) + 1 when SID is 0, and (BID - 1) + SID + 1
                // otherwise. For example, BID 1, SID 0 gives 1, and BID 2, SID 3 gives 1 + 2 + 2 =
                // 5, each multiplied by the module weight.
                checksum += moduleCount * (BID - 1);
                if (SID == 0)
                {
                    checksum += moduleCount;
                }
                else
                {
                    checksum += moduleCount * 2;
                    checksum += moduleCount * (SID - 1);
                }

                var data = moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode;

                // The last seven characters of ProdCode are read as a hex number. A ProdCode
                // shorter than seven characters makes Substring throw ArgumentOutOfRangeException.
                checksum += moduleCount * data.Substring(data.Length - 7, 7).ConvertHexStringToInt32();
                checksum += moduleCount * (int)DataConvert.GetDdfVersionFromString(moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion);
                checksum += moduleCount * (int)inputDataType;
                checksum += moduleCount * (int)moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue;
                checksum += moduleCount * inputWordCountFillSize;
                checksum += moduleCount * (int)outputDataType;
                checksum += moduleCount * (int)moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue;
                checksum += moduleCount * outputWordCountFillSize;

                var order = 1;
                // Parameters are taken in Param_N order and each is weighted by both its 1-based
                // position and the module weight. For example, the second module's third parameter
                // with a value sum of 10 adds 2 * 3 * 10 = 60.
                foreach (var parameter in moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.OrderBy(x => x.Param_N))
                {
                    var sum = 0;

                    // A u8 value adds the sum of its hex bytes, and an fl64 value adds only its
                    // first eight hex characters read as an int. Any other type adds its whole hex
                    // string read as an int. In both int.Parse cases, an eight-digit value with
                    // the high bit set, such as FFFFFFFF, parses to a negative number (-1).
                    if (parameter.Type == "u8")
                    {
                        sum = parameter.Value.ConvertHexStringToBytes().Sum(x => x);
                    }
                    else if (parameter.Type == "fl64")
                    {
                        sum = int.Parse(new string(parameter.Value.Take(Math.Min(parameter.Value.Count(), 8)).ToArray()), System.Globalization.NumberStyles.HexNumber);
                    }
                    else
                    {
                        sum = int.Parse(parameter.Value, System.Globalization.NumberStyles.HexNumber);
                    }

                    checksum += moduleCount * order * sum;
                    order++;
                }

                // Modules that expose IO-Link information also add their IO-Link master's total
                // device checksum, multiplied by the module weight.
                if (moduleBase.FieldBus.HardwareConfiguration is IIoLinkInfo iIOLink)
                {
                    var ioLink = iIOLink.IoLinkMaster;
                    checksum += (int)(moduleCount * ioLink.TotalDeviceChecksum);
                }

                moduleCount++;
            }

            // The main module is visited first at BID 1, SID 0, so it always receives weight 1
            // when it exists.
            CalculateIOTableCode(1, 0);

            foreach (var rackInfo in asSeriesInfo.RackInfoList)
            {
                foreach (var slotInfo in rackInfo.SlotInfoList)
                {
                    // Slots whose configuration carries ModuleId 0 are skipped and do not consume
                    // a weight.
                    if (slotInfo.AsSlotConfigData.ModuleId != 0)
                    {
                        CalculateIOTableCode(rackInfo.BID, slotInfo.SID);
                    }
                }
            }

            // The enable flags are packed into one 32-bit value, with flag i setting bit i. For
            // example, [true, false, true] adds 5. More than 32 flags make Array.Copy throw
            // ArgumentException.
            if (asSeriesInfo.ModuleEnable.HasModuleConfiguationEnable)
            {
                var d = new bool[32];
                Array.Copy(asSeriesInfo.ModuleEnable.ModuleConfigurationEnable, 0, d, 0, asSeriesInfo.ModuleEnable.ModuleConfigurationEnable.Length);

                BitArray bitArray = new BitArray(d);
                Int32[] a = new Int32[1];
                bitArray.CopyTo(a, 0);

                checksum += a[0];
            }

            return checksum;
        }

        /// <summary>
        /// A null input yields an empty master. Otherwise every device is copied with its port
        /// index and settings. HasSensor becomes true only for devices that implement IIoddUnique,
        /// which also supply the ids, and the version is cast to a byte.
        /// </summary>
        private ProjectIoLinkMaster GetProjectIoLinkMaster(IIoLinkInfo ioLinkInfo)
        {
            if (ioLinkInfo == null)
            {
                return new ProjectIoLinkMaster();
            }

            ProjectIoLinkMaster projectIoLinkMaster = new ProjectIoLinkMaster();
            foreach (var device in ioLinkInfo.IoLinkMaster.DeviceList)
            {
                var projectIODevice = new ProjectIoLinkDevice(device.PortIndex)
                {
                    DeviceName = device.DeviceName,
                    OperatingMode = device.OperatingMode,
                    PortCycle = device.PortCycle,
                    InspectionLevel = device.InspectionLevel,
                    DataStorage = device.DataStorage,
                    CycleTimeUs = device.CycleTimeUs,
                    DiDoType = device.DIDOType,
                    HasSensor = false,
                    Guid = device.Guid,
                    Comment = device.Comment,
                };

                if (device is IIoddUnique uniqueDevice)
                {
                    projectIODevice.HasSensor = true;
                    projectIODevice.DeviceId = uniqueDevice.DeviceId;
                    projectIODevice.RevisionId = (byte)uniqueDevice.Version;
                    projectIODevice.ProductId = uniqueDevice.ProductId;
                    projectIODevice.VendorId = uniqueDevice.VendorId;
                }

                // Modified parameters are copied only for IOLinkDeviceIsKnown devices with a
                // non-empty list. The subindex is cast to a byte and the formatted value is stored
                // as its ToString text.
                if (device is IOLinkDeviceIsKnown iIOOffline && iIOOffline.ModifiedParameterList.Any())
                {
                    foreach (var parameter in iIOOffline.ModifiedParameterList)
                    {
                        ProjectIoLinkIoddParameter modifiedParameter = new ProjectIoLinkIoddParameter()
                        {
                            Index = parameter.Index,
                            SubIndex = (byte)parameter.Subindex,
                            Value = parameter.FormattedValue.ToString(),
                            IsProcessDataCondition = parameter.IsProcessDataConditionParameter,
                        };

                        projectIODevice.ModifiedParameterList.Add(modifiedParameter);
                    }
                }

                projectIoLinkMaster.IoLinkDevices.Add(projectIODevice);
            }
            return projectIoLinkMaster;
        }

        #endregion Checksum
    }
}
