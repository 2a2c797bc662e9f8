/*
 * Parses EtherNetIP EDS description files, which are INI-style text with bracketed sections, key =
 * value entries that can run over several lines, and '$' comments. Section names come from a
 * native profile call. A section's text is then cut from the whole file between its header and the
 * header of the next listed section. Its lines are grouped so that each line with a plain word key
 * starts a value and the lines after it continue that value. The static helpers take a path and
 * reread the file on every call, so one lookup can read it several times, while the instance
 * methods use the path given to the constructor. The Device section's identity fields are read
 * into an EdsDevice and can be turned into a hex file name, and other helpers split a value into
 * comma fields, its '$' comments or an icon image.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Properties;
using Obledex.PLC.Language;
using Obledex.PLC.Common.Logger;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Message = Obledex.PLC.Language.Message;

namespace Obledex.PLC.DescriptionFile.Parser
{
    public sealed partial class EdsParser
    {
        // Tag定義
        private const string _MVP_TAG = ";";
        /// <summary>
        /// Path of the EDS file read by the instance methods; it is set only by the constructor.
        /// </summary>
        private readonly string _filePath = string.Empty;

        /// <summary>
        /// Stores the path and looks for an EtherNetIP entry under Device Classification. When none
        /// is found it only logs a warning: the return is the last statement, so the object is
        /// still built and usable.
        /// </summary>
        public EdsParser(string filePath)
        {
            _filePath = filePath;

            if (!IsForEtherNetIP())
            {
                Log.Write(Level.Warn, "Not support EtherNetIP. Path from : " + _filePath);
                return;
            }
        }

        // 取得EDS中所有Section (e.g ParameterClass / Connections / ...)'
        public static List<String> GetAllSections(string filePath)
        {
            // Check file exists.
            if (File.Exists(filePath) == false)
            {
                Log.Write(Level.Error, "File not found.");
                return null;
            }

            // The file is read here only for its byte length, which sets the size of the native
            // buffer.
            byte[] sections = File.ReadAllBytes(filePath);
            int size = sections.Length;
            IntPtr ptr = Marshal.AllocCoTaskMem(size);
            // Win32 GetPrivateProfileSectionNames fills the buffer with the names, each followed
            // by '\0', and returns the number of characters written.
            int len = SafeNativeMethods.GetPrivateProfileSectionNames(ptr, size, filePath);

            // A result of size - 2 is taken to mean the name list did not fit into the buffer.
            if (len == size - 2)
            {
                Log.Write(Level.Error, "The buffer is not large enough to contain " +
                    "all the section names associated with the specified initialization file.");
                return null;
            }

            List<string> sectionList = new List<string>();
            if (len == 0)
            {
                Marshal.FreeCoTaskMem(ptr);
                return sectionList;
            }

            // The len characters are copied into a managed string before the buffer is freed, so
            // the result doesn't depend on the native memory.
            string sectionBuffer = Marshal.PtrToStringAnsi(ptr, len).ToString();
            Marshal.FreeCoTaskMem(ptr);

            // The last character is dropped as the list terminator and the rest is split on '\0'.
            // For example, a buffer read as "Device\0Params\0" gives Device and Params.
            string[] array = sectionBuffer.Substring(0, sectionBuffer.Length - 1).Split('\0');
            foreach (string str in array)
            {
                sectionList.Add(str);
            }

            return sectionList;
        }

        /// <summary>
        /// Returns the plain keys of a section in file order, or null when the file or section
        /// can't be read. Unlike GetAllKeyValues, repeated keys are kept here.
        /// </summary>
        public static List<String> GetAllKeys(string filePath, String section)
        {
            // Check file exists.
            if (File.Exists(filePath) == false)
            {
                Log.Write(Level.Error, "File not found.");
                return null;
            }


            string innerString = string.Empty;
            if (GetSectionInnerString(filePath, section, out innerString) == false)
            {
                Log.Write(Level.Error, "Get SectionInnerString fial");
                return null;
            }

            // The section text is trimmed first, and splitting on both line-ending styles gives
            // one entry per line.
            string[] objStringArray = innerString.Trim().Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
            string pattern = @"^[\w]+$";

            List<string> keyList = new List<string>();

            foreach (string item in objStringArray)
            {
                // Lines opening with '$' are comments and give no key.
                if (item.Trim().StartsWith("$"))
                {
                    continue;
                }

                // pos is found in the trimmed line and the key is cut from the same trimmed text,
                // so leading spaces can't shift it. A pos of 0 means the line opens with '='.
                int pos = item.Trim().IndexOf("=");

                // 此行為註解 or 無key
                if (pos <= 0)
                {
                    continue;
                }

                // 找到key
                string key = item.Trim().Substring(0, pos).Trim();

                // Only keys made of word characters count. A quoted continuation line with '='
                // inside, such as "\"a = b\"", yields the key text "\"a" and is skipped.
                if (Regex.IsMatch(key, pattern))
                {
                    keyList.Add(key);
                }
            }

            return keyList;
        }

        /// <summary>
        /// Builds the device identity from the Device section. Each field's text before any '$' has
        /// its ';' removed and is parsed as a decimal Int64: "VendCode = 1; $ Vendor" is stored as
        /// "1; $ Vendor" and gives 1. Null comes back when the section can't be read or a field is
        /// empty. A missing key or non-numeric text throws KeyNotFoundException or FormatException
        /// instead.
        /// </summary>
        public static EdsDevice GetUniqueAttridute(String edsPath)
        {
            var map = GetAllKeyValues(edsPath, "Device");
            if (map == null) return null;

            var VendCode = map["VendCode"].Split('$')[0].Replace(";", string.Empty).Trim();
            if (string.IsNullOrEmpty(VendCode))
                return null;

            var ProdType = map["ProdType"].Split('$')[0].Replace(";", string.Empty).Trim();
            if (string.IsNullOrEmpty(ProdType))
                return null;

            var ProdCode = map["ProdCode"].Split('$')[0].Replace(";", string.Empty).Trim();
            if (string.IsNullOrEmpty(ProdCode))
                return null;

            var MajRev = map["MajRev"].Split('$')[0].Replace(";", string.Empty).Trim();
            if (string.IsNullOrEmpty(MajRev))
                return null;

            var MinRev = map["MinRev"].Split('$')[0].Replace(";", string.Empty).Trim();
            if (string.IsNullOrEmpty(MinRev))
                return null;

            return new EdsDevice()
            {
                VendCode = Convert.ToInt64(VendCode),
                ProdType = Convert.ToInt64(ProdType),
                ProdCode = Convert.ToInt64(ProdCode),
                MajRev = Convert.ToInt64(MajRev),
                MinRev = Convert.ToInt64(MinRev)
            };
        }

        // 取得某Section的完整資訊，通過object
        public static Dictionary<string, string> GetAllKeyValues(string filePath, string section)
        {
            // Check file exists.
            if (File.Exists(filePath) == false)
            {
                Log.Write(Level.Error, "File not found.");
                return null;
            }

            string innerString = string.Empty;
            if (GetSectionInnerString(filePath, section, out innerString) == false)
            {
                Log.Write(Level.Error, "Get SectionInnerString fial");
                return null;
            }

            // Each entry is one line of the trimmed section text; blank lines are skipped below.
            string[] objStringArray = innerString.Trim().Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
            string pattern = @"^[\w]+$";

            // keyList and valueList are kept in step. A key's value is flushed into valueList when
            // the next key starts or at the last line, and GenerateKeyValueMap pairs the two lists
            // by index.
            List<string> keyList = new List<string>();
            List<string> valueList = new List<string>();

            // valueTmp holds the value being built. The key line's text is appended without a line
            // break and each continuation line with one, so "Param1 = 0," then "1," then "2;" ends
            // as "0,1", a line break and "2;" once the trailing break is trimmed.
            StringBuilder valueTmp = new StringBuilder();

            for (int i = 0; i < objStringArray.Length; i++)
            {
                var item = objStringArray[i];

                if (string.IsNullOrWhiteSpace(item))
                {
                    continue;
                }

                int pos = item.Trim().IndexOf("=");

                // 此行為註解 or 無key
                if (pos <= 0)
                {
                    // A line without a key continues the current value. Text before the first key
                    // is never flushed on its own, so it stays in front of the first key's value.
                    valueTmp.AppendLine(item.Trim());

                    // 若末行註解行，須收尾
                    if (i == objStringArray.Length - 1)
                    {
                        // The section text is trimmed, so the last entry holds text, and this
                        // closes the final value even when it ends on a continuation line.
                        valueList.Add(valueTmp.ToString().TrimEnd('\n', '\r'));
                        valueTmp.Clear();
                    }
                    continue;
                }

                // 找到key
                string key = item.Trim().Substring(0, pos).Trim();

                // Key text that is not a plain word is handled like a line with no '=': it
                // continues the current value.
                if (!Regex.IsMatch(key.Trim(), pattern))
                {
                    valueTmp.AppendLine(item.Trim());
                    if (i == objStringArray.Length - 1)
                    {
                        valueList.Add(valueTmp.ToString().TrimEnd('\n', '\r'));
                        valueTmp.Clear();
                    }
                    continue;
                }

                // A new key closes the previous value; the first key has nothing to close.
                if (keyList.Count != 0)
                {
                    valueList.Add(valueTmp.ToString().TrimEnd('\n', '\r'));
                    valueTmp.Clear();
                }
                keyList.Add(key);

                // 找到value
                string value = item.Trim().Substring(pos + 1).Trim();

                valueTmp.Append(value);

                // 最末行，須收尾
                if (i == objStringArray.Length - 1)
                {
                    valueList.Add(valueTmp.ToString().TrimEnd('\n', '\r'));
                    valueTmp.Clear();
                }
            }

            // If a section holds only keyless lines, a value is flushed with no key, the counts
            // differ and null is returned. A key repeated within one section makes Dictionary.Add
            // throw.
            return GenerateKeyValueMap(keyList, valueList);
        }

        // ParameterClass PrivateProfile 取得某key的value(額外注意value中有真實換行!)
        public static string GetValue(string filePath, string section, string key)
        {
            // Check file exists.
            if (File.Exists(filePath) == false)
            {
                Log.Write(Level.Error, "File not found.");
                return string.Empty;
            }


            string innerString = string.Empty;
            if (GetSectionInnerString(filePath, section, out innerString) == false)
            {
                Log.Write(Level.Error, "Get SectionInnerString fial");
                return string.Empty;
            }

            string[] objStringArray = innerString.Trim().Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
            string pattern = @"^[\w]+$";

            StringBuilder valueTmp = new StringBuilder();
            string result = string.Empty;
            // isfind turns on at the requested key. Only from then on are its value and
            // continuation lines collected, so text under other keys is skipped.
            bool isfind = false;

            for (int i = 0; i < objStringArray.Length; i++)
            {
                var item = objStringArray[i];
                if (string.IsNullOrWhiteSpace(item))
                {
                    continue;
                }

                int pos = item.Trim().IndexOf("=");

                // 此行為註解 or 無key
                if (pos <= 0)
                {
                    // Uses the same continuation rule as GetAllKeyValues, but a line is kept only
                    // inside the requested key.
                    if (isfind)
                    {
                        valueTmp.AppendLine(item.Trim());
                    }
                    if (i == objStringArray.Length - 1)
                    {
                        result = valueTmp.ToString().TrimEnd('\n', '\r');
                    }
                    continue;
                }

                // 找到key
                string itemKey = item.Trim().Substring(0, pos).Trim();

                if (!Regex.IsMatch(itemKey, pattern))
                {
                    if (isfind)
                    {
                        valueTmp.AppendLine(item.Trim());
                    }
                    if (i == objStringArray.Length - 1)
                    {
                        result = valueTmp.ToString().TrimEnd('\n', '\r');
                    }
                    continue;
                }

                // 找到key
                if (key.Trim().Equals(itemKey.Trim()))
                {
                    // Keys are compared after trimming, with case sensitivity.
                    isfind = true;
                }
                else
                {
                    if (isfind)
                    {
                        // The next plain key ends the wanted value, so the scan stops without
                        // reading the rest of the section.
                        result = valueTmp.ToString().TrimEnd('\n', '\r');
                        return result;
                    }

                    continue;
                }

                // 找到value
                string value = item.Trim().Substring(pos + 1).Trim();

                valueTmp.Append(value);

                // 最末行，須收尾
                if (i == objStringArray.Length - 1)
                {
                    result = valueTmp.ToString().TrimEnd('\n', '\r');
                }
            }

            // If the key never appears, result stays empty. That is the same value returned when
            // the file or section can't be read.
            return result;
        }

        // value中的註解，用以菜單顯示時提供ToolTip需求
        public static string GetComment(string value)
        {
            const string commentTag = "$";
            // Splitting on Environment.NewLine matches the breaks that AppendLine writes into
            // values built by GetAllKeyValues.
            string[] objStringArray = value.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

            StringBuilder commentStr = new StringBuilder();
            for (int i = 0; i < objStringArray.Length; i++)
            {
                string item = objStringArray[i];
                string commentItem = string.Empty;
                // Each line contributes its text from the first '$' on, '$' included, or an empty
                // string, and line breaks are kept between lines. For example, "1, $ a", a line
                // break and "2" give "$ a" followed by a line break.
                if (item.Contains(commentTag))
                {
                    int pos = item.IndexOf(commentTag);
                    commentItem = item.Substring(pos);
                }

                if (i == objStringArray.Length - 1)
                {
                    commentStr.Append(commentItem);
                }
                else
                {
                    commentStr.AppendLine(commentItem);
                }
            }

            return commentStr.ToString();
        }

        /// <summary>
        /// Turns a multi-line field value into its comma-separated items. Empty or blank input
        /// gives an empty list; any other input gives at least one item, since Split always returns
        /// one part.
        /// </summary>
        public static List<string> GetFieldValueList(string multipleFieldValue)
        {

            List<string> FieldValueList = new List<string>();
            if (string.IsNullOrWhiteSpace(multipleFieldValue))
            {
                return FieldValueList;
            }

            // Drops lines starting with ';' and removes everything after '$' on each remaining
            // line.
            multipleFieldValue = GetPureFieldValue(multipleFieldValue);

            // Line breaks are removed without adding a space, so lines join end to end. Double
            // spaces become single spaces in one pass, so a run of three spaces leaves two.
            string tmp = multipleFieldValue.Trim().Replace(Environment.NewLine, string.Empty).Trim().Replace("  ", " ").Trim();

            SplitComma(tmp, ref FieldValueList);

            // The pure value ends with a line break, so its trailing ';' trim doesn't reach a
            // final ';', which is removed here from the last item. For example, "0, 6, \"Name\";"
            // gives 0, 6 and \"Name\".
            FieldValueList[FieldValueList.Count - 1] = FieldValueList[FieldValueList.Count - 1].TrimEnd(';');

            return FieldValueList;
        }

        /// <summary>
        /// for merge ref to avoid multiple time read eds file
        /// output some element of edsDevice
        /// </summary>
        /// <param name="edsPath"></param>
        /// <param name="EdsDevice"></param>
        /// <returns></returns>
        public static bool GetUniqueAttridute(String edsPath, out EdsDevice EdsDevice)
        {
            // Fields are set one at a time, so on a false result EdsDevice keeps the fields parsed
            // before the empty one. The parsing and throwing rules match the other overload.
            EdsDevice = new EdsDevice();

            var map = GetAllKeyValues(edsPath, "Device");
            if (map == null) return false;

            var VendCode = map["VendCode"].Split('$')[0].Replace(";", string.Empty).Trim();
            if (string.IsNullOrEmpty(VendCode))
                return false;

            EdsDevice.VendCode = Convert.ToInt64(VendCode);

            var ProdType = map["ProdType"].Split('$')[0].Replace(";", string.Empty).Trim();
            if (string.IsNullOrEmpty(ProdType))
                return false;

            EdsDevice.ProdType = Convert.ToInt64(ProdType);

            var ProdCode = map["ProdCode"].Split('$')[0].Replace(";", string.Empty).Trim();
            if (string.IsNullOrEmpty(ProdCode))
                return false;

            EdsDevice.ProdCode = Convert.ToInt64(ProdCode);

            var MajRev = map["MajRev"].Split('$')[0].Replace(";", string.Empty).Trim();
            if (string.IsNullOrEmpty(MajRev))
                return false;

            EdsDevice.MajRev = Convert.ToInt64(MajRev);

            var MinRev = map["MinRev"].Split('$')[0].Replace(";", string.Empty).Trim();
            if (string.IsNullOrEmpty(MinRev))
                return false;

            EdsDevice.MinRev = Convert.ToInt64(MinRev);

            return true;
        }

        /// <summary>
        /// Writes each identity field as uppercase hex, padded to at least four digits, and joins
        /// them. VendCode 1, ProdType 12, ProdCode 300, MajRev 1 and MinRev 2 give
        /// 0001000C012C00010002. Values above 0xFFFF are not cut, so the name can grow past 20
        /// characters.
        /// </summary>
        public static String GetEdsFileName(EdsDevice edsUniqueFromFile)
        {
            string vendCode = Convert.ToString(edsUniqueFromFile.VendCode, 16).PadLeft(4, '0').ToUpper();
            string prodType = Convert.ToString(edsUniqueFromFile.ProdType, 16).PadLeft(4, '0').ToUpper();
            string prodCode = Convert.ToString(edsUniqueFromFile.ProdCode, 16).PadLeft(4, '0').ToUpper();
            string majRev = Convert.ToString(edsUniqueFromFile.MajRev, 16).PadLeft(4, '0').ToUpper();
            string minRev = Convert.ToString(edsUniqueFromFile.MinRev, 16).PadLeft(4, '0').ToUpper();

            return (vendCode + prodType + prodCode + majRev + minRev);
        }

        /// <summary>
        /// Method to check EDS file
        /// </summary>
        /// <returns></returns>
        public MyResult CheckFileConfirm()
        {

            if (!File.Exists(_filePath))
            {
                return new MyResult
                {
                    Result = false,
                    ErrorMessage = Message.FileNotFound
                };
            }

            // Exceptions from the identity parse, such as a missing key, are not caught here and
            // leave this method.
            var edsUnique = GetUniqueAttridute(_filePath);

            if (edsUnique == null)
            {
                return new MyResult()
                {
                    Result = false,
                    ErrorMessage = Message.IsWrong
                };
            }

            // Each section's text is parsed in full, and any section whose keys and values don't
            // pair up fails the check. Every call rereads the file and the section list, so the
            // cost grows with the number of sections.
            List<string> sectionList = GetAllSections(_filePath);

            foreach (string item in sectionList)
            {
                Dictionary<string, string> keyValue = GetAllKeyValues(_filePath, item);

                if (keyValue == null)
                {
                    return new MyResult()
                    {
                        Result = false,
                        ErrorMessage = Message.IsWrong
                    };
                }
            }

            return new MyResult { Result = true };
        }

        /// <summary>
        /// Method to get vendor name
        /// </summary>
        /// <returns></returns>
        public string GetVendorName()
        {
            var map = GetAllKeyValues(_filePath, "Device");

            if (map == null) return null;
            // Only ';' and the quotes at the ends are stripped, and a missing key throws. Unlike
            // the identity fields, text after '$' is kept. For example, "\"ABC\";" gives ABC.
            var VendName = map["VendName"].Replace(";", string.Empty).Trim(new char[] { '"' });

            if (string.IsNullOrEmpty(VendName)) return null;

            return VendName;
        }

        /// <summary>
        /// Method to get version
        /// </summary>
        /// <returns></returns>
        public string GetVersion()
        {
            var map = GetAllKeyValues(_filePath, "Device");

            if (map == null) return null;
            // The revision texts are joined as written, not parsed, so "MajRev = 1;" and "MinRev =
            // 2;" give "1.2".
            var MajRev = map["MajRev"].Replace(";", string.Empty).Trim();

            if (string.IsNullOrEmpty(MajRev)) return null;

            var MinRev = map["MinRev"].Replace(";", string.Empty).Trim();

            if (string.IsNullOrEmpty(MinRev)) return null;

            return MajRev + "." + MinRev;
        }

        /// <summary>
        /// Method to get device series
        /// </summary>
        /// <returns></returns>
        public string GetDeviceSeries()
        {
            var map = GetAllKeyValues(_filePath, "Device");

            if (map == null) return null;
            // ProdTypeStr is cleaned like VendName: ';' is removed and quotes are trimmed from the
            // ends.
            var ProdTypeStr = map["ProdTypeStr"].Replace(";", string.Empty).Trim(new char[] { '"' });

            if (string.IsNullOrEmpty(ProdTypeStr)) return null;

            return ProdTypeStr;
        }

        /// <summary>
        /// Method to get device name
        /// </summary>
        /// <returns></returns>
        public string GetDeviceName()
        {
            var map = GetAllKeyValues(_filePath, "Device");

            if (map == null) return null;
            // Same cleanup as the other Device strings; an empty result gives null.
            var ProdName = map["ProdName"].Replace(";", string.Empty).Trim(new char[] { '"' });

            if (string.IsNullOrEmpty(ProdName)) return null;
            return ProdName;
        }

        /// <summary>
        /// Method to get image
        /// </summary>
        /// <returns></returns>
        public Image GetEdsImage()
        {

            // Resources.Unknown is the result when neither a sibling picture nor IconContents is
            // found. Null comes back only when the Device section can't be read.
            Image image = Resources.Unknown;

            var edsFileName = Path.GetFileNameWithoutExtension(_filePath);
            DirectoryInfo Dir = new DirectoryInfo(Path.GetDirectoryName(_filePath));

            if (Dir.Exists)
            {
                var list = Dir.GetFiles().ToList();

                // A .png named after the EDS file in the same folder takes precedence over the
                // embedded icon. The test matches file names with Contains, while the load uses
                // the exact name.
                if (list.Count > 0 && list.FirstOrDefault(x => x.Name.Contains(edsFileName + ".png")) != null)
                {
                    // Image.FromFile keeps the picture file open for the image's life.
                    image = Image.FromFile(Path.Combine(Path.GetDirectoryName(_filePath), edsFileName + ".png"));
                    return image;
                }
            }

            var map = GetAllKeyValues(_filePath, "Device");

            if (map == null)
            {
                return null;
            }

            string iconContents;
            if (!map.TryGetValue("IconContents", out iconContents))
            {
                return image;
            }
            // The icon value is split on ';' and '"' and rejoined, which drops every quote and
            // semicolon around the quoted pieces. Line breaks stay, and Convert.FromBase64String
            // skips them as white space.
            string[] arrayTemp = iconContents.Split(new char[] { ';', '"' });
            string SplitString = string.Empty;
            foreach (string item in arrayTemp)
            {
                SplitString += item;
            }

            // The image is copied into a Bitmap, since an image from Image.FromStream needs its
            // stream to stay open for its life.
            using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(SplitString)))
            using (Image streamImage = Image.FromStream(ms))
            {
                image = new Bitmap(streamImage);
            }

            return image;
        }

        /// <summary>
        /// Cuts a section's raw text out of the file. The next name in the GetAllSections list
        /// marks the end: the text between "[section]" and "[next]" is taken, or everything to the
        /// end of the file for the last section. This relies on the list being in file order. False
        /// comes back when the file or section is missing or the cut fails.
        /// </summary>
        private static bool GetSectionInnerString(string filePath, string section, out string innerString)
        {
            bool bRet = true;
            innerString = string.Empty;

            if (File.Exists(filePath) == false)
                return false;

            string fileAllText = System.IO.File.ReadAllText(filePath);

            var sectionList = GetAllSections(filePath);

            // Section names must match exactly, including case.
            if (sectionList.Exists(s => s == section) == false)
                return false;

            int curIndex = sectionList.FindIndex(s => s == section);
            string section1 = "[" + section + "]";

            if (curIndex == (sectionList.Count - 1))
            {
                bRet = GetLastSectionContext(fileAllText, section1, out innerString);
            }
            else
            {
                string section2 = "[" + sectionList[curIndex + 1] + "]";
                bRet = GetSectionContext(fileAllText, section1, section2, out innerString);
            }

            return bRet;
        }

        /// <summary>
        /// Keeps the part of each line before '$' and drops lines that start with ';'. Each kept
        /// line is trimmed and followed by a line break, so "0, 1, $ x", a line break and "2;" give
        /// "0, 1,", a break, "2;" and a final break.
        /// </summary>
        private static string GetPureFieldValue(string MultipleFieldValue)
        {
            MultipleFieldValue = MultipleFieldValue.Trim();

            if (string.IsNullOrWhiteSpace(MultipleFieldValue))
            {
                return string.Empty;
            }

            var lines = MultipleFieldValue.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

            StringBuilder pureFieldValue = new StringBuilder();
            foreach (string item in lines)
            {
                if (item.Trim().StartsWith(_MVP_TAG))
                {
                    continue;
                }

                string[] array = item.Split('$');

                pureFieldValue.AppendLine(array[0].Trim());
            }

            return pureFieldValue.ToString().TrimEnd(_MVP_TAG.ToCharArray());
        }

        /// <summary>
        /// Pairs the lists by index. Unequal counts mean a value was flushed without a key; this is
        /// logged as a bad format and returns null.
        /// </summary>
        private static Dictionary<string, string> GenerateKeyValueMap(List<string> keyList, List<string> valueList)
        {
            Dictionary<string, string> map = new Dictionary<string, string>();
            if (keyList.Count != valueList.Count)
            {
                Log.Write(Level.Error, "EDS format is incorrect");
                return null;
            }

            for (int i = 0; i < keyList.Count; i++)
            {
                map.Add(keyList[i], valueList[i]);
            }
            return map;
        }

        /// <summary>
        /// Appends each comma-separated part, trimmed, to the list. Empty parts are kept, so "1,,2"
        /// adds 1, an empty string and 2.
        /// </summary>
        private static void SplitComma(string line, ref List<string> list)
        {
            string[] array = line.Split(new char[] { ',' });

            foreach (string item in array)
            {
                list.Add(item.Trim());
            }
        }

        /// <summary>
        /// Returns the trimmed text from just after the first occurrence of section1 up to the last
        /// occurrence of section2. In "[A]", a line break, "k=1", a line break and "[B]",
        /// firstIndex is 3, secondIndex is 10 and the result is k=1. Equal headers give false.
        /// </summary>
        private static bool GetSectionContext(string fileAllText, string section1, string section2, out string outResult)
        {
            outResult = string.Empty;
            if (section1 == section2)
                return false;
            if (fileAllText.Contains(section1) == false && fileAllText.Contains(section2) == false)
                return false;

            int firstIndex = fileAllText.IndexOf(section1) + section1.Length;
            int secondIndex = fileAllText.LastIndexOf(section2);

            if (firstIndex == -1 || secondIndex == -1)
                return false;

            // The next header must start after this header ends; otherwise no text lies between
            // them.
            if (secondIndex <= firstIndex)
                return false;

            try
            {
                outResult = fileAllText.Substring(firstIndex, secondIndex - firstIndex).Trim();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Takes everything after the first occurrence of the header up to the end of the file,
        /// trimmed.
        /// </summary>
        private static bool GetLastSectionContext(string fileAllText, string section, out string outResult)
        {
            outResult = string.Empty;

            if (fileAllText.Contains(section) == false)
                return false;

            int firstIndex = fileAllText.IndexOf(section) + section.Length;
            if (firstIndex == -1)
                return false;

            outResult = fileAllText.Substring(firstIndex).Trim();

            return true;
        }

        /// <summary>
        /// Checks each key of the Device Classification section and returns true at the first value
        /// that, with trailing ';' removed, is exactly EtherNetIP, as in "Class1 = EtherNetIP;".
        /// The comparison is case-sensitive. A missing or keyless section gives false, and each
        /// key's lookup rereads the file.
        /// </summary>
        private bool IsForEtherNetIP()
        {
            var keyList = EdsParser.GetAllKeys(_filePath, "Device Classification");

            if (keyList == null || keyList.Any() == false)
            {
                return false;
            }

            foreach (string key in keyList)
            {
                string raw = EdsParser.GetValue(_filePath, "Device Classification", key).TrimEnd(';');

                if (raw == "EtherNetIP")
                {
                    return true;
                }
            }

            return false;
        }
    }
}
