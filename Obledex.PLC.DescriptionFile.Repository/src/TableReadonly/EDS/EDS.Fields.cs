/*
 * Holds a fixed, hand-written table of rows, built by AddField on the first read of Fields. There
 * are seven blocks, one per entry kind, and the three connection kinds share an identical 17-row
 * layout. Each row passes a running index, the entry's table number and key, the field keyword,
 * its position within the entry, two repeat values, the property name, the data type and a final
 * flag. After the first read, the same list object is returned to every caller.
 */
using System.Collections.Generic;

namespace Obledex.PLC.DescriptionFile.Repository.TableReadonly.EDS
{
    public static partial class EDS
    {
        /// <summary>
        /// Lazily built table of the fields of the entries that are read back from the database
        /// as objects: ParamN (25), EnumN (28), AssemN (974), ConnectionN (983), ProxyConnectN
        /// (984), ProxiedConnectN (985) and GroupN (994). Each keyword is the property of the
        /// structure class that the field fills; a repeating field (unlimited, with the offset to
        /// its next repeat) fills one item of the list named by the entry key.
        /// </summary>
        public static IEnumerable<Field> Fields
        {
            // On the first read the table is built and kept; every later read skips the build.
            get
            {
                // Checking _field for null is the only guard, so the rows are added once per
                // process for as long as _field keeps its list.
                if (_field == null)
                {
                    // The list is assigned before any row is added.
                    _field = new List<Field>();
                    // The first argument runs from 0 to 87 without gaps across all blocks, and the
                    // fifth argument counts a field's position from 1 within its own entry.
                    AddField(0, 25, "ParamN", "Reserved", 1, 0, 0, "Reserved", "USINT", 1);
                    AddField(1, 25, "ParamN", "LinkPathSize", 2, 0, 0, "LinkPathSize", "USINT", 1);
                    AddField(2, 25, "ParamN", "LinkPath", 3, 0, 0, "LinkPath", "Packed EPATH", 1);
                    AddField(3, 25, "ParamN", "Descriptor", 4, 0, 0, "Descriptor", "WORD", 1);
                    AddField(4, 25, "ParamN", "DataType", 5, 0, 0, "DataType", "USINT", 1);
                    AddField(5, 25, "ParamN", "DataSize", 6, 0, 0, "DataSize", "USINT", 1);
                    AddField(6, 25, "ParamN", "ParameterName", 7, 0, 0, "ParameterName", "STRING", 1);
                    AddField(7, 25, "ParamN", "UnitsString", 8, 0, 0, "UnitsString", "STRING", 1);
                    AddField(8, 25, "ParamN", "HelpString", 9, 0, 0, "HelpString", "STRING", 1);
                    AddField(9, 25, "ParamN", "MinimumValue", 10, 0, 0, "MinimumValue", "STRING", 1);
                    AddField(10, 25, "ParamN", "MaximumValue", 11, 0, 0, "MaximumValue", "STRING", 1);
                    AddField(11, 25, "ParamN", "DefaultValue", 12, 0, 0, "DefaultValue", "STRING", 1);
                    // From ScalingMultiplier on, every ParamN row passes 0 as its last argument,
                    // while the twelve rows before it pass 1.
                    AddField(12, 25, "ParamN", "ScalingMultiplier", 13, 0, 0, "ScalingMultiplier", "UINT", 0);
                    AddField(13, 25, "ParamN", "ScalingDivider", 14, 0, 0, "ScalingDivider", "UINT", 0);
                    AddField(14, 25, "ParamN", "ScalingBase", 15, 0, 0, "ScalingBase", "UINT", 0);
                    AddField(15, 25, "ParamN", "ScalingOffset", 16, 0, 0, "ScalingOffset", "INT", 0);
                    AddField(16, 25, "ParamN", "MultiplierLink", 17, 0, 0, "MultiplierLink", "UINT", 0);
                    AddField(17, 25, "ParamN", "DivisorLink", 18, 0, 0, "DivisorLink", "UINT", 0);
                    AddField(18, 25, "ParamN", "BaseLink", 19, 0, 0, "BaseLink", "UINT", 0);
                    AddField(19, 25, "ParamN", "OffsetLink", 20, 0, 0, "OffsetLink", "UINT", 0);
                    AddField(20, 25, "ParamN", "DecimalPrecision", 21, 0, 0, "DecimalPrecision", "USINT", 0);
                    // The three international rows use the STRINGI type, unlike the plain STRING
                    // name and help rows above them.
                    AddField(21, 25, "ParamN", "InternationalParameterName", 22, 0, 0, "InternationalParameterName", "STRINGI", 0);
                    AddField(22, 25, "ParamN", "InternationalEngineeringUnits", 23, 0, 0, "InternationalEngineeringUnits", "STRINGI", 0);
                    AddField(23, 25, "ParamN", "InternationalHelpString", 24, 0, 0, "InternationalHelpString", "STRINGI", 0);
                    // EnumN is a repeating pair with an offset of 2, so Enum falls at positions 1,
                    // 3, 5 and so on, and EnumString at 2, 4, 6 and so on, for as many pairs as
                    // the entry holds.
                    AddField(24, 28, "EnumN", "Enum", 1, 1, 2, "Enum", "UINT", 1);
                    AddField(25, 28, "EnumN", "EnumString", 2, 1, 2, "EnumString", "STRING", 1);
                    // AssemN has six fixed fields, and every one of its rows passes 0 as its last
                    // argument.
                    AddField(26, 974, "AssemN", "Name", 1, 0, 0, "Name", "STRING", 0);
                    AddField(27, 974, "AssemN", "Path", 2, 0, 0, "Path", "Packed EPATH", 0);
                    AddField(28, 974, "AssemN", "Size", 3, 0, 0, "Size", "UINT", 0);
                    AddField(29, 974, "AssemN", "Descriptor", 4, 0, 0, "Descriptor", "WORD", 0);
                    AddField(30, 974, "AssemN", "Reserved1", 5, 0, 0, "Reserved1", "STRING", 0);
                    AddField(31, 974, "AssemN", "Reserved2", 6, 0, 0, "Reserved2", "STRING", 0);
                    // MemberSize and MemberReference repeat as a pair from position 7 with an
                    // offset of 2: sizes fall at 7, 9, 11 and references at 8, 10, 12.
                    AddField(32, 974, "AssemN", "MemberSize", 7, 1, 2, "MemberSize", "UINT", 0);
                    AddField(33, 974, "AssemN", "MemberReference", 8, 1, 2, "MemberReference", "STRING", 0);
                    // Only the first two connection fields are typed DWORD; the RPI, size, format,
                    // name, help and path fields are kept as STRING.
                    AddField(34, 983, "ConnectionN", "TriggerAndTransport", 1, 0, 0, "TriggerAndTransport", "DWORD", 1);
                    AddField(35, 983, "ConnectionN", "ConnectionParameters", 2, 0, 0, "ConnectionParameters", "DWORD", 1);
                    AddField(36, 983, "ConnectionN", "O2T_RPI", 3, 0, 0, "O2T_RPI", "STRING", 1);
                    AddField(37, 983, "ConnectionN", "O2T_Size", 4, 0, 0, "O2T_Size", "STRING", 1);
                    AddField(38, 983, "ConnectionN", "O2T_Format", 5, 0, 0, "O2T_Format", "STRING", 1);
                    AddField(39, 983, "ConnectionN", "T2O_RPI", 6, 0, 0, "T2O_RPI", "STRING", 1);
                    AddField(40, 983, "ConnectionN", "T2O_Size", 7, 0, 0, "T2O_Size", "STRING", 1);
                    AddField(41, 983, "ConnectionN", "T2O_Format", 8, 0, 0, "T2O_Format", "STRING", 1);
                    AddField(42, 983, "ConnectionN", "ProxyConfigSize", 9, 0, 0, "ProxyConfigSize", "STRING", 1);
                    AddField(43, 983, "ConnectionN", "ProxyConfigFormat", 10, 0, 0, "ProxyConfigFormat", "STRING", 1);
                    AddField(44, 983, "ConnectionN", "TargetConfigSize", 11, 0, 0, "TargetConfigSize", "STRING", 1);
                    AddField(45, 983, "ConnectionN", "TargetConfigFormat", 12, 0, 0, "TargetConfigFormat", "STRING", 1);
                    AddField(46, 983, "ConnectionN", "ConnectionNameString", 13, 0, 0, "ConnectionNameString", "STRING", 1);
                    AddField(47, 983, "ConnectionN", "HelpString", 14, 0, 0, "HelpString", "STRING", 1);
                    AddField(48, 983, "ConnectionN", "Path", 15, 0, 0, "Path", "STRING", 1);
                    // The two safety rows close the block and, unlike the fifteen rows before
                    // them, pass 0 as their last argument.
                    AddField(49, 983, "ConnectionN", "SafetyASYNC", 16, 0, 0, "SafetyASYNC", "STRING", 0);
                    AddField(50, 983, "ConnectionN", "SafetyMaxConsumerNumber", 17, 0, 0, "SafetyMaxConsumerNumber", "STRING", 0);
                    // ProxyConnectN repeats the ConnectionN layout row for row, with only the
                    // table number, key and running index changed.
                    AddField(51, 984, "ProxyConnectN", "TriggerAndTransport", 1, 0, 0, "TriggerAndTransport", "DWORD", 1);
                    AddField(52, 984, "ProxyConnectN", "ConnectionParameters", 2, 0, 0, "ConnectionParameters", "DWORD", 1);
                    AddField(53, 984, "ProxyConnectN", "O2T_RPI", 3, 0, 0, "O2T_RPI", "STRING", 1);
                    AddField(54, 984, "ProxyConnectN", "O2T_Size", 4, 0, 0, "O2T_Size", "STRING", 1);
                    AddField(55, 984, "ProxyConnectN", "O2T_Format", 5, 0, 0, "O2T_Format", "STRING", 1);
                    AddField(56, 984, "ProxyConnectN", "T2O_RPI", 6, 0, 0, "T2O_RPI", "STRING", 1);
                    AddField(57, 984, "ProxyConnectN", "T2O_Size", 7, 0, 0, "T2O_Size", "STRING", 1);
                    AddField(58, 984, "ProxyConnectN", "T2O_Format", 8, 0, 0, "T2O_Format", "STRING", 1);
                    AddField(59, 984, "ProxyConnectN", "ProxyConfigSize", 9, 0, 0, "ProxyConfigSize", "STRING", 1);
                    AddField(60, 984, "ProxyConnectN", "ProxyConfigFormat", 10, 0, 0, "ProxyConfigFormat", "STRING", 1);
                    AddField(61, 984, "ProxyConnectN", "TargetConfigSize", 11, 0, 0, "TargetConfigSize", "STRING", 1);
                    AddField(62, 984, "ProxyConnectN", "TargetConfigFormat", 12, 0, 0, "TargetConfigFormat", "STRING", 1);
                    AddField(63, 984, "ProxyConnectN", "ConnectionNameString", 13, 0, 0, "ConnectionNameString", "STRING", 1);
                    AddField(64, 984, "ProxyConnectN", "HelpString", 14, 0, 0, "HelpString", "STRING", 1);
                    AddField(65, 984, "ProxyConnectN", "Path", 15, 0, 0, "Path", "STRING", 1);
                    AddField(66, 984, "ProxyConnectN", "SafetyASYNC", 16, 0, 0, "SafetyASYNC", "STRING", 0);
                    AddField(67, 984, "ProxyConnectN", "SafetyMaxConsumerNumber", 17, 0, 0, "SafetyMaxConsumerNumber", "STRING", 0);
                    // ProxiedConnectN is a third copy of the same 17 rows, under table number 985.
                    AddField(68, 985, "ProxiedConnectN", "TriggerAndTransport", 1, 0, 0, "TriggerAndTransport", "DWORD", 1);
                    AddField(69, 985, "ProxiedConnectN", "ConnectionParameters", 2, 0, 0, "ConnectionParameters", "DWORD", 1);
                    AddField(70, 985, "ProxiedConnectN", "O2T_RPI", 3, 0, 0, "O2T_RPI", "STRING", 1);
                    AddField(71, 985, "ProxiedConnectN", "O2T_Size", 4, 0, 0, "O2T_Size", "STRING", 1);
                    AddField(72, 985, "ProxiedConnectN", "O2T_Format", 5, 0, 0, "O2T_Format", "STRING", 1);
                    AddField(73, 985, "ProxiedConnectN", "T2O_RPI", 6, 0, 0, "T2O_RPI", "STRING", 1);
                    AddField(74, 985, "ProxiedConnectN", "T2O_Size", 7, 0, 0, "T2O_Size", "STRING", 1);
                    AddField(75, 985, "ProxiedConnectN", "T2O_Format", 8, 0, 0, "T2O_Format", "STRING", 1);
                    AddField(76, 985, "ProxiedConnectN", "ProxyConfigSize", 9, 0, 0, "ProxyConfigSize", "STRING", 1);
                    AddField(77, 985, "ProxiedConnectN", "ProxyConfigFormat", 10, 0, 0, "ProxyConfigFormat", "STRING", 1);
                    AddField(78, 985, "ProxiedConnectN", "TargetConfigSize", 11, 0, 0, "TargetConfigSize", "STRING", 1);
                    AddField(79, 985, "ProxiedConnectN", "TargetConfigFormat", 12, 0, 0, "TargetConfigFormat", "STRING", 1);
                    AddField(80, 985, "ProxiedConnectN", "ConnectionNameString", 13, 0, 0, "ConnectionNameString", "STRING", 1);
                    AddField(81, 985, "ProxiedConnectN", "HelpString", 14, 0, 0, "HelpString", "STRING", 1);
                    AddField(82, 985, "ProxiedConnectN", "Path", 15, 0, 0, "Path", "STRING", 1);
                    AddField(83, 985, "ProxiedConnectN", "SafetyASYNC", 16, 0, 0, "SafetyASYNC", "STRING", 0);
                    AddField(84, 985, "ProxiedConnectN", "SafetyMaxConsumerNumber", 17, 0, 0, "SafetyMaxConsumerNumber", "STRING", 0);
                    // GroupN has two fixed fields, followed by one repeating field.
                    AddField(85, 994, "GroupN", "GroupNameString", 1, 0, 0, "GroupNameString", "STRING", 1);
                    AddField(86, 994, "GroupN", "NumberOfMembers", 2, 0, 0, "NumberOfMembers", "UINT", 1);
                    // Parameter repeats with an offset of 1, so it fills positions 3, 4, 5 and
                    // onward, one list item per position.
                    AddField(87, 994, "GroupN", "Parameter", 3, 1, 1, "Parameter", "UINT", 1);
                }

                // After the first build this returns the same stored list each time.
                return _field;
            }
        }
    }
}
