using EIPBuilder.NetworkNode;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace EIPBuilder.Parameter
{
    [Serializable]
    public class EdsBackupOperator
    {
        /// <summary>
        /// List of modules for backup.
        /// </summary>
        public List<BackupModuleInfo> Modules { get; set; }

        /// <summary>
        /// Is backup enabled.
        /// </summary>
        public bool Enable { get; set; }

        public EdsBackupOperator()
        {
            Modules = new List<BackupModuleInfo>();
        }

        /// <summary>
        /// Adds a parameter to a backup module.
        /// </summary>
        /// <param name="backupModule">The backup module.</param>
        /// <param name="paramIndex">Index of the parameter.</param>
        /// <param name="paramItem">The parameter item.</param>
        public void AddParameter(BackupModuleInfo backupModule, uint paramIndex, EdsParaItem paramItem)
        {
            BackupModuleInfo module = FindModuleInData(backupModule);
            if (module == null)
            {
                // Reached when FindModuleInData finds no entry matching the module's CreateTime
                // and PortIndex. The instance check keeps the same object from being listed twice.
                if (Modules.FirstOrDefault(x => x == backupModule) == null)
                    Modules.Add(backupModule);
                if (backupModule.Parameters == null)
                    backupModule.Parameters = new Dictionary<uint, EdsParaItem>();
                // Dictionary.Add throws ArgumentException if paramIndex is already present in the
                // module.
                backupModule.Parameters.Add(paramIndex, paramItem);
            }
            else
                module.Parameters.Add(paramIndex, paramItem);
        }

        /// <summary>
        /// Removes a parameter from a backup module.
        /// </summary>
        /// <param name="backupModule">The backup module.</param>
        /// <param name="paramIndex">Index of the parameter.</param>
        public void RemoveParameter(BackupModuleInfo backupModule, uint paramIndex,EdsParaItem paramItem)
        {
            if (backupModule == null)
                return;
            if (paramItem == null)
                return;
            // Removes from the instance passed in. It is not looked up through FindModuleInData,
            // so it should be the instance held in Modules.
            backupModule.Parameters.Remove(paramIndex);
            // A module left with no parameters is dropped from the backup list.
            if (backupModule.Parameters.Count == 0)
                Modules.Remove(backupModule);
        }

        /// <summary>
        /// Is the parameter in data.
        /// </summary>
        /// <param name="backupModule">The backup module.</param>
        /// <param name="paramIndex">Index of the parameter.</param>
        /// <returns></returns>
        public bool IsExistParameter(BackupModuleInfo backupModule, uint paramIndex)
        {
            if (backupModule == null)
                return false;
            BackupModuleInfo module = FindModuleInData(backupModule);
            if (module == null)
                return false;
            // A key mapped to a null item counts as absent, the same as a missing key.
            if (module.Parameters.FirstOrDefault(x => x.Key == paramIndex).Value == null)
                return false;
            return true;
        }

        /// <summary>
        /// Finds the module in data.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns></returns>
        public BackupModuleInfo FindModuleInData(BackupModuleInfo module)
        {
            // Any exception, such as a null module or a module with no project match, is turned
            // into "not found".
            try
            {
                // Identity is the project module's CreateTime plus the port index. Entries whose
                // project module no longer exists never match.
                return Modules.FirstOrDefault(x => x.GetModule() != null
                    && x.GetModule().CreateTime == module.GetModule().CreateTime
                    && x.PortIndex == module.PortIndex);
            }
            catch
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Module location is stored as node, side, slot and type, so GetModule resolves it against the
    /// current project on each call. IpAddress and EdsFilePath are the fallback when the module is
    /// not in the project.
    /// </summary>
    [Serializable]
    public class BackupModuleInfo
    {
        /// <summary>
        /// Network id
        /// </summary>
        public int NodeId { get; set; }

        /// <summary>
        /// Right or left side module.
        /// </summary>
        public bool IsRightModule { get; set; }

        /// <summary>
        /// Slot index module located.
        /// </summary>
        public int SlotIndex { get; set; }

        /// <summary>
        /// Module type.
        /// </summary>
        public ModuleType ModuleType { get; set; }

        /// <summary>
        /// Port index which use. 
        /// </summary>
        public int PortIndex { get; set; }

        /// <summary>
        /// Param handling of module.
        /// </summary>
        EdsParamHandling ParamHandling { get; set; }

        /// <summary>
        /// Parameters for backup.
        /// </summary>
        public Dictionary<uint, EdsParaItem> Parameters { get; set; }

        /// <summary>
        /// IP Address use to mark a unique module. 
        /// </summary>
        public string IpAddress { get; set; }

        /// <summary>
        /// Eds file path use to mark a unique module. 
        /// </summary>
        public string EdsFilePath { get; set; }

        public BackupModuleInfo()
        { }

        public BackupModuleInfo(int nodeId, ModuleInfo moduleInfo, int portIndex)
        {
            InitialFromNode(nodeId, moduleInfo, portIndex);
        }

        /// <summary>
        /// Initials from node.
        /// </summary>
        /// <param name="nodeId">The node id.</param>
        /// <param name="moduleInfo">The module info.</param>
        /// <param name="portIndex">Index of the port.</param>
        void InitialFromNode(int nodeId, ModuleInfo moduleInfo, int portIndex)
        {
            //Project file.
            NodeId = nodeId;
            ModuleType = moduleInfo.Type;
            PortIndex = portIndex;
            BaseOperator @operator = Utility.ProjectInfo.GetOperator();
            // A CPU module is stored as slot 0 on the left side.
            if (@operator.GetCpuModule(nodeId) == moduleInfo)
            {
                SlotIndex = 0;
                IsRightModule = false;
            }
            else
            {
                // The right side is searched first. -1 means the module is not on the right, so
                // the left side is tried next.
                SlotIndex = @operator.GetRightSlotIdx(nodeId, moduleInfo);
                IsRightModule = true;
                if (SlotIndex == -1)
                {
                    SlotIndex = @operator.GetLeftSlotIdx(nodeId, moduleInfo);
                    IsRightModule = false;
                }
            }
            GetParamHandling();
        }

        /// <summary>
        /// Searches every node, module and port for the first port with this IP whose module uses
        /// this EDS path, and binds to it. If nothing matches, only the IP and path are kept.
        /// </summary>
        public BackupModuleInfo(string ipAddress, string edsPath)
        {
            BaseOperator @operator = Utility.ProjectInfo.GetOperator();
            foreach (var nodeId in @operator.GetAllNodeId())
            {
                foreach (var module in @operator.GetNode(nodeId).GetAllModuleAry(true))
                {
                    for (int i = 0; i < module.PortList.Count; i++)
                    {
                        PortInfo port = module.PortList[i];
                        if (port.GetIPAddrStr() == ipAddress
                            && edsPath == module.DescFilePath)
                        {
                            InitialFromNode(nodeId, module, i);
                            return;
                        }
                    }
                }
            }
            IpAddress = ipAddress;
            EdsFilePath = edsPath;
            GetParamHandling();
        }

        /// <summary>
        /// Get module from project.
        /// </summary>
        /// <returns></returns>
        public ModuleInfo GetModule()
        {
            BaseOperator @operator = Utility.ProjectInfo.GetOperator();
            return @operator.GetModule(NodeId, IsRightModule, SlotIndex, ModuleType);
        }

        /// <summary>
        /// Gets the param handling of module.
        /// </summary>
        /// <returns></returns>
        public EdsParamHandling GetParamHandling()
        {
            // Parsed lazily and cached. Parsing comes from the project module when it resolves,
            // otherwise from the stored EDS file. The result stays null if neither source is
            // available.
            if (ParamHandling == null)
            {
                if (GetModule() != null)
                {
                    BaseOperator @operator = Utility.ProjectInfo.GetOperator();
                    ParamHandling = new EdsParamHandling(@operator.GetNode(NodeId), GetModule());
                    ParamHandling.ParseEds(true);
                }
                else if (File.Exists(EdsFilePath))
                {
                    ParamHandling = new EdsParamHandling(EdsFilePath);
                    ParamHandling.ParseEds(true);
                }
            }
            return ParamHandling;
        }

        /// <summary>
        /// Gets the Eds file path.
        /// </summary>
        /// <returns></returns>
        public string GetEdsFilePath()
        {
            if (GetModule() != null)
                return GetModule().DescFilePath == null ? null : GetModule().DescFilePath;
            else
                return EdsFilePath;
        }

        /// <summary>
        /// Gets the name of the eds file.
        /// </summary>
        /// <returns></returns>
        public string GetEdsFileName()
        {
            // Upper case, so the hex fields below parse the same way whatever the file name's
            // case.
            return System.IO.Path.GetFileNameWithoutExtension(GetEdsFilePath()).ToUpper();
        }

        /// <summary>
        /// Gets the Ip address.
        /// </summary>
        /// <returns></returns>
        public String GetIpAddr()
        {
            if (GetModule() != null)
                return GetModule().PortList[PortIndex].GetIPAddrStr();
            else
                return IpAddress;
        }

        /// <summary>
        /// Gets the vendor id.
        /// </summary>
        /// <returns></returns>
        public int GetVendor()
        {
            // The file name is read as fixed 4-character hex fields. Vendor is characters 0-3,
            // product type 4-7, product code 8-11, major revision 12-15 and minor revision 16-19.
            // For example "0001000C0015..." gives vendor 1, type 12, code 21. A name shorter than
            // a field throws.
            return Convert.ToUInt16("0X" + (GetEdsFileName()).Substring(0, 4), 16);
        }

        /// <summary>
        /// Gets the product type.
        /// </summary>
        /// <returns></returns>
        public int GetProductType()
        {
            return Convert.ToUInt16("0X" + (GetEdsFileName()).Substring(4, 4), 16);
        }

        /// <summary>
        /// Gets the product code.
        /// </summary>
        /// <returns></returns>
        public int GetProductCode()
        {
            return Convert.ToUInt16("0X" + (GetEdsFileName()).Substring(8, 4), 16);
        }

        /// <summary>
        /// Gets the major revision.
        /// </summary>
        /// <returns></returns>
        public int GetMajVer()
        {
            return Convert.ToUInt16("0X" + (GetEdsFileName()).Substring(12, 4), 16);
        }

        /// <summary>
        /// Gets the minor revision.
        /// </summary>
        /// <returns></returns>
        public int GetMinVer()
        {
            return Convert.ToUInt16("0X" + (GetEdsFileName()).Substring(16, 4), 16);
        }
    }
}
