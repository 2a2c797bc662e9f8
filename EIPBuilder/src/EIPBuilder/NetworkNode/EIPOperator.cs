/*
 * Manages the EIP network model held by the base operator. It creates nodes with ids from an auto
 * counter and unique "Dev_N" CPU names, and adds modules along with one unlinked ConnectionInfo
 * per port. It also registers lines and keeps an IP address in step between a connection and its
 * module port. IP changes go to the main form's data-exchange check, and the module overload also
 * notifies the network's observers. Load runs the base loader, then rewrites stored description
 * file paths and derives an EDS version string from the CPU file name.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DevExpress.XtraEditors;
using EIPBuilder.Utility;

namespace EIPBuilder.NetworkNode
{
    public class EIPOperator : BaseOperator
    {
        /// <summary>
        /// 自動產生的NodeName的固定前綴字串
        /// </summary>
        public const string PREFIX_CPU_NAME = "Dev_";

        public EIPOperator(bool cloneNework = false)
            : base(cloneNework) { }

        /// <summary>
        /// Takes the next id as _autoNodeId plus one. If a node already holds that id, the method
        /// returns -1 and leaves the counter unchanged; for example, with the counter at 2 and node
        /// 3 present, it returns -1. Otherwise it adds an EIP node and gives its CPU the first free
        /// default name.
        /// </summary>
        public override int AddNode()
        {
            int iTempId = _autoNodeId;
            if (Nodes.Exists(n => n.Id == iTempId + 1))
            {
                return -1;
            }

            _autoNodeId++;

            NodeInfo item = new NodeInfo
            {
                Id = _autoNodeId,
                Protocol = NodeProtocol.EIP
            };
            item.SetNodeBaseInstance();
            Nodes.Add(item);

            string name = GetDefaultCpuName();
            SetCpuModuleName(_autoNodeId, name);
            return _autoNodeId;
        }

        /// <summary>
        /// Returns null for an unknown id. Otherwise it returns the node's NodeBase cast to
        /// NodeEIP, so a NodeBase of another type throws InvalidCastException.
        /// </summary>
        public override NodeBase GetNodeBase(int nodeId)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
            {
                return null;
            }

            NodeInfo node = Nodes.Find(n => n.Id == nodeId);
            return (NodeEIP)node.NodeBase;
        }

        /// <summary>
        /// 取得尚未使用的預設CPU名稱
        /// </summary>
        public string GetDefaultCpuName()
        {
            // Tries Dev_1, Dev_2 and so on, and returns the first name that IsExistsCpuName does
            // not report; with Dev_1 and Dev_2 taken it returns Dev_3. A name freed by removal is
            // handed out again.
            int index = 1;
            string name = PREFIX_CPU_NAME + index.ToString();
            while (IsExistsCpuName(name))
            {
                index++;
                name = PREFIX_CPU_NAME + index.ToString();
            }
            return name;
        }

        /// <summary>
        /// 取得模組的預設名稱
        /// </summary>
        private string GetDefaultModuleName(bool isRight, int slotIndex)
        {
            // The rack is slotIndex divided by ProjectInfo.AH_RACKS_MAX and the slot is slotIndex
            // modulo ProjectInfo.AH_SLOTS_MAX, each plus one. The resulting "Right_r_s" or
            // "Left_r_s" fits the pattern IsDefaultModuleNameFormat accepts.
            int rack = slotIndex / ProjectInfo.AH_RACKS_MAX + 1;
            int slot = slotIndex % ProjectInfo.AH_SLOTS_MAX + 1;
            if (isRight)
            {
                return "Right_" + rack.ToString() + "_" + slot.ToString();
            }
            return "Left_" + rack.ToString() + "_" + slot.ToString();
        }

        /// <summary>
        /// Names the module and creates connections only after the node accepts the module. It
        /// creates modulePortNum connections with port indexes 0 to modulePortNum-1, each with
        /// LineId -1 as in the ConnectionInfo default.
        /// </summary>
        public override bool AddModule(int nodeId, bool isRight, int slotIndex, int modulePortNum)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
            {
                return false;
            }
            NodeInfo node = Nodes.Find(n => n.Id == nodeId);
            bool result = node.AddModule(isRight, slotIndex, modulePortNum);
            if (result == false)
            {
                return false; // 失敗則不加入連線
            }

            string name = GetDefaultModuleName(isRight, slotIndex);
            ModuleInfo module = node.GetModule(isRight, slotIndex);
            SetModuleName(nodeId, module, name);

            for (int i = 0; i < modulePortNum; i++)
            {
                // AddPort below adds a PortInfo only while the module's PortList.Count is below
                // its PortNum.
                ConnectionInfo connection = new ConnectionInfo();
                // Added before its fields are set; this works because the list holds the same
                // object that the following lines fill in.
                Connections.Add(connection);
                connection.LineId = -1;
                connection.NodeId = nodeId;
                connection.ModuleType = ModuleType.NORMAL;
                connection.PortIdx = i;
                connection.IsRightModule = isRight;
                connection.SlotIdx = slotIndex;

                // 增加模組的連線數
                module.AddPort();
            }


            return true;
        }

        #region Module Name

        /// <summary>
        /// Same flow as AddModule but uses AddModuleList and GetModuleList. It also returns false
        /// when no module is found, after the node-side add has already run and before any
        /// connection is created.
        /// </summary>
        public override bool AddModule2(int nodeId, bool isRight, int slotIndex, int modulePortNum)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
            {
                return false;
            }
            NodeInfo node = Nodes.Find(n => n.Id == nodeId);
            bool result = node.AddModuleList(isRight, slotIndex, modulePortNum);
            if (result == false)
            {
                return false; // 失敗則不加入連線
            }

            string name = GetDefaultModuleName(isRight, slotIndex);
            ModuleInfo module = node.GetModuleList(isRight, slotIndex);
            if (module == null)
            {
                return false;
            }
            SetModuleName(nodeId, module, name);

            for (int i = 0; i < modulePortNum; i++)
            {
                ConnectionInfo connection = new ConnectionInfo();
                Connections.Add(connection);
                connection.LineId = -1;
                connection.NodeId = nodeId;
                connection.ModuleType = ModuleType.NORMAL;
                connection.PortIdx = i;
                connection.IsRightModule = isRight;
                connection.SlotIdx = slotIndex;

                // 增加模組的連線數
                module.AddPort();
            }


            return true;
        }

        /// <summary>
        /// 判斷模組的名稱是否是預設格式
        /// </summary>
        /// <param name="name">模組的名稱</param>
        public bool IsDefaultModuleNameFormat(string name)
        {
            // Anchored and case-insensitive, so "right_2_3" matches while "Right_2" and
            // "Right_2_3x" do not.
            string pattern = @"^Right_([0-9]+)_([0-9]+)$";
            Match match = Regex.Match(name, pattern, RegexOptions.IgnoreCase);
            if (match.Success)
            {
                return true;
            }

            pattern = @"^Left_([0-9]+)_([0-9]+)$";
            match = Regex.Match(name, pattern, RegexOptions.IgnoreCase);
            if (match.Success)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 判斷網路通道的名稱是否是預設格式
        /// </summary>
        /// <param name="name">網路通道的名稱</param>
        public bool IsDefaultNetworkNameFormat(string name)
        {

            // Needs at least one digit after "Network_" in any letter case, so "NETWORK_7" matches
            // and "Network_" does not.
            string pattern = @"^Network_([0-9]+)$";
            Match match = Regex.Match(name, pattern, RegexOptions.IgnoreCase);
            if (match.Success)
            {
                return true;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Rejects a duplicate id. The new line gets only its Id; the other LineInfo fields keep
        /// their defaults, and _autoLineId is not used.
        /// </summary>
        public bool AddLine(int lineId)
        {
            if (Lines.Exists(l => l.Id == lineId))
            {
                return false;
            }

            LineInfo item = new LineInfo();
            Lines.Add(item);
            item.Id = lineId;
            return true;
        }

        /// <summary>
        /// Searches right-side modules before left-side ones, skips UNUSED entries and returns the
        /// first matching name, or null. Because ModuleInfo starts SynchId at -1, passing -1
        /// returns the first used module that still has that value.
        /// </summary>
        public string GetModuleNameBySynchID(int nodeId, int synchId)
        {
            if (Nodes.Exists(n => n.Id == nodeId) == false)
            {
                return null;
            }

            NodeInfo node = Nodes.Find(n => n.Id == nodeId);

            foreach (ModuleInfo module in node.RightModualAry)
            {
                if (module.Type != ModuleType.UNUSED && module.SynchId == synchId)
                {
                    return module.Name;
                }
            }

            foreach (ModuleInfo module in node.LeftModualAry)
            {
                if (module.Type != ModuleType.UNUSED && module.SynchId == synchId)
                {
                    return module.Name;
                }
            }
            return null;
        }

        #region Connection

        /// <summary>
        /// CPU ports match on node and port index; normal ports also match on side and slot. Zero
        /// matches or several matches both return false. The old port address is read before either
        /// object is written, so the data-exchange check receives old and new strings. Exceptions,
        /// such as a portIdx past the end of PortList, are shown in a message box and return false.
        /// </summary>
        public override bool SetConnectionPortIp(int nodeId, ModuleType moduleType, int portIdx, uint PortIPAddr, bool isRightModule = false, int slotIdx = -1)
        {
            List<ConnectionInfo> connectionList;
            try
            {
                // 1. 檢查 Node ID
                if (Nodes.Exists(c => c.Id == nodeId) == false)
                {
                    return false;
                }

                // 2. 取出對應的 connection
                if (moduleType == ModuleType.CPU)
                {
                    connectionList = Connections.FindAll(c =>
                        c.NodeId == nodeId &&
                        c.ModuleType == ModuleType.CPU &&
                        c.PortIdx == portIdx);
                }
                else if (moduleType == ModuleType.NORMAL)
                {
                    connectionList = Connections.FindAll(c =>
                        c.NodeId == nodeId &&
                        c.ModuleType == ModuleType.NORMAL &&
                        c.PortIdx == portIdx &&
                        c.IsRightModule == isRightModule &&
                        c.SlotIdx == slotIdx);
                }
                else
                {
                    return false; // 未定義的 enum
                }

                if (connectionList.Count != 1)
                {
                    return false; // 檢查 (因為目前想法一個 module port 最多只會有一個連線)
                }

                // 3. 取出 module
                ModuleInfo module = GetModule(nodeId, isRightModule, slotIdx, moduleType);
                if (module == null)
                {
                    return false;
                }

                // 4. 更新連線與模組的 IP
                string ipBefore = module.PortList[portIdx].GetIPAddrStr();
                connectionList[0].PortIPAddr = PortIPAddr;
                module.PortList[portIdx].IPAddr = PortIPAddr;

                // 5. Observer 目前有使用 DataTable 專案資料檢查功能
                ProjectInfo.MainForm.IPChangedForDataExchange(module, ipBefore, DataHandling.IpUintToStr(PortIPAddr), connectionList[0]);
                // Unlike the ModuleInfo overload, this path does not raise
                // NotifyObservers_DataChange.
                return true;
            }
            catch (System.Exception expt)
            {
                XtraMessageBox.Show(expt.ToString());
                return false;
            }
        }

        /// <summary>
        /// A null module or a portIdx past the end of PortList returns false. A matching
        /// connection, if one exists, receives the new address and supplies ipBefore, which stays
        /// empty when there is no connection.
        /// </summary>
        public override bool SetConnectionPortIp(int nodeId, ModuleInfo module, int portIdx, uint PortIPAddr)
        {
            try
            {
                // 教組是否正常的防護機制
                if (module == null)
                {
                    return false;
                }

                if (module.PortList.Count <= portIdx)
                {
                    return false;
                }

                ConnectionInfo connection = GetConnection(module.PortList[portIdx]);
                string ipBefore = "";
                if (connection != null)
                {
                    ipBefore = module.PortList[portIdx].GetIPAddrStr();
                    connection.PortIPAddr = PortIPAddr;
                }

                // Read before the assignment below, so ipAfter holds the previous address; the
                // observer event carries that old value and then the new one.
                string ipAfter = module.PortList[portIdx].GetIPAddrStr();
                module.PortList[portIdx].IPAddr = PortIPAddr;

                // EIP專用, 用來修改Server時, observer 有使用 DataTable 功能        
                ProjectInfo.MainForm.IPChangedForDataExchange(module, ipBefore, DataHandling.IpUintToStr(PortIPAddr), connection);

                // 轉換成觀察者需要使用的IP值
                NwEventArgs eventArg = new NwEventArgs(NwEventArgs.Event.ModifyIPAddr, nodeId, module.PortList[portIdx], ipAfter, module.PortList[portIdx].GetIPAddrStr());
                ((INetwork_Subjectcs)this).NotifyObservers_DataChange(eventArg);
                return true;
            }
            catch (System.Exception expt)
            {
                XtraMessageBox.Show(expt.ToString()); 
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Proceeds only when the base loader succeeds. Each non-empty description path on the CPU
        /// and on every right and left module is passed through ProjectInfo.UpdateDescFilePath and
        /// written back.
        /// </summary>
        public override bool Load(string sFilename, bool isSecurity=true)
        {
            if (!base.Load(sFilename, isSecurity))
            {
                return false;
            }

            // 重設描述檔所在目錄路徑
            foreach (NodeInfo node in Nodes)
            {
                if (!string.IsNullOrEmpty(node.CpuModule.DescFilePath))
                {
                    string path = ProjectInfo.UpdateDescFilePath(node.CpuModule.DescFilePath);
                    SetCpuModuleDescFilePath(node.Id, path);
                }
                foreach (ModuleInfo module in node.RightModualAry)
                {
                    if (!string.IsNullOrEmpty(module.DescFilePath))
                    {
                        string path = ProjectInfo.UpdateDescFilePath(module.DescFilePath);
                        SetModuleDescFilePath(node.Id, module, path); 
                    }
                }

                foreach (ModuleInfo module in node.LeftModualAry)
                {
                    if (!string.IsNullOrEmpty(module.DescFilePath))
                    {
                        string path = ProjectInfo.UpdateDescFilePath(module.DescFilePath);
                        SetModuleDescFilePath(node.Id, module, path);
                    }
                }
            }

            // 從 eds 檔名取得版本資訊
            foreach (NodeInfo item in Nodes)
            {
                // Runs after the path loop. EDSVER is reset to empty and stays empty unless the
                // upper-cased CPU file name, without its extension, has at least 20 characters.
                NodeEIP node = ((NodeEIP)(item.NodeBase));
                node.EDSFile = item.CpuModule.DescFilePath;
                node.EDSVER = "";
                if (!string.IsNullOrEmpty(item.CpuModule.DescFilePath))
                {
                    string name = System.IO.Path.GetFileNameWithoutExtension(item.CpuModule.DescFilePath).ToUpper();
                    if (name.Length >= 20)
                    {
                        // Takes the 8 characters starting at index 12; a 24-character name yields
                        // its 13th through 20th characters.
                        string version = name.Substring(12, 8);
                        node.EDSVER = version;
                    }
                }

            }

            return true;
        }
    }
}
