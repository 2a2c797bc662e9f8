/*
 * Reads the numbered parameter entries of one EDS section and turns each into a ParamN object. For
 * every ParamN key it splits the value into fields and converts them in a fixed order. DataType is
 * read before the size, range and default fields because those conversions depend on it. Matching
 * EnumN and FixedN entries for the same number are then attached. Each finished item is appended
 * to the caller's list. The first bad field stops the whole pass and returns a Failure naming the
 * section and key.
 */
using Obledex.PLC.Common.Interface;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.IO;
using Obledex.PLC.DescriptionFile.Structure.EDS;
using Obledex.PLC.ProjectFile.V0003;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace Obledex.PLC.DescriptionFile.Parser
{
    public sealed partial class EdsParserNew
    {
        /// <summary>
        /// The parsed parameters are delivered through parameterList, not through the return value:
        /// success returns OK with a null payload. A Failure returns at once, so items appended for
        /// earlier numbers stay in parameterList while later ones are never read. Every failure
        /// message has the form "[section] - key - message", where key is whichever entry was being
        /// read when the error occurred.
        /// </summary>
        private MyResult<Params> GetParametersParam(Ini edsFile, string section, IList<string> entrys, List<ParamNBase> parameterList)
        {
            // Keeps only entry names that start with "Param" followed by at least one digit and
            // captures those digits. For example, "Param12" yields "12", while "Enum3" is dropped.
            // Only the prefix is tested, so nothing after the digits is checked.
            List<string> lstNum = entrys.Where(x =>
            {
                Match match = Regex.Match(x, @"^Param([\d]+)");
                return match.Success && match.Groups.Count == 2;
            })
            .Select(y => Regex.Match(y, @"^Param([\d]+)").Groups[1].Value)
            .ToList();

            // key is reused: first for the ParamN lookup, then reassigned to the EnumN and FixedN
            // keys so errors from those blocks name the right entry.
            string key = null;
            foreach (string strNum in lstNum)
            {
                // A digit string beyond the uint range makes uint.Parse throw an OverflowException
                // instead of producing a Failure.
                uint num = uint.Parse(strNum);

                // The key is rebuilt from the parsed number rather than taken from the entry name,
                // so leading zeros are lost. For example, an entry "Param007" is read under the
                // key "Param7".
                key = string.Format("Param{0}", num);
                // A missing key reads as an empty string. Fields 0 to 11 are mandatory positions,
                // so a list shorter than 12 is rejected before any index is used.
                IReadOnlyList<string> fieldList = EdsConvert.GetFieldList(edsFile.ReadString(section, key, string.Empty));
                if (fieldList.Count < 12)
                {
                    return MyResult<Params>.Failure($"[{section}] - {key} - {$"This required field size is less than 12."}");
                }

                // The item is built up field by field and added to parameterList only after every
                // part has converted, so a half-filled item is never stored.
                ParamN item = new ParamN(num);

                MyResult<byte> myResultUsint = null;
                MyResult<string> myResultStr = null;

                #region Reserved
                // Reserved is the one field that never fails the parse: any unreadable or
                // out-of-range text falls back to 0.
                myResultUsint = EdsConvert.ToEdsUsint(fieldList[0], 0, 255);
                if (myResultUsint.Result)
                {
                    item.Reserved = myResultUsint.ReturnValue;
                }
                else
                {
                    item.Reserved = 0x00;
                }
                #endregion

                #region LinkPathSize
                // A blank LinkPathSize leaves the property as ParamN initialises it, while
                // non-blank text that does not convert aborts the parse.
                if (!string.IsNullOrWhiteSpace(fieldList[1]))
                {
                    myResultUsint = EdsConvert.ToEdsUsint(fieldList[1], 0, 255);
                    if (myResultUsint.Result)
                    {
                        item.LinkPathSize = myResultUsint.ReturnValue;
                    }
                    else
                    {
                        return MyResult<Params>.Failure($"[{section}] - {key} - {myResultUsint.ErrorMessage}");
                    }
                }
                #endregion

                #region LinkPath
                // LinkPath is stored as raw text with no conversion or validation; a blank field
                // leaves it unset.
                if (!string.IsNullOrWhiteSpace(fieldList[2]))
                {
                    item.LinkPath = fieldList[2];
                }
                #endregion

                #region Descriptor
                // A blank Descriptor defaults to 0; otherwise the text must convert to a 16-bit
                // word or the parse fails.
                if (string.IsNullOrWhiteSpace(fieldList[3]))
                {
                    item.Descriptor = 0x0000;
                }
                else
                {
                    MyResult<ushort> myResultWord = EdsConvert.ToEdsWord(fieldList[3], ushort.MinValue, ushort.MaxValue);
                    if (!myResultWord.Result)
                    {
                        return MyResult<Params>.Failure($"[{section}] - {key} - {myResultWord.ErrorMessage}");
                    }
                    item.Descriptor = myResultWord.ReturnValue;
                }
                #endregion

                #region DataType
                // A blank DataType becomes DataType.Others.
                if (string.IsNullOrWhiteSpace(fieldList[4]))
                {
                    item.DataType = DataType.Others;
                }
                else
                {
                    myResultUsint = EdsConvert.ToEdsUsint(fieldList[4], byte.MinValue, byte.MaxValue);
                    if (!myResultUsint.Result)
                    {
                        return MyResult<Params>.Failure($"[{section}] - {key} - {myResultUsint.ErrorMessage}");
                    }
                    // The byte is cast straight to the enum. A C# cast does not check that the
                    // value is a defined member, so an undefined code such as 250 is stored as-is.
                    item.DataType = (DataType)myResultUsint.ReturnValue;
                }
                #endregion

                #region DataSize
                // The size conversion receives the already-parsed DataType, which is why DataType
                // must be set first.
                myResultUsint = EdsConvert.ToDataTypeSize(fieldList[5], item.DataType);
                if (!myResultUsint.Result)
                {
                    return MyResult<Params>.Failure($"[{section}] - {key} - {myResultUsint.ErrorMessage}");
                }
                item.DataSize = myResultUsint.ReturnValue;
                #endregion

                #region ParameterName
                // The three text fields (name, units, help) all go through ToEdsString, and any
                // one of them failing stops the parse.
                myResultStr = EdsConvert.ToEdsString(fieldList[6]);
                if (!myResultStr.Result)
                {
                    return MyResult<Params>.Failure($"[{section}] - {key} - {myResultStr.ErrorMessage}");
                }
                item.ParameterName = myResultStr.ReturnValue;
                #endregion

                #region UnitsString
                myResultStr = EdsConvert.ToEdsString(fieldList[7]);
                if (!myResultStr.Result)
                {
                    return MyResult<Params>.Failure($"[{section}] - {key} - {myResultStr.ErrorMessage}");
                }
                item.UnitsString = myResultStr.ReturnValue;
                #endregion

                #region HelpString
                myResultStr = EdsConvert.ToEdsString(fieldList[8]);
                if (!myResultStr.Result)
                {
                    return MyResult<Params>.Failure($"[{section}] - {key} - {myResultStr.ErrorMessage}");
                }
                item.HelpString = myResultStr.ReturnValue;
                #endregion

                #region MinimumValue
                // Minimum, maximum and default are typed by DataType and returned as object. These
                // helpers report errors through a non-blank out message instead of a result
                // object, and the value is only stored when that message is blank.
                object minimumValue = EdsConvert.GetMinValue(item.DataType, fieldList[9], out string minimumValueMessage);
                if (!string.IsNullOrWhiteSpace(minimumValueMessage))
                {
                    return MyResult<Params>.Failure($"[{section}] - {key} - {minimumValueMessage}");
                }
                item.MinimumValue = minimumValue;
                #endregion

                #region MaximumValue
                object maximumValue = EdsConvert.GetMaxValue(item.DataType, fieldList[10], out string maximumValueMessage);
                if (!string.IsNullOrWhiteSpace(maximumValueMessage))
                {
                    return MyResult<Params>.Failure($"[{section}] - {key} - {maximumValueMessage}");
                }
                item.MaximumValue = maximumValue;
                #endregion

                #region DefaultValue
                object defaultValue = EdsConvert.GetValueInstance(item.DataType, fieldList[11], out string defaultValueMessage);
                if (!string.IsNullOrWhiteSpace(defaultValueMessage))
                {
                    return MyResult<Params>.Failure($"[{section}] - {key} - {defaultValueMessage}");
                }
                item.DefaultValue = defaultValue;
                #endregion

                #region ScalingMultiplier
                // Fields from index 12 onward are optional. Each block runs only when the list is
                // long enough to hold its index. For example, a 16-field list reads through
                // ScalingOffset at index 15 and skips all the links, precision and international
                // strings. A present but blank optional field leaves its property unset.
                if (fieldList.Count >= 13)
                {
                    string scalingMultiplierStr = fieldList[12];
                    if (!string.IsNullOrWhiteSpace(scalingMultiplierStr))
                    {
                        // ToEdsUint here is bounded to the ushort range and yields a
                        // MyResult<ushort>, so values above 65535 fail.
                        MyResult<ushort> myResultUint = EdsConvert.ToEdsUint(scalingMultiplierStr, ushort.MinValue, ushort.MaxValue);
                        if (!myResultUint.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {myResultUint.ErrorMessage}");
                        }
                        item.ScalingMultiplier = myResultUint.ReturnValue;
                    }
                }
                #endregion

                #region ScalingDivider
                if (fieldList.Count >= 14)
                {
                    string scalingDividerStr = fieldList[13];
                    if (!string.IsNullOrWhiteSpace(scalingDividerStr))
                    {
                        MyResult<ushort> myResultUint = EdsConvert.ToEdsUint(scalingDividerStr, ushort.MinValue, ushort.MaxValue);
                        if (!myResultUint.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {myResultUint.ErrorMessage}");
                        }
                        item.ScalingDivider = myResultUint.ReturnValue;
                    }
                }
                #endregion

                #region ScalingBase
                if (fieldList.Count >= 15)
                {
                    string scalingBaseStr = fieldList[14];
                    if (!string.IsNullOrWhiteSpace(scalingBaseStr))
                    {
                        MyResult<ushort> myResultUint = EdsConvert.ToEdsUint(scalingBaseStr, ushort.MinValue, ushort.MaxValue);
                        if (!myResultUint.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {myResultUint.ErrorMessage}");
                        }
                        item.ScalingBase = myResultUint.ReturnValue;
                    }
                }
                #endregion

                #region ScalingOffset
                if (fieldList.Count >= 16)
                {
                    string scalingOffsetStr = fieldList[15];
                    if (!string.IsNullOrWhiteSpace(scalingOffsetStr))
                    {
                        // ScalingOffset is the only signed optional field and accepts the full int
                        // range.
                        MyResult<int> myResultInt = EdsConvert.ToEdsDint(scalingOffsetStr, int.MinValue, int.MaxValue);
                        if (!myResultInt.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {myResultInt.ErrorMessage}");
                        }
                        item.ScalingOffset = myResultInt.ReturnValue;
                    }
                }
                #endregion

                #region MultiplierLink
                if (fieldList.Count >= 17)
                {
                    string multiplierLinkStr = fieldList[16];
                    if (!string.IsNullOrWhiteSpace(multiplierLinkStr))
                    {
                        MyResult<ushort> myResultUint = EdsConvert.ToEdsUint(multiplierLinkStr, ushort.MinValue, ushort.MaxValue);
                        if (!myResultUint.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {myResultUint.ErrorMessage}");
                        }
                        item.MultiplierLink = myResultUint.ReturnValue;
                    }
                }
                #endregion

                #region DivisorLink
                if (fieldList.Count >= 18)
                {
                    string divisorLinkStr = fieldList[17];
                    if (!string.IsNullOrWhiteSpace(divisorLinkStr))
                    {
                        MyResult<ushort> myResultUint = EdsConvert.ToEdsUint(divisorLinkStr, ushort.MinValue, ushort.MaxValue);
                        if (!myResultUint.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {myResultUint.ErrorMessage}");
                        }
                        item.DivisorLink = myResultUint.ReturnValue;
                    }
                }
                #endregion

                #region BaseLink
                if (fieldList.Count >= 19)
                {
                    string baseLinkStr = fieldList[18];
                    if (!string.IsNullOrWhiteSpace(baseLinkStr))
                    {
                        MyResult<ushort> myResultUint = EdsConvert.ToEdsUint(baseLinkStr, ushort.MinValue, ushort.MaxValue);
                        if (!myResultUint.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {myResultUint.ErrorMessage}");
                        }
                        item.BaseLink = myResultUint.ReturnValue;
                    }
                }
                #endregion

                #region OffsetLink
                if (fieldList.Count >= 20)
                {
                    string offsetLinkStr = fieldList[19];
                    if (!string.IsNullOrWhiteSpace(offsetLinkStr))
                    {
                        MyResult<ushort> myResultUint = EdsConvert.ToEdsUint(offsetLinkStr, ushort.MinValue, ushort.MaxValue);
                        if (!myResultUint.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {myResultUint.ErrorMessage}");
                        }
                        item.OffsetLink = myResultUint.ReturnValue;
                    }
                }
                #endregion

                #region DecimalPrecision
                if (fieldList.Count >= 21)
                {
                    string decimalPrecisionStr = fieldList[20];
                    if (!string.IsNullOrWhiteSpace(decimalPrecisionStr))
                    {
                        // DecimalPrecision reuses the shared byte result variable and is limited
                        // to 0 to 255.
                        myResultUsint = EdsConvert.ToEdsUsint(decimalPrecisionStr, byte.MinValue, byte.MaxValue);
                        if (!myResultUsint.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {myResultUsint.ErrorMessage}");
                        }
                        item.DecimalPrecision = myResultUsint.ReturnValue;
                    }
                }
                #endregion

                #region InternationalParameterName
                // The international strings are copied verbatim, without ToEdsString and without a
                // blank check, so an empty field stores an empty string rather than leaving the
                // property unset.
                if (fieldList.Count >= 22)
                {
                    string internationalParameterNameStr = fieldList[21];
                    item.InternationalParameterName = internationalParameterNameStr;
                }
                #endregion

                #region InternationalEngineeringUnits
                if (fieldList.Count >= 23)
                {
                    string internationalEngineeringUnitsStr = fieldList[22];
                    item.InternationalEngineeringUnits = internationalEngineeringUnitsStr;
                }
                #endregion

                #region InternationalHelpString
                if (fieldList.Count >= 24)
                {
                    string internationalHelpStringStr = fieldList[23];
                    item.InternationalHelpString = internationalHelpStringStr;
                }
                #endregion

                #region EnumN
                // The enum list for this parameter is optional and is looked up by the exact name
                // "Enum" plus the same number. Only keys present in entrys are read.
                key = string.Format("Enum{0}", num);
                if (entrys.Contains(key))
                {
                    fieldList = EdsConvert.GetFieldList(edsFile.ReadString(section, key, string.Empty));
                    // The fields come in (value, text) pairs, so the count must be at least 2 and
                    // even. For example, fields ["0", "Off", "1", "On"] give two Enum entries,
                    // while three fields are rejected.
                    if (fieldList.Count < 2)
                    {
                        return MyResult<Params>.Failure($"[{section}] - {key} - {$"This required field size is less than 2."}");
                    }
                    if (fieldList.Count % 2 != 0)
                    {
                        return MyResult<Params>.Failure($"[{section}] - {key} - {$"The field size doesn't match."}");
                    }
                    EnumN enumN = new EnumN();
                    for (int i = 0; i < fieldList.Count; i += 2)
                    {
                        string numberStr = fieldList[i];
                        string contentStr = fieldList[i + 1];

                        Structure.EDS.Enum currentEnum = new Structure.EDS.Enum();

                        // Enum values are parsed as signed 64-bit integers so any numeric
                        // DataType's range fits.
                        MyResult<long> myResultLint = EdsConvert.ToEdsLint(numberStr, long.MinValue, long.MaxValue);
                        if (!myResultLint.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {myResultLint.ErrorMessage}");
                        }
                        currentEnum.Number = myResultLint.ReturnValue;

                        myResultStr = EdsConvert.ToEdsString(contentStr);
                        if (!myResultStr.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {myResultStr.ErrorMessage}");
                        }
                        currentEnum.Content = myResultStr.ReturnValue;

                        // Pairs are added in file order. Duplicate numbers are not detected and
                        // are kept.
                        enumN.EunmList.Add(currentEnum);
                    }

                    // EnumN is assigned only after every pair has converted, so a bad pair never
                    // leaves a partial list on the item.
                    item.EnumN = enumN;
                }
                #endregion

                #region FixedN
                // The fixed-bit list follows the same optional, paired layout as EnumN, keyed
                // "Fixed" plus the parameter number.
                key = string.Format("Fixed{0}", num);
                if (entrys.Contains(key))
                {
                    fieldList = EdsConvert.GetFieldList(edsFile.ReadString(section, key, string.Empty));
                    if (fieldList.Count < 2)
                    {
                        return MyResult<Params>.Failure($"[{section}] - {key} - {$"This required field size is less than 2."}");
                    }
                    if (fieldList.Count % 2 != 0)
                    {
                        return MyResult<Params>.Failure($"[{section}] - {key} - {$"The field size doesn't match."}");
                    }
                    FixedN fixedN = new FixedN();
                    for (int i = 0; i < fieldList.Count; i += 2)
                    {
                        string bitNumberStr = fieldList[i];
                        string valueStr = fieldList[i + 1];

                        Fixed currentFixed = new Fixed();

                        // Each pair is a bit number limited to 0 to 255 followed by a boolean
                        // value. For example, fields ["0", "1", "3", "0"] give two Fixed entries,
                        // each read by ToEdsBool.
                        myResultUsint = EdsConvert.ToEdsUsint(bitNumberStr, byte.MinValue, byte.MaxValue);
                        if (!myResultUsint.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {myResultUsint.ErrorMessage}");
                        }
                        currentFixed.BitNumber = myResultUsint.ReturnValue;

                        MyResult<bool> myResultBool = EdsConvert.ToEdsBool(valueStr);
                        if (!myResultBool.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {myResultBool.ErrorMessage}");
                        }
                        currentFixed.Value = myResultBool.ReturnValue;

                        fixedN.FixedList.Add(currentFixed);
                    }

                    item.FixedN = fixedN;
                }
                #endregion

                // Reached only when the ParamN entry and any EnumN and FixedN entries for this
                // number have all converted.
                parameterList.Add(item);
            }

            // The null payload is intentional in the sense that callers read the results from
            // parameterList; nothing else is returned on success.
            return MyResult<Params>.OK(null);
        }
    }
}
