/*
 * Builds the Assembly part of an EDS model from the already-parsed ini data in `_edsIni`, so that
 * data must be loaded before `GetAssembly` runs. It makes two passes over the Assembly section.
 * The first pass sorts every key by its prefix and takes the digits in the key as the entry
 * number. It creates an empty placeholder entry in one of four lists and rejects a number that is
 * repeated within the same kind. The second pass reads each entry's value and parses it with a
 * per-kind helper. Each helper gets the finished lists, so it can see every entry in the section,
 * including ones that come later in key order.
 */
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.IO;
using Obledex.PLC.DescriptionFile.Structure.EDS;
using Obledex.PLC.Define;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Obledex.PLC.DescriptionFile.Parser
{
    public sealed partial class EdsParserNew
    {
        /// <summary>
        /// Returns Failure when the ini load failed, when a number cannot be parsed or is repeated,
        /// or when any entry's helper fails. Each message names the section and key. Returns OK
        /// with a null value when the section has no keys. Otherwise it returns an Assembly whose
        /// four lists are set only when they are non-empty.
        /// </summary>
        private MyResult<Assembly> GetAssembly(Params edsInfoParams)
        {
            // The ini load result is checked first, so its error message reaches the caller
            // unchanged.
            if (!_edsIni.Result) return MyResult<Assembly>.Failure(_edsIni.ErrorMessage);

            var returnValue = new Assembly();
            var ini = _edsIni.ReturnValue;

            // Assembly
            var mySection = $"{EDS.SECTION.ASSEMBLY}";
            IList<string> allKeys = ini.GetAllKeys(mySection);

            // An absent or empty Assembly section is not an error. The caller gets a successful
            // result whose value is null and must handle that case.
            if (!allKeys.Any()) return MyResult<Assembly>.OK(null);

            // Fills the shared class-level fields, such as Revision, into returnValue before the
            // numbered entries are scanned. On failure that result is returned as it is, with no
            // section prefix added.
            MyResult<Assembly> parserCommonResult = this.GetCommonObjectClassEntry(ini, returnValue, mySection, allKeys);
            if (!parserCommonResult.Result) return parserCommonResult;

            //=0x00 : ODVA volume 1(EDS volatile)
            //=0x01 : EtherNet / IP volume 1(EDS non-volatile)
            //=0x02 : ODVA volume 1(23 / Dec / 2005) and EtherNet / IP volume 1 (periodical) including XML extensions
            if (returnValue.Revision == null) returnValue.Revision = 2;

            // These four lists are the shared state of the method. The first pass fills them with
            // numbered placeholders, and the second pass parses the entries into them. The same
            // list instances end up on the returned Assembly.
            var assemList = new List<AssemNBase>();
            var variantList = new List<VariantNBase>();
            var bitStringVariantList = new List<BitStringVariantN>();
            var arrayList = new List<ArrayN>();
            foreach (var key in allKeys)
            {
                // Keys with any other prefix are skipped silently. The else-if chain below tests
                // the prefixes in a fixed order, so a key that matches more than one prefix takes
                // the first branch that matches.
                if (key.StartsWith(EDS.KEY.ASSEM)
                    || key.StartsWith(EDS.KEY.ASSEMEXA)
                    || key.StartsWith(EDS.KEY.PROXYASSEM)
                    || key.StartsWith(EDS.KEY.PROXYASSEMEXA)
                    || key.StartsWith(EDS.KEY.PROXIEDASSEM)
                    || key.StartsWith(EDS.KEY.PROXIEDASSEMEXA)
                    || key.StartsWith(EDS.KEY.VARIANT)
                    || key.StartsWith(EDS.KEY.VARIANTEXA)
                    || key.StartsWith(EDS.KEY.BITSTRINGVARIANT)
                    || key.StartsWith(EDS.KEY.ARRAY))
                {
                    // Every non-digit character is removed, and what is left is parsed as a uint.
                    // A key ending in "12" gives 12. The range passed is 1 to uint.MaxValue, so 0
                    // lies outside it. A failed parse stops the whole method.
                    MyResult<uint> uresult = EdsConvert.ToEdsUdint(Regex.Replace(key, @"[^0-9]", string.Empty), uint.MinValue + 1, uint.MaxValue);
                    if (!uresult.Result) return MyResult<Assembly>.Failure($"[{mySection}] - {key} - {uresult.ErrorMessage}");
                    uint number = uresult.ReturnValue;

                    #region Assembly配備全貌

                    if (key.StartsWith(EDS.KEY.ASSEM))
                    {
                        // The duplicate check looks at both the plain and the Exa entries of this
                        // kind. Because of that, one number cannot be used by both forms, for
                        // example both a plain and an Exa assembly numbered 5.
                        if (assemList.FirstOrDefault(x => x is AssemN && x.Number == number) != null)
                        {
                            return MyResult<Assembly>.Failure($"[{mySection}] - {key} - {EDS.KEY.ASSEM}{number} already exists. {number} is repeated.");
                        }
                        if (assemList.FirstOrDefault(x => x is AssemExaN && x.Number == number) != null)
                        {
                            return MyResult<Assembly>.Failure($"[{mySection}] - {key} - {EDS.KEY.ASSEMEXA}{number} already exists. {number} is repeated.");
                        }

                        // The Exa test is nested inside the plain-prefix branch, so it is reached
                        // only for keys that also start with the plain prefix. It decides which of
                        // the two placeholder types is created.
                        if (key.StartsWith(EDS.KEY.ASSEMEXA))
                        {
                            var assembiNEntry = new AssemExaN(number);
                            assemList.Add(assembiNEntry);
                        }
                        else
                        {
                            var assembiNEntry = new AssemN(number);
                            assemList.Add(assembiNEntry);
                        }
                    }
                    else if (key.StartsWith(EDS.KEY.PROXYASSEM))
                    {
                        // Same rule as for plain assemblies: a proxy number may appear only once
                        // across the plain and Exa proxy forms.
                        if (assemList.FirstOrDefault(x => x is ProxyAssemN && x.Number == number) != null)
                        {
                            return MyResult<Assembly>.Failure($"[{mySection}] - {key} - {EDS.KEY.PROXYASSEM}{number} already exists. {number} is repeated.");
                        }
                        if (assemList.FirstOrDefault(x => x is ProxyAssemExaN && x.Number == number) != null)
                        {
                            return MyResult<Assembly>.Failure($"[{mySection}] - {key} - {EDS.KEY.PROXYASSEMEXA}{number} already exists. {number} is repeated.");
                        }

                        if (key.StartsWith(EDS.KEY.PROXYASSEMEXA))
                        {
                            var assembiNEntry = new ProxyAssemExaN(number);
                            assemList.Add(assembiNEntry);
                        }
                        else
                        {
                            var assembiNEntry = new ProxyAssemN(number);
                            assemList.Add(assembiNEntry);
                        }
                    }
                    else if (key.StartsWith(EDS.KEY.PROXIEDASSEM))
                    {
                        // Same rule for proxied assemblies: a number is checked against both the
                        // plain and the Exa proxied entries.
                        if (assemList.FirstOrDefault(x => x is ProxiedAssemN && x.Number == number) != null)
                        {
                            return MyResult<Assembly>.Failure($"[{mySection}] - {key} - {EDS.KEY.PROXIEDASSEM}{number} already exists. {number} is repeated.");
                        }
                        if (assemList.FirstOrDefault(x => x is ProxiedAssemExaN && x.Number == number) != null)
                        {
                            return MyResult<Assembly>.Failure($"[{mySection}] - {key} - {EDS.KEY.PROXIEDASSEMEXA}{number} already exists. {number} is repeated.");
                        }

                        if (key.StartsWith(EDS.KEY.PROXIEDASSEMEXA))
                        {
                            var assembiNEntry = new ProxiedAssemExaN(number);
                            assemList.Add(assembiNEntry);
                        }
                        else
                        {
                            var assembiNEntry = new ProxiedAssemN(number);
                            assemList.Add(assembiNEntry);
                        }
                    }
                    #endregion Assembly配備全貌

                    #region Assembly選擇整列

                    else if (key.StartsWith(EDS.KEY.VARIANT))
                    {
                        // Variant numbers are shared between VariantN and VariantExaN, so a number
                        // used by either form is rejected the second time.
                        if (variantList.FirstOrDefault(x => x is VariantN && x.Number == number) != null)
                        {
                            return MyResult<Assembly>.Failure($"[{mySection}] - {key} - {EDS.KEY.VARIANT}{number} already exists. {number} is repeated.");
                        }
                        if (variantList.FirstOrDefault(x => x is VariantExaN && x.Number == number) != null)
                        {
                            return MyResult<Assembly>.Failure($"[{mySection}] - {key} - {EDS.KEY.VARIANTEXA}{number} already exists. {number} is repeated.");
                        }

                        if (key.StartsWith(EDS.KEY.VARIANTEXA))
                        {
                            var variantNEntry = new VariantExaN(number);
                            variantList.Add(variantNEntry);
                        }
                        else
                        {
                            var variantNEntry = new VariantN(number);
                            variantList.Add(variantNEntry);
                        }
                    }
                    #endregion Assembly選擇整列

                    #region Assembly位元對應傳遞
                    else if (key.StartsWith(EDS.KEY.BITSTRINGVARIANT))
                    {
                        // Bit string variants have a single form, so the check compares only the
                        // number.
                        if (bitStringVariantList.FirstOrDefault(x => x.Number == number) != null)
                        {
                            return MyResult<Assembly>.Failure($"[{mySection}] - {key} - {EDS.KEY.BITSTRINGVARIANT}{number} already exists. {number} is repeated.");
                        }

                        var bitStringVariantNEntry = new BitStringVariantN(number);
                        bitStringVariantList.Add(bitStringVariantNEntry);
                    }
                    #endregion Assembly位元對應傳遞

                    #region Assembly 多維度元素對應
                    else
                    {
                        // Only the ARRAY prefix is left in the filter above, so every key that
                        // reaches this else branch is an array entry.
                        if (arrayList.FirstOrDefault(x => x.Number == number) != null)
                        {
                            return MyResult<Assembly>.Failure($"[{mySection}] - {key} - {EDS.KEY.ARRAY}{number} already exists. {number} is repeated.");
                        }

                        var arrayNEntry = new ArrayN(number);
                        arrayList.Add(arrayNEntry);
                    }
                    #endregion Assembly 多維度元素對應
                }
            }

            #region Assembly配備全貌 Entry 讀取
            // The second pass starts only after every key has been collected. Any entry can
            // therefore be checked against placeholders that were declared after it in the file.
            foreach (var assemNBase_Assem in assemList)
            {
                // Only one of key and iniValue is assigned on each path, which is why they are
                // declared here without values.
                string key; string iniValue;
                // Plain forms are parsed with only the assembly list. The Exa forms in the else
                // branch also receive the variant, bit string variant and array lists.
                if (assemNBase_Assem is AssemN || assemNBase_Assem is ProxyAssemN || assemNBase_Assem is ProxiedAssemN)
                {
                    if (assemNBase_Assem is AssemN)
                    {
                        key = $"{EDS.KEY.ASSEM}{assemNBase_Assem.Number}";
                    }
                    else if (assemNBase_Assem is ProxyAssemN)
                    {
                        key = $"{EDS.KEY.PROXYASSEM}{assemNBase_Assem.Number}";
                    }
                    else
                    {
                        key = $"{EDS.KEY.PROXIEDASSEM}{assemNBase_Assem.Number}";
                    }
                    // The key is rebuilt from the prefix and the parsed number rather than taken
                    // from the original text. When the key is not found, ReadString returns the
                    // empty-string default.
                    iniValue = ini.ReadString(mySection, key, string.Empty);
                    // The placeholder object itself is passed in, and only the success flag is
                    // used afterward. The returned entry is not copied back, unlike the variant,
                    // bit string and array results below.
                    MyResult<AssemNBase> assemblyResult = GetAssemblyAssemNEntry(assemNBase_Assem, iniValue, edsInfoParams, assemList);
                    if (!assemblyResult.Result) return MyResult<Assembly>.Failure($"[{mySection}] - {key} - {assemblyResult.ErrorMessage}");
                }
                else
                {
                    if (assemNBase_Assem is AssemExaN)
                    {
                        key = $"{EDS.KEY.ASSEMEXA}{assemNBase_Assem.Number}";
                    }
                    else if (assemNBase_Assem is ProxyAssemExaN)
                    {
                        key = $"{EDS.KEY.PROXYASSEMEXA}{assemNBase_Assem.Number}";
                    }
                    else
                    {
                        key = $"{EDS.KEY.PROXIEDASSEMEXA}{assemNBase_Assem.Number}";
                    }
                    var iniValue2 = ini.ReadString(mySection, key, string.Empty);
                    // Every entry that is not one of the three plain types is cast to
                    // AssemExaNBase here, then passed together with all four lists.
                    MyResult<AssemExaNBase> assemblyExaResult = GetAssemblyAssemExaNEntry(assemNBase_Assem as AssemExaNBase, iniValue2, edsInfoParams 
                        , assemList, variantList
                        , bitStringVariantList
                        , arrayList);
                    if (!assemblyExaResult.Result) return MyResult<Assembly>.Failure($"[{mySection}] - {key} - {assemblyExaResult.ErrorMessage}");
                }
            }
            #endregion Assembly配備全貌 Entry 讀取

            #region Assembly選擇整列 Entry 讀取
            // Variant helpers take the number and not the placeholder. Each parsed field is
            // therefore copied onto the existing list element, which keeps the object references
            // that other entries may already hold.
            foreach (var variantNBase in variantList)
            {
                // The plain and Exa branches below copy the same set of fields. They differ only
                // in the cast type and the helper called, and the Exa helper also receives the
                // array list.
                if (variantNBase is VariantN)
                {
                    uint number = variantNBase.Number;
                    var key = $"{EDS.KEY.VARIANT}{number.ToString()}";
                    var iniValue = ini.ReadString(mySection, key, string.Empty);

                    MyResult<VariantN> variantNResult = GetAssemblyVariantNEntry(number, iniValue, edsInfoParams
                        , assemList
                        );
                    if (!variantNResult.Result) return MyResult<Assembly>.Failure($"[{mySection}] - {key} - {variantNResult.ErrorMessage}");

                    ((VariantN)variantNBase).Name = variantNResult.ReturnValue.Name;
                    variantNBase.HelpString = variantNResult.ReturnValue.HelpString;
                    ((VariantN)variantNBase).SwitchSelectorField = variantNResult.ReturnValue.SwitchSelectorField;
                    ((VariantN)variantNBase).SwitchSelector = variantNResult.ReturnValue.SwitchSelector;
                    variantNBase.HaveBitOffset = variantNResult.ReturnValue.HaveBitOffset;
                    // BitOffset and BitOffsetNumber are copied only when HaveBitOffset is true.
                    // Otherwise the placeholder keeps its own default values for these fields.
                    if (variantNBase.HaveBitOffset)
                    {
                        variantNBase.BitOffset = variantNResult.ReturnValue.BitOffset;
                        ((VariantN)variantNBase).BitOffsetNumber = variantNResult.ReturnValue.BitOffsetNumber;
                    }

                    // The first and second selections are stored as separate fields. Any further
                    // selections arrive together as SubsequentSelectionList.
                    variantNBase.FirstSelectionValue = variantNResult.ReturnValue.FirstSelectionValue;
                    ((VariantN)variantNBase).FirstSelectionEntry = variantNResult.ReturnValue.FirstSelectionEntry;
                    variantNBase.SecondSelectionValue = variantNResult.ReturnValue.SecondSelectionValue;
                    ((VariantN)variantNBase).SecondSelectionEntry = variantNResult.ReturnValue.SecondSelectionEntry;
                    ((VariantN)variantNBase).SubsequentSelectionList = variantNResult.ReturnValue.SubsequentSelectionList;
                }
                else
                {
                    // The number is read through a VariantExaN cast, and the key uses the
                    // VARIANTEXA prefix to match how this entry was recognized in the first pass.
                    uint number = ((VariantExaN)variantNBase).Number;
                    var key = $"{EDS.KEY.VARIANTEXA}{number.ToString()}";
                    var iniValue = ini.ReadString(mySection, key, string.Empty);

                    MyResult<VariantExaN> variantExaNResult = GetAssemblyVariantExaNEntry(number, iniValue, edsInfoParams
                        , assemList
                        , arrayList
                        );
                    if (!variantExaNResult.Result) return MyResult<Assembly>.Failure($"[{mySection}] - {key} - {variantExaNResult.ErrorMessage}");

                    ((VariantExaN)variantNBase).Name = variantExaNResult.ReturnValue.Name;
                    variantNBase.HelpString = variantExaNResult.ReturnValue.HelpString;
                    ((VariantExaN)variantNBase).SwitchSelectorField = variantExaNResult.ReturnValue.SwitchSelectorField;
                    ((VariantExaN)variantNBase).SwitchSelector = variantExaNResult.ReturnValue.SwitchSelector;
                    variantNBase.HaveBitOffset = variantExaNResult.ReturnValue.HaveBitOffset;
                    // As in the plain branch, the bit offset fields are copied only when the
                    // parsed result reports that it has one.
                    if (variantNBase.HaveBitOffset)
                    {
                        variantNBase.BitOffset = variantExaNResult.ReturnValue.BitOffset;
                        ((VariantExaN)variantNBase).BitOffsetNumber = variantExaNResult.ReturnValue.BitOffsetNumber;
                    }

                    variantNBase.FirstSelectionValue = variantExaNResult.ReturnValue.FirstSelectionValue;
                    ((VariantExaN)variantNBase).FirstSelectionEntry = variantExaNResult.ReturnValue.FirstSelectionEntry;
                    variantNBase.SecondSelectionValue = variantExaNResult.ReturnValue.SecondSelectionValue;
                    ((VariantExaN)variantNBase).SecondSelectionEntry = variantExaNResult.ReturnValue.SecondSelectionEntry;
                    ((VariantExaN)variantNBase).SubsequentSelectionList = variantExaNResult.ReturnValue.SubsequentSelectionList;
                }
            }
            #endregion Assembly選擇整列 Entry 讀取

            #region Assembly位元對應傳遞 Entry 讀取
            // Bit string variants are parsed with the assembly and array lists. Name, help string,
            // selector and bit selections are copied onto the placeholder.
            foreach (var bitStringVariantN in bitStringVariantList)
            {
                uint number = bitStringVariantN.Number;
                var key = $"{EDS.KEY.BITSTRINGVARIANT}{number.ToString()}";
                var iniValue = ini.ReadString(mySection, key, string.Empty);

                // Bit string variants are parsed after all assembly and variant entries have been
                // handled, but before any array entry has been parsed.
                MyResult<BitStringVariantN> bitStringVariantNResult = GetAssemblyBitStringVariantNEntry(number, iniValue, edsInfoParams
                        , assemList
                        , arrayList
                        );
                if (!bitStringVariantNResult.Result) return MyResult<Assembly>.Failure($"[{mySection}] - {key} - {bitStringVariantNResult.ErrorMessage}");

                bitStringVariantN.Name = bitStringVariantNResult.ReturnValue.Name;
                bitStringVariantN.HelpString = bitStringVariantNResult.ReturnValue.HelpString;
                bitStringVariantN.BitSwitchSelector = bitStringVariantNResult.ReturnValue.BitSwitchSelector;
                bitStringVariantN.BitSwitchSelectorField = bitStringVariantNResult.ReturnValue.BitSwitchSelectorField;
                bitStringVariantN.BitSelectionList = bitStringVariantNResult.ReturnValue.BitSelectionList;
            }
            #endregion Assembly位元對應傳遞 Entry 讀取

            #region Assembly 多維度元素對應
            // Arrays are parsed last and receive the assembly, variant and bit string variant
            // lists. The example comment below shows the shape of a single entry value.
            foreach (var arrayN in arrayList)
            {
                uint number = arrayN.Number;
                var key = $"{EDS.KEY.ARRAY}{number.ToString()}";
                var iniValue = ini.ReadString(mySection, key, string.Empty);

                //Size = 12, $ PLC MODULES
                //Name = Quick Display(Output),
                //InputPath = "16" 0x10 0x04 0x24 0x64 0x2C 0x01,   
                //Path = "11" 0x20 0x9F 0x24 0x00 0x30 0x10 0x30 0x11,
                //Descriptor = 0x10,HelpString = "", BaseTypeCode = 0x25, ArrayElementType = 0x19B0, NumberOfDimensions = 1,
                //NumberOfDimElms1 = 2, NumberOfDimElms2 = 2 $ Row 1 of Graphic Row 2(Status LEDs) 

                MyResult<ArrayN> arrayNResult = GetAssemblyArrayNEntry(number, iniValue, edsInfoParams
                        , assemList
                        , variantList
                        , bitStringVariantList
                        );
                if (!arrayNResult.Result) return MyResult<Assembly>.Failure($"[{mySection}] - {key} - {arrayNResult.ErrorMessage}");

                arrayN.Name = arrayNResult.ReturnValue.Name;
                arrayN.Path = arrayNResult.ReturnValue.Path;
                arrayN.Descriptor = arrayNResult.ReturnValue.Descriptor;
                arrayN.HelpString = arrayNResult.ReturnValue.HelpString;
                arrayN.ArrayElementSize = arrayNResult.ReturnValue.ArrayElementSize;
                arrayN.ArrayElementType = arrayNResult.ReturnValue.ArrayElementType;
                arrayN.ArrayElementTypeField = arrayNResult.ReturnValue.ArrayElementTypeField;
                arrayN.NumberOfDimensions = arrayNResult.ReturnValue.NumberOfDimensions;
                arrayN.NumberOfDimensionElementsList = arrayNResult.ReturnValue.NumberOfDimensionElementsList;
            }
            #endregion Assembly 多維度元素對應

            // An empty list leaves the matching Assembly property unset instead of assigning an
            // empty collection, so a consumer can see which kinds were absent.
            if (assemList.Count != 0) returnValue.AssemList = assemList;
            if (variantList.Count != 0) returnValue.VariantList = variantList;
            if (bitStringVariantList.Count != 0) returnValue.BitStringVariantList = bitStringVariantList;
            if (arrayList.Count != 0) returnValue.ArrayList = arrayList;
            // Reached only when every entry of every kind has parsed successfully. Any single
            // failure returns earlier with no partial Assembly.
            return MyResult<Assembly>.OK(returnValue);
        }
    }
}
