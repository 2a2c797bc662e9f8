namespace ECATBuilder
{
    partial class PdoSettingForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PdoSettingForm));
            this.panelGeneral = new System.Windows.Forms.Panel();
            this.tbIndex = new System.Windows.Forms.TextBox();
            this.lbIndex = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.lbName = new System.Windows.Forms.Label();
            this.panelEntryButtons = new System.Windows.Forms.Panel();
            this.btnDeleteEntry = new DevExpress.XtraEditors.SimpleButton();
            this.btnEditEntry = new DevExpress.XtraEditors.SimpleButton();
            this.btnAddEntry = new DevExpress.XtraEditors.SimpleButton();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.treeListEntry = new DevExpress.XtraTreeList.TreeList();
            this.EntryName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.EntryIndex = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.EntryBitLen = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.EntrySection = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.cultureManager1 = new Infralution.Localization.CultureManager(this.components);
            this.panelGeneral.SuspendLayout();
            this.panelEntryButtons.SuspendLayout();
            this.panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeListEntry)).BeginInit();
            this.SuspendLayout();
            // 
            // panelGeneral
            // 
            this.panelGeneral.Controls.Add(this.tbIndex);
            this.panelGeneral.Controls.Add(this.lbIndex);
            this.panelGeneral.Controls.Add(this.tbName);
            this.panelGeneral.Controls.Add(this.lbName);
            resources.ApplyResources(this.panelGeneral, "panelGeneral");
            this.panelGeneral.Name = "panelGeneral";
            // 
            // tbIndex
            // 
            resources.ApplyResources(this.tbIndex, "tbIndex");
            this.tbIndex.Name = "tbIndex";
            // 
            // lbIndex
            // 
            resources.ApplyResources(this.lbIndex, "lbIndex");
            this.lbIndex.Name = "lbIndex";
            // 
            // tbName
            // 
            resources.ApplyResources(this.tbName, "tbName");
            this.tbName.Name = "tbName";
            // 
            // lbName
            // 
            resources.ApplyResources(this.lbName, "lbName");
            this.lbName.Name = "lbName";
            // 
            // panelEntryButtons
            // 
            this.panelEntryButtons.Controls.Add(this.btnDeleteEntry);
            this.panelEntryButtons.Controls.Add(this.btnEditEntry);
            this.panelEntryButtons.Controls.Add(this.btnAddEntry);
            resources.ApplyResources(this.panelEntryButtons, "panelEntryButtons");
            this.panelEntryButtons.Name = "panelEntryButtons";
            // 
            // btnDeleteEntry
            // 
            resources.ApplyResources(this.btnDeleteEntry, "btnDeleteEntry");
            this.btnDeleteEntry.Name = "btnDeleteEntry";
            this.btnDeleteEntry.Click += new System.EventHandler(this.btnDeleteEntry_Click);
            // 
            // btnEditEntry
            // 
            resources.ApplyResources(this.btnEditEntry, "btnEditEntry");
            this.btnEditEntry.Name = "btnEditEntry";
            this.btnEditEntry.Click += new System.EventHandler(this.btnEditEntry_Click);
            // 
            // btnAddEntry
            // 
            resources.ApplyResources(this.btnAddEntry, "btnAddEntry");
            this.btnAddEntry.Name = "btnAddEntry";
            this.btnAddEntry.Click += new System.EventHandler(this.btnAddEntry_Click);
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.btnCancel);
            this.panelButtons.Controls.Add(this.btnOk);
            resources.ApplyResources(this.panelButtons, "panelButtons");
            this.panelButtons.Name = "panelButtons";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // treeListEntry
            // 
            resources.ApplyResources(this.treeListEntry, "treeListEntry");
            this.treeListEntry.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.EntryName,
            this.EntryIndex,
            this.EntryBitLen,
            this.EntrySection});
            this.treeListEntry.Name = "treeListEntry";
            this.treeListEntry.OptionsBehavior.Editable = false;
            this.treeListEntry.AfterFocusNode += new DevExpress.XtraTreeList.NodeEventHandler(this.treeListEntry_AfterFocusNode);
            // 
            // EntryName
            // 
            resources.ApplyResources(this.EntryName, "EntryName");
            this.EntryName.FieldName = "EntryName";
            this.EntryName.Name = "EntryName";
            // 
            // EntryIndex
            // 
            resources.ApplyResources(this.EntryIndex, "EntryIndex");
            this.EntryIndex.FieldName = "EntryIndex";
            this.EntryIndex.Name = "EntryIndex";
            // 
            // EntryBitLen
            // 
            resources.ApplyResources(this.EntryBitLen, "EntryBitLen");
            this.EntryBitLen.FieldName = "EntryBitLen";
            this.EntryBitLen.Name = "EntryBitLen";
            // 
            // EntrySection
            // 
            resources.ApplyResources(this.EntrySection, "EntrySection");
            this.EntrySection.FieldName = "EntrySection";
            this.EntrySection.Name = "EntrySection";
            // 
            // cultureManager1
            // 
            this.cultureManager1.ManagedControl = this;
            // 
            // PdoSettingForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeListEntry);
            this.Controls.Add(this.panelEntryButtons);
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.panelGeneral);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "PdoSettingForm";
            this.Load += new System.EventHandler(this.PdoSettingForm_Load);
            this.panelGeneral.ResumeLayout(false);
            this.panelGeneral.PerformLayout();
            this.panelEntryButtons.ResumeLayout(false);
            this.panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeListEntry)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panelGeneral;
        private System.Windows.Forms.TextBox tbIndex;
        private System.Windows.Forms.Label lbIndex;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.Label lbName;
        private System.Windows.Forms.Panel panelEntryButtons;
        private DevExpress.XtraEditors.SimpleButton btnDeleteEntry;
        private DevExpress.XtraEditors.SimpleButton btnEditEntry;
        private DevExpress.XtraEditors.SimpleButton btnAddEntry;
        private System.Windows.Forms.Panel panelButtons;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnOk;
        private DevExpress.XtraTreeList.TreeList treeListEntry;
        private DevExpress.XtraTreeList.Columns.TreeListColumn EntryName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn EntryIndex;
        private DevExpress.XtraTreeList.Columns.TreeListColumn EntryBitLen;
        private DevExpress.XtraTreeList.Columns.TreeListColumn EntrySection;
        private Infralution.Localization.CultureManager cultureManager1;
    }
}
