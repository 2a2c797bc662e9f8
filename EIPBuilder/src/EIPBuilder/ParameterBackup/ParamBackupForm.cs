/*
 * Shows and edits one module's parameter backup settings, and runs a backup from the device or a
 * restore to it. The constructor keeps the node, the module and the project operator, and Load
 * calls Attach to copy the module's ParamBackup values into the controls. Every handler then
 * writes user changes straight into that same ParamBackup object, so there is no separate save
 * step. Upload and download first check the communication status, then show the wait form and hand
 * the module to UploadBackup or DownloadRestore.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using EIPBuilder.UpDown;

namespace EIPBuilder.ParameterBackup
{
    public partial class ParamBackupForm : XtraForm
    {
        #region == Private Field ==
        /// <summary>
        /// Module whose ParamBackup settings every handler reads and writes.
        /// </summary>
        private NetworkNode.ModuleInfo TModuleInfo;
        /// <summary>
        /// Supplies the Id and NodeName used to build the backup file name in btn_OpenFile_Click.
        /// </summary>
        private NetworkNode.NodeInfo TNodeInfo;
        /// <summary>
        /// Project operator, used only by btn_Copy_Click to list every node.
        /// </summary>
        private NetworkNode.BaseOperator BaseOp;
        #endregion

        #region == Constructor ==
        public ParamBackupForm(NetworkNode.NodeInfo nodeInfo, NetworkNode.ModuleInfo moduleInfo)
        {
            InitializeComponent();
            this.TModuleInfo = moduleInfo;
            this.TNodeInfo = nodeInfo;
            this.BaseOp = Utility.ProjectInfo.GetOperator();
            // Places the wait form at an offset from the primary screen's centre, for example
            // (837, 504) on a 1920x1080 screen; the Manual start position on the next line makes
            // the manager use this location.
            this.splashScreenManager1.SplashFormLocation = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.Width / 2 - 123, Screen.PrimaryScreen.Bounds.Height / 2 - 36);
            this.splashScreenManager1.SplashFormStartPosition = DevExpress.XtraSplashScreen.SplashFormStartPosition.Manual;
        }
        #endregion

        #region == Public Method ==
        /// <summary>
        /// 將設定值帶入各元件內
        /// </summary>
        public bool Attach()
        {
            // Any exception while filling the controls makes Attach return false, and IsOperated
            // is then left unchanged.
            try
            {
                tb_FileName.Text = this.TModuleInfo.Name;
                tb_FileName.ToolTip = this.TModuleInfo.Name;
                tb_BackUpPath.Text = this.TModuleInfo.ParamBackup.BackupPath;
                tb_BackUpPath.ToolTip = this.TModuleInfo.ParamBackup.BackupPath;
                tb_RestorePath.Text = this.TModuleInfo.ParamBackup.RestorePath;
                tb_RestorePath.ToolTip = this.TModuleInfo.ParamBackup.RestorePath;
                // The real password never goes into the box here: an empty password shows as
                // empty, and any other password shows as the PassowrdShow placeholder until the
                // box gets focus.
                if (string.IsNullOrWhiteSpace(this.TModuleInfo.ParamBackup.Password))
                {
                    tb_Password.Text = "";
                }
                else
                {
                    tb_Password.Text = ParamBackup.PassowrdShow;
                }
                // Setting SelectedIndex can raise cb_Compatibility_SelectedIndexChanged, which
                // writes the same mode back and sets whether btn_Compatibility is visible; an
                // unmatched mode leaves the selection as it was.
                switch (this.TModuleInfo.ParamBackup.CompatibilityCheck.CompatibilitySelect)
                {
                    case CompatibilitySelect.Commpatiable:
                        this.cb_Compatibility.SelectedIndex = 0;
                        break;
                    case CompatibilitySelect.ExcatMatch:
                        this.cb_Compatibility.SelectedIndex = 1;
                        break;
                    case CompatibilitySelect.ForceWrite:
                        this.cb_Compatibility.SelectedIndex = 2;
                        break;
                    default:
                        break;
                }

                // Assigning Text can raise textEditStationId_EditValueChanged, which parses the
                // value again and stores the same id.
                this.textEditStationId.Text = this.TModuleInfo.ParamBackup.StationId.ToString();

                Utility.ProjectInfo.IsOperated = true;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region == Private Events Method ==
        /// <summary>
        /// After the user confirms, calls Copy on this module's settings once for each other node,
        /// passing that node's CPU module backup settings; Copy decides which way the values move.
        /// The module shown in this form is skipped.
        /// </summary>
        private void btn_Copy_Click(object sender, EventArgs e)
        {
            if (DevExpress.XtraEditors.XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("ParamBackup", "CopySetting"),
                                                           Resource.Resx.MultiLanguage.GetString("Common", "INFO"),
                                                           MessageBoxButtons.OKCancel,
                                                           MessageBoxIcon.Information) == DialogResult.OK)
            {
                List<int> id = this.BaseOp.GetAllNodeId();
                foreach (int i in id)
                {
                    NetworkNode.ModuleInfo TMinfo = this.BaseOp.GetNode(i).CpuModule;
                    if (TMinfo != this.TModuleInfo)
                    {
                        this.TModuleInfo.ParamBackup.Copy(TMinfo.ParamBackup);
                    }
                }
            }
        }

        /// <summary>
        /// Asks for a folder and builds the backup path from it, for example folder C:\Backups with
        /// node Id 3 and NodeName Line1 gives C:\Backups\3_Line1.par. The dialog starts in the
        /// restore file's folder, not the backup folder, when that folder exists.
        /// </summary>
        private void btn_OpenFile_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            string directoryFile = Path.GetDirectoryName(this.TModuleInfo.ParamBackup.RestorePath);
            if (Directory.Exists(directoryFile))
            {
                folderBrowserDialog.SelectedPath = directoryFile;
            }
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                this.TModuleInfo.ParamBackup.BackupPath = folderBrowserDialog.SelectedPath + "\\" + this.TNodeInfo.Id.ToString() +"_"+ this.TNodeInfo.NodeName + ".par";
                tb_BackUpPath.Text = this.TModuleInfo.ParamBackup.BackupPath;
                tb_BackUpPath.ToolTip = this.TModuleInfo.ParamBackup.BackupPath;
            }
        }

        /// <summary>
        /// Although the handler is named for saving, it opens an existing .par file and stores that
        /// file as RestorePath.
        /// </summary>
        private void btn_SaveFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            string directoryFile = Path.GetDirectoryName(this.TModuleInfo.ParamBackup.RestorePath);
            if (Directory.Exists(directoryFile))
            {
                openFileDialog.InitialDirectory = directoryFile;
            }
            openFileDialog.Filter = Resource.Resx.MultiLanguage.GetString("ParamBackup", "ParameterBackupFile") + " (.par)|*.par";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                this.TModuleInfo.ParamBackup.RestorePath = openFileDialog.FileName;
                tb_RestorePath.Text = this.TModuleInfo.ParamBackup.RestorePath;
                tb_RestorePath.ToolTip = this.TModuleInfo.ParamBackup.RestorePath;
            }
        }

        /// <summary>
        /// Only the first mode shows btn_Compatibility, which opens the condition editor; an index
        /// of -1 changes nothing.
        /// </summary>
        private void cb_Compatibility_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cb_Compatibility.SelectedIndex == 0)
            {
                btn_Compatibility.Visible = true;
                this.TModuleInfo.ParamBackup.CompatibilityCheck.CompatibilitySelect = CompatibilitySelect.Commpatiable;
            }
            else if (cb_Compatibility.SelectedIndex == 1)
            {
                btn_Compatibility.Visible = false;
                this.TModuleInfo.ParamBackup.CompatibilityCheck.CompatibilitySelect = CompatibilitySelect.ExcatMatch;
            }
            else if (cb_Compatibility.SelectedIndex == 2)
            {
                btn_Compatibility.Visible = false;
                this.TModuleInfo.ParamBackup.CompatibilityCheck.CompatibilitySelect = CompatibilitySelect.ForceWrite;
            }
        }

        /// <summary>
        /// Reads parameters from the device into the backup file through UploadBackup.
        /// </summary>
        private void btn_Upload_Click(object sender, EventArgs e)
        {
            try
            {
                string err;
                // When the communication check fails, the error is shown and the communication
                // settings dialog opens, and the upload is not tried; the user has to click again.
                if (!Utility.CommSetInfo.CheckCommgrStatus(out err))
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(err, Resource.Resx.MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    EIPBuilder.EIP.CommSetForm form = new EIPBuilder.EIP.CommSetForm();
                    form.ShowDialog();
                    return;
                }

                this.splashScreenManager1.ShowWaitForm();

                UploadBackup uploadModule = new UploadBackup(this.TModuleInfo);
                ReturnMessage message = new ReturnMessage();
                bool success = uploadModule.UploadFromDevice(false, out message);

                // The wait form is closed before any message box so the box is not hidden behind
                // it. Each close is guarded by IsSplashFormVisible, so the later closes in catch
                // and finally do nothing when it is already closed.
                if (this.splashScreenManager1.IsSplashFormVisible)
                {
                    this.splashScreenManager1.CloseWaitForm();
                }
                //顯示是否成功
                if (success)
                {
                    // After a successful upload, RestorePath is set to BackupPath so that a later
                    // download reads the file just backed up.
                    DevExpress.XtraEditors.XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("UpDownForm", "ALL_DONE"), Resource.Resx.MultiLanguage.GetString("Common", "INFO"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    //將備份路徑寫入讀取路徑中
                    this.TModuleInfo.ParamBackup.RestorePath = this.TModuleInfo.ParamBackup.BackupPath;
                    this.tb_RestorePath.Text = this.TModuleInfo.ParamBackup.RestorePath;
                    this.tb_RestorePath.ToolTip = this.TModuleInfo.ParamBackup.RestorePath;
                }
                else
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(message.ErrorMessage, this.btn_Upload.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are shown in an error box once the wait form is closed.
                if (this.splashScreenManager1.IsSplashFormVisible)
                {
                    this.splashScreenManager1.CloseWaitForm();
                }
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message, this.btn_Upload.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                if (this.splashScreenManager1.IsSplashFormVisible)
                {
                    this.splashScreenManager1.CloseWaitForm();
                }
            }
        }

        /// <summary>
        /// Writes the file at RestorePath to the device through DownloadRestore, passing null as
        /// its second argument.
        /// </summary>
        private void btn_Download_Click(object sender, EventArgs e)
        {
            try
            {
                string err;
                if (!Utility.CommSetInfo.CheckCommgrStatus(out err))
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(err, Resource.Resx.MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    EIPBuilder.EIP.CommSetForm form = new EIPBuilder.EIP.CommSetForm();
                    form.ShowDialog();
                    return;
                }

                this.splashScreenManager1.ShowWaitForm();

                DownloadRestore downloadModule = new DownloadRestore(this.TModuleInfo, null);
                ReturnMessage message = new ReturnMessage();
                bool success = downloadModule.DownloadToDevice(false, out message);

                if (this.splashScreenManager1.IsSplashFormVisible)
                {
                    this.splashScreenManager1.CloseWaitForm();
                }

                //顯示是否成功
                if (success)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("UpDownForm", "ALL_DONE"), Resource.Resx.MultiLanguage.GetString("Common", "INFO"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    // The error text comes from downloadModule's ErrorMessage property, not from
                    // the out message as in the upload handler.
                    DevExpress.XtraEditors.XtraMessageBox.Show(downloadModule.ErrorMessage, this.btn_Download.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                if (this.splashScreenManager1.IsSplashFormVisible)
                {
                    this.splashScreenManager1.CloseWaitForm();
                }
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message, this.btn_Download.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                if (this.splashScreenManager1.IsSplashFormVisible)
                {
                    this.splashScreenManager1.CloseWaitForm();
                }
            }
        }

        /// <summary>
        /// Sets the mode to Commpatiable before opening ConditionForm, which edits the
        /// compatibility conditions of this module.
        /// </summary>
        private void btn_Compatibility_Click(object sender, EventArgs e)
        {
            this.TModuleInfo.ParamBackup.CompatibilityCheck.CompatibilitySelect = CompatibilitySelect.Commpatiable;
            ConditionForm form = new ConditionForm(this.TModuleInfo);
            form.ShowDialog();
        }

        /// <summary>
        /// Stores whatever is typed, including empty text, as the password, then masks the box with
        /// PassowrdShow. Unlike Attach, this shows the placeholder even when the stored password is
        /// empty.
        /// </summary>
        private void tb_Password_Leave(object sender, EventArgs e)
        {
            this.TModuleInfo.ParamBackup.Password = this.tb_Password.Text;
            this.tb_Password.Text = ParamBackup.PassowrdShow;
        }

        /// <summary>
        /// Puts the real stored password back into the box while it has focus, so editing starts
        /// from the saved value and not from the placeholder.
        /// </summary>
        private void tb_Password_Enter(object sender, EventArgs e)
        {
            this.tb_Password.Text = this.TModuleInfo.ParamBackup.Password;
        }

        private void textEditStationId_EditValueChanged(object sender, EventArgs e)
        {
            int stationId;
            // Text that is not an integer, such as "12a" or an empty box, is ignored and the
            // previously stored id is kept.
            if (int.TryParse(this.textEditStationId.Text, out stationId))
            {
                this.TModuleInfo.ParamBackup.StationId = stationId;
            }
        }

        private void ParamBackupForm_Load(object sender, EventArgs e)
        {
            // The bool result of Attach is not checked, so if filling the controls fails the form
            // still opens, with some controls left at their designer values.
            this.Attach();
        }
        #endregion
    }
}
