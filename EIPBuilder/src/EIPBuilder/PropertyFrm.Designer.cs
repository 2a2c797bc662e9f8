namespace EIPBuilder
{
    partial class PropertyFrm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertyFrm));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.Label_Max = new System.Windows.Forms.Label();
            this.Label_Min = new System.Windows.Forms.Label();
            this.UpDown_RPI = new System.Windows.Forms.NumericUpDown();
            this.ComboBox_Trigger = new DevExpress.XtraEditors.ComboBoxEdit();
            this.ComboBox_TimeOut = new DevExpress.XtraEditors.ComboBoxEdit();
            this.Label_Trigger = new System.Windows.Forms.Label();
            this.Label_TimeOut = new System.Windows.Forms.Label();
            this.Label_Multicast = new System.Windows.Forms.Label();
            this.ComboBox_Multicast = new DevExpress.XtraEditors.ComboBoxEdit();
            this.Label_RPI = new System.Windows.Forms.Label();
            this.Btn_OK = new DevExpress.XtraEditors.SimpleButton();
            this.Btn_Cancel = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.UpDown_RPI)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ComboBox_Trigger.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ComboBox_TimeOut.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ComboBox_Multicast.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.Label_Max);
            this.groupBox1.Controls.Add(this.Label_Min);
            this.groupBox1.Controls.Add(this.UpDown_RPI);
            this.groupBox1.Controls.Add(this.ComboBox_Trigger);
            this.groupBox1.Controls.Add(this.ComboBox_TimeOut);
            this.groupBox1.Controls.Add(this.Label_Trigger);
            this.groupBox1.Controls.Add(this.Label_TimeOut);
            this.groupBox1.Controls.Add(this.Label_Multicast);
            this.groupBox1.Controls.Add(this.ComboBox_Multicast);
            this.groupBox1.Controls.Add(this.Label_RPI);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // Label_Max
            // 
            resources.ApplyResources(this.Label_Max, "Label_Max");
            this.Label_Max.Name = "Label_Max";
            // 
            // Label_Min
            // 
            resources.ApplyResources(this.Label_Min, "Label_Min");
            this.Label_Min.Name = "Label_Min";
            // 
            // UpDown_RPI
            // 
            resources.ApplyResources(this.UpDown_RPI, "UpDown_RPI");
            this.UpDown_RPI.Name = "UpDown_RPI";
            // 
            // ComboBox_Trigger
            // 
            resources.ApplyResources(this.ComboBox_Trigger, "ComboBox_Trigger");
            this.ComboBox_Trigger.Name = "ComboBox_Trigger";
            this.ComboBox_Trigger.Properties.AccessibleDescription = resources.GetString("ComboBox_Trigger.Properties.AccessibleDescription");
            this.ComboBox_Trigger.Properties.AccessibleName = resources.GetString("ComboBox_Trigger.Properties.AccessibleName");
            this.ComboBox_Trigger.Properties.AutoHeight = ((bool)(resources.GetObject("ComboBox_Trigger.Properties.AutoHeight")));
            this.ComboBox_Trigger.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("ComboBox_Trigger.Properties.Buttons"))))});
            this.ComboBox_Trigger.Properties.NullValuePrompt = resources.GetString("ComboBox_Trigger.Properties.NullValuePrompt");
            this.ComboBox_Trigger.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("ComboBox_Trigger.Properties.NullValuePromptShowForEmptyValue")));
            this.ComboBox_Trigger.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // ComboBox_TimeOut
            // 
            resources.ApplyResources(this.ComboBox_TimeOut, "ComboBox_TimeOut");
            this.ComboBox_TimeOut.Name = "ComboBox_TimeOut";
            this.ComboBox_TimeOut.Properties.AccessibleDescription = resources.GetString("ComboBox_TimeOut.Properties.AccessibleDescription");
            this.ComboBox_TimeOut.Properties.AccessibleName = resources.GetString("ComboBox_TimeOut.Properties.AccessibleName");
            this.ComboBox_TimeOut.Properties.AutoHeight = ((bool)(resources.GetObject("ComboBox_TimeOut.Properties.AutoHeight")));
            this.ComboBox_TimeOut.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("ComboBox_TimeOut.Properties.Buttons"))))});
            this.ComboBox_TimeOut.Properties.NullValuePrompt = resources.GetString("ComboBox_TimeOut.Properties.NullValuePrompt");
            this.ComboBox_TimeOut.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("ComboBox_TimeOut.Properties.NullValuePromptShowForEmptyValue")));
            this.ComboBox_TimeOut.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // Label_Trigger
            // 
            resources.ApplyResources(this.Label_Trigger, "Label_Trigger");
            this.Label_Trigger.Name = "Label_Trigger";
            // 
            // Label_TimeOut
            // 
            resources.ApplyResources(this.Label_TimeOut, "Label_TimeOut");
            this.Label_TimeOut.Name = "Label_TimeOut";
            // 
            // Label_Multicast
            // 
            resources.ApplyResources(this.Label_Multicast, "Label_Multicast");
            this.Label_Multicast.Name = "Label_Multicast";
            // 
            // ComboBox_Multicast
            // 
            resources.ApplyResources(this.ComboBox_Multicast, "ComboBox_Multicast");
            this.ComboBox_Multicast.Name = "ComboBox_Multicast";
            this.ComboBox_Multicast.Properties.AccessibleDescription = resources.GetString("ComboBox_Multicast.Properties.AccessibleDescription");
            this.ComboBox_Multicast.Properties.AccessibleName = resources.GetString("ComboBox_Multicast.Properties.AccessibleName");
            this.ComboBox_Multicast.Properties.AutoHeight = ((bool)(resources.GetObject("ComboBox_Multicast.Properties.AutoHeight")));
            this.ComboBox_Multicast.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("ComboBox_Multicast.Properties.Buttons"))))});
            this.ComboBox_Multicast.Properties.NullValuePrompt = resources.GetString("ComboBox_Multicast.Properties.NullValuePrompt");
            this.ComboBox_Multicast.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("ComboBox_Multicast.Properties.NullValuePromptShowForEmptyValue")));
            this.ComboBox_Multicast.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // Label_RPI
            // 
            resources.ApplyResources(this.Label_RPI, "Label_RPI");
            this.Label_RPI.Name = "Label_RPI";
            // 
            // Btn_OK
            // 
            resources.ApplyResources(this.Btn_OK, "Btn_OK");
            this.Btn_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Btn_OK.Name = "Btn_OK";
            this.Btn_OK.Click += new System.EventHandler(this.Btn_OK_Click);
            // 
            // Btn_Cancel
            // 
            resources.ApplyResources(this.Btn_Cancel, "Btn_Cancel");
            this.Btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Btn_Cancel.Name = "Btn_Cancel";
            // 
            // PropertyFrm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.Btn_Cancel;
            this.Controls.Add(this.Btn_Cancel);
            this.Controls.Add(this.Btn_OK);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PropertyFrm";
            this.Load += new System.EventHandler(this.PropertyFrm_Load);
            this.Shown += new System.EventHandler(this.PropertyFrm_Shown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.UpDown_RPI)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ComboBox_Trigger.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ComboBox_TimeOut.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ComboBox_Multicast.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private DevExpress.XtraEditors.ComboBoxEdit ComboBox_Trigger;
        private DevExpress.XtraEditors.ComboBoxEdit ComboBox_TimeOut;
        private System.Windows.Forms.Label Label_Trigger;
        private System.Windows.Forms.Label Label_TimeOut;
        private System.Windows.Forms.Label Label_Multicast;
        private DevExpress.XtraEditors.ComboBoxEdit ComboBox_Multicast;
        private System.Windows.Forms.Label Label_RPI;
        private DevExpress.XtraEditors.SimpleButton Btn_OK;
        private DevExpress.XtraEditors.SimpleButton Btn_Cancel;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label Label_Max;
        private System.Windows.Forms.Label Label_Min;
        private System.Windows.Forms.NumericUpDown UpDown_RPI;
    }
}
