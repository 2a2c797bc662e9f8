/*
 * Installs a DDF, an EDS and an IODD sample into the folder LibraryFixture sets up and checks the
 * whole round: install information, install, save and reload of the database, refusal of a second
 * install, listing and uninstall. The Library collection shares one fixture with ParserTests, so
 * these tests run one after the other on the same folder.
 */
using System.IO;
using System.Linq;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Project;
using Obledex.PLC.DescriptionFile.Manager;
using Xunit;

namespace DescriptionFile.Tests
{
    [Collection("Library")]
    public class InstallTests
    {
        private readonly LibraryFixture _library;

        public InstallTests(LibraryFixture library)
        {
            _library = library;
        }

        [Theory]
        [InlineData(FileTypeCode.DDF, "Sample.ddf", "AS-SAMPLE")]
        [InlineData(FileTypeCode.EDS, "Sample.eds", "Sample Adapter")]
        [InlineData(FileTypeCode.IODD, "Sample-SensorS1-20260101-IODD1.1.xml", "Sensor S1")]
        public void InstallListAndUninstall(FileTypeCode type, string fileName, string deviceName)
        {
            var path = _library.File(fileName);

            var info = FileManagerOperator.GetInstallInformation(type, path);
            Assert.True(info.Checked, info.Message);
            Assert.Equal(deviceName, info.DeviceName);
            Assert.True(FileManagerOperator.Install(type, path, true));
            // What is listed below is read back from the database file.
            FileManagerOperator.SaveDb();
            FileManagerOperator.ReloadDb();
            // Exactly one copy of the file must exist anywhere under DESCRIPTION_PATH.
            Assert.Single(Directory.GetFiles(ProjectInfo.DESCRIPTION_PATH, fileName, SearchOption.AllDirectories));

            var again = FileManagerOperator.GetInstallInformation(type, path);
            // The same file is now refused, with the DeviceExist message.
            Assert.False(again.Checked);
            Assert.Equal(Obledex.PLC.Language.FileManager.DeviceExist, again.Message);

            // Single with IsRoot requires exactly one root entry for this type.
            var listed = FileManagerOperator.GetUninstalledList(type).Single(x => x.IsRoot);
            Assert.Equal(deviceName, listed.DeviceName);

            Assert.True(FileManagerOperator.Uninstall(listed.GetDeviceUnique));
            // After the uninstall nothing of this type is listed, and the file passes the install
            // check again.
            Assert.Empty(FileManagerOperator.GetUninstalledList(type));
            Assert.True(FileManagerOperator.GetInstallInformation(type, path).Checked);
        }
    }
}
