/*
 * Runs AH jobs on the AH_SLAVE connector of a Plc object and checks them against the rack and
 * configuration it reports. Each test creates and disposes its own Plc in a using block, so no
 * state carries over between tests. The theories run twice, once through AhSeries and once through
 * Ah5x0Series, and assert the Ah5x0 data exchange table only in the second run. The download test
 * uploads, edits the result, runs PreHwDownload, HwDownload and PostHwDownload in that order, and
 * then uploads again to compare.
 */
using System.Linq;
using Obledex.PLC.Common.Communication.Connector;
using Obledex.PLC.Common.Communication.Protocol.AH;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Communication.AhSeries;
using Obledex.PLC.Define.Enum;
using Xunit;

namespace Communication.Tests
{
    /// <summary>AH jobs, through AhSeries and through Ah5x0Series, against the AH rack of the PLC stand-in.</summary>
    public class AhSeriesTests
    {
        /// <summary>
        /// Ah5x0Series is returned as AhSeries, so it derives from it. The theories therefore make
        /// the same calls for both kinds and differ only where isAh5x0 is tested.
        /// </summary>
        private static AhSeries Create(bool isAh5x0, IConnector connector)
        {
            return isAh5x0 ? new Ah5x0Series(connector) : new AhSeries(connector);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ScanReturnsTheRack(bool isAh5x0)
        {
            using (Plc plc = new Plc())
            {
                AhSeries ahSeries = Create(isAh5x0, plc.Connector(Plc.AH_SLAVE));

                // Each job returns a bool, and LastErrorMessage is passed as the assert message,
                // so a failure shows the job's own reason.
                Assert.True(ahSeries.Scan(2, Plc.AhProject(), null, out AhSeriesInfo info, new ReferenceBool()), ahSeries.LastErrorMessage);

                Assert.Equal(0x5032, info.AhSystemData.CPUModuleNo);
                Assert.Equal("LINE-B", info.LabelName);
                AhSeriesRackInfo rack = Assert.Single(info.RackInfoList);
                Assert.Equal(0x0104, rack.RackId);
                Assert.Equal(0x0011, Assert.Single(rack.PowerInfoList).PowerId);
                // The rack reports four slots, and only the first two have a nonzero module id.
                // Slot index 1 (0x6221, in Run) is the slot that the upload and download tests
                // read and change.
                Assert.Equal(new ushort[] { 0x6011, 0x6221, 0, 0 }, rack.SlotInfoList.Select(x => x.AhSlotBasicInformation.ModuleID));
                Assert.Equal(AhModuleStatus.Run, rack.SlotInfoList[1].AhSlotBasicInformation.ModuleStatus);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void UploadReturnsTheConfiguration(bool isAh5x0)
        {
            using (Plc plc = new Plc())
            {
                AhSeries ahSeries = Create(isAh5x0, plc.Connector(Plc.AH_SLAVE));

                Assert.True(ahSeries.Upload(2, Plc.AhProject(), null, out AhSeriesInfo info, new ReferenceBool()), ahSeries.LastErrorMessage);

                Assert.Equal(0x00022222u, info.IOTableCode);
                ParameterInfo parameters = Assert.Single(info.CpuSlotInfo.ParameterInfoList);
                Assert.Equal(0x0210, parameters.AreaCode);
                Assert.Equal(new ushort[] { 1, 2, 3 }, parameters.DataList);
                AhSeriesSlotInfo slot = info.RackInfoList[0].SlotInfoList[1];
                Assert.Equal(0x6221, slot.AhSlotConfigData.ModuleId);
                Assert.Equal(0x0004, slot.AhSlotConfigData.InWordCount);
                Assert.Equal(new ushort[] { 1, 2, 3 }, slot.ConfigData);
                AhMsToDData pair = Assert.Single(slot.AhMsToDDataList);
                Assert.Equal(100u, pair.DNumber);
                // The plain AhSeries run makes no assertion on Ah5x0DataExchangeList.
                if (isAh5x0)
                {
                    Ah5x0DataExchange table = Assert.Single(info.CpuSlotInfo.Ah5x0DataExchangeList);
                    Assert.Equal(1, table.OpMode);
                    Ah5x0DataExchangeItem item = Assert.Single(table.DataExchangeItemList);
                    Assert.Equal(3, item.Flag);
                    Assert.Equal(new byte[] { 0xC0, 0xA8, 0x01, 0x0A }, item.RemoteIp);
                    Assert.Equal(1000, item.Timeout);
                }
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DownloadWritesWhatUploadReadsBack(bool isAh5x0)
        {
            using (Plc plc = new Plc())
            {
                AhSeries ahSeries = Create(isAh5x0, plc.Connector(Plc.AH_SLAVE));
                Assert.True(ahSeries.Upload(2, Plc.AhProject(), null, out AhSeriesInfo info, new ReferenceBool()), ahSeries.LastErrorMessage);
                ParameterInfo parameters = info.CpuSlotInfo.ParameterInfoList[0];
                // Only the first word of the parameter area is changed. The second upload expects
                // 0x0099 there, with words 2 and 3 as before.
                parameters.IsDownload = true;
                parameters.DataList[0] = 0x0099;
                AhSeriesSlotInfo slot = info.RackInfoList[0].SlotInfoList[1];
                // ConfigData and ConfigDataLength are set together, both to two items.
                slot.ConfigData = new System.Collections.Generic.List<ushort> { 7, 8 };
                slot.ConfigDataLength = 2;
                // The uploaded pair has D number 100. After the download with Size 2, the second
                // upload returns two pairs, 100 and 101.
                slot.AhMsToDDataList[0].Size = 2;
                if (isAh5x0)
                {
                    // This table is flagged and edited only for Ah5x0Series. The check after the
                    // second upload expects StationAddress 5.
                    info.CpuSlotInfo.Ah5x0DataExchangeList[0].IsDownload = true;
                    info.CpuSlotInfo.Ah5x0DataExchangeList[0].DataExchangeItemList[0].StationAddress = 5;
                }

                // The same isStopPlc and accessCode objects are passed to all three download
                // calls, which run in this order.
                ReferenceBool isStopPlc = new ReferenceBool();
                ReferenceInt accessCode = new ReferenceInt();
                Assert.True(ahSeries.PreHwDownload(2, Plc.AhDownloadProject(), info, null, new ReferenceBool(), isStopPlc, accessCode, false), ahSeries.LastErrorMessage);
                Assert.True(ahSeries.HwDownload(2, Plc.AhDownloadProject(), info, accessCode, null, new ReferenceBool()), ahSeries.LastErrorMessage);
                Assert.True(ahSeries.PostHwDownload(2, isStopPlc, accessCode), ahSeries.LastErrorMessage);

                // The CPU was running: the download stopped it and, as answered, ran it again.
                Assert.Equal(2, plc.Prompts.Count);
                Assert.True(plc.Server.AH.Running);
                // A second Upload into a new AhSeriesInfo reads back what the download wrote,
                // apart from the objects edited above.
                Assert.True(ahSeries.Upload(2, Plc.AhProject(), null, out AhSeriesInfo again, new ReferenceBool()), ahSeries.LastErrorMessage);
                Assert.Equal(new ushort[] { 0x0099, 2, 3 }, again.CpuSlotInfo.ParameterInfoList[0].DataList);
                AhSeriesSlotInfo slotAgain = again.RackInfoList[0].SlotInfoList[1];
                Assert.Equal(new ushort[] { 7, 8 }, slotAgain.ConfigData);
                Assert.Equal(new uint[] { 100, 101 }, slotAgain.AhMsToDDataList.Select(x => x.DNumber));
                if (isAh5x0)
                {
                    Assert.Equal(5, again.CpuSlotInfo.Ah5x0DataExchangeList[0].DataExchangeItemList[0].StationAddress);
                }
            }
        }

        [Fact]
        public void SetModuleStatusAllCancelCancelsTheForcedCoils()
        {
            using (Plc plc = new Plc())
            {
                AhSeries ahSeries = new AhSeries(plc.Connector(Plc.AH_SLAVE));

                Assert.True(ahSeries.SetModuleStatusAllCancel(2), ahSeries.LastErrorMessage);
                // Only the last entry of the AH log is checked, so any earlier entries made during
                // the call do not affect the test.
                Assert.Equal("4242", plc.Server.AH.Log.Last());
            }
        }
    }
}
