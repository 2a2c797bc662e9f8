using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.ComponentModel;
using DevExpress.XtraEditors;

namespace EIPBuilder.ParameterBackup
{
    partial class ParamBackupForm : DevExpress.XtraEditors.XtraForm
    {
        #region == Private Field ==

        private System.ComponentModel.IContainer components = null;
        private Infralution.Localization.CultureManager cultureManager1;
        private System.Windows.Forms.ImageList imageList1;
        private DevExpress.XtraSplashScreen.SplashScreenManager splashScreenManager1;
        private System.Windows.Forms.GroupBox groupBox1;
        private DevExpress.XtraEditors.TextEdit tb_RestorePath;
        private System.Windows.Forms.Label label6;
        private DevExpress.XtraEditors.TextEdit textEditStationId;
        private System.Windows.Forms.Label label5;
        private DevExpress.XtraEditors.SimpleButton btn_Compatibility;
        private DevExpress.XtraEditors.SimpleButton btn_OpenFile;
        private DevExpress.XtraEditors.SimpleButton btn_Download;
        private DevExpress.XtraEditors.SimpleButton btn_Upload;
        private DevExpress.XtraEditors.SimpleButton btn_Copy;
        private DevExpress.XtraEditors.ComboBoxEdit cb_Compatibility;
        private System.Windows.Forms.Label label4;
        private DevExpress.XtraEditors.TextEdit tb_Password;
        private System.Windows.Forms.Label label3;
        private DevExpress.XtraEditors.SimpleButton btn_SaveFile;
        private DevExpress.XtraEditors.TextEdit tb_BackUpPath;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private DevExpress.XtraEditors.TextEdit tb_FileName;
        private System.Windows.Forms.Label label7;
        private DevExpress.Utils.ToolTipController toolTipController1;
        #endregion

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

        #region Windows Form Designer generated code

        /// <summary>
        /// 此為設計工具支援所必須的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParamBackupForm));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.cultureManager1 = new Infralution.Localization.CultureManager(this.components);
            this.splashScreenManager1 = new DevExpress.XtraSplashScreen.SplashScreenManager(this, typeof(EIPBuilder.EIP.MyWaitForm), true, true);
            this.tb_FileName = new DevExpress.XtraEditors.TextEdit();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tb_BackUpPath = new DevExpress.XtraEditors.TextEdit();
            this.btn_SaveFile = new DevExpress.XtraEditors.SimpleButton();
            this.label3 = new System.Windows.Forms.Label();
            this.tb_Password = new DevExpress.XtraEditors.TextEdit();
            this.label4 = new System.Windows.Forms.Label();
            this.cb_Compatibility = new DevExpress.XtraEditors.ComboBoxEdit();
            this.btn_Copy = new DevExpress.XtraEditors.SimpleButton();
            this.btn_Upload = new DevExpress.XtraEditors.SimpleButton();
            this.btn_Download = new DevExpress.XtraEditors.SimpleButton();
            this.btn_OpenFile = new DevExpress.XtraEditors.SimpleButton();
            this.btn_Compatibility = new DevExpress.XtraEditors.SimpleButton();
            this.label5 = new System.Windows.Forms.Label();
            this.textEditStationId = new DevExpress.XtraEditors.TextEdit();
            this.label6 = new System.Windows.Forms.Label();
            this.tb_RestorePath = new DevExpress.XtraEditors.TextEdit();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.tb_FileName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_BackUpPath.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_Password.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cb_Compatibility.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditStationId.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_RestorePath.Properties)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "Uploader.ico");
            this.imageList1.Images.SetKeyName(1, "Downloader.ico");
            // 
            // cultureManager1
            // 
            this.cultureManager1.ManagedControl = this;
            // 
            // splashScreenManager1
            // 
            this.splashScreenManager1.ClosingDelay = 500;
            // 
            // tb_FileName
            // 
            resources.ApplyResources(this.tb_FileName, "tb_FileName");
            this.tb_FileName.Name = "tb_FileName";
            this.tb_FileName.Properties.AccessibleDescription = resources.GetString("tb_FileName.Properties.AccessibleDescription");
            this.tb_FileName.Properties.AccessibleName = resources.GetString("tb_FileName.Properties.AccessibleName");
            this.tb_FileName.Properties.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("tb_FileName.Properties.Appearance.BackColor")));
            this.tb_FileName.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("tb_FileName.Properties.Appearance.FontSizeDelta")));
            this.tb_FileName.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("tb_FileName.Properties.Appearance.FontStyleDelta")));
            this.tb_FileName.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("tb_FileName.Properties.Appearance.GradientMode")));
            this.tb_FileName.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("tb_FileName.Properties.Appearance.Image")));
            this.tb_FileName.Properties.Appearance.Options.UseBackColor = true;
            this.tb_FileName.Properties.AutoHeight = ((bool)(resources.GetObject("tb_FileName.Properties.AutoHeight")));
            this.tb_FileName.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("tb_FileName.Properties.Mask.AutoComplete")));
            this.tb_FileName.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("tb_FileName.Properties.Mask.BeepOnError")));
            this.tb_FileName.Properties.Mask.EditMask = resources.GetString("tb_FileName.Properties.Mask.EditMask");
            this.tb_FileName.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("tb_FileName.Properties.Mask.IgnoreMaskBlank")));
            this.tb_FileName.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("tb_FileName.Properties.Mask.MaskType")));
            this.tb_FileName.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("tb_FileName.Properties.Mask.PlaceHolder")));
            this.tb_FileName.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("tb_FileName.Properties.Mask.SaveLiteral")));
            this.tb_FileName.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("tb_FileName.Properties.Mask.ShowPlaceHolders")));
            this.tb_FileName.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("tb_FileName.Properties.Mask.UseMaskAsDisplayFormat")));
            this.tb_FileName.Properties.NullValuePrompt = resources.GetString("tb_FileName.Properties.NullValuePrompt");
            this.tb_FileName.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("tb_FileName.Properties.NullValuePromptShowForEmptyValue")));
            this.tb_FileName.Properties.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.toolTipController1.SetAllowHtmlText(this.label1, ((DevExpress.Utils.DefaultBoolean)(resources.GetObject("label1.AllowHtmlText"))));
            this.label1.Name = "label1";
            this.toolTipController1.SetTitle(this.label1, resources.GetString("label1.Title"));
            this.toolTipController1.SetToolTip(this.label1, resources.GetString("label1.ToolTip"));
            this.toolTipController1.SetToolTipIconType(this.label1, ((DevExpress.Utils.ToolTipIconType)(resources.GetObject("label1.ToolTipIconType"))));
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.toolTipController1.SetAllowHtmlText(this.label2, ((DevExpress.Utils.DefaultBoolean)(resources.GetObject("label2.AllowHtmlText"))));
            this.label2.Name = "label2";
            this.toolTipController1.SetTitle(this.label2, resources.GetString("label2.Title"));
            this.toolTipController1.SetToolTip(this.label2, resources.GetString("label2.ToolTip"));
            this.toolTipController1.SetToolTipIconType(this.label2, ((DevExpress.Utils.ToolTipIconType)(resources.GetObject("label2.ToolTipIconType"))));
            // 
            // tb_BackUpPath
            // 
            resources.ApplyResources(this.tb_BackUpPath, "tb_BackUpPath");
            this.tb_BackUpPath.Name = "tb_BackUpPath";
            this.tb_BackUpPath.Properties.AccessibleDescription = resources.GetString("tb_BackUpPath.Properties.AccessibleDescription");
            this.tb_BackUpPath.Properties.AccessibleName = resources.GetString("tb_BackUpPath.Properties.AccessibleName");
            this.tb_BackUpPath.Properties.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("tb_BackUpPath.Properties.Appearance.BackColor")));
            this.tb_BackUpPath.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("tb_BackUpPath.Properties.Appearance.FontSizeDelta")));
            this.tb_BackUpPath.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("tb_BackUpPath.Properties.Appearance.FontStyleDelta")));
            this.tb_BackUpPath.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("tb_BackUpPath.Properties.Appearance.GradientMode")));
            this.tb_BackUpPath.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("tb_BackUpPath.Properties.Appearance.Image")));
            this.tb_BackUpPath.Properties.Appearance.Options.UseBackColor = true;
            this.tb_BackUpPath.Properties.AutoHeight = ((bool)(resources.GetObject("tb_BackUpPath.Properties.AutoHeight")));
            this.tb_BackUpPath.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("tb_BackUpPath.Properties.Mask.AutoComplete")));
            this.tb_BackUpPath.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("tb_BackUpPath.Properties.Mask.BeepOnError")));
            this.tb_BackUpPath.Properties.Mask.EditMask = resources.GetString("tb_BackUpPath.Properties.Mask.EditMask");
            this.tb_BackUpPath.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("tb_BackUpPath.Properties.Mask.IgnoreMaskBlank")));
            this.tb_BackUpPath.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("tb_BackUpPath.Properties.Mask.MaskType")));
            this.tb_BackUpPath.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("tb_BackUpPath.Properties.Mask.PlaceHolder")));
            this.tb_BackUpPath.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("tb_BackUpPath.Properties.Mask.SaveLiteral")));
            this.tb_BackUpPath.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("tb_BackUpPath.Properties.Mask.ShowPlaceHolders")));
            this.tb_BackUpPath.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("tb_BackUpPath.Properties.Mask.UseMaskAsDisplayFormat")));
            this.tb_BackUpPath.Properties.NullValuePrompt = resources.GetString("tb_BackUpPath.Properties.NullValuePrompt");
            this.tb_BackUpPath.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("tb_BackUpPath.Properties.NullValuePromptShowForEmptyValue")));
            this.tb_BackUpPath.Properties.ReadOnly = true;
            // 
            // btn_SaveFile
            // 
            resources.ApplyResources(this.btn_SaveFile, "btn_SaveFile");
            this.btn_SaveFile.Name = "btn_SaveFile";
            this.btn_SaveFile.Click += new System.EventHandler(this.btn_SaveFile_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.toolTipController1.SetAllowHtmlText(this.label3, ((DevExpress.Utils.DefaultBoolean)(resources.GetObject("label3.AllowHtmlText"))));
            this.label3.Name = "label3";
            this.toolTipController1.SetTitle(this.label3, resources.GetString("label3.Title"));
            this.toolTipController1.SetToolTip(this.label3, resources.GetString("label3.ToolTip"));
            this.toolTipController1.SetToolTipIconType(this.label3, ((DevExpress.Utils.ToolTipIconType)(resources.GetObject("label3.ToolTipIconType"))));
            // 
            // tb_Password
            // 
            resources.ApplyResources(this.tb_Password, "tb_Password");
            this.tb_Password.Name = "tb_Password";
            this.tb_Password.Properties.AccessibleDescription = resources.GetString("tb_Password.Properties.AccessibleDescription");
            this.tb_Password.Properties.AccessibleName = resources.GetString("tb_Password.Properties.AccessibleName");
            this.tb_Password.Properties.AutoHeight = ((bool)(resources.GetObject("tb_Password.Properties.AutoHeight")));
            this.tb_Password.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("tb_Password.Properties.Mask.AutoComplete")));
            this.tb_Password.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("tb_Password.Properties.Mask.BeepOnError")));
            this.tb_Password.Properties.Mask.EditMask = resources.GetString("tb_Password.Properties.Mask.EditMask");
            this.tb_Password.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("tb_Password.Properties.Mask.IgnoreMaskBlank")));
            this.tb_Password.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("tb_Password.Properties.Mask.MaskType")));
            this.tb_Password.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("tb_Password.Properties.Mask.PlaceHolder")));
            this.tb_Password.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("tb_Password.Properties.Mask.SaveLiteral")));
            this.tb_Password.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("tb_Password.Properties.Mask.ShowPlaceHolders")));
            this.tb_Password.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("tb_Password.Properties.Mask.UseMaskAsDisplayFormat")));
            this.tb_Password.Properties.NullValuePrompt = resources.GetString("tb_Password.Properties.NullValuePrompt");
            this.tb_Password.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("tb_Password.Properties.NullValuePromptShowForEmptyValue")));
            this.tb_Password.Properties.PasswordChar = '*';
            this.tb_Password.Enter += new System.EventHandler(this.tb_Password_Enter);
            this.tb_Password.Leave += new System.EventHandler(this.tb_Password_Leave);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.toolTipController1.SetAllowHtmlText(this.label4, ((DevExpress.Utils.DefaultBoolean)(resources.GetObject("label4.AllowHtmlText"))));
            this.label4.Name = "label4";
            this.toolTipController1.SetTitle(this.label4, resources.GetString("label4.Title"));
            this.toolTipController1.SetToolTip(this.label4, resources.GetString("label4.ToolTip"));
            this.toolTipController1.SetToolTipIconType(this.label4, ((DevExpress.Utils.ToolTipIconType)(resources.GetObject("label4.ToolTipIconType"))));
            // 
            // cb_Compatibility
            // 
            resources.ApplyResources(this.cb_Compatibility, "cb_Compatibility");
            this.cb_Compatibility.Name = "cb_Compatibility";
            this.cb_Compatibility.Properties.AccessibleDescription = resources.GetString("cb_Compatibility.Properties.AccessibleDescription");
            this.cb_Compatibility.Properties.AccessibleName = resources.GetString("cb_Compatibility.Properties.AccessibleName");
            this.cb_Compatibility.Properties.AutoHeight = ((bool)(resources.GetObject("cb_Compatibility.Properties.AutoHeight")));
            this.cb_Compatibility.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cb_Compatibility.Properties.Buttons"))))});
            this.cb_Compatibility.Properties.DropDownRows = 3;
            this.cb_Compatibility.Properties.Items.AddRange(new object[] {
            resources.GetString("cb_Compatibility.Properties.Items"),
            resources.GetString("cb_Compatibility.Properties.Items1"),
            resources.GetString("cb_Compatibility.Properties.Items2")});
            this.cb_Compatibility.Properties.NullValuePrompt = resources.GetString("cb_Compatibility.Properties.NullValuePrompt");
            this.cb_Compatibility.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("cb_Compatibility.Properties.NullValuePromptShowForEmptyValue")));
            this.cb_Compatibility.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.cb_Compatibility.SelectedIndexChanged += new System.EventHandler(this.cb_Compatibility_SelectedIndexChanged);
            // 
            // btn_Copy
            // 
            resources.ApplyResources(this.btn_Copy, "btn_Copy");
            this.btn_Copy.Name = "btn_Copy";
            this.btn_Copy.Click += new System.EventHandler(this.btn_Copy_Click);
            // 
            // btn_Upload
            // 
            resources.ApplyResources(this.btn_Upload, "btn_Upload");
            this.btn_Upload.Cursor = System.Windows.Forms.Cursors.Default;
            this.btn_Upload.ImageIndex = 0;
            this.btn_Upload.ImageList = this.imageList1;
            this.btn_Upload.Name = "btn_Upload";
            this.btn_Upload.Click += new System.EventHandler(this.btn_Upload_Click);
            // 
            // btn_Download
            // 
            resources.ApplyResources(this.btn_Download, "btn_Download");
            this.btn_Download.ImageIndex = 1;
            this.btn_Download.ImageList = this.imageList1;
            this.btn_Download.Name = "btn_Download";
            this.btn_Download.Click += new System.EventHandler(this.btn_Download_Click);
            // 
            // btn_OpenFile
            // 
            resources.ApplyResources(this.btn_OpenFile, "btn_OpenFile");
            this.btn_OpenFile.Name = "btn_OpenFile";
            this.btn_OpenFile.Click += new System.EventHandler(this.btn_OpenFile_Click);
            // 
            // btn_Compatibility
            // 
            resources.ApplyResources(this.btn_Compatibility, "btn_Compatibility");
            this.btn_Compatibility.Name = "btn_Compatibility";
            this.btn_Compatibility.Click += new System.EventHandler(this.btn_Compatibility_Click);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.toolTipController1.SetAllowHtmlText(this.label5, ((DevExpress.Utils.DefaultBoolean)(resources.GetObject("label5.AllowHtmlText"))));
            this.label5.Name = "label5";
            this.toolTipController1.SetTitle(this.label5, resources.GetString("label5.Title"));
            this.toolTipController1.SetToolTip(this.label5, resources.GetString("label5.ToolTip"));
            this.toolTipController1.SetToolTipIconType(this.label5, ((DevExpress.Utils.ToolTipIconType)(resources.GetObject("label5.ToolTipIconType"))));
            // 
            // textEditStationId
            // 
            resources.ApplyResources(this.textEditStationId, "textEditStationId");
            this.textEditStationId.Name = "textEditStationId";
            this.textEditStationId.Properties.AccessibleDescription = resources.GetString("textEditStationId.Properties.AccessibleDescription");
            this.textEditStationId.Properties.AccessibleName = resources.GetString("textEditStationId.Properties.AccessibleName");
            this.textEditStationId.Properties.AutoHeight = ((bool)(resources.GetObject("textEditStationId.Properties.AutoHeight")));
            this.textEditStationId.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("textEditStationId.Properties.Mask.AutoComplete")));
            this.textEditStationId.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("textEditStationId.Properties.Mask.BeepOnError")));
            this.textEditStationId.Properties.Mask.EditMask = resources.GetString("textEditStationId.Properties.Mask.EditMask");
            this.textEditStationId.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("textEditStationId.Properties.Mask.IgnoreMaskBlank")));
            this.textEditStationId.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("textEditStationId.Properties.Mask.MaskType")));
            this.textEditStationId.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("textEditStationId.Properties.Mask.PlaceHolder")));
            this.textEditStationId.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("textEditStationId.Properties.Mask.SaveLiteral")));
            this.textEditStationId.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("textEditStationId.Properties.Mask.ShowPlaceHolders")));
            this.textEditStationId.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("textEditStationId.Properties.Mask.UseMaskAsDisplayFormat")));
            this.textEditStationId.Properties.NullValuePrompt = resources.GetString("textEditStationId.Properties.NullValuePrompt");
            this.textEditStationId.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("textEditStationId.Properties.NullValuePromptShowForEmptyValue")));
            this.textEditStationId.EditValueChanged += new System.EventHandler(this.textEditStationId_EditValueChanged);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.toolTipController1.SetAllowHtmlText(this.label6, ((DevExpress.Utils.DefaultBoolean)(resources.GetObject("label6.AllowHtmlText"))));
            this.label6.Name = "label6";
            this.toolTipController1.SetTitle(this.label6, resources.GetString("label6.Title"));
            this.toolTipController1.SetToolTip(this.label6, resources.GetString("label6.ToolTip"));
            this.toolTipController1.SetToolTipIconType(this.label6, ((DevExpress.Utils.ToolTipIconType)(resources.GetObject("label6.ToolTipIconType"))));
            // 
            // tb_RestorePath
            // 
            resources.ApplyResources(this.tb_RestorePath, "tb_RestorePath");
            this.tb_RestorePath.Name = "tb_RestorePath";
            this.tb_RestorePath.Properties.AccessibleDescription = resources.GetString("tb_RestorePath.Properties.AccessibleDescription");
            this.tb_RestorePath.Properties.AccessibleName = resources.GetString("tb_RestorePath.Properties.AccessibleName");
            this.tb_RestorePath.Properties.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("tb_RestorePath.Properties.Appearance.BackColor")));
            this.tb_RestorePath.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("tb_RestorePath.Properties.Appearance.FontSizeDelta")));
            this.tb_RestorePath.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("tb_RestorePath.Properties.Appearance.FontStyleDelta")));
            this.tb_RestorePath.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("tb_RestorePath.Properties.Appearance.GradientMode")));
            this.tb_RestorePath.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("tb_RestorePath.Properties.Appearance.Image")));
            this.tb_RestorePath.Properties.Appearance.Options.UseBackColor = true;
            this.tb_RestorePath.Properties.AutoHeight = ((bool)(resources.GetObject("tb_RestorePath.Properties.AutoHeight")));
            this.tb_RestorePath.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("tb_RestorePath.Properties.Mask.AutoComplete")));
            this.tb_RestorePath.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("tb_RestorePath.Properties.Mask.BeepOnError")));
            this.tb_RestorePath.Properties.Mask.EditMask = resources.GetString("tb_RestorePath.Properties.Mask.EditMask");
            this.tb_RestorePath.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("tb_RestorePath.Properties.Mask.IgnoreMaskBlank")));
            this.tb_RestorePath.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("tb_RestorePath.Properties.Mask.MaskType")));
            this.tb_RestorePath.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("tb_RestorePath.Properties.Mask.PlaceHolder")));
            this.tb_RestorePath.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("tb_RestorePath.Properties.Mask.SaveLiteral")));
            this.tb_RestorePath.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("tb_RestorePath.Properties.Mask.ShowPlaceHolders")));
            this.tb_RestorePath.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("tb_RestorePath.Properties.Mask.UseMaskAsDisplayFormat")));
            this.tb_RestorePath.Properties.NullValuePrompt = resources.GetString("tb_RestorePath.Properties.NullValuePrompt");
            this.tb_RestorePath.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("tb_RestorePath.Properties.NullValuePromptShowForEmptyValue")));
            this.tb_RestorePath.Properties.ReadOnly = true;
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.toolTipController1.SetAllowHtmlText(this.groupBox1, ((DevExpress.Utils.DefaultBoolean)(resources.GetObject("groupBox1.AllowHtmlText"))));
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.tb_RestorePath);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.textEditStationId);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.btn_Compatibility);
            this.groupBox1.Controls.Add(this.btn_OpenFile);
            this.groupBox1.Controls.Add(this.btn_Download);
            this.groupBox1.Controls.Add(this.btn_Upload);
            this.groupBox1.Controls.Add(this.btn_Copy);
            this.groupBox1.Controls.Add(this.cb_Compatibility);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.tb_Password);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.btn_SaveFile);
            this.groupBox1.Controls.Add(this.tb_BackUpPath);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.tb_FileName);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            this.toolTipController1.SetTitle(this.groupBox1, resources.GetString("groupBox1.Title"));
            this.toolTipController1.SetToolTip(this.groupBox1, resources.GetString("groupBox1.ToolTip"));
            this.toolTipController1.SetToolTipIconType(this.groupBox1, ((DevExpress.Utils.ToolTipIconType)(resources.GetObject("groupBox1.ToolTipIconType"))));
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.toolTipController1.SetAllowHtmlText(this.label7, ((DevExpress.Utils.DefaultBoolean)(resources.GetObject("label7.AllowHtmlText"))));
            this.label7.Name = "label7";
            this.toolTipController1.SetTitle(this.label7, resources.GetString("label7.Title"));
            this.toolTipController1.SetToolTip(this.label7, resources.GetString("label7.ToolTip"));
            this.toolTipController1.SetToolTipIconType(this.label7, ((DevExpress.Utils.ToolTipIconType)(resources.GetObject("label7.ToolTipIconType"))));
            // 
            // ParamBackupForm
            // 
            resources.ApplyResources(this, "$this");
            this.toolTipController1.SetAllowHtmlText(this, ((DevExpress.Utils.DefaultBoolean)(resources.GetObject("$this.AllowHtmlText"))));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ParamBackupForm";
            this.toolTipController1.SetTitle(this, resources.GetString("$this.Title"));
            this.toolTipController1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.toolTipController1.SetToolTipIconType(this, ((DevExpress.Utils.ToolTipIconType)(resources.GetObject("$this.ToolTipIconType"))));
            this.Load += new System.EventHandler(this.ParamBackupForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.tb_FileName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_BackUpPath.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_Password.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cb_Compatibility.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditStationId.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tb_RestorePath.Properties)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
