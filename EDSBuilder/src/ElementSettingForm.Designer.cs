namespace EDS_Builder
{
    partial class ElementSettingForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ElementSettingForm));
            this.btn_Ok = new DevExpress.XtraEditors.SimpleButton();
            this.comboBoxEdit_KeyName = new DevExpress.XtraEditors.ComboBoxEdit();
            this.label_Key = new System.Windows.Forms.Label();
            this.label_Section = new System.Windows.Forms.Label();
            this.textBox_Section = new System.Windows.Forms.TextBox();
            this.textBox_Index = new DevExpress.XtraEditors.TextEdit();
            this.label_Index = new System.Windows.Forms.Label();
            this.btn_Cancel = new DevExpress.XtraEditors.SimpleButton();
            this.btn_DeleKey = new DevExpress.XtraEditors.SimpleButton();
            this.btn_AddKey = new DevExpress.XtraEditors.SimpleButton();
            this.treeList = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn_Name = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Value = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Comment = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.groupBox_FieldValue = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_KeyName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBox_Index.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).BeginInit();
            this.groupBox_FieldValue.SuspendLayout();
            this.SuspendLayout();
            // 
            // btn_Ok
            // 
            this.btn_Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.btn_Ok, "btn_Ok");
            this.btn_Ok.Name = "btn_Ok";
            this.btn_Ok.Click += new System.EventHandler(this.btn_Ok_Click);
            // 
            // comboBoxEdit_KeyName
            // 
            resources.ApplyResources(this.comboBoxEdit_KeyName, "comboBoxEdit_KeyName");
            this.comboBoxEdit_KeyName.Name = "comboBoxEdit_KeyName";
            this.comboBoxEdit_KeyName.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxEdit_KeyName.Properties.Buttons"))))});
            this.comboBoxEdit_KeyName.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.comboBoxEdit_KeyName.SelectedIndexChanged += new System.EventHandler(this.comboBoxEdit_KeyName_SelectedIndexChanged);
            this.comboBoxEdit_KeyName.Click += new System.EventHandler(this.comboBoxEdit_KeyName_Click);
            // 
            // label_Key
            // 
            resources.ApplyResources(this.label_Key, "label_Key");
            this.label_Key.Name = "label_Key";
            // 
            // label_Section
            // 
            resources.ApplyResources(this.label_Section, "label_Section");
            this.label_Section.Name = "label_Section";
            // 
            // textBox_Section
            // 
            resources.ApplyResources(this.textBox_Section, "textBox_Section");
            this.textBox_Section.Name = "textBox_Section";
            // 
            // textBox_Index
            // 
            resources.ApplyResources(this.textBox_Index, "textBox_Index");
            this.textBox_Index.Name = "textBox_Index";
            this.textBox_Index.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_Index_KeyPress);
            // 
            // label_Index
            // 
            resources.ApplyResources(this.label_Index, "label_Index");
            this.label_Index.Name = "label_Index";
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btn_Cancel, "btn_Cancel");
            this.btn_Cancel.Name = "btn_Cancel";
            // 
            // btn_DeleKey
            // 
            resources.ApplyResources(this.btn_DeleKey, "btn_DeleKey");
            this.btn_DeleKey.Name = "btn_DeleKey";
            this.btn_DeleKey.Click += new System.EventHandler(this.btn_DeleKey_Click);
            // 
            // btn_AddKey
            // 
            resources.ApplyResources(this.btn_AddKey, "btn_AddKey");
            this.btn_AddKey.Name = "btn_AddKey";
            this.btn_AddKey.Click += new System.EventHandler(this.btn_AddKey_Click);
            // 
            // treeList
            // 
            this.treeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn_Name,
            this.treeListColumn_Value,
            this.treeListColumn_Comment});
            this.treeList.Cursor = System.Windows.Forms.Cursors.Default;
            this.treeList.CustomizationFormBounds = new System.Drawing.Rectangle(343, 374, 210, 179);
            resources.ApplyResources(this.treeList, "treeList");
            this.treeList.Name = "treeList";
            this.treeList.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.treeList_FocusedNodeChanged);
            this.treeList.CellValueChanged += new DevExpress.XtraTreeList.CellValueChangedEventHandler(this.treeList_CellValueChanged);
            // 
            // treeListColumn_Name
            // 
            resources.ApplyResources(this.treeListColumn_Name, "treeListColumn_Name");
            this.treeListColumn_Name.FieldName = "treeListColumn_Name";
            this.treeListColumn_Name.Name = "treeListColumn_Name";
            this.treeListColumn_Name.OptionsColumn.AllowEdit = false;
            this.treeListColumn_Name.OptionsColumn.AllowMove = false;
            this.treeListColumn_Name.OptionsColumn.AllowSort = false;
            // 
            // treeListColumn_Value
            // 
            resources.ApplyResources(this.treeListColumn_Value, "treeListColumn_Value");
            this.treeListColumn_Value.FieldName = "Value";
            this.treeListColumn_Value.Name = "treeListColumn_Value";
            this.treeListColumn_Value.OptionsColumn.AllowMove = false;
            this.treeListColumn_Value.OptionsColumn.AllowSort = false;
            // 
            // treeListColumn_Comment
            // 
            resources.ApplyResources(this.treeListColumn_Comment, "treeListColumn_Comment");
            this.treeListColumn_Comment.FieldName = "Comment";
            this.treeListColumn_Comment.Name = "treeListColumn_Comment";
            this.treeListColumn_Comment.OptionsColumn.AllowMove = false;
            this.treeListColumn_Comment.OptionsColumn.AllowSort = false;
            // 
            // groupBox_FieldValue
            // 
            this.groupBox_FieldValue.Controls.Add(this.btn_AddKey);
            this.groupBox_FieldValue.Controls.Add(this.btn_DeleKey);
            this.groupBox_FieldValue.Controls.Add(this.treeList);
            resources.ApplyResources(this.groupBox_FieldValue, "groupBox_FieldValue");
            this.groupBox_FieldValue.Name = "groupBox_FieldValue";
            this.groupBox_FieldValue.TabStop = false;
            // 
            // ElementSettingForm
            // 
            this.AcceptButton = this.btn_Ok;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btn_Cancel;
            this.Controls.Add(this.groupBox_FieldValue);
            this.Controls.Add(this.textBox_Index);
            this.Controls.Add(this.label_Key);
            this.Controls.Add(this.label_Index);
            this.Controls.Add(this.label_Section);
            this.Controls.Add(this.comboBoxEdit_KeyName);
            this.Controls.Add(this.btn_Cancel);
            this.Controls.Add(this.textBox_Section);
            this.Controls.Add(this.btn_Ok);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ElementSettingForm";
            this.ShowIcon = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ElementSettingForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_KeyName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBox_Index.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).EndInit();
            this.groupBox_FieldValue.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.SimpleButton btn_Ok;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit_KeyName;
        private System.Windows.Forms.Label label_Key;
        private System.Windows.Forms.Label label_Section;
        private System.Windows.Forms.TextBox textBox_Section;
        private System.Windows.Forms.Label label_Index;
        private DevExpress.XtraEditors.SimpleButton btn_Cancel;
        private DevExpress.XtraEditors.SimpleButton btn_DeleKey;
        private DevExpress.XtraEditors.SimpleButton btn_AddKey;
        private DevExpress.XtraTreeList.TreeList treeList;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Name;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Value;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Comment;
        private DevExpress.XtraEditors.TextEdit textBox_Index;
        private System.Windows.Forms.GroupBox groupBox_FieldValue;
    }
}
