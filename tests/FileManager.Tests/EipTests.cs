/*
 * Drives the FileManager wizard in EIP mode against a temp root and checks what it leaves under
 * EIP_EDS: the EDS file copied as the key plus .eds, an entry in the ProdCatalog.edsit XML
 * catalog, and network and product icons. The assembly attribute turns off parallel runs of test
 * collections, so the ECAT and EIP tests never drive wizards at the same time. The constructor
 * copies in the unknown.png fallback picture and the shipped catalog, and Install runs one import
 * pass that later tests build on. The Builder form is a window with the builder's title that
 * counts the reload messages the change-image job sends.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.Utils;
using DevExpress.XtraTreeList;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FileManager.Tests
{
    /// <summary>The EIP jobs: EDS files installed, uninstalled and given new pictures under an EIP root.</summary>
    public class EipTests : IDisposable
    {
        // Vendor 888, type 12, code 4660, revision 1.2 of Data/Sample.eds.
        private const string Key = "0378000C123400010002";
        private readonly string root = Path.Combine(Path.GetTempPath(), "fm-eip-" + Guid.NewGuid().ToString("N"));
        private readonly string import;

        public EipTests()
        {
            import = Path.Combine(root, "import");
            Directory.CreateDirectory(import);
            // unknown.png is the source of the network picture when an imported EDS has no picture
            // beside it.
            Directory.CreateDirectory(Path.Combine(root, "EIP_EDS", "Image", "ProdNetIcon"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EIP_EDS", "Image", "ProdNetIcon", "unknown.png"),
                Path.Combine(root, "EIP_EDS", "Image", "ProdNetIcon", "unknown.png"));
            Directory.CreateDirectory(Path.Combine(root, "EIP_EDS", "Index_Table"));
            // The wizard reads and writes this catalog, and each test starts from the shipped
            // copy.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EIP_EDS", "Index_Table", "ProdCatalog.edsit"), Catalog);
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        private string Catalog
        {
            get { return Path.Combine(root, "EIP_EDS", "Index_Table", "ProdCatalog.edsit"); }
        }

        private string Installed(string name)
        {
            // Installed("") is the EIP_EDS folder itself, whose files are the installed EDS files.
            return Path.Combine(root, "EIP_EDS", name);
        }

        /// <summary>Sample.eds with another product code, so another device.</summary>
        private string OtherDevice()
        {
            string path = Path.Combine(import, "Other.eds");
            // Changing only ProdCode gives a new key while everything else stays the same.
            File.WriteAllText(path, File.ReadAllText(Wizard.Data("Sample.eds")).Replace("ProdCode = 4660;", "ProdCode = 4661;"));
            return path;
        }

        private void Install(params string[] files)
        {
            using (var wizard = new Wizard("EIP", root))
            {
                wizard.ImportFiles(files);
                wizard.Next();
                Assert.Empty(wizard.Messages);
            }
        }

        [Fact]
        public void ImportInstallsTheEdsItsCatalogEntryAndItsIcons()
        {
            using (var wizard = new Wizard("EIP", root))
            {
                wizard.ImportFiles(Wizard.Data("Sample.eds"));

                string[] row = Assert.Single(wizard.Rows("treeList_ImportView"));
                // The columns are file name, key, vendor, class, product, major and minor
                // revision, and a status text that is empty for an installable file.
                Assert.Equal(new[] { "Sample", Key, "Test Vendor", "Communications Adapter", "Test Adapter", "1", "2", "" }, row.Take(8));

                wizard.Next();
                Assert.Empty(wizard.Messages);
                // After a clean install the wizard ends on its completion page.
                Assert.Same(wizard.Get<DevExpress.XtraWizard.CompletionWizardPage>("completionWizardPage"), wizard.Page);
            }

            // The EDS is copied unchanged, renamed to its key.
            Assert.Equal(File.ReadAllText(Wizard.Data("Sample.eds")), File.ReadAllText(Installed(Key + ".eds")));
            // The catalog nests devices by vendor number and then class number, each level named
            // with its number appended: ProdVendor888, then ProdClass12, then EdsName plus the
            // key.
            XElement device = XElement.Load(Catalog).Element("ProdVendor888").Element("ProdClass12").Element("EdsName" + Key);
            Assert.Equal("Test Vendor", (string)device.Parent.Parent.Attribute("VendorName"));
            Assert.Equal("Communications Adapter", (string)device.Parent.Attribute("ClassName"));
            Assert.Equal(new[] { "Test Adapter", "4660", "1", "2" }, new[] { "ProdName", "ProdCode", "MajRev", "MinRev" }.Select(a => (string)device.Attribute(a)));
            // Param1 has a link path and an Enum1 beside it, so it is listed as a combo box.
            Assert.Equal("1", (string)device.Element("EDSParam").Attribute("No"));
            Assert.Equal("1", (string)device.Element("EDSParam").Attribute("IsCombobox"));
            // No picture beside the file: the network picture comes from unknown.png.
            using (Image.FromFile(Installed("Image/ProdNetIcon/" + Key + ".png")))
            {
            }
            // The empty using block above serves as a check, since Image.FromFile throws on a
            // missing or unreadable file; the product icon also has its size checked.
            using (var icon = Image.FromFile(Installed("Image/ProdIcon/" + Key + ".ico")))
                Assert.Equal(new Size(8, 8), icon.Size);
        }

        [Fact]
        public void ANonEipFileAndADuplicateAreShownGreyAndNotInstalled()
        {
            // Sample.eds and Again.eds have the same content, so one of them is a duplicate, and
            // DeviceNet.eds is reported as NotEDS.
            File.Copy(Wizard.Data("Sample.eds"), Path.Combine(import, "Sample.eds"));
            File.Copy(Wizard.Data("Sample.eds"), Path.Combine(import, "Again.eds"));
            File.Copy(Wizard.Data("DeviceNet.eds"), Path.Combine(import, "DeviceNet.eds"));
            using (var wizard = new Wizard("EIP", root))
            {
                wizard.ImportFolder(import);

                string[][] rows = wizard.Rows("treeList_ImportView");
                Assert.Equal(3, rows.Length);
                // Column 7 is the status text; sorting both sides keeps the row order out of the
                // comparison.
                Assert.Equal(new[] { "", Text("NotEDS"), Text("SameEDS") }.OrderBy(e => e),
                    rows.Select(r => r[7]).OrderBy(e => e));
                TreeList tree = wizard.Tree("treeList_ImportView");
                // Each node is drawn through the tree's draw handler, and exactly two of the three
                // come out Gainsboro.
                Assert.Equal(new[] { false, true, true }, tree.Nodes.Cast<DevExpress.XtraTreeList.Nodes.TreeListNode>()
                    .Select(n => Drawn(wizard, tree, n) == Color.Gainsboro.ToArgb()).OrderBy(g => g));

                wizard.Next();
            }

            // Only one EDS file ends up installed, and only one device ends up in the catalog.
            Assert.Equal(new[] { Key + ".eds" }, Directory.GetFiles(Installed("")).Select(Path.GetFileName));
            Assert.Single(XElement.Load(Catalog).Descendants().Where(e => e.Name.LocalName.StartsWith("EdsName")));
        }

        private static string Text(string key)
        {
            return Resource.Resx.MultiLanguage.GetString("FileManager", key);
        }

        /// <summary>The colour behind the first cell of node after the tree's draw handler ran.</summary>
        private static int Drawn(Wizard wizard, TreeList tree, DevExpress.XtraTreeList.Nodes.TreeListNode node)
        {
            using (var bitmap = new Bitmap(40, 20))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.White);
                // The handler is called by name through the Wizard helper for a 40 by 20 cell on a
                // white bitmap, so a pixel that stays white means nothing was painted there.
                wizard.Call("treeList_ImportView_CustomDrawNodeCell", tree,
                    new CustomDrawNodeCellEventArgs(node, tree.Columns[1], graphics, new Rectangle(0, 0, 40, 20), new AppearanceObject(), "", false));
                // The bottom-right pixel of the cell is the one sampled.
                return bitmap.GetPixel(39, 19).ToArgb();
            }
        }

        [Fact]
        public void UninstallRemovesTheCheckedDevicesFilesAndCatalogEntries()
        {
            // The root as shipped: nothing installed yet, so nothing to list.
            using (var wizard = new Wizard("EIP", root))
            {
                // The shipped catalog lists no device, so the uninstall list is empty.
                wizard.Start(1);
                Assert.Empty(wizard.Rows("treeList_Uninstall"));
            }
            Install(Wizard.Data("Sample.eds"), OtherDevice());
            // The key is vendor, type, code, major and minor revision in hex (0378 000C 1234 0001
            // 0002), so product code 4661 turns 1234 into 1235.
            const string Other = "0378000C123500010002";

            using (var wizard = new Wizard("EIP", root))
            {
                wizard.Start(1);
                TreeList tree = wizard.Tree("treeList_Uninstall");
                Assert.Equal(new[] { Key, Other }, wizard.Rows("treeList_Uninstall").Select(r => r[1]).OrderBy(k => k));
                // Only the Key device is checked, with column 0 the check box and column 1 the
                // key.
                tree.Nodes.Cast<DevExpress.XtraTreeList.Nodes.TreeListNode>().First(n => (string)n.GetValue(1) == Key).SetValue(0, true);

                wizard.Next();
                Assert.Empty(wizard.Messages);
            }

            Assert.False(File.Exists(Installed(Key + ".eds")));
            Assert.False(File.Exists(Installed("Image/ProdNetIcon/" + Key + ".png")));
            Assert.False(File.Exists(Installed("Image/ProdIcon/" + Key + ".ico")));
            // The other device's files and catalog entry remain.
            Assert.True(File.Exists(Installed(Other + ".eds")));
            Assert.Equal(new[] { "EdsName" + Other }, XElement.Load(Catalog).Descendants()
                .Where(e => e.Name.LocalName.StartsWith("EdsName")).Select(e => e.Name.LocalName));
        }

        [Fact]
        public void ChangeImageReplacesThePictureAndTellsTheEipBuilder()
        {
            Install(Wizard.Data("Sample.eds"));
            // The builder window is shown before the wizard starts, so it already exists when the
            // change-image job sends its message.
            using (var builder = new Builder("EIP Builder - project"))
            using (var wizard = new Wizard("EIP", root))
            {
                wizard.Start(2);
                TreeList tree = wizard.Tree("treeList_ChangeImg");
                Assert.Equal(Key, Assert.Single(wizard.Rows("treeList_ChangeImg"))[0]);
                tree.FocusedNode = tree.Nodes[0];
                wizard.LoadImage(Wizard.Data("Device.png"));

                wizard.Next();
                // Pump keeps window messages flowing until the condition holds, and the test
                // expects exactly one reload message.
                Assert.True(Wizard.Pump(() => builder.Reloads == 1));
            }

            // Device.png is 40 x 20; pictures are kept 99 pixels high.
            using (var picture = Image.FromFile(Installed("Image/ProdNetIcon/" + Key + ".png")))
                Assert.Equal(new Size(198, 99), picture.Size);
        }

        /// <summary>A window with the builder's title that counts the reload messages (1229) it gets.</summary>
        private sealed class Builder : Form
        {
            public int Reloads;

            public Builder(string title)
            {
                // Show and DoEvents create the window and let it appear before the wizard sends
                // anything.
                Text = title;
                Show();
                Application.DoEvents();
            }

            protected override void WndProc(ref Message m)
            {
                // Only message 1229 is counted, and every message still goes on to base.WndProc so
                // the form behaves normally.
                if (m.Msg == 1229)
                {
                    Reloads++;
                }
                base.WndProc(ref m);
            }
        }
    }
}
