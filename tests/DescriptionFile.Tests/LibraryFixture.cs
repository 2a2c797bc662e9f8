using System;
using System.IO;
using Obledex.PLC.Define.Project;
using Xunit;

namespace DescriptionFile.Tests
{
    /// <summary>
    /// Points the description-file library at a new temporary folder before anything reads it;
    /// the tests that install share it, one after the other.
    /// </summary>
    public sealed class LibraryFixture : IDisposable
    {
        public LibraryFixture()
        {
            Root = Path.Combine(Path.GetTempPath(), "DescriptionFile.Tests-" + Guid.NewGuid().ToString("N"));
            ProjectInfo.DESCRIPTION_PATH = Path.Combine(Root, "Library");
            Directory.CreateDirectory(Root);
            // The files are installed from a copy, so the copies in Data stay as they are.
            foreach (var file in Directory.GetFiles(DataPath()))
            {
                System.IO.File.Copy(file, Path.Combine(Root, Path.GetFileName(file)));
            }
        }

        public string Root { get; }

        public string File(string name) => Path.Combine(Root, name);

        public static string DataPath(string name = "") => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name);

        public void Dispose()
        {
            Directory.Delete(Root, true);
        }
    }

    [CollectionDefinition("Library")]
    public sealed class LibraryCollection : ICollectionFixture<LibraryFixture>
    {
    }
}
