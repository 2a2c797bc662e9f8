/*
 * Converts AH hardware configuration between this node's module tree and legacy HWCONFIG project
 * data. GetModuleBlock reads one module's DDF parameter values and turns them into a ModuleBlock.
 * How each value, default and type is written depends on the CPU family of the main module and on
 * whether the module is the CPU. LoadLegacyHwconfigProjectForAh works in the other direction: it
 * reads the .dlhw and .ex files that sit beside a project and rebuilds the CPU parameters, racks,
 * power-module comments, slot modules and master data exchange. It logs a warning for each part it
 * cannot place. CalSCMProtocol packs a rate code and a protocol number into one byte value,
 * returned as decimal text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Protocol.HWCONFIG.Ddf;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.Network.ProjectConverter.HWCONFIG;

namespace Obledex.PLC.Network.Structure
{
    /// <summary>
    /// NodeInfo AH class.
    /// </summary>
    internal partial class NodeInfo_AH : NodeInfoBase
    {
        /// <summary>
        /// Builds an eight-character bit string from four rate bits, then B, the two C bits and A,
        /// and returns its value as decimal text. For example, rate 12 with protocol 3 gives "1100"
        /// + "1" + "01" + "0" = "11001010", which is 192 + 8 + 2 = 202.
        /// </summary>
        private string CalSCMProtocol(Int32 tmpRate, Int32 tmpProtocol)
        {
            String tmpStringF = string.Empty;
            String tmpStringA = string.Empty;
            String tmpStringB = string.Empty;
            String tmpStringC = string.Empty;
            String tmpStringD = string.Empty;
            Double tmpResult = 0.0;

            // The rate fills the four most significant bits, so it adds rate × 16 to the result.
            // The parse below reads exactly eight characters, so each part must come back at its
            // requested width.
            tmpStringD = tmpRate.IntToBinString(4);
            // The twelve cases follow a fixed pattern: A is 1 for protocols 6–11, B is 1 for odd
            // protocols, and C is 2, 1 or 0 for the pairs {0,1}, {2,3} and {4,5} within each group
            // of six. In other words, protocol = A×6 + (2−C)×2 + B.
            switch (tmpProtocol)
            {
                case 0:
                    tmpStringA = 0.IntToBinString(1);
                    tmpStringC = 2.IntToBinString(2);
                    tmpStringB = 0.IntToBinString(1);
                    break;

                case 1:
                    tmpStringA = 0.IntToBinString(1);
                    tmpStringC = 2.IntToBinString(2);
                    tmpStringB = 1.IntToBinString(1);
                    break;

                case 2:
                    tmpStringA = 0.IntToBinString(1);
                    tmpStringC = 1.IntToBinString(2);
                    tmpStringB = 0.IntToBinString(1);
                    break;

                case 3:
                    tmpStringA = 0.IntToBinString(1);
                    tmpStringC = 1.IntToBinString(2);
                    tmpStringB = 1.IntToBinString(1);
                    break;

                case 4:
                    tmpStringA = 0.IntToBinString(1);
                    tmpStringC = 0.IntToBinString(2);
                    tmpStringB = 0.IntToBinString(1);
                    break;

                case 5:
                    tmpStringA = 0.IntToBinString(1);
                    tmpStringC = 0.IntToBinString(2);
                    tmpStringB = 1.IntToBinString(1);
                    break;

                case 6:
                    tmpStringA = 1.IntToBinString(1);
                    tmpStringC = 2.IntToBinString(2);
                    tmpStringB = 0.IntToBinString(1);
                    break;

                case 7:
                    tmpStringA = 1.IntToBinString(1);
                    tmpStringC = 2.IntToBinString(2);
                    tmpStringB = 1.IntToBinString(1);
                    break;

                case 8:
                    tmpStringA = 1.IntToBinString(1);
                    tmpStringC = 1.IntToBinString(2);
                    tmpStringB = 0.IntToBinString(1);
                    break;

                case 9:
                    tmpStringA = 1.IntToBinString(1);
                    tmpStringC = 1.IntToBinString(2);
                    tmpStringB = 1.IntToBinString(1);
                    break;

                case 10:
                    tmpStringA = 1.IntToBinString(1);
                    tmpStringC = 0.IntToBinString(2);
                    tmpStringB = 0.IntToBinString(1);
                    break;

                case 11:
                    tmpStringA = 1.IntToBinString(1);
                    tmpStringC = 0.IntToBinString(2);
                    tmpStringB = 1.IntToBinString(1);
                    break;

                // For any other protocol, A, B and C stay empty. The string is then only four
                // characters long, so the Substring(7, 1) call below throws.
                default:
                    break;
            }
            // Concatenation order sets bit weights: D occupies characters 0–3, B character 4, C
            // characters 5–6 and A character 7.
            tmpStringF = tmpStringD + tmpStringB + tmpStringC + tmpStringA;
            // Character 0 is weighted 2^7 and character 7 is weighted 2^0, so the sum equals D×16
            // + B×8 + C×2 + A. Any character other than a digit makes Double.Parse throw.
            tmpResult = (System.Math.Pow(2, 0) * Double.Parse(tmpStringF.Substring(7, 1))) + (System.Math.Pow(2, 1) * Double.Parse(tmpStringF.Substring(6, 1))) + (System.Math.Pow(2, 2) * Double.Parse(tmpStringF.Substring(5, 1))) + (System.Math.Pow(2, 3) * Double.Parse(tmpStringF.Substring(4, 1))) +
                        (System.Math.Pow(2, 4) * Double.Parse(tmpStringF.Substring(3, 1))) + (System.Math.Pow(2, 5) * Double.Parse(tmpStringF.Substring(2, 1))) + (System.Math.Pow(2, 6) * Double.Parse(tmpStringF.Substring(1, 1))) + (System.Math.Pow(2, 7) * Double.Parse(tmpStringF.Substring(0, 1)));

            //通訊協定結合:前四位為baudrate:1100;5為2 stop bit;6 7為parity;8為直接流量控制
            return tmpResult.ToString();
        }

        /// <summary>
        /// Returns null for modules of a non-AH device and for power modules, so callers must
        /// handle a missing block. A CPU of the 5x0 family takes its list from
        /// GatAh5x1ParamFrom5x0. Every other module gets a list built here from DDF values, sorted
        /// by parameter number, with MaxParmInst set; version fields are filled in for every block
        /// that is returned.
        /// </summary>
        private Common.Interface.ProjectConverter.ModuleBlock GetModuleBlock(ModuleBase moduleBase)
        {
            if (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType != ProjectFile.V0003.DeviceType.AH)
            {
                return null;
            }
            if (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == Define.Enum.DetailModuleType.PowerModule)
            {
                return null;
            }
            var result = new Common.Interface.ProjectConverter.ModuleBlock() { BlockNumber = GetBlockNumber(moduleBase) };

            // Only the 5x0 main module takes this shortcut. MaxParmInst is not assigned on this
            // path.
            if (moduleBase.IsMainModule && moduleBase.FieldBus.HardwareConfiguration is DeviceBase.AhCpu5x0Base)
            {
                result.ParamList = GatAh5x1ParamFrom5x0(moduleBase);
            }
            else
            {
                // The CPU family flags come from the main module, not from the module being
                // converted. A slot module is therefore encoded according to the CPU it sits
                // under.
                var cpuModule = GetMainModuleBase();
                var isAH500 = cpuModule.FieldBus.HardwareConfiguration is DeviceBase.AhCpu5x0Base;
                var isAH500V11 = cpuModule.FieldBus.HardwareConfiguration is DeviceBase.AhCpu5x1Base;
                var isAH500V22 = cpuModule.FieldBus.HardwareConfiguration is DeviceBase.AhXxEmc;

                uint paraNo = 1;
                // The CPU and slot modules use different write function codes. Only ParamRW
                // entries whose WriteFunc text matches exactly supply the parameter numbers.
                string writeFunc = moduleBase.IsMainModule ? "0x4222" : "0x4257";
                var paramRwArray = moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.ParamRWList.Where(x => x.WriteFunc.Equals(writeFunc));
                List<uint> paramNoList = new List<uint>();
                foreach (var paramRW in paramRwArray)
                {
                    // The numbers are collected in ParamRW order and are not deduplicated. A
                    // number listed twice produces two Param entries.
                    paramNoList.AddRange(paramRW.ParamNo.SplitParamNoToList());
                }
                foreach (var numberIndex in paramNoList)
                {
                    // A number with no matching DDF value is skipped silently, and in that case
                    // the sequential counter below does not advance.
                    var item = moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == numberIndex);

                    if (item != null)
                    {
                        var param = new Common.Interface.ProjectConverter.Param();

                        // The CPU and EMC-family CPUs keep the DDF parameter number. Slot modules
                        // under 5x0 or 5x1 CPUs are renumbered 1, 2, 3… in collection order.
                        if (moduleBase.IsMainModule)
                        {
                            param.Param_N = item.Param_N;
                        }
                        else if (isAH500V22)
                        {
                            param.Param_N = item.Param_N;
                        }
                        else
                        {
                            param.Param_N = paraNo;
                            // The counter advances before the mapping check further down. A
                            // parameter later dropped by that check still uses up a number, which
                            // leaves a gap.
                            paraNo++;
                        }

                        var value = item.Value;
                        // Conversions below work on the hex digits without their prefix and add
                        // "0x" back where the target format needs it.
                        string parameterValue = value.Replace("0x", string.Empty);
                        parameterValue = parameterValue.Replace("0x", string.Empty);
                        // u8 values never take the hex-reformatting branches that follow. On 5x1
                        // and EMC CPUs, ASCII and hex fields become Base64 text; every other u8
                        // value uses item.GetValue().
                        if (item.Type == "u8")
                        {
                            if (isAH500V11 || isAH500V22)
                            {
                                if (item.FieldType == Define.Enum.FieldType.ASCII || item.FieldType == Define.Enum.FieldType.hex)
                                {
                                    // The hex digits are decoded to bytes, read as text in the
                                    // system default encoding with NUL padding trimmed, and then
                                    // re-encoded to Base64.
                                    string param_Ascii = Encoding.Default.GetString(parameterValue.ConvertHexStringToBytes()).Trim('\0');
                                    value = Convert.ToBase64String(Encoding.Default.GetBytes(param_Ascii.ToString()));
                                }
                                else
                                {
                                    value = item.GetValue();
                                }
                            }
                            else
                            {
                                value = item.GetValue();
                            }
                        }
                        else if ((isAH500 || isAH500V11) && moduleBase.IsMainModule == false)
                        {
                            // Slot modules under 5x0 or 5x1 CPUs get bare upper-case hex without a
                            // prefix. IP fields are padded to eight digits, so "0xA" becomes
                            // "0000000A" for an IP field and "A" otherwise.
                            if (item.Type == "u32" && item.FieldType == Define.Enum.FieldType.IP)
                            {
                                value = parameterValue.ConvertHexStringToUInt32().ToString("X8");
                            }
                            else
                            {
                                value = parameterValue.ConvertHexStringToUInt32().ToString("X");
                            }
                        }
                        else if (item.Type == "u16")
                        {
                            // On other paths the value keeps its prefix and is padded to the
                            // type's width: u16 "0x1A" becomes "0x001A", and u32 becomes
                            // "0x0000001A".
                            value = "0x" + parameterValue.PadLeft(4, '0');
                        }
                        else if (item.Type == "u32")
                        {
                            value = "0x" + parameterValue.PadLeft(8, '0');
                        }
                        else
                        {
                            value = "0x" + parameterValue;
                        }

                        param.Value = value;

                        // The default value goes through the same formatting as the value, except
                        // that u8 defaults are passed through exactly as stored in the DDF
                        // parameter.
                        value = item.Parameter.Default;
                        parameterValue = value.Replace("0x", string.Empty);
                        parameterValue = parameterValue.Replace("0x", string.Empty);
                        if (item.Type != "u8")
                        {
                            if ((isAH500 || isAH500V11) && moduleBase.IsMainModule == false)
                            {
                                if (item.Type == "u32" && item.FieldType == Define.Enum.FieldType.IP)
                                {
                                    value = parameterValue.ConvertHexStringToUInt32().ToString("X8");
                                }
                                else
                                {
                                    value = parameterValue.ConvertHexStringToUInt32().ToString("X");
                                }
                            }
                            else if (item.Type == "u16")
                            {
                                value = "0x" + parameterValue.PadLeft(4, '0');
                            }
                            else if (item.Type == "u32")
                            {
                                value = "0x" + parameterValue.PadLeft(8, '0');
                            }
                            else
                            {
                                value = "0x" + parameterValue;
                            }
                        }
                        param.DefaultValue = value;

                        // The 5x0 and 5x1 slot-module format spells 32-bit types as "ul32" and
                        // "sl32". All other types, and all other CPU or module combinations, keep
                        // the DDF type name.
                        if ((isAH500 || isAH500V11) && moduleBase.IsMainModule == false)
                        {
                            if (item.Type == "u32")
                            {
                                param.Type = "ul32";
                            }
                            else if (item.Type == "s32")
                            {
                                param.Type = "sl32";
                            }
                            else
                            {
                                param.Type = item.Type;
                            }
                        }
                        else
                        {
                            param.Type = item.Type;
                        }

                        // Size is stored as text in the DDF parameter; uint.Parse throws if it is
                        // not a plain unsigned number.
                        param.Size = uint.Parse(item.Parameter.Size);
                        param.FieldType = item.FieldType;
                        if ((isAH500 || isAH500V11) && moduleBase.IsMainModule == false)
                        {
                            // The MDS field type is only filled for 5x0 and 5x1 slot modules.
                            // Elsewhere it keeps the default of a new Param.
                            param.MdsFieldType = Define.Protocol.HWCONFIG.Ddf.DdfMappingTable.GetMdsFieldType(item.FieldType);
                        }
                        if (item.MappingInformation != null)
                        {
                            // A mapped parameter whose data type is anything other than O is left
                            // out of the block entirely. An unmapped parameter is kept with an
                            // empty address.
                            if (item.MappingInformation.DataType != Define.Enum.DataType.O)
                                continue;
                            param.Address = item.MappingInformation.StartValue.ToString();
                        }
                        else
                        {
                            param.Address = String.Empty;
                        }

                        // RTC fields are marked "b"; every other field type is marked "w".
                        if (param.FieldType == Define.Enum.FieldType.RTC)
                        {
                            param.DataType = "b";
                        }
                        else
                        {
                            param.DataType = "w";
                        }

                        param.Monitor = "0";
                        // The user comments are copied into a new array of the same length, one by
                        // one in order.
                        param.Comments = new string[item.UserComments.Count];
                        for (int i = 0; i < param.Comments.Length; i++)
                        {
                            param.Comments[i] = item.UserComments[i];
                        }

                        // The sixteen numbers run from 440 to 485 in steps of three. The check
                        // compares the number assigned above, which for renumbered slot modules is
                        // the sequential index and not the DDF number.
                        if (param.Param_N == 440 || param.Param_N == 443 || param.Param_N == 446 || param.Param_N == 449 ||
                            param.Param_N == 452 || param.Param_N == 455 || param.Param_N == 458 || param.Param_N == 461 ||
                            param.Param_N == 464 || param.Param_N == 467 || param.Param_N == 470 || param.Param_N == 473 ||
                            param.Param_N == 476 || param.Param_N == 479 || param.Param_N == 482 || param.Param_N == 485)
                        {
                            // 因為IP Setting參數的值在ddf設定中,被當成 x:x:x:x的字串,所以要轉出來,自己手動變換成16進示
                            param.Value = param.Value.Replace(":", string.Empty);
                        }

                        result.ParamList.Add(param);
                    }
                }
                // Sorting by Param_N puts parameters gathered from several ParamRW entries, or
                // from unordered number lists, into ascending order.
                result.ParamList.Sort((x, y) => x.Param_N.CompareTo(y.Param_N));

                int returnCount = 0;

                // MaxParmInst counts every parameter number listed under the read function code:
                // 0x4221 for the CPU and 0x4258 for slot modules. It uses a substring match on
                // ReadFunc and counts numbers whether or not a DDF value exists for them.
                foreach (var d in moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.ParamRWList)
                {
                    if (moduleBase.IsMainModule && d.ReadFunc.Contains("0x4221"))
                    {
                        var paramList = d.ParamNo.SplitParamNoToList();
                        returnCount += paramList.Count;
                    }
                    else if (moduleBase.IsMainModule == false && d.ReadFunc.Contains("0x4258"))
                    {
                        var paramList = d.ParamNo.SplitParamNoToList();
                        returnCount += paramList.Count;
                    }
                }
                result.MaxParmInst = returnCount;
            }
            // The numeric version is parsed from the same CurrentDdfVersion string that is stored
            // verbatim in VersionString.
            result.Version = (int)DataConvert.GetDdfVersionFromString(moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion);
            result.VersionString = moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion;
            return result;
        }

        /// <summary>
        /// Reads files named after the project file, with the .dlhw and .ex extensions, in the same
        /// folder. Load failures are logged rather than raised, so the method returns MyResult.OK()
        /// even when nothing could be loaded.
        /// </summary>
        private MyResult LoadLegacyHwconfigProjectForAh(string filePath, Common.Interface.ProjectConverter.IspSoftIniInfo ispIniInfo)
        {
            var cpuModule = GetMainModuleBase();

            string folderPath = System.IO.Path.GetDirectoryName(filePath);
            string fileName = System.IO.Path.GetFileNameWithoutExtension(filePath);
            string filePath_ex = System.IO.Path.Combine(folderPath, fileName + ".ex");
            string filePath_dlhw = System.IO.Path.Combine(folderPath, fileName + ".dlhw");
            ProjectFile.V0003.DeviceType deviceType = cpuModule.FieldBus.HardwareConfiguration.ProductInfo.DeviceType;
            // ModuleCode must be hexadecimal text that fits in 16 bits, or ushort.Parse throws
            // before any file is read.
            ushort astModuleCode = ushort.Parse(cpuModule.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.MachineCode.ModuleCode, System.Globalization.NumberStyles.HexNumber);
            ProjectFile.V0003.DeviceType astDeviceType = DdfMappingTable.GetDeviceType(deviceType, astModuleCode);

            Common.Interface.ProjectConverter.HwDlhwInfo hwDlhw = null;
            // A failed .dlhw load leaves hwDlhw null. The whole rebuild below is then skipped
            // after an error is logged.
            var resultLoadHwDlhw = HwConfigConverter.LoadHwDlhw(astDeviceType, filePath_dlhw);
            if (resultLoadHwDlhw.Result == false)
            {
                Log.Write(Level.Warning, resultLoadHwDlhw.ErrorMessage);
            }
            else
            {
                hwDlhw = resultLoadHwDlhw.ReturnValue;
            }

            Common.Interface.ProjectConverter.HwExInfo hwEx = null;
            // The .ex file is never read for 5x0 CPUs. That leaves hwEx null, so the data exchange
            // step at the end only logs a warning for them.
            if (cpuModule.FieldBus.HardwareConfiguration is DeviceBase.AhCpu5x0Base == false)
            {
                var resultLoadHwEx = HwConfigConverter.LoadHwExForAh(deviceType, filePath_ex);
                if (resultLoadHwEx.Result == false)
                {
                    Log.Write(Level.Warning, resultLoadHwEx.ErrorMessage);
                }
                else
                {
                    hwEx = resultLoadHwEx.ReturnValue;
                }

            }
            if (hwDlhw == null)
            {
                Log.Write(Level.Error, Language.Message.FailedToLoadOldHwProjectFiles);
            }
            else
            {
                // Only the main-unit entry on rack 0 supplies the CPU's comment, parameters and
                // SyncId. Without such an entry, the CPU keeps its current settings.
                var mainUnit = hwDlhw.DeviceList.FirstOrDefault(x => x.PositionSide == Define.Enum.ModulePosition.MainUnit && x.RackNo == 0);
                if (mainUnit != null)
                {
                    var deviceAH500CPUId = DescriptionFile.Manager.DiaReader.GetDeviceIdByCpuModuleNo(ispIniInfo.CPU.ToString());
                    var deviceAHId = DescriptionFile.Manager.DiaReader.GetDeviceIdByMachineCode(mainUnit.ModuleId.ToString("X").PadLeft(4, '0'), "AH");
                    cpuModule.FieldBus.HardwareConfiguration.ProductInfo.Comment = mainUnit.Comment;

                    // A legacy module block is matched to a module by the block number computed
                    // for that module, the same key that GetModuleBlock writes.
                    string blockNumber = GetBlockNumber(cpuModule);

                    var moduleBlock = hwDlhw.ModuleBlockList.FirstOrDefault(x => x.BlockNumber.Equals(blockNumber));
                    if (moduleBlock != null)
                    {
                        var loadResult = LoadDdfParameterValue(cpuModule, moduleBlock);
                        if (loadResult == false)
                        {
                            Log.Write(Level.Warning, Language.Message.FailedToLoadCpuParameters);
                        }
                    }

                    cpuModule.SyncId.Value = (int)mainUnit.SyncId;
                }

                // Each system comment line is followed by a newline, including the last one.
                // Remark is only overwritten when there is at least one comment.
                if (hwDlhw.SysCommentList.Count > 0)
                {
                    string tempRemark = String.Empty;
                    foreach (string item in hwDlhw.SysCommentList)
                    {
                        tempRemark += item + Environment.NewLine;
                    }

                    this.Remark = tempRemark;
                }

                // tempRackID counts racks in file order. The first rack must match a main
                // backplane and replaces the existing rack at index 0; every later rack must match
                // an expansion backplane and is appended.
                var tempRackID = 0;
                foreach (var rack in hwDlhw.RackList)
                {
                    if (tempRackID == 0)
                    {
                        // The backplane is matched by its rack id written as four upper-case hex
                        // digits. If nothing matches, a warning is logged and the rack is
                        // skipped.
                        var backplaneModuleBase = cpuModule.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.SupportBackplaneList.FirstOrDefault(x => x.IsMainBackplane && x.CommnuicationRackId.Equals(rack.RackId.ToString("X4")));
                        if (backplaneModuleBase == null)
                        {
                            Log.Write(Level.Warning, string.Format(Language.Message.FailedToLoadAhRack, tempRackID + 1));
                            tempRackID++;
                            continue;
                        }
                        // The backplane is resolved to a device id from its module ID, with a "0x"
                        // prefix added. A failed lookup or an id of zero or less leaves that rack
                        // as it was and logs a warning numbered from 1.
                        var deviceBackplaneId = DescriptionFile.Manager.DiaReader.GetDiaDeviceIdByProdCode("0x" + backplaneModuleBase.ModuleID);
                        if (deviceBackplaneId.Result == false)
                        {
                            string msg = string.Format(Language.Message.FailedToLoadAhRack, tempRackID + 1);
                            Log.Write(Level.Warning, msg);
                        }
                        else
                        {
                            int iDeviceBackplaneId = (int)deviceBackplaneId.ReturnValue;
                            if (iDeviceBackplaneId <= 0)
                            {
                                string msg = string.Format(Language.Message.FailedToLoadAhRack, tempRackID + 1);
                                Log.Write(Level.Warning, msg);
                            }
                            else
                            {
                                // The main rack is not added; its existing entry is updated in
                                // place to the backplane found in the file.
                                var rackId = this.GetRackIdByRackIndex(0); //Main Unit 機架
                                this.ReplaceRackInfo(rackId, iDeviceBackplaneId);
                            }
                        }
                    }
                    else
                    {
                        var backplaneModuleBase = cpuModule.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.SupportBackplaneList.FirstOrDefault(x => x.IsMainBackplane == false && x.CommnuicationRackId.Equals(rack.RackId.ToString("X4")));
                        if (backplaneModuleBase == null)
                        {
                            Log.Write(Level.Warning, string.Format(Language.Message.FailedToLoadAhRack, tempRackID + 1));
                            tempRackID++;
                            continue;
                        }
                        var deviceBackplaneId = DescriptionFile.Manager.DiaReader.GetDiaDeviceIdByProdCode("0x" + backplaneModuleBase.ModuleID);
                        if (deviceBackplaneId.Result == false)
                        {
                            string msg = string.Format(Language.Message.FailedToLoadAhRack, tempRackID + 1);
                            Log.Write(Level.Warning, msg);
                        }
                        else
                        {
                            int iDeviceBackplaneId = (int)deviceBackplaneId.ReturnValue;
                            if (iDeviceBackplaneId <= 0)
                            {
                                string msg = string.Format(Language.Message.FailedToLoadAhRack, tempRackID + 1);
                                Log.Write(Level.Warning, msg);
                            }
                            else if (CanAddRack() == false)
                            {
                                string msg = string.Format(Language.Message.FailedToLoadAhRack, tempRackID + 1);
                                Log.Write(Level.Warning, msg);
                            }
                            else
                            {
                                // Expansion racks are appended only while CanAddRack allows it.
                                // Any extra racks are reported and skipped.
                                this.AddRackInfo(iDeviceBackplaneId, Guid.Empty, true); //Expansion Unit 機架
                            }
                        }
                    }

                    tempRackID++;
                }

                // Power modules are not added here. The code only copies each comment to the
                // module in the first slot of the matching rack that accepts a power module.
                var powerListModuleList = hwDlhw.DeviceList.Where(x => x.PositionSide == Define.Enum.ModulePosition.PowerModule);
                foreach (var item in powerListModuleList)
                {
                    var pdModuleId = DescriptionFile.Manager.DiaReader.GetDeviceIdByProdName(item.ModuleName);
                    // A return value of -1 means the module name was not found in the device
                    // database.
                    if (pdModuleId == -1)
                    {
                        string msg = string.Format(Language.Message.FailedToLoadPowerModule, item.RackNo + 1);
                        Log.Write(Level.Warning, msg);
                        continue;
                    }

                    var rackId = GetRackIdByRackIndex(item.RackNo);
                    if (rackId == Guid.Empty)
                    {
                        string msg = string.Format(Language.Message.FailedToLoadPowerModule, item.RackNo + 1);
                        Log.Write(Level.Warning, msg);
                        continue;
                    }

                    var rack = GetEntityRackByRackId(rackId);
                    if (rack == null)
                    {
                        string msg = string.Format(Language.Message.FailedToLoadPowerModule, item.RackNo + 1);
                        Log.Write(Level.Warning, msg);
                        continue;
                    }

                    var slotInfo = rack.SlotInfoList.FirstOrDefault(x => x.SupportModuleTypeList.Any(y => y == Define.Enum.DetailModuleType.PowerModule));
                    if (slotInfo == null)
                    {
                        string msg = string.Format(Language.Message.FailedToLoadPowerModule, item.RackNo + 1);
                        Log.Write(Level.Warning, msg);
                        continue;
                    }

                    slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Comment = item.Comment;
                }

                // Slot configuration data is read for every device, but only slot-module entries
                // with a known product name are placed.
                foreach (var item in hwDlhw.DeviceList)
                {
                    var adress = LoadHwDlhwInfoDeviceAhSlotConfigData(item);

                    if (item.PositionSide == Define.Enum.ModulePosition.SlotModule)
                    {
                        var id = DescriptionFile.Manager.DiaReader.GetDeviceIdByProdName(item.ModuleName);
                        if (id != -1)
                        {
                            var rackId = GetRackIdByRackIndex(item.RackNo);
                            if (rackId == Guid.Empty)
                            {
                                // A rack index with no rack on this node skips the device without
                                // a warning.
                                continue;
                            }

                            var rack = GetEntityRackByRackId(rackId);
                            if (rack == null)
                            {
                                // Messages report slot numbers relative to the rack's first I/O
                                // slot: SlotIndex minus 2 on rack 0 and minus 1 on other racks.
                                // For example, rack 0 with SlotIndex 5 is reported as slot 3.
                                int slotId = item.RackNo == 0 ? item.SlotIndex - 2 : item.SlotIndex - 1;
                                string msg = string.Format(Language.Message.FailedToLoadModule, item.RackNo + 1, slotId);
                                Log.Write(Level.Warning, msg);
                                continue;
                            }

                            // When a rack has more than one slot that accepts a power module, the
                            // legacy slot index is shifted up by one. For example, index 4 becomes
                            // 5, to allow for the extra power slot.
                            int dualCount = rack.SlotInfoList.Where(x => x.SupportModuleTypeList.Any(y => y == Define.Enum.DetailModuleType.PowerModule)).Count();
                            int slotIndex = item.SlotIndex;
                            if (dualCount > 1)
                            {
                                slotIndex += 1;
                            }

                            // If the module cannot be added, its comment, SyncId, device range and
                            // parameters are all skipped for that entry.
                            var result = this.AddModuleToSlot(rackId, slotIndex, (int)id, true, true);
                            if (result.Result == false)
                            {
                                int slotId = item.RackNo == 0 ? item.SlotIndex - 2 : item.SlotIndex - 1;
                                string msg = string.Format(Language.Message.FailedToLoadModule, item.RackNo + 1, slotId);
                                Log.Write(Level.Warning, msg);
                                continue;
                            }

                            var moduleBase = this.GetModuleBase(rackId, result.ReturnValue);
                            moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment = item.Comment;
                            moduleBase.SyncId.Value = (int)item.SyncId;

                            // A rejected device range only logs a warning; the module stays in
                            // place and its parameters are still loaded.
                            if (moduleBase.SetDeviceRange(adress) == false)
                            {
                                int slotId = item.RackNo == 0 ? item.SlotIndex - 2 : item.SlotIndex - 1;
                                string msg = string.Format(Language.Message.FailedToLoadModule, item.RackNo + 1, slotId);
                                Log.Write(Level.Warning, msg);
                            }

                            string blockNumber = this.GetBlockNumber(moduleBase);
                            var moduleBlock = hwDlhw.ModuleBlockList.FirstOrDefault(x => x.BlockNumber.Equals(blockNumber));
                            if (moduleBlock != null)
                            {
                                var loadResult = LoadDdfParameterValue(moduleBase, moduleBlock);
                                if (loadResult == false)
                                {
                                    int slotId = item.RackNo == 0 ? item.SlotIndex - 2 : item.SlotIndex - 1;
                                    string msg = string.Format(Language.Message.FailedToLoadModule, item.RackNo + 1, slotId);
                                    Log.Write(Level.Warning, msg);
                                }
                            }
                        }
                    }
                }

                // The last seven characters of the CPU product code are parsed as hex and compared
                // in decimal with the .ex master device type. For example, "0001A2B" gives "6699".
                // A product code shorter than seven characters makes Substring throw.
                var productID = cpuModule.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode;
                var devideType = productID.Substring(productID.Length - 7, 7).ConvertHexStringToInt32().ToString();
                // Data exchange settings are only applied when the .ex file was loaded and belongs
                // to the same CPU type; otherwise a single warning is logged.
                if (hwEx == null || hwEx.MasterDeviceType.Equals(devideType) == false)
                {
                    Log.Write(Level.Warning, Language.Message.LoadMasterDataExchangeFailed);
                }
                else
                {
                    var isLoadMds = LoadDataExchange(cpuModule, hwEx);
                    if (isLoadMds == false)
                    {
                        Log.Write(Level.Warning, Language.Message.LoadMasterDataExchangeFailed);
                    }
                }
            }

            return MyResult.OK();
        }
    }
}
