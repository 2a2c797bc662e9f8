/*
 * Holds the main window's designer controls, its project-wide state and the helpers that the menu
 * handlers in the other part of the class build on. The constructor registers the form in
 * ProjectInfo and takes the shared operator before the culture and the controls are set up. Child
 * forms are hosted either as side or bottom dock panels or as document tabs wrapped in
 * UserControl_Form, and that wrapper's ChildForm is how later code tells a network tab from a
 * data-exchange tab. SaveTabs writes the open tabs to the project folder. For ECAT, SaveEsiIni and
 * LoadEsiIni copy slave ini files between their working "~" name and their saved name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Docking2010.Views;
using DevExpress.XtraEditors;
using Infralution.Localization;
using EIPBuilder.MessageWindow;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;

namespace EIPBuilder.EIP
{
    /// <summary>
    /// 主視窗的核心: 設計工具建立的控制項, 建構子, 狀態, 選單命令
    /// </summary>
    public partial class MainForm : DevExpress.XtraEditors.XtraForm, IMainForm_Subject
    {
        #region Controls (InitializeComponent)
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraSplashScreen.SplashScreenManager splashScreenManager;
        private System.Windows.Forms.ToolStripPanel BottomToolStripPanel;
        private System.Windows.Forms.ToolStripPanel TopToolStripPanel;
        private System.Windows.Forms.ToolStripPanel RightToolStripPanel;
        private System.Windows.Forms.ToolStripPanel LeftToolStripPanel;
        private System.Windows.Forms.ToolStripContentPanel ContentPanel;
        private Infralution.Localization.CultureManager cultureManager;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private DevExpress.XtraBars.Docking2010.DocumentManager documentManager;
        private DevExpress.XtraBars.BarAndDockingController barAndDockingController;
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.Bar standToolbar;
        private DevExpress.XtraBars.BarButtonItem Menu_New;
        private DevExpress.XtraBars.BarButtonItem Menu_Open;
        private DevExpress.XtraBars.BarButtonItem Menu_Save;
        private DevExpress.XtraBars.BarButtonItem Menu_Help1;
        private DevExpress.XtraBars.Bar bar_Main;
        private DevExpress.XtraBars.BarSubItem Menu_File;
        private DevExpress.XtraBars.BarButtonItem Menu_Close;
        private DevExpress.XtraBars.BarButtonItem Menu_SaveAs;
        private DevExpress.XtraBars.BarButtonItem Menu_PrintScreen;
        private DevExpress.XtraBars.BarButtonItem Menu_Exit;
        private DevExpress.XtraBars.BarSubItem Menu_Edit;
        private DevExpress.XtraBars.BarButtonItem Menu_Cut;
        private DevExpress.XtraBars.BarButtonItem Menu_Copy;
        private DevExpress.XtraBars.BarButtonItem Menu_Paste;
        private DevExpress.XtraBars.BarButtonItem Menu_Delete;
        private DevExpress.XtraBars.BarSubItem Menu_View;
        private DevExpress.XtraBars.BarCheckItem Menu_StandToolbar;
        private DevExpress.XtraBars.BarCheckItem Menu_EditToolbar;
        private DevExpress.XtraBars.BarCheckItem Menu_DevToolbar;
        private DevExpress.XtraBars.BarCheckItem Menu_CommToolbar;
        private DevExpress.XtraBars.BarCheckItem Menu_OutputWindow;
        private DevExpress.XtraBars.BarCheckItem barButtonItem_ConnectionWindow;
        private DevExpress.XtraBars.BarCheckItem barButtonItem_CheckingWindow;
        private DevExpress.XtraBars.BarSubItem Menu_Tool;
        private DevExpress.XtraBars.BarButtonItem Menu_CommSetting;
        private DevExpress.XtraBars.BarButtonItem Menu_IPSetting;
        private DevExpress.XtraBars.BarButtonItem Menu_PingTest;
        private DevExpress.XtraBars.BarButtonItem Menu_PerformTest;
        private DevExpress.XtraBars.BarButtonItem Menu_EDSBuilder;
        private DevExpress.XtraBars.BarButtonItem Menu_EDSImporter;
        private DevExpress.XtraBars.BarButtonItem Menu_NWList;
        private DevExpress.XtraBars.BarSubItem Menu_Language;
        private DevExpress.XtraBars.BarButtonItem Menu_zhCN;
        private DevExpress.XtraBars.BarButtonItem Menu_zhTW;
        private DevExpress.XtraBars.BarButtonItem Menu_enUS;
        private DevExpress.XtraBars.BarSubItem Menu_Operate;
        private DevExpress.XtraBars.BarButtonItem Menu_ExportENI;
        private DevExpress.XtraBars.BarButtonItem Menu_ScanNW;
        private DevExpress.XtraBars.BarButtonItem Menu_Check;
        private DevExpress.XtraBars.BarButtonItem Menu_Diagnose;
        private DevExpress.XtraBars.BarButtonItem Menu_Uploader;
        private DevExpress.XtraBars.BarButtonItem Menu_Downloader;
        private DevExpress.XtraBars.BarCheckItem Menu_OnlineMode;
        private DevExpress.XtraBars.BarSubItem Menu_Help;
        private DevExpress.XtraBars.BarButtonItem Menu_About;
        private DevExpress.XtraBars.BarButtonItem Menu_RevHist;
        private DevExpress.XtraBars.BarSubItem barSubItem_Skin;
        private DevExpress.XtraBars.Bar bar_Status;
        private DevExpress.XtraBars.Bar editToolbar;
        private DevExpress.XtraBars.Bar devToolbar;
        private DevExpress.XtraBars.BarCheckItem Menu_OnlineModeEdit;
        private DevExpress.XtraBars.BarButtonItem Menu_OnlineDownload;
        private DevExpress.XtraBars.Bar commToolbar;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.Docking.DockManager dockManager;
        private System.Windows.Forms.ImageList imageList_Menu;
        private DevExpress.XtraBars.BarSubItem Menu_Workspace;
        private DevExpress.XtraBars.BarButtonItem Menu_TabSwitch;
        private DevExpress.XtraBars.BarButtonItem Menu_TileVert;
        private DevExpress.XtraBars.BarButtonItem Menu_TileHori;
        private DevExpress.XtraBars.BarSubItem Menu_Layout;
        private DevExpress.XtraBars.BarButtonItem Menu_SaveLayout;
        private DevExpress.XtraBars.BarButtonItem Menu_DefaultLayout;
        private DevExpress.XtraBars.BarButtonItem Menu_DeleteLayout;
        private DevExpress.XtraBars.BarSubItem iPaintStyle;
        private DevExpress.XtraBars.Docking2010.Views.Tabbed.TabbedView tabbedView1;
        /// <summary>
        /// Used only by the ENI export command to choose where the generated eni.xml is copied.
        /// </summary>
        private System.Windows.Forms.SaveFileDialog saveENIFileDialog;
        #endregion

        #region State
        /// <summary>資料交換分頁的連線燈號 (NWDEForm 分頁圖示的索引)</summary>
        public enum StatusLight
        {
            /// <summary>
            /// The value comes from UIDefine.LIGHT_STOPONLINE, so the enum member and the icon
            /// index it selects stay the same number.
            /// </summary>
            OFFLINE = UIDefine.LIGHT_STOPONLINE
        }

        /// <summary>
        /// Taken from ProjectInfo at construction, and replaced in OpenHwProject when a new
        /// operator is built from the hardware configuration. All node lookups, loading and
        /// ClearNetwork go through this field.
        /// </summary>
        private BaseOperator Operator;
        /// <summary>
        /// Null means no project is open: AskSaveChanges, UpdateTitle and most menu commands test
        /// it, and CloseProject sets it back to null.
        /// </summary>
        private NWForm m_nwForm;
        private List<NWDEForm> m_nwdeFormList = new List<NWDEForm>();
        /// <summary>
        /// Written to the project's "tabsparam" file by SaveTabs. An entry is removed by caption
        /// when its data-exchange tab is closed.
        /// </summary>
        private List<NWDEParam> m_nwdeParamList = new List<NWDEParam>();
        /// <summary>
        /// Rebuilt from the open documents on every SaveTabs call, so it never keeps tabs that are
        /// already closed.
        /// </summary>
        private List<TabParam> m_tabParamList = new List<TabParam>();
        /// <summary>
        /// Set when online mode starts, to the data-exchange form whose TLineId equals
        /// ProjectInfo.MonitorNetworkId. It is null when no open form matches.
        /// </summary>
        private NWDEForm monitor_nwdeForm;
        private OutputMsgForm m_outputForm;
        private ConnMsgForm m_connMsgForm;
        private CheckingMsgForm m_checkingMsgForm;
        private ProjTreeForm m_projTreeForm;
        private ProdListForm m_prodListForm;
        private HwProdListForm m_hwProdListForm;
        /// <summary>
        /// Dock panel whose container holds either the EDS product list or the hardware product
        /// list, swapped by SetHwProdListForm and SetProdListForm.
        /// </summary>
        private DockPanel prodListPanel;
        public UpdateDataExch UpdateDataEx;
        private List<IMainForm_Observer> Observers = new List<IMainForm_Observer>();
        /// <summary>
        /// While false, tabbedView1_DocumentClosing cancels any attempt to close the network tab.
        /// CloseProject resets it to false after the forms are closed.
        /// </summary>
        private bool CloseNWFormFlag = false;
        #endregion

        /// <summary>
        /// ProjectInfo.MainForm is set and the operator fetched first; InitUICulture then runs
        /// before InitializeComponent creates the controls.
        /// </summary>
        public MainForm()
        {
            ProjectInfo.MainForm = this;
            Operator = ProjectInfo.GetOperator();
            InitUICulture();
            InitializeComponent();
        }

        #region Members used by other forms
        public ProdListForm GetProdListForm()
        {
            return m_prodListForm;
        }

        public ProjTreeForm GetProjTreeForm()
        {
            return m_projTreeForm;
        }

        /// <summary>
        /// 產品清單換成硬體設定的 DDF 產品清單 (編輯擴充模組時)
        /// </summary>
        public void SetHwProdListForm()
        {
            // The hardware list is reused while it is alive. It is rebuilt after SetProdListForm
            // has disposed it, because a disposed form cannot be shown again.
            if (m_hwProdListForm == null || m_hwProdListForm.IsDisposed)
            {
                m_hwProdListForm = new HwProdListForm(this);
                // A form must stop being top-level before it can be added to another control's
                // Controls collection; it is also made borderless and fills the panel.
                m_hwProdListForm.TopLevel = false;
                m_hwProdListForm.FormBorderStyle = FormBorderStyle.None;
                m_hwProdListForm.Dock = DockStyle.Fill;
            }
            // Clear only detaches the EDS list from the panel without disposing it, so
            // SetProdListForm can add the same instance back later.
            prodListPanel.ControlContainer.Controls.Clear();
            prodListPanel.ControlContainer.Controls.Add(m_hwProdListForm);
            m_hwProdListForm.Show();
        }

        /// <summary>
        /// 產品清單換回 EDS 產品清單 (選取離開擴充模組時)
        /// </summary>
        public void SetProdListForm()
        {
            // Nothing to undo when the hardware list was never created or is already gone.
            if (m_hwProdListForm == null || m_hwProdListForm.IsDisposed)
                return;
            // Disposing the hardware list also removes it from the panel. The next
            // SetHwProdListForm call then sees IsDisposed and builds a new one.
            m_hwProdListForm.Dispose();
            prodListPanel.ControlContainer.Controls.Add(m_prodListForm);
        }

        public void EnabledProjectUpDownloader(bool enabled)
        {
            // Upload and download are always switched on and off together.
            this.Menu_Uploader.Enabled = enabled;
            this.Menu_Downloader.Enabled = enabled;
        }

        public void EnabledOnlineFunction(bool enabled)
        {
            this.Menu_OnlineMode.Enabled = enabled;
        }

        /// <summary>監控中的資料交換表與設備不同: 停止監控並提示</summary>
        public void StopMonitorByDifferentTable()
        {
            // Monitoring is stopped before the error is added, so the message appears once the
            // comparison is no longer running.
            OnlineModeStop();
            // One error entry with the localized TABLE_INCONSISTENT text is added to the
            // connection message window, which is then brought into view.
            Callback.ConnectionMsgWindow.AddMessages(new List<ConnectionMessage> { new ConnectionMessage
            {
                MsgType = ConnectionMessage.MessageType.Error,
                Description = Resource.Resx.MultiLanguage.GetString("IOConnMonitor", "TABLE_INCONSISTENT")
            } });
            Callback.ConnectionMsgWindow.Show();
        }

        /// <summary>監控中的轉接器連不上: 停止監控並提示</summary>
        public void StopMonitorByNoConnectAdaptor()
        {
            // Unlike the table case, no message is added here: the window is only shown with
            // whatever it already holds.
            OnlineModeStop();
            Callback.ConnectionMsgWindow.Show();
        }
        #endregion

        #region Dock and tabs
        /// <summary>
        /// 將表單放進停靠面板; bottom 的訊息視窗放在下方
        /// </summary>
        private DockPanel DockAsSplit(Form form, string text, DockingStyle style, bool bottom)
        {
            // The panel is created on the side given by style; the hosted form is then sized to
            // fill it.
            DockPanel panel = dockManager.AddPanel(style);
            panel.Text = text;
            // Bottom message panels get a fixed height of 160 and keep their width; side panels
            // get a fixed width of 240 and keep their height.
            if (bottom)
                panel.Size = new System.Drawing.Size(panel.Width, 160);
            else
                panel.Size = new System.Drawing.Size(240, panel.Height);
            // Same steps as SetHwProdListForm: a non-top-level, borderless form that fills its
            // container can be nested in the panel.
            form.TopLevel = false;
            form.FormBorderStyle = FormBorderStyle.None;
            form.Dock = DockStyle.Fill;
            panel.ControlContainer.Controls.Add(form);
            form.Show();
            return panel;
        }

        /// <summary>
        /// 將表單放進文件分頁 (以 UserControl_Form 包住)
        /// </summary>
        private BaseDocument DockAsDocumentTab(Form form, string text)
        {
            // The wrapper's ChildForm is what SaveTabs, DocumentActivated and DocumentClosing
            // later inspect to decide whether the tab is a network or data-exchange tab.
            UserControl_Form uc = new UserControl_Form(form);
            uc.Text = text;
            BaseDocument doc = tabbedView1.AddDocument(uc);
            doc.Caption = text;
            // The new tab is activated at once, so DocumentActivated updates the edit commands for
            // it.
            tabbedView1.Controller.Activate(doc);
            return doc;
        }

        /// <summary>
        /// 顯示 (hide 為 false) 或隱藏標題為 text 的訊息面板, 並同步檢視選單的勾選
        /// </summary>
        private void SwitchShowHideBottomDock(string text, bool hide)
        {
            // Panels are matched by caption, the same text as the hosted form's Text. Only the
            // first match is changed; if none matches, neither the panels nor the menu checks
            // change.
            foreach (DockPanel panel in dockManager.Panels)
            {
                if (panel.Text != text)
                    continue;
                if (hide)
                    panel.Close();
                else
                    panel.Show();

                // The panel's Tag selects which View menu check to keep in step. A null Tag
                // matches no case, and only the three message panels have a check to update.
                switch ((string)panel.Tag)
                {
                    case "OUTPUT":
                        Menu_OutputWindow.Checked = !hide;
                        break;
                    case "CONNMSG":
                        barButtonItem_ConnectionWindow.Checked = !hide;
                        break;
                    case "CHECKMSG":
                        barButtonItem_CheckingWindow.Checked = !hide;
                        break;
                }
                return;
            }
        }

        /// <summary>
        /// 記錄開啟的分頁 (tabslist) 與資料交換分頁的連線 (tabsparam), 開檔時由 LoadTabs 讀回
        /// </summary>
        private void SaveTabs()
        {
            // The list is rebuilt on each save from the tabs that are open now.
            m_tabParamList.Clear();
            BaseDocument active = tabbedView1.ActiveDocument;
            foreach (BaseDocument doc in tabbedView1.Documents)
            {
                // Documents not wrapped in UserControl_Form count as non-network tabs.
                UserControl_Form uc_form = doc.Control as UserControl_Form;
                bool isNwForm = uc_form != null && uc_form.ChildForm is NWForm;
                // Each record holds the caption, whether it is the network tab and whether it was
                // the active tab, in tab order.
                m_tabParamList.Add(new TabParam(doc.Caption, isNwForm, doc == active));
            }
            // Both files are written without an extension directly in the project folder. The
            // serializer is disposed when the using block ends.
            using (Delta.IO.XmlSerializer xmlSerializer = new Delta.IO.XmlSerializer())
            {
                xmlSerializer.SerializeToSecurityFile(m_tabParamList, ProjectInfo.ProjectPath + "\\tabslist");
                xmlSerializer.SerializeToSecurityFile(m_nwdeParamList, ProjectInfo.ProjectPath + "\\tabsparam");
            }
        }

        /// <summary>
        /// ECAT: 專案中從站的 ESI ini 以 "~CreateTime.ini" 編輯, 存檔時寫回 "CreateTime.ini"
        /// </summary>
        private bool SaveEsiIni()
        {
            try
            {
                foreach (int nodeId in Operator.GetAllNodeId())
                {
                    NodeInfo info = Operator.GetNode(nodeId);
                    if (info.IsMaster)
                        continue;
                    string createTime = info.CpuModule.CreateTime;
                    string tempIni = ProjectInfo.ProjectPath + "\\~" + createTime + ".ini";
                    if (File.Exists(tempIni))
                        File.Copy(tempIni, ProjectInfo.ProjectPath + "\\" + createTime + ".ini", true);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// ECAT: 開檔後將 "CreateTime.ini" 複製成編輯用的 "~CreateTime.ini"
        /// </summary>
        private bool LoadEsiIni()
        {
            try
            {
                // The reverse of SaveEsiIni: for a slave with createTime T, ProjectPath\T.ini is
                // copied over ProjectPath\~T.ini.
                foreach (int nodeId in Operator.GetAllNodeId())
                {
                    NodeInfo info = Operator.GetNode(nodeId);
                    if (info.IsMaster)
                        continue;
                    string createTime = info.CpuModule.CreateTime;
                    string ini = ProjectInfo.ProjectPath + "\\" + createTime + ".ini";
                    // Here a missing saved ini is a failure: the method returns false at once, and
                    // slaves already handled keep their new "~" copies.
                    if (!File.Exists(ini))
                        return false;
                    File.Copy(ini, ProjectInfo.ProjectPath + "\\~" + createTime + ".ini", true);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion
    }
}
