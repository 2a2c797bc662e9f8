/*
 * Runs the built EniBuilder.exe under mono as a child process on a copy of the test config.xml and
 * ESI file, then parses the eni.xml it writes. The tests check master, DC, slave, PDO, init
 * command, topology and process image values in that file. Each test copies the data into its own
 * temp folder, which is also where eni.xml appears; /APPDATA points the tool at that folder, where
 * it finds the EtherCAT ESI file and writes ESICache.xml. Success tests expect an empty stderr,
 * and fault tests expect a non-empty stderr and no eni.xml.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace EniBuilder.Tests
{
    /// <summary>
    /// Runs EniBuilder.exe as the EtherNet/IP builder does (a separate process; output on stderr is a failure)
    /// on the hand-made config.xml and ESI file of Data/, with a folder of its own as /APPDATA.
    /// </summary>
    public class EniBuilderTests : IDisposable
    {
        /// <summary>
        /// A new folder per test instance keeps the files of different runs apart.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "EniBuilderTests-" + Guid.NewGuid().ToString("N"));
        private readonly string _config;
        private readonly string _eni;

        public EniBuilderTests()
        {
            var data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
            Directory.CreateDirectory(Path.Combine(_dir, "EtherCAT"));
            // The ESI file goes under EtherCAT in the /APPDATA folder, where the builder looks for
            // device descriptions.
            File.Copy(Path.Combine(data, "EtherCAT", "TestDevices.xml"), Path.Combine(_dir, "EtherCAT", "TestDevices.xml"));
            _config = Path.Combine(_dir, "config.xml");
            File.Copy(Path.Combine(data, "config.xml"), _config);
            _eni = Path.Combine(_dir, "eni.xml");
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Wraps the assembly path and each argument in double quotes, so paths with spaces reach
        /// the tool as one argument each.
        /// </summary>
        private static void Run(out string stdout, out string stderr, params string[] args)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EniBuilder.exe");
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (var process = Process.Start(info))
            {
                // stderr is read asynchronously while stdout is read to its end, because reading
                // both one after the other could block once the unread pipe's buffer fills.
                var error = process.StandardError.ReadToEndAsync();
                stdout = process.StandardOutput.ReadToEnd();
                stderr = error.Result;
                // Both streams are already at their end here, so WaitForExit only waits for the
                // process to finish.
                process.WaitForExit();
            }
        }

        /// <summary>
        /// Drops a two-character prefix and parses the rest as hex, so a value shorter than two
        /// characters would throw.
        /// </summary>
        private static uint Hex(XElement element)
        {
            return Convert.ToUInt32(element.Value.Substring(2), 16);
        }

        [Fact]
        public void ConfigAndEsiFileGiveTheEniFile()
        {
            string stdout, stderr;
            Run(out stdout, out stderr, _config, "/APPDATA=" + _dir);

            Assert.Equal("", stderr);
            // On success the tool prints a banner starting with EniBuilderForCpp on stdout.
            Assert.StartsWith("EniBuilderForCpp", stdout);
            var text = File.ReadAllText(_eni);
            // Without /INDENTXMLFILES the ENI is written on a single line.
            Assert.DoesNotContain("\n", text.Trim());
            var config = XDocument.Parse(text).Root.Element("Config");

            var master = config.Element("Master");
            Assert.Equal("Test master", master.Element("Info").Element("Name").Value);
            Assert.Equal("2000", config.Element("Cyclic").Element("CycleTime").Value);
            Assert.Equal("MasterShift", master.Element("DC").Element("Mode").Value);
            Assert.Equal("false", master.Element("DC").Element("SyncWindowMonitoring").Value);
            Assert.Equal("true", master.Element("DC").Element("SystemTime64Bit").Value);

            var slaves = config.Elements("Slave").ToList();
            Assert.Equal(2, slaves.Count);
            var drive = slaves[0];
            Assert.Equal("Drive", drive.Element("Info").Element("Name").Value);
            Assert.Equal("1001", drive.Element("Info").Element("PhysAddr").Value);
            // VendorId is written in plain decimal, while ProductCode and RevisionNo carry a
            // prefix and hex digits, hence uint.Parse here and Hex below.
            Assert.Equal(0x999u, uint.Parse(drive.Element("Info").Element("VendorId").Value));
            Assert.Equal(0x20002u, Hex(drive.Element("Info").Element("ProductCode")));
            Assert.Equal(2u, Hex(drive.Element("Info").Element("RevisionNo")));
            Assert.Equal("DC", drive.Element("DC").Element("OpMode").Value);
            // PDOs and their entries are found by index rather than by position.
            var rxPdo = drive.Element("ProcessData").Elements("RxPdo").Single(p => Hex(p.Element("Index")) == 0x1600);
            Assert.Equal("2", rxPdo.Attribute("Sm").Value);
            var added = rxPdo.Elements("Entry").Single(e => Hex(e.Element("Index")) == 0x6060);
            Assert.Equal("8", added.Element("BitLen").Value);
            var excluded = drive.Element("ProcessData").Elements("TxPdo").Single(p => Hex(p.Element("Index")) == 0x1a01);
            // The TxPdo 0x1a01 has no Sm attribute, so it is not assigned to a sync manager.
            Assert.Null(excluded.Attribute("Sm"));
            var initCmd = drive.Element("Mailbox").Element("CoE").Element("InitCmds").Element("InitCmd");
            Assert.Equal("PS", initCmd.Element("Transition").Value);
            Assert.Equal(0x6060u, Hex(initCmd.Element("Index")));
            Assert.Equal("08", initCmd.Element("Data").Value);

            var io = slaves[1];
            Assert.Equal("IO", io.Element("Info").Element("Name").Value);
            Assert.Equal(0x10001u, Hex(io.Element("Info").Element("ProductCode")));
            // PreviousPort links the IO slave to port B of the slave at physical address 1001,
            // which is the drive.
            Assert.Equal("B", io.Element("PreviousPort").Element("Port").Value);
            Assert.Equal("1001", io.Element("PreviousPort").Element("PhysAddr").Value);
            var inputs = config.Element("ProcessImage").Element("Inputs").Elements("Variable").Select(v => v.Element("Name").Value);
            // Input variable names join the slave name, the PDO name and the entry name with dots.
            Assert.Equal(new[] { "Drive.TxPDO 1.Statusword", "IO.Inputs.In" }, inputs);
        }

        [Fact]
        public void AppDataHoldsTheEsiCacheAndIndentXmlFilesIndents()
        {
            string stdout, stderr;
            Run(out stdout, out stderr, _config, "/APPDATA=" + _dir, "/INDENTXMLFILES");

            Assert.Equal("", stderr);
            Assert.True(File.Exists(Path.Combine(_dir, "ESICache.xml")));
            // Carriage returns are stripped before the check, so it holds for both line-ending
            // styles.
            Assert.Contains("\n  <Config>", File.ReadAllText(_eni).Replace("\r", ""));
        }

        /// <summary>
        /// Two faults are tested: a config path with no file behind it, and a config whose IO slave
        /// product code #x00010001 is changed to #x00010002, which the ESI file does not describe.
        /// </summary>
        [Theory]
        [InlineData("missing config file")]
        [InlineData("slave in no ESI file")]
        public void FaultsGiveAMessageAndNoEniFile(string fault)
        {
            var config = _config;
            if (fault == "missing config file")
                config = Path.Combine(_dir, "none.xml");
            else
                File.WriteAllText(_config, File.ReadAllText(_config).Replace("#x00010001", "#x00010002"));

            string stdout, stderr;
            Run(out stdout, out stderr, config, "/APPDATA=" + _dir);

            // Trim so that whitespace alone does not count as a message.
            Assert.NotEqual("", stderr.Trim());
            Assert.False(File.Exists(_eni));
        }
    }
}
