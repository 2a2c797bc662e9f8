/*
 * Static helpers used while editing the document: byte sizes for named data types, numbering for a
 * copied key, quoting of values whose format calls for it, and conversions between a connection
 * parameter code and its pair of sizes. GetConnParamFormat and GetConnParam are inverses over
 * codes 0 to 15. CheckStringTypeHasQuotationMark looks up key and value formats through a new
 * EdsOperator on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace EDS_Builder.Format
{
    public static class DataHandling
    {
        /// <summary>
        /// This function is used to get memory size of certain data type.
        /// </summary>
        /// <param name="dataType">Data type in string</param>
        /// <returns>Memory Size</returns>
        public static int FindDataTypeSize(string dataType)
        {
            int dataSize = 0;

            switch (dataType)
            {
                case "BOOL":
                    dataSize = 1;
                    break;
                case "SINT":
                    dataSize = 1;
                    break;
                case "INT":
                    dataSize = 2;
                    break;
                case "DINT":
                    dataSize = 4;
                    break;
                case "LINT":
                    dataSize = 8;
                    break;
                case "USINT":
                    dataSize = 1;
                    break;
                case "UINT":
                    dataSize = 2;
                    break;
                case "UDINT":
                    dataSize = 4;
                    break;
                case "ULINT":
                    dataSize = 8;
                    break;
                case "REAL":
                    dataSize = 4;
                    break;
                case "LREAL":
                    dataSize = 8;
                    break;
                case "STIME":
                    dataSize = 4;
                    break;
                case "DATE":
                    dataSize = 2;
                    break;
                case "TIME_OF_DAY":
                    dataSize = 4;
                    break;
                case "DATE_AND_TIME":
                    dataSize = 6;
                    break;
                case "STRING":
                    dataSize = 1;
                    break;
                case "BYTE":
                    dataSize = 1;
                    break;
                case "WORD":
                    dataSize = 2;
                    break;
                case "DWORD":
                    dataSize = 4;
                    break;
                case "LWORD":
                    dataSize = 8;
                    break;
                case "STRING2":
                    dataSize = 2;
                    break;
                case "FTIME":
                    dataSize = 4;
                    break;
                case "ITIME":
                    dataSize = 2;
                    break;
                case "STRINGN":
                    dataSize = 1;
                    break;
                case "SHORT_STRING":
                    dataSize = 1;
                    break;
                case "TIME":
                    dataSize = 4;
                    break;
                case "EPATH":
                    dataSize = 0;
                    break;
                case "ENGUNIT":
                    dataSize = 2;
                    break;
                case "STRINGI":
                    dataSize = 0;
                    break;
                // Unlisted names fall here and give 0, the same size EPATH and STRINGI return.
                // Matching is case-sensitive, so "int" also gives 0.
                default:
                    dataSize = 0;
                    break;
            }
            return dataSize;
        }


        public static bool CheckTreeListEnable(string sectionName)
        {
            bool enable = false;

            return enable;
        }

        /// <summary>
        /// Returns the number to append to a copy of oldKeyName. It is one more than the trailing
        /// number of the last matching key, 0 when no key name contains oldKeyName, or 100 when
        /// that last name ends in no digits.
        /// </summary>
        public static int CreateNewKeyName(List<KeyInfo> keyList, string oldKeyName)
        {
            int number = 0;

            // FindAll builds a new list, so reassigning the parameter leaves the caller's list
            // untouched. Matching is a substring test, so "Param" also matches "MyParam3".
            keyList = keyList.FindAll(delegate(KeyInfo x) { return x.Name.Contains(oldKeyName); });
            if (keyList.Count == 0)
            {
                // Not Found
                return 0;
            }

            // The last filtered entry is picked by list position rather than by highest number, so
            // the result depends on the order in which keys are stored.
            string keyName = keyList[keyList.Count - 1].Name;
            // prefix is the name without its trailing digits, so removing it from the full name
            // leaves only those digits.
            string prefix = System.Text.RegularExpressions.Regex.Replace(keyName, "[0-9]+$", string.Empty, RegexOptions.None);
            try
            {
                string digits = keyName.Replace(prefix, "");
                // For "Param7" the prefix is "Param", digits is "7" and the result is 8. A name
                // with no trailing digits leaves digits empty, Convert.ToInt32 throws, and the
                // catch returns 100.
                number = Convert.ToInt32(digits) + 1;
            }
            catch (Exception)
            {
                number = 100;
            }

            return number;
        }

        public static bool CheckIsValueAvailableFromt(string value)
        {
            // Null, empty and whitespace-only values count as unavailable.
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Normalises the quoting of a value. When the section and key have a format, every leading
        /// and trailing double quote is stripped, and the value is wrapped in exactly one pair if
        /// the input held a quote anywhere or the named value's format type is string. Without a
        /// format the value comes back unchanged.
        /// </summary>
        public static string CheckStringTypeHasQuotationMark(string section, string key, string name, string value)
        {
            EdsOperator eds = new EdsOperator();

            if (eds.HasFormat(section, key))
            {
                string valueCheck = value;
                KeyFormatInfo formatInfo = eds.FindFormatKeyInfo(section, key); 
                // Find yields null when no value format has this name, and then only the quote
                // test can cause wrapping.
                ValueFormatInfo valueFormatInfo = formatInfo.ValueList.Find(x => x.Name == name);

                value = value.TrimStart("\"".ToCharArray());
                value = value.TrimEnd("\"".ToCharArray());

                // For a string-typed value, abc becomes "abc" and ""abc"" also becomes "abc". An
                // untyped a"b keeps its inner quote and becomes "a"b".
                if (valueCheck.Contains("\"") || (valueFormatInfo != null && valueFormatInfo.GetType() == ValueInfo.ValueType.String))
                {
                    value = "\"" + value + "\"";
                }
            }

            return value;
        }


        /// <summary>
        /// Splits a code into two sizes: the low two bits pick O2T and the next two bits pick T2O,
        /// each as 1, 2, 4 or 8. Code 6 (binary 0110) gives O2T 4 and T2O 2. Codes above 15 leave
        /// both refs as the caller set them.
        /// </summary>
        public static void GetConnParamFormat(uint param, ref int O2T, ref int T2O)
        {
            switch (param)
            {
                case 0:
                    O2T = 1;
                    T2O = 1;
                    break;
                case 1:
                    O2T = 2;
                    T2O = 1;
                    break;
                case 2:
                    O2T = 4;
                    T2O = 1;
                    break;
                case 3:
                    O2T = 8;
                    T2O = 1;
                    break;
                case 4:
                    O2T = 1;
                    T2O = 2;
                    break;
                case 5:
                    O2T = 2;
                    T2O = 2;
                    break;
                case 6:
                    O2T = 4;
                    T2O = 2;
                    break;
                case 7:
                    O2T = 8;
                    T2O = 2;
                    break;
                case 8:
                    O2T = 1;
                    T2O = 4;
                    break;
                case 9:
                    O2T = 2;
                    T2O = 4;
                    break;
                case 10:
                    O2T = 4;
                    T2O = 4;
                    break;
                case 11:
                    O2T = 8;
                    T2O = 4;
                    break;
                case 12:
                    O2T = 1;
                    T2O = 8;
                    break;
                case 13:
                    O2T = 2;
                    T2O = 8;
                    break;
                case 14:
                    O2T = 4;
                    T2O = 8;
                    break;
                case 15:
                    O2T = 8;
                    T2O = 8;
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Reverses GetConnParamFormat by joining both sizes as decimal text and matching the pair,
        /// so O2T 4 and T2O 8 form "48" and return "14". Any size outside 1, 2, 4 and 8 leaves the
        /// result as an empty string.
        /// </summary>
        public static string GetConnParam(int O2T, int T2O)
        {
            string param = "";

            // Each valid size is a single digit, so the two-character text identifies the pair
            // uniquely.
            string sizes = O2T.ToString() + T2O.ToString();

            switch (sizes)
            {
                case "11":
                    param = 0.ToString();
                    break;

                case "21":
                    param = 1.ToString();
                    break;

                case "41":
                    param = 2.ToString();
                    break;

                case "81":
                    param = 3.ToString();
                    break;

                case "12":
                    param = 4.ToString();
                    break;

                case "22":
                    param = 5.ToString();
                    break;

                case "42":
                    param = 6.ToString();
                    break;

                case "82":
                    param = 7.ToString();
                    break;


                case "14":
                    param = 8.ToString();
                    break;

                case "24":
                    param = 9.ToString();
                    break;

                case "44":
                    param = 10.ToString();
                    break;

                case "84":
                    param = 11.ToString();
                    break;


                case "18":
                    param = 12.ToString();
                    break;

                case "28":
                    param = 13.ToString();
                    break;

                case "48":
                    param = 14.ToString();
                    break;
                
                case "88":
                    param = 15.ToString();
                    break;

                default:
                    break;
            }

            return param;
        }

        /// <summary>
        /// Upper-cases the text first, so "2c" and "2C" both give 1. The three code groups map to
        /// 1, 2 and 3, and any other text, including empty text, gives 0.
        /// </summary>
        public static int ConnDatatype(string data)
        {
            data = data.ToUpper();
            int datatype = 0;
            if (data == "20" || data == "24" || data == "2C")
            {
                datatype = 1;
            }
            else if (data == "21" || data == "25" || data == "2D")
            {
                datatype = 2;
            }
            else if (data == "22" || data == "26" || data == "2E")
            {
                datatype = 3;
            }
            else { datatype = 0; }

            return datatype;
        }
    }
}
