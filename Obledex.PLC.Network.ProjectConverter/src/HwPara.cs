/*
 * Reads and writes the AH-series binary parameter file as a HwParaInfo that holds a header and six
 * raw byte blocks. Load and Save check the path and dispatch on DeviceType; only Ah is handled.
 * The header is a reserved area of ReservedLength bytes, the data-exchange length and start, a
 * 10-byte marker, Version and five length/start pairs. The blocks follow back to back in the order
 * PlcSetup, ComPort1, ComPort2, EthernetAdvance, EthernetBasic, EthernetDataExchange. LoadPara_Ah
 * and SaveParaInfo_Ah must keep the same field order, since every offset depends on the fields
 * before it.
 */
using System.IO;
using System.Text;
using Obledex.PLC.Common.Interface.ProjectConverter;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.ProjectConverter.HWCONFIG
{
    using Language = Obledex.PLC.Language.Message;

    /// <summary>
    /// HwPara.para 檔案相關操作 Class
    /// </summary>
    public sealed class HwPara
    {
        #region Public Methods

        /// <summary>
        /// 讀取Hw.para檔
        /// </summary>
        /// <param name="deviceType">DeviceType</param>
        /// <param name="filePath">Hw.para路徑</param>
        /// <returns>Hw.para檔資訊</returns>
        public static MyResult<HwParaInfo> Load(DeviceType deviceType, string filePath)
        {
            // A missing file fails with its path before any bytes are read.
            if (!File.Exists(filePath))
            {
                return MyResult<HwParaInfo>.Failure(string.Format(Language.FilePathDoesNotExist, filePath));
            }

            MyResult<HwParaInfo> formResult = null;

            // Only Ah is parsed; every other DeviceType returns WrongCpuValue.
            if (deviceType == DeviceType.Ah)
            {
                formResult = LoadPara_Ah(filePath);
            }
            else
            {
                return MyResult<HwParaInfo>.Failure(Language.WrongCpuValue);
            }

            if (!formResult.Result)
            {
                return formResult;
            }
            if (formResult != null)
            {
                // DeviceType is not in the binary data, so it is taken from the argument.
                formResult.ReturnValue.DeviceType = deviceType;
                return formResult;
            }
            return MyResult<HwParaInfo>.Failure(Language.WrongFileFormat);
        }

        /// <summary>
        /// Hw.para檔存檔
        /// </summary>
        /// <param name="hwParaInfo">Hw.para檔資訊</param>
        /// <param name="path">Hw.para路徑</param>
        /// <returns>存檔是否成功</returns>
        public static MyResult<bool> Save(HwParaInfo hwParaInfo, string path)
        {
            #region Create .para file
            try
            {
                // The folder is created and the file emptied first, so a failure here is reported
                // as FailedToCreateFile. A DeviceType other than Ah, or a failed write later,
                // leaves the file empty.
                var directoryPath = Path.GetDirectoryName(path);

                if (!Directory.Exists(directoryPath))
                {
                    directoryPath.CreateAndSetEveryone();
                }

                File.WriteAllText(path, string.Empty);
            }
            catch
            {
                return MyResult<bool>.Failure(string.Format(Language.FailedToCreateFile, path));
            }

            #endregion Create .para file

            MyResult<bool> result = null;

            switch (hwParaInfo.DeviceType)
            {
                case DeviceType.Ah:
                    result = SaveParaInfo_Ah(hwParaInfo, path);
                    break;

                default:
                    return MyResult<bool>.Failure(Language.WrongCpuValue);
            }

            return result;
        }

        #endregion Public Methods

        #region Private Methods
        
        /// <summary>
        /// AH Series
        /// 
        /// 讀取Hw.para檔
        /// </summary>
        /// <param name="path">Hw.para路徑</param>
        /// <returns>Hw.para檔資訊(RetrunValue = null時代表解析失敗)</returns>
        private static MyResult<HwParaInfo> LoadPara_Ah(string path)
        {
            HwParaInfo returnValue = new HwParaInfo();

            try
            {
                // The whole file is read into memory and parsed in sequence, and BinaryReader
                // reads each UInt32 as 4 little-endian bytes. A file too short for a UInt32 field
                // throws and the load fails, but ReadBytes near the end returns fewer bytes than
                // requested without failing.
                using (MemoryStream ms = new MemoryStream(File.ReadAllBytes(path)))
                using (BinaryReader reader = new BinaryReader(ms))
                {
                    #region Read byte data

                    // ReservedLength comes from the new object, so the size of the reserved area
                    // is set by HwParaInfo, not by the file.
                    returnValue.Reserved = reader.ReadBytes((int)returnValue.ReservedLength);
                    returnValue.EthernetDataExchangeLength = reader.ReadUInt32();
                    // The data-exchange length and start sit before the marker, but its data is
                    // read last, after the other five blocks.
                    returnValue.EthernetDataExchangeStartNumber = reader.ReadUInt32();
                    reader.ReadBytes(10);   // NEW DIADEM : "OBLEDEX-IABG" fixed, skip it
                    returnValue.Version = reader.ReadUInt32();
                    returnValue.PlcSetupLength = reader.ReadUInt32();
                    // StartNumber values are stored and written back but never used to seek; each
                    // block is read directly after the previous one.
                    returnValue.PlcSetupStartNumber = reader.ReadUInt32();
                    returnValue.ComPort1Length = reader.ReadUInt32();
                    returnValue.ComPort1StartNumber = reader.ReadUInt32();
                    returnValue.ComPort2Length = reader.ReadUInt32();
                    returnValue.ComPort2StartNumber = reader.ReadUInt32();
                    returnValue.EthernetAdvanceLength = reader.ReadUInt32();
                    returnValue.EthernetAdvanceStartNumber = reader.ReadUInt32();
                    returnValue.EthernetBasicLength = reader.ReadUInt32();
                    returnValue.EthernetBasicStartNumber = reader.ReadUInt32();
                    // Lengths are cast to int, so a stored length above int.MaxValue becomes
                    // negative, ReadBytes throws and the load fails.
                    returnValue.PlcSetup = reader.ReadBytes((int)returnValue.PlcSetupLength);
                    returnValue.ComPort1 = reader.ReadBytes((int)returnValue.ComPort1Length);
                    returnValue.ComPort2 = reader.ReadBytes((int)returnValue.ComPort2Length);
                    returnValue.EthernetAdvance = reader.ReadBytes((int)returnValue.EthernetAdvanceLength);
                    returnValue.EthernetBasic = reader.ReadBytes((int)returnValue.EthernetBasicLength);
                    returnValue.EthernetDataExchange = reader.ReadBytes((int)returnValue.EthernetDataExchangeLength);

                    #endregion Read byte data
                }
            }
            catch
            {
                return MyResult<HwParaInfo>.Failure(string.Format(Language.FailedToLoadFile, path));
            }

            return MyResult<HwParaInfo>.OK(returnValue);
        }

        /// <summary>
        /// AH Series
        /// 
        /// 儲存Hw.para檔案
        /// </summary>
        /// <param name="hwParaInfo">File information</param>
        /// <param name="path">save file path</param>
        /// <returns>存檔是否成功</returns>
        private static MyResult<bool> SaveParaInfo_Ah(HwParaInfo hwParaInfo, string path)
        {
            try
            {
                byte[] dataArray = null;

                using (MemoryStream ms = new MemoryStream())
                using (BinaryWriter writer = new BinaryWriter(ms))
                {
                    // Fields are written in exactly the order LoadPara_Ah reads them. Reserved is
                    // written at its actual length, so an array not of ReservedLength bytes shifts
                    // every later field, and a null array makes Write throw.
                    writer.Write(hwParaInfo.Reserved);
                    writer.Write(hwParaInfo.EthernetDataExchangeLength);
                    writer.Write(hwParaInfo.EthernetDataExchangeStartNumber);
                    // The marker is always written from this literal, whatever was in the loaded
                    // file. Its field is 10 bytes (PlcSetup starts at 0x136), the loader skips 10
                    // bytes, so only the first 10 bytes of the text are written.
                    byte[] dataAry = Encoding.ASCII.GetBytes("OBLEDEX-IABG"); // NEW DIADEM   CPU會檢查Hwpara檔案內的"OBLEDEX-IABG"ASCII code是否為44 45 4C 54 41 2D 49 41 42 47
                    writer.Write(dataAry, 0, 10);
                    writer.Write(hwParaInfo.Version);
                    writer.Write(hwParaInfo.PlcSetupLength);
                    writer.Write(hwParaInfo.PlcSetupStartNumber);
                    writer.Write(hwParaInfo.ComPort1Length);
                    writer.Write(hwParaInfo.ComPort1StartNumber);
                    writer.Write(hwParaInfo.ComPort2Length);
                    writer.Write(hwParaInfo.ComPort2StartNumber);
                    writer.Write(hwParaInfo.EthernetAdvanceLength);
                    writer.Write(hwParaInfo.EthernetAdvanceStartNumber);
                    writer.Write(hwParaInfo.EthernetBasicLength);
                    writer.Write(hwParaInfo.EthernetBasicStartNumber);
                    // Block contents are written as held, and the length fields above are not
                    // recomputed from the arrays, so they must already match for the file to load
                    // back.
                    writer.Write(hwParaInfo.PlcSetup);
                    writer.Write(hwParaInfo.ComPort1);
                    writer.Write(hwParaInfo.ComPort2);
                    writer.Write(hwParaInfo.EthernetAdvance);
                    writer.Write(hwParaInfo.EthernetBasic);
                    writer.Write(hwParaInfo.EthernetDataExchange);

                    // The image is built in memory and written in one call, so an exception while
                    // building it leaves the file as Save left it, empty.
                    dataArray = ms.ToArray();
                }

                File.WriteAllBytes(path, dataArray);
            }
            catch
            {
                return MyResult<bool>.Failure(string.Format(Language.FailedToSaveFile, path));
            }

            return MyResult<bool>.OK(true);
        }

        #endregion Private Methods
    }
}
