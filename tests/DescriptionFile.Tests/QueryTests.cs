/*
 * Installs description files into the shared library and checks what DiaReader reports for them.
 * The first test checks the combined DDF and EDS device and the separate IODD device; the second
 * test checks a DVP device. Each finally block uninstalls what its test installed, so the other
 * tests see an empty library.
 */
using System.Linq;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.ProjectFile.V0003;
using Xunit;

namespace DescriptionFile.Tests
{
    [Collection("Library")]
    public class QueryTests
    {
        private readonly LibraryFixture _library;

        public QueryTests(LibraryFixture library)
        {
            _library = library;
        }

        [Fact]
        public void DiaReaderAnswersForInstalledFiles()
        {
            // The DDF names the EDS (same vendor, type, code and revision), so both become one device.
            Assert.True(FileManagerOperator.Install(FileTypeCode.EDS, _library.File("Sample.eds"), true));
            Assert.True(FileManagerOperator.Install(FileTypeCode.DDF, _library.File("Sample.ddf"), true));
            Assert.True(FileManagerOperator.Install(FileTypeCode.IODD, _library.File("Sample-SensorS1-20260101-IODD1.1.xml"), true));
            try
            {
                var id = DiaReader.GetDiaDeviceIdByProdCode("0x1234");
                // ErrorMessage becomes the failure text, so a failed lookup shows its reason.
                Assert.True(id.Result, id.ErrorMessage);
                var diaId = id.ReturnValue;

                Assert.Equal("AS-SAMPLE", DiaReader.GetDeviceName(diaId));
                Assert.True(DiaReader.HasDdf(diaId));
                // Ordering the versions makes the check independent of the order in which
                // GetDdfInfos lists them.
                Assert.Equal(new[] { "1.00", "1.10" }, DiaReader.GetDdfInfos(diaId).Select(x => x.Basic.FWVer).OrderBy(x => x));
                Assert.Equal(DeviceType.AS, DiaReader.GetDeviceType((int)diaId));

                Assert.True(DiaReader.HasEds(diaId));
                var eds = DiaReader.GetEdsInfo(diaId);
                Assert.Equal("Sample Adapter", eds.ProdName);
                Assert.Equal("Speed", eds.Params.Single().ParameterName);
                Assert.Equal(2, eds.Assembly.Count());
                Assert.Equal("Exclusive Owner", eds.ConnectionList.Single().ConnectionNameString);

                // Single() expects the IODD to be the only installed file that has an IODD.
                var ioddDiaId = DiaReader.GetDiaDeviceIdListHaveIodd().Single();
                // The IODD device is a separate device from the combined DDF and EDS device, so it
                // has no DDF.
                Assert.False(DiaReader.HasDdf(ioddDiaId));
                var iodd = DiaReader.GetIOLinkDeviceDescription(ioddDiaId);
                Assert.Equal("Sensor S1", iodd.DeviceBasicInfo.DeviceName);
                Assert.Equal(4660u, iodd.DeviceBasicInfo.DeviceId);
            }
            finally
            {
                // All three types are cleared, even when an assertion fails partway through, so no
                // file is left for a later test.
                foreach (var type in new[] { FileTypeCode.DDF, FileTypeCode.EDS, FileTypeCode.IODD })
                {
                    foreach (var row in FileManagerOperator.GetUninstalledList(type).Where(x => x.IsRoot))
                    {
                        FileManagerOperator.Uninstall(row.GetDeviceUnique);
                    }
                }
            }
        }

        [Fact]
        public void NoExpansionListForADeviceOfAnotherSeries()
        {
            // Only AS and AH devices take expansion modules; a DVP device lists none.
            Assert.True(FileManagerOperator.Install(FileTypeCode.DDF, _library.File("Dvp.ddf"), true));
            try
            {
                // The DVP device's DDF is installed, yet its expansion list is empty.
                Assert.Empty(DiaReader.GetDeviceViewProductList(ProtocolType.Modbus_RTU, "DVP-SAMPLE"));
            }
            finally
            {
                FileManagerOperator.Uninstall(FileManagerOperator.GetUninstalledList(FileTypeCode.DDF).Single().GetDeviceUnique);
            }
        }
    }
}
