#region using directives

using System;
using System.ComponentModel;
using System.Windows.Forms;

using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Interface.DescriptionFile;

#endregion using directires

namespace Obledex.PLC.Tools.LCWizard.View.MainUI.CalibrationProcess
{
    internal sealed partial class UserControl_Calibration_Setup
    {
        #region Fields

        private IContainer components = null;
        private TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private TableLayoutPanel tableLayoutPanel4;
        private DevExpress.XtraEditors.SimpleButton simpleButtonStartCalibration;
        private TableLayoutPanel tableLayoutPanel5;
        private ParameterSetting.UserControl_GeneralSetting userControl_GeneralSetting;

        #endregion Fields

        #region Method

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_Calibration_Setup));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.simpleButtonStartCalibration = new DevExpress.XtraEditors.SimpleButton();
            this.userControl_GeneralSetting = new Obledex.PLC.Tools.LCWizard.View.MainUI.ParameterSetting.UserControl_GeneralSetting();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.groupControl1, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.tableLayoutPanel4);
            resources.ApplyResources(this.groupControl1, "groupControl1");
            this.groupControl1.GroupStyle = DevExpress.Utils.GroupStyle.Light;
            this.groupControl1.Name = "groupControl1";
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.tableLayoutPanel5, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.userControl_GeneralSetting, 0, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // tableLayoutPanel5
            // 
            resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
            this.tableLayoutPanel5.Controls.Add(this.simpleButtonStartCalibration, 0, 1);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            // 
            // simpleButtonStartCalibration
            // 
            resources.ApplyResources(this.simpleButtonStartCalibration, "simpleButtonStartCalibration");
            this.simpleButtonStartCalibration.Name = "simpleButtonStartCalibration";
            this.simpleButtonStartCalibration.Click += new System.EventHandler(this.SimpleButtonStartCalibration_Click);
            // 
            // userControl_GeneralSetting
            // 
            this.userControl_GeneralSetting.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.userControl_GeneralSetting, "userControl_GeneralSetting");
            this.userControl_GeneralSetting.Name = "userControl_GeneralSetting";
            // 
            // UserControl_Calibration_Setup
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "UserControl_Calibration_Setup";
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion Method
    }
}
