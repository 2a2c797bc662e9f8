/*
 * Installs Sample.ddf into the shared library folder and reads its parameters through a
 * ParameterDataCreator built for the device found by product code 0x1234. The test then walks that
 * creator through setting hex values, range refusals, an AssocPar visibility rule and a firmware
 * version change. The finally block removes the trace listener and uninstalls the DDF, so later
 * tests in the shared library start without it.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.DescriptionFile.DdfParameter;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.DescriptionFile.Structure;
using Obledex.PLC.Language;
using Xunit;

namespace DescriptionFile.Tests
{
    [Collection("Library")]
    public class DdfParameterTests
    {
        private readonly LibraryFixture _library;

        public DdfParameterTests(LibraryFixture library)
        {
            _library = library;
        }

        [Fact]
        public void ParametersOfAnInstalledDdf()
        {
            Assert.True(FileManagerOperator.Install(FileTypeCode.DDF, _library.File("Sample.ddf"), true));
            var log = new StringWriter();
            var listener = new TextWriterTraceListener(log);
            // The listener copies Trace output into the log, which is the only place where the
            // out-of-range refusal is reported.
            Trace.Listeners.Add(listener);
            try
            {
                var creator = new ParameterDataCreator(DiaReader.GetDiaDeviceIdByProdCode("0x1234").ReturnValue, false, false);
                Assert.Equal("1.00", creator.CurrentDdfVersion);
                var speed = creator.GetDdfParameterValuesList().Single(x => x.Param_N == 1);
                var filter = creator.GetDdfParameterValuesList().Single(x => x.Param_N == 2);
                Assert.Equal("5", speed.GetValue());

                // Speed runs from 0 to 10; the value is given in hex.
                Assert.True(speed.SetValue("A"));
                Assert.Equal("10", speed.GetValue());
                // "B" is 11, one past the maximum of 10, so the call returns false.
                Assert.False(speed.SetValue("B"));
                // Output may be buffered in the listener, so it is flushed before the log is
                // searched.
                listener.Flush();
                Assert.Contains(Message.OutOfRange, log.ToString());
                Assert.Equal("10", speed.GetValue());
                // A value too wide for u16 is refused and leaves the value as it was.
                Assert.False(speed.SetValue("10000"));
                Assert.Equal("10", speed.GetValue());

                // The AssocPar rule hides Filter while Speed is 0.
                Assert.True(filter.Visible);
                Assert.True(speed.SetValue("0"));
                Assert.False(filter.Visible);
                Assert.True(speed.SetValue("1"));
                Assert.True(filter.Visible);

                // Firmware 1.10 widens the range of Filter.
                Assert.Equal("100", filter.Max);
                Assert.True(creator.ChangeDdfVersion("1.10"));
                Assert.Equal("1.10", creator.CurrentDdfVersion);
                // The list is read again after the version change, because the Filter entry read
                // before it still reports 100.
                Assert.Equal("200", creator.GetDdfParameterValuesList().Single(x => x.Param_N == 2).Max);
                Assert.False(creator.ChangeDdfVersion("2.00"));

                // A fl64 value fills four words however short its hex, so the word swap keeps them.
                var fl64 = new DdfParameterValue(new ParameterInfo { Type = "fl64", Size = "4", Field = "1", Default = "0", Min = "*", Max = "*" }, "Sample", false);
                Assert.True(fl64.SetValue("1"));
                // Hex "1" is padded to 0000 0000 0000 0001, and reversing the word order gives the
                // expected string.
                Assert.Equal("0001000000000000", fl64.GetCommunicationValue(true));
            }
            finally
            {
                Trace.Listeners.Remove(listener);
                // Single() expects that the shared library holds exactly one DDF at this point.
                FileManagerOperator.Uninstall(FileManagerOperator.GetUninstalledList(FileTypeCode.DDF).Single().GetDeviceUnique);
            }
        }
    }
}
