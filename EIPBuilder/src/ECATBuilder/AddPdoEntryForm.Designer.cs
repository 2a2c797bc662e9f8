namespace ECATBuilder
{
    partial class AddPdoEntryForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddPdoEntryForm));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel10 = new System.Windows.Forms.TableLayoutPanel();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.tableLayoutPanel11 = new System.Windows.Forms.TableLayoutPanel();
            this.lbCoEObjectDictionary = new System.Windows.Forms.Label();
            this.treeListCoEObjDic = new DevExpress.XtraTreeList.TreeList();
            this.CoEObjDicIndex = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.CoEObjDicName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.CoEObjDicType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.CoEObjDicSection = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tbBitLength = new System.Windows.Forms.TextBox();
            this.lbBitLength = new System.Windows.Forms.Label();
            this.tbSubIndex = new System.Windows.Forms.TextBox();
            this.lbSubIndex = new System.Windows.Forms.Label();
            this.tbDatatype = new System.Windows.Forms.TextBox();
            this.lbDatatype = new System.Windows.Forms.Label();
            this.tbIndex = new System.Windows.Forms.TextBox();
            this.lbIndex = new System.Windows.Forms.Label();
            this.lbSettings = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tbSwapping = new System.Windows.Forms.TextBox();
            this.lbSwapping = new System.Windows.Forms.Label();
            this.tbComment = new System.Windows.Forms.TextBox();
            this.lbComment = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.lbName = new System.Windows.Forms.Label();
            this.lbGeneral = new System.Windows.Forms.Label();
            this.cultureManager1 = new Infralution.Localization.CultureManager(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel10.SuspendLayout();
            this.tableLayoutPanel11.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeListCoEObjDic)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel10, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel11, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel10
            // 
            resources.ApplyResources(this.tableLayoutPanel10, "tableLayoutPanel10");
            this.tableLayoutPanel10.Controls.Add(this.btnOk, 1, 0);
            this.tableLayoutPanel10.Controls.Add(this.btnCancel, 2, 0);
            this.tableLayoutPanel10.Name = "tableLayoutPanel10";
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnOk.Appearance.Font")));
            this.btnOk.Appearance.FontSizeDelta = ((int)(resources.GetObject("btnOk.Appearance.FontSizeDelta")));
            this.btnOk.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("btnOk.Appearance.FontStyleDelta")));
            this.btnOk.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("btnOk.Appearance.GradientMode")));
            this.btnOk.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("btnOk.Appearance.Image")));
            this.btnOk.Appearance.Options.UseFont = true;
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.Click += new System.EventHandler(this.btOk_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnCancel.Appearance.Font")));
            this.btnCancel.Appearance.FontSizeDelta = ((int)(resources.GetObject("btnCancel.Appearance.FontSizeDelta")));
            this.btnCancel.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("btnCancel.Appearance.FontStyleDelta")));
            this.btnCancel.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("btnCancel.Appearance.GradientMode")));
            this.btnCancel.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("btnCancel.Appearance.Image")));
            this.btnCancel.Appearance.Options.UseFont = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // tableLayoutPanel11
            // 
            resources.ApplyResources(this.tableLayoutPanel11, "tableLayoutPanel11");
            this.tableLayoutPanel11.Controls.Add(this.lbCoEObjectDictionary, 0, 0);
            this.tableLayoutPanel11.Controls.Add(this.treeListCoEObjDic, 0, 1);
            this.tableLayoutPanel11.Name = "tableLayoutPanel11";
            // 
            // lbCoEObjectDictionary
            // 
            resources.ApplyResources(this.lbCoEObjectDictionary, "lbCoEObjectDictionary");
            this.lbCoEObjectDictionary.Name = "lbCoEObjectDictionary";
            // 
            // treeListCoEObjDic
            // 
            resources.ApplyResources(this.treeListCoEObjDic, "treeListCoEObjDic");
            this.treeListCoEObjDic.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.CoEObjDicIndex,
            this.CoEObjDicName,
            this.CoEObjDicType,
            this.CoEObjDicSection});
            this.treeListCoEObjDic.Name = "treeListCoEObjDic";
            this.treeListCoEObjDic.AfterFocusNode += new DevExpress.XtraTreeList.NodeEventHandler(this.treeListCoEObjDic_AfterFocusNode);
            this.treeListCoEObjDic.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.treeListCoEObjDic_CustomDrawNodeCell);
            this.treeListCoEObjDic.Click += new System.EventHandler(this.treeListCoEObjDic_Click);
            // 
            // CoEObjDicIndex
            // 
            resources.ApplyResources(this.CoEObjDicIndex, "CoEObjDicIndex");
            this.CoEObjDicIndex.FieldName = "CoEObjDicIndex";
            this.CoEObjDicIndex.Name = "CoEObjDicIndex";
            this.CoEObjDicIndex.OptionsColumn.AllowEdit = false;
            // 
            // CoEObjDicName
            // 
            resources.ApplyResources(this.CoEObjDicName, "CoEObjDicName");
            this.CoEObjDicName.FieldName = "CoEObjDicName";
            this.CoEObjDicName.Name = "CoEObjDicName";
            this.CoEObjDicName.OptionsColumn.AllowEdit = false;
            // 
            // CoEObjDicType
            // 
            resources.ApplyResources(this.CoEObjDicType, "CoEObjDicType");
            this.CoEObjDicType.FieldName = "CoEObjDicType";
            this.CoEObjDicType.Name = "CoEObjDicType";
            this.CoEObjDicType.OptionsColumn.AllowEdit = false;
            // 
            // CoEObjDicSection
            // 
            resources.ApplyResources(this.CoEObjDicSection, "CoEObjDicSection");
            this.CoEObjDicSection.FieldName = "CoEObjDicSection";
            this.CoEObjDicSection.Name = "CoEObjDicSection";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.tbBitLength);
            this.panel1.Controls.Add(this.lbBitLength);
            this.panel1.Controls.Add(this.tbSubIndex);
            this.panel1.Controls.Add(this.lbSubIndex);
            this.panel1.Controls.Add(this.tbDatatype);
            this.panel1.Controls.Add(this.lbDatatype);
            this.panel1.Controls.Add(this.tbIndex);
            this.panel1.Controls.Add(this.lbIndex);
            this.panel1.Controls.Add(this.lbSettings);
            this.panel1.Name = "panel1";
            // 
            // tbBitLength
            // 
            resources.ApplyResources(this.tbBitLength, "tbBitLength");
            this.tbBitLength.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbBitLength.Name = "tbBitLength";
            // 
            // lbBitLength
            // 
            resources.ApplyResources(this.lbBitLength, "lbBitLength");
            this.lbBitLength.Name = "lbBitLength";
            // 
            // tbSubIndex
            // 
            resources.ApplyResources(this.tbSubIndex, "tbSubIndex");
            this.tbSubIndex.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbSubIndex.Name = "tbSubIndex";
            // 
            // lbSubIndex
            // 
            resources.ApplyResources(this.lbSubIndex, "lbSubIndex");
            this.lbSubIndex.Name = "lbSubIndex";
            // 
            // tbDatatype
            // 
            resources.ApplyResources(this.tbDatatype, "tbDatatype");
            this.tbDatatype.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbDatatype.Name = "tbDatatype";
            // 
            // lbDatatype
            // 
            resources.ApplyResources(this.lbDatatype, "lbDatatype");
            this.lbDatatype.Name = "lbDatatype";
            // 
            // tbIndex
            // 
            resources.ApplyResources(this.tbIndex, "tbIndex");
            this.tbIndex.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbIndex.Name = "tbIndex";
            // 
            // lbIndex
            // 
            resources.ApplyResources(this.lbIndex, "lbIndex");
            this.lbIndex.Name = "lbIndex";
            // 
            // lbSettings
            // 
            resources.ApplyResources(this.lbSettings, "lbSettings");
            this.lbSettings.Name = "lbSettings";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.tbSwapping);
            this.panel2.Controls.Add(this.lbSwapping);
            this.panel2.Controls.Add(this.tbComment);
            this.panel2.Controls.Add(this.lbComment);
            this.panel2.Controls.Add(this.tbName);
            this.panel2.Controls.Add(this.lbName);
            this.panel2.Controls.Add(this.lbGeneral);
            this.panel2.Name = "panel2";
            // 
            // tbSwapping
            // 
            resources.ApplyResources(this.tbSwapping, "tbSwapping");
            this.tbSwapping.BackColor = System.Drawing.SystemColors.Window;
            this.tbSwapping.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbSwapping.Name = "tbSwapping";
            // 
            // lbSwapping
            // 
            resources.ApplyResources(this.lbSwapping, "lbSwapping");
            this.lbSwapping.Name = "lbSwapping";
            // 
            // tbComment
            // 
            resources.ApplyResources(this.tbComment, "tbComment");
            this.tbComment.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbComment.Name = "tbComment";
            // 
            // lbComment
            // 
            resources.ApplyResources(this.lbComment, "lbComment");
            this.lbComment.Name = "lbComment";
            // 
            // tbName
            // 
            resources.ApplyResources(this.tbName, "tbName");
            this.tbName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbName.Name = "tbName";
            // 
            // lbName
            // 
            resources.ApplyResources(this.lbName, "lbName");
            this.lbName.Name = "lbName";
            // 
            // lbGeneral
            // 
            resources.ApplyResources(this.lbGeneral, "lbGeneral");
            this.lbGeneral.Name = "lbGeneral";
            // 
            // cultureManager1
            // 
            this.cultureManager1.ManagedControl = this;
            this.cultureManager1.UICultureChanged += new Infralution.Localization.CultureManager.CultureChangedHandler(this.cultureManager1_UICultureChanged);
            // 
            // AddPdoEntryForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.KeyPreview = true;
            this.Name = "AddPdoEntryForm";
            this.Load += new System.EventHandler(this.AddPdoEntryForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AddPdoEntryForm_KeyDown);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel10.ResumeLayout(false);
            this.tableLayoutPanel11.ResumeLayout(false);
            this.tableLayoutPanel11.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeListCoEObjDic)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel10;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel11;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnOk;
        private System.Windows.Forms.Label lbCoEObjectDictionary;
        private DevExpress.XtraTreeList.TreeList treeListCoEObjDic;
        private DevExpress.XtraTreeList.Columns.TreeListColumn CoEObjDicIndex;
        private DevExpress.XtraTreeList.Columns.TreeListColumn CoEObjDicName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn CoEObjDicType;
        private DevExpress.XtraTreeList.Columns.TreeListColumn CoEObjDicSection;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox tbBitLength;
        private System.Windows.Forms.Label lbBitLength;
        private System.Windows.Forms.TextBox tbSubIndex;
        private System.Windows.Forms.Label lbSubIndex;
        private System.Windows.Forms.TextBox tbDatatype;
        private System.Windows.Forms.Label lbDatatype;
        private System.Windows.Forms.TextBox tbIndex;
        private System.Windows.Forms.Label lbIndex;
        private System.Windows.Forms.Label lbSettings;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TextBox tbSwapping;
        private System.Windows.Forms.Label lbSwapping;
        private System.Windows.Forms.TextBox tbComment;
        private System.Windows.Forms.Label lbComment;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.Label lbName;
        private System.Windows.Forms.Label lbGeneral;
        private Infralution.Localization.CultureManager cultureManager1;
    }
}
