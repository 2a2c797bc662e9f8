#region using directives

using System.ComponentModel;
using System.Windows.Forms;

using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Tools.LCWizard.Common;

#endregion using directives

namespace Obledex.PLC.Tools.LCWizard.View.MainUI
{
    public partial class MainForm
    {
        #region Fields

        private IContainer components = null;
        private Obledex.PLC.Common.CustomUI.MyRestrictTreeList treeList;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Name;
        private FlowLayoutPanel panelButton;
        private DevExpress.XtraEditors.SimpleButton simpleButtonUpload;
        private DevExpress.XtraEditors.SimpleButton simpleButtonDownload;
        private DevExpress.XtraEditors.SimpleButton simpleButtonDownloadAll;
        private Panel panelPage;

        #endregion Fields

        #region Method

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.treeList = new Obledex.PLC.Common.CustomUI.MyRestrictTreeList();
            this.panelButton = new FlowLayoutPanel();
            this.simpleButtonUpload = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonDownload = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonDownloadAll = new DevExpress.XtraEditors.SimpleButton();
            this.panelPage = new Panel();
            ((ISupportInitialize)(this.treeList)).BeginInit();
            this.panelButton.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeList
            // 
            this.treeListColumn_Name = this.treeList.Columns.Add();
            this.treeListColumn_Name.Caption = DisplayUiText.Name.GetDisplayName();
            this.treeListColumn_Name.FieldName = "Name";
            this.treeListColumn_Name.Visible = true;
            this.treeListColumn_Name.Width = 180;
            this.treeList.Dock = DockStyle.Left;
            this.treeList.Name = "treeList";
            this.treeList.OptionsBehavior.Editable = false;
            this.treeList.Width = 200;
            this.treeList.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.TreeList_FocusedNodeChanged);
            // 
            // panelButton
            // 
            this.panelButton.AutoSize = true;
            this.panelButton.Controls.Add(this.simpleButtonUpload);
            this.panelButton.Controls.Add(this.simpleButtonDownload);
            this.panelButton.Controls.Add(this.simpleButtonDownloadAll);
            this.panelButton.Dock = DockStyle.Top;
            this.panelButton.Name = "panelButton";
            // 
            // simpleButtonUpload
            // 
            this.simpleButtonUpload.Name = "simpleButtonUpload";
            this.simpleButtonUpload.Size = new System.Drawing.Size(100, 25);
            this.simpleButtonUpload.Text = DisplayUiText.Upload.GetDisplayName();
            this.simpleButtonUpload.Click += new System.EventHandler(this.SimpleButtonUpload_Click);
            // 
            // simpleButtonDownload
            // 
            this.simpleButtonDownload.Name = "simpleButtonDownload";
            this.simpleButtonDownload.Size = new System.Drawing.Size(100, 25);
            this.simpleButtonDownload.Text = DisplayUiText.Download.GetDisplayName();
            this.simpleButtonDownload.Click += new System.EventHandler(this.SimpleButtonDownload_Click);
            // 
            // simpleButtonDownloadAll
            // 
            this.simpleButtonDownloadAll.Name = "simpleButtonDownloadAll";
            this.simpleButtonDownloadAll.Size = new System.Drawing.Size(100, 25);
            this.simpleButtonDownloadAll.Text = DisplayUiText.DownloadAll.GetDisplayName();
            this.simpleButtonDownloadAll.Click += new System.EventHandler(this.SimpleButtonDownloadAll_Click);
            // 
            // panelPage
            // 
            this.panelPage.Dock = DockStyle.Fill;
            this.panelPage.Name = "panelPage";
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(800, 500);
            this.Controls.Add(this.panelPage);
            this.Controls.Add(this.treeList);
            this.Controls.Add(this.panelButton);
            this.Name = "MainForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = DisplayUiText.LCWizard.GetDisplayName();
            this.FormClosed += new FormClosedEventHandler(this.MainForm_FormClosed);
            ((ISupportInitialize)(this.treeList)).EndInit();
            this.panelButton.ResumeLayout(false);
            this.panelButton.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Method
    }
}
