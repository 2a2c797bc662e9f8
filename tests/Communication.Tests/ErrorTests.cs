/*
 * Checks how AhSeries and AsSeriesBusinessLogic fail against a PlcServer started through Plc: a
 * slave that gives no answer, an exception answer, an old access code that the download replaces,
 * and a CPU or label that differs from the project. A failed job returns false and puts its text
 * in LastErrorMessage. That text comes from the CommunicationText format strings, so the expected
 * texts are built with the same formats. The last test also uses Plc's prompt hook: Answer decides
 * how each prompt is answered, and Prompts records the prompt texts.
 */
using System.Linq;
using System.Windows.Forms;
using Obledex.PLC.Common.Communication.Protocol.AH;
using AsSeriesInfo = Obledex.PLC.Common.Communication.Protocol.AS.AsSeriesInfo;
using Obledex.PLC.Common.Interface.Communication;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Communication.AhSeries;
using Obledex.PLC.Communication.AsSeries;
using Xunit;
using CommunicationText = Obledex.PLC.Common.Communication.Language;

namespace Communication.Tests
{
    /// <summary>How the jobs fail: no answer, an exception answer, a PLC that is not the project's.</summary>
    public class ErrorTests
    {
        [Fact]
        public void NoAnswerFailsWithTheTimeout()
        {
            using (Plc plc = new Plc())
            {
                // Slave 9 is neither AS_SLAVE nor AH_SLAVE. The 300 ms timeout is the value the
                // NoResponse text must carry.
                AhSeries ahSeries = new AhSeries(plc.Connector(9, 300));

                Assert.False(ahSeries.Scan(9, Plc.AhProject(), null, out AhSeriesInfo info, new ReferenceBool()));
                Assert.Equal(string.Format(CommunicationText.NoResponse, 300), ahSeries.LastErrorMessage);
            }
        }

        [Fact]
        public void ExceptionAnswerFailsWithItsCode()
        {
            using (Plc plc = new Plc())
            {
                AhSeries ahSeries = new AhSeries(plc.Connector(Plc.AH_SLAVE));

                // The CPU holds no parameter area 0x0300.
                Assert.False(ahSeries.Upload(2, Plc.AhProject(paramArea: "0300"), null, out AhSeriesInfo info, new ReferenceBool()));
                // The two codes go into the ExceptionResponse format exactly as the server's
                // exception answer gives them.
                Assert.Equal(string.Format(CommunicationText.ExceptionResponse, 0xC221, 0x8002), ahSeries.LastErrorMessage);
            }
        }

        [Fact]
        public void RefusedAccessCodeIsRenewedAndTheWriteSentAgain()
        {
            using (Plc plc = new Plc())
            {
                AhSeries ahSeries = new AhSeries(plc.Connector(Plc.AH_SLAVE));
                AhSeriesInfo info = new AhSeriesInfo();
                // One block of three words in area 0x0210, the default area of AhProject, is
                // flagged for download. The collection initializer appends 5, 6 and 7 to DataList.
                info.CpuSlotInfo.ParameterInfoList.Add(new ParameterInfo { AreaCode = 0x0210, WordCount = 3, IsDownload = true, DataList = { 5, 6, 7 } });
                // The access code starts at 0x7777. The check after HwDownload requires a
                // different value, which shows the download replaced it.
                ReferenceInt accessCode = new ReferenceInt { Value = 0x7777 };

                Assert.True(ahSeries.HwDownload(2, Plc.AhDownloadProject(), info, accessCode, null, new ReferenceBool()), ahSeries.LastErrorMessage);

                Assert.NotEqual(0x7777, accessCode.Value);
                // The upload uses the default area 0x0210 again, so it reads back the words the
                // download wrote.
                Assert.True(ahSeries.Upload(2, Plc.AhProject(), null, out AhSeriesInfo again, new ReferenceBool()), ahSeries.LastErrorMessage);
                Assert.Equal(new ushort[] { 5, 6, 7 }, again.CpuSlotInfo.ParameterInfoList[0].DataList);
            }
        }

        [Fact]
        public void CpuThatIsNotTheProjectsFailsOrAsks()
        {
            using (Plc plc = new Plc())
            {
                AhSeries ahSeries = new AhSeries(plc.Connector(Plc.AH_SLAVE));
                AhStructureUpload otherCpu = Plc.AhProject(cpuCode: "5131");
                // The error must name both this product and the CPU's own product, AHCPU530-EN.
                otherCpu.ProductInfoName = "AHCPU531-RS2";

                Assert.False(ahSeries.Scan(2, otherCpu, null, out AhSeriesInfo ahInfo, new ReferenceBool()));
                Assert.Contains("AHCPU531-RS2", ahSeries.LastErrorMessage);
                Assert.Contains("AHCPU530-EN", ahSeries.LastErrorMessage);

                // Another label asks whether to go on: No stops the scan, Yes goes on.
                AsSeriesBusinessLogic logic = AsSeriesBusinessLogic.Create(AsSeriesBusinessLogic.BusinessLogicType.AS300_VARIANT, plc.Connector(Plc.AS_SLAVE));
                // The label LINE-X differs from the CPU's label LINE-A, so the scan prompts
                // instead of failing outright.
                AsStructureUpload otherLabel = Plc.AsProject(label: "LINE-X");
                AsStructureScan scan = new AsStructureScan(otherLabel.CpuCode, otherLabel.ProductInfoName, otherLabel.CurrentDdfVersion, otherLabel.ConfiguredCpuLabelName,
                    100, otherLabel.AsStructureGetLabelName.Param, otherLabel.AsStructureGetLabelName.ValueParam, 0);
                plc.Answer = DialogResult.No;

                Assert.False(logic.Scan(1, scan, null, out AsSeriesInfo asInfo, new ReferenceBool(), false));
                // Answering No ends the scan as cancelled. "4252/0000" is missing from the AS log,
                // so the scan stopped before sending that request.
                Assert.True(logic.IsCancelled);
                Assert.DoesNotContain("4252/0000", plc.Server.AS.Log);

                plc.Answer = DialogResult.Yes;
                // Answering Yes lets the scan finish, and the label it reports is the CPU's
                // LINE-A, not the project's.
                Assert.True(logic.Scan(1, scan, null, out asInfo, new ReferenceBool(), false), logic.LastErrorMessage);
                Assert.Equal("LINE-A", asInfo.LabelName);
                // One prompt was raised for each of the two scans.
                Assert.Equal(2, plc.Prompts.Count);
            }
        }
    }
}
