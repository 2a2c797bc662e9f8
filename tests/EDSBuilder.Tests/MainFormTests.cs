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
    }
}
