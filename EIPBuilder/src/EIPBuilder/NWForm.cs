/*
 * Gives access to the network diagram and replaces the bottom tabs with EtherCAT master or slave
 * settings. Only a slave form is saved before the tabs are cleared and both form fields are reset.
 */
using EIPBuilder.EIP;
using EIPBuilder.Utility;

namespace EIPBuilder
{
    /// <summary>
    /// 網路分頁: 上方是網路圖 (NetworkDiagram), 下方分頁顯示所選線路, 站點或 EtherCAT 主站/從站的設定
    /// </summary>
    public partial class NWForm
    {
        public NetworkDiagram GetNetworkDiagram()
        {
            return netForm;
        }

        /// <summary>
        /// 顯示 EtherCAT 主站或從站的設定分頁. 從站讀取專案中的 "~CreateTime.ini" (由裝置 ini 複製而來).
        /// </summary>
        public void ShowBottomTab_Ecat(ECATBuilder.NodeECAT nodeECAT, string descFilePath, bool isMaster, string createTime)
        {
            if (EcatSlaveForm != null)
            {
                EcatSlaveForm.Save();
            }
            ClearTabPages();
            EcatSlaveForm = null;
            EcatMasterForm = null;

            if (isMaster)
            {
                EcatMasterForm = new ECATBuilder.MasterConfigForm(this, nodeECAT);
                AddNewTab(EcatMasterForm.Text, EcatMasterForm);
            }
            else
            {
                // For example, createTime "X" gives ProjectPath + "\~X.ini".
                string iniPath = ProjectInfo.ProjectPath + "\\~" + createTime + ".ini";
                EcatSlaveForm = new ECATBuilder.SlaveConfigForm(this, nodeECAT, iniPath);
                AddNewTab(EcatSlaveForm.Text, EcatSlaveForm);
            }
        }
    }
}
