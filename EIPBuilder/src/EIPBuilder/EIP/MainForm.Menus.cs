/*
 * Handles the main window's events and menu commands. The load event adapts the title, file
 * dialogs and menus to the protocol in ProjectInfo.BuilderCode. Closing asks to save, then lets
 * observers cancel, then stops monitoring. Project commands all go through AskSaveChanges and
 * CloseProject before they set a new project folder and call InitForms. Edit and check commands
 * are passed on to the registered observers. The remaining commands start external tool programs,
 * switch online monitoring and online editing on and off, arrange document tabs, and save or
 * restore the toolbar layout and skin. The onlineModeChanging flag guards the online-mode handler.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Docking2010.Views;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Infralution.Localization;
using Resource.Resx;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;

namespace EIPBuilder.EIP
{
    /// <summary>
    /// 主視窗的事件與選單命令
    /// </summary>
    public partial class MainForm : DevExpress.XtraEditors.XtraForm, IMainForm_Subject
    {
        /// <summary>切換線上模式時避免 CheckedChanged 重入</summary>
        private bool onlineModeChanging = false;

        #region Form's Event
        /// <summary>
        /// Only ECAT changes the project file filter and shows the ENI export and diagnose items;
        /// EIP keeps the designer's filter. Print screen and Close are shown for both protocols.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            bool isEcat = ProjectInfo.BuilderCode == NodeProtocol.ECAT;
            this.Text = isEcat ? "ECAT Builder" : "EIP Builder";
            if (isEcat)
            {
                // The filter takes the form "ECAT Builder Project (*ext)|*ext". DefaultExt is set
                // without the leading dot.
                this.saveFileDialog.Filter = this.openFileDialog.Filter = "ECAT Builder Project (*" + ProjectInfo.ECAT_UI_FILE_EXT + ")|*" + ProjectInfo.ECAT_UI_FILE_EXT;
                this.saveFileDialog.DefaultExt = this.openFileDialog.DefaultExt = ProjectInfo.ECAT_UI_FILE_EXT.TrimStart('.');
                this.Menu_ExportENI.Visibility = BarItemVisibility.Always;
                this.Menu_Diagnose.Visibility = BarItemVisibility.Always;
            }
            this.Menu_PrintScreen.Visibility = BarItemVisibility.Always;
            this.Menu_Close.Visibility = BarItemVisibility.Always;

            // The skin menu and toolbars are set up and the product descriptions merged before the
            // saved layout is restored. A project from the hardware configuration is opened last,
            // and only for EIP.
            InitSkinMenu();
            InitToolbar();
            MergeXML();
            LoadLayout();
            if (ProjectInfo.IsOpenFromHw && !isEcat)
                OpenHwProject();
        }

        /// <summary>
        /// The user is asked about unsaved changes before observers hear of the close, so a Cancel
        /// in the save prompt never reaches them. Either refusal keeps the window open.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!AskSaveChanges())
            {
                e.Cancel = true;
                return;
            }
            bool cancel;
            NotifyObservers_MainFormClosing(out cancel);
            if (cancel)
            {
                e.Cancel = true;
                return;
            }
            // Monitoring is shut down only once both the user and the observers have agreed to
            // close.
            if (ProjectInfo.IsMonitor)
                OnlineModeClose(false);
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Observers are told before the child forms are closed. For EIP the EDS temp file is
            // then removed.
            NotifyObservers_MainFormClosed();
            CloseForms();
            if (ProjectInfo.BuilderCode == NodeProtocol.EIP)
                Parameter.EdsParam.DeleteTempFile();
        }

        /// <summary>
        /// 語系改變後: 記錄語系, 標題與面板隨之更新 (各表單的 CultureManager 重新套用資源)
        /// </summary>
        private void cultureManager1_UICultureChanged(CultureInfo newCulture)
        {
            // DevExpress's built-in texts follow the new culture through a fresh LocalizerDX. The
            // product list and project tree are rebuilt because their texts are generated in code
            // rather than read again from resources.
            ProjectInfo.LangCode = newCulture.Name;
            Localizer.Active = new LocalizerDX();
            if (m_prodListForm != null)
                m_prodListForm.ParseProductList(null);
            if (m_projTreeForm != null)
                m_projTreeForm.InitForm();
        }

        /// <summary>
        /// 編輯指令 (剪下, 複製, 貼上, 刪除) 只作用於網路分頁
        /// </summary>
        private void tabbedView1_DocumentActivated(object sender, DocumentEventArgs e)
        {
            // Cut, copy, paste and delete are enabled only while the active tab wraps an NWForm;
            // any other document, including one not wrapped in UserControl_Form, disables all
            // four.
            UserControl_Form uc_form = e.Document.Control as UserControl_Form;
            bool isNwForm = uc_form != null && uc_form.ChildForm is NWForm;
            this.Menu_Cut.Enabled = isNwForm;
            this.Menu_Copy.Enabled = isNwForm;
            this.Menu_Paste.Enabled = isNwForm;
            this.Menu_Delete.Enabled = isNwForm;
        }

        /// <summary>
        /// 網路分頁只在關閉專案時關閉; 資料交換分頁關閉前先存下它的表
        /// </summary>
        private void tabbedView1_DocumentClosing(object sender, DocumentCancelEventArgs e)
        {
            // Documents not wrapped in UserControl_Form close without any checks.
            UserControl_Form uc_form = e.Document.Control as UserControl_Form;
            if (uc_form == null)
                return;
            if (uc_form.ChildForm is NWForm)
            {
                // A network tab closes only once CloseNWFormFlag is true; otherwise the close is
                // cancelled.
                e.Cancel = !CloseNWFormFlag;
                return;
            }
            NWDEForm nwdeForm = uc_form.ChildForm as NWDEForm;
            if (nwdeForm != null)
            {
                // The tab's entry is dropped by caption, so the next SaveTabs does not write it to
                // tabsparam. The hosted form is then closed.
                m_nwdeParamList.RemoveAll(p => p.Name == e.Document.Caption);
                nwdeForm.Close();
            }
        }
        #endregion

        #region Project
        /// <summary>
        /// 專案有未儲存的修改時詢問是否儲存; 取消時回傳 false
        /// </summary>
        private bool AskSaveChanges()
        {
            // Without an open project or unsaved changes the method returns true without asking.
            // Yes saves first and returns true; No returns true without saving; Cancel returns
            // false so the caller stops.
            if (m_nwForm == null || !ProjectInfo.IsOperated)
                return true;
            DialogResult result = XtraMessageBox.Show(MultiLanguage.GetString("Common", "SAVE_CHANGE"),
                MultiLanguage.GetString("Common", "CONFIRM"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            if (result == DialogResult.Cancel)
                return false;
            if (result == DialogResult.Yes)
                SaveProject();
            return true;
        }

        /// <summary>
        /// 專案是一個資料夾 (與專案同名), 內含專案檔與各站的檔案
        /// </summary>
        private void SetProjectPath(string projectFile, bool isNewFolder)
        {
            // For the file C:\Work\Line1.ext the project name is "Line1". With isNewFolder the
            // folder is C:\Work\Line1, otherwise C:\Work. CreateDirectory does nothing when the
            // folder already exists.
            ProjectInfo.ProjectName = Path.GetFileNameWithoutExtension(projectFile);
            string folder = Path.GetDirectoryName(projectFile);
            ProjectInfo.ProjectPath = isNewFolder ? Path.Combine(folder, ProjectInfo.ProjectName) : folder;
            Directory.CreateDirectory(ProjectInfo.ProjectPath);
        }

        private void UpdateTitle()
        {
            string name = ProjectInfo.BuilderCode == NodeProtocol.ECAT ? "ECAT Builder" : "EIP Builder";
            // The project name is appended only while a network form exists, e.g. "EIP Builder -
            // Line1".
            this.Text = m_nwForm == null ? name : name + " - " + ProjectInfo.ProjectName;
        }

        /// <summary>
        /// Forms are closed first, then the network and the ECAT IO mapping are cleared and the
        /// path and name emptied. IsOperated is not reset here; the New and Open commands set it
        /// themselves.
        /// </summary>
        private void CloseProject()
        {
            CloseForms();
            m_nwForm = null;
            CloseNWFormFlag = false;
            // 未儲存的 EDS 參數暫存檔不留給下次開啟
            if (ProjectInfo.BuilderCode == NodeProtocol.EIP)
                Parameter.EdsParam.DeleteTempFile();
            Operator.ClearNetwork();
            ECATBuilder.TagForIsp.ClearIOMappingDic();
            ProjectInfo.ProjectPath = "";
            ProjectInfo.ProjectName = "";
            UpdateTitle();
        }

        /// <summary>
        /// CloseProject runs only after the save dialog returns OK, so cancelling the dialog keeps
        /// the current project. A new project gets its own folder named after the file.
        /// </summary>
        private void Menu_New_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!AskSaveChanges())
                return;
            if (this.saveFileDialog.ShowDialog() != DialogResult.OK)
                return;
            CloseProject();
            SetProjectPath(this.saveFileDialog.FileName, true);
            InitForms();
            // A new project counts as modified, so closing it before any edit still offers to save
            // it.
            ProjectInfo.IsOperated = true;
            UpdateTitle();
        }

        /// <summary>
        /// An opened project uses the folder that holds the chosen file, with no new subfolder.
        /// </summary>
        private void Menu_Open_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!AskSaveChanges())
                return;
            if (this.openFileDialog.ShowDialog() != DialogResult.OK)
                return;
            CloseProject();
            SetProjectPath(this.openFileDialog.FileName, false);

            string errorMsg = "";
            bool isSuccess;
            if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
            {
                // The && stops at the first failure: LoadSaveFiles runs only if the file's bytes
                // were converted, and either step can fill errorMsg.
                isSuccess = ECATBuilder.ECATUploadDownload.ConvertProjectDataToFile(ref errorMsg, File.ReadAllBytes(this.openFileDialog.FileName))
                    && LoadSaveFiles(ref errorMsg);
            }
            else
            {
                // For EIP the saved tabs and unset properties are restored only after the operator
                // has loaded the file.
                isSuccess = Operator.Load(this.openFileDialog.FileName, true);
                if (isSuccess)
                {
                    LoadTabs();
                    UpdateProjectUnsetProperty();
                }
            }
            // On failure the error is shown and CloseProject clears the half-loaded state,
            // including the project path that was already set.
            if (!isSuccess)
            {
                XtraMessageBox.Show(errorMsg, MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                CloseProject();
                return;
            }
            InitForms();
            // A freshly opened project starts unmodified, so closing it straight away does not
            // prompt.
            ProjectInfo.IsOperated = false;
            UpdateTitle();
        }

        /// <summary>
        /// 由硬體設定開啟: 專案是 ISP 專案資料夾中的 &lt;ISP 專案名稱&gt;_EIP. 存過的專案就開啟,
        /// 否則由 ISP 專案的 ini 建立 CPU 站 (LoadingHWConfig 填好新的 operator 後換進來)
        /// </summary>
        private void OpenHwProject()
        {
            // With IspProjectPath P, IspProjectName N and default extension e, the project file is
            // P\N_EIP\N.e. The N_EIP folder is created if needed. The extension comes from
            // saveFileDialog, which Load leaves at its designer value for EIP, the only protocol
            // that calls this method.
            CloseProject();
            string projectFile = Path.Combine(ProjectInfo.IspProjectPath, ProjectInfo.IspProjectName + "_EIP",
                ProjectInfo.IspProjectName + "." + this.saveFileDialog.DefaultExt);
            SetProjectPath(projectFile, false);
            // Load is tried only when the file exists. A missing file or a failed load both fall
            // through to building the project from the hardware configuration.
            if (File.Exists(projectFile) && Operator.Load(projectFile, true))
            {
                LoadTabs();
                UpdateProjectUnsetProperty();
            }
            else
            {
                BaseOperator tempOp = new EIPOperator();
                // A return of -1 keeps the cleared current operator. Any other result swaps the
                // new operator into both ProjectInfo and this form, so the two keep referring to
                // the same object.
                if (LoadingHWConfig(ref tempOp) != -1)
                {
                    ProjectInfo.SetOperator(tempOp);
                    Operator = tempOp;
                }
            }
            // The forms are set up whether the project was loaded or built.
            InitForms();
            UpdateTitle();
        }

        private void Menu_Save_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (m_nwForm == null)
                return;
            SaveProject();
        }

        /// <summary>
        /// 另存: 專案資料夾的檔案複製到新的專案資料夾後以新名稱儲存
        /// </summary>
        private void Menu_SaveAs_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The old folder and name are captured before SetProjectPath replaces them. Files are
            // copied into the new folder, and SaveProject then writes the project under the new
            // name; the old folder is left unchanged.
            if (m_nwForm == null)
                return;
            if (this.saveFileDialog.ShowDialog() != DialogResult.OK)
                return;
            string oldPath = ProjectInfo.ProjectPath;
            string oldName = ProjectInfo.ProjectName;
            SetProjectPath(this.saveFileDialog.FileName, true);
            CopyFolder(oldPath, ProjectInfo.ProjectPath, oldName);
            SaveProject();
            UpdateTitle();
        }

        /// <summary>
        /// 複製專案資料夾的內容, 舊的專案檔 (oldName.*) 除外
        /// </summary>
        private static void CopyFolder(string source, string target, string oldName)
        {
            // Nothing is copied when the source is missing or is the same folder as the target, so
            // a Save As onto the current folder does not copy files onto themselves.
            if (!Directory.Exists(source) || Path.GetFullPath(source) == Path.GetFullPath(target))
                return;
            foreach (string file in Directory.GetFiles(source))
            {
                // At the top level every file whose base name is oldName is skipped: with oldName
                // "Line1", both Line1.ext and Line1.png stay behind. Subfolders pass null, which
                // matches no file name, so they are copied whole.
                if (Path.GetFileNameWithoutExtension(file) == oldName)
                    continue;
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
            }
            foreach (string dir in Directory.GetDirectories(source))
            {
                string sub = Path.Combine(target, Path.GetFileName(dir));
                Directory.CreateDirectory(sub);
                CopyFolder(dir, sub, null);
            }
        }

        private void Menu_Close_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!AskSaveChanges())
                return;
            CloseProject();
        }

        /// <summary>
        /// 將網路圖存成圖檔
        /// </summary>
        private void Menu_PrintScreen_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (m_nwForm == null)
                return;
            // ECAT uses its own print dialog. EIP writes a PNG of the network diagram, suggested
            // as ProjectName.png.
            if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
            {
                using (ECATBuilder.PrintForm form = new ECATBuilder.PrintForm(m_nwForm))
                    form.ShowDialog();
                return;
            }
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "PNG (*.png)|*.png";
                dialog.FileName = ProjectInfo.ProjectName + ".png";
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;
                // The captured image is disposed once it has been saved.
                using (Image image = PrintScreenHelper.CaptureDiagram(m_nwForm.GetNetworkDiagram()))
                {
                    image.Save(dialog.FileName, ImageFormat.Png);
                }
            }
        }

        private void Menu_Exit_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region Edit
        private void Menu_Cut_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The edit commands only forward to observers; DocumentActivated enables them only
            // while a network tab is active.
            NotifyObservers_Cut();
        }

        private void Menu_Copy_ItemClick(object sender, ItemClickEventArgs e)
        {
            NotifyObservers_Copy();
        }

        private void Menu_Paste_ItemClick(object sender, ItemClickEventArgs e)
        {
            NotifyObservers_Paste();
        }

        private void Menu_Delete_ItemClick(object sender, ItemClickEventArgs e)
        {
            NotifyObservers_Delete();
        }
        #endregion

        #region View
        private void Menu_StandToolbar_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Each toolbar follows its menu check as it stands when the click is handled.
            this.standToolbar.Visible = this.Menu_StandToolbar.Checked;
        }

        private void Menu_EditToolbar_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.editToolbar.Visible = this.Menu_EditToolbar.Checked;
        }

        private void Menu_DevToolbar_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.devToolbar.Visible = this.Menu_DevToolbar.Checked;
        }

        private void Menu_CommToolbar_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.commToolbar.Visible = this.Menu_CommToolbar.Checked;
        }

        private void Menu_OutputWindow_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            // The panel is shown when the item is checked and hidden when it is unchecked. Before
            // the message form exists the click changes nothing.
            if (m_outputForm != null)
                SwitchShowHideBottomDock(m_outputForm.Text, !Menu_OutputWindow.Checked);
        }

        private void barButtonItem_ConnectionWindow_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            if (m_connMsgForm != null)
                SwitchShowHideBottomDock(m_connMsgForm.Text, !barButtonItem_ConnectionWindow.Checked);
        }

        private void barButtonItem_CheckingWindow_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            if (m_checkingMsgForm != null)
                SwitchShowHideBottomDock(m_checkingMsgForm.Text, !barButtonItem_CheckingWindow.Checked);
        }
        #endregion

        #region Tool
        /// <summary>
        /// 啟動程式資料夾中的工具程式; 沒有安裝時提示
        /// </summary>
        private void StartTool(string exeName, string arguments)
        {
            // Tools are looked up in the program folder. A missing program produces an error that
            // names the full path. The process is started without waiting for it.
            string path = Path.Combine(ProjectInfo.GetEipExePath(), exeName);
            if (!File.Exists(path))
            {
                XtraMessageBox.Show(MultiLanguage.GetString("Main", "NOT_INSTALL") + "\n" + path,
                    MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            Process.Start(path, arguments);
        }

        private void Menu_CommSetting_ItemClick(object sender, ItemClickEventArgs e)
        {
            using (CommSetForm form = new CommSetForm())
            {
                form.ShowDialog();
            }
        }

        private void Menu_IPSetting_ItemClick(object sender, ItemClickEventArgs e)
        {
            StartTool("IPManager.exe", "");
        }

        private void Menu_PingTest_ItemClick(object sender, ItemClickEventArgs e)
        {
            StartTool("PingTest.exe", "");
        }

        private void Menu_PerformTest_ItemClick(object sender, ItemClickEventArgs e)
        {
            StartTool("PerformanceTest.exe", "");
        }

        private void Menu_EDSBuilder_ItemClick(object sender, ItemClickEventArgs e)
        {
            StartTool("EDSBuilder.exe", "");
        }

        /// <summary>
        /// 以 File Manager 安裝描述檔 (EIP: EDS 到描述檔資料夾; ECAT: ESI 到 ECAT 資料夾), 結束後重新載入產品清單
        /// </summary>
        private void Menu_EDSImporter_ItemClick(object sender, ItemClickEventArgs e)
        {
            // When File Manager is missing, StartTool is called only to show the not-installed
            // error.
            string path = Path.Combine(ProjectInfo.GetEipExePath(), "FileManager.exe");
            if (!File.Exists(path))
            {
                StartTool("FileManager.exe", "");
                return;
            }
            // The argument is the LCID of the current UI language, a comma, the protocol and a
            // quoted folder. For en-US (LCID 1033) under EIP it reads 1033,EIP'<program
            // folder>\DescrFile'. ECAT passes the ECAT project path instead.
            string arg = ProjectInfo.BuilderCode == NodeProtocol.ECAT
                ? new CultureInfo(ProjectInfo.LangCode).LCID + ",ECAT'" + ProjectInfo.EcatProjectPath + "'"
                : new CultureInfo(ProjectInfo.LangCode).LCID + ",EIP'" + Path.Combine(ProjectInfo.GetEipExePath(), "DescrFile") + "'";
            // 先關閉選單 (放開它抓住的滑鼠), 等待期間 File Manager 才收得到點擊
            Application.DoEvents();
            // 整個參數以雙引號包住: 單引號才會原樣傳到 File Manager (Mono 像 shell 一樣拆解命令列)
            using (Process process = Process.Start(path, "\"" + arg + "\""))
            {
                // The UI thread blocks until File Manager exits, so the product descriptions are
                // merged and the list reparsed only after the install has finished.
                process.WaitForExit();
            }
            MergeXML();
            if (m_prodListForm != null)
                m_prodListForm.ParseProductList(null);
        }

        /// <summary>
        /// 單獨執行的 File Manager 完成時送 1229 給標題為 "EIP Builder"/"ECAT Builder" 的視窗: 重新載入產品清單
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // This message reloads the product list the same way as after a File Manager run
            // started from the menu. Every message, 1229 included, is still passed to the base
            // WndProc.
            if (m.Msg == 1229)
            {
                MergeXML();
                if (m_prodListForm != null)
                    m_prodListForm.ParseProductList(null);
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// 將網路清單存到專案的 EIPNodeList.ini
        /// </summary>
        private void Menu_NWList_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Needs an open project.
            if (m_nwForm == null)
                return;
            SaveNwListToIniForEip();
        }

        private void SetLanguage(string langCode)
        {
            // LangCode is stored before the culture changes. cultureManager1_UICultureChanged
            // stores the culture name again.
            ProjectInfo.LangCode = langCode;
            CultureManager.ApplicationUICulture = new CultureInfo(langCode);
        }

        private void Menu_zhCN_ItemClick(object sender, ItemClickEventArgs e)
        {
            SetLanguage("zh-CN");
        }

        private void Menu_zhTW_ItemClick(object sender, ItemClickEventArgs e)
        {
            SetLanguage("zh-TW");
        }

        private void Menu_enUS_ItemClick(object sender, ItemClickEventArgs e)
        {
            SetLanguage("en-US");
        }
        #endregion

        #region Operate
        private void barBtn_ExportENI_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Both an open project and a chosen target file are required.
            if (m_nwForm == null || this.saveENIFileDialog.ShowDialog() != DialogResult.OK)
                return;
            // GenerateEni writes to a fixed path under the ECAT project folder. The file is copied
            // over the chosen target only when generation succeeds; on failure nothing is copied
            // and no message is shown here.
            string eniPath = ProjectInfo.EcatProjectPath + "\\ENIBuilder\\ENI\\eni.xml";
            if (m_nwForm.GenerateEni(eniPath))
                File.Copy(eniPath, this.saveENIFileDialog.FileName, true);
        }

        private void Menu_ScanNW_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
            {
                using (ECATBuilder.ECATScanForm form = new ECATBuilder.ECATScanForm(this))
                    form.ShowDialog();
            }
            else
            {
                using (PortScanForm form = new PortScanForm())
                {
                    if (form.ShowDialog() != DialogResult.OK)
                        return;
                    // 讀出所選埠的資料交換表, 表中的裝置由 UpdateAfterUploadTable 加到網路上
                    foreach (PortScanData data in form.returnList)
                    {
                        EIPBuilder.UpDown.ReturnMessage message;
                        NodeInfo nodeInfo = Operator.GetNode(data.nodeId);
                        // CPU modules are read through IOConn with their node id; all other
                        // modules go through IOConn_Module.
                        bool result = data.moduleInfo.Type == ModuleType.CPU
                            ? new EIPBuilder.UpDown.UpDownload.IOConn(data.moduleInfo, data.portIdx, this, data.nodeId, nodeInfo).Upload(true, out message)
                            : new EIPBuilder.UpDown.UpDownload.IOConn_Module(data.moduleInfo, data.portIdx, this, nodeInfo).Upload(true, out message);
                        // A failed port shows its own error and the loop goes on to the next port.
                        if (!result)
                            XtraMessageBox.Show(message.ErrorMessage, MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        private void Menu_Check_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (m_nwForm == null)
                return;
            // Old findings are cleared before observers add new ones. The success message appears
            // only when CheckAll passes as well.
            Callback.CheckingMsgWindow.ClearAllMessages();
            NotifyObservers_Check();
            if (CheckAll())
                XtraMessageBox.Show(MultiLanguage.GetString("Main", "CHECK_OK"), MultiLanguage.GetString("Common", "INFO"),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void Menu_Diagnose_ItemClick(object sender, ItemClickEventArgs e)
        {
            using (ECATBuilder.ECATDiagnoseForm form = new ECATBuilder.ECATDiagnoseForm())
                form.ShowDialog();
        }

        private void UpDownload(bool isUpload)
        {
            if (m_nwForm == null)
                return;
            // Observers are notified first for both protocols. For ECAT the ECATUploadDownload
            // constructor does the work, and the object is not kept.
            NotifyObservers_BeforeLaunchUpDownForm(isUpload);
            if (ProjectInfo.BuilderCode == NodeProtocol.ECAT)
            {
                new ECATBuilder.ECATUploadDownload(this, isUpload);
            }
            else
            {
                // a download sends the tables' temp files (IOConn.ReadIniFile): the open tables' edits go there first
                string msg = "";
                if (!isUpload)
                    SaveIOConnToTemp(ref msg, true);
                using (EIPBuilder.UpDown.UpDownForm form = new EIPBuilder.UpDown.UpDownForm(this, isUpload))
                    form.ShowDialog();
            }
        }

        private void Menu_Uploader_ItemClick(object sender, ItemClickEventArgs e)
        {
            UpDownload(true);
        }

        private void Menu_Downloader_ItemClick(object sender, ItemClickEventArgs e)
        {
            UpDownload(false);
        }

        /// <summary>
        /// 線上模式: 勾選時開始監控網路圖上的裝置, 取消時停止
        /// </summary>
        private void Menu_OnlineMode_ItemClick(object sender, ItemClickEventArgs e)
        {
            // While a switch is in progress, or when no project is open, the click is ignored.
            if (onlineModeChanging || m_nwForm == null)
                return;
            onlineModeChanging = true;
            try
            {
                if (Menu_OnlineMode.Checked)
                {
                    bool cancel;
                    NotifyObservers_BeforeMonitor(out cancel);
                    // An observer cancel or a failed MonitorStart unchecks the item and leaves
                    // IsMonitor unchanged. The flag keeps the uncheck from running this handler
                    // again.
                    if (cancel || !m_nwForm.GetNetworkDiagram().MonitorStart())
                    {
                        Menu_OnlineMode.Checked = false;
                        return;
                    }
                    ProjectInfo.IsMonitor = true;
                    // The EDS importer is disabled while monitoring runs.
                    Menu_EDSImporter.Enabled = false;
                    monitor_nwdeForm = m_nwdeFormList.Find(f => f.TLineId == ProjectInfo.MonitorNetworkId);
                    if (monitor_nwdeForm != null)
                    {
                        // Every table of the monitored data-exchange form has its buttons disabled
                        // and switches into monitor display.
                        foreach (DataExchForm f in monitor_nwdeForm.ConnectionToTable.Values)
                        {
                            f.EnableBtn(false);
                            f.EnableMonitor();
                        }
                    }
                    // Observers hear of monitoring only after the diagram and tables have started.
                    NotifyObservers_Monitor();
                }
                else
                {
                    // Turning monitoring off also clears online edit before observers are told.
                    OnlineModeClose(false);
                    Menu_OnlineModeEdit.Checked = false;
                    NotifyObservers_UnMonitor();
                }
            }
            finally
            {
                // The flag is cleared in finally, so an exception or an early return cannot leave
                // the handler locked.
                onlineModeChanging = false;
            }
        }

        /// <summary>
        /// 線上編輯: 監控中修改的資料交換表可直接下載 (線上下載)
        /// </summary>
        private void Menu_OnlineModeEdit_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            // Online edit requires active monitoring: checking it while offline leaves
            // IsOnlineEdit false and online download disabled.
            ProjectInfo.IsOnlineEdit = Menu_OnlineModeEdit.Checked && ProjectInfo.IsMonitor;
            Menu_OnlineDownload.Enabled = ProjectInfo.IsOnlineEdit;
        }

        private void Menu_OnlineDownload_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!ProjectInfo.IsOnlineEdit)
                return;
            // Online mode is closed first, then the normal download path runs, including saving
            // the open tables to their temp files.
            OnlineModeCloseWhenOnline();
            UpDownload(false);
        }
        #endregion

        #region Help
        /// <summary>使用手冊 (程式資料夾中的 Manual.pdf)</summary>
        private void Menu_Help1_ItemClick(object sender, ItemClickEventArgs e)
        {
            // A missing manual only shows a localized message; otherwise the PDF opens with the
            // system's default handler.
            string manual = Path.Combine(ProjectInfo.GetEipExePath(), "Manual.pdf");
            if (!File.Exists(manual))
            {
                XtraMessageBox.Show(MultiLanguage.GetString("Main", "MANUAL_NOT_FOUND"));
                return;
            }
            Process.Start(manual);
        }

        private void Menu_About_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The version is the assembly version of this program.
            string version = typeof(MainForm).Assembly.GetName().Version.ToString();
            XtraMessageBox.Show(this.Menu_About.Caption + "\n\n" + (ProjectInfo.BuilderCode == NodeProtocol.ECAT ? "ECAT Builder" : "EIP Builder")
                + "\nVersion " + version, this.Menu_About.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>版本歷程 (程式資料夾中的 RevisionHistory.txt)</summary>
        private void Menu_RevHist_ItemClick(object sender, ItemClickEventArgs e)
        {
            string path = Path.Combine(ProjectInfo.GetEipExePath(), "RevisionHistory.txt");
            using (XtraForm form = new XtraForm())
            {
                form.Text = this.Menu_RevHist.Caption;
                form.Size = new Size(560, 420);
                form.StartPosition = FormStartPosition.CenterParent;
                TextBox text = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill };
                // A missing history file shows an empty box rather than an error.
                text.Text = File.Exists(path) ? File.ReadAllText(path) : "";
                form.Controls.Add(text);
                form.ShowDialog(this);
            }
        }
        #endregion

        #region Window
        /// <summary>切換到下一個文件分頁</summary>
        private void Menu_TabSwitch_ItemClick(object sender, ItemClickEventArgs e)
        {
            // With fewer than two tabs there is nothing to switch to.
            int count = tabbedView1.Documents.Count;
            if (count < 2)
                return;
            int index = -1;
            for (int i = 0; i < count; i++)
            {
                if (tabbedView1.Documents[i] == tabbedView1.ActiveDocument)
                    index = i;
            }
            // The modulo wraps around: with 3 tabs and the active one at index 2, (2+1)%3 = 0
            // activates the first tab. With no active tab the index stays -1 and the first tab is
            // activated.
            tabbedView1.Controller.Activate(tabbedView1.Documents[(index + 1) % count]);
        }

        /// <summary>作用中的分頁移到新的分頁群組, 與其他分頁並排</summary>
        private void TileDocuments(Orientation orientation)
        {
            // Tiling needs an active tab and at least one other tab to sit beside it.
            BaseDocument doc = tabbedView1.ActiveDocument;
            if (doc == null || tabbedView1.Documents.Count < 2)
                return;
            tabbedView1.Orientation = orientation;
            tabbedView1.Controller.CreateNewDocumentGroup(doc);
        }

        private void Menu_TileVert_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The vertical tile command passes Orientation.Horizontal, and the horizontal one
            // passes Orientation.Vertical, to the view's Orientation that lays out the document
            // groups.
            TileDocuments(Orientation.Horizontal);
        }

        private void Menu_TileHori_ItemClick(object sender, ItemClickEventArgs e)
        {
            TileDocuments(Orientation.Vertical);
        }

        private static string GetLayoutFile()
        {
            // A fixed path under the current user's roaming application data folder, shared by
            // load, save and delete.
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                + "\\Contoso Controls\\EIPBuilder\\Layout\\Current\\Current.lau";
        }

        /// <summary>啟動時套用儲存的版面</summary>
        private void LoadLayout()
        {
            // Without a saved file the designer layout stays. Restoring is bracketed by two
            // ChangeDockPanelName calls, and the toolbar menu checks are then taken from the
            // restored visibility.
            if (File.Exists(GetLayoutFile()))
            {
                ChangeDockPanelName();
                barManager.RestoreLayoutFromXml(GetLayoutFile());
                ChangeDockPanelName();
                Menu_StandToolbar.Checked = standToolbar.Visible;
                Menu_EditToolbar.Checked = editToolbar.Visible;
                Menu_DevToolbar.Checked = devToolbar.Visible;
                Menu_CommToolbar.Checked = commToolbar.Visible;
            }
        }

        private void Menu_Layout_Popup(object sender, EventArgs e)
        {
            // Checked each time the menu opens, so Delete is enabled only while a saved layout
            // exists.
            Menu_DeleteLayout.Enabled = File.Exists(GetLayoutFile());
        }

        private void Menu_SaveLayout_ItemClick(object sender, ItemClickEventArgs e)
        {
            SaveCurrentLayout();
        }

        /// <summary>預設版面: 顯示所有工具列, 隱藏訊息視窗</summary>
        private void Menu_DefaultLayout_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Only the menu check states change here; the saved layout file is neither written nor
            // deleted.
            Menu_StandToolbar.Checked = true;
            Menu_EditToolbar.Checked = true;
            Menu_DevToolbar.Checked = true;
            Menu_CommToolbar.Checked = true;
            Menu_OutputWindow.Checked = false;
            barButtonItem_ConnectionWindow.Checked = false;
            barButtonItem_CheckingWindow.Checked = false;
        }

        private void Menu_DeleteLayout_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The layout is read only in MainForm_Load, so after deleting it the next start uses
            // the designer layout.
            if (File.Exists(GetLayoutFile()))
                File.Delete(GetLayoutFile());
        }

        /// <summary>外觀選單: 每個已註冊的外觀一個勾選項目</summary>
        private void InitSkinMenu()
        {
            // The menu is cleared first, so rebuilding it does not add duplicate entries. Each
            // registered skin gets one check item, and the item for the current skin starts
            // checked.
            barSubItem_Skin.ItemLinks.Clear();
            DevExpress.Skins.SkinContainerCollection skins = DevExpress.Skins.SkinManager.Default.Skins;
            for (int i = 0; i < skins.Count; i++)
            {
                DevExpress.Skins.SkinContainer skin = skins[i];
                BarCheckItem item = new BarCheckItem();
                item.Manager = barManager;
                item.Caption = skin.SkinName;
                item.Checked = skin.SkinName == UserLookAndFeel.Default.SkinName;
                item.ItemClick += SkinItem_ItemClick;
                barSubItem_Skin.ItemLinks.Add(item);
            }
        }

        private void SkinItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            BarCheckItem item = (BarCheckItem)e.Item;
            // The new skin applies to the whole program and is recorded in ProjectInfo.SkinName.
            UserLookAndFeel.Default.SkinName = item.Caption;
            ProjectInfo.SkinName = item.Caption;
            UpdateSkinCheckStatus(item);
            // Set last, so the clicked skin stays checked even when the click has toggled it off
            // or UpdateSkinCheckStatus has changed it.
            item.Checked = true;
        }
        #endregion
    }
}
