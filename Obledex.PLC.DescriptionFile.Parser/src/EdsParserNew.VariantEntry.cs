/*
 * Turns the raw field text of an EDS assembly Variant entry, or its extended form, into a VariantN
 * or VariantExaN object. Each field is checked in order, and the first bad field ends the parse
 * with a MyResult failure whose message names its 1-based field number. Both methods walk the list
 * from EdsConvert.GetFieldList by position: fields 1 and 2 are text, field 6 is a switch selector
 * that may carry a bit offset and count, fields 7 to 10 are two value/entry pairs, and fields
 * after the tenth are read afterwards as further value/entry pairs. References are resolved
 * through FindParamEntry, FindAssemEntry and FindArrayEntry against the lists passed in, so those
 * lists must already hold every object a Variant can name. The extended form also accepts
 * Assem_32Bit assemblies and arrays as references and records which kind each one is.
 */
using Obledex.PLC.Common.Utility;
using Obledex.PLC.DescriptionFile.Structure;
using Obledex.PLC.DescriptionFile.Structure.EDS;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Obledex.PLC.DescriptionFile.Parser
{
  public sealed partial class EdsParserNew
  {
    #region Assembly Variant 
    /// <summary>
    /// To get the Variant entry according to the input all fields.
    /// </summary>
    /// <param name="number">The object number.</param>
    /// <param name="allFields">The all required fields.</param>
    /// <param name="edsInfoParams">The parameter list defined in the EDS file.</param>
    /// <param name="assemList">The assembly object list defined in the EDS file.</param>
    /// <returns></returns>
    private MyResult<VariantN> GetAssemblyVariantNEntry(uint number, string allFields
                                    , Params edsInfoParams, List<AssemNBase> assemList)
    {
      #region Not Exist
      // A blank or missing field string is not an error: it yields a successful result with a null
      // VariantN, so callers must treat null as meaning there is no Variant entry.
      if (string.IsNullOrWhiteSpace(allFields))
        return MyResult<VariantN>.OK(null);
      #endregion
      #region Exist
      // The object number is fixed at construction; all other properties are filled field by field
      // below, and any property whose field is absent from the list keeps its initial value.
      VariantN result = new VariantN(number);
      var fieldList = EdsConvert.GetFieldList(allFields);
      // Only fields 1 to 10 have branches in the loop; later items pass through untouched and are
      // handled by the subsequent-selection step after it. Because only present items are visited,
      // a list shorter than six fields never reaches the required-field checks.
      uint fieldIdx = 0;
      foreach (var item in fieldList)
      {
        // Incremented before any test, so fieldIdx is 1-based and matches the field numbers
        // printed in every failure message.
        fieldIdx++;
        #region Name
        if (fieldIdx == 1)
        {
          #region No Data
          // An empty name is allowed and stored as an empty string rather than being run through
          // ToEdsString.
          if (string.IsNullOrWhiteSpace(item))
          {
            result.Name = string.Empty;
          }
          #endregion
          #region Has Data
          else
          {
            // ToEdsString validates and converts the raw text; its failure message is wrapped with
            // the field number, giving text such as 'Field 1 - Name: ...'.
            var checkName = EdsConvert.ToEdsString(item);
            if (!checkName.Result)
              return MyResult<VariantN>.Failure(string.Format("Field {0} - Name: {1}"
                , fieldIdx, checkName.ErrorMessage));
            else
              result.Name = checkName.ReturnValue;
          }
          #endregion
        }
        #endregion
        #region Help String
        else if (fieldIdx == 2)
        {
          #region No Data
          // Same rule as the name: empty is accepted as an empty string, anything else must pass
          // ToEdsString.
          if (string.IsNullOrWhiteSpace(item))
          {
            result.HelpString = string.Empty;
          }
          #endregion
          #region Has Data
          else
          {
            var checkHelpString = EdsConvert.ToEdsString(item);
            if (!checkHelpString.Result)
              return MyResult<VariantN>.Failure(string.Format("Field {0} - Help String: {1}"
                , fieldIdx, checkHelpString.ErrorMessage));
            else
              result.HelpString = checkHelpString.ReturnValue;
          }
          #endregion
        }
        #endregion
        #region Bit Strobed
        else if (fieldIdx == 3)
        {
        }
        #endregion
        #region Status Register
        else if (fieldIdx == 4)
        {
        }
        #endregion
        #region Status Array
        else if (fieldIdx == 5)
        {
        }
        #endregion
        #region Switch Selector
        else if (fieldIdx == 6)
        {
          #region Empty
          // The switch selector is required; a present but empty value fails at once instead of
          // being stored as empty.
          if (string.IsNullOrWhiteSpace(item))
          {
            return MyResult<VariantN>.Failure(string.Format("Field {0} - Switch selector ({1}): This required field is empty."
            , fieldIdx, item));
          }
          #endregion
          #region Not Empty
          else
          {
            string findPattern = string.Empty;
            // Separates the colon form name:bitOffset:bitCount, such as 'Param3:8:2' or
            // 'Assem5:0:16', from a bare object name that carries no bit offset.
            Regex newRegex = new Regex("^(Param[0-9]+:[0-9]+:[0-9]+)|(Assem[0-9]+:[0-9]+:[0-9]+)$");
            if (newRegex.IsMatch(item))
            {
              // Splitting 'Param3:8:2' gives 'Param3', '8' and '2': element 1 becomes BitOffset
              // (8), element 2 becomes BitOffsetNumber (2), and element 0 is the name looked up
              // below.
              string[] subStrList = item.Split(':');

              // Both numbers are parsed with 0 and uint.MaxValue as bounds; either parse failing
              // stops the whole entry with the selector text in the message.
              var checkBitOffset = EdsConvert.ToEdsUdint(subStrList[1], 0, uint.MaxValue);
              if (!checkBitOffset.Result)
                return MyResult<VariantN>.Failure(string.Format("Field {0} - Switch selector ({1}): {2}"
                  , fieldIdx, item, checkBitOffset.ErrorMessage));

              var checkBitOffsetNumber = EdsConvert.ToEdsUdint(subStrList[2], 0, uint.MaxValue);
              if (!checkBitOffsetNumber.Result)
                return MyResult<VariantN>.Failure(string.Format("Field {0} - Switch selector ({1}): {2}"
                  , fieldIdx, item, checkBitOffsetNumber.ErrorMessage));

              // The three bit-offset properties are written only after both numbers parsed, so a
              // failure leaves none of them set.
              result.HaveBitOffset = true;
              result.BitOffset = checkBitOffset.ReturnValue;
              result.BitOffsetNumber = checkBitOffsetNumber.ReturnValue;
              findPattern = subStrList[0];
            }
            else
            {
              // Without the colon form HaveBitOffset is cleared, BitOffset and BitOffsetNumber are
              // left as they were, and the whole item is the name to look up.
              result.HaveBitOffset = false;
              findPattern = item;
            }

            // isMatched lets each candidate kind be tried in turn and keeps later kinds from
            // running once one has been resolved.
            bool isMatched = false;
            // Is param
            if (!isMatched)
            {
              // A Param name is resolved in edsInfoParams as a normal parameter; a name that
              // starts with Param but is not found fails here rather than falling through to the
              // assembly check.
              if (findPattern.StartsWith("Param"))
              {
                var checkParam = FindParamEntry(findPattern, ParamType.Normal, edsInfoParams, false);
                if (!checkParam.Result)
                  return MyResult<VariantN>.Failure(string.Format("Field {0} - Switch selector ({1}): {2}"
                    , fieldIdx, item, checkParam.ErrorMessage));

                // SwitchSelectorField records which kind of object SwitchSelector holds, so
                // readers of the result know how to interpret it.
                result.SwitchSelectorField = Assembly_Variant_SwitchSelector.Param;
                result.SwitchSelector = checkParam.ReturnValue;
                isMatched = true;
              }
            }
            // Is assem
            if (!isMatched)
            {
              if (findPattern.StartsWith("Assem"))
              {
                // Names starting with Assem are resolved in assemList as AssemType.Assem.
                var checkAssem = FindAssemEntry(findPattern, AssemType.Assem, assemList);
                if (!checkAssem.Result)
                  return MyResult<VariantN>.Failure(string.Format("Field {0} - Switch selector ({1}): {2}"
                    , fieldIdx, item, checkAssem.ErrorMessage));

                result.SwitchSelectorField = Assembly_Variant_SwitchSelector.Aseem;
                result.SwitchSelector = checkAssem.ReturnValue;
                isMatched = true;
              }
            }

            // continue only skips the rest of this iteration, which is empty after the branch
            // chain; a selector starting with neither Param nor Assem fails as unreferenced.
            if (isMatched)
              continue;
            // No any object matched
            else
              return MyResult<VariantN>.Failure(string.Format("Field {0} - Switch selector ({1}): Cannot be referenced.", fieldIdx, item));
          }
          #endregion
        }
        #endregion
        #region First Selection Value
        else if (fieldIdx == 7 || fieldIdx == 9)
        {
          // Fields 7 and 9 share this branch; target only picks the word used in messages, while
          // fieldIdx picks which property receives the value.
          string target = fieldIdx == 7 ? "First" : "Second";
          #region Empty
          if (string.IsNullOrWhiteSpace(item))
          {
            return MyResult<VariantN>.Failure(string.Format("Field {0} - {1} Seletcion value: This required field is empty."
            , fieldIdx, target));
          }
          #endregion
          #region Not Empty
          else
          {
            // Selection values are parsed with bounds 0 and UInt16.MaxValue (65535).
            var checkSelectionValue = EdsConvert.ToEdsUint(item, 0, UInt16.MaxValue);
            if (!checkSelectionValue.Result)
              return MyResult<VariantN>.Failure(string.Format("Field {0} - {1} Seletcion value: {2}"
                , fieldIdx, target, checkSelectionValue.ErrorMessage));
            else
            {
              if (fieldIdx == 7)
                result.FirstSelectionValue = checkSelectionValue.ReturnValue;
              else
                result.SecondSelectionValue = checkSelectionValue.ReturnValue;
            }
          }
          #endregion
        }
        #endregion
        #region First Selection Entry
        else if (fieldIdx == 8 || fieldIdx == 10)
        {
          // Fields 8 and 10 pair with 7 and 9; in this form each selection entry must name a
          // normal parameter found through FindParamEntry, and no assembly name is tried.
          string target = fieldIdx == 8 ? "First" : "Second";
          #region Empty
          if (string.IsNullOrWhiteSpace(item))
          {
            return MyResult<VariantN>.Failure(string.Format("Field {0} - {1} Seletcion entry: This required field is empty."
            , fieldIdx, target));
          }
          #endregion
          #region Not Empty
          else
          {
            var checkParam = FindParamEntry(item, ParamType.Normal, edsInfoParams, false);
            if (!checkParam.Result)
              return MyResult<VariantN>.Failure(string.Format("Field {0} - {1} Seletcion entry: {2}"
                , fieldIdx, target, checkParam.ErrorMessage));
            else
            {
              // Field 8 fills the first entry and field 10 the second, matching the values stored
              // from fields 7 and 9.
              if (fieldIdx == 8)
                result.FirstSelectionEntry = checkParam.ReturnValue;
              else
                result.SecondSelectionEntry = checkParam.ReturnValue;
            }
          }
          #endregion
        }
        #endregion
      }

      #region Subsequent Selection
      // Fields after the tenth come in value/entry pairs, so a total above ten must be even: 12
      // fields give one pair, 11 fail. Totals of ten or fewer skip this check and the loop below
      // does not run, leaving an empty list.
      if (fieldList.Count > 10 && fieldList.Count % 2 == 1)
        return MyResult<VariantN>.Failure("The total number of fields is not even.");
      List<VariantN.SubsequentSelection> resultList = new List<VariantN.SubsequentSelection>();
      // idx is 0-based into fieldList, so the first pair is idx 10 and 11, reported as fields 11
      // and 12; that is why messages use idx + 1 for the value and idx + 2 for the entry.
      for (int idx = 10; idx < fieldList.Count; idx += 2)
      {
        var value = fieldList[idx];
        var entry = fieldList[idx + 1];
        // A fresh SubsequentSelection is built per pair and only added to the list after both
        // halves are checked.
        VariantN.SubsequentSelection selection = new VariantN.SubsequentSelection();
        if (string.IsNullOrWhiteSpace(value))
          return MyResult<VariantN>.Failure(string.Format("Field {0} - Subsequent Selection values ({1}): This field is empty."
            , idx + 1, value));
        // Values use the same 0 to 65535 bounds as the first and second selection values.
        var checkValue = EdsConvert.ToEdsUint(value, 0, UInt16.MaxValue);
        if (!checkValue.Result)
          return MyResult<VariantN>.Failure(string.Format("Field {0} - Subsequent Selection values ({1}): {2}"
            , idx + 1, value, checkValue.ErrorMessage));
        selection.Value = checkValue.ReturnValue;

        if (string.IsNullOrWhiteSpace(entry))
          return MyResult<VariantN>.Failure(string.Format("Field {0} - Subsequent Selection entries ({1}): This field is empty."
            , idx + 2, entry));
        // Subsequent entries, like fields 8 and 10 in this form, may only reference normal
        // parameters.
        var checkEntry = FindParamEntry(entry, ParamType.Normal, edsInfoParams, false);
        if (!checkEntry.Result)
          return MyResult<VariantN>.Failure(string.Format("Field {0} - Subsequent Selection entries ({1}): {2}"
            , idx + 2, entry, checkEntry.ErrorMessage));
        // The found entry is cast with as to ParamN before being stored.
        selection.Entry = checkEntry.ReturnValue as ParamN;
        resultList.Add(selection);
      }
      // The list is assigned even when empty, so every successful return for non-blank input has a
      // non-null SubsequentSelectionList.
      result.SubsequentSelectionList = resultList;
      #endregion

      // Reaching here means every present field passed its checks; the first failing field would
      // already have returned.
      return MyResult<VariantN>.OK(result);
      #endregion
    }
    #endregion
    #region Assembly Variant Extended
    /// <summary>
    /// To get the Assembly Data item (Assembly IO) Variant Extended entry according to the input all fields.
    /// </summary>
    /// <param name="number">The Variant object number.</param>
    /// <param name="allFields">All required fields.</param>
    /// <param name="edsInfoParams">The parameter list defined in the EDS file.</param>
    /// <param name="assemList">The assembly object list defined in the EDS file.</param>
    /// <param name="arrayList">The array object list defined in the EDS file.</param>
    /// <returns></returns>
    private MyResult<VariantExaN> GetAssemblyVariantExaNEntry(uint number, string allFields
                                          , Params edsInfoParams, List<AssemNBase> assemList, List<ArrayN> arrayList)
    {
      #region Not Exist
      // Blank input again means no entry: a successful result holding a null VariantExaN.
      if (string.IsNullOrWhiteSpace(allFields))
        return MyResult<VariantExaN>.OK(null);
      #endregion
      #region Exist
      VariantExaN result = new VariantExaN(number);
      var fieldList = EdsConvert.GetFieldList(allFields);
      // Field layout and 1-based numbering match GetAssemblyVariantNEntry; the differences are the
      // selector forms accepted in field 6, the reference kinds allowed in fields 8 and 10 and
      // after the tenth, and the arrayList used for array entries.
      uint fieldIdx = 0;
      foreach (var item in fieldList)
      {
        fieldIdx++;
        #region Name
        if (fieldIdx == 1)
        {
          #region No Data
          if (string.IsNullOrWhiteSpace(item))
          {
            result.Name = string.Empty;
          }
          #endregion
          #region Has Data
          else
          {
            var checkName = EdsConvert.ToEdsString(item);
            if (!checkName.Result)
              return MyResult<VariantExaN>.Failure(string.Format("Field {0} - Name: {1}"
                , fieldIdx, checkName.ErrorMessage));
            else
              result.Name = checkName.ReturnValue;
          }
          #endregion
        }
        #endregion
        #region Help String
        else if (fieldIdx == 2)
        {
          #region No Data
          if (string.IsNullOrWhiteSpace(item))
          {
            result.HelpString = string.Empty;
          }
          #endregion
          #region Has Data
          else
          {
            var checkHelpString = EdsConvert.ToEdsString(item);
            if (!checkHelpString.Result)
              return MyResult<VariantExaN>.Failure(string.Format("Field {0} - Help String: {1}"
                , fieldIdx, checkHelpString.ErrorMessage));
            else
              result.HelpString = checkHelpString.ReturnValue;
          }
          #endregion
        }
        #endregion
        #region Bit Strobed
        else if (fieldIdx == 3)
        {
        }
        #endregion
        #region Status Register
        else if (fieldIdx == 4)
        {
        }
        #endregion
        #region Status Array
        else if (fieldIdx == 5)
        {
        }
        #endregion
        #region Switch Selector
        else if (fieldIdx == 6)
        {
          #region Empty
          // Required field as in the Variant form; an empty selector fails immediately.
          if (string.IsNullOrWhiteSpace(item))
          {
            return MyResult<VariantExaN>.Failure(string.Format("Field {0} - Switch selector: This required field is empty."
            , fieldIdx));
          }
          #endregion
          #region Not Empty
          else
          {
            string findPattern = string.Empty;
            // Adds an AssemExa name to the colon form: 'AssemExa4:16:8' splits into the name
            // 'AssemExa4', BitOffset 16 and BitOffsetNumber 8.
            Regex newRegex = new Regex("^(Param[0-9]+:[0-9]+:[0-9]+)|(Assem[0-9]+:[0-9]+:[0-9]+)|(AssemExa[0-9]+:[0-9]+:[0-9]+)$");
            if (newRegex.IsMatch(item))
            {
              string[] subStrList = item.Split(':');

              // Parse failures here report only the field number and the parse error, without the
              // selector text.
              var checkBitOffset = EdsConvert.ToEdsUdint(subStrList[1], 0, uint.MaxValue);
              if (!checkBitOffset.Result)
                return MyResult<VariantExaN>.Failure(string.Format("Field {0} - {1}", fieldIdx, checkBitOffset.ErrorMessage));
              var checkBitOffsetNumber = EdsConvert.ToEdsUdint(subStrList[2], 0, uint.MaxValue);
              if (!checkBitOffsetNumber.Result)
                return MyResult<VariantExaN>.Failure(string.Format("Field {0} - {1}", fieldIdx, checkBitOffsetNumber.ErrorMessage));

              result.HaveBitOffset = true;
              result.BitOffset = checkBitOffset.ReturnValue;
              result.BitOffsetNumber = checkBitOffsetNumber.ReturnValue;
              findPattern = subStrList[0];
            }
            else
            {
              // A bare name clears HaveBitOffset and is looked up whole.
              result.HaveBitOffset = false;
              findPattern = item;
            }

            bool isMatched = false;
            // Is param
            if (!isMatched)
            {
              if (findPattern.StartsWith("Param"))
              {
                // Parameter lookup is the same as in the Variant form: normal parameters in
                // edsInfoParams.
                var checkParam = FindParamEntry(findPattern, ParamType.Normal, edsInfoParams, false);
                if (!checkParam.Result)
                  return MyResult<VariantExaN>.Failure(string.Format("Field {0} - Switch selector ({1}): {2}"
                    , fieldIdx, item, checkParam.ErrorMessage));

                result.SwitchSelectorField = Assembly_VariantExa_SwitchSelector.Param;
                result.SwitchSelector = checkParam.ReturnValue;
                isMatched = true;
              }
            }
            // Is assem
            if (!isMatched)
            {
              // AssemExa must be tested before Assem: 'AssemExa4' also starts with 'Assem', so the
              // reverse order would look it up as AssemType.Assem instead of Assem_32Bit.
              if (findPattern.StartsWith("AssemExa"))
              {
                var checkAssem = FindAssemEntry(findPattern, AssemType.Assem_32Bit, assemList);
                if (!checkAssem.Result)
                  return MyResult<VariantExaN>.Failure(string.Format("Field {0} - Switch selector ({1}): {2}"
                    , fieldIdx, item, checkAssem.ErrorMessage));

                // AseemExa marks a switch selector resolved as an Assem_32Bit assembly.
                result.SwitchSelectorField = Assembly_VariantExa_SwitchSelector.AseemExa;
                result.SwitchSelector = checkAssem.ReturnValue;
                isMatched = true;
              }
            }
            // Is assem
            if (!isMatched)
            {
              if (findPattern.StartsWith("Assem"))
              {
                // Reached only for names that start with Assem but not AssemExa, which are
                // resolved as AssemType.Assem.
                var checkAssem = FindAssemEntry(findPattern, AssemType.Assem, assemList);
                if (!checkAssem.Result)
                  return MyResult<VariantExaN>.Failure(string.Format("Field {0} - Switch selector ({1}): {2}"
                    , fieldIdx, item, checkAssem.ErrorMessage));

                result.SwitchSelectorField = Assembly_VariantExa_SwitchSelector.Aseem;
                result.SwitchSelector = checkAssem.ReturnValue;
                isMatched = true;
              }
            }

            // A selector with none of the three prefixes fails as unreferenced, with the selector
            // text in the message.
            if (isMatched)
              continue;
            // No any object matched
            else
              return MyResult<VariantExaN>.Failure(string.Format("Field {0} - Switch selector ({1}): Cannot be referenced."
                , fieldIdx, item));
          }
          #endregion
        }
        #endregion
        #region First Selection Value
        else if (fieldIdx == 7 || fieldIdx == 9)
        {
          // Selection values follow the same rule and 0 to 65535 bounds as in the Variant form.
          string target = fieldIdx == 7 ? "First" : "Second";
          #region Empty
          if (string.IsNullOrWhiteSpace(item))
          {
            return MyResult<VariantExaN>.Failure(string.Format("Field {0} - {1} Seletcion value: This required field is empty."
            , fieldIdx, target));
          }
          #endregion
          #region Not Empty
          else
          {
            var checkSelectionValue = EdsConvert.ToEdsUint(item, 0, UInt16.MaxValue);
            if (!checkSelectionValue.Result)
              return MyResult<VariantExaN>.Failure(string.Format("Field {0} - {1} Seletcion value: {2}"
                , fieldIdx, target, checkSelectionValue.ErrorMessage));
            else
            {
              if (fieldIdx == 7)
                result.FirstSelectionValue = checkSelectionValue.ReturnValue;
              else
                result.SecondSelectionValue = checkSelectionValue.ReturnValue;
            }
          }
          #endregion
        }
        #endregion
        #region First Selection Entry
        else if (fieldIdx == 8 || fieldIdx == 10)
        {
          string target = fieldIdx == 8 ? "First" : "Second";
          #region Empty
          if (string.IsNullOrWhiteSpace(item))
          {
            return MyResult<VariantExaN>.Failure(string.Format("Field {0} - {1} Seletcion entry: This required field is empty."
            , fieldIdx, target));
          }
          #endregion
          #region Not Empty
          else
          {
            #region Is Param
            // Selection entries here may be a parameter, an AssemExa assembly or a plain assembly;
            // the matching Field property is set alongside each entry to record which kind was
            // found.
            bool isMatched = false;
            if (!isMatched)
            {
              if (item.StartsWith("Param"))
              {
                var checkParam = FindParamEntry(item, ParamType.Normal, edsInfoParams, false);
                if (!checkParam.Result)
                  return MyResult<VariantExaN>.Failure(string.Format("Field {0} - {1} Seletcion entry: {2}"
                    , fieldIdx, target, checkParam.ErrorMessage));
                else
                {
                  if (fieldIdx == 8)
                  {
                    result.FirstSelectionEntryField = Assembly_VariantExa_SelectionEntry.Param;
                    result.FirstSelectionEntry = checkParam.ReturnValue;
                  }
                  else
                  {
                    result.SecondSelectionEntryField = Assembly_VariantExa_SelectionEntry.Param;
                    result.SecondSelectionEntry = checkParam.ReturnValue;
                  }
                  isMatched = true;
                }
              }
            }
            #endregion
            #region Is Assem_32Bit
            if (!isMatched)
            {
              // Tested before the plain Assem case for the same prefix reason as in the switch
              // selector.
              if (item.StartsWith("AssemExa"))
              {
                var checkParam = FindAssemEntry(item, AssemType.Assem_32Bit, assemList);
                if (!checkParam.Result)
                  return MyResult<VariantExaN>.Failure(string.Format("Field {0} - {1} Seletcion entry: {2}"
                    , fieldIdx, target, checkParam.ErrorMessage));
                else
                {
                  if (fieldIdx == 8)
                  {
                    result.FirstSelectionEntryField = Assembly_VariantExa_SelectionEntry.AseemExa;
                    result.FirstSelectionEntry = checkParam.ReturnValue;
                  }
                  else
                  {
                    result.SecondSelectionEntryField = Assembly_VariantExa_SelectionEntry.AseemExa;
                    result.SecondSelectionEntry = checkParam.ReturnValue;
                  }
                  isMatched = true;
                }
              }
            }
            #endregion
            #region Is Assem
            if (!isMatched)
            {
              if (item.StartsWith("Assem"))
              {
                // A lookup failure returns at once instead of trying other kinds, so a name with a
                // known prefix but no matching object is reported with the lookup's own message.
                var checkParam = FindAssemEntry(item, AssemType.Assem, assemList);
                if (!checkParam.Result)
                  return MyResult<VariantExaN>.Failure(string.Format("Field {0} - {1} Seletcion entry: {2}"
                    , fieldIdx, target, checkParam.ErrorMessage));
                else
                {
                  if (fieldIdx == 8)
                  {
                    result.FirstSelectionEntryField = Assembly_VariantExa_SelectionEntry.Aseem;
                    result.FirstSelectionEntry = checkParam.ReturnValue;
                  }
                  else
                  {
                    result.SecondSelectionEntryField = Assembly_VariantExa_SelectionEntry.Aseem;
                    result.SecondSelectionEntry = checkParam.ReturnValue;
                  }
                  isMatched = true;
                }
              }
            }
            #endregion
            #region No Matched
            // A name with none of the three prefixes is reported as unreferenced; this message
            // names First or Second rather than the entry text.
            if (!isMatched)
            {
              return MyResult<VariantExaN>.Failure(string.Format("Field {0} - {1} Seletcion entry: Cannot be referenced.", fieldIdx, target));
            }
            #endregion
          }
          #endregion
        }
        #endregion
      }

      #region Subsequent Selection
      // Same even-count rule as the Variant form: a total above ten that is odd fails before any
      // pair is read.
      if (fieldList.Count > 10 && fieldList.Count % 2 == 1)
        return MyResult<VariantExaN>.Failure("The total number of fields is not even.");
      List<VariantExaN.SubsequentSelection> resultList = new List<VariantExaN.SubsequentSelection>();
      // Pairs are read from idx 10 and 11 onward; messages report idx + 1 and idx + 2 as 1-based
      // field numbers, for example fields 13 and 14 when idx is 12.
      for (int idx = 10; idx < fieldList.Count; idx += 2)
      {
        var value = fieldList[idx];
        var entry = fieldList[idx + 1];
        VariantExaN.SubsequentSelection selection = new VariantExaN.SubsequentSelection();
        if (string.IsNullOrWhiteSpace(value))
          return MyResult<VariantExaN>.Failure(string.Format("Field {0} - Subsequent Selection values ({1}): This field is empty."
            , idx + 1, value));
        // Values are parsed with bounds 0 and UInt16.MaxValue, as in the first two selection
        // values.
        var checkValue = EdsConvert.ToEdsUint(value, 0, UInt16.MaxValue);
        if (!checkValue.Result)
          return MyResult<VariantExaN>.Failure(string.Format("Field {0} - Subsequent Selection values ({1}): {2}"
            , idx + 1, value, checkValue.ErrorMessage));
        selection.Value = checkValue.ReturnValue;

        if (string.IsNullOrWhiteSpace(entry))
          return MyResult<VariantExaN>.Failure(string.Format("Field {0} - Subsequent Selection entries ({1}): This field is empty."
            , idx + 2, entry));

        #region Is Param
        // Each subsequent entry is tried as Param, AssemExa, Assem and finally Array; an array
        // reference is accepted only in these subsequent entries, not in fields 8 and 10.
        bool isMatched = false;
        if (!isMatched)
        {
          if (entry.StartsWith("Param"))
          {
            var checkParam = FindParamEntry(entry, ParamType.Normal, edsInfoParams, false);
            if (!checkParam.Result)
              return MyResult<VariantExaN>.Failure(string.Format("Field {0} - Subsequent Selection entries ({1}): {2}"
                , idx + 2, entry, checkParam.ErrorMessage));

            // EntryField records the kind of the resolved object, since Entry here can hold a
            // parameter, an assembly or an array.
            selection.EntryField = Assembly_VariantExa_SelectionEntry.Param;
            selection.Entry = checkParam.ReturnValue;
            isMatched = true;
          }
        }
        #endregion
        #region Is Assem_32Bit
        if (!isMatched)
        {
          if (entry.StartsWith("AssemExa"))
          {
            // AssemExa is checked before Assem so that 'AssemExa' names resolve as Assem_32Bit
            // rather than being caught by the shorter prefix.
            var checkParam = FindAssemEntry(entry, AssemType.Assem_32Bit, assemList);
            if (!checkParam.Result)
              return MyResult<VariantExaN>.Failure(string.Format("Field {0} - Subsequent Selection entries ({1}): {2}"
                , idx + 2, entry, checkParam.ErrorMessage));

            selection.EntryField = Assembly_VariantExa_SelectionEntry.AseemExa;
            selection.Entry = checkParam.ReturnValue;
            isMatched = true;
          }
        }
        #endregion
        #region Is Assem
        if (!isMatched)
        {
          if (entry.StartsWith("Assem"))
          {
            var checkParam = FindAssemEntry(entry, AssemType.Assem, assemList);
            if (!checkParam.Result)
              return MyResult<VariantExaN>.Failure(string.Format("Field {0} - Subsequent Selection entries ({1}): {2}"
                , idx + 2, entry, checkParam.ErrorMessage));

            selection.EntryField = Assembly_VariantExa_SelectionEntry.Aseem;
            selection.Entry = checkParam.ReturnValue;
            isMatched = true;
          }
        }
        #endregion
        #region Is Array
        // Array names are resolved against arrayList through FindArrayEntry.
        if (!isMatched)
        {
          if (entry.StartsWith("Array"))
          {
            var checkArray = FindArrayEntry(entry, arrayList);
            if (!checkArray.Result)
              return MyResult<VariantExaN>.Failure(string.Format("Field {0} - Subsequent Selection entries ({1}): {2}"
                , idx + 2, entry, checkArray.ErrorMessage));

            selection.EntryField = Assembly_VariantExa_SelectionEntry.Array;
            selection.Entry = checkArray.ReturnValue;
            isMatched = true;
          }
        }
        #endregion
        #region No Matched
        // Unrecognised prefixes fail here, which ends the whole parse, so a partly built list is
        // never assigned to the result.
        if (!isMatched)
          return MyResult<VariantExaN>.Failure(string.Format("Field {0} - Subsequent Selection entries ({1}): Cannot be referenced.", idx + 2, entry));
        #endregion
        resultList.Add(selection);
      }
      // As in the Variant form, the list is assigned even when no pairs exist, so it is non-null
      // on every successful return.
      result.SubsequentSelectionList = resultList;
      #endregion

      // Properties whose fields were absent from a short list keep their initial values in the
      // returned object.
      return MyResult<VariantExaN>.OK(result);
      #endregion
    }
    #endregion
  }
}
