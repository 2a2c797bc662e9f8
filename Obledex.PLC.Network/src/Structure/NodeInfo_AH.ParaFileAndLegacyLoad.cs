/*
 * Turns the CPU parameter areas of a GE_AH100 main module into a hardware parameter file, and
 * routes the loading of legacy hardware projects to an AH or AH5x0 loader. SaveParaFile reads each
 * parameter area from the main module's hardware configuration and flattens its data list into
 * bytes. When an area is absent, it uses a zero-filled block of fixed size instead. It then lays
 * the blocks out one after another, computing each start offset from the lengths of the blocks
 * before it, and hands the filled HwParaInfo to HwConfigConverter.SaveHwPara. Both methods start
 * from GetMainModuleBase and branch on the type of its hardware configuration.
 */
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Communication.AhSeries;
using Obledex.PLC.Network.DeviceBase;
using System.IO;
using System.IO.Ports;
using System.Linq;
using Obledex.PLC.Common.Communication.Protocol.AH;
using System;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Language;
using Obledex.PLC.ProjectFile.V0003;
using Obledex.PLC.Network.ProjectConverter.HWCONFIG;
using Obledex.PLC.Common.Interface.ProjectConverter;
namespace Obledex.PLC.Network.Structure
{
    partial class NodeInfo_AH : NodeInfoBase
    {

        /// <summary>
        /// Builds a HwParaInfo from the main module's CPU parameters and writes it to path. It
        /// returns OK(true) without writing for hardware that is not an AhCpu5x0Base. It returns a
        /// failure with WrongCpuValue for any product series other than GE_AH100, and a failure
        /// carrying the exception text if anything throws while the blocks are built. Otherwise it
        /// returns whatever SaveHwPara returns.
        /// </summary>
        public override MyResult<bool> SaveParaFile(string path)
        {
            var mainModule = GetMainModuleBase();
            // Non-5x0 CPUs count as success even though no file is written, so the result alone
            // does not show whether a file was produced.
            if (!(mainModule.FieldBus.HardwareConfiguration is AhCpu5x0Base))
            {
                return MyResult<bool>.OK(true);
            }
            var deviceType = mainModule.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries;
            if (deviceType != DeviceType.GE_AH100)
            {
                return MyResult<bool>.Failure(Message.WrongCpuValue);
            }
            var hwParaInfo = new HwParaInfo() { DeviceType = deviceType };
            try
            {
                hwParaInfo.Reserved = new byte[hwParaInfo.ReservedLength];
                hwParaInfo.Version = 0x0;
                // The hardware configuration is cast with as, so if it does not implement
                // IAhCpuParameter the call throws and the catch turns that into a failure result.
                // Each area is looked up by its hex area code string, and a null result means the
                // area is not configured.
                var plcSetupParameter = (mainModule.FieldBus.HardwareConfiguration as IAhCpuParameter).GetCpuParameterInfo("0x0100");
                if (plcSetupParameter == null)
                {
                    // Without a configured area, the block is zero-filled at whatever
                    // PlcSetupLength already holds. Every other area sets an explicit length
                    // first.
                    hwParaInfo.PlcSetup = new byte[hwParaInfo.PlcSetupLength];
                }
                else
                {
                    using (var ms = new MemoryStream())
                    using (var bw = new BinaryWriter(ms))
                    {
                        // Each data list entry passes through ReverseBytes before it is written.
                        // The block length is then taken from the bytes actually written, so the
                        // stored length matches the block size in this branch.
                        for (int i = 0; i < plcSetupParameter.DataList.Count(); i++)
                        {
                            bw.Write(plcSetupParameter.DataList[i].ReverseBytes());
                        }
                        hwParaInfo.PlcSetup = ms.ToArray();
                        hwParaInfo.PlcSetupLength = (uint)hwParaInfo.PlcSetup.Length;
                    }
                }

                var com1ComparameterInfo = (mainModule.FieldBus.HardwareConfiguration as IAhCpuParameter).GetCpuParameterInfo("0x0210");
                if (com1ComparameterInfo == null)
                {
                    // A missing COM1 area becomes 12 zero bytes (0xC); the COM2 area below uses
                    // the same default size.
                    hwParaInfo.ComPort1Length = 0xC;
                    hwParaInfo.ComPort1 = new byte[hwParaInfo.ComPort1Length];
                }
                else
                {
                    using (var ms = new MemoryStream())
                    using (var bw = new BinaryWriter(ms))
                    {
                        for (int i = 0; i < com1ComparameterInfo.DataList.Count(); i++)
                        {
                            bw.Write(com1ComparameterInfo.DataList[i].ReverseBytes());
                        }
                        hwParaInfo.ComPort1 = ms.ToArray();
                        hwParaInfo.ComPort1Length = (uint)hwParaInfo.ComPort1.Length;
                    }
                }

                var com2ComparameterInfo = (mainModule.FieldBus.HardwareConfiguration as IAhCpuParameter).GetCpuParameterInfo("0x0211");
                if (com2ComparameterInfo == null)
                {
                    hwParaInfo.ComPort2Length = 0xC;
                    hwParaInfo.ComPort2 = new byte[hwParaInfo.ComPort2Length];
                }
                else
                {
                    using (var ms = new MemoryStream())
                    using (var bw = new BinaryWriter(ms))
                    {
                        for (int i = 0; i < com2ComparameterInfo.DataList.Count(); i++)
                        {
                            bw.Write(com2ComparameterInfo.DataList[i].ReverseBytes());
                        }
                        hwParaInfo.ComPort2 = ms.ToArray();
                        hwParaInfo.ComPort2Length = (uint)hwParaInfo.ComPort2.Length;
                    }
                }

                var ethernetBasicParameter = (mainModule.FieldBus.HardwareConfiguration as IAhCpuParameter).GetCpuParameterInfo("0x0221");
                if (ethernetBasicParameter == null)
                {
                    // A missing basic Ethernet area becomes 16 zero bytes (0x10), while a missing
                    // advanced area below defaults to 2396 bytes.
                    hwParaInfo.EthernetBasicLength = 0x10;
                    hwParaInfo.EthernetBasic = new byte[hwParaInfo.EthernetBasicLength];
                }
                else
                {
                    using (var ms = new MemoryStream())
                    using (var bw = new BinaryWriter(ms))
                    {
                        for (int i = 0; i < ethernetBasicParameter.DataList.Count(); i++)
                        {
                            bw.Write(ethernetBasicParameter.DataList[i].ReverseBytes());
                        }
                        hwParaInfo.EthernetBasic = ms.ToArray();
                        hwParaInfo.EthernetBasicLength = (uint)hwParaInfo.EthernetBasic.Length;
                    }
                }

                var ethernetAdvanceParameter = (mainModule.FieldBus.HardwareConfiguration as IAhCpuParameter).GetCpuParameterInfo("0x0220");
                if (ethernetAdvanceParameter == null)
                {
                    hwParaInfo.EthernetAdvanceLength = 2396;
                    hwParaInfo.EthernetAdvance = new byte[hwParaInfo.EthernetAdvanceLength];
                }
                else
                {
                    using (var ms = new MemoryStream())
                    using (var bw = new BinaryWriter(ms))
                    {
                        for (int i = 0; i < ethernetAdvanceParameter.DataList.Count(); i++)
                        {
                            bw.Write(ethernetAdvanceParameter.DataList[i].ReverseBytes());
                        }
                        hwParaInfo.EthernetAdvance = ms.ToArray();
                        hwParaInfo.EthernetAdvanceLength = (uint)hwParaInfo.EthernetAdvance.Length;
                    }
                }

                var isAhDev = false;
                // Only these four En models produce a real data exchange block. Every other 5x0
                // CPU takes the else branch and is flagged isAhDev, which also changes how its
                // start offset is computed further down.
                if (mainModule.FieldBus.HardwareConfiguration is AhCpu500En
                    || mainModule.FieldBus.HardwareConfiguration is AhCpu510En
                    || mainModule.FieldBus.HardwareConfiguration is AhCpu520En
                    || mainModule.FieldBus.HardwareConfiguration is AhCpu530En)
                {
                    // The area code string is parsed to a number and truncated to ushort to
                    // compare with AreaCode in the list for this device type. FirstOrDefault
                    // yields null when no entry matches, which selects the zero-filled default.
                    ushort ethernetAreaCode = (ushort)"0x0223".ConvertHexStringToUInt32();
                    var exchangeInfo = GetAh5x0DataExchangeList(deviceType).FirstOrDefault(x => x.AreaCode == ethernetAreaCode);
                    if (exchangeInfo == null)
                    {
                        // The default block size grows with the model: 2176 bytes for AhCpu500En,
                        // 4224 for AhCpu510En, 8320 for AhCpu520En, and 16512 for the remaining
                        // case, which inside this branch can only be AhCpu530En.
                        if (mainModule.FieldBus.HardwareConfiguration is AhCpu500En)
                        {
                            hwParaInfo.EthernetDataExchangeLength = 2176;
                        }
                        else if (mainModule.FieldBus.HardwareConfiguration is AhCpu510En)
                        {
                            hwParaInfo.EthernetDataExchangeLength = 4224;
                        }
                        else if (mainModule.FieldBus.HardwareConfiguration is AhCpu520En)
                        {
                            hwParaInfo.EthernetDataExchangeLength = 8320;
                        }
                        else
                        {
                            hwParaInfo.EthernetDataExchangeLength = 16512;
                        }
                        hwParaInfo.EthernetDataExchange = new byte[hwParaInfo.EthernetDataExchangeLength];
                    }
                    else
                    {
                        using (var ms = new MemoryStream())
                        using (var bw = new BinaryWriter(ms))
                        {
                            // The write order here defines the file layout. A header of Reserved,
                            // OpMode, Count and 61 Reserved1 values comes first, followed by one
                            // fixed-shape record per item. The fixed loop counts (61, 7, 3, 3, 16)
                            // require each array to hold at least that many entries; a shorter
                            // array throws and the method returns a failure.
                            bw.Write(exchangeInfo.Reserved.ReverseBytes());
                            bw.Write(exchangeInfo.OpMode.ReverseBytes());
                            bw.Write(exchangeInfo.Count.ReverseBytes());
                            for (int i = 0; i < 61; i++)
                            {
                                bw.Write(exchangeInfo.Reserved1[i].ReverseBytes());
                            }
                            // The number of records written follows the item list itself, not the
                            // Count value written in the header.
                            for (int i = 0; i < exchangeInfo.DataExchangeItemList.Count(); i++)
                            {
                                var detailInfo = exchangeInfo.DataExchangeItemList[i];
                                bw.Write(detailInfo.Flag.ReverseBytes());
                                bw.Write(detailInfo.StationAddress.ReverseBytes());
                                // RemoteIp is written as it is, without ReverseBytes, unlike the
                                // other fields of the record.
                                bw.Write(detailInfo.RemoteIp);
                                bw.Write(detailInfo.RefreshCycle.ReverseBytes());
                                bw.Write(detailInfo.Timeout.ReverseBytes());
                                bw.Write(detailInfo.Enable.ReverseBytes());
                                bw.Write(detailInfo.Device.ReverseBytes());
                                bw.Write(detailInfo.MaxDataSize.ReverseBytes());
                                for (int j = 0; j < 7; j++)
                                {
                                    bw.Write(detailInfo.Reserved1[j].ReverseBytes());
                                }
                                bw.Write(detailInfo.InAddress.ReverseBytes());
                                bw.Write(detailInfo.ReadQuantity.ReverseBytes());
                                bw.Write(detailInfo.ReadAddress.ReverseBytes());
                                bw.Write(detailInfo.ReadDataType.ReverseBytes());
                                for (int j = 0; j < 3; j++)
                                {
                                    bw.Write(detailInfo.Reserved2[j].ReverseBytes());
                                }
                                bw.Write(detailInfo.ReadFunctionCode.ReverseBytes());
                                bw.Write(detailInfo.ReadQuantity1.ReverseBytes());
                                bw.Write(detailInfo.ReadAddress1.ReverseBytes());
                                bw.Write(detailInfo.Reserved3.ReverseBytes());
                                bw.Write(detailInfo.ReadQuantity2.ReverseBytes());
                                bw.Write(detailInfo.ReadAddress2.ReverseBytes());
                                bw.Write(detailInfo.OutAddress.ReverseBytes());
                                bw.Write(detailInfo.WriteQuantity.ReverseBytes());
                                bw.Write(detailInfo.WriteAddress.ReverseBytes());
                                bw.Write(detailInfo.WriteDataType.ReverseBytes());
                                for (int j = 0; j < 3; j++)
                                {
                                    bw.Write(detailInfo.Reserved4[j].ReverseBytes());
                                }
                                bw.Write(detailInfo.WriteFunctionCode.ReverseBytes());
                                bw.Write(detailInfo.WriteQuantity1.ReverseBytes());
                                bw.Write(detailInfo.WriteAddress1.ReverseBytes());
                                bw.Write(detailInfo.Reserved5.ReverseBytes());
                                bw.Write(detailInfo.WriteQuantity2.ReverseBytes());
                                bw.Write(detailInfo.WriteAddress2.ReverseBytes());
                                for (int j = 0; j < 16; j++)
                                {
                                    bw.Write(detailInfo.Reserved6[j].ReverseBytes());
                                }
                            }
                            hwParaInfo.EthernetDataExchange = ms.ToArray();
                            hwParaInfo.EthernetDataExchangeLength = (uint)hwParaInfo.EthernetDataExchange.Length;
                        }
                    }
                }
                else
                {
                    // For non-En CPUs the stored length is 0, yet a 16512-byte zero buffer is
                    // still attached. The start offset below is set to 0 instead of following the
                    // Ethernet basic block.
                    isAhDev = true;
                    hwParaInfo.EthernetDataExchangeLength = 0;
                    hwParaInfo.EthernetDataExchange = new byte[16512];
                }

                // The blocks are laid out back to back from offset 0x136 (310), in the order PLC
                // setup, COM1, COM2, Ethernet advanced, Ethernet basic, then data exchange, which
                // differs from the order they were built in above. For example, with COM1 and COM2
                // missing, ComPort2StartNumber is ComPort1StartNumber + 12 and
                // EthernetAdvanceStartNumber is ComPort2StartNumber + 12. With the advanced area
                // missing too, EthernetBasicStartNumber lands 2396 past
                // EthernetAdvanceStartNumber.
                hwParaInfo.PlcSetupStartNumber = 0x136;
                hwParaInfo.ComPort1StartNumber = hwParaInfo.PlcSetupStartNumber + hwParaInfo.PlcSetupLength;
                hwParaInfo.ComPort2StartNumber = hwParaInfo.ComPort1StartNumber + hwParaInfo.ComPort1Length;
                hwParaInfo.EthernetAdvanceStartNumber = hwParaInfo.ComPort2StartNumber + hwParaInfo.ComPort2Length;
                hwParaInfo.EthernetBasicStartNumber = hwParaInfo.EthernetAdvanceStartNumber + hwParaInfo.EthernetAdvanceLength;
                if (!isAhDev)
                {
                    hwParaInfo.EthernetDataExchangeStartNumber = hwParaInfo.EthernetBasicStartNumber + hwParaInfo.EthernetBasicLength;
                }
                else
                {
                    hwParaInfo.EthernetDataExchangeStartNumber = 0;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a missing interface or a short reserved array, is
                // returned as a failure carrying the full exception text instead of being thrown
                // on to the caller.
                return MyResult<bool>.Failure(ex.ToString());
            }

            // Reached only when all blocks were built without an exception; the converter's result
            // is passed back unchanged.
            return HwConfigConverter.SaveHwPara(hwParaInfo, path);
        }

        /// <summary>
        /// Routes a legacy hardware project load by CPU kind. Only GE_AH100 devices are handled:
        /// AhCpu5x0Base configurations go to LoadLegacyHwconfigProjectForAh5x0 and other AH100
        /// configurations go to LoadLegacyHwconfigProjectForAh, both with the same path and INI
        /// info. Any other device type fails with "Unsupported device".
        /// </summary>
        public override MyResult LoadLegacyHwProject(string filePath, IspSoftIniInfo ispIniInfo)
        {
            var mainModule = GetMainModuleBase();
            // The series is read here from ProductInfo.DeviceType, whereas SaveParaFile reads it
            // from the DdfInfo product information.
            var prodSeries = mainModule.FieldBus.HardwareConfiguration.ProductInfo.DeviceType;
            if (prodSeries == DeviceType.GE_AH100)
            {
                if (mainModule.FieldBus.HardwareConfiguration is AhCpu5x0Base)
                {
                    return LoadLegacyHwconfigProjectForAh5x0(filePath, ispIniInfo);
                }
                else
                {
                    return LoadLegacyHwconfigProjectForAh(filePath, ispIniInfo);
                }
            }
            return MyResult.Failure("Unsupported device");
        }
    }
}
