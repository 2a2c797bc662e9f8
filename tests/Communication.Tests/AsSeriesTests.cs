/*
 * Runs AsSeriesBusinessLogic jobs over Modbus TCP against the AS slave of a PlcServer that each
 * test starts through Plc, then checks the values that server's plc.json holds. Each test creates
 * the logic for one business-logic type, runs a scan, an upload, a download, a forced-coil cancel
 * or an IO-Link scan and upload, and reads the result from AsSeriesInfo or the IO-Link master
 * objects. The download test needs a fixed order. Upload fills an AsSeriesInfo and the test edits
 * it. PreHwDownload, HwDownload and PostHwDownload then run in turn, sharing isStopPlc and
 * accessCode, and a second Upload reads the writes back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Obledex.PLC.Common.Communication.Protocol.AS;
using Obledex.PLC.Common.Communication.Protocol.IO_Link;
using Obledex.PLC.Common.Interface.Communication;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Communication.AsSeries;
using Xunit;
using Type = Obledex.PLC.Communication.AsSeries.AsSeriesBusinessLogic.BusinessLogicType;

namespace Communication.Tests
{
    /// <summary>AS jobs against the AS rack of the PLC stand-in.</summary>
    public class AsSeriesTests
    {
        /// <summary>
        /// The same scan runs once for each listed type, and every type must read the same rack, so
        /// none of the expected values below depend on the type.
        /// </summary>
        [Theory]
        [InlineData(Type.AS300_VARIANT)]
        [InlineData(Type.AS200_VARIANT)]
        [InlineData(Type.AS100_VARIANT)]
        [InlineData(Type.AS524c)]
        [InlineData(Type.MsgPort)]
        public void ScanReturnsTheRack(Type type)
        {
            using (Plc plc = new Plc())
            {
                // The connector is addressed to Plc.AS_SLAVE, so every request goes to the AS CPU
                // of the server.
                AsSeriesBusinessLogic logic = AsSeriesBusinessLogic.Create(type, plc.Connector(Plc.AS_SLAVE));
                AsStructureUpload project = Plc.AsProject();
                // The scan structure copies the project's CPU code, product name, DDF version and
                // label, which the scan compares with the CPU it reads. 100 is the value AsProject
                // passes in the same position.
                AsStructureScan scan = new AsStructureScan(project.CpuCode, project.ProductInfoName, project.CurrentDdfVersion, project.ConfiguredCpuLabelName,
                    100, project.AsStructureGetLabelName.Param, project.AsStructureGetLabelName.ValueParam, 0);

                // LastErrorMessage is the assertion message, so a failed job reports why it failed
                // instead of a bare false.
                Assert.True(logic.Scan(1, scan, null, out AsSeriesInfo info, new ReferenceBool(), false), logic.LastErrorMessage);

                // The module number read back equals the project's CPU code "3032" taken as hex.
                Assert.Equal(0x3032, info.AsSystemData.CPUModuleNo);
                Assert.Equal(0x1070, info.AsSystemData.CPUModuleVer);
                Assert.Equal("LINE-A", info.LabelName);
                // Assert.Single checks that there is exactly one rack and returns it for the slot
                // checks.
                AsSeriesRackInfo rack = Assert.Single(info.RackInfoList);
                // The module IDs are compared in slot order, and the SIDs on the next line run 1,
                // 2, 3 in that same order.
                Assert.Equal(new ushort[] { 0x1601, 0x4004, 0x4A40 }, rack.SlotInfoList.Select(x => x.AsSlotConfigData.ModuleId));
                Assert.Equal(new byte[] { 1, 2, 3 }, rack.SlotInfoList.Select(x => x.SID));
                // The module version comes back packed into one uint.
                Assert.Equal(0x00010200u, rack.SlotInfoList[1].AsSlotConfigData.Version);
                // Only the second slot's config words and their checksum are checked.
                Assert.Equal(new ushort[] { 1, 2, 3, 4 }, rack.SlotInfoList[1].ConfigData);
                Assert.Equal(0x1234, rack.SlotInfoList[1].ConfigDataChecksum);
                Assert.Equal(0x5A5A, info.IOConfigChecksum);
            }
        }

        [Fact]
        public void UploadReturnsParametersDataExchangeAndLabel()
        {
            using (Plc plc = new Plc())
            {
                AsSeriesBusinessLogic logic = AsSeriesBusinessLogic.Create(Type.AS300_VARIANT, plc.Connector(Plc.AS_SLAVE));

                // Upload takes the whole AsStructureUpload, including its ParamRW and DataExchange
                // lists, not a scan structure.
                Assert.True(logic.Upload(1, Plc.AsProject(), null, out AsSeriesInfo info, new ReferenceBool(), false), logic.LastErrorMessage);

                Assert.Equal("LINE-A", info.LabelName);
                ParameterInfo parameters = Assert.Single(info.CpuSlotInfo.ParameterInfoList);
                // The block begins at 0x0300, the address AsProject gives parameter 1; parameter 2
                // follows at 0x0302.
                Assert.Equal(0x0300u, parameters.BeginAddr);
                Assert.Equal(new ushort[] { 0x64, 0xC8, 0x12C }, parameters.DataList);
                // AsProject declares one data exchange (COM1, one connection), so exactly one
                // table with one item is expected.
                AsDataExchange table = Assert.Single(info.CpuSlotInfo.DataExchangeList);
                AsDataExchangeItem item = Assert.Single(table.DataExchangeItemList);
                Assert.Equal(1, item.Enabled);
                Assert.Equal(2, item.StationId);
                Assert.Equal(0xABCD, table.Checksum);
                Assert.Equal(new ushort[] { 0x1601, 0x4004, 0x4A40 }, info.RackInfoList[0].SlotInfoList.Select(x => x.AsSlotConfigData.ModuleId));
                // Only the first four flags are checked. The first three slots are enabled and the
                // fourth is not.
                Assert.Equal(new[] { true, true, true, false }, info.ModuleEnable.ModuleConfigurationEnable.Take(4));
                // The tag area comes back as raw bytes, which are decoded as ASCII text.
                Assert.Equal("TAG1", Encoding.ASCII.GetString(info.TagRawData.TotalTagRawData));
            }
        }

        [Fact]
        public void DownloadWritesWhatUploadReadsBack()
        {
            using (Plc plc = new Plc())
            {
                AsSeriesBusinessLogic logic = AsSeriesBusinessLogic.Create(Type.AS300_VARIANT, plc.Connector(Plc.AS_SLAVE));
                AsStructureUpload project = Plc.AsProject();
                Assert.True(logic.Upload(1, project, null, out AsSeriesInfo info, new ReferenceBool(), false), logic.LastErrorMessage);
                ParameterInfo parameters = info.CpuSlotInfo.ParameterInfoList[0];
                // IsDownload is set on the parameter block and on the table before one value in
                // each is changed, which marks them for the download.
                parameters.IsDownload = true;
                parameters.DataList[1] = 0x0BB8;
                AsDataExchange table = info.CpuSlotInfo.DataExchangeList[0];
                table.IsDownload = true;
                table.DataExchangeItemList[0].StationId = 7;
                // HasModuleConfiguationEnable is set along with the new flags. Only three flags
                // are given, and the read-back expects the fourth to be false.
                info.ModuleEnable.HasModuleConfiguationEnable = true;
                info.ModuleEnable.ModuleConfigurationEnable = new[] { true, false, true };
                info.TagRawData.TotalTagRawData = Encoding.ASCII.GetBytes("TAG2");
                info.RackInfoList[0].SlotInfoList[1].ConfigData = new List<ushort> { 9, 8, 7, 6 };

                // PreHwDownload fills these two references, and HwDownload and PostHwDownload read
                // them, so the same instances must pass through all three calls in this order.
                ReferenceBool isStopPlc = new ReferenceBool();
                ReferenceInt accessCode = new ReferenceInt();
                Assert.True(logic.PreHwDownload(1, project, info, null, new ReferenceBool(), isStopPlc, accessCode, false), logic.LastErrorMessage);
                Assert.True(logic.HwDownload(1, project, info, accessCode, null, new ReferenceBool()), logic.LastErrorMessage);
                Assert.True(logic.PostHwDownload(1, isStopPlc, accessCode), logic.LastErrorMessage);

                // The CPU was running: the download stopped it and, as answered, ran it again.
                Assert.Equal(2, plc.Prompts.Count);
                // PostHwDownload has to leave the AS CPU running again.
                Assert.True(plc.Server.AS.Running);
                // A fresh Upload into a new variable shows that each edited value reached the CPU,
                // not only the local object.
                Assert.True(logic.Upload(1, project, null, out AsSeriesInfo again, new ReferenceBool(), false), logic.LastErrorMessage);
                Assert.Equal(new ushort[] { 0x64, 0x0BB8, 0x12C }, again.CpuSlotInfo.ParameterInfoList[0].DataList);
                Assert.Equal(7, again.CpuSlotInfo.DataExchangeList[0].DataExchangeItemList[0].StationId);
                Assert.Equal(new[] { true, false, true, false }, again.ModuleEnable.ModuleConfigurationEnable.Take(4));
                Assert.Equal("TAG2", Encoding.ASCII.GetString(again.TagRawData.TotalTagRawData));
                Assert.Equal(new ushort[] { 9, 8, 7, 6 }, again.RackInfoList[0].SlotInfoList[1].ConfigData);
            }
        }

        [Fact]
        public void SetModuleStatusAllCancelCancelsTheForcedCoils()
        {
            using (Plc plc = new Plc())
            {
                AsSeriesBusinessLogic logic = AsSeriesBusinessLogic.Create(Type.AS300_VARIANT, plc.Connector(Plc.AS_SLAVE));

                // The single argument 1 is passed as is.
                Assert.True(logic.SetModuleStatusAllCancel(1), logic.LastErrorMessage);
                // The comparison is with the last entry of the AS request log, so it holds only if
                // this request was the last one the server received.
                Assert.Equal("4242", plc.Server.AS.Log.Last());
            }
        }

        [Fact]
        public void IOLinkScanAndUploadReadTheMasterPorts()
        {
            using (Plc plc = new Plc())
            {
                AsSeriesBusinessLogic logic = AsSeriesBusinessLogic.Create(Type.AS300_VARIANT, plc.Connector(Plc.AS_SLAVE));
                // The four constructor values are passed as is. Ports 0 and 1 are added so the
                // scan has two ports to fill.
                ScanMasterInfo master = new ScanMasterInfo(1, 3, 1, 2);
                master.ScanPortInfoList.Add(new ScanPortInfo(0));
                master.ScanPortInfoList.Add(new ScanPortInfo(1));
                List<ScanMasterInfo> masters = new List<ScanMasterInfo> { master };

                // The masters list is passed by ref. The callback does nothing with what it
                // receives.
                MyResult scan = logic.IOLinkScan(ref masters, x => { }, new ReferenceBool());

                Assert.True(scan.Result, scan.ErrorMessage);
                // Port 0 reports a device with its vendor and device IDs, and port 1 reports none.
                Assert.Equal(ScanDeviceStatus.Exist, master.ScanPortInfoList[0].ScanStatus.DeviceStatus);
                Assert.Equal(0x0123, master.ScanPortInfoList[0].ScanInformation.VendorId);
                Assert.Equal(0x000456u, master.ScanPortInfoList[0].ScanInformation.DeviceId);
                Assert.Equal(ScanDeviceStatus.NotExist, master.ScanPortInfoList[1].ScanStatus.DeviceStatus);

                // The upload master is built from the same four values as the scan master. The
                // test adds no ports to it, and entries 0 and 1 are read after the call.
                UploadMasterInfo upload = new UploadMasterInfo(1, 3, 1, 2);
                MyResult result = logic.IOLinkUpload(Plc.AsProject(), ref upload, null, new ReferenceBool());

                Assert.True(result.Result, result.ErrorMessage);
                Assert.Equal(3, upload.UploadPortInfoList[0].DeviceSetting.PortMode);
                Assert.Equal(0x000456u, upload.UploadPortInfoList[0].DeviceSetting.DeviceId);
                // The second entry carries port index 1.
                Assert.Equal(1, upload.UploadPortInfoList[1].DeviceSetting.PortIndex);
            }
        }
    }
}
