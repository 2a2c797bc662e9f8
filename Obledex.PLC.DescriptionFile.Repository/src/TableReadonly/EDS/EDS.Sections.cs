/*
 * Keeps a fixed catalogue of EDS section headers and small helpers that append records to static
 * lookup lists. The Sections getter fills its list on the first read, while _section is still
 * null, and every later read returns that same cached list. FieldDataTypes follows the same lazy
 * pattern but only creates an empty list, which AddFieldDataTypes then fills one row at a time.
 * Records point to each other by id: entries name a section by SectionId, fields name an entry by
 * EntryId, and field data type rows pair a FieldId with a DataTypeId.
 */
using System.Collections.Generic;

namespace Obledex.PLC.DescriptionFile.Repository.TableReadonly.EDS
{
    public static partial class EDS
    {
        /// <summary>
        /// Catalogue of section headers. After the first read it holds 96 Section records.
        /// </summary>
        public static IEnumerable<Section> Sections
        {
            get
            {
                // A null list means the catalogue has not been built yet. Once built, the list is
                // never rebuilt, so every reader shares one instance.
                if (_section == null)
                {
                    // The list must exist before the AddSection calls below, because AddSection
                    // appends straight to _section and would throw NullReferenceException on a
                    // null list.
                    _section = new List<Section>();

                    // Each keyword keeps its square brackets as written, such as "[File]".
                    // Required is an int flag, and only [File], [Device] and [Device
                    // Classification] are given 1. Every other section gets 0.
                    AddSection(0, "[File]", "File Description", 1);
                    AddSection(1, "[Device]", "Device Description", 1);
                    AddSection(2, "[IO_Info]", "I/O Characteristics", 0);
                    AddSection(3, "[EnumPar]", "Enumerated Parameters", 0);
                    AddSection(4, "[Params]", "Parameters", 0);
                    // Ids jump from 4 to 6 and no section uses 5, so list position and Id drift
                    // apart. Index 5 holds Id 6 and the last index, 95, holds Id 96. Look sections
                    // up by Id, not by position.
                    AddSection(6, "[Device Classification]", "Device Classification", 1);
                    AddSection(7, "[Modular]", "Modular", 0);
                    AddSection(8, "[Variant_IO_Info]", "Variant_IO_Info", 0);
                    AddSection(9, "[Capacity]", "Capacity", 0);
                    AddSection(10, "[EventEnum]", "Event Enumeration", 0);
                    AddSection(11, "[SymbolicTranslation]", "Symbolic Translation", 0);
                    AddSection(12, "[Identity Class]", "Identity Object", 0);
                    AddSection(13, "[Message Router Class]", "Message Router Object", 0);
                    AddSection(14, "[DeviceNet Class]", "DeviceNet Object", 0);
                    AddSection(15, "[Assembly]", "Assembly Object", 0);
                    AddSection(16, "[Connection Class]", "Connection Object", 0);
                    AddSection(17, "[Connection Manager]", "Connection Manager Object", 0);
                    AddSection(18, "[Register Class]", "Register Object", 0);
                    AddSection(19, "[Discrete Input Class]", "Discrete Input Point Object", 0);
                    AddSection(20, "[Discrete Output Class]", "Discrete Output Point Object", 0);
                    AddSection(21, "[Analog Input Class]", "Analog Input Point Object", 0);
                    AddSection(22, "[Analog Output Class]", "Analog Output Point Object", 0);
                    AddSection(23, "[Presence Sensing Class]", "Presence Sensing Object", 0);
                    AddSection(24, "[ParamClass]", "Parameter Object", 0);
                    AddSection(25, "[Groups]", "Parameter Group Object", 0);
                    AddSection(26, "[Group Class]", "Group Object", 0);
                    AddSection(27, "[Discrete Input Group Class]", "Discrete Input Group Object", 0);
                    AddSection(28, "[Discrete Output Group Class]", "Discrete Output Group Object", 0);
                    AddSection(29, "[Discrete Group Class]", "Discrete Group Object", 0);
                    AddSection(30, "[Analog Input Group Class]", "Analog Input Group Object", 0);
                    AddSection(31, "[Analog Output Group Class]", "Analog Output Group Object", 0);
                    AddSection(32, "[Analog Group Class]", "Analog Group Object", 0);
                    AddSection(33, "[Position Sensor Class]", "Position Sensor Object", 0);
                    // Long calls are wrapped across lines. Each one is still a single section with
                    // one keyword and one description.
                    AddSection(34, "[Position Controller Supervisor Class]",
                        "Position Controller Supervisor Object", 0);
                    AddSection(35, "[Position Controller Class]", "Position Controller Object", 0);
                    AddSection(36, "[Block Sequencer Class]", "Block Sequencer Object", 0);
                    AddSection(37, "[Command Block Class]", "Command Block Object", 0);
                    AddSection(38, "[Motor Data Class]", "Motor Data Object", 0);
                    AddSection(39, "[Control Supervisor Class]", "Control Supervisor Object", 0);
                    AddSection(40, "[AC/DC Drive Class]", "AC/DC Drive Object", 0);
                    AddSection(41, "[Acknowledge Handler Class]", "Acknowledge Handler Object", 0);
                    AddSection(42, "[Overload Class]", "Overload Object", 0);
                    AddSection(43, "[Softstart Class]", "Softstart Object", 0);
                    AddSection(44, "[Selection Class]", "Selection Object", 0);
                    AddSection(45, "[S-Device Supervisor Class]", "S-Device Supervisor Object", 0);
                    AddSection(46, "[S-Analog Sensor Class]", "S-Analog Sensor Object", 0);
                    AddSection(47, "[S-Analog Actuator Class]", "S-Analog Actuator Object", 0);
                    AddSection(48, "[S-Single Stage Class]", "S-Single Stage Controller Object", 0);
                    AddSection(49, "[S-Gas Calibration Class]", "S-Gas Calibration Object", 0);
                    AddSection(50, "[Trip Point Class]", "Trip Point Object", 0);
                    AddSection(51, "[Drive Data Class]", "Drive Data Object", 0);
                    AddSection(52, "[File Class]", "File Object", 0);
                    AddSection(53, "[S-Partial Pressure Class]", "S-Partial Pressure Object", 0);
                    AddSection(54, "[Safety Supervisor Class]", "Safety Supervisor Object", 0);
                    AddSection(55, "[Safety Validator Class]", "Safety Validator Object", 0);
                    AddSection(56, "[Safety Discrete Output Point Class]",
                        "Safety Discrete Output Point Object", 0);
                    AddSection(57, "[Safety Discrete Output Group Class]",
                        "Safety Discrete Output Group Object", 0);
                    AddSection(58, "[Safety Discrete Input Point Class]",
                        "Safety Discrete Input Point Object", 0);
                    AddSection(59, "[Safety Discrete Input Group Class]",
                        "Safety Discrete Input Group Object", 0);
                    AddSection(60, "[Safety Dual Channel Output Class]",
                        "Safety Dual Channel Output Object", 0);
                    AddSection(61, "[S-Sensor Calibration Class]", "S-Sensor Calibration Object", 0);
                    AddSection(62, "[Event Log Class]", "Event Log Object", 0);
                    AddSection(63, "[Motion Axis Class]", "Motion Axis Object", 0);
                    AddSection(64, "[Time Sync Class]", "Time Sync Object", 0);
                    AddSection(65, "[Modbus Class]", "Modbus Object", 0);
                    AddSection(66, "[Originator Connection List Class]",
                        "Originator Connection List Object", 0);
                    AddSection(67, "[Modbus Serial Link Class]", "Modbus Serial Link Object", 0);
                    AddSection(68, "[DLR Class]", "Device Level Ring Object", 0);
                    AddSection(69, "[QoS Class]", "QoS Object", 0);
                    AddSection(70, "[Safety Analog Input Point Class]",
                        "Safety Analog Input Point Object", 0);
                    AddSection(71, "[Safety Analog Input Group Class]",
                        "Safety Analog Input Group Object", 0);
                    AddSection(72, "[Safety Dual Channel Analog Input Class]",
                        "Safety Dual Channel Analog Input Object", 0);
                    AddSection(73, "[SERCOS III Link Class]", "SERCOS III Link Object", 0);
                    AddSection(74, "[Target Connection List Class]", "Target Connection List Object",
                        0);
                    AddSection(75, "[Base Energy Class]", "Base Energy Object", 0);
                    AddSection(76, "[Electrical Energy Class]", "Electrical Energy Object", 0);
                    AddSection(77, "[Non-electrical Energy Class]", "Non-electrical Energy Object", 0);
                    AddSection(78, "[Base Switch Class]", "Base Switch Object", 0);
                    AddSection(79, "[SNMP Class]", "SNMP Object", 0);
                    AddSection(80, "[Power Management Class]", "Power Management Object", 0);
                    AddSection(81, "[RSTP Bridge Class]", "RSTP Bridge Object", 0);
                    AddSection(82, "[RSTP Port Class]", "RSTP Port Object", 0);
                    AddSection(83, "[PRP Class]", "Parallel Redundancy Protocol Object", 0);
                    AddSection(84, "[PRP Nodes Table Class]", "PRP Nodes Table Object", 0);
                    AddSection(85, "[ControlNet Class]", "ControlNet Object", 0);
                    AddSection(86, "[Keeper]", "ControlNet Keeper Object", 0);
                    AddSection(87, "[Scheduling]", "ControlNet Scheduling Object", 0);
                    AddSection(88, "[Connection Configuration]", "Connection Configuration Object", 0);
                    AddSection(89, "[Port]", "Port Object", 0);
                    AddSection(90, "[TCP/IP Interface Class]", "TCP/IP Interface Object", 0);
                    AddSection(91, "[Ethernet Link Class]", "Ethernet Link Object", 0);
                    AddSection(92, "[CompoNet Link Class]", "CompoNet Link Object", 0);
                    AddSection(93, "[CompoNet Repeater Class]", "CompoNet Repeater Object", 0);
                    // This is the only section with an empty description (string.Empty rather than
                    // null). Code that shows descriptions should be ready for a blank value here.
                    AddSection(94, "[ClassN_VendorM]", string.Empty, 0);
                    AddSection(95, "[Internationalization]", "Internationalization", 0);
                    AddSection(96, "[Modbus_Mapper]", "Modbus Mapper", 0);
                }

                // Hands back the List instance itself behind an IEnumerable, not a copy, so
                // anything that casts it back can change the shared catalogue.
                return _section;
            }
        }

        /// <summary>
        /// Lazily created collection of field data type rows. Unlike Sections, the getter adds no
        /// rows of its own.
        /// </summary>
        public static IEnumerable<FieldDataType> FieldDataTypes
        {
            get
            {
                // On the first read the list is created empty. Rows appear only through
                // AddFieldDataTypes.
                if (_fieldDataType == null)
                {
                    _fieldDataType = new List<FieldDataType>();
                }

                // Returns the cached list instance, so rows added later through AddFieldDataTypes
                // show up in the same object.
                return _fieldDataType;
            }
        }

        /// <summary>
        /// Appends one DataTypes record to _dataTypes, taking the id and name exactly as given.
        /// Nothing checks for duplicate ids or names.
        /// </summary>
        private static void AddDataTypes(int id, string name)
        {
            _dataTypes.Add(new DataTypes
            {
                Id = id,
                Name = name
            });
        }

        /// <summary>
        /// Appends one Entry to _entry. SectionId should equal the Id of a Section in the catalogue
        /// above, for example 0 for "[File]". Required is stored as passed, with no check that it
        /// is 0 or 1.
        /// </summary>
        private static void AddEntry(int id, int sectionId, string keyword, int required)
        {
            _entry.Add(new Entry
            {
                Id = id,
                SectionId = sectionId,
                Keyword = keyword,
                Required = required
            });
        }

        /// <summary>
        /// Used only inside the Sections getter, after _section has been created. It appends in
        /// call order and does not check for duplicate ids or keywords.
        /// </summary>
        private static void AddSection(int id, string keyword, string description, int required)
        {
            _section.Add(new Section
            {
                Id = id,
                Keyword = keyword,
                Description = description,
                Required = required
            });
        }

        /// <summary>
        /// Appends a link row tying a field (FieldId) to a data type (DataTypeId). The target list
        /// _fieldDataType is created only by the FieldDataTypes getter, so if that getter has not
        /// run yet, the Add call throws NullReferenceException.
        /// </summary>
        private static void AddFieldDataTypes(int id, int fieldId, int dataTypeId)
        {
            _fieldDataType.Add(new FieldDataType
            {
                Id = id,
                FieldId = fieldId,
                DataTypeId = dataTypeId
            });
        }

        /// <summary>
        /// Appends one Field to _field, copying every argument unchanged. EntryId links the field
        /// to an Entry, and EntryKey and DataType are kept as plain strings. The numeric flags
        /// (isFieldNumberUnlimited, isRequired) are ints, not bools, and are not range-checked.
        /// </summary>
        private static void AddField(int id, int entryId, string entryKey, string keyword,
            int fieldNumber, int isFieldNumberUnlimited, int fieldNumberOffset,
            string description, string dataType, int isRequired)
        {
            _field.Add(new Field
            {
                Id = id,
                EntryId = entryId,
                EntryKey = entryKey,
                Keyword = keyword,
                FieldNumber = fieldNumber,
                IsFieldNumberUnlimited = isFieldNumberUnlimited,
                FieldNumberOffset = fieldNumberOffset,
                Description = description,
                DataType = dataType,
                IsRequired = isRequired
            });
        }
    }

    /// <summary>
    /// Plain id-and-name record stored in _dataTypes by AddDataTypes. Its Id is the value a
    /// FieldDataType row's DataTypeId would match.
    /// </summary>
    public sealed class DataTypes
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
