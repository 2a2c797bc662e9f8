namespace EDS_Builder
{
    partial class ParaSettingForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParaSettingForm));
            this.groupBox_Para = new DevExpress.XtraEditors.GroupControl();
            this.label1 = new System.Windows.Forms.Label();
            this.textEdit_Index = new DevExpress.XtraEditors.TextEdit();
            this.label_ParamIndex = new System.Windows.Forms.Label();
            this.textEdit_Param = new DevExpress.XtraEditors.TextEdit();
            this.label_Para = new System.Windows.Forms.Label();
            this.lbl_ParaName = new System.Windows.Forms.Label();
            this.textEdit_ParaName = new DevExpress.XtraEditors.TextEdit();
            this.groupBox_LinkPath = new DevExpress.XtraEditors.GroupControl();
            this.textEdit_LinkSize = new DevExpress.XtraEditors.TextEdit();
            this.label_Size = new System.Windows.Forms.Label();
            this.textEdit_LinkPath = new DevExpress.XtraEditors.TextEdit();
            this.label_Path = new System.Windows.Forms.Label();
            this.groupBox_Descriptor = new DevExpress.XtraEditors.GroupControl();
            this.cbBox_Descriptor = new DevExpress.XtraEditors.CheckedListBoxControl();
            this.groupBox_DataTypeSize = new DevExpress.XtraEditors.GroupControl();
            this.textEdit_DataSize = new DevExpress.XtraEditors.TextEdit();
            this.label_DataSize = new System.Windows.Forms.Label();
            this.comboBox_DataType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.label_DataType = new System.Windows.Forms.Label();
            this.groupBox_Value = new DevExpress.XtraEditors.GroupControl();
            this.textEdit_ValueDefault = new DevExpress.XtraEditors.TextEdit();
            this.label_ValueDefault = new System.Windows.Forms.Label();
            this.textEdit_ValueMin = new DevExpress.XtraEditors.TextEdit();
            this.textEdit_ValueMax = new DevExpress.XtraEditors.TextEdit();
            this.label_ValueMax = new System.Windows.Forms.Label();
            this.label_ValueMin = new System.Windows.Forms.Label();
            this.groupBox_Scaling = new DevExpress.XtraEditors.GroupControl();
            this.textEdit_ScalingOffset = new DevExpress.XtraEditors.TextEdit();
            this.textEdit_ScalingBase = new DevExpress.XtraEditors.TextEdit();
            this.label_ScalingOffset = new System.Windows.Forms.Label();
            this.label_ScalingBase = new System.Windows.Forms.Label();
            this.textEdit_ScalingMulti = new DevExpress.XtraEditors.TextEdit();
            this.textEdit_ScalingDivisor = new DevExpress.XtraEditors.TextEdit();
            this.label_ScalingDivisor = new System.Windows.Forms.Label();
            this.label_ScalingMulti = new System.Windows.Forms.Label();
            this.groupBox_Link = new DevExpress.XtraEditors.GroupControl();
            this.textEdit_LinkOffset = new DevExpress.XtraEditors.TextEdit();
            this.label_LinksOffset = new System.Windows.Forms.Label();
            this.textEdit_LinkBase = new DevExpress.XtraEditors.TextEdit();
            this.label_LinkBase = new System.Windows.Forms.Label();
            this.textEdit_LinkMulti = new DevExpress.XtraEditors.TextEdit();
            this.textEdit_LinkDivisor = new DevExpress.XtraEditors.TextEdit();
            this.label_LinksDic = new System.Windows.Forms.Label();
            this.label_LinksMult = new System.Windows.Forms.Label();
            this.groupBox_UnitsHelp = new DevExpress.XtraEditors.GroupControl();
            this.textEdit_Help = new DevExpress.XtraEditors.TextEdit();
            this.label_Help = new System.Windows.Forms.Label();
            this.textEdit_Units = new DevExpress.XtraEditors.TextEdit();
            this.label_Units = new System.Windows.Forms.Label();
            this.btn_Ok = new DevExpress.XtraEditors.SimpleButton();
            this.btn_Cancel = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox_Decimal = new DevExpress.XtraEditors.GroupControl();
            this.textEdit_DecimalPlaces = new DevExpress.XtraEditors.TextEdit();
            this.label_Decimal = new System.Windows.Forms.Label();
            this.cultureManager1 = new Infralution.Localization.CultureManager(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.groupBox_Para)).BeginInit();
            this.groupBox_Para.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_Index.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_Param.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_ParaName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox_LinkPath)).BeginInit();
            this.groupBox_LinkPath.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_LinkSize.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_LinkPath.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox_Descriptor)).BeginInit();
            this.groupBox_Descriptor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbBox_Descriptor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox_DataTypeSize)).BeginInit();
            this.groupBox_DataTypeSize.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_DataSize.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBox_DataType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox_Value)).BeginInit();
            this.groupBox_Value.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_ValueDefault.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_ValueMin.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_ValueMax.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox_Scaling)).BeginInit();
            this.groupBox_Scaling.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_ScalingOffset.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_ScalingBase.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_ScalingMulti.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_ScalingDivisor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox_Link)).BeginInit();
            this.groupBox_Link.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_LinkOffset.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_LinkBase.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_LinkMulti.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_LinkDivisor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox_UnitsHelp)).BeginInit();
            this.groupBox_UnitsHelp.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_Help.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_Units.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox_Decimal)).BeginInit();
            this.groupBox_Decimal.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_DecimalPlaces.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox_Para
            // 
            this.groupBox_Para.Controls.Add(this.label1);
            this.groupBox_Para.Controls.Add(this.textEdit_Index);
            this.groupBox_Para.Controls.Add(this.label_ParamIndex);
            this.groupBox_Para.Controls.Add(this.textEdit_Param);
            this.groupBox_Para.Controls.Add(this.label_Para);
            this.groupBox_Para.Controls.Add(this.lbl_ParaName);
            this.groupBox_Para.Controls.Add(this.textEdit_ParaName);
            resources.ApplyResources(this.groupBox_Para, "groupBox_Para");
            this.groupBox_Para.LookAndFeel.UseDefaultLookAndFeel = false;
            this.groupBox_Para.LookAndFeel.UseWindowsXPTheme = true;
            this.groupBox_Para.Name = "groupBox_Para";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // textEdit_Index
            // 
            resources.ApplyResources(this.textEdit_Index, "textEdit_Index");
            this.textEdit_Index.Name = "textEdit_Index";
            this.textEdit_Index.Properties.Mask.EditMask = resources.GetString("textEdit_Index.Properties.Mask.EditMask");
            this.textEdit_Index.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("textEdit_Index.Properties.Mask.MaskType")));
            this.textEdit_Index.Tag = "";
            // 
            // label_ParamIndex
            // 
            resources.ApplyResources(this.label_ParamIndex, "label_ParamIndex");
            this.label_ParamIndex.Name = "label_ParamIndex";
            // 
            // textEdit_Param
            // 
            resources.ApplyResources(this.textEdit_Param, "textEdit_Param");
            this.textEdit_Param.Name = "textEdit_Param";
            this.textEdit_Param.Tag = "Parameter Value";
            // 
            // label_Para
            // 
            resources.ApplyResources(this.label_Para, "label_Para");
            this.label_Para.Name = "label_Para";
            // 
            // lbl_ParaName
            // 
            resources.ApplyResources(this.lbl_ParaName, "lbl_ParaName");
            this.lbl_ParaName.Name = "lbl_ParaName";
            // 
            // textEdit_ParaName
            // 
            resources.ApplyResources(this.textEdit_ParaName, "textEdit_ParaName");
            this.textEdit_ParaName.Name = "textEdit_ParaName";
            this.textEdit_ParaName.Tag = "Parameter Name String";
            // 
            // groupBox_LinkPath
            // 
            this.groupBox_LinkPath.Controls.Add(this.textEdit_LinkSize);
            this.groupBox_LinkPath.Controls.Add(this.label_Size);
            this.groupBox_LinkPath.Controls.Add(this.textEdit_LinkPath);
            this.groupBox_LinkPath.Controls.Add(this.label_Path);
            resources.ApplyResources(this.groupBox_LinkPath, "groupBox_LinkPath");
            this.groupBox_LinkPath.LookAndFeel.UseDefaultLookAndFeel = false;
            this.groupBox_LinkPath.LookAndFeel.UseWindowsXPTheme = true;
            this.groupBox_LinkPath.Name = "groupBox_LinkPath";
            // 
            // textEdit_LinkSize
            // 
            resources.ApplyResources(this.textEdit_LinkSize, "textEdit_LinkSize");
            this.textEdit_LinkSize.Name = "textEdit_LinkSize";
            this.textEdit_LinkSize.Properties.Mask.EditMask = resources.GetString("textEdit_LinkSize.Properties.Mask.EditMask");
            this.textEdit_LinkSize.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("textEdit_LinkSize.Properties.Mask.MaskType")));
            this.textEdit_LinkSize.Tag = "Link Path Size";
            // 
            // label_Size
            // 
            resources.ApplyResources(this.label_Size, "label_Size");
            this.label_Size.Name = "label_Size";
            // 
            // textEdit_LinkPath
            // 
            resources.ApplyResources(this.textEdit_LinkPath, "textEdit_LinkPath");
            this.textEdit_LinkPath.Name = "textEdit_LinkPath";
            this.textEdit_LinkPath.Properties.Mask.EditMask = resources.GetString("textEdit_LinkPath.Properties.Mask.EditMask");
            this.textEdit_LinkPath.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("textEdit_LinkPath.Properties.Mask.MaskType")));
            this.textEdit_LinkPath.Tag = "Link Path";
            // 
            // label_Path
            // 
            resources.ApplyResources(this.label_Path, "label_Path");
            this.label_Path.Name = "label_Path";
            // 
            // groupBox_Descriptor
            // 
            this.groupBox_Descriptor.Controls.Add(this.cbBox_Descriptor);
            resources.ApplyResources(this.groupBox_Descriptor, "groupBox_Descriptor");
            this.groupBox_Descriptor.LookAndFeel.UseDefaultLookAndFeel = false;
            this.groupBox_Descriptor.LookAndFeel.UseWindowsXPTheme = true;
            this.groupBox_Descriptor.Name = "groupBox_Descriptor";
            // 
            // cbBox_Descriptor
            // 
            this.cbBox_Descriptor.Cursor = System.Windows.Forms.Cursors.Default;
            this.cbBox_Descriptor.Items.AddRange(new DevExpress.XtraEditors.Controls.CheckedListBoxItem[] {
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(resources.GetObject("cbBox_Descriptor.Items"), resources.GetString("cbBox_Descriptor.Items1"), resources.GetString("cbBox_Descriptor.Items2")),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(resources.GetObject("cbBox_Descriptor.Items3"), resources.GetString("cbBox_Descriptor.Items4"), resources.GetString("cbBox_Descriptor.Items5")),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(resources.GetObject("cbBox_Descriptor.Items6"), resources.GetString("cbBox_Descriptor.Items7"), resources.GetString("cbBox_Descriptor.Items8")),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(resources.GetObject("cbBox_Descriptor.Items9"), resources.GetString("cbBox_Descriptor.Items10"), resources.GetString("cbBox_Descriptor.Items11")),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(resources.GetObject("cbBox_Descriptor.Items12"), resources.GetString("cbBox_Descriptor.Items13"), resources.GetString("cbBox_Descriptor.Items14")),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(resources.GetObject("cbBox_Descriptor.Items15"), resources.GetString("cbBox_Descriptor.Items16"), resources.GetString("cbBox_Descriptor.Items17")),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(resources.GetObject("cbBox_Descriptor.Items18"), resources.GetString("cbBox_Descriptor.Items19"), resources.GetString("cbBox_Descriptor.Items20")),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(resources.GetObject("cbBox_Descriptor.Items21"), resources.GetString("cbBox_Descriptor.Items22"), resources.GetString("cbBox_Descriptor.Items23")),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(resources.GetObject("cbBox_Descriptor.Items24"), resources.GetString("cbBox_Descriptor.Items25"), resources.GetString("cbBox_Descriptor.Items26")),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(resources.GetObject("cbBox_Descriptor.Items27"), resources.GetString("cbBox_Descriptor.Items28"), resources.GetString("cbBox_Descriptor.Items29")),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(resources.GetObject("cbBox_Descriptor.Items30"), resources.GetString("cbBox_Descriptor.Items31"), resources.GetString("cbBox_Descriptor.Items32")),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(resources.GetObject("cbBox_Descriptor.Items33"), resources.GetString("cbBox_Descriptor.Items34"), resources.GetString("cbBox_Descriptor.Items35")),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(resources.GetObject("cbBox_Descriptor.Items36"), resources.GetString("cbBox_Descriptor.Items37"), resources.GetString("cbBox_Descriptor.Items38")),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(resources.GetObject("cbBox_Descriptor.Items39"), resources.GetString("cbBox_Descriptor.Items40"), resources.GetString("cbBox_Descriptor.Items41")),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(resources.GetObject("cbBox_Descriptor.Items42"), resources.GetString("cbBox_Descriptor.Items43"), resources.GetString("cbBox_Descriptor.Items44")),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(resources.GetObject("cbBox_Descriptor.Items45"), resources.GetString("cbBox_Descriptor.Items46"), resources.GetString("cbBox_Descriptor.Items47"))});
            resources.ApplyResources(this.cbBox_Descriptor, "cbBox_Descriptor");
            this.cbBox_Descriptor.Name = "cbBox_Descriptor";
            this.cbBox_Descriptor.Tag = "Descriptor";
            // 
            // groupBox_DataTypeSize
            // 
            this.groupBox_DataTypeSize.Controls.Add(this.textEdit_DataSize);
            this.groupBox_DataTypeSize.Controls.Add(this.label_DataSize);
            this.groupBox_DataTypeSize.Controls.Add(this.comboBox_DataType);
            this.groupBox_DataTypeSize.Controls.Add(this.label_DataType);
            resources.ApplyResources(this.groupBox_DataTypeSize, "groupBox_DataTypeSize");
            this.groupBox_DataTypeSize.LookAndFeel.UseDefaultLookAndFeel = false;
            this.groupBox_DataTypeSize.LookAndFeel.UseWindowsXPTheme = true;
            this.groupBox_DataTypeSize.Name = "groupBox_DataTypeSize";
            // 
            // textEdit_DataSize
            // 
            resources.ApplyResources(this.textEdit_DataSize, "textEdit_DataSize");
            this.textEdit_DataSize.Name = "textEdit_DataSize";
            this.textEdit_DataSize.Properties.Mask.EditMask = resources.GetString("textEdit_DataSize.Properties.Mask.EditMask");
            this.textEdit_DataSize.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("textEdit_DataSize.Properties.Mask.MaskType")));
            this.textEdit_DataSize.Tag = "Data Size";
            // 
            // label_DataSize
            // 
            resources.ApplyResources(this.label_DataSize, "label_DataSize");
            this.label_DataSize.Name = "label_DataSize";
            // 
            // comboBox_DataType
            // 
            resources.ApplyResources(this.comboBox_DataType, "comboBox_DataType");
            this.comboBox_DataType.Name = "comboBox_DataType";
            this.comboBox_DataType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBox_DataType.Properties.Buttons"))))});
            this.comboBox_DataType.Properties.Items.AddRange(new object[] {
            resources.GetString("comboBox_DataType.Properties.Items"),
            resources.GetString("comboBox_DataType.Properties.Items1"),
            resources.GetString("comboBox_DataType.Properties.Items2"),
            resources.GetString("comboBox_DataType.Properties.Items3"),
            resources.GetString("comboBox_DataType.Properties.Items4"),
            resources.GetString("comboBox_DataType.Properties.Items5"),
            resources.GetString("comboBox_DataType.Properties.Items6"),
            resources.GetString("comboBox_DataType.Properties.Items7"),
            resources.GetString("comboBox_DataType.Properties.Items8"),
            resources.GetString("comboBox_DataType.Properties.Items9"),
            resources.GetString("comboBox_DataType.Properties.Items10"),
            resources.GetString("comboBox_DataType.Properties.Items11"),
            resources.GetString("comboBox_DataType.Properties.Items12"),
            resources.GetString("comboBox_DataType.Properties.Items13"),
            resources.GetString("comboBox_DataType.Properties.Items14"),
            resources.GetString("comboBox_DataType.Properties.Items15"),
            resources.GetString("comboBox_DataType.Properties.Items16"),
            resources.GetString("comboBox_DataType.Properties.Items17"),
            resources.GetString("comboBox_DataType.Properties.Items18"),
            resources.GetString("comboBox_DataType.Properties.Items19"),
            resources.GetString("comboBox_DataType.Properties.Items20"),
            resources.GetString("comboBox_DataType.Properties.Items21"),
            resources.GetString("comboBox_DataType.Properties.Items22"),
            resources.GetString("comboBox_DataType.Properties.Items23"),
            resources.GetString("comboBox_DataType.Properties.Items24"),
            resources.GetString("comboBox_DataType.Properties.Items25"),
            resources.GetString("comboBox_DataType.Properties.Items26"),
            resources.GetString("comboBox_DataType.Properties.Items27"),
            resources.GetString("comboBox_DataType.Properties.Items28"),
            resources.GetString("comboBox_DataType.Properties.Items29")});
            this.comboBox_DataType.Tag = "Data Type";
            this.comboBox_DataType.SelectedValueChanged += new System.EventHandler(this.comboBox_DataType_SelectedValueChanged);
            // 
            // label_DataType
            // 
            resources.ApplyResources(this.label_DataType, "label_DataType");
            this.label_DataType.Name = "label_DataType";
            // 
            // groupBox_Value
            // 
            this.groupBox_Value.Controls.Add(this.textEdit_ValueDefault);
            this.groupBox_Value.Controls.Add(this.label_ValueDefault);
            this.groupBox_Value.Controls.Add(this.textEdit_ValueMin);
            this.groupBox_Value.Controls.Add(this.textEdit_ValueMax);
            this.groupBox_Value.Controls.Add(this.label_ValueMax);
            this.groupBox_Value.Controls.Add(this.label_ValueMin);
            resources.ApplyResources(this.groupBox_Value, "groupBox_Value");
            this.groupBox_Value.LookAndFeel.UseDefaultLookAndFeel = false;
            this.groupBox_Value.LookAndFeel.UseWindowsXPTheme = true;
            this.groupBox_Value.Name = "groupBox_Value";
            // 
            // textEdit_ValueDefault
            // 
            resources.ApplyResources(this.textEdit_ValueDefault, "textEdit_ValueDefault");
            this.textEdit_ValueDefault.Name = "textEdit_ValueDefault";
            this.textEdit_ValueDefault.Properties.Mask.EditMask = resources.GetString("textEdit_ValueDefault.Properties.Mask.EditMask");
            this.textEdit_ValueDefault.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("textEdit_ValueDefault.Properties.Mask.MaskType")));
            this.textEdit_ValueDefault.Tag = "Default Value";
            // 
            // label_ValueDefault
            // 
            resources.ApplyResources(this.label_ValueDefault, "label_ValueDefault");
            this.label_ValueDefault.Name = "label_ValueDefault";
            // 
            // textEdit_ValueMin
            // 
            resources.ApplyResources(this.textEdit_ValueMin, "textEdit_ValueMin");
            this.textEdit_ValueMin.Name = "textEdit_ValueMin";
            this.textEdit_ValueMin.Properties.Mask.EditMask = resources.GetString("textEdit_ValueMin.Properties.Mask.EditMask");
            this.textEdit_ValueMin.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("textEdit_ValueMin.Properties.Mask.MaskType")));
            this.textEdit_ValueMin.Tag = "Minimum Value";
            // 
            // textEdit_ValueMax
            // 
            resources.ApplyResources(this.textEdit_ValueMax, "textEdit_ValueMax");
            this.textEdit_ValueMax.Name = "textEdit_ValueMax";
            this.textEdit_ValueMax.Properties.Mask.EditMask = resources.GetString("textEdit_ValueMax.Properties.Mask.EditMask");
            this.textEdit_ValueMax.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("textEdit_ValueMax.Properties.Mask.MaskType")));
            this.textEdit_ValueMax.Tag = "Maximum Value";
            // 
            // label_ValueMax
            // 
            resources.ApplyResources(this.label_ValueMax, "label_ValueMax");
            this.label_ValueMax.Name = "label_ValueMax";
            // 
            // label_ValueMin
            // 
            resources.ApplyResources(this.label_ValueMin, "label_ValueMin");
            this.label_ValueMin.Name = "label_ValueMin";
            // 
            // groupBox_Scaling
            // 
            this.groupBox_Scaling.Controls.Add(this.textEdit_ScalingOffset);
            this.groupBox_Scaling.Controls.Add(this.textEdit_ScalingBase);
            this.groupBox_Scaling.Controls.Add(this.label_ScalingOffset);
            this.groupBox_Scaling.Controls.Add(this.label_ScalingBase);
            this.groupBox_Scaling.Controls.Add(this.textEdit_ScalingMulti);
            this.groupBox_Scaling.Controls.Add(this.textEdit_ScalingDivisor);
            this.groupBox_Scaling.Controls.Add(this.label_ScalingDivisor);
            this.groupBox_Scaling.Controls.Add(this.label_ScalingMulti);
            resources.ApplyResources(this.groupBox_Scaling, "groupBox_Scaling");
            this.groupBox_Scaling.LookAndFeel.UseDefaultLookAndFeel = false;
            this.groupBox_Scaling.LookAndFeel.UseWindowsXPTheme = true;
            this.groupBox_Scaling.Name = "groupBox_Scaling";
            // 
            // textEdit_ScalingOffset
            // 
            resources.ApplyResources(this.textEdit_ScalingOffset, "textEdit_ScalingOffset");
            this.textEdit_ScalingOffset.Name = "textEdit_ScalingOffset";
            this.textEdit_ScalingOffset.Tag = "Scaling Offset";
            // 
            // textEdit_ScalingBase
            // 
            resources.ApplyResources(this.textEdit_ScalingBase, "textEdit_ScalingBase");
            this.textEdit_ScalingBase.Name = "textEdit_ScalingBase";
            this.textEdit_ScalingBase.Tag = "Scaling Base";
            // 
            // label_ScalingOffset
            // 
            resources.ApplyResources(this.label_ScalingOffset, "label_ScalingOffset");
            this.label_ScalingOffset.Name = "label_ScalingOffset";
            // 
            // label_ScalingBase
            // 
            resources.ApplyResources(this.label_ScalingBase, "label_ScalingBase");
            this.label_ScalingBase.Name = "label_ScalingBase";
            // 
            // textEdit_ScalingMulti
            // 
            resources.ApplyResources(this.textEdit_ScalingMulti, "textEdit_ScalingMulti");
            this.textEdit_ScalingMulti.Name = "textEdit_ScalingMulti";
            this.textEdit_ScalingMulti.Properties.Mask.EditMask = resources.GetString("textEdit_ScalingMulti.Properties.Mask.EditMask");
            this.textEdit_ScalingMulti.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("textEdit_ScalingMulti.Properties.Mask.MaskType")));
            this.textEdit_ScalingMulti.Tag = "Scaling Multiplier";
            // 
            // textEdit_ScalingDivisor
            // 
            resources.ApplyResources(this.textEdit_ScalingDivisor, "textEdit_ScalingDivisor");
            this.textEdit_ScalingDivisor.Name = "textEdit_ScalingDivisor";
            this.textEdit_ScalingDivisor.Tag = "Scaling Divisor";
            // 
            // label_ScalingDivisor
            // 
            resources.ApplyResources(this.label_ScalingDivisor, "label_ScalingDivisor");
            this.label_ScalingDivisor.Name = "label_ScalingDivisor";
            // 
            // label_ScalingMulti
            // 
            resources.ApplyResources(this.label_ScalingMulti, "label_ScalingMulti");
            this.label_ScalingMulti.Name = "label_ScalingMulti";
            // 
            // groupBox_Link
            // 
            this.groupBox_Link.Controls.Add(this.textEdit_LinkOffset);
            this.groupBox_Link.Controls.Add(this.label_LinksOffset);
            this.groupBox_Link.Controls.Add(this.textEdit_LinkBase);
            this.groupBox_Link.Controls.Add(this.label_LinkBase);
            this.groupBox_Link.Controls.Add(this.textEdit_LinkMulti);
            this.groupBox_Link.Controls.Add(this.textEdit_LinkDivisor);
            this.groupBox_Link.Controls.Add(this.label_LinksDic);
            this.groupBox_Link.Controls.Add(this.label_LinksMult);
            resources.ApplyResources(this.groupBox_Link, "groupBox_Link");
            this.groupBox_Link.LookAndFeel.UseDefaultLookAndFeel = false;
            this.groupBox_Link.LookAndFeel.UseWindowsXPTheme = true;
            this.groupBox_Link.Name = "groupBox_Link";
            // 
            // textEdit_LinkOffset
            // 
            resources.ApplyResources(this.textEdit_LinkOffset, "textEdit_LinkOffset");
            this.textEdit_LinkOffset.Name = "textEdit_LinkOffset";
            this.textEdit_LinkOffset.Tag = "Offset Link";
            // 
            // label_LinksOffset
            // 
            resources.ApplyResources(this.label_LinksOffset, "label_LinksOffset");
            this.label_LinksOffset.Name = "label_LinksOffset";
            // 
            // textEdit_LinkBase
            // 
            resources.ApplyResources(this.textEdit_LinkBase, "textEdit_LinkBase");
            this.textEdit_LinkBase.Name = "textEdit_LinkBase";
            this.textEdit_LinkBase.Tag = "Base Link";
            // 
            // label_LinkBase
            // 
            resources.ApplyResources(this.label_LinkBase, "label_LinkBase");
            this.label_LinkBase.Name = "label_LinkBase";
            // 
            // textEdit_LinkMulti
            // 
            resources.ApplyResources(this.textEdit_LinkMulti, "textEdit_LinkMulti");
            this.textEdit_LinkMulti.Name = "textEdit_LinkMulti";
            this.textEdit_LinkMulti.Properties.Mask.EditMask = resources.GetString("textEdit_LinkMulti.Properties.Mask.EditMask");
            this.textEdit_LinkMulti.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("textEdit_LinkMulti.Properties.Mask.MaskType")));
            this.textEdit_LinkMulti.Tag = "Multiplier Link";
            // 
            // textEdit_LinkDivisor
            // 
            resources.ApplyResources(this.textEdit_LinkDivisor, "textEdit_LinkDivisor");
            this.textEdit_LinkDivisor.Name = "textEdit_LinkDivisor";
            this.textEdit_LinkDivisor.Tag = "Divisor Link";
            // 
            // label_LinksDic
            // 
            resources.ApplyResources(this.label_LinksDic, "label_LinksDic");
            this.label_LinksDic.Name = "label_LinksDic";
            // 
            // label_LinksMult
            // 
            resources.ApplyResources(this.label_LinksMult, "label_LinksMult");
            this.label_LinksMult.Name = "label_LinksMult";
            // 
            // groupBox_UnitsHelp
            // 
            this.groupBox_UnitsHelp.Controls.Add(this.textEdit_Help);
            this.groupBox_UnitsHelp.Controls.Add(this.label_Help);
            this.groupBox_UnitsHelp.Controls.Add(this.textEdit_Units);
            this.groupBox_UnitsHelp.Controls.Add(this.label_Units);
            resources.ApplyResources(this.groupBox_UnitsHelp, "groupBox_UnitsHelp");
            this.groupBox_UnitsHelp.LookAndFeel.UseDefaultLookAndFeel = false;
            this.groupBox_UnitsHelp.LookAndFeel.UseWindowsXPTheme = true;
            this.groupBox_UnitsHelp.Name = "groupBox_UnitsHelp";
            // 
            // textEdit_Help
            // 
            resources.ApplyResources(this.textEdit_Help, "textEdit_Help");
            this.textEdit_Help.Name = "textEdit_Help";
            this.textEdit_Help.Tag = "Help String";
            // 
            // label_Help
            // 
            resources.ApplyResources(this.label_Help, "label_Help");
            this.label_Help.Name = "label_Help";
            // 
            // textEdit_Units
            // 
            resources.ApplyResources(this.textEdit_Units, "textEdit_Units");
            this.textEdit_Units.Name = "textEdit_Units";
            this.textEdit_Units.Tag = "Units String";
            // 
            // label_Units
            // 
            resources.ApplyResources(this.label_Units, "label_Units");
            this.label_Units.Name = "label_Units";
            // 
            // btn_Ok
            // 
            this.btn_Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.btn_Ok, "btn_Ok");
            this.btn_Ok.Name = "btn_Ok";
            this.btn_Ok.Click += new System.EventHandler(this.btn_Ok_Click);
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btn_Cancel, "btn_Cancel");
            this.btn_Cancel.Name = "btn_Cancel";
            // 
            // groupBox_Decimal
            // 
            this.groupBox_Decimal.Controls.Add(this.textEdit_DecimalPlaces);
            this.groupBox_Decimal.Controls.Add(this.label_Decimal);
            resources.ApplyResources(this.groupBox_Decimal, "groupBox_Decimal");
            this.groupBox_Decimal.LookAndFeel.UseDefaultLookAndFeel = false;
            this.groupBox_Decimal.LookAndFeel.UseWindowsXPTheme = true;
            this.groupBox_Decimal.Name = "groupBox_Decimal";
            // 
            // textEdit_DecimalPlaces
            // 
            resources.ApplyResources(this.textEdit_DecimalPlaces, "textEdit_DecimalPlaces");
            this.textEdit_DecimalPlaces.Name = "textEdit_DecimalPlaces";
            this.textEdit_DecimalPlaces.Tag = "Decimal Places";
            // 
            // label_Decimal
            // 
            resources.ApplyResources(this.label_Decimal, "label_Decimal");
            this.label_Decimal.Name = "label_Decimal";
            // 
            // cultureManager1
            // 
            this.cultureManager1.ManagedControl = this;
            // 
            // ParaSettingForm
            // 
            this.AcceptButton = this.btn_Ok;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btn_Cancel;
            this.Controls.Add(this.groupBox_Decimal);
            this.Controls.Add(this.btn_Cancel);
            this.Controls.Add(this.btn_Ok);
            this.Controls.Add(this.groupBox_UnitsHelp);
            this.Controls.Add(this.groupBox_Link);
            this.Controls.Add(this.groupBox_Scaling);
            this.Controls.Add(this.groupBox_Value);
            this.Controls.Add(this.groupBox_DataTypeSize);
            this.Controls.Add(this.groupBox_Descriptor);
            this.Controls.Add(this.groupBox_LinkPath);
            this.Controls.Add(this.groupBox_Para);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ParaSettingForm";
            this.ShowIcon = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ParaSettingForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.groupBox_Para)).EndInit();
            this.groupBox_Para.ResumeLayout(false);
            this.groupBox_Para.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_Index.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_Param.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_ParaName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox_LinkPath)).EndInit();
            this.groupBox_LinkPath.ResumeLayout(false);
            this.groupBox_LinkPath.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_LinkSize.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_LinkPath.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox_Descriptor)).EndInit();
            this.groupBox_Descriptor.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cbBox_Descriptor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox_DataTypeSize)).EndInit();
            this.groupBox_DataTypeSize.ResumeLayout(false);
            this.groupBox_DataTypeSize.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_DataSize.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBox_DataType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox_Value)).EndInit();
            this.groupBox_Value.ResumeLayout(false);
            this.groupBox_Value.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_ValueDefault.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_ValueMin.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_ValueMax.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox_Scaling)).EndInit();
            this.groupBox_Scaling.ResumeLayout(false);
            this.groupBox_Scaling.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_ScalingOffset.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_ScalingBase.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_ScalingMulti.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_ScalingDivisor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox_Link)).EndInit();
            this.groupBox_Link.ResumeLayout(false);
            this.groupBox_Link.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_LinkOffset.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_LinkBase.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_LinkMulti.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_LinkDivisor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox_UnitsHelp)).EndInit();
            this.groupBox_UnitsHelp.ResumeLayout(false);
            this.groupBox_UnitsHelp.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_Help.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_Units.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox_Decimal)).EndInit();
            this.groupBox_Decimal.ResumeLayout(false);
            this.groupBox_Decimal.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_DecimalPlaces.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraEditors.GroupControl groupBox_Para;
        private System.Windows.Forms.Label label_Para;
        private System.Windows.Forms.Label lbl_ParaName;
        private DevExpress.XtraEditors.TextEdit textEdit_ParaName;
        private DevExpress.XtraEditors.GroupControl groupBox_LinkPath;
        private System.Windows.Forms.Label label_Path;
        private DevExpress.XtraEditors.TextEdit textEdit_LinkPath;
        private DevExpress.XtraEditors.TextEdit textEdit_LinkSize;
        private System.Windows.Forms.Label label_Size;
        private DevExpress.XtraEditors.GroupControl groupBox_Descriptor;
        private DevExpress.XtraEditors.CheckedListBoxControl cbBox_Descriptor;
        private DevExpress.XtraEditors.GroupControl groupBox_DataTypeSize;
        private DevExpress.XtraEditors.TextEdit textEdit_DataSize;
        private System.Windows.Forms.Label label_DataSize;
        private DevExpress.XtraEditors.ComboBoxEdit comboBox_DataType;
        private System.Windows.Forms.Label label_DataType;
        private DevExpress.XtraEditors.GroupControl groupBox_Value;
        private DevExpress.XtraEditors.TextEdit textEdit_ValueMax;
        private System.Windows.Forms.Label label_ValueMax;
        private System.Windows.Forms.Label label_ValueMin;
        private DevExpress.XtraEditors.TextEdit textEdit_ValueMin;
        private DevExpress.XtraEditors.TextEdit textEdit_ValueDefault;
        private System.Windows.Forms.Label label_ValueDefault;
        private DevExpress.XtraEditors.GroupControl groupBox_Scaling;
        private DevExpress.XtraEditors.TextEdit textEdit_ScalingBase;
        private System.Windows.Forms.Label label_ScalingBase;
        private DevExpress.XtraEditors.TextEdit textEdit_ScalingMulti;
        private DevExpress.XtraEditors.TextEdit textEdit_ScalingDivisor;
        private System.Windows.Forms.Label label_ScalingDivisor;
        private System.Windows.Forms.Label label_ScalingMulti;
        private DevExpress.XtraEditors.GroupControl groupBox_Link;
        private DevExpress.XtraEditors.TextEdit textEdit_LinkBase;
        private System.Windows.Forms.Label label_LinkBase;
        private DevExpress.XtraEditors.TextEdit textEdit_LinkMulti;
        private DevExpress.XtraEditors.TextEdit textEdit_LinkDivisor;
        private System.Windows.Forms.Label label_LinksDic;
        private System.Windows.Forms.Label label_LinksMult;
        private DevExpress.XtraEditors.TextEdit textEdit_ScalingOffset;
        private System.Windows.Forms.Label label_ScalingOffset;
        private DevExpress.XtraEditors.TextEdit textEdit_LinkOffset;
        private System.Windows.Forms.Label label_LinksOffset;
        private DevExpress.XtraEditors.GroupControl groupBox_UnitsHelp;
        private DevExpress.XtraEditors.TextEdit textEdit_Help;
        private System.Windows.Forms.Label label_Help;
        private DevExpress.XtraEditors.TextEdit textEdit_Units;
        private System.Windows.Forms.Label label_Units;
        private DevExpress.XtraEditors.SimpleButton btn_Ok;
        private DevExpress.XtraEditors.SimpleButton btn_Cancel;
        private DevExpress.XtraEditors.TextEdit textEdit_Param;
        private DevExpress.XtraEditors.GroupControl groupBox_Decimal;
        private DevExpress.XtraEditors.TextEdit textEdit_DecimalPlaces;
        private System.Windows.Forms.Label label_Decimal;
        private DevExpress.XtraEditors.TextEdit textEdit_Index;
        private System.Windows.Forms.Label label_ParamIndex;
        private System.Windows.Forms.Label label1;
        private Infralution.Localization.CultureManager cultureManager1;
    }
}
