using System;
using System.Diagnostics;
using System.IO;
using EIPBuilder.NetworkNode;

namespace EIPBuilder.Utility
{
    /// <summary>
    /// 目前專案與程式的資訊: 模式 (EIP / ECAT), 語系, 專案路徑, 描述檔 (EDS, DDF, ESI) 路徑.
    /// Program.Main 填入啟動時的值, 開新檔/開檔時填入專案路徑.
    /// </summary>
    public static class ProjectInfo
    {
        public const string EIP_TAG = ".eiptag";
        public const string ECAT_UI_FILE_EXT = ".ecat";
        public const string ECAT_ENI_EXT = ".eni";
        public const string ECAT_NETWORK = "network.xml";
        public const string ECAT_TAG = "tag.xml";
        public const string ECAT_VERSION = "version.ini";
        public const string ECAT_IOMAPPING = "IOMapping.ini";
        public const string DEFAULT_START_IP = "192.168.1.1";
        public const int AH_SLOTS_MAX = 12;
        public const int AH_RACKS_MAX = 8;

        /// <summary>目前模式</summary>
        public static NodeProtocol BuilderCode = NodeProtocol.EIP;
        /// <summary>介面語系 (zh-CN, zh-TW, en-US)</summary>
        public static string LangCode = "en-US";
        public static string SkinName = "DevExpress Style";

        /// <summary>目前專案的資料夾與名稱 (不含副檔名)</summary>
        public static string ProjectPath = "";
        public static string ProjectName = "";
        /// <summary>專案有未儲存的修改</summary>
        public static bool IsOperated = false;
        public static bool IsMonitor = false;
        public static bool IsOnlineEdit = false;
        public static int MonitorNetworkId = -1;

        /// <summary>由 PLC 程式編輯軟體的硬體設定開啟 (讀取 ISP 專案的 ini)</summary>
        public static bool IsOpenFromHw = false;
        public static string IspProjectPath = "";
        public static string IspProjectName = "";

        /// <summary>程式所在資料夾 (DeviceMapping.ini, EIPConfig.ini, DescrFile ...)</summary>
        public static string EipExePath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
        /// <summary>ECAT 資料的根目錄: ESICache.xml, ENIBuilder\ESIIni, ENIBuilder\EniBuilder.exe, ECATTEMP</summary>
        public static string EcatProjectPath = EipExePath;

        public static EIP.MainForm MainForm;

        private static BaseOperator _operator;

        /// <summary>
        /// 目前專案唯一的 operator, 依模式建立. 開檔 (Load) 換掉它的網路後仍是同一個物件.
        /// </summary>
        public static BaseOperator GetOperator()
        {
            // Created on first call from the BuilderCode at that moment. Changing BuilderCode
            // later keeps the existing operator until SetOperator.
            if (_operator == null)
            {
                if (BuilderCode == NodeProtocol.ECAT)
                    _operator = new ECATOperator();
                else
                    _operator = new EIPOperator();
            }
            return _operator;
        }

        /// <summary>換成另一個 operator (由硬體設定建立專案時, 填好的 operator 換進來)</summary>
        public static void SetOperator(BaseOperator op)
        {
            _operator = op;
        }

        public static string GetEipExePath()
        {
            return EipExePath;
        }

        /// <summary>描述檔的根目錄 (結尾含分隔符號), File Manager 安裝 EDS 的地方</summary>
        public static string GetDescrFilePath()
        {
            return EipExePath + "\\DescrFile\\";
        }

        public static string GetEdsPath()
        {
            return GetDescrFilePath() + "EIP_EDS\\";
        }

        /// <summary>File Manager 寫入的 EDS 產品目錄</summary>
        public static string GetEdsXmlListPath()
        {
            return GetEdsPath() + "Index_Table\\ProdCatalog.edsit";
        }

        public static string GetDdfPath()
        {
            return GetDescrFilePath() + "DDF\\";
        }

        public static string GetDdfXmlListPath()
        {
            return GetDdfPath() + "Index_Table\\ProdCatalog.ddfit";
        }

        /// <summary>產品清單的圖示 (產品編號.ico)</summary>
        public static string GetProdIconPath()
        {
            return GetEdsPath() + "Icon\\";
        }

        /// <summary>網路圖上的產品圖片 (unknown.png, AHSeries.png ...)</summary>
        public static string GetProdNetIconPath()
        {
            return EipExePath + "\\Image\\";
        }

        /// <summary>
        /// ECAT 裝置資料庫: 與裝置 ini 同名 (vendor.product.revision.db), 放在 ENIBuilder\ESIIni.
        /// 專案中的 "~CreateTime.ini" 由其中的 Vendor Id, ProductCode, RevisionNo 找到資料庫.
        /// </summary>
        public static string GetEcatDbPath(string iniPath)
        {
            Delta.IO.Ini ini = new Delta.IO.Ini(iniPath);
            // Example: Vendor Id 2, ProductCode 0x10 and RevisionNo 1 give "2.0x10.1.db". Missing
            // keys read as "", giving names like "..db".
            string key = ini.ReadString("Vendor", "Id", "", 500) + "." + ini.ReadString("Device", "ProductCode", "", 500)
                + "." + ini.ReadString("Device", "RevisionNo", "", 500);
            return EcatProjectPath + "\\ENIBuilder\\ESIIni\\" + key + ".db";
        }

        /// <summary>
        /// 專案存的描述檔路徑換成目前的 EDS 資料夾 (專案可能來自別的電腦或資料夾)
        /// </summary>
        public static string UpdateDescFilePath(string path)
        {
            // With no separator, LastIndexOfAny returns -1 and +1 keeps the whole string. Example:
            // "C:\old\EIP_EDS\a.eds" becomes GetEdsPath() + "a.eds".
            string fileName = path.Substring(path.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
            return GetEdsPath() + fileName;
        }

        /// <summary>PLC 程式編輯軟體的安裝資料夾 (結尾含分隔符號); 不是由它開啟時沒有</summary>
        public static bool GetISPSoftPath(ref string path)
        {
            if (!IsOpenFromHw || string.IsNullOrEmpty(IspProjectPath))
                return false;
            // The parent of the program folder.
            path = EipExePath + "\\..\\";
            return true;
        }

        private static Delta.IO.Ini GetIspIni()
        {
            return new Delta.IO.Ini(IspProjectPath + "\\" + IspProjectName + ".ini");
        }

        /// <summary>硬體設定中 CPU (SLOT00) 的機種代碼</summary>
        public static ushort GetHwPlcId()
        {
            string id = GetIspIni().ReadIni("SLOT00", "MODULE_ID", 500);
            ushort value;
            // "0x" is removed because HexNumber parsing takes no prefix. "0x1A2" gives 418, and
            // missing or unparsable text gives 0.
            ushort.TryParse(id.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out value);
            return value;
        }

        public static string GetHwPlcLabelName()
        {
            return GetIspIni().ReadIni("PRJ_DATA", "DEVICE_LABEL", 500);
        }

        /// <summary>本站 (EIP 模組) 在硬體設定中的機架與槽位</summary>
        public static void GetStationRackSlot(out int rack, out int slot)
        {
            Delta.IO.Ini ini = GetIspIni();
            // Missing keys give rack 0 and slot 0.
            rack = ini.ReadInteger("PRJ_DATA", "RACK", 0);
            slot = ini.ReadInteger("PRJ_DATA", "SLOT", 0);
        }

        public static bool IsProcessOpen(string name)
        {
            return Process.GetProcessesByName(name).Length > 0;
        }
    }
}
