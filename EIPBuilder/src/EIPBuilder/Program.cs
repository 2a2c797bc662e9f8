/*
 * Sets the shared ProjectInfo state from the command-line arguments, the UI culture and the
 * executable folder, then applies the skin and runs MainForm, so these settings are in place
 * before any form reads them.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using EIPBuilder.Utility;

namespace EIPBuilder
{
    static class Program
    {
        /// <summary>
        /// 程式進入點. 第一個參數選擇模式: EIP (預設) 或 ECAT.
        /// 由 PLC 程式編輯軟體的硬體設定開啟時, 第二與第三個參數是 ISP 專案的資料夾與名稱.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            ProjectInfo.BuilderCode = NodeProtocol.EIP;
            if (args.Length > 0 && args[0].Equals("ECAT", StringComparison.OrdinalIgnoreCase))
                ProjectInfo.BuilderCode = NodeProtocol.ECAT;
            // The path and name are taken only when both are present; with only a mode argument,
            // IsOpenFromHw is not set here.
            if (args.Length > 2)
            {
                ProjectInfo.IsOpenFromHw = true;
                ProjectInfo.IspProjectPath = args[1];
                ProjectInfo.IspProjectName = args[2];
            }

            // 介面語系跟隨系統, 只支援簡中, 繁中與英文
            string culture = CultureInfo.CurrentUICulture.Name;
            // Any other culture falls back to en-US; for example, zh-HK and de-DE both give en-US.
            ProjectInfo.LangCode = (culture == "zh-CN" || culture == "zh-TW") ? culture : "en-US";

            // 程式資料夾: DeviceMapping.ini, EIPConfig.ini, 描述檔 (DescrFile), ECAT 的 ESI 資料與 ENIBuilder
            ProjectInfo.EipExePath = Path.GetDirectoryName(Application.ExecutablePath);
            ProjectInfo.EcatProjectPath = ProjectInfo.EipExePath;
            // CreateDirectory does nothing if the ECATTEMP folder already exists.
            Directory.CreateDirectory(ProjectInfo.EcatProjectPath + "\\ECATTEMP");

            DevExpress.UserSkins.BonusSkins.Register();
            DevExpress.Skins.SkinManager.EnableFormSkins();
            DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName = ProjectInfo.SkinName;

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new EIP.MainForm());
        }
    }
}
