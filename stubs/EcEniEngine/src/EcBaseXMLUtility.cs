// Stand-in for the EtherCAT ENI engine (see README, "Stand-ins"): value formats of ESI, ENI and config files.
// Numbers are HexDec values as in ESI files: decimal, or hex after "#x" (also "0x").
using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace EcEniEngine
{
    public static class EcBaseXMLUtility
    {
        public static string ToHexDec(uint value)
        {
            return "#x" + value.ToString("x8");
        }

        /// <summary>
        /// uint.MaxValue when the value is no HexDec number; errorHandler, when given, is told so.
        /// </summary>
        public static uint ParseHexInt(string value, EcEniFile.IErrorHandler errorHandler, string name)
        {
            uint result;
            var s = value == null ? "" : value.Trim();
            if (s.StartsWith("#x", StringComparison.OrdinalIgnoreCase) || s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                if (uint.TryParse(s.Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out result))
                    return result;
            }
            else if (uint.TryParse(s, NumberStyles.None, CultureInfo.InvariantCulture, out result))
                return result;

            if (errorHandler != null)
                errorHandler.HandleEniEngineNotification(EcEniEngineCode.eENIENGINE_WRONG_VALUE_FORMAT, name, value);
            return uint.MaxValue;
        }

        /// <summary>
        /// A decimal number; uint.MaxValue when it is none.
        /// </summary>
        public static uint ParseUint(string value, EcEniFile.IErrorHandler errorHandler, string name)
        {
            uint result;
            if (uint.TryParse(value == null ? "" : value.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out result))
                return result;

            if (errorHandler != null)
                errorHandler.HandleEniEngineNotification(EcEniEngineCode.eENIENGINE_WRONG_VALUE_FORMAT, name, value);
            return uint.MaxValue;
        }

        /// <summary>
        /// "1" and "true" (any case) are true, everything else false.
        /// </summary>
        public static bool ParseBoolean(string value)
        {
            var s = value == null ? "" : value.Trim();
            return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Hex digits, two a byte ("0A0B" gives 0x0A, 0x0B); null when the text is none.
        /// </summary>
        public static byte[] ParseHexBinary(string value)
        {
            var s = value == null ? "" : value.Replace(" ", "");
            if (s.Length % 2 != 0)
                return null;
            var data = new byte[s.Length / 2];
            for (int i = 0; i < data.Length; i++)
            {
                if (!byte.TryParse(s.Substring(2 * i, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out data[i]))
                    return null;
            }
            return data;
        }

        internal static string ToHexBinary(byte[] data)
        {
            return data == null ? "" : BitConverter.ToString(data).Replace("-", "");
        }

        /// <summary>
        /// Turns the path separators of a path written on another system into this system's.
        /// </summary>
        public static string FixPlatformPath(string path)
        {
            if (path == null)
                return null;
            return path.Replace('\\', '/').Replace('/', Path.DirectorySeparatorChar);
        }

        internal static void Save(XDocument doc, string fileName)
        {
            doc.Save(fileName, EcBaseDefaultSettings.IndentXmlFiles ? SaveOptions.None : SaveOptions.DisableFormatting);
        }
    }
}
