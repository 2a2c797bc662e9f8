/*
 * Round-trips HWCONFIG structures through HwConfigConverter: each test builds an object in memory,
 * saves it under a per-test temporary folder, loads it back for a given device type and compares
 * the result deeply with the original. The hardware (.hw), parameter (.para), download (.dlhw) and
 * data-exchange (.ex) formats are each covered, along with the AS parameter CSV parser and the
 * messages returned for a missing file or a device type a call does not accept. The save calls are
 * expected to create folders that do not exist yet, and Dispose removes the whole folder after
 * each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Obledex.PLC.Common.Interface.ProjectConverter;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Language;
using Obledex.PLC.Network.ProjectConverter.HWCONFIG;
using Obledex.PLC.Network.ProjectConverter.HWCONFIG.ParameterRW;
using Obledex.PLC.ProjectFile.V0003;
using Xunit;

namespace ProjectConverter.Tests
{
    /// <summary>
    /// Each legacy HWCONFIG file is saved through the converter, loaded back and compared.
    /// </summary>
    public class HwConfigConverterTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for every test, so each test gets its own GUID-named
        /// folder; the "N" format gives 32 hex digits with no hyphens, which makes a plain path
        /// segment.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "ProjectConverterTests", Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Runs after every test. The Exists check is needed because the CSV tests never create the
        /// folder. The recursive delete also removes subfolders such as the per-device-type ones.
        /// </summary>
        public void Dispose()
        {
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        [Fact]
        public void AhRackHwAndParaLoadBackEqual()
        {
            // Fields get distinct, non-default values, so a field that the writer drops or the
            // reader mixes up fails the equivalence check.
            var hw = new HwHwInfo
            {
                DeviceType = DeviceType.AH,
                CpuSlotInfo = new HwSlotInfo
                {
                    ModuleId = 0x5801, StationAddress1 = "1", StationAddress2 = "2", Ip1 = "127.0.0.1", Ip2 = "127.0.0.2",
                    Mask1 = "255.255.255.0", Mask2 = "255.255.0.0", Dhcp1 = "0", Dhcp2 = "1", Protocol1 = "1", Protocol2 = "0",
                    RetryTimes1 = "3", RetryTimes2 = "4", Timeout1 = "100", Timeout2 = "200"
                },
                RackInst = 1, ModuleInst = 2, RackInfo = "8,", OnlineCode = "1A2B", SysCommentCount = 2, SoftwareVersion = 3,
                FileVersion = 3, HW_Check = "CHECK", RackId = "5", SynchId = 7, NIOCount = 0
            };
            // The rack comment and the module comments hold text with commas, which the file
            // format must store and read back unchanged.
            hw.RackList.Add(new Rack { Number = 1, RackId = 5, Comment = "PWR,CPU,DI" });
            hw.ModuleList.Add(Module(1, 0, 0x5801, "AHCPU560", "CPU"));
            hw.ModuleList.Add(Module(2, 1, 0x6101, "AH16AM10N", "DI"));
            hw.SysCommentList.AddRange(new[] { "line 1", "line 2" });
            foreach (var module in hw.ModuleList)
            {
                // BlockNumber joins "1" to the module SID, giving "10" for the CPU module (SID 0)
                // and "11" for the DI module (SID 1). Each module gets one block carrying its
                // ModuleVersion.
                var block = new ModuleBlock { BlockNumber = "1" + module.SID, MaxParmInst = 2, Version = module.ModuleVersion };
                // Comments is a one-element array, so an array-valued field is round-tripped as
                // well.
                block.ParamList.Add(new Param
                {
                    Param_N = 0, Value = "0x0010", Type = "u16", Size = 1, MdsFieldType = (MdsFieldType)0x70, FieldType = FieldType.STRING_A,
                    Address = "D100", DataType = "w", Comments = new[] { "first" }
                });
                hw.ModuleBlockList.Add(block);
            }

            var hwPath = Path.Combine(_folder, "project.hw");
            // Nothing in this test creates the folder first, so the save must create it for Result
            // to be true.
            Assert.True(HwConfigConverter.SaveHwHw(hw, hwPath).Result);
            var loadedHw = HwConfigConverter.LoadHwHw(DeviceType.AH, hwPath);
            Assert.True(loadedHw.Result, loadedHw.ErrorMessage);
            // The strict deep comparison walks public members recursively, including the rack,
            // module, comment and block lists.
            Assert.Equivalent(hw, loadedHw.ReturnValue, true);

            // EthernetDataExchangeLength is set before the arrays are built, so that section is 4
            // bytes long. The other lengths come from the object's own length properties, so each
            // array exactly fills its section.
            var para = new HwParaInfo { DeviceType = DeviceType.AH, Version = 2, EthernetDataExchangeLength = 4, PlcSetupStartNumber = 0x136 };
            // Each section is filled with its own byte value, 1 to 7, so a section written at a
            // shifted offset or in the wrong slot would show up as a mismatch.
            para.Reserved = Bytes(para.ReservedLength, 1);
            para.PlcSetup = Bytes(para.PlcSetupLength, 2);
            para.ComPort1 = Bytes(para.ComPort1Length, 3);
            para.ComPort2 = Bytes(para.ComPort2Length, 4);
            para.EthernetAdvance = Bytes(para.EthernetAdvanceLength, 5);
            para.EthernetBasic = Bytes(para.EthernetBasicLength, 6);
            para.EthernetDataExchange = Bytes(para.EthernetDataExchangeLength, 7);

            var paraPath = Path.Combine(_folder, "project.para");
            Assert.True(HwConfigConverter.SaveHwPara(para, paraPath).Result);
            var loadedPara = HwConfigConverter.LoadHwPara(DeviceType.AH, paraPath);
            Assert.True(loadedPara.Result, loadedPara.ErrorMessage);
            Assert.Equivalent(para, loadedPara.ReturnValue, true);
            // The section bodies start where the header says: PlcSetup at 0x136.
            Assert.Equal(para.PlcSetup, File.ReadAllBytes(paraPath).Skip(0x136).Take(para.PlcSetup.Length));
        }

        [Fact]
        public void DlhwAndExLoadBackEqualForAhAndAs()
        {
            // DeviceType is left unset here and assigned only after loading. PLCParameterData and
            // IOModuleData are hex-digit strings whose lengths match the sizes given.
            var dlhw = new HwDlhwInfo
            {
                HW_Check = "CHECK", FileVersion = 3, RowCount = 2, OnlineCode = "FF", SynchId = 4, NIOCount = 1, RackInst = 1,
                RackId = "5,", RackInfo = "8,", PLCParameterSize = 8, PLCParameterData = "0001000A", IOModuleSize = 4,
                IOModuleData = "ABCD", IsFromDUP = false, CPUVersion = 0, OnlineCodeForDup = 0, DDFVersion = 0, CPUSerial = 0
            };
            // Values with commas and empty comma-separated fields must come back unchanged.
            dlhw.RackList.Add(new Rack { Number = 1, RackId = 5, AbbrName = "BP_1,PWR_1,,", Comment = ",,." });
            dlhw.DeviceList.Add(new Device
            {
                Number = 1, RackNo = 0, PositionSide = (ModulePosition)2, SlotIndex = 3, ModuleName = "AH16AM10N", ModuleId = 0x6101,
                ModuleVersion = 0x0102, SyncId = 6, InputDataType = DataType.X, InputAddress = 100, InputLength = 1,
                OutputDataType = DataType.Y, OutputAddress = 200, OutputLength = 2, ModuleLabel = "Dev1_1", Comment = "a, b"
            });
            dlhw.SysCommentList.Add("remark");
            // The second parameter leaves FieldType, MdsFieldType and Comments at their defaults,
            // so default values must survive the round trip too.
            var block = new ModuleBlock { BlockNumber = "12", MaxParmInst = 3, Version = 0x0102, VersionString = "1.02" };
            block.ParamList.Add(new Param
            {
                Param_N = 3, Value = "0x0001", Type = "u16", Size = 1, FieldType = FieldType.COMBO, Address = "", DataType = "w",
                Monitor = "0", DefaultValue = "", Comments = new[] { "x", "y" }
            });
            block.ParamList.Add(new Param { Param_N = 5, Value = "0x02", Type = "u8", Size = 1, Address = "", DataType = "b", Monitor = "", DefaultValue = "" });
            dlhw.ModuleBlockList.Add(block);

            var dlhwPath = Path.Combine(_folder, "project.dlhw");
            Assert.True(HwConfigConverter.SaveHwDlhw(dlhw, dlhwPath).Result);
            var loadedDlhw = HwConfigConverter.LoadHwDlhw(DeviceType.AH, dlhwPath);
            Assert.True(loadedDlhw.Result, loadedDlhw.ErrorMessage);
            // The loaded object is compared after loading for AH, so the expected object is given
            // the same DeviceType.
            dlhw.DeviceType = DeviceType.AH;
            Assert.Equivalent(dlhw, loadedDlhw.ReturnValue, true);

            // The same .ex content is saved for both device types, and the matching loader is
            // chosen for each: LoadHwExForAh or LoadHwExForAs.
            foreach (var deviceType in new[] { DeviceType.AH, DeviceType.AS })
            {
                var ex = new HwExInfo { DeviceType = deviceType, MasterDeviceType = "500" };
                var port = new HwExPortInfo { Index = 2, ProtocolType = (ProtocolType)1, Mode = (DataExchangeMode)1, IsAutoScan = true };
                port.BlockList.Add(new HwExBlockInfo
                {
                    Enabled = true, IntervalTime = 100, Timeout = 200, StationAddr = 2, RemoteIp = IPAddress.Parse("127.0.0.1"),
                    DeviceTypeCode = DeviceType.AS, AddrType = 1, InAddress = 10, ReadAddress = 20, ReadAmount = 3, ReadFunctionCode = 3,
                    OutAddress = 30, WriteAddress = 40, WriteAmount = 4, WriteFunctionCode = 16, RwEnabled = true
                });
                // An all-default second block checks that empty entries are kept, giving the port
                // two blocks.
                port.BlockList.Add(new HwExBlockInfo());
                ex.PortList.Add(port);

                // An AS module's file goes into a folder that does not exist yet.
                var exPath = Path.Combine(_folder, deviceType.ToString(), "project.ex");
                Assert.True(HwConfigConverter.SaveHwEx(ex, exPath).Result);
                var loadedEx = deviceType == DeviceType.AH
                    ? HwConfigConverter.LoadHwExForAh(deviceType, exPath)
                    : HwConfigConverter.LoadHwExForAs(deviceType, exPath);
                Assert.True(loadedEx.Result, loadedEx.ErrorMessage);
                Assert.True(loadedEx.ReturnValue.IsFromParaFile);
                // Count is never set before saving, but the loaded port is expected to report 2,
                // the number of blocks saved, so the expected object is updated to match.
                port.Count = 2;
                // RemoteIp is checked with Assert.Equal, which uses IPAddress equality. It is then
                // cleared on both sides so the deep comparison does not walk into the IPAddress
                // object.
                Assert.Equal(ex.PortList[0].BlockList[0].RemoteIp, loadedEx.ReturnValue.PortList[0].BlockList[0].RemoteIp);
                ex.PortList[0].BlockList[0].RemoteIp = loadedEx.ReturnValue.PortList[0].BlockList[0].RemoteIp = null;
                // The loader marks the loaded object as coming from a parameter file, as asserted
                // above, so the expected object needs the same flag.
                ex.IsFromParaFile = true;
                Assert.Equivalent(ex, loadedEx.ReturnValue, true);
            }
        }

        [Fact]
        public void AsParameterCsvGivesDeviceVersionAndRows()
        {
            // The path is relative to the test's working directory. Parse returns the parsed info
            // and reports problems through the out parameter, which is the empty string on
            // success.
            var info = new AsParameterFileInfo(Path.Combine("Data", "AsParameter.csv")).Parse(out string error);

            Assert.Equal(string.Empty, error);
            Assert.Equal("AS228T", info.DeviceName);
            Assert.Equal("1.02", info.Version);
            // Only two rows are expected, with ParamN 0 and 12, in that order.
            Assert.Equal(new ushort[] { 0, 12 }, info.ParameterList.Select(x => x.ParamN));
            Assert.Equal("Com port communication speed", info.ParameterList[1].Description);
            Assert.Equal("D1000", info.ParameterList[1].Address);
            Assert.Equal("7", info.ParameterList[1].Value);
        }

        [Fact]
        public void AsParameterCsvWithWrongHeaderGivesFileFail()
        {
            // A header that does not match makes Parse return null and set error to
            // Message.FileFail.
            var info = new AsParameterFileInfo(Path.Combine("Data", "AsParameterWrongHeader.csv")).Parse(out string error);

            Assert.Null(info);
            Assert.Equal(Message.FileFail, error);
        }

        [Fact]
        public void MissingFileAndWrongCpuGiveTheirMessages()
        {
            // The file sits in a folder that has not been created, and both loaders, for AH and
            // for AS, are expected to report FilePathDoesNotExist formatted with that path.
            var missing = Path.Combine(_folder, "missing.hw");
            Assert.Equal(string.Format(Message.FilePathDoesNotExist, missing), HwConfigConverter.LoadHwHw(DeviceType.AH, missing).ErrorMessage);
            Assert.Equal(string.Format(Message.FilePathDoesNotExist, missing), HwConfigConverter.LoadHwDlhw(DeviceType.AS, missing).ErrorMessage);

            var para = Path.Combine(_folder, "project.para");
            Directory.CreateDirectory(_folder);
            // A 400-byte file exists at the path. Each call below is given a device type it is
            // expected to reject with WrongCpuValue: AS for the para loader, AH for the AS .ex
            // loader, and AS for the .hw saver.
            File.WriteAllBytes(para, new byte[400]);
            Assert.Equal(Message.WrongCpuValue, HwConfigConverter.LoadHwPara(DeviceType.AS, para).ErrorMessage);
            Assert.Equal(Message.WrongCpuValue, HwConfigConverter.LoadHwExForAs(DeviceType.AH, para).ErrorMessage);
            Assert.Equal(Message.WrongCpuValue, HwConfigConverter.SaveHwHw(new HwHwInfo { DeviceType = DeviceType.AS }, Path.Combine(_folder, "as.hw")).ErrorMessage);
        }

        /// <summary>
        /// The numeric fields are derived from number so the modules differ. For example, number 2
        /// gives SyncId 2, ModuleVersion 0x0102, InputAddress 20 and OutputAddress 40.
        /// </summary>
        private static Module Module(uint number, ushort sid, int moduleId, string name, string comment)
        {
            return new Module
            {
                Number = number, Status = (AhModuleStatus)1, BID = 1, SID = sid, ModuleName = name, ModuleId = moduleId, SyncId = number,
                ModuleVersion = 0x0100 + (int)number, InputDataType = DataType.X, InputAddress = 10 * number, InputLength = 1,
                OutputDataType = DataType.Y, OutputAddress = 20 * number, OutputLength = 2, Comment = comment
            };
        }

        /// <summary>
        /// Returns length copies of value. The uint length is cast to int for Enumerable.Repeat.
        /// </summary>
        private static byte[] Bytes(uint length, byte value)
        {
            return Enumerable.Repeat(value, (int)length).ToArray();
        }
    }
}
