/*
 * Parses one assembly-style EDS entry value, a comma-separated field list, into an AssemExaNBase
 * object that the caller creates and then reads back. The first four fields fill Name, Path, Size
 * and Descriptor. Fields five and six are passed over, and every field from the seventh on is read
 * as a size/reference pair that becomes one member. Each member reference is resolved against the
 * assembly, variant, bit-string variant and array lists and the parsed Params section, so the
 * caller must fill these before this method runs. A failure returns at once with a message naming
 * the 1-based field, and the object may already hold values set from earlier fields.
 */
using Obledex.PLC.Common.Utility;
using Obledex.PLC.DescriptionFile.Structure.EDS;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

using ProxyAssem = Obledex.PLC.DescriptionFile.Structure.EDS.ProxyAssemExaN;
using AssemMemberReference = Obledex.PLC.DescriptionFile.Structure.EDS.Assembly_AssemExa_MemberReference;
using Param = Obledex.PLC.DescriptionFile.Structure.EDS.ParamN;

namespace Obledex.PLC.DescriptionFile.Parser
{
    public sealed partial class EdsParserNew
    {
        #region Assembly

        #region GetAssemblyAssemExaNEntry
        /// <summary>
        /// Fills assemExaNBase in place and returns OK with a null value on success, so the caller
        /// keeps its own reference to the object rather than reading ReturnValue. The lists passed
        /// in are only searched here, never changed. allFields is the raw entry value, which
        /// EdsConvert.GetFieldList splits into positional fields.
        /// </summary>
        private MyResult<AssemExaNBase> GetAssemblyAssemExaNEntry(AssemExaNBase assemExaNBase,
            string allFields, Params edsInfoParams,
            List<AssemNBase> assemList,
            List<VariantNBase> variantList, List<BitStringVariantN> bitStringVariantList,
            List<ArrayN> arrayList)
        {
            // An empty or whitespace-only value counts as success and leaves every property of
            // assemExaNBase as it was, including MemberList.
            if (string.IsNullOrWhiteSpace(allFields))
            {
                return MyResult<AssemExaNBase>.OK(null);
            }

            // Positions in fieldList are the EDS field numbers minus one, which the member loop
            // below relies on when it starts at index 6.
            var fieldList = EdsConvert.GetFieldList(allFields);
            // index is 1-based so the case labels match the field numbers written into error
            // messages.
            uint index = 1;
            foreach (var field in fieldList)
            {
                // Only the first six fields are handled by this loop. Members from field seven on
                // are read afterwards by their position in fieldList, not through index.
                if (index > 6)
                {
                    break;
                }

                switch (index)
                {
                    case 1:
                        #region Name
                        // An empty name field is accepted as an empty string instead of being
                        // passed to ToEdsString. Path below uses the same pattern.
                        var result_name = string.IsNullOrWhiteSpace(field) ? MyResult<string>.OK(string.Empty) : EdsConvert.ToEdsString(field);
                        if (!result_name.Result)
                        {
                            return MyResult<AssemExaNBase>.Failure($"Field {index} - Name: {result_name.ErrorMessage}");
                        }
                        assemExaNBase.Name = result_name.ReturnValue;
                        break;
                    #endregion

                    case 2:
                        #region Path
                        var result_path = string.IsNullOrWhiteSpace(field) ? MyResult<string>.OK(string.Empty) : EdsConvert.ToEdsString(field);
                        if (!result_path.Result)
                        {
                            return MyResult<AssemExaNBase>.Failure($"Field {index} - Path: {result_path.ErrorMessage}");
                        }
                        assemExaNBase.Path = result_path.ReturnValue;
                        break;
                    #endregion

                    case 3:
                        #region Size
                        // A size given as a parameter reference such as "Param5" is resolved to
                        // that parameter's DataSize instead of being parsed as a number. The
                        // digits after "Param" form group 1, which gives the parameter number.
                        if (Regex.Match(field, @"^Param([\d]+)") is var m_size && m_size.Success && m_size.Groups.Count == 2)
                        {
                            // When edsInfoParams is null, the null-conditional yields null and the
                            // entry fails with the message below.
                            var paramMemberList = edsInfoParams?.ParameterList;
                            if (paramMemberList == null)
                            {
                                return MyResult<AssemExaNBase>.Failure("Not any Param entry.");
                            }

                            // The parameter number must fit an unsigned 32-bit value. A failure
                            // returns the converter's message as is, without a field prefix.
                            var idRes = EdsConvert.ToEdsUdint(m_size.Groups[1].Value, 0, uint.MaxValue);
                            if (!idRes.Result)
                            {
                                return MyResult<AssemExaNBase>.Failure(idRes.ErrorMessage);
                            }

                            var id = idRes.ReturnValue;

                            // Only entries of type Param match, so a ProxyParam or other entry
                            // with the same number is not taken.
                            var p = paramMemberList.FirstOrDefault(x => x is Param && x.Number == id);
                            if (p == null)
                            {
                                return MyResult<AssemExaNBase>.Failure("Cannot be referenced.");
                            }

                            assemExaNBase.Size = p.DataSize;
                        }
                        else
                        {
                            // A plain size must lie in 0..65535, and an empty field gives 0.
                            // Example: "24" sets Size to 24, while "70000" fails with the field 3
                            // message.
                            var result_size = string.IsNullOrWhiteSpace(field) ? MyResult<ushort>.OK(0) : EdsConvert.ToEdsUint(field, 0, 65535);
                            if (!result_size.Result)
                            {
                                return MyResult<AssemExaNBase>.Failure($"Field {index} - Size: {result_size.ErrorMessage}");
                            }
                            assemExaNBase.Size = result_size.ReturnValue;
                        }
                        break;
                    #endregion

                    case 4:
                        #region Descriptor
                        // For a proxy assembly the descriptor field may hold the module keyword
                        // that EdsConvert.IsModule recognises. In that case only
                        // IsModuleDescriptor is set, and Descriptor keeps its previous value.
                        if (assemExaNBase is ProxyAssem && EdsConvert.IsModule(field))
                        {
                            (assemExaNBase as ProxyAssem).IsModuleDescriptor = true;
                        }
                        else
                        {
                            // Otherwise the descriptor is read as a word in 0..65535, with an
                            // empty field giving 0.
                            var result_descriptor = string.IsNullOrWhiteSpace(field) ? MyResult<ushort>.OK(0) : EdsConvert.ToEdsWord(field, 0, 65535);
                            if (!result_descriptor.Result)
                            {
                                return MyResult<AssemExaNBase>.Failure($"Field {index} - Descriptor: {result_descriptor.ErrorMessage}");
                            }
                            assemExaNBase.Descriptor = result_descriptor.ReturnValue;
                        }
                        break;
                    #endregion

                    case 5: // Disable download/create instance (disable upload if Module is also set)
                    case 6: // Module
                        break;
                }

                // index advances only after a field is handled, so the break above stops the loop
                // after the sixth field.
                ++index;
            }

            #region MemberList
            // A proxy assembly whose seventh field (fieldList[6]) is the module member-list
            // keyword gets IsModuleMemberList set and no MemberList assignment. Any fields after
            // it are not read.
            if (assemExaNBase is ProxyAssem && fieldList.Count > 6 && EdsConvert.IsModuleMemberList(fieldList[6]))
            {
                (assemExaNBase as ProxyAssem).IsModuleMemberList = true;
            }
            else
            {
                var memberList = new List<AssemExaNBase.Member>();
                // Members are pairs starting at fieldList[6], so with six header fields the total
                // count must be even. Example: 8 fields give one member and 10 give two, while 9
                // fail here. Six or fewer fields skip the loop and store an empty member list.
                if (fieldList.Count > 6 && fieldList.Count % 2 == 1)
                {
                    return MyResult<AssemExaNBase>.Failure("The total number of fields is not even.");
                }

                // Each pass reads the size at i and the reference at i + 1. Error messages give
                // these as fields i + 1 and i + 2 in 1-based numbering.
                for (var i = 6; i < fieldList.Count; i += 2)
                {
                    var tmpSizeS = fieldList[i];
                    var tmpRefString = fieldList[i + 1];

                    var member = new AssemExaNBase.Member();

                    // An empty member size is stored as null, which is distinct from 0 and means
                    // no size was given.
                    if (string.IsNullOrWhiteSpace(tmpSizeS))
                    {
                        member.Size = null;
                    }
                    else
                    {
                        // A member size that is given must parse within 0..65535.
                        var result_size = EdsConvert.ToEdsUint(tmpSizeS, 0, 65535);
                        if (!result_size.Result)
                        {
                            return MyResult<AssemExaNBase>.Failure($"Field {i + 1} - Member Size ({tmpSizeS}): {result_size.ErrorMessage}");
                        }
                        member.Size = result_size.ReturnValue;
                    }

                    // A member may leave out its reference only if it has a size. It is then
                    // recorded with reference kind None and a null Reference.
                    if (string.IsNullOrWhiteSpace(tmpRefString))
                    {
                        if (!member.Size.HasValue)
                        {
                            return MyResult<AssemExaNBase>.Failure($"Field {i + 1} and Field {i + 2} can not both be empty.");
                        }

                        member.Reference = null;
                        member.ReferenceField = AssemMemberReference.None;
                    }
                    else
                    {
                        // used records whether a branch has already handled the reference, and
                        // each later branch checks it so only one kind is applied. The prefix
                        // tests are ordered so the longer prefix is tried first: "AssemExa" before
                        // "Assem", "ProxyAssemExa" before "ProxyAssem" and "VariantExa" before
                        // "Variant", since text matching the longer prefix also matches the
                        // shorter one.
                        var used = false;

                        #region AssemExa
                        if (!used && tmpRefString.StartsWith("AssemExa"))
                        {
                            // The pattern detects a bit suffix after a colon. Example: "AssemExa3
                            // : 7" matches, giving the name "AssemExa3" and SpecifyingBit 7.
                            // "AssemExa3" alone does not match and is looked up whole.
                            Regex reg_assemExa_name = new Regex(@"^AssemExa[0-9]+\s*:\s*[0-9]+$");
                            var have = reg_assemExa_name.IsMatch(tmpRefString);
                            // HaveSpecifyingBit is assigned in both outcomes, so it is false
                            // whenever no valid colon suffix is present.
                            member.HaveSpecifyingBit = have;

                            string assemExaName = String.Empty, bitIndex = String.Empty;

                            if (have)
                            {
                                // The regex has already guaranteed exactly one colon with digits
                                // on both sides, so the split gives the name at [0] and the bit
                                // index at [1].
                                string[] splited = tmpRefString.Split(':');
                                assemExaName = splited[0].Trim();
                                bitIndex = splited[1].Trim();
                                var ResGetBitIndex = EdsConvert.ToEdsUdint(bitIndex, 0, uint.MaxValue);
                                if (!ResGetBitIndex.Result)
                                {
                                    return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({tmpRefString}): {ResGetBitIndex.ErrorMessage}");
                                }
                                member.SpecifyingBit = ResGetBitIndex.ReturnValue;
                            }
                            else
                            {
                                // Without a valid bit suffix, the whole text goes to
                                // FindAssemEntry, which decides whether it names an existing
                                // entry.
                                assemExaName = tmpRefString;
                            }

                            // The lookup is limited to AssemExa entries in assemList. A failure
                            // there ends parsing of the whole entry, not just this member.
                            var ResGetAssem = FindAssemEntry(assemExaName, AssemType.AssemExa, assemList);
                            if (!ResGetAssem.Result)
                            {
                                return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({tmpRefString}): {ResGetAssem.ErrorMessage}");
                            }
                            member.ReferenceField = AssemMemberReference.AssemExa;
                            member.Reference = ResGetAssem.ReturnValue;
                            used = true;
                        }
                        #endregion

                        #region Assem
                        // This branch is reached only for text that starts with "Assem" but not
                        // "AssemExa". It uses the same name and bit-suffix handling, searching
                        // Assem entries.
                        if (!used && tmpRefString.StartsWith("Assem"))
                        {
                            Regex reg_assem_name = new Regex(@"^Assem[0-9]+\s*:\s*[0-9]+$");
                            var have = reg_assem_name.IsMatch(tmpRefString);
                            member.HaveSpecifyingBit = have;

                            string assemName = String.Empty, bitIndex = String.Empty;

                            if (have)
                            {
                                string[] splited = tmpRefString.Split(':');
                                assemName = splited[0].Trim();
                                bitIndex = splited[1].Trim();
                                var ResGetBitIndex = EdsConvert.ToEdsUdint(bitIndex, 0, uint.MaxValue);
                                if (!ResGetBitIndex.Result)
                                {
                                    return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({tmpRefString}): {ResGetBitIndex.ErrorMessage}");
                                }
                                member.SpecifyingBit = ResGetBitIndex.ReturnValue;
                            }
                            else
                            {
                                assemName = tmpRefString;
                            }

                            var ResGetAssem = FindAssemEntry(assemName, AssemType.Assem, assemList);
                            if (!ResGetAssem.Result)
                            {
                                return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({tmpRefString}): {ResGetAssem.ErrorMessage}");
                            }
                            member.ReferenceField = AssemMemberReference.Assem;
                            member.Reference = ResGetAssem.ReturnValue;
                            used = true;
                        }
                        #endregion

                        #region ProxyAssemExa
                        // Same name and bit-suffix handling, resolving against ProxyAssemExa
                        // entries in assemList.
                        if (!used && tmpRefString.StartsWith("ProxyAssemExa"))
                        {
                            Regex reg_assem_name = new Regex(@"^ProxyAssemExa[0-9]+\s*:\s*[0-9]+$");
                            var have = reg_assem_name.IsMatch(tmpRefString);
                            member.HaveSpecifyingBit = have;

                            string assemName = String.Empty, bitIndex = String.Empty;

                            if (have)
                            {
                                string[] splited = tmpRefString.Split(':');
                                assemName = splited[0].Trim();
                                bitIndex = splited[1].Trim();
                                var ResGetBitIndex = EdsConvert.ToEdsUdint(bitIndex, 0, uint.MaxValue);
                                if (!ResGetBitIndex.Result)
                                {
                                    return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({tmpRefString}): {ResGetBitIndex.ErrorMessage}");
                                }
                                member.SpecifyingBit = ResGetBitIndex.ReturnValue;
                            }
                            else
                            {
                                assemName = tmpRefString;
                            }

                            var ResGetAssem = FindAssemEntry(assemName, AssemType.ProxyAssemExa, assemList);
                            if (!ResGetAssem.Result)
                            {
                                return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({tmpRefString}): {ResGetAssem.ErrorMessage}");
                            }
                            member.ReferenceField = AssemMemberReference.ProxyAssemExa;
                            member.Reference = ResGetAssem.ReturnValue;
                            used = true;
                        }
                        #endregion

                        #region ProxyAssem
                        // This branch is reached only for text that starts with "ProxyAssem" but
                        // not "ProxyAssemExa". It resolves against ProxyAssem entries.
                        if (!used && tmpRefString.StartsWith("ProxyAssem"))
                        {
                            Regex reg_assem_name = new Regex(@"^ProxyAssem[0-9]+\s*:\s*[0-9]+$");
                            var have = reg_assem_name.IsMatch(tmpRefString);
                            member.HaveSpecifyingBit = have;

                            string assemName = String.Empty, bitIndex = String.Empty;

                            if (have)
                            {
                                string[] splited = tmpRefString.Split(':');
                                assemName = splited[0].Trim();
                                bitIndex = splited[1].Trim();
                                var ResGetBitIndex = EdsConvert.ToEdsUdint(bitIndex, 0, uint.MaxValue);
                                if (!ResGetBitIndex.Result)
                                {
                                    return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({tmpRefString}): {ResGetBitIndex.ErrorMessage}");
                                }
                                member.SpecifyingBit = ResGetBitIndex.ReturnValue;
                            }
                            else
                            {
                                assemName = tmpRefString;
                            }

                            var ResGetAssem = FindAssemEntry(assemName, AssemType.ProxyAssem, assemList);
                            if (!ResGetAssem.Result)
                            {
                                return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({tmpRefString}): {ResGetAssem.ErrorMessage}");
                            }
                            member.ReferenceField = AssemMemberReference.ProxyAssem;
                            member.Reference = ResGetAssem.ReturnValue;
                            used = true;
                        }
                        #endregion

                        #region Param
                        // Parameter references are split in the same way but resolved through
                        // FindParamEntry against edsInfoParams rather than assemList.
                        if (!used && tmpRefString.StartsWith("Param"))
                        {
                            Regex reg_assem_name = new Regex(@"^Param[0-9]+\s*:\s*[0-9]+$");
                            var have = reg_assem_name.IsMatch(tmpRefString);
                            member.HaveSpecifyingBit = have;

                            string paramName = String.Empty, bitIndex = String.Empty;

                            if (have)
                            {
                                string[] splited = tmpRefString.Split(':');
                                paramName = splited[0].Trim();
                                bitIndex = splited[1].Trim();
                                var ResGetBitIndex = EdsConvert.ToEdsUdint(bitIndex, 0, uint.MaxValue);
                                if (!ResGetBitIndex.Result)
                                {
                                    return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({tmpRefString}): {ResGetBitIndex.ErrorMessage}");
                                }
                                member.SpecifyingBit = ResGetBitIndex.ReturnValue;
                            }
                            else
                            {
                                paramName = tmpRefString;
                            }

                            var ResGetAssem = FindParamEntry(paramName, ParamType.Param, edsInfoParams, false);
                            if (!ResGetAssem.Result)
                            {
                                return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({tmpRefString}): {ResGetAssem.ErrorMessage}");
                            }
                            member.ReferenceField = AssemMemberReference.Param;
                            member.Reference = ResGetAssem.ReturnValue;
                            used = true;
                        }
                        #endregion

                        #region ProxyParam
                        // "ProxyParam" does not start with "Param", so this branch does not depend
                        // on its order relative to the one above.
                        if (!used && tmpRefString.StartsWith("ProxyParam"))
                        {
                            Regex reg_assem_name = new Regex(@"^ProxyParam[0-9]+\s*:\s*[0-9]+$");
                            var have = reg_assem_name.IsMatch(tmpRefString);
                            member.HaveSpecifyingBit = have;

                            string paramName = String.Empty, bitIndex = String.Empty;

                            if (have)
                            {
                                string[] splited = tmpRefString.Split(':');
                                paramName = splited[0].Trim();
                                bitIndex = splited[1].Trim();
                                var ResGetResGetBitIndex = EdsConvert.ToEdsUdint(bitIndex, 0, uint.MaxValue);
                                if (!ResGetResGetBitIndex.Result)
                                {
                                    return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({tmpRefString}): {ResGetResGetBitIndex.ErrorMessage}");
                                }
                                member.SpecifyingBit = ResGetResGetBitIndex.ReturnValue;
                            }
                            else
                            {
                                paramName = tmpRefString;
                            }

                            var ResGetAssem = FindParamEntry(paramName, ParamType.ProxyParam, edsInfoParams, false);
                            if (!ResGetAssem.Result)
                            {
                                return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({tmpRefString}): {ResGetAssem.ErrorMessage}");
                            }
                            member.ReferenceField = AssemMemberReference.ProxyParam;
                            member.Reference = ResGetAssem.ReturnValue;
                            used = true;
                        }
                        #endregion

                        #region ConstructedParam
                        // "ConstructedParam" is likewise independent of the "Param" branch and
                        // resolves against ConstructedParam entries.
                        if (!used && tmpRefString.StartsWith("ConstructedParam"))
                        {
                            Regex reg_assem_name = new Regex(@"^ConstructedParam[0-9]+\s*:\s*[0-9]+$");
                            var have = reg_assem_name.IsMatch(tmpRefString);
                            member.HaveSpecifyingBit = have;

                            string paramName = String.Empty, bitIndex = String.Empty;

                            if (have)
                            {
                                string[] splited = tmpRefString.Split(':');
                                paramName = splited[0].Trim();
                                bitIndex = splited[1].Trim();
                                var ResGetResGetBitIndex = EdsConvert.ToEdsUdint(bitIndex, 0, uint.MaxValue);
                                if (!ResGetResGetBitIndex.Result)
                                {
                                    return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({tmpRefString}): {ResGetResGetBitIndex.ErrorMessage}");
                                }
                                member.SpecifyingBit = ResGetResGetBitIndex.ReturnValue;
                            }
                            else
                            {
                                paramName = tmpRefString;
                            }

                            var ResGetAssem = FindParamEntry(paramName, ParamType.ConstructedParam, edsInfoParams, false);
                            if (!ResGetAssem.Result)
                            {
                                return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({tmpRefString}): {ResGetAssem.ErrorMessage}");
                            }
                            member.ReferenceField = AssemMemberReference.ConstructedParam;
                            member.Reference = ResGetAssem.ReturnValue;
                            used = true;
                        }
                        #endregion

                        #region Variant...
                        // Variant, bit-string variant and array references accept no bit suffix,
                        // and the full text is passed to the lookup.
                        if (!used && tmpRefString.StartsWith("VariantExa"))
                        {
                            var ResGetVariant = FindVariantEntry(tmpRefString, VariantType.VariantExa, variantList);
                            if (!ResGetVariant.Result)
                            {
                                return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({tmpRefString}): {ResGetVariant.ErrorMessage}");
                            }
                            member.ReferenceField = AssemMemberReference.VariantExa;
                            member.Reference = ResGetVariant.ReturnValue;
                            used = true;
                        }
                        if (!used && tmpRefString.StartsWith("Variant"))
                        {
                            var ResGetVariant = FindVariantEntry(tmpRefString, VariantType.Variant, variantList);
                            if (!ResGetVariant.Result)
                            {
                                return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({tmpRefString}): {ResGetVariant.ErrorMessage}");
                            }
                            member.ReferenceField = AssemMemberReference.Variant;
                            member.Reference = ResGetVariant.ReturnValue;
                            used = true;
                        }
                        // "BitStringVariant" does not start with "Variant", so the branches above
                        // never take it.
                        if (!used && tmpRefString.StartsWith("BitStringVariant"))
                        {
                            var ResGetVariant = FindBitStringVariantEntry(tmpRefString, bitStringVariantList);
                            if (!ResGetVariant.Result)
                            {
                                return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({tmpRefString}): {ResGetVariant.ErrorMessage}");
                            }
                            member.ReferenceField = AssemMemberReference.BitStringVariant;
                            member.Reference = ResGetVariant.ReturnValue;
                            used = true;
                        }
                        #endregion

                        #region Array
                        // Array references resolve against arrayList, and a lookup failure ends
                        // the entry.
                        if (!used && tmpRefString.StartsWith("Array"))
                        {
                            var ResGetArray = FindArrayEntry(tmpRefString, arrayList);
                            if (!ResGetArray.Result)
                            {
                                return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({tmpRefString}): {ResGetArray.ErrorMessage}");
                            }
                            member.ReferenceField = AssemMemberReference.Array;
                            member.Reference = ResGetArray.ReturnValue;
                            used = true;
                        }
                        #endregion

                        #region ExternalID / InputSlotMaskX / OutputSlotMaskX / ConfigSlotMaskX
                        if (!used)
                        {

                            // Only these seven exact, case-sensitive keywords are accepted. The
                            // keyword text itself is stored as the reference.
                            if (tmpRefString.Equals("ExternalID") || tmpRefString.Equals("InputSlotMask0") || tmpRefString.Equals("InputSlotMask1") ||
                                tmpRefString.Equals("OutputSlotMask0") || tmpRefString.Equals("OutputSlotMask1") ||
                                tmpRefString.Equals("ConfigSlotMask0") || tmpRefString.Equals("ConfigSlotMask1"))
                            {
                                member.ReferenceField = AssemMemberReference.Keyword;
                                member.Reference = tmpRefString;
                                used = true;
                            }
                        }
                        #endregion

                        #region String
                        // A reference wrapped in double quotes is taken as a string literal, and
                        // the value from ToEdsString becomes the reference.
                        if (!used && tmpRefString.StartsWith("\"") && tmpRefString.EndsWith("\""))
                        {
                            var result = EdsConvert.ToEdsString(tmpRefString);
                            if (!result.Result)
                            {
                                return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({tmpRefString}): {result.ErrorMessage}");
                            }
                            member.ReferenceField = AssemMemberReference.String;
                            member.Reference = result.ReturnValue;
                            used = true;
                        }
                        #endregion

                        #region Others
                        // Any remaining text is tried as an unsigned 32-bit number. A parse
                        // failure here is not returned directly and leads to the generic message
                        // below.
                        if (!used)
                        {
                            var result = EdsConvert.ToEdsUdint(tmpRefString, 0, uint.MaxValue);
                            if (result.Result)
                            {
                                member.ReferenceField = AssemMemberReference.Other;
                                member.Reference = result.ReturnValue;
                                used = true;
                            }
                        }
                        #endregion

                        // Reached when no prefix, keyword, quoted string or number fits, for
                        // example an unrecognised name such as "Foo1".
                        if (!used)
                        {
                            return MyResult<AssemExaNBase>.Failure($"Field {i + 2} - Member Reference ({tmpRefString}) cannot be referenced.");
                        }
                    }

                    // Members are added in the order their pairs appear in the entry.
                    memberList.Add(member);
                }

                // MemberList is replaced only after every pair has parsed, so a failure on any
                // member leaves the previous list in place.
                assemExaNBase.MemberList = memberList;
            }
            #endregion

            // Success carries no value. All results are on assemExaNBase.
            return MyResult<AssemExaNBase>.OK(null);
        }
        #endregion
        #endregion
    }
}
