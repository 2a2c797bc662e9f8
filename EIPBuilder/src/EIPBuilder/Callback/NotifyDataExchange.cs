using System;
using EIPBuilder.NetworkNode;
using EIPBuilder.Parameter;

namespace EIPBuilder.Callback
{
    /// <summary>
    /// 通知資料交換表更新的掛勾, 由硬體設定開啟時 MainForm.InitCallBackFunc 指定
    /// </summary>
    public class NotifyDataExchange
    {
        public static Action RepaintDataExchTable;
        /// <summary>未由硬體設定開啟時不指定, 設定頁 (ConfigurationEdit) 照樣呼叫: 預設不做事</summary>
        public static Action<NodeInfo, ModuleInfo, ConfigurationData> UpdateConfigSetting = delegate { };
        public static Action<NodeInfo, ModuleInfo, ConnectionInfo> RepaintDeltaRtuDataExchTable;
    }
}
