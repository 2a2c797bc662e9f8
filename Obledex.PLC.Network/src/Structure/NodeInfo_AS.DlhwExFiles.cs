/*
 * Builds two AS-series hardware-configuration exports from the node's racks and modules.
 * SaveDlhwFile fills one HwDlhwInfo in passes: per-module parameter blocks, a numbered device
 * list, remark lines, and then binary packets. Each packet carries a trailing CRC and is stored as
 * uppercase hex, and the result goes to HwConfigConverter.SaveHwDlhw. SaveExFile writes one .ex
 * file for the main module plus one per qualifying As00Scm module. Both methods return OK without
 * writing anything when the main module is As00ScmFEN02, and return a failure when the CPU series
 * is not As00.
 */
using Obledex.PLC.Common.Communication.Protocol.AS;
using Obledex.PLC.Common.Interface;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Interface.ProjectConverter;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Communication.AsSeries;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Language;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.Network.ProjectConverter.HWCONFIG;
using Obledex.PLC.ProjectFile.V0003;
using System;
using System.Collections.Generic;
using System.Linq;

using DeviceType = Obledex.PLC.ProjectFile.V0003.DeviceType;

namespace Obledex.PLC.Network.Structure
{
    internal partial class NodeInfo_AS : NodeInfoBase
    {
        #region property

        /// <summary>
        /// Returns the node's rack list itself rather than a copy, so callers see later changes to
        /// it.
        /// </summary>
        public override IEnumerable<RackInfo> GetRackInfoList()
        {
            return RackInfoList;
        }

        #endregion

        #region method
        /// <summary>
        /// Looks up one rack by id. Both an empty Guid and an id with no matching rack give null.
        /// SaveDlhwFile calls this during its device pass.
        /// </summary>
        public virtual VirtualRack GetRackInfoByRackId(Guid rackId)
        {
            // Short-circuits the empty Guid so it can never match a rack.
            if (rackId == default(Guid))
            {
                return null;
            }
            return RackInfoList.FirstOrDefault(x => x.Id == rackId);
        }

        /// <summary>
        /// Gathers every piece of HwDlhwInfo before writing the file. Exceptions thrown inside the
        /// try block come back as a Failure carrying the exception text, so no file is written.
        /// Code before and after that block (the packet source call and the final save) is not
        /// covered.
        /// </summary>
        public override MyResult<bool> SaveDlhwFile(string path)
        {
            var tmpMainModule = GetMainModuleBase();

            // A main module of this configuration type counts as success but produces no file.
            if (tmpMainModule.FieldBus.HardwareConfiguration is As00ScmFEN02)
            {
                return MyResult<bool>.OK(true);
            }

            // The CPU series comes from the main module's product information and must be As00,
            // otherwise the method returns the WrongCpuValue failure.
            DeviceType cpuType = tmpMainModule.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries;

            if (cpuType != DeviceType.As00)
                return MyResult<bool>.Failure(Message.WrongCpuValue);

            // AsSeriesInfo holds the prebuilt packet data (rack, slot, IO config and CPU slot
            // information) that the hex sections below serialize. It is created outside the try
            // block, so an exception here reaches the caller directly.
            var info = new HwDlhwInfo()
            {
                DeviceType = cpuType,
                AsSeriesInfo = AsPacketHWCONFIGDownload()
            };

            try
            {
                // The same rack id list drives the module-block pass and the device pass, and its
                // count becomes RowCount.
                var rackidList = GetAllRackId();

                #region module data
                foreach (var id in rackidList)
                {
                    // One ModuleBlock is made for each module returned for the rack in the Down
                    // direction.
                    foreach (ModuleBase mod in GetModuleBaseListByDirection(id, AppendDirection.Down))
                    {
                        ModuleBlock modBlock = new ModuleBlock();

                        int rackNumber, slotNumber;

                        GetModuleLocation(mod, out rackNumber, out slotNumber);

                        // The block number is the rack and slot numbers joined as text with no
                        // separator. For example, rack 1 slot 3 gives "13" and rack 1 slot 12
                        // gives "112".
                        modBlock.BlockNumber = rackNumber.ToString() + slotNumber.ToString();

                        // Parameters are written in ascending Param_N order, whatever order the
                        // parameter value list holds them in.
                        foreach (var p in
                            mod.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.OrderBy(x => x.Param_N))
                        {
                            Param param = new Param();

                            param.Param_N = p.Param_N;

                            //with all param,
                            // communication has special dealing with u8/u16/u32
                            var value = p.Value;
                            // Removes every "0x" or "0X" in the value, not just a leading one, so
                            // the digits can be padded and the prefix added back once.
                            var originValue = value.Replace("0x", string.Empty);
                            originValue = originValue.Replace("0X", string.Empty);

                            // u8 values take whatever p.GetValue() returns. The other types are
                            // rebuilt from the stripped text.
                            if (p.Type == "u8")
                            {
                                value = p.GetValue();
                            }
                            else if (p.Type == "u16")
                            {
                                // u16 pads to four hex digits, so "0x1A" becomes "0x001A".
                                value = "0x" + originValue.PadLeft(4, '0');
                            }
                            else if (p.Type == "u32")
                            {
                                // u32 pads to eight hex digits, so "1A" becomes "0x0000001A".
                                value = "0x" + originValue.PadLeft(8, '0');
                            }
                            else
                            {
                                // Any other type gets the prefix back with no padding.
                                value = "0x" + originValue;
                            }

                            param.Value = value;
                            param.Type = p.Type;

                            // The parameter's size text must parse as an unsigned integer.
                            // Otherwise the exception ends the whole save as a failure.
                            param.Size = uint.Parse(p.Parameter.Size);
                            param.FieldType = p.FieldType;

                            // TP_DEV parameters are marked "b" and every other field type is
                            // marked "w".
                            if (param.FieldType == FieldType.TP_DEV)
                            {
                                param.DataType = "b";
                            }
                            else
                            {
                                param.DataType = "w";
                            }
                            modBlock.ParamList.Add(param);
                        }


                        // Counts parameter numbers across the module's read/write entries. The
                        // main module counts entries whose ReadFunc contains "0x4221", and other
                        // modules count those containing "0x4258". Each matching entry adds the
                        // number of items that SplitParamNoToList produces from its ParamNo.
                        uint maxParamInstCount = 0;

                        var pinfoList = mod.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.ParamRWList;

                        foreach (IParamRW pinfo in pinfoList)
                        {
                            if (mod.IsMainModule && pinfo.ReadFunc.Contains("0x4221"))
                            {
                                var splitList = pinfo.ParamNo.SplitParamNoToList();
                                maxParamInstCount = maxParamInstCount + (uint)splitList.Count;
                            }
                            else if (!mod.IsMainModule && pinfo.ReadFunc.Contains("0x4258"))
                            {
                                var splitList = pinfo.ParamNo.SplitParamNoToList();
                                maxParamInstCount = maxParamInstCount + (uint)splitList.Count;
                            }
                        }

                        modBlock.MaxParmInst = (int)maxParamInstCount;
                        // The DDF version appears in two forms: the numeric value from
                        // GetDdfVersionFromString and the original string.
                        modBlock.Version = (int)DataConvert.GetDdfVersionFromString(mod.FieldBus.HardwareConfiguration.CurrentDdfVersion);
                        modBlock.VersionString = mod.FieldBus.HardwareConfiguration.CurrentDdfVersion;
                        info.ModuleBlockList.Add(modBlock);
                    }
                }
                #endregion

                #region device data
                // A fixed check string written into the file as is.
                info.HW_Check = "OBLEDEX-IABG";

                // deviceNumber counts the devices added so far, and each device's Number is that
                // count plus one, so numbering starts at 1. count tracks the rack index so that
                // only the first rack is checked for a main module.
                uint deviceNumber = 0;
                var count = 0;
                foreach (var rackid in rackidList)
                {
                    // Unlike the module-block pass, this pass takes modules from the rack object's
                    // own module list.
                    var moduleList = GetRackInfoByRackId(rackid).GetModuleBaseList();

                    //if rack haven't main module, create a dummy (horizontal)main module for ia file
                    if (count == 0 && moduleList.Count > 0)
                    {
                        // When the first rack has modules but none of type Main, a placeholder
                        // main device with all-zero addresses and lengths is added first as Number
                        // 1. The first real module then gets Number 2.
                        if (moduleList.Where(x => x.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.Main).Count() <= 0)
                        {
                            Device dummyMainDevice = new Device()
                            {
                                Number = deviceNumber + 1,
                                PositionSide = ModulePosition.Left,
                                RackNo = 0,
                                SlotIndex = 0,
                                ModuleName = "0",
                                ModuleId = 0,
                                ModuleVersion = 0,
                                SyncId = 0,
                                InputDataType = DataType.DWord,
                                InputAddress = 0,
                                InputLength = 0,
                                OutputDataType = DataType.DWord,
                                OutputAddress = 0,
                                OutputLength = 0,
                                ModuleLabel = "0",
                                Comment = string.Empty,
                            };

                            info.DeviceList.Add(dummyMainDevice);
                            deviceNumber++;
                        }
                    }

                    foreach (var m in moduleList)
                    {
                        int rackNumber, slotNumber;
                        GetModuleLocation(m, out rackNumber, out slotNumber);

                        Device device = new Device();

                        // Main modules sit on the left at rack 0, slot 0. Power modules and group
                        // masters sit on the right at slot 0 of their zero-based rack. Every other
                        // module is an Add entry with zero-based rack and slot, so rack 2 slot 3
                        // becomes RackNo 1, SlotIndex 2.
                        if (m.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.Main)
                        {
                            device.PositionSide = ModulePosition.Left;
                            device.RackNo = 0;
                            device.SlotIndex = 0;
                        }
                        else if (m.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.PowerModule || m.IsGroupMaster)
                        {
                            device.PositionSide = ModulePosition.Right;
                            device.RackNo = (ushort)(rackNumber - 1);
                            device.SlotIndex = 0;

                        }
                        else
                        {
                            device.PositionSide = ModulePosition.Add;
                            device.RackNo = (ushort)(rackNumber - 1);
                            device.SlotIndex = (ushort)(slotNumber - 1);
                        }

                        // Only As00Scm and As01DeviceNet configurations and the main module carry
                        // their own SyncId. Every other device is written with 0.
                        uint syncId = 0;

                        if (m.FieldBus.HardwareConfiguration is As00Scm || m.FieldBus.HardwareConfiguration is As01DeviceNet || m.IsMainModule)
                        {
                            syncId = (uint)m.SyncId.Value;
                        }

                        var inputType = m.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType;
                        var outputType = m.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType;

                        var inputFillSpace = (ushort)m.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize;
                        var outputFillSpace = (ushort)m.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize;

                        device.Number = deviceNumber + 1;
                        device.ModuleName = m.FieldBus.HardwareConfiguration.ProductInfo.Name;
                        var prodCode = m.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode;
                        // ModuleId is the integer value of the last seven characters of the
                        // product code. A code shorter than seven characters, or a non-numeric
                        // tail, throws and turns the save into a failure.
                        device.ModuleId = int.Parse(prodCode.Substring(prodCode.Length - 7, 7));
                        device.ModuleVersion = (int)DataConvert.GetDdfVersionFromString(m.FieldBus.HardwareConfiguration.CurrentDdfVersion);
                        device.SyncId = syncId;
                        device.InputDataType = inputType;
                        device.InputAddress = m.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue;
                        device.InputLength = inputFillSpace;
                        device.OutputDataType = outputType;
                        device.OutputAddress = m.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue;
                        device.OutputLength = outputFillSpace;
                        device.ModuleLabel = GetModuleLabelByAs(m);
                        // A null comment becomes empty, and commas in a comment are replaced with
                        // periods.
                        device.Comment = m.FieldBus.HardwareConfiguration.ProductInfo.Comment == null ?
                            string.Empty : m.FieldBus.HardwareConfiguration.ProductInfo.Comment.Replace(",", ".");

                        info.DeviceList.Add(device);
                        deviceNumber++;
                    }
                    count++;
                }
                #endregion

                #region other data
                // Fixed header values: file version 3, one row per rack id, online code "00" and
                // sync id 0.
                info.FileVersion = 0x00000003;
                info.RowCount = rackidList.Count();
                info.OnlineCode = "00";
                info.SynchId = 0;

                // Each remark line becomes a system comment. Splitting on '\n' and then removing
                // '\r' handles both LF and CRLF text.
                if (!string.IsNullOrWhiteSpace(Remark))
                {
                    var remarkLineList = Remark.Split('\n').ToList();

                    for (int i = 0; i < remarkLineList.Count; i++)
                    {
                        var line = remarkLineList[i].Replace("\r", string.Empty);

                        // Only a blank final line is dropped. Blank lines in the middle are kept.
                        // For example, "a\r\nb\r\n" splits into "a", "b" and "", and yields two
                        // comments.
                        if (i == remarkLineList.Count - 1 && string.IsNullOrWhiteSpace(line))
                        {
                            break;
                        }

                        info.SysCommentList.Add(line);
                    }
                }

                #endregion

                #region IModuleData

                // Section one is a single packet with function code 0. Its length field is 3 plus
                // the byte length of the remote module amount array.
                string sectionOne = string.Empty;

                using (var stream = new System.IO.MemoryStream())
                {
                    using (var writer = new System.IO.BinaryWriter(stream))
                    {
                        ushort totalContentLength =
                            (ushort)(3 + info.AsSeriesInfo.RemoteModuleAmount.Length);

                        // BinaryWriter writes multi-byte values little-endian, so fields passed
                        // through ReverseBytes are written in the opposite byte order. The CRC
                        // word is written without reversal.
                        writer.Write(totalContentLength.ReverseBytes()); //data.Length
                        ushort functionCode = 0x0000;
                        writer.Write(functionCode.ReverseBytes());//function code

                        writer.Write(info.AsSeriesInfo.MpuModuleAmount);//MPU_MOD_DN	
                        writer.Write(info.AsSeriesInfo.RemoteModuleAmount, 0, info.AsSeriesInfo.RemoteModuleAmount.Length);//module amount
                        // The CRC covers everything written so far, including the length and
                        // function code, and is then appended. The hex text is taken only after
                        // that, so it includes the CRC.
                        ushort crcCheck = (ushort)DataConvert.CalculateCRCCheckSum(stream.ToArray().ToList());
                        writer.Write(crcCheck);

                        sectionOne = stream.ToArray().ByteArrayToHexString().ToUpper();//transfer the stream to the hexString Data
                    }

                }
                #endregion

                #region IModuleData

                // Section two holds one function-code-1 packet per rack, with the packets joined
                // in rack order. The length field is 7 plus 20 per module, so a rack with 2
                // modules writes 47.
                string sectionTwo = string.Empty;
                foreach (var rack in info.AsSeriesInfo.RackInfoList)
                {
                    using (var stream = new System.IO.MemoryStream())
                    {
                        using (var writer = new System.IO.BinaryWriter(stream))
                        {
                            ushort totalContentLength = (ushort)(7 + rack.ModuleAmount * 20);

                            writer.Write(totalContentLength.ReverseBytes()); //data.Length
                            ushort functionCode = 0x0001;
                            writer.Write(functionCode.ReverseBytes());//function code

                            writer.Write(rack.BID);//BID
                            // The flag byte is 1 only when the rack's BID equals 1, and 0 for any
                            // other BID.
                            byte isExtendRack = rack.BID == 1 ? (byte)0x01 : (byte)0x00;
                            writer.Write(isExtendRack); //是否是擴充機
                            writer.Write((rack.PowerModuleId).ReverseBytes());//電源模組ID
                            writer.Write(rack.ModuleAmount); //mod_amount
                            // Each slot contributes twelve fields in a fixed order. The word-sized
                            // start numbers and the module id and version are byte-reversed, while
                            // the X/Y fields and the D lengths are written as they are.
                            foreach (var slot in rack.SlotInfoList)
                            {
                                writer.Write((slot.AsSlotConfigData.ModuleId).ReverseBytes());
                                writer.Write((slot.AsSlotConfigData.Version).ReverseBytes());
                                writer.Write((slot.AsSlotConfigData.XStartNo));
                                writer.Write((slot.AsSlotConfigData.XLength));
                                writer.Write((slot.AsSlotConfigData.YStartNo));
                                writer.Write((slot.AsSlotConfigData.YLength));
                                writer.Write((slot.AsSlotConfigData.DInStartNo).ReverseBytes());
                                writer.Write((slot.AsSlotConfigData.DInLength));
                                writer.Write((slot.AsSlotConfigData.DOutStartNo).ReverseBytes());
                                writer.Write((slot.AsSlotConfigData.DOutLength));
                                writer.Write((slot.AsSlotConfigData.Buffer1DStartNo).ReverseBytes());
                                writer.Write((slot.AsSlotConfigData.Buffer2DStartNo).ReverseBytes());
                            }
                            // The first snapshot feeds the CRC. The second is taken after the CRC
                            // is written, so the hex text ends with it.
                            var toCrcByteArray = stream.ToArray();
                            ushort crcCheck = (ushort)DataConvert.CalculateCRCCheckSum(toCrcByteArray.ToList());
                            writer.Write(crcCheck);// crcCheck
                            toCrcByteArray = stream.ToArray();
                            sectionTwo = sectionTwo + toCrcByteArray.ByteArrayToHexString().ToUpper();//transfer the stream to the hexString Data
                        }

                    }
                }
                #endregion

                #region IOConfig

                // Section three is one function-code-2 packet with a fixed length field of 6,
                // carrying the IO config checksum and quantity.
                string sectionThree = string.Empty;

                using (var stream = new System.IO.MemoryStream())
                {
                    using (var writer = new System.IO.BinaryWriter(stream))
                    {
                        ushort totalContentLength = 6;

                        writer.Write(totalContentLength.ReverseBytes()); //data.Length
                        ushort functionCode = 0x0002;
                        writer.Write(functionCode.ReverseBytes());//function code

                        writer.Write(info.AsSeriesInfo.IOConfigChecksum);//IOConfigChecksum	
                        writer.Write(info.AsSeriesInfo.IOConfigQuantity.ReverseBytes());//IOConfigQuantity

                        ushort crcCheck = (ushort)DataConvert.CalculateCRCCheckSum(stream.ToArray().ToList());
                        writer.Write(crcCheck);

                        sectionThree = stream.ToArray().ByteArrayToHexString().ToUpper();//transfer the stream to the hexString Data
                    }


                }

                #endregion

                #region IOModuleCfgPacket
                // Section four holds one function-code-3 packet per slot of every rack, taken rack
                // by rack and then slot by slot.
                string sectionFour = string.Empty;

                foreach (var rack in info.AsSeriesInfo.RackInfoList)
                {
                    foreach (var slot in rack.SlotInfoList)
                    {
                        using (var stream = new System.IO.MemoryStream())
                        {
                            using (var writer = new System.IO.BinaryWriter(stream))
                            {
                                // Each config datum is written as a two-byte word, so the length
                                // is 8 plus 2 per datum. For example, five data words give 18.
                                ushort totalContentLength = (ushort)(8 + 2 * slot.ConfigDataLength);

                                writer.Write(totalContentLength.ReverseBytes()); //data.Length
                                ushort functionCode = 3;
                                writer.Write(functionCode.ReverseBytes());//function code

                                writer.Write(rack.BID);//BID	
                                writer.Write(slot.SID);//SID	
                                writer.Write(slot.ConfigDataLength.ReverseBytes());//IOModuleCfgDataLength	
                                foreach (var modCfgData in slot.ConfigData)
                                {
                                    // Config values are narrowed to ushort before being
                                    // byte-reversed, so only their low 16 bits are written.
                                    writer.Write(((ushort)modCfgData).ReverseBytes());//IOModuleCfgData
                                }

                                writer.Write(slot.ConfigDataChecksum);//IOModuleCfgChecksum	
                                var toCrcByteArray = stream.ToArray();
                                ushort crcCheck = (ushort)DataConvert.CalculateCRCCheckSum(toCrcByteArray.ToList());
                                writer.Write(crcCheck);

                                toCrcByteArray = stream.ToArray();
                                sectionFour = sectionFour + toCrcByteArray.ByteArrayToHexString().ToUpper();//transfer the stream to the hexString Data

                            }


                        }
                    }
                }
                #endregion
                // output previous section
                info.IOModuleData = sectionOne + sectionTwo + sectionThree + sectionFour;
                // The size is the character length of the concatenated hex text, which covers
                // sections one through four in that order.
                info.IOModuleSize = info.IOModuleData.Length;

                #region PLCParameterPacket
                // Section five has no length or function-code header for parameter packets. Each
                // one starts with its begin address and word count, followed by its data words and
                // a CRC.
                string sectionFive = string.Empty;

                foreach (var cpuSlotData in info.AsSeriesInfo.CpuSlotInfo.ParameterInfoList)
                {
                    using (var stream = new System.IO.MemoryStream())
                    {
                        using (var writer = new System.IO.BinaryWriter(stream))
                        {
                            writer.Write(cpuSlotData.BeginAddr.ReverseBytes());
                            writer.Write(cpuSlotData.WordCount.ReverseBytes());
                            foreach (var paramData in cpuSlotData.DataList)
                            {
                                writer.Write(((ushort)paramData).ReverseBytes());
                            }

                            var toCrcByteArray = stream.ToArray();
                            ushort crcCheck = (ushort)DataConvert.CalculateCRCCheckSum(toCrcByteArray.ToList());
                            writer.Write(crcCheck);

                            toCrcByteArray = stream.ToArray();


                            sectionFive = sectionFive + toCrcByteArray.ByteArrayToHexString().ToUpper();//transfer the stream to the hexString Data
                        }


                    }

                }

                // Only data-exchange entries with Id 3 or higher are written, and they are
                // appended after all the parameter packets.
                foreach (var dataExchange in info.AsSeriesInfo.CpuSlotInfo.DataExchangeList)
                {
                    if (dataExchange.Id >= 3)
                    {

                        using (var stream = new System.IO.MemoryStream())
                        {
                            using (var writer = new System.IO.BinaryWriter(stream))
                            {
                                writer.Write(dataExchange.BeginAddress.ReverseBytes());
                                // The protocol type selects the per-item word length used in the
                                // length field. It also decides whether each item includes
                                // RemoteIp and whether the trailer byte is Reserved or
                                // AutoScanEnable.
                                bool isTcp = dataExchange.ProtocolType == ProtocolType.Modbus_TCP;
                                var dataExchangeItemWordLegth = isTcp
                                    ? AsSeriesBusinessLogic.MODBUSTCP_DATA_EXCHANGE_ITEM_WORD_LENGTH
                                    : AsSeriesBusinessLogic.MODBUS_DATA_EXCHANGE_ITEM_WORD_LENGTH;

                                // The length is the connection count times the per-item word
                                // length, plus the fixed trailing word length.
                                ushort totalContentLength =
                                    (ushort)(dataExchange.Connections * dataExchangeItemWordLegth +
                                        AsSeriesBusinessLogic.DATA_EXCHANGE_LAST_DATA_WORD_LENGTH);
                                writer.Write(totalContentLength.ReverseBytes()); //data.Length

                                // Fields marked with ReverseBytes are written byte-reversed.
                                // RemoteIp, the device type, the firmware version, Reserved2 and
                                // the address type are written in their native form.
                                foreach (var dataExchangeItem in dataExchange.DataExchangeItemList)
                                {
                                    writer.Write(dataExchangeItem.Enabled.ReverseBytes());//Enabled
                                    writer.Write(dataExchangeItem.StationId.ReverseBytes());//StationId

                                    if (isTcp)
                                    {
                                        writer.Write(dataExchangeItem.RemoteIp);//RemoteIp	
                                    }

                                    writer.Write(dataExchangeItem.RemoteDeviceType);//RemoteDeviceType	
                                    writer.Write(dataExchangeItem.RemoteDeviceFirmwareVersion);//RemoteDeviceVersion	

                                    writer.Write(dataExchangeItem.Reserved1.ReverseBytes());//Reserved1	
                                    writer.Write(dataExchangeItem.Reserved2);//Reserved2	
                                    writer.Write(dataExchangeItem.AddressType);//Address Type	

                                    writer.Write(dataExchangeItem.OutAddress.ReverseBytes());//OutAddress	
                                    writer.Write(dataExchangeItem.WriteAddress.ReverseBytes());//AS_WADDR	
                                    writer.Write(dataExchangeItem.InAddress.ReverseBytes());//InAddress

                                    writer.Write(dataExchangeItem.ReadAddress.ReverseBytes());//RSLAddress
                                    writer.Write(dataExchangeItem.WriteQuantity.ReverseBytes());//AS_WDATNO
                                    writer.Write(dataExchangeItem.ReadQuantity.ReverseBytes());//AS_RDATNO	

                                    writer.Write(dataExchangeItem.WriteFunctionCode.ReverseBytes());//AS_WREQ	
                                    writer.Write(dataExchangeItem.ReadFunctionCode.ReverseBytes());//AS_RREQ	
                                    writer.Write(dataExchangeItem.RequestPacketInterval.ReverseBytes());//MtoS_Timer
                                    writer.Write(dataExchangeItem.Timeout.ReverseBytes());//CommTimer
                                }

                                writer.Write(dataExchange.OpMode);//OPMode
                                if (isTcp)
                                {
                                    writer.Write(dataExchange.Reserved);//Reserved
                                }
                                else
                                {
                                    writer.Write(dataExchange.AutoScanEnable);//AutoScanEnable
                                }

                                // The entry's own checksum is written before the CRC, so the CRC
                                // covers it too.
                                writer.Write(dataExchange.Checksum.ReverseBytes());//MODBUS_DATA_EXCHANGE_Checksum_Value

                                var toCrcByteArray = stream.ToArray();
                                ushort crcCheck = (ushort)DataConvert.CalculateCRCCheckSum(toCrcByteArray.ToList());
                                writer.Write(crcCheck);

                                toCrcByteArray = stream.ToArray();
                                sectionFive = sectionFive + toCrcByteArray.ByteArrayToHexString().ToUpper();//transfer the stream to the hexString Data
                            }



                        }

                    }
                }

                info.PLCParameterData = sectionFive;
                // Like IOModuleSize, this counts hex characters in the concatenated text.
                info.PLCParameterSize = info.PLCParameterData.Length;
                #endregion

                // These header values are fixed for this export: IsFromDUP is false and the CPU,
                // online and DDF version fields are all zero.
                info.IsFromDUP = false;
                info.CPUVersion = 0x00000000;
                info.OnlineCodeForDup = 0x00000000;
                info.DDFVersion = 0x00000000;
            }
            catch (Exception ex)
            {
                return MyResult<bool>.Failure(ex.ToString());
            }

            // The converter writes the assembled info to the path, and its result is returned
            // unchanged.
            return HwConfigConverter.SaveHwDlhw(info, path);
        }

        /// <summary>
        /// Writes the main module's .ex file at the given path and then one extra file per
        /// qualifying module. The same early exits apply as in SaveDlhwFile.
        /// </summary>
        public override MyResult<bool> SaveExFile(string path)
        {
            var tmpMainModule = GetMainModuleBase();

            if (tmpMainModule.FieldBus.HardwareConfiguration is As00ScmFEN02)
            {
                return MyResult<bool>.OK(true);
            }

            DeviceType cpuType = tmpMainModule.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries;

            if (cpuType != DeviceType.As00)
                return MyResult<bool>.Failure(Message.WrongCpuValue);

            var rackidList = GetAllRackId();
            // The main module's file is written before any per-module file, and a failure here
            // stops the method before the others are attempted.
            var saveResult = HwConfigConverter.SaveHwEx(GetHwExInfo(cpuType, tmpMainModule), path);

            if (saveResult.Result == false)
                return MyResult<bool>.Failure(saveResult.ErrorMessage);

            foreach (var id in rackidList)
            {
                foreach (ModuleBase mod in GetAllModulebaseByRackId(id))
                {
                    // Only modules whose device type is As00, whose configuration is As00Scm and
                    // which are not group masters get their own file.
                    if (mod.FieldBus.HardwareConfiguration.ProductInfo.DeviceType == DeviceType.As00 &&
                       mod.FieldBus.HardwareConfiguration is As00Scm &&
                       !mod.IsGroupMaster)
                    {
                        string folder = System.IO.Path.GetDirectoryName(path);
                        string file = System.IO.Path.GetFileNameWithoutExtension(path);

                        // The file goes into a folder named after the target file plus
                        // "_ModuleILink", and is named by the module's SyncId. For example,
                        // C:\p\proj.ex with SyncId 5 gives C:\p\proj_ModuleILink\5.ex.
                        string newPath = $@"{folder}\{file}_ModuleILink\{mod.SyncId.Value}.ex";

                        saveResult = HwConfigConverter.SaveHwEx(GetHwExInfo(cpuType, mod), newPath);

                        // The method stops at the first failed write, and files already written
                        // stay in place.
                        if (saveResult.Result == false)
                            return MyResult<bool>.Failure(saveResult.ErrorMessage);
                    }
                }
            }
            // OK is returned only when every write reported success.
            return MyResult<bool>.OK(true);
        }
        #endregion
    }
}
