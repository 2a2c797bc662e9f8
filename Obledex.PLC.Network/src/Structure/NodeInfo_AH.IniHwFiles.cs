/*
 * Exports this AH-series node's hardware layout in two file formats by filling a data object and
 * passing it to HwConfigConverter to write. SaveIniFile gathers language, CPU code, connection
 * settings from a COMMGR connector, the ends of the main rack's X/Y/D ranges, and text entries
 * built per module for I/O ranges, exchange areas and mapped parameters. SaveHwFile builds a
 * module list, a rack list with comma-joined slot comments and slot counts, and system comment
 * lines taken from Remark. Both methods first require the main module's product series to be AH.
 * Exceptions thrown while the data is gathered become a failed result, and the writer's result is
 * returned unchanged.
 */
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Interface.ProjectConverter;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.Network.ProjectConverter.HWCONFIG;
using Obledex.PLC.ProjectFile.V0003;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MyResult = Obledex.PLC.Common.Utility.MyResult<bool>;

namespace Obledex.PLC.Network.Structure
{
    partial class NodeInfo_AH : NodeInfoBase
    {
        /// <summary>
        /// Builds an IspSoftIniInfo from the main module, the connector and every AH module on
        /// every rack, then writes it to path. A failed result comes back for a non-AH CPU or for
        /// any exception raised while the data is gathered.
        /// </summary>
        public override MyResult SaveIniFile(string path)
        {
            var cpuModuleBase = GetMainModuleBase();
            // GetMainModuleBase is called outside the try block, so an exception there or on this
            // property chain reaches the caller and does not become a failed result.
            if (cpuModuleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries != DeviceType.AH)
            {
                return MyResult.Failure(Language.Message.WrongCpuValue);
            }

            var info = new IspSoftIniInfo();

            try
            {
                // Takes the current UI culture name, not the system culture, and converts it to
                // the three-letter form stored in the ini.
                var locale = LanguageNameConverter.CultureNameToWindowsThreeLetter(Thread.CurrentThread.CurrentUICulture.Name);
                info.Language = locale;
                info.CPU = cpuModuleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.MachineCode.CpuCode;
                info.DeviceLabel = cpuModuleBase.FieldBus.HardwareConfiguration.ProductInfo.GetModuleLabelName();
                // SyncId, PriPath, MonitorRadix and DeviceType are fixed here and depend on no
                // node state.
                info.SyncId = string.Empty;
                info.PriPath = string.Empty;
                info.MonitorRadix = 0;
                info.DeviceType = 1;

                // Connection fields are filled only when the data source is a
                // CommgrConnectorSource. With any other source they keep the defaults of a new
                // IspSoftIniInfo.
                if (ConnectorSetting.DataSource is Structure.Connector.CommgrConnectorSource conInfo)
                {
                    // A zero or negative DriverId is written as 0, and ComNumber and ConInterface
                    // are treated the same way below.
                    info.DriverId = conInfo.DriverId > 0 ? conInfo.DriverId : 0;
                    info.DriverName = conInfo.DriverName;
                    info.TargetIp = string.IsNullOrWhiteSpace(conInfo.TargetIpAddressInfo.IpAddress) ? "0.0.0.0" : conInfo.TargetIpAddressInfo.IpAddress;
                    info.TargetPort = conInfo.TargetIpAddressInfo.Port;
                    info.TargetStation = conInfo.SlaveID;
                    info.IsNnu = conInfo.IsNnu;

                    info.ComNumber = conInfo.ComNumber > 0 ? conInfo.ComNumber : 0;
                    info.ConnectInterface = conInfo.ConInterface > 0 ? conInfo.ConInterface : 0;
                    info.FirstStationSyncId = conInfo.FirstStation;
                    info.EthCardName = conInfo.EthCardName;
                    info.EthCardMacAddress = conInfo.EthCardMacAddress;
                }
                else
                {
                    // This is only a warning. The ini is still written, just without connection
                    // data.
                    Log.Write(Level.Warning, "One of the nodes does not communicating via COMMGR, some features or external softwares may be unavailable");
                }

                // The end values of rack index 0's X, Y and D ranges become the start addresses of
                // the EIP RTU areas, placing those areas right after the main rack's I/O.
                var mainAXinputAddressEnd = GetDeviceRangeEndValueOfRackIndex(0, DataType.X);
                var mainRackYoutAddressEnd = GetDeviceRangeEndValueOfRackIndex(0, DataType.Y);
                var mainRackDoutAddressEnd = GetDeviceRangeEndValueOfRackIndex(0, DataType.D);

                info.RackId = "1";
                info.EipRtuStartAddressX = mainAXinputAddressEnd.ToString();
                info.EipRtuStartAddressY = mainRackYoutAddressEnd.ToString();
                info.EipRtuStartAddressD = mainRackDoutAddressEnd.ToString();
                // Redundant mode is "1" only when the CPU is an AhCpu560 whose IsRedundant is set.
                // Every other CPU gets "0".
                if (cpuModuleBase.FieldBus.HardwareConfiguration is AhCpu560 ahCpu560 && ahCpu560.IsRedundant)
                {
                    info.IsRedundantMode = "1";
                }
                else
                {
                    info.IsRedundantMode = "0";
                }

                foreach (var rackId in GetAllRackId())
                {
                    foreach (var moduleBase in GetAllModulebaseByRackId(rackId))
                    {
                        // Only modules whose device type is AH are listed, and network modules are
                        // skipped. The CPU module is included, so its I/O ranges produce entries
                        // too.
                        if (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType == DeviceType.AH
                            && moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.NetworkModule)
                        {
                            // A module with no slot information is left out completely, with no
                            // slot entry and no device entries.
                            var slot = GetHwSlotInfo(moduleBase);
                            if (slot is null)
                            {
                                continue;
                            }

                            info.SlotInfoList.Add(slot);

                            // The location text depends on BID and SID. BID 1, SID 0 gives "0,0".
                            // BID 1, SID 3 gives "1,2", because SID is lowered by one. BID 2, SID
                            // 3 gives "2,3", unchanged.
                            var memoryAddress = string.Empty;

                            // Cpu module base
                            if (slot.BID == 1 && slot.SID == 0)
                            {
                                memoryAddress += "0,0";
                            }
                            // rack module base
                            else if (slot.BID == 1 && slot.SID > 0)
                            {
                                memoryAddress += $"1,{slot.SID - 1}";
                            }
                            // module base
                            else
                            {

                                memoryAddress += $"{slot.BID},{slot.SID}";

                            }

                            // A range whose DataType is DataType.未指定 adds no entry. Otherwise the
                            // entry is display name, start, "#", word count, the HWCONFIG tag, the
                            // location, the module name and "I/O". With display name "X", start 0,
                            // count 16 and location "1,2", that gives "X0#16 ,[HWCONFIG], L[1,2],
                            // <name>, I/O".
                            if (moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType != DataType.未指定)
                            {
                                var temp = new HardwareDeviceItem { Value = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType.GetDisplayName(), RackNo = slot.BID, SlotNo = slot.SID };

                                var count = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize;
                                temp.Value += moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue;
                                temp.Value += "#";
                                temp.Value += count;
                                temp.Value += " ,[HWCONFIG], L[";
                                temp.Value += memoryAddress;
                                temp.Value += "], ";
                                temp.Value += moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name;
                                temp.Value += ", I/O";
                                info.HardwareDevice.ItemList.Add(temp);
                                // Count is raised with every ItemList.Add in this method, so it
                                // always equals the number of items added here.
                                info.HardwareDevice.Count++;
                            }
                            // The output range uses the same format as the input range. When both
                            // are set, the input entry comes before the output entry.
                            if (moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType != DataType.未指定)
                            {
                                var count = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize;

                                var temp = new HardwareDeviceItem { Value = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType.GetDisplayName(), RackNo = slot.BID, SlotNo = slot.SID };
                                temp.Value += moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue;
                                temp.Value += "#";
                                temp.Value += count;
                                temp.Value += " ,[HWCONFIG], L[";
                                temp.Value += memoryAddress;
                                temp.Value += "], ";
                                temp.Value += moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name;
                                temp.Value += ", I/O";
                                info.HardwareDevice.ItemList.Add(temp);
                                info.HardwareDevice.Count++;
                            }

                            if (moduleBase.FieldBus.HardwareConfiguration is AhXxEmc)
                            {
                                // Keeps only parameters 10088, 10091, 10094 and 10097 whose
                                // converted value, written as decimal text, differs from Default.
                                // A parameter still at its default adds no exchange entry.
                                var emcMachine = moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.Where(x =>
                                                                                                                    (x.Param_N == 10088 && x.Value.ConvertHexStringToInt32().ToString() != x.Default) ||
                                                                                                                    (x.Param_N == 10091 && x.Value.ConvertHexStringToInt32().ToString() != x.Default) ||
                                                                                                                    (x.Param_N == 10094 && x.Value.ConvertHexStringToInt32().ToString() != x.Default) ||
                                                                                                                    (x.Param_N == 10097 && x.Value.ConvertHexStringToInt32().ToString() != x.Default));

                                if (emcMachine.Any())
                                {
                                    foreach (var item in emcMachine)
                                    {
                                        var temp = new HardwareDeviceItem { Value = "D", RackNo = slot.BID, SlotNo = slot.SID };
                                        // Parameters 10088 and 10091 give a "D" prefix, and 10094
                                        // and 10097 give "M".
                                        if (item.Param_N == 10088 || item.Param_N == 10091)
                                        {
                                            temp.Value = "D";
                                        }
                                        else if (item.Param_N == 10094 || item.Param_N == 10097)
                                        {
                                            temp.Value = "M";
                                        }

                                        temp.Value += item.Value.ConvertHexStringToInt32();
                                        temp.Value += "#";
                                        // The length comes from the parameter two numbers higher.
                                        // If 10088 converts to 100 and 10090 converts to 10, the
                                        // entry reads "D100#10 ,[HWCONFIG], L[...], <name>,
                                        // Exchange".
                                        var next = moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == item.Param_N + 2);
                                        temp.Value += next.Value.ConvertHexStringToInt32();
                                        temp.Value += " ,[HWCONFIG], L[";
                                        temp.Value += memoryAddress;
                                        temp.Value += "], ";
                                        temp.Value += moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name;
                                        temp.Value += ", Exchange";
                                        info.HardwareDevice.ItemList.Add(temp);
                                        info.HardwareDevice.Count++;
                                    }
                                }
                            }
                            else if (moduleBase.FieldBus.HardwareConfiguration is AhXxEn)
                            {
                                // For this module type, parameters 52 and 54 always add an entry,
                                // with no default check. The prefix is always "D".
                                var emcMachine = moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.Where(x =>
                                                                                                                    (x.Param_N == 52 || x.Param_N == 54));

                                if (emcMachine.Any())
                                {
                                    foreach (var item in emcMachine)
                                    {
                                        var temp = new HardwareDeviceItem { Value = "D", RackNo = slot.BID, SlotNo = slot.SID };
                                        temp.Value += item.Value.ConvertHexStringToInt32();
                                        temp.Value += "#";
                                        // Here the length parameter is the next number, so 53
                                        // gives the length for 52 and 55 gives the length for 54.
                                        var next = moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == item.Param_N + 1);
                                        temp.Value += next.Value.ConvertHexStringToInt32();
                                        temp.Value += " ,[HWCONFIG], L[";
                                        temp.Value += memoryAddress;
                                        temp.Value += "], ";
                                        temp.Value += moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name;
                                        temp.Value += ", Exchange";
                                        info.HardwareDevice.ItemList.Add(temp);
                                        info.HardwareDevice.Count++;
                                    }
                                }
                            }

                            // Every parameter that carries MappingInformation adds a "CR" entry.
                            // The prefix is the display name of the module's output range type,
                            // followed by the mapping's DataType and then its Size.
                            foreach (var parameterMapping in moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.Where(x => x.MappingInformation is not null))
                            {
                                var parameterMappingInfo = parameterMapping.MappingInformation;
                                var pointSize = parameterMappingInfo.Size;
                                var temp = new HardwareDeviceItem { Value = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType.GetDisplayName(), RackNo = slot.BID, SlotNo = slot.SID };
                                temp.Value += parameterMappingInfo.DataType;
                                temp.Value += "#";
                                temp.Value += pointSize;
                                temp.Value += " ,[HWCONFIG], L[";
                                temp.Value += memoryAddress;
                                temp.Value += "], ";
                                temp.Value += moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name;
                                temp.Value += ", CR";
                                info.HardwareDevice.ItemList.Add(temp);
                                info.HardwareDevice.Count++;
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                // The full exception text, stack trace included, becomes the failure message.
                return MyResult.Failure(e.ToString());
            }

            // The writer runs outside the try block, so its failures come back in its own result
            // or as its own exceptions.
            return HwConfigConverter.SaveIspSoftIni(info, path);
        }

        /// <summary>
        /// Builds an HwHwInfo holding the CPU slot, module blocks, a module list, a rack list and
        /// system comments, then writes it to path. An AhXxEmc CPU returns success and writes no
        /// file.
        /// </summary>
        public override MyResult SaveHwFile(string path)
        {
            var cpuModuleBase = GetMainModuleBase();

            // This check comes before the series check, so an AhXxEmc CPU returns OK even when its
            // series is not AH.
            if (cpuModuleBase.FieldBus.HardwareConfiguration is AhXxEmc)
            {
                return MyResult.OK(true);
            }

            var prodSeries = cpuModuleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries;
            if (prodSeries != DeviceType.AH)
            {
                return MyResult.Failure(Language.Message.WrongCpuValue);
            }

            // Reads the download packet before the try block. Its IOTableCode becomes OnlineCode
            // below, and an exception here is not turned into a failed result.
            var ahInfo = AhPacketHWCONFIGDownload();

            var info = new HwHwInfo
            {
                DeviceType = prodSeries,
            };

            try
            {
                // The CPU slot is required. Without it the method fails with a fixed message and
                // writes nothing.
                var cpuSlotInfo = GetHwSlotInfo(cpuModuleBase);
                if (cpuSlotInfo is null)
                {
                    return MyResult.Failure("cpuSlotInfo is null in GetHwSlotInfo(cpuModuleBase).");
                }

                info.CpuSlotInfo = cpuSlotInfo;

                // The same rack id list drives every pass below, so its order sets module
                // numbering, rack numbering and the order of the comment strings.
                var rackIdList = GetAllRackId();

                foreach (var rackId in rackIdList)
                {
                    var rack = GetEntityRackByRackId(rackId);

                    var moduleBaseList = GetAllModulebaseByRackId(rackId);

                    foreach (var moduleBase in moduleBaseList)
                    {
                        // CPU and network modules get no module block. A module whose block comes
                        // back null is skipped.
                        if (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.CPU_Module && moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.NetworkModule)
                        {
                            var moduleBlock = GetModuleBlock(moduleBase);
                            if (moduleBlock is null)
                            {
                                continue;
                            }

                            info.ModuleBlockList.Add(moduleBlock);
                        }
                    }
                }

                // Counts the modules added to ModuleList. Each module's Number is this count plus
                // one, so numbering starts at 1 and runs on across racks.
                var moduleNumber = 0u; // ModuleNumber
                ushort rackIndex = 0;

                foreach (var rackId in rackIdList)
                {
                    var rack = GetEntityRackByRackId(rackId);

                    var moduleBaseList = GetAllModulebaseByRackId(rackId);

                    foreach (var moduleBase in moduleBaseList)
                    {
                        if (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.CPU_Module && moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.NetworkModule)
                        {
                            var module = new Module();

                            GetModuleLocation(moduleBase, out var backplaneNumber, out var slotIndex);

                            // A module is Normal only when its ModuleState is 已註冊, 忽略骨架 or
                            // 模組驗證___可下載. Every other state is Abnormal.
                            if (moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.已註冊 ||
                                moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.忽略骨架 ||
                                moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.模組驗證___可下載)
                            {
                                module.Status = AhModuleStatus.Normal;
                            }
                            else
                            {
                                module.Status = AhModuleStatus.Abnormal;
                            }

                            module.BID = (ushort)backplaneNumber;
                            module.SID = (ushort)slotIndex;
                            module.ModuleName = moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name;
                            var moduleCode = moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode;
                            // The last seven characters of ProdCode are parsed as hexadecimal. A
                            // code ending "0123ABC" gives 0x0123ABC, which is 1194684. A code
                            // shorter than seven characters throws, and the catch turns that into
                            // a failed result.
                            var moduleIdString = moduleCode.Substring(moduleCode.Length - 7, 7);
                            if (!string.IsNullOrWhiteSpace(moduleIdString))
                            {
                                module.ModuleId = Convert.ToInt32("0x" + moduleIdString, 16);
                            }

                            // The DDF version string is converted by DataConvert and stored as an
                            // int.
                            module.ModuleVersion = (int)DataConvert.GetDdfVersionFromString(moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion);
                            module.SyncId = (uint)moduleBase.SyncId.Value;
                            module.Number = moduleNumber + 1;
                            module.InputDataType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType;
                            module.InputAddress = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue;
                            // Word counts are cast to ushort, so the file stores them as 16-bit
                            // lengths.
                            module.InputLength = (ushort)moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize;
                            module.OutputDataType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType;
                            module.OutputAddress = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue;
                            module.OutputLength = (ushort)moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize;

                            var comment = moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment;
                            // Commas become periods because module comments are later joined with
                            // commas into the rack's Comment string. A null comment is written as
                            // empty.
                            module.Comment = comment is null ? string.Empty : comment.Replace(",", ".");

                            info.ModuleList.Add(module);

                            moduleNumber++;
                        }
                    }

                    rackIndex++;

                }

                var rackNoString = string.Empty;
                var slotCountInfoString = string.Empty;

                // rackIndex is reset for the rack pass. After the increment below it is 1-based,
                // which is how the first rack is found and how modules are matched by BID.
                rackIndex = 0;

                foreach (var rackId in rackIdList)
                {
                    var rack = GetEntityRackByRackId(rackId);

                    // Number is taken before rackIndex is incremented, so racks are numbered 1, 2,
                    // 3 in list order.
                    var backplaneObj = new Rack
                    {
                        Number = (ushort)(rackIndex + 1),
                    };
                    rackIndex++;
                    // The first rack in the list uses the main rack code from its DDF, and every
                    // later rack uses the extension rack code. Both are converted to UInt16.
                    if (rackIndex == 1)
                    {
                        var mainRackCode = rack.DdfInfo.UserDefine.MachineCode.MainRackCode;
                        backplaneObj.RackId = mainRackCode.ConvertHexStringToUInt16();
                    }
                    else
                    {
                        var extensionRackCode = rack.DdfInfo.UserDefine.MachineCode.ExtensionRackCode;
                        backplaneObj.RackId = extensionRackCode.ConvertHexStringToUInt16();
                    }

                    // Each rack id is followed by a comma, so two racks give a string such as
                    // "<id1>,<id2>," with a trailing comma.
                    rackNoString += backplaneObj.RackId + ",";

                    // Comment is a comma-separated row. It holds the network module's comment,
                    // then the CPU comment on the first rack only, then one field per ordinary
                    // slot. A first rack with network comment "Net", CPU comment "Main" and two
                    // slots, the first holding module comment "A" and the second empty, gives
                    // "Net,Main,A,,".
                    backplaneObj.Comment = string.Empty;

                    // Only the first network module found on the rack supplies the leading field.
                    // With none, that field is left empty.
                    var networkModuleInBackplane = GetAllModulebaseByRackId(rackId).FirstOrDefault(x => x.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.NetworkModule);

                    if (networkModuleInBackplane is null)
                    {
                        backplaneObj.Comment += ",";
                    }
                    else
                    {
                        var componentComment = networkModuleInBackplane.FieldBus.HardwareConfiguration.ProductInfo.Comment;
                        var moduleComment = string.Empty;
                        if (!string.IsNullOrEmpty(componentComment))
                        {
                            moduleComment = componentComment.Replace(",", ".");
                        }
                        backplaneObj.Comment += $"{moduleComment},";
                    }

                    if (rackIndex == 1)
                    {
                        var componentComment = cpuModuleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment;
                        var cpuComment = string.Empty;
                        if (!string.IsNullOrEmpty(componentComment))
                        {
                            cpuComment = componentComment.Replace(",", ".");
                        }
                        backplaneObj.Comment += $"{cpuComment},";
                    }

                    // slotIndex starts at 1 and advances only for slots that accept neither CPU
                    // nor network modules. It is the SID matched against the module list.
                    var slotIndex = (ushort)1;
                    ushort backplaneSlotCountInfo = 0;

                    foreach (var slot in rack.SlotInfoList)
                    {
                        // Slots that accept CPU or network modules add neither a comment field nor
                        // a slot count.
                        if (!slot.SupportModuleTypeList.Any(x => x == DetailModuleType.CPU_Module))
                        {
                            if (!slot.SupportModuleTypeList.Any(x => x == DetailModuleType.NetworkModule))
                            {
                                if (slot.ModuleInfo is null)
                                {
                                    backplaneObj.Comment += ",";
                                }
                                else
                                {
                                    // The module is found by matching its stored BID to the
                                    // 1-based rack position and its SID to the ordinary-slot
                                    // counter. With no match the field stays empty.
                                    var targetModule = info.ModuleList.FirstOrDefault(x => x.BID == rackIndex && x.SID == slotIndex);
                                    if (targetModule is null)
                                    {
                                        backplaneObj.Comment += ",";
                                    }
                                    else
                                    {
                                        backplaneObj.Comment += $"{targetModule.Comment},";
                                    }
                                }

                                // Empty slots are counted as well, so the count is the number of
                                // ordinary slots on the rack, not the number of modules in them.
                                backplaneSlotCountInfo++;
                                slotIndex++;
                            }
                        }
                    }

                    // Gives one count per rack with a trailing comma, for example "8,12," for two
                    // racks.
                    slotCountInfoString += $"{backplaneSlotCountInfo},";
                    info.RackList.Add(backplaneObj);
                }

                info.RackId = rackNoString;
                info.RackInfo = slotCountInfoString;
                info.RackInst = info.RackList.Count();
                var nioCount = 0;

                foreach (var rackId in rackIdList)
                {
                    var rack = GetEntityRackByRackId(rackId);

                    // Counts RemoteIO modules on every rack, leaving out AhXxScm configurations.
                    nioCount += rack.GetModuleBaseList().Where(x => x.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.RemoteIO && x.FieldBus.HardwareConfiguration is not AhXxScm).Count();
                }

                info.NIOCount = nioCount;
                info.FileVersion = 3;
                info.ModuleInst = (int)moduleNumber;
                info.HW_Check = "OBLEDEX-IABG";
                // IOTableCode is written as uppercase hexadecimal with no prefix.
                info.OnlineCode = ahInfo.IOTableCode.ToString("X");
                info.SoftwareVersion = 0;
                // SynchId is the largest module SyncId, or 0 when the list is empty, because Max
                // would throw on an empty list.
                info.SynchId = info.ModuleList.Count > 0 ? (int)info.ModuleList.Max(x => x.SyncId) : 0;
                if (string.IsNullOrWhiteSpace(Remark))
                {
                    // SysCommentList is assigned only when Remark has text. A blank Remark just
                    // sets the count to 0.
                    info.SysCommentCount = 0;
                }
                else
                {
                    // Splits on '\n' and removes '\r' from each line, so both line-ending styles
                    // work. "a\r\nb\r\n" gives "a" and "b": only a blank last piece is dropped,
                    // and blank lines in the middle are kept.
                    var sysCommentList = Remark.Split('\n').ToList();

                    info.SysCommentList = new List<string>();
                    for (var i = 0; i < sysCommentList.Count; i++)
                    {
                        var line = sysCommentList[i].Replace("\r", string.Empty);
                        if (i == sysCommentList.Count - 1 && string.IsNullOrWhiteSpace(line))
                        {
                            break;
                        }

                        info.SysCommentList.Add(line);

                    }

                    // The count is taken after the trailing blank line is removed, so it matches
                    // the list.
                    info.SysCommentCount = info.SysCommentList.Count();
                }

            }
            catch (Exception e)
            {
                // The full exception text becomes the failure message, as in SaveIniFile.
                return MyResult.Failure(e.ToString());
            }

            // The writer is called outside the try block, and its result is returned unchanged.
            return HwConfigConverter.SaveHwHw(info, path);
        }
    }
}
