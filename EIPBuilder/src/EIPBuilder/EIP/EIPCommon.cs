/*
 * Classifies devices by their module ID string or EDS file and offers a few shared helpers. Most
 * Is... checks compare an ID against fixed hex strings, but the AS RTU check reads the NAMETODELTA
 * section of DeviceMapping.ini in the executable's folder. GetFullDeltaID reuses the series checks
 * to widen an ID into a 64-bit value. IsExistOldEDS and GetOldEDS split an EDS file name into a
 * 12-character prefix and a hex revision. They then scan the project's EDS folder for files with
 * that prefix and a lower MajRev/MinRev. The rest show a localized USB warning or ping a host.
 */
using System;
using System.Text;

using EdsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser;
using Resource.Resx;
using DevExpress.XtraEditors;
using System.Windows.Forms;
using System.IO;
using EIPBuilder.NetworkNode;

namespace EIPBuilder.EIP
{
    static class EIPCommon
    {
        /// <summary>
        /// Returns true when Id equals one of 14 fixed module ID strings; null or empty gives
        /// false.
        /// </summary>
        public static bool IsAH500Series(string Id)
        {
            if (string.IsNullOrEmpty(Id))
            {
                return false;
            }
            else
            {
                // Equals is ordinal and case-sensitive, so a lower-case spelling such as
                // 0x0000e000, or a form without the leading zeros, does not match.
                if (Id.Equals("0x0000E000") ||//AH500X
                    Id.Equals("0x0000E001") || // AH500CGR:
                    Id.Equals("0x0000E005") ||//AH500CGL
                    Id.Equals("0x0000E007") ||//AH500CRM
                    Id.Equals("0x0000E009") ||//AH500CGRC
                    Id.Equals("0x0000E00B") ||//AH500CGRH
                    Id.Equals("0x0000E002") ||//AH500RGRC
                    Id.Equals("0x0000E00A") ||//AH500RGRH
                    Id.Equals("0x0000E003") ||//AH500RGLC
                    Id.Equals("0x0000E004") ||//AH500RGLH
                    Id.Equals("0x0000E006") ||//AH500RRMC
                    Id.Equals("0x0000E008") ||//AH500RRMH
                    Id.Equals("0x0000E00C") ||//AH500EGRC
                    Id.Equals("0x0000E00D")//AH500EGRH
                    )
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns true only for the three exact strings 0x02000001, 0x02000002 and 0x02000003;
        /// null or empty gives false.
        /// </summary>
        public static bool IsAS300Series(string Id)
        {
            if (string.IsNullOrEmpty(Id))
            {
                return false;
            }
            else
            {
                if (Id.Equals("0x02000001")||
                Id.Equals("0x02000002")||
                Id.Equals("0x02000003"))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Exact, case-sensitive match against a single ID string; GetFullDeltaID accepts the same
        /// literal alongside the two series checks.
        /// </summary>
        public static bool IsAH10EN(string Id)
        {
            if (string.IsNullOrEmpty(Id))
            {
                return false;
            }
            else
            {
                if (Id.Equals("0x00005881"))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Same single-string match as IsAH10EN, against a different ID; null or empty gives false.
        /// </summary>
        public static bool IsAH10EMC(string Id)
        {
            if (string.IsNullOrEmpty(Id))
            {
                return false;
            }
            else
            {
                if (Id.Equals("0x000060C3"))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Same single-string match pattern; no other ID counts as this module, and null or empty
        /// gives false.
        /// </summary>
        public static bool IsAHRTU(string Id)
        {
            if (string.IsNullOrEmpty(Id))
            {
                return false;
            }
            else
            {
                if (Id.Equals("0x000068C1"))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// AS 系列的 RTU: DeviceMapping.ini [NAMETODELTA] 中對應到此模組代碼的機種名稱是 AS 開頭的 RTU
        /// </summary>
        public static bool IsASRTU(string Id)
        {
            if (string.IsNullOrEmpty(Id))
                return false;
            // The INI file is opened and read again on every call, so changes to DeviceMapping.ini
            // are seen by the next check; names and ids are parallel arrays of keys and values.
            Delta.IO.IniHelper ini = new Delta.IO.IniHelper(Utility.ProjectInfo.GetEipExePath() + "\\DeviceMapping.ini");
            string[] names, ids;
            int count = ini.ReadAllKeyValues("NAMETODELTA", out names, out ids);
            for (int i = 0; i < count; i++)
            {
                // The ID test is a substring match, so a value that contains Id anywhere inside it
                // also matches. The name must start with AS and contain RTU anywhere, both
                // ignoring case.
                if (ids[i].Contains(Id) && names[i].StartsWith("AS", StringComparison.OrdinalIgnoreCase)
                    && names[i].IndexOf("RTU", StringComparison.OrdinalIgnoreCase) >= 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A blank or whitespace-only path gives false. An existing file is judged by the identity
        /// fields read from it through ConnectionEds. A path that names no file gives true.
        /// </summary>
        public static bool IsGeneralDevice(string edsFilePath)
        {
            if (string.IsNullOrWhiteSpace(edsFilePath))
            {
                return false;
            }
            else if (File.Exists(edsFilePath))
            {
                ConnectionEds cDS = new ConnectionEds();
                ushort vendorCode = 0;
                ushort deviceType = 0;
                ushort productCode = 0;
                ushort majorRevision = 0;
                ushort minorRevision = 0;
                cDS.GetVendor(edsFilePath, ref vendorCode);
                cDS.GetDevType(edsFilePath, ref deviceType);
                cDS.GetCode(edsFilePath, ref productCode);
                cDS.GetMajor(edsFilePath, ref majorRevision);
                cDS.GetMinor(edsFilePath, ref minorRevision);
                // The device counts as general only when the product code is 0x01, the device type
                // is 0x00 and the major revision is 0x01.
                if ((productCode == 0x01)
                    && (deviceType == 0x00)
                    && (majorRevision == 0x01)
                    && (majorRevision == 0x01))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }


        /// <summary>
        /// Widens a module ID string into a 64-bit value by putting 0001 and 0000 before its eight
        /// hex digits. This is done for the AH500 series, the AS300 series and the single ID
        /// 0x00005881; null or empty gives 0.
        /// </summary>
        public static ulong GetFullDeltaID(string Id)
        {
            string newid = null;
            if (string.IsNullOrEmpty(Id))
            {
                return 0;
            }
            else
            {
                if (IsAH500Series(Id) ||
                IsAS300Series(Id) || 
                Id.Equals("0x00005881")
                 )
                {
                    // For example: 0x0000E000 >> 0x00010000E000
                    newid = "0001" + "0000" + Id.Substring(2, 8);
                }
                // For any other ID newid stays null, and Convert.ToUInt64 with a null string
                // returns 0, so unknown IDs also map to 0. Trace: 0x02000001, Substring(2, 8) =
                // 02000001, newid = 0001000002000001, result 0x0001000002000001. Substring needs
                // at least 10 characters, which every matched literal has.
                return Convert.ToUInt64(newid, 16);
            }
        }

        /// <summary>
        /// Reports whether the EDS folder holds at least one file with the same 12-character name
        /// prefix as path but a strictly lower revision. A name shorter than 20 characters gives
        /// false. Major is compared first, then minor, so 2.0 is lower than 2.5 and 1.9 is lower
        /// than 2.0.
        /// </summary>
        public static bool IsExistOldEDS(string path)
        {
            string edsName = Path.GetFileNameWithoutExtension(path).ToUpper();
            //"0A40001F10020000054508000C.EDS"
            // > 0A40001F10020000054508000C
            if (edsName.Length < 20)
            {
                return false;
            }
            string subName1 = edsName.Substring(0, 4);
            string subName2 = edsName.Substring(4, 4);
            string subName3 = edsName.Substring(8, 4);
            // Characters 12–15 and 16–19 of the upper-cased name are parsed as hex revisions, and
            // a non-hex character there makes uint.Parse throw FormatException. Example:
            // AAAABBBBCCCC00020003 gives prefix AAAABBBBCCCC, major 2 and minor 3.
            uint majRevision = uint.Parse(edsName.Substring(12, 4), System.Globalization.NumberStyles.HexNumber);
            uint minRevision = uint.Parse(edsName.Substring(16, 4), System.Globalization.NumberStyles.HexNumber);
            string tmpEdsName = subName1 + subName2 + subName3;

            // Candidates are files at any depth under the EDS folder whose names start with the
            // prefix. Their revisions come from each file's [Device] MajRev and MinRev keys, not
            // from their names.
            string[] comparePaths = Directory.GetFiles(Utility.ProjectInfo.GetEdsPath(), tmpEdsName + "*.eds", SearchOption.AllDirectories);
            foreach (string onePath in comparePaths)
            {
                EdsParser par = EdsParser.GetInstance();
                string major = "";
                par.ReadString(onePath, "Device", "MajRev", "", out major);
                string minor = "";
                par.ReadString(onePath, "Device", "MinRev", "", out minor);
                // A value starting with 0x or 0X is parsed as hex and anything else as decimal, so
                // "0x10" and "16" give the same number. A value that is neither, including an
                // empty string, makes Convert.ToUInt32 throw FormatException.
                uint revMajorNum = (major.StartsWith("0x") || major.StartsWith("0X")) ? Convert.ToUInt32(major, 16) : Convert.ToUInt32(major);
                uint revMinorNum = (minor.StartsWith("0x") || minor.StartsWith("0X")) ? Convert.ToUInt32(minor, 16) : Convert.ToUInt32(minor);
                // Returns at the first older file found. Directory.GetFiles gives no defined
                // order, so which file triggers the return can vary, but the boolean result does
                // not.
                if ((revMajorNum < majRevision)
                    || ((revMajorNum == majRevision)
                    && (revMinorNum < minRevision)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same name split and folder search as IsExistOldEDS, but returns the path of the
        /// newest file among those with a strictly lower revision. It returns null when the name is
        /// shorter than 20 characters or no older file exists.
        /// </summary>
        public static string GetOldEDS(string path)
        {
            string edsName = Path.GetFileNameWithoutExtension(path).ToUpper();
            //"0A40001F10020000054508000C.EDS"
            // > 0A40001F10020000054508000C
            if (edsName.Length < 20)
            {
                return null;
            }
            string subName1 = edsName.Substring(0, 4);
            string subName2 = edsName.Substring(4, 4);
            string subName3 = edsName.Substring(8, 4);
            uint majRevision = uint.Parse(edsName.Substring(12, 4), System.Globalization.NumberStyles.HexNumber);
            uint minRevision = uint.Parse(edsName.Substring(16, 4), System.Globalization.NumberStyles.HexNumber);
            string tmpEdsName = subName1 + subName2 + subName3;

            string[] comparePaths = Directory.GetFiles(Utility.ProjectInfo.GetEdsPath(), tmpEdsName + "*.eds", SearchOption.AllDirectories);
            string tmpFormatPath = null;
            uint tmpRevMajor = 0;
            uint tmpRevMinor = 0;
            foreach (string onePath in comparePaths)
            {
                EdsParser par = EdsParser.GetInstance();
                string major = "";
                par.ReadString(onePath, "Device", "MajRev", "", out major);
                string minor = "";
                par.ReadString(onePath, "Device", "MinRev", "", out minor);
                uint revMajorNum = (major.StartsWith("0x") || major.StartsWith("0X")) ? Convert.ToUInt32(major, 16) : Convert.ToUInt32(major);
                uint revMinorNum = (minor.StartsWith("0x") || minor.StartsWith("0X")) ? Convert.ToUInt32(minor, 16) : Convert.ToUInt32(minor);
                // 判断当前的eds的小于新的eds，并且eds格式是最大的
                if ((revMajorNum < majRevision)
                    || ((revMajorNum == majRevision)
                    && (revMinorNum < minRevision)))
                {
                    // Keeps the highest (major, minor) seen so far, and tmpFormatPath == null
                    // takes the first older candidate. Example with target 3.0 and files at 1.5,
                    // 2.1 and 2.4: 1.5 is taken, then 2.1 replaces it, then 2.4, which is
                    // returned. Because the test is strict, the first file enumerated wins among
                    // equal revisions.
                    if ((tmpFormatPath == null)
                        || (tmpRevMajor < revMajorNum)
                        || ((tmpRevMajor == revMajorNum)
                        && (tmpRevMinor < revMinorNum)))
                    {
                        tmpFormatPath = onePath;
                        tmpRevMajor = revMajorNum;
                        tmpRevMinor = revMinorNum;
                    }
                }
            }
            return tmpFormatPath;
        }

        //VERSION_NOT_SUPPORT_USB
        public static void NotSupportUSB()
        {
            // Shows a modal warning with localized text from the Common section and returns once
            // the user clicks OK; it makes no check of its own.
            string info = MultiLanguage.GetString("Common", "VERSION_NOT_SUPPORT_USB");
            string caption = MultiLanguage.GetString("Common", "WARNING");
            XtraMessageBox.Show(info, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Sends one ICMP echo to ip, waiting up to timeout milliseconds, and returns true only on
        /// IPStatus.Success. A timeout or unreachable status gives false, while a null or
        /// unresolvable host makes Ping.Send throw instead of returning false.
        /// </summary>
        public static bool EIPPing(string ip,int timeout)
        {
            System.Net.NetworkInformation.Ping pingSender = new System.Net.NetworkInformation.Ping();
            // 发送 Ping 包
            System.Net.NetworkInformation.PingReply reply = pingSender.Send(ip,timeout);
            if (reply.Status == System.Net.NetworkInformation.IPStatus.Success)
            {
                return true;
            }
            return false;
        }
    }


}
