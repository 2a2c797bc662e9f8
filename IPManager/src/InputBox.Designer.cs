using System;
using System.Windows.Forms;
using System.Net.Sockets;
using IPManager.Language;

namespace IPManager
{
    partial class InputBox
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
            this.macEdit = new System.Windows.Forms.TextBox();
            this.okBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.portEdit = new System.Windows.Forms.TextBox();
            this.cultureManager1 = new Infralution.Localization.CultureManager();
            this.ipEdit = new IPAddressControlLib.IPAddressControl();
            this.SuspendLayout();
            // 
            // macEdit
            // 
            this.macEdit.Location = new System.Drawing.Point(102, 55);
            this.macEdit.Name = "macEdit";
            this.macEdit.Size = new System.Drawing.Size(137, 22);
            this.macEdit.TabIndex = 6;
            // 
            // okBtn
            // 
            this.okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okBtn.Location = new System.Drawing.Point(278, 14);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(53, 54);
            this.okBtn.TabIndex = 13;
            this.okBtn.Text = "OK";
            this.okBtn.UseVisualStyleBackColor = true;
            this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
            // 
            // cancelBtn
            // 
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBtn.Location = new System.Drawing.Point(278, 74);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(53, 54);
            this.cancelBtn.TabIndex = 14;
            this.cancelBtn.Text = "Cancel";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 56);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(93, 19);
            this.label2.TabIndex = 15;
            this.label2.Text = "MAC address";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(26, 130);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(42, 19);
            this.label3.TabIndex = 16;
            this.label3.Text = "Port :";
            // 
            // portEdit
            // 
            this.portEdit.Location = new System.Drawing.Point(102, 129);
            this.portEdit.MaxLength = 2;
            this.portEdit.Name = "portEdit";
            this.portEdit.Size = new System.Drawing.Size(137, 22);
            this.portEdit.TabIndex = 17;
            this.portEdit.Text = "44818";
            // 
            // cultureManager1
            // 
            this.cultureManager1.ManagedControl = this;
            this.cultureManager1.UICultureChanged += new Infralution.Localization.CultureManager.CultureChangedHandler(this.cultureManager1_UICultureChanged);
            // 
            // ipEdit
            // 
            this.ipEdit.AllowInternalTab = false;
            this.ipEdit.AutoHeight = true;
            this.ipEdit.BackColor = System.Drawing.SystemColors.Window;
            this.ipEdit.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ipEdit.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.ipEdit.Location = new System.Drawing.Point(100, 92);
            this.ipEdit.MinimumSize = new System.Drawing.Size(87, 20);
            this.ipEdit.Name = "ipEdit";
            this.ipEdit.ReadOnly = false;
            this.ipEdit.Size = new System.Drawing.Size(141, 20);
            this.ipEdit.TabIndex = 18;
            this.ipEdit.Text = "192.168.0.1";
            // 
            // InputBox
            // 
            this.AcceptButton = this.okBtn;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelBtn;
            this.ClientSize = new System.Drawing.Size(344, 164);
            this.Controls.Add(this.ipEdit);
            this.Controls.Add(this.portEdit);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.macEdit);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(360, 200);
            this.Name = "InputBox";
            this.ShowInTaskbar = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Shown += new System.EventHandler(this.InputBox_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public Button okBtn;
        public Button cancelBtn;
        public Label label2;
        public Label label3;
        public TextBox macEdit;
        public TextBox portEdit;
        private Infralution.Localization.CultureManager cultureManager1;
        public IPAddressControlLib.IPAddressControl ipEdit;
    }
}
