/*
 * Drives the FileManager wizard in ECAT mode against a temp root and checks the files it leaves
 * behind. Installing an ESI file copies it under ENIBuilder/EtherCAT, writes a device ini and db
 * under ENIBuilder/ESIIni, and adds the device to ESICache.xml. Uninstalling removes these again,
 * and changing the image writes a png named after the device. The constructor lays out the folders
 * the wizard uses and copies in the schema template and a starting cache from the test output
 * folder. Wizard is a test helper that feeds the wizard files and message answers and collects its
 * messages.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DevExpress.XtraTreeList;
using Xunit;

namespace FileManager.Tests
{
    /// <summary>The ECAT jobs: ESI files installed through the ESI parser, uninstalled and given new pictures under an ECAT root.</summary>
    public class EcatTests : IDisposable
    {
        // Vendor 0xABCD, product 0x1002, revision 3 of Data/Esi.xml, as the cache and the file names write them.
        private const string Key = "43981.4098.3";
        private readonly string root = Path.Combine(Path.GetTempPath(), "fm-ecat-" + Guid.NewGuid().ToString("N"));
        private readonly string import;

        public EcatTests()
        {
            import = Path.Combine(root, "import");
            Directory.CreateDirectory(import);
            Directory.CreateDirectory(Path.Combine(root, "ENIBuilder", "EtherCAT"));
            Directory.CreateDirectory(Path.Combine(root, "ENIBuilder", "EtherCATImage"));
            Directory.CreateDirectory(Path.Combine(root, "ENIBuilder", "ESIIni"));
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            File.Copy(Path.Combine(bin, "ENIBuilder", "ESIIni", "schema.db"), Path.Combine(root, "ENIBuilder", "ESIIni", "schema.db"));
            // The copied cache starts without devices, so every device found in it later was added
            // by the test.
            File.Copy(Path.Combine(bin, "ESICache.xml"), Path.Combine(root, "ESICache.xml"));
            File.Copy(Wizard.Data("Esi.xml"), Path.Combine(import, "Esi.xml"));
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Callers pass relative paths with forward slashes, which Path.Combine keeps as given.
        /// </summary>
        private string Path2(string relative)
        {
            return Path.Combine(root, relative);
        }

        /// <summary>
        /// Reads the cache from disk on each call, so it sees what the last wizard wrote.
        /// </summary>
        private XElement[] CachedDevices()
        {
            return XElement.Load(Path2("ESICache.xml")).Element("Devices").Elements("Device").ToArray();
        }

        /// <summary>
        /// A single import-and-next pass that must finish without messages; the uninstall and image
        /// tests start from the device it installs.
        /// </summary>
        private void Install()
        {
            using (var wizard = new Wizard("ECAT", root))
            {
                wizard.ImportFolder(import);
                wizard.Next();
                Assert.Empty(wizard.Messages);
            }
        }

        [Fact]
        public void ImportCopiesTheEsiWritesIniDbAndCacheAndAsksBeforeReplacing()
        {
            using (var wizard = new Wizard("ECAT", root))
            {
                wizard.ImportFolder(import);
                // Row cells are texts; the first four are the name with the revision in hex, the
                // detail name, and the product code and revision in decimal, where 0x1002 is 4098.
                Assert.Equal(new[] { "IO-8 (0x3)", "8 channel IO", "4098", "3" }, Assert.Single(wizard.Rows("treeList_ImportView")).Take(4));

                wizard.Next();
                Assert.Empty(wizard.Messages);
            }

            Assert.True(File.Exists(Path2("ENIBuilder/EtherCAT/Esi.xml")));
            Assert.Equal("IO-8", new Delta.IO.Ini(Path2("ENIBuilder/ESIIni/" + Key + ".ini")).ReadString("Device", "Type", "", 100));
            Assert.True(new FileInfo(Path2("ENIBuilder/ESIIni/" + Key + ".db")).Length > 0);
            XElement device = Assert.Single(CachedDevices());
            // The cache keeps vendor, product and revision in decimal, the same three parts as
            // Key.
            Assert.Equal(new[] { "43981", "4098", "3" }, new[] { "VendorID", "ProductCode", "RevisionNo" }.Select(e => (string)device.Element(e)));

            // The same file again: the wizard asks, and a refusal leaves the installed device as it is.
            using (var wizard = new Wizard("ECAT", root))
            {
                // The answer is queued before the import, because the question comes up while the
                // folder is read.
                wizard.MessageAnswers.Enqueue("Cancel");
                wizard.ImportFolder(import);
                // The question is the file name, then the ESIExist resource text, then a question
                // mark; after Cancel the file is not listed.
                Assert.Equal("Esi.xml" + Text("ESIExist") + "?", Assert.Single(wizard.Messages));
                Assert.Empty(wizard.Rows("treeList_ImportView"));
                wizard.Next();
            }
            Assert.Single(CachedDevices());
            Assert.True(File.Exists(Path2("ENIBuilder/ESIIni/" + Key + ".ini")));
        }

        [Fact]
        public void AFileThatIsNoEsiIsReportedAndNotInstalled()
        {
            File.Delete(Path.Combine(import, "Esi.xml"));
            File.WriteAllText(Path.Combine(import, "Notes.xml"), "not an ESI file");
            using (var wizard = new Wizard("ECAT", root))
            {
                wizard.ImportFolder(import);
                // The parser failure is reported with the ESIPaser resource text as a prefix, and
                // the file is neither listed nor installed.
                Assert.StartsWith(Text("ESIPaser") + ": ", Assert.Single(wizard.Messages));
                Assert.Empty(wizard.Rows("treeList_ImportView"));
                wizard.Next();
            }

            Assert.Empty(Directory.GetFiles(Path2("ENIBuilder/ESIIni"), "*.ini"));
            Assert.Empty(CachedDevices());
        }

        [Fact]
        public void AFileDeclaringADeviceTwiceInstallsAndCachesItOnce()
        {
            // Copies the first Device element of the test ESI and inserts the copy right after it
            // with only the name changed, so both carry the same vendor, product and revision.
            string esi = File.ReadAllText(Wizard.Data("Esi.xml"));
            int end = esi.IndexOf("</Device>") + "</Device>".Length;
            string device = esi.Substring(esi.IndexOf("<Device "), end - esi.IndexOf("<Device "));
            File.WriteAllText(Path.Combine(import, "Esi.xml"), esi.Insert(end, device.Replace(">IO-8<", ">IO-8 copy<")));
            using (var wizard = new Wizard("ECAT", root))
            {
                wizard.ImportFolder(import);
                // Only one row is shown, and it is the first declaration, IO-8.
                Assert.Equal("IO-8 (0x3)", Assert.Single(wizard.Rows("treeList_ImportView"))[0]);
                wizard.Next();
                Assert.Empty(wizard.Messages);
            }

            // The cache and the ini also keep the first declaration, not the renamed copy.
            Assert.Equal("IO-8", (string)Assert.Single(CachedDevices()).Element("Name"));
            Assert.Equal("IO-8", new Delta.IO.Ini(Path2("ENIBuilder/ESIIni/" + Key + ".ini")).ReadString("Device", "Type", "", 100));
        }

        [Fact]
        public void UninstallRemovesTheIniTheCacheEntryAndTheVendorsLastEsi()
        {
            Install();
            using (var wizard = new Wizard("ECAT", root))
            {
                // Start(1) opens the uninstall job; column 1 of its rows holds the device name and
                // column 0 the check box the test sets.
                wizard.Start(1);
                TreeList tree = wizard.Tree("treeList_Uninstall");
                Assert.Equal("IO-8 (0x3)", Assert.Single(wizard.Rows("treeList_Uninstall"))[1]);
                tree.Nodes[0].SetValue(0, true);

                wizard.Next();
                Assert.Empty(wizard.Messages);
            }

            Assert.False(File.Exists(Path2("ENIBuilder/ESIIni/" + Key + ".ini")));
            Assert.Empty(CachedDevices());
            // Removing the vendor's only device also removes the vendor from the cache and its ESI
            // file from ENIBuilder/EtherCAT.
            Assert.Empty(XElement.Load(Path2("ESICache.xml")).Element("Vendors").Elements());
            Assert.False(File.Exists(Path2("ENIBuilder/EtherCAT/Esi.xml")));
        }

        [Fact]
        public void ChangeImageWritesTheDevicePicture()
        {
            Install();
            using (var wizard = new Wizard("ECAT", root))
            {
                // Start(2) opens the change-image job, and the focused node picks the device whose
                // picture is replaced.
                wizard.Start(2);
                TreeList tree = wizard.Tree("treeList_ChangeImg");
                tree.FocusedNode = tree.Nodes[0];
                wizard.LoadImage(Wizard.Data("Device.png"));

                wizard.Next();
                Assert.Empty(wizard.Messages);
            }

            using (var picture = Image.FromFile(Path2("ENIBuilder/EtherCATImage/" + Key + ".png")))
                Assert.Equal(new Size(198, 99), picture.Size);
        }

        private static string Text(string key)
        {
            // Looks up a FileManager resource text, so the expected messages follow the current
            // language.
            return Resource.Resx.MultiLanguage.GetString("FileManager", key);
        }
    }
}
