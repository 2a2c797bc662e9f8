/*
 * These helpers for an AH-series node load module parameter values from a project block into the
 * module's DDF parameter objects, and check a module's device range against the main CPU's limits.
 * They also format parameter values, add racks, and keep a redundant rack in step with the master
 * rack when redundant mode changes. Last, they compute a 16-bit checksum over the rack and slot
 * MS-to-D data. They share the node's RackInfoList, RedundantRackInfo and _AutoSyncId.
 * ChangeRedundantModeEvent prunes the master rack before SyncMasterRackAndRedundantRack copies it,
 * so the redundant copy reflects the pruned layout before listeners are notified.
 */
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Interface.ProjectConverter;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Language;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.Common.Communication.Protocol.AH;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.Network.Structure
{
    internal partial class NodeInfo_AH : NodeInfoBase
    {
        private static readonly int NIO_MAX_INSTALLATION_COUNT = 8;

        private static readonly int EMC_MAX_INSTALLATION_COUNT = 8;

        private static readonly Dictionary<Int32, Boolean> _InstallRestrictionForMasterRackInRedundantMode = new Dictionary<int, bool>();

        /// <summary>
        /// Returns false if anything throws, for example an invalid Base64 value. Parameters
        /// already written before the exception keep their new values; nothing is rolled back.
        /// </summary>
        private bool LoadDdfParameterValue(ModuleBase moduleBase, ModuleBlock moduleBlock)
        {
            try
            {
                // The DDF version switch runs before the empty-list check, so even a block with no
                // parameters still changes the module's DDF version.
                moduleBase.FieldBus.HardwareConfiguration.ChangeDdfVersion(DataConvert.GetDdfVersionFromLast2Bytes(moduleBlock.Version));
                if (moduleBlock.ParamList.Count < 1)
                {
                    return true;
                }
                // EM-rack mode is decided by the node's main module, not by the module being
                // loaded, so every module on such a node matches parameters by number.
                bool isEmRack = GetMainModuleBase().FieldBus.HardwareConfiguration is AhXxEmc;
                uint moduleBlockParam_N = moduleBlock.ParamList.First().Param_N;
                // Read/write groups whose ReadFunc contains this code are skipped: "0x4221" for
                // the main module, "0x4258" for every other module.
                string readFunc = moduleBase.IsMainModule ? "0x4221" : "0x4258";
                foreach (IParamRW paramRW in moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.ParamRWList.Where(x => !x.ReadFunc.Contains(readFunc)))
                {
                    foreach (uint paraNo in paramRW.ParamNo.SplitParamNoToList())
                    {
                        Param moduleBlockParamData = null;
                        IDdfParameterValue ddfParam;
                        if (isEmRack)
                        {
                            moduleBlockParamData = moduleBlock.ParamList.FirstOrDefault(x => x.Param_N == paraNo);
                        }
                        else if (!isEmRack && moduleBase.IsMainModule)
                        {
                            moduleBlockParamData = moduleBlock.ParamList.FirstOrDefault(x => x.Param_N == paraNo);
                        }
                        else
                        {
                            // Non-main modules on non-EM nodes match by position, not by number.
                            // The counter starts at the block's first Param_N and advances once
                            // per DDF parameter number visited, whether or not a match is found.
                            // Example: the block starts at 10 and the DDF groups list 3, 4 and 7,
                            // so block entries 10, 11 and 12 feed DDF parameters 3, 4 and 7.
                            moduleBlockParamData = moduleBlock.ParamList.FirstOrDefault(x => x.Param_N == moduleBlockParam_N);
                            moduleBlockParam_N++;
                        }
                        if (moduleBlockParamData != null)
                        {
                            // The DDF parameter is looked up by its own number even when the block
                            // entry was found by position; if the DDF has no such parameter, the
                            // block value is dropped.
                            ddfParam = moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == paraNo);
                            if (ddfParam != null)
                            {
                                if (ddfParam.FieldType == FieldType.SI2_ASCII)
                                {
                                    // The text is encoded as UTF-16 little-endian before hex
                                    // conversion, so "A" yields the bytes 0x41 0x00.
                                    string unicodeHex = Encoding.Unicode.GetBytes(moduleBlockParamData.Value).ByteArrayToHexString();
                                    ddfParam.SetValue(unicodeHex);
                                }
                                else if (ddfParam.FieldType == FieldType.ASCII || ddfParam.FieldType == FieldType.CHAR)
                                {
                                    // Despite the variable name, this is the hex of the text's
                                    // bytes in the system default encoding; no Base64 is involved.
                                    String sourceBase64String = Encoding.Default.GetBytes(moduleBlockParamData.Value).ByteArrayToHexString();
                                    ddfParam.SetValue(sourceBase64String);
                                }
                                else if (ddfParam.FieldType == FieldType.skB64 || ddfParam.FieldType == FieldType.skB64_C)
                                {
                                    // The Base64 value is decoded, turned into text and re-encoded
                                    // with the default encoding, and the resulting bytes are
                                    // stored as hex. A malformed Base64 string throws, which makes
                                    // the whole method return false.
                                    string sourceBase64String = Encoding.Default.GetString(Convert.FromBase64String(moduleBlockParamData.Value));
                                    String hexString = Encoding.Default.GetBytes(sourceBase64String).ByteArrayToHexString();
                                    ddfParam.SetValue(hexString);
                                }
                                else
                                {
                                    // On EM racks, plain decimal integers for these types are
                                    // converted to hex, for example "255" becomes "0xFF". Text
                                    // that does not parse as int is kept as-is. The address
                                    // mapping and comments below still apply to these values.
                                    string importValue = moduleBlockParamData.Value;
                                    if (isEmRack && ((((ddfParam.FieldType == FieldType.UI2 || ddfParam.FieldType == FieldType.I2) || (ddfParam.FieldType == FieldType.skHEX_UI4)) || ddfParam.FieldType == FieldType.skHEX) || ddfParam.FieldType == FieldType.I4)) //i6的 MPeer 前導0 被切掉
                                    {
                                        if (!moduleBlockParamData.Value.StartsWith("0x"))
                                        {
                                            // Only values without a lowercase "0x" prefix are
                                            // converted. A negative number formats as its 32-bit
                                            // two's complement, so "-1" becomes "0xFFFFFFFF".
                                            if (int.TryParse(moduleBlockParamData.Value, out int value))
                                            {
                                                string hexValue = $"0x{value:X}";
                                                importValue = hexValue;
                                            }
                                        }
                                    }
                                    ddfParam.SetValue(importValue);
                                }
                                if (string.IsNullOrWhiteSpace(moduleBlockParamData.Address) == false)
                                {
                                    // A DM mapping is attached only when the address parses as an
                                    // unsigned integer and the requested span is free. Otherwise
                                    // `continue` moves to the next parameter number, so that
                                    // parameter's user comments are not imported either; the value
                                    // set above stays.
                                    if (!uint.TryParse(moduleBlockParamData.Address, out uint address) || !IsSpaceAvailable(DataType.DM, address, ddfParam.Size).Result)
                                    {
                                        continue;
                                    }
                                    ParameterDeviceMappingInformation paramDeviceMappingInformation = new ParameterDeviceMappingInformation(ddfParam.Param_N, DataType.DM, address, ddfParam.Size);
                                    ddfParam.MappingInformation = paramDeviceMappingInformation;
                                }
                                // A null comment array leaves the existing user comments as they
                                // are. Otherwise every comment slot the DDF parameter has is
                                // overwritten: slots past the end of the block's array are
                                // cleared, and extra block comments are ignored.
                                if (moduleBlockParamData.Comments != null)
                                {
                                    for (int commentIndex = 0; commentIndex < ddfParam.UserComments.Count; commentIndex++)
                                    {
                                        if (commentIndex >= moduleBlockParamData.Comments.Length)
                                        {
                                            ddfParam.SetUserComment(commentIndex, string.Empty);
                                        }
                                        else
                                        {
                                            ddfParam.SetUserComment(commentIndex, moduleBlockParamData.Comments[commentIndex]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the failure result for the first of input or output whose start plus size
        /// exceeds the main CPU's limit for that device type, and OK when both fit or are
        /// undefined.
        /// </summary>
        private MyResult CompileDeviceRange(ModuleInfo moduleInfo)
        {
            IDeviceRangeRule devInfo = GetMainModuleBase().FieldBus.HardwareConfiguration as IDeviceRangeRule;
            DeviceRange SupportDeviceRange = moduleInfo.Modulebase.FieldBus.HardwareConfiguration.Register.DeviceRange;
            // The failure result is built up front. Its message shows each limit minus one because
            // the END values are exclusive bounds.
            MyResult ret = MyResult.Failure(string.Format(Message.CompileDeviceRangeFailed, devInfo.START_DEVICERANGE_TYPE_X, devInfo.END_DEVICERANGE_TYPE_X - 1, devInfo.START_DEVICERANGE_TYPE_Y, devInfo.END_DEVICERANGE_TYPE_Y - 1, devInfo.START_DEVICERANGE_CPU_TYPE_D, devInfo.END_DEVICERANGE_CPU_TYPE_D - 1));
            ret.ErrorInfo1 = CompileFailedState.DeviceRangeInsufficient;
            if (SupportDeviceRange.Input.DataType != DataType.UNDEFINED)
            {
                uint deviceTypeMaxValue = 0;
                // Only InputBit (X) and DM (D) have limits here. Any other input data type leaves
                // the maximum at 0, so any range with a non-zero end fails.
                if (SupportDeviceRange.Input.DataType == DataType.InputBit) { deviceTypeMaxValue = devInfo.END_DEVICERANGE_TYPE_X; }
                else if (SupportDeviceRange.Input.DataType == DataType.DM) { deviceTypeMaxValue = devInfo.END_DEVICERANGE_CPU_TYPE_D; }
                // The end is exclusive. With an X limit of 8192, a start of 8128 and a size of 64
                // reach exactly 8192 and pass; a size of 65 fails.
                if ((SupportDeviceRange.Input.StartValue + SupportDeviceRange.Input.Size) > deviceTypeMaxValue)
                {
                    return ret;
                }
            }

            if (SupportDeviceRange.Output.DataType != DataType.UNDEFINED)
            {
                uint deviceTypeMaxValue = 0;
                // Output mirrors input: OutputBit is checked against the Y limit, DM against the D
                // limit, and any other type against 0.
                if (SupportDeviceRange.Output.DataType == DataType.OutputBit) { deviceTypeMaxValue = devInfo.END_DEVICERANGE_TYPE_Y; }
                else if (SupportDeviceRange.Output.DataType == DataType.DM) { deviceTypeMaxValue = devInfo.END_DEVICERANGE_CPU_TYPE_D; }
                if ((SupportDeviceRange.Output.StartValue + SupportDeviceRange.Output.Size) > deviceTypeMaxValue)
                {
                    return ret;
                }
            }

            return MyResult.OK();
        }

        /// <summary>
        /// With an unchanged CPU every parameter is imported. After a CPU change, 32-bit I4/UI4
        /// fields and parameters whose unit name is exactly "pulse" (case-sensitive) keep their
        /// current values.
        /// </summary>
        private bool ShouldParamImportedFromAsSeriesProject(IDdfParameterValue ddfParam, bool cpuChanged)
        {
            if(!cpuChanged)
            {
                return true;
            }

            //import user setting if fieldType is not 32-bit related, or not Pulse unit
            return ddfParam.FieldType != FieldType.I4
                && ddfParam.FieldType != FieldType.UI4
                && ddfParam.Parameter.UnitName != "pulse";
        }

        /// <summary>
        /// Every lowercase "0x" is removed before padding, so the prefix is never doubled. Example:
        /// "0xff" with type "u16" becomes "0x00FF", and "1a2b" with "u32" becomes "0x00001A2B".
        /// PadLeft never shortens longer values. Type "u8" skips all of this and returns GetValue()
        /// as it stands.
        /// </summary>
        internal static string FormatParameterValueByType(IDdfParameterValue paramValue)
        {
            string paraValue = paramValue.Value;
            string parameterValue = paraValue.Replace("0x", string.Empty);
            parameterValue = parameterValue.Replace("0x", string.Empty);
            if (paramValue.Type == "u8")
            {
                paraValue = paramValue.GetValue();
            }
            else if (paramValue.Type == "u16")
            {
                paraValue = "0x" + parameterValue.PadLeft(4, '0').ToUpper();
            }
            else if (paramValue.Type == "u32")
            {
                paraValue = "0x" + parameterValue.PadLeft(8, '0').ToUpper();
            }
            else
            {
                paraValue = "0x" + parameterValue.ToUpper();
            }

            return paraValue;
        }

        /// <summary>
        /// Returns Guid.Empty when CanAddRack refuses, and otherwise the result of the EntityRack
        /// overload. The default insertRackId is also Guid.Empty.
        /// </summary>
        private Guid AddRackInfo(int deviceId, Guid insertRackId = new Guid(), Boolean isNeedToAddPowerModule = true)
        {
            if (!CanAddRack())
            {
                return Guid.Empty;
            }
            EntityRack entityRack = new EntityRack(deviceId, _AutoSyncId, false);
            if (isNeedToAddPowerModule)
            {
                InitialPowerModule(entityRack);
            }

            // The power module is set up before this check. Adding a power rack whose device type
            // differs from the existing racks triggers SwitchAllRack before the rack is inserted.
            if (!IsSameRackType(deviceId) && entityRack.DdfInfo.Product.ProductInformation.ProdFuncName == DetailModuleType.PwrRack)
            {
                SwitchAllRack();
            }
            return AddRackInfo(entityRack, insertRackId);
        }
        /// <summary>
        /// Unlike AddRackInfo(int,...), this skips the CanAddRack check and power module setup, and
        /// reuses the caller's rack Id so existing references to that Id stay valid.
        /// </summary>
        private Guid AddRackInfoWithExistedRackId(int deviceId, Guid existedRackId)
        {
            EntityRack entityRack = new EntityRack(deviceId, _AutoSyncId, false)
            {
                Id = existedRackId
            };
            return AddRackInfo(entityRack);
        }


        /// <summary>
        /// Two packet kinds are handled. A mode change rebuilds the master and redundant racks and
        /// then notifies listeners. Any other packet is treated as a redundant-type change, and
        /// listeners are only notified with the master rack id.
        /// </summary>
        private void ChangeRedundantModeEvent(AhRedundantPacket redundantPacket)
        {
            if (redundantPacket.PacketType == AhRedundantPacket.RedundantPacketType.RedundantModeChanged)
            {
                Boolean isRedundant = redundantPacket.Status;
                var moduleInfo = GetMainModuleInfo();
                if (moduleInfo != null)
                {
                    if (IsSupportRedundantMode())
                    {
                        var masterRack = GetMasterRack();
                        if (isRedundant && masterRack != null)
                        {
                            // When turning redundancy on, modules that the master rack reports
                            // cannot stay in redundant mode are removed from it. Excluded from
                            // this check are the main module and SysUnitPr units. This runs before
                            // the sync so they are not copied to the redundant rack.
                            foreach (var module in masterRack.GetModuleInfoList())
                            {
                                if (module.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdFuncName != DetailModuleType.SysUnitPr && 
                                    module.IsMainModule == false &&
                                    masterRack.CanAppendModuleInEnableRedundantMode(module.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode, isRedundant).Result == false)
                                {
                                    masterRack.RemoveModuleByModuleId(module.Id);
                                }
                            }
                        }
                        SyncMasterRackAndRedundantRack();

                        // The redundant rack id goes into the event only when a redundant rack
                        // exists after the sync; it is null when the mode was turned off.
                        if (RedundantModeNotify != null && RedundantRackInfo != null)
                        {
                            RedundantModeNotify?.Invoke(new RedundantModeEventArgs() { NodeId = this.Id, MasterRackId = masterRack.Id, RedundantRackId = this.RedundantRackInfo.Id, RedundantPacket = redundantPacket });
                        }
                        else
                        {
                            RedundantModeNotify?.Invoke(new RedundantModeEventArgs() { NodeId = this.Id, MasterRackId = masterRack.Id, RedundantPacket = redundantPacket });
                        }

                        // For a redundant AhCpu560, parameter 306 is reset to "0000" if it holds
                        // 1. Parameters 1 and 5 on every AhXxEn module are reset the same way.
                        // Values other than 1 are left as they are.
                        if (moduleInfo.Modulebase.FieldBus.HardwareConfiguration is AhCpu560 AhCpu560 && AhCpu560.IsRedundant)
                        {
                            IDdfParameterValue ddfParameterValue = AhCpu560.DdfParameterValueList.FirstOrDefault(x => x.Param_N == 306);
                            if (ddfParameterValue.GetValue().ConvertHexStringToInt32() == 1)
                            {
                                ddfParameterValue.SetValue((0).ToString("X4"));
                            }

                            IEnumerable<ModuleInfo> ahXxEnSlaveCpus = GetAllModuleInfoList().Where(x => x.Modulebase.FieldBus.HardwareConfiguration is AhXxEn);
                            if (ahXxEnSlaveCpus.Any())
                            {
                                foreach (ModuleInfo slaveCpu in ahXxEnSlaveCpus)
                                {
                                    IDdfParameterValue ddfParameterValue2 = slaveCpu.Modulebase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == 1);
                                    if (ddfParameterValue2.GetValue().ConvertHexStringToInt32() == 1)
                                    {
                                        ddfParameterValue2.SetValue((0).ToString("X4"));
                                    }

                                    IDdfParameterValue ddfParameterValue3 = slaveCpu.Modulebase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == 5);
                                    if (ddfParameterValue3.GetValue().ConvertHexStringToInt32() == 1)
                                    {
                                        ddfParameterValue3.SetValue((0).ToString("X4"));
                                    }
                                }
                            }
                        }
                    }
                }
                // This runs for any mode change, even without a main module: SwitchAllRack is
                // called when no power rack has a name containing "R".
                if (RackInfoList.Any(x => x.DdfInfo.Product.ProductInformation.ProdFuncName == DetailModuleType.PwrRack && x.Name.Contains("R")) == false)
                {
                    SwitchAllRack();
                }
            }
            else//redundant type changed
            {
                RedundantModeNotify?.Invoke(new RedundantModeEventArgs() { NodeId = this.Id, MasterRackId = GetMasterRack().Id, RedundantPacket = redundantPacket });
            }
        }

        /// <summary>
        /// Does nothing in online mode or when the redundant-mode setting is unknown (null). When
        /// the setting is off, the redundant rack is dropped. When it is on, an existing redundant
        /// rack of the same device type is reconciled slot by slot, and otherwise a new one is
        /// built from the master.
        /// </summary>
        private void SyncMasterRackAndRedundantRack()
        {
            if (IsOnlineMode) { return; }

            var IsRedundantModeEnable = IsRedundantModeEnabled();
            if (IsRedundantModeEnable != null)
            {
                if (IsRedundantModeEnable.Value == true)
                {
                    var masterRack = GetMasterRack();
                    if (RedundantRackInfo != null && masterRack.DeviceId == RedundantRackInfo.DeviceId)
                    {
                        var redundantSlotIfo = RedundantRackInfo.SlotInfoList.ToList();
                        var masterSlotInfo = masterRack.SlotInfoList.ToList();
                        // The same DeviceId on both racks is what makes indexing the redundant
                        // slot list by the master's slot index valid. CPU and SysUnitPr slots are
                        // never touched here.
                        for (int i = 0; i < masterRack.SlotInfoList.Count(); i++)
                        {
                            if (masterSlotInfo[i].ModuleInfo == null || (masterSlotInfo[i].ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.SysUnitPr &&
                                    masterSlotInfo[i].ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.Cpu))
                            {
                                if (masterSlotInfo[i].ModuleInfo == null)
                                {
                                    // An empty master slot empties the matching redundant slot. An
                                    // empty redundant slot gets a new module of the master's
                                    // product type. A slot whose brief product name differs is
                                    // replaced. A matching name is left alone.
                                    RedundantRackInfo.RemoveModuleBySlot(i);
                                }
                                else if (redundantSlotIfo[i].ModuleInfo == null)
                                {
                                    var deviceId = DiaReader.GetDeviceIdByProdName(masterSlotInfo[i].ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdType);
                                    var moduleInfo = CreateModuleInfo((int)deviceId, false, false, IsMaster);
                                    // The redundant module is a fresh instance created from the
                                    // product type, with only the master's Compile setting copied,
                                    // not its parameter values.
                                    moduleInfo.Modulebase.FieldBus.HardwareConfiguration.Compile = masterSlotInfo[i].ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.Compile;

                                    RedundantRackInfo.AddModuleToSlot(moduleInfo, i);
                                }
                                else if (masterSlotInfo[i].ModuleInfo.Modulebase.FieldBus.HardwareConfiguration
                                                .DdfInfo.Product.ProductInformation.ProdBriefName != redundantSlotIfo[i].ModuleInfo.Modulebase.FieldBus.HardwareConfiguration
                                                .DdfInfo.Product.ProductInformation.ProdBriefName)
                                {
                                    var deviceId = DiaReader.GetDeviceIdByProdName(masterSlotInfo[i].ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdType);
                                    var moduleInfo = CreateModuleInfo((int)deviceId, false, false, IsMaster);

                                    RedundantRackInfo.RemoveModuleBySlot(i);

                                    moduleInfo.Modulebase.FieldBus.HardwareConfiguration.Compile = masterSlotInfo[i].ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.Compile;
                                    RedundantRackInfo.AddModuleToSlot(moduleInfo, i);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Building a new rack replaces any redundant rack of a different device
                        // type.
                        RedundantRackInfo = new EntityRack(masterRack.DeviceId, _AutoSyncId, true);


                        var list = masterRack.GetModuleInfoList();
                        int masterRackIndex = RackInfoList.FindIndex(x => x.Id == masterRack.Id);
                        for (int i = 0; i < list.Count; i++)
                        {
                            var module = list[i];
                            if (module.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.Cpu)
                            {
                                // The CPU is cloned into the first slot that accepts a CPU. If the
                                // rack has no such slot the CPU is skipped, and if adding fails,
                                // copying stops for all remaining modules.
                                var cpuSlot = RedundantRackInfo.SlotInfoList.FirstOrDefault(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.Cpu));
                                if (cpuSlot == null)
                                {
                                    continue;
                                }
                                var cpuSlotIndex = RedundantRackInfo.SlotInfoList.ToList().FindIndex(x => x == cpuSlot);
                                var checkAdd = RedundantRackInfo.AddModuleToSlot(module.Clone(), cpuSlotIndex).Result;
                                if (!checkAdd)
                                {
                                    break;
                                }
                                continue;
                            }

                            if (module.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.SysUnitPr)
                            {
                                int countFrom8Bit = RedundantRackInfo.SlotInfoList.Where(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.SysUnitPr)).Count();
                                int countFrom16Bit = RedundantRackInfo.SlotInfoList.Where(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.SysUnitPr)).Count();
                                // Both counts come from the same query, so this offset is 0 and
                                // each module lands at the master's own slot index.
                                int reduceSlotIndex = countFrom8Bit - countFrom16Bit;
                                var index = RackInfoList[masterRackIndex].GetSlotIndex(module.Id);
                                var deviceId = DiaReader.GetDeviceIdByProdName(module.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdType);
                                var moduleInfo = CreateModuleInfo((int)deviceId, false, false, IsMaster);

                                moduleInfo.Modulebase.FieldBus.HardwareConfiguration.Compile = module.Modulebase.FieldBus.HardwareConfiguration.Compile;
                                // The first module that cannot be added stops the copy, leaving
                                // later master modules without counterparts.
                                bool checkAdd = RedundantRackInfo.AddModuleToSlot(moduleInfo, index + reduceSlotIndex).Result;
                                if (!checkAdd)
                                {
                                    break;
                                }
                            }
                        }

                        // The power module is set up only after the copied modules are placed.
                        InitialPowerModule(RedundantRackInfo);
                    }


                }
                else
                {
                    RedundantRackInfo = null;
                }
            }
        }

        /// <summary>
        /// The master rack is the first rack that holds a main module; null when no rack does.
        /// </summary>
        private EntityRack GetMasterRack()
        {
            return RackInfoList.Where(x => x.GetModuleBaseList().Any(y => y.IsMainModule)).FirstOrDefault();
        }

        /// <summary>
        /// Each slot with MS-to-D entries contributes its rack BID and slot SID, then one
        /// MS-number/D-number pair per element of each entry's Size. The D number increments for
        /// each element. The total pair count is appended at the end. The buffer is then summed as
        /// 16-bit words, and the two's complement of the sum is returned.
        /// </summary>
        private UInt16 CalMStoDChecksum(AhSeriesInfo ahSeries)
        {
            Byte[] msBytes = null;
            UInt16 count = 0;
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    foreach (AhSeriesRackInfo rackInfo in ahSeries.RackInfoList)
                    {
                        foreach (var slotInfo in rackInfo.SlotInfoList)
                        {
                            // Slots without entries write nothing, not even their BID and SID.
                            if (slotInfo.AhMsToDDataList.Count < 1)
                            {
                                continue;
                            }

                            bw.Write(rackInfo.BID);
                            bw.Write(slotInfo.SID);

                            foreach (AhMsToDData aHMsToDData in slotInfo.AhMsToDDataList)
                            {
                                //NOTE: 1 by one
                                for (int index = 0; index < aHMsToDData.Size; index++)
                                {
                                    bw.Write(aHMsToDData.MsNumber.ReverseBytes());
                                    bw.Write(((UInt32)(aHMsToDData.DNumber + index)).ReverseBytes());
                                    count++;
                                }
                            }
                        }
                    }

                    //NOTE: 若無實際的值，回傳0
                    if (count < 1)
                    {
                        // With no pairs at all, the checksum is 0 and no buffer is summed.
                        return 0x0000;
                    }

                    // The count is written after all pairs, so it is the last word included in the
                    // sum.
                    bw.Write(count.ReverseBytes());
                    msBytes = ms.ToArray();
                }
            }

            int sum = 0;
            using (MemoryStream ms = new MemoryStream(msBytes))
            {
                using (BinaryReader br = new BinaryReader(ms))
                {
                    while (!br.EOF())
                    {
                        // Each 16-bit word read back is byte-reversed before being added, matching
                        // the reversed values written above.
                        UInt16 val = br.ReadUInt16().ReverseBytes();
                        sum += val;
                    }
                }
            }

            // Only the low 16 bits matter. A sum of 0x0003 gives 0xFFFC + 1 = 0xFFFD, so the sum
            // plus the checksum is 0 modulo 0x10000. A sum whose low 16 bits are 0 gives 0x10000,
            // which the cast truncates to 0.
            return (UInt16)((~(sum) & 0xFFFF) + 1);
        }

        /// <summary>
        /// Decided by name only: any rack name containing "ER" or "MR" (case-sensitive) counts as a
        /// double-power rack.
        /// </summary>
        private Boolean IsDoublePowerRack(int deviceId)
        {
            var rackName = DiaReader.GetRackName(deviceId);
            return (rackName.Contains("ER") || rackName.Contains("MR"));
        }
    }
}
