/*
 * Parses two kinds of EDS assembly entries, bit string variants and arrays, from their raw
 * comma-separated text into BitStringVariantN and ArrayN objects. Each entry's text is split into
 * fields with EdsConvert.GetFieldList, and fields are read by fixed index. Any field naming
 * another entry is resolved through FindParamEntry, FindAssemEntry, FindArrayEntry,
 * FindVariantEntry or FindBitStringVariantEntry against the parameter set and lists passed in. The
 * kind of reference is chosen by its text prefix. Every step reports problems through MyResult
 * instead of throwing, and the first failing field stops the parse with a message that usually
 * carries its 1-based field number.
 */
using Obledex.PLC.Common.Utility;
using Obledex.PLC.DescriptionFile.Structure.EDS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Obledex.PLC.DescriptionFile.Parser
{
    /// <summary>
    /// Define a class that used to parse EDS file.
    /// </summary>
    public sealed partial class EdsParserNew
    {
        /// <summary>
        /// Builds one bit string variant entry numbered number. The required field at index 5 is
        /// the bit switch selector, and from index 6 on the fields come in triples that are handed
        /// to GetBitSelection. A successful result holds the finished item; a failed one holds the
        /// first error met.
        /// </summary>
        private MyResult<BitStringVariantN> GetAssemblyBitStringVariantNEntry(uint number, string allFields, Params edsInfoParams, List<AssemNBase> assemList, List<ArrayN> arrayList)
        {
            // A blank entry is not an error: it yields OK with a null value, so callers must
            // expect a null ReturnValue on success.
            if (string.IsNullOrWhiteSpace(allFields))
            {
                return MyResult<BitStringVariantN>.OK(null);
            }

            IReadOnlyList<string> fields = EdsConvert.GetFieldList(allFields);
            // Nine is the smallest count that covers fields 0, 1 and 5 plus one complete bit
            // selection triple at indices 6 to 8.
            if (fields.Count < 9)
            {
                return MyResult<BitStringVariantN>.Failure("This required field size is less than 9.");
            }

            BitStringVariantN item = new BitStringVariantN(number);

            // The name is optional; a blank first field leaves Name unset rather than failing.
            int fieldIndex = 0;
            string field = fields[fieldIndex];
            if (!string.IsNullOrWhiteSpace(field))
            {
                MyResult<string> strValue = EdsConvert.ToEdsString(field);
                if (!strValue.Result)
                {
                    // Messages are prefixed with the 1-based field number, so index 0 is reported
                    // as "Field 1".
                    return MyResult<BitStringVariantN>.Failure($"Field {fieldIndex + 1} - {strValue.ErrorMessage}");
                }
                else
                {
                    item.Name = strValue.ReturnValue;
                }
            }

            // The help string follows the same optional rule as the name.
            fieldIndex = 1;
            field = fields[fieldIndex];
            if (!string.IsNullOrWhiteSpace(field))
            {
                MyResult<string> strValue = EdsConvert.ToEdsString(field);
                if (!strValue.Result)
                {
                    return MyResult<BitStringVariantN>.Failure($"Field {fieldIndex + 1} - {strValue.ErrorMessage}");
                }
                else
                {
                    item.HelpString = strValue.ReturnValue;
                }
            }

            // Indices 2 to 4 are never read here. The sixth field, index 5, is required, so a
            // blank one fails with "Field 6".
            fieldIndex = 5;
            field = fields[fieldIndex];
            if (string.IsNullOrWhiteSpace(field))
            {
                return MyResult<BitStringVariantN>.Failure($"Field {fieldIndex + 1} - This required field is empty.");
            }
            else
            {
                // The selector may name a ParamN, AssemNExa or AssemN entry. The recorded
                // BitSwitchSelectorField tells later code which kind BitSwitchSelector holds.
                if (field.StartsWith("Param"))
                {
                    MyResult<ParamNBase> result = FindParamEntry(field, ParamType.ParamN, edsInfoParams);
                    if (!result.Result)
                    {
                        return MyResult<BitStringVariantN>.Failure($"Field {fieldIndex + 1} - {result.ErrorMessage}");
                    }
                    else
                    {
                        item.BitSwitchSelector = result.ReturnValue;
                        item.BitSwitchSelectorField = Assembly_BitStringVariant_BitSwitchSelector.ParamN;
                    }
                }
                else if (field.StartsWith("AssemExa"))
                {
                    // This test must stay ahead of the plain "Assem" test, because every
                    // "AssemExa" name also starts with "Assem" and would otherwise be looked up as
                    // an AssemN.
                    MyResult<AssemNBase> result = FindAssemEntry(field, AssemType.AssemNExa, assemList);
                    if (!result.Result)
                    {
                        return MyResult<BitStringVariantN>.Failure($"Field {fieldIndex + 1} - {result.ErrorMessage}");
                    }
                    else
                    {
                        item.BitSwitchSelector = result.ReturnValue;
                        item.BitSwitchSelectorField = Assembly_BitStringVariant_BitSwitchSelector.AssemNExa;
                    }
                }
                else if (field.StartsWith("Assem"))
                {
                    // Reached only for names starting with "Assem" but not "AssemExa".
                    MyResult<AssemNBase> result = FindAssemEntry(field, AssemType.AssemN, assemList);
                    if (!result.Result)
                    {
                        return MyResult<BitStringVariantN>.Failure($"Field {fieldIndex + 1} - {result.ErrorMessage}");
                    }
                    else
                    {
                        item.BitSwitchSelector = result.ReturnValue;
                        item.BitSwitchSelectorField = Assembly_BitStringVariant_BitSwitchSelector.AssemN;
                    }
                }
                else
                {
                    // An unknown prefix fails here with no field number in the message.
                    return MyResult<BitStringVariantN>.Failure("Format is wrong.");
                }
            }

            // Each triple holds a value, a set entry and a reset entry, read from consecutive
            // fields starting at index 6.
            List<BitStringVariantN.BitSelection> bitSelectionList = new List<BitStringVariantN.BitSelection>();
            fieldIndex = 6;
            while (fieldIndex < fields.Count)
            {
                // The whole triple must exist before it is read. With 9 fields one triple at 6 to
                // 8 fits and the loop ends at 9. With 10 or 11 fields the second triple starting
                // at 9 is cut short and fails. With 12 fields two triples fit. In effect, the
                // count minus 6 must be a multiple of 3. The message cites the total field count
                // as the field number.
                if (fieldIndex + 2 >= fields.Count)
                {
                    return MyResult<BitStringVariantN>.Failure($"Field {fields.Count} - The bit selection group is incomplete.");
                }

                // GetBitSelection returns only success or failure; the parsed triple comes back
                // through the out parameter. A failure result is returned as is, so its message
                // has no field number.
                MyResult<BitStringVariantN> resultG = GetBitSelection(fields[fieldIndex], fields[fieldIndex + 1], fields[fieldIndex + 2], edsInfoParams, assemList, arrayList, out BitStringVariantN.BitSelection bitSelectionItem);
                if (!resultG.Result)
                {
                    return resultG;
                }
                else
                {
                    bitSelectionList.Add(bitSelectionItem);
                }

                fieldIndex += 3;
            }

            // The list is attached only after every triple has parsed, so a failure never leaves a
            // partial list on an item.
            item.BitSelectionList = bitSelectionList;
            return MyResult<BitStringVariantN>.OK(item);
        }

        /// <summary>
        /// Parses one bit selection triple into the out parameter. The returned MyResult carries no
        /// item, only a success flag or an error message. The set and reset entries may be blank or
        /// name a ParamN, AssemNExa, AssemN, ArrayN or ConstructedParamN entry.
        /// </summary>
        private MyResult<BitStringVariantN> GetBitSelection(string valueString, string setEntryString, string resetEntryString, Params edsInfoParams, List<AssemNBase> assemList, List<ArrayN> arrayList, out BitStringVariantN.BitSelection bitSelection)
        {
            // The out parameter is assigned first, as the language requires on every return path.
            // On failure it may hold only the parts parsed before the error.
            bitSelection = new BitStringVariantN.BitSelection();

            // A blank value field counts as 0 instead of an error.
            if (string.IsNullOrWhiteSpace(valueString))
            {
                bitSelection.Value = 0;
            }
            else
            {
                // The value must parse within 0 to 65535. The ?? "" guard keeps a failure message
                // from being null.
                MyResult<ushort> intResult = EdsConvert.ToEdsUint(valueString, 0, 65535);
                if (!intResult.Result)
                {
                    return MyResult<BitStringVariantN>.Failure(intResult.ErrorMessage ?? "");
                }
                else
                {
                    bitSelection.Value = intResult.ReturnValue;
                }
            }

            // A blank set entry is allowed and is recorded as None with a null reference.
            if (string.IsNullOrWhiteSpace(setEntryString))
            {
                bitSelection.SetEntry = null;
                bitSelection.SetEntryField = Assembly_BitStringVariant_BitSelectionEntry.None;
            }
            else if (setEntryString.StartsWith("Param"))
            {
                MyResult<ParamNBase> entryResult = FindParamEntry(setEntryString, ParamType.ParamN, edsInfoParams);
                if (!entryResult.Result)
                {
                    return MyResult<BitStringVariantN>.Failure(entryResult.ErrorMessage ?? "");
                }
                else
                {
                    bitSelection.SetEntry = entryResult.ReturnValue;
                    bitSelection.SetEntryField = Assembly_BitStringVariant_BitSelectionEntry.ParamN;
                }
            }
            else if (setEntryString.StartsWith("AssemExa"))
            {
                // The "AssemExa" test comes before "Assem" because every "AssemExa" name would
                // also match the shorter prefix.
                MyResult<AssemNBase> entryResult = FindAssemEntry(setEntryString, AssemType.AssemNExa, assemList);
                if (!entryResult.Result)
                {
                    return MyResult<BitStringVariantN>.Failure(entryResult.ErrorMessage ?? "");
                }
                else
                {
                    bitSelection.SetEntry = entryResult.ReturnValue;
                    bitSelection.SetEntryField = Assembly_BitStringVariant_BitSelectionEntry.AssemNExa;
                }
            }
            else if (setEntryString.StartsWith("Assem"))
            {
                // Reached only for names starting with "Assem" but not "AssemExa".
                MyResult<AssemNBase> entryResult = FindAssemEntry(setEntryString, AssemType.AssemN, assemList);
                if (!entryResult.Result)
                {
                    return MyResult<BitStringVariantN>.Failure(entryResult.ErrorMessage ?? "");
                }
                else
                {
                    bitSelection.SetEntry = entryResult.ReturnValue;
                    bitSelection.SetEntryField = Assembly_BitStringVariant_BitSelectionEntry.AssemN;
                }
            }
            else if (setEntryString.StartsWith("Array"))
            {
                // Array references are looked up only in arrayList, so they resolve only to arrays
                // already in that list.
                MyResult<ArrayN> entryResult = FindArrayEntry(setEntryString, arrayList);
                if (!entryResult.Result)
                {
                    return MyResult<BitStringVariantN>.Failure(entryResult.ErrorMessage ?? "");
                }
                else
                {
                    bitSelection.SetEntry = entryResult.ReturnValue;
                    bitSelection.SetEntryField = Assembly_BitStringVariant_BitSelectionEntry.ArrayN;
                }
            }
            else if (setEntryString.StartsWith("ConstructedParam"))
            {
                // A name starting "ConstructedParam" does not start with "Param", so the earlier
                // Param test cannot catch it. It is looked up as ParamType.ConstructedParamN.
                MyResult<ParamNBase> entryResult = FindParamEntry(setEntryString, ParamType.ConstructedParamN, edsInfoParams);
                if (!entryResult.Result)
                {
                    return MyResult<BitStringVariantN>.Failure(entryResult.ErrorMessage ?? "");
                }
                else
                {
                    bitSelection.SetEntry = entryResult.ReturnValue;
                    bitSelection.SetEntryField = Assembly_BitStringVariant_BitSelectionEntry.ConstructedParamN;
                }
            }
            else
            {
                // Any other non-blank text fails without a field number.
                return MyResult<BitStringVariantN>.Failure("Format is wrong.");
            }

            // The reset entry accepts the same blank value and the same prefixes, tried in the
            // same order, as the set entry above.
            if (string.IsNullOrWhiteSpace(resetEntryString))
            {
                bitSelection.ResetEntry = null;
                bitSelection.ResetEntryField = Assembly_BitStringVariant_BitSelectionEntry.None;
            }
            else if (resetEntryString.StartsWith("Param"))
            {
                MyResult<ParamNBase> entryResult = FindParamEntry(resetEntryString, ParamType.ParamN, edsInfoParams);
                if (!entryResult.Result)
                {
                    return MyResult<BitStringVariantN>.Failure(entryResult.ErrorMessage ?? "");
                }
                else
                {
                    bitSelection.ResetEntry = entryResult.ReturnValue;
                    bitSelection.ResetEntryField = Assembly_BitStringVariant_BitSelectionEntry.ParamN;
                }
            }
            else if (resetEntryString.StartsWith("AssemExa"))
            {
                MyResult<AssemNBase> entryResult = FindAssemEntry(resetEntryString, AssemType.AssemNExa, assemList);
                if (!entryResult.Result)
                {
                    return MyResult<BitStringVariantN>.Failure(entryResult.ErrorMessage ?? "");
                }
                else
                {
                    bitSelection.ResetEntry = entryResult.ReturnValue;
                    bitSelection.ResetEntryField = Assembly_BitStringVariant_BitSelectionEntry.AssemNExa;
                }
            }
            else if (resetEntryString.StartsWith("Assem"))
            {
                MyResult<AssemNBase> entryResult = FindAssemEntry(resetEntryString, AssemType.AssemN, assemList);
                if (!entryResult.Result)
                {
                    return MyResult<BitStringVariantN>.Failure(entryResult.ErrorMessage ?? "");
                }
                else
                {
                    bitSelection.ResetEntry = entryResult.ReturnValue;
                    bitSelection.ResetEntryField = Assembly_BitStringVariant_BitSelectionEntry.AssemN;
                }
            }
            else if (resetEntryString.StartsWith("Array"))
            {
                MyResult<ArrayN> entryResult = FindArrayEntry(resetEntryString, arrayList);
                if (!entryResult.Result)
                {
                    return MyResult<BitStringVariantN>.Failure(entryResult.ErrorMessage ?? "");
                }
                else
                {
                    bitSelection.ResetEntry = entryResult.ReturnValue;
                    bitSelection.ResetEntryField = Assembly_BitStringVariant_BitSelectionEntry.ArrayN;
                }
            }
            else if (resetEntryString.StartsWith("ConstructedParam"))
            {
                MyResult<ParamNBase> entryResult = FindParamEntry(resetEntryString, ParamType.ConstructedParamN, edsInfoParams);
                if (!entryResult.Result)
                {
                    return MyResult<BitStringVariantN>.Failure(entryResult.ErrorMessage ?? "");
                }
                else
                {
                    bitSelection.ResetEntry = entryResult.ReturnValue;
                    bitSelection.ResetEntryField = Assembly_BitStringVariant_BitSelectionEntry.ConstructedParamN;
                }
            }
            else
            {
                return MyResult<BitStringVariantN>.Failure("Format is wrong.");
            }

            // Success carries a null payload; the caller reads the parsed triple from the out
            // parameter.
            return MyResult<BitStringVariantN>.OK(null);
        }

        /// <summary>
        /// Builds one array entry numbered number. The fields at indices 0 to 3 and 7 to 9 have
        /// fixed meanings, and each field from index 10 onward gives the element count of one
        /// dimension. The element type at index 8 can refer to assemblies, variants, bit string
        /// variants or parameters, so the lists of those must be passed in.
        /// </summary>
        private MyResult<ArrayN> GetAssemblyArrayNEntry(uint number, string allFields, Params edsInfoParams, List<AssemNBase> assemList, List<VariantNBase> variantList, List<BitStringVariantN> bitStringVariantList)
        {
            // As with bit string variants, a blank entry returns OK with a null value rather than
            // a failure.
            if (string.IsNullOrWhiteSpace(allFields))
            {
                return MyResult<ArrayN>.OK(null);
            }

            IReadOnlyList<string> fields = EdsConvert.GetFieldList(allFields);
            // Indices 0 through 9 are read unconditionally, so at least ten fields are needed.
            // With exactly ten the dimension element list is empty.
            if (fields.Count < 10)
            {
                return MyResult<ArrayN>.Failure("This required field size is less than 10.");
            }

            ArrayN item = new ArrayN(number);

            int fieldIndex = 0;
            string field = fields[fieldIndex];
            // Unlike the bit string variant name, this first field is passed to ToEdsString even
            // when blank. Whether a blank name passes therefore depends on that converter.
            MyResult<string> strValue = EdsConvert.ToEdsString(field);
            if (!strValue.Result)
            {
                return MyResult<ArrayN>.Failure($"Field {fieldIndex + 1} - {strValue.ErrorMessage}");
            }
            else
            {
                item.Name = strValue.ReturnValue;
            }

            fieldIndex = 1;
            field = fields[fieldIndex];
            if (!string.IsNullOrWhiteSpace(field))
            {
                // The path is stored as the raw field text, with no conversion or check.
                item.Path = field;
            }

            fieldIndex = 2;
            field = fields[fieldIndex];
            // A blank descriptor becomes 0. Otherwise it is parsed as a word in 0 to 65535.
            if (string.IsNullOrWhiteSpace(field))
            {
                item.Descriptor = 0;
            }
            else
            {
                MyResult<ushort> intResult = EdsConvert.ToEdsWord(field, 0, 65535);
                if (!intResult.Result)
                {
                    return MyResult<ArrayN>.Failure($"Field {fieldIndex + 1} - {intResult.ErrorMessage}");
                }
                else
                {
                    item.Descriptor = intResult.ReturnValue;
                }
            }

            fieldIndex = 3;
            field = fields[fieldIndex];
            // The help string is optional, and the strValue variable from the name is reused.
            if (!string.IsNullOrWhiteSpace(field))
            {
                strValue = EdsConvert.ToEdsString(field);
                if (!strValue.Result)
                {
                    return MyResult<ArrayN>.Failure($"Field {fieldIndex + 1} - {strValue.ErrorMessage}");
                }
                else
                {
                    item.HelpString = strValue.ReturnValue;
                }
            }

            // Indices 4 to 6 are skipped. The element size at index 7 defaults to 0 when blank and
            // must otherwise fit 0 to 65535.
            fieldIndex = 7;
            field = fields[fieldIndex];
            if (string.IsNullOrWhiteSpace(field))
            {
                item.ArrayElementSize = 0;
            }
            else
            {
                MyResult<ushort> intResult = EdsConvert.ToEdsUint(field, 0, 65535);
                if (!intResult.Result)
                {
                    return MyResult<ArrayN>.Failure($"Field {fieldIndex + 1} - {intResult.ErrorMessage}");
                }
                else
                {
                    item.ArrayElementSize = intResult.ReturnValue;
                }
            }

            fieldIndex = 8;
            field = fields[fieldIndex];
            // A blank element type is allowed and is recorded as None with a null reference.
            if (string.IsNullOrWhiteSpace(field))
            {
                item.ArrayElementType = null;
                item.ArrayElementTypeField = Assembly_Array_ArrayElementType.None;
            }
            else
            {
                // Prefixes with "Exa" are tested before their shorter forms, AssemExa before Assem
                // and VariantExa before Variant, because the longer names also start with the
                // shorter prefix.
                if (field.StartsWith("AssemExa"))
                {
                    MyResult<AssemNBase> result = FindAssemEntry(field, AssemType.AssemNExa, assemList);
                    if (!result.Result)
                    {
                        // Lookup failures in this chain return the finder's message without a
                        // field number, unlike the other field errors in this method.
                        return MyResult<ArrayN>.Failure(result.ErrorMessage ?? "");
                    }
                    else
                    {
                        item.ArrayElementType = result.ReturnValue;
                        item.ArrayElementTypeField = Assembly_Array_ArrayElementType.AssemNExa;
                    }
                }
                else if (field.StartsWith("Assem"))
                {
                    MyResult<AssemNBase> result = FindAssemEntry(field, AssemType.AssemN, assemList);
                    if (!result.Result)
                    {
                        return MyResult<ArrayN>.Failure(result.ErrorMessage ?? "");
                    }
                    else
                    {
                        item.ArrayElementType = result.ReturnValue;
                        item.ArrayElementTypeField = Assembly_Array_ArrayElementType.AssemN;
                    }
                }
                else if (field.StartsWith("VariantExa"))
                {
                    // Variant references are resolved only against variantList.
                    MyResult<VariantNBase> result = FindVariantEntry(field, VariantType.VariantNExa, variantList);
                    if (!result.Result)
                    {
                        return MyResult<ArrayN>.Failure(result.ErrorMessage ?? "");
                    }
                    else
                    {
                        item.ArrayElementType = result.ReturnValue;
                        item.ArrayElementTypeField = Assembly_Array_ArrayElementType.VariantNExa;
                    }
                }
                else if (field.StartsWith("Variant"))
                {
                    MyResult<VariantNBase> result = FindVariantEntry(field, VariantType.VariantN, variantList);
                    if (!result.Result)
                    {
                        return MyResult<ArrayN>.Failure(result.ErrorMessage ?? "");
                    }
                    else
                    {
                        item.ArrayElementType = result.ReturnValue;
                        item.ArrayElementTypeField = Assembly_Array_ArrayElementType.VariantN;
                    }
                }
                else if (field.StartsWith("BitStringVariant"))
                {
                    // "BitStringVariant" does not start with "Variant", so the earlier Variant
                    // tests cannot capture it. It is looked up in bitStringVariantList.
                    MyResult<BitStringVariantN> result = FindBitStringVariantEntry(field, bitStringVariantList);
                    if (!result.Result)
                    {
                        return MyResult<ArrayN>.Failure(result.ErrorMessage ?? "");
                    }
                    else
                    {
                        item.ArrayElementType = result.ReturnValue;
                        item.ArrayElementTypeField = Assembly_Array_ArrayElementType.BitStringVariantN;
                    }
                }
                else if (field.StartsWith("ConstructedParam"))
                {
                    // This branch looks the name up as ParamType.ConstructedParam, while
                    // GetBitSelection uses ParamType.ConstructedParamN for the same prefix.
                    MyResult<ParamNBase> result = FindParamEntry(field, ParamType.ConstructedParam, edsInfoParams);
                    if (!result.Result)
                    {
                        return MyResult<ArrayN>.Failure(result.ErrorMessage ?? "");
                    }
                    else
                    {
                        item.ArrayElementType = result.ReturnValue;
                        item.ArrayElementTypeField = Assembly_Array_ArrayElementType.ConstructedParamN;
                    }
                }
                else if (field.StartsWith("Param"))
                {
                    // A name starting "ConstructedParam" never reaches this test, because it does
                    // not start with "Param".
                    MyResult<ParamNBase> result = FindParamEntry(field, ParamType.ParamN, edsInfoParams);
                    if (!result.Result)
                    {
                        return MyResult<ArrayN>.Failure(result.ErrorMessage ?? "");
                    }
                    else
                    {
                        item.ArrayElementType = result.ReturnValue;
                        item.ArrayElementTypeField = Assembly_Array_ArrayElementType.Param;
                    }
                }
                else
                {
                    // An unknown prefix fails without a field number.
                    return MyResult<ArrayN>.Failure("Format is wrong.");
                }
            }

            fieldIndex = 9;
            field = fields[fieldIndex];
            // The dimension count at index 9 is always converted, even when blank, and must fit 0
            // to 255.
            MyResult<byte> byteValue = EdsConvert.ToEdsUsint(field, 0, 255);
            if (!byteValue.Result)
            {
                return MyResult<ArrayN>.Failure($"Field {fieldIndex + 1} - {byteValue.ErrorMessage}");
            }
            else
            {
                item.NumberOfDimensions = byteValue.ReturnValue;
            }

            List<uint> numberOfDimensionElementsList = new List<uint>();
            // Every field from index 10 to the end adds one dimension element count. The list
            // length follows the number of fields, and this method does not compare it with
            // NumberOfDimensions.
            fieldIndex = 10;
            while (fieldIndex < fields.Count)
            {
                // Each count must parse as an unsigned 32-bit value. Index 10 is reported as
                // "Field 11".
                MyResult<uint> uintResult = EdsConvert.ToEdsUdint(fields[fieldIndex], 0, uint.MaxValue);
                if (!uintResult.Result)
                {
                    return MyResult<ArrayN>.Failure($"Field {fieldIndex + 1} - {uintResult.ErrorMessage}");
                }
                else
                {
                    numberOfDimensionElementsList.Add(uintResult.ReturnValue);
                }

                fieldIndex++;
            }

            // The dimension list is attached only after all counts parse, so the item is returned
            // complete or not at all.
            item.NumberOfDimensionElementsList = numberOfDimensionElementsList;
            return MyResult<ArrayN>.OK(item);
        }
    }
}
