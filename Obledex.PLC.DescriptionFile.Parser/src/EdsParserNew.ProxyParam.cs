/*
 * Parses the ProxyParam entries of one EDS section into ProxyParamN objects and appends each one
 * to a list the caller supplies. A regex filters the section's entry names down to numbered
 * ProxyParam keys. Each key's value is read from the Ini file, split into fields, and converted in
 * a fixed order through EdsConvert helpers. If a ProxyEnum or ProxyFixed entry with the same
 * number exists, it is attached to that parameter. The first conversion failure ends the whole
 * call with a message naming the section and key; otherwise the result is OK with a null value,
 * and the parsed data exists only in the list.
 */
namespace Obledex.PLC.DescriptionFile.Parser
{
    #region Using directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.AccessControl;
    using System.Text.RegularExpressions;

    using Obledex.PLC.Common.Utility;
    using Obledex.PLC.Common.Utility.IO;
    using Obledex.PLC.DescriptionFile.Structure;
    using Obledex.PLC.DescriptionFile.Structure.EDS;

    using Enum = Obledex.PLC.DescriptionFile.Structure.EDS.Enum;
    using Params = Obledex.PLC.DescriptionFile.Structure.EDS.Params;

    #endregion

    public sealed partial class EdsParserNew
    {
        #region Private Method

        /// <summary>
        /// Get the Parameter section content list.
        /// </summary>
        /// <param name="edsFile">eds file</param>
        /// <param name="section">Parameter section</param>
        /// <param name="entrys">parameter content list</param>
        /// <param name="parameterList">Output list object</param>
        private MyResult<Params> GetParametersProxyParam(Ini edsFile, string section, IList<string> entrys, List<ParamNBase> parameterList)
        {
            // Collects the digit text that follows each ProxyParam name. The pattern is anchored
            // only at the start, so a name such as ProxyParam3Suffix also yields 3, and two names
            // that reduce to the same number produce two parameters with that number.
            var paramIds = entrys.Where(x =>
            {
                    var match = Regex.Match(x, "^ProxyParam([\\d]+)");

                    // A successful match has the whole-match group plus the one capture, so Count
                    // is 2 and reading Groups[1] in the Select below is in range.
                    return match.Success && match.Groups.Count == 2;
                })
                .Select(y =>
                    Regex.Match(y, "^ProxyParam([\\d]+)").Groups[1].Value)
                .ToList();

            // Shared across the loop and reused for the ProxyEnum and ProxyFixed keys, so each
            // failure message names the entry being parsed at that moment.
            string key = null;

            foreach (var pid in paramIds)
            {
                // Digit text beyond the uint range makes Parse throw an exception instead of
                // returning a failure result. Leading zeros are dropped, so the text 07 becomes 7.
                var paramId = uint.Parse(pid);

                // The key is rebuilt from the parsed number rather than taken from the entry name,
                // so the text 07 leads to reading ProxyParam7.
                key = $"ProxyParam{paramId}";

                // A missing key reads as the empty string, and the field-count check below then
                // judges whatever GetFieldList returns for it.
                var fieldList = EdsConvert.GetFieldList(edsFile.ReadString(section, key, string.Empty));

                // The required parameter count is 12
                if (fieldList.Count < 12)
                {
                    // Fields 0 through 11 are indexed with no further count checks, so this guard
                    // keeps those indexes in range. Fields 12 to 23 are optional, and each one is
                    // checked separately.
                    return MyResult<Params>.Failure($"[{section}] - {key} - This required field size is less than 12.");
                }

                var param = new ProxyParamN(paramId);

                // Field 0 is lenient: text that fails the 0..255 conversion is not an error and
                // simply stores 0.
                var result = EdsConvert.ToEdsUsint(fieldList[0], 0, 255);

                if (!result.Result)
                {
                    param.Reserved = 0;
                }
                else
                {
                    param.Reserved = result.ReturnValue;
                }

                // A blank link path size or link path leaves that property untouched, while a
                // non-blank size outside 0..255 fails the call.
                if (!string.IsNullOrWhiteSpace(fieldList[1]))
                {
                    result = EdsConvert.ToEdsUsint(fieldList[1], 0, 255);

                    if (!result.Result)
                    {
                        return MyResult<Params>.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                    }

                    param.LinkPathSize = result.ReturnValue;
                }

                if (!string.IsNullOrWhiteSpace(fieldList[2]))
                {
                    param.LinkPath = fieldList[2];
                }

                // The descriptor is read as a 16-bit word over the full 0..65535 range, and a
                // blank field means 0.
                if (string.IsNullOrWhiteSpace(fieldList[3]))
                {
                    param.Descriptor = 0;
                }
                else
                {
                    var descriptor = EdsConvert.ToEdsWord(fieldList[3], UInt16.MinValue, UInt16.MaxValue);

                    if (!descriptor.Result)
                    {
                        return MyResult<Params>.Failure($"[{section}] - {key} - {descriptor.ErrorMessage}");
                    }

                    param.Descriptor = descriptor.ReturnValue;
                }

                // The data type code is a byte cast to DataType, and a blank field gives the enum
                // default. It must be set before field 5 and fields 9 to 11, because those
                // conversions take param.DataType as input.
                if (string.IsNullOrWhiteSpace(fieldList[4]))
                {
                    param.DataType = default(DataType);
                }
                else
                {
                    var dataType = EdsConvert.ToEdsUsint(fieldList[4], Byte.MinValue, Byte.MaxValue);

                    if (!dataType.Result)
                    {
                        return MyResult<Params>.Failure($"[{section}] - {key} - {dataType.ErrorMessage}");
                    }

                    param.DataType = (DataType)dataType.ReturnValue;
                }

                // Field 5 has no blank shortcut: the size conversion receives the field even when
                // it is empty and decides the result against the data type.
                var dataSize = EdsConvert.ToDataTypeSize(fieldList[5], param.DataType);

                if (!dataSize.Result)
                {
                    return MyResult<Params>.Failure($"[{section}] - {key} - {dataSize.ErrorMessage}");
                }

                param.DataSize = dataSize.ReturnValue;

                // The name, units and help strings each go through the EDS string conversion, and
                // any failure aborts the call.
                var parameterName = EdsConvert.ToEdsString(fieldList[6]);

                if (!parameterName.Result)
                {
                    return MyResult<Params>.Failure($"[{section}] - {key} - {parameterName.ErrorMessage}");
                }

                param.ParameterName = parameterName.ReturnValue;

                var unitString = EdsConvert.ToEdsString(fieldList[7]);

                if (!unitString.Result)
                {
                    return MyResult<Params>.Failure($"[{section}] - {key} - {unitString.ErrorMessage}");
                }

                param.UnitsString = unitString.ReturnValue;

                var helpString = EdsConvert.ToEdsString(fieldList[8]);

                if (!helpString.Result)
                {
                    return MyResult<Params>.Failure($"[{section}] - {key} - {helpString.ErrorMessage}");
                }

                param.HelpString = helpString.ReturnValue;

                // Parameter: Minimum value
                var isModule = EdsConvert.IsModule(fieldList[9].Trim());

                // When IsModule accepts the trimmed field, only the flag is recorded and no
                // numeric minimum is parsed, so MinimumValue is not assigned.
                param.IsModuleMinimumValue = isModule;

                if (!isModule)
                {
                    // Parsing uses the untrimmed field. An empty reason means success, and any
                    // non-blank reason is returned as the failure message.
                    var minimumValue = EdsConvert.GetMinValue(param.DataType, fieldList[9], out var reason);

                    if (!string.IsNullOrWhiteSpace(reason))
                    {
                        return MyResult<Params>.Failure($"[{section}] - {key} - {reason}");
                    }

                    param.MinimumValue = minimumValue;
                }

                // Parameter: Maximum value
                isModule = EdsConvert.IsModule(fieldList[10].Trim());

                // The maximum follows the same rule as the minimum, applied to field 10.
                param.IsModuleMaximumValue = isModule;

                if (!isModule)
                {
                    var maximumValue = EdsConvert.GetMaxValue(param.DataType, fieldList[10], out var reason);

                    if (!string.IsNullOrWhiteSpace(reason))
                    {
                        return MyResult<Params>.Failure($"[{section}] - {key} - {reason}");
                    }

                    param.MaximumValue = maximumValue;
                }

                // Parameter: Default value
                isModule = EdsConvert.IsModule(fieldList[11].Trim());

                param.IsModuleDefaultValue = isModule;

                if (!isModule)
                {
                    // The default value in field 11 uses the general value conversion for the data
                    // type rather than a minimum or maximum helper.
                    var defaultValue = EdsConvert.GetValueInstance(param.DataType, fieldList[11], out var reason);

                    if (!string.IsNullOrWhiteSpace(reason))
                    {
                        return MyResult<Params>.Failure($"[{section}] - {key} - {reason}");
                    }

                    param.DefaultValue = defaultValue;
                }

                // Fields 12 onward are optional: each is read only when the list is long enough,
                // and a blank one leaves its property unchanged. For example, with 14 fields the
                // multiplier and divisor may be set, while base, offset and every later field are
                // never looked at.
                if (fieldList.Count >= 13)
                {
                    var scalingMultiplier = fieldList[12];

                    if (!string.IsNullOrWhiteSpace(scalingMultiplier))
                    {
                        // The multiplier, divisor, base and the four link fields are all converted
                        // with the bounds 0..65535.
                        var scalingMultiplierResult = EdsConvert.ToEdsUint(scalingMultiplier, UInt16.MinValue, UInt16.MaxValue);

                        if (!scalingMultiplierResult.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {scalingMultiplierResult.ErrorMessage}");
                        }

                        param.ScalingMultiplier = scalingMultiplierResult.ReturnValue;
                    }
                }

                if (fieldList.Count >= 14)
                {
                    var scalingDivisor = fieldList[13];

                    if (!string.IsNullOrWhiteSpace(scalingDivisor))
                    {
                        var scalingDivisorResult = EdsConvert.ToEdsUint(scalingDivisor, UInt16.MinValue, UInt16.MaxValue);

                        if (!scalingDivisorResult.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {scalingDivisorResult.ErrorMessage}");
                        }

                        param.ScalingDivider = scalingDivisorResult.ReturnValue;
                    }
                }

                if (fieldList.Count >= 15)
                {
                    var scalingBase = fieldList[14];

                    if (!string.IsNullOrWhiteSpace(scalingBase))
                    {
                        var scalingBaseResult = EdsConvert.ToEdsUint(scalingBase, UInt16.MinValue, UInt16.MaxValue);

                        if (!scalingBaseResult.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {scalingBaseResult.ErrorMessage}");
                        }

                        param.ScalingBase = scalingBaseResult.ReturnValue;
                    }
                }

                if (fieldList.Count >= 16)
                {
                    var scalingOffset = fieldList[15];

                    if (!string.IsNullOrWhiteSpace(scalingOffset))
                    {
                        // The offset is the only signed scaling field, and it is bounded by the
                        // full Int32 range.
                        var scalingOffsetResult = EdsConvert.ToEdsDint(scalingOffset, Int32.MinValue, Int32.MaxValue);

                        if (!scalingOffsetResult.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {scalingOffsetResult.ErrorMessage}");
                        }

                        param.ScalingOffset = scalingOffsetResult.ReturnValue;
                    }
                }

                if (fieldList.Count >= 17)
                {
                    var multiplierLink = fieldList[16];

                    if (!string.IsNullOrWhiteSpace(multiplierLink))
                    {
                        var multiplierLinkResult = EdsConvert.ToEdsUint(multiplierLink, UInt16.MinValue, UInt16.MaxValue);

                        if (!multiplierLinkResult.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {multiplierLinkResult.ErrorMessage}");
                        }

                        param.MultiplierLink = multiplierLinkResult.ReturnValue;
                    }
                }

                if (fieldList.Count >= 18)
                {
                    var divisorLink = fieldList[17];

                    if (!string.IsNullOrWhiteSpace(divisorLink))
                    {
                        var divisorLinkResult = EdsConvert.ToEdsUint(divisorLink, UInt16.MinValue, UInt16.MaxValue);

                        if (!divisorLinkResult.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {divisorLinkResult.ErrorMessage}");
                        }

                        param.DivisorLink = divisorLinkResult.ReturnValue;
                    }
                }

                if (fieldList.Count >= 19)
                {
                    var baseLink = fieldList[18];

                    if (!string.IsNullOrWhiteSpace(baseLink))
                    {
                        var baseLinkResult = EdsConvert.ToEdsUint(baseLink, UInt16.MinValue, UInt16.MaxValue);

                        if (!baseLinkResult.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {baseLinkResult.ErrorMessage}");
                        }

                        param.BaseLink = baseLinkResult.ReturnValue;
                    }
                }

                if (fieldList.Count >= 20)
                {
                    var offsetLink = fieldList[19];

                    if (!string.IsNullOrWhiteSpace(offsetLink))
                    {
                        var offsetLinkResult = EdsConvert.ToEdsUint(offsetLink, UInt16.MinValue, UInt16.MaxValue);

                        if (!offsetLinkResult.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {offsetLinkResult.ErrorMessage}");
                        }

                        param.OffsetLink = offsetLinkResult.ReturnValue;
                    }
                }

                if (fieldList.Count >= 21)
                {
                    var decimalPrecision = fieldList[20];

                    if (!string.IsNullOrWhiteSpace(decimalPrecision))
                    {
                        // Decimal precision is limited to 0..255.
                        var decimalPrecisionResult = EdsConvert.ToEdsUsint(decimalPrecision, Byte.MinValue, Byte.MaxValue);

                        if (!decimalPrecisionResult.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {decimalPrecisionResult.ErrorMessage}");
                        }

                        param.DecimalPrecision = decimalPrecisionResult.ReturnValue;
                    }
                }

                // The three international fields are copied as raw text, with no blank check or
                // string conversion, so a field that is present but empty still assigns an empty
                // value.
                if (fieldList.Count >= 22)
                {
                    var internationalParameterNameField = fieldList[21];

                    param.InternationalParameterName = internationalParameterNameField;
                }

                if (fieldList.Count >= 23)
                {
                    var internationalEngineeringUnitsField = fieldList[22];

                    param.InternationalEngineeringUnits = internationalEngineeringUnitsField;
                }

                if (fieldList.Count >= 24)
                {
                    var internationalHelpStringField = fieldList[23];

                    param.InternationalHelpString = internationalHelpStringField;
                }

                // Enumeration values for this parameter live in a separate ProxyEnum entry with
                // the same number. It is looked up in the entry-name list, so only an exact name
                // match is read.
                key = $"ProxyEnum{paramId}";

                if (entrys.Contains(key))
                {
                    fieldList = EdsConvert.GetFieldList(edsFile.ReadString(section, key, string.Empty));

                    if (fieldList.Count < 2)
                    {
                        return MyResult<Params>.Failure($"[{section}] - {key} - This required field size is less than 2.");
                    }

                    // Fields come in value-and-name pairs, so an odd count fails. For example, the
                    // fields 0, Off, 1, On give two entries numbered 0 and 1 with contents Off and
                    // On.
                    if (fieldList.Count % 2 != 0)
                    {
                        return MyResult<Params>.Failure($"[{section}] - {key} - The field size doesn't match.");
                    }

                    var valueEnum = new EnumN();

                    for (var index = 0; index < fieldList.Count; index += 2)
                    {
                        var value = fieldList[index];
                        var name = fieldList[index + 1];

                        var enumValue = new Enum();

                        // Each enum value must fit in a byte, 0..255, and a value outside that
                        // range fails the call.
                        var valueResult = EdsConvert.ToEdsUsint(value, Byte.MinValue, Byte.MaxValue);

                        if (!valueResult.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {valueResult.ErrorMessage}");
                        }

                        enumValue.Number = valueResult.ReturnValue;

                        var nameResult = EdsConvert.ToEdsString(name);

                        if (!nameResult.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {nameResult.ErrorMessage}");
                        }

                        enumValue.Content = nameResult.ReturnValue;

                        valueEnum.EunmList.Add(enumValue);
                    }

                    param.EnumN = valueEnum;
                }

                // Fixed-bit definitions follow the same pairing and count rules as the enum, with
                // each pair made of a bit number in 0..255 and a boolean value.
                key = $"ProxyFixed{paramId}";

                if (entrys.Contains(key))
                {
                    fieldList = EdsConvert.GetFieldList(edsFile.ReadString(section, key, string.Empty));

                    if (fieldList.Count < 2)
                    {
                        return MyResult<Params>.Failure($"[{section}] - {key} - This required field size is less than 2.");
                    }

                    if (fieldList.Count % 2 != 0)
                    {
                        return MyResult<Params>.Failure($"[{section}] - {key} - The field size doesn't match.");
                    }

                    var fieldBit = new FixedN();

                    for (var index = 0; index < fieldList.Count; index += 2)
                    {
                        var bitNumber = fieldList[index];
                        var value = fieldList[index + 1];

                        var fixedValue = new Fixed();

                        var bitNumberResult = EdsConvert.ToEdsUsint(bitNumber, Byte.MinValue, Byte.MaxValue);

                        if (!bitNumberResult.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {bitNumberResult.ErrorMessage}");
                        }

                        fixedValue.BitNumber = bitNumberResult.ReturnValue;

                        // The value half of each pair goes through the EDS boolean conversion, and
                        // text it rejects fails the call.
                        var valueResult = EdsConvert.ToEdsBool(value);

                        if (!valueResult.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {valueResult.ErrorMessage}");
                        }

                        fixedValue.Value = valueResult.ReturnValue;

                        fieldBit.FixedList.Add(fixedValue);
                    }

                    param.FixedN = fieldBit;
                }

                // A parameter is appended only after its main, enum and fixed entries have all
                // succeeded. If a later parameter fails, the ones already appended stay in the
                // caller's list.
                parameterList.Add(param);
            }

            // The OK result carries null, so callers get the parsed parameters from parameterList.
            return MyResult<Params>.OK(null);
        }
        #endregion
    }
}
