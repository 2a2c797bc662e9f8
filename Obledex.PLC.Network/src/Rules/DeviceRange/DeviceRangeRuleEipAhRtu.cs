/*
 * Gathers the register ranges used by each active AH RTU node of a station and tests a target
 * range against them. It reads the comma-separated AHRTUId list from the station's
 * EIPNodeList.ini. For each id it loads a numbered ini from a folder inside the station directory
 * and parses its EIP_AHRTU_USED_DEVICE entries into address ranges.
 * CheckDeviceRangeWithEipNodeList groups the ranges of the requested type by node Label and
 * reports the first label RangeUtility.IsLegalSection rejects, while GetAllDeviceRanges returns
 * every parsed range of all types, with bool lengths scaled by 16. A missing node list, missing
 * per-node file or empty id list means nothing to check.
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
using Message = Obledex.PLC.Language.Message;

namespace Obledex.PLC.Network.Rules.DeviceRange
{
    /// <summary>
    /// Keeps only the station, whose directory path locates both ini files; the files are reread on
    /// every call and nothing is cached.
    /// </summary>
    public class DeviceRangeRuleEipAhRtu
    {
        private readonly StationBase _station;

        public DeviceRangeRuleEipAhRtu(StationBase station)
        {
            _station = station;
        }

        /// <summary>
        /// Returns OK when the data type is unknown, the node list does not load or no AH RTU ids
        /// are listed. Each id must parse as an int, since int.Parse throws a FormatException
        /// otherwise, and ids whose register file is missing are skipped. Only entry halves whose
        /// numeric type code equals the requested type contribute ranges, with their lengths as
        /// written and unscaled.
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

            // Maps a Label to the requested-type ranges of every node that carries that label.
            var sectionList = new Dictionary<string, List<Section>>();
            var ahRtuId = eipNodeListFilePath.ReadString("ActiveRTUNodes", "AHRTUId", string.Empty);
            if (ahRtuId == string.Empty)
            {
                return MyResult.OK();
            }

            // RemoveEmptyEntries drops blanks from doubled or trailing commas, so "3,,5," yields
            // ids 3 and 5.
            var idList = ahRtuId.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var id in idList)
            {
                var label = eipNodeListFilePath.ReadString(id, "Label", string.Empty);
                var ini = GetAhRtuRegisterIni(int.Parse(id));
                if (ini != null)
                {
                    // This is keyed by label, so the sections of nodes with the same or an empty
                    // label are combined under that label.
                    if (!sectionList.ContainsKey(label))
                    {
                        sectionList[label] = new List<Section>();
                    }

                    sectionList[label].AddRange(GetAddressSection(ini, dataType));
                }
            }

            return IsLegalSection(dataType, targetSection, sectionList);

        }

        /// <summary>
        /// Walks the same files as the check, but keeps every type and tags each range with the
        /// node's Label as its device name. Returns an empty list when there is nothing to read.
        /// </summary>
        public List<IDeviceRangeInformation> GetAllDeviceRanges()
        {
            var deviceRangeInformations = new List<IDeviceRangeInformation>();
            var eipNodeListFilePath = GetEipNodeListIni();
            if (eipNodeListFilePath == null)
            {
                 return deviceRangeInformations;
            }

            var ahRtuId = eipNodeListFilePath.ReadString("ActiveRTUNodes", "AHRTUId", string.Empty);
            if (ahRtuId == string.Empty)
            {
                return deviceRangeInformations;
            }

            var idList = ahRtuId.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var id in idList)
            {
                var deviceName = eipNodeListFilePath.ReadString(id, "Label", string.Empty);
                var ini = GetAhRtuRegisterIni(int.Parse(id));
                if (ini != null)
                {
                    deviceRangeInformations.AddRange(GetAddressSection(ini, deviceName));
                }
            }

            return deviceRangeInformations;
        }

        /// <summary>
        /// Iterates labels in dictionary order and fails on the first label whose combined list is
        /// rejected, so at most one label is reported even if several collide. The message receives
        /// an empty string as its second argument.
        /// </summary>
        private MyResult IsLegalSection(DataType dataType, Section targetSection,
            Dictionary<string, List<Section>> deviceRangeSectionList)
        {
            foreach (var item in deviceRangeSectionList)
            {
                var isLegal = RangeUtility.IsLegalSection(item.Value, targetSection);
                if (isLegal == false)
                {
                    var label = item.Key;
                    return MyResult.Failure(string.Format(Message.OverlapEipAhRtu, label, string.Empty) ?? string.Empty);
                }
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Each Device* key holds six comma fields, which are two type,start,length triples, e.g.
        /// t1,100,4,t2,200,8. Keys whose value does not split into exactly six fields are ignored.
        /// Type fields go through Enum.TryParse, which accepts a member name or a numeric value,
        /// and a triple whose type parses as neither is skipped.
        /// </summary>
        private List<IDeviceRangeInformation> GetAddressSection(Ini asRtuInfoSectionName, string deviceName)
        {
            // Bool lengths are multiplied by 16, so a length field of 4 becomes 64; every other
            // type uses 1.
            uint GetDeviceRangeUnit(DataType dataType)
            {
                switch (dataType)
                {
                    case DataType.readWriteBool:
                    case DataType.readOnlyBool:
                    {
                        return 16;
                    }
                    default:
                    {
                        return 1;
                    }
                }
            }

            var list = new List<IDeviceRangeInformation>();
            var keys = asRtuInfoSectionName.GetAllKeys("EIP_AHRTU_USED_DEVICE");
            foreach (var key in keys)
            {
                if (key.StartsWith("Device"))
                {
                    var arrStr = asRtuInfoSectionName.ReadString("EIP_AHRTU_USED_DEVICE", key, string.Empty)
                        .Split(new[] { ',' });

                    if (arrStr.Length == 6)
                    {
                        if (Enum.TryParse(arrStr[0], out DataType datatype1))
                        {
                            if (datatype1 == DataType.unknown)
                            {
                                // The continue moves straight to the next key, so an unknown first
                                // type also leaves this entry's second triple unread.
                                continue;
                            }

                            var unit = GetDeviceRangeUnit(datatype1);
                            // uint.Parse throws on an empty, negative or non-numeric start or
                            // length field.
                            var length1 = uint.Parse(arrStr[2]) * unit;
                            list.Add(new DdfDeviceRange(datatype1, uint.Parse(arrStr[1]), length1, deviceName));
                        }

                        if (Enum.TryParse(arrStr[3], out DataType datatype2))
                        {
                            if (datatype2 == DataType.unknown)
                            {
                                continue;
                            }

                            var unit = GetDeviceRangeUnit(datatype2);
                            var length2 = uint.Parse(arrStr[5]) * unit;
                            list.Add(new DdfDeviceRange(datatype2, uint.Parse(arrStr[4]), length2, deviceName));
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Type fields here are compared as integers with the enum's numeric value, so they must be
        /// numeric, because int.Parse throws on a member name. Lengths are kept raw, without the
        /// bool scaling used for listing.
        /// </summary>
        private List<Section> GetAddressSection(Ini asRtuInfoSectionName, DataType dataType)
        {
            var list = new List<Section>();

            var keys = asRtuInfoSectionName.GetAllKeys("EIP_AHRTU_USED_DEVICE");
            foreach (var key in keys)
            {
                if (key.StartsWith("Device"))
                {
                    var arrStr = asRtuInfoSectionName.ReadString("EIP_AHRTU_USED_DEVICE", key, string.Empty)
                        .Split(new[] { ',' });

                    if (arrStr.Length == 6)
                    {
                        if (int.Parse(arrStr[0]) == (int) dataType)
                        {
                            list.Add(new Section(uint.Parse(arrStr[1]), uint.Parse(arrStr[2])));
                        }

                        if (int.Parse(arrStr[3]) == (int) dataType)
                        {
                            list.Add(new Section(uint.Parse(arrStr[4]), uint.Parse(arrStr[5])));
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Builds &lt;station dir&gt;/&lt;last folder name&gt;_EIP/EIPNodeList.ini, so a station
        /// directory ending in Station1 gives Station1/Station1_EIP/EIPNodeList.ini. Returns null
        /// when the file did not load, which lets callers stop early.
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

        /// <summary>
        /// Loads the per-node file &lt;id&gt;.ini from the &lt;last folder
        /// name&gt;_EIP_AHRTU_USED_DEVICE folder inside the station directory, so id 7 gives 7.ini.
        /// Returns null when it did not load.
        /// </summary>
        private Ini GetAhRtuRegisterIni(int ahRtuId)
        {
            var folderName = Path.GetFileName(_station.GetStationDirectoryPath());
            var dirPath = Path.Combine(_station.GetStationDirectoryPath(), folderName + "_EIP_AHRTU_USED_DEVICE");
            var fileName = string.Format("{0}.ini", ahRtuId);
            var filePath = Path.Combine(dirPath, fileName);
            var ini = new Ini(filePath, true, null);
            return !ini.IsFileLoaded ? null : ini;
        }
    }
}
