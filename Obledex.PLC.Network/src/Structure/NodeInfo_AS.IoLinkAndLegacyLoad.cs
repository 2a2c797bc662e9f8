/*
 * Rebuilds an AS-series node's hardware configuration from saved project data. SetIoLink copies
 * the IO-Link devices recorded on a project module's ports onto that module's IO-Link master. For
 * each port it picks a known, unknown or default device according to an IODD lookup, and it
 * appends user-facing messages to a list owned by the caller. LoadLegacyHwconfigProjectForAs reads
 * the legacy .dlhw file stored beside the project file and compares its CPU with the one recorded
 * in the INI data. It then follows one of two layouts: a device list (non-DUP) or a rack/slot list
 * (DUP). Both layouts add modules through AddModuleToFront or AddModuleToTail, resolve them again
 * with GetModuleBase, and only then apply parameters, comments, sync ids, data exchange and I/O
 * ranges.
 */
using Obledex.PLC.Common;
using Obledex.PLC.Common.Communication.Protocol.AS;
using Obledex.PLC.Common.CustomUI;
using Obledex.PLC.Common.Interface;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Interface.ProjectConverter;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.Language;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.Network.ProjectConverter.HWCONFIG;
using Obledex.PLC.ProjectFile.V0003;
using MoreLinq;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Obledex.PLC.Network.Structure
{
    /// <summary>
    /// 新装置准备,增删装置模块,关闭/保存装置,
    /// </summary>
    internal partial class NodeInfo_AS : NodeInfoBase
    {
        #region 裡

        /// <summary>
        /// Devices are added to the master in the order they appear in the project list.
        /// messageList is only appended to and never cleared, so one list can collect messages
        /// across several modules. If the project lists devices and the hardware configuration is
        /// IO-Link capable but has no master, the method throws InvalidOperationException and adds
        /// nothing for that module.
        /// </summary>
        private void SetIoLink(ProjectModule moduleProject, ModuleBase moduleBase, ref List<string> messageList)
        {
            #region 非異常狀態下會執行的操作
            // Returning here first means a module with no recorded IO-Link devices never reaches
            // the master check, so it cannot throw even if its master is missing.
            if (!moduleProject.IoLinkMaster.IoLinkDevices.Any()) return;

            // A module whose hardware configuration does not implement IIoLinkInfo is skipped
            // silently, even when the project lists devices for it.
            if (!(moduleBase.FieldBus.HardwareConfiguration is IIoLinkInfo ioLinkInfo)) return;

            //主機異常時直接中斷
            if (ioLinkInfo.IoLinkMaster == null)
                throw new InvalidOperationException();

            foreach (var ioLinkDevice in moduleProject.IoLinkMaster.IoLinkDevices)
            {
                IOLinkDeviceBase projectIoLinkDevice;

                #region 是否為已知裝置
                // Ports without an identified sensor fall through to the default-device branch
                // below, which keeps only the port index before the shared settings are copied.
                if (ioLinkDevice.HasSensor)
                {
                    // The revision id, cast to int, must be a defined IoddVersion value. If it is
                    // not, the port receives a default Standard-mode sensor, and a warning is both
                    // added to messageList and shown in a modal dialog. The continue then skips
                    // the shared settings copy and AddIoLinkDevice for this port.
                    if (!Enum.IsDefined(typeof(IoddVersion), (int)(ioLinkDevice.RevisionId)))
                    {
                        GetModuleLocation(moduleBase, out var rackId, out var rackSlotId);
                        var rackName = GetRackName(GetRackIdByBid(rackId));
                        // PortIndex is zero-based, so the +1 gives the one-based port number users
                        // see. The revision is printed as two decimal digits, for example 5
                        // becomes "05".
                        var message = string.Format(Message.UnsupportedVersion, rackName, rackSlotId, ioLinkDevice.PortIndex + 1, string.Format("{0:00}", Convert.ToInt16(ioLinkDevice.RevisionId)));
                        messageList.Add(message);
                        MyRestrictMessageBox.ShowDialog($"{message}\n{Message.DeviceNotBeAdded}", Language.Common.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                        ioLinkInfo.IoLinkMaster.AddDefaultSensor(ioLinkDevice.PortIndex, OperatingMode.Standard);
                        continue;
                    }
                    
                    // The enum name is built from the revision written in hex, for example
                    // revision 0x11 gives "11" and then "V11". This only resolves if the enum
                    // member names spell the hex form of their numeric values, which the IsDefined
                    // check above tests by number.
                    var version = ("V" + string.Format("{0:x}", ioLinkDevice.RevisionId)).ChangeToEnum<IoddVersion>();
                    var ioddDevice = new IoddDevice(version, ioLinkDevice.VendorId, ioLinkDevice.DeviceId, ioLinkDevice.ProductId);

                    // A true Result means an IODD description was found for this
                    // version/vendor/device/product combination, and ReturnValue holds its id.
                    // That id becomes the known device's description key below.
                    var ioddDeviceId = DiaReader.GetIoddDeviceId(ioddDevice.Version, ioddDevice.VendorId, ioddDevice.DeviceId, ioLinkDevice.ProductId);
                    if (ioddDeviceId.Result)
                    {
                        projectIoLinkDevice = new IOLinkDeviceIsKnown((uint)ioLinkDevice.PortIndex, (uint)ioddDeviceId.ReturnValue, ioLinkDevice.ProductId);
                        #region 補上參數
                        //參數有修改才need更新
                        if (ioLinkDevice.ModifiedParameterList.Any())
                        {
                            if (projectIoLinkDevice is IOLinkDeviceIsKnown knownIoLinkDevice && ioLinkDevice.ModifiedParameterList.Any())
                            {
                                // Only entries matching both Index and Subindex are overwritten,
                                // through FormattedValue on the known device's parameter list.
                                // Modified project parameters with no match are dropped without
                                // any message.
                                var ioLinkParam = knownIoLinkDevice.AllParameterList;
                                foreach (var parameter in ioLinkDevice.ModifiedParameterList)
                                {
                                    var ioddPara = ioLinkParam.FirstOrDefault(x => x.Index == parameter.Index && x.Subindex == parameter.SubIndex);
                                    if (ioddPara is not null)
                                        ioddPara.FormattedValue = parameter.Value;
                                }
                            }
                        }
                        #endregion
                    }
                    else if (ioddDevice.Version == IoddVersion.V11)//IoddVersion 1.1(V11) as IoddVersion 1.0(V10)
                    {
                        // Retries the same identity against the V10 descriptions. On a match the
                        // device is built from the V10 description, marked with the
                        // IoddVersionSupported comment and logged as a warning.
                        ioddDeviceId = DiaReader.GetIoddDeviceId(IoddVersion.V10, ioddDevice.VendorId, ioddDevice.DeviceId, ioLinkDevice.ProductId);
                        if (ioddDeviceId.Result)
                        {
                            // The comment set here is kept because the project comment is appended
                            // later with +=, so this notice ends up in front of the user's text.
                            projectIoLinkDevice = new IOLinkDeviceIsKnown((uint)ioLinkDevice.PortIndex, (uint)ioddDeviceId.ReturnValue, ioLinkDevice.ProductId)
                            {
                                Comment = Message.IoddVersionSupported,
                            };

                            Log.Write(Level.Warn, projectIoLinkDevice.DeviceName + "：" + Message.IoddVersionSupported);

                            #region 補上參數
                            //參數有修改才need更新
                            if (ioLinkDevice.ModifiedParameterList.Any())
                            {
                                if (projectIoLinkDevice is IOLinkDeviceIsKnown knownIoLinkDevice && ioLinkDevice.ModifiedParameterList.Any())
                                {
                                    var ioLinkParam = knownIoLinkDevice.AllParameterList;
                                    foreach (var parameter in ioLinkDevice.ModifiedParameterList)
                                    {
                                        var ioddPara = ioLinkParam.FirstOrDefault(x => x.Index == parameter.Index && x.Subindex == parameter.SubIndex);
                                        if (ioddPara is not null)
                                            ioddPara.FormattedValue = parameter.Value;
                                    }
                                }
                            }
                            #endregion
                        }
                        else
                        {
                            // The unknown device keeps the raw version, vendor, device and product
                            // ids, so the port's identity is preserved even though no description
                            // exists.
                            projectIoLinkDevice = new IOLinkDeviceIsUnknown((uint)ioLinkDevice.PortIndex, version, ioLinkDevice.VendorId, ioLinkDevice.DeviceId, ioLinkDevice.ProductId);
                            #region 這個訊息已決定要改從UI才匯入, 有需求可以重構此段
                            GetModuleLocation(moduleBase, out var rackId, out var rackSlotId);
                            var rackName = GetRackName(GetRackIdByBid(rackId));
                            var moduleId = GetRackIdByBid(rackId);
                            // A rack index of 0 selects the main-unit message. Any other index
                            // selects the RTU message, which also includes that index.
                            var moduleIndex = GetRackIndexByRackId(moduleId);

                            var message = string.Empty;
                            if (moduleIndex == 0)
                            {
                                message = string.Format(Message.MainPortNotMappingIoddFile, rackSlotId, ioLinkDevice.PortIndex + 1, ioLinkDevice.ProductId);
                            }
                            else
                            {
                                message = string.Format(Message.RTUPortNotMappingIoddFile, moduleIndex, rackSlotId, ioLinkDevice.PortIndex + 1, ioLinkDevice.ProductId);
                            }

                            messageList.Add(message);
                            #endregion
                        }
                    }
                    else
                    {
                        // Any version other than V11 that has no IODD match becomes an unknown
                        // device at once. It gets the same main/RTU message as the failed V11
                        // fallback.
                        projectIoLinkDevice = new IOLinkDeviceIsUnknown((uint)ioLinkDevice.PortIndex, version, ioLinkDevice.VendorId, ioLinkDevice.DeviceId, ioLinkDevice.ProductId);

                        #region 這個訊息已決定要改從UI才匯入, 有需求可以重構此段
                        GetModuleLocation(moduleBase, out var rackId, out var rackSlotId);
                        var rackName = GetRackName(GetRackIdByBid(rackId));
                        var moduleId = GetRackIdByBid(rackId);
                        var moduleIndex = GetRackIndexByRackId(moduleId);

                        var message = string.Empty;
                        if (moduleIndex == 0)
                        {
                            message = string.Format(Message.MainPortNotMappingIoddFile, rackSlotId, ioLinkDevice.PortIndex + 1, ioLinkDevice.ProductId);
                        }
                        else
                        {
                            message = string.Format(Message.RTUPortNotMappingIoddFile, moduleIndex, rackSlotId, ioLinkDevice.PortIndex + 1, ioLinkDevice.ProductId);
                        }

                        messageList.Add(message);
                        #endregion
                    }
                }
                else
                {
                    projectIoLinkDevice = new IOLinkDeviceIsDefault((uint)ioLinkDevice.PortIndex);
                }
                #endregion

                // These settings are copied the same way whichever branch built the device: known,
                // unknown or default.
                projectIoLinkDevice.OperatingMode = ioLinkDevice.OperatingMode;
                projectIoLinkDevice.PortCycle = ioLinkDevice.PortCycle;
                projectIoLinkDevice.InspectionLevel = ioLinkDevice.InspectionLevel;
                projectIoLinkDevice.DataStorage = ioLinkDevice.DataStorage;
                projectIoLinkDevice.DIDOType = ioLinkDevice.DiDoType;
                projectIoLinkDevice.CycleTimeUs = ioLinkDevice.CycleTimeUs;
                projectIoLinkDevice.Guid = ioLinkDevice.Guid;
                // Appending with += keeps any comment already set during construction, such as the
                // V10 fallback notice.
                projectIoLinkDevice.Comment += ioLinkDevice.Comment;
                // The device is registered only after all of its settings are applied, so the
                // master never holds a partly configured device.
                ioLinkInfo.IoLinkMaster.AddIoLinkDevice(projectIoLinkDevice);
            }
            #endregion
        }

        /// <summary>
        /// Derives the .ex and .dlhw paths from filePath's folder and file name, for example
        /// "proj.xyz" gives "proj.ex" and "proj.dlhw" in the same folder. The method returns
        /// failure only when loading the .dlhw fails or when adding a module fails. Problems with
        /// .ex files are logged as warnings and loading continues, and a null .dlhw result returns
        /// OK with nothing imported.
        /// </summary>
        private MyResult LoadLegacyHwconfigProjectForAs(string filePath, IspSoftIniInfo ispIniInfo)
        {
            var mainModule = GetMainModuleBase();
            var path = System.IO.Path.GetDirectoryName(filePath);
            var fileName = System.IO.Path.GetFileNameWithoutExtension(filePath);

            //AS DP, MS, CS專案沒有.ex
            var exFilePath = Path.Combine(path, fileName + ".ex");
            var dlHwFilePath = Path.Combine(path, fileName + ".dlhw");

            //多轉換這一步是爲了后面判斷是否改了CPU
            var dlhwResult = HwConfigConverter.LoadHwDlhw(mainModule.FieldBus.HardwareConfiguration.ProductInfo.DeviceType, dlHwFilePath);
            // The loader's error message is passed unchanged to the caller.
            if (!dlhwResult.Result)
                return MyResult.Failure(dlhwResult.ErrorMessage);

            var hwDlhwInfo = dlhwResult.ReturnValue;

            var cpuChanged = false;
            // A successful load with no content counts as nothing to import, and the node's
            // configuration is left untouched.
            if (hwDlhwInfo == null)
                return MyResult.OK();

            // The CPU is the Main-position entry of rack 0. If no such entry exists, cpuChanged
            // stays false.
            var cpu = hwDlhwInfo.DeviceList.FirstOrDefault(x => x.PositionSide == ModulePosition.Main && x.RackNo == 0);
            if (cpu != null)
            {                
                var cpuCodeFromDlhw = DiaReader.GetDeviceIdByCpuModuleNo(ispIniInfo.CPU.ToString());//爲dlhw裏記錄的cpu
                // The % 10000 keeps the last four decimal digits, and PadLeft restores leading
                // zeros, for example 1230042 gives 42 and then "0042".
                var machineCode = cpu.ModuleId % 10000;
                var cpuCodeFromHw = DiaReader.GetDeviceIdByMachineCode(machineCode.ToString().PadLeft(4, '0'), "AS");//爲configdata裏記錄的cpu

                // cpuChanged is passed to ShouldParamImportedFromAsSeriesProject in both layouts,
                // where it filters which CPU parameters are imported.
                if (cpuCodeFromDlhw != cpuCodeFromHw)
                {
                    cpuChanged = true;
                }
            }

            // IsFromDUP selects the layout: the device list with rack and slot numbers here, or
            // the rack/slot info list in the else-if branch.
            if (!hwDlhwInfo.IsFromDUP)
            {
                if (hwDlhwInfo.SysCommentList.Count > 0)
                {
                    // Each system comment is followed by a newline, so Remark ends with a trailing
                    // newline. With no comments, Remark is not assigned.
                    var remark = string.Empty;
                    foreach (var info in hwDlhwInfo.SysCommentList)
                    {
                        remark += info + System.Environment.NewLine;
                    }
                    this.Remark = remark;
                }

                #region 添加ODVA模块               
                //如果dlhw中有ODVA模块, 则补加上
                var odvaDevice = hwDlhwInfo.DeviceList.FirstOrDefault(x => x.PositionSide == ModulePosition.Power && x.RackNo == 0 && x.SlotIndex == 0);
                // A ModuleId of 0 is treated as an empty power slot, so no module is added.
                if (odvaDevice != null && odvaDevice.ModuleId != 0)
                {
                    var code = odvaDevice.ModuleId;
                    // Substring(3, 4) takes the fourth to seventh characters of the decimal text,
                    // for example 1234567 gives "4567". Fewer than seven digits throws
                    // ArgumentOutOfRangeException.
                    var deviceId = DiaReader.GetDeviceIdByMachineCode(code.ToString().Substring(3, 4), "AS");//因为从dlhw中读取出来的高位为00, 去掉

                    // A negative device id means the lookup found no match. The load then
                    // continues without the power module.
                    if (deviceId < 0)
                    {
                        Log.Write(Level.Warn, Message.LoadPowerDataFailed);
                    }
                    else
                    {
                        // BID 1 is rack 0, which matches the RackNo + 1 mapping used in the slot
                        // loop below.
                        var rackId0 = GetRackIdByBid(1);

                        // Adding to the front places this module ahead of the existing ones.
                        // ReturnValue identifies the new module so its ModuleBase can be fetched.
                        var result = AddModuleToFront(rackId0, (int)deviceId, true);

                        if (!result.Result)
                        {
                            Log.Write(Level.Error, result.ErrorMessage);
                            MyRestrictMessageBox.ShowDialog(result.ErrorMessage, Language.Common.Error, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                            // Returning here stops the whole import, and nothing in this method
                            // removes modules that were already added.
                            return new MyResult() { Result = false, ErrorMessage = result.ErrorMessage };
                        }

                        var odvaModuleBase = GetModuleBase(rackId0, result.ReturnValue);
                        odvaModuleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment = odvaDevice.Comment;
                        odvaModuleBase.SyncId.Value = (int)odvaDevice.SyncId;
                    }
                }
                #endregion
                #region CPU
                //如果確認此project的cpu已經換了, 那CPU的ddfParam屬性值要不要還匯入?最後的結論是不讀
                LoadDdfParameterValue(mainModule, hwDlhwInfo, "10",
                    ddfParameterValue => ShouldParamImportedFromAsSeriesProject(ddfParameterValue, cpuChanged));

                // The "10" card index passed above follows the slot loop's scheme: rack 0 plus one
                // gives "1", and main slot index 0 gives "0".
                mainModule.SyncId.Value = (int)cpu.SyncId;
                #endregion

                #region Rtu
                // RowCount includes the main rack, so subtracting one gives the number of remote
                // racks, for example 3 rows means 2 RTUs.
                int rowCount = hwDlhwInfo.RowCount - 1;
                mainModule.FieldBus.HardwareConfiguration.RtuBehavior.GetRemoteModuleCount(out var remoteModuleCount);
                if (rowCount > 0)
                {
                    // Only a mismatch changes the configuration: function card slot 1 gets an
                    // iLink master card, and the remote module count is set. With no remote racks,
                    // or an equal count, nothing changes.
                    if (remoteModuleCount != rowCount)
                    {
                        var functionCardPortId = mainModule.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.Slot1);
                        mainModule.FieldBus.HardwareConfiguration.FunctionCardBehavior.AddFunctionCardSlot(functionCardPortId, FunctionCardSlotType.HH_ILINK_MASTER);

                        mainModule.FieldBus.HardwareConfiguration.RtuBehavior.GetWorkingModeParameterNo();
                        mainModule.FieldBus.HardwareConfiguration.RtuBehavior.SetRemoteModuleCount(rowCount);
                    }
                }
                #endregion

                #region 从ex文件中获得DataExchange, 只有产品码等于当前机型的DataExchange数据才导入
                //从ex文件中获得DataExchange
                var hwExInfoResult = HwConfigConverter.LoadHwExForAs(mainModule.FieldBus.HardwareConfiguration.ProductInfo.DeviceType, exFilePath);

                var mainPdCode = mainModule.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode;//取后七位
                // The last seven characters of the product code are parsed as hex, and the decimal
                // text of that number is compared with the .ex file's MasterDeviceType. Data
                // exchange is imported only when they match.
                var machineCodeHex = mainPdCode.Substring(mainPdCode.Length - 7, 7).ConvertHexStringToInt32();
                var machineCode = machineCodeHex.ToString();
                // A missing or unreadable .ex file is only a warning, so projects without one
                // still load.
                if (!hwExInfoResult.Result)
                {
                    var message = Message.LoadMasterDataExchangeFailed + ": " + hwExInfoResult.ErrorMessage;
                    Log.Write(Level.Warn, message);
                }
                else
                {
                    var hwExInfo = hwExInfoResult.ReturnValue;
                    if (hwExInfo == null || !hwExInfo.MasterDeviceType.Equals(machineCode))
                    {
                        Log.Write(Level.Warn, Message.LoadMasterDataExchangeFailed);
                    }
                    else
                    {
                        LoadDataExchange(mainModule, hwExInfo);
                    }
                }
                #endregion

                mainModule.FieldBus.HardwareConfiguration.ProductInfo.Comment = cpu.Comment;

                // Power-position entries are excluded because the power module was handled above.
                var slotList = hwDlhwInfo.DeviceList.Where(x => x.PositionSide != ModulePosition.Power);
                foreach (var deviceInfo in slotList)
                {
                    // The rack-0 CPU was already configured above, so it is skipped here.
                    if (deviceInfo.RackNo == 0 && deviceInfo.PositionSide == ModulePosition.Main) continue;

                    ModuleBase moduleBase = null;

                    var rackId = GetRackIdByBid(deviceInfo.RackNo + 1);

                    // Slot 0 of a remote rack's main side already exists as that rack's head
                    // module, so it is fetched rather than added.
                    if (deviceInfo.RackNo > 0 && deviceInfo.PositionSide == ModulePosition.Main && deviceInfo.SlotIndex == 0)
                    {
                        moduleBase = GetRackMainModuleBase(rackId);
                    }
                    else
                    {
                        var machineCode1 = deviceInfo.ModuleId;
                        var deviceId = DiaReader.GetDeviceIdByMachineCode(machineCode1.ToString().Substring(3, 4), "AS");//因为从dlhw中读取出来的高位为00, 去掉

                        // Modules are appended in DeviceList order, so that order decides their
                        // order in each rack.
                        var result = AddModuleToTail(rackId, (int)deviceId, true, deviceInfo.ModuleName);

                        if (!result.Result)
                        {
                            Log.Write(Level.Error, result.ErrorMessage);
                            MyRestrictMessageBox.ShowDialog(result.ErrorMessage, Language.Common.Error, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                            return new MyResult() { Result = false, ErrorMessage = result.ErrorMessage };
                        }

                        moduleBase = GetModuleBase(rackId, result.ReturnValue);
                    }

                    // Main-position slot indexes are used as they are, while others are shifted by
                    // one, and the card index is the rack number plus one followed by the slot
                    // text. For example, rack 0 with non-main SlotIndex 2 gives "13", and rack 1
                    // main slot 0 gives "20".
                    var slotIndex = deviceInfo.PositionSide == ModulePosition.Main ? (deviceInfo.SlotIndex).ToString() : (deviceInfo.SlotIndex + 1).ToString();
                    var cardIndex = (deviceInfo.RackNo + 1).ToString() + slotIndex;

                    LoadDdfParameterValue(moduleBase, hwDlhwInfo, cardIndex);
                    moduleBase.SyncId.Value = (int)deviceInfo.SyncId;

                    #region iLink Master data exchange
                    //目前只有CPU後面插卡DigitalOutput_8Point, 其它模块后插卡之后再区分
                    //在DUP里加载的情况, InstrumentInfo没有子卡的信息
                    if (deviceInfo.RackNo == 0)
                    {
                        // Only rack-0 modules whose function card box type is not None load a
                        // per-card data exchange from their own .ex file.
                        if ((moduleBase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.Type != FunctionCardBoxType.None)
                        {
                            GetModuleLocation(moduleBase, out var id, out var slotId);

                            // The INI slot entry is matched by the rack id and slot id that
                            // GetModuleLocation reports for this module.
                            var functionCardInfo = ispIniInfo.SlotInfoList.FirstOrDefault(x => x.BID == id && x.SID == slotId);

                            if (functionCardInfo == null)
                            {
                                Log.Write(Level.Warn, Message.LoadModuleDataExchangeFailed);
                            }
                            else
                            {
                                //載入子卡的data exchange
                                var path1 = System.IO.Path.GetDirectoryName(filePath);
                                var path2 = fileName + "_ModuleILink";

                                //目前iLink卡的data exchange timerset都是寫死的，HHM及HHS10所以可以直接用以下路徑取得Ex檔來套用。依照DOP100及ISPSoft的原作者提供的功能有關iLink的部分都是讀取Ex檔
                                var filePathOfIlinkMaster = System.IO.Path.Combine(path1, path2, (functionCardInfo.SynchId).ToString() + ".ex");

                                // The card's .ex path is the project folder, then
                                // "<name>_ModuleILink", then "<SynchId>.ex".
                                var hwExInfoResultOfModule = HwConfigConverter.LoadHwExForAs(moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType, filePathOfIlinkMaster);

                                if (!hwExInfoResultOfModule.Result)
                                {
                                    var message = Message.LoadMasterDataExchangeFailed + ": " + hwExInfoResultOfModule.ErrorMessage;
                                    Log.Write(Level.Warn, message);
                                }
                                else
                                {
                                    var hwExInfoOfModule = hwExInfoResultOfModule.ReturnValue;
                                    var mainPdCodetemp = moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode;//取后七位
                                    var machineCodeHextemp = mainPdCodetemp.Substring(mainPdCodetemp.Length - 7, 7).ConvertHexStringToInt32();
                                    var machineCodetemp = machineCodeHextemp.ToString();
                                    // Applies the same last-seven-hex-digits product code check as
                                    // the main module, but uses the card module's own product
                                    // code.
                                    if (hwExInfoOfModule == null || !hwExInfoOfModule.MasterDeviceType.Equals(machineCodetemp))
                                    {
                                        Log.Write(Level.Warn, Message.LoadModuleDataExchangeFailed);
                                    }
                                    else
                                    {
                                        LoadDataExchange(moduleBase, hwExInfoOfModule);
                                    }
                                }
                            }
                        }
                    }

                    #endregion

                    moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment = deviceInfo.Comment;

                    //加载I/O位置
                    ResetDeviceRangeStartValue(moduleBase, DeviceRangeInOut.Input, deviceInfo.InputAddress);
                    // The .dlhw input and output start addresses replace the module's current
                    // range starts.
                    ResetDeviceRangeStartValue(moduleBase, DeviceRangeInOut.Output, deviceInfo.OutputAddress);
                }
            }
            else if (hwDlhwInfo.AsSeriesInfo.RackInfoList.Count > 0)
            {
                // In the DUP layout, only the first rack entry is checked for a power module.
                var rackInfo = hwDlhwInfo.AsSeriesInfo.RackInfoList[0];

                #region 添加ODVA模块
                if (rackInfo.PowerModuleId != 0)
                {
                    var rackId = GetRackIdByBid(rackInfo.BID);
                    var deviceId = DiaReader.GetDeviceIdByMachineCode(rackInfo.PowerModuleId.ToString("X4"), "AS");//PowerModuleId已經是10進制了，直接拿來Get會找不到，所以需要對應到16進制
                    AddModuleToFront(rackId, (int)deviceId, true);
                }
                #endregion

                #region CPU
                // Each parameter block's words are joined as four-digit hex, for example {0x1,
                // 0xAB} gives "000100AB". The block is written at BeginAddr in hex and goes
                // through the same cpuChanged filter as the non-DUP path.
                foreach (ParameterInfo dlhwPara in hwDlhwInfo.AsSeriesInfo.CpuSlotInfo.ParameterInfoList)
                {
                    var values = string.Empty;  //注意赋值类型

                    foreach (var item2 in dlhwPara.DataList)
                    {
                        values += item2.ToString("X4");
                    }
                    (mainModule.FieldBus.HardwareConfiguration as IAsCpuParameter).SetCpuParameterByAddress(dlhwPara.BeginAddr.ToString("X"), values,
                        ddfParameterValue => ShouldParamImportedFromAsSeriesProject(ddfParameterValue, cpuChanged));
                }
                #endregion

                #region Rtu
                // The rack count minus the main rack is the RTU count, handled the same way as in
                // the non-DUP path.
                int rtuCountTemp = hwDlhwInfo.AsSeriesInfo.RackInfoList.Count - 1;
                mainModule.FieldBus.HardwareConfiguration.RtuBehavior.GetRemoteModuleCount(out var remoteModuleCountTemp);
                if (rtuCountTemp > 0)
                {
                    if (remoteModuleCountTemp != rtuCountTemp)
                    {
                        var functionCardPortId = mainModule.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.Slot1);
                        mainModule.FieldBus.HardwareConfiguration.FunctionCardBehavior.AddFunctionCardSlot(functionCardPortId, FunctionCardSlotType.HH_ILINK_MASTER);

                        mainModule.FieldBus.HardwareConfiguration.RtuBehavior.GetWorkingModeParameterNo();
                        mainModule.FieldBus.HardwareConfiguration.RtuBehavior.SetRemoteModuleCount(rtuCountTemp);
                    }
                }
                #endregion

                #region 后加DataExchange
                // The DUP data exchange table is applied only when the DDF defines data exchange
                // entries for this CPU.
                if (mainModule.FieldBus.HardwareConfiguration.DataExchangeBehavior.DdfDataExchangeList.Any())
                {
                    mainModule.FieldBus.HardwareConfiguration.DataExchangeBehavior.SetDataExchangeTable(hwDlhwInfo.AsSeriesInfo.CpuSlotInfo.DataExchangeList);
                }
                #endregion

                #region 从ex文件中获得DataExchange, 只有产品码等于当前机型的DataExchange数据才导入
                //从ex文件中获得DataExchange
                var hwExInfoResult = HwConfigConverter.LoadHwExForAs(mainModule.FieldBus.HardwareConfiguration.ProductInfo.DeviceType, exFilePath);

                // This layout compares against the DDF CpuCode parsed from hex, instead of the
                // product code used in the non-DUP path.
                var machineCodeHex = mainModule.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.MachineCode.CpuCode.ConvertHexStringToInt32();
                var machineCode = machineCodeHex.ToString();
                if (!hwExInfoResult.Result)
                {
                    var message = Message.LoadMasterDataExchangeFailed + ": " + hwExInfoResult.ErrorMessage;
                    Log.Write(Level.Warn, message);
                }
                else
                {
                    var hwExInfo = hwExInfoResult.ReturnValue;
                    if (hwExInfo == null || !hwExInfo.MasterDeviceType.Equals(machineCode))
                    {
                        Log.Write(Level.Warn, Message.LoadMasterDataExchangeFailed);
                    }
                    else
                    {
                        // This runs after the DUP data exchange table has been set.
                        LoadDataExchange(mainModule, hwExInfo);
                    }
                }
                #endregion

                //新增Rack（不重新new一個主機，將主機當Rack 0）
                //AS系列只有一個DLL模塊編號為FFFF，且為Rack 0
                for (int i = 0; i < hwDlhwInfo.AsSeriesInfo.RackInfoList.Count; i++)
                {
                    Obledex.PLC.Common.Communication.Protocol.AS.AsSeriesRackInfo rackInfo1 = hwDlhwInfo.AsSeriesInfo.RackInfoList[i];
                    // In this layout the BID maps directly to the rack, with no +1 offset.
                    var rackId = GetRackIdByBid(rackInfo1.BID);

                    //新增Module
                    for (int j = 0; j < rackInfo1.SlotInfoList.Count; j++)
                    {
                        Obledex.PLC.Common.Communication.Protocol.AS.AsSeriesSlotInfo slotInfo = rackInfo1.SlotInfoList[j];
                        // A null slot or a ModuleId of 0 means the slot is empty and is skipped.
                        if (slotInfo is not null && slotInfo.AsSlotConfigData.ModuleId != 0)
                        {
                            ModuleBase module = null;

                            // Slot 0 of a remote rack (i > 0) is the rack's existing head module.
                            // Every other non-empty slot, including rack 0 slot 0, is appended.
                            if (i > 0 && j == 0)
                            {
                                module = GetRackMainModuleBase(rackId);
                            }
                            else
                            {
                                // ModuleId is formatted as four uppercase hex digits, for example
                                // 0x2A gives "002A".
                                var moduleCodeString = slotInfo.AsSlotConfigData.ModuleId.ToString("X4");
                                var deviceId = DiaReader.GetDeviceIdByMachineCode(moduleCodeString, "AS");
                                var result = AddModuleToTail(rackId, (int)deviceId, true);
                                if (!result.Result)
                                {
                                    Log.Write(Level.Error, result.ErrorMessage);
                                    MyRestrictMessageBox.ShowDialog(result.ErrorMessage, Language.Common.Error, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                                    return new MyResult() { Result = false, ErrorMessage = result.ErrorMessage };
                                }
                                else
                                {
                                    // An unknown device is still added, and only a warning with
                                    // rack, slot and module code is logged.
                                    if (DiaReader.IsUnknownDevice(deviceId))
                                    {
                                        Log.Write(Level.Warn, string.Format(Message.UnknownDeviceInfo, GetRackName(rackId), slotInfo.SID, moduleCodeString));
                                    }
                                }
                                module = GetModuleBase(rackId, result.ReturnValue);
                            }
                            // The raw slot config data is applied through the ReadStart action,
                            // and the device range is then taken from the parsed slot config.
                            module.FieldBus.HardwareConfiguration.ParameterBehavior.SetModuleParameter(CommunicationAction.ReadStart, slotInfo.ConfigData);
                            module.SetDeviceRange(slotInfo.AsSlotConfigData);
                        }
                    }
                }
            }

            // Reached after either layout finishes, or when IsFromDUP is set but the rack list is
            // empty.
            return new MyResult() { Result = true };
        }
        #endregion
    }
}
