using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EDSBuilder.Tests
{
    public class MainFormTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "EDSBuilder.Tests", Guid.NewGuid().ToString("N"));
        private Window window;

        /// <summary>Starts the window in the child process that runs the test (see Host).</summary>
        private bool Start([CallerMemberName] string test = null)
        {
            if (Host.RunElsewhere(GetType(), test))
                return false;
            Directory.CreateDirectory(dir);
            window = new Window();
            return true;
        }

        public void Dispose()
        {
            if (window == null)
                return;
            window.Dispose();
            Directory.Delete(dir, true);
        }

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
            window.Click("barButtonItem_New");

            Assert.Equal(new[] { "File", "Device" }, window.LeftNodes());
            window.FocusLeft("File");
            Assert.Equal(new[] { "DescText=", "CreateDate=", "CreateTime=", "Revision=" }, window.RightRows());
            Assert.Equal("EDS Builder", window.Form.Text);
            Assert.Empty(window.Dialogs.Unexpected);
        }

        [Fact]
        public void OpenFromTheMenuShowsTheSectionsKeysAndValues()
        {
            if (!Start())
                return;
            string path = Sample();

            window.Dialogs.File(path);
            window.Click("barButtonItem_Open");
            window.WaitForDialogs();

            Assert.Equal(new[] { "File", "Device", "Params", "Params/Param1", "Connection Manager", "Connection Manager/Connection1" }, window.LeftNodes());
            Assert.Equal("EDS Builder [" + path + "]", window.Form.Text);
            window.FocusLeft("Device");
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
            string text = Path.ChangeExtension(path, ".txt");
            File.Copy(path, text);

            Assert.Equal(DragDropEffects.None, window.Drop(text));
            Assert.Equal(DragDropEffects.None, window.Drop(path, path));
            Assert.Equal(new[] { "File", "Device" }, window.LeftNodes());

            Assert.Equal(DragDropEffects.Copy, window.Drop(path));
            Assert.Equal("EDS Builder [" + path + "]", window.Form.Text);
            window.FocusLeft("Connection Manager/Connection1");
            Assert.Equal("\"20 04 24 64\"", window.RightValue("Path"));
        }
    }
}
