/*
 * Turns the Groups, DLR Class, Ethernet Link Class and TCP/IP Interface Class sections of the
 * loaded EDS ini data into structured objects. Each method reads the shared _edsIni result and
 * returns one of three things: a populated object, OK(null) when the section has no keys, or a
 * Failure whose message is tagged "[section] - key - reason". The three class readers first fill
 * their common object-class entries through GetCommonObjectClassEntry, then read their own keys.
 * Numbered keys such as Group1 or ENetQCT2 are found by a regex over the section's key names and
 * read one at a time. GetGroups resolves group members against an Assembly and Params built
 * beforehand, so those must be parsed before it is called.
 */
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.IO;
using Obledex.PLC.DescriptionFile.Structure.EDS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Obledex.PLC.DescriptionFile.Parser
{
    public sealed partial class EdsParserNew
    {
        /// <summary>
        /// Builds the Groups section: four optional header values, then one GroupN per numbered
        /// Group key with its members resolved to existing objects. Either argument may be null;
        /// that only causes a failure when a member of the matching kind appears.
        /// </summary>
        private MyResult<Groups> GetGroups(Assembly edsInfoAssembly, Params edsInfoParams)
        {
            // A failed ini load is passed through with its original message, so the caller sees
            // why loading failed rather than a parse error.
            if (!_edsIni.Result)
                return MyResult<Groups>.Failure(_edsIni.ErrorMessage);

            var iniFile = _edsIni.ReturnValue;

            var section = "Groups";
            // An empty key set means the section is absent, which is reported as OK(null) so the
            // caller can skip an optional section instead of failing.
            var keyNames = iniFile.GetAllKeys(section);
            if (!keyNames.Any())
                return MyResult<Groups>.OK(null);

            string key = null, value = null;
            var groups = new Groups();

            // Each header key is optional, but when present it must convert to a UINT in 0..65535.
            // For example, Revision = 70000 fails the whole section with a message tagged
            // "[Groups] - Revision - ...".
            key = "Revision";
            if (keyNames.Contains(key))
            {
                value = iniFile.ReadString(section, key, string.Empty);
                var result = EdsConvert.ToEdsUint(value, 0, 65535);
                if (!result.Result)
                    return MyResult<Groups>.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                groups.Revision = result.ReturnValue;
            }

            key = "MaxInst";
            if (keyNames.Contains(key))
            {
                value = iniFile.ReadString(section, key, string.Empty);
                var result = EdsConvert.ToEdsUint(value, 0, 65535);
                if (!result.Result)
                    return MyResult<Groups>.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                groups.MaxInst = result.ReturnValue;
            }

            key = "Number_Of_Static_Instances";
            if (keyNames.Contains(key))
            {
                value = iniFile.ReadString(section, key, string.Empty);
                var result = EdsConvert.ToEdsUint(value, 0, 65535);
                if (!result.Result)
                    return MyResult<Groups>.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                groups.NumberOfStaticInstances = result.ReturnValue;
            }

            key = "Max_Number_Of_Dynamic_Instances";
            if (keyNames.Contains(key))
            {
                value = iniFile.ReadString(section, key, string.Empty);
                var result = EdsConvert.ToEdsUint(value, 0, 65535);
                if (!result.Result)
                    return MyResult<Groups>.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                groups.MaxNumberOfDynamicInstances = result.ReturnValue;
            }

            // Collects the digit run after "Group" from each key, in the order GetAllKeys returns
            // them. The pattern is anchored only at the start, so Group12 yields "12".
            // Groups.Count is 2 on every successful match because the pattern has one capture
            // group.
            var indexes = keyNames
                .Where(x =>
                {
                    var match = Regex.Match(x, @"^Group([\d]+)");
                    return match.Success && match.Groups.Count == 2;
                })
                .Select(y =>
                {
                    var match = Regex.Match(y, @"^Group([\d]+)");
                    return match.Groups[1].Value;
                })
                .ToList();

            var groupList = new List<GroupN>();
            foreach (var index in indexes)
            {
                var indexNumber = uint.Parse(index);

                key = string.Format("Group{0}", indexNumber);
                // The value is split into fields: the group name, the member count, and then the
                // member references.
                var fieldList = EdsConvert.GetFieldList(iniFile.ReadString(section, key, string.Empty));
                // At least three fields are required, e.g. a name, a count of 1 and one member.
                if (fieldList.Count < 3)
                    return MyResult<Groups>.Failure($"[{section}] - {key} - This required field size is less than 3.");

                // The name is checked through ToEdsString before the GroupN is created, and the
                // group carries the number taken from its key.
                var groupNameResult = EdsConvert.ToEdsString(fieldList[0]);
                if (!groupNameResult.Result)
                    return MyResult<Groups>.Failure($"[{section}] - {key} - {groupNameResult.ErrorMessage}");

                var group = new GroupN(indexNumber)
                {
                    GroupNameString = groupNameResult.ReturnValue
                };

                // The member count is a UINT in 0..65535, so the int cast in the loop below cannot
                // overflow.
                var result = EdsConvert.ToEdsUint(fieldList[1], 0, 65535);
                if (!result.Result)
                    return MyResult<Groups>.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                group.NumberOfMembers = result.ReturnValue;
                // The count may not exceed the fields left after name and count. Five fields allow
                // at most 3 members; any fields past the count are never read.
                if (group.NumberOfMembers > fieldList.Count - 2)
                    return MyResult<Groups>.Failure($"[{section}] - {key} - The size of \"Number of Members\" not match.");

                var memberList = new List<GroupN.ParameterProxyParameterOrVariant>();
                // Each member field is resolved to an already parsed object. The prefix of the
                // text picks where to look and which kind tag to store.
                for (int i = 0; i < (int)group.NumberOfMembers; i++)
                {
                    // Surrounding spaces are trimmed, and a blank member fails the group rather
                    // than being skipped.
                    var member = fieldList[i + 2].Trim();
                    if (string.IsNullOrWhiteSpace(member))
                        return MyResult<Groups>.Failure($"[{section}] - {key} - Format is wrong.");

                    // "VariantExa" must be tested before "Variant" because every VariantExa member
                    // also starts with "Variant". Stripping only "Variant" from "VariantExa3"
                    // would leave "Exa3", which would not convert to a number.
                    if (member.StartsWith("VariantExa"))
                    {
                        // Variant references need the Assembly's VariantList; with no Assembly or
                        // no list, the group cannot be resolved.
                        var assemblyVariantList = edsInfoAssembly?.VariantList;
                        if (assemblyVariantList == null)
                            return MyResult<Groups>.Failure($"[{section}] - {key} - Not any VariantExaN entry.");

                        // "VariantExa".Count() is the LINQ character count, 10, so "VariantExa3"
                        // leaves "3". That is converted as a UDINT and looked up as number 3.
                        var numberResult = EdsConvert.ToEdsUdint(member.Substring("VariantExa".Count()), 0, uint.MaxValue);
                        if (!numberResult.Result)
                            return MyResult<Groups>.Failure($"[{section}] - {key} - {numberResult.ErrorMessage}");
                        uint variantExaNumber = numberResult.ReturnValue;

                        // The type test keeps a VariantN that has the same number from being taken
                        // for a VariantExaN; only the first match is used.
                        var variantExa = assemblyVariantList
                            .FirstOrDefault(x => x is VariantExaN && x.Number == variantExaNumber);
                        if (variantExa == null)
                            return MyResult<Groups>.Failure($"[{section}] - {key} - No matching VariantExa{variantExaNumber} found!");

                        // Both the resolved object and a kind tag are stored, so later code can
                        // tell the four member kinds apart without type checks.
                        memberList.Add(new GroupN.ParameterProxyParameterOrVariant
                        {
                            Member = variantExa,
                            ParameterProxyParameterOrVariantField = Groups_GroupN_ParameterProxyParameterOrVariant.VariantExaN
                        });
                    }
                    else if (member.StartsWith("Variant"))
                    {
                        var assemblyVariantList = edsInfoAssembly?.VariantList;
                        if (assemblyVariantList == null)
                            return MyResult<Groups>.Failure($"[{section}] - {key} - Not any Variant entry.");

                        // "Variant" is 7 characters, so "Variant4" leaves "4", matched only
                        // against VariantN entries.
                        var numberResult = EdsConvert.ToEdsUdint(member.Substring("Variant".Count()), 0, uint.MaxValue);
                        if (!numberResult.Result)
                            return MyResult<Groups>.Failure($"[{section}] - {key} - {numberResult.ErrorMessage}");
                        uint variantNumber = numberResult.ReturnValue;

                        var variant = assemblyVariantList
                            .FirstOrDefault(x => x is VariantN && x.Number == variantNumber);
                        if (variant == null)
                            return MyResult<Groups>.Failure($"[{section}] - {key} - No matching Variant{variantNumber} found!");

                        memberList.Add(new GroupN.ParameterProxyParameterOrVariant
                        {
                            Member = variant,                            
                            ParameterProxyParameterOrVariantField = Groups_GroupN_ParameterProxyParameterOrVariant.VariantN
                        });
                    }
                    else if (member.StartsWith("ProxyParam"))
                    {
                        // Proxy parameters are looked up in the Params list, not the Assembly, and
                        // are filtered to ProxyParamN with the parsed number.
                        var assemblyParameterList = edsInfoParams?.ParameterList;
                        if (assemblyParameterList == null)
                            return MyResult<Groups>.Failure($"[{section}] - {key} - Not any Param entry.");

                        var numberResult = EdsConvert.ToEdsUdint(member.Substring("ProxyParam".Count()), 0, uint.MaxValue);
                        if (!numberResult.Result)
                            return MyResult<Groups>.Failure($"[{section}] - {key} - {numberResult.ErrorMessage}");
                        uint proxyParamNumber = numberResult.ReturnValue;

                        var proxyParam = assemblyParameterList
                            .FirstOrDefault(x => x is ProxyParamN && x.Number == proxyParamNumber);
                        if (proxyParam == null)
                            return MyResult<Groups>.Failure($"[{section}] - {key} - No matching ProxyParam{proxyParamNumber} found!");

                        memberList.Add(new GroupN.ParameterProxyParameterOrVariant
                        {
                            Member = proxyParam,
                            ParameterProxyParameterOrVariantField = Groups_GroupN_ParameterProxyParameterOrVariant.ProxyParamN
                        });
                    }
                    else
                    {
                        // A member with none of the three prefixes is treated as a bare number
                        // naming a ParamN. For example, "12" resolves to the ParamN whose Number
                        // is 12.
                        var assemblyParameterList = edsInfoParams?.ParameterList;
                        if (assemblyParameterList == null)
                            return MyResult<Groups>.Failure($"[{section}] - {key} - Not any Param entry.");

                        var numberResult = EdsConvert.ToEdsUdint(member, 0, uint.MaxValue);
                        if (!numberResult.Result)
                            return MyResult<Groups>.Failure($"[{section}] - {key} - {numberResult.ErrorMessage}");
                        uint paramNumber = numberResult.ReturnValue;

                        var param = assemblyParameterList
                            .FirstOrDefault(x => x is ParamN && x.Number == paramNumber);
                        if (param == null)
                            return MyResult<Groups>.Failure($"[{section}] - {key} - No matching Param{paramNumber} found!");

                        memberList.Add(new GroupN.ParameterProxyParameterOrVariant
                        {
                            Member = param,
                            ParameterProxyParameterOrVariantField = Groups_GroupN_ParameterProxyParameterOrVariant.ParamN
                        });
                    }
                }
                // The group is added only after every member has resolved. Any earlier return
                // discards all groups built so far, since the Groups object is not returned on
                // failure.
                group.ParameterProxyParameterOrVariantList = memberList;

                groupList.Add(group);
            }

            groups.GroupList = groupList;
            return MyResult<Groups>.OK(groups);
        }

        /// <summary>
        /// Reads the DLR Class section: the common object-class entries first, then two optional
        /// capability flags.
        /// </summary>
        private MyResult<DlrClass> GetDlrClass()
        {
            if (!_edsIni.Result)
                return MyResult<DlrClass>.Failure(_edsIni.ErrorMessage);

            var iniFile = _edsIni.ReturnValue;

            var section = "DLR Class";
            var keyNames = iniFile.GetAllKeys(section);
            if (!keyNames.Any())
                return MyResult<DlrClass>.OK(null);

            var dlrClass = new DlrClass();

            // A failure in the common entries is returned as is, so its message keeps the tag it
            // was given there.
            var result = GetCommonObjectClassEntry(iniFile, dlrClass, section, keyNames);
            if (!result.Result)
                return result;

            string key = null, value = null;

            // Both flags are optional; a missing key leaves the DlrClass default. A present key
            // must pass ToEdsCapableSupported or the section fails.
            key = "Ring_Supervisor_Capable";
            if (keyNames.Contains(key))
            {
                value = iniFile.ReadString(section, key, string.Empty);
                var capableResult = EdsConvert.ToEdsCapableSupported(value);
                if (!capableResult.Result)
                    return MyResult<DlrClass>.Failure($"[{section}] - {key} - {capableResult.ErrorMessage}");
                dlrClass.RingSupervisorCapable = capableResult.ReturnValue;
            }

            key = "Redundant_Gateway_Capable";
            if (keyNames.Contains(key))
            {
                value = iniFile.ReadString(section, key, string.Empty);
                var capableResult = EdsConvert.ToEdsCapableSupported(value);
                if (!capableResult.Result)
                    return MyResult<DlrClass>.Failure($"[{section}] - {key} - {capableResult.ErrorMessage}");
                dlrClass.RedundantGatewayCapable = capableResult.ReturnValue;
            }

            return MyResult<DlrClass>.OK(dlrClass);
        }

        /// <summary>
        /// Reads the Ethernet Link Class section: the common object-class entries, then two
        /// independent numbered lists, InterfaceLabelN and InterfaceTypeN.
        /// </summary>
        private MyResult<EthernetLinkClass> GetEthernetLinkClass()
        {
            if (!_edsIni.Result)
                return MyResult<EthernetLinkClass>.Failure(_edsIni.ErrorMessage);

            var iniFile = _edsIni.ReturnValue;

            var section = "Ethernet Link Class";
            var keyNames = iniFile.GetAllKeys(section);
            if (!keyNames.Any())
                return MyResult<EthernetLinkClass>.OK(null);

            var ethernetLink = new EthernetLinkClass();

            var result = GetCommonObjectClassEntry(iniFile, ethernetLink, section, keyNames);
            if (!result.Result)
                return result;

            string key = null;

            // Digits after "InterfaceLabel" are collected the same way as Group numbers in
            // GetGroups, in GetAllKeys order.
            var interfaceLabelInstances = keyNames
                .Where(x =>
                {
                    var match = Regex.Match(x, @"^InterfaceLabel([\d]+)");
                    return match.Success && match.Groups.Count == 2;
                })
                .Select(y =>
                {
                    var match = Regex.Match(y, @"^InterfaceLabel([\d]+)");
                    return match.Groups[1].Value;
                })
                .ToList();

            var interfaceLabelList = new List<EthernetLinkClass.InterfaceLabelN>();
            foreach (var instance in interfaceLabelInstances)
            {
                var instanceNumber = uint.Parse(instance);

                // The key is rebuilt from the parsed number to read the value; the number also
                // becomes the label's instance number.
                key = string.Format("InterfaceLabel{0}", instanceNumber);

                // Each label value must pass ToEdsString; a single bad label fails the whole
                // section.
                var stringResult = EdsConvert.ToEdsString(iniFile.ReadString(section, key, string.Empty));
                if (!stringResult.Result)
                    return MyResult<EthernetLinkClass>.Failure($"[{section}] - {key} - {stringResult.ErrorMessage}");

                var interfaceLabel = new EthernetLinkClass.InterfaceLabelN(instanceNumber)
                {
                    InterfaceLabel = stringResult.ReturnValue
                };
                interfaceLabelList.Add(interfaceLabel);
            }
            ethernetLink.InterfaceLabelList = interfaceLabelList;

            // Types are gathered separately from labels, so a label with no type of the same
            // number, or the reverse, is accepted.
            var interfaceTypeInstances = keyNames
                .Where(x =>
                {
                    var match = Regex.Match(x, @"^InterfaceType([\d]+)");
                    return match.Success && match.Groups.Count == 2;
                })
                .Select(y =>
                {
                    var match = Regex.Match(y, @"^InterfaceType([\d]+)");
                    return match.Groups[1].Value;
                })
                .ToList();

            var interfaceTypeList = new List<EthernetLinkClass.InterfaceTypeN>();
            foreach (var instance in interfaceTypeInstances)
            {
                var instanceNumber = uint.Parse(instance);

                key = string.Format("InterfaceType{0}", instanceNumber);

                // An interface type is a USINT in 0..255; for example, 256 fails with a "[Ethernet
                // Link Class] - InterfaceTypeN - ..." message.
                var usintResult = EdsConvert.ToEdsUsint(iniFile.ReadString(section, key, string.Empty), 0, 255);
                if (!usintResult.Result)
                    return MyResult<EthernetLinkClass>.Failure($"[{section}] - {key} - {usintResult.ErrorMessage}");

                var interfaceType = new EthernetLinkClass.InterfaceTypeN(instanceNumber)
                {
                    InterfaceType = usintResult.ReturnValue
                };
                interfaceTypeList.Add(interfaceType);
            }
            ethernetLink.InterfaceTypeList = interfaceTypeList;

            return MyResult<EthernetLinkClass>.OK(ethernetLink);
        }

        /// <summary>
        /// Reads the TCP/IP Interface Class section: the common object-class entries, then the
        /// numbered ENetQCT and ENetQCO lists.
        /// </summary>
        private MyResult<TcpIpInterfaceClass> GetTcpIpInterfaceClass()
        {
            if (!_edsIni.Result)
                return MyResult<TcpIpInterfaceClass>.Failure(_edsIni.ErrorMessage);

            var iniFile = _edsIni.ReturnValue;

            var section = "TCP/IP Interface Class";
            var keyNames = iniFile.GetAllKeys(section);
            if (!keyNames.Any())
                return MyResult<TcpIpInterfaceClass>.OK(null);

            var tcpIp = new TcpIpInterfaceClass();

            var result = GetCommonObjectClassEntry(iniFile, tcpIp, section, keyNames);
            if (!result.Result)
                return result;

            string key = null;

            // Keys starting with "ENetQCT" followed by digits are collected; the digits become the
            // instance number.
            var enetQctInstances = keyNames
                .Where(x =>
                {
                    var match = Regex.Match(x, @"^ENetQCT([\d]+)");
                    return match.Success && match.Groups.Count == 2;
                })
                .Select(y =>
                {
                    var match = Regex.Match(y, @"^ENetQCT([\d]+)");
                    return match.Groups[1].Value;
                })
                .ToList();

            var enetQctList = new List<TcpIpInterfaceClass.ENetQCTN>();
            foreach (var instance in enetQctInstances)
            {
                var instanceNumber = uint.Parse(instance);

                key = string.Format("ENetQCT{0}", instanceNumber);
                // An ENetQCT value holds two fields. The first becomes ReadForConnectionTime and
                // the second CipConnectionTime.
                var fieldList = EdsConvert.GetFieldList(iniFile.ReadString(section, key, string.Empty));
                // Fewer than two fields fails; fields after the second are not read.
                if (fieldList.Count < 2)
                    return MyResult<TcpIpInterfaceClass>.Failure($"[{section}] - {key} - This required field size is less than 2.");

                // Both times are UINTs in 0..65535 and are checked in order, so an error in the
                // first field is reported before the second is looked at.
                var uintResult = EdsConvert.ToEdsUint(fieldList[0], 0, 65535);
                if (!uintResult.Result)
                    return MyResult<TcpIpInterfaceClass>.Failure($"[{section}] - {key} - {uintResult.ErrorMessage}");
                var enetQct = new TcpIpInterfaceClass.ENetQCTN(instanceNumber)
                {
                    ReadForConnectionTime = uintResult.ReturnValue
                };

                uintResult = EdsConvert.ToEdsUint(fieldList[1], 0, 65535);
                if (!uintResult.Result)
                    return MyResult<TcpIpInterfaceClass>.Failure($"[{section}] - {key} - {uintResult.ErrorMessage}");
                enetQct.CipConnectionTime = uintResult.ReturnValue;

                enetQctList.Add(enetQct);
            }
            tcpIp.ENetQCTList = enetQctList;

            // ENetQCO keys are gathered independently of ENetQCT, so their numbering need not line
            // up.
            var enetQcoInstances = keyNames
                .Where(x =>
                {
                    var match = Regex.Match(x, @"^ENetQCO([\d]+)");
                    return match.Success && match.Groups.Count == 2;
                })
                .Select(y =>
                {
                    var match = Regex.Match(y, @"^ENetQCO([\d]+)");
                    return match.Groups[1].Value;
                })
                .ToList();

            var enetQcoList = new List<TcpIpInterfaceClass.ENetQCON>();
            foreach (var instance in enetQcoInstances)
            {
                var instanceNumber = uint.Parse(instance);

                key = string.Format("ENetQCO{0}", instanceNumber);

                // Unlike ENetQCT, an ENetQCO value is a single number converted directly, not a
                // field list.
                var uintResult = EdsConvert.ToEdsUint(iniFile.ReadString(section, key, string.Empty), 0, 65535);
                if (!uintResult.Result)
                    return MyResult<TcpIpInterfaceClass>.Failure($"[{section}] - {key} - {uintResult.ErrorMessage}");

                var enetQco = new TcpIpInterfaceClass.ENetQCON(instanceNumber)
                {
                    ConnectionOriginationTime = uintResult.ReturnValue
                };
                enetQcoList.Add(enetQco);
            }
            tcpIp.ENetQCOList = enetQcoList;

            // Both lists are always assigned, and are empty when no matching keys exist, so a
            // returned object never has them unset.
            return MyResult<TcpIpInterfaceClass>.OK(tcpIp);
        }
    }
}
