/*
 * Turns EDS device-description text into data the parser can use. ToStandardIni rewrites a whole
 * file into INI-style lines: comments are stripped, entries split over several lines are joined,
 * and trailing semicolons are dropped. GetFieldList splits one entry into its comma-separated
 * fields, and the ToEds* converters turn single field strings into typed values wrapped in
 * MyResult. GetMinValue, GetMaxValue and GetValueInstance dispatch on DataType to those converters
 * and return a boxed value, or null with an error message. All members are static and no state is
 * kept between calls.
 */
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.DescriptionFile.Structure.EDS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Obledex.PLC.DescriptionFile.Parser
{
    /// <summary>
    /// EDS 的字串轉換，這邊會負責將 Eds 字串轉換為數值
    /// </summary>
    public static class EdsConvert
    {
        /// <summary>
        /// 把 eds 的字串，去除註解，處理掉雙引號與分號等等
        /// </summary>
        public static string ToStandardIni(string edsFilePath)
        {
            // 定義的 Section 開始符號匹配名稱可含空白
            Regex regex = new Regex(@"^\[.*\]");

            // 判斷是否為註解
            bool IsComment(string str)
            {
                // Leading whitespace is trimmed first, so a line counts as a comment exactly when
                // its first non-blank character is '$'. A blank line has Length 0 after the trim
                // and is reported as not a comment, so callers test for blank lines separately
                // with IsNullOrWhiteSpace.
                str = str.Trim();
                if (str.Length > 0)
                {
                    str = str.Substring(0, 1);
                    if (str == "$")
                    {
                        return true;
                    }
                }

                return false;
            }

            // 判斷是否為 Section
            bool IsSection(string str)
            {
                // The pattern needs a '[' at the start of the trimmed line and any later ']'. Text
                // after the bracket is allowed, so "[Device] $ note" still counts as a section.
                // The main loop writes the untrimmed line, not this trimmed copy.
                return regex.Match(str.Trim()).Success;
            }

            // 處理多餘的雙引號, 並移除結尾的分號
            string RemoveSemicolonAndExtraDoubleQuotes(string str)
            {
                // Adjacent quote pairs appear when quoted pieces of one value, written on separate
                // lines, are joined. Example: lines "abc" and "def"; join to "abc""def"; and the
                // "" before d is removed, giving "abcdef"; after which the trailing ';' is
                // stripped. A "" followed by ',' or ';' is an empty string field and is kept.
                // TrimEnd removes every trailing ';', not just one.
                return Regex.Replace(str, "\"\"([^,;])", "$1")
                    .TrimEnd(new char[] { ';' });
            }

            // 移除註解
            string RemoveComment(string str)
            {
                // A null input arrives when ReadLine reaches the end of the file inside the
                // continuation loop. Returning null lets that loop's IsNullOrWhiteSpace test end
                // it.
                if (str == null)
                {
                    return null;
                }
                str = str.Trim();
                // With no '$' in the text there is no comment, so the whole trimmed line is the
                // value.
                if (!str.Contains("$"))
                {
                    return str.Trim();
                }

                // Without quotes no '$' can sit inside a string, so everything from the first '$'
                // on is comment. Example: Entry = 5; $ note becomes Entry = 5;. If only a comment
                // was left, the empty result makes the caller skip the line.
                if (!str.Contains("\""))
                {
                    string subStr = str.Split('$').First().Trim();
                    if (string.IsNullOrWhiteSpace(subStr))
                    {
                        return string.Empty;
                    }
                    return subStr;
                }

                // Quote parity decides whether a '$' is inside a string: an odd count means a
                // string is still open. Example: in Name = "A$B"; $ c the first '$' follows one
                // quote and is kept, while the second follows two quotes and starts the comment,
                // giving Name = "A$B";.
                int doubleQuotesCount = 0; // 計數符號出現的次數
                for (int index = 0; index < str.Length; index++)
                {
                    char c = str[index];
                    if (c == '"')
                    {
                        doubleQuotesCount++;
                    }
                    else if (c == '$' && doubleQuotesCount % 2 == 0)
                    {
                        // The line is cut before the first '$' found outside quotes and the rest
                        // is trimmed. The caller then checks this result for a trailing ';'.
                        return str.Substring(0, index).Trim();
                    }
                }

                // Reaching here means every '$' lay inside quotes, so the trimmed line is returned
                // whole.
                return str;
            }

            // stringBuilder gathers the finished output, one section header or entry per line.
            // stringBuilder2 holds the earlier pieces of an entry that runs over several lines and
            // is cleared after each entry is written.
            StringBuilder stringBuilder = new StringBuilder();
            StringBuilder stringBuilder2 = new StringBuilder();

            // The file is read as UTF-8 and disposed when the block ends. Errors opening or
            // reading it are not caught in this method and reach the caller.
            using (StreamReader oReader = new StreamReader(edsFilePath, Encoding.UTF8))
            {
                string strLine = string.Empty;
                while (!oReader.EndOfStream)
                {
                    strLine = oReader.ReadLine();

                    // Blank lines and lines starting with '$' are dropped before any other test,
                    // so they never begin an entry.
                    if (string.IsNullOrWhiteSpace(strLine) || IsComment(strLine))
                    {
                        continue;
                    }
                    else if (IsSection(strLine))
                    {
                        // Section headers are written as read, without trimming or comment
                        // removal, and never start a multi-line entry.
                        stringBuilder.AppendLine(strLine);
                    }
                    else
                    {
                        // 把 $ 之後的註解和空白字元都移除掉
                        strLine = RemoveComment(strLine);
                        // A line holding only a value-less fragment plus a comment can become
                        // empty after comment removal and is skipped here.
                        if (string.IsNullOrWhiteSpace(strLine))
                        {
                            continue;
                        }
                        // An entry ends at a line whose comment-free text ends with ';'. Until
                        // then each piece is appended without a separator, and the next non-blank,
                        // non-comment line is read whatever it contains. Example: Params = 1,
                        // followed by 2; gives Params = 1,2;. The loop also stops when strLine
                        // turns null or blank at the end of the file.
                        while (!string.IsNullOrWhiteSpace(strLine) && strLine.Substring(strLine.Length - 1, 1) != ";")
                        {
                            // 如果沒有到達結尾的話，就必須接後面的行數
                            stringBuilder2.Append(strLine);
                            // ReadLine returns null once the stream is exhausted, so strLine can
                            // be null from here on.
                            strLine = oReader.ReadLine();
                            // Blank lines and '$' lines between pieces are skipped. The
                            // EndOfStream test stops the skipping at the last line, which is
                            // passed on even if it is blank or a comment and is then reduced to
                            // empty by RemoveComment.
                            while ((string.IsNullOrWhiteSpace(strLine) || IsComment(strLine)) && !oReader.EndOfStream)
                            {
                                strLine = oReader.ReadLine();
                            }
                            // RemoveComment passes null through, so reaching the end of the file
                            // without a ';' ends the outer while with whatever pieces were
                            // gathered.
                            strLine = RemoveComment(strLine);
                        }
                        // The pieces collected so far are joined with the final piece.
                        // Concatenating a null strLine adds nothing, so an entry left unterminated
                        // at the end of the file is still written.
                        string line = stringBuilder2.ToString();
                        if (!string.IsNullOrWhiteSpace(line))
                        {
                            stringBuilder.AppendLine(RemoveSemicolonAndExtraDoubleQuotes(line + strLine));
                        }
                        else
                        {
                            // A single-line entry goes straight through the quote-pair and
                            // semicolon cleanup.
                            stringBuilder.AppendLine(RemoveSemicolonAndExtraDoubleQuotes(strLine));
                        }
                        // Cleared so the next entry does not inherit pieces from this one.
                        stringBuilder2.Clear();
                    }
                }
            }
            // The result has one line per section header or entry, each ending with AppendLine's
            // newline. Comments, blank lines and trailing ';' are removed from entries.
            return stringBuilder.ToString();
        }

        /// <summary>
        /// 依照 Eds 的規格將字串轉換成 bool, 取值 0~1
        /// </summary>
        public static MyResult<bool> ToEdsBool(string value)
        {
            // Trim runs before the empty check and outside the try, so a null argument raises
            // NullReferenceException to the caller instead of returning Failure. The other numeric
            // converters that start this way behave the same. Lowercasing lets an upper-case 0X
            // prefix match the test below.
            value = value.Trim().ToLower();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<bool>.Failure($"Input string is null or white space.");
            }

            try
            {
                byte sValue = 0;
                // Only a leading 0x selects base 16; anything else is read as base 10. A leading
                // zero is therefore plain decimal (010 is ten), and forms such as 0b1 fail in
                // Convert and come back as the generic exception failure.
                if (value.StartsWith("0x"))
                {
                    // Convert.ToByte with base 16 accepts the 0x prefix itself, so the string is
                    // passed unchanged. For example, 0x01 gives 1, which maps to true.
                    sValue = Convert.ToByte(value, 16);
                }
                else
                {
                    sValue = Convert.ToByte(value, 10);
                }

                // Only 0 and 1 are valid. The text 2 parses as a byte but returns the out-of-range
                // failure, while 256 overflows the byte and is caught below.
                if (sValue == 0)
                {
                    return MyResult<bool>.OK(false);
                }
                else if (sValue == 1)
                {
                    return MyResult<bool>.OK(true);
                }
                else
                {
                    return MyResult<bool>.Failure($"Value is out of range 0 - 1.");
                }
            }
            catch
            {
                // Format and overflow errors from Convert all collapse into this one message, so
                // the caller cannot tell which happened.
                return MyResult<bool>.Failure($"An exception occoured.");
            }
        }

        /// <summary>
        ///  依照 Eds 的規格將字串轉換成 byte, 0 ~ 255
        /// </summary>
        public static MyResult<byte> ToEdsUsint(this string value, byte minValue = byte.MinValue, byte maxValue = byte.MaxValue)
        {
            // Uses the same parse as ToEdsBool but returns the byte, checked against the caller's
            // inclusive bounds; with the defaults any byte passes. Because it is declared as an
            // extension method, "12".ToEdsUsint() also works.
            value = value.Trim().ToLower();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<byte>.Failure($"Input string is null or white space.");
            }

            try
            {
                byte sValue = 0;
                if (value.StartsWith("0x"))
                {
                    // Base 16 text must fit in 8 bits: 0xff gives 255, while 0x1ff overflows and
                    // is caught below.
                    sValue = Convert.ToByte(value, 16);
                }
                else
                {
                    sValue = Convert.ToByte(value, 10);
                }

                // Both bounds are inclusive. Example: ToEdsUsint("0x20", 0, 16) parses 32, which
                // exceeds 16, so the result is Failure with "Value is out of range 0 - 16.". A
                // minValue above maxValue rejects every value.
                if (sValue < minValue || sValue > maxValue)
                {
                    return MyResult<byte>.Failure($"Value is out of range {minValue} - {maxValue}.");
                }

                return MyResult<byte>.OK(sValue);
            }
            catch
            {
                // Text too large for a byte, such as 300, or non-numeric text such as 1.5, raises
                // inside Convert and lands here.
                return MyResult<byte>.Failure($"An exception occoured.");
            }
        }

        /// <summary>
        ///  依照 Eds 的規格將字串轉換成 ushort, 0 ~ 65535
        /// </summary>
        public static MyResult<ushort> ToEdsUint(this string value, ushort minValue = ushort.MinValue, ushort maxValue = ushort.MaxValue)
        {
            // Parses a 16-bit unsigned value the same way as ToEdsUsint. It is also an extension
            // method, and it backs ToEdsWord, ToEdsDate and the string length limits in
            // GetMinValue and GetMaxValue.
            value = value.Trim().ToLower();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<ushort>.Failure($"Input string is null or white space.");
            }

            try
            {
                ushort sValue = 0;
                if (value.StartsWith("0x"))
                {
                    // Base 16 text must fit in 16 bits: 0xffff gives 65535, while 0x10000
                    // overflows and is caught below.
                    sValue = Convert.ToUInt16(value, 16);
                }
                else
                {
                    sValue = Convert.ToUInt16(value, 10);
                }

                // Example: ToEdsUint("70000") fails inside Convert before reaching this check,
                // while ToEdsUint("500", 0, 255) reaches it and fails as out of range 0 - 255.
                if (sValue < minValue || sValue > maxValue)
                {
                    return MyResult<ushort>.Failure($"Value is out of range {minValue} - {maxValue}.");
                }

                return MyResult<ushort>.OK(sValue);
            }
            catch
            {
                return MyResult<ushort>.Failure($"An exception occoured.");
            }
        }

        /// <summary>
        ///  依照 Eds 的規格將字串轉換成 uint, 0 ~ 2^32-1
        /// </summary>
        public static MyResult<uint> ToEdsUdint(string value, uint minValue = uint.MinValue, uint maxValue = uint.MaxValue)
        {
            // Unsigned 32-bit version of the same parse. ToEdsDword and ToEdsTimeOfDay route
            // through it, and ToEdsTimeOfDay passes a tighter maxValue.
            value = value.Trim().ToLower();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<uint>.Failure($"Input string is null or white space.");
            }

            try
            {
                uint sValue = 0;
                if (value.StartsWith("0x"))
                {
                    // 0xffffffff gives uint.MaxValue; nine hex digits overflow and are caught
                    // below.
                    sValue = Convert.ToUInt32(value, 16);
                }
                else
                {
                    sValue = Convert.ToUInt32(value, 10);
                }

                // Example: with ToEdsTimeOfDay's maxValue of 86399999, the text 86400000 parses as
                // a uint but fails this check.
                if (sValue < minValue || sValue > maxValue)
                {
                    return MyResult<uint>.Failure($"Value is out of range {minValue} - {maxValue}.");
                }

                return MyResult<uint>.OK(sValue);
            }
            catch
            {
                return MyResult<uint>.Failure($"An exception occoured.");
            }
        }

        /// <summary>
        ///  依照 Eds 的規格將字串轉換成 ulong, 0 ~ 2^64-1
        /// </summary>
        public static MyResult<ulong> ToEdsUlint(string value, ulong minValue = ulong.MinValue, ulong maxValue = ulong.MaxValue)
        {
            // Unsigned 64-bit version of the same parse; ToEdsLword routes here.
            value = value.Trim().ToLower();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<ulong>.Failure($"Input string is null or white space.");
            }

            try
            {
                ulong sValue = 0;
                if (value.StartsWith("0x"))
                {
                    // 0xffffffffffffffff gives ulong.MaxValue; one more digit overflows and is
                    // caught below.
                    sValue = Convert.ToUInt64(value, 16);
                }
                else
                {
                    sValue = Convert.ToUInt64(value, 10);
                }

                if (sValue < minValue || sValue > maxValue)
                {
                    return MyResult<ulong>.Failure($"Value is out of range {minValue} - {maxValue}.");
                }

                return MyResult<ulong>.OK(sValue);
            }
            catch
            {
                return MyResult<ulong>.Failure($"An exception occoured.");
            }
        }

        /// <summary>
        ///  依照 Eds 的規格將字串轉換成 sbyte, -128 ~ 127
        /// </summary>
        public static MyResult<sbyte> ToEdsSint(string value, sbyte minValue = sbyte.MinValue, sbyte maxValue = sbyte.MaxValue)
        {
            // Signed 8-bit parse. Decimal text carries its own sign, while base 16 text is read as
            // the raw bit pattern of the type.
            value = value.Trim().ToLower();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<sbyte>.Failure($"Input string is null or white space.");
            }

            try
            {
                sbyte sValue = 0;
                if (value.StartsWith("0x"))
                {
                    // For signed types Convert reads hex as two's complement: 0x7f gives 127, 0x80
                    // gives -128 and 0xff gives -1. A hex value above 127 therefore comes back
                    // negative rather than failing.
                    sValue = Convert.ToSByte(value, 16);
                }
                else
                {
                    sValue = Convert.ToSByte(value, 10);
                }

                // The comparison runs on the converted signed value, so a range check sees -1 for
                // 0xff, not 255.
                if (sValue < minValue || sValue > maxValue)
                {
                    return MyResult<sbyte>.Failure($"Value is out of range {minValue} - {maxValue}.");
                }

                return MyResult<sbyte>.OK(sValue);
            }
            catch
            {
                return MyResult<sbyte>.Failure($"An exception occoured.");
            }
        }

        /// <summary>
        ///  依照 Eds 的規格將字串轉換成 short, -32768 ~ 32767
        /// </summary>
        public static MyResult<short> ToEdsInt(string value, short minValue = short.MinValue, short maxValue = short.MaxValue)
        {
            // Signed 16-bit version; ToEdsItime routes here with the full short range.
            value = value.Trim().ToLower();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<short>.Failure($"Input string is null or white space.");
            }

            try
            {
                short sValue = 0;
                if (value.StartsWith("0x"))
                {
                    // Hex is read as a 16-bit pattern: 0x7fff gives 32767, 0x8000 gives -32768 and
                    // 0xffff gives -1.
                    sValue = Convert.ToInt16(value, 16);
                }
                else
                {
                    sValue = Convert.ToInt16(value, 10);
                }

                if (sValue < minValue || sValue > maxValue)
                {
                    return MyResult<short>.Failure($"Value is out of range {minValue} - {maxValue}.");
                }

                return MyResult<short>.OK(sValue);
            }
            catch
            {
                return MyResult<short>.Failure($"An exception occoured.");
            }
        }

        /// <summary>
        ///  依照 Eds 的規格將字串轉換成 int, -2^31 ~ 2^31-1
        /// </summary>
        public static MyResult<int> ToEdsDint(string value, int minValue = int.MinValue, int maxValue = int.MaxValue)
        {
            // Signed 32-bit version; ToEdsStime, ToEdsFtime and ToEdsTime route here with the full
            // int range.
            value = value.Trim().ToLower();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<int>.Failure($"Input string is null or white space.");
            }

            try
            {
                int sValue = 0;
                if (value.StartsWith("0x"))
                {
                    // Following the same two's complement rule, 0xffffffff gives -1 and 0x80000000
                    // gives int.MinValue.
                    sValue = Convert.ToInt32(value, 16);
                }
                else
                {
                    sValue = Convert.ToInt32(value, 10);
                }

                if (sValue < minValue || sValue > maxValue)
                {
                    return MyResult<int>.Failure($"Value is out of range {minValue} - {maxValue}.");
                }

                return MyResult<int>.OK(sValue);
            }
            catch
            {
                return MyResult<int>.Failure($"An exception occoured.");
            }
        }

        /// <summary>
        ///  依照 Eds 的規格將字串轉換成 long, -2^63 ~ 2^63-1
        /// </summary>
        public static MyResult<long> ToEdsLint(string value, long minValue = long.MinValue, long maxValue = long.MaxValue)
        {
            // Signed 64-bit version; ToEdsLtime routes here with the full long range.
            value = value.Trim().ToLower();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<long>.Failure($"Input string is null or white space.");
            }

            try
            {
                long sValue = 0;
                if (value.StartsWith("0x"))
                {
                    // Hex is taken as the 64-bit pattern, so 0xffffffffffffffff gives -1 and
                    // 0x8000000000000000 gives long.MinValue.
                    sValue = Convert.ToInt64(value, 16);
                }
                else
                {
                    sValue = Convert.ToInt64(value, 10);
                }

                if (sValue < minValue || sValue > maxValue)
                {
                    return MyResult<long>.Failure($"Value is out of range {minValue} - {maxValue}.");
                }

                return MyResult<long>.OK(sValue);
            }
            catch
            {
                return MyResult<long>.Failure($"An exception occoured.");
            }
        }

        /// <summary>
        ///  依照 Eds 的規格將字串轉換成 byte, 0 ~ 255
        /// </summary>
        public static MyResult<byte> ToEdsByte(string value, byte minValue = byte.MinValue, byte maxValue = byte.MaxValue)
        {
            // BYTE has the same range and parsing as USINT, including the 0x prefix and inclusive
            // bounds, so this method only forwards its arguments.
            return ToEdsUsint(value, minValue, maxValue); // 就是 USINT = byte
        }

        /// <summary>
        ///  依照 Eds 的規格將字串轉換成 ushort, 0 ~ 65535
        /// </summary>
        public static MyResult<ushort> ToEdsWord(string value, ushort minValue = ushort.MinValue, ushort maxValue = ushort.MaxValue)
        {
            return ToEdsUint(value, minValue, maxValue); // 就是 UINT = ushort
        }

        /// <summary>
        ///  依照 Eds 的規格將字串轉換成 uint, 0 ~ 2^32-1
        /// </summary>
        public static MyResult<uint> ToEdsDword(string value, uint minValue = uint.MinValue, uint maxValue = uint.MaxValue)
        {
            return ToEdsUdint(value, minValue, maxValue); // 就是 UDINT = uint
        }

        /// <summary>
        ///  依照 Eds 的規格將字串轉換成 ulong, 0 ~ 2^64-1
        /// </summary>
        public static MyResult<ulong> ToEdsLword(string value, ulong minValue = ulong.MinValue, ulong maxValue = ulong.MaxValue)
        {
            return ToEdsUlint(value, minValue, maxValue); // 就是 ULINT = ulong
        }

        /// <summary>
        ///  依照 Eds 的規格將字串轉換成 float
        /// </summary>
        public static MyResult<float> ToEdsReal(string value, float minValue = float.MinValue, float maxValue = float.MaxValue)
        {
            // AllowThousands lets 1,234.5 parse as 1234.5, so a comma inside a single field is
            // taken as a group separator. This only matters if the caller has not already split
            // the field on commas.
            value = value.Trim().ToLower();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<float>.Failure($"Input string is null or white space.");
            }

            try
            {
                // The parse uses the invariant culture, so the decimal separator is always a
                // dot. Hex text is not accepted for reals.
                if (!float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out float sValue))
                {
                    // TryParse reports malformed text through its return value, so bad reals get
                    // this format message rather than the generic exception message used by the
                    // integer converters.
                    return MyResult<float>.Failure($"Incorrect input string format.");
                }

                // With the default bounds float.MinValue and float.MaxValue, any finite parsed
                // value passes. A caller passing 0 and 100 would reject -0.5 and 100.5.
                if (sValue < minValue || sValue > maxValue)
                {
                    return MyResult<float>.Failure($"Value is out of range {minValue} - {maxValue}.");
                }

                return MyResult<float>.OK(sValue);
            }
            catch
            {
                return MyResult<float>.Failure($"An exception occoured.");
            }
        }

        /// <summary>
        ///  依照 Eds 的規格將字串轉換成 double
        /// </summary>
        public static MyResult<double> ToEdsLreal(string value, double minValue = double.MinValue, double maxValue = double.MaxValue)
        {
            // Double counterpart of ToEdsReal, with the same AllowThousands rule, so 1,000 parses
            // as 1000.
            value = value.Trim().ToLower();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<double>.Failure($"Input string is null or white space.");
            }

            try
            {
                // The parse uses the invariant culture, so the decimal separator is always a
                // dot. Hex text is not accepted for reals.
                if (!double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double sValue))
                {
                    // Malformed text such as 0x10 or 1.2.3 reports this format message, not the
                    // generic exception one.
                    return MyResult<double>.Failure($"Incorrect input string format.");
                }

                // Bounds are inclusive; with the defaults any finite double passes.
                if (sValue < minValue || sValue > maxValue)
                {
                    return MyResult<double>.Failure($"Value is out of range {minValue} - {maxValue}.");
                }

                return MyResult<double>.OK(sValue);
            }
            catch
            {
                return MyResult<double>.Failure($"An exception occoured.");
            }
        }

        /// <summary>
        ///  依照 Eds 的規格將字串轉換成 ushort, 0 ~ 65535
        /// </summary>
        public static MyResult<ushort> ToEdsDate(string value, ushort minValue = ushort.MinValue, ushort maxValue = ushort.MaxValue)
        {
            // Dates are treated as plain 16-bit unsigned numbers with no calendar check. Any value
            // from 0 to 65535 that lies within the given bounds passes.
            return ToEdsUint(value, minValue, maxValue);
        }

        /// <summary>
        /// 去掉頭尾雙引號，並回傳字串
        /// </summary>
        public static MyResult<string> ToEdsString(this string value)
        {
            // The text is not trimmed, so a leading or trailing space makes the quote test fail. A
            // null value throws on StartsWith rather than returning Failure.
            string sValue = value;
            if (value.StartsWith("\"") && value.EndsWith("\"")) // 去掉頭尾雙引號
            {
                // Exactly one quote is removed from each end and inner quotes stay. Example:
                // "ab""c" becomes ab""c, and "" becomes an empty string.
                sValue = value.Substring(1, value.Length - 2);
            }
            else
            {
                // Unquoted text such as abc, or text with a quote at only one end, fails here.
                return MyResult<string>.Failure($"Field value is invalid.");
            }

            return MyResult<string>.OK(sValue);
        }

        /// <summary>
        /// 去掉頭尾雙引號，並回傳字串
        /// </summary>
        public static MyResult<string> ToEdsShortString(string value)
        {
            // SHORT_STRING values use the same quoted form as STRING, so only the quotes are
            // checked, not the length.
            return ToEdsString(value);
        }

        /// <summary>
        /// 去掉頭尾雙引號，並 check L 開頭字母
        /// </summary>
        public static MyResult<string> ToEdsShortString2(string value)
        {
            // ex: L"Capture, Track, Digital, 0" 去除 L, 去除後面的引號
            Match limitString = Regex.Match(value, @"L""(.*)""");
            // The pattern is not anchored and .* is greedy, so it starts at the first L" and runs
            // to the last quote in the text. Example: L"Capture, Track, Digital, 0" yields
            // Capture, Track, Digital, 0. Two values such as L"a" L"b" yield a" L"b. Quoted text
            // without the L prefix fails.
            if (!limitString.Success)
            {
                return MyResult<string>.Failure($"Incorrect input string format.");
            }

            // Group 1 holds everything between the prefix quote and the final quote, commas
            // included.
            return MyResult<string>.OK(limitString.Groups[1].Value);
        }

        /// <summary>
        ///  依照 Eds 的規格將字串轉換成 int, -2^31 ~ 2^31-1
        /// </summary>
        public static MyResult<int> ToEdsStime(string value)
        {
            // STIME uses the full 32-bit signed range; the parsed number is returned as is, with
            // no unit conversion.
            return ToEdsDint(value, minValue: int.MinValue, maxValue: int.MaxValue);
        }

        /// <summary>
        ///  依照 Eds 的規格將字串轉換成 int, -2^31 ~ 2^31-1
        /// </summary>
        public static MyResult<int> ToEdsFtime(string value)
        {
            // FTIME is handled exactly like STIME: an unscaled 32-bit signed parse over the full
            // int range.
            return ToEdsDint(value, minValue: int.MinValue, maxValue: int.MaxValue);
        }

        /// <summary>
        ///  依照 Eds 的規格將字串轉換成 long, -2^63 ~ 2^63-1
        /// </summary>
        public static MyResult<long> ToEdsLtime(string value)
        {
            // LTIME is a plain 64-bit signed parse; 0x-prefixed text is read as a two's complement
            // pattern.
            return ToEdsLint(value, minValue: long.MinValue, maxValue: long.MaxValue);
        }

        /// <summary>
        ///  依照 Eds 的規格將字串轉換成 short, -32768 ~ 32767
        /// </summary>
        public static MyResult<short> ToEdsItime(string value)
        {
            // ITIME is a 16-bit signed parse, so 40000 fails while 0x9c40 (also 40000 as a bit
            // pattern) gives -25536.
            return ToEdsInt(value, minValue: short.MinValue, maxValue: short.MaxValue);
        }

        /// <summary>
        ///  依照 Eds 的規格將字串轉換成 int, -2^31 ~ 2^31-1
        /// </summary>
        public static MyResult<int> ToEdsTime(string value)
        {
            // TIME shares the same 32-bit signed parse as STIME and FTIME.
            return ToEdsDint(value, minValue: int.MinValue, maxValue: int.MaxValue);
        }

        /// <summary>
        ///  依照 Eds 的規格將字串轉換成 uint, 0 ~ 2^32-1 , 單位:ms
        /// </summary>
        public static MyResult<uint> ToEdsTimeOfDay(string value)
        {
            // The upper bound is the last millisecond of a day: 24 × 60 × 60 × 1000 = 86,400,000,
            // minus 1 gives 86,399,999. The constant is computed as an int and fits, so it
            // converts to uint implicitly.
            return ToEdsUdint(value, minValue: uint.MinValue, maxValue: 24 * 60 * 60 * 1000 - 1);
        }

        /// <summary>
        /// 將字串轉成 Capacity_TSpecN_TxRx, 可為 Tx, Rx, TxRx
        /// 其他字串回傳失敗
        /// </summary>
        public static MyResult<Capacity_TSpecN_TxRx> ToTrafficSpecTxRx(string value)
        {
            // Trim runs before the empty check, so a null value throws here. After trimming, the
            // match below is exact and case-sensitive.
            value = value.Trim();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<Capacity_TSpecN_TxRx>.Failure($"Input string is null or white space.");
            }

            switch (value)
            {
                case "Tx": return MyResult<Capacity_TSpecN_TxRx>.OK(Capacity_TSpecN_TxRx.Tx);
                case "Rx": return MyResult<Capacity_TSpecN_TxRx>.OK(Capacity_TSpecN_TxRx.Rx);
                case "TxRx": return MyResult<Capacity_TSpecN_TxRx>.OK(Capacity_TSpecN_TxRx.TxRx);
                // Any other text, including tx or RxTx, is a Failure. It carries the same message
                // the numeric converters use for exceptions, although nothing was thrown here.
                default: return MyResult<Capacity_TSpecN_TxRx>.Failure("An exception occoured.");
            }
        }

        /// <summary>
        /// 將字串轉成 Port_PortN_PortType 埠號類型
        /// 無法識別的字串回傳 None
        /// </summary>
        public static MyResult<Port_PortN_PortType> ToPortType(string value)
        {
            // The text is trimmed and then matched case-sensitively against the listed names.
            value = value.Trim();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<Port_PortN_PortType>.Failure($"Input string is null or white space.");
            }

            switch (value)
            {
                case "ControlNet": return MyResult<Port_PortN_PortType>.OK(Port_PortN_PortType.ControlNet);
                case "ControlNet_Redundant": return MyResult<Port_PortN_PortType>.OK(Port_PortN_PortType.ControlNet_Redundant);
                case "TCP": return MyResult<Port_PortN_PortType>.OK(Port_PortN_PortType.TCP);
                case "DeviceNet": return MyResult<Port_PortN_PortType>.OK(Port_PortN_PortType.DeviceNet);
                case "CompoNet": return MyResult<Port_PortN_PortType>.OK(Port_PortN_PortType.CompoNet);
                case "ModbusTCP": return MyResult<Port_PortN_PortType>.OK(Port_PortN_PortType.ModbusTCP);
                case "ModbusSL": return MyResult<Port_PortN_PortType>.OK(Port_PortN_PortType.ModbusSL);
                case "SERCOS_III": return MyResult<Port_PortN_PortType>.OK(Port_PortN_PortType.SERCOS_III);
                case "HART": return MyResult<Port_PortN_PortType>.OK(Port_PortN_PortType.HART);
                // The EDS text uses a hyphen while the enum member uses an underscore, so this
                // explicit case maps the hyphen form. The text IO_Link falls to the default.
                case "IO-Link": return MyResult<Port_PortN_PortType>.OK(Port_PortN_PortType.IO_Link);
                // Unrecognized names succeed with None instead of failing, so callers have to test
                // for None to detect unsupported or misspelled port types.
                default: return MyResult<Port_PortN_PortType>.OK(Port_PortN_PortType.None);
            }
        }

        /// <summary>
        /// 將字串轉成 Capable or Supported 是或否
        /// Yes = true, No = false
        /// </summary>
        public static MyResult<bool> ToEdsCapableSupported(string value)
        {
            // Yes and No must match exactly after trimming; yes, YES and 1 all fail.
            value = value.Trim();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<bool>.Failure($"Input string is null or white space.");
            }

            if (value.Equals("Yes"))
            {
                return MyResult<bool>.OK(true);
            }
            else if (value.Equals("No"))
            {
                return MyResult<bool>.OK(false);
            }
            else
            {
                return MyResult<bool>.Failure("An exception occoured.");
            }
        }

        /// <summary>
        /// 依照 IDX number 數值型態回傳 DataSize
        /// </summary>
        public static MyResult<byte> ToDataTypeSize(string value, DataType dataType)
        {
            // String types return fixed sizes without reading value: 1 for the STRING and
            // SHORT_STRING forms, 2 for the WORD_STRING forms, and 0 for EPATH2 and STRINGI2.
            switch (dataType)
            {
                case DataType.STRING:
                case DataType.SHORT_STRING:
                case DataType.STRING2:
                case DataType.SHORT_STRING2:
                    return MyResult<byte>.OK(1);

                case DataType.WORD_STRING:
                case DataType.WORD_STRING2:
                    return MyResult<byte>.OK(2);

                case DataType.EPATH2:
                case DataType.STRINGI2:
                    return MyResult<byte>.OK(0);
                default:
                    {
                        // value is only read on this path, so a null value is tolerated for the
                        // fixed-size types above but throws here.
                        value = value.Trim().ToLower();
                        if (string.IsNullOrWhiteSpace(value))
                        {
                            // A blank size counts as success with 0, not as a failure.
                            return MyResult<byte>.OK(0);
                        }

                        // Otherwise the size must parse as a byte, in decimal or 0x hex: 0x04
                        // gives 4, while 300 fails.
                        return ToEdsUsint(value);
                    }
            }
        }

        /// <summary>
        /// 取得字串中以逗點分割的 list 列表，若遇到以雙引號包夾的字串，需忽略其中逗號
        /// </summary>
        public static IReadOnlyList<string> GetFieldList(string value)
        {
            // Quote parity decides whether a comma separates fields: at an even count it does, and
            // at an odd count it lies inside a string.
            int doubleQuotesCount = 0; // 計數雙引號出現的次數
            // targetStartIndex is later set to the index of the separating comma, not the
            // character after it, which is why each slice is trimmed of commas below.
            int targetStartIndex = 0; // 目標字串的起始 index
            List<string> vs = new List<string>();

            // An empty string yields one empty field rather than an empty list. A null value
            // throws on Length.
            if (value.Length < 1)
            {
                vs.Add(string.Empty);
                return vs;
            }

            for (int index = 0; index < value.Length; index++)
            {
                char c = value[index];
                // The last character closes the final field whether or not it is a comma.
                bool isEnd = index == value.Length - 1;
                bool isComma = (c == ',' && doubleQuotesCount % 2 == 0);
                // A quote in the last position is not counted; that position ends the field
                // anyway, so parity no longer matters there.
                if (c == '"' && !isEnd)
                {
                    doubleQuotesCount++;
                    isComma = (c == ',' && doubleQuotesCount % 2 == 0);
                }
                if (isComma || isEnd)
                {
                    // scope is the slice length: it runs up to, but not including, the current
                    // comma, or through the last character when isEnd adds one.
                    int scope = index - targetStartIndex;
                    if (isEnd) scope++;

                    // Every slice after the first begins with its separating comma, so trimming
                    // commas and then spaces leaves the bare field. Quotes are kept. Example: a,
                    // "b,c" ,d gives a, then "b,c" with its quotes, then d.
                    string field = value.Substring(targetStartIndex, scope).Trim(new char[] { ',' }).Trim();
                    vs.Add(field);
                    // Pointing at the comma rather than past it is safe, because the next slice's
                    // comma is trimmed away above.
                    targetStartIndex = index;
                    // A trailing separator means one more empty field. Example: a, gives a and an
                    // empty string, and ,, gives three empty fields.
                    if (isComma && isEnd)
                    {
                        vs.Add(string.Empty);
                    }
                }
            }
            return vs;
        }

        // ==== Get MinValue 區域 =====================================================

        /// <summary>
        /// 依 DataType 產生最小範圍數值
        /// 此方法的目的為取得 dataType 所屬的最小範圍的數值
        /// 若 value 為空，回傳型態預設的最小數值
        /// 若 value 檢驗未通過，回傳 null 並設定 errorMessage
        /// </summary>
        public static object GetMinValue(DataType dataType, string value, out string errorMessage)
        {
            // The boxed result carries the exact CLR type the converter returns, such as short for
            // INT and uint for TIME_OF_DAY. Callers must unbox with that type, because unboxing a
            // boxed short as int throws InvalidCastException.
            object result = null;
            // errorMessage stays empty on success and for the types that return null without
            // reading value.
            errorMessage = string.Empty;
            switch (dataType)
            {
                // UNDEFINED returns null without reading value. Only this case and the
                // DATE_AND_TIME and ENGUNIT2 cases at the end accept a null value; every other
                // case calls value.Trim() and throws on null.
                case DataType.UNDEFINED:
                    result = null;
                    break;
                case DataType.STRING:
                case DataType.WORD_STRING:
                case DataType.STRINGN:
                case DataType.STRING2:
                case DataType.WORD_STRING2:
                case DataType.STRINGN2:
                case DataType.STRINGI2:
                    // For string types value is a length limit, not text. A blank limit is an
                    // error rather than a default, and a present one must be a 16-bit unsigned
                    // number.
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        errorMessage = $"Data Type {dataType}: The required field is empty.";
                    }
                    else
                    {
                        MyResult<ushort> oFieldConvert = EdsConvert.ToEdsUint(value, 0, ushort.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                // EPATH2 takes the same 16-bit limit, but a blank entry defaults to 0 instead of
                // being reported as an error.
                case DataType.EPATH2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = ushort.MinValue;
                    }
                    else
                    {
                        MyResult<ushort> oFieldConvert = EdsConvert.ToEdsUint(value, 0, ushort.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                // Short strings take their limit as a byte, so 256 is an error here although it
                // would pass for STRING.
                case DataType.SHORT_STRING:
                case DataType.SHORT_STRING2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        errorMessage = $"Data Type {dataType}: The required field is empty.";
                    }
                    else
                    {
                        MyResult<byte> oFieldConvert = EdsConvert.ToEdsUsint(value, 0, byte.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                // A blank BOOL minimum is false; otherwise only 0 or 1, in decimal or hex, is
                // accepted.
                case DataType.BOOL:
                case DataType.BOOL2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = false;
                    }
                    else
                    {
                        MyResult<bool> oFieldConvert = EdsConvert.ToEdsBool(value);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                // For this and the following numeric cases, a blank field yields the type's own
                // minimum. A present value is parsed over the type's full range, so it is
                // validated but not compared with any maximum.
                case DataType.SINT:
                case DataType.SINT2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = sbyte.MinValue;
                    }
                    else
                    {
                        MyResult<sbyte> oFieldConvert = EdsConvert.ToEdsSint(value, sbyte.MinValue, sbyte.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.INT:
                case DataType.INT2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = short.MinValue;
                    }
                    else
                    {
                        MyResult<short> oFieldConvert = EdsConvert.ToEdsInt(value, short.MinValue, short.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.DINT:
                case DataType.DINT2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = int.MinValue;
                    }
                    else
                    {
                        MyResult<int> oFieldConvert = EdsConvert.ToEdsDint(value, int.MinValue, int.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.LINT:
                case DataType.LINT2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = long.MinValue;
                    }
                    else
                    {
                        MyResult<long> oFieldConvert = EdsConvert.ToEdsLint(value, long.MinValue, long.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.USINT:
                case DataType.USINT2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = byte.MinValue;
                    }
                    else
                    {
                        MyResult<byte> oFieldConvert = EdsConvert.ToEdsUsint(value, byte.MinValue, byte.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.UINT:
                case DataType.UINT2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = ushort.MinValue;
                    }
                    else
                    {
                        MyResult<ushort> oFieldConvert = EdsConvert.ToEdsUint(value, ushort.MinValue, ushort.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.UDINT:
                case DataType.UDINT2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = uint.MinValue;
                    }
                    else
                    {
                        MyResult<uint> oFieldConvert = EdsConvert.ToEdsUdint(value, uint.MinValue, uint.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.ULINT:
                case DataType.ULINT2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = ulong.MinValue;
                    }
                    else
                    {
                        MyResult<ulong> oFieldConvert = EdsConvert.ToEdsUlint(value, ulong.MinValue, ulong.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.REAL:
                case DataType.REAL2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        // float.MinValue is the most negative finite float, about -3.4e38, not the
                        // smallest positive float.
                        result = float.MinValue;
                    }
                    else
                    {
                        MyResult<float> oFieldConvert = EdsConvert.ToEdsReal(value, float.MinValue, float.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.LREAL:
                case DataType.LREAL2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = double.MinValue;
                    }
                    else
                    {
                        MyResult<double> oFieldConvert = EdsConvert.ToEdsLreal(value, double.MinValue, double.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                // STIME2 goes through ToEdsStime, which applies the full int range regardless of
                // any other limit.
                case DataType.STIME2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = int.MinValue;
                    }
                    else
                    {
                        MyResult<int> oFieldConvert = EdsConvert.ToEdsStime(value);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                // DATE defaults to 0 when blank and otherwise accepts any 16-bit unsigned value.
                case DataType.DATE:
                case DataType.DATE2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = ushort.MinValue;
                    }
                    else
                    {
                        MyResult<ushort> oFieldConvert = EdsConvert.ToEdsDate(value, ushort.MinValue, ushort.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.TIME_OF_DAY:
                case DataType.TIME_OF_DAY2:
                    // A blank TIME_OF_DAY minimum is 0 ms. A present one must not exceed
                    // 86,399,999, because ToEdsTimeOfDay applies that bound.
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = uint.MinValue;
                    }
                    else
                    {
                        MyResult<uint> oFieldConvert = EdsConvert.ToEdsTimeOfDay(value);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                // BYTE through LWORD mirror the USINT through ULINT cases, with the same ranges
                // and blank defaults.
                case DataType.BYTE:
                case DataType.BYTE2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = byte.MinValue;
                    }
                    else
                    {
                        MyResult<byte> oFieldConvert = EdsConvert.ToEdsByte(value, byte.MinValue, byte.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.WORD:
                case DataType.WORD2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = ushort.MinValue;
                    }
                    else
                    {
                        MyResult<ushort> oFieldConvert = EdsConvert.ToEdsWord(value, ushort.MinValue, ushort.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.DWORD:
                case DataType.DWORD2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = uint.MinValue;
                    }
                    else
                    {
                        MyResult<uint> oFieldConvert = EdsConvert.ToEdsDword(value, uint.MinValue, uint.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.LWORD:
                case DataType.LWORD2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = ulong.MinValue;
                    }
                    else
                    {
                        MyResult<ulong> oFieldConvert = EdsConvert.ToEdsLword(value, ulong.MinValue, ulong.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.FTIME:
                case DataType.FTIME2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = int.MinValue;
                    }
                    else
                    {
                        MyResult<int> oFieldConvert = EdsConvert.ToEdsFtime(value);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.LTIME:
                case DataType.LTIME2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = long.MinValue;
                    }
                    else
                    {
                        MyResult<long> oFieldConvert = EdsConvert.ToEdsLtime(value);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.ITIME:
                case DataType.ITIME2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = short.MinValue;
                    }
                    else
                    {
                        MyResult<short> oFieldConvert = EdsConvert.ToEdsItime(value);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.TIME:
                case DataType.TIME2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = int.MinValue;
                    }
                    else
                    {
                        MyResult<int> oFieldConvert = EdsConvert.ToEdsTime(value);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                // These types have no numeric minimum: result stays null and errorMessage stays
                // empty, so callers get null without an error.
                case DataType.DATE_AND_TIME:
                case DataType.DATE_AND_TIME2:
                case DataType.ENGUNIT2:
                    break;
                // Any DataType without a case throws ArgumentException with no message. This
                // differs from converter failures, which are reported through errorMessage.
                default:
                    throw new ArgumentException();
            }
            // A null result means either a failure, with errorMessage set, or one of the no-limit
            // types, with errorMessage empty.
            return result;
        }

        // ==== Get MaxValue 區域 =====================================================

        /// <summary>
        /// 依 DataType 產生最大範圍數值
        /// 此方法的目的為取得 dataType 所屬的最大範圍的數值
        /// 若 value 為空，回傳型態預設的最大數值
        /// 若 value 檢驗未通過，回傳 null 並設定 errorMessage
        /// </summary>
        public static object GetMaxValue(DataType dataType, string value, out string errorMessage)
        {
            // Mirrors GetMinValue case for case; only the blank-field defaults differ, giving each
            // type's upper end. The boxed types match, so a minimum and maximum can be compared
            // after unboxing both to the same type.
            object result = null;
            errorMessage = string.Empty;
            switch (dataType)
            {
                case DataType.UNDEFINED:
                    result = null;
                    break;
                case DataType.STRING:
                case DataType.WORD_STRING:
                case DataType.STRINGN:
                case DataType.STRING2:
                case DataType.WORD_STRING2:
                case DataType.STRINGN2:
                case DataType.STRINGI2:
                    // For string types a blank maximum is still an error; there is no default
                    // length limit.
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        errorMessage = $"Data Type {dataType}: The required field is empty.";
                    }
                    else
                    {
                        MyResult<ushort> oFieldConvert = EdsConvert.ToEdsUint(value, 0, ushort.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                // A blank EPATH2 maximum defaults to 65535.
                case DataType.EPATH2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = ushort.MaxValue;
                    }
                    else
                    {
                        MyResult<ushort> oFieldConvert = EdsConvert.ToEdsUint(value, 0, ushort.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;

                case DataType.SHORT_STRING:
                case DataType.SHORT_STRING2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        errorMessage = $"Data Type {dataType}: The required field is empty.";
                    }
                    else
                    {
                        MyResult<byte> oFieldConvert = EdsConvert.ToEdsUsint(value, 0, byte.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.BOOL:
                case DataType.BOOL2:
                    // A blank BOOL maximum is true, so an unset range covers both values.
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = true;
                    }
                    else
                    {
                        MyResult<bool> oFieldConvert = EdsConvert.ToEdsBool(value);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.SINT:
                case DataType.SINT2:
                    // Numeric blank defaults from here on are the type's MaxValue, for example 127
                    // for SINT.
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = sbyte.MaxValue;
                    }
                    else
                    {
                        MyResult<sbyte> oFieldConvert = EdsConvert.ToEdsSint(value, sbyte.MinValue, sbyte.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.INT:
                case DataType.INT2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = short.MaxValue;
                    }
                    else
                    {
                        MyResult<short> oFieldConvert = EdsConvert.ToEdsInt(value, short.MinValue, short.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.DINT:
                case DataType.DINT2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = int.MaxValue;
                    }
                    else
                    {
                        MyResult<int> oFieldConvert = EdsConvert.ToEdsDint(value, int.MinValue, int.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.LINT:
                case DataType.LINT2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = long.MaxValue;
                    }
                    else
                    {
                        MyResult<long> oFieldConvert = EdsConvert.ToEdsLint(value, long.MinValue, long.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.USINT:
                case DataType.USINT2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = byte.MaxValue;
                    }
                    else
                    {
                        MyResult<byte> oFieldConvert = EdsConvert.ToEdsUsint(value, byte.MinValue, byte.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.UINT:
                case DataType.UINT2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = ushort.MaxValue;
                    }
                    else
                    {
                        MyResult<ushort> oFieldConvert = EdsConvert.ToEdsUint(value, ushort.MinValue, ushort.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.UDINT:
                case DataType.UDINT2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = uint.MaxValue;
                    }
                    else
                    {
                        MyResult<uint> oFieldConvert = EdsConvert.ToEdsUdint(value, uint.MinValue, uint.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.ULINT:
                case DataType.ULINT2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = ulong.MaxValue;
                    }
                    else
                    {
                        MyResult<ulong> oFieldConvert = EdsConvert.ToEdsUlint(value, ulong.MinValue, ulong.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.REAL:
                case DataType.REAL2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        // float.MaxValue is about 3.4e38, the largest finite float.
                        result = float.MaxValue;
                    }
                    else
                    {
                        MyResult<float> oFieldConvert = EdsConvert.ToEdsReal(value, float.MinValue, float.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.LREAL:
                case DataType.LREAL2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = double.MaxValue;
                    }
                    else
                    {
                        MyResult<double> oFieldConvert = EdsConvert.ToEdsLreal(value, double.MinValue, double.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.STIME2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = int.MaxValue;
                    }
                    else
                    {
                        MyResult<int> oFieldConvert = EdsConvert.ToEdsStime(value);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.DATE:
                case DataType.DATE2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = ushort.MaxValue;
                    }
                    else
                    {
                        MyResult<ushort> oFieldConvert = EdsConvert.ToEdsDate(value, ushort.MinValue, ushort.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.TIME_OF_DAY:
                case DataType.TIME_OF_DAY2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        // The cast is needed because the expression is an int; without it the box
                        // would hold an int, and unboxing it as uint would throw. The value
                        // 86,399,999 equals ToEdsTimeOfDay's bound.
                        result = (uint)(24 * 60 * 60 * 1000 - 1);
                    }
                    else
                    {
                        MyResult<uint> oFieldConvert = EdsConvert.ToEdsTimeOfDay(value);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.BYTE:
                case DataType.BYTE2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = byte.MaxValue;
                    }
                    else
                    {
                        MyResult<byte> oFieldConvert = EdsConvert.ToEdsByte(value, byte.MinValue, byte.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.WORD:
                case DataType.WORD2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = ushort.MaxValue;
                    }
                    else
                    {
                        MyResult<ushort> oFieldConvert = EdsConvert.ToEdsWord(value, ushort.MinValue, ushort.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.DWORD:
                case DataType.DWORD2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = uint.MaxValue;
                    }
                    else
                    {
                        MyResult<uint> oFieldConvert = EdsConvert.ToEdsDword(value, uint.MinValue, uint.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.LWORD:
                case DataType.LWORD2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = ulong.MaxValue;
                    }
                    else
                    {
                        MyResult<ulong> oFieldConvert = EdsConvert.ToEdsLword(value, ulong.MinValue, ulong.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.FTIME:
                case DataType.FTIME2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = int.MaxValue;
                    }
                    else
                    {
                        MyResult<int> oFieldConvert = EdsConvert.ToEdsFtime(value);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.LTIME:
                case DataType.LTIME2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = long.MaxValue;
                    }
                    else
                    {
                        MyResult<long> oFieldConvert = EdsConvert.ToEdsLtime(value);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.ITIME:
                case DataType.ITIME2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = short.MaxValue;
                    }
                    else
                    {
                        MyResult<short> oFieldConvert = EdsConvert.ToEdsItime(value);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.TIME:
                case DataType.TIME2:
                    if (string.IsNullOrWhiteSpace(value.Trim()))
                    {
                        result = int.MaxValue;
                    }
                    else
                    {
                        MyResult<int> oFieldConvert = EdsConvert.ToEdsTime(value);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                // As in GetMinValue, these types return null with no error.
                case DataType.DATE_AND_TIME:
                case DataType.DATE_AND_TIME2:
                case DataType.ENGUNIT2:
                    break;
                default:
                    throw new ArgumentException();
            }
            return result;
        }

        /// <summary>
        /// 取得 item 對應的 edit's 值，其值是允許替換的數值
        /// </summary>
        /// <param name="dataType">EDS 的數值型態</param>
        /// <param name="value">要判斷的數值</param>
        /// <param name="errorMessage">傳回訊息</param>
        /// <returns></returns>
        public static object GetValueInstance(DataType dataType, string value, out string errorMessage)
        {
            // Here value is the value itself, not a limit. Numeric types go through the converters
            // with full ranges, string types are unquoted, and a few types are returned as raw
            // text. There are no blank defaults, so an empty numeric value comes back null with
            // the converter's empty-input message.
            object result = null;
            errorMessage = string.Empty;

            switch (dataType)
            {
                case DataType.UNDEFINED:
                    {
                        result = null;
                    }
                    break;
                case DataType.BOOL:
                case DataType.BOOL2:
                    {
                        // BOOL values must be 0 or 1 in decimal or hex; Yes and No text fails
                        // here.
                        MyResult<bool> oFieldConvert = EdsConvert.ToEdsBool(value);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.SINT2:
                case DataType.SINT:
                    {
                        // As in ToEdsSint, hex text is read as two's complement, so 0xff stores
                        // -1.
                        MyResult<sbyte> oFieldConvert = EdsConvert.ToEdsSint(value, sbyte.MinValue, sbyte.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.INT2:
                case DataType.INT:
                    {
                        MyResult<short> oFieldConvert = EdsConvert.ToEdsInt(value, short.MinValue, short.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.DINT:
                case DataType.DINT2:
                    {
                        MyResult<int> oFieldConvert = EdsConvert.ToEdsDint(value, int.MinValue, int.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.LINT:
                case DataType.LINT2:
                    {
                        MyResult<long> oFieldConvert = EdsConvert.ToEdsLint(value, long.MinValue, long.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.USINT2:
                case DataType.USINT:
                    {
                        MyResult<byte> oFieldConvert = EdsConvert.ToEdsUsint(value, byte.MinValue, byte.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.UINT2:
                case DataType.UINT:
                    {
                        MyResult<ushort> oFieldConvert = EdsConvert.ToEdsUint(value, ushort.MinValue, ushort.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.UDINT2:
                case DataType.UDINT:
                    {
                        MyResult<uint> oFieldConvert = EdsConvert.ToEdsUdint(value, uint.MinValue, uint.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.ULINT2:
                case DataType.ULINT:
                    {
                        MyResult<ulong> oFieldConvert = EdsConvert.ToEdsUlint(value, ulong.MinValue, ulong.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.REAL2:
                case DataType.REAL:
                    {
                        MyResult<float> oFieldConvert = EdsConvert.ToEdsReal(value, float.MinValue, float.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.LREAL2:
                case DataType.LREAL:
                    {
                        MyResult<double> oFieldConvert = EdsConvert.ToEdsLreal(value, double.MinValue, double.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.STIME2:
                    {
                        // STIME2 is the only STIME form with a case in this switch, matching
                        // GetMinValue and GetMaxValue.
                        MyResult<int> oFieldConvert = EdsConvert.ToEdsStime(value);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.DATE:
                case DataType.DATE2:
                    {
                        // DATE is stored as a boxed ushort day count from the plain 16-bit parse.
                        MyResult<ushort> oFieldConvert = EdsConvert.ToEdsDate(value, ushort.MinValue, ushort.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.TIME_OF_DAY:
                case DataType.TIME_OF_DAY2:
                    {
                        // TIME_OF_DAY rejects values above 86,399,999 ms; the boxed result is a
                        // uint.
                        MyResult<uint> oFieldConvert = EdsConvert.ToEdsTimeOfDay(value);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.DATE_AND_TIME:
                case DataType.DATE_AND_TIME2:
                    {
                        // DATE_AND_TIME is not parsed; the raw text is stored as is, even when
                        // blank or null.
                        result = value;
                    }
                    break;
                case DataType.STRING:
                case DataType.STRING2:
                    {
                        // STRING values must be wrapped in double quotes. The quotes are removed
                        // and the inner text, commas included, is returned.
                        MyResult<string> oFieldConvert = EdsConvert.ToEdsString(value);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.BYTE:
                case DataType.BYTE2:
                    {
                        // BYTE through LWORD rely on the converters' default full ranges, which
                        // equal the explicit ranges passed in the USINT-style cases.
                        MyResult<byte> oFieldConvert = EdsConvert.ToEdsByte(value);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.WORD:
                case DataType.WORD2:
                    {
                        MyResult<ushort> oFieldConvert = EdsConvert.ToEdsWord(value);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.DWORD:
                case DataType.DWORD2:
                    {
                        MyResult<uint> oFieldConvert = EdsConvert.ToEdsDword(value);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.LWORD:
                case DataType.LWORD2:
                    {
                        MyResult<ulong> oFieldConvert = EdsConvert.ToEdsLword(value);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.WORD_STRING:
                case DataType.WORD_STRING2:
                    {
                        //  L"Capture, Track, Digital, 0"
                        MyResult<string> oFieldConvert = EdsConvert.ToEdsShortString2(value);
                        // WORD_STRING text needs the L prefix; a plain quoted string fails with
                        // the format message.
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.FTIME:
                case DataType.FTIME2:
                    {
                        MyResult<int> oFieldConvert = EdsConvert.ToEdsFtime(value);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.LTIME:
                case DataType.LTIME2:
                    {
                        MyResult<long> oFieldConvert = EdsConvert.ToEdsLtime(value);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.ITIME2:
                case DataType.ITIME:
                    {
                        MyResult<short> oFieldConvert = EdsConvert.ToEdsItime(value);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.STRINGN2:
                case DataType.STRINGN:
                    {
                        // STRINGN uses the plain quoted form, like STRING.
                        MyResult<string> oFieldConvert = EdsConvert.ToEdsString(value);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.SHORT_STRING:
                case DataType.SHORT_STRING2:
                    {
                        // SHORT_STRING follows the same quoted rule; the text's length is not
                        // checked against any byte-sized limit.
                        MyResult<string> oFieldConvert = EdsConvert.ToEdsShortString(value);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.TIME:
                case DataType.TIME2:
                    {
                        MyResult<int> oFieldConvert = EdsConvert.ToEdsTime(value);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.EPATH2:
                    {
                        // EPATH2 values are returned as the unquoted path text, not parsed into
                        // segments. GetMinValue and GetMaxValue, by contrast, treat EPATH2 as a
                        // 16-bit number.
                        MyResult<string> oFieldConvert = EdsConvert.ToEdsString(value);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.ENGUNIT2:
                    {
                        // ENGUNIT2 is parsed here as a 16-bit unsigned code, whereas GetMinValue
                        // and GetMaxValue return null for it.
                        MyResult<ushort> oFieldConvert = EdsConvert.ToEdsUint(value, ushort.MinValue, ushort.MaxValue);
                        if (!oFieldConvert.Result)
                        {
                            errorMessage = oFieldConvert.ErrorMessage;
                        }
                        else
                        {
                            result = oFieldConvert.ReturnValue;
                        }
                    }
                    break;
                case DataType.STRINGI2:
                    {
                        // STRINGI2 is stored as raw text without removing quotes.
                        result = value;
                    }
                    break;
                default:
                    // Any other DataType throws ArgumentException with no message.
                    throw new ArgumentException();
            }
            // The boxed type follows the converter used: bool, the exact integer type, float,
            // double or string.
            return result;
        }

        /// <summary>
        /// 判斷字串是否為 "Module" 的字串
        /// </summary>
        public static bool IsModule(string value)
        {
            // String.Equals here is an exact, case-sensitive ordinal comparison with no trimming,
            // so " Module" or "module" returns false. A null value throws.
            return value.Equals("Module");
        }

        /// <summary>
        /// 判斷字串是否為 "ModuleMemberList" 的字串
        /// </summary>
        public static bool IsModuleMemberList(string value)
        {
            // Same exact, case-sensitive match as IsModule.
            return value.Equals("ModuleMemberList");
        }

        /// <summary>
        /// 判斷字串是否包含在 ClassificationField 的關鍵字清單內 (不分大小寫)
        /// </summary>
        public static bool IsPublicClassification(string value)
        {
            // The text is trimmed first, so surrounding spaces are ignored, and blank text is
            // never a classification. A null value throws on Trim.
            value = value.Trim();
            if (string.IsNullOrWhiteSpace(value)) return false;

            // Both sides are upper-cased with the current culture before comparing, so the match
            // ignores case. GetEnumList is called again on every call.
            return EnumExtension.GetEnumList<ClassificationField>()
            .Any(x => x.GetPrimaryKeyword().ToUpper() == value.ToUpper());
        }
    }
}
