/*
 * Parses a two-device ESI test file with the ESI class and checks the vendor, group, device, PDO,
 * init command, DC and dictionary data it yields. It then checks the three outputs built from that
 * data: the ESICache.xml cache, a per-device ini file read back through Ini, and an SQLite copy of
 * a schema template read back through ModelEsiOperator. Each test instance gets its own temp
 * folder, which is created in the constructor, deleted with its contents in Dispose, and passed to
 * Parse as the folder for the cache. Parse's third argument turns cache writing on, and with it
 * on, devices already in the cache are left out of Devices.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Delta.IO;
using Obledex.ESIPaser;
using Obledex.ESIPaser.EntityController;
using Xunit;

namespace ESIPaser.Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test gets a fresh, empty temp folder
    /// and no cache carries over between tests.
    /// </summary>
    public class EsiTests : IDisposable
    {
        /// <summary>
        /// The test data and the schema template are looked up beside the test assembly, so both
        /// must be copied to the output folder under Data and under ENIBuilder/ESIIni.
        /// </summary>
        private static readonly string EsiFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "TwoDevices.xml");
        private static readonly string SchemaDb = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ENIBuilder", "ESIIni", "schema.db");
        /// <summary>
        /// A GUID in N format is 32 hex digits with no dashes, which keeps the folders of different
        /// test instances apart.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "esi-" + Guid.NewGuid().ToString("N"));

        public EsiTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // The recursive delete removes the cache, ini and db files that a test wrote.
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Parses with the cache flag off, as the tests that only inspect devices or write ini and
        /// db files need, and fails the test at once if Parse returns false.
        /// </summary>
        private ESI ParseWithoutCache()
        {
            ESI esi = new ESI();
            Assert.True(esi.Parse(EsiFile, dir, false));
            return esi;
        }

        [Fact]
        public void ParseFillsVendorGroupsAndDevicesAndWritesTheCache()
        {
            ESI esi = new ESI();
            Assert.True(esi.Parse(EsiFile, dir, true));

            // Numbers are compared as uint because of the u suffix; 0xABCD is 43981, the decimal
            // value that reappears in the cache and in file names.
            Assert.Equal(0xABCDu, esi.Vendor.Id);
            Assert.Equal("Test Vendor", esi.Vendor.Name);
            // Assert.Single checks that there is exactly one group and returns it for the checks
            // that follow.
            GroupInfo group = Assert.Single(esi.Groups);
            Assert.Equal("IO", group.Type);
            Assert.Equal(1033, group.NameList[0].LcId);
            Assert.Equal("IO Modules", group.NameList[0].Name);

            Assert.Equal(2, esi.Devices.Count);
            DeviceInfo device = esi.Devices[0];
            Assert.Equal(0x1001u, device.ProductCode);
            Assert.Equal(2u, device.RevisionNo);
            Assert.Equal("IO-16", device.Name);
            Assert.Equal("16 channel IO", device.DetailName);
            // PortA and PortB are described in the file but PortC is not, so an undeclared port
            // stays null rather than becoming an empty object.
            Assert.Equal(PortType.MII, device.InfoType.PortA.Type);
            Assert.Equal(10, device.InfoType.PortA.RxDelay);
            Assert.Equal("X2", device.InfoType.PortB.Connector);
            Assert.Null(device.InfoType.PortC);

            PdoInfo rxPdo = Assert.Single(device.RxPdos);
            Assert.Equal(0x1600u, rxPdo.Index);
            Assert.Equal(1u, rxPdo.Fixed);
            Assert.Equal(2, rxPdo.PdoEntries.Count);
            Assert.Equal(0x7000u, rxPdo.PdoEntries[0].Index);
            Assert.Equal("BOOL", rxPdo.PdoEntries[0].Datatype);
            PdoInfo txPdo = Assert.Single(device.TxPdos);
            // Excludes lists the PDO indexes named as excluded; 0x1A01 is 6657, the value the ini
            // test reads back as text.
            Assert.Equal(new[] { 0x1A01u }, txPdo.Excludes);
            Assert.Equal("raw", txPdo.PdoEntries[0].Comment);

            Assert.Equal(2, device.InitCmd.Count);
            Assert.Equal(Trans.PS, device.InitCmd[0].InitCmdTrans);
            Assert.Equal(0x8000u, device.InitCmd[0].Index);
            // The init command data stays the hex string from the file rather than being turned
            // into bytes.
            Assert.Equal("E803", device.InitCmd[0].Data);
            Assert.Equal(1u, device.InitCmd[0].CompleteAccess);
            // CompleteAccess is nullable: the second command leaves it out, so it reads null
            // rather than 0.
            Assert.Null(device.InitCmd[1].CompleteAccess);

            Assert.Equal(2, device.Dc.OpModes.Count);
            Assert.Equal(0x300u, device.Dc.OpModes[0].AssignActivate);
            Assert.True(device.Dc.OpModes[0].Latch0Enabled);
            Assert.False(device.Dc.OpModes[0].Latch1Enabled);

            // Data types are looked up by name; DT8000 is the record type, and SubItems[1] is its
            // second sub item.
            DicDataTypeInfo record = device.Profile.DataTypes.Single(x => x.Name == "DT8000");
            Assert.Equal(PdoMapping.RxPdo, record.SubItems[1].FlagsPdoMapping);
            Assert.Equal(Access.Rw, record.SubItems[1].FlagsAccess);
            // enumInfo maps an enum value, held as a string key, to its text.
            Assert.Equal("On", device.Profile.DataTypes.Single(x => x.Name == "DT0800EN02").enumInfo["1"]);
            // Elements is the element count of the array type.
            Assert.Equal(4, device.Profile.DataTypes.Single(x => x.Name == "DT1C00ARR").Elements);
            Assert.Equal(4, device.Profile.Objects.Count);
            // Default data is little-endian hex, and STRING defaults are ASCII text.
            Assert.Equal("402", device.Profile.Objects[0].InfoDefaultData);
            Assert.Equal("IO16", device.Profile.Objects[1].InfoDefaultData);
            // ObjSubItem is indexed twice, first by sub item; the value checked here is the string
            // 1000.
            Assert.Equal("1000", device.Profile.Objects[2].ObjSubItem[1][1]);

            DeviceInfo second = esi.Devices[1];
            Assert.Equal("IO-8", second.Name);
            // The second device declares no dictionary, no DC and no PDOs: Profile and Dc stay
            // null, while the PDO list is an empty collection rather than null.
            Assert.Null(second.Profile);
            Assert.Null(second.Dc);
            Assert.Empty(second.RxPdos);

            // The cache is read back as plain XML, so the test checks the file format itself
            // rather than the parser's view of it.
            XmlDocument cache = new XmlDocument();
            cache.Load(Path.Combine(dir, "ESICache.xml"));
            XmlNodeList devices = cache.SelectNodes("ESICache/Devices/Device");
            Assert.Equal(2, devices.Count);
            XmlElement first = (XmlElement)devices[0];
            // The cache stores numbers in decimal, so product code 0x1001 is written as 4097.
            Assert.Equal("4097", Utility.GetInnerTextByTagName(first, "ProductCode", ""));
            // GroupID holds the group's display name, IO Modules, not its type, IO.
            Assert.Equal("IO Modules", Utility.GetInnerTextByTagName(first, "GroupID", ""));
            // IniPath is relative, uses backslashes, and names the file vendor.product.revision in
            // decimal: 43981.4097.2 for vendor 0xABCD, product 0x1001 and revision 2.
            Assert.Equal(".\\ENIBuilder\\ESIIni\\43981.4097.2.ini", Utility.GetInnerTextByTagName(first, "IniPath", ""));
            Assert.Equal("Test Vendor", cache.SelectSingleNode("ESICache/Vendors/Vendor/VendorName").InnerText);
        }

        /// <summary>
        /// The second parse into the same folder finds both devices already cached. Its Devices is
        /// therefore empty, and the cache gains neither duplicate devices nor a second vendor
        /// entry.
        /// </summary>
        [Fact]
        public void ParseAgainstAnExistingCacheKeepsOnlyDevicesNotYetCached()
        {
            Assert.True(new ESI().Parse(EsiFile, dir, true));

            ESI again = new ESI();
            Assert.True(again.Parse(EsiFile, dir, true));

            Assert.Empty(again.Devices);
            XmlDocument cache = new XmlDocument();
            cache.Load(Path.Combine(dir, "ESICache.xml"));
            Assert.Equal(2, cache.SelectNodes("ESICache/Devices/Device").Count);
            Assert.Equal(1, cache.SelectNodes("ESICache/Vendors/Vendor").Count);
        }

        /// <summary>
        /// Three inputs each give false rather than an exception: text that is not XML, XML whose
        /// Vendor has a name but no Id, and a path with no file behind it.
        /// </summary>
        [Fact]
        public void ParseOfAFileThatIsNoEsiGivesFalse()
        {
            string text = Path.Combine(dir, "text.xml");
            File.WriteAllText(text, "no xml");
            string noVendorId = Path.Combine(dir, "noid.xml");
            File.WriteAllText(noVendorId, "<EtherCATInfo><Vendor><Name>x</Name></Vendor></EtherCATInfo>");

            Assert.False(new ESI().Parse(text, dir, false));
            Assert.False(new ESI().Parse(noVendorId, dir, false));
            Assert.False(new ESI().Parse(Path.Combine(dir, "missing.xml"), dir, false));
        }

        [Fact]
        public void WriteIniWritesTheDeviceIniThatTheBuilderReads()
        {
            ESI esi = this.ParseWithoutCache();
            // The file name follows the same vendor.product.revision pattern as the cache's
            // IniPath.
            string file = Path.Combine(dir, "43981.4097.2.ini");

            Assert.True(esi.WriteIni(file, esi.Devices[0]));

            Ini ini = new Ini(file);
            // Ini reads take a section, a key, a default and a buffer size. Values are written in
            // decimal, so vendor 0xABCD reads as 43981 and entry index 0x7000 as 28672.
            Assert.Equal("43981", ini.ReadString("Vendor", "Id", "", 500));
            Assert.Equal("IO-16", ini.ReadString("Device", "Type", "", 500));
            Assert.Equal("1", ini.ReadString("Device", "IsSupportDC", "", 500));
            // Sections are linked by name, and the RxPdo_0 section lists its entry sections
            // separated by commas.
            Assert.Equal("RxPdo_0_Entry_0,RxPdo_0_Entry_1", ini.ReadString("RxPdo_0", "EntrySections", "", 1000));
            Assert.Equal(28672, ini.ReadInteger("RxPdo_0_Entry_0", "Index", -1));
            // TxPdoSections holds this device's one TxPdo section name. That name is read first
            // and then used as the section for Exclude, where 0x1A01 is written as 6657.
            Assert.Equal("6657", ini.ReadString(ini.ReadString("Device", "TxPdoSections", "", 1024), "Exclude", "", 500));
            string[] initCmds = ini.ReadString("Device", "InitCmdSections", "", 1000).Split(',');
            // Init command section names are InitCmd_ followed by the decimal index and the sub
            // index. Index 0x8000 with sub index 1 gives InitCmd_32768_1, and 0x8010 with sub
            // index 0 gives InitCmd_32784_0.
            Assert.Equal(new[] { "InitCmd_32768_1", "InitCmd_32784_0" }, initCmds);
            // The type of an init command is the type of the object's sub item it writes.
            Assert.Equal("UINT", ini.ReadString(initCmds[0], "Type", "", 1000));
            Assert.Equal("DT0800EN02", ini.ReadString(initCmds[1], "Type", "", 1000));
            Assert.Equal("E803", ini.ReadString(initCmds[0], "Data", "", 1000));
            Assert.Equal("PS", ini.ReadString(initCmds[0], "Transition", "", 1000));
            Assert.Equal("Y", ini.ReadString("MyObjectCheck", "ObjectExist", "", 500));
        }

        /// <summary>
        /// Edits a copy of the test ESI as text. The first Replace adds an enum value 10 after
        /// value 1, and the second inserts a PS init command on object 0x1000 before the existing
        /// IP command.
        /// </summary>
        [Fact]
        public void EnumValuesOneAndTenAndAnInitCmdOnAnUndeclaredTypeAreTaken()
        {
            string esiFile = Path.Combine(dir, "esi.xml");
            File.WriteAllText(esiFile, File.ReadAllText(EsiFile)
                .Replace("<Enum>1</Enum></EnumInfo>", "<Enum>1</Enum></EnumInfo><EnumInfo><Text>Ten</Text><Enum>10</Enum></EnumInfo>")
                .Replace("<InitCmd><Transition>IP</Transition>", "<InitCmd><Transition>PS</Transition><Index>#x1000</Index><SubIndex>0</SubIndex><Data>00</Data></InitCmd><InitCmd><Transition>IP</Transition>"));
            ESI esi = new ESI();
            Assert.True(esi.Parse(esiFile, dir, false));
            // The key 10 checks that a two-digit enum value is read as well as a one-digit one.
            Assert.Equal("Ten", esi.Devices[0].Profile.DataTypes.Single(x => x.Name == "DT0800EN02").enumInfo["10"]);

            // Object 0x1000 is a UDINT, a type that the dictionary does not declare.
            string file = Path.Combine(dir, "device.ini");
            Assert.True(esi.WriteIni(file, esi.Devices[0]));
            // The section name follows the index_subindex pattern, InitCmd_4096_0 for 0x1000 sub
            // 0, and WriteIni still names a type for it.
            Assert.Equal("UDINT", new Ini(file).ReadString("InitCmd_4096_0", "Type", "", 1000));
        }

        [Fact]
        public void WriteDbFillsACopyOfTheTemplateThatTheOperatorReadsBack()
        {
            ESI esi = this.ParseWithoutCache();
            string db = Path.Combine(dir, "43981.4097.2.db");

            // WriteDb copies the schema template to the target path and fills the copy; the rest
            // of the test opens that copy and reads objects, data types and port info back.
            Assert.True(esi.WriteDb(SchemaDb, db, esi.Devices[0]));

            ModelEsiOperator op = new ModelEsiOperator(db, RepositoryFactory.DbName.sqlite, null, true);
            var objects = op.GetObjectList();
            Assert.Equal(4, objects.Count);
            // The operator returns indexes as decimal strings, so 32768 is object 0x8000.
            var settings = objects.Single(x => x.Index == "32768");
            Assert.Equal("Settings", settings.ObjectType_Name.First().Name);
            Assert.Equal("Rw", settings.Flags_Access);
            var objectSubItems = op.GetObjectInfoSubItemList(settings);
            // The default values of the object's sub items come back in sub item order.
            Assert.Equal(new[] { "1", "1000" }, objectSubItems.Select(x => x.Info_DefaultValue));

            Assert.Equal("USINT", op.GetDataType("DT1C00ARR").BaseType);
            var typeSubItems = op.GetDataTypeSubItemList("DT8000");
            Assert.Equal(2, typeSubItems.Count);
            Assert.Equal("UINT", typeSubItems[1].Type);
            // The db stores the PDO mapping as a letter, and R here matches the RxPdo mapping the
            // parser gave this sub item.
            Assert.Equal("R", typeSubItems[1].Flags_PdoMapping);
            Assert.Equal(new[] { "Off", "On" }, op.GetDataTypeEnumInfoList("DT0800EN02"));

            // A record type takes type and size from its first sub item and joins the mappings
            // of all; any other type keeps the object's own values.
            Assert.Equal("USINT", op.GetMyDataType(settings));
            Assert.Equal("8", op.GetMySize(settings));
            Assert.Equal("R", op.GetMyFlagPdoMapping(settings));
            // 32784 is object 0x8010, whose type is the enum DT0800EN02 and not a record.
            var mode = objects.Single(x => x.Index == "32784");
            Assert.Equal("DT0800EN02", op.GetMyDataType(mode));
            Assert.Equal("T", op.GetMyFlagPdoMapping(mode));

            InfoTypeInfo info = op.GetInfoTypeInfo();
            Assert.Equal(PortType.MII, info.PortA.Type);
            Assert.Equal("IN", info.PortA.Label);
            Assert.Equal(10, info.PortA.RxDelay);
            // TxDelay is absent from the file and stays null rather than 0, and the undeclared
            // PortC is null, as in the parsed data.
            Assert.Null(info.PortA.TxDelay);
            Assert.Equal(PortType.EBUS, info.PortB.Type);
            Assert.Null(info.PortC);
        }

        [Fact]
        public void WriteDbWithoutTemplateFailsAndADeviceWithoutProfileGetsAnEmptyCopy()
        {
            ESI esi = this.ParseWithoutCache();
            string db = Path.Combine(dir, "43981.4098.1.db");

            // A template path with no file behind it gives false; the next call with the real
            // template then succeeds into the same target path.
            Assert.False(esi.WriteDb(Path.Combine(dir, "none.db"), db, esi.Devices[1]));
            Assert.True(esi.WriteDb(SchemaDb, db, esi.Devices[1]));

            // Opened with the one-argument constructor; the copy for a device without a profile
            // has no objects and no port info.
            ModelEsiOperator op = new ModelEsiOperator(db);
            Assert.Empty(op.GetObjectList());
            Assert.Null(op.GetInfoTypeInfo());
        }
    }
}
