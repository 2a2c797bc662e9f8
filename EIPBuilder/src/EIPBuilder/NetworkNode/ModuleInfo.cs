using System;
using System.Collections.Generic;
using System.Threading;
using EIPBuilder.Utility;

namespace EIPBuilder.NetworkNode
{
    [Serializable]
    public class ModuleInfo
    {
        /// <summary>
        /// Declared port capacity; AddPort will not grow PortList beyond it.
        /// </summary>
        private int _portNum;

        /// <summary>
        /// Module type
        /// </summary>
        public ModuleType Type { get; set; }

        /// <summary>
        /// Module network port data
        /// </summary>
        public List<PortInfo> PortList { get; set; }

        /// <summary>
        /// Module Online Edit
        /// key為IPAdress，value為線上編輯致能狀態
        /// </summary>
        public Dictionary<UInt32, OnlineEdit> OnlineEditDic { get; set; }

        /// <summary>
        /// 此Module是屬於哪一個NODE
        /// </summary>
        public int IndexOfNode { get; set; }

        /// <summary>
        /// 此Module讀取eds檔後所得的Id
        /// </summary>
        public string DeltaModuleId { get; set; }

        /// <summary>
        /// Module Comm ID
        /// </summary>
        public string CommModuleId { get; set; }

        /// <summary>
        /// The connection is on?
        /// </summary>
        public bool IsConnect { get; set; }

        /// <summary>
        /// The module is in running?
        /// </summary>
        public bool IsEnable { get; set; }

        /// <summary>
        /// Module name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// EDS檔案路徑
        /// </summary>
        public string DescFilePath { get; set; }

        /// <summary>
        /// 記錄該module新增時的時間
        /// </summary>
        public string CreateTime { get; set; }

        /// <summary>
        /// 遠端IO的Rack編號
        /// </summary>
        public int Rack { get; set; }

        /// <summary>
        /// 遠端IO的Slot編號
        /// </summary>
        public int Slot { get; set; }

        /// <summary>
        /// 遠端IO的同步化編號
        /// </summary>
        /// <remarks>
        /// SynchId >= 1 時表有資料可以比對
        /// SynchId == -1 時表非同步化比對的狀況
        /// </remarks>
        public int SynchId { get; set; }

        /// <summary>
        /// 模組支援的協定，用來判斷Class
        /// </summary>
        public NodeProtocol Protocol { get; set; }

        /// <summary>
        /// 模组节点内的实类型
        /// </summary>
        public ModuleBase ModuleBase { get; set; }

        /// <summary>
        /// 參數備份的設定 (密碼, 相容性, 備份與還原的項目)
        /// </summary>
        public ParameterBackup.ParamBackupInfo ParamBackup { get; set; }

        /// <summary>
        /// 節點支援埠數
        /// </summary>
        public int PortNum
        {
            get
            {
                return _portNum;
            }
            set
            {
                // Negative values are clamped to 0, which then blocks every AddPort.
                if (value < 0)
                {
                    _portNum = 0;
                    return;
                }
                _portNum = value;
            }
        }

        public void SetModuleBaseInstance(NodeProtocol protocol)
        {
            Protocol = protocol;
            switch (protocol)
            {
                case NodeProtocol.BASE:
                    ModuleBase = new ModuleBase();
                    break;
                case NodeProtocol.ECAT:
                    ModuleBase = new ModuleECAT();
                    break;
                // EIP leaves ModuleBase unset, keeping any existing instance or null.
                case NodeProtocol.EIP:
                    break;
                default:
                    ModuleBase = new ModuleBase();
                    break;
            }
        }

        /// <summary>
        /// 增加一個Port
        /// </summary>
        public bool AddPort()
        {
            // Returns false once PortList reaches PortNum, so PortNum must be set before ports are
            // added.
            if (PortList.Count >= PortNum)
            {
                return false;
            }

            PortList.Add(new PortInfo());
            return true;
        }

        public ModuleInfo()
        {
            IsEnable = true;
            PortList = new List<PortInfo>();
            OnlineEditDic = new Dictionary<uint, OnlineEdit>();
            ParamBackup = new ParameterBackup.ParamBackupInfo();
            // The 1 ms pause keeps CreateTime, which has millisecond precision, from repeating for
            // modules created back to back in one thread.
            Thread.Sleep(1);
            CreateTime = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            // -1 marks a module that is not taking part in synchronized comparison.
            SynchId = -1;
        }

    }
}
