/*
 * Lets the user choose a rack (chassis) for a module and assign a module EDS file to each rack
 * slot, using the entries in the project's EDS XML list. On load the form fills the chassis combo
 * from that list, reads the module's ConfigurationData from a "~"-prefixed temp .conf file, and
 * restores the chosen chassis and slot texts. Each chassis or slot change updates Data, rewrites
 * the temp file and passes Data to Callback.NotifyDataExchange. The static SaveToFile copies every
 * module's temp file over its committed .conf file, which LoadFromFile() reads.
 * UploadFromDataExchange writes data that comes from elsewhere into the same temp file.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using Infralution.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Delta.General;
using EdsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser;
using Delta.IO;
using EIPBuilder.EIP;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;
using Resource.Resx;
using DataHandling = EIPBuilder.Utility.DataHandling;

namespace EIPBuilder.Parameter
{
    public class ConfigurationEdit : XtraForm
    {
        /// <summary>
        /// Maps an EDS file path to the text shown for it in the slot editor. ShownEditor fills it
        /// for the slot being edited, and CellValueChanged looks it up in reverse to turn the
        /// chosen text back into a path.
        /// </summary>
        private readonly Dictionary<string, string> CurrentComboBox = new Dictionary<string, string>();
        private readonly string EdsPath;
        private readonly NodeInfo NodeInfo;
        private readonly ModuleInfo ModuleInfo;
        /// <summary>
        /// Holds the chassis EDS path and Config, which maps slot number to module EDS path.
        /// LoadFromFile replaces the whole object.
        /// </summary>
        public ConfigurationData Data = new ConfigurationData();
        /// <summary>
        /// Set around programmatic changes of the chassis selection so that the change handler
        /// rebuilds the slot rows without clearing Data.
        /// </summary>
        private bool NotCleanData = false;
        /// <summary>
        /// Keyed by chassis EDS name (no folder or extension); NodeName is the combo text used to
        /// find an entry again.
        /// </summary>
        private readonly Dictionary<string, RackInfo> ChassisList = new Dictionary<string, RackInfo>();

        private IContainer components;
        private TreeList treeList_Module;
        private ComboBoxEdit comboBox_chassis;
        private Label label1;
        private TreeListColumn treeListColumn_Slot;
        private TreeListColumn treeListColumn_ProdName;
        private RepositoryItemComboBox repositoryItemComboBox;
        private CultureManager cultureManager;

        public ConfigurationEdit(NodeInfo nodeInfo, ModuleInfo moduleInfo)
        {
            NodeInfo = nodeInfo;
            ModuleInfo = moduleInfo;
            EdsPath = moduleInfo.DescFilePath;
            // Config must exist before any handler calls Clear or Add on it.
            Data.Config = new Dictionary<int, string>();
            InitializeComponent();
        }

        /// <summary>
        /// Returns true when the module's EDS entry in the XML list has a child whose name, after
        /// its first seven characters, names another EdsName entry in that list.
        /// </summary>
        public static bool IsSupported(ModuleInfo moduleInfo)
        {
            if (EIPCommon.IsAHRTU(moduleInfo.DeltaModuleId))
            {
                return false;
            }

            var edsFile = moduleInfo.DescFilePath;

            var edsXmlPath = ProjectInfo.GetEdsXmlListPath();
            var xd = XElement.Load(edsXmlPath);

            // Matches elements three levels below the root whose name is "EdsName" followed by the
            // module's EDS file name without extension.
            var eds = from e in xd.Elements().Elements().Elements() where (e.Name == ("EdsName" + Path.GetFileNameWithoutExtension(edsFile))) select e;

            if (eds.Any())
            {
                foreach (var v in eds)
                {
                    foreach (var rack in v.Elements())
                    {
                        var edsName = rack.Name.ToString();
                        edsName = edsName.Substring(7);
                        var query = from e in xd.Elements().Elements().Elements()
                                    where (e.Name == ("EdsName" + edsName))
                                    select e;
                        if (query.Any())
                        {
                            foreach (var v2 in query)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The order matters. The chassis list must exist before InitForm matches the saved chassis
        /// against it, and Data must be loaded from the temp file before InitForm reads it.
        /// </summary>
        private void ConfigurationEdit_Load(object sender, EventArgs e)
        {
            LoadChassisList();
            LoadFromTempFile();
            InitForm();
        }

        /// <summary>
        /// Restores the saved chassis and slot choices into the controls by rebuilding each display
        /// text from the EDS files. A missing file or any exception, such as a non-numeric MinRev,
        /// silently stops the restore at that point.
        /// </summary>
        private void InitForm()
        {
            try
            {
                if (!string.IsNullOrEmpty(Data.ChassisEdsPath))
                {
                    if (!File.Exists(Data.ChassisEdsPath))
                    {
                        return;
                    }

                    var eds = EdsParser.GetInstance();

                    string majRev, minRev, prodName;
                    eds.ReadString(Data.ChassisEdsPath, "Device", "MajRev", "", out majRev);
                    eds.ReadString(Data.ChassisEdsPath, "Device", "MinRev", "", out minRev);
                    eds.ReadString(Data.ChassisEdsPath, "Device", "ProdName", "", out prodName);
                    // MinRev goes through int.Parse, so the text matches the list format; MinRev
                    // "02" with ProdName "X" and MajRev "1" gives "X Rev1.2".
                    var comboText = prodName + " Rev" + majRev + "." + int.Parse(minRev);

                    
                    // With no match, the default pair has a null Key, so nothing is selected.
                    KeyValuePair<string, RackInfo> curRackInfo = ChassisList.FirstOrDefault(x => x.Value.NodeName == comboText);
                    if (curRackInfo.Key != null)
                    {
                        // The flag keeps Config intact while the handler builds the slot rows. The
                        // handler still saves and notifies.
                        NotCleanData = true;
                        comboBox_chassis.SelectedIndex = comboBox_chassis.Properties.Items.IndexOf(comboText);
                        NotCleanData = false;

                        foreach (var item in Data.Config)
                        {
                            if (!File.Exists(item.Value))
                            {
                                return;
                            }

                            eds.ReadString(item.Value, "Device", "MajRev", "", out majRev);
                            eds.ReadString(item.Value, "Device", "MinRev", "", out minRev);
                            eds.ReadString(item.Value, "Device", "ProdName", "", out prodName);
                            var itemCombxText = prodName + " Rev" + majRev + "." + int.Parse(minRev);
                            // Rows are appended in slot order from 0, so a slot number doubles as
                            // the node index.
                            treeList_Module.Nodes[item.Key].SetValue(1, itemCombxText);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fills the combo with a placeholder at index 0 followed by every chassis the module's EDS
        /// entry refers to, and fills ChassisList to match.
        /// </summary>
        private void LoadChassisList()
        {
            comboBox_chassis.Properties.Items.Clear();
            comboBox_chassis.Properties.Items.Add(MultiLanguage.GetString("ConfigEdit", "CHOOSE_CHASSIS"));
            // Data is not loaded yet, so the flag keeps the handler from clearing it and from
            // writing an empty temp file.
            NotCleanData = true;
            comboBox_chassis.SelectedIndex = 0;
            NotCleanData = false;

            var edsXmlPath = ProjectInfo.GetEdsXmlListPath();
            var xd = XElement.Load(edsXmlPath);

            var eds = from e in xd.Elements().Elements().Elements()
                where (e.Name == ("EdsName" + Path.GetFileNameWithoutExtension(EdsPath)))
                select e;

            if (eds.Any())
            {
                foreach (var v in eds)
                {
                    foreach (var rack in v.Elements())
                    {
                        var edsName = rack.Name.ToString();
                        edsName = edsName.Substring(7);
                        var query = from e in xd.Elements().Elements().Elements()
                                    where (e.Name == ("EdsName" + edsName))
                                    select e;
                        if (query.Any())
                        {
                            foreach (var v2 in query)
                            {
                                var slotQuantity = v2.Attribute("DefineSlotsInRack").Value;
                                int slot;
                                // Entries whose DefineSlotsInRack is not an integer are skipped
                                // and never reach the combo.
                                if (DataHandling.IntTryParse(slotQuantity, out slot))
                                {
                                    var minRev = int.Parse(v2.Attribute("MinRev").Value).ToString();
                                    var rackInfo = new RackInfo()
                                    {
                                        SlotQuan = slot,
                                        NodeName = v2.Attribute("ProdName").Value + " Rev" + v2.Attribute("MajRev").Value + "." + minRev
                                    };
                                    // A repeated EDS name overwrites the earlier map entry.
                                    ChassisList[edsName] = rackInfo;
                                    comboBox_chassis.Properties.Items.Add(rackInfo.NodeName);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Index 0 is the placeholder. A real user choice there resets Data, while a programmatic
        /// one, with the flag set, only clears the rows.
        /// </summary>
        private void comboBox_chassis_SelectedIndexChanged(object sender, EventArgs e)
        {
            treeList_Module.Nodes.Clear();

            if (comboBox_chassis.SelectedIndex == 0)
            {
                if (!NotCleanData)
                {
                    Data.ChassisEdsPath = "";
                    Data.Config.Clear();
                    SaveToTempFile();
                    Callback.NotifyDataExchange.UpdateConfigSetting(NodeInfo, ModuleInfo, Data);
                }
                return;
            }

            var comboBoxText = comboBox_chassis.SelectedItem.ToString();
            var chassisName = "";
            foreach (var item in ChassisList)
            {
                if (item.Value.NodeName == comboBoxText)
                {
                    chassisName = item.Key;
                    var slotQuan = item.Value.SlotQuan;
                    // One row per slot, numbered from 0, each starting with the "choose module"
                    // text. A rack with SlotQuan 4 gets rows 0 to 3.
                    for (var i = 0; i < slotQuan; i++)
                    {
                        treeList_Module.AppendNode(new object[]
                        {
                            i.ToString(),
                            MultiLanguage.GetString("ConfigEdit", "CHOOSE_MODULE")
                        }, null);
                    }
                    break;
                }
            }
            
            if (!NotCleanData)
            {
                // A user's chassis choice stores the chassis EDS path and drops all slot
                // assignments, since they belonged to the previous rack.
                Data.ChassisEdsPath = ProjectInfo.GetEdsPath() + chassisName + ".eds";
                Data.Config.Clear();
            }
            SaveToTempFile();
            Callback.NotifyDataExchange.UpdateConfigSetting(NodeInfo, ModuleInfo, Data);
        }

        /// <summary>
        /// Each time a slot cell's editor opens, it rebuilds the editor's item list: the
        /// placeholder plus every module that lists this rack and the focused slot.
        /// </summary>
        private void treeList_Module_ShownEditor(object sender, EventArgs e)
        {
            var comboBox = treeList_Module.ActiveEditor as ComboBoxEdit;
            if (comboBox != null)
            {
                comboBox.Properties.Items.Clear();
                comboBox.Properties.Items.Add(MultiLanguage.GetString("ConfigEdit", "CHOOSE_MODULE"));
            }
            else
            {
                return;
            }

            if (comboBox_chassis.SelectedIndex == 0)
            {
                return;
            }

            var slot = treeList_Module.FocusedNode.GetDisplayText(0);
            var comboBoxText = comboBox_chassis.SelectedItem.ToString();
            var rackEds = "";
            foreach (var item in ChassisList)
            {
                if (item.Value.NodeName == comboBoxText)
                {
                    rackEds = item.Key;
                    break;
                }
            }

            var edsxmllist = ProjectInfo.GetEdsXmlListPath(); var xd = XElement.Load(edsxmllist);
            // Looks four levels deep for elements named "RackEds" plus the chosen chassis key;
            // each such element's parent describes a module.
            var query = from el in xd.Elements().Elements().Elements().Elements()
                where (el.Name == ("RackEds" + rackEds))
                select el;
            if (query.Any())
            {
                CurrentComboBox.Clear();
                foreach (var v2 in query)
                {
                    var slotstr = v2.Attribute("SlotNo").Value;
                    var slotlist = new List<string>();
                    // SlotNo is a comma-separated list. For example, "1,3,5" matches focused slots
                    // 1, 3 and 5 after both sides are parsed as integers.
                    slotlist.AddRange(slotstr.Split(','));
                    foreach (var v in slotlist)
                    {
                        int nslot;
                        int nslot2;
                        if (DataHandling.IntTryParse(v, out nslot) && DataHandling.IntTryParse(slot, out nslot2) && nslot == nslot2)
                        {
                            // The parent's name without its first seven characters is the module's
                            // EDS file name.
                            var sedsfilename = v2.Parent.Name.ToString().Substring(7);
                            var prodname = v2.Parent.Attribute("ProdName").Value;
                            var minrev = int.Parse(v2.Parent.Attribute("MinRev").Value).ToString();
                            var majrev = v2.Parent.Attribute("MajRev").Value;
                            var comboItem = prodname + " Rev" + majrev + "." + minrev;
                            comboBox.Properties.Items.Add(comboItem);
                            // Add throws if the same EDS path is added twice while the list is
                            // being built.
                            CurrentComboBox.Add(ProjectInfo.GetEdsPath() + sedsfilename + ".eds", comboItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The form has no border, so its localized caption is copied to the parent control.
        /// </summary>
        private void cultureManager_UICultureChanged(CultureInfo newCulture)
        {
            Parent.Text = Text;
        }

        /// <summary>
        /// Runs after a slot cell's value changes. It writes the chosen module's EDS path into
        /// Config under that slot, then saves and notifies.
        /// </summary>
        private void treeList_Module_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            var slot = treeList_Module.FocusedNode.GetDisplayText(0);
            var comboText = treeList_Module.FocusedNode.GetDisplayText(1);

            // Text with no entry in the map, such as the "choose module" placeholder, yields a
            // null key. The slot is then left out of Config.
            var SlotEdsPath = CurrentComboBox.FirstOrDefault(x => x.Value == comboText).Key;
            // Removing first leaves at most one entry per slot, and picking the placeholder simply
            // clears the slot.
            if (Data.Config.ContainsKey(int.Parse(slot)))
            {
                Data.Config.Remove(int.Parse(slot));
            }
            if (SlotEdsPath != null)
            {
                Data.Config.Add(int.Parse(slot), SlotEdsPath);
            }
            SaveToTempFile();
            Callback.NotifyDataExchange.UpdateConfigSetting(NodeInfo, ModuleInfo, Data);
        }

        private void SaveToTempFile()
        {
            try
            {
                // The "~" prefix marks the working copy; SaveToFile later copies it to the same
                // name without the prefix.
                var filename = ProjectInfo.ProjectPath + "\\" + NodeInfo.CpuModule.CreateTime + @"\~" + ModuleInfo.CreateTime + ".conf";
                var dirname = Path.GetDirectoryName(filename);
                if (dirname != null && !Directory.Exists(dirname))
                {
                    Directory.CreateDirectory(dirname);
                }
                using (var stream = new XmlSerializer())
                {
                    // Members marked with XmlIgnoreAttribute are left out of the file.
                    stream.SerializationIgnoredAttributeType = typeof(System.Xml.Serialization.XmlIgnoreAttribute);
                    stream.SerializeToSecurityFile(Data, filename);
                }
            }
	        catch (Exception)
	        {
	        }
        }
        /// <summary>
        /// Returns true whenever the temp file exists, even if reading it fails and Data is left
        /// unchanged.
        /// </summary>
        public bool LoadFromTempFile()
        {
            var filename = ProjectInfo.ProjectPath + "\\" + NodeInfo.CpuModule.CreateTime + @"\~" + ModuleInfo.CreateTime + ".conf";
            if (File.Exists(filename))
            {
                LoadFromFile(filename);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Reads the committed .conf file rather than the "~" temp copy.
        /// </summary>
        public bool LoadFromFile()
        {
            var filename = ProjectInfo.ProjectPath + "\\" + NodeInfo.CpuModule.CreateTime + "\\" + ModuleInfo.CreateTime + ".conf";
            if (File.Exists(filename))
            {
                LoadFromFile(filename);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Replaces Data with the file's contents; on any failure the previous Data stays.
        /// </summary>
        private void LoadFromFile(string filePath)
        {
            try
            {
                using (var stream = new XmlDeserializer())
                {
                    var data = stream.DeserializeFromSecurityFile(filePath);
                    Data = (ConfigurationData) data;
                }
            }
            catch { }
        }
        /// <summary>
        /// Commits the work for every module of every node by copying each existing temp file over
        /// its committed file. Modules without a temp file are left as they are, and a failure on
        /// one module does not stop the others.
        /// </summary>
        public static void SaveToFile()
        {
            var nodeOperator = ProjectInfo.GetOperator();
            var nodeIdList = nodeOperator.GetAllNodeId();
            foreach (var nodeId in nodeIdList)
            {
                var nodeInfo = nodeOperator.GetNode(nodeId);
                var moduleList = nodeInfo.GetAllModuleAry(true).ToList();
                foreach (var moduleInfo in moduleList)
                {
                    var tempFilePath = ProjectInfo.ProjectPath + "\\" + nodeInfo.CpuModule.CreateTime + @"\~" + moduleInfo.CreateTime + ".conf";
                    var filePath = ProjectInfo.ProjectPath + "\\" + nodeInfo.CpuModule.CreateTime + "\\" + moduleInfo.CreateTime + ".conf";
                    try
                    {
                        if (File.Exists(tempFilePath))
                        {
                            if (File.Exists(filePath))
                            {
                                File.Delete(filePath);
                            }
                            File.Copy(tempFilePath, filePath);
                        }
                    }
                    catch { }
                }
            }
        }
        private void ConfigurationEdit_Shown(object sender, EventArgs e) { }
        /// <summary>
        /// Writes the given data to the module's temp file, the same path SaveToTempFile and
        /// LoadFromTempFile use, so the next load of the form picks it up.
        /// </summary>
        public static void UploadFromDataExchange(NodeInfo nodeInfo, ModuleInfo moduleInfo, ConfigurationData data)
        {
            try
            {
                var filename = ProjectInfo.ProjectPath + "\\" + nodeInfo.CpuModule.CreateTime + @"\~" + moduleInfo.CreateTime + ".conf";
                var dirname = Path.GetDirectoryName(filename);
                if (dirname != null && !Directory.Exists(dirname))
                {
                    Directory.CreateDirectory(dirname);
                }
                using (var stream = new XmlSerializer())
                {
                    stream.SerializationIgnoredAttributeType = typeof(System.Xml.Serialization.XmlIgnoreAttribute);
                    stream.SerializeToSecurityFile(data, filename);
                }
            }
            catch (Exception)
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ConfigurationEdit));
            this.treeList_Module = new TreeList();
            this.treeListColumn_Slot = new TreeListColumn();
            this.treeListColumn_ProdName = new TreeListColumn();
            this.repositoryItemComboBox = new RepositoryItemComboBox();
            this.comboBox_chassis = new ComboBoxEdit();
            this.label1 = new Label();
            this.cultureManager = new CultureManager(this.components);
            ((ISupportInitialize)(this.treeList_Module)).BeginInit();
            ((ISupportInitialize)(this.repositoryItemComboBox)).BeginInit();
            ((ISupportInitialize)(this.comboBox_chassis.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // treeList_Module
            // 
            resources.ApplyResources(this.treeList_Module, "treeList_Module");
            this.treeList_Module.Columns.AddRange(new TreeListColumn[] {
                this.treeListColumn_Slot,
                this.treeListColumn_ProdName});
            this.treeList_Module.Name = "treeList_Module";
            this.treeList_Module.OptionsMenu.EnableColumnMenu = false;
            this.treeList_Module.OptionsMenu.EnableFooterMenu = false;
            this.treeList_Module.OptionsView.ShowIndicator = false;
            this.treeList_Module.OptionsView.ShowRoot = false;
            this.treeList_Module.RepositoryItems.AddRange(new RepositoryItem[] {
                this.repositoryItemComboBox});
            this.treeList_Module.ShownEditor += new EventHandler(this.treeList_Module_ShownEditor);
            this.treeList_Module.CellValueChanged += new CellValueChangedEventHandler(this.treeList_Module_CellValueChanged);
            // 
            // treeListColumn_Slot
            // 
            this.treeListColumn_Slot.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn_Slot.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            this.treeListColumn_Slot.AppearanceHeader.TextOptions.VAlignment = VertAlignment.Center;
            resources.ApplyResources(this.treeListColumn_Slot, "treeListColumn_Slot");
            this.treeListColumn_Slot.FieldName = "Slot";
            this.treeListColumn_Slot.Name = "treeListColumn_Slot";
            this.treeListColumn_Slot.OptionsColumn.AllowEdit = false;
            this.treeListColumn_Slot.OptionsColumn.AllowSort = false;
            this.treeListColumn_Slot.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumn_ProdName
            // 
            this.treeListColumn_ProdName.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn_ProdName.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            this.treeListColumn_ProdName.AppearanceHeader.TextOptions.VAlignment = VertAlignment.Center;
            resources.ApplyResources(this.treeListColumn_ProdName, "treeListColumn_ProdName");
            this.treeListColumn_ProdName.ColumnEdit = this.repositoryItemComboBox;
            this.treeListColumn_ProdName.FieldName = "Product Name";
            this.treeListColumn_ProdName.Name = "treeListColumn_ProdName";
            this.treeListColumn_ProdName.OptionsColumn.AllowSort = false;
            // 
            // repositoryItemComboBox
            // 
            resources.ApplyResources(this.repositoryItemComboBox, "repositoryItemComboBox");
            this.repositoryItemComboBox.Buttons.AddRange(new EditorButton[] {
                new EditorButton(((ButtonPredefines)(resources.GetObject("repositoryItemComboBox.Buttons"))))});
            this.repositoryItemComboBox.Name = "repositoryItemComboBox";
            this.repositoryItemComboBox.TextEditStyle = TextEditStyles.DisableTextEditor;
            // 
            // comboBox_chassis
            // 
            resources.ApplyResources(this.comboBox_chassis, "comboBox_chassis");
            this.comboBox_chassis.Name = "comboBox_chassis";
            this.comboBox_chassis.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton(((ButtonPredefines)(resources.GetObject("comboBox_chassis.Properties.Buttons"))))});
            this.comboBox_chassis.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            this.comboBox_chassis.SelectedIndexChanged += new EventHandler(this.comboBox_chassis_SelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cultureManager
            // 
            this.cultureManager.ManagedControl = this;
            this.cultureManager.UICultureChanged += new CultureManager.CultureChangedHandler(this.cultureManager_UICultureChanged);
            // 
            // ConfigurationEdit
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboBox_chassis);
            this.Controls.Add(this.treeList_Module);
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigurationEdit";
            this.Load += new EventHandler(this.ConfigurationEdit_Load);
            this.Shown += new EventHandler(this.ConfigurationEdit_Shown);
            ((ISupportInitialize)(this.treeList_Module)).EndInit();
            ((ISupportInitialize)(this.repositoryItemComboBox)).EndInit();
            ((ISupportInitialize)(this.comboBox_chassis.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// One chassis from the list: the number of slot rows to create and the combo text that
        /// identifies it.
        /// </summary>
        private struct RackInfo
        {
            public int SlotQuan;
            public string NodeName;
        }
    }

    /// <summary>
    /// Pairs a name with connection information; both are settable properties.
    /// </summary>
    public class NWDEParam
    {
        public ConnectionInfo Connection { get; set; }

        public string Name { get; set; }

        public NWDEParam()
        {
        }

        public NWDEParam(string Name, ConnectionInfo Connection)
        {
            this.Name = Name;
            this.Connection = Connection;
        }
    }

    /// <summary>
    /// Holds a tab's name with two flags, one for whether it is an NW form and one for whether it
    /// is active.
    /// </summary>
    public class TabParam
    {
        public string Name { get; set; }
        public bool IsNwForm { get; set; }
        public bool IsActive { get; set; }

        public TabParam()
        {
        }

        public TabParam(string name,bool isNwForm,bool isActive)
        {
            Name = name;
            IsNwForm = isNwForm;
            IsActive = isActive;
        }
    }
}
