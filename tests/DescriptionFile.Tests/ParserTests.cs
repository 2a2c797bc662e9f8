/*
 * Runs the EDS, DDF and IODD parsers on the sample files in the shared library folder. It also
 * runs them on variants made by editing a sample's text and writing it under a new name, so the
 * samples stay as they are. EdsParserNew returns Result, ErrorMessage and ReturnValue, while
 * DdfParser and IoddParser report through an out message that is empty on success. The culture
 * test changes the thread culture and restores it in finally, so later tests run under the culture
 * they started with.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Obledex.PLC.DescriptionFile.Parser;
using Obledex.PLC.Language;
using Obledex.PLC.ProjectFile.V0003;
using TEConcept.IOLink.IODD.Types;
using Xunit;
using EDS = Obledex.PLC.DescriptionFile.Structure.EDS;

namespace DescriptionFile.Tests
{
    [Collection("Library")]
    public class ParserTests
    {
        private readonly LibraryFixture _library;

        public ParserTests(LibraryFixture library)
        {
            _library = library;
        }

        [Fact]
        public void EdsParserReadsDeviceParamsAssembliesAndConnections()
        {
            var result = new EdsParserNew(_library.File("Sample.eds")).GetEipEdsInfo();

            Assert.True(result.Result, result.ErrorMessage);
            var eds = result.ReturnValue;
            Assert.Equal("Sample Adapter", eds.Device.ProdName);
            Assert.Equal(4660u, (uint)eds.Device.ProdCode);
            Assert.Equal("Speed", eds.Params.ParameterList.Single().ParameterName);
            Assert.Equal(2, eds.Assembly.AssemList.Count);
            var connection = eds.ConnectionManager.ConnectionList.Single();
            Assert.Equal("Exclusive Owner", connection.ConnectionNameString);
            // Assert.Same requires the connection's O-to-T format to be the very assembly object
            // numbered 150, not a copy of it.
            Assert.Same(eds.Assembly.AssemList.Single(x => x.Number == 150), connection.OtoTFormat);
        }

        [Fact]
        public void EdsConnectionToAMissingAssemblyIsRefused()
        {
            var path = _library.File("Broken.eds");
            // The edit points the connection at Assem7, and the error text must name that
            // assembly.
            File.WriteAllText(path, File.ReadAllText(_library.File("Sample.eds")).Replace("10000,,Assem150,", "10000,,Assem7,"));

            var result = new EdsParserNew(path).GetEipEdsInfo();

            Assert.False(result.Result);
            Assert.Contains("Assem7", result.ErrorMessage);
        }

        [Fact]
        public void EdsParserReadsBracketsInTextSlashesInSectionNamesAndEveryReferenceForm()
        {
            var path = _library.File("References.eds");
            var proxy = "        ProxyParam1 = 0,,,0x0000,0xC7,2,\"Limit\",\"rpm\",\"\",0,1000,100,,,,,,,,,;\n";
            // The edits add brackets and a trailing $ comment to the product name, insert
            // ProxyParam1 and a [Groups] section before [Assembly], add Variant1 referring to
            // Assem100:0:8, and append a section whose name holds a slash.
            File.WriteAllText(path, File.ReadAllText(_library.File("Sample.eds"))
                .Replace("\"Sample Adapter\";", "\"Sample Adapter [A1]\";   $ name")
                .Replace("[Assembly]", proxy + "\n[Groups]\n        Group1 = \"Drive\",2,1,ProxyParam1;\n\n[Assembly]")
                .Replace("16,Param1;\n        Assem150", "16,Param1;\n        Variant1 = \"Mode\",\"\",,,,Assem100:0:8,1,Param1,2,Param1;\n        Assem150")
                + "\n[TCP/IP Interface Class]\nRevision = 4;\nMaxInst = 1;\nNumber_Of_Static_Instances = 1;\nMax_Number_Of_Dynamic_Instances = 0;\n");

            var result = new EdsParserNew(path).GetEipEdsInfo();

            Assert.True(result.Result, result.ErrorMessage);
            var eds = result.ReturnValue;
            // The brackets stay in the name, and the comment after the semicolon is dropped.
            Assert.Equal("Sample Adapter [A1]", eds.Device.ProdName);
            Assert.Equal((ushort)4, eds.TcpIpInterfaceClass.Revision);
            var variant = (EDS.VariantN)eds.Assembly.VariantList.Single();
            // The variant's switch selector resolves to the assembly object numbered 100.
            Assert.Same(eds.Assembly.AssemList.Single(x => x.Number == 100), variant.SwitchSelector);
            // The group's second member must resolve to a ProxyParamN.
            Assert.IsType<EDS.ProxyParamN>(eds.Groups.GroupList.Single().ParameterProxyParameterOrVariantList[1].Member);
        }

        [Fact]
        public void EdsRealsTakeADotAsDecimalSeparatorInAnyCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as its decimal separator, so "1.5" parses as 1.5 here only if the
            // converter ignores the thread culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(1.5f, EdsConvert.ToEdsReal("1.5").ReturnValue);
                Assert.Equal(1.5, EdsConvert.ToEdsLreal("1.5").ReturnValue);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void EdsDeviceIdentityIgnoresCommentsAfterTheValues()
        {
            var path = _library.File("Commented.eds");
            File.WriteAllText(path, File.ReadAllText(_library.File("Sample.eds")).Replace("VendCode = 888;", "VendCode = 888;   $ vendor"));

            // GetUniqueAttridute must read 888 even with the $ comment after the semicolon.
            Assert.Equal(888, EdsParser.GetUniqueAttridute(path).VendCode);
        }

        [Fact]
        public void DdfParserKeepsItsFileWhenAnotherIsOpened()
        {
            var parser = new DdfParser(_library.File("Sample.ddf"), out _);

            // A second parser opening a missing file reports FileNotFound. The next check shows
            // that the first parser still returns its XML element.
            new DdfParser(_library.File("Missing.ddf"), out var message);

            Assert.Equal(Message.FileNotFound, message);
            Assert.NotNull(parser.GetXmlElement());
        }

        [Fact]
        public void DdfParserReadsTheStoredEncoding()
        {
            var parser = new DdfParser(_library.File("Sample.ddf"), out var message);

            // An empty message means the file opened without error.
            Assert.Equal(string.Empty, message);
            Assert.True(parser.CheckFileConfirm().Result);
            Assert.True(parser.GetDdfInfo(out var ddfInfo, out message), message);
            Assert.Equal("AS-SAMPLE", ddfInfo.Product.ProductInformation.ProdType);
            Assert.Equal(DeviceType.AS, ddfInfo.Product.ProductInformation.ProdSeries);
            Assert.Equal(new[] { "Speed", "Filter" }, ddfInfo.Parameter.ParameterList.Select(x => x.Name));
            // The versions are listed in file order.
            Assert.Equal(new[] { "1.00", "1.10" }, parser.GetVersionList());
        }

        [Fact]
        public void DdfOfAnotherEncodingVersionIsRefused()
        {
            var path = _library.File("Version05.ddf");
            var lines = File.ReadAllLines(_library.File("Sample.ddf"));
            // Only the file's first line is replaced. The rest of the sample stays as it was.
            lines[0] = "0.5";
            File.WriteAllLines(path, lines);

            new DdfParser(path, out var message);

            Assert.Equal(Message.FileNotMatch, message);
        }

        [Fact]
        public void IoddParserReadsIdentityAndVariants()
        {
            var parser = new IoddParser(_library.File("Sample-SensorS1-20260101-IODD1.1.xml"), out var message);

            Assert.Equal(string.Empty, message);
            // The parser's Version and the device's Version come from two different enum types,
            // and both must show version 1.1.
            Assert.Equal(IODDVersion.VER_1_1, parser.Version);
            Assert.Equal(888, parser.VendorId);
            Assert.Equal("Sensor S1", parser.DeviceName);
            Assert.Equal("S1-A", parser.DeviceVariantCollection.Single().ProductId);
            Assert.Equal(Obledex.PLC.Define.Enum.IoddVersion.V11, parser.IoddDevice.Version);
        }
    }
}
