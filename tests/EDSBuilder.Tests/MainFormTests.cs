/*
 * Drives the EDS Builder's main window through its own handlers, by way of Window, to check that
 * files open, edit, save and close as a user would see them. Every test first calls Start. In the
 * runner, Start reruns the test in a child process through Host and returns false, so the runner's
 * copy stops there. In the child, Start makes the test's own temp folder and shows the window.
 * Answers to dialogs are queued on window.Dialogs before the click that opens them, and
 * WaitForDialogs pumps messages until none are pending or 20 seconds pass. The assembly attribute
 * below runs the tests one at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using EDS_Builder;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EDSBuilder.Tests
{
    /// <summary>
    /// xUnit makes one instance per test and disposes it afterwards, and Host.Main in the child
    /// does the same in its finally block, so each test gets a fresh folder and window.
    /// </summary>
    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps each test's files apart; the folder exists only after
        /// Start has created it in the child.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "EDSBuilder.Tests", Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Stays null in the runner process, and Dispose relies on that to do nothing there.
        /// </summary>
        private Window window;

        /// <summary>Starts the window in the child process that runs the test (see Host).</summary>
        private bool Start([CallerMemberName] string test = null)
        {
            // RunElsewhere returns true only in the runner, after the child passed; it throws with
            // the child's output if the child failed or ran past 120 seconds.
            if (Host.RunElsewhere(GetType(), test))
                return false;
            // Created only after the child check, so the runner never leaves an empty folder
            // behind.
            Directory.CreateDirectory(dir);
            window = new Window();
            return true;
        }

        public void Dispose()
        {
            // Null when Start returned false or was never reached, and then the folder was never
            // made either.
            if (window == null)
                return;
            // Window.Dispose clears HasModified before disposing the form, so a changed document
            // closes without a save prompt.
            window.Dispose();
            // Recursive, so the sample copy and any files saved beside it go as well.
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Copies Data/Sample.eds from the output folder into this test's folder, overwriting any
        /// earlier copy, so edits and saves touch only the copy.
        /// </summary>
        private string Sample()
        {
            string path = Path.Combine(dir, "Sample.eds");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Sample.eds"), path, true);
            return path;
        }

        [Fact]
        public void NewHoldsEveryRequiredSectionOfTheFormat()
        {
            if (!Start())
                return;
            // Click looks for the bar item on UserControlMainForm first and falls back to
            // MainForm's own fields.
            window.Click("barButtonItem_New");

            // A new document holds two sections and no child nodes, so LeftNodes yields no
            // "section/key" entries.
            Assert.Equal(new[] { "File", "Device" }, window.LeftNodes());
            window.FocusLeft("File");
            // RightRows joins name and value with "="; the four required keys of File start with
            // empty values.
            Assert.Equal(new[] { "DescText=", "CreateDate=", "CreateTime=", "Revision=" }, window.RightRows());
            // With no file path yet, the title carries no bracketed path.
            Assert.Equal("EDS Builder", window.Form.Text);
            Assert.Empty(window.Dialogs.Unexpected);
        }

        [Fact]
        public void OpenFromTheMenuShowsTheSectionsKeysAndValues()
        {
            if (!Start())
                return;
            string path = Sample();

            // Click runs the handler at once, and the file dialog it opens is modal, so its answer
            // has to be queued before the click.
            window.Dialogs.File(path);
            window.Click("barButtonItem_Open");
            window.WaitForDialogs();

            // Child nodes follow their section as "section/key", in the order the sample file
            // lists them.
            Assert.Equal(new[] { "File", "Device", "Params", "Params/Param1", "Connection Manager", "Connection Manager/Connection1" }, window.LeftNodes());
            Assert.Equal("EDS Builder [" + path + "]", window.Form.Text);
            window.FocusLeft("Device");
            // Values come back with the quotes they have in the file.
            Assert.Equal("\"Sample Vendor\"", window.RightValue("VendName"));
            window.FocusLeft("Params/Param1");
            Assert.Equal("0xC7", window.RightValue("Data Type"));
            Assert.Equal("\"Speed\"", window.RightValue("Parameter Name String"));
            Assert.Empty(window.Dialogs.Unexpected);
        }

        [Fact]
        public void DroppingOneEdsFileOpensIt()
        {
            if (!Start())
                return;
            string path = Sample();
            // Same content as the sample but a .txt extension, so only the extension can make the
            // drop fail.
            string text = Path.ChangeExtension(path, ".txt");
            File.Copy(path, text);

            // Drop raises OnDragEnter and raises OnDragDrop only if the effect is not None; a .txt
            // file is refused, and so are two .eds files at once.
            Assert.Equal(DragDropEffects.None, window.Drop(text));
            Assert.Equal(DragDropEffects.None, window.Drop(path, path));
            // Both refused drops leave the two-section document the window starts with.
            Assert.Equal(new[] { "File", "Device" }, window.LeftNodes());

            // A single .eds file is accepted with Copy and opened, which retitles the window.
            Assert.Equal(DragDropEffects.Copy, window.Drop(path));
            Assert.Equal("EDS Builder [" + path + "]", window.Form.Text);
            window.FocusLeft("Connection Manager/Connection1");
            Assert.Equal("\"20 04 24 64\"", window.RightValue("Path"));
        }

        [Fact]
        public void AddAndRenameASection()
        {
            if (!Start())
                return;

            // The Add Section answer types the new name into the combo box and presses OK.
            window.Dialogs.Then<AddSection>(f =>
            {
                Window.Field<ComboBoxEdit>(f, "comboBoxEdit_Section").Text = "Assembly";
                Window.Field<SimpleButton>(f, "btn_Ok").PerformClick();
            });
            window.Click("barButtonItem_AddSection");
            window.WaitForDialogs();
            Assert.Equal(new[] { "File", "Device", "Assembly" }, window.LeftNodes());
            // The section just added is the one left focused.
            Assert.Equal("Assembly", window.Main.GetLeftTreeNodeText(window.Left.FocusedNode));

            window.Dialogs.Then<InputBox>(f =>
            {
                Window.Field<TextBox>(f, "textBox1").Text = "Assembly Extra";
                Window.Field<SimpleButton>(f, "OKBtn").PerformClick();
            });
            window.Click("barButtonItem_RenameSection");
            window.WaitForDialogs();
            Assert.Equal(new[] { "File", "Device", "Assembly Extra" }, window.LeftNodes());

            // A section whose format requires keys keeps its name.
            window.FocusLeft("File");
            // The rename is refused with an error box, answered here with OK.
            window.Dialogs.Message(DialogResult.OK);
            window.Click("barButtonItem_RenameSection");
            window.WaitForDialogs();
            // The last recorded caption is that error box's.
            Assert.Equal("Error", window.Dialogs.Captions.Last());
            Assert.Equal(new[] { "File", "Device", "Assembly Extra" }, window.LeftNodes());
            Assert.Empty(window.Dialogs.Unexpected);
        }

        [Fact]
        public void DeleteAKeyFromTheMenuAndASectionWithTheDelKey()
        {
            if (!Start())
                return;
            // Drop's effect is not checked here; the sample is accepted, as
            // DroppingOneEdsFileOpensIt shows.
            window.Drop(Sample());

            window.FocusLeft("Params/Param1");
            // OK confirms deleting the focused key, which leaves Params with no child nodes.
            window.Dialogs.Message(DialogResult.OK);
            window.Click("barButtonItem_Delete");
            window.WaitForDialogs();
            Assert.Equal(new[] { "File", "Device", "Params", "Connection Manager", "Connection Manager/Connection1" }, window.LeftNodes());

            window.FocusLeft("Connection Manager");
            // Cancel on the confirmation keeps the section; Key raises OnKeyDown with Delete on
            // the left tree.
            window.Dialogs.Message(DialogResult.Cancel);
            window.Key(window.Left, Keys.Delete);
            window.WaitForDialogs();
            Assert.Contains("Connection Manager", window.LeftNodes());
            // Confirming with OK removes Connection Manager together with its Connection1 node.
            window.Dialogs.Message(DialogResult.OK);
            window.Key(window.Left, Keys.Delete);
            window.WaitForDialogs();
            Assert.Equal(new[] { "File", "Device", "Params" }, window.LeftNodes());
            Assert.Empty(window.Dialogs.Unexpected);
        }

        [Fact]
        public void ClosingAfterADeleteAsksToSaveIt()
        {
            if (!Start())
                return;
            string path = Sample();
            window.Drop(path);
            window.FocusLeft("Params/Param1");
            // Two answers in order: OK confirms the delete, and Yes answers the save prompt that
            // Close raises for the changed document.
            window.Dialogs.Message(DialogResult.OK).Message(DialogResult.Yes);
            window.Click("barButtonItem_Delete");
            window.Form.Close();
            window.WaitForDialogs();

            // The form closed, and the saved file no longer holds Param1.
            Assert.True(window.Form.IsDisposed);
            Assert.DoesNotContain("Param1", File.ReadAllText(path));
            Assert.Empty(window.Dialogs.Unexpected);
        }

        [Fact]
        public void AddAndEditAnEntry()
        {
            if (!Start())
                return;
            // A new document is open at start, so this focuses its File section.
            window.FocusLeft("File");

            string offered = null;
            // Records which key the entry dialog proposes for File before the value is set in
            // column 1 of its first node.
            window.Dialogs.Then<ElementSettingForm>(f =>
            {
                offered = Window.Field<ComboBoxEdit>(f, "comboBoxEdit_KeyName").Text;
                Window.Field<TreeList>(f, "treeList").Nodes[0].SetValue(1, "01-03-2026");
                Window.Field<SimpleButton>(f, "btn_Ok").PerformClick();
            });
            window.Click("barButtonItem_Add");
            window.WaitForDialogs();
            Assert.Equal("ModDate", offered);
            // The entry shows up as a new row of File on the right.
            Assert.Equal("01-03-2026", window.RightValue("ModDate"));

            window.Dialogs.Then<ElementSettingForm>(f =>
            {
                Window.Field<TreeList>(f, "treeList").Nodes[0].SetValue(1, "01-04-2026");
                Window.Field<SimpleButton>(f, "btn_Ok").PerformClick();
            });
            // DoubleClickRight focuses the ModDate row and raises OnDoubleClick, which opens the
            // same dialog to edit it.
            window.DoubleClickRight("ModDate");
            window.WaitForDialogs();
            Assert.Equal("01-04-2026", window.RightValue("ModDate"));
            Assert.Empty(window.Dialogs.Unexpected);
        }

        [Fact]
        public void AddAndRenameAUserKeyOfASectionWithoutFormat()
        {
            if (!Start())
                return;
            // A section with no format definition, so its keys are user defined.
            window.Dialogs.Then<AddSection>(f =>
            {
                Window.Field<ComboBoxEdit>(f, "comboBoxEdit_Section").Text = "Capacity";
                Window.Field<SimpleButton>(f, "btn_Ok").PerformClick();
            });
            window.Click("barButtonItem_AddSection");
            window.WaitForDialogs();

            string offered = null;
            window.Dialogs.Then<ElementSettingForm>(f =>
            {
                // The proposed key name is recorded; the key's own name is typed into
                // textBox_Index.
                offered = Window.Field<ComboBoxEdit>(f, "comboBoxEdit_KeyName").Text;
                Window.Field<TextEdit>(f, "textBox_Index").Text = "MaxMsgConnections";
                Window.Field<TreeList>(f, "treeList").Nodes[0].SetValue(1, "4");
                Window.Field<SimpleButton>(f, "btn_Ok").PerformClick();
            });
            window.Click("barButtonItem_Add");
            window.WaitForDialogs();
            Assert.Equal("User Define", offered);
            // The section holds only the new key, shown as "name=value".
            Assert.Equal(new[] { "MaxMsgConnections=4" }, window.RightRows());

            // A new name in the key box renames the key.
            window.Dialogs.Then<ElementSettingForm>(f =>
            {
                Window.Field<TextEdit>(f, "textBox_Index").Text = "MaxIOConnections";
                Window.Field<TreeList>(f, "treeList").Nodes[0].SetValue(1, "6");
                Window.Field<SimpleButton>(f, "btn_Ok").PerformClick();
            });
            // Double-clicking the old name opens the dialog; the name typed into the key box
            // replaces it.
            window.DoubleClickRight("MaxMsgConnections");
            window.WaitForDialogs();
            Assert.Equal(new[] { "MaxIOConnections=6" }, window.RightRows());
            Assert.Empty(window.Dialogs.Unexpected);
        }

        [Fact]
        public void AddAndEditAParameter()
        {
            if (!Start())
                return;
            window.Drop(Sample());
            window.FocusLeft("Params");

            // Index 1 is taken: reported, and the dialog stays open for another.
            window.Dialogs.Then<ParaSettingForm>(f =>
            {
                // Param1 already uses index 1, so this first OK is refused with an error box.
                Window.Field<TextEdit>(f, "textEdit_Index").Text = "1";
                Window.Field<SimpleButton>(f, "btn_Ok").PerformClick();
            }).Message(DialogResult.OK).Then<ParaSettingForm>(f =>
            {
                Window.Field<TextEdit>(f, "textEdit_Index").Text = "2";
                Window.Field<TextEdit>(f, "textEdit_ParaName").Text = "Torque";
                // Item 7 of the data type list gives Data Type 0xC8 and Data Size 4, as checked
                // below.
                Window.Field<ComboBoxEdit>(f, "comboBox_DataType").SelectedIndex = 7;
                var descriptor = Window.Field<CheckedListBoxControl>(f, "cbBox_Descriptor");
                // Each checked item sets one bit: items 1 and 4 give 0x0002 | 0x0010 = 0x0012.
                descriptor.SetItemChecked(1, true);
                descriptor.SetItemChecked(4, true);
                descriptor.SelectedIndex = 4;
                Window.Field<SimpleButton>(f, "btn_Ok").PerformClick();
            }, true);
            window.Click("barButtonItem_Add");
            window.WaitForDialogs();
            // Index 1 of Captions is the error box raised by the duplicate index.
            Assert.Equal("Error", window.Dialogs.Captions[1]);
            Assert.Contains("Params/Param2", window.LeftNodes());
            window.FocusLeft("Params/Param2");
            Assert.Equal("\"Torque\"", window.RightValue("Parameter Name String"));
            Assert.Equal("0xC8", window.RightValue("Data Type"));
            Assert.Equal("4", window.RightValue("Data Size"));
            Assert.Equal("0x0012", window.RightValue("Descriptor"));

            // Param1's descriptor 0x0005 loads as items 0 and 2; item 1 is added to them.
            window.FocusLeft("Params/Param1");
            window.Dialogs.Then<ParaSettingForm>(f =>
            {
                Window.Field<TextEdit>(f, "textEdit_ValueDefault").Text = "200";
                var descriptor = Window.Field<CheckedListBoxControl>(f, "cbBox_Descriptor");
                descriptor.SetItemChecked(1, true);
                descriptor.SelectedIndex = 1;
                Window.Field<SimpleButton>(f, "btn_Ok").PerformClick();
            });
            // Double-clicking any row of a parameter opens ParaSettingForm with its current
            // values.
            window.DoubleClickRight("Default Value");
            window.WaitForDialogs();
            Assert.Equal("200", window.RightValue("Default Value"));
            // Items 0 and 2 from 0x0005, plus item 1, give 0x0007, while the data type stays 0xC7.
            Assert.Equal("0x0007", window.RightValue("Descriptor"));
            Assert.Equal("0xC7", window.RightValue("Data Type"));
            Assert.Empty(window.Dialogs.Unexpected);
        }

        [Fact]
        public void AddAConnectionWithItsPath()
        {
            if (!Start())
                return;
            window.Drop(Sample());
            window.FocusLeft("Connection Manager");

            // A Yes answers a message box that opens before ConnSetForm; the Path button then
            // opens ConnSetPathForm, and ConnSetForm is confirmed last.
            window.Dialogs.Message(DialogResult.Yes).Then<ConnSetForm>(f =>
            {
                Window.Field<TextEdit>(f, "tb_Name").Text = "Listen Only";
                Window.Field<TextEdit>(f, "tb_O2TRPI").Text = "10000";
                Window.Field<CheckedListBoxControl>(f, "cbBox_TransportClass").SetItemChecked(1, true);
                Window.Field<CheckedListBoxControl>(f, "cbBox_Trigger").SetItemChecked(0, true);
                Window.Field<ComboBoxEdit>(f, "cbBox_AppType").SelectedIndex = 1;
                Window.Field<CheckEdit>(f, "ck_Param_0").Checked = true;
                Window.Field<SimpleButton>(f, "btn_Path").PerformClick();
            }).Then<ConnSetPathForm>(f =>
            {
                Window.Field<TextBox>(f, "tb_Class").Text = "4";
                Window.Field<TextBox>(f, "tb_Inst").Text = "65";
                Window.Field<SimpleButton>(f, "btn_Ok").PerformClick();
            }).Then<ConnSetForm>(f => Window.Field<SimpleButton>(f, "btn_Ok").PerformClick(), true);
            window.Click("barButtonItem_Add");
            window.WaitForDialogs();

            Assert.Contains("Connection Manager/Connection2", window.LeftNodes());
            window.FocusLeft("Connection Manager/Connection2");
            // The typed class 4 and instance 65 appear after 20 and 24, as Connection1's "20 04 24
            // 64" holds 04 and 64.
            Assert.Equal("\"20 04 24 65\"", window.RightValue("Path"));
            Assert.Equal("\"Listen Only\"", window.RightValue("Connection name string"));
            Assert.Equal("10000", window.RightValue("O->T RPI"));
            Assert.Equal("0x01010002", window.RightValue("Trigger and transport"));
            // With only ck_Param_0 checked, the parameters value is 0x00000001.
            Assert.Equal("0x00000001", window.RightValue("Connection parameters"));
            Assert.Empty(window.Dialogs.Unexpected);
        }

        [Fact]
        public void APathWithoutClassAndA32BitInstanceOpensAgainAsSaved()
        {
            if (!Start())
                return;
            window.Drop(Sample());
            window.FocusLeft("Connection Manager/Connection1");

            // Filled when the path dialog opens a second time, to show what the saved path loads
            // back as.
            string[] reopened = null;
            window.Dialogs.Then<ConnSetForm>(f => Window.Field<SimpleButton>(f, "btn_Path").PerformClick()).Then<ConnSetPathForm>(f =>
            {
                // An empty class, instance type 2 and four space-separated instance values.
                Window.Field<TextBox>(f, "tb_Class").Text = "";
                Window.Field<ComboBoxEdit>(f, "cb_InstType").SelectedIndex = 2;
                Window.Field<TextBox>(f, "tb_Inst").Text = "1 2 3 4";
                Window.Field<SimpleButton>(f, "btn_Ok").PerformClick();
            }).Then<ConnSetForm>(f => Window.Field<SimpleButton>(f, "btn_Path").PerformClick(), true).Then<ConnSetPathForm>(f =>
            {
                reopened = new[] { Window.Field<TextBox>(f, "tb_Class").Text, Window.Field<ComboBoxEdit>(f, "cb_InstType").SelectedIndex.ToString(), Window.Field<TextBox>(f, "tb_Inst").Text };
                Window.Field<SimpleButton>(f, "btn_Ok").PerformClick();
            }).Then<ConnSetForm>(f => Window.Field<SimpleButton>(f, "btn_Ok").PerformClick(), true);
            window.DoubleClickRight("Path");
            window.WaitForDialogs();

            // The reopened dialog still has no class and type 2, with each instance value padded
            // to two digits.
            Assert.Equal(new[] { "", "2", "01 02 03 04" }, reopened);
            // With no class segment, the path is 26 00 followed by the four instance bytes.
            Assert.Equal("\"26 00 01 02 03 04\"", window.RightValue("Path"));
            Assert.Empty(window.Dialogs.Unexpected);
        }

        [Fact]
        public void SaveReportsAMissingRequiredValueAndWritesNothing()
        {
            if (!Start())
                return;
            string path = Sample();
            // Blanks the required Revision value in the copy, and keeps its bytes to compare after
            // the save attempt.
            File.WriteAllText(path, File.ReadAllText(path).Replace("Revision = 1.0;", "Revision = ;"));
            byte[] before = File.ReadAllBytes(path);
            window.Drop(path);

            window.Dialogs.Message(DialogResult.OK);
            window.Click("barButtonItem_Save");
            window.WaitForDialogs();

            // Only the error box opened, and the file was left byte for byte as it was.
            Assert.Equal(new[] { "Error" }, window.Dialogs.Captions);
            Assert.Equal(before, File.ReadAllBytes(path));
            Assert.Empty(window.Dialogs.Unexpected);
        }

        [Fact]
        public void SaveAndSaveAsWriteAnEdsThatOpensAgainTheSame()
        {
            if (!Start())
                return;
            window.Drop(Sample());
            // Content focuses every left node in turn and records its right rows, so two documents
            // compare as lists of lines.
            var opened = window.Content();

            string copy = Path.Combine(dir, "Copy.eds");
            window.Dialogs.File(copy);
            // Save As writes the copy and puts its path in the title.
            window.Click("barButtonItem_SaveAs");
            window.WaitForDialogs();
            Assert.Equal("EDS Builder [" + copy + "]", window.Form.Text);
            // Reopening the copy gives back exactly what the sample showed.
            window.Drop(copy);
            Assert.Equal(opened, window.Content());

            window.FocusLeft("File");
            window.Dialogs.Then<ElementSettingForm>(f =>
            {
                Window.Field<TreeList>(f, "treeList").Nodes[0].SetValue(1, "01-03-2026");
                Window.Field<SimpleButton>(f, "btn_Ok").PerformClick();
            });
            window.Click("barButtonItem_Add");
            window.WaitForDialogs();
            var edited = window.Content();
            window.Click("barButtonItem_Save");
            // Saving leaves the file marked as changed, so opening another asks first.
            window.Dialogs.Message(DialogResult.No);
            window.Drop(copy);
            Assert.Equal(edited, window.Content());
            // Entry 0 is the File section's line, which now holds the added key.
            Assert.Contains("ModDate=01-03-2026", edited[0]);
            Assert.Empty(window.Dialogs.Unexpected);
        }

        [Fact]
        public void ClosingWithUnsavedChangesAsksToSave()
        {
            if (!Start())
                return;
            string path = Sample();
            window.Drop(path);
            window.Dialogs.Then<AddSection>(f =>
            {
                Window.Field<ComboBoxEdit>(f, "comboBoxEdit_Section").Text = "Assembly";
                Window.Field<SimpleButton>(f, "btn_Ok").PerformClick();
            });
            window.Click("barButtonItem_AddSection");

            // Cancel on the close prompt keeps the form open and the file unsaved.
            window.Dialogs.Message(DialogResult.Cancel);
            window.Form.Close();
            window.WaitForDialogs();
            Assert.False(window.Form.IsDisposed);
            Assert.DoesNotContain("[Assembly]", File.ReadAllText(path));

            // Yes saves before closing, so the file now holds the new section.
            window.Dialogs.Message(DialogResult.Yes);
            window.Form.Close();
            window.WaitForDialogs();
            Assert.True(window.Form.IsDisposed);
            Assert.Contains("[Assembly]", File.ReadAllText(path));
            // One Add Section dialog and one save prompt for each of the two closes.
            Assert.Equal(new[] { "Add Section", "EDS Editor", "EDS Editor" }, window.Dialogs.Captions);
            Assert.Empty(window.Dialogs.Unexpected);
        }
    }
}
