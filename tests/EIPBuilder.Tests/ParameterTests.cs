/*
 * Drives the EIP builder through a Driver to check that station parameters are edited, saved and
 * shown again. Start makes a new project, copies the Data/Param EDS files into the program's
 * EIP_EDS folder, reloads the product list and double-clicks the adapter to add its station. Tab
 * selects a station tab by its title and returns the form inside it. Edit focuses a TreeList cell,
 * opens its editor, lets the caller set a value and closes the editor so the list takes that
 * value. SaveCloseAndOpen reopens the project so each test can read back what the reopened tabs
 * show. One test checks EdsParaItem parsing and byte output without the UI, and the HW test sets
 * ProjectInfo's static ISP fields before its Driver is built and clears them in finally.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using DevExpress.XtraTreeList;
using EIPBuilder.EIP;
using EIPBuilder.Parameter;
using EIPBuilder.Utility;
using Syncfusion.Windows.Forms.Diagram;
using Xunit;

namespace EIPBuilder.Tests
{
    /// <summary>
    /// A station's parameter tabs: the EDS parameters and the rack configuration of a modular adapter, each
    /// edited, saved and shown again after the project is opened.
    /// </summary>
    public class ParameterTests
    {
        /// <summary>
        /// The EIP builder on a new project, with the devices of Data/Param installed (as the File Manager
        /// installs them): an adapter with parameters that sits in slot 0 of a four-slot rack, the rack and
        /// an input module for slots 1 to 3.
        /// </summary>
        private static Driver Start(string project)
        {
            // The Driver is built for the EIP protocol, so the product list and the copied files
            // use the EIP_EDS tree.
            Driver driver = new Driver(NodeProtocol.EIP);
            // The path is handed to the driver before the New command that uses it. For project
            // "Eds", New gets Folder/Eds.eip, while the reopen in SaveCloseAndOpen uses
            // Folder/Eds/Eds.eip.
            driver.ExpectFile(Path.Combine(driver.Folder, project + ".eip"));
            driver.Menu("Menu_New_ItemClick");
            // Source tree of the test devices; its subfolder layout is kept under the program's
            // own EIP_EDS folder.
            string source = Path.Combine(driver.Folder, "Param", "DescrFile", "EIP_EDS");
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
                File.Copy(file, Path.Combine(driver.Folder, "DescrFile", "EIP_EDS", file.Substring(source.Length + 1)), true);
            // Reloaded after the copy so the list includes the newly copied adapter.
            driver.Form.GetProdListForm().ReLoadProductList(null);
            // A double click on the product adds the station and shows its tabs.
            TreeView list = driver.Form.GetProdListForm().GetProductList();
            // Find searches all nested nodes by key; First throws if the adapter is not listed.
            TreeNode adapter = list.Nodes.Find("Test RTU Adapter", true).First();
            // The list's private double-click handler is invoked by reflection with a click count
            // of 2, standing for the user's double click.
            typeof(HwProdListForm).GetMethod("treeView_ProdList_NodeMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(driver.Form.GetProdListForm(), new object[] { list, new TreeNodeMouseClickEventArgs(adapter, MouseButtons.Left, 2, 0, 0) });
            return driver;
        }

        private static void SaveCloseAndOpen(Driver driver, string project)
        {
            // Save, close and open run in this order, and the open is answered with the file that
            // the save wrote inside the project's folder.
            driver.Menu("Menu_Save_ItemClick");
            driver.Menu("Menu_Close_ItemClick");
            driver.ExpectFile(Path.Combine(driver.Folder, project, project + ".eip"));
            driver.Menu("Menu_Open_ItemClick");
        }

        /// <summary>Shows the station tab of that title and returns its form.</summary>
        private static T Tab<T>(Driver driver, string title) where T : Form
        {
            // NWtabCtrl is a private field of NWForm, read by reflection.
            XtraTabControl tabs = (XtraTabControl)typeof(NWForm).GetField("NWtabCtrl", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(driver.Form.GetNWForm());
            // Single throws unless exactly one tab has this title, which makes each call also an
            // assertion that the tab exists.
            XtraTabPage page = tabs.TabPages.Cast<XtraTabPage>().Single(p => p.Text == title);
            tabs.SelectedTabPage = page;
            // Lets the selection change be processed before the page's controls are read.
            Application.DoEvents();
            return page.Controls.OfType<T>().Single();
        }

        /// <summary>Types value into a cell of the list, as the cell's editor does.</summary>
        private static void Edit(TreeList list, int row, int column, Action<BaseEdit> type)
        {
            // Pending events are processed first so the list's nodes and columns are in place
            // before the cell is focused.
            Application.DoEvents();
            list.FocusedNode = list.Nodes[row];
            list.FocusedColumn = list.Columns[column];
            // ShowEditor creates ActiveEditor for the focused cell; CloseEditor then posts the
            // value set by the caller into the list.
            list.ShowEditor();
            type(list.ActiveEditor);
            list.CloseEditor();
        }

        [Fact]
        public void AnEdsParameterIsSavedAndShownAgain()
        {
            using (Driver driver = Start("Eds"))
            {
                TreeList parameters = Driver.Find<TreeList>(Tab<EdsParam>(driver, "Eds Param")).Single();
                // Column 2 holds the parameter's name and column 3 its value; row 0 is the first
                // parameter.
                Assert.Equal("Scan Time", parameters.Nodes[0].GetDisplayText(2));
                Edit(parameters, 0, 3, editor => editor.EditValue = "250");
                Assert.Equal("250", parameters.Nodes[0].GetDisplayText(3));

                SaveCloseAndOpen(driver, "Eds");

                parameters = Driver.Find<TreeList>(Tab<EdsParam>(driver, "Eds Param")).Single();
                Assert.Equal("250", parameters.Nodes[0].GetDisplayText(3));
                // No message was raised while editing, saving or reopening.
                Assert.Empty(driver.Messages);
            }
        }

        [Fact]
        public void TheAdaptersRackIsConfiguredAndSaved()
        {
            using (Driver driver = Start("Rack"))
            {
                ConfigurationEdit configuration = Tab<ConfigurationEdit>(driver, "Configuration Edit");
                // Index 1 picks the four-slot rack, which gives the slot list its four rows, slots
                // 0 to 3.
                Driver.Find<ComboBoxEdit>(configuration).Single().SelectedIndex = 1;
                TreeList slots = Driver.Find<TreeList>(configuration).Single();
                Assert.Equal(4, slots.Nodes.Count);
                // Row 1, column 1 is slot 1's module cell; index 1 puts the input module there.
                Edit(slots, 1, 1, editor => ((ComboBoxEdit)editor).SelectedIndex = 1);

                SaveCloseAndOpen(driver, "Rack");

                // Exactly one file matching 2*.conf is written under the project's folder by the
                // save.
                Assert.Single(Directory.GetFiles(Path.Combine(driver.Folder, "Rack"), "2*.conf", SearchOption.AllDirectories));
                configuration = Tab<ConfigurationEdit>(driver, "Configuration Edit");
                Assert.Equal("Test Rack 4 Slot Rev1.1", Driver.Find<ComboBoxEdit>(configuration).Single().Text);
                Assert.Equal("Test DI Module Rev1.2", Driver.Find<TreeList>(configuration).Single().Nodes[1].GetDisplayText(1));
                Assert.Empty(driver.Messages);
            }
        }

        [Fact]
        public void ASlotSetBackToNoModuleKeepsTheLaterSlotsOnReopen()
        {
            using (Driver driver = Start("Slots"))
            {
                // Tab is called again for each lookup since it returns the page's single form of
                // that type.
                Driver.Find<ComboBoxEdit>(Tab<ConfigurationEdit>(driver, "Configuration Edit")).Single().SelectedIndex = 1;
                TreeList slots = Driver.Find<TreeList>(Tab<ConfigurationEdit>(driver, "Configuration Edit")).Single();
                // Slot 1 given the input module and set back to none, then slot 2 given it.
                Edit(slots, 1, 1, editor => ((ComboBoxEdit)editor).SelectedIndex = 1);
                // Index 0 sets slot 1 back to no module before slot 2 is given the input module.
                Edit(slots, 1, 1, editor => ((ComboBoxEdit)editor).SelectedIndex = 0);
                Edit(slots, 2, 1, editor => ((ComboBoxEdit)editor).SelectedIndex = 1);

                SaveCloseAndOpen(driver, "Slots");

                slots = Driver.Find<TreeList>(Tab<ConfigurationEdit>(driver, "Configuration Edit")).Single();
                // After reopening, slot 2 still holds the module although slot 1 before it is
                // empty.
                Assert.Equal("Test DI Module Rev1.2", slots.Nodes[2].GetDisplayText(1));
            }
        }

        [Fact]
        public void AHardwareParameterThatDependsOnTheSupervisorModeIsDrawnAndEdited()
        {
            using (Driver driver = Start("Supervisor"))
            {
                // The AH CPU's description, whose second group lists Supervisor Precedence.
                string source = Path.Combine(driver.Folder, "Param", "DescrFile", "DDF");
                foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
                {
                    // CreateDirectory is needed here because the DDF subfolders may not exist,
                    // unlike the EDS copy in Start.
                    string target = Path.Combine(driver.Folder, "DescrFile", "DDF", file.Substring(source.Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target, true);
                }
                // Shows the hardware configuration tabs for this module id.
                driver.Form.GetNWForm().ShowBottomTab_HwConfig("000000000000E000", null);
                HwParam parameters = Tab<HwParam>(driver, "Parameter");
                TreeView groups = Driver.Find<TreeView>(parameters).Single();
                // The second group of the description is selected; its parameters fill the list.
                groups.SelectedNode = groups.Nodes[1];
                TreeList list = Driver.Find<TreeList>(parameters).Single();
                list.Refresh();
                // Row 0, column 3 is the value of the group's first parameter.
                Edit(list, 0, 3, editor => editor.EditValue = "1");
                Assert.Equal("1", list.Nodes[0].GetDisplayText(3));
                Assert.Empty(driver.Messages);
            }
        }

        [Fact]
        public void LargeAndOneByteEdsValuesAreParsedStoredAndWrittenWhole()
        {
            // An unsigned 32-bit parameter set above the int range, as the EDS parameter page parses and stores it.
            EdsParaItem item = new EdsParaItem { DataType = 0xC8 };
            // 4294967295 is uint.MaxValue, above int.MaxValue (2147483647), so the parsed value
            // must not pass through int.
            Assert.Equal(4294967295u, (uint)item.ParseStringToValue("4294967295"));
            Assert.True(item.SetValue("3000000000"));
            // The stored value is written as its four bytes, the same as BitConverter gives for
            // the uint.
            Assert.Equal(BitConverter.GetBytes(3000000000u), item.ValueToByte(item.Value));
            // A signed 8-bit parameter is written as its one byte.
            item.DataType = 0xC2;
            // -1 as a signed byte is 0xFF, written as one byte rather than four.
            Assert.Equal(new byte[] { 0xFF }, item.ValueToByte(item.ParseStringToValue("-1")));
        }

        [Fact]
        public void TheHwStationsModuleShowsItsHardwareParameters()
        {
            // Opened from the PLC tool's HW config (as HwStartTests): the CPU station of the ISP ini, module id 0xE000.
            string isp = Path.Combine(Path.GetTempPath(), "isp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(isp);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "IspProject", "PLC1.ini"), Path.Combine(isp, "PLC1.ini"));
            // These statics are set before the Driver is built, so the builder starts as if opened
            // from the HW project PLC1.
            ProjectInfo.IsOpenFromHw = true;
            ProjectInfo.IspProjectPath = isp;
            ProjectInfo.IspProjectName = "PLC1";
            try
            {
                using (Driver driver = new Driver(NodeProtocol.EIP))
                {
                    // The CPU's description (DDF) and the DDF product catalog, where the program keeps them.
                    string source = Path.Combine(driver.Folder, "Param", "DescrFile", "DDF");
                    foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
                    {
                        string target = Path.Combine(driver.Folder, "DescrFile", "DDF", file.Substring(source.Length + 1));
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        // No overwrite here: the copy throws if the target file already exists.
                        File.Copy(file, target);
                    }
                    // A double click on the CPU module's button.
                    NetworkDiagram network = driver.Form.GetNWForm().GetNetworkDiagram();
                    Syncfusion.Windows.Forms.Diagram.Controls.Diagram diagram = Driver.Find<Syncfusion.Windows.Forms.Diagram.Controls.Diagram>(network).Single();
                    Node button = ((Group)network.GetStationMap()[0]).Nodes.OfType<Group>().Select(m => m.Nodes.FindNodeByName("bnModule")).First(b => b != null);
                    RectangleF bounds = button.BoundingRectangle;
                    // The button's centre in diagram coordinates, shifted by the diagram's origin
                    // to a point in the view.
                    Point at = Point.Round(new PointF(bounds.X + bounds.Width / 2 - diagram.Origin.X, bounds.Y + bounds.Height / 2 - diagram.Origin.Y));
                    // A mouse move first puts the controller's pointer on the button before the
                    // private double-click handler runs.
                    diagram.Controller.OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, at.X, at.Y, 0));
                    typeof(NetworkDiagram).GetMethod("diagram1_MouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(network, new object[] { diagram, new MouseEventArgs(MouseButtons.Left, 2, at.X, at.Y, 0) });

                    // Called only for its assertion that the Configuration Table tab is there.
                    Tab<HwConfiguration>(driver, "Configuration Table");
                    HwParam parameters = Tab<HwParam>(driver, "Parameter");
                    Assert.Equal("Scan", Driver.Find<TreeView>(parameters).Single().Nodes[0].Text);
                    TreeList list = Driver.Find<TreeList>(parameters).Single();
                    // Both parameters of the Scan group are listed, in this order.
                    Assert.Equal(new[] { "Watchdog Time", "Fixed Scan Time" }, list.Nodes.Cast<DevExpress.XtraTreeList.Nodes.TreeListNode>().Select(n => n.GetDisplayText(0)).ToArray());
                    // The DDF product list while the module is edited; a click on the station brings the EDS list back.
                    Control products = driver.Get<DevExpress.XtraBars.Docking.DockPanel>("prodListPanel").ControlContainer;
                    // While the module is edited the product panel holds an HwProdListForm.
                    Assert.IsType<HwProdListForm>(products.Controls.Cast<Control>().Single());
                    diagram.Controller.OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, at.X, at.Y, 0));
                    // A single click at the same point goes through the private MouseDown handler,
                    // selecting the station.
                    typeof(NetworkDiagram).GetMethod("diagram1_MouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(network, new object[] { diagram, new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0) });
                    Tab<StationInfoPage>(driver, "Information");
                    // The builder's own product list form is back in the panel.
                    Assert.Same(driver.Form.GetProdListForm(), products.Controls.Cast<Control>().Single());
                    Assert.Empty(driver.Messages);
                }
            }
            finally
            {
                // The statics are cleared and the temp folder deleted even when the test fails, so
                // later tests do not start from HW.
                ProjectInfo.IsOpenFromHw = false;
                ProjectInfo.IspProjectPath = "";
                ProjectInfo.IspProjectName = "";
                Directory.Delete(isp, true);
            }
        }
    }
}
