/*
 * Rebuilds an AH-series node from a legacy project: it reads a .para file and a .hw file that sit
 * beside the given hwconfig path and share its base name, then applies their contents to this
 * node's main CPU, racks and modules. The .para data is read only when the CPU configuration is an
 * AhCpu5x0Base; it fills the CPU parameter areas and, for the four AhCpu5x0En types, the master
 * data exchange table. The .hw data then drives, in this order, the CPU and project comments, the
 * rack list, the power-unit comments, and the modules with their address ranges and parameter
 * blocks. The order matters because the power and module stages find racks by index, and those
 * racks exist only after the rack stage has run. Every stage logs a warning and moves on when its
 * input is missing or rejected, so partial loads still end in success. The two helpers at the end
 * copy a Module's or Device's id, version and I/O ranges into an AhSlotConfigData.
 */
using Obledex.PLC.Common.Communication.Protocol.AH;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.ProjectConverter;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.ProjectFile.V0003;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Logger = Obledex.PLC.Common.Logger;
using HWCONFIG = Obledex.PLC.Network.ProjectConverter.HWCONFIG;

namespace Obledex.PLC.Network.Structure
{
    internal partial class NodeInfo_AH : NodeInfoBase
    {
        /// <summary>
        /// 使用Para、Hw檔載入舊格式專案
        /// </summary>
        /// <param name="filePath">Hwconfig檔路徑</param>
        /// <returns>回傳載入結果</returns>
        private MyResult LoadLegacyHwconfigProjectForAh5x0(string filePath, IspSoftIniInfo ispIniInfo)
        {
            // The main module is the target of every CPU-level step below: device type lookup,
            // parameter areas, data exchange table and rack replacement.
            ModuleBase mainModuleBase = GetMainModuleBase();

            string directory = System.IO.Path.GetDirectoryName(filePath);
            string fileName = System.IO.Path.GetFileNameWithoutExtension(filePath); // 應該跟Hwconfig同名
            // GetFileNameWithoutExtension strips only the last extension, so "D:\p\job.hwconfig"
            // yields "D:\p\job.para" here and "D:\p\job.hw" on the next line.
            string paraFilePath = System.IO.Path.Combine(directory, fileName + ".para");
            string hwFilePath = System.IO.Path.Combine(directory, fileName + ".hw");



            // AH500這款主機沒有特權字元, 舊格式沒有DeviceType所以要從主機的ProductInfo取得
            DeviceType deviceType = mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType;

            // ----------------------------------------------------------------------------
            // 載入.hw
            // ----------------------------------------------------------------------------

            bool isAh500 = false;
            // Stays null when the .hw load fails, which skips the whole rack, power-unit and
            // module section further down.
            HwHwInfo hwHwInfo = null;

            // A failed load is only logged and never ends the method, so the .para stage still
            // runs without .hw data.
            MyResult<HwHwInfo> loadHwResult = HWCONFIG.HwConfigConverter.LoadHwHw(deviceType, hwFilePath);
            if (!loadHwResult.Result)
            {
                Log.Write(Logger.Level.Warn, loadHwResult.ErrorMessage);
            }
            else
            {
                hwHwInfo = loadHwResult.ReturnValue;
            }

            // ----------------------------------------------------------------------------
            // 載入.para
            // ----------------------------------------------------------------------------

            HwParaInfo hwParaInfo = null;

            // Only AhCpu5x0Base configurations read the .para file; for any other CPU, hwParaInfo
            // stays null and isAh500 stays false, so neither parameters nor the data exchange
            // table are touched.
            if (mainModuleBase.FieldBus.HardwareConfiguration is AhCpu5x0Base)
            {
                // Failure is only logged; hwParaInfo then stays null and both the parameter step
                // and the data exchange step are skipped.
                MyResult<HwParaInfo> loadParaResult = HWCONFIG.HwConfigConverter.LoadHwPara(deviceType, paraFilePath);
                if (!loadParaResult.Result)
                {
                    Log.Write(Logger.Level.Warn, loadParaResult.ErrorMessage);
                }
                else
                {
                    hwParaInfo = loadParaResult.ReturnValue;
                }

                // 判斷是否為AH500
                if (mainModuleBase.FieldBus.HardwareConfiguration is AhCpu500En
                    || mainModuleBase.FieldBus.HardwareConfiguration is AhCpu510En
                    || mainModuleBase.FieldBus.HardwareConfiguration is AhCpu520En
                    || mainModuleBase.FieldBus.HardwareConfiguration is AhCpu530En)
                {
                    // AH500沒有RS485通訊埠
                    isAh500 = true;
                }
            }

            // 配置主機參數
            if (hwParaInfo != null)
            {
                // One try wraps every parameter area, so an exception in one area abandons all
                // areas after it and logs a single warning.
                try
                {
                    // PLCSetup
                    string cpuParameterValue = string.Empty;
                    // Each area is turned into a hex string the same way: BinaryReader reads each
                    // 16-bit word little-endian, ReverseBytes is applied, and the result is
                    // written as four uppercase hex digits. If ReverseBytes swaps the two bytes,
                    // file bytes 12 34 come out of the reader as 0x3412 and are appended as
                    // "1234".
                    using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(hwParaInfo.PlcSetup))
                    {
                        using (System.IO.BinaryReader br = new System.IO.BinaryReader(memoryStream))
                        {
                            // The loop counts bytes, two per step, so a length of 8 reads four
                            // words and produces a 16-character string. A length larger than the
                            // buffer makes ReadUInt16 throw EndOfStreamException, which the outer
                            // catch handles.
                            for (int i = 0; i < hwParaInfo.PlcSetupLength; i += sizeof(ushort))
                            {
                                cpuParameterValue += br.ReadUInt16().ReverseBytes().ToString("X4");
                            }
                        }
                    }
                    // The area code picks which CPU parameter block takes the string. If the
                    // configuration does not implement IAhCpuParameter, the as-cast yields null
                    // and the call throws into the catch below.
                    if (!(mainModuleBase.FieldBus.HardwareConfiguration as IAhCpuParameter).SetCpuParameterByAreaCode("0x0100", cpuParameterValue))
                    {
                        Log.Write(Logger.Level.Warn, Language.Message.FailedToLoadCpuParameters);
                    }

                    // 通訊埠1
                    cpuParameterValue = string.Empty;
                    // Communication port 1 is decoded with the same word-by-word pattern and is
                    // applied to every AhCpu5x0Base CPU.
                    using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(hwParaInfo.ComPort1))
                    {
                        using (System.IO.BinaryReader br = new System.IO.BinaryReader(memoryStream))
                        {
                            for (int i = 0; i < hwParaInfo.ComPort1Length; i += sizeof(ushort))
                            {
                                cpuParameterValue += br.ReadUInt16().ReverseBytes().ToString("X4");
                            }
                        }
                    }
                    if (!(mainModuleBase.FieldBus.HardwareConfiguration as IAhCpuParameter).SetCpuParameterByAreaCode("0x0210", cpuParameterValue))
                    {
                        Log.Write(Logger.Level.Warn, Language.Message.FailedToLoadCpuParameters);
                    }

                    // 通訊埠2
                    if (!isAh500)
                    {
                        // Port 2 is decoded only for CPUs that are not one of the four AhCpu5x0En
                        // types.
                        cpuParameterValue = string.Empty;
                        using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(hwParaInfo.ComPort2))
                        {
                            using (System.IO.BinaryReader br = new System.IO.BinaryReader(memoryStream))
                            {
                                for (int i = 0; i < hwParaInfo.ComPort2Length; i += sizeof(ushort))
                                {
                                    cpuParameterValue += br.ReadUInt16().ReverseBytes().ToString("X4");
                                }
                            }
                        }
                        if (!(mainModuleBase.FieldBus.HardwareConfiguration as IAhCpuParameter).SetCpuParameterByAreaCode("0x0211", cpuParameterValue))
                        {
                            Log.Write(Logger.Level.Warn, Language.Message.FailedToLoadCpuParameters);
                        }
                    }

                    // 乙太網路1
                    if (isAh500)
                    {
                        // The Ethernet basic area is decoded only for the four AhCpu5x0En types
                        // and goes to area 0x0221.
                        cpuParameterValue = string.Empty;
                        using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(hwParaInfo.EthernetBasic))
                        {
                            using (System.IO.BinaryReader br = new System.IO.BinaryReader(memoryStream))
                            {
                                for (int i = 0; i < hwParaInfo.EthernetBasicLength; i += sizeof(ushort))
                                {
                                    cpuParameterValue += br.ReadUInt16().ReverseBytes().ToString("X4");
                                }
                            }
                        }
                        if (!(mainModuleBase.FieldBus.HardwareConfiguration as IAhCpuParameter).SetCpuParameterByAreaCode("0x0221", cpuParameterValue))
                        {
                            Log.Write(Logger.Level.Warn, Language.Message.FailedToLoadCpuParameters);
                        }
                    }

                    // 乙太網路2
                    if (isAh500)
                    {
                        // The Ethernet advanced area is also limited to the four AhCpu5x0En types
                        // and goes to area 0x0220, which is applied after 0x0221.
                        cpuParameterValue = string.Empty;
                        using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(hwParaInfo.EthernetAdvance))
                        {
                            using (System.IO.BinaryReader br = new System.IO.BinaryReader(memoryStream))
                            {
                                for (int i = 0; i < hwParaInfo.EthernetAdvanceLength; i += sizeof(ushort))
                                {
                                    cpuParameterValue += br.ReadUInt16().ReverseBytes().ToString("X4");
                                }
                            }
                        }
                        if (!(mainModuleBase.FieldBus.HardwareConfiguration as IAhCpuParameter).SetCpuParameterByAreaCode("0x0220", cpuParameterValue))
                        {
                            Log.Write(Logger.Level.Warn, Language.Message.FailedToLoadCpuParameters);
                        }
                    }
                }
                catch
                {
                    // Reached on any read or set exception; areas not yet applied keep their
                    // current values.
                    Log.Write(Logger.Level.Warn, Language.Message.FailedToLoadCpuParameters);
                }
            }

            // 配置主佇列
            if (isAh500)
            {
                // The master data exchange table is built only for the four AhCpu5x0En types, and
                // only when the .para data was loaded.
                if (hwParaInfo == null)
                {
                    Log.Write(Logger.Level.Warn, Language.Message.LoadMasterDataExchangeFailed);
                }
                else
                {
                    // The template comes from the description file: the first DataExchangeList
                    // entry whose AreaCode string equals "0x0223" exactly. Its Connections value
                    // decides how many items are decoded below.
                    IDataExchange dataExchangeInfo = mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.DataExchangeList.FirstOrDefault(x => x.AreaCode.Equals("0x0223"));
                    if (dataExchangeInfo == null)
                    {
                        Log.Write(Logger.Level.Warn, Language.Message.LoadMasterDataExchangeFailed);
                    }
                    else
                    {
                        // Any conversion or read exception inside this block drops the whole table
                        // and logs one warning.
                        try
                        {
                            // 使用AH500這個Namespace, 因為他有特別的解碼, 格式客戶端說: Master_Data_Exchange_Add_Enable是適用於AH、AS、IFD，而AH500是此值在-P2 All MD之前往上加1，例如此屬性值為3，在-P2則為4
                            var ah500DataExchange = new Ah5x0DataExchange()
                            {
                                Id = (byte)dataExchangeInfo.Id
                                ,
                                Name = dataExchangeInfo.Name
                                ,
                                ProtocolType = dataExchangeInfo.ProtocolType
                                ,
                                Connections = Convert.ToUInt16(dataExchangeInfo.Connections)
                                ,
                                AreaCode = Convert.ToUInt16(dataExchangeInfo.AreaCode, 16)
                            };

                            // Decoding runs only when the buffer is non-empty and its real length
                            // equals the declared length. Otherwise the table is left unchanged
                            // and nothing is logged.
                            if (hwParaInfo.EthernetDataExchange.Length != 0 && hwParaInfo.EthernetDataExchange.Length == (int)hwParaInfo.EthernetDataExchangeLength)
                            {

                                using (System.IO.MemoryStream ms = new System.IO.MemoryStream(hwParaInfo.EthernetDataExchange))
                                {
                                    using (System.IO.BinaryReader br = new System.IO.BinaryReader(ms))
                                    {
                                        // The header is three words followed by 61 reserved words,
                                        // 64 words or 128 bytes in all, before the first item
                                        // starts.
                                        ah500DataExchange.Reserved = br.ReadUInt16().ReverseBytes();
                                        ah500DataExchange.OpMode = br.ReadUInt16().ReverseBytes();
                                        ah500DataExchange.Count = br.ReadUInt16().ReverseBytes();

                                        // Writes into Reserved1 by index, so that member must
                                        // already hold at least 61 slots.
                                        for (int i = 0; i < 61; i++)
                                        {
                                            ah500DataExchange.Reserved1[i] = br.ReadUInt16().ReverseBytes();
                                        }

                                        // The item count comes from the description file's
                                        // Connections value, not from the Count word just read.
                                        // Each item takes exactly 128 bytes, so 32 connections
                                        // need 128 + 32 × 128 = 4224 bytes; a shorter buffer
                                        // throws and ends up in the catch.
                                        for (int i = 0; i < ah500DataExchange.Connections; i++)
                                        {
                                            var ah500DataExchangeItem = new Ah5x0DataExchangeItem();

                                            ah500DataExchangeItem.Flag = br.ReadUInt16().ReverseBytes();
                                            ah500DataExchangeItem.StationAddress = br.ReadUInt16().ReverseBytes();
                                            // The four IP bytes are kept in file order; unlike the
                                            // numeric fields, they are not passed through
                                            // ReverseBytes.
                                            ah500DataExchangeItem.RemoteIp = br.ReadBytes(4);
                                            ah500DataExchangeItem.RefreshCycle = br.ReadUInt16().ReverseBytes();
                                            ah500DataExchangeItem.Timeout = br.ReadUInt16().ReverseBytes();
                                            ah500DataExchangeItem.Enable = br.ReadUInt16().ReverseBytes();
                                            ah500DataExchangeItem.Device = br.ReadUInt16().ReverseBytes();
                                            ah500DataExchangeItem.MaxDataSize = br.ReadUInt16().ReverseBytes();

                                            // Seven reserved words bring the item to 32 bytes
                                            // before the read block begins.
                                            for (int j = 0; j < 7; j++)
                                            {
                                                ah500DataExchangeItem.Reserved1[j] = br.ReadUInt16().ReverseBytes();
                                            }

                                            ah500DataExchangeItem.InAddress = br.ReadUInt16().ReverseBytes();
                                            ah500DataExchangeItem.ReadQuantity = br.ReadUInt16().ReverseBytes();
                                            // 32-bit addresses are read as UInt32 and passed
                                            // through the UInt32 overload of ReverseBytes, in the
                                            // same way the words are.
                                            ah500DataExchangeItem.ReadAddress = br.ReadUInt32().ReverseBytes();
                                            ah500DataExchangeItem.ReadDataType = br.ReadUInt16().ReverseBytes();

                                            // Three reserved words close the first read group, at
                                            // 48 bytes into the item.
                                            for (int j = 0; j < 3; j++)
                                            {
                                                ah500DataExchangeItem.Reserved2[j] = br.ReadUInt16().ReverseBytes();
                                            }

                                            ah500DataExchangeItem.ReadFunctionCode = br.ReadUInt16().ReverseBytes();
                                            ah500DataExchangeItem.ReadQuantity1 = br.ReadUInt16().ReverseBytes();
                                            ah500DataExchangeItem.ReadAddress1 = br.ReadUInt32().ReverseBytes();
                                            ah500DataExchangeItem.Reserved3 = br.ReadUInt16().ReverseBytes();
                                            ah500DataExchangeItem.ReadQuantity2 = br.ReadUInt16().ReverseBytes();
                                            ah500DataExchangeItem.ReadAddress2 = br.ReadUInt32().ReverseBytes();

                                            // The write group mirrors the read group field for
                                            // field and starts 64 bytes into the item.
                                            ah500DataExchangeItem.OutAddress = br.ReadUInt16().ReverseBytes();
                                            ah500DataExchangeItem.WriteQuantity = br.ReadUInt16().ReverseBytes();
                                            ah500DataExchangeItem.WriteAddress = br.ReadUInt32().ReverseBytes();
                                            ah500DataExchangeItem.WriteDataType = br.ReadUInt16().ReverseBytes();

                                            // Reserved4 and the later reserved arrays are filled
                                            // by index, so their sizes must cover 3, and then 16,
                                            // entries.
                                            for (int j = 0; j < 3; j++)
                                            {
                                                ah500DataExchangeItem.Reserved4[j] = br.ReadUInt16().ReverseBytes();
                                            }

                                            ah500DataExchangeItem.WriteFunctionCode = br.ReadUInt16().ReverseBytes();
                                            ah500DataExchangeItem.WriteQuantity1 = br.ReadUInt16().ReverseBytes();
                                            ah500DataExchangeItem.WriteAddress1 = br.ReadUInt32().ReverseBytes();
                                            ah500DataExchangeItem.Reserved5 = br.ReadUInt16().ReverseBytes();
                                            ah500DataExchangeItem.WriteQuantity2 = br.ReadUInt16().ReverseBytes();
                                            ah500DataExchangeItem.WriteAddress2 = br.ReadUInt32().ReverseBytes();

                                            // Sixteen trailing reserved words, 32 bytes, end the
                                            // item at 128 bytes.
                                            for (int j = 0; j < 16; j++)
                                            {
                                                ah500DataExchangeItem.Reserved6[j] = br.ReadUInt16().ReverseBytes();
                                            }

                                            // Items keep their file order in the list.
                                            ah500DataExchange.DataExchangeItemList.Add(ah500DataExchangeItem);
                                        }
                                    }
                                }

                                // The table is replaced by a one-entry list that holds only the
                                // decoded 0x0223 exchange.
                                List<Ah5x0DataExchange> dataExchangeList = new List<Ah5x0DataExchange>() { ah500DataExchange };
                                mainModuleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.SetDataExchangeTable(dataExchangeList);
                            }
                        }
                        catch
                        {
                            // Covers bad Id, Connections or AreaCode conversions as well as a
                            // buffer that ends early.
                            Log.Write(Logger.Level.Warn, Language.Message.LoadMasterDataExchangeFailed);
                        }
                    }
                }
            }

            // 配置背板
            if (hwHwInfo != null)
            {
                // The CPU comment comes from the rack whose Number is 1, wherever that rack sits
                // in the list.
                Rack rack0 = hwHwInfo.RackList.FirstOrDefault(x => x.Number == 1);

                // 目前似乎是讀取CPU那列slot所在背板的Comment
                // 讀取192.168.1.5, Smg01
                if (rack0 != null)
                {
                    string[] commentArr = rack0.Comment.Split(',');
                    if (commentArr.Length >= 2)
                    {
                        // 主機留言為第二段
                        mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment = commentArr[1];
                    }
                }

                // 讀取專案留言
                if (hwHwInfo.SysCommentCount > 0)
                {
                    // Each line gets a trailing newline, including the last one, so ["A","B"]
                    // becomes "A", newline, "B", newline. Remark is left unchanged when the count
                    // is zero.
                    string sysComments = string.Empty;
                    foreach (string item in hwHwInfo.SysCommentList)
                    {
                        sysComments += item + System.Environment.NewLine;
                    }
                    this.Remark = sysComments;
                }

                // rackIndex counts positions in RackList, not Rack.Number. The first entry is
                // treated as the main backplane and every later entry as an expansion rack.
                int rackIndex = 0;
                foreach (Rack rack in hwHwInfo.RackList)
                {
                    // The first entry replaces the device of the rack that already exists at index
                    // 0; later entries append new racks.
                    if (rackIndex == 0)
                    {
                        // If no main backplane in the description file has this rack ID (formatted
                        // as four hex digits), supportBackplaneInfo is null and the rack is
                        // skipped with a warning.
                        ISupportBackplane supportBackplaneInfo = mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.SupportBackplaneList.FirstOrDefault(x => x.IsMainBackplane && x.CommnuicationRackId.Equals(rack.RackId.ToString("X4")));
                        if (supportBackplaneInfo == null)
                        {
                            Log.Write(Logger.Level.Warn, string.Format(Language.Message.FailedToLoadAhRack, rackIndex + 1));
                            // Incremented here because continue skips the increment at the bottom
                            // of the loop.
                            rackIndex++;
                            continue;
                        }
                        // The description file's ModuleID gets a "0x" prefix to form the product
                        // code used for the device lookup.
                        MyResult<long> diaDeviceId = Obledex.PLC.DescriptionFile.Manager.DiaReader.GetDiaDeviceIdByProdCode("0x" + supportBackplaneInfo.ModuleID);
                        if (!diaDeviceId.Result)
                        {
                            // 可能原因為Dia檔讀取出現問題
                            string errMsg = string.Format(Language.Message.FailedToLoadAhRack, rackIndex + 1);
                            Log.Write(Logger.Level.Warn, errMsg);
                        }
                        else
                        {
                            int deviceId = (int)diaDeviceId.ReturnValue;
                            // A successful lookup that returns zero or a negative id is also
                            // treated as a failure.
                            if (deviceId <= 0)
                            {
                                // 可能原因為Dia檔讀取出現問題
                                string errMsg = string.Format(Language.Message.FailedToLoadAhRack, rackIndex + 1);
                                Log.Write(Logger.Level.Warn, errMsg);
                            }
                            else
                            {
                                // The node's first rack is retargeted to the found backplane
                                // device instead of a new rack being added.
                                System.Guid rackId = GetRackIdByRackIndex(0);
                                ReplaceRackInfo(rackId, deviceId);
                            }
                        }
                    }
                    else
                    {
                        // Expansion entries match only backplanes that are not marked as main,
                        // again by four-digit hex rack id; for example, RackId 10 is compared as
                        // "000A".
                        ISupportBackplane supportBackplaneInfo = mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.SupportBackplaneList.FirstOrDefault(x => !x.IsMainBackplane && x.CommnuicationRackId.Equals(rack.RackId.ToString("X4")));
                        if (supportBackplaneInfo == null)
                        {
                            Log.Write(Logger.Level.Warn, string.Format(Language.Message.FailedToLoadAhRack, rackIndex + 1));
                            rackIndex++;
                            continue;
                        }
                        MyResult<long> diaDeviceId = Obledex.PLC.DescriptionFile.Manager.DiaReader.GetDiaDeviceIdByProdCode("0x" + supportBackplaneInfo.ModuleID);
                        if (!diaDeviceId.Result)
                        {
                            // 可能原因為Dia檔讀取出現問題
                            string errMsg = string.Format(Language.Message.FailedToLoadAhRack, rackIndex + 1);
                            Log.Write(Logger.Level.Warn, errMsg);
                        }
                        else
                        {
                            int deviceId = (int)diaDeviceId.ReturnValue;
                            if (deviceId <= 0)
                            {
                                // 可能原因為Dia檔讀取出現問題
                                string errMsg = string.Format(Language.Message.FailedToLoadAhRack, rackIndex + 1);
                                Log.Write(Logger.Level.Warn, errMsg);
                            }
                            else if (CanAddRack())
                            {
                                // Racks are appended in list order, and the power and module loops
                                // below look racks up by Number - 1 and BID - 1. A rack that fails
                                // here therefore changes which existing rack those indices point
                                // to.
                                AddRackInfo(deviceId, default(System.Guid), true);
                            }
                            else
                            {
                                // CanAddRack returned false, so this rack is not added and only a
                                // warning is logged.
                                string errMsg = string.Format(Language.Message.FailedToLoadAhRack, rackIndex + 1);
                                Log.Write(Logger.Level.Warn, errMsg);
                            }
                        }
                    }

                    rackIndex++;
                }

                // 配置電源單元
                foreach (Rack rack in hwHwInfo.RackList)
                {
                    // Rack.Number is 1-based, so Number 1 maps to rack index 0.
                    System.Guid rackId = GetRackIdByRackIndex(rack.Number - 1);
                    // A default Guid means no rack exists at that index, and no power-unit comment
                    // is set for it.
                    if (rackId == default)
                    {
                        string errMsg = string.Format(Language.Message.FailedToLoadPowerModule, rack.Number);
                        Log.Write(Logger.Level.Warn, errMsg);
                        continue;
                    }

                    // info rack
                    // AH只能有一個電源單元
                    EntityRack entityRack = GetEntityRackByRackId(rackId);
                    if (entityRack == null)
                    {
                        string errMsg = string.Format(Language.Message.FailedToLoadPowerModule, rack.Number);
                        Log.Write(Logger.Level.Warn, errMsg);
                        continue;
                    }

                    // The first slot that supports a power supply module takes the comment; a rack
                    // without such a slot is skipped with a warning.
                    SlotInfo slotInfo = entityRack.SlotInfoList.FirstOrDefault(x => x.SupportModuleTypeList.Any(y => y == Obledex.PLC.Define.Enum.DetailModuleType.PowerSupply));
                    if (slotInfo == null)
                    {
                        string errMsg = string.Format(Language.Message.FailedToLoadPowerModule, rack.Number);
                        Log.Write(Logger.Level.Warn, errMsg);
                        continue;
                    }

                    // 設定留言
                    string[] commentArr = rack.Comment.Split(',');
                    // Split always returns at least one element, so this test always passes;
                    // "P1,Main" gives the power unit "P1".
                    if (commentArr.Length >= 1)
                    {
                        // 電源單元留言為第一段
                        slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Comment = commentArr[0];
                    }
                }

                // 配置模組
                foreach (Module module in hwHwInfo.ModuleList)
                {
                    // A return of -1 means the module name was not found in the description data,
                    // and the module is skipped without a warning.
                    long deviceId = Obledex.PLC.DescriptionFile.Manager.DiaReader.GetDeviceIdByProdName(module.ModuleName);
                    if (deviceId != -1L)
                    {
                        // 注意HWConfig檔案有可能會不照順序
                        // SID => BID SLOT JOB SYNC ID
                        // "SID", "BID", "SLOT", "JOB", "SYNC", "ID"
                        // 0 => 0 0 1 1 1 2 <= 電源單元
                        // 1 => 0 1 2 1 2 16 <= PLC模組
                        // 2 => 1 0 1 1 0 31 <= 第一格背板
                        // 3 => 0 0 3 0 3 17 <= 數位輸入
                        // 4 => 1 0 2 1 4 17 <= 數位輸入
                        // 5 => 1 0 4 1 5 17 <= 數位輸入
                        // i.e. 刪除第二格背板後才上去第一格背板的數位輸入

                        // BID => InfoRack Index
                        System.Guid rackId = GetRackIdByRackIndex(module.BID - 1);
                        // A missing rack is skipped silently, unlike the other failures below,
                        // which log a warning.
                        if (rackId == default)
                        {
                            continue;
                        }

                        EntityRack entityRack = GetEntityRackByRackId(rackId);
                        if (entityRack == null)
                        {
                            // Warnings report the module by BID and a zero-based SID, that is SID
                            // - 1.
                            string errMsg = string.Format(Language.Message.FailedToLoadModule, module.BID, module.SID - 1);
                            Log.Write(Logger.Level.Warn, errMsg);
                            continue;
                        }

                        // 因為電源單元是使用AH的特定電源單元, 所以SID要分開計算
                        int slotIndex = entityRack.SlotInfoList.Where(x => x.SupportModuleTypeList.Any(y => y == Obledex.PLC.Define.Enum.DetailModuleType.PowerSupply || y == Obledex.PLC.Define.Enum.DetailModuleType.CPU)).Count() + module.SID - 1;
                        MyResult<System.Guid> addResult = AddModuleToSlot(rackId, slotIndex, (int)deviceId, true, true);
                        if (!addResult.Result)
                        {
                            string errMsg = string.Format(Language.Message.FailedToLoadModule, module.BID, module.SID - 1);
                            Log.Write(Logger.Level.Warn, errMsg);
                            continue;
                        }

                        // The module is looked up by the Guid that AddModuleToSlot returned, so
                        // the comment and SyncId land on the instance just placed.
                        ModuleBase moduleBase = GetModuleBase(rackId, addResult.ReturnValue);
                        moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment = module.Comment;
                        moduleBase.SyncId.Value = (int)module.SyncId;

                        // 設定位址
                        AhSlotConfigData ahSlotConfigData = GetAhSlotConfigData(module);
                        // A rejected range is only logged; the module stays in place and its
                        // parameter block is still loaded.
                        if (!moduleBase.SetDeviceRange(ahSlotConfigData))
                        {
                            string errMsg = string.Format(Language.Message.FailedToLoadModule, module.BID, module.SID - 1);
                            Log.Write(Logger.Level.Warn, errMsg);
                        }

                        // 讀取ModuleBlock
                        string blockNumber = GetBlockNumber(moduleBase);
                        // The parameter block is matched by exact string equality with the number
                        // from GetBlockNumber. When no block matches, the module keeps whatever
                        // parameters it was created with.
                        ModuleBlock moduleBlock = hwHwInfo.ModuleBlockList.FirstOrDefault(x => x.BlockNumber.Equals(blockNumber));
                        if (moduleBlock != null)
                        {
                            // A false result is logged, and loading continues with the next
                            // module.
                            if (!LoadDdfParameterValue(moduleBase, moduleBlock))
                            {
                                string errMsg = string.Format(Language.Message.FailedToLoadModule, module.BID, module.SID - 1);
                                Log.Write(Logger.Level.Warn, errMsg);
                            }
                        }
                    }
                }
            }

            // Always OK: every failure above is reported only through the log.
            return MyResult.OK();
        }

        /// <summary>
        /// 取得HwhwInfo中Device的ModuleId 和 Version (for AH500)
        /// </summary>
        /// <param name="device">Device</param>
        /// <returns>回傳AhSlotConfigData物件</returns>
        private AhSlotConfigData LoadHwDlhwInfoDeviceAhSlotConfigData(Device device)
        {
            // Copies a Device's id, version and input/output type, start and length. Numeric
            // fields are narrowed with (ushort) casts, so under the default unchecked context a
            // value of 65536 would become 0, while the start numbers are copied without a cast.
            return new AhSlotConfigData()
            {
                ModuleId = (ushort)device.ModuleId,
                Version = (ushort)device.ModuleVersion,
                InDeviceType = (ushort)device.InputDataType,
                InStartNo = device.InputAddress,
                InWordCount = (ushort)device.InputLength,
                OutDeviceType = (ushort)device.OutputDataType,
                OutStartNo = device.OutputAddress,
                OutWordCount = (ushort)device.OutputLength
            };
        }

        /// <summary>
        /// 取得HwhwInfo中Module的ModuleId 和 Version (for AH500)
        /// </summary>
        /// <param name="module">Module</param>
        /// <returns>回傳AhSlotConfigData物件</returns>
        private AhSlotConfigData GetAhSlotConfigData(Module module)
        {
            // Same mapping as the Device version, but built from a Module; the module loop uses it
            // to build the range passed to SetDeviceRange.
            return new AhSlotConfigData()
            {
                ModuleId = (ushort)module.ModuleId,
                Version = (ushort)module.ModuleVersion,
                InDeviceType = (ushort)module.InputDataType,
                InStartNo = module.InputAddress,
                InWordCount = (ushort)module.InputLength,
                OutDeviceType = (ushort)module.OutputDataType,
                OutStartNo = module.OutputAddress,
                OutWordCount = (ushort)module.OutputLength
            };
        }
    }
}
