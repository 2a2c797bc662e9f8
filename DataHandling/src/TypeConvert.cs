/*
 * Parses text into 32- and 64-bit integers, reading it as hexadecimal whenever it contains "0x" in
 * either case and as decimal otherwise. The TryParse methods report success and give 0 on failure,
 * while the Parse methods return 0 on failure instead of throwing. All methods are static and
 * stateless, so they can be called in any order.
 */
using System;

namespace DataHandling
{
    public class TypeConvert
    {
        /// <summary>
        /// 自动判定哪些是16进制
        /// </summary>
        public static bool Int32TryParse(string s, out int result)
        {
            // Upper-casing first lets both "0x" and "0X" match, and "0X" is found anywhere in the
            // string, not only at the start; a null string throws here.
            if (s.ToUpper().Contains("0X"))
            {
                try
                {
                    // With base 16, Convert.ToInt32 accepts the 0x prefix and reads eight digits
                    // as two's complement, so "0xFFFFFFFF" gives -1.
                    result = Convert.ToInt32(s, 16);
                    return true;
                }
                catch
                {
                    // The out parameter must be assigned on every path.
                    result = 0;
                    return false;
                }
            }
            else
            {
                return int.TryParse(s, out result);
            }
        }

        /// <summary>
        /// 自动判定哪些是16进制
        /// </summary>
        public static bool UInt32TryParse(string s, out uint result)
        {
            if (s.ToUpper().Contains("0X"))
            {
                try
                {
                    result = Convert.ToUInt32(s, 16);
                    return true;
                }
                catch
                {
                    result = 0;
                    return false;
                }
            }
            else
            {
                return uint.TryParse(s, out result);
            }
        }

        /// <summary>
        /// 自动判定哪些是16进制
        /// </summary>
        public static int Int32Parse(string s)
        {
            if (s.ToUpper().Contains("0X"))
            {
                try
                {
                    return Convert.ToInt32(s, 16);
                }
                catch
                {
                    return 0;
                }
            }
            else
            {
                // The success flag is ignored, and a failed TryParse leaves result at 0, so "abc"
                // returns 0.
                int.TryParse(s, out int result);
                return result;
            }
        }

        /// <summary>
        /// 自动判定哪些是16进制
        /// </summary>
        public static uint UInt32Parse(string s)
        {
            if (s.ToUpper().Contains("0X"))
            {
                try
                {
                    return Convert.ToUInt32(s, 16);
                }
                catch
                {
                    return 0;
                }
            }
            else
            {
                uint.TryParse(s, out uint result);
                return result;
            }
        }

        /// <summary>
        /// 自动判定哪些是16进制
        /// </summary>
        public static ulong UInt64Parse(string s)
        {
            if (s.ToUpper().Contains("0X"))
            {
                try
                {
                    return Convert.ToUInt64(s, 16);
                }
                catch
                {
                    return 0;
                }
            }
            else
            {
                ulong.TryParse(s, out ulong result);
                return result;
            }
        }
    }

}
