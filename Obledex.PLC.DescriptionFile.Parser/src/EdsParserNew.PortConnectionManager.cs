/*
 * Reads the Port and Connection Manager sections of the loaded EDS ini held in _edsIni into Port
 * and ConnectionManager objects. Both entry methods return the load error if the ini failed to
 * load. They return success with a null value when the section has no keys, and fill the common
 * object class fields through GetCommonObjectClassEntry before reading their own entries. Numbered
 * keys such as Port3 or Connection2 are found with a prefix regex, and their comma-separated
 * fields are converted by EdsConvert. GetConnectionManager runs the generic
 * GetConnectionManagerConnection once for each of four key prefixes, then reads three optional
 * single-value entries, and the first field that fails to convert aborts the whole section.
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
        #region parser port
        /// <summary>
        /// Gives a failure when the ini or any Port$n entry is invalid, success with null when
        /// [Port] has no keys, and otherwise a Port whose PortList holds one PortN for each
        /// numbered key, in the order the keys were listed.
        /// </summary>
        private MyResult<Port> GetPort()
        {
            // The load error is passed on unchanged, so the caller sees why the file failed rather
            // than a section-level message.
            if (!this._edsIni.Result) return MyResult<Port>.Failure(this._edsIni.ErrorMessage);

            var edsFile = this._edsIni.ReturnValue;

            string section = "Port";
            var entrys = edsFile.GetAllKeys(section);
            // A missing or empty section is not treated as an error: the result succeeds but
            // carries no Port.
            if (!entrys.Any()) return MyResult<Port>.OK(null);

            // Common Object 要求欄位
            Port edsInfoPort = new Port();

            // 解析 Common Object 
            MyResult<Port> rCOC = GetCommonObjectClassEntry<Port>(edsFile, edsInfoPort, section, entrys); ;
            // A common object failure is returned as it stands, and the partly filled edsInfoPort
            // is dropped.
            if (!rCOC.Result) return rCOC;

            // Holds the current key name so that every error message can say which entry failed.
            string entry = null;

            // Keeps only keys that start with Port followed by digits and maps each to its digit
            // group, e.g. "Port3" gives "3"; keys such as Revision in the same section are
            // filtered out here.
            List<string> portList = entrys
                .Where(x =>
                {
                    var match = Regex.Match(x, @"^Port([\d]+)");
                    return match.Success && match.Groups.Count == 2;
                })
                .Select(y => Regex.Match(y, @"^Port([\d]+)").Groups[1].Value)
                .ToList();

            List<PortN> portNList = new List<PortN>();

            // 讀取每一個 Port$n
            foreach (var portListEntry in portList)
            {
                // The key is rebuilt from the parsed number, and that number becomes the PortN
                // identity and the name used in messages.
                uint number = uint.Parse(portListEntry);
                entry = string.Format("Port{0}", number);

                // ReadString falls back to an empty string, and GetFieldList splits the raw value
                // into the positional fields indexed below.
                var portListEntryValue = EdsConvert.GetFieldList(edsFile.ReadString(section, entry, string.Empty));
                
                // 檢查最低必填欄位數量
                if (portListEntryValue.Count < 4)
                {
                    // An entry with three fields, e.g. A,B,C, fails here; this guard is what makes
                    // indexes 0 to 3 valid in the steps that follow.
                    return MyResult<Port>.Failure($"[{section}] - {entry} - This required field size is less than 4.");
                }

                #region 解析欄位
                // 要求欄位
                //  port type
                //  port name
                //  object path
                //  port number
                //
                // 選填欄位
                //  port routing capabilities

                // port type
                MyResult<Port_PortN_PortType> rPT = EdsConvert.ToPortType(portListEntryValue[0]);
                // The entry is rejected unless the first field converts to a port type, and the
                // error message is prefixed with the section and key.
                if (!rPT.Result) return MyResult<Port>.Failure($"[{section}] - {entry} - {rPT.ErrorMessage}");

                // The PortN is created only after the type converts, and nothing is added to
                // portNList until every field has passed.
                PortN edsInfoPortN = new PortN(number);
                edsInfoPortN.PortType = rPT.ReturnValue;
                // The raw type text is kept next to the converted value.
                edsInfoPortN.PortTypeString = portListEntryValue[0];

                // port name
                var rStr = EdsConvert.ToEdsString(portListEntryValue[1]);
                if (!rStr.Result) return MyResult<Port>.Failure($"[{section}] - {entry} - {rStr.ErrorMessage}");
                // The second field becomes the port name after EDS string conversion.
                edsInfoPortN.PortName = rStr.ReturnValue;

                // object path
                rStr = EdsConvert.ToEdsString(portListEntryValue[2]);
                if (!rStr.Result) return MyResult<Port>.Failure($"[{section}] - {entry} - {rStr.ErrorMessage}");
                // The third field is the object path, and it is stored in LinkObject.
                edsInfoPortN.LinkObject = rStr.ReturnValue;

                // port number
                var rUint = EdsConvert.ToEdsUint(portListEntryValue[3], 0, UInt16.MaxValue);
                // The port number must fit 0 to 65535, e.g. 2 is accepted and 70000 fails.
                if (!rUint.Result) return MyResult<Port>.Failure($"[{section}] - {entry} - {rUint.ErrorMessage}");
                edsInfoPortN.PortNumber = rUint.ReturnValue;

                // port routing capabilities
                if (portListEntryValue.Count >= 5)
                {
                    // The fifth field is optional: with four fields PortRoutingCapabilities is not
                    // touched, a blank fifth field sets it to 0, and any other text must parse as
                    // a dword.
                    var portRoutingCapabilities = portListEntryValue[4];

                    if (string.IsNullOrWhiteSpace(portRoutingCapabilities))
                    {
                        edsInfoPortN.PortRoutingCapabilities = 0;
                    }
                    else
                    {
                        var rDword = EdsConvert.ToEdsDword(portRoutingCapabilities, 0, uint.MaxValue);
                        // Routing capabilities accept the full uint range.
                        if (!rDword.Result) return MyResult<Port>.Failure($"[{section}] - {entry} - {rDword.ErrorMessage}");
                        edsInfoPortN.PortRoutingCapabilities = rDword.ReturnValue;
                    }
                }
                #endregion

                // Only a fully converted PortN reaches this line.
                portNList.Add(edsInfoPortN);
            }

            // The list is assigned after the loop, so a failure partway through never leaves a
            // partial PortList on the returned object.
            edsInfoPort.PortList = portNList;

            return MyResult<Port>.OK(edsInfoPort);
        }
        #endregion

        #region parser connection manager

        /// <summary>
        /// edsInfoAssembly and edsInfoParams are not read here; they are passed through to
        /// ConnectionAnalysisParameters for every connection field it resolves.
        /// </summary>
        private MyResult<ConnectionManager> GetConnectionManager(Obledex.PLC.DescriptionFile.Structure.EDS.Assembly edsInfoAssembly, Params edsInfoParams)
        {
            // As in GetPort, a failed ini load is reported before anything in the section is read.
            if (!this._edsIni.Result) return MyResult<ConnectionManager>.Failure(this._edsIni.ErrorMessage);

            var edsFile = this._edsIni.ReturnValue;

            string section = "Connection Manager";
            var entrys = edsFile.GetAllKeys(section);
            // An absent Connection Manager section gives success with a null value.
            if (!entrys.Any()) return MyResult<ConnectionManager>.OK(null);

            // Common Object 要求欄位
            ConnectionManager edsInfoConnectionManager = new ConnectionManager();

            // 解析 Common Object 
            MyResult<ConnectionManager> rCOC = GetCommonObjectClassEntry<ConnectionManager>(edsFile, edsInfoConnectionManager, section, entrys); ;
            // Common object errors end the method before any connection key is parsed.
            if (!rCOC.Result) return rCOC;

            // 要求欄位
            // Connection$n
            // ProxyConnect$n
            // ProxiedConnect$n
            // ConnectivityTestConnect1

            // 選填欄位
            // PITNS
            // PITNS_usec
            // MaxConnEstTime

            string entry = null;


            // 解析 Connection$n
            MyResult<ConnectionManager> rCON = GetConnectionManagerConnection<ConnectionN>(edsFile, section, entrys, edsInfoAssembly, edsInfoParams, "Connection", out var edsInfoConnectionManager_ConnectionList);
            // The helper's result carries no value, so only its error is used here; the parsed
            // entries arrive through the out list and are stored only on success.
            if (!rCON.Result) return MyResult<ConnectionManager>.Failure(rCON.ErrorMessage);
            else edsInfoConnectionManager.ConnectionList = edsInfoConnectionManager_ConnectionList;

            // 解析 ProxyConnect$n
            MyResult<ConnectionManager> rPROCON = GetConnectionManagerConnection<ProxyConnectN>(edsFile, section, entrys, edsInfoAssembly, edsInfoParams, "ProxyConnect", out var edsInfoConnectionManager_ProxyConnectList);
            // ProxyConnect keys are parsed with ProxyConnectN, the only type for which IsModule
            // fields are skipped.
            if (!rPROCON.Result) return MyResult<ConnectionManager>.Failure(rPROCON.ErrorMessage);
            else edsInfoConnectionManager.ProxyConnectList = edsInfoConnectionManager_ProxyConnectList;

            // 解析 ProxiedConnect$n
            MyResult<ConnectionManager> rPRCON = GetConnectionManagerConnection<ProxiedConnectN>(edsFile, section, entrys, edsInfoAssembly, edsInfoParams, "ProxiedConnect", out var edsInfoConnectionManager_ProxiedConnectList);
            // ProxiedConnect entries use the same 15-field layout and are parsed in full.
            if (!rPRCON.Result) return MyResult<ConnectionManager>.Failure(rPRCON.ErrorMessage);
            else edsInfoConnectionManager.ProxiedConnectList = edsInfoConnectionManager_ProxiedConnectList;

            // 解析 ConnectivityTestConnect1
            MyResult<ConnectionManager> rCTC = GetConnectionManagerConnection<ConnectivityTestConnect1>(edsFile, section, entrys, edsInfoAssembly, edsInfoParams, "ConnectivityTestConnect", out var edsInfoConnectionManager_ConnectivityTestConnectList);
            if (!rCTC.Result) return MyResult<ConnectionManager>.Failure(rCTC.ErrorMessage);
            else
            {
                // Keys with any ConnectivityTestConnect number are parsed, but only the first list
                // element is kept, and only when its number is 1; an empty list or a first number
                // other than 1 leaves the property unset.
                if (edsInfoConnectionManager_ConnectivityTestConnectList.Any() && edsInfoConnectionManager_ConnectivityTestConnectList[0].Number == 1)
                {
                    edsInfoConnectionManager.ConnectivityTestConnect1 = edsInfoConnectionManager_ConnectivityTestConnectList[0];
                }
            }

            // PITNS
            entry = "PITNS";
            // The optional entries are converted only when their key exists, so a missing key
            // never feeds an empty string to the converter.
            if (entrys.Contains(entry))
            {
                var rPITNS = EdsConvert.ToEdsCapableSupported(edsFile.ReadString(section, entry, string.Empty));
                if (!rPITNS.Result) return MyResult<ConnectionManager>.Failure($"[{section}] - {entry} - {rPITNS.ErrorMessage}");
                // PITNS is converted by the capable/supported converter, and the message names the
                // entry on failure.
                edsInfoConnectionManager.PITNS = rPITNS.ReturnValue;
            }

            // PITNS_usec
            entry = "PITNS_usec";
            if (entrys.Contains(entry))
            {
                var rPITNS_usec = EdsConvert.ToEdsCapableSupported(edsFile.ReadString(section, entry, string.Empty));
                if (!rPITNS_usec.Result) return MyResult<ConnectionManager>.Failure($"[{section}] - {entry} - {rPITNS_usec.ErrorMessage}");
                // PITNS_usec uses the same converter as PITNS and is stored in PITNSusec.
                edsInfoConnectionManager.PITNSusec = rPITNS_usec.ReturnValue;
            }

            // MaxConnEstTime
            entry = "MaxConnEstTime";
            if (entrys.Contains(entry))
            {
                // MaxConnEstTime must fit 0 to 65535.
                var rMCET = EdsConvert.ToEdsUint(edsFile.ReadString(section, entry, string.Empty), 0, UInt16.MaxValue);
                if (!rMCET.Result) return MyResult<ConnectionManager>.Failure($"[{section}] - {entry} - {rMCET.ErrorMessage}");
                edsInfoConnectionManager.MaxConnEstTime = rMCET.ReturnValue;
            }

            // Only reached once every present entry has converted.
            return MyResult<ConnectionManager>.OK(edsInfoConnectionManager);
        }

        /// <summary>
        /// T selects which ConnectionNBase subtype is built, and new() lets each entry be created
        /// generically; the method succeeds with a null value and hands back the parsed entries
        /// through connectionList.
        /// </summary>
        private MyResult<ConnectionManager> GetConnectionManagerConnection<T>(Ini edsFile, string section, IList<string> entrys,
            Obledex.PLC.DescriptionFile.Structure.EDS.Assembly edsInfoAssembly, Params edsInfoParams, string connectEntryName,
            out List<T> connectionList)
            where T : ConnectionNBase, new()
        {
            // connectionList is assigned first, so it is never null, even on failure; it then
            // holds the entries parsed before the failing one.
            connectionList = new List<T>();

            List<string> connectionEntryList = entrys
                            .Where(x =>
                            {
                                // The prefix is placed in the pattern at the start of the key,
                                // e.g. prefix "ProxyConnect" and key "ProxyConnect2" give "2",
                                // while "ProxiedConnect2" does not match.
                                var match = Regex.Match(x, @"^" + connectEntryName + @"([\d]+)");
                                return match.Success && match.Groups.Count == 2;
                            })
                            .Select(y => Regex.Match(y, @"^" + connectEntryName + @"([\d]+)").Groups[1].Value)
                            .ToList();

            string entry = null;

            foreach (var connectionListEntry in connectionEntryList)
            {
                uint number = uint.Parse(connectionListEntry);
                // The key name is rebuilt from the prefix and the number and used both to read the
                // value and in error messages.
                entry = string.Format("{0}{1}", connectEntryName, number);

                // As with ports, a missing value reads as an empty string before it is split into
                // fields.
                var connectionEntryValue = EdsConvert.GetFieldList(edsFile.ReadString(section, entry, string.Empty));

                // 檢查最低必填欄位數量
                if (connectionEntryValue.Count < 15)
                {
                    // Fewer than 15 fields fails, which makes indexes 0 to 14 valid below; fields
                    // after the fifteenth are ignored.
                    return MyResult<ConnectionManager>.Failure($"[{section}] - {entry} - This required field size is less than 15.");
                }

                #region 解析欄位

                // 要求欄位
                //  Trigger & Transport
                //  連線參數
                //  (O->T) RTPI & Size & Format
                //  (T->O) RTPI & Size & Format 
                //  Proxy Config Size & Format
                //  Target Config Size & Format
                //  Connection Name
                //  Help String
                //  Path

                // Trigger & Transport
                MyResult<uint> rTAT = EdsConvert.ToEdsDword(connectionEntryValue[0], 0, uint.MaxValue);
                // The first field, trigger and transport, must parse as a dword in the full uint
                // range.
                if (!rTAT.Result) return MyResult<ConnectionManager>.Failure($"[{section}] - {entry} - {rTAT.ErrorMessage}");

                // The entry object is created only after the first field converts, and it takes
                // the key number as Number.
                T edsInfoConnectionN = new T();
                edsInfoConnectionN.Number = number;
                edsInfoConnectionN.TriggerAndTransport = rTAT.ReturnValue;

                // 連線參數
                rTAT = EdsConvert.ToEdsDword(connectionEntryValue[1], 0, uint.MaxValue);
                // rTAT is reused for the second field, the connection parameters, with the same
                // dword range.
                if (!rTAT.Result) return MyResult<ConnectionManager>.Failure($"[{section}] - {entry} - {rTAT.ErrorMessage}");
                edsInfoConnectionN.ConnectionParameters = rTAT.ReturnValue;

                // There is one flag for each field from index 2 to 14, and a true flag makes the
                // matching conversion below skip that field. Only a ProxyConnectN sets them, so
                // every other type has all thirteen fields converted.
                bool isModuleOtoTRPI = false;
                bool isModuleOtoTSize = false;
                bool isModuleOtoTFormat = false;
                bool isModuleTtoORPI = false;
                bool isModuleTtoOSize = false;
                bool isModuleTtoOFormat = false;
                bool isModuleProxyConfigSize = false;
                bool isModuleProxyConfigFormat = false;
                bool isModuleTargetConfigSize = false;
                bool isModuleTargetConfigFormat = false;
                bool isModuleConnectionNameString = false;
                bool isModuleHelpString = false;
                bool isModulePath = false;

                // For a proxy connection, each trimmed field that IsModule accepts sets both the
                // local flag and the matching property. For example, if field 3 is accepted,
                // IsModuleOtoTSize becomes true and OtoTSize and OtoTSizeField stay unset.
                if (edsInfoConnectionN is ProxyConnectN edsInfoProxyConnect)
                {
                    if (EdsConvert.IsModule(connectionEntryValue[2].Trim()))
                        isModuleOtoTRPI = edsInfoProxyConnect.IsModuleOtoTRPI = true;
                    if (EdsConvert.IsModule(connectionEntryValue[3].Trim()))
                        isModuleOtoTSize = edsInfoProxyConnect.IsModuleOtoTSize = true;
                    if (EdsConvert.IsModule(connectionEntryValue[4].Trim()))
                        isModuleOtoTFormat = edsInfoProxyConnect.IsModuleOtoTFormat = true;
                    if (EdsConvert.IsModule(connectionEntryValue[5].Trim()))
                        isModuleTtoORPI = edsInfoProxyConnect.IsModuleTtoORPI = true;
                    if (EdsConvert.IsModule(connectionEntryValue[6].Trim()))
                        isModuleTtoOSize = edsInfoProxyConnect.IsModuleTtoOSize = true;
                    if (EdsConvert.IsModule(connectionEntryValue[7].Trim()))
                        isModuleTtoOFormat = edsInfoProxyConnect.IsModuleTtoOFormat = true;

                    if (EdsConvert.IsModule(connectionEntryValue[8].Trim()))
                        isModuleProxyConfigSize = edsInfoProxyConnect.IsModuleProxyConfigSize = true;
                    if (EdsConvert.IsModule(connectionEntryValue[9].Trim()))
                        isModuleProxyConfigFormat = edsInfoProxyConnect.IsModuleProxyConfigFormat = true;
                    if (EdsConvert.IsModule(connectionEntryValue[10].Trim()))
                        isModuleTargetConfigSize = edsInfoProxyConnect.IsModuleTargetConfigSize = true;
                    if (EdsConvert.IsModule(connectionEntryValue[11].Trim()))
                        isModuleTargetConfigFormat = edsInfoProxyConnect.IsModuleTargetConfigFormat = true;
                    if (EdsConvert.IsModule(connectionEntryValue[12].Trim()))
                        isModuleConnectionNameString = edsInfoProxyConnect.IsModuleConnectionNameString = true;
                    if (EdsConvert.IsModule(connectionEntryValue[13].Trim()))
                        isModuleHelpString = edsInfoProxyConnect.IsModuleHelpString = true;
                    if (EdsConvert.IsModule(connectionEntryValue[14].Trim()))
                        isModulePath = edsInfoProxyConnect.IsModulePath = true;
                }

                // OtoTRPI
                if (isModuleOtoTRPI == false)
                {
                    // ConnectionAnalysisParameters resolves the trimmed text with the Assembly and
                    // Params data into a value and a typed field descriptor, and both are stored.
                    // Its failure is returned as it stands, without the section and entry prefix
                    // used for the other fields.
                    var rOtoTRPI = ConnectionAnalysisParameters(connectionEntryValue[2].Trim(), edsInfoAssembly, edsInfoParams, out object remoteOutputParameters, out ConnetcionManager_ConnectionN_RPI remoteOutputParametersField);
                    if (!rOtoTRPI.Result) return rOtoTRPI;
                    edsInfoConnectionN.OtoTRPI = remoteOutputParameters;
                    edsInfoConnectionN.OtoTRPIField = remoteOutputParametersField;
                }

                // OtoTSize
                if (isModuleOtoTSize == false)
                {
                    // The same call resolves fields 3 and 4, with the type of the descriptor
                    // variable switching to Size and then Format.
                    var rOtoTSize = ConnectionAnalysisParameters(connectionEntryValue[3].Trim(), edsInfoAssembly, edsInfoParams, out object remoteOutputSize, out ConnetcionManager_ConnectionN_Size remoteOutputSizeField);
                    if (!rOtoTSize.Result) return rOtoTSize;
                    edsInfoConnectionN.OtoTSize = remoteOutputSize;
                    edsInfoConnectionN.OtoTSizeField = remoteOutputSizeField;
                }
                // OtoTFormat
                if (isModuleOtoTFormat == false)
                {
                    var rOtoTFormat = ConnectionAnalysisParameters(connectionEntryValue[4].Trim(), edsInfoAssembly, edsInfoParams, out object remoteOutputFormat, out ConnetcionManager_ConnectionN_Format remoteOutputFormatField);
                    if (!rOtoTFormat.Result) return rOtoTFormat;
                    edsInfoConnectionN.OtoTFormat = remoteOutputFormat;
                    edsInfoConnectionN.OtoTFormatField = remoteOutputFormatField;
                }

                // TtoORPI
                if (isModuleTtoORPI == false)
                {
                    // Fields 5 to 7 are handled the same way as fields 2 to 4, for the T->O
                    // direction.
                    var rTtoORPI = ConnectionAnalysisParameters(connectionEntryValue[5].Trim(), edsInfoAssembly, edsInfoParams, out object remoteInputParameters, out ConnetcionManager_ConnectionN_RPI remoteInputParametersField);
                    if (!rTtoORPI.Result) return rTtoORPI;
                    edsInfoConnectionN.TtoORPI = remoteInputParameters;
                    edsInfoConnectionN.TtoORPIField = remoteInputParametersField;
                }
                // TtoOSize
                if (isModuleTtoOSize == false)
                {
                    var rTtoOSize = ConnectionAnalysisParameters(connectionEntryValue[6].Trim(), edsInfoAssembly, edsInfoParams, out object remoteInputSize, out ConnetcionManager_ConnectionN_Size remoteInputSizeField);
                    if (!rTtoOSize.Result) return rTtoOSize;
                    edsInfoConnectionN.TtoOSize = remoteInputSize;
                    edsInfoConnectionN.TtoOSizeField = remoteInputSizeField;
                }
                // TtoOFormat
                if (isModuleTtoOFormat == false)
                {
                    var rTtoOFormat = ConnectionAnalysisParameters(connectionEntryValue[7].Trim(), edsInfoAssembly, edsInfoParams, out object remoteInputFormat, out ConnetcionManager_ConnectionN_Format remoteInputFormatField);
                    if (!rTtoOFormat.Result) return rTtoOFormat;
                    edsInfoConnectionN.TtoOFormat = remoteInputFormat;
                    edsInfoConnectionN.TtoOFormatField = remoteInputFormatField;
                }

                // ProxyConfigSize
                if (isModuleProxyConfigSize == false)
                {
                    // The proxy config and target config fields, indexes 8 to 11, use the same
                    // Size and Format descriptor types as the data directions.
                    var rProxyConfigSize = ConnectionAnalysisParameters(connectionEntryValue[8].Trim(), edsInfoAssembly, edsInfoParams, out object proxyConfigurationSize, out ConnetcionManager_ConnectionN_Size proxyConfigurationSizeField);
                    if (!rProxyConfigSize.Result) return rProxyConfigSize;
                    edsInfoConnectionN.ProxyConfigSize = proxyConfigurationSize;
                    edsInfoConnectionN.ProxyConfigSizeField = proxyConfigurationSizeField;
                }
                // ProxyConfigFormat
                if (isModuleProxyConfigFormat == false)
                {
                    var rProxyConfigFormat = ConnectionAnalysisParameters(connectionEntryValue[9].Trim(), edsInfoAssembly, edsInfoParams, out object proxyConfigurationFormat, out ConnetcionManager_ConnectionN_Format proxyConfigurationFormatField);
                    if (!rProxyConfigFormat.Result) return rProxyConfigFormat;
                    edsInfoConnectionN.ProxyConfigFormat = proxyConfigurationFormat;
                    edsInfoConnectionN.ProxyConfigFormatField = proxyConfigurationFormatField;
                }

                // TargetConfigSize
                if (isModuleTargetConfigSize == false)
                {
                    // Target config size follows the proxy config pair and uses the same skip
                    // rule.
                    var rTargetConfigSize = ConnectionAnalysisParameters(connectionEntryValue[10].Trim(), edsInfoAssembly, edsInfoParams, out object targetConfigurationSize, out ConnetcionManager_ConnectionN_Size targetConfigurationSizeField);
                    if (!rTargetConfigSize.Result) return rTargetConfigSize;
                    edsInfoConnectionN.TargetConfigSize = targetConfigurationSize;
                    edsInfoConnectionN.TargetConfigSizeField = targetConfigurationSizeField;
                }
                // TargetConfigFormat
                if (isModuleTargetConfigFormat == false)
                {
                    var rTargetConfigFormat = ConnectionAnalysisParameters(connectionEntryValue[11].Trim(), edsInfoAssembly, edsInfoParams, out object targetConfigurationFormat, out ConnetcionManager_ConnectionN_Format targetConfigurationFormatField);
                    if (!rTargetConfigFormat.Result) return rTargetConfigFormat;
                    edsInfoConnectionN.TargetConfigFormat = targetConfigurationFormat;
                    edsInfoConnectionN.TargetConfigFormatField = targetConfigurationFormatField;
                }

                // ConnectionNameString
                if (isModuleConnectionNameString == false)
                {
                    // The last three fields are plain EDS strings: the connection name at index
                    // 12, the help text at 13 and the path at 14, each trimmed before conversion.
                    var rConnectionNameString = EdsConvert.ToEdsString(connectionEntryValue[12].Trim());
                    if (!rConnectionNameString.Result) return MyResult<ConnectionManager>.Failure($"[{section}] - {entry} - {rConnectionNameString.ErrorMessage}");
                    edsInfoConnectionN.ConnectionNameString = rConnectionNameString.ReturnValue;
                }

                // HelpString
                if (isModuleHelpString == false)
                {
                    var rHelpString = EdsConvert.ToEdsString(connectionEntryValue[13].Trim());
                    if (!rHelpString.Result) return MyResult<ConnectionManager>.Failure($"[{section}] - {entry} - {rHelpString.ErrorMessage}");
                    // The help string follows the same skip rule and the same error format as the
                    // name.
                    edsInfoConnectionN.HelpString = rHelpString.ReturnValue;
                }

                // Path
                if (isModulePath == false)
                {
                    var rPath = EdsConvert.ToEdsString(connectionEntryValue[14].Trim());
                    if (!rPath.Result) return MyResult<ConnectionManager>.Failure($"[{section}] - {entry} - {rPath.ErrorMessage}");
                    // The path is kept as the converted string; it is not resolved against the
                    // Assembly or Params data.
                    edsInfoConnectionN.Path = rPath.ReturnValue;
                }
                #endregion

                // An entry is added only after every field has converted or been skipped as a
                // module.
                connectionList.Add(edsInfoConnectionN);
            }

            // Success carries a null value because the caller reads the results from
            // connectionList.
            return MyResult<ConnectionManager>.OK(null);
        }
        #endregion
    }

}
