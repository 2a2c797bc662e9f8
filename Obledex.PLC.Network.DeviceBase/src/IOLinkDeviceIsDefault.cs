/*
 * Models one IO-Link port whose process data is at most one digital item, chosen by its operating
 * mode, and handles the PLC tags attached to that data. The port settings are stored in fields and
 * exposed as properties that raise change notifications. Changing OperatingMode rebuilds the Input
 * and Output item lists, which then fire the ProcessDataChangedNotfied callback. GetChecksum folds
 * the settings and the active item's address into one 16-bit value. The tag methods share the same
 * Input and Output lists: SetTagInfo derives tag addresses and types, LoadTagFromFile and
 * SaveTagToFile move tags to and from an INI-style store, SetDefaultName generates names, and
 * CheckTagNameDeplicate tests names for clashes.
 */
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.IO;
using Obledex.PLC.Define;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Project;
using Obledex.PLC.Define.Protocol.HWCONFIG.IOLink;
using Obledex.PLC.Language;
using Obledex.PLC.ProjectFile.V0003;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obledex.PLC.Network.DeviceBase
{
    /// <summary>
    /// Process data comes only from InitializeProcessData, which puts at most one item in either
    /// Input or Output. That leaves the boolean-array branches of the tag methods with at most one
    /// boolean item per list.
    /// </summary>
    public class IOLinkDeviceIsDefault : IOLinkDeviceBase, IIOLinkDeviceProcessData, ITagBehavior
    {
        private OperatingMode _operatingMode;
        private PortCycle _portCycle;
        private DIDOType _diDoType;
        private InspectionLevel _inspectionLevel;
        private DataStorage _dataStorage;
        private uint _cycleTimeUs;
        private IOLinkPortOnlineStatus _portStatus;
        private string _comment;

        /// <summary>
        /// Both constructors assign a fresh Guid, so a clone never shares its identity with its
        /// source.
        /// </summary>
        public override Guid Guid { get; set; }

        /// <summary>
        /// The PortId is one-based, so PortIndex 0 gives PortId 1. The byte cast wraps, so index
        /// 255 gives 0.
        /// </summary>
        public override byte PortId => (byte)(PortIndex + 1);

        public override byte PortIndex { get; }

        public override IoLinkPortType PortType => IoLinkPortType.PortA;

        /// <summary>
        /// Has no setter, so the name is fixed at construction: empty from the index constructor,
        /// or copied by the copy constructor.
        /// </summary>
        public override string DeviceName { get; }

        public override DIDOType DIDOType
        {
            get { return _diDoType; }
            set
            {
                _diDoType = value;
                OnPropertyChanged("DIDOType");
            }
        }

        /// <summary>
        /// The process data is rebuilt before the notification, so listeners already see the new
        /// lists. Rebuilding creates new items, so tags set on the old items are lost. A mode other
        /// than None, DigitalOutput or DigitalInput is still stored, but the rebuild then throws.
        /// </summary>
        public override OperatingMode OperatingMode
        {
            get { return _operatingMode; }
            set
            {
                _operatingMode = value;
                InitializeProcessData();
                OnPropertyChanged("OperatingMode");
            }
        }

        public override PortCycle PortCycle
        {
            get { return _portCycle; }
            set
            {
                _portCycle = value;
                OnPropertyChanged("PortCycle");
            }
        }

        public override InspectionLevel InspectionLevel
        {
            get { return _inspectionLevel; }
            set
            {
                _inspectionLevel = value;
                OnPropertyChanged("InspectionLevel");
            }
        }

        public override DataStorage DataStorage
        {
            get { return _dataStorage; }
            set
            {
                _dataStorage = value;
                OnPropertyChanged("DataStorage");
            }
        }

        public override uint CycleTimeUs
        {
            get { return _cycleTimeUs; }
            set
            {
                _cycleTimeUs = value;
                OnPropertyChanged("CycleTimeUs");
            }
        }

        public override IOLinkPortOnlineStatus PortStatus
        {
            get { return _portStatus; }
            set
            {
                _portStatus = value;
                OnPropertyChanged("PortStatus");
            }
        }

        public override string Comment
        {
            get { return _comment; }
            set
            {
                _comment = value;
                OnPropertyChanged("Comment");
            }
        }
        public ProcessData Input { get; set; }
        public ProcessData Output { get; set; }
        /// <summary>
        /// Invoked after every rebuild in InitializeProcessData. Neither constructor sets it, so
        /// the rebuild during construction calls nothing.
        /// </summary>
        public Action ProcessDataChangedNotfied { get; set; }

        /// <summary>
        /// The fields are set directly, so no change notifications fire during construction. The
        /// uint index is truncated to a byte, so 256 becomes 0. Input and Output must exist before
        /// InitializeProcessData, which clears them. With mode None they stay empty.
        /// </summary>
        public IOLinkDeviceIsDefault(uint portIndex)
        {
            PortIndex = (byte)portIndex;
            DeviceName = string.Empty;
            _diDoType = DIDOType.NoSelect;
            _operatingMode = OperatingMode.None;
            _portCycle = default(PortCycle);
            _inspectionLevel = InspectionLevel.NoCheck;
            _dataStorage = DataStorage.Disable;
            _cycleTimeUs = 0;
            _portStatus = IOLinkPortOnlineStatus.Offline;
            Guid = Guid.NewGuid();
            Input = new ProcessData(DeviceRangeInOut.In);
            Output = new ProcessData(DeviceRangeInOut.Out);
            InitializeProcessData();
        }

        /// <summary>
        /// _operatingMode is written to the field, bypassing its setter. The setter would call
        /// InitializeProcessData while Input and Output are still null. The other settings go
        /// through their setters. Comment, the callback and any tags on items are not carried over,
        /// because the process data is built anew.
        /// </summary>
        public IOLinkDeviceIsDefault(IOLinkDeviceIsDefault deviceIsDefault)
        {
            PortIndex = deviceIsDefault.PortIndex;
            DeviceName = deviceIsDefault.DeviceName;
            _operatingMode = deviceIsDefault.OperatingMode;
            PortCycle = deviceIsDefault.PortCycle;
            DIDOType = deviceIsDefault.DIDOType;
            InspectionLevel = deviceIsDefault.InspectionLevel;
            DataStorage = deviceIsDefault.DataStorage;
            CycleTimeUs = deviceIsDefault.CycleTimeUs;
            PortStatus = deviceIsDefault.PortStatus;
            Guid = Guid.NewGuid();
            Input = new ProcessData(DeviceRangeInOut.In);
            Output = new ProcessData(DeviceRangeInOut.Out);
            InitializeProcessData();
        }

        /// <summary>
        /// Returns a copy through the copy constructor, with a new Guid and freshly built, untagged
        /// process data.
        /// </summary>
        public override IOLinkDeviceBase Clone()
        {
            return new IOLinkDeviceIsDefault(this);
        }
        public void SetProcessDataInData(byte[] data)
        {

        }
        public void SetProcessDataOutData(byte[] data)
        {

        }

        /// <summary>
        /// Both lists are cleared first, so at most one item exists after the switch. An unknown
        /// mode throws with both lists already emptied. Every other path invokes the callback,
        /// including None, which returns early.
        /// </summary>
        private void InitializeProcessData()
        {
            Input.ProcessDataList.Clear();
            Output.ProcessDataList.Clear();
            switch (_operatingMode)
            {
                default:
                    throw new InvalidOperationException();
                case OperatingMode.None:
                    ProcessDataChangedNotfied?.Invoke();
                    return;
                case OperatingMode.DigitalOutput:
                    Output.ProcessDataList.Add(new ProcessDataItem(UserInterface.DigitalOutput, DeviceRangeInOut.Out));
                    break;
                case OperatingMode.DigitalInput:
                    Input.ProcessDataList.Add(new ProcessDataItem(UserInterface.DigitalInput, DeviceRangeInOut.In));
                    break;
            }
            ProcessDataChangedNotfied?.Invoke();
        }
        /// <summary>
        /// Adds PortId times each setting's numeric value to a 16-bit sum, plus PortId squared.
        /// Each product is cast to ushort, and the sum wraps modulo 65536. For example, PortId 3
        /// contributes 9 from its own term. A DigitalInput item with start 100 and length 1 adds
        /// 300 and 3 more.
        /// </summary>
        public override ushort GetChecksum()
        {
            ushort checksum = 0;
            checksum += (ushort)(PortId * PortId);
            checksum += (ushort)(PortId * (int)OperatingMode);
            checksum += (ushort)(PortId * (int)PortCycle);
            checksum += (ushort)(PortId * (int)InspectionLevel);
            checksum += (ushort)(PortId * (int)DataStorage);
            checksum += (ushort)(PortId * (int)DIDOType);
            // Only in the two digital modes does the Plc address word of the single active item
            // enter the sum. None returns the settings-only value, and any other mode throws
            // NotImplementedException.
            switch (OperatingMode)
            {
                default:
                    throw new NotImplementedException();
                case OperatingMode.None:
                    return checksum;
                case OperatingMode.DigitalOutput:
                    checksum += (ushort)(PortId * Output.AddressWordFromPlc.StartValue);
                    checksum += (ushort)(PortId * Output.AddressWordFromPlc.Length);
                    break;
                case OperatingMode.DigitalInput:
                    checksum += (ushort)(PortId * Input.AddressWordFromPlc.StartValue);
                    checksum += (ushort)(PortId * Input.AddressWordFromPlc.Length);
                    break;
            }
            return checksum;
        }

        #region Tag handler
        /// <summary>
        /// Only the names and comments are blanked. TagGuid stays, so the item keeps its identity
        /// for later name checks.
        /// </summary>
        public void ClearAllTag()
        {
            foreach (ProcessDataItem item in Input.ProcessDataList)
            {
                item.TagName = string.Empty;
                item.TagComment = string.Empty;
            }
            foreach (ProcessDataItem item in Output.ProcessDataList)
            {
                item.TagName = string.Empty;
                item.TagComment = string.Empty;
            }
        }

        /// <summary>
        /// Tags are matched by address text, formed as "R" followed by the item's PLC start
        /// address, with ".0" appended for the boolean array item. When several tags share an
        /// address, the first one in tagList wins. Only the
        /// first boolean item in each list is looked up, because SetTagInfo gives only that item
        /// the array address.
        /// </summary>
        public void LoadTagFromFile(List<TagInfo> tagList)
        {
            // This guard ensures that boolItem below is not null.
            if (Input.ProcessDataList.Any(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN))
            {
                var boolItem = Input.ProcessDataList.FirstOrDefault(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN);
                // The stored boolean address that SetTagInfo writes ends in ".0", so the lookup
                // key built here includes it.
                var tag = tagList.FirstOrDefault(x => x.TagAddress.Equals(DataType.R.ToString() + boolItem.PlcAddress.StartValue + ".0"));
                if (tag != null)
                {
                    boolItem.TagName = tag.TagName;
                    boolItem.TagComment = tag.TagComment;
                    boolItem.TagGuid = tag.TagGuid;
                }
            }
            // Keys are compared with exact, case-sensitive string equality. For example, an item
            // whose start is 100 matches only the tag address "R100". An item with no match keeps
            // whatever tag it already had, so stale names survive unless ClearAllTag ran before.
            foreach (var data in Input.ProcessDataList)
            {
                if (data.DataType != IoddDescription.DATA_TYPE_BOOLEAN)
                {
                    var tag = tagList.FirstOrDefault(x => x.TagAddress.Equals(DataType.R.ToString() + data.PlcAddress.StartValue));
                    if (tag != null)
                    {
                        data.TagName = tag.TagName;
                        data.TagComment = tag.TagComment;
                        data.TagGuid = tag.TagGuid;
                    }
                }
            }
            // Output is matched the same way as Input, first the boolean array item with its ".0"
            // suffix, then each non-boolean item.
            if (Output.ProcessDataList.Any(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN))
            {
                var boolItem = Output.ProcessDataList.FirstOrDefault(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN);
                var tag = tagList.FirstOrDefault(x => x.TagAddress.Equals(DataType.R.ToString() + boolItem.PlcAddress.StartValue + ".0"));
                if (tag != null)
                {
                    boolItem.TagName = tag.TagName;
                    boolItem.TagComment = tag.TagComment;
                    boolItem.TagGuid = tag.TagGuid;
                }
            }
            foreach (var data in Output.ProcessDataList)
            {
                if (data.DataType != IoddDescription.DATA_TYPE_BOOLEAN)
                {
                    var tag = tagList.FirstOrDefault(x => x.TagAddress.Equals(DataType.R.ToString() + data.PlcAddress.StartValue));
                    if (tag != null)
                    {
                        data.TagName = tag.TagName;
                        data.TagComment = tag.TagComment;
                        data.TagGuid = tag.TagGuid;
                    }
                }
            }
        }

        /// <summary>
        /// tagCount and noTagNameCount are shared references that are incremented here. Successive
        /// devices saved with the same counters therefore continue one numbering, with no duplicate
        /// section names.
        /// </summary>
        public void SaveTagToFile(Obledex.PLC.Common.Utility.IO.Ini ini, string location, ReferenceInt tagCount, ReferenceInt noTagNameCount, Guid targetGuid)
        {
            // Writes the same ten keys into one section. TargetGuid is the same value for every
            // tag written by one call.
            Action<string, ITag, string> SaveToFile = (string section, ITag tag, string totalLocation) =>
            {
                ini.WriteString(section, "TagName", tag.TagName);
                ini.WriteString(section, "TagComment", tag.TagComment);
                ini.WriteString(section, "TagType", tag.TagType.ToString());
                // Only the text before the first '/' is kept, so a value such as "INT/WORD" is
                // stored as "INT". Text without a slash is stored whole.
                ini.WriteString(section, "TagDataType", tag.TagDataType.ToString().Split('/').First());
                ini.WriteString(section, "TagLength", tag.TagLength.ToString());
                ini.WriteString(section, "TagAddress", tag.TagAddress);
                ini.WriteString(section, "TagDescription", tag.TagDescription);
                ini.WriteString(section, "TagLocation", totalLocation);
                ini.WriteString(section, "TagGuid", tag.TagGuid.ToString());
                ini.WriteString(section, "TargetGuid", targetGuid.ToString());
            };
            // Unlike the load path, every item is considered here, not just the first boolean one.
            foreach (var item in Input.ProcessDataList)
            {
                var tag = item as ITag;
                if (tag == null) continue;
                // An item with neither a name nor a comment is not written. A comment-only item
                // goes to a "NoName_n" section. A named item goes to a section titled by the plain
                // counter value, such as "0" or "1".
                if (string.IsNullOrWhiteSpace(tag.TagName) && string.IsNullOrWhiteSpace(tag.TagComment)) continue;
                if (string.IsNullOrWhiteSpace(tag.TagName))
                {
                    var totalLocation = location + " Description: " + tag.TagDescription;
                    SaveToFile("NoName_" + noTagNameCount.Value, tag, totalLocation);
                    noTagNameCount.Value++;
                }
                else
                {
                    var totalLocation = location + " Description: " + tag.TagDescription;
                    SaveToFile(tagCount.Value.ToString(), tag, totalLocation);
                    tagCount.Value++;
                }
            }
            // Output items follow Input items, using the same counters, so section numbers keep
            // rising across both lists.
            foreach (var item in Output.ProcessDataList)
            {
                var tag = item as ITag;
                if (tag == null) continue;
                if (string.IsNullOrWhiteSpace(tag.TagName) && string.IsNullOrWhiteSpace(tag.TagComment)) continue;
                if (string.IsNullOrWhiteSpace(tag.TagName))
                {
                    var totalLocation = location + " Description: " + tag.TagDescription;
                    SaveToFile("NoName_" + noTagNameCount.Value, tag, totalLocation);
                    noTagNameCount.Value++;
                }
                else
                {
                    var totalLocation = location + " Description: " + tag.TagDescription;
                    SaveToFile(tagCount.Value.ToString(), tag, totalLocation);
                    tagCount.Value++;
                }
            }
        }

        /// <summary>
        /// All boolean items in a list collapse into one array tag, which is carried by the first
        /// of them. For example, three boolean items of BitLength 1 give TagLength 3, "ARRAY [3] OF
        /// BOOL" and an address such as "R200.0". The other boolean items are left untouched.
        /// </summary>
        public void SetTagInfo()
        {
            if (Input.ProcessDataList.Any(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN))
            {
                var _dataBitLength = Input.ProcessDataList.Where(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN)
                .Sum(x => x.BitLength);

                var boolItem = Input.ProcessDataList.FirstOrDefault(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN);

                boolItem.TagLength = _dataBitLength;
                boolItem.TagDataType = string.Format("ARRAY [{0}] OF BOOL", _dataBitLength);
                boolItem.TagAddress = DataType.R.ToString() + boolItem.PlcAddress.StartValue + ".0";
            }

            // Each non-boolean item becomes its own tag with the address "R" plus its start. The
            // tag's data type comes from DataConvert, based on its bit length.
            foreach (var tagItem in Input.ProcessDataList)
            {
                if (tagItem.DataType != IoddDescription.DATA_TYPE_BOOLEAN)
                {
                    tagItem.TagLength = tagItem.BitLength;
                    tagItem.TagDataType = DataConvert.ConvertBitLengthToIspTagDataType(tagItem.BitLength);
                    tagItem.TagAddress = DataType.R.ToString() + tagItem.PlcAddress.StartValue;
                }
            }

            // Same derivation for Output. The boolean array length counts only Output's boolean
            // items.
            if (Output.ProcessDataList.Any(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN))
            {
                var _dataBitLength = Output.ProcessDataList.Where(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN)
                    .Sum(x => x.BitLength);

                var boolItem = Output.ProcessDataList.FirstOrDefault(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN);

                boolItem.TagLength = _dataBitLength;
                boolItem.TagDataType = string.Format("ARRAY [{0}] OF BOOL", _dataBitLength);
                boolItem.TagAddress = DataType.R.ToString() + boolItem.PlcAddress.StartValue + ".0";
            }

            foreach (var tagItem in Output.ProcessDataList)
            {
                if (tagItem.DataType != IoddDescription.DATA_TYPE_BOOLEAN)
                {
                    tagItem.TagLength = tagItem.BitLength;
                    tagItem.TagDataType = DataConvert.ConvertBitLengthToIspTagDataType(tagItem.BitLength);
                    tagItem.TagAddress = DataType.R.ToString() + tagItem.PlcAddress.StartValue;
                }
            }
        }

        /// <summary>
        /// Items are named in a fixed order: the Input boolean array item, the Input non-boolean
        /// items, then the same two groups for Output. Each item gets a generated name, and its
        /// comment is cleared.
        /// </summary>
        public void SetDefaultName(string name, bool skipAlreadyExist, Func<Guid, string, string> AutoCorrectTagName)
        {
            if (Input.ProcessDataList.Any(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN))
            {
                var tagItem = Input.ProcessDataList.FirstOrDefault(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN);
                if (tagItem != null)
                {
                    SetDefaultTagName(tagItem, name);
                }
            }

            foreach (var item in Input.ProcessDataList)
            {
                if (item.DataType != IoddDescription.DATA_TYPE_BOOLEAN)
                {
                    SetDefaultTagName(item, name);
                }
            }

            if (Output.ProcessDataList.Any(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN))
            {
                var tagItem = Output.ProcessDataList.FirstOrDefault(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN);
                if (tagItem != null)
                {
                    SetDefaultTagName(tagItem, name);
                }
            }

            // oldName is a local copy, so the suffix never accumulates across items. For example,
            // name "Port1" and description "DI" give "Port1_DI" before AutoCorrectTagName adjusts
            // it for the item's TagGuid.
            void SetDefaultTagName(ITag tag, string oldName)
            {
                oldName += "_" + tag.TagDescription;
                var newName = AutoCorrectTagName(tag.TagGuid, oldName);
                tag.TagName = newName;
                tag.TagComment = string.Empty;
            }

            foreach (var item in Output.ProcessDataList)
            {
                if (item.DataType != IoddDescription.DATA_TYPE_BOOLEAN)
                {
                    SetDefaultTagName(item, name);
                }
            }
        }

        /// <summary>
        /// Returns true if any item other than the one with tagGuid already has newName, ignoring
        /// case. For example, with "A" on g1 and "a" on g2, asking about g1 and "A" skips g1 but
        /// finds g2, so the result is true.
        /// </summary>
        public bool CheckTagNameDeplicate(Guid tagGuid, string newName)
        {
            foreach (var item in Input.ProcessDataList)
            {
                var tag = item as ITag;
                if (tag == null) continue;
                // The item being renamed is skipped only when its own name already equals newName.
                // If its name differs, the next test is false for it anyway.
                if (tag.TagGuid.Equals(tagGuid) && tag.TagName.Equals(newName, StringComparison.InvariantCultureIgnoreCase)) continue;
                if (tag.TagName.Equals(newName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            foreach (var item in Output.ProcessDataList)
            {
                var tag = item as ITag;
                if (tag == null) continue;
                if (tag.TagGuid.Equals(tagGuid) && tag.TagName.Equals(newName, StringComparison.InvariantCultureIgnoreCase)) continue;
                if (tag.TagName.Equals(newName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Input items come first, then Output items. The list itself is new on every call, so
        /// adding or removing entries does not change either process data list.
        /// </summary>
        public List<ITag> GetAllTagList()
        {
            var tagList = new List<ITag>();
            foreach (var item in Input.ProcessDataList)
            {
                tagList.Add(item);
            }
            foreach (var item in Output.ProcessDataList)
            {
                tagList.Add(item);
            }
            return tagList;
        }
        #endregion
    }
}
