/*
 * Parses two parts of an EDS device description held in an INI reader: numbered proxied-parameter
 * entries, with optional enum and fixed-bit companions, and the Capacity section with its traffic
 * specs and connection limits. Both methods pick numbered keys out of a section by regex, split
 * each value into fields with EdsConvert.GetFieldList, and convert each field with range-checked
 * EdsConvert helpers. Each stops at the first bad field and returns a Failure naming the section
 * and key. GetParametersProxiedParam delivers its results by appending to the caller's list, while
 * GetCapacity reads the shared _edsIni load result and returns a built Capacity.
 */
using Obledex.PLC.Common.Interface;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.IO;
using Obledex.PLC.DescriptionFile.Structure.EDS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Obledex.PLC.DescriptionFile.Parser
{
    public sealed partial class EdsParserNew
    {
        #region private method
        /// <summary>
        /// 取得Parameters字串
        /// </summary>
        private MyResult<Params> GetParametersProxiedParam(Ini edsFile, string section, IList<string> entrys, List<ParamNBase> parameterList)
        {
            // Keeps only entries that start with "ProxiedParam" plus digits and takes that digit
            // run as the parameter number, so "ProxiedParam3" yields "3". "ProxiedEnum3" and
            // "ProxiedFixed3" do not match here; they are looked up later by number. Parameters
            // are handled in the order the entries appear.
            var keyList = entrys.Where(x => { var ma = Regex.Match(x, "^ProxiedParam([\\d]+)"); return ma.Success && ma.Groups.Count == 2; }).Select(y => Regex.Match(y, "^ProxiedParam([\\d]+)").Groups[1].Value).ToList();
            string key = null;
            foreach (var item in keyList)
            {
                // The number becomes the ProxiedParamN identity, and the key is rebuilt from it so
                // the same number can later build the matching ProxiedEnum and ProxiedFixed keys.
                var paramNum = uint.Parse(item);
                key = $"ProxiedParam{paramNum}";
                var paramNValue = EdsConvert.GetFieldList(edsFile.ReadString(section, key, string.Empty));
                // Fields 0 to 11 are mandatory positions, though several of them may be blank.
                // Fields 12 to 23 are optional and are read only when the list is long enough to
                // hold them.
                if (paramNValue.Count < 12)
                {
                    return MyResult<Params>.Failure($"[{section}] - {key} - This required field size is less than 12.");
                }
                var paramN = new ProxiedParamN(paramNum);
                // Field 0 is the only one where a conversion error is ignored: an unparsable or
                // out-of-range value becomes 0 instead of failing the parameter.
                var pv = EdsConvert.ToEdsUsint(paramNValue[0], 0, 255);
                if (pv.Result)
                {
                    paramN.Reserved = pv.ReturnValue;
                }
                else
                {
                    paramN.Reserved = 0;
                }
                // A blank link path size leaves the property as ProxiedParamN initialised it; a
                // non-blank value must fit in a byte (0 to 255).
                if (!string.IsNullOrWhiteSpace(paramNValue[1]))
                {
                    pv = EdsConvert.ToEdsUsint(paramNValue[1], 0, 255);
                    if (!pv.Result)
                    {
                        return MyResult<Params>.Failure($"[{section}] - {key} - {pv.ErrorMessage}");
                    }
                    paramN.LinkPathSize = pv.ReturnValue;
                }
                if (!string.IsNullOrWhiteSpace(paramNValue[2]))
                {
                    // The link path is stored as the raw field text, without conversion or a check
                    // against LinkPathSize.
                    paramN.LinkPath = paramNValue[2];
                }
                // A blank descriptor means 0; otherwise the value must fit in 16 bits (0 to
                // 65535).
                if (string.IsNullOrWhiteSpace(paramNValue[3]))
                {
                    paramN.Descriptor = 0;
                }
                else
                {
                    var pw = EdsConvert.ToEdsWord(paramNValue[3], 0, 65535);
                    if (!pw.Result)
                    {
                        return MyResult<Params>.Failure($"[{section}] - {key} - {pw.ErrorMessage}");
                    }
                    paramN.Descriptor = pw.ReturnValue;
                }
                // A blank data type defaults to EPATH. Otherwise the byte is cast to DataType, and
                // the cast does not require the byte to match a declared enum member.
                if (string.IsNullOrWhiteSpace(paramNValue[4]))
                {
                    paramN.DataType = DataType.EPATH;
                }
                else
                {
                    pv = EdsConvert.ToEdsUsint(paramNValue[4], 0, 255);
                    if (!pv.Result)
                    {
                        return MyResult<Params>.Failure($"[{section}] - {key} - {pv.ErrorMessage}");
                    }
                    paramN.DataType = (DataType)pv.ReturnValue;
                }
                // The size field is checked against the data type resolved just above, so DataType
                // has to be settled before this step.
                pv = EdsConvert.ToDataTypeSize(paramNValue[5], paramN.DataType);
                if (!pv.Result)
                {
                    return MyResult<Params>.Failure($"[{section}] - {key} - {pv.ErrorMessage}");
                }
                paramN.DataSize = pv.ReturnValue;
                // Fields 6, 7 and 8 hold the name, units and help text, each converted by
                // ToEdsString; a failure on any of them aborts the whole call.
                var pString = EdsConvert.ToEdsString(paramNValue[6]);
                if (!pString.Result)
                {
                    return MyResult<Params>.Failure($"[{section}] - {key} - {pString.ErrorMessage}");
                }
                paramN.ParameterName = pString.ReturnValue;
                pString = EdsConvert.ToEdsString(paramNValue[7]);
                if (!pString.Result)
                {
                    return MyResult<Params>.Failure($"[{section}] - {key} - {pString.ErrorMessage}");
                }
                paramN.UnitsString = pString.ReturnValue;
                pString = EdsConvert.ToEdsString(paramNValue[8]);
                if (!pString.Result)
                {
                    return MyResult<Params>.Failure($"[{section}] - {key} - {pString.ErrorMessage}");
                }
                paramN.HelpString = pString.ReturnValue;
                // Minimum, maximum and default are parsed according to DataType, which is why they
                // come after it. These helpers report problems through the out message rather than
                // a result flag, so any non-blank message counts as failure.
                var pObj = EdsConvert.GetMinValue(paramN.DataType, paramNValue[9], out string msg);
                if (!string.IsNullOrWhiteSpace(msg))
                {
                    return MyResult<Params>.Failure($"[{section}] - {key} - {msg}");
                }
                paramN.MinimumValue = pObj;
                pObj = EdsConvert.GetMaxValue(paramN.DataType, paramNValue[10], out msg);
                if (!string.IsNullOrWhiteSpace(msg))
                {
                    return MyResult<Params>.Failure($"[{section}] - {key} - {msg}");
                }
                paramN.MaximumValue = pObj;
                pObj = EdsConvert.GetValueInstance(paramN.DataType, paramNValue[11], out msg);
                if (!string.IsNullOrWhiteSpace(msg))
                {
                    return MyResult<Params>.Failure($"[{section}] - {key} - {msg}");
                }
                paramN.DefaultValue = pObj;
                // Each optional scaling field is applied only when it exists and is non-blank.
                // Otherwise the property keeps its initial value. For example, a 14-field entry
                // sets only the multiplier and the divisor.
                if (paramNValue.Count >= 13)
                {
                    var scalingMultiplier = paramNValue[12];
                    if (!string.IsNullOrWhiteSpace(scalingMultiplier))
                    {
                        // Despite the Uint helper name, the accepted range is 0 to 65535, and the
                        // same limit applies to the divisor, base and the four link fields.
                        var result = EdsConvert.ToEdsUint(scalingMultiplier, 0, 65535);
                        if (!result.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                        }
                        paramN.ScalingMultiplier = result.ReturnValue;
                    }
                }
                if (paramNValue.Count >= 14)
                {
                    var scalingDivisor = paramNValue[13];
                    if (!string.IsNullOrWhiteSpace(scalingDivisor))
                    {
                        var result = EdsConvert.ToEdsUint(scalingDivisor, 0, 65535);
                        if (!result.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                        }
                        paramN.ScalingDivider = result.ReturnValue;
                    }
                }
                if (paramNValue.Count >= 15)
                {
                    var scalingBase = paramNValue[14];
                    if (!string.IsNullOrWhiteSpace(scalingBase))
                    {
                        var result = EdsConvert.ToEdsUint(scalingBase, 0, 65535);
                        if (!result.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                        }
                        paramN.ScalingBase = result.ReturnValue;
                    }
                }
                if (paramNValue.Count >= 16)
                {
                    var scalingOffset = paramNValue[15];
                    if (!string.IsNullOrWhiteSpace(scalingOffset))
                    {
                        // The offset is the only signed scaling field and accepts the full 32-bit
                        // int range.
                        var result = EdsConvert.ToEdsDint(scalingOffset, int.MinValue, int.MaxValue);
                        if (!result.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                        }
                        paramN.ScalingOffset = result.ReturnValue;
                    }
                }
                if (paramNValue.Count >= 17)
                {
                    var multiplierLink = paramNValue[16];
                    if (!string.IsNullOrWhiteSpace(multiplierLink))
                    {
                        var result = EdsConvert.ToEdsUint(multiplierLink, 0, 65535);
                        if (!result.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                        }
                        paramN.MultiplierLink = result.ReturnValue;
                    }
                }
                if (paramNValue.Count >= 18)
                {
                    var divisorLink = paramNValue[17];
                    if (!string.IsNullOrWhiteSpace(divisorLink))
                    {
                        var result = EdsConvert.ToEdsUint(divisorLink, 0, 65535);
                        if (!result.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                        }
                        paramN.DivisorLink = result.ReturnValue;
                    }
                }
                if (paramNValue.Count >= 19)
                {
                    var baseLink = paramNValue[18];
                    if (!string.IsNullOrWhiteSpace(baseLink))
                    {
                        var result = EdsConvert.ToEdsUint(baseLink, 0, 65535);
                        if (!result.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                        }
                        paramN.BaseLink = result.ReturnValue;
                    }
                }
                if (paramNValue.Count >= 20)
                {
                    var offsetLink = paramNValue[19];
                    if (!string.IsNullOrWhiteSpace(offsetLink))
                    {
                        var result = EdsConvert.ToEdsUint(offsetLink, 0, 65535);
                        if (!result.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                        }
                        paramN.OffsetLink = result.ReturnValue;
                    }
                }
                if (paramNValue.Count >= 21)
                {
                    var decimalPrecision = paramNValue[20];
                    if (!string.IsNullOrWhiteSpace(decimalPrecision))
                    {
                        // Decimal precision is limited to a byte, 0 to 255.
                        var result = EdsConvert.ToEdsUsint(decimalPrecision, 0, 255);
                        if (!result.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                        }
                        paramN.DecimalPrecision = result.ReturnValue;
                    }
                }
                // The three international text fields are stored as raw field text without
                // ToEdsString conversion, and blank values are assigned too.
                if (paramNValue.Count >= 22)
                {
                    var internationalParameterName = paramNValue[21];
                    paramN.InternationalParameterName = internationalParameterName;
                }
                if (paramNValue.Count >= 23)
                {
                    var internationalEngineeringUnits = paramNValue[22];
                    paramN.InternationalEngineeringUnits = internationalEngineeringUnits;
                }
                if (paramNValue.Count >= 24)
                {
                    var internationalHelpString = paramNValue[23];
                    paramN.InternationalHelpString = internationalHelpString;
                }
                // The companion enum entry must use exactly the same number; Contains is an exact
                // match against the section's entry names.
                key = $"ProxiedEnum{paramNum}";
                if (entrys.Contains(key))
                {
                    paramNValue = EdsConvert.GetFieldList(edsFile.ReadString(section, key, string.Empty));
                    // Enum entries are number and text pairs, so the count must be even and at
                    // least 2. For example, "0","Off","1","On" gives two items, {0, Off} and {1,
                    // On}.
                    if (paramNValue.Count < 2)
                    {
                        return MyResult<Params>.Failure($"[{section}] - {key} - This required field size is less than 2.");
                    }
                    if (paramNValue.Count % 2 != 0)
                    {
                        return MyResult<Params>.Failure($"[{section}] - {key} - The field size doesn't match.");
                    }
                    var enumN = new EnumN();
                    for (int i = 0; i < paramNValue.Count; i += 2)
                    {
                        var number = paramNValue[i];
                        var content = paramNValue[i + 1];
                        var pi = new Obledex.PLC.DescriptionFile.Structure.EDS.Enum();
                        // Enum numbers must fit in a byte (0 to 255), and the text goes through
                        // the same string conversion as the parameter name.
                        var pNumber = EdsConvert.ToEdsUsint(number, 0, 255);
                        if (!pNumber.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {pNumber.ErrorMessage}");
                        }
                        pi.Number = pNumber.ReturnValue;
                        pString = EdsConvert.ToEdsString(content);
                        if (!pString.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {pString.ErrorMessage}");
                        }
                        pi.Content = pString.ReturnValue;
                        enumN.EunmList.Add(pi);
                    }
                    paramN.EnumN = enumN;
                }
                // The fixed companion has the same pair layout and rules as the enum one, but each
                // pair is a bit number and a boolean.
                key = $"ProxiedFixed{paramNum}";
                if (entrys.Contains(key))
                {
                    paramNValue = EdsConvert.GetFieldList(edsFile.ReadString(section, key, string.Empty));
                    if (paramNValue.Count < 2)
                    {
                        return MyResult<Params>.Failure($"[{section}] - {key} - This required field size is less than 2.");
                    }
                    if (paramNValue.Count % 2 != 0)
                    {
                        return MyResult<Params>.Failure($"[{section}] - {key} - The field size doesn't match.");
                    }
                    var fixedN = new FixedN();
                    for (int i = 0; i < paramNValue.Count; i += 2)
                    {
                        var bitNumber = paramNValue[i];
                        var value = paramNValue[i + 1];
                        var pi = new Obledex.PLC.DescriptionFile.Structure.EDS.Fixed();
                        // Bit numbers are range-checked only against a byte, 0 to 255, and not
                        // against the size of the data type.
                        var pBit = EdsConvert.ToEdsUsint(bitNumber, 0, 255);
                        if (!pBit.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {pBit.ErrorMessage}");
                        }
                        pi.BitNumber = pBit.ReturnValue;
                        // The second field of each pair must convert through ToEdsBool, and a
                        // value it rejects fails the whole parameter.
                        var pbool = EdsConvert.ToEdsBool(value);
                        if (!pbool.Result)
                        {
                            return MyResult<Params>.Failure($"[{section}] - {key} - {pbool.ErrorMessage}");
                        }
                        pi.Value = pbool.ReturnValue;
                        fixedN.FixedList.Add(pi);
                    }
                    paramN.FixedN = fixedN;
                }
                // A parameter is appended only after its own fields and both companions convert.
                // Parameters appended earlier stay in the caller's list even if a later one fails.
                parameterList.Add(paramN);
            }
            // The result carries no Params value; the caller reads the parsed parameters from
            // parameterList.
            return MyResult<Params>.OK(null);
        }

        /// <summary>
        /// 取得Capacity字串
        /// </summary>
        private MyResult<Capacity> GetCapacity()
        {
            // _edsIni holds the outcome of an earlier load of the EDS file. If that load failed,
            // its error message is passed on unchanged.
            if (!_edsIni.Result)
            {
                return MyResult<Capacity>.Failure(_edsIni.ErrorMessage);
            }
            var edsFile = _edsIni.ReturnValue;
            var section = "Capacity";
            var allKeys = edsFile.GetAllKeys(section);
            // A Capacity section with no keys, or no such section, gives a successful null rather
            // than an empty Capacity, so callers must handle null.
            if (!allKeys.Any())
            {
                return MyResult<Capacity>.OK(null);
            }
            // TSpec keys are picked the same way as proxied parameters: "TSpec2" yields number 2,
            // and specs keep the order the keys appear in.
            var keyList = allKeys.Where(x => { var ma = Regex.Match(x, "^TSpec([\\d]+)"); return ma.Success && ma.Groups.Count == 2; }).Select(y => Regex.Match(y, "^TSpec([\\d]+)").Groups[1].Value).ToList();
            var capacity = new Capacity();
            string key = null;
            var tspecList = new List<TSpecN>();
            foreach (var item in keyList)
            {
                var specNum = uint.Parse(item);
                key = $"TSpec{specNum}";
                var specNValue = EdsConvert.GetFieldList(edsFile.ReadString(section, key, string.Empty));
                // Each TSpec needs three fields, in order: direction, connection size and packets
                // per second.
                if (specNValue.Count < 3)
                {
                    return MyResult<Capacity>.Failure($"[{section}] - {key} - This required field size is less than 3.");
                }
                // The first field is converted to a traffic direction value by ToTrafficSpecTxRx;
                // any text it rejects fails the section.
                var ptxRx = EdsConvert.ToTrafficSpecTxRx(specNValue[0]);
                if (!ptxRx.Result)
                {
                    return MyResult<Capacity>.Failure($"[{section}] - {key} - {ptxRx.ErrorMessage}");
                }
                var tspecN = new TSpecN(specNum) { TxRx = ptxRx.ReturnValue };
                // Connection size is limited to 0 to 65535. Packets per second may use the full
                // unsigned 32-bit range.
                var p = EdsConvert.ToEdsUint(specNValue[1], 0, 65535);
                if (!p.Result)
                {
                    return MyResult<Capacity>.Failure($"[{section}] - {key} - {p.ErrorMessage}");
                }
                tspecN.ConnSize = p.ReturnValue;
                var pd = EdsConvert.ToEdsUdint(specNValue[2], 0, uint.MaxValue);
                if (!pd.Result)
                {
                    return MyResult<Capacity>.Failure($"[{section}] - {key} - {pd.ErrorMessage}");
                }
                tspecN.PacketsPerSecond = pd.ReturnValue;
                tspecList.Add(tspecN);
            }
            // The list is assigned even when it is empty. A section that holds only
            // MaxIOConnections gives a Capacity with an empty TrafficSpecList, not a null one.
            capacity.TrafficSpecList = tspecList;
            // The remaining keys are all optional. An absent key leaves its property at its
            // initial value, but a key that is present and fails to convert fails the section.
            key = "ConnOverhead";
            if (allKeys.Contains(key))
            {
                // Connection overhead is a float and may take any finite value in the float range.
                var result = EdsConvert.ToEdsReal(edsFile.ReadString(section, key, string.Empty), float.MinValue, float.MaxValue);
                if (!result.Result)
                {
                    return MyResult<Capacity>.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                }
                capacity.ConnOverhead = result.ReturnValue;
            }
            key = "MaxCIPConnections";
            if (allKeys.Contains(key))
            {
                // Every Max connection, producer and consumer count below is held to 0 to 65535
                // through the same conversion.
                var result = EdsConvert.ToEdsUint(edsFile.ReadString(section, key, string.Empty), 0, 65535);
                if (!result.Result)
                {
                    return MyResult<Capacity>.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                }
                capacity.MaxCIPConnections = result.ReturnValue;
            }
            key = "MaxIOConnections";
            if (allKeys.Contains(key))
            {
                var result = EdsConvert.ToEdsUint(edsFile.ReadString(section, key, string.Empty), 0, 65535);
                if (!result.Result)
                {
                    return MyResult<Capacity>.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                }
                capacity.MaxIOConnections = result.ReturnValue;
            }
            key = "MaxMsgConnections";
            if (allKeys.Contains(key))
            {
                var result = EdsConvert.ToEdsUint(edsFile.ReadString(section, key, string.Empty), 0, 65535);
                if (!result.Result)
                {
                    return MyResult<Capacity>.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                }
                capacity.MaxMsgConnections = result.ReturnValue;
            }
            key = "MaxIOProducers";
            if (allKeys.Contains(key))
            {
                var result = EdsConvert.ToEdsUint(edsFile.ReadString(section, key, string.Empty), 0, 65535);
                if (!result.Result)
                {
                    return MyResult<Capacity>.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                }
                capacity.MaxIOProducers = result.ReturnValue;
            }
            key = "MaxIOConsumers";
            if (allKeys.Contains(key))
            {
                var result = EdsConvert.ToEdsUint(edsFile.ReadString(section, key, string.Empty), 0, 65535);
                if (!result.Result)
                {
                    return MyResult<Capacity>.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                }
                capacity.MaxIOConsumers = result.ReturnValue;
            }
            key = "MaxIOProduceConsume";
            if (allKeys.Contains(key))
            {
                var result = EdsConvert.ToEdsUint(edsFile.ReadString(section, key, string.Empty), 0, 65535);
                if (!result.Result)
                {
                    return MyResult<Capacity>.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                }
                capacity.MaxIOProduceConsume = result.ReturnValue;
            }
            key = "MaxIOMcastProducers";
            if (allKeys.Contains(key))
            {
                var result = EdsConvert.ToEdsUint(edsFile.ReadString(section, key, string.Empty), 0, 65535);
                if (!result.Result)
                {
                    return MyResult<Capacity>.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                }
                capacity.MaxIOMcastProducers = result.ReturnValue;
            }
            key = "MaxIOMcastConsumers";
            if (allKeys.Contains(key))
            {
                var result = EdsConvert.ToEdsUint(edsFile.ReadString(section, key, string.Empty), 0, 65535);
                if (!result.Result)
                {
                    return MyResult<Capacity>.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                }
                capacity.MaxIOMcastConsumers = result.ReturnValue;
            }
            key = "MaxConsumersPerMcast";
            if (allKeys.Contains(key))
            {
                var result = EdsConvert.ToEdsUint(edsFile.ReadString(section, key, string.Empty), 0, 65535);
                if (!result.Result)
                {
                    return MyResult<Capacity>.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                }
                capacity.MaxConsumersPerMcast = result.ReturnValue;
            }
            // Reached only when every TSpec and every optional key that is present has converted.
            return MyResult<Capacity>.OK(capacity);
        }
        #endregion private method
    }
}
