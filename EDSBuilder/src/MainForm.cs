/*
 * Runs the EDS editor window. It loads an EDS file section by section into the left tree, shows
 * the values of the focused section or key in the right tree, and writes the sections back out as
 * bracketed headers with tab-indented key lines. New, open, drag-and-drop and close all pass
 * through AskIfSaveTheFile, which uses HasModified to offer a save before the current data is
 * dropped. Edits happen in dialog forms; when one returns OK, the form rebuilds the affected trees
 * and sets HasModified. Each method reaches the section data through its own new EdsOperator, and
 * the left tree's focused node decides which section and key an action works on. CheckAll checks
 * the data against the format definitions before either save path writes the file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.IO;
using System.IO.Ports;
using System.Linq;
using DevExpress.XtraEditors;
using EdsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser;
using EDS_Builder.Format;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList;
using Infralution.Localization;
using DevExpress.XtraEditors.Controls;
using DevExpress.Skins;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars;
using System.Collections.Concurrent;

namespace EDS_Builder
{
    public partial class MainForm : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Path of the document being edited. It is null for a new, unsaved document, which makes
        /// Save fall through to Save As. LoadFromFile and Save As set it, and ClearAll sets it back
        /// to null.
        /// </summary>
        private string EdsFilePath;
        /// <summary>
        /// Set after each edit dialog that returns OK and cleared only by ClearAll.
        /// AskIfSaveTheFile offers a save only while it is true. Nothing in the save paths resets
        /// it.
        /// </summary>
        private bool HasModified;

        public MainForm()
        {
            // The culture is fixed before InitializeComponent runs, so the ApplyResources calls
            // there resolve the en-US captions and layout.
            Infralution.Localization.CultureManager.ApplicationUICulture = new System.Globalization.CultureInfo("en-US");
            InitializeComponent();

            EdsOperator OP = new EdsOperator();
            // Format definitions are parsed before NewFile, which reads them through
            // GetRequiredFormat. This instance is not kept.
            OP.ParseFormat();

            InitSkin();
            RegisterEvent();
            // At this point HasModified is still false, so NewFile asks nothing and just builds
            // the required sections.
            NewFile();
        }

        /// <summary>
        /// Turns on form skinning and sets a default skin and font. It then adds one check item per
        /// installed skin to the hosted control's skin menu, and each item's CheckedChanged
        /// switches the application skin.
        /// </summary>
        private void InitSkin()
        {
            SkinManager.EnableFormSkins();
            UserLookAndFeel.Default.SkinName = "Office 2010 Blue";
            DevExpress.Utils.AppearanceObject.DefaultFont = new System.Drawing.Font("Tahoma", 9f);

            SkinContainerCollection currentSkins = SkinManager.Default.Skins;
            for (int i = 0; i < currentSkins.Count; i++)
            {
                var barItem = new BarCheckItem();
                barItem.Caption = currentSkins[i].SkinName;
                this.userControlMainForm.barButtonItem_Skin.ItemLinks.Add(barItem);
                barItem.CheckedChanged += this.barCheckItem_CheckedChanged;
            }
        }

        /// <summary>
        /// Reacts only when an item becomes checked, so unchecking an item keeps the current skin.
        /// The item's caption is the skin name that InitSkin copied into it.
        /// </summary>
        private void barCheckItem_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            BarCheckItem item = (BarCheckItem)e.Item;
            if (!item.Checked) return;

            //set skin to UserLookAndFeel
            UserLookAndFeel.Default.SkinName = item.Caption;
        }

        /// <summary>
        /// Wires the hosted control's trees and toolbar buttons to this form's handlers. Enter on
        /// the right tree does the same as a double-click.
        /// </summary>
        private void RegisterEvent()
        {
            this.userControlMainForm.treeList_Right.DoubleClick += new EventHandler(this.treeList_Right_DoubleClick);
            this.userControlMainForm.treeList_Right.KeyDown += (s, ev) => { if (ev.KeyCode == Keys.Enter) this.treeList_Right_DoubleClick(s, ev); };
            this.userControlMainForm.treeList_Right.ShowingEditor += this.treeList_Right_ShowingEditor;
            // Shares the popup menu's delete handler, so the toolbar Delete button removes the
            // focused key through DeleteKey, not the whole section.
            this.userControlMainForm.barButtonItem_Delete.ItemClick += new ItemClickEventHandler(this.barButtonItem_DelSection_ItemClick);
            this.userControlMainForm.barButtonItem_Add.ItemClick += new ItemClickEventHandler(this.barButtonItem_Add_ItemClick);
            this.userControlMainForm.barButtonItem_Save.ItemClick += new ItemClickEventHandler(this.barButtonItem_Save_ItemClick);
            this.userControlMainForm.barButtonItem_Open.ItemClick += new ItemClickEventHandler(this.barButtonItem_Open_ItemClick);
            this.userControlMainForm.barButtonItem_SaveAs.ItemClick += new ItemClickEventHandler(this.barButtonItem_SaveAs_ItemClick);
            this.userControlMainForm.barButtonItem_New.ItemClick += new ItemClickEventHandler(this.barButtonItem_New_ItemClick);
            this.userControlMainForm.DragEnter += new System.Windows.Forms.DragEventHandler(this.MainForm_DragEnter);
            this.userControlMainForm.DragDrop += new System.Windows.Forms.DragEventHandler(this.MainForm_DragDrop);
            this.userControlMainForm.treeList_Left.FocusedNodeChanged += this.treeList_Left_FocusedNodeChanged;
            this.userControlMainForm.treeList_Left.KeyDown += this.treeList_Left_KeyDown;
            this.userControlMainForm.treeList_Left.MouseDown += this.treeList_Left_MouseDown;
        }

        /// <summary>
        /// Add Entry is enabled only when the focused node is a root node, that is a section; key
        /// nodes sit one level below. A right click then opens the popup.
        /// </summary>
        private void treeList_Left_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (userControlMainForm.treeList_Left.FocusedNode.ParentNode == null)
            {
                this.barButtonItem_AddEntry.Enabled = true;
            }
            else
            {
                this.barButtonItem_AddEntry.Enabled = false;
            }
            if(e.Button == MouseButtons.Right)
            {
                // MousePosition gives the cursor in screen coordinates, which ShowPopup uses to
                // place the menu.
                this.popupMenu_Left.ShowPopup(MousePosition);
            }
        }

        /// <summary>
        /// Reads every section and key of EdsFilePath through the EdsParser instance and stores
        /// each key's values through EdsOperator. It builds one root node per section and a child
        /// node only for keys that IsShowOnLeft accepts. Other keys exist only in the data and
        /// appear in the right tree when their section is focused.
        /// </summary>
        private void ParseEdsAndCreateTreeView()
        {
            // Batches all node additions; the EndUpdate call after the loops redraws the tree
            // once.
            userControlMainForm.treeList_Left.BeginUpdate();

            //clear EDS cache data first --- becouse it is a static class
            EdsParser eP = EdsParser.GetInstance();
            eP.ClearCache();

            List<string> sections = new List<string>();
            // Section names come back through the ref list, and their order becomes the order of
            // the tree and of the stored sections.
            eP.ReadAllSections(this.EdsFilePath, ref sections);

            EdsOperator XP = new EdsOperator();

            foreach (string section in sections)
            {
                var curSection = XP.AddSection(section);
                TreeListNode sNode = userControlMainForm.treeList_Left.AppendNode(new object[] { section }, null);

                List<string> keys = new List<string>();
                eP.ReadAllKeys(this.EdsFilePath, section, ref keys);
                foreach (string key in keys)
                {
                    var valueString = new List<string>();
                    // The final true argument is passed through to the parser. The list may come
                    // back empty for a key that has no value.
                    eP.ReadStringList(this.EdsFilePath, section, key, ref valueString, true);
                    // A key with no value gets one empty string, so every stored key has at least
                    // one value. The right tree and SaveToIniFile both index valueList[0].
                    if (valueString.Count == 0)
                        valueString.Add("");

                    // Pairs the raw strings with the format for this section and key. The
                    // resulting ValueInfo entries carry the Name, Value, Comment and HasFormat
                    // that the right tree shows.
                    List<ValueInfo> valueList = XP.CombineValueListWithFormat(valueString, section, key);

                    KeyInfo kInfo = new KeyInfo(key);
                    kInfo.ValueList = valueList;

                    // The key is stored under the Name of the SectionInfo that AddSection returned
                    // for this section.
                    XP.AddOrReplaceKey(curSection.Name, kInfo);

                    if (XP.IsShowOnLeft(section, key))
                    {
                        sNode.Nodes.Add(new object[] { key });
                    }
                }
            }

            userControlMainForm.treeList_Left.EndUpdate();

            // Fills the right tree for whichever node is focused after the rebuild. The handler
            // returns at once when no node is focused.
            treeList_Left_FocusedNodeChanged(userControlMainForm.treeList_Left.FocusedNode);
        }

        /// <summary>
        /// new StreamWriter(path) replaces any existing content of EdsFilePath, so callers must set
        /// the path first: Save uses the current path and Save As takes it from the dialog. Each
        /// section is written in list order, with a blank line and then its [Name] header.
        /// </summary>
        private void SaveToIniFile()
        {
            using (StreamWriter sw = new StreamWriter(this.EdsFilePath))
            {
                EdsOperator XP = new EdsOperator();

                foreach (SectionInfo section in XP.GetSectionInfoList())
                {
                    string sectionName = section.Name;
                    sw.WriteLine("");
                    sw.WriteLine("[" + sectionName + "]");

                    foreach (KeyInfo key in section.KeyList)
                    {
                        string keyName = key.Name;
                        List<ValueInfo> valueList = key.ValueList;
                        // With several values the key line is written alone and each value goes on
                        // its own double-tabbed line. The values picked out by IsNotLastValueInList
                        // end with ',' and the last value with ';'.
                        if (XP.HasOnlyOneValue(valueList))
                        {
                            // A single value stays on the key line. For example, key Key1 with
                            // value 42 becomes a tab followed by "Key1 = 42;".
                            sw.WriteLine("\t" + keyName + " = " + valueList[0].Value + ";");
                        }
                        else
                        {
                            sw.WriteLine("\t" + keyName + " = ");
                            for (int i = 0; i < valueList.Count; ++i)
                            {
                                if (XP.IsNotLastValueInList(valueList[i], valueList))
                                    sw.WriteLine("\t\t" + valueList[i].Value + ",");
                                else
                                    sw.WriteLine("\t\t" + valueList[i].Value + ";");
                            }
                        }
                    }
                }

                //clear EDS cache data --- becouse it is a static class
                EdsParser eP = EdsParser.GetInstance();
                // Runs while the writer is still open, before the using block closes the file.
                eP.ClearCache();
            }
        }

        //For check value
        private string CheckRename(string newName)
        {
            EdsOperator XP = new EdsOperator();
            var SectionList = XP.GetSectionInfoList();

            if(SectionList.Exists(x => x.Name == newName))
                return "Duplicate Name";
            if (DataHandling.CheckIsValueAvailableFromt(newName))
                return "";
            return "It is not a valid name.";

        }

        //開啟修改視窗
        //response for dpubleclick event
        private void treeList_Right_DoubleClick(object sender, EventArgs e)
        {
            // The dialog is chosen from the focused key's name. Names containing "Param" open
            // ParaSettingForm, with the text left after removing "Param" used as the number. Names
            // containing "Connection" followed by an integer open ConnSetForm. All other names
            // open ElementSettingForm. For example, "Param12" opens ParaSettingForm(false, 12).
            string section = GetUiFocusedSection();
            string key = GetUiFocusedKey();
            // Key is null when a section is focused on the left and nothing is focused on the
            // right.
            if (key == null)
                return;
            if (key.Contains("Param"))
            {
                key = key.Replace("Param", "");
                // Replace removes every "Param" in the name. Convert.ToInt32 throws
                // FormatException when the remaining text is not an integer.
                ParaSettingForm paraForm = new ParaSettingForm(false, Convert.ToInt32(key));
                DialogResult result = paraForm.ShowDialog();
                if (result == DialogResult.OK)
                {
                    // On OK only the right tree is rebuilt and the document is marked modified.
                    // Any other dialog result changes nothing here.
                    RefreshRightTreeList();
                    HasModified = true;
                    return;
                }
            }
            else if (key.Contains("Connection"))
            {
                key = key.Replace("Connection", "");
                int number;
                // TryParse picks between the two dialogs. "Connection3" leaves "3" and opens
                // ConnSetForm(false, 3). A name such as "MaxConnection" leaves "Max", fails the
                // parse and goes to ElementSettingForm.
                if(int.TryParse(key, out number))
                {
                    ConnSetForm connForm = new ConnSetForm(false, Convert.ToInt32(key));
                    DialogResult result = connForm.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        RefreshRightTreeList();
                        HasModified = true;
                        return;
                    }
                }
                else
                {
                    // The form gets the key's own name, not the one with "Connection" stripped out.
                    ElementSettingForm elementForm = new ElementSettingForm(false, section, GetUiFocusedKey());
                    DialogResult result = elementForm.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        RefreshRightTreeList();
                        HasModified = true;
                        return;
                    }
                }
            }
            else
            {
                ElementSettingForm elementForm = new ElementSettingForm(false, section, key);
                DialogResult result = elementForm.ShowDialog();
                if (result == DialogResult.OK)
                {
                    RefreshRightTreeList();
                    HasModified = true;
                    return;
                }
            }
        }

        //接受使用者按delete的訊號
        //刪除區塊或內容
        private void DeleteSection()
        {
            // Bound to the Delete key on the left tree. Only sections that appear in the format
            // list from GetAllFormat can be deleted; for any other section the key press does
            // nothing and shows no message.
            EdsOperator XP = new EdsOperator();
            string section = GetUiFocusedSection();
            string key = GetUiFocusedKey();
            var secFormatList = XP.GetAllFormat();
            if (secFormatList.Exists(x => x.Section == section))
            {
                // Key can be null when a section is focused and nothing is focused on the right.
                // String concatenation then shows it as empty text.
                DialogResult result = XtraMessageBox.Show(
                "Are you sure you want to delete this section? \n" + "Section: " + section + "\nKey: " + key,
                "Waring", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);

                if (result == DialogResult.OK)
                {
                    // After confirmation the section is removed, RemoveKey is called for the
                    // focused key, and only the left tree is rebuilt.
                    XP.RemoveSection(section);
                    XP.RemoveKey(section, key);
                    RefreshLeftTreeList();
                    HasModified = true;
                }
            }
        }

        //接受使用者按delete的訊號
        //刪除區塊或內容
        private void DeleteKey()
        {
            // Reached from the popup's delete item and the toolbar Delete button. It uses the same
            // format-list check as DeleteSection, but after confirmation it removes only the
            // focused key and rebuilds both trees.
            EdsOperator XP = new EdsOperator();
            string section = GetUiFocusedSection();
            string key = GetUiFocusedKey();
            var secFormatList = XP.GetAllFormat();
            if (secFormatList.Exists(x => x.Section == section))
            {
                DialogResult result = XtraMessageBox.Show(
                "Are you sure you want to delete this key? \n" + "Section: " + section + "\nKey: " + key,
                "Waring", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);

                if (result == DialogResult.OK)
                {
                    XP.RemoveKey(section, key);
                    RefreshLeftTreeList();
                    RefreshRightTreeList();
                    HasModified = true;
                }
            }
        }

        /// <summary>
        /// Delete always goes to DeleteSection, even when a key node is focused, because
        /// GetUiFocusedSection maps a key node to its parent section.
        /// </summary>
        private void treeList_Left_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                DeleteSection();
            }
        }

        //往右置換List
        private void RefreshRightTreeList()
        {
            // Rebuilds the right tree from the data for the current focus. For a key that
            // IsShowOnLeft accepts, each value becomes one root row, named only when HasFormat is
            // set. Otherwise every key of the section is listed, including keys that have their
            // own left node. Every row is tagged with the section name, which
            // treeList_Right_ShowingEditor checks before editing.
            this.userControlMainForm.treeList_Right.BeginUpdate();

            this.userControlMainForm.treeList_Right.Nodes.Clear();

            EdsOperator XP = new EdsOperator();

            string section = GetUiFocusedSection();
            string key = GetUiFocusedKey();

            if (XP.IsShowOnLeft(section, key))
            {
                var valueList = XP.FindValueList(section, key);
                if (valueList != null)
                {
                    foreach (var value in valueList)
                    {
                        TreeListNode curNode = null;
                        if (value.HasFormat)
                        {
                            curNode = userControlMainForm.treeList_Right.AppendNode(new object[] { value.Name, value.Value, "$" + value.Comment }, null);
                        }
                        else
                        {
                            curNode = userControlMainForm.treeList_Right.AppendNode(new object[] { "", value.Value, "$" + value.Comment }, null);
                        }

                        curNode.Tag = section;
                    }
                }
            }
            else
            {
                SectionInfo curSection = XP.FindSection(section);
                foreach (KeyInfo curKey in curSection.KeyList)
                {
                    string name = curKey.Name;
                    List<ValueInfo> valueList = curKey.ValueList;
                    if (valueList != null)
                    {
                        // A count of 1 gives one row with name, value and comment. Any other count
                        // gives a name-only parent with one child per value, so a key with zero
                        // values shows as a parent with no children.
                        if (valueList.Count == 1)
                        {
                            userControlMainForm.treeList_Right.AppendNode(new object[] { name, valueList[0].Value, "$" + valueList[0].Comment }, null, section);
                        }
                        else
                        {
                            var node = userControlMainForm.treeList_Right.AppendNode(new object[] { name }, null,section);
                            foreach (var value in valueList)
                            {
                                userControlMainForm.treeList_Right.AppendNode(new object[] { "", value.Value, "$"+value.Comment }, node, section);
                            }
                        }
                    }
                }
            }

            this.userControlMainForm.treeList_Right.EndUpdate();
        }

        /// <summary>
        /// Rebuilds the left tree from the data in section order, adding a child only for keys that
        /// IsShowOnLeft accepts. It does not refresh the right tree or restore focus; callers do
        /// that afterwards, for example through FocuseLeftTreeNode.
        /// </summary>
        private void RefreshLeftTreeList()
        {
            this.userControlMainForm.treeList_Left.Nodes.Clear();

            EdsOperator XP = new EdsOperator();

            foreach (SectionInfo sec in XP.GetSectionInfoList())
            {
                var sNode = this.userControlMainForm.treeList_Left.AppendNode(new object[] { sec.Name }, null);
                foreach (KeyInfo key in sec.KeyList)
                {
                    var isShowOnLeft = XP.IsShowOnLeft(sec.Name, key.Name);
                    if (isShowOnLeft)
                        sNode.Nodes.Add(new object[] { key.Name });
                }
            }
        }

        /// <summary>
        /// The in-place editor opens only on rows whose Tag, the section name, passes
        /// DataHandling.CheckTreeListEnable. Rows without a Tag keep the tree's default behaviour.
        /// </summary>
        private void treeList_Right_ShowingEditor(object sender, CancelEventArgs e)
        {
            if (userControlMainForm.treeList_Right.FocusedNode.Tag != null)
            {
                var tag = userControlMainForm.treeList_Right.FocusedNode.Tag.ToString();
                if (DataHandling.CheckTreeListEnable(tag))
                    e.Cancel = false;
                else
                {
                    e.Cancel = true;
                    return;
                }
            }
        }


        //------------------------------ File Function----------------------------------


        //儲存或者略過詢問
        private DialogResult AskIfSaveTheFile()
        {
            // Returns Yes without asking when nothing has changed, so callers go on. For a
            // modified document, Yes saves first, No discards, and Cancel is returned so the
            // caller can stop. The answer is returned as given, without checking whether the save
            // went through.
            if (this.HasModified == true)
            {
                DialogResult result = XtraMessageBox.Show("Do you want to save the file?", "EDS Editor", MessageBoxButtons.YesNoCancel);
                if (result == DialogResult.Yes)
                {
                    // Passes null event args. The save handler hands them on unchanged to Save As
                    // when there is no path yet.
                    barButtonItem_Save_ItemClick(this, null);
                }
                return result;
            }
            else
                return DialogResult.Yes;

        }

        //New file
        private void NewFile()
        {
            // Cancel keeps the current document untouched.
            if (AskIfSaveTheFile() == DialogResult.Cancel)
                return;

            // ClearAll empties the data and both trees and sets the path to null, so the title
            // falls back to "EDS Builder".
            ClearAll();
            SetFilePathOnTopForm();

            EdsOperator XP = new EdsOperator();
            List<SectionFormatInfo> fList = XP.GetRequiredFormat();

            foreach (var format in fList)
            {
                // After ClearAll the tree is empty, so this lookup only finds a node that an
                // earlier format entry with the same section name already added.
                TreeListNode sNode = userControlMainForm.treeList_Left.Nodes.FirstOrDefault(x => userControlMainForm.GetLeftTreeNodeText(x) == format.Section);
                SectionInfo curSection = XP.FindSection(format.Section);

                //If current section is not in the current eds add it.
                if (curSection == null)
                {
                    // The section is added to the data even when its format lists no keys. Its
                    // tree node is created only at its first key, so a section with no keys gets
                    // no left node.
                    curSection = XP.AddSection(format.Section);
                }
                foreach (var key in format.KeyList)
                {
                    if (sNode == null)
                        sNode = this.userControlMainForm.treeList_Left.AppendNode(new object[] { format.Section }, null);
                    if (XP.IsShowOnLeft(format.Section,key.Key))
                        sNode.Nodes.Add(new object[] { key.Key });
                }
            }
            // Fills the right tree for the new focus, if there is one.
            treeList_Left_FocusedNodeChanged(userControlMainForm.treeList_Left.FocusedNode);
        }

        private void barButtonItem_New_ItemClick(object sender, ItemClickEventArgs e)
        {
            NewFile();
        }

        private void barButtonItem_Add_ItemClick(object sender, ItemClickEventArgs e)
        {
            AddEntry();
        }

        /// <summary>
        /// Adds a key to the focused section through a dialog chosen by the section's name. A name
        /// containing "Param" uses ParaSettingForm. "Connection Manager" asks first: Yes opens
        /// ConnSetForm, No opens an empty ElementSettingForm, and Cancel does nothing. Any other
        /// section opens an empty ElementSettingForm.
        /// </summary>
        private void AddEntry()
        {
            if (userControlMainForm.treeList_Left.FocusedNode == null)
                return;
            if (GetUiFocusedSection().Contains("Param"))
            {
                EdsOperator XP = new EdsOperator();
                // The data section is looked up by the fixed name "Params", whatever the exact
                // name of the focused section that contained "Param".
                SectionInfo curSection = XP.FindSection("Params");
                List<KeyInfo> curParams = curSection.KeyList;
                // The new key's number comes from DataHandling.CreateNewKeyName over the section's
                // existing keys, with the prefix "Param".
                int curParam = DataHandling.CreateNewKeyName(curParams, "Param");
                ParaSettingForm paraForm = new ParaSettingForm(true, curParam);
                var result = paraForm.ShowDialog();
                if (result == DialogResult.OK)
                {
                    // This branch rebuilds only the left tree before refocusing the section. The
                    // connection and default branches also rebuild the right tree.
                    RefreshLeftTreeList();
                    HasModified = true;

                    // The rebuild cleared all nodes, so the section is focused again by its name.
                    userControlMainForm.FocuseLeftTreeNode(curSection.Name);
                    return;
                }
            }
            else if (GetUiFocusedSection().Contains("Connection Manager"))
            {
                DialogResult result = XtraMessageBox.Show("Add new normal connection?",
                                                "Add Connection",
                                                MessageBoxButtons.YesNoCancel,
                                                MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    string section = GetUiFocusedSection();
                    EdsOperator XP = new EdsOperator();

                    SectionInfo curSection = XP.FindSection("Connection Manager");
                    List<KeyInfo> curConns = curSection.KeyList;
                    int curConn = DataHandling.CreateNewKeyName(curConns, "Connection");

                    ConnSetForm connForm = new ConnSetForm(true, curConn);
                    result = connForm.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        RefreshLeftTreeList();
                        RefreshRightTreeList();

                        HasModified = true;

                        userControlMainForm.FocuseLeftTreeNode(section);
                        return;
                    }
                }
                else if(result == DialogResult.No)
                {
                    string section = GetUiFocusedSection();
                    ElementSettingForm elementForm = new ElementSettingForm(true, section, "");
                    result = elementForm.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        RefreshLeftTreeList();
                        RefreshRightTreeList();
                        HasModified = true;
                        userControlMainForm.FocuseLeftTreeNode(section);
                        return;
                    }
                }
            }
            else
            {
                string section = GetUiFocusedSection();
                ElementSettingForm elementForm = new ElementSettingForm(true, section, "");
                DialogResult result = elementForm.ShowDialog();
                if (result == DialogResult.OK)
                {
                    RefreshLeftTreeList();
                    RefreshRightTreeList();
                    HasModified = true;
                    userControlMainForm.FocuseLeftTreeNode(section);
                }
            }
        }

        /// <summary>
        /// Returns the section of the left tree's focus: the focused node's own text for a root
        /// node, or its parent's text for a key node. Callers need a focused node on the left.
        /// </summary>
        public string GetUiFocusedSection()
        {
            if (userControlMainForm.treeList_Left.FocusedNode.ParentNode == null)
                return userControlMainForm.treeList_Left.FocusedNode.GetDisplayText(this.userControlMainForm.treeListColumn);
            else
                return userControlMainForm.treeList_Left.FocusedNode.ParentNode.GetDisplayText(this.userControlMainForm.treeListColumn);
        }

        /// <summary>
        /// With a key focused on the left, returns that key's text. With a section focused, the key
        /// comes from the right tree: the focused row's name, or its parent's name when a value row
        /// under a multi-value key is focused. It returns null when nothing on the right is
        /// focused.
        /// </summary>
        public string GetUiFocusedKey()
        {
            if (userControlMainForm.treeList_Left.FocusedNode.ParentNode == null)
            {
                var rightNode = userControlMainForm.treeList_Right.FocusedNode;

                if (rightNode == null)
                    return null;
                if (rightNode.ParentNode != null)
                    return rightNode.ParentNode.GetDisplayText(userControlMainForm.treeListColumn_Name);
                else
                    return rightNode.GetDisplayText(userControlMainForm.treeListColumn_Name);
            }
            else
                return userControlMainForm.treeList_Left.FocusedNode.GetDisplayText(this.userControlMainForm.treeListColumn);
        }

        //Insert Entry
        private void barButtonItem_AddEntry_ItemClick(object sender, ItemClickEventArgs e)
        {
            AddEntry();
        }

        /// <summary>
        /// Validates first. When there is no path yet, as for a new document, it hands over to Save
        /// As, which runs CheckAll again.
        /// </summary>
        private void barButtonItem_Save_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (CheckAll())
            {
                if (EdsFilePath == null)
                {
                    barButtonItem_SaveAs_ItemClick(sender, e);
                    return;
                }
                SaveToIniFile();
            }
        }

        /// <summary>
        /// Only a confirmed dialog sets EdsFilePath, writes the file and updates the title.
        /// Cancelling the dialog keeps the previous path.
        /// </summary>
        private void barButtonItem_SaveAs_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (CheckAll())
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Filter = "EDS files (*.eds)|*.eds";
                
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    EdsFilePath = sfd.FileName;
                    SaveToIniFile();
                    SetFilePathOnTopForm();
                }
            }
        }

        private void barButtonItem_Open_ItemClick(object sender, ItemClickEventArgs e)
        {
            //儲存或略過詢問
            if (AskIfSaveTheFile() == DialogResult.Cancel)
                return;

            // Only a confirmed choice replaces the document through LoadFromFile. Cancelling here
            // keeps the current document, even after the user answered No to saving.
            OpenFileDialog sfd = new OpenFileDialog();
            sfd.Filter = "EDS files (*.eds)|*.eds";
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                LoadFromFile(sfd.FileName);
            }
        }

        /// <summary>
        /// ClearAll sets the path to null, so the new path is assigned after it. The title and the
        /// parse then both use the new path.
        /// </summary>
        private void LoadFromFile(string filePath)
        {
            ClearAll();

            EdsFilePath = filePath;
            SetFilePathOnTopForm();

            ParseEdsAndCreateTreeView();
        }

        //除了title上秀出路徑外，也檢查有沒有路徑，再來決定要不要做某些動作。

        private void SetFilePathOnTopForm()
        {
            // A null path and an empty path both give the bare title.
            if (!string.IsNullOrEmpty(EdsFilePath))
                Text = "EDS Builder [" + EdsFilePath + "]";
            else
                Text = "EDS Builder";
        }

        //clear the schemaVersion, revision, list, path.

        private void ClearAll()
        {
            // HasModified is reset here too, so AskIfSaveTheFile will not ask again until the next
            // edit.
            EdsOperator EA = new EdsOperator();
            EA.ClearData();
            userControlMainForm.ClearAllTreeList();
            HasModified = false;
            EdsFilePath = null;
        }

        //Drag into form
        private void MainForm_DragEnter(object sender, DragEventArgs e)
        {
            // Accepts exactly one dropped file with an .eds extension in any letter case. Several
            // files, data that is not a file drop (GetData then returns null), or another
            // extension all get the no-drop effect.
            String[] files = (String[])e.Data.GetData(DataFormats.FileDrop, false);
            if (files == null || files.Length != 1)
            {
                e.Effect = DragDropEffects.None;
                return;
            }
            if (Path.GetExtension(files[0]).ToLower() != ".eds")
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            e.Effect = DragDropEffects.Copy;  
        }

        private void MainForm_DragDrop(object sender, DragEventArgs e)
        {
            // Loads the first dropped file. DragEnter has already limited drops to a single .eds
            // file, because a None effect prevents the drop.
            if(AskIfSaveTheFile() != DialogResult.Cancel)
            {
                String[] files = (String[])e.Data.GetData(DataFormats.FileDrop, false);
                LoadFromFile(files[0]);  
            }
        }

        //FocusedNodeChangeEvent
        private void treeList_Left_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            // Event wrapper. The overload below is also called directly after the trees are
            // rebuilt.
            this.treeList_Left_FocusedNodeChanged(e.Node);
        }

        /// <summary>
        /// Builds the right tree for a left node and tags every row with the section name. For a
        /// section, only the keys that IsShowOnLeft rejects are listed, because the others have
        /// their own left nodes. Multi-value keys there show a name row with value children that
        /// carry no comment. For a key node, each of its values becomes a root row, named when
        /// HasFormat is set.
        /// </summary>
        private void treeList_Left_FocusedNodeChanged(TreeListNode focusNode)
        {
            if (focusNode == null)
            {
                return;
            }

            userControlMainForm.treeList_Right.BeginUpdate();

            this.userControlMainForm.treeList_Right.Nodes.Clear();

            EdsOperator XP = new EdsOperator();

            if (focusNode.ParentNode == null)
            {
                //It's section
                string sectionName = userControlMainForm.GetLeftTreeNodeText(focusNode);
                SectionInfo curSection = XP.FindSection(sectionName);

                // A section with no stored data still ends the update, leaving the right tree
                // empty.
                if (curSection == null)
                {
                    userControlMainForm.treeList_Right.EndUpdate();
                    return;
                }

                foreach (KeyInfo key in curSection.KeyList)
                {
                    string name = key.Name;
                    List<ValueInfo> valueList = key.ValueList;
                    if (XP.IsShowOnLeft(sectionName, name) == false)
                    {
                        // A count of 1 gives a single row. Any other count gives a parent row with
                        // one child per value, so a key with zero values gets a parent with no
                        // children.
                        if (valueList.Count == 1)
                        {
                            var node = userControlMainForm.treeList_Right.AppendNode(new object[] { name, valueList[0].Value, "$" + valueList[0].Comment }, null); ;
                            node.Tag = sectionName;
                        }
                        else
                        {
                            var fNode = userControlMainForm.treeList_Right.AppendNode(new object[] { name }, null);
                            fNode.Tag = sectionName;
                            foreach (var value in valueList)
                            {
                                var node = userControlMainForm.treeList_Right.AppendNode(new object[] { "", value.Value }, fNode);
                                node.Tag = sectionName;
                            }
                        }
                    }
                }
            }
            else
            {
                //It's Key

                string section = userControlMainForm.GetLeftTreeNodeText(focusNode.ParentNode);
                string key = userControlMainForm.GetLeftTreeNodeText(focusNode);

                //IsShowOnLeft = true only have on value
                var valueList = XP.FindValueList(section, key);

                foreach (var value in valueList)
                {
                    if (value.HasFormat)
                    {
                        var node = userControlMainForm.treeList_Right.AppendNode(new object[] { value.Name, value.Value, "$" + value.Comment }, null);
                        node.Tag = section;
                    }
                    else
                    {
                        var node = userControlMainForm.treeList_Right.AppendNode(new object[] { "", value.Value, "$" + value.Comment }, null);
                        node.Tag = section;
                    }
                }
            }
            userControlMainForm.treeList_Right.EndUpdate();
        }

        //check eds format before writing it into the file.

        private bool CheckAll()
        {
            // Kept outside the try, so the catch can name the section and key it had reached.
            string curSection = "";
            string curKey = "";
            try
            {
                EdsOperator XP = new EdsOperator();

                //swich by format list
                List<SectionFormatInfo> requiredSections = XP.GetAllFormat();
                foreach (var section in requiredSections)
                {
                    curSection = section.Section;
                    foreach (var key in section.KeyList)
                    {
                        
                        curKey = key.Key;
                        //Need to check required section or required key
                        if (section.Required && key.Required)
                        {
                            // Looked up by the format key's literal name, while the other branch
                            // matches data keys through IsKeyMatched.
                            var effectValueList = XP.FindValueList(section.Section, key.Key);
                            //If there are no any value 
                            if (effectValueList == null || effectValueList.Count == 0)
                            {
                                XtraMessageBox.Show(
                                "Lost Required section or key. \n" + "Section: " + curSection + "\nKey: " + curKey,
                                "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return false;
                            }
                            else
                            {
                                foreach(var valueFormat in key.ValueList)
                                {
                                    if(valueFormat.Required)
                                    {
                                        // Used only as a check here: when this section has no
                                        // format entry, its required fields are not checked.
                                        var secFormatInfo = XP.FindFormatSectionInfo(section.Section);
                                        if (secFormatInfo != null)
                                        {
                                            if (effectValueList.Exists(x => x.Name == valueFormat.Name))
                                            {
                                                var valueInfo = effectValueList.Find(x => x.Name == valueFormat.Name);
                                                // The result of CheckStringTypeHasQuotationMark is
                                                // written back into the stored value, so validation
                                                // can change the data that is saved next.
                                                valueInfo.Value = DataHandling.CheckStringTypeHasQuotationMark(section.Section, key.Key, valueFormat.Name, valueInfo.Value);
                                                if (string.IsNullOrEmpty(valueInfo.Value))
                                                {
                                                    XtraMessageBox.Show(
                                                    "Lost Required section or key. \n" + "Section: " + curSection + "\nKey: " + curKey,
                                                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                XtraMessageBox.Show(
                                                "Lost Required section or key. \n" + "Section: " + curSection + "\nKey: " + curKey,
                                                "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                return false;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        //基本上一定有，所以要檢查值，和里面的value
                        else
                        {
                            var curSectionInfo = XP.FindSection(section.Section);
                            if (curSectionInfo != null)
                            {
                                // Takes the first data key that the format key matches; further
                                // data keys matching the same format key are not checked here.
                                var curKeyInfo = curSectionInfo.KeyList.FirstOrDefault(x => key.IsKeyMatched(x.Name));
                                if (curKeyInfo != null)
                                {
                                    foreach(var valueFormat in key.ValueList)
                                    {
                                        if (valueFormat.Required)
                                        {
                                            if (curKeyInfo.ValueList.Exists(x => x.Name == valueFormat.Name))
                                            {
                                                var valueInfo = curKeyInfo.ValueList.Find(x => x.Name == valueFormat.Name);
                                                valueInfo.Value = DataHandling.CheckStringTypeHasQuotationMark(section.Section, curKeyInfo.Name, valueFormat.Name, valueInfo.Value);
                                                if (string.IsNullOrEmpty(valueInfo.Value))
                                                {
                                                    XtraMessageBox.Show(
                                                    "Lost Required section or key. \n" + "Section: " + curSection + "\nKey: " + curKeyInfo.Name + "\nField Value: " + valueFormat.Name,
                                                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                XtraMessageBox.Show(
                                                "Lost Required section or key. \n" + "Section: " + curSection + "\nKey: " + curKey,
                                                "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                return false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                return true;
            }
            catch (Exception)
            {
                // Any exception during the walk is reported with the section and key last reached,
                // and saving stops.
                XtraMessageBox.Show(
                "Lost Required section or key. \n" + "Section: " + curSection + "\nKey: " + curKey,
                "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Cancel in the save prompt keeps the form open; Yes and No let it close.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (AskIfSaveTheFile() == DialogResult.Cancel)
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// On OK, the left tree is rebuilt and the section named by the dialog's SectionName is
        /// focused.
        /// </summary>
        private void barButtonItem_AddSection_ItemClick(object sender, ItemClickEventArgs e)
        {
            AddSection addForm = new AddSection();
            DialogResult result = addForm.ShowDialog();
            if(result == DialogResult.OK)
            {
                RefreshLeftTreeList();
                userControlMainForm.FocuseLeftTreeNode(addForm.SectionName);
                HasModified = true;
            }
        }

        /// <summary>
        /// Refuses to rename a section whose format definition has a required key. Otherwise it
        /// asks for a new name through InputBox, checked by CheckRename, and on OK renames the
        /// SectionInfo in place.
        /// </summary>
        private void barButtonItem_RenameSection_ItemClick(object sender, ItemClickEventArgs e)
        {
            EdsOperator XP = new EdsOperator();

            string section = GetUiFocusedSection();
            //isRequired
            var fSectionInfo = XP.FindFormatSectionInfo(section);
            // A section with any required format key cannot be renamed. A section with no format
            // definition has no required keys.
            var key = fSectionInfo == null ? null : fSectionInfo.KeyList.FirstOrDefault(x => x.Required == true);
            if (key != null)
            {
                XtraMessageBox.Show("Cannot rename the section", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            string text = "Rename Section";
            string label = "Section:";
            string value = "";
            // Value starts empty and is passed by ref, so it can only receive the new name while
            // the constructor runs. DialogResult is read straight after construction, with no
            // separate ShowDialog call.
            var inputBox = new InputBox(text, label, ref value, CheckRename);
            if (inputBox.DialogResult == DialogResult.OK)
            {
                var sectionList = XP.GetSectionInfoList();
                // Find matches the old name exactly. The rename changes the SectionInfo object
                // returned from the list.
                var curSection = sectionList.Find(x => x.Name == section);
                curSection.Name = value;
                RefreshLeftTreeList();
                HasModified = true;
            }
            // Runs whatever the dialog result was, using value as the InputBox left it.
            userControlMainForm.FocuseLeftTreeNode(value);

        }

        /// <summary>
        /// Both the popup's delete item and the toolbar Delete button end here and remove the
        /// focused key.
        /// </summary>
        private void barButtonItem_DelSection_ItemClick(object sender, ItemClickEventArgs e)
        {
            DeleteKey();
        }


    }
}
