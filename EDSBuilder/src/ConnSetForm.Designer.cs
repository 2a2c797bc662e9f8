namespace EDS_Builder
{
    partial class ConnSetForm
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

        private void InitializeComponent()
        {
            this.btn_Ok = new DevExpress.XtraEditors.SimpleButton();
            this.btn_Cancel = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cbBox_O2TPrioty = new DevExpress.XtraEditors.CheckedListBoxControl();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.cbBox_O2TConnType = new DevExpress.XtraEditors.CheckedListBoxControl();
            this.cbBox_O2TNumByte = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lb_O2TNumByte = new System.Windows.Forms.Label();
            this.lb_O2TRealTime = new System.Windows.Forms.Label();
            this.cb_O2TRealTime = new DevExpress.XtraEditors.ComboBoxEdit();
            this.ck_Param_1 = new DevExpress.XtraEditors.CheckEdit();
            this.ck_Param_0 = new DevExpress.XtraEditors.CheckEdit();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.cbBox_T2OPrioty = new DevExpress.XtraEditors.CheckedListBoxControl();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.cbBox_T2OConnType = new DevExpress.XtraEditors.CheckedListBoxControl();
            this.cbBox_T2ONumByte = new DevExpress.XtraEditors.ComboBoxEdit();
            this.label2 = new System.Windows.Forms.Label();
            this.lb_T2ORealTime = new System.Windows.Forms.Label();
            this.cb_T2ORealTime = new DevExpress.XtraEditors.ComboBoxEdit();
            this.ck_Param_3 = new DevExpress.XtraEditors.CheckEdit();
            this.ck_Param_2 = new DevExpress.XtraEditors.CheckEdit();
            this.lb_Name = new System.Windows.Forms.Label();
            this.tb_Name = new DevExpress.XtraEditors.TextEdit();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cbBox_Trigger = new DevExpress.XtraEditors.CheckedListBoxControl();
            this.groupBox9 = new System.Windows.Forms.GroupBox();
            this.groupBox12 = new System.Windows.Forms.GroupBox();
            this.tb_TargetFormat = new DevExpress.XtraEditors.TextEdit();
            this.label12 = new System.Windows.Forms.Label();
            this.tb_TargetSize = new DevExpress.XtraEditors.TextEdit();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.tb_ProxyFormat = new DevExpress.XtraEditors.TextEdit();
            this.tb_ProxySize = new DevExpress.XtraEditors.TextEdit();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox11 = new System.Windows.Forms.GroupBox();
            this.label9 = new System.Windows.Forms.Label();
            this.tb_T2OFormat = new DevExpress.XtraEditors.TextEdit();
            this.label8 = new System.Windows.Forms.Label();
            this.tb_T2OSize = new DevExpress.XtraEditors.TextEdit();
            this.label7 = new System.Windows.Forms.Label();
            this.tb_T2ORPI = new DevExpress.XtraEditors.TextEdit();
            this.groupBox10 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.tb_O2TRPI = new DevExpress.XtraEditors.TextEdit();
            this.tb_O2TSize = new DevExpress.XtraEditors.TextEdit();
            this.tb_O2TFormat = new DevExpress.XtraEditors.TextEdit();
            this.lb_Path = new System.Windows.Forms.Label();
            this.tb_Path = new DevExpress.XtraEditors.TextEdit();
            this.groupBox13 = new System.Windows.Forms.GroupBox();
            this.cbBox_TransportClass = new DevExpress.XtraEditors.CheckedListBoxControl();
            this.cbBox_AppType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.groupBox14 = new System.Windows.Forms.GroupBox();
            this.groupBox15 = new System.Windows.Forms.GroupBox();
            this.radioBtn_Server = new System.Windows.Forms.RadioButton();
            this.radioBtn_Client = new System.Windows.Forms.RadioButton();
            this.label13 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.tb_Index = new DevExpress.XtraEditors.TextEdit();
            this.btn_Path = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbBox_O2TPrioty)).BeginInit();
            this.groupBox6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbBox_O2TConnType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbBox_O2TNumByte.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cb_O2TRealTime.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ck_Param_1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ck_Param_0.Properties)).BeginInit();
            this.groupBox5.SuspendLayout();
            this.groupBox8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbBox_T2OPrioty)).BeginInit();
            this.groupBox7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbBox_T2OConnType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbBox_T2ONumByte.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cb_T2ORealTime.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ck_Param_3.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ck_Param_2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_Name.Properties)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbBox_Trigger)).BeginInit();
            this.groupBox9.SuspendLayout();
            this.groupBox12.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tb_TargetFormat.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_TargetSize.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_ProxyFormat.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_ProxySize.Properties)).BeginInit();
            this.groupBox11.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tb_T2OFormat.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_T2OSize.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_T2ORPI.Properties)).BeginInit();
            this.groupBox10.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tb_O2TRPI.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_O2TSize.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_O2TFormat.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_Path.Properties)).BeginInit();
            this.groupBox13.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbBox_TransportClass)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbBox_AppType.Properties)).BeginInit();
            this.groupBox14.SuspendLayout();
            this.groupBox15.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tb_Index.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // btn_Ok
            // 
            this.btn_Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btn_Ok.Location = new System.Drawing.Point(297, 789);
            this.btn_Ok.Name = "btn_Ok";
            this.btn_Ok.Size = new System.Drawing.Size(87, 27);
            this.btn_Ok.TabIndex = 1;
            this.btn_Ok.Text = "Ok";
            this.btn_Ok.Click += new System.EventHandler(this.btn_Ok_Click);
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_Cancel.Location = new System.Drawing.Point(400, 789);
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.Size = new System.Drawing.Size(87, 27);
            this.btn_Cancel.TabIndex = 2;
            this.btn_Cancel.Text = "Cancel";
            this.btn_Cancel.Click += new System.EventHandler(this.btn_Cancel_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.groupBox4);
            this.groupBox3.Controls.Add(this.groupBox5);
            this.groupBox3.Location = new System.Drawing.Point(12, 253);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(770, 292);
            this.groupBox3.TabIndex = 11;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Connection Parameter";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.groupBox1);
            this.groupBox4.Controls.Add(this.groupBox6);
            this.groupBox4.Controls.Add(this.cbBox_O2TNumByte);
            this.groupBox4.Controls.Add(this.lb_O2TNumByte);
            this.groupBox4.Controls.Add(this.lb_O2TRealTime);
            this.groupBox4.Controls.Add(this.cb_O2TRealTime);
            this.groupBox4.Controls.Add(this.ck_Param_1);
            this.groupBox4.Controls.Add(this.ck_Param_0);
            this.groupBox4.Location = new System.Drawing.Point(10, 21);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(362, 257);
            this.groupBox4.TabIndex = 0;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "O -> T";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cbBox_O2TPrioty);
            this.groupBox1.Location = new System.Drawing.Point(197, 139);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(133, 105);
            this.groupBox1.TabIndex = 17;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Priority:";
            // 
            // cbBox_O2TPrioty
            // 
            this.cbBox_O2TPrioty.Cursor = System.Windows.Forms.Cursors.Default;
            this.cbBox_O2TPrioty.Items.AddRange(new DevExpress.XtraEditors.Controls.CheckedListBoxItem[] {
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(16777216, "LOW"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(33554432, "HIGH"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(67108864, "SCHEDULED"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(134217728, "URGENT")});
            this.cbBox_O2TPrioty.Location = new System.Drawing.Point(6, 21);
            this.cbBox_O2TPrioty.Name = "cbBox_O2TPrioty";
            this.cbBox_O2TPrioty.Size = new System.Drawing.Size(122, 72);
            this.cbBox_O2TPrioty.TabIndex = 1;
            this.cbBox_O2TPrioty.Tag = "O2TPriority";
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.cbBox_O2TConnType);
            this.groupBox6.Location = new System.Drawing.Point(27, 139);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(133, 105);
            this.groupBox6.TabIndex = 16;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Connection Type:";
            // 
            // cbBox_O2TConnType
            // 
            this.cbBox_O2TConnType.Cursor = System.Windows.Forms.Cursors.Default;
            this.cbBox_O2TConnType.Items.AddRange(new DevExpress.XtraEditors.Controls.CheckedListBoxItem[] {
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(65536, "NULL"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(131072, "MULTICAST"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(262144, "POINT2POINT")});
            this.cbBox_O2TConnType.Location = new System.Drawing.Point(5, 21);
            this.cbBox_O2TConnType.Name = "cbBox_O2TConnType";
            this.cbBox_O2TConnType.Size = new System.Drawing.Size(122, 72);
            this.cbBox_O2TConnType.TabIndex = 0;
            this.cbBox_O2TConnType.Tag = "O2TConnType";
            // 
            // cbBox_O2TNumByte
            // 
            this.cbBox_O2TNumByte.EditValue = "1 byte";
            this.cbBox_O2TNumByte.Location = new System.Drawing.Point(261, 79);
            this.cbBox_O2TNumByte.Name = "cbBox_O2TNumByte";
            this.cbBox_O2TNumByte.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbBox_O2TNumByte.Properties.Items.AddRange(new object[] {
            "1 byte",
            "2 byte",
            "4 byte",
            "8 byte"});
            this.cbBox_O2TNumByte.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbBox_O2TNumByte.Size = new System.Drawing.Size(69, 20);
            this.cbBox_O2TNumByte.TabIndex = 14;
            // 
            // lb_O2TNumByte
            // 
            this.lb_O2TNumByte.AutoSize = true;
            this.lb_O2TNumByte.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lb_O2TNumByte.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lb_O2TNumByte.Location = new System.Drawing.Point(24, 81);
            this.lb_O2TNumByte.Name = "lb_O2TNumByte";
            this.lb_O2TNumByte.Size = new System.Drawing.Size(141, 14);
            this.lb_O2TNumByte.TabIndex = 13;
            this.lb_O2TNumByte.Text = "Number of Byte Per Slot";
            // 
            // lb_O2TRealTime
            // 
            this.lb_O2TRealTime.AutoSize = true;
            this.lb_O2TRealTime.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lb_O2TRealTime.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lb_O2TRealTime.Location = new System.Drawing.Point(24, 112);
            this.lb_O2TRealTime.Name = "lb_O2TRealTime";
            this.lb_O2TRealTime.Size = new System.Drawing.Size(106, 14);
            this.lb_O2TRealTime.TabIndex = 12;
            this.lb_O2TRealTime.Text = "Real Time Format:";
            // 
            // cb_O2TRealTime
            // 
            this.cb_O2TRealTime.EditValue = "connection is pure data and is modeless";
            this.cb_O2TRealTime.Location = new System.Drawing.Point(136, 109);
            this.cb_O2TRealTime.Name = "cb_O2TRealTime";
            this.cb_O2TRealTime.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cb_O2TRealTime.Properties.Items.AddRange(new object[] {
            "connection is pure data and is modeless",
            "use 0 data length packet to indiate idle mode",
            "heartbeat",
            "32-bit run/idle header",
            "Safaty"});
            this.cb_O2TRealTime.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cb_O2TRealTime.Size = new System.Drawing.Size(194, 20);
            this.cb_O2TRealTime.TabIndex = 2;
            this.cb_O2TRealTime.Tag = "O2TRealTime";
            // 
            // ck_Param_1
            // 
            this.ck_Param_1.Location = new System.Drawing.Point(27, 47);
            this.ck_Param_1.Name = "ck_Param_1";
            this.ck_Param_1.Properties.Caption = "variable size supported";
            this.ck_Param_1.Size = new System.Drawing.Size(147, 19);
            this.ck_Param_1.TabIndex = 1;
            this.ck_Param_1.Tag = "ck_Param_1";
            // 
            // ck_Param_0
            // 
            this.ck_Param_0.Location = new System.Drawing.Point(27, 22);
            this.ck_Param_0.Name = "ck_Param_0";
            this.ck_Param_0.Properties.Caption = "fixed size supported";
            this.ck_Param_0.Size = new System.Drawing.Size(133, 19);
            this.ck_Param_0.TabIndex = 0;
            this.ck_Param_0.Tag = "ck_Param_0";
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.groupBox8);
            this.groupBox5.Controls.Add(this.groupBox7);
            this.groupBox5.Controls.Add(this.cbBox_T2ONumByte);
            this.groupBox5.Controls.Add(this.label2);
            this.groupBox5.Controls.Add(this.lb_T2ORealTime);
            this.groupBox5.Controls.Add(this.cb_T2ORealTime);
            this.groupBox5.Controls.Add(this.ck_Param_3);
            this.groupBox5.Controls.Add(this.ck_Param_2);
            this.groupBox5.Location = new System.Drawing.Point(388, 21);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(362, 257);
            this.groupBox5.TabIndex = 1;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "T -> O";
            // 
            // groupBox8
            // 
            this.groupBox8.Controls.Add(this.cbBox_T2OPrioty);
            this.groupBox8.Location = new System.Drawing.Point(196, 139);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Size = new System.Drawing.Size(133, 105);
            this.groupBox8.TabIndex = 18;
            this.groupBox8.TabStop = false;
            this.groupBox8.Text = "Priority:";
            // 
            // cbBox_T2OPrioty
            // 
            this.cbBox_T2OPrioty.Cursor = System.Windows.Forms.Cursors.Default;
            this.cbBox_T2OPrioty.Items.AddRange(new DevExpress.XtraEditors.Controls.CheckedListBoxItem[] {
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(268435456, "LOW"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(536870912, "HIGH"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(1073741824, "SCHEDULED"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(2147483648L, "URGENT")});
            this.cbBox_T2OPrioty.Location = new System.Drawing.Point(6, 19);
            this.cbBox_T2OPrioty.Name = "cbBox_T2OPrioty";
            this.cbBox_T2OPrioty.Size = new System.Drawing.Size(122, 74);
            this.cbBox_T2OPrioty.TabIndex = 2;
            this.cbBox_T2OPrioty.Tag = "T2OPriority";
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.cbBox_T2OConnType);
            this.groupBox7.Location = new System.Drawing.Point(25, 139);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(133, 105);
            this.groupBox7.TabIndex = 17;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "Connection Type:";
            // 
            // cbBox_T2OConnType
            // 
            this.cbBox_T2OConnType.Cursor = System.Windows.Forms.Cursors.Default;
            this.cbBox_T2OConnType.Items.AddRange(new DevExpress.XtraEditors.Controls.CheckedListBoxItem[] {
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(1048576, "NULL"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(2097152, "MULTICAST"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(4194304, "POINT2POINT")});
            this.cbBox_T2OConnType.Location = new System.Drawing.Point(6, 20);
            this.cbBox_T2OConnType.Name = "cbBox_T2OConnType";
            this.cbBox_T2OConnType.Size = new System.Drawing.Size(122, 73);
            this.cbBox_T2OConnType.TabIndex = 1;
            this.cbBox_T2OConnType.Tag = "T2OConnType";
            // 
            // cbBox_T2ONumByte
            // 
            this.cbBox_T2ONumByte.EditValue = "1 byte";
            this.cbBox_T2ONumByte.Location = new System.Drawing.Point(246, 78);
            this.cbBox_T2ONumByte.Name = "cbBox_T2ONumByte";
            this.cbBox_T2ONumByte.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbBox_T2ONumByte.Properties.Items.AddRange(new object[] {
            "1 byte",
            "2 byte",
            "4 byte",
            "8 byte"});
            this.cbBox_T2ONumByte.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbBox_T2ONumByte.Size = new System.Drawing.Size(83, 20);
            this.cbBox_T2ONumByte.TabIndex = 15;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label2.Location = new System.Drawing.Point(28, 81);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(141, 14);
            this.label2.TabIndex = 15;
            this.label2.Text = "Number of Byte Per Slot";
            // 
            // lb_T2ORealTime
            // 
            this.lb_T2ORealTime.AutoSize = true;
            this.lb_T2ORealTime.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lb_T2ORealTime.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lb_T2ORealTime.Location = new System.Drawing.Point(28, 112);
            this.lb_T2ORealTime.Name = "lb_T2ORealTime";
            this.lb_T2ORealTime.Size = new System.Drawing.Size(106, 14);
            this.lb_T2ORealTime.TabIndex = 13;
            this.lb_T2ORealTime.Text = "Real Time Format:";
            // 
            // cb_T2ORealTime
            // 
            this.cb_T2ORealTime.EditValue = "connection is pure data and is modeless";
            this.cb_T2ORealTime.Location = new System.Drawing.Point(141, 109);
            this.cb_T2ORealTime.Name = "cb_T2ORealTime";
            this.cb_T2ORealTime.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cb_T2ORealTime.Properties.Items.AddRange(new object[] {
            "connection is pure data and is modeless",
            "use 0 data length packet to indiate idle mode",
            "heartbeat",
            "32-bit run/idle header",
            "Safaty"});
            this.cb_T2ORealTime.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cb_T2ORealTime.Size = new System.Drawing.Size(188, 20);
            this.cb_T2ORealTime.TabIndex = 3;
            this.cb_T2ORealTime.Tag = "T2ORealTime";
            // 
            // ck_Param_3
            // 
            this.ck_Param_3.Location = new System.Drawing.Point(29, 47);
            this.ck_Param_3.Name = "ck_Param_3";
            this.ck_Param_3.Properties.Caption = "variable size supported";
            this.ck_Param_3.Size = new System.Drawing.Size(147, 19);
            this.ck_Param_3.TabIndex = 2;
            this.ck_Param_3.Tag = "ck_Param_3";
            // 
            // ck_Param_2
            // 
            this.ck_Param_2.Location = new System.Drawing.Point(29, 22);
            this.ck_Param_2.Name = "ck_Param_2";
            this.ck_Param_2.Properties.Caption = "fixed size supported";
            this.ck_Param_2.Size = new System.Drawing.Size(129, 19);
            this.ck_Param_2.TabIndex = 1;
            this.ck_Param_2.Tag = "ck_Param_2";
            // 
            // lb_Name
            // 
            this.lb_Name.AutoSize = true;
            this.lb_Name.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lb_Name.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lb_Name.Location = new System.Drawing.Point(19, 38);
            this.lb_Name.Name = "lb_Name";
            this.lb_Name.Size = new System.Drawing.Size(42, 14);
            this.lb_Name.TabIndex = 4;
            this.lb_Name.Text = "Name:";
            // 
            // tb_Name
            // 
            this.tb_Name.Location = new System.Drawing.Point(67, 35);
            this.tb_Name.Name = "tb_Name";
            this.tb_Name.Size = new System.Drawing.Size(285, 20);
            this.tb_Name.TabIndex = 5;
            this.tb_Name.Tag = "Connection name string";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cbBox_Trigger);
            this.groupBox2.Location = new System.Drawing.Point(574, 65);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(208, 128);
            this.groupBox2.TabIndex = 8;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Trigger Mode";
            // 
            // cbBox_Trigger
            // 
            this.cbBox_Trigger.Cursor = System.Windows.Forms.Cursors.Default;
            this.cbBox_Trigger.Items.AddRange(new DevExpress.XtraEditors.Controls.CheckedListBoxItem[] {
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(65536, "cyclic"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(131072, "change of state"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(262144, "application")});
            this.cbBox_Trigger.Location = new System.Drawing.Point(28, 22);
            this.cbBox_Trigger.Name = "cbBox_Trigger";
            this.cbBox_Trigger.Size = new System.Drawing.Size(160, 91);
            this.cbBox_Trigger.TabIndex = 0;
            this.cbBox_Trigger.Tag = "Trigger Mode";
            // 
            // groupBox9
            // 
            this.groupBox9.Controls.Add(this.groupBox12);
            this.groupBox9.Controls.Add(this.groupBox11);
            this.groupBox9.Controls.Add(this.groupBox10);
            this.groupBox9.Location = new System.Drawing.Point(12, 551);
            this.groupBox9.Name = "groupBox9";
            this.groupBox9.Size = new System.Drawing.Size(770, 194);
            this.groupBox9.TabIndex = 12;
            this.groupBox9.TabStop = false;
            this.groupBox9.Text = "Properties";
            // 
            // groupBox12
            // 
            this.groupBox12.Controls.Add(this.tb_TargetFormat);
            this.groupBox12.Controls.Add(this.label12);
            this.groupBox12.Controls.Add(this.tb_TargetSize);
            this.groupBox12.Controls.Add(this.label11);
            this.groupBox12.Controls.Add(this.label10);
            this.groupBox12.Controls.Add(this.tb_ProxyFormat);
            this.groupBox12.Controls.Add(this.tb_ProxySize);
            this.groupBox12.Controls.Add(this.label3);
            this.groupBox12.Location = new System.Drawing.Point(10, 136);
            this.groupBox12.Name = "groupBox12";
            this.groupBox12.Size = new System.Drawing.Size(751, 52);
            this.groupBox12.TabIndex = 28;
            this.groupBox12.TabStop = false;
            this.groupBox12.Text = "Configuration";
            // 
            // tb_TargetFormat
            // 
            this.tb_TargetFormat.Location = new System.Drawing.Point(647, 23);
            this.tb_TargetFormat.Name = "tb_TargetFormat";
            this.tb_TargetFormat.Size = new System.Drawing.Size(86, 20);
            this.tb_TargetFormat.TabIndex = 22;
            this.tb_TargetFormat.Tag = "Target Config format";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label12.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label12.Location = new System.Drawing.Point(558, 26);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(90, 14);
            this.label12.TabIndex = 21;
            this.label12.Text = "Target Format:";
            // 
            // tb_TargetSize
            // 
            this.tb_TargetSize.Location = new System.Drawing.Point(466, 23);
            this.tb_TargetSize.Name = "tb_TargetSize";
            this.tb_TargetSize.Size = new System.Drawing.Size(86, 20);
            this.tb_TargetSize.TabIndex = 20;
            this.tb_TargetSize.Tag = "Target Config size";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label11.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label11.Location = new System.Drawing.Point(392, 26);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(73, 14);
            this.label11.TabIndex = 19;
            this.label11.Text = "Target Size:";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label10.Location = new System.Drawing.Point(187, 26);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(83, 14);
            this.label10.TabIndex = 18;
            this.label10.Text = "Proxy Format:";
            // 
            // tb_ProxyFormat
            // 
            this.tb_ProxyFormat.Location = new System.Drawing.Point(275, 23);
            this.tb_ProxyFormat.Name = "tb_ProxyFormat";
            this.tb_ProxyFormat.Size = new System.Drawing.Size(86, 20);
            this.tb_ProxyFormat.TabIndex = 17;
            this.tb_ProxyFormat.Tag = "Proxy Config format";
            // 
            // tb_ProxySize
            // 
            this.tb_ProxySize.Location = new System.Drawing.Point(79, 23);
            this.tb_ProxySize.Name = "tb_ProxySize";
            this.tb_ProxySize.Size = new System.Drawing.Size(86, 20);
            this.tb_ProxySize.TabIndex = 16;
            this.tb_ProxySize.Tag = "Proxy Config size";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label3.Location = new System.Drawing.Point(10, 26);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(66, 14);
            this.label3.TabIndex = 15;
            this.label3.Text = "Proxy Size:";
            // 
            // groupBox11
            // 
            this.groupBox11.Controls.Add(this.label9);
            this.groupBox11.Controls.Add(this.tb_T2OFormat);
            this.groupBox11.Controls.Add(this.label8);
            this.groupBox11.Controls.Add(this.tb_T2OSize);
            this.groupBox11.Controls.Add(this.label7);
            this.groupBox11.Controls.Add(this.tb_T2ORPI);
            this.groupBox11.Location = new System.Drawing.Point(388, 21);
            this.groupBox11.Name = "groupBox11";
            this.groupBox11.Size = new System.Drawing.Size(200, 109);
            this.groupBox11.TabIndex = 27;
            this.groupBox11.TabStop = false;
            this.groupBox11.Text = "T -> O";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label9.Location = new System.Drawing.Point(13, 24);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(29, 14);
            this.label9.TabIndex = 21;
            this.label9.Text = "RPI:";
            // 
            // tb_T2OFormat
            // 
            this.tb_T2OFormat.Location = new System.Drawing.Point(80, 76);
            this.tb_T2OFormat.Name = "tb_T2OFormat";
            this.tb_T2OFormat.Size = new System.Drawing.Size(86, 20);
            this.tb_T2OFormat.TabIndex = 25;
            this.tb_T2OFormat.Tag = "T->O format";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label8.Location = new System.Drawing.Point(13, 50);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(32, 14);
            this.label8.TabIndex = 22;
            this.label8.Text = "Size:";
            // 
            // tb_T2OSize
            // 
            this.tb_T2OSize.Location = new System.Drawing.Point(80, 48);
            this.tb_T2OSize.Name = "tb_T2OSize";
            this.tb_T2OSize.Size = new System.Drawing.Size(86, 20);
            this.tb_T2OSize.TabIndex = 24;
            this.tb_T2OSize.Tag = "T->O size";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label7.Location = new System.Drawing.Point(13, 79);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(49, 14);
            this.label7.TabIndex = 23;
            this.label7.Text = "Format:";
            // 
            // tb_T2ORPI
            // 
            this.tb_T2ORPI.Location = new System.Drawing.Point(80, 21);
            this.tb_T2ORPI.Name = "tb_T2ORPI";
            this.tb_T2ORPI.Size = new System.Drawing.Size(86, 20);
            this.tb_T2ORPI.TabIndex = 19;
            this.tb_T2ORPI.Tag = "T->O RPI";
            // 
            // groupBox10
            // 
            this.groupBox10.Controls.Add(this.label4);
            this.groupBox10.Controls.Add(this.label5);
            this.groupBox10.Controls.Add(this.label6);
            this.groupBox10.Controls.Add(this.tb_O2TRPI);
            this.groupBox10.Controls.Add(this.tb_O2TSize);
            this.groupBox10.Controls.Add(this.tb_O2TFormat);
            this.groupBox10.Location = new System.Drawing.Point(10, 21);
            this.groupBox10.Name = "groupBox10";
            this.groupBox10.Size = new System.Drawing.Size(199, 109);
            this.groupBox10.TabIndex = 26;
            this.groupBox10.TabStop = false;
            this.groupBox10.Text = "O -> T";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label4.Location = new System.Drawing.Point(10, 24);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(29, 14);
            this.label4.TabIndex = 14;
            this.label4.Text = "RPI:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label5.Location = new System.Drawing.Point(10, 50);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(32, 14);
            this.label5.TabIndex = 15;
            this.label5.Text = "Size:";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label6.Location = new System.Drawing.Point(10, 79);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(49, 14);
            this.label6.TabIndex = 16;
            this.label6.Text = "Format:";
            // 
            // tb_O2TRPI
            // 
            this.tb_O2TRPI.Location = new System.Drawing.Point(79, 21);
            this.tb_O2TRPI.Name = "tb_O2TRPI";
            this.tb_O2TRPI.Size = new System.Drawing.Size(86, 20);
            this.tb_O2TRPI.TabIndex = 13;
            this.tb_O2TRPI.Tag = "O->T RPI";
            // 
            // tb_O2TSize
            // 
            this.tb_O2TSize.Location = new System.Drawing.Point(79, 48);
            this.tb_O2TSize.Name = "tb_O2TSize";
            this.tb_O2TSize.Size = new System.Drawing.Size(86, 20);
            this.tb_O2TSize.TabIndex = 17;
            this.tb_O2TSize.Tag = "O->T size";
            // 
            // tb_O2TFormat
            // 
            this.tb_O2TFormat.Location = new System.Drawing.Point(79, 76);
            this.tb_O2TFormat.Name = "tb_O2TFormat";
            this.tb_O2TFormat.Size = new System.Drawing.Size(86, 20);
            this.tb_O2TFormat.TabIndex = 18;
            this.tb_O2TFormat.Tag = "O->T format";
            // 
            // lb_Path
            // 
            this.lb_Path.AutoSize = true;
            this.lb_Path.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lb_Path.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lb_Path.Location = new System.Drawing.Point(32, 760);
            this.lb_Path.Name = "lb_Path";
            this.lb_Path.Size = new System.Drawing.Size(36, 14);
            this.lb_Path.TabIndex = 13;
            this.lb_Path.Text = "Path:";
            // 
            // tb_Path
            // 
            this.tb_Path.Location = new System.Drawing.Point(101, 757);
            this.tb_Path.Name = "tb_Path";
            this.tb_Path.Size = new System.Drawing.Size(282, 20);
            this.tb_Path.TabIndex = 14;
            this.tb_Path.Tag = "Path";
            // 
            // groupBox13
            // 
            this.groupBox13.Controls.Add(this.cbBox_TransportClass);
            this.groupBox13.Location = new System.Drawing.Point(12, 65);
            this.groupBox13.Name = "groupBox13";
            this.groupBox13.Size = new System.Drawing.Size(372, 165);
            this.groupBox13.TabIndex = 15;
            this.groupBox13.TabStop = false;
            this.groupBox13.Text = "Transport Class";
            // 
            // cbBox_TransportClass
            // 
            this.cbBox_TransportClass.Cursor = System.Windows.Forms.Cursors.Default;
            this.cbBox_TransportClass.Items.AddRange(new DevExpress.XtraEditors.Controls.CheckedListBoxItem[] {
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(1, "Class 0: null"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(2, "Class 1: duplicate detect"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(4, "Class 2: acknowledged"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(8, "Class 3: verified"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(16, "Class 4: non-blocking"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(32, "Class 5: non-blocking, fragmenting"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(64, "Class 6: multicast, fragmenting")});
            this.cbBox_TransportClass.Location = new System.Drawing.Point(37, 22);
            this.cbBox_TransportClass.MultiColumn = true;
            this.cbBox_TransportClass.Name = "cbBox_TransportClass";
            this.cbBox_TransportClass.Size = new System.Drawing.Size(303, 127);
            this.cbBox_TransportClass.TabIndex = 0;
            this.cbBox_TransportClass.Tag = "Transport Class";
            // 
            // cbBox_AppType
            // 
            this.cbBox_AppType.EditValue = "<Not Specified>";
            this.cbBox_AppType.Location = new System.Drawing.Point(9, 19);
            this.cbBox_AppType.Name = "cbBox_AppType";
            this.cbBox_AppType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbBox_AppType.Properties.Items.AddRange(new object[] {
            "<Not Specified>",
            "Listen-Only",
            "Input-Only",
            "Exclusive-Only",
            "Redundant-Owner"});
            this.cbBox_AppType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbBox_AppType.Size = new System.Drawing.Size(143, 20);
            this.cbBox_AppType.TabIndex = 0;
            // 
            // groupBox14
            // 
            this.groupBox14.Controls.Add(this.cbBox_AppType);
            this.groupBox14.Location = new System.Drawing.Point(400, 65);
            this.groupBox14.Name = "groupBox14";
            this.groupBox14.Size = new System.Drawing.Size(158, 54);
            this.groupBox14.TabIndex = 16;
            this.groupBox14.TabStop = false;
            this.groupBox14.Text = "Application Type";
            // 
            // groupBox15
            // 
            this.groupBox15.Controls.Add(this.radioBtn_Server);
            this.groupBox15.Controls.Add(this.radioBtn_Client);
            this.groupBox15.Location = new System.Drawing.Point(400, 137);
            this.groupBox15.Name = "groupBox15";
            this.groupBox15.Size = new System.Drawing.Size(158, 56);
            this.groupBox15.TabIndex = 17;
            this.groupBox15.TabStop = false;
            this.groupBox15.Text = "Direction";
            // 
            // radioBtn_Server
            // 
            this.radioBtn_Server.AutoSize = true;
            this.radioBtn_Server.Location = new System.Drawing.Point(88, 21);
            this.radioBtn_Server.Name = "radioBtn_Server";
            this.radioBtn_Server.Size = new System.Drawing.Size(60, 18);
            this.radioBtn_Server.TabIndex = 1;
            this.radioBtn_Server.Text = "Server";
            this.radioBtn_Server.UseVisualStyleBackColor = true;
            // 
            // radioBtn_Client
            // 
            this.radioBtn_Client.AutoSize = true;
            this.radioBtn_Client.Checked = true;
            this.radioBtn_Client.Location = new System.Drawing.Point(9, 21);
            this.radioBtn_Client.Name = "radioBtn_Client";
            this.radioBtn_Client.Size = new System.Drawing.Size(55, 18);
            this.radioBtn_Client.TabIndex = 0;
            this.radioBtn_Client.TabStop = true;
            this.radioBtn_Client.Text = "Client";
            this.radioBtn_Client.UseVisualStyleBackColor = true;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label13.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label13.Location = new System.Drawing.Point(19, 15);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(42, 14);
            this.label13.TabIndex = 18;
            this.label13.Text = "Index:";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label15.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label15.Location = new System.Drawing.Point(67, 15);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(69, 14);
            this.label15.TabIndex = 20;
            this.label15.Text = "Connection";
            // 
            // tb_Index
            // 
            this.tb_Index.Location = new System.Drawing.Point(134, 12);
            this.tb_Index.Name = "tb_Index";
            this.tb_Index.Properties.Mask.EditMask = "d";
            this.tb_Index.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            this.tb_Index.Size = new System.Drawing.Size(87, 20);
            this.tb_Index.TabIndex = 21;
            // 
            // btn_Path
            // 
            this.btn_Path.Location = new System.Drawing.Point(400, 756);
            this.btn_Path.Name = "btn_Path";
            this.btn_Path.Size = new System.Drawing.Size(75, 23);
            this.btn_Path.TabIndex = 22;
            this.btn_Path.Text = "Edit Path";
            this.btn_Path.Click += new System.EventHandler(this.btn_Path_Click);
            // 
            // ConnSetForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btn_Cancel;
            this.ClientSize = new System.Drawing.Size(796, 826);
            this.Controls.Add(this.btn_Path);
            this.Controls.Add(this.tb_Index);
            this.Controls.Add(this.label15);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.groupBox15);
            this.Controls.Add(this.groupBox14);
            this.Controls.Add(this.groupBox13);
            this.Controls.Add(this.tb_Path);
            this.Controls.Add(this.lb_Path);
            this.Controls.Add(this.groupBox9);
            this.Controls.Add(this.btn_Cancel);
            this.Controls.Add(this.btn_Ok);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.tb_Name);
            this.Controls.Add(this.lb_Name);
            this.Controls.Add(this.groupBox3);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ConnSetForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Connection Setting";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ConnSettingForm_FormClosing);
            this.groupBox3.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cbBox_O2TPrioty)).EndInit();
            this.groupBox6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cbBox_O2TConnType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbBox_O2TNumByte.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cb_O2TRealTime.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ck_Param_1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ck_Param_0.Properties)).EndInit();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox8.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cbBox_T2OPrioty)).EndInit();
            this.groupBox7.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cbBox_T2OConnType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbBox_T2ONumByte.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cb_T2ORealTime.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ck_Param_3.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ck_Param_2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_Name.Properties)).EndInit();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cbBox_Trigger)).EndInit();
            this.groupBox9.ResumeLayout(false);
            this.groupBox12.ResumeLayout(false);
            this.groupBox12.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tb_TargetFormat.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_TargetSize.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_ProxyFormat.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_ProxySize.Properties)).EndInit();
            this.groupBox11.ResumeLayout(false);
            this.groupBox11.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tb_T2OFormat.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_T2OSize.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_T2ORPI.Properties)).EndInit();
            this.groupBox10.ResumeLayout(false);
            this.groupBox10.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tb_O2TRPI.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_O2TSize.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_O2TFormat.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_Path.Properties)).EndInit();
            this.groupBox13.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cbBox_TransportClass)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbBox_AppType.Properties)).EndInit();
            this.groupBox14.ResumeLayout(false);
            this.groupBox15.ResumeLayout(false);
            this.groupBox15.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tb_Index.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private DevExpress.XtraEditors.SimpleButton btn_Ok;
        private DevExpress.XtraEditors.SimpleButton btn_Cancel;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.GroupBox groupBox1;
        private DevExpress.XtraEditors.CheckedListBoxControl cbBox_O2TPrioty;
        private System.Windows.Forms.GroupBox groupBox6;
        private DevExpress.XtraEditors.CheckedListBoxControl cbBox_O2TConnType;
        private DevExpress.XtraEditors.ComboBoxEdit cbBox_O2TNumByte;
        private System.Windows.Forms.Label lb_O2TNumByte;
        private System.Windows.Forms.Label lb_O2TRealTime;
        private DevExpress.XtraEditors.ComboBoxEdit cb_O2TRealTime;
        private DevExpress.XtraEditors.CheckEdit ck_Param_1;
        private DevExpress.XtraEditors.CheckEdit ck_Param_0;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.GroupBox groupBox8;
        private System.Windows.Forms.GroupBox groupBox7;
        private DevExpress.XtraEditors.ComboBoxEdit cbBox_T2ONumByte;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lb_T2ORealTime;
        private DevExpress.XtraEditors.ComboBoxEdit cb_T2ORealTime;
        private DevExpress.XtraEditors.CheckEdit ck_Param_3;
        private DevExpress.XtraEditors.CheckEdit ck_Param_2;
        private System.Windows.Forms.Label lb_Name;
        private DevExpress.XtraEditors.TextEdit tb_Name;
        private System.Windows.Forms.GroupBox groupBox2;
        private DevExpress.XtraEditors.CheckedListBoxControl cbBox_Trigger;
        private DevExpress.XtraEditors.CheckedListBoxControl cbBox_T2OPrioty;
        private DevExpress.XtraEditors.CheckedListBoxControl cbBox_T2OConnType;
        private System.Windows.Forms.GroupBox groupBox9;
        private System.Windows.Forms.GroupBox groupBox12;
        private DevExpress.XtraEditors.TextEdit tb_TargetFormat;
        private System.Windows.Forms.Label label12;
        private DevExpress.XtraEditors.TextEdit tb_TargetSize;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private DevExpress.XtraEditors.TextEdit tb_ProxyFormat;
        private DevExpress.XtraEditors.TextEdit tb_ProxySize;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox groupBox11;
        private System.Windows.Forms.Label label9;
        private DevExpress.XtraEditors.TextEdit tb_T2OFormat;
        private System.Windows.Forms.Label label8;
        private DevExpress.XtraEditors.TextEdit tb_T2OSize;
        private System.Windows.Forms.Label label7;
        private DevExpress.XtraEditors.TextEdit tb_T2ORPI;
        private System.Windows.Forms.GroupBox groupBox10;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private DevExpress.XtraEditors.TextEdit tb_O2TRPI;
        private DevExpress.XtraEditors.TextEdit tb_O2TSize;
        private DevExpress.XtraEditors.TextEdit tb_O2TFormat;
        private System.Windows.Forms.Label lb_Path;
        private DevExpress.XtraEditors.TextEdit tb_Path;
        private System.Windows.Forms.GroupBox groupBox13;
        private DevExpress.XtraEditors.CheckedListBoxControl cbBox_TransportClass;
        private DevExpress.XtraEditors.ComboBoxEdit cbBox_AppType;
        private System.Windows.Forms.GroupBox groupBox14;
        private System.Windows.Forms.GroupBox groupBox15;
        private System.Windows.Forms.RadioButton radioBtn_Server;
        private System.Windows.Forms.RadioButton radioBtn_Client;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label15;
        private DevExpress.XtraEditors.TextEdit tb_Index;
        private DevExpress.XtraEditors.SimpleButton btn_Path;
    }
}
