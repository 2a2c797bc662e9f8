/*
 * Gathers the D, X and Y address ranges of each active AS RTU node from the station's
 * EIPNodeList.ini and tests a target range against those of the matching kind. The comma-separated
 * ASRTUId list names the nodes, and each id maps to a section RTU_<id> in the same file. In that
 * section the StartAddr/FinalAddr, xStartAddr/xFinalAddr and yStartAddr/yFinalAddr pairs give
 * inclusive bounds. CheckDeviceRangeWithEipNodeList picks the ranges by data type and reports the
 * first node whose range is rejected, quoting its Label and bounds, while GetAllDeviceRanges lists
 * all three kinds tagged with the section name. A missing file, empty id list or absent section
 * means nothing to check.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.IO;
using static Obledex.PLC.Common.Utility.RangeUtility;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Network.Structure;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Message = Obledex.PLC.Language.Message;

namespace Obledex.PLC.Network.Rules.DeviceRange
{
    /// <summary>
    /// Keeps only the station and rereads the node list on every call.
    /// </summary>
    public class DeviceRangeRuleEipAsRtu
    {
        private readonly StationBase _station;

        public DeviceRangeRuleEipAsRtu(StationBase station)
        {
            _station = station;
        }

        /// <summary>
        /// Ids without a matching RTU_ section are skipped. A section missing either key of a pair
        /// contributes no range of that kind.
        /// </summary>
        public MyResult CheckDeviceRangeWithEipNodeList(Section targetSection, DataType dataType)
        {
            if (dataType == DataType.unknown)
            {
                return MyResult.OK();
            }

            var eipNodeListFilePath = GetEipNodeListIni();
            if (eipNodeListFilePath == null)
            {
                return MyResult.OK();
            }

            // Keyed by section name, so an id listed twice just overwrites its own entry.
            var dDeviceRangeSectionList = new Dictionary<string, Section>();
            var xDeviceRangeSectionList = new Dictionary<string, Section>();
            var yDeviceRangeSectionList = new Dictionary<string, Section>();
            var asRtuId = eipNodeListFilePath.ReadString("ActiveRTUNodes", "ASRTUId", string.Empty);
            if (asRtuId == string.Empty)
            {
                return MyResult.OK();
            }

            var allSectionNames = eipNodeListFilePath.GetAllSectionNames();
            // RemoveEmptyEntries drops blanks from doubled or trailing commas before the ids are
            // turned into section names.
            var idList = asRtuId.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var id in idList)
            {
                var asRtuInfoSectionName = "RTU_" + id;
                // String.Equals compares ordinally and case-sensitively, so a section named rtu_3
                // would not match id 3.
                if (allSectionNames.Any(x => x.Equals(asRtuInfoSectionName)))
                {
                    var dSection = GetDAddressSection(eipNodeListFilePath, asRtuInfoSectionName);
                    if (dSection != null)
                    {
                        dDeviceRangeSectionList[asRtuInfoSectionName] = dSection;
                    }

                    var xSection = GetXAddressSection(eipNodeListFilePath, asRtuInfoSectionName);
                    if (xSection != null)
                    {
                        xDeviceRangeSectionList[asRtuInfoSectionName] = xSection;
                    }

                    var ySection = GetYAddressSection(eipNodeListFilePath, asRtuInfoSectionName);
                    if (ySection != null)
                    {
                        yDeviceRangeSectionList[asRtuInfoSectionName] = ySection;
                    }
                }
            }

            // readWriteBool is checked against X ranges, readOnlyBool against Y and readWriteWord
            // against D; any other data type passes without a check.
            switch (dataType)
            {
                case DataType.readWriteBool:
                    return IsLegalSection(eipNodeListFilePath, dataType, targetSection, xDeviceRangeSectionList);
                case DataType.readOnlyBool:
                    return IsLegalSection(eipNodeListFilePath, dataType, targetSection, yDeviceRangeSectionList);
                case DataType.readWriteWord:
                    return IsLegalSection(eipNodeListFilePath, dataType, targetSection, dDeviceRangeSectionList);
                default:
                    return MyResult.OK();
            }
        }

        /// <summary>
        /// Lists D ranges as readWriteWord, X as readWriteBool and Y as readOnlyBool. Each range is
        /// named by its RTU_&lt;id&gt; section rather than its Label, and its length comes directly
        /// from the inclusive bounds, unscaled.
        /// </summary>
        public IEnumerable<IDeviceRangeInformation> GetAllDeviceRanges()
        {
            var deviceRangeInformations = new List<IDeviceRangeInformation>();
            var eipNodeListFilePath = GetEipNodeListIni();
            if (eipNodeListFilePath == null)
            {
                return deviceRangeInformations;
            }

            var asRtuId = eipNodeListFilePath.ReadString("ActiveRTUNodes", "ASRTUId", string.Empty);
            if (asRtuId == string.Empty)
            {
                return deviceRangeInformations;
            }

            var allSectionNames = eipNodeListFilePath.GetAllSectionNames();
            var idList = asRtuId.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var id in idList)
            {
                var asRtuInfoSectionName = "RTU_" + id;
                if (allSectionNames.Any(x => x.Equals(asRtuInfoSectionName)))
                {
                    var dSection = GetDAddressSection(eipNodeListFilePath, asRtuInfoSectionName);
                    if (dSection != null)
                    {
                        deviceRangeInformations.Add(
                            new DdfDeviceRange(DataType.readWriteWord, dSection.StartValue, dSection.Length,
                                asRtuInfoSectionName));
                    }

                    var xSection = GetXAddressSection(eipNodeListFilePath, asRtuInfoSectionName);
                    if (xSection != null)
                    {
                        deviceRangeInformations.Add(
                            new DdfDeviceRange(DataType.readWriteBool, xSection.StartValue, xSection.Length,
                                asRtuInfoSectionName));
                    }

                    var ySection = GetYAddressSection(eipNodeListFilePath, asRtuInfoSectionName);
                    if (ySection != null)
                    {
                        deviceRangeInformations.Add(
                            new DdfDeviceRange(DataType.readOnlyBool, ySection.StartValue, ySection.Length,
                                asRtuInfoSectionName));
                    }
                }
            }

            return deviceRangeInformations;
        }

        /// <summary>
        /// Serves all three kinds despite the parameter name. Each range is checked on its own, and
        /// the first one rejected, in dictionary order, produces the failure, with its Label read
        /// back from the node's section.
        /// </summary>
        private MyResult IsLegalSection(Ini eipNodeListIni, DataType dataType, Section targetSection,
            Dictionary<string, Section> xDeviceRangeSectionList)
        {
            foreach (var item in xDeviceRangeSectionList)
            {
                var isLegal = RangeUtility.IsLegalSection(new[] { item.Value }, targetSection);
                if (isLegal == false)
                {
                    var wordsIdKey = item.Key;
                    var label = eipNodeListIni.ReadString(wordsIdKey, "Label", string.Empty);
                    // Builds the range text from the enum name, the start and the inclusive end,
                    // so readWriteBool with start 10 and length 4 gives readWriteBool10.0 -
                    // readWriteBool13.15; word types use the same form.
                    var dataTypeRange =
                        $"{dataType}{item.Value.StartValue}.0 - {dataType}{item.Value.StartValue + item.Value.Length - 1}.15";
                    return MyResult.Failure(string.Format(Message.OverlapEipAsRtu, label, dataTypeRange) ??
                                            string.Empty);
                }
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Reads the D bounds, with -1 as the not-present default. Either key missing, or a stored
        /// value of -1, returns null.
        /// </summary>
        private Section GetDAddressSection(Ini eipNodeListIni, string asRtuInfoSectionName)
        {
            var startAddr = eipNodeListIni.ReadInteger(asRtuInfoSectionName, "StartAddr", -1);
            if (startAddr == -1)
            {
                return null;
            }

            var finalAddr = eipNodeListIni.ReadInteger(asRtuInfoSectionName, "FinalAddr", -1);
            if (finalAddr == -1)
            {
                return null;
            }

            // Bounds are inclusive, so StartAddr 100 and FinalAddr 199 give start 100 and length
            // 100.
            return new Section((uint)startAddr, (uint)(finalAddr - startAddr + 1));
        }

        /// <summary>
        /// Same as the D reader, using the x-prefixed keys.
        /// </summary>
        private Section GetXAddressSection(Ini eipNodeListIni, string asRtuInfoSectionName)
        {
            var startAddr = eipNodeListIni.ReadInteger(asRtuInfoSectionName, "xStartAddr", -1);
            if (startAddr == -1)
            {
                return null;
            }

            var finalAddr = eipNodeListIni.ReadInteger(asRtuInfoSectionName, "xFinalAddr", -1);
            if (finalAddr == -1)
            {
                return null;
            }

            return new Section((uint)startAddr, (uint)(finalAddr - startAddr + 1));
        }

        /// <summary>
        /// Same as the D reader, using the y-prefixed keys.
        /// </summary>
        private Section GetYAddressSection(Ini eipNodeListIni, string asRtuInfoSectionName)
        {
            var startAddr = eipNodeListIni.ReadInteger(asRtuInfoSectionName, "yStartAddr", -1);
            if (startAddr == -1)
            {
                return null;
            }

            var finalAddr = eipNodeListIni.ReadInteger(asRtuInfoSectionName, "yFinalAddr", -1);
            if (finalAddr == -1)
            {
                return null;
            }

            return new Section((uint)startAddr, (uint)(finalAddr - startAddr + 1));
        }

        /// <summary>
        /// Locates &lt;station dir&gt;/&lt;last folder name&gt;_EIP/EIPNodeList.ini, the same path
        /// the AH RTU rule uses, and returns null when it did not load.
        /// </summary>
        private Ini GetEipNodeListIni()
        {
            var folderName = Path.GetFileName(_station.GetStationDirectoryPath());
            var dirPath = Path.Combine(_station.GetStationDirectoryPath(), folderName + "_EIP");
            var fileName = "EIPNodeList.ini";
            var filePath = Path.Combine(dirPath, fileName);
            var ini = new Ini(filePath, true, null);
            return !ini.IsFileLoaded ? null : ini;
        }
    }
}
