/*
 * Holds the editable parameter values of one device description and keeps each value's visibility,
 * writability and dependent values in step with association rules. The description comes as a set
 * of entries that differ by firmware version. A constructor loads the entries, and Init picks the
 * lowest version, builds the values and runs the rules once. Every version-change method ends in
 * ChangeDdfVersion, which rebuilds the values for the new entry and carries over values, mappings
 * and user comments by parameter number. Each value's PropertyChanged handler re-runs the rules
 * when its Value changes, and a suspend flag stops the rules' own writes from starting a nested
 * evaluation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.DescriptionFile.Manager;
using Logger = Obledex.PLC.Common.Logger;
using MoreLinq;

namespace Obledex.PLC.DescriptionFile.DdfParameter
{
    public class ParameterDataCreator
    {
        /// <summary>
        /// Set while AssociationChange runs, so values it writes come back through
        /// DdfParameterValue_PropertyChanged and return at once instead of starting a nested pass;
        /// it is cleared in a finally block even when a rule throws.
        /// </summary>
        private bool _isSuspendAssociationChangeNotify;

        /// <summary>
        /// Values for DdfInfo's parameters, sorted by Id when first built and by Param_N after a
        /// version switch; a switch replaces the whole list, which is why handlers are attached
        /// again afterwards.
        /// </summary>
        private List<DdfParameterValue> _ddfParameterValueList;

        /// <summary>
        /// The two flags are merged into one for the loader. If no entry is found, Init leaves
        /// DdfInfo and CurrentDdfVersion null and the value list empty.
        /// </summary>
        public ParameterDataCreator(long deviceId, bool isMainModule, bool isGroupMaster)
        {
            DdfInfoList = DiaReader.GetDdfInfos(deviceId, isMainModule || isGroupMaster);
            Init();
        }

        public ParameterDataCreator(string ddfPath)
        {
            DdfInfoList = DiaReader.GetDdfInfos(ddfPath);
            Init();
        }

        /// <summary>
        /// Copies the selected entry and version and clones every value, but shares the same
        /// DdfInfoList and attaches no PropertyChanged handlers, so changes to the copy's values do
        /// not re-run association rules until ChangeDdfVersion attaches them.
        /// </summary>
        public ParameterDataCreator(ParameterDataCreator parameterDataCreator)
        {
            _ddfParameterValueList = new List<DdfParameterValue>();
            DdfInfo = parameterDataCreator.DdfInfo;
            DdfInfoList = parameterDataCreator.DdfInfoList;
            CurrentDdfVersion = parameterDataCreator.CurrentDdfVersion;
            foreach (var parameter in parameterDataCreator._ddfParameterValueList)
            {
                _ddfParameterValueList.Add(new DdfParameterValue(parameter));
            }
        }

        public IDdfInfo DdfInfo { get; private set; }

        public IEnumerable<IDdfInfo> DdfInfoList { get; private set; }

        public string CurrentDdfVersion { get; private set; }

        /// <summary>
        /// Returns the live list rather than a copy; a later version switch replaces the list, so a
        /// caller holding this result keeps the old values.
        /// </summary>
        public IEnumerable<IDdfParameterValue> GetDdfParameterValuesList()
        {
            return this._ddfParameterValueList;
        }

        /// <summary>
        /// Switches only to an exact FWVer match; with no match it logs the requested version
        /// together with every available one and leaves the current state unchanged.
        /// </summary>
        public bool ChangeDdfVersion(string version)
        {
            IDdfInfo taget = DdfInfoList.FirstOrDefault(x => x.Basic.FWVer == version);
            if (taget == null)
            {
                var prodType = DdfInfoList.FirstOrDefault().Product.ProductInformation.ProdType;
                Logger.Log.Write(Logger.Level.Error, string.Format(Language.UserInterface.ChangeDdfVersionFail, version, prodType));
                Logger.Log.Write(Logger.Level.Debug, $"{prodType}: Change DDF version to {version} failed. Available version(s): {string.Join(", ", DdfInfoList.Select(x => x.Basic.FWVer).ToArray())}");

                return false;
            }
            else
            {
                DdfInfo = taget;
                // InitialFWValue compares against CurrentDdfVersion to skip the rebuild when the
                // version is unchanged, so it must run before CurrentDdfVersion is updated; the
                // rules then run against the new entry's AssocParList.
                InitialFWValue(version);
                CurrentDdfVersion = version;
                AssociationChange();
                foreach (var value in _ddfParameterValueList)
                {
                    // Removing before adding keeps exactly one handler per value, whether the
                    // value was kept because the version did not change or was freshly created by
                    // the rebuild.
                    value.PropertyChanged -= DdfParameterValue_PropertyChanged;
                    value.PropertyChanged += DdfParameterValue_PropertyChanged;
                }

                return true;
            }
        }

        /// <summary>
        /// Chooses the nearest version not above the target, falling back to the lowest one.
        /// </summary>
        public bool ChangeToMostCompatibleDdfVersion(string targetVersion)
        {
            return ChangeToClosetDdfVersion(targetVersion, true);
        }

        /// <summary>
        /// Walks the versions in string order, not numeric order, so "1.10" sorts before "1.9".
        /// Example with versions 1.00, 1.02, 1.05 and target 1.03: selecting lower, newVersion goes
        /// 1.00, 1.02, then 1.05 compares greater and the loop stops, giving 1.02; selecting
        /// higher, 1.05 is assigned before the break, giving 1.05. A target below all versions
        /// gives the first in both modes, and one above all gives the last.
        /// </summary>
        public bool ChangeToClosetDdfVersion(string targetVersion, bool selectLowerVersion)
        {
            if (!DdfInfoList.Any())
            {
                return false;
            }

            var versionList = DdfInfoList
                .Select(x => x.Basic.FWVer)
                .OrderBy(q => q);

            if (!versionList.Any())
            {
                return false;
            }

            var newVersion = versionList.First();
            foreach (var version in versionList)
            {
                // An exact match wins in either mode.
                if (version == targetVersion)
                {
                    newVersion = targetVersion;
                    break;
                }

                // In higher mode the assignment comes before the break, so the first version above
                // the target is the one kept.
                if (!selectLowerVersion)
                {
                    newVersion = version;
                }

                if (string.Compare(version, targetVersion) > 0)
                {
                    break;
                }

                if (selectLowerVersion)
                {
                    newVersion = version;
                }
            }

            return ChangeDdfVersion(newVersion);
        }

        /// <summary>
        /// Orders by System.Version, which compares each component as a number, so here 1.10 comes
        /// after 1.9; an empty list makes Last throw, and a string that Version cannot parse throws
        /// as well.
        /// </summary>
        public bool ChangeToLatestDdfVersion()
        {
            var lastVersion = DdfInfoList
                .Select(x => x.Basic.FWVer)
                .OrderBy(q => new Version(q))
                .Last();

            return ChangeDdfVersion(lastVersion);
        }

        /// <summary>
        /// Reloads the device's entries and moves to the closest version not above the current one.
        /// If the current version still exists, DdfInfo is replaced by the reloaded entry but
        /// InitialFWValue skips the rebuild, so the existing values are kept.
        /// </summary>
        public bool ReloadDdf(long deviceId, bool isMainModule, bool isGroupMaster)
        {
            DdfInfoList = DiaReader.GetDdfInfos(deviceId, isMainModule || isGroupMaster);
            return ChangeToClosetDdfVersion(CurrentDdfVersion, true);
        }

        /// <summary>
        /// Evaluates every association rule of DdfInfo in Id order. A rule whose source satisfies
        /// its condition either writes its destination values (rating) or records a visible or
        /// enabled state for its destinations. Because rules run in order, a rating write is seen
        /// by later rules that read that parameter. States are applied only after all rules have
        /// run, and any value no rule decided is reset to visible and enabled.
        /// </summary>
        public void AssociationChange()
        {
            // Returning here is what keeps writes made by rating rules from recursing into another
            // pass.
            if (_isSuspendAssociationChangeNotify)
            {
                return;
            }

            try
            {
                _isSuspendAssociationChangeNotify = true;

                var finallyVisible = new Dictionary<IDdfParameterValue, bool>();
                var finallyEnable = new Dictionary<IDdfParameterValue, bool>();
                foreach (var assocPar in DdfInfo.Parameter.AssocParList.OrderBy(x => x.Id))
                {
                    // SrcParamNo is text and is parsed here, so a non-numeric value throws; rules
                    // whose source parameter is absent from this version are skipped.
                    var srcParam_N = int.Parse(assocPar.SrcParamNo);
                    var tmp = _ddfParameterValueList.FirstOrDefault(x => x.Param_N == srcParam_N);
                    if (tmp == null)
                    {
                        continue;
                    }
                    var dstParamList = assocPar.DstParamNo.SplitParamNoToList();
                    // With SrcBitNo the condition is tested against that bit field of the source,
                    // read through GetSetNValue; otherwise it is tested against the whole value.
                    var value = assocPar.SrcBitNo == null ? tmp.Value : tmp.GetSetNValue(assocPar.SrcBitNo.Value);

                    if (!IsMatchCondition(assocPar, value))
                    {
                        continue;
                    }

                    var targetParameters = _ddfParameterValueList.Where(x => dstParamList.Contains(x.Param_N));
                    if (assocPar.Control == Control.AssocRating)
                    {
                        NotifyAssociateParameter(assocPar, targetParameters);
                    }
                    // Dictionary assignment lets the last matching rule for a destination win; for
                    // example, a hide rule with Id 1 and a show rule with Id 2 on the same
                    // parameter leave it visible.
                    switch (assocPar.Control)
                    {
                        case Control.AssocHide:
                            targetParameters.ForEach(x => finallyVisible[x] = false);
                            break;
                        case Control.AssocShow:
                            targetParameters.ForEach(x => finallyVisible[x] = true);
                            break;
                        case Control.AssocReadOnly:
                            targetParameters.ForEach(x => finallyEnable[x] = false);
                            break;
                        case Control.AssocWritable:
                            targetParameters.ForEach(x => finallyEnable[x] = true);
                            break;
                    }
                }

                // Applied only after the loop, so a value does not flip between states while rules
                // are still being evaluated.
                foreach (var kvp in finallyVisible)
                {
                    kvp.Key.Visible = kvp.Value;
                }
                foreach (var kvp in finallyEnable)
                {
                    kvp.Key.Enabled = kvp.Value;
                }

                // 有些參數之前被關聯設為不可見或不可寫之後 又找不到關聯關係因此還原
                foreach (var parameterValue in _ddfParameterValueList.Except(finallyVisible.Keys.ToList()))
                {
                    parameterValue.Visible = true;
                }
                foreach (var parameterValue in _ddfParameterValueList.Except(finallyEnable.Keys.ToList()))
                {
                    parameterValue.Enabled = true;
                }
            }
            finally
            {
                _isSuspendAssociationChangeNotify = false;
            }
        }

        /// <summary>
        /// Builds the value list for the lowest available version. With no entries, or none
        /// matching, DdfInfo stays null, the list stays empty and no handlers are attached.
        /// </summary>
        private void Init()
        {
            _ddfParameterValueList = new List<DdfParameterValue>();
            var minumumDdfVersion = GetMinimumVersion();
            DdfInfo = DdfInfoList.FirstOrDefault(x => x.Basic.FWVer == minumumDdfVersion);
            if (DdfInfo == null)
            {
                return;
            }
            // CurrentDdfVersion is still null here, so InitialFWValue does not skip and builds the
            // list from scratch.
            InitialFWValue(minumumDdfVersion);
            CurrentDdfVersion = minumumDdfVersion;
            AssociationChange();
            foreach (var value in _ddfParameterValueList)
            {
                value.PropertyChanged += DdfParameterValue_PropertyChanged;
            }
        }

        /// <summary>
        /// Re-runs all rules, but only when at least one rule names this parameter as its source;
        /// the match compares SrcParamNo as text with Param_N converted to a string.
        /// </summary>
        private void AssociationChange(IDdfParameterValue parameter)
        {
            if (!DdfInfo.Parameter.AssocParList
                .Where(x => x.SrcParamNo.Equals(parameter.Param_N.ToString()))
                .Any())
            {
                return;
            }

            AssociationChange();
        }

        /// <summary>
        /// Only changes to Value trigger the rules; changes to Visible, Enabled or any other
        /// property are ignored.
        /// </summary>
        private void DdfParameterValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is DdfParameterValue && e.PropertyName == nameof(DdfParameterValue.Value)))
            {
                return;
            }

            AssociationChange(sender as IDdfParameterValue);
        }

        /// <summary>
        /// Converts the value from a hex string to an integer and compares it with the rule's
        /// bounds; InRange and OutRange treat SrcValue1 and SrcValue2 as inclusive limits. Example:
        /// with bounds 2 and 5, the value "0005" gives 5, so InRange is true and OutRange is false.
        /// An unlisted condition throws, and the exception leaves AssociationChange after its
        /// finally block clears the suspend flag.
        /// </summary>
        private bool IsMatchCondition(IAssocPar assocPar, string value)
        {
            var value2 = value.ConvertHexStringToInt32();

            switch (assocPar.Condition)
            {
                case Condition.InRange:
                    return value2 >= assocPar.SrcValue1 && value2 <= assocPar.SrcValue2;
                case Condition.OutRange:
                    return value2 < assocPar.SrcValue1 || value2 > assocPar.SrcValue2;
                case Condition.Equal:
                    return value2 == assocPar.SrcValue1;
                case Condition.NotEqual:
                    return value2 != assocPar.SrcValue1;
                case Condition.GreaterThan:
                    return value2 > assocPar.SrcValue1;
                case Condition.LessThan:
                    return value2 < assocPar.SrcValue1;
                case Condition.GreaterThanOrEqual:
                    return value2 >= assocPar.SrcValue1;
                case Condition.LessThanOrEqual:
                    return value2 <= assocPar.SrcValue1;
                default:
                    throw new ArgumentOutOfRangeException(nameof(assocPar));
            }
        }

        /// <summary>
        /// For a rating rule without a combo group, writes DstValue into bit field DstBitNo, or
        /// into the whole value, of every destination. With a combo group, it records the group
        /// number in each destination's ComboGrpNoMap under the bit number, or under an empty key
        /// for the whole value. It then checks that the current selection belongs to that group and
        /// switches to the group's first item otherwise. Values written here raise PropertyChanged,
        /// but the suspend flag keeps them from starting another pass.
        /// </summary>
        private void NotifyAssociateParameter(IAssocPar assocPar, IEnumerable<IDdfParameterValue> parameterList)
        {
            switch (assocPar.Control)
            {
                case Control.AssocRating:
                    if (assocPar.ComboGrpNo == null)
                    {
                        #region 非下拉式選單
                        if (assocPar.DstBitNo != null)
                        {
                            parameterList.Cast<DdfParameterValue>().ToList().ForEach(x => x.SetSetNValue(assocPar.DstBitNo.Value, assocPar.DstValue));
                        }
                        else
                        {
                            parameterList.Cast<DdfParameterValue>().ToList().ForEach(x => x.SetValue(assocPar.DstValue));
                        }
                        #endregion
                    }
                    else
                    {
                        #region 下拉式選單
                        // 保存下拉式齋單群組號 有這個群組號 功能才會執行
                        foreach (var parameter in parameterList)
                        {
                            if (assocPar.DstBitNo != null)
                            {
                                parameterList.ToList().ForEach(x => x.ComboGrpNoMap[assocPar.DstBitNo.ToString()] = assocPar.ComboGrpNo.ToString());
                            }
                            else
                            {
                                parameterList.ToList().ForEach(x => x.ComboGrpNoMap[string.Empty] = assocPar.ComboGrpNo.ToString());
                            }
                        }

                        if (assocPar.DstBitNo != null)
                        {
                            foreach (var parameter in parameterList)
                            {
                                // The bit-field value is hex, and its decimal form is compared
                                // with each item's Index text; for example, "000A" looks for Index
                                // "10".
                                var value = parameter.GetSetNValue(assocPar.DstBitNo.GetValueOrDefault());
                                var item = parameter.Parameter.BitComboPar.ComboSets.FirstOrDefault(x => x.ComboSetId == assocPar.DstBitNo.GetValueOrDefault())
                                    .Items.FirstOrDefault(x => x.Index == value.ConvertHexStringToInt32().ToString());
                                if (item != null)
                                {
                                    // When the selected item's group list lacks the rule's group,
                                    // the first item in the same combo set whose list contains it
                                    // is chosen, and its Index is written back as four-digit hex;
                                    // for example, Index "12" becomes "000C".
                                    if (!item.ItemGrpNo.SplitParamNoToList().Contains(assocPar.ComboGrpNo.GetValueOrDefault()))
                                    {
                                        var val = int.Parse(parameter.Parameter.BitComboPar.ComboSets.FirstOrDefault(x => x.ComboSetId == assocPar.DstBitNo.GetValueOrDefault())
                                            .Items.FirstOrDefault(x => x.ItemGrpNo.SplitParamNoToList().Contains(assocPar.ComboGrpNo.GetValueOrDefault())).Index).ToString("X4");
                                        parameter.SetSetNValue(assocPar.DstBitNo.GetValueOrDefault(), val);
                                    }
                                }
                                else
                                {
                                    // No item matched by Index. With no combo sets at all this
                                    // returns from the whole method, so any remaining destinations
                                    // are not processed. Otherwise the value is taken as a
                                    // position in the Items list, and the replacement is written
                                    // as the matching item's position rather than its Index.
                                    if (!parameter.Parameter.BitComboPar.ComboSets.Any())
                                    {
                                        return;
                                    }
                                    item = parameter.Parameter.BitComboPar.ComboSets.FirstOrDefault(x => x.ComboSetId == assocPar.DstBitNo.GetValueOrDefault())
                                        .Items[value.ConvertHexStringToInt32()];
                                    if (!item.ItemGrpNo.SplitParamNoToList().Contains(assocPar.ComboGrpNo.GetValueOrDefault()))
                                    {
                                        var val = parameter.Parameter.BitComboPar.ComboSets.FirstOrDefault(x => x.ComboSetId == assocPar.DstBitNo.GetValueOrDefault())
                                            .Items.IndexOf(parameter.Parameter.BitComboPar.ComboSets.FirstOrDefault(x => x.ComboSetId == assocPar.DstBitNo.GetValueOrDefault())
                                                .Items.FirstOrDefault(x => x.ItemGrpNo.SplitParamNoToList().Contains(assocPar.ComboGrpNo.GetValueOrDefault()))).ToString("X4");
                                        parameter.SetSetNValue(assocPar.DstBitNo.GetValueOrDefault(), val);
                                    }
                                }
                            }
                        }
                        else
                        {
                            #region parameter ComboParList
                            foreach (var parameter in parameterList)
                            {
                                // Same check for a whole-value combo. The value's decimal form is
                                // looked up against each entry's Index, or by position when no
                                // Index matches. A selection outside the group is replaced by the
                                // group's first entry, written as four-digit hex.
                                var comboParInfo = parameter.Parameter.ComboParList.FirstOrDefault(x => x.Index == parameter.Value.ConvertHexStringToInt32().ToString());
                                if (comboParInfo != null)
                                {
                                    if (!comboParInfo.ItemGrpNo.SplitParamNoToList().Contains(assocPar.ComboGrpNo.GetValueOrDefault()))
                                    {
                                        var val = int.Parse(parameter.Parameter.ComboParList.FirstOrDefault(x => x.ItemGrpNo.SplitParamNoToList().Contains(assocPar.ComboGrpNo.GetValueOrDefault())).Index).ToString("X4");
                                        parameter.SetValue(val);
                                    }
                                }
                                else
                                {
                                    if (!parameter.Parameter.ComboParList.Any())
                                    {
                                        return;
                                    }
                                    comboParInfo = parameter.Parameter.ComboParList[parameter.Value.ConvertHexStringToInt32()];
                                    if (!comboParInfo.ItemGrpNo.SplitParamNoToList().Contains(assocPar.ComboGrpNo.GetValueOrDefault()))
                                    {
                                        var val = parameter.Parameter.ComboParList.IndexOf(parameter.Parameter.ComboParList.FirstOrDefault(x => x.ItemGrpNo.SplitParamNoToList().Contains(assocPar.ComboGrpNo.GetValueOrDefault()))).ToString("X4");
                                        parameter.SetValue(val);
                                    }
                                }
                            }
                            #endregion
                        }
                        #endregion
                    }
                    break;
                case Control.AssocReadOnly:
                    parameterList.ToList().ForEach(x => x.Enabled = false);
                    break;
                case Control.AssocWritable:
                    parameterList.ToList().ForEach(x => x.Enabled = true);
                    break;
                case Control.AssocHide:
                    parameterList.ToList().ForEach(x => x.Visible = false);
                    break;
                case Control.AssocShow:
                    parameterList.ToList().ForEach(x => x.Visible = true);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(assocPar));
            }
        }

        /// <summary>
        /// Parses each FWVer with System.Version to find the numeric minimum. It then returns the
        /// original string at that position, so it still equals FWVer exactly in later lookups; for
        /// example, "01.02" rather than the normalized "1.2". Returns an empty string when there
        /// are no entries.
        /// </summary>
        private string GetMinimumVersion()
        {
            var targetVersions = DdfInfoList
                .Select(x => x.Basic.FWVer)
                .ToList();
            if (!targetVersions.Any())
            {
                return string.Empty;
            }

            var list = new List<Version>();
            foreach (var version in targetVersions)
            {
                var ver = new Version(version);
                list.Add(ver);
            }

            var idx = list.IndexOf(list.Min());
            return targetVersions[idx];
        }

        /// <summary>
        /// Skips when the version is already current, so repeating a switch keeps the values. With
        /// an empty list, the values are created from DdfInfo's parameters in Id order. Otherwise,
        /// new values are created for the target version, and each old value passes its Value,
        /// MappingInformation and user comments to the new value with the same Param_N. Old
        /// parameters absent from the new version are dropped, and new ones keep their defaults.
        /// </summary>
        private void InitialFWValue(string version)
        {
            if (CurrentDdfVersion == version)
            {
                return;
            }

            if (!_ddfParameterValueList.Any())
            {
                foreach (var parameter in this.DdfInfo.Parameter.ParameterList.OrderBy(x => x.Id))
                {
                    var parameterValue = new DdfParameterValue(parameter, DdfInfo.Product.ProductInformation.ProdType, true);
                    _ddfParameterValueList.Add(parameterValue);
                }
            }
            else
            {
                var tempList = new List<DdfParameterValue>();
                foreach (var parameter in DdfInfoList.FirstOrDefault(x => x.Basic.FWVer == version).Parameter.ParameterList)
                {
                    var parameterValue = new DdfParameterValue(parameter, DdfInfo.Product.ProductInformation.ProdType, true);
                    tempList.Add(parameterValue);
                }

                foreach (var parameter in _ddfParameterValueList)
                {
                    var newParameter = tempList.FirstOrDefault(x => x.Param_N == parameter.Param_N);
                    if (newParameter != null)
                    {
                        newParameter.SetValue(parameter.Value);
                        newParameter.MappingInformation = parameter.MappingInformation;
                        newParameter.ResetUserComments();
                        // After the reset, comments are copied slot by slot up to the new value's
                        // count; slots beyond the old list get an empty string, and old comments
                        // beyond the new count are dropped. For example, 3 old slots and 5 new
                        // ones leave slots 3 and 4 empty.
                        for (int i = 0; i < newParameter.UserComments.Count; i++)
                        {
                            if (i >= parameter.UserComments.Count)
                            {
                                newParameter.SetUserComment(i, string.Empty);
                            }
                            else
                            {
                                newParameter.SetUserComment(i, parameter.UserComments[i]);
                            }
                        }
                    }
                }

                // Sorted by Param_N here, not by Id as in the first build.
                _ddfParameterValueList = tempList.OrderBy(x => x.Param_N).ToList();
            }
        }
    }
}
