/*
 * Implements a dialog that adds or edits one CoE init command held as a section of the device INI
 * file. The caller constructs it with a mode and must call InitCmdAttach before the form loads,
 * because Load reads the INI fields and transitions that InitCmdAttach fills. In Add mode, Load
 * builds a tree of objects from DeviceDb. Clicking a node runs ShowTool, which copies index, sub
 * index, type and default value into the input fields and enables OK only for a pair that is not
 * already in the shared command list. OK converts the entered value to hex and writes the section
 * keys. objEnum (object index → ordinal → enum text) is shared by IsEnumDataType, ShowEnumValue
 * and EnumFindKey.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraTreeList.Nodes;
using System.ComponentModel;
using Obledex.ESIPaser;
using EIPBuilder.Utility;

namespace ECATBuilder
{
    /// <summary>
    /// Indicates whether the form adds a new init command or edits an existing one
    /// </summary>
    enum InitSettingMode
    {
        Add,
        Edit
    }

    /// <summary>
    /// Lets the user add or edit a CoE init command of a device.
    /// In add mode the user selects an object from the CoE object dictionary,
    /// the selected values are written to the device settings
    /// </summary>
    internal class AddCoEInitCommandForm : XtraForm
    {
        /// <summary>
        /// Row counter for alternate shading: each root node stores its current value in column 6,
        /// then it is incremented; it is not reset when the tree is rebuilt, so the pattern
        /// continues across rebuilds.
        /// </summary>
        private int drowColorCount1 = 0;
        /// <summary>
        /// Tree column positions read through GetValue; column 0 holds the hex index on root nodes
        /// but the sub index on child nodes, which is why CURR_INDEX and CURR_SUBINDEX are both 0.
        /// </summary>
        private static int CURR_INDEX = 0;
        private static int CURR_SUBINDEX = 0;
        private static int CURR_TYPE = 3;
        private static int CURR_VALUE = 4;
        /// <summary>
        /// Column 5 repeats the parent index on child nodes, so a selected sub item can still
        /// report which object it belongs to.
        /// </summary>
        private static int CURR_SUBITEM_IDX = 5;
        private static int CURR_COLORCOUNT = 6;
        private static int CURR_OBJTYPE = 7;
        private static int CURR_NAME = 1;
        /// <summary>
        /// Stored Data of the edited command; Load replaces it with the value shown in the box, and
        /// OK in Edit mode compares the box text against it to decide whether to rewrite Data.
        /// </summary>
        private string EditInitData = "0";
        private Delta.IO.Ini DeviceIni;
        private Obledex.ESIPaser.EntityController.ModelEsiOperator DeviceDb;
        private List<Trans> transList;
        private EIPBuilder.NWForm NwForm;
        private InitSettingMode settingMode;
        private string initCmdSectionName;
        private bool isEnum;
        private bool native;
        /// <summary>
        /// Keyed by the object index as a decimal string, for example "24672" for 0x6060; each
        /// inner map goes from the enum ordinal as a string ("0", "1", ...) to its display text.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> objEnum;
        private int EditInitIndex;
        private int EditInitSubIndex;
        /// <summary>
        /// Read as -1 when the key is missing; Load maps 1 to the second direction entry and any
        /// other value to the first.
        /// </summary>
        private int Ccs;
        /// <summary>
        /// Type name used for value conversion and for the Dec/Hex radio decision; ShowTool
        /// overwrites it from column 3 of the clicked node, which reads "ENUM" for enum objects.
        /// </summary>
        private string MyDataType;
        private string commant;
        private string symbol;
        private string transition;
        private string CompleteAccess;
        /// <summary>
        /// Object type name from column 7 of the clicked node; Add mode writes it as Type instead
        /// of MyDataType when the value is an enum, because MyDataType then holds "ENUM".
        /// </summary>
        private string DataType;
        /// <summary>
        /// The same List object the caller passed, so entries added in bt_OK_Click are visible to
        /// the caller and are used by ShowTool for duplicate checks.
        /// </summary>
        private List<CoeInitCmdInfo> coeInitCmdList;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraEditors.SimpleButton btnOk;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.Label lb_CoEObjectDictionary;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private DevExpress.XtraTreeList.TreeList treeList_CoEObjectDic;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_CoEObjIndex;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_CoEObjName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_CoEObjFlags;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_CoEObjType;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_CoEObjValue;
        private System.Windows.Forms.Label lb_General;
        private System.Windows.Forms.Label lb_Index;
        private System.Windows.Forms.TextBox tB_Index;
        private System.Windows.Forms.TextBox tB_Comment;
        private System.Windows.Forms.TextBox tB_Data;
        private System.Windows.Forms.TextBox tB_SubIndex;
        private System.Windows.Forms.Label lb_SubIndex;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lb_Value;
        private System.Windows.Forms.Label lb_Transition;
        private System.Windows.Forms.CheckBox cB_OS;
        private System.Windows.Forms.CheckBox cB_SP;
        private System.Windows.Forms.CheckBox cB_SO;
        private System.Windows.Forms.CheckBox cB_PS;
        private System.Windows.Forms.CheckBox cB_IP;
        private System.Windows.Forms.Label lb_Direction;
        private System.Windows.Forms.CheckBox cB_ValidateValue;
        private System.Windows.Forms.CheckBox cB_CompleteAccess;
        private System.Windows.Forms.Label lb_FurtherSatting;
        private Infralution.Localization.CultureManager cultureManager1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_Index;
        private DevExpress.XtraEditors.ComboBoxEdit cB_Direction;
        private System.Windows.Forms.RadioButton rB_Dec;
        private System.Windows.Forms.RadioButton rB_Hex;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_ColorCount;
        private DevExpress.XtraEditors.ComboBoxEdit cB_Value;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeList_Type;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;

        #region Constructor & Destructor
        /// <summary>
        /// Initializes a new instance of <see cref="AddCoEInitCommandForm"/> class.
        /// It contains initialization function of parameters.
        /// </summary>
        public AddCoEInitCommandForm(EIPBuilder.NWForm nwForm, InitSettingMode mode)
        {
            // Controls must exist before the mode-dependent title is assigned below.
            this.InitializeComponent();
            this.NwForm = nwForm;
            this.settingMode = mode;
            this.transList = new List<Trans>();
            this.objEnum = new Dictionary<string, Dictionary<string, string>>();
            if (mode == InitSettingMode.Add)
            {
                this.Text = Resource.Resx.MultiLanguage.GetString("ECATSlave", "Add");
            }
            else if (mode == InitSettingMode.Edit)
            {
                this.Text = Resource.Resx.MultiLanguage.GetString("ECATSlave", "Edit");
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
        #region Init Method

        /// <summary>
        /// Must run before the form is shown; in Add mode it only stores the INI, the database and
        /// the list, while in Edit mode it also loads every field of section certainCmd.
        /// </summary>
        public void InitCmdAttach(Delta.IO.Ini ini, Obledex.ESIPaser.EntityController.ModelEsiOperator deviceDb, string certainCmd, ref List<CoeInitCmdInfo> coeInitCmd)
        {
            this.DeviceIni = ini;
            this.DeviceDb = deviceDb;
            this.coeInitCmdList = coeInitCmd;
            if (this.settingMode == InitSettingMode.Edit)
            {
                this.initCmdSectionName = certainCmd;
                // A missing Index or SubIndex key yields -1, which Load then displays as
                // 0xFFFFFFFF.
                this.EditInitIndex = this.DeviceIni.ReadInteger(this.initCmdSectionName, "Index", -1);
                this.EditInitSubIndex = this.DeviceIni.ReadInteger(this.initCmdSectionName, "SubIndex", -1);
                this.symbol = this.DeviceIni.ReadString(this.initCmdSectionName, "Symbol", "", 1000);
                this.EditInitData = this.DeviceIni.ReadString(this.initCmdSectionName, "Data", "", 1000);
                this.commant = this.DeviceIni.ReadString(this.initCmdSectionName, "Comment", "", 1000);
                this.transition = this.DeviceIni.ReadString(this.initCmdSectionName, "Transition", "", 1000);
                this.Ccs = this.DeviceIni.ReadInteger(this.initCmdSectionName, "Ccs", -1);
                this.MyDataType = this.DeviceIni.ReadString(this.initCmdSectionName, "Type", "", 500);
                // Only the exact text "T" marks a native command; any other value, including a
                // missing key, gives false.
                this.native = this.DeviceIni.ReadString(this.initCmdSectionName, "MyNativeInitCmd", "", 1000) == "T" ? true : false;
                List<string> typeEnum = this.DeviceDb.GetDataTypeEnumInfoList(this.MyDataType);
                // Sets isEnum from whether the list is non-null; IsEnumDataType is still called to
                // fill objEnum for this index so ShowEnumValue can find it during Load.
                this.isEnum = typeEnum == null ? false : true;
                if (this.isEnum == true)
                {
                    this.IsEnumDataType(this.EditInitIndex,this.MyDataType);
                }

                // CompleteAccess is read only for non-native commands; for native ones it stays
                // null, which bt_OK_Click treats like an empty value.
                if (!this.native)
                {
                    CompleteAccess = this.DeviceIni.ReadString(this.initCmdSectionName, "CompleteAccess", "", 500);

                }


                // The radios only matter for types whose name starts with "U"; an empty Type also
                // hides them because StartsWith("U") is false.
                if (!MyDataType.StartsWith("U"))
                {
                    this.rB_Dec.Visible = false;
                    this.rB_Hex.Visible = false;
                }

                // The stored Transition is a comma list such as "IP,SO", giving [IP, SO]; unknown
                // tokens and the single empty token from an empty string are skipped by the
                // switch.
                List<string> transListInfo = this.transition.Split(new char[] { ',' }).ToList();
                foreach (string t in transListInfo)
                {
                    switch (t)
                    {
                        case "IP":
                            this.transList.Add(Trans.IP);
                            break;
                        case "OS":
                            this.transList.Add(Trans.OS);
                            break;
                        case "PS":
                            this.transList.Add(Trans.PS);
                            break;
                        case "SO":
                            this.transList.Add(Trans.SO);
                            break;
                        case "SP":
                            this.transList.Add(Trans.SP);
                            break;
                    }
                }
            }       
        }

        #endregion
        #region Form Event
        /// <summary>
        /// Fill the controls with the data of the init command
        /// </summary>
        private void AddCoEInitCommandForm_Load(object sender, EventArgs e)
        {
            // Example: index 24672 becomes "0x6060"; the sub index box gets hex without a prefix,
            // so sub index 10 shows as "A". In Add mode both fields start as 0.
            this.tB_Index.Text = "0x" + Convert.ToString(this.EditInitIndex, 16).ToUpper();
            this.tB_SubIndex.Text = Convert.ToString(this.EditInitSubIndex, 16).ToUpper();
            this.tB_Data.Text = "0";
            this.tB_Comment.Text = this.commant;

            // A native command's CompleteAccess flag cannot be changed from this form.
            if (this.native == true)
            {
                this.cB_CompleteAccess.Enabled = false;
            }

            if (this.settingMode == InitSettingMode.Edit)
            {
                // Only the exact text "1" checks the box; any other stored value leaves it
                // unchecked.
                if (!string.IsNullOrWhiteSpace(this.CompleteAccess) && this.CompleteAccess == "1")
                {
                    this.cB_CompleteAccess.Checked = true;
                }
                
                // Index and sub index are fixed while editing because the section name is built
                // from them and OK refuses a changed pair.
                this.tB_Index.Enabled = false;
                this.tB_SubIndex.Enabled = false;
                this.tB_Comment.Enabled = true;
                this.cB_SO.Checked = false;
                // Setting SelectedIndex here fires cB_Direction_SelectedIndexChanged when the
                // selection changes, which resets tB_Data to "0"; the value is therefore loaded
                // into the box only after this step.
                if (this.Ccs == 1)
                {
                    this.cB_Direction.SelectedIndex = 1;
                }
                else
                {
                    this.cB_Direction.SelectedIndex = 0;
                }

                if (this.isEnum == true)
                {
                    this.cB_Value.Visible = true;
                    this.tB_Data.Visible = false;
                    this.rB_Dec.Visible = false;
                    this.rB_Hex.Visible = false;
                    // Hex without a prefix, for example "6060"; ShowEnumValue parses it back with
                    // base 16 to find the objEnum entry.
                    string indexInfo = this.EditInitIndex.ToString("X");
                    // Leading zeros are trimmed so the stored Data matches the ordinal keys of
                    // objEnum: "01" becomes "1", and "00" becomes empty and is reset to "0".
                    this.EditInitData =this.EditInitData.TrimStart(new char[] { '0' });
                    if(this.EditInitData  == string.Empty)
                    {
                        this.EditInitData ="0";
                    }
                    this.cB_Value.SelectedItem = this.ShowEnumValue(indexInfo, this.EditInitData);
                }
                else
                {
                    // The stored data is little-endian hex; the box shows its value, as the command
                    // list does, and OK compares the box against it.
                    this.EditInitData = Obledex.ESIPaser.Utility.GetValueFromDataType(this.MyDataType, this.EditInitData).ToString();
                    this.tB_Data.Text = this.EditInitData;
                }
            }
            else
            {
                // A new command starts with the SO transition selected.
                this.cB_SO.Checked = true;
            }
            // Runs in both modes, but transList is only filled by InitCmdAttach in Edit mode, so
            // Add mode keeps the defaults set above.
            foreach (Trans t in this.transList)
            {
                switch (t)
                {
                    case Trans.IP:
                        this.cB_IP.Checked = true;
                        break;
                    case Trans.OS:
                        this.cB_OS.Checked = true;
                        break;
                    case Trans.PS:
                        this.cB_PS.Checked = true;
                        break;
                    case Trans.SO:
                        this.cB_SO.Checked = true;
                        break;
                    case Trans.SP:
                        this.cB_SP.Checked = true;
                        break;
                }
            }
            // Called last so the direction choice is already set; it returns at once in Edit mode
            // and leaves the tree empty.
            this.CreateInitCmd();
        }
        #endregion

        #region SSCDM
        private void CreateInitCmd()
        {
            // The tree is rebuilt from scratch each time the direction changes, so nodes from the
            // previous filter do not remain.
            this.treeList_CoEObjectDic.ClearNodes();

            if (this.settingMode ==  InitSettingMode.Edit)
            {
                return;
            }
            List<Obledex.ESIPaser.EntityDataModel.ObjectType> objectList = this.DeviceDb.GetObjectList();
            foreach (Obledex.ESIPaser.EntityDataModel.ObjectType item in objectList)
            {
                // Index is parsed as a decimal string; an empty value gives -1.
                int index = string.IsNullOrWhiteSpace(item.Index) ? -1 : int.Parse(item.Index);
                // Only objects above 8192 (0x2000) are listed; smaller indices, including the -1
                // from an empty Index, are passed over.
                if (index > 8192)
                {
                    if (index == -1)
                    {
                        break;
                    }
                    // The first name entry is used; FirstOrDefault on an empty name list yields
                    // null, and reading Name then throws.
                    string name = item.ObjectType_Name.FirstOrDefault().Name;
                    // Pairs of [sub item name, default data], used to look up defaults by name in
                    // CheckSubObj and ChechBaseDataType.
                    List<string[]> objSubItemArry = new List<string[]>();
                    List<Obledex.ESIPaser.EntityDataModel.ObjectType_ObjectInfoType_SubItem> objSubItem = this.DeviceDb.GetObjectInfoSubItemList(item);
                    if (objSubItem != null)
                    {
                        foreach (Obledex.ESIPaser.EntityDataModel.ObjectType_ObjectInfoType_SubItem subItem in objSubItem)
                        {
                            string[] objSubItemItem = new string[2];
                            objSubItemItem[0] = subItem.Name;
                            objSubItemItem[1] = subItem.Info_DefaultData;
                            objSubItemArry.Add(objSubItemItem);
                        }
                    }


                    string type = item.Type;
                    string rw = item.Flags_Access;
                    string subObjIndex = string.Empty;
                    // subObjIndex receives the default of the object's sub index 0 when that
                    // entry's name matches the first sub item's name; it feeds the Value column
                    // further down.
                    List<string[]> choose = this.CheckSubObj(type, objSubItemArry, ref subObjIndex);
                    // With the second direction selected, an object is dropped when its own access
                    // is not "Rw" and it has no writable simple sub items.
                    if (this.cB_Direction.SelectedIndex == 1 && rw != "Rw" && (choose == null || choose.Count == 0))
                    {
                        //data cannot edit
                        continue;
                    }
                    // If no simple sub items were found, array elements of the type are tried
                    // instead; ChechBaseDataType returns null for types it does not expand.
                    if (choose == null || choose.Count == 0)
                    {
                        choose = this.ChechBaseDataType(item.Type, objSubItemArry);
                    }

                    string pdoMaping = item.Flags_PdoMapping;
                    string rxpdo = string.Empty;
                    // "N" is tested first and "TR" before the single letters, since "TR" also
                    // contains "T" and "R"; for example "TR" shows "RX TX" and "R" shows "RX --".
                    // A flag matching none of these leaves an empty text.
                    if (pdoMaping.Contains("N"))
                    {
                        rxpdo = "-- --";
                    }
                    else if (pdoMaping.Contains("TR"))
                    {
                        rxpdo = "RX TX";
                    }
                    else if (pdoMaping.Contains("T"))
                    {
                        rxpdo = "-- TX";
                    }
                    else if (pdoMaping.Contains("R"))
                    {
                        rxpdo = "RX --";
                    }
                    
                    string inputType = this.DeviceDb.GetMyDataType(item);
                    bool isEnum = false;
                    // Enum lookup is only tried when Utility.IsBasedDataType returns 0; a true
                    // result also records the object's enum map in objEnum.
                    if (Utility.IsBasedDataType(inputType) == 0)
                    {
                        isEnum = this.IsEnumDataType(index, inputType);
                    }
                    if (isEnum == true)
                    {
                        // "ENUM" in the type column is how ShowTool later tells that the value
                        // must be picked from cB_Value.
                        inputType = "ENUM";
                    }

                    // DefaultData is preferred, then DefaultValue, then the sub index 0 default;
                    // -1 marks a missing value, so a real default of -1 shows as "-".
                    int defaultData = -1;
                    int defaultValue = -1;
                    if (item.ObjectType_ObjectInfoType.FirstOrDefault() != null)
                    {
                        defaultData = item.ObjectType_ObjectInfoType.FirstOrDefault().DefaultData == "" ? -1 : int.Parse(item.ObjectType_ObjectInfoType.FirstOrDefault().DefaultData);
                        defaultValue = item.ObjectType_ObjectInfoType.FirstOrDefault().DefaultValue == "" ? -1 : int.Parse(item.ObjectType_ObjectInfoType.FirstOrDefault().DefaultValue);
                    }

                    string value = "-";
                    if (defaultData != -1)
                    {
                        // Example: default 16 gives "16 (0x" followed by GetEvenByteLength("10")
                        // and ")"; ShowTool later keeps only the text before "(".
                        value = defaultData + " (0x" + EIPBuilder.Utility.DataHandling.GetEvenByteLength(Convert.ToString(defaultData, 16)) + ")";
                    }
                    else if (defaultValue != -1)
                    {
                        value = defaultValue + " (0x" + EIPBuilder.Utility.DataHandling.GetEvenByteLength(Convert.ToString(defaultValue, 16)) + ")";
                    }
                    else if (objSubItemArry != null && objSubItemArry.Count != 0 && !string.IsNullOrWhiteSpace(subObjIndex))
                    {
                        // subObjIndex is parsed as hex and turned back into hex text, so the part
                        // before the bracket is the raw stored text.
                        value = subObjIndex + " (0x" + EIPBuilder.Utility.DataHandling.GetEvenByteLength(Convert.ToString(Convert.ToInt32(subObjIndex, 16), 16)) + ")";
                    }

                    // Column order must match the CURR_ constants: hex index, name, flags, type,
                    // value, lower-case hex index, shading count, object type.
                    TreeListNode rootNode = this.treeList_CoEObjectDic.AppendNode(
                        new object[] 
                        { 
                            "0x" + Convert.ToString(index, 16).ToUpper(), 
                            name, 
                             rxpdo + "(" + rw + "," + rw + "," + rw + ")", 
                            inputType, 
                            value, 
                            "0x" + Convert.ToString(index, 16), this.drowColorCount1,type
                        }, null);
                    // The "root" tag is how ShowTool and the draw handler tell objects from sub
                    // items.
                    rootNode.Tag = "root";
                    if (choose != null)
                    {
                        foreach (string[] chooseSub in choose)
                        {
                            // Child columns: sub index, name, PDO text with access, type, default,
                            // and the parent's upper-case hex index in column 5 for ShowTool; the
                            // shading and object type columns stay empty.
                            rootNode.Nodes.Add(new object[] { chooseSub[0], chooseSub[1], chooseSub[2] + "(" + chooseSub[3] + "," + chooseSub[3] + "," + chooseSub[3] + ")", chooseSub[4], chooseSub[5], "0x" + Convert.ToString(index, 16).ToUpper(), "", "" });
                        }
                    }
                    this.drowColorCount1++;
                }
            }
        }

        /// <summary>
        /// Pairs the i-th comma-separated name with the i-th default; if there are fewer defaults
        /// than names, the indexing throws.
        /// </summary>
        private List<string[]> CreateobjSubItem(string objSubName, string objSubDefaultData)
        {
            List<string[]> objSubItemArry = new List<string[]>();
            string[] subNames = objSubName.Split(new char[] { ',' });
            string[] subDefaults = objSubDefaultData.Split(new char[] { ',' });
            for (int i = 0; i < subNames.Length; i++)
            {
                string[] sufObjItem = new string[2];
                sufObjItem[0] = subNames[i];
                sufObjItem[1] = subDefaults[i];
                objSubItemArry.Add(sufObjItem);
            }
            return objSubItemArry;
        }

        /// <summary>
        /// Returns true only for a non-empty enum list; the map is stored under the decimal index
        /// even when empty.
        /// </summary>
        private bool IsEnumDataType(int objIndex, string myType)
        {

            List<string> enums = this.DeviceDb.GetDataTypeEnumInfoList(myType);
            bool isEnum = enums == null || enums.Count <= 0 ? false : true;
            Dictionary<string, string> Datavalue = new Dictionary<string, string>();
            for (int i = 0; enums != null && i < enums.Count; i++)
            {
                Datavalue.Add(i.ToString(), enums[i]);
            }

            // Only the first map stored for an index is kept; later calls for the same index
            // return a result but leave objEnum unchanged.
            if (!this.objEnum.ContainsKey(objIndex.ToString()))
            {
                this.objEnum.Add(objIndex.ToString(), Datavalue);
            }
            return isEnum;
        }
        /// <summary>
        /// Expands array-typed sub items of a type into one row per element. It returns null when
        /// IsBasedDataType is non-zero and an empty list when the type has no sub items.
        /// </summary>
        private List<string[]> ChechBaseDataType(string objType, List<string[]> objSubItemArry)
        {
            List<string[]> result = new List<string[]>();
            if (Utility.IsBasedDataType(objType) != 0)
            {
                return null;
            }
            List<Obledex.ESIPaser.EntityDataModel.DataTypeType_SubItemType> objSubItemList = this.DeviceDb.GetDataTypeSubItemList(objType);
            if (objSubItemList == null )
            {
                return result;
            }
            foreach (Obledex.ESIPaser.EntityDataModel.DataTypeType_SubItemType item1 in objSubItemList)
            {
                string subIdx = item1.SubIdx;
                // Sub index 0 is skipped, so only the element sub items are expanded.
                if (subIdx == "0")
                {
                    continue;
                }
                else
                {
                    string subItemType = item1.Type;
                    if (Utility.IsBasedDataType(subItemType) == 0)
                    {
                        Obledex.ESIPaser.EntityDataModel.DataTypeType dataType = this.DeviceDb.GetDataType(subItemType);
                        string baseType = string.Empty;
                        int elements = -1;
                        int lBound = -1;
                        if (dataType != null)
                        {
                            baseType = dataType.BaseType;
                            Obledex.ESIPaser.EntityDataModel.DataTypeType_ArrayInfoType arrayInfo = this.DeviceDb.GetDataTypeArrayInfo(subItemType);
                            if (arrayInfo != null)
                            {
                                elements = string.IsNullOrWhiteSpace(arrayInfo.Elements) ? -1 : int.Parse(arrayInfo.Elements);
                                lBound = string.IsNullOrWhiteSpace(arrayInfo.LBound) ? -1 : int.Parse(arrayInfo.LBound);
                            }
                        }
                        // Without array info, elements stays -1 and the sub item adds no rows.
                        if (elements != -1)
                        {
                            // Rows run from LBound for Elements entries: LBound 1 and Elements 3
                            // give rows 1, 2 and 3, named "Index 1" to "Index 3", each marked "--
                            // --" and "RW" with the array's base type.
                            for (int i = lBound; i < elements + lBound; i++)
                            {
                                string[] subItemItem = new string[6];
                                subItemItem[0] = i.ToString();
                                subItemItem[1] = "Index " + i;
                                subItemItem[2] = "-- --";
                                subItemItem[3] = "RW";
                                subItemItem[4] = baseType;
                                subItemItem[5] = "-";
                                foreach (string[] a in objSubItemArry)
                                {
                                    // A default is found only if a sub item of the object is named
                                    // exactly "Index i"; the last match wins, otherwise "-" stays.
                                    if (a[0] == subItemItem[1])
                                    {
                                        subItemItem[5] = a[1];
                                    }
                                }
                                result.Add(subItemItem);
                            }
                        }
                    }
                }

            }
            return result;
        }
        /// <summary>
        /// Returns writable sub items of simple type as six-field rows [sub index, name, PDO text,
        /// access, type, default], or null when the type has no sub items; it also fills objSubItem
        /// with the sub index 0 default.
        /// </summary>
        private List<string[]> CheckSubObj(string type, List<string[]> objSubItemArry, ref string objSubItem)
        {

            List<string[]> result = new List<string[]>();
            List<Obledex.ESIPaser.EntityDataModel.DataTypeType_SubItemType> objSubItemList = this.DeviceDb.GetDataTypeSubItemList(type);
            if (objSubItemList == null || objSubItemList.Count == 0)
            {
                return null;
            }
            foreach (Obledex.ESIPaser.EntityDataModel.DataTypeType_SubItemType item1 in objSubItemList)
            {
                string[] subItemItem = new string[6];
                subItemItem[0] = item1.SubIdx;
                subItemItem[1] = item1.Name;
                // Sub index 0 holds the sub item count; it is not offered as a row, but its
                // default is taken from the first entry of objSubItemArry when the names agree.
                if (subItemItem[0] == "0")// Max Sub Items
                {
                    if (objSubItemArry.Count > 0)
                    {
                        string[] temp = objSubItemArry.ToArray()[0];
                        if (subItemItem[1] == temp[0])
                        {
                            objSubItem = temp[1];
                        }
                    }
                    continue;
                }

                subItemItem[3] = item1.Flags_Access;
                // Any access containing "Ro" is left out, since such a sub item cannot be written.
                if (subItemItem[3].Contains("Ro"))
                {
                    continue;
                }
                subItemItem[4] = item1.Type;
                // Only sub items for which IsBasedDataType is non-zero become rows; the others get
                // no entry here.
                if (Utility.IsBasedDataType(subItemItem[4]) != 0)
                {
                    string pdoMaping = item1.Flags_PdoMapping;
                    subItemItem[2] = string.Empty;
                    if (pdoMaping.Contains("N"))
                    {
                        subItemItem[2] = "-- --";
                    }
                    else if (pdoMaping.Contains("TR"))
                    {
                        subItemItem[2] = "RX TX";
                    }
                    else if (pdoMaping.Contains("T"))
                    {
                        subItemItem[2] += "-- TX";
                    }
                    else if (pdoMaping.Contains("R"))
                    {
                        subItemItem[2] += "RX --";
                    }
                    subItemItem[5] = "-";
                    // The last sub item with the same name supplies the default; without one the
                    // default stays "-".
                    foreach (string[] a in objSubItemArry)
                    {
                        if (a[0] == subItemItem[1])
                        {
                            subItemItem[5] = a[1];
                        }
                    }
                    result.Add(subItemItem);
                }
            }
            return result;
        }
        #endregion
        #region Button Event
        /// <summary>
        /// Handle the form with escape and enter key
        /// </summary>
        private void AddCoEInitCommandForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set in InitializeComponent, so these keys reach the form even while a
            // child control has focus.
            if (e.KeyData == Keys.Escape)
            {
                this.Close();
            }
            if (e.KeyData == Keys.Enter)
            {
                // Enter goes through the OK button so the same validation and INI writes run as
                // for a mouse click.
                this.btnOk.PerformClick();
            }
        }
        #endregion
        #region Form Event
        private void cultureManager1_UICultureChanged(System.Globalization.CultureInfo newCulture)
        {
            var t = Infralution.Localization.CultureManager.ApplicationUICulture;
        }

        /// <summary>
        /// btnOk has DialogResult OK, so the dialog closes after this handler unless a check sets
        /// DialogResult to None. The order is: convert the value to hex, parse index and sub index,
        /// record the pair in the shared list, build the transition text, then write the INI
        /// section for the mode.
        /// </summary>
        private void bt_OK_Click(object sender, EventArgs e)
        {
            //Create Empty Variable for Data
            string HexData = string.Empty;
            int intData;
            //Check Radio Button
            try
            {
                // For "U" types in decimal mode, "255" becomes "FF" before GetReverseFromDataType;
                // in hex mode the box text is passed on as typed.
                if (this.MyDataType.StartsWith("U"))
                {
                    if (rB_Dec.Checked)
                    {
                        //Convert to Dec
                        if (string.IsNullOrEmpty(this.tB_Data.Text))
                        {
                            // Setting None keeps the dialog open so the user can enter a value.
                            this.DialogResult = DialogResult.None;
                            return;
                        }
                        intData = Convert.ToInt32(this.tB_Data.Text, 10);
                        HexData = Convert.ToString(intData, 16).ToUpper();
                    }
                    if (rB_Hex.Checked)
                    {
                        //Directy Using it
                        HexData = tB_Data.Text;
                    }
                    //Revert Data(0xAB BA)
                    HexData = Utility.GetReverseFromDataType(HexData, this.MyDataType);
                }
                else if (Utility.IsDataType(this.MyDataType))
                {
                    HexData = Utility.GetReverseFromDataType(this.tB_Data.Text, this.MyDataType);
                }
                else
                {
                    HexData = string.Empty;
                }
            }
            catch (System.NullReferenceException nre)
            {
                return;
            }
            uint indexUint = 0;
            // Both boxes are parsed by DataHandling.UIntTryParse; a failure keeps the dialog open
            // and writes nothing.
            bool sucessed = EIPBuilder.Utility.DataHandling.UIntTryParse(tB_Index.Text, out indexUint);
            if (!sucessed)
            {
                this.DialogResult = DialogResult.None;
                return;
            }

            uint subIndexUint = 0;
            sucessed = EIPBuilder.Utility.DataHandling.UIntTryParse(tB_SubIndex.Text, out subIndexUint);
            if (!sucessed)
            {
                this.DialogResult = DialogResult.None;
                return;
            }
            CoeInitCmdInfo coeCmdTemp = new CoeInitCmdInfo();
            coeCmdTemp.Index = (int)indexUint;
            coeCmdTemp.SubIndex = (int)subIndexUint;
            // The pair is added before any mode-specific check, so it is present in the caller's
            // list even when Edit mode returns early below.
            this.coeInitCmdList.Add(coeCmdTemp);

            string action = string.Empty;

            // Builds a comma list in the fixed order IP, OS, PS, SO, SP; IP and SO checked give
            // "IP,SO," and the trailing comma is trimmed to "IP,SO".
            if (this.cB_IP.Checked)
            {
                action = Trans.IP.ToString() + ",";
            }
            if (this.cB_OS.Checked)
            {
                action += Trans.OS.ToString() + ",";
            }
            if (this.cB_PS.Checked)
            {
                action += Trans.PS.ToString() + ",";
            }
            if (this.cB_SO.Checked)
            {
                action += Trans.SO.ToString() + ",";
            }
            if (this.cB_SP.Checked)
            {
                action += Trans.SP.ToString();
            }
            action = action.TrimEnd(new char[] { ',' });

            if (this.settingMode == InitSettingMode.Add)
            {
                string sections = this.DeviceIni.ReadString("Device", "InitCmdSections", "", 500);
                // The section name uses decimal numbers, so index 0x6060 with sub index 0 gives
                // "InitCmd_24672_0".
                string cur = "InitCmd_" + indexUint + "_" + subIndexUint;
                string curNative = this.DeviceIni.ReadString(cur, "MyNativeInitCmd", "", 1000);
                // For an existing native command no new section is created: its name is moved to
                // the end of InitCmdSections and it is marked "Edit". For example
                // "A,InitCmd_24672_0,B" becomes "A,B,InitCmd_24672_0".
                if (curNative == "T")//init command is native, we do not create section
                {
                    //remove section
                    List<string> sectionList = sections.Split(new char[] { ',' }).ToList<string>();
                    sectionList.Remove(cur);
                    string sectionContent = string.Empty;
                    foreach (string section in sectionList)
                    {
                        sectionContent += section + ",";
                    }
                    sectionContent += cur;
                    //write back
                    this.DeviceIni.WriteString("Device", "InitCmdSections", sectionContent);
                    this.DeviceIni.WriteString(cur, "Symbol", "Edit");
                }
                else
                {
                    // An empty list gets the name alone so no leading comma is written.
                    if (string.IsNullOrWhiteSpace(sections))
                    {
                        this.DeviceIni.WriteString("Device", "InitCmdSections", cur);
                    }
                    else
                    {
                        this.DeviceIni.WriteString("Device", "InitCmdSections", sections + "," + cur);
                    }
                    this.DeviceIni.WriteString(cur, "Symbol", "Add");
                    this.DeviceIni.WriteString(cur, "MyNativeInitCmd", "F");
                }

                // Checked writes "1"; unchecked writes "0" only when no CompleteAccess was read
                // before, otherwise the key is left as it is.
                if (this.cB_CompleteAccess.Checked == true)
                {
                    this.DeviceIni.WriteString(cur,"CompleteAccess", "1");
                }
                else if (string.IsNullOrWhiteSpace(this.CompleteAccess) && this.cB_CompleteAccess.Checked == false)
                {
                    this.DeviceIni.WriteString(cur, "CompleteAccess", "0");
                }
                this.DeviceIni.WriteString(cur, "Transition", action);
                this.DeviceIni.WriteString(cur, "Index", indexUint.ToString());
                this.DeviceIni.WriteString(cur, "SubIndex", subIndexUint.ToString());
                if (this.isEnum)
                {
                    this.DeviceIni.WriteString(cur, "Type", this.DataType);
                }
                else
                {
                    this.DeviceIni.WriteString(cur, "Type", this.MyDataType);
                }


                // The first direction entry is stored as Ccs 2 and the second as Ccs 1, the
                // inverse of the mapping Load uses.
                if (this.cB_Direction.SelectedIndex == 0)
                {
                    this.DeviceIni.WriteString(cur, "Ccs", "2");
                }
                else
                {
                    this.DeviceIni.WriteString(cur, "Ccs", "1");
                }

                this.DeviceIni.WriteString(cur, "Comment", this.tB_Comment.Text);
                string tDT = string.Empty;
                // A visible cB_Value means an enum: the selected text is turned back into its
                // ordinal key via objEnum under the decimal index, then passed through
                // GetEvenByteLength.
                if (cB_Value.Visible)
                {
                    tDT = this.cB_Value.SelectedItem.ToString();
                    string temp = EIPBuilder.Utility.DataHandling.GetEvenByteLength(this.EnumFindKey(indexUint.ToString(), tDT));
                    this.DeviceIni.WriteString(cur, "Data", temp);
                }
                else
                {
                    this.DeviceIni.WriteString(cur, "Data", HexData);
                }
            }
            else if (settingMode == InitSettingMode.Edit)
            {
                // The edited section is only rewritten for the same pair it was loaded with;
                // otherwise nothing is written and the dialog still closes with OK.
                if (EditInitIndex != indexUint || EditInitSubIndex != subIndexUint)
                {
                    return;
                }

                // For a native or already edited command only Data changes, and only when the box
                // text differs from the value shown at load time.
                if (string.IsNullOrWhiteSpace(this.symbol) || this.symbol == "Edit")
                {
                    if (this.tB_Data.Text != this.EditInitData)
                    {
                        this.DeviceIni.WriteString(this.initCmdSectionName, "Symbol", "Edit");
                        this.DeviceIni.WriteString(this.initCmdSectionName, "Data", HexData);
                    }
                }
                else if (this.symbol == "Add")
                {
                    string tempty = string.Empty;
                    string tHex = tB_Index.Text;
                    int index = Convert.ToInt32(tHex, 16);
        
                    if (this.cB_CompleteAccess.Checked == true)
                    {
                        this.DeviceIni.WriteString(this.initCmdSectionName, "CompleteAccess", "1");
                    }
                    else if (string.IsNullOrWhiteSpace(this.CompleteAccess) && this.cB_CompleteAccess.Checked == false)
                    {
                        this.DeviceIni.WriteString(this.initCmdSectionName, "CompleteAccess", "0");
                    }
                    this.DeviceIni.WriteString(this.initCmdSectionName, "Transition", action);


                    if (this.isEnum)
                    {
                        tempty = this.cB_Value.SelectedItem.ToString();
                        string temp = EIPBuilder.Utility.DataHandling.GetEvenByteLength(this.EnumFindKey(indexUint.ToString(), tempty));
                        this.DeviceIni.WriteString(this.initCmdSectionName, "Data", temp); 
                    }
                    else
                    {
                        this.DeviceIni.WriteString(this.initCmdSectionName, "Data", HexData);
                    }

                    if (this.cB_Direction.SelectedIndex == 0)
                    {
                        this.DeviceIni.WriteString(this.initCmdSectionName, "Ccs", "2");
                    }
                    else
                    {
                        this.DeviceIni.WriteString(this.initCmdSectionName, "Ccs", "1");
                    }
                    this.DeviceIni.WriteString(this.initCmdSectionName, "Comment", this.tB_Comment.Text);
                }
            }
        }
        #endregion

        /// <summary>
        /// Reverse lookup from enum text to ordinal key; if several ordinals share the text the
        /// last one wins, and an unknown text returns an empty string. An index missing from
        /// objEnum throws.
        /// </summary>
        private string EnumFindKey(string index, string value)
        {
            string key = string.Empty;
            Dictionary<string, string> tempDic = this.objEnum[index.ToString()];
            foreach (KeyValuePair<string, string> p in tempDic)
            {
                if (p.Value.ToString() == value)
                {
                    key = p.Key.ToString();
                }
            }
            return key;
        }

        /// <summary>
        /// Rebuilds the tree for the new direction, then refreshes the fields from the focused
        /// node. The first entry disables the data box and enables value validation; the second
        /// does the reverse. Both reset the value to "0".
        /// </summary>
        private void cB_Direction_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.CreateInitCmd();
            this.ShowTool();
            if (this.cB_Direction.SelectedIndex == 0)
            {
                this.cB_ValidateValue.Enabled = true;
                this.tB_Data.Text = "0";
                this.tB_Data.Enabled = false;
            }
            else
            {
                this.cB_ValidateValue.Enabled = false;
                this.tB_Data.Text = "0";
                this.tB_Data.Enabled = true;
            }


        }

        /// <summary>
        /// Copies the focused node into the input fields and decides whether OK is enabled. A "-"
        /// value clears the box to 0; an ENUM type shows the combo; otherwise the decimal part
        /// before "(" is shown, so "16 (0x10)" gives "16".
        /// </summary>
        private void ShowTool()
        {
            TreeListNode clickNode = this.treeList_CoEObjectDic.FocusedNode;
            if (clickNode != null)
            {
                if (clickNode.GetValue(CURR_VALUE).ToString() != "-")
                {
                    if (clickNode.GetValue(CURR_TYPE).ToString().Contains("ENUM"))
                    {
                        string indexInfo = clickNode.GetValue(CURR_INDEX).ToString();
                        string indtexData = clickNode.GetValue(CURR_VALUE).ToString().Split(new char[] { '(' })[0];
                        indtexData = indtexData.Trim(new char[] { ' ' });
                        this.tB_Data.Visible = false;
                        this.rB_Dec.Visible = false;
                        this.rB_Hex.Visible = false;
                        this.cB_Value.Visible = true;
                        this.isEnum = true;
                        this.cB_Value.SelectedItem = this.ShowEnumValue(indexInfo, indtexData);
                    }
                    else
                    {
                        this.isEnum = false;
                        this.tB_Data.Visible = true;
                        this.cB_Value.Visible = false;
                        string data = clickNode.GetValue(CURR_VALUE).ToString().Split(new char[] { '(' })[0];
                        data = data.Trim(new char[] { ' ' });
                        this.tB_Data.Text = data;
                    }

                }
                else
                {
                    this.tB_Data.Visible = true;
                    this.cB_Value.Visible = false;
                    this.tB_Data.Text = "0";
                }
                // Column 7 is empty for child nodes, so DataType is only meaningful after clicking
                // a root node.
                this.DataType = clickNode.GetValue(CURR_OBJTYPE).ToString();
                this.MyDataType = clickNode.GetValue(CURR_TYPE).ToString();

                //Check is type = UINTXX
                if (this.MyDataType.Substring(0, 1) != "U")
                {
                    this.rB_Dec.Visible = false;
                    this.rB_Hex.Visible = false;
                }
                else
                {
                    this.rB_Dec.Visible = true;
                    this.rB_Hex.Visible = true;
                    this.rB_Dec.Checked = true;
                    this.rB_Hex.Checked = false;
                }


                string indexHex = string.Empty;
                // A root node selects the whole object with sub index 0; a child node takes the
                // parent index from column 5 and its own sub index from column 0.
                if (clickNode.Tag != null && clickNode.Tag.ToString().Contains("root"))
                {
                    indexHex = clickNode.GetValue(CURR_INDEX).ToString();
                    this.tB_Index.Text = indexHex;
                    string subIndexHex = "0";
                    this.tB_SubIndex.Text = subIndexHex;
                }
                else
                {
                    indexHex = clickNode.GetValue(CURR_SUBITEM_IDX).ToString();
                    this.tB_Index.Text = indexHex;
                    string subIndexHex = clickNode.GetValue(CURR_SUBINDEX).ToString();
                    this.tB_SubIndex.Text = subIndexHex;
                }

                if (this.cB_Direction.SelectedIndex == 0)
                {
                    this.tB_Comment.Text = "Upload from " + clickNode.GetValue(CURR_NAME).ToString();
                }
                else
                {
                    this.tB_Comment.Text = "Download to " + clickNode.GetValue(CURR_NAME).ToString();
                }

                uint index = 0;
                bool sucessed = EIPBuilder.Utility.DataHandling.UIntTryParse(indexHex, out index);
                if (!sucessed)
                {
                    this.btnOk.Enabled = false;
                    return;
                }

                uint subIndex = 0;
                sucessed = EIPBuilder.Utility.DataHandling.UIntTryParse(tB_SubIndex.Text, out subIndex);
                if (!sucessed)
                {
                    this.btnOk.Enabled = false;
                    return;
                }
                // In Add mode a pair already present in coeInitCmdList disables OK, which stops
                // the same command being added twice.
                if (this.settingMode == InitSettingMode.Add)
                {
                    if (this.coeInitCmdList.Exists(l => l.Index == index && l.SubIndex == subIndex))
                    {
                        this.btnOk.Enabled = false;
                        return;
                    }
                    else
                    {
                        this.btnOk.Enabled = true;
                        return;
                    }

                }
                else if (settingMode == InitSettingMode.Edit)
                {
                    // In Edit mode only the pair being edited may be confirmed.
                    if (this.EditInitIndex != index || this.EditInitSubIndex != subIndex)
                    {
                        this.btnOk.Enabled = false;

                        return;
                    }
                    this.btnOk.Enabled = true;

                }
            }
        }

        /// <summary>
        /// Refills cB_Value with every enum text for the object and returns the text of key. The
        /// index is hex text, with or without "0x", and is converted to the decimal key of objEnum;
        /// a key that is not in the map throws.
        /// </summary>
        private string ShowEnumValue(string indexInfo, string key)
        {
            int index = Convert.ToInt32(indexInfo, 16);
            Dictionary<string, string> tempDic = this.objEnum[index.ToString()];
            key = key.Trim(new char[] { ' ' });
            this.cB_Value.Properties.Items.Clear();
            foreach (KeyValuePair<string, string> p in tempDic)
            {
                this.cB_Value.Properties.Items.Add(p.Value.ToString());
            }
            return tempDic[key];
        }

        private void UpdateButton(bool duplicate)
        {
            if (duplicate)
            {
                this.btnOk.Enabled = false;
            }
            else
            {
                this.btnOk.Enabled = true;
            }
        }
        private void treeList_CoEObjectDic_AfterFocusNode(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
        {

        }

        private void treeList_CoEObjectDic_Click(object sender, EventArgs e)
        {
            this.ShowTool();
        }

        /// <summary>
        /// For "U" types only digits and Backspace (8) are accepted. For other types the ASCII
        /// range from '-' to '9' is accepted, which covers the minus sign, '.', '/' and the digits.
        /// </summary>
        private void tB_Data_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(this.MyDataType))
            {
                if (this.MyDataType.Substring(0, 1) == "U")
                {
                    if ((e.KeyChar < '0' || e.KeyChar > '9') && e.KeyChar != 8)
                    {
                        e.Handled = true;
                    }
                }
                else
                {
                    if ((e.KeyChar < '-' || e.KeyChar > '9') && e.KeyChar != 8)
                    {
                        e.Handled = true;
                    }
                }
            }
           

        }

        /// <summary>
        /// Switching to hex rewrites decimal text as prefixed hex, for example "255" becomes "0x"
        /// followed by GetEvenByteLength("FF"); text already containing "0x" is left as it is.
        /// </summary>
        private void rB_Hex_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rB_Hex.Checked && !string.IsNullOrEmpty(this.tB_Data.Text))
            {
                string num = this.tB_Data.Text;
                if (num.IndexOf("0x") < 0)
                {
                    try
                    {
                        num = Convert.ToInt32(this.tB_Data.Text).ToString("X");
                        num = EIPBuilder.Utility.DataHandling.GetEvenByteLength(num);
                        this.tB_Data.Text = ("0x" + num);
                    }
                    catch (NullReferenceException nre)
                    {
                        return;
                    }

                }

            }

        }

        /// <summary>
        /// Switching to decimal converts prefixed hex text back with ToHexInt; plain decimal text
        /// is left unchanged.
        /// </summary>
        private void rB_Dec_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rB_Dec.Checked && !string.IsNullOrEmpty(this.tB_Data.Text))
            {
                int dec = 0;
                if (this.tB_Data.Text.IndexOf("0x") >= 0)
                {
                    try
                    {
                        dec = this.tB_Data.Text.ToHexInt();
                        this.tB_Data.Text = dec.ToString();
                    }
                    catch (NullReferenceException nre)
                    {
                        return;
                    }

                }
            }

        }
        private void treeList_CoEObjectDic_CustomDrawNodeCell(object sender, DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs e)
        {
            //Shade every other root row
            if (e.Node.Tag != null && e.Node.Tag.ToString().Contains("root"))
            {
                // Root nodes whose stored count is even (0, 2, 4, ...) get a Gainsboro background
                // before the default cell painting.
                if (System.Convert.ToInt32(e.Node.GetValue(CURR_COLORCOUNT).ToString()) % 2 == 0)
                {
                    System.Drawing.Brush c = System.Drawing.Brushes.Gainsboro;

                    e.Graphics.FillRectangle(c, e.Bounds);
                }

            }

            this.treeList_CoEObjectDic.Painter.DefaultPaintHelper.DrawNodeCell(e);
            // Handled stops the tree from painting the cell again over the background that was
            // just drawn.
            e.Handled = true;


        }



        /// <summary>
        /// A lone "0" is cleared on click so typing replaces it instead of adding to it.
        /// </summary>
        private void tB_Data_Click(object sender, EventArgs e)
        {
            if (this.tB_Data.Text == "0")
            {
                this.tB_Data.Text = string.Empty;
            }
        }

        /// <summary>
        /// Closing on Cancel comes from btnCancel.DialogResult being Cancel; this handler adds no
        /// behavior.
        /// </summary>
        private void bt_Canel_Click(object sender, EventArgs e)
        {
        }

        private void tableLayoutPanel3_Paint(object sender, PaintEventArgs e)
        {

        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout. The order of the tree columns here defines the positions that the CURR_
        /// constants and the node value arrays rely on. btnOk's OK dialog result and the form's
        /// KeyPreview are also set here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddCoEInitCommandForm));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.lb_CoEObjectDictionary = new System.Windows.Forms.Label();
            this.treeList_CoEObjectDic = new DevExpress.XtraTreeList.TreeList();
            this.treeList_CoEObjIndex = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_CoEObjName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_CoEObjFlags = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_CoEObjType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_CoEObjValue = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_Index = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_ColorCount = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeList_Type = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cB_Value = new DevExpress.XtraEditors.ComboBoxEdit();
            this.rB_Hex = new System.Windows.Forms.RadioButton();
            this.rB_Dec = new System.Windows.Forms.RadioButton();
            this.tB_SubIndex = new System.Windows.Forms.TextBox();
            this.lb_SubIndex = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lb_Value = new System.Windows.Forms.Label();
            this.tB_Data = new System.Windows.Forms.TextBox();
            this.tB_Comment = new System.Windows.Forms.TextBox();
            this.tB_Index = new System.Windows.Forms.TextBox();
            this.lb_Index = new System.Windows.Forms.Label();
            this.lb_General = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.cB_OS = new System.Windows.Forms.CheckBox();
            this.cB_SP = new System.Windows.Forms.CheckBox();
            this.cB_SO = new System.Windows.Forms.CheckBox();
            this.cB_PS = new System.Windows.Forms.CheckBox();
            this.cB_IP = new System.Windows.Forms.CheckBox();
            this.lb_Transition = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.cB_Direction = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lb_Direction = new System.Windows.Forms.Label();
            this.cB_ValidateValue = new System.Windows.Forms.CheckBox();
            this.cB_CompleteAccess = new System.Windows.Forms.CheckBox();
            this.lb_FurtherSatting = new System.Windows.Forms.Label();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.cultureManager1 = new Infralution.Localization.CultureManager();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeList_CoEObjectDic)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cB_Value.Properties)).BeginInit();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cB_Direction.Properties)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel4, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel3, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 4);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.lb_CoEObjectDictionary, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.treeList_CoEObjectDic, 0, 1);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // lb_CoEObjectDictionary
            // 
            resources.ApplyResources(this.lb_CoEObjectDictionary, "lb_CoEObjectDictionary");
            this.lb_CoEObjectDictionary.Name = "lb_CoEObjectDictionary";
            // 
            // treeList_CoEObjectDic
            // 
            resources.ApplyResources(this.treeList_CoEObjectDic, "treeList_CoEObjectDic");
            this.treeList_CoEObjectDic.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeList_CoEObjIndex,
            this.treeList_CoEObjName,
            this.treeList_CoEObjFlags,
            this.treeList_CoEObjType,
            this.treeList_CoEObjValue,
            this.treeList_Index,
            this.treeList_ColorCount,
            this.treeList_Type});
            this.treeList_CoEObjectDic.Name = "treeList_CoEObjectDic";
            this.treeList_CoEObjectDic.AfterFocusNode += new DevExpress.XtraTreeList.NodeEventHandler(this.treeList_CoEObjectDic_AfterFocusNode);
            this.treeList_CoEObjectDic.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.treeList_CoEObjectDic_CustomDrawNodeCell);
            this.treeList_CoEObjectDic.Click += new System.EventHandler(this.treeList_CoEObjectDic_Click);
            // 
            // treeList_CoEObjIndex
            // 
            resources.ApplyResources(this.treeList_CoEObjIndex, "treeList_CoEObjIndex");
            this.treeList_CoEObjIndex.FieldName = "Index";
            this.treeList_CoEObjIndex.Name = "treeList_CoEObjIndex";
            this.treeList_CoEObjIndex.OptionsColumn.AllowEdit = false;
            this.treeList_CoEObjIndex.OptionsColumn.AllowSort = false;
            // 
            // treeList_CoEObjName
            // 
            resources.ApplyResources(this.treeList_CoEObjName, "treeList_CoEObjName");
            this.treeList_CoEObjName.FieldName = "Name";
            this.treeList_CoEObjName.Name = "treeList_CoEObjName";
            this.treeList_CoEObjName.OptionsColumn.AllowEdit = false;
            this.treeList_CoEObjName.OptionsColumn.AllowSort = false;
            // 
            // treeList_CoEObjFlags
            // 
            resources.ApplyResources(this.treeList_CoEObjFlags, "treeList_CoEObjFlags");
            this.treeList_CoEObjFlags.FieldName = "Flags";
            this.treeList_CoEObjFlags.Name = "treeList_CoEObjFlags";
            this.treeList_CoEObjFlags.OptionsColumn.AllowEdit = false;
            this.treeList_CoEObjFlags.OptionsColumn.AllowSort = false;
            // 
            // treeList_CoEObjType
            // 
            resources.ApplyResources(this.treeList_CoEObjType, "treeList_CoEObjType");
            this.treeList_CoEObjType.FieldName = "Type";
            this.treeList_CoEObjType.Name = "treeList_CoEObjType";
            this.treeList_CoEObjType.OptionsColumn.AllowEdit = false;
            this.treeList_CoEObjType.OptionsColumn.AllowSort = false;
            // 
            // treeList_CoEObjValue
            // 
            resources.ApplyResources(this.treeList_CoEObjValue, "treeList_CoEObjValue");
            this.treeList_CoEObjValue.FieldName = "Value";
            this.treeList_CoEObjValue.Name = "treeList_CoEObjValue";
            this.treeList_CoEObjValue.OptionsColumn.AllowEdit = false;
            this.treeList_CoEObjValue.OptionsColumn.AllowSort = false;
            // 
            // treeList_Index
            // 
            resources.ApplyResources(this.treeList_Index, "treeList_Index");
            this.treeList_Index.FieldName = "treeList_Index";
            this.treeList_Index.Name = "treeList_Index";
            this.treeList_Index.OptionsColumn.AllowEdit = false;
            this.treeList_Index.OptionsColumn.AllowSort = false;
            // 
            // treeList_ColorCount
            // 
            resources.ApplyResources(this.treeList_ColorCount, "treeList_ColorCount");
            this.treeList_ColorCount.FieldName = "treeList_ColorCount";
            this.treeList_ColorCount.Name = "treeList_ColorCount";
            this.treeList_ColorCount.OptionsColumn.AllowEdit = false;
            this.treeList_ColorCount.OptionsColumn.AllowSort = false;
            // 
            // treeList_Type
            // 
            resources.ApplyResources(this.treeList_Type, "treeList_Type");
            this.treeList_Type.FieldName = "treeList_Type";
            this.treeList_Type.Name = "treeList_Type";
            this.treeList_Type.OptionsColumn.AllowEdit = false;
            this.treeList_Type.OptionsColumn.AllowSort = false;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.cB_Value);
            this.panel1.Controls.Add(this.rB_Hex);
            this.panel1.Controls.Add(this.rB_Dec);
            this.panel1.Controls.Add(this.tB_SubIndex);
            this.panel1.Controls.Add(this.lb_SubIndex);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.lb_Value);
            this.panel1.Controls.Add(this.tB_Data);
            this.panel1.Controls.Add(this.tB_Comment);
            this.panel1.Controls.Add(this.tB_Index);
            this.panel1.Controls.Add(this.lb_Index);
            this.panel1.Controls.Add(this.lb_General);
            this.panel1.Name = "panel1";
            // 
            // cB_Value
            // 
            resources.ApplyResources(this.cB_Value, "cB_Value");
            this.cB_Value.Name = "cB_Value";
            this.cB_Value.Properties.AccessibleDescription = resources.GetString("cB_Value.Properties.AccessibleDescription");
            this.cB_Value.Properties.AccessibleName = resources.GetString("cB_Value.Properties.AccessibleName");
            this.cB_Value.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("cB_Value.Properties.Appearance.Font")));
            this.cB_Value.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("cB_Value.Properties.Appearance.FontSizeDelta")));
            this.cB_Value.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("cB_Value.Properties.Appearance.FontStyleDelta")));
            this.cB_Value.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("cB_Value.Properties.Appearance.GradientMode")));
            this.cB_Value.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("cB_Value.Properties.Appearance.Image")));
            this.cB_Value.Properties.Appearance.Options.UseFont = true;
            this.cB_Value.Properties.AutoHeight = ((bool)(resources.GetObject("cB_Value.Properties.AutoHeight")));
            this.cB_Value.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.cB_Value.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cB_Value.Properties.Buttons"))))});
            this.cB_Value.Properties.NullValuePrompt = resources.GetString("cB_Value.Properties.NullValuePrompt");
            this.cB_Value.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("cB_Value.Properties.NullValuePromptShowForEmptyValue")));
            this.cB_Value.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // rB_Hex
            // 
            resources.ApplyResources(this.rB_Hex, "rB_Hex");
            this.rB_Hex.Name = "rB_Hex";
            this.rB_Hex.UseVisualStyleBackColor = true;
            this.rB_Hex.CheckedChanged += new System.EventHandler(this.rB_Hex_CheckedChanged);
            // 
            // rB_Dec
            // 
            resources.ApplyResources(this.rB_Dec, "rB_Dec");
            this.rB_Dec.Checked = true;
            this.rB_Dec.Name = "rB_Dec";
            this.rB_Dec.TabStop = true;
            this.rB_Dec.UseVisualStyleBackColor = true;
            this.rB_Dec.CheckedChanged += new System.EventHandler(this.rB_Dec_CheckedChanged);
            // 
            // tB_SubIndex
            // 
            resources.ApplyResources(this.tB_SubIndex, "tB_SubIndex");
            this.tB_SubIndex.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tB_SubIndex.Name = "tB_SubIndex";
            // 
            // lb_SubIndex
            // 
            resources.ApplyResources(this.lb_SubIndex, "lb_SubIndex");
            this.lb_SubIndex.Name = "lb_SubIndex";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // lb_Value
            // 
            resources.ApplyResources(this.lb_Value, "lb_Value");
            this.lb_Value.Name = "lb_Value";
            // 
            // tB_Data
            // 
            resources.ApplyResources(this.tB_Data, "tB_Data");
            this.tB_Data.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tB_Data.Name = "tB_Data";
            this.tB_Data.Click += new System.EventHandler(this.tB_Data_Click);
            this.tB_Data.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tB_Data_KeyPress);
            // 
            // tB_Comment
            // 
            resources.ApplyResources(this.tB_Comment, "tB_Comment");
            this.tB_Comment.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tB_Comment.Name = "tB_Comment";
            // 
            // tB_Index
            // 
            resources.ApplyResources(this.tB_Index, "tB_Index");
            this.tB_Index.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tB_Index.Name = "tB_Index";
            // 
            // lb_Index
            // 
            resources.ApplyResources(this.lb_Index, "lb_Index");
            this.lb_Index.Name = "lb_Index";
            // 
            // lb_General
            // 
            resources.ApplyResources(this.lb_General, "lb_General");
            this.lb_General.Name = "lb_General";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.cB_OS);
            this.panel2.Controls.Add(this.cB_SP);
            this.panel2.Controls.Add(this.cB_SO);
            this.panel2.Controls.Add(this.cB_PS);
            this.panel2.Controls.Add(this.cB_IP);
            this.panel2.Controls.Add(this.lb_Transition);
            this.panel2.Name = "panel2";
            // 
            // cB_OS
            // 
            resources.ApplyResources(this.cB_OS, "cB_OS");
            this.cB_OS.Name = "cB_OS";
            this.cB_OS.UseVisualStyleBackColor = true;
            // 
            // cB_SP
            // 
            resources.ApplyResources(this.cB_SP, "cB_SP");
            this.cB_SP.Name = "cB_SP";
            this.cB_SP.UseVisualStyleBackColor = true;
            // 
            // cB_SO
            // 
            resources.ApplyResources(this.cB_SO, "cB_SO");
            this.cB_SO.Name = "cB_SO";
            this.cB_SO.UseVisualStyleBackColor = true;
            // 
            // cB_PS
            // 
            resources.ApplyResources(this.cB_PS, "cB_PS");
            this.cB_PS.Name = "cB_PS";
            this.cB_PS.UseVisualStyleBackColor = true;
            // 
            // cB_IP
            // 
            resources.ApplyResources(this.cB_IP, "cB_IP");
            this.cB_IP.Name = "cB_IP";
            this.cB_IP.UseVisualStyleBackColor = true;
            // 
            // lb_Transition
            // 
            resources.ApplyResources(this.lb_Transition, "lb_Transition");
            this.lb_Transition.Name = "lb_Transition";
            // 
            // panel3
            // 
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Controls.Add(this.cB_Direction);
            this.panel3.Controls.Add(this.lb_Direction);
            this.panel3.Controls.Add(this.cB_ValidateValue);
            this.panel3.Controls.Add(this.cB_CompleteAccess);
            this.panel3.Controls.Add(this.lb_FurtherSatting);
            this.panel3.Name = "panel3";
            // 
            // cB_Direction
            // 
            resources.ApplyResources(this.cB_Direction, "cB_Direction");
            this.cB_Direction.Name = "cB_Direction";
            this.cB_Direction.Properties.AccessibleDescription = resources.GetString("cB_Direction.Properties.AccessibleDescription");
            this.cB_Direction.Properties.AccessibleName = resources.GetString("cB_Direction.Properties.AccessibleName");
            this.cB_Direction.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("cB_Direction.Properties.Appearance.Font")));
            this.cB_Direction.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("cB_Direction.Properties.Appearance.FontSizeDelta")));
            this.cB_Direction.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("cB_Direction.Properties.Appearance.FontStyleDelta")));
            this.cB_Direction.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("cB_Direction.Properties.Appearance.GradientMode")));
            this.cB_Direction.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("cB_Direction.Properties.Appearance.Image")));
            this.cB_Direction.Properties.Appearance.Options.UseFont = true;
            this.cB_Direction.Properties.AutoHeight = ((bool)(resources.GetObject("cB_Direction.Properties.AutoHeight")));
            this.cB_Direction.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.cB_Direction.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cB_Direction.Properties.Buttons"))))});
            this.cB_Direction.Properties.Items.AddRange(new object[] {
            resources.GetString("cB_Direction.Properties.Items"),
            resources.GetString("cB_Direction.Properties.Items1")});
            this.cB_Direction.Properties.NullValuePrompt = resources.GetString("cB_Direction.Properties.NullValuePrompt");
            this.cB_Direction.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("cB_Direction.Properties.NullValuePromptShowForEmptyValue")));
            this.cB_Direction.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cB_Direction.SelectedIndexChanged += new System.EventHandler(this.cB_Direction_SelectedIndexChanged);
            // 
            // lb_Direction
            // 
            resources.ApplyResources(this.lb_Direction, "lb_Direction");
            this.lb_Direction.Name = "lb_Direction";
            // 
            // cB_ValidateValue
            // 
            resources.ApplyResources(this.cB_ValidateValue, "cB_ValidateValue");
            this.cB_ValidateValue.Name = "cB_ValidateValue";
            this.cB_ValidateValue.UseVisualStyleBackColor = true;
            // 
            // cB_CompleteAccess
            // 
            resources.ApplyResources(this.cB_CompleteAccess, "cB_CompleteAccess");
            this.cB_CompleteAccess.Name = "cB_CompleteAccess";
            this.cB_CompleteAccess.UseVisualStyleBackColor = true;
            // 
            // lb_FurtherSatting
            // 
            resources.ApplyResources(this.lb_FurtherSatting, "lb_FurtherSatting");
            this.lb_FurtherSatting.Name = "lb_FurtherSatting";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.btnCancel, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnOk, 1, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnCancel.Appearance.Font")));
            this.btnCancel.Appearance.FontSizeDelta = ((int)(resources.GetObject("btnCancel.Appearance.FontSizeDelta")));
            this.btnCancel.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("btnCancel.Appearance.FontStyleDelta")));
            this.btnCancel.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("btnCancel.Appearance.GradientMode")));
            this.btnCancel.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("btnCancel.Appearance.Image")));
            this.btnCancel.Appearance.Options.UseFont = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.bt_Canel_Click);
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnOk.Appearance.Font")));
            this.btnOk.Appearance.FontSizeDelta = ((int)(resources.GetObject("btnOk.Appearance.FontSizeDelta")));
            this.btnOk.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("btnOk.Appearance.FontStyleDelta")));
            this.btnOk.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("btnOk.Appearance.GradientMode")));
            this.btnOk.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("btnOk.Appearance.Image")));
            this.btnOk.Appearance.Options.UseFont = true;
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.Click += new System.EventHandler(this.bt_OK_Click);
            // 
            // cultureManager1
            // 
            this.cultureManager1.ManagedControl = this;
            this.cultureManager1.UICultureChanged += new Infralution.Localization.CultureManager.CultureChangedHandler(this.cultureManager1_UICultureChanged);
            // 
            // AddCoEInitCommandForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.KeyPreview = true;
            this.Name = "AddCoEInitCommandForm";
            this.Load += new System.EventHandler(this.AddCoEInitCommandForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AddCoEInitCommandForm_KeyDown);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeList_CoEObjectDic)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cB_Value.Properties)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cB_Direction.Properties)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
