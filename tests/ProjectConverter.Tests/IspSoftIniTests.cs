/*
 * Checks that HwConfigConverter.SaveIspSoftIni and IspSoftIni.Load round-trip a project .ini for
 * an AS and an AH CPU, that AH module I/O addresses load back, that a failed save leaves the
 * earlier file unchanged, and that an unknown CPU code gives Message.WrongCpuValue. The static
 * constructor sets the description path and registers the two CPUs in DB.Database before the first
 * test instance exists, so save and load can find each CPU's series. Each test writes into its own
 * GUID-named folder, which Dispose removes.
 */
using System;
using System.IO;
using Obledex.PLC.Common.Interface.ProjectConverter;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Project;
using Obledex.PLC.DescriptionFile.Repository.TableWrite;
using Obledex.PLC.Language;
using Obledex.PLC.Network.ProjectConverter.HWCONFIG;
using Xunit;

namespace ProjectConverter.Tests
{
    /// <summary>
    /// The project .ini is saved and loaded in the layout of its CPU's series, which the
    /// description-file catalogue gives for the CPU code.
    /// </summary>
    public class IspSoftIniTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets a separate folder and no test
        /// sees another's file. The folder is not created here.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "ProjectConverterTests", Guid.NewGuid().ToString("N"));

        static IspSoftIniTests()
        {
            // An empty catalogue of this test's own, holding only the two CPUs below.
            ProjectInfo.DESCRIPTION_PATH = Path.Combine(Path.GetTempPath(), "ProjectConverterTests", "Library");
            // The series strings "AS" and "AH" are what pick the file layout for each CPU code.
            AddCpu(1, "AS332T", "AS");
            AddCpu(2, "AHCPU560-EN2", "AH");
        }

        public void Dispose()
        {
            // The check is needed because a test can end before anything was written to the
            // folder.
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        /// <summary>
        /// The test runs once per series, and isAh switches several values between the AS and AH
        /// cases.
        /// </summary>
        [Theory]
        [InlineData("AS332T", false)]
        [InlineData("AHCPU560-EN2", true)]
        public void ProjectIniLoadsBackEqual(string cpu, bool isAh)
        {
            var info = new IspSoftIniInfo
            {
                Language = "CHT", CPU = cpu, DeviceLabel = "Label", SyncId = "0", PriPath = string.Empty, MonitorRadix = 1, DeviceType = 2,
                DriverId = 3, DriverName = "Driver", LocalIp = "127.0.0.1", TargetIp = "127.0.0.1", TargetPort = 502, TargetStation = 2,
                IsNnu = isAh ? 1 : 0, ComNumber = 4, ConnectInterface = 1, FirstStationSyncId = isAh ? "5" : "0", EthCardName = "eth0",
                EthCardMacAddress = "00-11-22-33-44-55"
            };
            info.SlotInfoList.Add(new HwSlotInfo
            {
                BID = 1, SID = 0, ModuleId = 0x5801, SynchId = 1, StationAddress1 = "1", StationAddress2 = "2", Ip1 = "127.0.0.1",
                Ip2 = "127.0.0.2", Mask1 = "255.0.0.0", Mask2 = "255.255.0.0", Dhcp1 = "0", Dhcp2 = "1", Protocol1 = "1", Protocol2 = "2",
                RetryTimes1 = "3", RetryTimes2 = "4", Timeout1 = "100", Timeout2 = "200", DelayTimeToReplay1 = isAh ? "0" : "5",
                DelayTimeToReplay2 = isAh ? "0" : "6", AsFCopmStation = isAh ? "0" : "7", AsFCopmRate = isAh ? "0" : "8"
            });
            info.SlotInfoList.Add(new HwSlotInfo { BID = 1, SID = 4, ModuleId = 0x6101, SynchId = 2 });
            info.SlotInfoList.Add(new HwSlotInfo { BID = 2, SID = 3, ModuleId = 0x6102, SynchId = 3 });
            // The count matches the one item added next; the failed-save test relies on a count
            // above the item total being refused.
            info.HardwareDevice.Count = 1;
            info.HardwareDevice.ItemList.Add(new HardwareDeviceItem { Value = "AH16AM10N,X0.0" });

            var path = Path.Combine(_folder, "project.ini");
            var saved = HwConfigConverter.SaveIspSoftIni(info, path);
            Assert.True(saved.Result, saved.ErrorMessage);
            var loaded = IspSoftIni.Load(path);

            Assert.True(loaded.Result, loaded.ErrorMessage);
            // With strict set to true, the loaded object must match every public member of the
            // saved one, recursively, including the slot list and hardware device items.
            Assert.Equivalent(info, loaded.ReturnValue, true);
        }

        [Fact]
        public void AhModuleAddressesLoadBack()
        {
            var info = new IspSoftIniInfo { CPU = "AHCPU560-EN2" };
            info.SlotInfoList.Add(new HwSlotInfo { BID = 1, SID = 0, ModuleId = 0x5801 });
            info.SlotInfoList.Add(new HwSlotInfo { BID = 1, SID = 2, ModuleId = 0x58C1, InputAddr = 100, InputCount = 4, OutputAddr = 200, OutputCount = 2 });
            var path = Path.Combine(_folder, "project.ini");
            Assert.True(HwConfigConverter.SaveIspSoftIni(info, path).Result);

            // If no slot with this module id loads back, Find returns null and the next line fails
            // with an exception.
            var slot = IspSoftIni.Load(path).ReturnValue.SlotInfoList.Find(x => x.ModuleId == 0x58C1);
            Assert.Equal(new[] { 100, 4, 200, 2 }, new[] { slot.InputAddr, slot.InputCount, slot.OutputAddr, slot.OutputCount });
        }

        [Fact]
        public void AFailedSaveKeepsThePreviousFile()
        {
            var info = new IspSoftIniInfo { CPU = "AS332T" };
            info.SlotInfoList.Add(new HwSlotInfo { BID = 1, SID = 0, ModuleId = 0x5801 });
            var path = Path.Combine(_folder, "project.ini");
            Assert.True(HwConfigConverter.SaveIspSoftIni(info, path).Result);
            var before = File.ReadAllText(path);

            // A used-device count beyond its items fails the save after the slots were cleared.
            info.HardwareDevice.Count = 1;
            Assert.False(HwConfigConverter.SaveIspSoftIni(info, path).Result);
            // Comparing the whole text shows the earlier file survived the failed save unchanged.
            Assert.Equal(before, File.ReadAllText(path));
        }

        [Fact]
        public void UnknownCpuGivesWrongCpuValue()
        {
            var path = Path.Combine(_folder, "project.ini");
            Directory.CreateDirectory(_folder);
            // The file has only the PRJ_DATA section, with a CPU code the catalogue does not hold.
            File.WriteAllText(path, "[PRJ_DATA]\nCPU=NOCPU\n");

            Assert.Equal(Message.WrongCpuValue, IspSoftIni.Load(path).ErrorMessage);
        }

        /// <summary>
        /// The three rows are linked through one id: the machine code points to its user-define row
        /// by UserDefineId, and that row and the product row share VersionId, which gives the
        /// product's ProdSeries.
        /// </summary>
        private static void AddCpu(int id, string code, string series)
        {
            DB.Database.DDF_W_UserDefine_MachineCodes.Add(new DDF_W_UserDefine_MachineCode { Id = id, UserDefineId = id, Code = code, Type = MachineCodeType.CPU });
            DB.Database.DDF_W_UserDefines.Add(new DDF_W_UserDefine { Id = id, VersionId = id });
            DB.Database.DDF_W_Products.Add(new DDF_W_Product { Id = id, VersionId = id, ProdSeries = series });
        }
    }
}
