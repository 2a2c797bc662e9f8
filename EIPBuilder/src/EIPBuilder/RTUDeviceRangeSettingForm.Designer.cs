namespace EIPBuilder
{
    partial class RTUDeviceRangeSettingForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RTUDeviceRangeSettingForm));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textEditTypeD = new DevExpress.XtraEditors.TextEdit();
            this.label3 = new System.Windows.Forms.Label();
            this.textEditTypeX = new DevExpress.XtraEditors.TextEdit();
            this.label4 = new System.Windows.Forms.Label();
            this.textEditTypeY = new DevExpress.XtraEditors.TextEdit();
            this.simpleButtonOk = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonCancel = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.textEditTypeD.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditTypeX.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditTypeY.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // textEditTypeD
            // 
            resources.ApplyResources(this.textEditTypeD, "textEditTypeD");
            this.textEditTypeD.Name = "textEditTypeD";
            this.textEditTypeD.Properties.AutoHeight = ((bool)(resources.GetObject("textEditTypeD.Properties.AutoHeight")));
            this.textEditTypeD.Properties.Mask.EditMask = resources.GetString("textEditTypeD.Properties.Mask.EditMask");
            this.textEditTypeD.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("textEditTypeD.Properties.Mask.IgnoreMaskBlank")));
            this.textEditTypeD.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("textEditTypeD.Properties.Mask.MaskType")));
            this.textEditTypeD.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("textEditTypeD.Properties.Mask.SaveLiteral")));
            this.textEditTypeD.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("textEditTypeD.Properties.Mask.ShowPlaceHolders")));
            this.textEditTypeD.Properties.NullValuePrompt = resources.GetString("textEditTypeD.Properties.NullValuePrompt");
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // textEditTypeX
            // 
            resources.ApplyResources(this.textEditTypeX, "textEditTypeX");
            this.textEditTypeX.Name = "textEditTypeX";
            this.textEditTypeX.Properties.AutoHeight = ((bool)(resources.GetObject("textEditTypeX.Properties.AutoHeight")));
            this.textEditTypeX.Properties.Mask.EditMask = resources.GetString("textEditTypeX.Properties.Mask.EditMask");
            this.textEditTypeX.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("textEditTypeX.Properties.Mask.IgnoreMaskBlank")));
            this.textEditTypeX.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("textEditTypeX.Properties.Mask.MaskType")));
            this.textEditTypeX.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("textEditTypeX.Properties.Mask.SaveLiteral")));
            this.textEditTypeX.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("textEditTypeX.Properties.Mask.ShowPlaceHolders")));
            this.textEditTypeX.Properties.NullValuePrompt = resources.GetString("textEditTypeX.Properties.NullValuePrompt");
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // textEditTypeY
            // 
            resources.ApplyResources(this.textEditTypeY, "textEditTypeY");
            this.textEditTypeY.Name = "textEditTypeY";
            this.textEditTypeY.Properties.AutoHeight = ((bool)(resources.GetObject("textEditTypeY.Properties.AutoHeight")));
            this.textEditTypeY.Properties.Mask.EditMask = resources.GetString("textEditTypeY.Properties.Mask.EditMask");
            this.textEditTypeY.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("textEditTypeY.Properties.Mask.IgnoreMaskBlank")));
            this.textEditTypeY.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("textEditTypeY.Properties.Mask.MaskType")));
            this.textEditTypeY.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("textEditTypeY.Properties.Mask.SaveLiteral")));
            this.textEditTypeY.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("textEditTypeY.Properties.Mask.ShowPlaceHolders")));
            this.textEditTypeY.Properties.NullValuePrompt = resources.GetString("textEditTypeY.Properties.NullValuePrompt");
            // 
            // simpleButtonOk
            // 
            this.simpleButtonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.simpleButtonOk, "simpleButtonOk");
            this.simpleButtonOk.Name = "simpleButtonOk";
            // 
            // simpleButtonCancel
            // 
            this.simpleButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.simpleButtonCancel, "simpleButtonCancel");
            this.simpleButtonCancel.Name = "simpleButtonCancel";
            this.simpleButtonCancel.Click += new System.EventHandler(this.simpleButtonCancel_Click);
            // 
            // RTUDeviceRangeSettingForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.simpleButtonCancel);
            this.Controls.Add(this.simpleButtonOk);
            this.Controls.Add(this.textEditTypeY);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.textEditTypeX);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textEditTypeD);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "RTUDeviceRangeSettingForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RTUDeviceRangeSettingForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.textEditTypeD.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditTypeX.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditTypeY.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private DevExpress.XtraEditors.TextEdit textEditTypeD;
        private System.Windows.Forms.Label label3;
        private DevExpress.XtraEditors.TextEdit textEditTypeX;
        private System.Windows.Forms.Label label4;
        private DevExpress.XtraEditors.TextEdit textEditTypeY;
        private DevExpress.XtraEditors.SimpleButton simpleButtonOk;
        private DevExpress.XtraEditors.SimpleButton simpleButtonCancel;
    }
}
