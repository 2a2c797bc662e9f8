namespace EIPBuilder.EIP
{
    partial class UploadAddConnectionDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UploadAddConnectionDialog));
            this.Btn_Cancel = new DevExpress.XtraEditors.SimpleButton();
            this.Btn_OK = new DevExpress.XtraEditors.SimpleButton();
            this.CheckedListBox_Lines = new System.Windows.Forms.CheckedListBox();
            this.Label_Discription = new System.Windows.Forms.Label();
            this.cultureManager1 = new Infralution.Localization.CultureManager();
            this.SuspendLayout();
            // 
            // Btn_Cancel
            // 
            this.Btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.Btn_Cancel, "Btn_Cancel");
            this.Btn_Cancel.Name = "Btn_Cancel";
            this.Btn_Cancel.Click += new System.EventHandler(this.Btn_Cancel_Click);
            // 
            // Btn_OK
            // 
            resources.ApplyResources(this.Btn_OK, "Btn_OK");
            this.Btn_OK.Name = "Btn_OK";
            this.Btn_OK.Click += new System.EventHandler(this.Btn_OK_Click);
            // 
            // CheckedListBox_Lines
            // 
            this.CheckedListBox_Lines.CheckOnClick = true;
            this.CheckedListBox_Lines.FormattingEnabled = true;
            resources.ApplyResources(this.CheckedListBox_Lines, "CheckedListBox_Lines");
            this.CheckedListBox_Lines.Name = "CheckedListBox_Lines";
            this.CheckedListBox_Lines.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.CheckedListBox_ItemCheck);
            // 
            // Label_Discription
            // 
            resources.ApplyResources(this.Label_Discription, "Label_Discription");
            this.Label_Discription.Name = "Label_Discription";
            // 
            // cultureManager1
            // 
            this.cultureManager1.ManagedControl = this;
            this.cultureManager1.UICultureChanged += new Infralution.Localization.CultureManager.CultureChangedHandler(this.cultureManager1_UICultureChanged);
            // 
            // UploadAddConnectionDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.Btn_Cancel;
            this.Controls.Add(this.Label_Discription);
            this.Controls.Add(this.CheckedListBox_Lines);
            this.Controls.Add(this.Btn_OK);
            this.Controls.Add(this.Btn_Cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UploadAddConnectionDialog";
            this.Shown += new System.EventHandler(this.UploadAddConnectionDialog_Shown);
            this.ResumeLayout(false);
        }

        private DevExpress.XtraEditors.SimpleButton Btn_Cancel;
        private DevExpress.XtraEditors.SimpleButton Btn_OK;
        private System.Windows.Forms.CheckedListBox CheckedListBox_Lines;
        private System.Windows.Forms.Label Label_Discription;
        private Infralution.Localization.CultureManager cultureManager1;
    }
}
