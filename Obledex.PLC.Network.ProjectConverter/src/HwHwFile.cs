/*
 * Converts the AH-series hardware configuration INI file to and from a HwHwInfo object. Load and
 * Save check the path and dispatch on DeviceType; only Ah is handled, and any other value fails
 * with WrongCpuValue. LoadHw_Ah first reads the ModuleClass section, building the rack list and
 * then one Module per ModuleN line. It then reads the CPU block "00" and one parameter section per
 * loaded module, named by that module's BID and SID digits. SaveHwInfo_Ah writes the same sections
 * back, so a parameter section is written only for a ModuleBlock whose BlockNumber matches a
 * module in ModuleList.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Obledex.PLC.Common.Interface.ProjectConverter;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Common.Utility.IO;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Protocol.HWCONFIG.Ddf;
using Obledex.PLC.Language;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.ProjectConverter.HWCONFIG
{
    /// <summary>
    /// hw.hw檔相關操作 Class
    /// </summary>
    public sealed class HwHwFile
    {
        #region Public Methods

        /// <summary>
        /// 讀取Hw.hw檔
        /// </summary>
        /// <param name="deviceType">DeviceType</param>
        /// <param name="filePath">Hw.hw路徑</param>
        /// <returns>Hw.hw檔資訊</returns>
        public static MyResult<HwHwInfo> Load(DeviceType deviceType, string filePath)
        {
            // A missing file is reported with its path before any Ini is created.
            if (!File.Exists(filePath))
            {
                return MyResult<HwHwInfo>.Failure(string.Format(Message.FilePathDoesNotExist, filePath));
            }

            Ini ini = new Ini(filePath);

            // An Ini that could not read the file is reported as a generic file failure, not as a
            // format error.
            if (!ini.IsFileLoaded)
            {
                return MyResult<HwHwInfo>.Failure(Message.FileFail);
            }

            MyResult<HwHwInfo> result = null;
            // Only the Ah series has a parser; every other DeviceType returns WrongCpuValue
            // without parsing the Ini.
            if (deviceType == DeviceType.Ah)
            {
                result = LoadHw_Ah(ini);
            }
            else
            {
                return MyResult<HwHwInfo>.Failure(Message.WrongCpuValue);
            }

            if (!result.Result)
            {
                return result;
            }
            if (result != null)
            {
                // DeviceType is not stored in the file, so it is copied from the argument onto the
                // parsed result.
                result.ReturnValue.DeviceType = deviceType;

                return result;
            }
            return MyResult<HwHwInfo>.Failure(Message.WrongFileFormat);
        }

        /// <summary>
        /// Hw.hw檔存檔
        /// </summary>
        /// <param name="hwHwInfo">Hw.hw檔資訊</param>
        /// <param name="path">Hw.hw路徑</param>
        /// <returns>存檔是否成功</returns>
        public static MyResult<bool> Save(HwHwInfo hwHwInfo, string path)
        {
            #region Create .hw file
            // The folder is created if missing and an empty file is written first, so a failure
            // here is reported as FailedToCreateFile before any content is built; if a later step
            // fails, the empty file stays behind.
            try
            {
                var directoryPath = Path.GetDirectoryName(path);

                if (!Directory.Exists(directoryPath))
                {
                    directoryPath.CreateAndSetEveryone();
                }

                File.WriteAllText(path, string.Empty);
            }
            catch
            {
                return MyResult<bool>.Failure(string.Format(Message.FailedToCreateFile, path));
            }

            #endregion Create .hw file

            MyResult<bool> result = null;
            // Dispatch uses the DeviceType carried by hwHwInfo; for any value other than Ah, the
            // file has already been emptied when WrongCpuValue is returned.
            switch (hwHwInfo.DeviceType)
            {
                case DeviceType.Ah:
                    result = SaveHwInfo_Ah(hwHwInfo, path);
                    break;

                default:
                    return MyResult<bool>.Failure(Message.WrongCpuValue);
            }

            return result;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// AH Series
        /// 
        /// 讀取Hw.hw檔
        /// </summary>
        /// <param name="ini">Ini檔案內容</param>
        /// <returns>Hw.hw檔資訊(RetrunValue = null時代表解析失敗)</returns>
        private static MyResult<HwHwInfo> LoadHw_Ah(Ini ini)
        {
            var result = new HwHwInfo();
            const char separator = ',';

            // All reads share this try, so any exception outside the per-module catch fails the
            // whole load with FailedToLoadFile, for example a non-numeric rack id or a short Param
            // line.
            try
            {
                // Missing keys fall back to 0 or an empty string, so an empty ModuleClass section
                // yields no racks and no modules rather than a failure.
                result.RackInst = ini.ReadInteger("ModuleClass", "RackInst", 0);
                result.ModuleInst = ini.ReadInteger("ModuleClass", "ModuleInst", 0);
                result.RackInfo = ini.ReadString("ModuleClass", "RackInfo", string.Empty);
                result.OnlineCode = ini.ReadString("ModuleClass", "OnlineCode", string.Empty);
                result.SysCommentCount = ini.ReadInteger("ModuleClass", "SysCommentCount", 0);
                result.SoftwareVersion = ini.ReadInteger("ModuleClass", "SoftwareVersion", 0);
                result.FileVersion = ini.ReadInteger("ModuleClass", "FileVersion", 0);
                result.HW_Check = ini.ReadString("ModuleClass", "HW_Check", string.Empty);
                result.RackId = ini.ReadString("ModuleClass", "RackId", string.Empty);
                result.SynchId = ini.ReadInteger("ModuleClass", "SynchID", 0);
                result.NIOCount = ini.ReadInteger("ModuleClass", "NIOCount", 0);

                // RackId is a comma list. Blank entries are skipped and do not advance i, so
                // "5,,7" gives rack 1 with id 5 and comment key Rack1, and rack 2 with id 7 and
                // key Rack2. A non-numeric entry makes ushort.Parse throw.
                string[] sp = result.RackId.Split(separator);
                ushort i = 1;
                foreach (var rack in sp)
                {
                    if (!string.IsNullOrEmpty(rack.Trim()))
                    {
                        var rackInfo = new Rack
                        {
                            Number = i,
                            RackId = ushort.Parse(rack.Trim()),
                            Comment = ini.ReadString("ModuleClass", "Rack" + i, string.Empty)
                        };

                        result.RackList.Add(rackInfo);
                        i++;
                    }
                }
                // ModuleInst sets how many ModuleN keys are probed; a missing or empty key is
                // skipped, so gaps in the numbering are allowed.
                for (int a = 1; a <= result.ModuleInst; a++)
                {
                    string newModuleInst = "Module" + a;
                    string hwSlot = ini.ReadString("ModuleClass", newModuleInst, string.Empty);
                    if (!string.IsNullOrEmpty(hwSlot))
                    {
                        string[] temp = hwSlot.Split(separator);
                        // Lines with fewer than 13 comma fields are ignored, and fields past index
                        // 12 are not read.
                        if (temp.Length >= 13)
                        {
                            // A parse error in one module line drops only that module, and the
                            // loop continues with the next key.
                            try
                            {
                                var slot = new Module();

                                // Number is the N of the ModuleN key, so Module7 gives 7, and Save
                                // writes the module back under that same key.
                                slot.Number = Convert.ToUInt32(newModuleInst.Replace("Module", string.Empty));
                                slot.Status = temp[0].ChangeToEnum<AhModuleStatus>();
                                slot.BID = Convert.ToUInt16(temp[1]);
                                slot.SID = Convert.ToUInt16(temp[2]);
                                slot.ModuleName = temp[3];
                                // ModuleId is plain hex without a prefix, so "A1" gives 161; Save
                                // writes it back with ToString("X").
                                slot.ModuleId = Convert.ToInt32(temp[4], 16);
                                slot.SyncId = Convert.ToUInt32(temp[5]);
                                slot.ModuleVersion = Convert.ToInt32(temp[6]);
                                slot.InputDataType = temp[7].ChangeToEnum<DataType>();
                                slot.InputAddress = Convert.ToUInt32(temp[8]);
                                slot.InputLength = Convert.ToUInt32(temp[9]);
                                slot.OutputDataType = temp[10].ChangeToEnum<DataType>();
                                slot.OutputAddress = Convert.ToUInt32(temp[11]);
                                slot.OutputLength = Convert.ToUInt32(temp[12]);

                                // The rack is matched on its position Number, not on its RackId,
                                // against the module's BID.
                                var rack = result.RackList.FirstOrDefault(x => x.Number == slot.BID);
                                if (rack != null && !string.IsNullOrWhiteSpace(rack.Comment))
                                {
                                    var comments = rack.Comment.Split(separator);
                                    // Rack comments form a comma list. For BID 1 the index is SID
                                    // + 1, otherwise it is SID, so BID 1 SID 0 reads entry 1 and
                                    // BID 2 SID 0 reads entry 0. An index beyond the list leaves
                                    // Comment unset.
                                    var commentIndex = slot.BID == 1 ? slot.SID + 1 : slot.SID;
                                    if (commentIndex < comments.Length)
                                    {
                                        slot.Comment = comments[commentIndex];
                                    }
                                }

                                result.ModuleList.Add(slot);
                            }
                            catch
                            {
                                // Keep on finding next slot.
                            }
                        }
                    }
                }

                result.SysCommentCount = ini.ReadInteger("ModuleClass", "SysCommentCount", 0);
                // A missing SysCommentN key still adds an empty string, so the list length always
                // equals SysCommentCount.
                for (int a = 1; a <= result.SysCommentCount; a++)
                {
                    string newSysComment = "SysComment" + a;
                    string value = ini.ReadString("ModuleClass", newSysComment, string.Empty);
                    result.SysCommentList.Add(value);
                }

                var cpuSlotInfo = new HwSlotInfo();
                // Block "00" holds the CPU's communication settings. MODULE_ID has its 0x prefix
                // stripped before the hex parse, and a missing or empty MODULE_ID makes
                // Convert.ToInt32 throw, failing the whole load.
                string blockNumber = "00";
                string moduleIdString = ini.ReadString(blockNumber, "MODULE_ID", string.Empty).Replace("0x", string.Empty);
                cpuSlotInfo.ModuleId = Convert.ToInt32(moduleIdString, 16);
                cpuSlotInfo.StationAddress1 = ini.ReadString(blockNumber, "STATION_ADDR1", string.Empty);
                cpuSlotInfo.StationAddress2 = ini.ReadString(blockNumber, "STATION_ADDR2", string.Empty);
                cpuSlotInfo.Ip1 = ini.ReadString(blockNumber, "IP1", string.Empty);
                cpuSlotInfo.Ip2 = ini.ReadString(blockNumber, "IP2", string.Empty);
                cpuSlotInfo.Mask1 = ini.ReadString(blockNumber, "MASK1", string.Empty);
                cpuSlotInfo.Mask2 = ini.ReadString(blockNumber, "MASK2", string.Empty);
                cpuSlotInfo.Dhcp1 = ini.ReadString(blockNumber, "DHCP1", string.Empty);
                cpuSlotInfo.Dhcp2 = ini.ReadString(blockNumber, "DHCP2", string.Empty);
                cpuSlotInfo.Protocol1 = ini.ReadString(blockNumber, "PROTOCOL1", string.Empty);
                cpuSlotInfo.Protocol2 = ini.ReadString(blockNumber, "PROTOCOL2", string.Empty);
                cpuSlotInfo.RetryTimes1 = ini.ReadString(blockNumber, "RETRY_TIMES1", string.Empty);
                cpuSlotInfo.RetryTimes2 = ini.ReadString(blockNumber, "RETRY_TIMES2", string.Empty);
                cpuSlotInfo.Timeout1 = ini.ReadString(blockNumber, "TIMEOUT1", string.Empty);
                cpuSlotInfo.Timeout2 = ini.ReadString(blockNumber, "TIMEOUT2", string.Empty);

                result.CpuSlotInfo = cpuSlotInfo;

                foreach (var slot in result.ModuleList)
                {
                    // Each module's parameters are in a section named by its BID and SID digits
                    // joined, so BID 1 and SID 2 give "12".
                    blockNumber = slot.BID.ToString() + slot.SID.ToString();
                    var moduleBlock = new ModuleBlock
                    {
                        BlockNumber = blockNumber,
                        MaxParmInst = ini.ReadInteger(blockNumber, "MaxParamInst", 0),
                        Version = slot.ModuleVersion
                    };

                    var keys = ini.GetAllKeys(blockNumber);
                    // Parameter numbers are shifted to start at 0: if Param0 exists, ParamN keeps
                    // N; otherwise Param1 to ParamK become 0 to K-1.
                    bool hasParam0 = keys.Any(x => x == "Param0");
                    foreach (string key in keys)
                    {
                        // Only keys that are exactly "Param" followed by digits count as
                        // parameters; MaxParamInst and Version in the same section are passed
                        // over.
                        Match m = Regex.Match(key.Trim(), "^Param([0-9]+)$");
                        if (m.Success)
                        {
                            // The line is
                            // Value,Type,Size,MdsFieldType,Address,DataType,Monitor,count,comments...,default.
                            // A line with fewer than six fields makes the indexing throw.
                            string[] paramInfo = ini.ReadString(blockNumber, key, string.Empty).Split(separator);
                            var param = new Param
                            {
                                Param_N = hasParam0 == true ? Convert.ToUInt32(m.Groups[1].Value) : Convert.ToUInt32(m.Groups[1].Value) - 1,
                                Value = paramInfo[0],
                                Type = paramInfo[1],
                                Size = Convert.ToUInt32(paramInfo[2])
                            };

                            try
                            {
                                param.MdsFieldType = paramInfo[3].ChangeToEnum<MdsFieldType>();
                            }
                            catch (OverflowException)
                            {
                                // 一些舊的project中，檔案記載的MdsFieldType為一個超過其宣告型態的數字，因此強制轉型會發生錯誤。
                                param.MdsFieldType = MdsFieldType.Undefined;
                            }

                            // FieldType is derived from MdsFieldType through the mapping table, so
                            // it also follows the Undefined fallback.
                            param.FieldType = DdfMappingTable.GetFieldType(param.MdsFieldType);
                            param.Address = paramInfo[4];
                            param.DataType = paramInfo[5];

                            //paramInfo[6]是參數監視是否開啟，已經沒有地方使用了，由dataType自己進行判斷

                            if (paramInfo.Length > 7 && int.TryParse(paramInfo[7], out int commentsCount) && paramInfo.Length >= (7 + commentsCount))
                            {
                                param.Comments = new string[commentsCount];
                                for (int j = 0; j < commentsCount; j++)
                                {
                                    param.Comments[j] = paramInfo[8 + j];
                                }
                            }

                            moduleBlock.ParamList.Add(param);
                        }
                    }

                    result.ModuleBlockList.Add(moduleBlock);
                }
            }
            catch
            {
                return MyResult<HwHwInfo>.Failure(string.Format(Message.FailedToLoadFile, ini.IniPath));
            }

            return MyResult<HwHwInfo>.OK(result);
        }

        /// <summary>
        /// AH Series
        /// 
        /// 儲存Hw.hw檔案
        /// </summary>
        /// <param name="hwHwInfo">File information</param>
        /// <param name="path">save file path</param>
        /// <returns>存檔是否成功</returns>
        private static MyResult<bool> SaveHwInfo_Ah(HwHwInfo hwHwInfo, string path)
        {
            try
            {
                // SaveToFile is called only after every section has been added; any exception
                // before then returns FailedToSaveFile.
                Ini ini = new Ini(path, false, null);

                string blockNumber = "00";
                // MODULE_ID is written as upper-case hex with a 0x prefix, so 161 becomes 0xA1,
                // which is the form LoadHw_Ah strips and parses.
                ini.WriteString(blockNumber, "MODULE_ID", "0x" + hwHwInfo.CpuSlotInfo.ModuleId.ToString("X"));
                ini.WriteString(blockNumber, "STATION_ADDR1", hwHwInfo.CpuSlotInfo.StationAddress1);
                ini.WriteString(blockNumber, "STATION_ADDR2", hwHwInfo.CpuSlotInfo.StationAddress2);
                ini.WriteString(blockNumber, "IP1", hwHwInfo.CpuSlotInfo.Ip1);
                ini.WriteString(blockNumber, "IP2", hwHwInfo.CpuSlotInfo.Ip2);
                ini.WriteString(blockNumber, "MASK1", hwHwInfo.CpuSlotInfo.Mask1);
                ini.WriteString(blockNumber, "MASK2", hwHwInfo.CpuSlotInfo.Mask2);
                ini.WriteString(blockNumber, "DHCP1", hwHwInfo.CpuSlotInfo.Dhcp1);
                ini.WriteString(blockNumber, "DHCP2", hwHwInfo.CpuSlotInfo.Dhcp2);
                ini.WriteString(blockNumber, "PROTOCOL1", hwHwInfo.CpuSlotInfo.Protocol1);
                ini.WriteString(blockNumber, "PROTOCOL2", hwHwInfo.CpuSlotInfo.Protocol2);
                ini.WriteString(blockNumber, "RETRY_TIMES1", hwHwInfo.CpuSlotInfo.RetryTimes1);
                ini.WriteString(blockNumber, "RETRY_TIMES2", hwHwInfo.CpuSlotInfo.RetryTimes2);
                ini.WriteString(blockNumber, "TIMEOUT1", hwHwInfo.CpuSlotInfo.Timeout1);
                ini.WriteString(blockNumber, "TIMEOUT2", hwHwInfo.CpuSlotInfo.Timeout2);

                foreach (var slot in hwHwInfo.ModuleList)
                {
                    blockNumber = slot.BID.ToString() + slot.SID.ToString();
                    // A module with no matching ModuleBlock gets no parameter section, and blocks
                    // whose number matches no module are never written.
                    var moduleBlock = hwHwInfo.ModuleBlockList.FirstOrDefault(x => x.BlockNumber.Equals(blockNumber));
                    if (moduleBlock != null)
                    {
                        foreach (var param in moduleBlock.ParamList)
                        {
                            // Param_N is written as is, so parameters that were renumbered from 0
                            // at load are saved starting at Param0.
                            string newParam = "Param" + param.Param_N.ToString();
                            // The layout mirrors what LoadHw_Ah splits. Null Comments writes a
                            // count of 1 plus an empty field ("...,Monitor,1,,default"), an empty
                            // array writes 0 plus an empty field, and ["a","b"] gives
                            // "...,2,a,b,default".
                            string newValue =
                                param.Value + "," +
                                param.Type + "," +
                                param.Size + "," +
                                ((int)param.MdsFieldType) + "," +
                                param.Address + "," +
                                param.DataType + "," +
                                param.Monitor + "," +
                                ((param.Comments == null) ? 1 : param.Comments.Length) + ",";
                            if (param.Comments == null || param.Comments.Length < 1)
                            {
                                newValue += ",";
                            }
                            else
                            {
                                foreach (var s in param.Comments)
                                {
                                    newValue = newValue + s + ",";
                                }
                            }
                            newValue += param.DefaultValue + string.Empty;

                            ini.WriteString(blockNumber, newParam, newValue);
                        }
                        ini.WriteInteger(blockNumber, "MaxParamInst", moduleBlock.MaxParmInst);
                        // Version is written as four upper-case hex digits, so 258 becomes 0102.
                        ini.WriteString(blockNumber, "Version", moduleBlock.Version.ToString("X4"));
                    }
                }

                foreach (var rack in hwHwInfo.RackList)
                {
                    ini.WriteString("ModuleClass", ("Rack" + rack.Number), rack.Comment);
                }

                ini.WriteInteger("ModuleClass", "RackInst", hwHwInfo.RackInst);
                // ModuleInst is written from the module list count rather than from
                // hwHwInfo.ModuleInst.
                ini.WriteInteger("ModuleClass", "ModuleInst", hwHwInfo.ModuleList.Count());
                ini.WriteString("ModuleClass", "RackInfo", hwHwInfo.RackInfo);
                ini.WriteString("ModuleClass", "OnlineCode", hwHwInfo.OnlineCode);
                ini.WriteInteger("ModuleClass", "SysCommentCount", hwHwInfo.SysCommentCount);
                ini.WriteInteger("ModuleClass", "SoftwareVersion", hwHwInfo.SoftwareVersion);
                ini.WriteInteger("ModuleClass", "FileVersion", hwHwInfo.FileVersion);
                ini.WriteString("ModuleClass", "HW_Check", hwHwInfo.HW_Check);

                foreach (var slot in hwHwInfo.ModuleList)
                {
                    // Each module goes under ModuleN, using its own Number, in the 13-field order
                    // that LoadHw_Ah expects. Enums are written through ToInt16 and ModuleId as
                    // hex without a prefix.
                    string newValue = "Module" + slot.Number;
                    string value =
                        slot.Status.ToInt16() + "," +
                        slot.BID + "," +
                        slot.SID + "," +
                        slot.ModuleName + "," +
                        slot.ModuleId.ToString("X") + "," +
                        slot.SyncId + "," +
                        slot.ModuleVersion + "," +
                        slot.InputDataType.ToInt16() + "," +
                        slot.InputAddress + "," +
                        slot.InputLength + "," +
                        slot.OutputDataType.ToInt16() + "," +
                        slot.OutputAddress + "," +
                        slot.OutputLength;

                    ini.WriteString("ModuleClass", newValue, value);
                }

                ini.WriteString("ModuleClass", "RackId", hwHwInfo.RackId);
                ini.WriteInteger("ModuleClass", "SynchID", hwHwInfo.SynchId);
                ini.WriteInteger("ModuleClass", "NIOCount", hwHwInfo.NIOCount);
                // SysComment keys are numbered from 1 in list order.
                var sysCommentiIndex = 1;
                foreach (var syscomment in hwHwInfo.SysCommentList)
                {
                    var key = "SysComment" + sysCommentiIndex;
                    ini.WriteString("ModuleClass", key, syscomment);
                    sysCommentiIndex++;
                }

                // HwDlhw's software entries are added to the same Ini before it is saved, so they
                // end up in this file.
                HwDlhw.WriteSoftwareInfoToIni(ini);

                ini.SaveToFile();
            }
            catch
            {
                return MyResult<bool>.Failure(string.Format(Message.FailedToSaveFile, path));
            }

            return MyResult<bool>.OK(true);
        }

        #endregion Private Methods
    }
}
