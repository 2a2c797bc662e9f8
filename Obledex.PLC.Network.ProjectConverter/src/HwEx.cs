/*
 * Reads and writes Modbus data-exchange parameter files as INI text. LoadForAh and LoadForAs both
 * call Load, which rejects any device type other than the requested series before opening the
 * file. Load then reads the EX section, one PortN section per port and one BlockN line per block
 * into an HwExInfo. Save creates or empties the file, and for AH and AS only, SaveEx writes the
 * same layout back. FormatBlock and ParseBlock convert one block to and from an eighteen-field
 * line.
 */
using System;
using System.IO;
using System.Net;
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
    /// .ex檔(Modbus資料交換參數檔)相關操作 Class
    /// 
    /// The file is INI text: section EX holds the master device type and the port count; each
    /// port has a section PortN with its settings and one BlockN line for each block.
    /// </summary>
    public sealed class HwEx
    {
        #region Fields

        /// <summary>
        /// Holds only MasterDeviceType and PortCount; each port's settings and blocks are in its
        /// own PortN section.
        /// </summary>
        private const string MainSection = "EX";
        /// <summary>
        /// Block lines are not escaped and have no free-text field, so no field may contain a
        /// comma.
        /// </summary>
        private const char Separator = ',';

        #endregion Fields

        #region Public Methods

        /// <summary>
        /// 讀取AH主機的.ex檔
        /// </summary>
        /// <param name="deviceType">DeviceType</param>
        /// <param name="filePath">.ex路徑</param>
        /// <returns>.ex檔資訊</returns>
        public static MyResult<HwExInfo> LoadForAh(DeviceType deviceType, string filePath)
        {
            // The series passed is AH, so only a deviceType of AH is accepted; any other value
            // returns WrongCpuValue.
            return Load(DeviceType.AH, deviceType, filePath);
        }

        /// <summary>
        /// 讀取AS主機(或模組)的.ex檔
        /// </summary>
        /// <param name="deviceType">DeviceType</param>
        /// <param name="filePath">.ex路徑</param>
        /// <returns>.ex檔資訊</returns>
        public static MyResult<HwExInfo> LoadForAs(DeviceType deviceType, string filePath)
        {
            // Same as LoadForAh, with AS as the only accepted device type.
            return Load(DeviceType.AS, deviceType, filePath);
        }

        /// <summary>
        /// .ex檔存檔
        /// </summary>
        /// <param name="hwExInfo">.ex檔資訊</param>
        /// <param name="path">.ex路徑</param>
        /// <returns>存檔是否成功</returns>
        public static MyResult<bool> Save(HwExInfo hwExInfo, string path)
        {
            #region Create .ex file
            try
            {
                var directoryPath = Path.GetDirectoryName(path);

                if (!Directory.Exists(directoryPath))
                {
                    directoryPath.CreateAndSetEveryone();
                }

                // Creates or truncates the file before the device type check below, so an
                // unsupported DeviceType still leaves an empty file at path.
                File.WriteAllText(path, string.Empty);
            }
            catch
            {
                return MyResult<bool>.Failure(string.Format(Message.FailedToCreateFile, path));
            }

            #endregion Create .ex file

            // Both supported types share one layout; any other value fails with WrongCpuValue.
            switch (hwExInfo.DeviceType)
            {
                case DeviceType.AH:
                case DeviceType.AS:
                    return SaveEx(hwExInfo, path);

                default:
                    return MyResult<bool>.Failure(Message.WrongCpuValue);
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// 讀取.ex檔; 只接受指定系列的主機
        /// </summary>
        private static MyResult<HwExInfo> Load(DeviceType series, DeviceType deviceType, string filePath)
        {
            if (!File.Exists(filePath))
            {
                return MyResult<HwExInfo>.Failure(string.Format(Message.FilePathDoesNotExist, filePath));
            }

            // Requires exact equality, so a mismatch fails before the file is parsed.
            if (deviceType != series)
            {
                return MyResult<HwExInfo>.Failure(Message.WrongCpuValue);
            }

            Ini ini = new Ini(filePath);

            if (!ini.IsFileLoaded)
            {
                return MyResult<HwExInfo>.Failure(Message.FileFail);
            }

            var result = new HwExInfo();

            try
            {
                result.MasterDeviceType = ini.ReadString(MainSection, "MasterDeviceType", string.Empty);

                int portCount = ini.ReadInteger(MainSection, "PortCount", 0);
                // Ports are read from sections Port1 to PortN in order; a zero or negative count
                // gives an empty PortList.
                for (int i = 1; i <= portCount; i++)
                {
                    string section = "Port" + i;
                    var portInfo = new HwExPortInfo
                    {
                        Index = (ushort)ini.ReadInteger(section, "Index", i),
                        ProtocolType = ini.ReadString(section, "ProtocolType", "0").ChangeToEnum<ProtocolType>(),
                        Mode = ini.ReadString(section, "Mode", "0").ChangeToEnum<DataExchangeMode>(),
                        IsAutoScan = ini.ReadInteger(section, "AutoScan", 0) == 1,
                        Count = (ushort)ini.ReadInteger(section, "Count", 0)
                    };

                    // The stored Count sets how many BlockN lines are read; SaveEx writes Count
                    // from BlockList.Count, so the two agree in files this class writes.
                    for (int j = 1; j <= portInfo.Count; j++)
                    {
                        portInfo.BlockList.Add(ParseBlock(ini.ReadString(section, "Block" + j, string.Empty)));
                    }

                    result.PortList.Add(portInfo);
                }
            }
            catch
            {
                // Failures from ParseBlock, such as too few fields, bad numbers or an invalid IP,
                // all end here with the file's path.
                return MyResult<HwExInfo>.Failure(string.Format(Message.FailedToLoadFile, filePath));
            }

            // Set only on success; every info this load returns has IsFromParaFile set to true.
            result.DeviceType = deviceType;
            result.IsFromParaFile = true;
            return MyResult<HwExInfo>.OK(result);
        }

        /// <summary>
        /// 儲存.ex檔案
        /// </summary>
        private static MyResult<bool> SaveEx(HwExInfo hwExInfo, string path)
        {
            try
            {
                Ini ini = new Ini(path, false, null);

                ini.WriteString(MainSection, "MasterDeviceType", hwExInfo.MasterDeviceType);
                ini.WriteInteger(MainSection, "PortCount", hwExInfo.PortList.Count);

                for (int i = 0; i < hwExInfo.PortList.Count; i++)
                {
                    var portInfo = hwExInfo.PortList[i];
                    // Section names follow list position while Index is written separately, so a
                    // port's Index need not equal its N.
                    string section = "Port" + (i + 1);
                    ini.WriteInteger(section, "Index", portInfo.Index);
                    ini.WriteInteger(section, "ProtocolType", (int)portInfo.ProtocolType);
                    ini.WriteInteger(section, "Mode", (int)portInfo.Mode);
                    ini.WriteInteger(section, "AutoScan", portInfo.IsAutoScan ? 1 : 0);
                    // The block count is the number of blocks in the list.
                    ini.WriteInteger(section, "Count", portInfo.BlockList.Count);

                    for (int j = 0; j < portInfo.BlockList.Count; j++)
                    {
                        ini.WriteString(section, "Block" + (j + 1), FormatBlock(portInfo.BlockList[j]));
                    }
                }

                ini.SaveToFile();
            }
            catch
            {
                return MyResult<bool>.Failure(string.Format(Message.FailedToSaveFile, path));
            }

            return MyResult<bool>.OK(true);
        }

        /// <summary>
        /// 區塊轉為一行文字: Enabled,IntervalTime,Timeout,StationAddr,RemoteIp,DeviceTypeCode,
        /// AddrType,InAddress,ReadAddress,ReadAmount,ReadFunctionCode,ReadType,OutAddress,
        /// WriteAddress,WriteAmount,WriteFunctionCode,WriteType,RwEnabled. RemoteIp is empty when
        /// the block has none.
        /// </summary>
        private static string FormatBlock(HwExBlockInfo block)
        {
            // Writes eighteen fields in the order ParseBlock reads them, with bools as 1 or 0 and
            // enums as integers. A null RemoteIp writes an empty fifth field, as in
            // "1,100,1000,1,,...", which reads back as null.
            return
                (block.Enabled ? 1 : 0) + "," +
                block.IntervalTime + "," +
                block.Timeout + "," +
                block.StationAddr + "," +
                (block.RemoteIp == null ? string.Empty : block.RemoteIp.ToString()) + "," +
                (int)block.DeviceTypeCode + "," +
                block.AddrType + "," +
                block.InAddress + "," +
                block.ReadAddress + "," +
                block.ReadAmount + "," +
                block.ReadFunctionCode + "," +
                (int)block.ReadType + "," +
                block.OutAddress + "," +
                block.WriteAddress + "," +
                block.WriteAmount + "," +
                block.WriteFunctionCode + "," +
                (int)block.WriteType + "," +
                (block.RwEnabled ? 1 : 0);
        }

        /// <summary>
        /// 由一行文字取得區塊(FormatBlock的相反)
        /// </summary>
        private static HwExBlockInfo ParseBlock(string text)
        {
            // The split has no limit; a line with fewer than 18 fields throws
            // IndexOutOfRangeException, which Load catches. Enabled and RwEnabled are true only
            // for the exact text "1". An empty fifth field gives a null RemoteIp; any other text
            // there must be a valid IP or IPAddress.Parse throws FormatException.
            string[] temp = text.Split(Separator);
            return new HwExBlockInfo
            {
                Enabled = temp[0] == "1",
                IntervalTime = Convert.ToUInt32(temp[1]),
                Timeout = Convert.ToUInt16(temp[2]),
                StationAddr = Convert.ToUInt32(temp[3]),
                RemoteIp = string.IsNullOrEmpty(temp[4]) ? null : IPAddress.Parse(temp[4]),
                DeviceTypeCode = temp[5].ChangeToEnum<DeviceType>(),
                AddrType = Convert.ToUInt16(temp[6]),
                InAddress = Convert.ToUInt32(temp[7]),
                ReadAddress = Convert.ToUInt32(temp[8]),
                ReadAmount = Convert.ToUInt16(temp[9]),
                ReadFunctionCode = Convert.ToUInt16(temp[10]),
                ReadType = temp[11].ChangeToEnum<RegisterType>(),
                OutAddress = Convert.ToUInt32(temp[12]),
                WriteAddress = Convert.ToUInt32(temp[13]),
                WriteAmount = Convert.ToUInt16(temp[14]),
                WriteFunctionCode = Convert.ToUInt16(temp[15]),
                WriteType = temp[16].ChangeToEnum<RegisterType>(),
                RwEnabled = temp[17] == "1"
            };
        }

        #endregion Private Methods
    }
}
