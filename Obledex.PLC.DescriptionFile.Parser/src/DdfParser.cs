/*
 * Builds the per-mode parts of a device description from parsed user-define data. For a given mode
 * id, each helper filters the Mapping tables for rows that link that mode to item ids. It then
 * resolves those ids against the UserDefineRelated tables or the UserDefine lists, turning text
 * fields into numbers and enum values. The helpers keep no state between calls and each receives
 * the same data objects as arguments. When no mapping row matches a mode, most of them return an
 * empty list. A lookup that fails partway returns null or a partial list, depending on the helper.
 * GetParamMenuList calls GetParamRwList once for each menu it adds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.DescriptionFile.Structure;
using Obledex.PLC.Language;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.ProjectFile.V0003;
using Obledex.PLC.DescriptionFile.Structure.DDF.UserDefine.Mapping;
using Obledex.PLC.DescriptionFile.Structure.DDF.UserDefine.XML;
using DataExchangeMenu = Obledex.PLC.DescriptionFile.Structure.DataExchangeMenu;
using ParamMenu = Obledex.PLC.DescriptionFile.Structure.ParamMenu;

namespace Obledex.PLC.DescriptionFile.Parser
{
    internal sealed partial class DdfParser
    {
        #region Private Methond
        /// <summary>
        /// Yields one DeviceStatus per device-status mapping row of the mode, in mapping order and
        /// without removing duplicates. Each row's NormalExchangedInputId is resolved against
        /// NormalExchangeInputList to build the item for that port.
        /// </summary>
        private List<IDeviceStatus> GetDeviceStatusList(
            long modeId,
            Mapping mappingData,
            UserDefineRelated relatedData)
        {
            var result = new List<IDeviceStatus>();

            var deviceStatusRowList = mappingData.DeviceStatusList
                .Where(x => x.ModeId == modeId);
            // The Where query is deferred, so Any() runs the filter once here and the foreach runs
            // it again. A mode with no rows returns the empty list.
            if (!deviceStatusRowList.Any())
            {
                return result;
            }

            foreach (var mappingRow in deviceStatusRowList)
            {
                #region Get Normal Exchange Item
                var normalExchangeInputRow = relatedData.NormalExchangeInputList
                    .FirstOrDefault(x => x.ItemId == mappingRow.NormalExchangedInputId);

                // convert string to long
                long.TryParse(normalExchangeInputRow.BitBegin, out long bitBegin);
                // The TryParse results are not checked, so empty or non-numeric text such as "" or
                // "abc" leaves bitBegin, wordBegin or length at 0.
                long.TryParse(normalExchangeInputRow.WordBegin, out long wordBegin);
                long.TryParse(normalExchangeInputRow.Length, out long length);

                // convert string(primary keyword) to enum
                var dataUnit = normalExchangeInputRow.DataUnit.GetEnumValueFromPrimaryKeyword<DataUnit>();

                // Here the data unit comes from the primary keyword conversion and BitBegin is
                // filled. GetNormalExchangeList instead decodes numeric codes and never sets
                // BitBegin.
                var normalExchangeItem = new NormalExchangeItem()
                {
                    ItemId = normalExchangeInputRow.ItemId,
                    DataUnit = dataUnit,
                    BitBegin = bitBegin,
                    WordBegin = wordBegin,
                    Length = length,
                    NameENG = normalExchangeInputRow.Name,
                    NameCHS = normalExchangeInputRow.NameCHS,
                    NameCHT = normalExchangeInputRow.NameCHT,
                };
                #endregion

                // The long ItemId is cast to uint. In an unchecked context a value outside the
                // uint range wraps, so -1 becomes 4294967295.
                var deviceStatus = new DeviceStatus()
                {
                    PortIndex = (uint)mappingRow.ItemId,
                    NormalExchangeItem = normalExchangeItem,
                };
                result.Add(deviceStatus);
            }

            return result;
        }

        private List<string> GetGroupAttributeList(string groupAttribute)
        {
            // Splits on '|' and drops empty pieces, so "A||B|" gives ["A", "B"] and "" gives an
            // empty list. Whitespace around pieces is kept.
            return groupAttribute.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        /// <summary>
        /// Resolves the normal exchange items of one mode, reading the input side when getInput is
        /// true and the output side otherwise. The mode must exist in ModeList, and only the first
        /// NormalExchange mapping row for the mode is used.
        /// </summary>
        private List<INormalExchangeItem> GetNormalExchangeList(
            long modeId,
            bool getInput,
            Mapping mappingData,
            UserDefineRelated relatedData)
        {
            var result = new List<INormalExchangeItem>();
            var modeRow = relatedData.ModeList
                .FirstOrDefault(x => x.ItemId == modeId);
            if (modeRow == null)
            {
                return result;
            }

            var mappingNormalExchangeRow = mappingData.NormalExchangeList
                .FirstOrDefault(x => x.ModeId == modeId);
            if (mappingNormalExchangeRow == null)
            {
                return result;
            }

            // 判斷是取input or output
            var relatedNormalExchangeItemIdList = getInput == true ? mappingNormalExchangeRow.NormalExchangeInput : mappingNormalExchangeRow.NormalExchangeOutput;
            // A mapping row whose chosen id list is null yields an empty list.
            if (relatedNormalExchangeItemIdList == null)
            {
                return result;
            }

            foreach (var normalExchangeItemId in relatedNormalExchangeItemIdList)
            {
                // These three strings are filled from whichever row matched, so the conversion
                // below is shared by the input and output branches.
                NormalExchangeItem normalExchangeItem = null;
                string strDataUnit;
                string strWordBegin;
                string strLength;

                if (getInput)
                {
                    var normalExchangeItemInputRow = relatedData.NormalExchangeInputList
                        .FirstOrDefault(x => x.ItemId == normalExchangeItemId);
                    // An id with no matching row stops the loop and returns the items gathered so
                    // far. Ids after it are not processed.
                    if (normalExchangeItemInputRow == null)
                    {
                        return result;
                    }
                    normalExchangeItem = new NormalExchangeItem()
                    {
                        ItemId = normalExchangeItemInputRow.ItemId,
                        NameENG = normalExchangeItemInputRow.Name,
                        NameCHS = normalExchangeItemInputRow.NameCHS,
                        NameCHT = normalExchangeItemInputRow.NameCHT,
                    };
                    strDataUnit = normalExchangeItemInputRow.DataUnit;
                    strWordBegin = normalExchangeItemInputRow.WordBegin;
                    strLength = normalExchangeItemInputRow.Length;
                }
                else
                {
                    var normalExchangeItemOutputRow = relatedData.NormalExchangeOutputList
                        .FirstOrDefault(x => x.ItemId == normalExchangeItemId);
                    if (normalExchangeItemOutputRow == null)
                    {
                        // Same early return as the input branch: the result holds only the items
                        // built before this id.
                        return result;
                    }

                    normalExchangeItem = new NormalExchangeItem()
                    {
                        ItemId = normalExchangeItemOutputRow.ItemId,
                        NameENG = normalExchangeItemOutputRow.Name,
                        NameCHS = normalExchangeItemOutputRow.NameCHS,
                        NameCHT = normalExchangeItemOutputRow.NameCHT,
                    };
                    strDataUnit = normalExchangeItemOutputRow.DataUnit;
                    strWordBegin = normalExchangeItemOutputRow.WordBegin;
                    strLength = normalExchangeItemOutputRow.Length;
                }

                // Data units are numeric codes here: "0" gives Bit_1, "1" gives Bit_16 and "2"
                // gives Bit_32. Any other text throws, so the whole call fails rather than
                // skipping the item.
                if (strDataUnit.Equals("0"))
                {
                    normalExchangeItem.DataUnit = DataUnit.Bit_1;
                }
                else if (strDataUnit.Equals("1"))
                {
                    normalExchangeItem.DataUnit = DataUnit.Bit_16;
                }
                else if (strDataUnit.Equals("2"))
                {
                    normalExchangeItem.DataUnit = DataUnit.Bit_32;
                }
                else
                {
                    throw new NotImplementedException("Not support DataUnit");
                }

                // An empty or unparsable WordBegin leaves the property at its default. For
                // example, "12" sets 12 and "x" sets nothing.
                if (strWordBegin != string.Empty)
                {
                    if (long.TryParse(strWordBegin, out long wordBegin) == true)
                    {
                        normalExchangeItem.WordBegin = wordBegin;
                    }
                }

                // Length follows the same rule as WordBegin: it is set only when the text parses
                // as a long.
                if (strLength != string.Empty)
                {
                    if (long.TryParse(strLength, out long length) == true)
                    {
                        normalExchangeItem.Length = length;
                    }
                }

                result.Add(normalExchangeItem);
            }

            return result;
        }

        /// <summary>
        /// Always returns a DeviceRange object. With no mapping row for the mode, both sides stay
        /// at their defaults. Otherwise each side is null when the id it references has no row in
        /// its related list.
        /// </summary>
        private IDeviceRange GetDeviceRange(
            long modeId,
            Mapping mappingData,
            UserDefineRelated relatedData)
        {
            var deviceRange = new DeviceRange();
            var deviceRangeRow = mappingData.DeviceRangeList
                .FirstOrDefault(x => x.ModeId == modeId);
            if (deviceRangeRow == null)
            {
                return deviceRange;
            }

            var deviceRangeInputRow = relatedData.DeviceRangeInputList
                .FirstOrDefault(x => x.ItemId == deviceRangeRow.DeviceRangeInputId);

            if (deviceRangeInputRow == null)
            {
                deviceRange.InputDeviceRange = null;
            }
            else
            {
                // Type is converted from text with ChangeToEnum, while Size and FillSize are
                // copied unchanged.
                var item = new DeviceRangeItem()
                {
                    Type = deviceRangeInputRow.Type.ChangeToEnum<DataType>(),
                    Size = deviceRangeInputRow.Size,
                    FillSize = deviceRangeInputRow.FillSize,
                };
                deviceRange.InputDeviceRange = item;
            }

            var deviceRangeOutputRow = relatedData.DeviceRangeOutputList
                .FirstOrDefault(x => x.ItemId == deviceRangeRow.DeviceRangeOutputId);

            if (deviceRangeOutputRow == null)
            {
                deviceRange.OutputDeviceRange = null;
            }
            else
            {
                var item = new DeviceRangeItem()
                {
                    Type = deviceRangeOutputRow.Type.ChangeToEnum<DataType>(),
                    Size = deviceRangeOutputRow.Size,
                    FillSize = deviceRangeOutputRow.FillSize,
                };
                deviceRange.OutputDeviceRange = item;
            }

            return deviceRange;
        }

        /// <summary>
        /// Yields one menu per distinct menu id, in mapping order. When a menu appears in several
        /// mapping rows, only the first row's DataExchangeId is attached to it.
        /// </summary>
        private List<IDataExchangeMenu> GetDataExchangeMenuList(
            long modeId,
            Mapping mappingData,
            UserDefineRelated relatedData,
            UserDefine userDefine)
        {
            var result = new List<IDataExchangeMenu>();
            var mappingDataExchangeMenuDataExchangeRowList = mappingData.DataExchangeMenuDataExchangeList
                .Where(x => x.ModeId == modeId);
            if (!mappingDataExchangeMenuDataExchangeRowList.Any())
            {
                return result;
            }

            foreach (var mapping in mappingDataExchangeMenuDataExchangeRowList)
            {
                var dataExchangeMenuRow = relatedData.DataExchangeMenuList
                    .FirstOrDefault(x => x.ItemId == mapping.DataExchangeMenuId);
                if (dataExchangeMenuRow == null)
                {
                    // A mapping row that references a missing menu discards everything built so
                    // far, and the caller gets null rather than a list.
                    return null;
                }

                // Duplicates are found by a linear scan of the result, so later rows for an
                // already added menu are ignored.
                if (!result.Any(x => x.Id == dataExchangeMenuRow.ItemId))
                {
                    // DataExchange uses the same lookup as GetDataExchange and is null when no
                    // entry has that Id.
                    var item = new DataExchangeMenu()
                    {
                        Id = dataExchangeMenuRow.ItemId,
                        NameENG = dataExchangeMenuRow.Name,
                        NameCHS = dataExchangeMenuRow.NameCHS,
                        NameCHT = dataExchangeMenuRow.NameCHT,
                        DataExchange = userDefine.DataExchangeList.FirstOrDefault(x => x.Id == mapping.DataExchangeId),
                    };

                    result.Add(item);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the first DataExchange whose Id matches, or null when none does.
        /// </summary>
        private IDataExchange GetDataExchange(
            long dataExchangeId,
            UserDefine userDefine)
        {
            return userDefine.DataExchangeList.FirstOrDefault(x => x.Id == dataExchangeId);
        }

        /// <summary>
        /// Same pattern as the data exchange menus: one entry per distinct menu id, and null if any
        /// mapping row names a missing menu. Each menu's ParamRwList comes from GetParamRwList,
        /// which filters only by menu id. It therefore collects rows for that menu from every mode,
        /// not only modeId.
        /// </summary>
        private List<IParamMenu> GetParamMenuList(
            long modeId,
            Mapping mappingData,
            UserDefineRelated relatedData,
            UserDefine userDefine)
        {
            var result = new List<IParamMenu>();
            var mappingParamMenuParamRWRowList = mappingData.ParamMenuParamRWList
                .Where(x => x.ModeId == modeId);
            if (!mappingParamMenuParamRWRowList.Any())
            {
                return result;
            }

            foreach (var mapping in mappingParamMenuParamRWRowList)
            {
                var paramMenuRow = relatedData.ParamMenuList
                    .FirstOrDefault(x => x.ItemId == mapping.ParamMenuId);
                if (paramMenuRow == null)
                {
                    return null;
                }

                if (!result.Any(x => x.Id == paramMenuRow.ItemId))
                {
                    var item = new ParamMenu()
                    {
                        Id = paramMenuRow.ItemId,
                        NameENG = paramMenuRow.Name,
                        NameCHS = paramMenuRow.NameCHS,
                        NameCHT = paramMenuRow.NameCHT,
                        ParamRwList = GetParamRwList(mapping.ParamMenuId, mappingData, userDefine),
                    };

                    result.Add(item);
                }
            }

            // Unlike the data exchange menus, the menus are returned sorted by ascending Id rather
            // than in mapping order.
            return result.OrderBy(x => x.Id).ToList();
        }

        /// <summary>
        /// Collects the distinct ParamRW entries mapped to a menu id and sorts them by Id. For
        /// example, mapping rows with ParamRWId 5, 3, 5 give [3, 5]. The result is null when no row
        /// names the menu or when any row names an Id missing from ParamRWList.
        /// </summary>
        private List<IParamRW> GetParamRwList(
            long paramMenuId,
            Mapping mappingData,
            UserDefine userDefine)
        {
            List<IParamRW> result = new List<IParamRW>();
            var mappingParamMenuParamRWRowList = mappingData.ParamMenuParamRWList
                .Where(x => x.ParamMenuId == paramMenuId);
            if (!mappingParamMenuParamRWRowList.Any())
            {
                // This null is stored directly in ParamRwList by GetParamMenuList, so a menu
                // without rows has a null list rather than an empty one.
                return null;
            }

            foreach (var mapping in mappingParamMenuParamRWRowList)
            {
                var paramRwRow = userDefine.ParamRWList.FirstOrDefault(x => x.Id == mapping.ParamRWId);
                if (paramRwRow == null)
                {
                    // One unresolved ParamRWId discards the collected entries and returns null for
                    // the whole menu.
                    return null;
                }

                if (!result.Any(x => x.Id == paramRwRow.Id))
                {
                    result.Add(paramRwRow);
                }
            }

            return result.OrderBy(x => x.Id).ToList();
        }

        /// <summary>
        /// Returns the distinct protocol types supported by the physical ports of a mode, in
        /// first-seen order.
        /// </summary>
        private List<ProtocolType> GetProtocolListByModeId(
            long modeId,
            Mapping mappingData,
            UserDefineRelated relatedData)
        {
            var result = new List<ProtocolType>();
            var physicalPortSupportProtocolRowList = mappingData.PhysicalPortSupportProtocolList
                .Where(x => x.ModeId == modeId);
            if (!physicalPortSupportProtocolRowList.Any())
            {
                return result;
            }

            foreach (var mapping in physicalPortSupportProtocolRowList)
            {
                // Rows are matched by ProtocolId, and the row's Type keyword is then converted to
                // a ProtocolType.
                var protocolRow = relatedData.SupportProtocolList
                    .FirstOrDefault(x => x.ProtocolId == mapping.ProtocolId);

                // Deduplication is by the converted enum value. Two different ProtocolIds whose
                // keywords convert to the same type add only one entry. For example, rows
                // converting to X, Y, X give [X, Y].
                if (!result.Any(x => x == protocolRow.Type.GetEnumValueFromPrimaryKeyword<ProtocolType>()))
                {
                    result.Add(protocolRow.Type.GetEnumValueFromPrimaryKeyword<ProtocolType>());
                }
            }
            return result;
        }

        #endregion
    }
}
