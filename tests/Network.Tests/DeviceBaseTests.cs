/*
 * Checks the device base's module behaviour on objects built from the test DDFs. The DdfLibrary
 * collection fixture installs those DDFs before any test runs. Create looks up a device id by
 * machine code and series and returns the hardware configuration of the module built from it. Each
 * test then works on the parameter, CPU area, data exchange or IO-Link parts of that
 * configuration.
 */
using System.Collections.Generic;
using System.Linq;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.ProjectFile.V0003;
using Xunit;

namespace Network.Tests
{
    /// <summary>
    /// Module parameters and data exchange of the device base (Obledex.PLC.Network.DeviceBase), made from the test DDFs.
    /// </summary>
    [Collection("DdfLibrary")]
    public class DeviceBaseTests
    {
        /// <summary>
        /// Returns the field bus hardware configuration of a newly built module. isMainModule is
        /// passed through unchanged, and each call gets a new ReferenceInt.
        /// </summary>
        private static HardwareConfiguration Create(string moduleCode, string series, bool isMainModule)
        {
            var deviceId = DiaReader.GetDeviceIdByMachineCode(moduleCode, series);
            return ModuleBaseFactory.CreateModuleBase(deviceId, new ReferenceInt(), isMainModule, false, true, RoughProductSeries.Unknown).FieldBus.HardwareConfiguration;
        }

        /// <summary>
        /// Single throws when no parameter has this Param_N, or when more than one does.
        /// </summary>
        private static IDdfParameterValue Param(HardwareConfiguration hc, int paramN)
        {
            return hc.ParameterBehavior.DdfParameterValueList.Single(x => x.Param_N == paramN);
        }

        [Fact]
        public void ModuleParametersAreSetLockedAndRestoredToDefaults()
        {
            var module = Create("4004", "AS", false);
            var parameters = module.ParameterBehavior;
            // The DDF defaults for the four parameters are 1, 2, 3 and 4.
            Assert.Equal(new ushort[] { 1, 2, 3, 4 }, parameters.GetAllParameter());

            // A value in the DDF's range is taken, one outside it is refused.
            Assert.True(Param(module, 3).SetValue("A"));
            Assert.False(Param(module, 3).SetValue("FF"));
            Assert.Equal(new ushort[] { 1, 2, 10, 4 }, parameters.GetAllParameter());

            // The association rule of the DDF hides channel 1's average while its range is 0.
            Assert.True(Param(module, 1).SetValue("0"));
            Assert.False(Param(module, 3).Visible);

            Assert.True(parameters.LockParameter());
            // Locking disables every parameter.
            Assert.All(parameters.DdfParameterValueList, x => Assert.False(x.Enabled));
            // Restoring enables every parameter again, but the rule still hides the average.
            Assert.True(parameters.RestoreParameter());
            Assert.All(parameters.DdfParameterValueList, x => Assert.True(x.Enabled));
            Assert.False(Param(module, 3).Visible);

            Assert.True(parameters.SetDefaultParameter());
            // Defaults restore all four values, including the 3 of the parameter set to 10 above.
            Assert.Equal(new ushort[] { 1, 2, 3, 4 }, parameters.GetAllParameter());

            // Words uploaded from the PLC are laid out in ParamRW order; data that is too short
            // is refused.
            Assert.True(parameters.SetModuleParameter(CommunicationAction.Upload, new List<ushort> { 4, 3, 2, 1 }).Result);
            // Four uploaded words fill the four parameters in order.
            Assert.Equal(new ushort[] { 4, 3, 2, 1 }, parameters.GetAllParameter());
            // Two words for four parameters are refused.
            Assert.False(parameters.SetModuleParameter(CommunicationAction.Scan, new List<ushort> { 1, 2 }).Result);
        }

        [Fact]
        public void AhCpuParametersAreReadAndWrittenByAreaCode()
        {
            var cpu = (IAhCpuParameter)Create("5032", "AH", true);

            // The hex text splits into words of four digits: 012C is 300, 0000 is 0 and 0032 is
            // 50, which fills area 0x0210's three words.
            Assert.True(cpu.SetCpuParameterByAreaCode("0x0210", "012C00000032"));
            var info = cpu.GetCpuParameterInfo("0x0210");
            Assert.Equal(0x0210, info.AreaCode);
            Assert.Equal(3, info.WordCount);
            Assert.Equal(new ushort[] { 300, 0, 50 }, info.DataList);
            // An area code the CPU does not have is refused, and so is one word for a three-word
            // area.
            Assert.False(cpu.SetCpuParameterByAreaCode("0x0299", "0001"));
            Assert.False(cpu.SetCpuParameterByAreaCode("0x0210", "012C"));
        }

        [Fact]
        public void DataExchangeRowIsAddedAndChecked()
        {
            var cpu = Create("60C3", "AS", true);
            var dataExchange = cpu.DataExchangeBehavior;
            var table = dataExchange.DdfDataExchangeList.Single(x => x.ProtocolType == ProtocolType.ModbusTcp);

            // The new row becomes the table's only entry, aimed at an AS device, with a read row
            // and a write row of quantity 1 each.
            var row = dataExchange.AddDataExchangeInfo(table.Id, 0);
            Assert.Same(row, table.DdfDataExchangeInfoList.Single());
            Assert.Equal(DeviceType.IA_AS_Series, row.RemoteDeviceType);
            Assert.All(row.Rows, x => Assert.Equal(1, x.Quantity));
            Assert.Equal(new[] { DataExchangeInfoRowTypeOptions.Read, DataExchangeInfoRowTypeOptions.Write }, row.Rows.Select(x => x.RowType).ToArray());
            Assert.True(dataExchange.IsDataExchangeTableSettingValid(table.Id).Result);

            // Scanning at the first start with an always updated table: an enabled row that reads
            // and writes nothing is refused, as the CPU firmware hangs on it.
            table.AutoScanFirstTime = true;
            table.DataExchangeMode = DataExchangeMode.AlwaysAutoUpdate;
            row.IsEnabled = true;
            // While both quantities are 1, the row passes even under the first-start scan rule.
            Assert.True(dataExchange.IsNewSettingValid(table.Id, row.IdCellMerge, null).Result);
            row.Rows[0].Quantity = 0;
            row.Rows[1].Quantity = 0;
            var check = dataExchange.IsNewSettingValid(table.Id, row.IdCellMerge, null);
            Assert.False(check.Result);
            // ErrorInfo1 names the setting that caused the refusal.
            Assert.Equal("AutoScanFirstTime", check.ErrorInfo1);
            Assert.False(dataExchange.IsDataExchangeTableSettingValid(table.Id).Result);

            // A single nonzero quantity is enough for the row to pass again.
            row.Rows[0].Quantity = 4;
            Assert.True(dataExchange.IsNewSettingValid(table.Id, row.IdCellMerge, null).Result);
            Assert.True(dataExchange.IsDataExchangeTableSettingValid(table.Id).Result);
        }

        [Fact]
        public void ACopiedIoLinkMasterKeepsTheProcessDataOfItsDigitalPorts()
        {
            // Port 1 is a digital input and port 2 a digital output. The copy reports one
            // process-data word each way, and its devices' checksums match the original's in
            // order.
            var master = (As04Sil)Create("4A40", "AS", false);
            master.IoLinkMaster.AddDefaultSensor(1, OperatingMode.DigitalInput);
            master.IoLinkMaster.AddDefaultSensor(2, OperatingMode.DigitalOutput);
            var copy = ((As04Sil)master.Clone()).IoLinkMaster;

            Assert.Equal(new uint[] { 1, 1 }, new[] { copy.ProcessDataInputWordLength, copy.ProcessDataOutputWordLength });
            Assert.Equal(master.IoLinkMaster.DeviceList.Select(x => x.GetChecksum()), copy.DeviceList.Select(x => x.GetChecksum()));
        }
    }
}
