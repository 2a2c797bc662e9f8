using CsvHelper;
using Obledex.PLC.ProjectFile.V0003;
using static Obledex.PLC.Network.ProjectConverter.HWCONFIG.ParameterRW.ParameterInfo;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Obledex.PLC.Common.Utility;

namespace Obledex.PLC.Network.ProjectConverter.HWCONFIG.ParameterRW
{
    /// <summary>
    /// AS參數檔。
    /// </summary>
    public sealed class AsParameterFileInfo
    {
        #region 欄位

        /// <summary>
        /// 檔案路徑。
        /// </summary>
        private readonly string _filePath;

        #endregion

        #region 建構式

        /// <summary>
        /// 建立 AS 參數檔。
        /// </summary>
        /// <param name="filePath">檔案路徑。</param>
        public AsParameterFileInfo(string filePath)
        {
            _filePath = filePath;
        }
        #endregion
        #region 方法
        /// <summary>
        /// 解析參數檔。
        /// </summary>
        /// <param name="errorMessage">錯誤訊息。</param>
        /// <returns>PLC 的參數資訊。</returns>
        public AsParameterInfo Parse(out string errorMessage)
        {
            errorMessage = string.Empty;

            if (File.Exists(_filePath) == false)
            {
                // Failure is reported through errorMessage together with a null return, never by
                // an exception.
                errorMessage = Obledex.PLC.Language.Message.FileFail;
                return null;
            }

            // Pre-check pass: every line starting with "Param" must contain exactly three commas,
            // so four fields. Any other count rejects the whole file before CSV parsing begins.
            // The header "Parameter, ..." also starts with "Param" and is checked here too.
            foreach (var item in File.ReadAllLines(_filePath))
            {
                if (item.StartsWith("Param"))
                {
                    if (item.Count(x => x == ',') != 3)
                    {
                        errorMessage = Obledex.PLC.Language.Message.FileFail;
                        return null;
                    }
                }
            }

            /*
             欄位定義
            Device Name: AS228T 
            Version: 1
            Parameter, Description, Address, Value
            Param0, Model Name, , 2010H (有些地方沒有data)
            Param1, Com port communication speed, , 7
            ...
            */
            AsParameterInfo pParameterCfg = new AsParameterInfo();

            // The file is read a second time with the system default code page. The Description
            // text depends on that code page.
            using (StreamReader sr = new StreamReader(_filePath, Encoding.Default))
            {
                using (CsvReader reader = new CsvReader(sr))
                {
                    List<ParameterFileInformation> parameterList = new List<ParameterFileInformation>();
                    while (reader.Read())
                    {
                        if (reader[0].Equals("Device Name"))
                        {
                            pParameterCfg.DeviceName = reader[1];
                        }
                        else if (reader[0].Equals("Version"))
                        {
                            // Version must be an integer string. Blank or non-numeric text, which
                            // the pre-check does not cover, rejects the whole file.
                            int version;
                            if (int.TryParse(reader[1], out version) == false)
                            {
                                errorMessage = Obledex.PLC.Language.Message.FileFail;
                                return null;
                            }
                            pParameterCfg.Version = DataConvert.GetDdfVersionFromLast2Bytes(version);
                        }
                        else if (reader[0].Equals("Parameter"))
                        {
                            // Skips the column header row so it is not parsed as a parameter.
                            continue;
                        }
                        else
                        {
                            // Every row that is not one of the three known keys is treated as a
                            // parameter row. ParamN comes from stripping "Param", so "Param12"
                            // gives 12. Any other unknown row, or a number above 65535, rejects
                            // the whole file.
                            ushort paramN;
                            if (ushort.TryParse(reader[0].Replace("Param", string.Empty), out paramN) == false)
                            {
                                errorMessage = Obledex.PLC.Language.Message.FileFail;
                                return null;
                            }
                            ParameterFileInformation rData = new ParameterFileInformation()
                            {
                                ParamN = paramN,
                                Description = reader[1],
                                Address = reader[2],
                                Value = reader[3],
                            };
                            parameterList.Add(rData);
                        }
                    }
                    // An empty list is assigned even when the file has no parameter rows, so
                    // ParameterList is never null on success.
                    pParameterCfg.ParameterList = parameterList;
                }
            }

            return pParameterCfg;
        }
        #endregion
    }
}
