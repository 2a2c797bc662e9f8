/*
 * Builds the HwSlotInfo record that describes one hardware module in an AH node's slot table, or
 * returns null for modules it does not cover. The rack and slot come from GetModuleLocation and
 * the module ID from the product code. Settings are read from the module's DDF parameter list by
 * parameter number, and the branch used depends on the runtime type of the hardware configuration.
 * For the main module, the Ethernet entries in the user-defined communication list then overwrite
 * the IP, mask and DHCP fields set by those branches.
 */
using System;
using System.Globalization;
using System.Linq;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Interface.ProjectConverter;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Network.DeviceBase;

namespace Obledex.PLC.Network.Structure
{
    partial class NodeInfo_AH : NodeInfoBase
    {
		private HwSlotInfo GetHwSlotInfo(ModuleBase module)
        {
            // Only modules whose device type equals Reserved get slot info; every other device
            // type yields null.
            if (module.FieldBus.HardwareConfiguration.ProductInfo.DeviceType != ProjectFile.V0003.DeviceType.Reserved /*Note: This is 0012 Reserved*/)
                return null;

            var slotInfo = new HwSlotInfo();
            // Modules with DetailModuleType AhCpm also yield null, so callers must handle null for
            // them as well as for the device-type case.
            if (module.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.AhCpm)
                return null;

            this.GetModuleLocation(module, out int bid, out int sid);
            slotInfo.BID = (ushort)bid;
            slotInfo.SID = (ushort)sid;
            var prodCode = module.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode;
            // The module ID is the last seven characters of the product code read as hex, so a
            // code ending in "000001F" gives 31. A product code shorter than seven characters
            // makes Substring throw ArgumentOutOfRangeException.
            slotInfo.ModuleId = int.Parse(prodCode.Substring(prodCode.Length - 7, 7), NumberStyles.HexNumber);
            slotInfo.SynchId = (ushort)module.SyncId.Value;
            var list = module.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList;
            // Only the first `is` test that matches the configuration's runtime type runs. Any
            // type not listed falls through to the final branch.
            if (module.FieldBus.HardwareConfiguration is AhXxEmc)
            {
                // Each FirstOrDefault/?. chain leaves the field null when the parameter number is
                // absent or its Value is null, so these fields may stay null.
                slotInfo.DeviceLabelModule = list.FirstOrDefault(x => x.Param_N == 10001)?.Value?.ConvertHexStringToUnicodeString().ToString();
                // Station addresses are read here only for the main module; for other modules of
                // this type they keep their default.
                if (module.IsMainModule)
                {
                    slotInfo.StationAddress1 = list.FirstOrDefault(x => x.Param_N == 105)?.Value?.ConvertHexStringToInt32().ToString();
                    slotInfo.StationAddress2 = list.FirstOrDefault(x => x.Param_N == 111)?.Value?.ConvertHexStringToInt32().ToString();
                }
                slotInfo.Protocol1 = list.FirstOrDefault(x => x.Param_N == 103)?.Value?.ConvertHexStringToInt32().ToString();
                slotInfo.Protocol2 = list.FirstOrDefault(x => x.Param_N == 109)?.Value?.ConvertHexStringToInt32().ToString();
                slotInfo.RetryTimes1 = list.FirstOrDefault(x => x.Param_N == 106)?.Value?.ConvertHexStringToInt32().ToString();
                slotInfo.RetryTimes2 = list.FirstOrDefault(x => x.Param_N == 112)?.Value?.ConvertHexStringToInt32().ToString();
                slotInfo.Timeout1 = list.FirstOrDefault(x => x.Param_N == 107)?.Value?.ConvertHexStringToInt32().ToString();
                slotInfo.Timeout2 = list.FirstOrDefault(x => x.Param_N == 113)?.Value?.ConvertHexStringToInt32().ToString();
            }
            else if (module.FieldBus.HardwareConfiguration is AhXxScm)
            {
                // The converted integer is turned into its decimal text and split on commas.
                // Integer text contains no comma, so the array holds one element, the whole number
                // (10 gives ["10"]). A missing parameter gives null, which the check below skips.
                var stationList = list.FirstOrDefault(x => x.Param_N == 0)?.Value?.ConvertHexStringToInt32().ToString().Trim().Split(',');
                if (stationList != null && stationList.Any())
                    slotInfo.StationAddress1 = stationList[0];
                stationList = list.FirstOrDefault(x => x.Param_N == 10)?.Value?.ConvertHexStringToInt32().ToString().Trim().Split(',');
                if (stationList != null && stationList.Any())
                    slotInfo.StationAddress2 = stationList[0];
                var val = list.FirstOrDefault(x => x.Param_N == 2)?.Value?.ConvertHexStringToInt32();
                var scmProtocol = list.FirstOrDefault(x => x.Param_N == 3)?.Value?.ConvertHexStringToInt32();
                // Parameters 2 and 3 (12 and 13 for the second port) must be present: if either is
                // missing, the nullable stays null and .Value throws InvalidOperationException.
                slotInfo.Protocol1 = CalSCMProtocol(val.Value, scmProtocol.Value);
                val = list.FirstOrDefault(x => x.Param_N == 12)?.Value?.ConvertHexStringToInt32();
                scmProtocol = list.FirstOrDefault(x => x.Param_N == 13)?.Value?.ConvertHexStringToInt32();
                slotInfo.Protocol2 = CalSCMProtocol(val.Value, scmProtocol.Value);
                // Network fields of both ports are fixed to "0" here, and the firmware fields get
                // constant values instead of being read from the parameter list.
                slotInfo.Dhcp1 = "0";
                slotInfo.Ip1 = "0";
                slotInfo.Mask1 = "0";
                slotInfo.Dhcp2 = "0";
                slotInfo.Ip2 = "0";
                slotInfo.Mask2 = "0";
                slotInfo.CurrentFwVersion = 0x1000;
                slotInfo.LatestFwVersion = 0;
            }
            else if (module.FieldBus.HardwareConfiguration is AhXxEn)
            {
                // Parameter 0 feeds MODE, parameters 1–3 feed port 1 (DHCP, IP, mask) and
                // parameters 5–7 feed port 2. Station addresses are fixed to "0".
                var stationList = list.FirstOrDefault(x => x.Param_N == 0)?.Value?.ConvertHexStringToInt32().ToString().Trim().Split(',');
                if (stationList != null && stationList.Any())
                    slotInfo.MODE = stationList[0];
                stationList = list.FirstOrDefault(x => x.Param_N == 1)?.Value?.ConvertHexStringToInt32().ToString().Trim().Split(',');
                if (stationList != null && stationList.Any())
                    slotInfo.Dhcp1 = stationList[0];
                slotInfo.Ip1 = list.FirstOrDefault(x => x.Param_N == 2)?.Value?.ConvertHexStringToIpAddress();
                slotInfo.Mask1 = list.FirstOrDefault(x => x.Param_N == 3)?.Value?.ConvertHexStringToIpAddress();
                stationList = list.FirstOrDefault(x => x.Param_N == 5)?.Value?.ConvertHexStringToInt32().ToString().Trim().Split(',');
                if (stationList != null && stationList.Any())
                    slotInfo.Dhcp2 = stationList[0];
                slotInfo.Ip2 = list.FirstOrDefault(x => x.Param_N == 6)?.Value?.ConvertHexStringToIpAddress();
                slotInfo.Mask2 = list.FirstOrDefault(x => x.Param_N == 7)?.Value?.ConvertHexStringToIpAddress();
                slotInfo.StationAddress1 = "0";
                slotInfo.StationAddress2 = "0";
                slotInfo.FwVersion = 1000;
                slotInfo.CurrentFwVersion = 0x1000;
                slotInfo.LatestFwVersion = 0;
            }
            else if (module.FieldBus.HardwareConfiguration is AhDnet)
            {
                // Parameters 0–3 give input address, input count, output address and output count.
                // The int-to-text-to-int round trip returns the same integer, and an absent
                // parameter leaves the field at its default.
                var dnetArray = list.FirstOrDefault(x => x.Param_N == 0)?.Value?.ConvertHexStringToInt32().ToString().Trim().Split(',');
                if (dnetArray != null && dnetArray.Any())
                    slotInfo.InputAddr = int.Parse(dnetArray[0]);
                dnetArray = list.FirstOrDefault(x => x.Param_N == 1)?.Value?.ConvertHexStringToInt32().ToString().Trim().Split(',');
                if (dnetArray != null && dnetArray.Any())
                    slotInfo.InputCount = int.Parse(dnetArray[0]);
                dnetArray = list.FirstOrDefault(x => x.Param_N == 2)?.Value?.ConvertHexStringToInt32().ToString().Trim().Split(',');
                if (dnetArray != null && dnetArray.Any())
                    slotInfo.OutputAddr = int.Parse(dnetArray[0]);
                dnetArray = list.FirstOrDefault(x => x.Param_N == 3)?.Value?.ConvertHexStringToInt32().ToString().Trim().Split(',');
                if (dnetArray != null && dnetArray.Any())
                    slotInfo.OutputCount = int.Parse(dnetArray[0]);
            }
            else if (module.FieldBus.HardwareConfiguration is AhCopm)
            {
                // Same layout as the branch above, but shifted to parameters 1–4.
                var dnetArray = list.FirstOrDefault(x => x.Param_N == 1)?.Value?.ConvertHexStringToInt32().ToString().Trim().Split(',');
                if (dnetArray != null && dnetArray.Any())
                    slotInfo.InputAddr = int.Parse(dnetArray[0]);
                dnetArray = list.FirstOrDefault(x => x.Param_N == 2)?.Value?.ConvertHexStringToInt32().ToString().Trim().Split(',');
                if (dnetArray != null && dnetArray.Any())
                    slotInfo.InputCount = int.Parse(dnetArray[0]);
                dnetArray = list.FirstOrDefault(x => x.Param_N == 3)?.Value?.ConvertHexStringToInt32().ToString().Trim().Split(',');
                if (dnetArray != null && dnetArray.Any())
                    slotInfo.OutputAddr = int.Parse(dnetArray[0]);
                dnetArray = list.FirstOrDefault(x => x.Param_N == 4)?.Value?.ConvertHexStringToInt32().ToString().Trim().Split(',');
                if (dnetArray != null && dnetArray.Any())
                    slotInfo.OutputCount = int.Parse(dnetArray[0]);
            }
            else
            {
                // Port 1 settings come from parameters 1xx (103, 105–107) and port 2 from the
                // matching 2xx numbers (203, 205–207).
                slotInfo.StationAddress1 = list.FirstOrDefault(x => x.Param_N == 105)?.Value?.ConvertHexStringToInt32().ToString();
                slotInfo.StationAddress2 = list.FirstOrDefault(x => x.Param_N == 205)?.Value?.ConvertHexStringToInt32().ToString();
                slotInfo.Protocol1 = list.FirstOrDefault(x => x.Param_N == 103)?.Value?.ConvertHexStringToInt32().ToString();
                slotInfo.Protocol2 = list.FirstOrDefault(x => x.Param_N == 203)?.Value?.ConvertHexStringToInt32().ToString();
                slotInfo.RetryTimes1 = list.FirstOrDefault(x => x.Param_N == 106)?.Value?.ConvertHexStringToInt32().ToString();
                slotInfo.RetryTimes2 = list.FirstOrDefault(x => x.Param_N == 206)?.Value?.ConvertHexStringToInt32().ToString();
                slotInfo.Timeout1 = list.FirstOrDefault(x => x.Param_N == 107)?.Value?.ConvertHexStringToInt32().ToString();
                slotInfo.Timeout2 = list.FirstOrDefault(x => x.Param_N == 207)?.Value?.ConvertHexStringToInt32().ToString();
            }

            // This block runs after the type branches, so for a main module its Ethernet values
            // replace whatever those branches wrote to Ip, Mask and Dhcp.
            if (module.IsMainModule)
            {
                var settingList = module.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.ParamComm.EthList.ToList();
                var index = 0;
                // The first entry configures port 1. Every later entry writes to port 2, so with
                // three entries the third overwrites the second.
                foreach (var setting in settingList)
                {
                    if (index == 0)
                    {
                        // A blank IP entry gives port 1 fixed default network values with DHCP
                        // "0".
                        if (string.IsNullOrWhiteSpace(setting.IP))
                        {
                            slotInfo.Ip1 = "192.168.1.1";
                            slotInfo.Mask1 = "255.255.255.0";
                            slotInfo.Dhcp1 = "0";
                            // The increment is repeated here because continue skips the one at the
                            // bottom of the loop. Without it, the next entry would also be treated
                            // as port 1.
                            index++;
                            continue;
                        }
                        else
                        {
                            // IP, Mask and Mode hold parameter numbers as decimal text, and each
                            // is looked up in the same parameter list. There is no ?. after
                            // FirstOrDefault, so a missing IP or mask parameter throws
                            // NullReferenceException. The found value is parsed as hex ("FF" gives
                            // 255) and then formatted with ToIpAddressString.
                            var ipParamN = int.Parse(setting.IP);
                            var ip = uint.Parse(list.FirstOrDefault(x => x.Param_N == ipParamN).Value,
                                NumberStyles.HexNumber);
                            int maskParamN = int.Parse(setting.Mask);
                            var mask = uint.Parse(list.FirstOrDefault(x => x.Param_N == maskParamN).Value,
                                NumberStyles.HexNumber);
                            var modeParamN = int.Parse(setting.Mode);
                            // Unlike IP and mask, the mode value is parsed as decimal. A missing
                            // parameter passes null, which Convert.ToUInt16 turns into 0, so DHCP
                            // becomes "0".
                            var dhcp = Convert.ToUInt16(list.FirstOrDefault(x => x.Param_N == modeParamN)?.Value);
                            slotInfo.Dhcp1 = dhcp.ToString();

                            slotInfo.Ip1 = ip.ToIpAddressString();
                            slotInfo.Mask1 = mask.ToIpAddressString();
                        }
                    }
                    else
                    {
                        // A blank IP on a later entry sets port 2's IP, mask and DHCP to "0".
                        if (string.IsNullOrWhiteSpace(setting.IP))
                        {
                            slotInfo.Ip2 = "0";
                            slotInfo.Mask2 = "0";
                            slotInfo.Dhcp2 = "0";
                        }
                        else
                        {
                            // Same lookup and parsing as for port 1, with the same exceptions when
                            // a referenced IP or mask parameter is absent.
                            var ipParamN = int.Parse(setting.IP);
                            var ip = uint.Parse(list.FirstOrDefault(x => x.Param_N == ipParamN).Value,
                                NumberStyles.HexNumber);
                            int maskParamN = int.Parse(setting.Mask);
                            var mask = uint.Parse(list.FirstOrDefault(x => x.Param_N == maskParamN).Value,
                                NumberStyles.HexNumber);
                            var modeParamN = int.Parse(setting.Mode);
                            var dhcp = Convert.ToUInt16(list.FirstOrDefault(x => x.Param_N == modeParamN)?.Value);
                            slotInfo.Dhcp2 = dhcp.ToString(); 

                            slotInfo.Ip2 = ip.ToIpAddressString();
                            slotInfo.Mask2 = mask.ToIpAddressString();
                        }
                    }
                    index++;
                }
            }
            // The delay field is set to "0" for every module that reaches this point, whatever its
            // type.
            slotInfo.DelayTimeToReplay1 = "0";
            slotInfo.DelayTimeToReplay1 = "0";
            slotInfo.SynchId = (ushort)module.SyncId.Value;
            // The returned object is newly created on each call and is not stored by this method.
            return slotInfo;
        }
    }
}
