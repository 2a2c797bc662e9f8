namespace EDS_Builder
{
    partial class ConnSetPathForm
    {
        /// <summary>
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置 Managed 資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form 設計工具產生的程式碼

        /// <summary>
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btn_Ok = new DevExpress.XtraEditors.SimpleButton();
            this.btn_Cancel = new DevExpress.XtraEditors.SimpleButton();
            this.cb_Path = new DevExpress.XtraEditors.ComboBoxEdit();
            this.cb_ClassType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cb_InstType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.label4 = new System.Windows.Forms.Label();
            this.tb_Inst = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tb_Class = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.gB_Conn1 = new System.Windows.Forms.GroupBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.tb_Path1 = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.cb_Path1Type = new DevExpress.XtraEditors.ComboBoxEdit();
            this.label8 = new System.Windows.Forms.Label();
            this.gB_Conn2 = new System.Windows.Forms.GroupBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.tb_Path2 = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.cb_Path2Type = new DevExpress.XtraEditors.ComboBoxEdit();
            this.label12 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.cb_Path.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cb_ClassType.Properties)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cb_InstType.Properties)).BeginInit();
            this.gB_Conn1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cb_Path1Type.Properties)).BeginInit();
            this.gB_Conn2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cb_Path2Type.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // btn_Ok
            // 
            this.btn_Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btn_Ok.Location = new System.Drawing.Point(149, 256);
            this.btn_Ok.Name = "btn_Ok";
            this.btn_Ok.Size = new System.Drawing.Size(87, 27);
            this.btn_Ok.TabIndex = 0;
            this.btn_Ok.Text = "Ok";
            this.btn_Ok.Click += new System.EventHandler(this.btn_Ok_Click);
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_Cancel.Location = new System.Drawing.Point(257, 256);
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.Size = new System.Drawing.Size(87, 27);
            this.btn_Cancel.TabIndex = 1;
            this.btn_Cancel.Text = "Cancel";
            this.btn_Cancel.Click += new System.EventHandler(this.btn_Cancel_Click);
            // 
            // cb_Path
            // 
            this.cb_Path.EditValue = "Path";
            this.cb_Path.Location = new System.Drawing.Point(9, 21);
            this.cb_Path.Name = "cb_Path";
            this.cb_Path.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cb_Path.Properties.Items.AddRange(new object[] {
            "Path",
            "SYMBOL_ANSI"});
            this.cb_Path.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cb_Path.Size = new System.Drawing.Size(172, 20);
            this.cb_Path.TabIndex = 2;
            this.cb_Path.SelectedIndexChanged += new System.EventHandler(this.cb_Path_SelectedIndexChanged);
            // 
            // cb_ClassType
            // 
            this.cb_ClassType.EditValue = "8-bit";
            this.cb_ClassType.Location = new System.Drawing.Point(111, 52);
            this.cb_ClassType.Name = "cb_ClassType";
            this.cb_ClassType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cb_ClassType.Properties.Items.AddRange(new object[] {
            "8-bit",
            "16-bit",
            "32-bit "});
            this.cb_ClassType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cb_ClassType.Size = new System.Drawing.Size(70, 20);
            this.cb_ClassType.TabIndex = 3;
            this.cb_ClassType.Tag = "";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 55);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(61, 14);
            this.label1.TabIndex = 4;
            this.label1.Text = "Datatype:";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cb_InstType);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.tb_Inst);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.tb_Class);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.cb_Path);
            this.groupBox1.Controls.Add(this.cb_ClassType);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(14, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(465, 116);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            // 
            // cb_InstType
            // 
            this.cb_InstType.EditValue = "8-bit";
            this.cb_InstType.Location = new System.Drawing.Point(354, 52);
            this.cb_InstType.Name = "cb_InstType";
            this.cb_InstType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cb_InstType.Properties.Items.AddRange(new object[] {
            "8-bit",
            "16-bit",
            "32-bit "});
            this.cb_InstType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cb_InstType.Size = new System.Drawing.Size(70, 20);
            this.cb_InstType.TabIndex = 9;
            this.cb_InstType.Tag = "";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(240, 55);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(61, 14);
            this.label4.TabIndex = 10;
            this.label4.Text = "Datatype:";
            // 
            // tb_Inst
            // 
            this.tb_Inst.Location = new System.Drawing.Point(301, 81);
            this.tb_Inst.Name = "tb_Inst";
            this.tb_Inst.Size = new System.Drawing.Size(123, 22);
            this.tb_Inst.TabIndex = 8;
            this.tb_Inst.Tag = "";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(240, 86);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(58, 14);
            this.label3.TabIndex = 7;
            this.label3.Text = "Instance:";
            // 
            // tb_Class
            // 
            this.tb_Class.Location = new System.Drawing.Point(43, 83);
            this.tb_Class.Name = "tb_Class";
            this.tb_Class.Size = new System.Drawing.Size(138, 22);
            this.tb_Class.TabIndex = 6;
            this.tb_Class.Tag = "";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 88);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(36, 14);
            this.label2.TabIndex = 5;
            this.label2.Text = "Class:";
            // 
            // gB_Conn1
            // 
            this.gB_Conn1.Controls.Add(this.textBox1);
            this.gB_Conn1.Controls.Add(this.tb_Path1);
            this.gB_Conn1.Controls.Add(this.label7);
            this.gB_Conn1.Controls.Add(this.cb_Path1Type);
            this.gB_Conn1.Controls.Add(this.label8);
            this.gB_Conn1.Location = new System.Drawing.Point(14, 134);
            this.gB_Conn1.Name = "gB_Conn1";
            this.gB_Conn1.Size = new System.Drawing.Size(222, 116);
            this.gB_Conn1.TabIndex = 11;
            this.gB_Conn1.TabStop = false;
            // 
            // textBox1
            // 
            this.textBox1.BackColor = System.Drawing.Color.LightGray;
            this.textBox1.Enabled = false;
            this.textBox1.Location = new System.Drawing.Point(9, 19);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(172, 22);
            this.textBox1.TabIndex = 7;
            this.textBox1.Text = "Connection Path 1";
            // 
            // tb_Path1
            // 
            this.tb_Path1.Location = new System.Drawing.Point(43, 83);
            this.tb_Path1.Name = "tb_Path1";
            this.tb_Path1.Size = new System.Drawing.Size(138, 22);
            this.tb_Path1.TabIndex = 6;
            this.tb_Path1.Tag = "tb_0";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(6, 88);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(36, 14);
            this.label7.TabIndex = 5;
            this.label7.Text = "Path:";
            // 
            // cb_Path1Type
            // 
            this.cb_Path1Type.EditValue = "8-bit";
            this.cb_Path1Type.Location = new System.Drawing.Point(111, 52);
            this.cb_Path1Type.Name = "cb_Path1Type";
            this.cb_Path1Type.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cb_Path1Type.Properties.Items.AddRange(new object[] {
            "8-bit",
            "16-bit",
            "32-bit "});
            this.cb_Path1Type.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cb_Path1Type.Size = new System.Drawing.Size(70, 20);
            this.cb_Path1Type.TabIndex = 3;
            this.cb_Path1Type.Tag = "cb_0";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(6, 55);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(61, 14);
            this.label8.TabIndex = 4;
            this.label8.Text = "Datatype:";
            // 
            // gB_Conn2
            // 
            this.gB_Conn2.Controls.Add(this.textBox2);
            this.gB_Conn2.Controls.Add(this.tb_Path2);
            this.gB_Conn2.Controls.Add(this.label11);
            this.gB_Conn2.Controls.Add(this.cb_Path2Type);
            this.gB_Conn2.Controls.Add(this.label12);
            this.gB_Conn2.Location = new System.Drawing.Point(257, 134);
            this.gB_Conn2.Name = "gB_Conn2";
            this.gB_Conn2.Size = new System.Drawing.Size(222, 116);
            this.gB_Conn2.TabIndex = 12;
            this.gB_Conn2.TabStop = false;
            // 
            // textBox2
            // 
            this.textBox2.BackColor = System.Drawing.Color.LightGray;
            this.textBox2.Enabled = false;
            this.textBox2.Location = new System.Drawing.Point(9, 19);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(172, 22);
            this.textBox2.TabIndex = 7;
            this.textBox2.Text = "Connection Path 2";
            // 
            // tb_Path2
            // 
            this.tb_Path2.Location = new System.Drawing.Point(43, 83);
            this.tb_Path2.Name = "tb_Path2";
            this.tb_Path2.Size = new System.Drawing.Size(138, 22);
            this.tb_Path2.TabIndex = 6;
            this.tb_Path2.Tag = "tb_1";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(6, 88);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(36, 14);
            this.label11.TabIndex = 5;
            this.label11.Text = "Path:";
            // 
            // cb_Path2Type
            // 
            this.cb_Path2Type.EditValue = "8-bit";
            this.cb_Path2Type.Location = new System.Drawing.Point(111, 52);
            this.cb_Path2Type.Name = "cb_Path2Type";
            this.cb_Path2Type.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cb_Path2Type.Properties.Items.AddRange(new object[] {
            "8-bit",
            "16-bit",
            "32-bit "});
            this.cb_Path2Type.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cb_Path2Type.Size = new System.Drawing.Size(70, 20);
            this.cb_Path2Type.TabIndex = 3;
            this.cb_Path2Type.Tag = "cb_1";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(6, 55);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(61, 14);
            this.label12.TabIndex = 4;
            this.label12.Text = "Datatype:";
            // 
            // ConnSetPathForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btn_Cancel;
            this.ClientSize = new System.Drawing.Size(496, 293);
            this.Controls.Add(this.gB_Conn2);
            this.Controls.Add(this.gB_Conn1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btn_Cancel);
            this.Controls.Add(this.btn_Ok);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ConnSetPathForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Connection Path";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ConnSetPathForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.cb_Path.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cb_ClassType.Properties)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cb_InstType.Properties)).EndInit();
            this.gB_Conn1.ResumeLayout(false);
            this.gB_Conn1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cb_Path1Type.Properties)).EndInit();
            this.gB_Conn2.ResumeLayout(false);
            this.gB_Conn2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cb_Path2Type.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.SimpleButton btn_Ok;
        private DevExpress.XtraEditors.SimpleButton btn_Cancel;
        private DevExpress.XtraEditors.ComboBoxEdit cb_Path;
        private DevExpress.XtraEditors.ComboBoxEdit cb_ClassType;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox tb_Inst;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tb_Class;
        private System.Windows.Forms.Label label2;
        private DevExpress.XtraEditors.ComboBoxEdit cb_InstType;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox gB_Conn1;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.TextBox tb_Path1;
        private System.Windows.Forms.Label label7;
        private DevExpress.XtraEditors.ComboBoxEdit cb_Path1Type;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.GroupBox gB_Conn2;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.TextBox tb_Path2;
        private System.Windows.Forms.Label label11;
        private DevExpress.XtraEditors.ComboBoxEdit cb_Path2Type;
        private System.Windows.Forms.Label label12;
    }
}
