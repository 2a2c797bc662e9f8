using System;
using System.IO;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Project;
using Obledex.PLC.DescriptionFile.Manager;
using Xunit;

namespace Network.Tests
{
    /// <summary>
    /// A description-file library in a new temporary folder with the test DDFs of Data installed
    /// (an AS CPU and module, an AH CPU, rack, power supply and module), as a host installs them
    /// through the file manager before it builds a network.
    /// </summary>
    public sealed class DdfLibrary : IDisposable
    {
        public DdfLibrary()
        {
            Root = Path.Combine(Path.GetTempPath(), "Network.Tests-" + Guid.NewGuid().ToString("N"));
            ProjectInfo.DESCRIPTION_PATH = Path.Combine(Root, "Library");
            Directory.CreateDirectory(Root);
            foreach (var file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data"), "*.ddf"))
            {
                var copy = Path.Combine(Root, Path.GetFileName(file));
                File.Copy(file, copy);
                var info = FileManagerOperator.GetInstallInformation(FileTypeCode.DDF, copy);
                if (!info.Checked || !FileManagerOperator.Install(FileTypeCode.DDF, copy, true))
                {
                    throw new InvalidOperationException(Path.GetFileName(file) + ": " + info.Message);
                }
            }
            FileManagerOperator.SaveDb();
            FileManagerOperator.ReloadDb();
        }

        public string Root { get; }

        public void Dispose()
        {
            Directory.Delete(Root, true);
        }
    }

    [CollectionDefinition("DdfLibrary")]
    public sealed class DdfLibraryCollection : ICollectionFixture<DdfLibrary>
    {
    }
}
