/*
 * Reads and writes hardware-configuration download files as INI text through the Ini helper. Load
 * first checks that the file exists and that Ini loaded it, then LoadDlhw copies into an
 * HwDlhwInfo the ModuleClass header keys, the numbered comment, rack, device and block lists, and
 * each module block's own section. DeviceType is not stored in the file and comes only from the
 * caller's argument. Save creates or empties the target file, then SaveDlhw writes the same keys
 * in the same shapes, plus a SoftwareInfo section. FormatParam and ParseParam convert one module
 * parameter to and from text; device lines are built and split inline.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Obledex.PLC.Common.Interface.ProjectConverter;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Common.Utility.IO;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Language;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.ProjectConverter.HWCONFIG
{
    /// <summary>
    /// .dlhw檔(硬體設定下載檔)相關操作 Class
    /// 
    /// The file is INI text: section ModuleClass holds the header, racks, devices, system
    /// comments and the download data; each module block has a section named by its block
    /// number, with its parameters as ParamN keys.
    /// </summary>
    public sealed class HwDlhw
    {
        #region Fields

        /// <summary>
        /// Section holding every key that is not in a block: the header values, SysCommentN,
        /// RackNumberN/RackIdN/RackAbbrNameN/RackCommentN, DeviceN and ModuleBlockN, each list
        /// preceded by its count key.
        /// </summary>
        private const string MainSection = "ModuleClass";
        /// <summary>
        /// Written on save only; LoadDlhw never reads this section back.
        /// </summary>
        private const string SoftwareSection = "SoftwareInfo";
        /// <summary>
        /// Separator for device and parameter lines; nothing is escaped, so only the trailing
        /// free-text parts can hold commas (see the split limit in LoadDlhw and the comment count
        /// in FormatParam).
        /// </summary>
        private const char Separator = ',';

        #endregion Fields

        #region Public Methods

        /// <summary>
        /// 讀取.dlhw檔
        /// </summary>
        /// <param name="deviceType">DeviceType</param>
        /// <param name="filePath">.dlhw路徑</param>
        /// <returns>.dlhw檔資訊</returns>
        public static MyResult<HwDlhwInfo> Load(DeviceType deviceType, string filePath)
        {
            // Checked first so that a missing file gives the message with its path rather than the
            // generic FileFail from the Ini load check.
            if (!File.Exists(filePath))
            {
                return MyResult<HwDlhwInfo>.Failure(string.Format(Message.FilePathDoesNotExist, filePath));
            }

            Ini ini = new Ini(filePath);

            if (!ini.IsFileLoaded)
            {
                return MyResult<HwDlhwInfo>.Failure(Message.FileFail);
            }

            var result = LoadDlhw(ini);
            if (!result.Result)
            {
                return result;
            }

            // The file carries no device type, so the caller's value is set here, only after a
            // successful parse; a failed result above is returned without it.
            result.ReturnValue.DeviceType = deviceType;
            return result;
        }

        /// <summary>
        /// .dlhw檔存檔
        /// </summary>
        /// <param name="hwDlhwInfo">.dlhw檔資訊</param>
        /// <param name="path">.dlhw路徑</param>
        /// <returns>存檔是否成功</returns>
        public static MyResult<bool> Save(HwDlhwInfo hwDlhwInfo, string path)
        {
            #region Create .dlhw file
            try
            {
                var directoryPath = Path.GetDirectoryName(path);

                // GetDirectoryName drops the file name, and the folder is created only when it is
                // absent.
                if (!Directory.Exists(directoryPath))
                {
                    directoryPath.CreateAndSetEveryone();
                }

                // Creates the file or truncates an existing one, so SaveDlhw starts from an empty
                // file at path; any exception in this block, including a folder that could not be
                // made, becomes FailedToCreateFile.
                File.WriteAllText(path, string.Empty);
            }
            catch
            {
                return MyResult<bool>.Failure(string.Format(Message.FailedToCreateFile, path));
            }

            #endregion Create .dlhw file

            return SaveDlhw(hwDlhwInfo, path);
        }

        /// <summary>
        /// 寫入產生檔案的軟體資訊(名稱與版本)
        /// </summary>
        /// <param name="ini">要寫入的Ini檔</param>
        public static void WriteSoftwareInfoToIni(Ini ini)
        {
            // GetEntryAssembly can return null when there is no managed entry point, so the
            // executing assembly is the fallback that supplies a name and version to write.
            var assemblyName = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName();
            ini.WriteString(SoftwareSection, "Name", assemblyName.Name);
            ini.WriteString(SoftwareSection, "Version", assemblyName.Version.ToString());
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// 讀取.dlhw檔內容
        /// </summary>
        /// <param name="ini">Ini檔案內容</param>
        /// <returns>.dlhw檔資訊</returns>
        private static MyResult<HwDlhwInfo> LoadDlhw(Ini ini)
        {
            // Filled field by field; any exception in the try block discards it and returns
            // FailedToLoadFile, so the caller gets no half-filled object.
            var result = new HwDlhwInfo();

            try
            {
                result.FileVersion = ini.ReadInteger(MainSection, "FileVersion", 0);
                result.HW_Check = ini.ReadString(MainSection, "HW_Check", string.Empty);
                result.OnlineCode = ini.ReadString(MainSection, "OnlineCode", string.Empty);
                result.SynchId = ini.ReadInteger(MainSection, "SynchID", 0);
                result.NIOCount = ini.ReadInteger(MainSection, "NIOCount", 0);
                result.RowCount = ini.ReadInteger(MainSection, "RowCount", 0);
                result.RackInst = ini.ReadInteger(MainSection, "RackInst", 0);
                result.RackId = ini.ReadString(MainSection, "RackId", string.Empty);
                result.RackInfo = ini.ReadString(MainSection, "RackInfo", string.Empty);
                result.PLCParameterSize = ini.ReadInteger(MainSection, "PLCParameterSize", 0);
                result.PLCParameterData = ini.ReadString(MainSection, "PLCParameterData", string.Empty);
                result.IOModuleSize = ini.ReadInteger(MainSection, "IOModuleSize", 0);
                result.IOModuleData = ini.ReadString(MainSection, "IOModuleData", string.Empty);
                // Only the exact value 1 means true; 0, 2 or a missing key all read as false,
                // matching the 1/0 that SaveDlhw writes.
                result.IsFromDUP = ini.ReadInteger(MainSection, "IsFromDUP", 0) == 1;
                result.CPUVersion = ini.ReadInteger(MainSection, "CPUVersion", 0);
                result.OnlineCodeForDup = ini.ReadInteger(MainSection, "OnlineCodeForDup", 0);
                result.DDFVersion = ini.ReadInteger(MainSection, "DDFVersion", 0);
                result.CPUSerial = ini.ReadInteger(MainSection, "CPUSerial", 0);

                // Keys are numbered from 1; a zero or negative count adds nothing, and SysCommentN
                // keys missing below the count are read with the empty default.
                int sysCommentCount = ini.ReadInteger(MainSection, "SysCommentCount", 0);
                for (int i = 1; i <= sysCommentCount; i++)
                {
                    result.SysCommentList.Add(ini.ReadString(MainSection, "SysComment" + i, string.Empty));
                }

                int rackCount = ini.ReadInteger(MainSection, "RackCount", 0);
                for (int i = 1; i <= rackCount; i++)
                {
                    // RackNumberN defaults to its own position N, so a file lacking those keys
                    // numbers its racks 1, 2, 3 in order; the ushort casts keep only the low 16
                    // bits in C#'s default unchecked context, e.g. 65537 becomes 1.
                    result.RackList.Add(new Rack
                    {
                        Number = (ushort)ini.ReadInteger(MainSection, "RackNumber" + i, i),
                        RackId = (ushort)ini.ReadInteger(MainSection, "RackId" + i, 0),
                        AbbrName = ini.ReadString(MainSection, "RackAbbrName" + i, string.Empty),
                        Comment = ini.ReadString(MainSection, "RackComment" + i, string.Empty)
                    });
                }

                // Device fields: Number,RackNo,PositionSide,SlotIndex,ModuleName,ModuleId,
                // ModuleVersion,SyncId,InputDataType,InputAddress,InputLength,OutputDataType,
                // OutputAddress,OutputLength,ModuleLabel,Comment. The comment is the last field, so
                // it may hold commas.
                int deviceCount = ini.ReadInteger(MainSection, "DeviceCount", 0);
                for (int i = 1; i <= deviceCount; i++)
                {
                    // The limit of 16 stops splitting after the fifteenth comma, so for
                    // "...,Label,a,b" temp[15] is "a,b". Any conversion or index failure fails the
                    // whole load: a missing key's empty text throws FormatException at temp[0],
                    // and a line with fewer than 16 fields throws IndexOutOfRangeException.
                    string[] temp = ini.ReadString(MainSection, "Device" + i, string.Empty).Split(new[] { Separator }, 16);
                    result.DeviceList.Add(new Device
                    {
                        Number = Convert.ToUInt32(temp[0]),
                        RackNo = Convert.ToUInt16(temp[1]),
                        PositionSide = temp[2].ChangeToEnum<ModulePosition>(),
                        SlotIndex = Convert.ToUInt16(temp[3]),
                        ModuleName = temp[4],
                        ModuleId = Convert.ToInt32(temp[5]),
                        ModuleVersion = Convert.ToInt32(temp[6]),
                        SyncId = Convert.ToUInt32(temp[7]),
                        InputDataType = temp[8].ChangeToEnum<DataType>(),
                        InputAddress = Convert.ToUInt32(temp[9]),
                        InputLength = Convert.ToUInt32(temp[10]),
                        OutputDataType = temp[11].ChangeToEnum<DataType>(),
                        OutputAddress = Convert.ToUInt32(temp[12]),
                        OutputLength = Convert.ToUInt32(temp[13]),
                        ModuleLabel = temp[14],
                        Comment = temp[15]
                    });
                }

                int blockCount = ini.ReadInteger(MainSection, "ModuleBlockCount", 0);
                for (int i = 1; i <= blockCount; i++)
                {
                    // The value of ModuleBlockN is both the block's name and the section that
                    // holds its keys; two entries with the same value read the same section.
                    string blockNumber = ini.ReadString(MainSection, "ModuleBlock" + i, string.Empty);
                    var moduleBlock = new ModuleBlock
                    {
                        BlockNumber = blockNumber,
                        MaxParmInst = ini.ReadInteger(blockNumber, "MaxParamInst", 0),
                        Version = ini.ReadInteger(blockNumber, "Version", 0),
                        VersionString = ini.ReadString(blockNumber, "VersionString", string.Empty)
                    };

                    // All keys of the section are scanned, and only names of the form Param
                    // followed by digits become parameters; MaxParamInst, Version and
                    // VersionString are skipped. Param_N comes from the digits, e.g. "Param12"
                    // gives 12. List order follows the key order that GetAllKeys returns, not the
                    // numbers.
                    foreach (string key in ini.GetAllKeys(blockNumber))
                    {
                        Match m = Regex.Match(key.Trim(), "^Param([0-9]+)$");
                        if (m.Success)
                        {
                            // Digits too large for uint make Convert.ToUInt32 throw
                            // OverflowException, which the catch below turns into a load failure.
                            moduleBlock.ParamList.Add(ParseParam(Convert.ToUInt32(m.Groups[1].Value), ini.ReadString(blockNumber, key, string.Empty)));
                        }
                    }

                    result.ModuleBlockList.Add(moduleBlock);
                }
            }
            catch
            {
                // The message names the file, from ini.IniPath, but not the key that failed.
                return MyResult<HwDlhwInfo>.Failure(string.Format(Message.FailedToLoadFile, ini.IniPath));
            }

            return MyResult<HwDlhwInfo>.OK(result);
        }

        /// <summary>
        /// 儲存.dlhw檔案
        /// </summary>
        /// <param name="hwDlhwInfo">File information</param>
        /// <param name="path">save file path</param>
        /// <returns>存檔是否成功</returns>
        private static MyResult<bool> SaveDlhw(HwDlhwInfo hwDlhwInfo, string path)
        {
            try
            {
                Ini ini = new Ini(path, false, null);

                ini.WriteInteger(MainSection, "FileVersion", hwDlhwInfo.FileVersion);
                ini.WriteString(MainSection, "HW_Check", hwDlhwInfo.HW_Check);
                ini.WriteString(MainSection, "OnlineCode", hwDlhwInfo.OnlineCode);
                ini.WriteInteger(MainSection, "SynchID", hwDlhwInfo.SynchId);
                ini.WriteInteger(MainSection, "NIOCount", hwDlhwInfo.NIOCount);
                ini.WriteInteger(MainSection, "RowCount", hwDlhwInfo.RowCount);
                ini.WriteInteger(MainSection, "RackInst", hwDlhwInfo.RackInst);
                ini.WriteString(MainSection, "RackId", hwDlhwInfo.RackId);
                ini.WriteString(MainSection, "RackInfo", hwDlhwInfo.RackInfo);
                ini.WriteInteger(MainSection, "PLCParameterSize", hwDlhwInfo.PLCParameterSize);
                ini.WriteString(MainSection, "PLCParameterData", hwDlhwInfo.PLCParameterData);
                ini.WriteInteger(MainSection, "IOModuleSize", hwDlhwInfo.IOModuleSize);
                ini.WriteString(MainSection, "IOModuleData", hwDlhwInfo.IOModuleData);
                ini.WriteInteger(MainSection, "IsFromDUP", hwDlhwInfo.IsFromDUP ? 1 : 0);
                ini.WriteInteger(MainSection, "CPUVersion", hwDlhwInfo.CPUVersion);
                ini.WriteInteger(MainSection, "OnlineCodeForDup", hwDlhwInfo.OnlineCodeForDup);
                ini.WriteInteger(MainSection, "DDFVersion", hwDlhwInfo.DDFVersion);
                ini.WriteInteger(MainSection, "CPUSerial", hwDlhwInfo.CPUSerial);

                // Counts are taken from the list sizes, and keys are numbered from 1 to match the
                // 1-based loops in LoadDlhw.
                ini.WriteInteger(MainSection, "SysCommentCount", hwDlhwInfo.SysCommentList.Count);
                for (int i = 0; i < hwDlhwInfo.SysCommentList.Count; i++)
                {
                    ini.WriteString(MainSection, "SysComment" + (i + 1), hwDlhwInfo.SysCommentList[i]);
                }

                ini.WriteInteger(MainSection, "RackCount", hwDlhwInfo.RackList.Count);
                for (int i = 0; i < hwDlhwInfo.RackList.Count; i++)
                {
                    var rack = hwDlhwInfo.RackList[i];
                    // rack.Number is written as stored, so a rack's number may differ from its
                    // position N in the list.
                    ini.WriteInteger(MainSection, "RackNumber" + (i + 1), rack.Number);
                    ini.WriteInteger(MainSection, "RackId" + (i + 1), rack.RackId);
                    ini.WriteString(MainSection, "RackAbbrName" + (i + 1), rack.AbbrName);
                    ini.WriteString(MainSection, "RackComment" + (i + 1), rack.Comment);
                }

                ini.WriteInteger(MainSection, "DeviceCount", hwDlhwInfo.DeviceList.Count);
                for (int i = 0; i < hwDlhwInfo.DeviceList.Count; i++)
                {
                    var device = hwDlhwInfo.DeviceList[i];
                    // Enums are written as their integer values, which LoadDlhw converts back with
                    // ChangeToEnum. Only Comment, the last field, can contain commas and still
                    // read back into the same field; because the reader splits into 16 parts, a
                    // comma in ModuleName or ModuleLabel shifts every later field.
                    string value =
                        device.Number + "," +
                        device.RackNo + "," +
                        (int)device.PositionSide + "," +
                        device.SlotIndex + "," +
                        device.ModuleName + "," +
                        device.ModuleId + "," +
                        device.ModuleVersion + "," +
                        device.SyncId + "," +
                        (int)device.InputDataType + "," +
                        device.InputAddress + "," +
                        device.InputLength + "," +
                        (int)device.OutputDataType + "," +
                        device.OutputAddress + "," +
                        device.OutputLength + "," +
                        device.ModuleLabel + "," +
                        device.Comment;

                    ini.WriteString(MainSection, "Device" + (i + 1), value);
                }

                ini.WriteInteger(MainSection, "ModuleBlockCount", hwDlhwInfo.ModuleBlockList.Count);
                for (int i = 0; i < hwDlhwInfo.ModuleBlockList.Count; i++)
                {
                    var moduleBlock = hwDlhwInfo.ModuleBlockList[i];
                    string blockNumber = moduleBlock.BlockNumber;
                    // ModuleBlockN records only the block's name; its parameters and settings go
                    // to the section of that name, which is how LoadDlhw finds them.
                    ini.WriteString(MainSection, "ModuleBlock" + (i + 1), blockNumber);

                    foreach (var param in moduleBlock.ParamList)
                    {
                        // The key is built from Param_N, not from the list position, so a load
                        // recovers the same numbers, e.g. Param_N 7 gives key "Param7".
                        ini.WriteString(blockNumber, "Param" + param.Param_N, FormatParam(param));
                    }

                    ini.WriteInteger(blockNumber, "MaxParamInst", moduleBlock.MaxParmInst);
                    ini.WriteInteger(blockNumber, "Version", moduleBlock.Version);
                    ini.WriteString(blockNumber, "VersionString", moduleBlock.VersionString);
                }

                // Added after the data keys and before SaveToFile, so the saved file records the
                // name and version of the program that wrote it.
                WriteSoftwareInfoToIni(ini);

                ini.SaveToFile();
            }
            catch
            {
                return MyResult<bool>.Failure(string.Format(Message.FailedToSaveFile, path));
            }

            return MyResult<bool>.OK(true);
        }

        /// <summary>
        /// 參數轉為一行文字: Value,Type,Size,MdsFieldType,FieldType,Address,DataType,Monitor,
        /// DefaultValue, then the comment count and the comments when Comments is set.
        /// </summary>
        private static string FormatParam(Param param)
        {
            // The nine fixed fields are always present, in the order ParseParam reads them; the
            // two enum fields are written as integers and the rest in their string form.
            string value =
                param.Value + "," +
                param.Type + "," +
                param.Size + "," +
                (int)param.MdsFieldType + "," +
                (int)param.FieldType + "," +
                param.Address + "," +
                param.DataType + "," +
                param.Monitor + "," +
                param.DefaultValue;

            // A null Comments writes no count field, so ParseParam sees nine fields and does not
            // set Comments. An empty array appends ",0" and reads back as empty, and ["A","B"]
            // appends ",2,A,B".
            if (param.Comments != null)
            {
                value += "," + param.Comments.Length;
                foreach (var comment in param.Comments)
                {
                    value += "," + comment;
                }
            }

            return value;
        }

        /// <summary>
        /// 由一行文字取得參數(FormatParam的相反)
        /// </summary>
        private static Param ParseParam(uint paramN, string text)
        {
            // The split has no limit, so a comma inside Value, Address or any single comment
            // shifts or splits fields. Fewer than nine fields throws IndexOutOfRangeException,
            // which LoadDlhw's catch reports as a load failure.
            string[] paramInfo = text.Split(Separator);
            var param = new Param
            {
                Param_N = paramN,
                Value = paramInfo[0],
                Type = paramInfo[1],
                Size = Convert.ToUInt32(paramInfo[2]),
                MdsFieldType = paramInfo[3].ChangeToEnum<MdsFieldType>(),
                FieldType = paramInfo[4].ChangeToEnum<FieldType>(),
                Address = paramInfo[5],
                DataType = paramInfo[6],
                Monitor = paramInfo[7],
                DefaultValue = paramInfo[8]
            };

            // Field 9 is the comment count and comments start at index 10, so "...,0,2,A,B" gives
            // ["A","B"]. Take stops at the end of the array, so a count larger than the fields
            // present keeps only those present; fields beyond the count are ignored.
            if (paramInfo.Length > 9)
            {
                param.Comments = paramInfo.Skip(10).Take(Convert.ToInt32(paramInfo[9])).ToArray();
            }

            return param;
        }

        #endregion Private Methods
    }
}
