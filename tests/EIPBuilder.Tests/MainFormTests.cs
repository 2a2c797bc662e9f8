/*
 * Tests for the main window that drive its menu handlers by name through Driver and check the
 * form's bars, panels, tabs, project files and the static ProjectInfo state each handler leaves
 * behind. The private helpers make a new project, read the product tree and fetch the network
 * diagram and dock panels, so each test can follow one command sequence. Where a handler opens a
 * file dialog or a message box, the test registers the expected path or button on the driver
 * before calling the menu. Every test disposes its Driver with using, and the language test ends
 * on en-US.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Docking2010.Views.Tabbed;
using EIPBuilder.EIP;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;
using Xunit;

namespace EIPBuilder.Tests
{
    /// <summary>
    /// The main window's jobs, each through its own menu handlers: start in both modes, the project
    /// commands, the edit commands on a station, the view and window commands, print screen and help.
    /// </summary>
    public class MainFormTests
    {
        /// <summary>
        /// Creates a project named name in the driver's folder and returns the path given to the
        /// dialog. The extension follows the current builder code, so "Start" becomes Start.ecat in
        /// ECAT mode and Start.eip otherwise. The path must be expected before Menu_New runs,
        /// because that handler is what asks for it.
        /// </summary>
        private static string NewProject(Driver driver, string name)
        {
            string file = Path.Combine(driver.Folder, name + (ProjectInfo.BuilderCode == NodeProtocol.ECAT ? ".ecat" : ".eip"));
            driver.ExpectFile(file);
            driver.Menu("Menu_New_ItemClick");
            return file;
        }

        /// <summary>
        /// Lists only the leaves of the product tree, as full paths in depth-first tree order. A
        /// vendor node with a category child holding "Test Adapter" gives "Test
        /// Vendor\Communications Adapter\Test Adapter", joined with the tree's path separator. The
        /// result is compared to the InlineData products in order.
        /// </summary>
        private static string[] Products(Driver driver)
        {
            TreeView tree = driver.Form.GetProdListForm().GetProductList();
            List<string> names = new List<string>();
            // The lambda must be declared null first so that it can call itself on each node's
            // children.
            Action<TreeNodeCollection> walk = null;
            walk = nodes =>
            {
                foreach (TreeNode node in nodes)
                {
                    if (node.Nodes.Count == 0)
                        names.Add(node.FullPath);
                    walk(node.Nodes);
                }
            };
            walk(tree.Nodes);
            return names.ToArray();
        }

        /// <summary>
        /// TreeNodeCollection.Find matches on the node's Name key, not its Text, and searches all
        /// levels. First throws if no node has that key.
        /// </summary>
        private static TreeNode Product(Driver driver, string name)
        {
            return driver.Form.GetProdListForm().GetProductList().Nodes.Find(name, true).First();
        }

        private static NetworkDiagram Diagram(Driver driver)
        {
            return driver.Form.GetNWForm().GetNetworkDiagram();
        }

        /// <summary>
        /// One case per builder mode: each mode's window title and its product leaves, in tree
        /// order.
        /// </summary>
        [Theory]
        [InlineData(NodeProtocol.EIP, "EIP Builder", @"Test Vendor\Communications Adapter\Test Adapter")]
        [InlineData(NodeProtocol.ECAT, "ECAT Builder", @"Test Drives\Drives\TD-100", @"Test Vendor\Couplers\Test Coupler")]
        public void StartsWithMenusToolbarsNetworkTabPanelsAndProductList(NodeProtocol mode, string title, params string[] products)
        {
            using (Driver driver = new Driver(mode))
            {
                Assert.Equal(title, driver.Form.Text);
                Bar menu = driver.Get<Bar>("bar_Main");
                Assert.Equal(new[] { "File", "Edit", "View", "Tools", "Operate", "Help", "Skin" }, menu.ItemLinks.Select(l => l.Item.Caption).ToArray());
                Assert.All(new[] { "standToolbar", "devToolbar", "commToolbar" }, b => Assert.True(driver.Get<Bar>(b).Visible));
                Assert.False(driver.Get<BarButtonItem>("Menu_Save").Enabled);

                NewProject(driver, "Start");

                Assert.True(driver.Get<BarButtonItem>("Menu_Save").Enabled);
                TabbedView tabs = driver.Get<TabbedView>("tabbedView1");
                Assert.Equal(new[] { "Network" }, tabs.Documents.Select(d => d.Caption).ToArray());
                DockManager docks = driver.Get<DockManager>("dockManager");
                // Panels are matched by their Tag strings in DockManager order. Only the project
                // tree and product list start out visible.
                Assert.Equal(new[] { "OUTPUT", "CONNMSG", "CHECKMSG", "PJTREE", "PDLIST" }, docks.Panels.Select(p => (string)p.Tag).ToArray());
                Assert.Equal(new[] { false, false, false, true, true }, docks.Panels.Select(p => p.Visible).ToArray());
                Assert.Equal(products, Products(driver));
            }
        }

        [Fact]
        public void ProjectWithStationsSavedAndOpenedShowsTheSameNetwork()
        {
            using (Driver driver = new Driver(NodeProtocol.EIP))
            {
                string file = NewProject(driver, "Plant");
                int first = driver.Form.AddStation(Product(driver, "Test Adapter"));
                int second = driver.Form.AddStation(Product(driver, "Test Adapter"));
                Assert.True(ProjectInfo.IsOperated);
                // Saving clears the IsOperated changed flag that adding stations set, and writes
                // the file into a subfolder named after the project.
                driver.Menu("Menu_Save_ItemClick");
                Assert.False(ProjectInfo.IsOperated);
                Assert.True(File.Exists(Path.Combine(driver.Folder, "Plant", "Plant.eip")));

                driver.Menu("Menu_Close_ItemClick");
                Assert.Null(driver.Form.GetNWForm());
                // Close drops the network window and empties the operator, but GetOperator still
                // returns one with zero nodes.
                Assert.Equal(0, ProjectInfo.GetOperator().GetNodeCount());

                driver.ExpectFile(Path.Combine(driver.Folder, "Plant", "Plant.eip"));
                driver.Menu("Menu_Open_ItemClick");
                BaseOperator op = ProjectInfo.GetOperator();
                // Node ids survive the save and reopen unchanged, so the ids returned by
                // AddStation can be compared directly.
                Assert.Equal(new[] { first, second }, op.GetAllNodeId().ToArray());
                Assert.Equal(new[] { "192.168.1.1", "192.168.1.2" }, op.GetAllNodeId().Select(id => op.GetCpuModule(id).PortList[0].GetIPAddrStr()).ToArray());
                // The station map keys are sorted first, because a map's key order is not relied
                // on here.
                Assert.Equal(new[] { first, second }, Diagram(driver).GetStationMap().Keys.OrderBy(k => k).ToArray());

                // Save As copies the project to a new folder under the new name.
                driver.ExpectFile(Path.Combine(driver.Folder, "Copy.eip"));
                driver.Menu("Menu_SaveAs_ItemClick");
                // After Save As, the project name follows the chosen file name "Copy", and the
                // file sits in its own Copy folder.
                Assert.Equal("Copy", ProjectInfo.ProjectName);
                Assert.True(File.Exists(Path.Combine(driver.Folder, "Copy", "Copy.eip")));
            }
        }

        /// <summary>
        /// Each unsaved-change prompt is answered through ExpectBox. Cancel leaves things as they
        /// were, Yes saves before closing and No discards the changes.
        /// </summary>
        [Fact]
        public void ChangesAreAskedForBeforeNewCloseAndExit()
        {
            using (Driver driver = new Driver(NodeProtocol.EIP))
            {
                NewProject(driver, "Ask");
                driver.Form.AddStation(Product(driver, "Test Adapter"));

                // Cancel keeps the project open, No drops the changes.
                driver.ExpectBox("Cancel");
                driver.Menu("Menu_Close_ItemClick");
                Assert.NotNull(driver.Form.GetNWForm());
                driver.ExpectBox("Yes");
                driver.Menu("Menu_Close_ItemClick");
                Assert.Null(driver.Form.GetNWForm());
                // The Yes answer saved the project, so Ask.eip now exists.
                Assert.True(File.Exists(Path.Combine(driver.Folder, "Ask", "Ask.eip")));

                NewProject(driver, "Exit");
                driver.Form.AddStation(Product(driver, "Test Adapter"));
                driver.ExpectBox("Cancel");
                driver.Menu("Menu_Exit_ItemClick");
                Assert.True(driver.Form.Visible);
                driver.ExpectBox("No");
                driver.Menu("Menu_Exit_ItemClick");
                // Either a disposed or a hidden form counts as a finished exit.
                Assert.True(driver.Form.IsDisposed || !driver.Form.Visible);
                // Answering No meant no Exit.eip was written.
                Assert.False(File.Exists(Path.Combine(driver.Folder, "Exit", "Exit.eip")));
                // Four boxes in all: Cancel and Yes on Close, then Cancel and No on Exit.
                Assert.Equal(4, driver.Messages.Count);
            }
        }

        [Fact]
        public void CutCopyPasteAndDeleteAStation()
        {
            using (Driver driver = new Driver(NodeProtocol.EIP))
            {
                NewProject(driver, "Edit");
                int station = driver.Form.AddStation(Product(driver, "Test Adapter"));
                BaseOperator op = ProjectInfo.GetOperator();
                // Copy, Cut and Delete act on the selected station, so the station must be
                // selected first.
                Assert.True(Diagram(driver).SelectStation(station));

                // The pasted station is a new one of the same product, and the one selected next.
                driver.Menu("Menu_Copy_ItemClick");
                driver.Menu("Menu_Paste_ItemClick");
                int pasted = op.GetAllNodeId().Last();
                Assert.Equal(new[] { station, pasted }, op.GetAllNodeId().ToArray());
                Assert.Equal("Test Adapter", op.GetNode(pasted).NodeName);
                Assert.Equal("192.168.1.2", op.GetCpuModule(pasted).PortList[0].GetIPAddrStr());

                // Cut asks for confirmation. Yes removes the station, and the following Paste adds
                // it back as a new id.
                driver.ExpectBox("Yes");
                driver.Menu("Menu_Cut_ItemClick");
                Assert.Equal(new[] { station }, op.GetAllNodeId().ToArray());
                driver.Menu("Menu_Paste_ItemClick");
                pasted = op.GetAllNodeId().Last();
                Assert.Equal(2, op.GetNodeCount());

                // Delete answered No keeps both stations. Answered Yes, it removes the selected
                // one, which is the last pasted station.
                driver.ExpectBox("No");
                driver.Menu("Menu_Delete_ItemClick");
                Assert.Equal(2, op.GetNodeCount());
                driver.ExpectBox("Yes");
                driver.Menu("Menu_Delete_ItemClick");
                Assert.Equal(new[] { station }, op.GetAllNodeId().ToArray());
                Assert.Equal(new[] { station }, Diagram(driver).GetStationMap().Keys.ToArray());
                // Three boxes: the Cut confirmation and the two Delete prompts. Copy and Paste
                // show none.
                Assert.Equal(3, driver.Messages.Count);
            }
        }

        /// <summary>
        /// Returns the first dock panel whose Tag equals tag. First throws if no panel has it.
        /// </summary>
        private static DockPanel Panel(Driver driver, string tag)
        {
            return driver.Get<DockManager>("dockManager").Panels.First(p => (string)p.Tag == tag);
        }

        [Fact]
        public void ViewAndWindowCommands()
        {
            using (Driver driver = new Driver(NodeProtocol.EIP))
            {
                NewProject(driver, "View");
                foreach (var window in new[] { Tuple.Create("Menu_OutputWindow", "OUTPUT"), Tuple.Create("barButtonItem_ConnectionWindow", "CONNMSG"),
                    Tuple.Create("barButtonItem_CheckingWindow", "CHECKMSG") })
                {
                    // Setting Checked on each window's check item is enough to show or hide its
                    // panel.
                    driver.Get<BarCheckItem>(window.Item1).Checked = true;
                    Assert.True(Panel(driver, window.Item2).Visible);
                    driver.Get<BarCheckItem>(window.Item1).Checked = false;
                    Assert.False(Panel(driver, window.Item2).Visible);
                }
                // A message sent to a hidden window shows it and checks its menu item.
                Callback.OutputMsgWindow.Show();
                Assert.True(Panel(driver, "OUTPUT").Visible);
                Assert.True(driver.Get<BarCheckItem>("Menu_OutputWindow").Checked);

                driver.Get<BarCheckItem>("Menu_StandToolbar").Checked = false;
                driver.Get<BarCheckItem>("Menu_CommToolbar").Checked = false;
                Assert.False(driver.Get<Bar>("standToolbar").Visible);
                Assert.False(driver.Get<Bar>("commToolbar").Visible);
                Assert.True(driver.Get<Bar>("devToolbar").Visible);

                // Layout: saved, back to the default, deleted.
                string layout = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "Contoso Controls", "EIPBuilder", "Layout", "Current", "Current.lau");
                driver.Menu("Menu_SaveLayout_ItemClick");
                Assert.True(File.Exists(layout));
                // The saved layout records a bar named "Tools" as hidden, which reflects the
                // toolbar state set just above.
                Assert.Contains("Name=\"Tools\" DockStyle=\"Top\" DockRow=\"1\" DockCol=\"0\" Visible=\"false\"", File.ReadAllText(layout));
                // The default layout brings back the hidden toolbars and hides the output panel
                // again.
                driver.Menu("Menu_DefaultLayout_ItemClick");
                Assert.True(driver.Get<Bar>("standToolbar").Visible && driver.Get<Bar>("commToolbar").Visible);
                Assert.False(Panel(driver, "OUTPUT").Visible);
                driver.Menu("Menu_DeleteLayout_ItemClick");
                Assert.False(File.Exists(layout));

                // A second document (the data exchange tab of a line) to switch and tile.
                BaseOperator op = ProjectInfo.GetOperator();
                int station = driver.Form.AddStation(Product(driver, "Test Adapter"));
                int line = op.AddLine();
                // The station's CPU module, index 0, is connected to a new line, so that a data
                // exchange tab can open for it.
                Assert.True(op.AddConnection(line, station, ModuleType.CPU, 0));
                driver.Form.CreateNWDEForm(op.GetNode(station), op.GetCpuModule(station), op.GetConnection(station, ModuleType.CPU, 0));
                TabbedView tabs = driver.Get<TabbedView>("tabbedView1");
                Assert.Equal(new[] { "Network", op.GetLine(line).Name }, tabs.Documents.Select(d => d.Caption).ToArray());
                // The new data exchange tab becomes the active document, and TabSwitch moves back
                // to Network.
                Assert.Equal(op.GetLine(line).Name, tabs.ActiveDocument.Caption);
                driver.Menu("Menu_TabSwitch_ItemClick");
                Assert.Equal("Network", tabs.ActiveDocument.Caption);
                driver.Menu("Menu_TileVert_ItemClick");
                // Tiling splits the two documents into groups, found as the SplitContainer whose
                // second panel holds a TabControl with one tab.
                SplitContainer groups = Driver.Find<SplitContainer>(driver.Form).First(c => c.Panel2.Controls.OfType<TabControl>().Any());
                Assert.Equal(Orientation.Vertical, groups.Orientation);
                Assert.Equal(1, groups.Panel2.Controls.OfType<TabControl>().Single().TabCount);
                driver.Menu("Menu_TileHori_ItemClick");
                Assert.Equal(Orientation.Horizontal, groups.Orientation);

                // Skins: the one clicked is set and checked alone.
                BarSubItem skins = driver.Get<BarSubItem>("barSubItem_Skin");
                // The skin items are BarCheckItems under the Skin sub menu. Clicking one sets the
                // global skin and unchecks the others.
                BarCheckItem skin = (BarCheckItem)skins.ItemLinks.Select(l => l.Item).First(i => i.Caption == "Office 2010 Blue");
                skin.PerformClick();
                Assert.Equal("Office 2010 Blue", DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName);
                Assert.Equal(new[] { "Office 2010 Blue" }, skins.ItemLinks.Select(l => (BarCheckItem)l.Item).Where(i => i.Checked).Select(i => i.Caption).ToArray());

                // Each language handler sets both ProjectInfo.LangCode and the application UI
                // culture.
                foreach (var language in new[] { Tuple.Create("Menu_zhCN_ItemClick", "zh-CN"), Tuple.Create("Menu_zhTW_ItemClick", "zh-TW"), Tuple.Create("Menu_enUS_ItemClick", "en-US") })
                {
                    driver.Menu(language.Item1);
                    Assert.Equal(language.Item2, ProjectInfo.LangCode);
                    Assert.Equal(language.Item2, Infralution.Localization.CultureManager.ApplicationUICulture.Name);
                }
            }
        }

        [Fact]
        public void PrintScreenSavesTheDiagramAndHelpOpens()
        {
            using (Driver driver = new Driver(NodeProtocol.EIP))
            {
                NewProject(driver, "Print");
                driver.Form.AddStation(Product(driver, "Test Adapter"));
                string png = Path.Combine(driver.Folder, "network.png");
                // The path for the print screen save dialog is expected in advance. The saved
                // image must be a PNG larger than 100 pixels on each side.
                driver.ExpectFile(png);
                driver.Menu("Menu_PrintScreen_ItemClick");
                using (System.Drawing.Image image = System.Drawing.Image.FromFile(png))
                {
                    Assert.Equal(System.Drawing.Imaging.ImageFormat.Png, image.RawFormat);
                    Assert.True(image.Width > 100 && image.Height > 100);
                }

                driver.Menu("Menu_About_ItemClick");
                // About shows a message box whose text names the product.
                Assert.Contains("EIP Builder", driver.Messages.Last());

                string history = null;
                // Revision History opens an XtraForm, so the handler reads the title and the first
                // TextBox and then closes the form so the menu call can return.
                driver.Expect("XtraForm", f =>
                {
                    history = f.Text + ": " + Driver.Find<TextBox>(f).First().Text;
                    f.Close();
                });
                driver.Menu("Menu_RevHist_ItemClick");
                Assert.StartsWith("Revision History: EIP Builder / ECAT Builder - revision history", history);
            }
        }
    }
}
