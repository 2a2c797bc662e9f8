using System.Windows.Forms;

namespace IPManager
{
    partial class NetworkSettings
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
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.submask = new IPAddressControlLib.IPAddressControl();
            this.gateway = new IPAddressControlLib.IPAddressControl();
            this.priDNS = new IPAddressControlLib.IPAddressControl();
            this.secDNS = new IPAddressControlLib.IPAddressControl();
            this.domainName = new System.Windows.Forms.TextBox();
            this.okBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Text = "Subnet mask";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 45);
            this.label2.Name = "label2";
            this.label2.Text = "Gateway";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 75);
            this.label3.Name = "label3";
            this.label3.Text = "Primary DNS";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 105);
            this.label4.Name = "label4";
            this.label4.Text = "Secondary DNS";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 135);
            this.label5.Name = "label5";
            this.label5.Text = "Domain name";
            // 
            // submask
            // 
            this.submask.Location = new System.Drawing.Point(120, 12);
            this.submask.Name = "submask";
            this.submask.Size = new System.Drawing.Size(141, 20);
            this.submask.TabIndex = 0;
            this.submask.Text = "255.255.255.0";
            // 
            // gateway
            // 
            this.gateway.Location = new System.Drawing.Point(120, 42);
            this.gateway.Name = "gateway";
            this.gateway.Size = new System.Drawing.Size(141, 20);
            this.gateway.TabIndex = 1;
            // 
            // priDNS
            // 
            this.priDNS.Location = new System.Drawing.Point(120, 72);
            this.priDNS.Name = "priDNS";
            this.priDNS.Size = new System.Drawing.Size(141, 20);
            this.priDNS.TabIndex = 2;
            // 
            // secDNS
            // 
            this.secDNS.Location = new System.Drawing.Point(120, 102);
            this.secDNS.Name = "secDNS";
            this.secDNS.Size = new System.Drawing.Size(141, 20);
            this.secDNS.TabIndex = 3;
            // 
            // domainName
            // 
            this.domainName.Location = new System.Drawing.Point(120, 132);
            this.domainName.Name = "domainName";
            this.domainName.Size = new System.Drawing.Size(141, 22);
            this.domainName.TabIndex = 4;
            // 
            // okBtn
            // 
            this.okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okBtn.Location = new System.Drawing.Point(105, 170);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(75, 27);
            this.okBtn.TabIndex = 5;
            this.okBtn.Text = "OK";
            this.okBtn.UseVisualStyleBackColor = true;
            // 
            // cancelBtn
            // 
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBtn.Location = new System.Drawing.Point(186, 170);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(75, 27);
            this.cancelBtn.TabIndex = 6;
            this.cancelBtn.Text = "Cancel";
            this.cancelBtn.UseVisualStyleBackColor = true;
            // 
            // NetworkSettings
            // 
            this.AcceptButton = this.okBtn;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelBtn;
            this.ClientSize = new System.Drawing.Size(276, 210);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.submask);
            this.Controls.Add(this.gateway);
            this.Controls.Add(this.priDNS);
            this.Controls.Add(this.secDNS);
            this.Controls.Add(this.domainName);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.cancelBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NetworkSettings";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Network Settings";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public Label label1;
        public Label label2;
        public Label label3;
        public Label label4;
        public Label label5;
        public IPAddressControlLib.IPAddressControl submask;
        public IPAddressControlLib.IPAddressControl gateway;
        public IPAddressControlLib.IPAddressControl priDNS;
        public IPAddressControlLib.IPAddressControl secDNS;
        public TextBox domainName;
        public Button okBtn;
        public Button cancelBtn;
    }
}
