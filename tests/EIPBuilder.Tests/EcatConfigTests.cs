/*
 * Drives the ECAT configuration screens end to end: each test makes a new project with one Test
 * Drive slave, works the slave's or master's bottom panel and the dialogs it opens, then saves,
 * reopens or exports the ENI and checks the files written. Controls are reached by their field
 * names through reflection, and DoEvents or Driver.Pump lets the UI settle before anything is
 * read. A dialog is answered by a handler given to driver.Expect, so each Expect is placed before
 * the click that opens its form, and handlers for nested dialogs are registered inside the outer
 * handler. Project data is read through ProjectInfo.GetOperator(), fetched again after a reopen.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using ECATBuilder;
using EIPBuilder.EIP;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;
using Xunit;

namespace EIPBuilder.Tests
{
    /// <summary>
    /// The ECAT slave and master settings and the PLC tool's tag files, each through the bottom panel
    /// that a click on a station opens, saved, reopened and written to the ENI.
    /// </summary>
    public class EcatConfigTests
    {
        /// <summary>
        /// Looks the field up on the runtime type, public or not; an unknown name gives a null
        /// FieldInfo and so a NullReferenceException, and a field of another type an
        /// InvalidCastException.
        /// </summary>
        private static T Field<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(form);
        }

        /// <summary>A new ECAT project (its master) with one Test Drive slave, whose panel is shown as a click on it does.</summary>
        private static int NewLineWithDrive(Driver driver)
        {
            // The ENI generator that the build puts beside the program.
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "EIPBuilder", "bin", "Debug", "ENIBuilder")))
                File.Copy(file, Path.Combine(driver.Folder, "ENIBuilder", Path.GetFileName(file)));
            // CreateDirectory does nothing when the folder already exists, so the line also holds
            // if the copied files brought an ENI folder.
            Directory.CreateDirectory(Path.Combine(driver.Folder, "ENIBuilder", "ENI"));
            // Registered before the menu that asks for a file, as with every ExpectFile here; the
            // project named Line is later reopened from Line/Line.ecat.
            driver.ExpectFile(Path.Combine(driver.Folder, "Line.ecat"));
            driver.Menu("Menu_New_ItemClick");
            // Find with true searches every level of the product tree by node key, and First
            // throws when the key is absent.
            TreeNode product = driver.Form.GetProdListForm().GetProductList().Nodes.Find("0_381931", true).First();
            // AddStation gives the new station's id, which ShowStation and the callers' later
            // lookups use.
            int slave = driver.Form.AddStation(product);
            ShowStation(driver, slave);
            return slave;
        }

        private static void ShowStation(Driver driver, int id)
        {
            NodeInfo info = ProjectInfo.GetOperator().GetNode(id);
            // Passes the same node data, description file, master flag and creation time that a
            // click on the station hands to the panel.
            driver.Form.GetNWForm().ShowBottomTab_Ecat((NodeECAT)info.NodeBase, info.CpuModule.DescFilePath, info.IsMaster, info.CpuModule.CreateTime);
            // Runs the queued messages so the panel's controls are built and filled before a test
            // reads them.
            Application.DoEvents();
        }

        private static void ShowTab(Form form, string page)
        {
            // DoEvents below lets the newly selected page lay out and load its lists before they
            // are read.
            Field<TabControl>(form, "tabControl").SelectedTab = Field<TabPage>(form, page);
            Application.DoEvents();
        }

        /// <summary>A left click on the first cell of a root node's row, through the list's grid: on its check box
        /// (after the expand button) or on the name beside it.</summary>
        private static void Click(TreeList list, TreeListNode node, bool box = true)
        {
            // The tree list draws its rows through a grid inside it; First throws if none is
            // found.
            DataGridView grid = Driver.Find<DataGridView>(list).First();
            // The main window as large as the screen (Mono maximizes none without a window manager): in a smaller
            // one the list's scroll bar covers its first row.
            list.TopLevelControl.Bounds = Screen.FromControl(list).WorkingArea;
            // With every root collapsed the grid holds one row per root, so a root's visible index
            // is its grid row, which the pump's check below relies on.
            foreach (TreeListNode root in list.Nodes)
                root.Expanded = false;
            // Filled inside the pump and kept from the pass that satisfies the check, so the click
            // uses a point tested against the final layout.
            MouseEventArgs e = null;
            // The rows laid out in the larger window before the click: the point finds the node's cell.
            Driver.Pump(() =>
            {
                System.Drawing.Rectangle cell = grid.GetCellDisplayRectangle(0, list.GetVisibleIndexByNode(node), false);
                // The box sits 24 pixels in from the cell's left edge and the name 10 pixels short
                // of its right edge, both at mid height: a cell at (0, 44) of 200 by 22 gives (24,
                // 55) for the box and (190, 55) for the name.
                e = new MouseEventArgs(MouseButtons.Left, 1, box ? cell.X + 24 : cell.Right - 10, cell.Y + cell.Height / 2, 0);
                DataGridView.HitTestInfo hit = grid.HitTest(e.X, e.Y);
                // Pump repeats the step until this is true: one grid row per root, and the point
                // falls on a cell in the node's own row.
                return grid.RowCount == list.Nodes.Count && hit.Type == DataGridViewHitTestType.Cell && hit.RowIndex == list.GetVisibleIndexByNode(node);
            });
            // Invoke on the virtual OnMouseDown dispatches to the grid's own override, so the grid
            // handles the press as from the mouse without the cursor moving.
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { e });
            Application.DoEvents();
        }

        /// <summary>Edit on the focused PDO, Add, an object of the dictionary, then what else is given on the PDO's
        /// window, OK; gives the objects that the dictionary listed.</summary>
        private static string[] AddEntry(Driver driver, SlaveConfigForm slave, string index, Action<Form> more = null)
        {
            // Set by the inner handler; stays null if the object window never opens.
            string[] dictionary = null;
            // The entry window opens modally from the PDO window, so its handler is registered
            // inside the PDO handler and before Add is clicked.
            driver.Expect("PdoSettingForm", f =>
            {
                driver.Expect("AddPdoEntryForm", a =>
                {
                    TreeList objects = Field<TreeList>(a, "treeListCoEObjDic");
                    // Column 0 of every row, read before focusing, is what the caller compares
                    // with the expected dictionary.
                    dictionary = objects.Nodes.Select(n => n.GetValue(0).ToString()).ToArray();
                    // First throws if the index is not in the dictionary, so a missing object
                    // fails here.
                    objects.FocusedNode = objects.Nodes.First(n => n.GetValue(0).ToString() == index);
                    Field<Control>(a, "tbSubIndex").Text = "0";
                    Field<Button>(a, "btnOk").PerformClick();
                });
                Field<Button>(f, "btnAddEntry").PerformClick();
                // Runs after the entry is added and while the PDO window is still open, so it sees
                // the new entry as the last row.
                more?.Invoke(f);
                Field<Button>(f, "btnOk").PerformClick();
            });
            // Returns once both handlers have run and the PDO window's OK has closed it.
            Field<Button>(slave, "btnPdoMappingEdit").PerformClick();
            return dictionary;
        }

        private static XElement ExportEni(Driver driver, string name)
        {
            string eni = Path.Combine(driver.Folder, name);
            driver.ExpectFile(eni);
            driver.Menu("barBtn_ExportENI_ItemClick");
            // Single throws unless the ENI holds exactly one slave, so this helper only suits
            // one-drive projects.
            return XElement.Load(eni).Descendants("Slave").Single();
        }

        [Fact]
        public void SlavePdoChoiceAndAnEntryFromTheDictionaryReachSaveAndEni()
        {
            using (Driver driver = new Driver(NodeProtocol.ECAT))
            {
                NewLineWithDrive(driver);
                SlaveConfigForm slave = driver.Form.GetNWForm().EcatSlaveForm;
                ShowTab(slave, "tabPage_PdoMapping");
                TreeList inputs = Field<TreeList>(slave, "cellMergeTreeList_Input");
                // Edit waits for a PDO row.
                Assert.False(Field<Control>(slave, "btnPdoMappingEdit").Enabled);

                // TxPDO 2 checked: TxPDO 1, which it excludes, is unchecked.
                TreeListNode second = inputs.Nodes.First(n => n.GetValue(3).ToString() == "TxPdo_1");
                // The row whose fourth column reads TxPdo_1 is the one shown as TxPDO 2; its box
                // is clicked.
                Click(inputs, second);
                // The number after the comma reads -1 for the unchecked PDO and 3 for the checked
                // one, the same 3 as the Sm="3" looked for in the ENI below.
                Assert.Equal(new[] { "TxPDO 1,-1", "TxPDO 2,3" }, inputs.Nodes.Select(n => n.GetValue(0).ToString()).ToArray());

                // Edit: an object of the CoE dictionary added to TxPDO 2 and renamed; another added and deleted again.
                Assert.Equal(new[] { "0x6041", "0x6064", "0x606C" }, AddEntry(driver, slave, "0x606C", f =>
                {
                    // The entry just added is the last row, so focusing it makes Edit act on it.
                    TreeList entries = Field<TreeList>(f, "treeListEntry");
                    entries.FocusedNode = entries.Nodes.Last();
                    driver.Expect("EditPdoEntryForm", e =>
                    {
                        Field<Control>(e, "textBoxName").Text = "Speed";
                        Field<Button>(e, "btnOk").PerformClick();
                    });
                    Field<Button>(f, "btnEditEntry").PerformClick();
                }));
                // The second object is added and then removed; the Yes answers the delete's
                // confirmation, and the returned dictionary is not checked again.
                AddEntry(driver, slave, "0x6064", f =>
                {
                    TreeList entries = Field<TreeList>(f, "treeListEntry");
                    entries.FocusedNode = entries.Nodes.Last();
                    driver.ExpectBox("Yes");
                    Field<Button>(f, "btnDeleteEntry").PerformClick();
                });

                // Save, close and reopen make the ENI come from the file just loaded, so the
                // checks cover both the saved project and the export.
                driver.Menu("Menu_Save_ItemClick");
                driver.Menu("Menu_Close_ItemClick");
                driver.ExpectFile(Path.Combine(driver.Folder, "Line", "Line.ecat"));
                driver.Menu("Menu_Open_ItemClick");

                XElement eni = ExportEni(driver, "eni.xml");
                // The sync manager 3 element names the one PDO assigned to it after the change.
                Assert.Equal("#x00001a01", (string)eni.Descendants("Sm3").Single().Element("Pdo"));
                XElement pdo = eni.Descendants("TxPdo").Single(p => (string)p.Attribute("Sm") == "3");
                // Only Statusword and the renamed 0x606C entry remain; the deleted 0x6064 entry is
                // absent.
                Assert.Equal(new[] { "Statusword", "Speed" }, pdo.Elements("Entry").Select(e => (string)e.Element("Name")).ToArray());
            }
        }

        [Fact]
        public void MasterCycleTimeChosenIsSavedReopenedAndInTheEni()
        {
            using (Driver driver = new Driver(NodeProtocol.ECAT))
            {
                NewLineWithDrive(driver);
                BaseOperator op = ProjectInfo.GetOperator();
                // Single throws unless exactly one node of the new project is a master.
                int master = op.GetAllNodeId().Single(id => op.GetNode(id).IsMaster);
                ShowStation(driver, master);
                MasterConfigForm form = driver.Form.GetNWForm().EcatMasterForm;
                DevExpress.XtraEditors.ComboBoxEdit cycle = Field<DevExpress.XtraEditors.ComboBoxEdit>(form, "comboBoxCycleTime");
                // IndexOf gives -1 when 4000 is not offered, and the asserts below then fail.
                cycle.SelectedIndex = cycle.Properties.Items.IndexOf("4000");
                Application.DoEvents();

                driver.Menu("Menu_Save_ItemClick");
                driver.Menu("Menu_Close_ItemClick");
                driver.ExpectFile(Path.Combine(driver.Folder, "Line", "Line.ecat"));
                driver.Menu("Menu_Open_ItemClick");

                // The operator is fetched again after Open instead of reusing op; the master's id
                // from before the save is used to find it.
                op = ProjectInfo.GetOperator();
                ShowStation(driver, master);
                // Checked in the node data (an unsigned microsecond count) and in the combo of the
                // master panel rebuilt by ShowStation.
                Assert.Equal(4000u, ((NodeECAT)op.GetNode(master).NodeBase).CycleTimeUs);
                Assert.Equal("4000", Field<DevExpress.XtraEditors.ComboBoxEdit>(driver.Form.GetNWForm().EcatMasterForm, "comboBoxCycleTime").Text);
                string eni = Path.Combine(driver.Folder, "eni.xml");
                driver.ExpectFile(eni);
                driver.Menu("barBtn_ExportENI_ItemClick");
                // Single requires exactly one CycleTime element in the exported ENI.
                Assert.Equal("4000", (string)XElement.Load(eni).Descendants("CycleTime").Single());
            }
        }

        [Fact]
        public void InitCommandAddedAndCopiedAndAParameterAreKeptAndTheCommandsReachTheEni()
        {
            using (Driver driver = new Driver(NodeProtocol.ECAT))
            {
                int first = NewLineWithDrive(driver);
                // A second drive of the same product, the target of the copy below.
                TreeNode product = driver.Form.GetProdListForm().GetProductList().Nodes.Find("0_381931", true).First();
                int second = driver.Form.AddStation(product);
                ShowStation(driver, first);
                SlaveConfigForm slave = driver.Form.GetNWForm().EcatSlaveForm;
                ShowTab(slave, "tabPage_InitCmd");

                // New: Target position from the dictionary, written in Pre-Op to Safe-Op.
                driver.Expect("AddCoEInitCommandForm", f =>
                {
                    TreeList objects = Field<TreeList>(f, "treeList_CoEObjectDic");
                    objects.FocusedNode = objects.Nodes.First(n => n.GetValue(0).ToString() == "0x607A");
                    // After focusing the row, the list's click is raised the way a user's click
                    // would raise it, which the form then acts on.
                    typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(objects, new object[] { EventArgs.Empty });
                    Field<TextBox>(f, "tB_Data").Text = "1000";
                    // Pre-Op to Safe-Op; it shows up as the PS transition checked in the ENI.
                    Field<CheckBox>(f, "cB_PS").Checked = true;
                    Field<Button>(f, "btnOk").PerformClick();
                });
                Field<Button>(slave, "btnInitCmdNew").PerformClick();
                // Two rows: the drive's own Modes of operation command and the one just added.
                Assert.Equal(2, Field<TreeList>(slave, "treeList_InitCmd").Nodes.Count);

                // Copy: to the other drive.
                driver.Expect("CopyInitCmdForm", f =>
                {
                    // Single holds because the copy list offers only the other drive.
                    Field<TreeList>(f, "treeList_CopyInitCmd").Nodes.Single().Checked = true;
                    Field<Button>(f, "btnOk").PerformClick();
                });
                Field<Button>(slave, "btnInitCmdCopy").PerformClick();

                // Parameter: Position actual value to monitor.
                ShowTab(slave, "tabPage_Para");
                driver.Expect("AddSlaveParameterForm", f =>
                {
                    Field<TreeList>(f, "treeList_Parameter").Nodes.First(n => n.GetValue(0).ToString() == "0x6064").Checked = true;
                    Field<Button>(f, "btnOk").PerformClick();
                });
                Field<Button>(slave, "btnParaAdd").PerformClick();

                driver.Menu("Menu_Save_ItemClick");
                driver.Menu("Menu_Close_ItemClick");
                driver.ExpectFile(Path.Combine(driver.Folder, "Line", "Line.ecat"));
                driver.Menu("Menu_Open_ItemClick");

                ShowStation(driver, first);
                slave = driver.Form.GetNWForm().EcatSlaveForm;
                ShowTab(slave, "tabPage_Para");
                // The kept parameter is shown as index and subindex.
                Assert.Equal("0x6064:000", Field<TreeList>(slave, "treeList_Parameter").Nodes.Single().GetValue(0));

                string eni = Path.Combine(driver.Folder, "eni.xml");
                driver.ExpectFile(eni);
                driver.Menu("barBtn_ExportENI_ItemClick");
                // Each of the two slaves must carry both commands in this order, so the second
                // drive proves the copy reached it.
                foreach (XElement drive in XElement.Load(eni).Descendants("Slave"))
                {
                    XElement[] commands = drive.Descendants("InitCmd").ToArray();
                    Assert.Equal(new[] { "#x00006060", "#x0000607a" }, commands.Select(c => (string)c.Element("Index")).ToArray());
                    // commands[1] is the added 0x607A command, written for the transition chosen
                    // by its PS box.
                    Assert.Contains("PS", commands[1].Elements("Transition").Select(t => t.Value));
                }
            }
        }

        [Fact]
        public void AnInitCommandWithItsDataBoxLeftEmptyIsNotAdded()
        {
            using (Driver driver = new Driver(NodeProtocol.ECAT))
            {
                // Captured inside the handler and asserted after the click returns, outside the
                // dialog.
                string data = null;
                Exception error = null;
                NewLineWithDrive(driver);
                SlaveConfigForm slave = driver.Form.GetNWForm().EcatSlaveForm;
                ShowTab(slave, "tabPage_InitCmd");
                driver.Expect("AddCoEInitCommandForm", f =>
                {
                    TreeList objects = Field<TreeList>(f, "treeList_CoEObjectDic");
                    objects.FocusedNode = objects.Nodes.First(n => n.GetValue(0).ToString() == "0x6040");
                    MethodInfo click = typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance);
                    click.Invoke(objects, new object[] { EventArgs.Empty });
                    // A click on the data box clears its "0"; OK with nothing typed.
                    click.Invoke(Field<TextBox>(f, "tB_Data"), new object[] { EventArgs.Empty });
                    data = Field<TextBox>(f, "tB_Data").Text;
                    // Record.Exception holds any exception from OK so the test can assert there
                    // was none instead of failing inside the handler.
                    error = Record.Exception(() => Field<Button>(f, "btnOk").PerformClick());
                    // Closed here because the OK above is expected to leave the window open with
                    // an empty data box.
                    f.Close();
                });
                Field<Button>(slave, "btnInitCmdNew").PerformClick();
                Assert.Equal("", data);
                Assert.Null(error);
                // Only the drive's own command remains, so the empty entry was not added.
                Assert.Single(Field<TreeList>(slave, "treeList_InitCmd").Nodes);
            }
        }

        [Fact]
        public void AnInitCommandOpenedWithEditShowsItsDataAndOkKeepsIt()
        {
            using (Driver driver = new Driver(NodeProtocol.ECAT))
            {
                NewLineWithDrive(driver);
                SlaveConfigForm slave = driver.Form.GetNWForm().EcatSlaveForm;
                ShowTab(slave, "tabPage_InitCmd");
                TreeList commands = Field<TreeList>(slave, "treeList_InitCmd");
                // Edit on a command, then OK: the data box's text and the command's data after.
                (string, object) EditAndOk(Func<TreeListNode> command)
                {
                    // The getter is called again after OK so the data is read from the row as it
                    // is then, not from a node held before the edit.
                    commands.FocusedNode = command();
                    string shown = null;
                    driver.Expect("AddCoEInitCommandForm", f =>
                    {
                        shown = Field<TextBox>(f, "tB_Data").Text;
                        Field<Button>(f, "btnOk").PerformClick();
                    });
                    Field<Button>(slave, "btnInitCmdEdit").PerformClick();
                    // Column 3 holds the command's data.
                    return (shown, command().GetValue(3));
                }
                // The drive's own Modes of operation (0x6060), which its dictionary does not describe.
                Assert.Equal(("08", (object)"08"), EditAndOk(() => commands.Nodes.Single()));
                // New: Controlword with the data 1000.
                driver.Expect("AddCoEInitCommandForm", f =>
                {
                    TreeList objects = Field<TreeList>(f, "treeList_CoEObjectDic");
                    objects.FocusedNode = objects.Nodes.First(n => n.GetValue(0).ToString() == "0x6040");
                    typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(objects, new object[] { EventArgs.Empty });
                    Field<TextBox>(f, "tB_Data").Text = "1000";
                    Field<Button>(f, "btnOk").PerformClick();
                });
                Field<Button>(slave, "btnInitCmdNew").PerformClick();
                // The new Controlword command is the last row.
                Assert.Equal(("1000", (object)"1000"), EditAndOk(() => commands.Nodes.Last()));
            }
        }

        [Fact]
        public void SaveWritesTagsAndIoMappingOfThePdoEntriesWithAnAddedOne()
        {
            using (Driver driver = new Driver(NodeProtocol.ECAT))
            {
                NewLineWithDrive(driver);
                SlaveConfigForm slave = driver.Form.GetNWForm().EcatSlaveForm;
                ShowTab(slave, "tabPage_PdoMapping");
                // RxPDO 1: a click on its name leaves it checked, one on its box unchecks it, Edit > OK keeps it so.
                TreeList outputs = Field<TreeList>(slave, "cellMergeTreeList_Output");
                // A click on the name leaves RxPDO 1 checked (2 after the comma); the next click
                // on its box unchecks it (-1).
                Click(outputs, outputs.Nodes[0], false);
                Assert.Equal("RxPDO 1,2", outputs.Nodes[0].GetValue(0));
                Click(outputs, outputs.Nodes[0]);
                Assert.Equal("RxPDO 1,-1", outputs.Nodes[0].GetValue(0));
                driver.Expect("PdoSettingForm", f => Field<Button>(f, "btnOk").PerformClick());
                Field<Button>(slave, "btnPdoMappingEdit").PerformClick();
                // Switching to IO Mapping and back makes the PDO list be shown again before the
                // inputs are read.
                ShowTab(slave, "tabPage_IOMapping");
                ShowTab(slave, "tabPage_PdoMapping");
                TreeList inputs = Field<TreeList>(slave, "cellMergeTreeList_Input");
                // The second input row is the TxPDO 2 checked in the first test; AddEntry then
                // adds to the row focused by this click.
                Click(inputs, inputs.Nodes[1]);
                AddEntry(driver, slave, "0x606C");
                ShowTab(slave, "tabPage_IOMapping");
                // Fills the symbols that make the PDO entries tags and IO mappings on save.
                Field<Button>(slave, "btnAutoFillSymbol").PerformClick();
                driver.Menu("Menu_Save_ItemClick");

                // Each tag is named as the PDO name, a dot and the entry name.
                string[] names = { "TxPDO 2.Statusword", "TxPDO 2.Velocity actual value" };
                XElement tags = XElement.Load(Path.Combine(driver.Folder, "Line", "tag.xml"));
                // Both sides are sorted, so the order of tags in tag.xml is not checked.
                Assert.Equal(names.OrderBy(n => n), tags.Descendants("Name").Select(n => n.Value).OrderBy(n => n));
                Delta.IO.Ini mapping = new Delta.IO.Ini(Path.Combine(driver.Folder, "Line", "IOMapping.ini"));
                // Two mappings, saved in sections 0 and 1 in the order of names; 100 is the
                // longest string read.
                Assert.Equal(2, mapping.ReadInteger("IOMappingInfo", "IOMappingCount", 0));
                Assert.Equal(names, Enumerable.Range(0, 2).Select(i => mapping.ReadString(i.ToString(), "Name", "", 100)).ToArray());
                // The variable is built from the tag name with the space and the dot turned into
                // underscores, after a _1001_ prefix.
                Assert.Equal("_1001_TxPDO_2_Velocity_actual_value", mapping.ReadString("1", "Variable", "", 100));

                // A new project after it: no tags of the closed one.
                driver.Menu("Menu_Close_ItemClick");
                driver.ExpectFile(Path.Combine(driver.Folder, "Next.ecat"));
                driver.Menu("Menu_New_ItemClick");
                driver.Menu("Menu_Save_ItemClick");
                // The new project's tag.xml has no Name elements, so tags of the closed project
                // are not carried over.
                Assert.Empty(XElement.Load(Path.Combine(driver.Folder, "Next", "tag.xml")).Descendants("Name"));
            }
        }

        [Fact]
        public void ASymbolClearedInTheIoMappingIsNoLongerATag()
        {
            using (Driver driver = new Driver(NodeProtocol.ECAT))
            {
                string saved = Path.Combine(driver.Folder, "Line", "IOMapping.ini");
                NewLineWithDrive(driver);
                SlaveConfigForm slave = driver.Form.GetNWForm().EcatSlaveForm;
                ShowTab(slave, "tabPage_IOMapping");
                TreeList mapping = Field<TreeList>(slave, "IOMapping_TreeList");
                // Column 4 holds the symbol that the auto fill writes and the editor below clears.
                mapping.FocusedColumn = mapping.Columns[4];
                Field<Button>(slave, "btnAutoFillSymbol").PerformClick();
                mapping.FocusedNode = mapping.Nodes[0];
                mapping.ShowEditor();
                // The symbol of the first row is cleared through the editor, as typing would, then
                // committed by CloseEditor.
                mapping.ActiveEditor.EditValue = "";
                mapping.CloseEditor();
                Assert.Equal("", mapping.Nodes[0].GetValue(4));
                driver.Menu("Menu_Save_ItemClick");

                // No message box was raised during the save.
                Assert.Empty(driver.Messages);
                // One mapping fewer than rows: the row with the cleared symbol is left out.
                Assert.Equal(mapping.Nodes.Count - 1, new Delta.IO.Ini(saved).ReadInteger("IOMappingInfo", "IOMappingCount", 0));
            }
        }
    }
}
