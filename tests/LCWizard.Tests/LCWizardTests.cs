/*
 * Drives the LC Wizard end to end through the Wizard helper. Each test creates its own Wizard and
 * so its own simulated PLC, COMMGR and temporary settings folder. It calls Run with a body that
 * executes on the UI thread once the main window is visible. Assertions on state that only lives
 * while the form is open go inside the body. Message box texts and register contents are kept by
 * the helper and can be checked after Run returns and the form is closed.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Tools.LCWizard.Common;
using Obledex.PLC.Tools.LCWizard.View.MainUI;
using Xunit;

// The stand-ins' ports, the message box hook and the wizard's static data are shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LCWizard.Tests
{
    public class LCWizardTests
    {
        /// <summary>
        /// Combines two consecutive control registers into a float, passing the word at address + 1
        /// first and the word at address second. For example, Float(registers, 12) reads CR13 and
        /// CR12.
        /// </summary>
        private static float Float(Dictionary<uint, ushort> registers, uint address)
        {
            return Tool.ConvertUshortToFloat(registers[address + 1], registers[address]);
        }

        /// <summary>
        /// Identifies the page in front by the Id of its group, which the tests compare with
        /// DataSource values.
        /// </summary>
        private static int PageId(Wizard wizard)
        {
            return ((ISub1Group)((UserControl_TabPage)wizard.Page).Group).Id;
        }

        [Fact]
        public void StartOpensTheTreeOfTheModuleWithChannel1InFront()
        {
            using (var wizard = new Wizard())
            {
                // The tree and the grid are read inside the body because the form is closed when
                // Run returns.
                List<string> nodes = null;
                string mode = null;
                wizard.Run(wizard.Arguments(), () =>
                {
                    nodes = wizard.TreeNodes();
                    mode = wizard.Value("Filter Average");
                });

                Assert.Equal(new[] { "Parameter Setting", "Parameter Setting/Channel 1", "Parameter Setting/Channel 2", "Parameter Setting/Alarm Setting",
                    "Calibration", "Calibration/Channel 1", "Calibration/Channel 2", "Monitor" }, nodes);
                // The DDF's default until the module is read.
                Assert.Equal("10", mode);
                // A normal start shows no message box.
                Assert.Empty(wizard.Messages);
            }
        }

        [Fact]
        public void StartFromTheNodeListTalksToTheNodesAddressOnPort502()
        {
            using (var wizard = new Wizard())
            {
                wizard.Run(wizard.Arguments(2), () =>
                {
                    wizard.Click("simpleButtonUpload");
                    // On failure, the assertion message lists the texts of any message boxes
                    // shown.
                    Assert.True(Wizard.Pump(() => wizard.Value("Filter Average") == "20"), string.Join("; ", wizard.Messages));
                });

                Assert.Contains("0 127.0.0.1:502", wizard.Commgr.Log);
            }
        }

        [Theory]
        [InlineData("missing", "arguments missing or have bad format")]
        [InlineData("malformed", "cannot parse command line arguments")]
        [InlineData("no ini", "LCWizard.ini not found!")]
        [InlineData("bad key", "arguments missing or have bad format")]
        public void BadStartShowsTheErrorAndEnds(string fault, string message)
        {
            using (var wizard = new Wizard())
            {
                string[] arguments = wizard.Arguments();
                switch (fault)
                {
                    // Keeping only 8 of the 9 arguments makes the count wrong.
                    case "missing":
                        arguments = arguments.Take(8).ToArray();
                        break;
                    case "malformed":
                        // "x" replaces one of the numeric arguments.
                        arguments[5] = "x";
                        break;
                    case "no ini":
                        File.Delete(Path.Combine(wizard.Folder, "LCWizard.ini"));
                        break;
                    case "bad key":
                        // This ini differs from the one the helper writes only in
                        // TARGET_IP=localhost and TARGET_PORT=502.
                        File.WriteAllText(Path.Combine(wizard.Folder, "LCWizard.ini"), "[COM_MAN]\nDRIVER_ID=0\nTARGET_IP=localhost\nTARGET_PORT=502\nTARGET_STATION=0\n");
                        break;
                }

                bool opened = false;
                // Run executes the body only when the main form becomes visible, so opened stays
                // false if the start is refused.
                wizard.Run(arguments, () => opened = true);

                Assert.False(opened);
                // Exactly one box is expected, and only the end of its text is compared.
                Assert.EndsWith(message, Assert.Single(wizard.Messages));
            }
        }

        [Fact]
        public void ParametersUploadChangeAndDownloadAGroupThroughTheModule()
        {
            using (var wizard = new Wizard())
            {
                wizard.Run(wizard.Arguments(), () =>
                {
                    wizard.Click("simpleButtonUpload");
                    // Maximum Weight 500 comes from the module, so it marks the upload as
                    // finished.
                    Assert.True(Wizard.Pump(() => wizard.Value("Maximum Weight") == "500"));
                    Assert.Equal("3", wizard.Value("Conversion Rate"));
                    Assert.Equal("1", wizard.Value("Decimal Point"));

                    // A value out of the parameter's range (1 to 100) is not taken.
                    wizard.Type("Filter Average", "500");
                    // The refused 500 leaves the uploaded 20 in the grid.
                    Assert.Equal("20", wizard.Value("Filter Average"));
                    wizard.Type("Filter Average", "50");
                    wizard.Type("Upper Limit", "123.5");
                    wizard.Type("Decimal Point", "3");
                    wizard.Click("simpleButtonDownload");
                    // The test waits until the typed Decimal Point 3 appears in CR118, then checks
                    // the other words of the same download. Maximum Weight was never edited, so
                    // its uploaded 500 is written back unchanged to CR8 and CR9.
                    Assert.True(Wizard.Pump(() => wizard.Registers[118] == 3));
                    Assert.Equal(50, wizard.Registers[2]);
                    Assert.Equal(123.5f, Float(wizard.Registers, 12));
                    Assert.Equal(500f, Float(wizard.Registers, 8));

                    // Channel 2's block starts at CR59.
                    wizard.Focus("Parameter Setting/Channel 2");
                    wizard.Type("Stable Time", "250");
                    wizard.Click("simpleButtonDownload");
                    // Stable Time sits 4 words into the channel's block, so for channel 2 it is
                    // written to CR63.
                    Assert.True(Wizard.Pump(() => wizard.Registers[59 + 4] == 250));

                    // Download all goes through the HWCONFIG of the host's node; started alone, the wizard has none.
                    wizard.Click("simpleButtonDownloadAll");
                    Assert.True(Wizard.Pump(() => wizard.Messages.Count > 0));
                });

                Assert.Equal("NodeOperator is null", Assert.Single(wizard.Messages));
            }
        }

        [Fact]
        public void UploadWithoutTheDeviceShowsTheCommunicationError()
        {
            using (var wizard = new Wizard())
            {
                wizard.Run(wizard.Arguments(), () =>
                {
                    wizard.Plc.Dispose();
                    wizard.Click("simpleButtonUpload");
                    Assert.True(Wizard.Pump(() => wizard.Messages.Count > 0));
                });

                Assert.Equal("The communication manager answered with error code 0x0001.", Assert.Single(wizard.Messages));
            }
        }

        [Fact]
        public void StartCalibrationOpensTheProcessPageOfItsChannel()
        {
            using (var wizard = new Wizard())
            {
                wizard.Run(wizard.Arguments(), () =>
                {
                    wizard.Focus("Calibration/Channel 2");
                    // Before calibration starts, channel 2's node opens its parameter setting
                    // page.
                    Assert.Equal((int)DataSource.CalibrationParameterSettingChannel2, PageId(wizard));
                    Wizard.Field<Button>(wizard.Page, "simpleButtonStartCalibration").PerformClick();
                    Assert.True(Wizard.Pump(() => MainForm.IsEnableCabrationEnabled));

                    // Channel 2 takes the command 20 above channel 1's.
                    Assert.Equal((ushort)As02LcCalibrationCR201Command.OpenAdjustCalibrationFunction + 20, wizard.Registers[201]);
                    Assert.Equal((int)DataSource.CalibrationProcessChannel2, PageId(wizard));
                    wizard.Focus("Calibration/Channel 1");
                    // After the start, channel 1's node also opens a process page instead of its
                    // setting page.
                    Assert.Equal((int)DataSource.CalibrationProcessChannel1, PageId(wizard));
                });

                Assert.Equal(DisplayMessageUiText.EnterCalibrationProcessPrompt.GetDisplayName(), Assert.Single(wizard.Messages));
            }
        }

        [Fact]
        public void StartCalibrationAsksFirstAndChecksTheModuleSeries()
        {
            using (var wizard = new Wizard())
            {
                // CR1000 is set to 0 before the start so that the module series check fails.
                wizard.Registers[1000] = 0;
                wizard.Run(wizard.Arguments(), () =>
                {
                    wizard.Focus("Calibration/Channel 1");
                    var start = Wizard.Field<Button>(wizard.Page, "simpleButtonStartCalibration");
                    // The first click is answered No and the second Yes. The three messages are
                    // the two questions and then the series error.
                    wizard.Answer = DialogResult.No;
                    start.PerformClick();
                    wizard.Answer = DialogResult.Yes;
                    start.PerformClick();
                    Assert.True(Wizard.Pump(() => wizard.Messages.Count == 3));
                    Assert.Equal((int)DataSource.CalibrationParameterSettingChannel1, PageId(wizard));
                });

                Assert.Equal(DisplayMessageUiText.NotMatchDeviceSeriesId.GetDisplayName(), wizard.Messages[2]);
                // No command reached CR201, calibration stays off and the setting page stays in
                // front.
                Assert.False(wizard.Registers.ContainsKey(201));
                Assert.False(MainForm.IsEnableCabrationEnabled);
            }
        }

        [Fact]
        public void MonitorShowsOutputTareWeightAndStatusOfTheModule()
        {
            using (var wizard = new Wizard())
            {
                List<string> values = null;
                wizard.Run(wizard.Arguments(), () =>
                {
                    wizard.Focus("Monitor");
                    // Monitor values arrive after the page opens, so the test waits until the
                    // fifth row, Status, has a value cell filled.
                    var list = Wizard.Find<ListView>(wizard.Page).First();
                    Assert.True(Wizard.Pump(() => list.Items[4].SubItems[1].Text != string.Empty));
                    values = list.Items.Cast<ListViewItem>().Select(x => x.Text + "=" + x.SubItems[1].Text).ToList();
                });

                // Status is shown as hex with four digits.
                Assert.Equal(new[] { "Channel 1 Output=12.5", "Channel 2 Output=-10", "Channel 1 Tare Weight=1.5", "Channel 2 Tare Weight=2", "Status=0x0005" }, values);
            }
        }
    }
}
