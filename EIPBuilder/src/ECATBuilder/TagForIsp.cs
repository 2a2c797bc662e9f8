/*
 * Keeps one shared in-memory table of process-data entry mappings, keyed by
 * "node.pdoIndex.entryIndex.subIndex", which every method here reads or rewrites. AddIOMappingDic
 * fills it from a device ini file. The update and remove methods keep it in step as nodes, PDOs
 * and symbols are edited. WriteIOMappingIni first regenerates the ENI file and orders the entries
 * by its process image, then writes only the entries that have a symbol to the IO mapping ini,
 * each with a computed AR address. Save and Load persist the whole table through
 * XmlSerializer/XmlDeserializer, and Load swaps in a new dictionary instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;
using System.Windows.Forms;
using Obledex.ESIPaser;
using Delta.IO;
using DevExpress.XtraEditors;
using EIPBuilder;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;

namespace ECATBuilder
{
    public static class TagForIsp
    {
        /// <summary>
        /// Key parts are decimal strings joined by dots, e.g. node 1001, PDO index 5632, entry
        /// index 28672, subindex 1 gives "1001.5632.28672.1". Load replaces this reference, so
        /// callers should not cache the old instance.
        /// </summary>
        public static Dictionary<string, IOMappingInfo> IoMappingDic = new Dictionary<string, IOMappingInfo>();
        /// <summary>
        /// OutPut reads the TxPdoSections list and any other type reads RxPdoSections; both
        /// branches otherwise behave the same. Keys that already exist are left untouched, so
        /// re-adding a device keeps the symbols and comments the user entered.
        /// </summary>
        public static void AddIOMappingDic(PdoType type, string inipath, uint nodeID)
        {

            Delta.IO.Ini ini = new Delta.IO.Ini(inipath);
            if (type == PdoType.OutPut)
            {
                var secitons = ini.ReadString("Device", "TxPdoSections", "", 1024);
                var arrSections = secitons.Split(',');
                var deviceName = ini.ReadString("Device", "Type", "", 1024);
                foreach (var os in arrSections)
                {
                    // A section with no Sm value reads as -1 and is skipped, and only sections
                    // with Sm 2 or 3 contribute entries.
                    var sm = ini.ReadInteger(os, "Sm", -1);
                    if (sm == -1)
                    {
                        continue;
                    }
                    if (sm == 2 || sm == 3)
                    {
                        var pdoName = ini.ReadString(os, "Name", "", 500);
                        var pdoSymbol = ini.ReadString(os, "Symbol", "", 500);
                        if (pdoSymbol.Contains("Remove"))
                        {
                            continue;
                        }
                        var pdoIndex = ini.ReadInteger(os, "Index", -1);
                        var entrys = ini.ReadString(os, "EntrySections", "", 1024);
                        var arrEntrys = entrys.Split(',');
                        foreach (var es in arrEntrys)
                        {
                            var entrySymbol = ini.ReadString(es, "Symbol", "", 500);
                            if (entrySymbol.Contains("Remove"))
                            {
                                continue;
                            }
                            var pdoEntryIndex = ini.ReadInteger(es, "Index", -1);
                            var pdoEntrySubIndex = ini.ReadInteger(es, "SubIndex", -1);
                            var pdoBitLen = ini.ReadInteger(es, "BitLen", 0);
                            var entryDataType = ini.ReadString(es, "DataType", "", 500);
                            var pdoEntryName = ini.ReadString(es, "name", "", 500);

                            // Name is always "PdoName.EntryName". The rename methods split it on
                            // '.', and the ENI matching compares against this exact form.
                            var name = pdoName + '.' + pdoEntryName;

                            // A missing Index or SubIndex defaults to -1 and still forms a key,
                            // e.g. "3.-1.-1.-1".
                            var key = nodeID.ToString() + '.' + pdoIndex.ToString() + '.' + pdoEntryIndex.ToString() + '.' + pdoEntrySubIndex.ToString();
                            // On a duplicate key the first entry read wins.
                            if (!IoMappingDic.ContainsKey(key))
                            {
                                IOMappingInfo ioMapping = new IOMappingInfo();

                                ioMapping.DeviceName = deviceName;
                                ioMapping.NodeID = nodeID;
                                ioMapping.Name = name;
                                ioMapping.BitLen = pdoBitLen;
                                ioMapping.DataType = entryDataType;
                                ioMapping.Type = type;

                                ioMapping.PdoIndex = pdoIndex;
                                ioMapping.EntryIndex = pdoEntryIndex;
                                ioMapping.EntrySubIndex = pdoEntrySubIndex;
                                // New entries start without a symbol. WriteIOMappingIni writes no
                                // section for them but still reserves their address space.
                                ioMapping.Symbol = string.Empty;
                                ioMapping.Comment = string.Empty;

                                IoMappingDic.Add(key, ioMapping);
                            }

                        }
                    }

                }
            }
            else
            {
                // Mirrors the OutPut branch, reading RxPdoSections instead.
                var secitons = ini.ReadString("Device", "RxPdoSections", "", 1024);
                var arrSections = secitons.Split(',');
                var deviceName = ini.ReadString("Device", "Type", "", 1024);
                foreach (var os in arrSections)
                {
                    var sm = ini.ReadInteger(os, "Sm", -1);
                    if (sm == -1)
                    {
                        continue;
                    }
                    if (sm == 2 || sm == 3)
                    {
                        var pdoName = ini.ReadString(os, "Name", "", 500);
                        var pdoSymbol = ini.ReadString(os, "Symbol", "", 500);
                        if (pdoSymbol.Contains("Remove"))
                        {
                            continue;
                        }
                        var pdoIndex = ini.ReadInteger(os, "Index", -1);
                        var entrys = ini.ReadString(os, "EntrySections", "", 1024);
                        var arrEntrys = entrys.Split(',');
                        foreach (var es in arrEntrys)
                        {
                            var entrySymbol = ini.ReadString(es, "Symbol", "", 500);
                            if (entrySymbol.Contains("Remove"))
                            {
                                continue;
                            }
                            var pdoEntryIndex = ini.ReadInteger(es, "Index", -1);
                            var pdoEntrySubIndex = ini.ReadInteger(es, "SubIndex", -1);
                            var pdoBitLen = ini.ReadInteger(es, "BitLen", 0);
                            var entryDataType = ini.ReadString(es, "DataType", "", 500);
                            var pdoEntryName = ini.ReadString(es, "name", "", 500);

                            var name = pdoName + '.' + pdoEntryName;

                            var key = nodeID.ToString() + '.' + pdoIndex.ToString() + '.' + pdoEntryIndex.ToString() + '.' + pdoEntrySubIndex.ToString();
                            if (!IoMappingDic.ContainsKey(key))
                            {
                                IOMappingInfo ioMapping = new IOMappingInfo();

                                ioMapping.DeviceName = deviceName;
                                ioMapping.NodeID = nodeID;
                                ioMapping.Name = name;
                                ioMapping.BitLen = pdoBitLen;
                                ioMapping.DataType = entryDataType;
                                ioMapping.Type = type;

                                ioMapping.PdoIndex = pdoIndex;
                                ioMapping.EntryIndex = pdoEntryIndex;
                                ioMapping.EntrySubIndex = pdoEntrySubIndex;
                                ioMapping.Symbol = string.Empty;
                                ioMapping.Comment = string.Empty;

                                IoMappingDic.Add(key, ioMapping);
                            }

                        }
                    }

                }
            }

        }
        /// <summary>
        /// An empty or whitespace symbol clears the tag and returns true; any other symbol must pass
        /// both rule checks first. A symbol already used by any entry, including this same entry,
        /// is rejected.
        /// </summary>
        public static bool UpdateSymbolIOMappingDic(string key, string symbol)
        {
            // Checks run in order: variable-name rule, then uniqueness, then key existence. As a
            // result, an invalid symbol is rejected even when the key is unknown.
            if (!string.IsNullOrWhiteSpace(symbol) && !DataHandling.CheckTagVariableRule(symbol))
                return false;
            if (!string.IsNullOrWhiteSpace(symbol) && !CheckTagRule(symbol))
                return false;
            // An unknown key returns false without changing anything.
            if (!IoMappingDic.ContainsKey(key))
                return false;
            if (string.IsNullOrWhiteSpace(symbol))
            {
                IoMappingDic[key].Symbol = string.Empty;
                return true;
            }

            // Linear scan over all entries. Reassigning an entry its own current symbol therefore
            // also returns false.
            bool isTagVariableExist = IoMappingDic.Values.ToList().Exists(v => v.Symbol == symbol);
            if (isTagVariableExist)
            {
                return false;
            }
            else
            {
                IoMappingDic[key].Symbol = symbol;
                return true;
            }
        }
        /// <summary>
        /// Returns true only when no entry holds exactly this symbol (case-sensitive equality);
        /// empty symbols are never passed in by UpdateSymbolIOMappingDic.
        /// </summary>
        private static bool CheckTagRule(string newTag)
        {
            foreach (KeyValuePair<string, IOMappingInfo> kvp in IoMappingDic)
            {
                if (kvp.Value.Symbol == newTag)
                {
                    return false;
                }
            }
            return true;
        }
        #region IO Mapping
        /// <summary>
        /// Returns false only when ENI generation or sorting fails. That happens before the old
        /// file is deleted, so a failed run leaves the previous file in place.
        /// </summary>
        public static bool WriteIOMappingIni(NWForm nwForm)
        {
            var sortedIoMappingList = new List<IOMappingInfo>();
            bool isParseEniProcessImageSuccess = SortIoMappingDicByEni(nwForm, ref sortedIoMappingList);
            if (!isParseEniProcessImageSuccess)
                return false;
            string varificationPath = ProjectInfo.ProjectPath + "\\" + ProjectInfo.ECAT_IOMAPPING;

            // Deleting first prevents numbered sections from an earlier, longer write from
            // surviving next to the new ones.
            if (File.Exists(varificationPath))
            {
                File.Delete(varificationPath);
            }

            var ini = new Delta.IO.Ini(varificationPath);
            ini.Write("IOMappingInfo", "Edited", "1");

            //Add UnitNameAry
            var unitIdList = new List<uint>();
            string unitNameAry = string.Empty;
            // Builds a comma-separated list of unique "DeviceName[NodeID]" units in sorted order,
            // e.g. "DevA[1],DevB[2]".
            foreach (var mapping in sortedIoMappingList)
            {
                if (!unitIdList.Exists(x => x == mapping.NodeID))
                {
                    unitIdList.Add(mapping.NodeID);
                    unitNameAry += mapping.DeviceName + "[" + mapping.NodeID + "]".ToString() + ",";
                }
            }

            if (!string.IsNullOrWhiteSpace(unitNameAry))
            {
                // Strips the trailing comma; an empty list is written as an empty value.
                unitNameAry = unitNameAry.Remove(unitNameAry.Length - 1);
            }
            ini.Write("IOMappingInfo", "UnitNameAry", unitNameAry);

        
            int dicIndex = 0;
            // Address counter in 16-bit words. Each entry, named or not, advances it by
            // ceil(BitLen/16): BitLen 1 or 16 takes 1 word, 24 or 32 take 2, and 0 takes none.
            // Example: an unnamed 16-bit entry moves the counter to 33001, and the next named
            // 32-bit entry is written as AR33001, leaving the counter at 33003.
            int addrCount = 33000; 
            foreach (var mapping in sortedIoMappingList)
            {
               // Entries without a symbol only consume address space; they get no section.
               if (string.IsNullOrWhiteSpace(mapping.Symbol.ToString()))
                {
                    if (mapping.BitLen % 16 == 0)
                    {
                        addrCount += mapping.BitLen / 16;

                    }
                    else
                    {
                        addrCount += (mapping.BitLen / 16) + 1;
                    }
                    continue;
                }

                // Section names run 0..n-1 over named entries only, so a reader can iterate up to
                // IOMappingCount.
                ini.Write(dicIndex.ToString(), "UnitName", mapping.DeviceName + "[" + mapping.NodeID + "]".ToString());
                ini.Write(dicIndex.ToString(), "NodeID", mapping.NodeID.ToString());
                ini.Write(dicIndex.ToString(), "Name", mapping.Name.ToString());
                ini.Write(dicIndex.ToString(), "Address", "AR" + addrCount.ToString());
                ini.Write(dicIndex.ToString(), "DataType", mapping.DataType.ToString());
                ini.Write(dicIndex.ToString(), "Variable", mapping.Symbol.ToString());
                ini.Write(dicIndex.ToString(), "Comment", mapping.Comment.ToString());
 
                if (mapping.BitLen % 16 == 0)
                {
                    addrCount += (mapping.BitLen / 16);

                }
                else
                {
                    addrCount += (mapping.BitLen / 16) + 1;
                }

                dicIndex++;
            }
            ini.Write("IOMappingInfo", "IOMappingCount", dicIndex.ToString());

            // Defaults to "2000" when no master node exists. If several masters exist, the last
            // one enumerated wins.
            string cycleTimeStr = "2000";
            BaseOperator networkOperator = ProjectInfo.GetOperator();
            foreach (var nodeId in networkOperator.GetAllNodeId())
            {
                var node = networkOperator.GetNode(nodeId);
                if (!node.IsMaster)
                    continue;

                // The cast assumes every master's NodeBase is a NodeECAT; any other type throws
                // InvalidCastException.
                cycleTimeStr = ((NodeECAT)node.NodeBase).CycleTimeUs.ToString();
            }
            ini.Write("IOMappingInfo", "MasterCycleTime", cycleTimeStr);

            return true;

        }
        /// <summary>
        /// Checks every node, master included, and compares nullable values. A null newNodeID
        /// therefore matches a node whose NodeId is also null.
        /// </summary>
        public static bool IsDuplicateNodeID(uint? newNodeID)
        {
            BaseOperator networkOperator = ProjectInfo.GetOperator();
            foreach (var nodeId in networkOperator.GetAllNodeId())
            {
                var node = networkOperator.GetNode(nodeId);
                if (((NodeECAT)node.NodeBase).NodeId == newNodeID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// stationId is the operator's node key, while entries are removed by that node's NodeECAT
        /// NodeId.
        /// </summary>
        public static void RemoveNode(uint stationId)
        {
            BaseOperator networkOperator = ProjectInfo.GetOperator();
            var node = networkOperator.GetNode((int)stationId);
            // Value throws InvalidOperationException if the node has no NodeId.
            uint nodeId = ((NodeECAT)node.NodeBase).NodeId.Value;
            var ioEnum = IoMappingDic.GetEnumerator();
            // Keys are collected first and removed afterwards, because removing during enumeration
            // would invalidate the enumerator.
            List<string> removeKey = new List<string>();
            while (ioEnum.MoveNext())
            {
                if (ioEnum.Current.Value.NodeID == nodeId)
                {
                    removeKey.Add(ioEnum.Current.Key);
                }
            }
            foreach (var key in removeKey)
            {
                IoMappingDic.Remove(key);
            }


        }

        /// <summary>
        /// Filter combinations: all three at -1 removes every entry of that node and type; only
        /// pdoIndex set removes that PDO; all three set removes one entry. Any other mix, such as
        /// pdoIndex and entryIndex without entrySubIndex, removes nothing.
        /// </summary>
        public static void RemoveIOMappingDic(uint stationAddr, PdoType type, int pdoIndex = -1, int entryIndex = -1, int entrySubIndex = -1)
        {
       
            List<string> removeKey = new List<string>();
            var ioEnum = IoMappingDic.GetEnumerator();
            while (ioEnum.MoveNext())
            {
                if (ioEnum.Current.Value.NodeID != stationAddr)
                {
                    continue;
                }
                if (ioEnum.Current.Value.Type != type)
                {
                    continue;
                }
                if (pdoIndex == -1 && entryIndex == -1 && entrySubIndex == -1)
                {
                    removeKey.Add(ioEnum.Current.Key);
                }
                else if (pdoIndex != -1 && entryIndex == -1 && entrySubIndex == -1)
                {
                    if (ioEnum.Current.Value.PdoIndex == pdoIndex)
                    {
                        removeKey.Add(ioEnum.Current.Key);
                    }
                }
                else if (pdoIndex != -1 && entryIndex != -1 && entrySubIndex != -1)
                {
                    if (ioEnum.Current.Value.PdoIndex == pdoIndex)
                    {
                        if (ioEnum.Current.Value.EntryIndex == entryIndex)
                        {
                            if (ioEnum.Current.Value.EntrySubIndex == entrySubIndex)
                            {
                                removeKey.Add(ioEnum.Current.Key);
                            }
                        }
                    }
                }

            }
            foreach (var key in removeKey)
            {
                IoMappingDic.Remove(key);
            }
        }

        /// <summary>
        /// The node ID is the first key part, so the matching entries must be rekeyed, not only
        /// edited.
        /// </summary>
        public static void UpdateNodeIdIOMappingDic(uint newStationAddr, uint oldStationAddr)
        {

            #region
            List<string> keyLst = new List<string>();
            List<IOMappingInfo> ioMappinginfoLst = new List<IOMappingInfo>();
            var ioEnum = IoMappingDic.GetEnumerator();
            while (ioEnum.MoveNext())
            {
                if (ioEnum.Current.Value.NodeID != oldStationAddr)
                {
                    continue;
                }

                IOMappingInfo ioInfo = new IOMappingInfo();
                ioInfo = ioEnum.Current.Value;
                // Sets NodeID on the stored object itself, since ioInfo refers to the dictionary's
                // own value.
                ioInfo.NodeID = newStationAddr;
                ioMappinginfoLst.Add(ioInfo);
                keyLst.Add(ioEnum.Current.Key);
            }

            // All old keys are removed before any are re-added, so the loop also works when the
            // new and old addresses are equal.
            foreach (var key in keyLst)
            {
                IoMappingDic.Remove(key);
            }

            foreach (var mappingDic in ioMappinginfoLst)
            {
                var mappingKey = mappingDic.NodeID.ToString() + '.' + mappingDic.PdoIndex.ToString() + '.' + mappingDic.EntryIndex.ToString() + '.' + mappingDic.EntrySubIndex.ToString();

                // Add throws ArgumentException if newStationAddr already owns an entry with the
                // same PDO, entry and subindex.
                IoMappingDic.Add(mappingKey, mappingDic);
            }
            #endregion
        }
        /// <summary>
        /// Renames the PDO part of Name for every entry of that node and PDO, keeping the second
        /// dot-separated segment: "RxPDO.Control" with newName "Out" becomes "Out.Control". A Name
        /// without a dot throws IndexOutOfRangeException.
        /// </summary>
        public static void UpdatePdoNameIOMappingDic(uint nodeId, int pdoIndex, string newName)
        {
            var ioEnum = IoMappingDic.GetEnumerator();
            while (ioEnum.MoveNext())
            {
                if (ioEnum.Current.Value.NodeID != nodeId)
                {
                    continue;
                }

                if (ioEnum.Current.Value.PdoIndex != pdoIndex)
                {
                    continue;
                }
                // Only a value's property changes here, not the dictionary's structure, so
                // enumeration stays valid.
                ioEnum.Current.Value.Name = newName + "." + ioEnum.Current.Value.Name.Split('.')[1];
            }
        }

        /// <summary>
        /// Keeps the first segment and replaces the rest: "RxPDO.Control" with "Ctrl" becomes
        /// "RxPDO.Ctrl". An unknown key is ignored silently.
        /// </summary>
        public static void UpdateEntryNameIOMappingDic(string key, string newName)
        {
            if (!IoMappingDic.ContainsKey(key))
                return;

            IoMappingDic[key].Name = IoMappingDic[key].Name.Split('.')[0] + "." + newName; 
        }

        public static void ClearIOMappingDic()
        {
            IoMappingDic.Clear();
        }

        /// <summary>
        /// Appends to the caller's list without clearing it. For each non-master node, outputs come
        /// before inputs, each group in process-image order. Any failure returns false at once,
        /// possibly leaving a partly filled list.
        /// </summary>
        public static bool SortIoMappingDicByEni(NWForm nwForm, ref List<IOMappingInfo> sortedIoMappingList)
        {
            //To get ENI process image data
            bool generateEni = nwForm.GenerateEni(ProjectInfo.EcatProjectPath + "\\ENIBuilder\\ENI\\ioEsi.xml");
            if (!generateEni)
                return false;

            List<VariableTypeInfo> eniProcessImageList = new List<VariableTypeInfo>();
            // The same fixed ENI path is generated and then read, so the process image always
            // reflects the current network.
            generateEni = ENI.GetProcessImage(ProjectInfo.EcatProjectPath + "\\ENIBuilder\\ENI\\ioEsi.xml", ref eniProcessImageList); if (!generateEni)
                return false; 
            //To sort io mapping list by ENI process image
            var networkOperator = ProjectInfo.GetOperator();
            foreach (var nodeId in networkOperator.GetAllNodeId())
            {
                var nodeInfo = networkOperator.GetNode(nodeId);

                if (nodeInfo.IsMaster) //skip master
                    continue;

        
                // Value throws InvalidOperationException if a slave node has no NodeId.
                uint stationId = ((NodeECAT)nodeInfo.NodeBase).NodeId.Value;

                generateEni = GetSortedIoMappingList(eniProcessImageList, stationId, PdoType.OutPut, ref sortedIoMappingList);
                if (!generateEni)
                    return false;
                generateEni = GetSortedIoMappingList(eniProcessImageList, stationId, PdoType.InPut, ref sortedIoMappingList);
                if (!generateEni)
                    return false;

            }
            return true;
        }

        /// <summary>
        /// Matches across all nodes at once and does not filter the process image by type. Every
        /// process-image name must parse, or the method stops with an error dialog.
        /// </summary>
        private static bool GetSortedIoMappingList(ref List<IOMappingInfo> sortedIoMappingList, List<VariableTypeInfo> processImageList, PdoType type)
        {
            var ioMappingList = IoMappingDic.Values.ToList();
            foreach (var processImage in processImageList)
            { 
                //ENI PDO name format is "Slave_" + node id + . PDO name. entry name
                string pdoString = processImage.Name;
                // Needs "Slave_", at least three digits, then two dot-separated parts. The greedy
                // first group makes the last dot the split: "Slave_1001.Outputs.A.B" gives PDO
                // "Outputs.A" and entry "B".
                var match = Regex.Match(pdoString, @"^Slave_(\d{3,})\.(.+)\.(.+)$", RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    uint nodeIdFromEni;
                    // TryParse fails only when the digits exceed uint.MaxValue, because the
                    // pattern already guarantees digits.
                    var isSuccess = UInt32.TryParse(match.Groups[1].Value, out nodeIdFromEni);
                    if (!isSuccess)
                    {
                        XtraMessageBox.Show("Parse ENI process image failure\n string = " + pdoString, "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    string pdoNameFromEni = match.Groups[2].Value;
                    string entryNameFromEni = match.Groups[3].Value;

                    sortedIoMappingList.AddRange(ioMappingList.Where(x => x.Type == type).ToList().FindAll(x => x.NodeID == nodeIdFromEni && x.Name == pdoNameFromEni + "." + entryNameFromEni)); 
                }
                else
                {
                    XtraMessageBox.Show("Parse ENI process image failure, please contact developer.\n string = " + pdoString, "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    
                    return false;
                }
            }

            return true;
        }
        private static bool GetSortedIoMappingList(List<VariableTypeInfo> processImageList, uint nodeId, PdoType type, ref List<IOMappingInfo> sortedIoMappingList)
        {
            // FindAll never returns null; a node with no entries of this type returns true without
            // parsing anything.
            var ioMappingList = IoMappingDic.Values.ToList().FindAll(x => x.NodeID == nodeId && x.Type == type);
            if (ioMappingList == null || ioMappingList.Count == 0)
                return true;

            // Keeps only process-image variables whose Type equals the requested PdoType.
            var typeProcessImageList = processImageList.FindAll(processImage => processImage.Type == type);
            foreach (var typeProcess in typeProcessImageList)
            {
                //ENI PDO name format is "Slave_" + node id + . PDO name. entry name
                string pdoString = typeProcess.Name;
                // Example: "Slave_1001.RxPDO.Control" gives node 1001, PDO "RxPDO" and entry
                // "Control", matched against Name "RxPDO.Control".
                var match = Regex.Match(pdoString, @"^Slave_(\d{3,})\.(.+)\.(.+)$", RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    uint nodeIdFromEni;
                    var isSuccess = UInt32.TryParse(match.Groups[1].Value, out nodeIdFromEni);
                    if (!isSuccess)
                    {
                        XtraMessageBox.Show("Parse ENI process image failure\n string = " + pdoString, "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }

                    string pdoNameFromEni = match.Groups[2].Value;
                    string entryNameFromEni = match.Groups[3].Value;

                    // Output order follows the process image. Entries with no matching variable
                    // are left out of the ini, and every entry matching a variable is appended.
                    sortedIoMappingList.AddRange(ioMappingList.FindAll(y => y.NodeID == nodeIdFromEni && y.Name == pdoNameFromEni + "." + entryNameFromEni));
                }
                else
                {
                    XtraMessageBox.Show("Parse ENI process image failure\n string = " + pdoString, "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }

            return true;
        }
    #endregion

        #region Save Load

        /// <summary>
        /// Writes the entire dictionary; isSecurity chooses SerializeToSecurityFile over the plain
        /// Serialize. Any exception is shown in a dialog and turned into false.
        /// </summary>
        public static bool Save(string fileName, bool isSecurity = true)
        {
            try
            {
                using (XmlSerializer serializer = new XmlSerializer())
                {
                    serializer.SerializationIgnoredAttributeType = null;
                    if (isSecurity)
                    {
                        serializer.SerializeToSecurityFile(IoMappingDic, fileName);
                    }
                    else
                    {
                        serializer.Serialize(IoMappingDic, fileName);
                    }
                }
            }
            catch (Exception exception)
            {
                XtraMessageBox.Show(exception.Message, "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }
        /// <summary>
        ///  Read File
        /// </summary> 
        public static bool Load(string fileName, bool isSecurity = true)
        {
            try
            {
                using (XmlDeserializer deserializer = new XmlDeserializer())
                {
                    if (File.Exists(fileName))
                    {
                        object obj;
                        if (isSecurity)
                        {
                            obj = deserializer.DeserializeFromSecurityFile(fileName);
                        }
                        else
                        {
                            obj = deserializer.Deserialize(fileName); 
                        }
                        // A deserialized object of another type throws InvalidCastException, which
                        // the catch below turns into false.
                        IoMappingDic = (Dictionary<string, IOMappingInfo>)obj;
                    }
                    else
                    {
                        XtraMessageBox.Show("Load file failure: \nFile not exists: " + fileName, "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
            }
            catch (Exception exception)
            {
                XtraMessageBox.Show(exception.Message, "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }
        #endregion
    }
}
