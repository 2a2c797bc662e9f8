/*
 * Converts an ISPSoft project ini file to and from an IspSoftIniInfo object for the AS and AH CPU
 * families. Load checks that the file exists and opens it as an Ini. It classifies the PRJ_DATA
 * CPU text with DiaReader.GetDeviceType and hands the Ini to LoadIni_As or LoadIni_Ah, which read
 * project and communication keys, turn each two-digit SLOT section into an HwSlotInfo, and read
 * the HW_USED_DEVICE list through GetHwUsedDevice. Save creates the target folder if needed,
 * classifies the CPU held in the info object and hands an Ini on the path to SaveIni_As or
 * SaveIni_Ah, which overwrite top-level keys, remove and rebuild HW_CFG, the slot sections and
 * HW_USED_DEVICE, then write the file. Exceptions inside the family methods are caught and
 * returned as MyResult failures carrying a Message text with the ini path.
 */
namespace Obledex.PLC.Network.ProjectConverter.HWCONFIG
{
    using System;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Obledex.PLC.Common.Interface.ProjectConverter;
    using Obledex.PLC.Common.Utility;
    using Obledex.PLC.Common.Utility.Extension;
    using Obledex.PLC.Common.Utility.IO;
    using Obledex.PLC.DescriptionFile.Manager;
    using Obledex.PLC.Language;
    using Obledex.PLC.ProjectFile.V0003;

    /// <summary>
    /// Has only static members, and every call works on an Ini it is given or creates, so no state
    /// is shared between calls.
    /// </summary>
    public sealed class IspSoftIni
    {
        /// <summary>
        /// load ISPSoft project config ini with AH CPU
        /// </summary>
        /// <param name="ini">loaded ini of target path</param>
        /// <returns>load result with ispsoft project config info</returns>
        private static MyResult<IspSoftIniInfo> LoadIni_Ah(Ini ini)
        {
            // The object is filled step by step, and each read supplies its own default, so a
            // missing key gives that default rather than an error: no TARGET_PORT gives 502, no
            // LANG gives ENG, no TARGET_STATION gives 1.
            var ispIniInfo = new IspSoftIniInfo();
            // Any exception while reading, including during slot parsing, discards the partly
            // filled object and returns a failure naming the ini path.
            try
            {
                ispIniInfo.Language = ini.ReadString("PRJ_DATA", "LANG", "ENG");
                ispIniInfo.CPU = ini.ReadString("PRJ_DATA", "CPU", string.Empty);
                ispIniInfo.DeviceLabel = ini.ReadString("PRJ_DATA", "DEVICE_LABEL", string.Empty);
                ispIniInfo.DeviceType = ini.ReadInteger("PRJ_DATA", "DEVICE_TYPE", 1);
                ispIniInfo.SyncId = ini.ReadString("PRJ_DATA", "SYNCH_ID", "0");
                // Only the file name without directory or extension is kept, e.g. a PRI_PATH of
                // proj\line1.isp is stored as line1.
                ispIniInfo.PriPath = System.IO.Path.GetFileNameWithoutExtension(ini.ReadString("PRJ_DATA", "PRI_PATH", string.Empty));
                ispIniInfo.MonitorRadix = ini.ReadInteger("PRJ_DATA", "MONITOR_RADIX", 0);
                ispIniInfo.DriverId = ini.ReadInteger("COM_MAN", "DRIVER_ID", 0);
                ispIniInfo.DriverName = ini.ReadString("COM_MAN", "DRIVER_NAME", string.Empty);
                ispIniInfo.LocalIp = ini.ReadString("COM_MAN", "LOCAL_IP", string.Empty);
                ispIniInfo.TargetIp = ini.ReadString("COM_MAN", "TARGET_IP", "192.168.1.1");
                ispIniInfo.TargetPort = ini.ReadInteger("COM_MAN", "TARGET_PORT", 502);
                ispIniInfo.TargetStation = ini.ReadInteger("COM_MAN", "TARGET_STATION", 1);
                ispIniInfo.IsNnu = ini.ReadInteger("COM_MAN", "IS_NNU", 0);
                ispIniInfo.ComNumber = ini.ReadInteger("COM_MAN", "COM_NUM", 1);
                ispIniInfo.ConnectInterface = ini.ReadInteger("COM_MAN", "CON_INTERFACE", 0);
                ispIniInfo.FirstStationSyncId = ini.ReadString("COM_MAN", "FIRST_STATION", "0");
                ispIniInfo.EthCardName = ini.ReadString("COM_MAN", "ETH_CARD_NAME", string.Empty);
                ispIniInfo.EthCardMacAddress = ini.ReadString("COM_MAN", "ETH_CARD_MAC_ADDR", "0");

                // Sections are visited in the order GetAllSectionNames returns them, and slots are
                // appended to SlotInfoList in that same order.
                var sectionList = ini.GetAllSectionNames();
                foreach (string name in sectionList)
                {
                    // The anchored pattern accepts only SLOT followed by exactly two digits, so
                    // SLOT5 or SLOT100 are not treated as slots; the two digits are the rack and
                    // slot characters parsed below.
                    Match match = Regex.Match(name, @"^SLOT[0-9]{2}$");

                    if (match.Success)
                    {
                        // MODULE_ID is also kept as raw text because the branches below compare it
                        // with literal strings; that comparison is exact and case-sensitive, so
                        // 0x58c1 written in the file would not match 0x58C1.
                        string slotKey = ini.ReadString(name, "MODULE_ID", string.Empty);

                        // BID:SID:ModuleId:SynchId
                        var item = new HwSlotInfo();

                        // The regex guarantees digits at positions 4 and 5, so these parses cannot
                        // fail and each gives a value from 0 to 9.
                        ushort bid = ushort.Parse(name.Substring(4, 1));
                        ushort sid = ushort.Parse(name.Substring(5, 1));

                        // Section digits are remapped: SLOT00 becomes rack 1 slot 0; a rack digit
                        // of 1 shifts the slot up by one, so SLOT13 gives BID 1, SID 4; any other
                        // digits are used as they are, so SLOT25 gives BID 2, SID 5 and SLOT05
                        // gives BID 0, SID 5. The save methods apply the reverse mapping.
                        if (bid == 0 && sid == 0)
                        {
                            item.BID = 1;
                            item.SID = 0;
                        }
                        else if (bid == 1)
                        {
                            item.BID = 1;
                            item.SID = (ushort)(sid + 1);
                        }
                        else
                        {
                            item.BID = bid;
                            item.SID = sid;
                        }

                        // The numeric module ID is read separately from slotKey; the save methods
                        // write it back as 0x followed by uppercase hex.
                        item.ModuleId = ini.ReadInteger(name, "MODULE_ID", 0);
                        item.SynchId = ini.ReadInteger(name, "SYNCH_ID", 0);

                        // CPU
                        if (item.BID == 1 && item.SID == 0)
                        {
                            // Only SLOT00 reaches this branch, because a rack digit of 1 always
                            // yields an SID of at least 1.
                            item.StationAddress1 = ini.ReadString(name, "STATION_ADDR1", "0");
                            item.StationAddress2 = ini.ReadString(name, "STATION_ADDR2", "0");
                            item.Ip1 = ini.ReadString(name, "IP1", string.Empty);
                            item.Ip2 = ini.ReadString(name, "IP2", string.Empty);
                            item.Mask1 = ini.ReadString(name, "MASK1", string.Empty);
                            item.Mask2 = ini.ReadString(name, "MASK2", string.Empty);
                            item.Dhcp1 = ini.ReadString(name, "DHCP1", "0");
                            item.Dhcp2 = ini.ReadString(name, "DHCP2", "0");
                            item.Protocol1 = ini.ReadString(name, "PROTOCOL1", "0");
                            item.Protocol2 = ini.ReadString(name, "PROTOCOL2", "0");
                            item.DelayTimeToReplay1 = ini.ReadString(name, "DelayTimeToReply1", "0");
                            item.DelayTimeToReplay2 = ini.ReadString(name, "DelayTimeToReply2", "0");
                            item.RetryTimes1 = ini.ReadString(name, "RETRY_TIMES1", "0");
                            item.RetryTimes2 = ini.ReadString(name, "RETRY_TIMES2", "0");
                            item.Timeout1 = ini.ReadString(name, "TIMEOUT1", "0");
                            item.Timeout2 = ini.ReadString(name, "TIMEOUT2", "0");
                            item.AsFCopmStation = ini.ReadString(name, "AS_FCOPM_STATION", "0");
                            item.AsFCopmRate = ini.ReadString(name, "AS_FCOPM_RATE", "0");
                        }

                        // EN_CARD
                        else if (item.BID == 1 && slotKey.Equals("0x2000401"))
                        {
                            // Reached only for rack 1 non-CPU slots whose MODULE_ID text is
                            // exactly 0x2000401; this reads both channels' card, serial, network,
                            // firmware and extension address settings.
                            item.CardType1 = ini.ReadInteger(name, "CARD_TYPE1", 0);
                            item.CardType2 = ini.ReadInteger(name, "CARD_TYPE2", 0);
                            item.Protocol1 = ini.ReadString(name, "PROTOCOL1", "0");
                            item.Protocol2 = ini.ReadString(name, "PROTOCOL2", "0");
                            item.StationAddress1 = ini.ReadString(name, "STATION_ADDR1", "0");
                            item.StationAddress2 = ini.ReadString(name, "STATION_ADDR2", "0");
                            item.BaudRate1 = ini.ReadInteger(name, "BAUD_RATE1", 0);
                            item.BaudRate2 = ini.ReadInteger(name, "BAUD_RATE2", 0);
                            item.Format1 = ini.ReadInteger(name, "FORMAT1", 0);
                            item.Format2 = ini.ReadInteger(name, "FORMAT2", 0);
                            item.Ip1 = ini.ReadString(name, "IP1", string.Empty);
                            item.Ip2 = ini.ReadString(name, "IP2", string.Empty);
                            item.Mask1 = ini.ReadString(name, "MASK1", string.Empty);
                            item.Mask2 = ini.ReadString(name, "MASK2", string.Empty);
                            item.Dhcp1 = ini.ReadString(name, "DHCP1", "0");
                            item.Dhcp2 = ini.ReadString(name, "DHCP2", "0");
                            item.CurrentFwVersion = ini.ReadInteger(name, "CURRENT_FW_VERSION", 0);
                            item.LatestFwVersion = ini.ReadInteger(name, "LASTEST_FW_VERSION", 0);
                            item.ExtInputAddress1 = ini.ReadInteger(name, "EXT1_INPUT_ADDR", 0);
                            item.ExtOutputAddress1 = ini.ReadInteger(name, "EXT1_OUTPUT_ADDR", 0);
                            item.ExtInputAddress2 = ini.ReadInteger(name, "EXT2_INPUT_ADDR", 0);
                            item.ExtOutputAddress2 = ini.ReadInteger(name, "EXT2_OUTPUT_ADDR", 0);
                        }

                        else if (item.BID == 1 && slotKey.Equals("0x2000402"))
                        {
                            // Rack 1 module 0x2000402 records only its input and output address
                            // ranges.
                            item.InputAddr = ini.ReadInteger(name, "InputAddr", 0);
                            item.InputCount = ini.ReadInteger(name, "InputCount", 0);
                            item.OutputAddr = ini.ReadInteger(name, "OutputAddr", 0);
                            item.OutputCount = ini.ReadInteger(name, "OutputCount", 0);
                        }

                        else if (slotKey.Equals("0x58C1") || slotKey.Equals("0x5901"))
                        {
                            // Unlike the rack 1 checks above, this branch matches 0x58C1 or 0x5901
                            // in any rack; it is the one branch LoadIni_As does not have.
                            item.InputAddr = ini.ReadInteger(name, "InputAddr", 0);
                            item.InputCount = ini.ReadInteger(name, "InputCount", 0);
                            item.OutputAddr = ini.ReadInteger(name, "OutputAddr", 0);
                            item.OutputCount = ini.ReadInteger(name, "OutputCount", 0);
                        }

                        // Every matching section yields one entry, even when no branch matched;
                        // such entries carry only BID, SID, ModuleId and SynchId.
                        ispIniInfo.SlotInfoList.Add(item);
                    }
                }

                // HardwareDevice is assigned only when the section exists, so a file without
                // HW_USED_DEVICE leaves the object's own initial value in place.
                if (sectionList.Contains("HW_USED_DEVICE"))
                {
                    var hwUsedDevice = GetHwUsedDevice(ini);
                    if (hwUsedDevice != null)
                    {
                        ispIniInfo.HardwareDevice = hwUsedDevice;
                    }
                }
            }
            catch
            {
                return MyResult<IspSoftIniInfo>.Failure(string.Format(Message.FailedToLoadFile, ini.IniPath));
            }

            return MyResult<IspSoftIniInfo>.OK(ispIniInfo);
        }

        /// <summary>
        /// save ISPSoft project config ini with AH CPU
        /// </summary>
        /// <param name="hwIniInfo">ispsoft project config info</param>
        /// <param name="ini">loaded ini of target path</param>
        /// <returns>save result</returns>
        private static MyResult<bool> SaveIni_Ah(
            IspSoftIniInfo hwIniInfo,
            Ini ini)
        {
            try
            {
                // Runs only when PRJ_DATA has no CPU key yet; the unconditional writes that follow
                // store the same LANG and CPU values again, so the final values are the same in
                // both cases.
                if (!ini.HasKeyUnderSection("PRJ_DATA", "CPU"))
                {
                    ini.WriteString("PRJ_DATA", "CPU", hwIniInfo.CPU);
                    ini.WriteString("PRJ_DATA", "LANG", hwIniInfo.Language);
                }

                // Keys in PRJ_DATA and COM_MAN that are neither written nor removed here, such as
                // SYNCH_ID and PRI_PATH, stay as the Ini already holds them.
                ini.WriteString("PRJ_DATA", "LANG", hwIniInfo.Language);
                ini.WriteString("PRJ_DATA", "CPU", hwIniInfo.CPU);
                ini.WriteString("PRJ_DATA", "DEVICE_LABEL", hwIniInfo.DeviceLabel);
                ini.WriteInteger("PRJ_DATA", "MONITOR_RADIX", hwIniInfo.MonitorRadix);
                ini.WriteInteger("PRJ_DATA", "DEVICE_TYPE", hwIniInfo.DeviceType);
                ini.WriteInteger("COM_MAN", "DRIVER_ID", hwIniInfo.DriverId);
                ini.WriteString("COM_MAN", "DRIVER_NAME", hwIniInfo.DriverName);
                ini.WriteString("COM_MAN", "LOCAL_IP", hwIniInfo.LocalIp);
                ini.WriteString("COM_MAN", "TARGET_IP", hwIniInfo.TargetIp);
                ini.WriteInteger("COM_MAN", "TARGET_PORT", hwIniInfo.TargetPort);
                ini.WriteInteger("COM_MAN", "TARGET_STATION", hwIniInfo.TargetStation);
                // IS_NNU goes out as the decimal text of the integer that loading read with
                // ReadInteger.
                ini.WriteString("COM_MAN", "IS_NNU", hwIniInfo.IsNnu.ToString());
                ini.WriteInteger("COM_MAN", "COM_NUM", hwIniInfo.ComNumber);
                ini.WriteInteger("COM_MAN", "CON_INTERFACE", hwIniInfo.ConnectInterface);
                ini.WriteString("COM_MAN", "FIRST_STATION", hwIniInfo.FirstStationSyncId);
                ini.WriteString("COM_MAN", "ETH_CARD_NAME", hwIniInfo.EthCardName);
                ini.WriteString("COM_MAN", "ETH_CARD_MAC_ADDR", hwIniInfo.EthCardMacAddress);

                // Removing HW_CFG first drops every key in it other than the two written next.
                ini.RemoveSection("HW_CFG");
                ini.WriteString("HW_CFG", "RACK_ID1", hwIniInfo.RackId);
                ini.WriteString("HW_CFG", "IS_REDUNDANT_MODE", hwIniInfo.IsRedundantMode);

                // clean the slot sections
                ini.RemoveSections(s => Regex.IsMatch(s, @"SLOT\d+"));

                // The removal pattern above is not anchored, so it clears any section containing
                // SLOT followed by digits, which is wider than the two-digit pattern used on load;
                // slots absent from SlotInfoList therefore vanish from the file.
                foreach (var slot in hwIniInfo.SlotInfoList)
                {
                    // Builds the section name by reversing the load mapping: BID 1 SID 0 gives
                    // SLOT00, and BID 1 SID 4 gives SLOT1 followed by 3, i.e. SLOT13.
                    string section = "SLOT";
                    if (slot.BID == 1)
                    {
                        if (slot.SID == 0)
                        {
                            section += "00";
                        }
                        else if (slot.SID > 0)
                        {
                            section += "1" + (slot.SID - 1).ToString();
                        }
                    }
                    else
                    {
                        // Other racks concatenate the numbers unchanged, e.g. BID 2 SID 5 gives
                        // SLOT25 and BID 0 SID 5 gives SLOT05.
                        section += slot.BID.ToString() + slot.SID.ToString();
                    }

                    // ToString("X") gives uppercase hex without leading zeros, e.g. 22721 becomes
                    // 0x58C1; the moduleId comparisons below depend on that uppercase form.
                    string moduleId = "0x" + slot.ModuleId.ToString("X");
                    ini.WriteString(section, "MODULE_ID", moduleId);
                    ini.WriteInteger(section, "SYNCH_ID", slot.SynchId);

                    // CPU
                    if (slot.BID == 1 && slot.SID == 0)
                    {
                        // Null fields are skipped, so their keys are absent from the freshly
                        // rebuilt section; an empty string is still written.
                        WriteStringIfValueIsNotNull(ini, section, "STATION_ADDR1", slot.StationAddress1);
                        WriteStringIfValueIsNotNull(ini, section, "STATION_ADDR2", slot.StationAddress2);
                        WriteStringIfValueIsNotNull(ini, section, "IP1", slot.Ip1);
                        WriteStringIfValueIsNotNull(ini, section, "IP2", slot.Ip2);
                        WriteStringIfValueIsNotNull(ini, section, "MASK1", slot.Mask1);
                        WriteStringIfValueIsNotNull(ini, section, "MASK2", slot.Mask2);
                        WriteStringIfValueIsNotNull(ini, section, "DHCP1", slot.Dhcp1);
                        WriteStringIfValueIsNotNull(ini, section, "DHCP2", slot.Dhcp2);
                        WriteStringIfValueIsNotNull(ini, section, "RETRY_TIMES1", slot.RetryTimes1);
                        WriteStringIfValueIsNotNull(ini, section, "RETRY_TIMES2", slot.RetryTimes2);
                        WriteStringIfValueIsNotNull(ini, section, "TIMEOUT1", slot.Timeout1);
                        WriteStringIfValueIsNotNull(ini, section, "TIMEOUT2", slot.Timeout2);
                        WriteStringIfValueIsNotNull(ini, section, "PROTOCOL1", slot.Protocol1);
                        WriteStringIfValueIsNotNull(ini, section, "PROTOCOL2", slot.Protocol2);
                    }

                    else
                    {
                        // Every non-CPU slot gets DEVICE_LABEL from DeviceLabelModule before any
                        // module-specific keys.
                        WriteStringIfValueIsNotNull(ini, section, "DEVICE_LABEL", slot.DeviceLabelModule);

                        if (moduleId.Equals("0x5881"))
                        {
                            WriteStringIfValueIsNotNull(ini, section, "MODE", slot.MODE);
                            WriteStringIfValueIsNotNull(ini, section, "DHCP1", slot.Dhcp1);
                            WriteStringIfValueIsNotNull(ini, section, "IP1", slot.Ip1);
                            WriteStringIfValueIsNotNull(ini, section, "MASK1", slot.Mask1);
                            WriteStringIfValueIsNotNull(ini, section, "DHCP2", slot.Dhcp2);
                            WriteStringIfValueIsNotNull(ini, section, "IP2", slot.Ip2);
                            WriteStringIfValueIsNotNull(ini, section, "MASK2", slot.Mask2);
                            WriteStringIfValueIsNotNull(ini, section, "STATION_ADDR1", slot.StationAddress1);
                            WriteStringIfValueIsNotNull(ini, section, "STATION_ADDR2", slot.StationAddress2);
                            WriteStringIfValueIsNotNull(ini, section, "FWVER", slot.FwVersion.ToString());
                            // CurrentFwVersion and LatestFwVersion are integers, so their text is
                            // never null and these keys are always written.
                            WriteStringIfValueIsNotNull(ini, section, "CURRENT_FW_VERSION", slot.CurrentFwVersion.ToString());
                            WriteStringIfValueIsNotNull(ini, section, "LASTEST_FW_VERSION", slot.LatestFwVersion.ToString());
                        }
                        else if (moduleId.Equals("0x5841"))
                        {
                            WriteStringIfValueIsNotNull(ini, section, "STATION_ADDR1", slot.StationAddress1);
                            WriteStringIfValueIsNotNull(ini, section, "STATION_ADDR2", slot.StationAddress2);
                            WriteStringIfValueIsNotNull(ini, section, "PROTOCOL1", slot.Protocol1);
                            WriteStringIfValueIsNotNull(ini, section, "PROTOCOL2", slot.Protocol2);
                            WriteStringIfValueIsNotNull(ini, section, "IP1", slot.Ip1);
                            WriteStringIfValueIsNotNull(ini, section, "IP2", slot.Ip2);
                            WriteStringIfValueIsNotNull(ini, section, "MASK1", slot.Mask1);
                            WriteStringIfValueIsNotNull(ini, section, "MASK2", slot.Mask2);
                            WriteStringIfValueIsNotNull(ini, section, "DHCP1", slot.Dhcp1);
                            WriteStringIfValueIsNotNull(ini, section, "DHCP2", slot.Dhcp2);
                            WriteStringIfValueIsNotNull(ini, section, "CURRENT_FW_VERSION", slot.CurrentFwVersion.ToString());
                            WriteStringIfValueIsNotNull(ini, section, "LASTEST_FW_VERSION", slot.LatestFwVersion.ToString());
                        }
                        else if (moduleId.Equals("0x58C1") || moduleId.Equals("0x5901"))
                        {
                            // These addresses and counts are integers converted to text, so all
                            // four keys are always written.
                            WriteStringIfValueIsNotNull(ini, section, "InputAddr", slot.InputAddr.ToString());
                            WriteStringIfValueIsNotNull(ini, section, "InputCount", slot.InputCount.ToString());
                            WriteStringIfValueIsNotNull(ini, section, "OutputAddr", slot.OutputAddr.ToString());
                            WriteStringIfValueIsNotNull(ini, section, "OutputCount", slot.OutputCount.ToString());
                        }
                        else if (!moduleId.Equals("0x60C5") && !moduleId.Equals("0x60C4") && !moduleId.Equals("0x60C3"))
                        {
                            // Reached by every module ID not matched above except 0x60C5, 0x60C4
                            // and 0x60C3, which end up with only MODULE_ID, SYNCH_ID and
                            // DEVICE_LABEL.
                            WriteStringIfValueIsNotNull(ini, section, "PROTOCOL1", slot.Protocol1);
                            WriteStringIfValueIsNotNull(ini, section, "PROTOCOL2", slot.Protocol2);
                            WriteStringIfValueIsNotNull(ini, section, "CURRENT_FW_VERSION", slot.CurrentFwVersion.ToString());
                            WriteStringIfValueIsNotNull(ini, section, "LASTEST_FW_VERSION", slot.LatestFwVersion.ToString());
                        }
                    }
                }

                // The section is dropped before rewriting, so when HardwareDevice is null the file
                // ends up with no HW_USED_DEVICE section at all.
                ini.RemoveSection("HW_USED_DEVICE");
                if (hwIniInfo.HardwareDevice != null)
                {
                    // The rack 1 slot 0 entry is left out, and Count is the filtered total rather
                    // than HardwareDevice.Count, so Count equals the number of Item keys written;
                    // e.g. four items with one at rack 1 slot 0 give Count=3 and Item1 to Item3.
                    var usedDeviceList = hwIniInfo.HardwareDevice.ItemList.Where(x => x.RackNo != 1 || x.SlotNo != 0).ToList();
                    ini.WriteInteger("HW_USED_DEVICE", "Count", usedDeviceList.Count());

                    int index = 1;
                    foreach (var item in usedDeviceList)
                    {
                        // Items are renumbered from Item1 in list order, so after a dropped entry
                        // the numbering need not match the one that was loaded.
                        string key = "Item" + index.ToString();
                        ini.WriteString("HW_USED_DEVICE", key, item.Value);
                        index++;
                    }
                }

                // Writes the rebuilt Ini to disk; an exception here or in any earlier write
                // returns a failure naming the ini path.
                ini.SaveToFile();
            }
            catch
            {
                return MyResult<bool>.Failure(string.Format(Message.FailedToSaveFile, ini.IniPath));
            }

            return MyResult<bool>.OK(true);
        }

        /// <summary>
        /// load ISPSoft project config ini according to the device type of its CPU
        /// </summary>
        /// <param name="path">target path of ISPSoft ini file</param>
        /// <returns>return the loading result of target path</returns>
        public static MyResult<IspSoftIniInfo> Load(string path)
        {
            // Load fails early without reading anything when the path does not exist, and returns
            // FileFail when the Ini reports the file as not loaded.
            if (!System.IO.File.Exists(path))
            {
                return MyResult<IspSoftIniInfo>.Failure(string.Format(Message.FilePathDoesNotExist, path));
            }

            var load_ini = new Ini(path);
            if (!load_ini.IsFileLoaded)
            {
                return MyResult<IspSoftIniInfo>.Failure(Message.FileFail);
            }

            // The family is chosen from the CPU key text only; any CPU text that GetDeviceType
            // maps to neither AS nor AH returns WrongCpuValue.
            var cpu_type = DiaReader.GetDeviceType(load_ini.ReadString("PRJ_DATA", "CPU", string.Empty));

            switch (cpu_type)
            {
                case DeviceType.AS:
                    return LoadIni_As(load_ini);
                case DeviceType.AH:
                    return LoadIni_Ah(load_ini);
                default:
                    return MyResult<IspSoftIniInfo>.Failure(Message.WrongCpuValue);
            }
        }

        /// <summary>
        /// save ISPSoft project config ini according to the device type of its CPU
        /// </summary>
        /// <param name="ispIniInfo">ISPSoftIniInfo</param>
        /// <param name="path">target path of ISPSoft ini file</param>
        /// <returns>save result according path and result</returns>
        public static MyResult<bool> Save(IspSoftIniInfo ispIniInfo, string path)
        {
            // create the folder if not exist
            try
            {
                // The target directory is created when absent; a failure here returns
                // FailedToCreateFile before any Ini is opened.
                var dirname = System.IO.Path.GetDirectoryName(path);
                if (!System.IO.Directory.Exists(dirname))
                {
                    dirname.CreateAndSetEveryone();
                }
            }
            catch
            {
                return MyResult<bool>.Failure(string.Format(Message.FailedToCreateFile, path));
            }

            // The Ini is bound to the target path, so keys the family method neither writes nor
            // removes keep whatever this Ini holds for that path.
            var target_ini = new Ini(path);

            // The family comes from ispIniInfo.CPU rather than from the file on disk; CPU must not
            // be null, since this call sits outside any try block.
            var cpu_type = DiaReader.GetDeviceType(ispIniInfo.CPU.ToString());

            // Stays null only on the default branch, which returns before it is read.
            MyResult<bool> saveResult = null;

            switch (cpu_type)
            {
                case DeviceType.AS:
                    saveResult = SaveIni_As(ispIniInfo, target_ini);
                    break;
                case DeviceType.AH:
                    saveResult = SaveIni_Ah(ispIniInfo, target_ini);
                    break;
                default:
                    // An unsupported family returns before anything is written.
                    return MyResult<bool>.Failure(Message.WrongCpuValue);
            }

            // A failed family-specific save leaves the file as it was, not the partly rebuilt Ini.
            if (saveResult.Result)
            {
                target_ini.SaveToFile();
            }
            // The family method's result is returned as is, failure messages included.
            return saveResult;
        }

        /// <summary>
        /// load HW_USED_DEVICE section and items
        /// </summary>
        /// <param name="ini">ini file instance</param>
        /// <returns>a HardwareDevice instance</returns>
        private static HardwareDevice GetHwUsedDevice(Ini ini)
        {
            // Count defaults to 0 when absent, and the loop runs from 1 to Count, so a zero or
            // negative Count reads no items; Count=3 reads Item1, Item2 and Item3.
            var hwUsedDevice = new HardwareDevice
            {
                Count = ini.ReadInteger("HW_USED_DEVICE", "Count", 0)
            };

            for (int index = 1; index <= hwUsedDevice.Count; index++)
            {
                string key = "Item" + index.ToString();

                var item = new HardwareDeviceItem()
                {
                    Value = ini.ReadString("HW_USED_DEVICE", key, string.Empty),
                };

                // A missing ItemN key still adds an entry, with an empty Value, so one entry is
                // added per index.
                hwUsedDevice.ItemList.Add(item);
            }

            return hwUsedDevice;
        }

        /// <summary>
        /// load ISPSoft project config ini with AS CPU
        /// </summary>
        /// <param name="ini">loaded ini of target path</param>
        /// <returns>load result with ispsoft project config info</returns>
        private static MyResult<IspSoftIniInfo> LoadIni_As(Ini ini)
        {
            var ispIniInfo = new IspSoftIniInfo();
            try
            {
                // Reads the same PRJ_DATA and COM_MAN keys, with the same defaults, as LoadIni_Ah.
                ispIniInfo.Language = ini.ReadString("PRJ_DATA", "LANG", "ENG");
                ispIniInfo.CPU = ini.ReadString("PRJ_DATA", "CPU", string.Empty);
                ispIniInfo.DeviceLabel = ini.ReadString("PRJ_DATA", "DEVICE_LABEL", string.Empty);
                ispIniInfo.DeviceType = ini.ReadInteger("PRJ_DATA", "DEVICE_TYPE", 1);
                ispIniInfo.SyncId = ini.ReadString("PRJ_DATA", "SYNCH_ID", "0");
                ispIniInfo.PriPath = System.IO.Path.GetFileNameWithoutExtension(ini.ReadString("PRJ_DATA", "PRI_PATH", string.Empty));
                ispIniInfo.MonitorRadix = ini.ReadInteger("PRJ_DATA", "MONITOR_RADIX", 0);
                ispIniInfo.DriverId = ini.ReadInteger("COM_MAN", "DRIVER_ID", 0);
                ispIniInfo.DriverName = ini.ReadString("COM_MAN", "DRIVER_NAME", string.Empty);
                ispIniInfo.LocalIp = ini.ReadString("COM_MAN", "LOCAL_IP", string.Empty);
                ispIniInfo.TargetIp = ini.ReadString("COM_MAN", "TARGET_IP", "192.168.1.1");
                ispIniInfo.TargetPort = ini.ReadInteger("COM_MAN", "TARGET_PORT", 502);
                ispIniInfo.TargetStation = ini.ReadInteger("COM_MAN", "TARGET_STATION", 1);
                ispIniInfo.IsNnu = ini.ReadInteger("COM_MAN", "IS_NNU", 0);
                ispIniInfo.ComNumber = ini.ReadInteger("COM_MAN", "COM_NUM", 1);
                ispIniInfo.ConnectInterface = ini.ReadInteger("COM_MAN", "CON_INTERFACE", 0);
                ispIniInfo.FirstStationSyncId = ini.ReadString("COM_MAN", "FIRST_STATION", "0");
                ispIniInfo.EthCardName = ini.ReadString("COM_MAN", "ETH_CARD_NAME", string.Empty);
                ispIniInfo.EthCardMacAddress = ini.ReadString("COM_MAN", "ETH_CARD_MAC_ADDR", "0");

                var sectionList = ini.GetAllSectionNames();
                foreach (string name in sectionList)
                {
                    // Slot parsing follows LoadIni_Ah, including the rack digit remapping, except
                    // that modules 0x58C1 and 0x5901 get no extra reads here.
                    Match match = Regex.Match(name, @"^SLOT[0-9]{2}$");

                    if (match.Success)
                    {
                        string slotKey = ini.ReadString(name, "MODULE_ID", string.Empty);

                        // BID:SID:ModuleId:SynchId
                        var item = new HwSlotInfo();

                        ushort bid = ushort.Parse(name.Substring(4, 1));
                        ushort sid = ushort.Parse(name.Substring(5, 1));

                        if (bid == 0 && sid == 0)
                        {
                            item.BID = 1;
                            item.SID = 0;
                        }
                        else if (bid == 1)
                        {
                            item.BID = 1;
                            item.SID = (ushort)(sid + 1);
                        }
                        else
                        {
                            item.BID = bid;
                            item.SID = sid;
                        }

                        item.ModuleId = ini.ReadInteger(name, "MODULE_ID", 0);
                        item.SynchId = ini.ReadInteger(name, "SYNCH_ID", 0);

                        // CPU
                        if (item.BID == 1 && item.SID == 0)
                        {
                            item.StationAddress1 = ini.ReadString(name, "STATION_ADDR1", "0");
                            item.StationAddress2 = ini.ReadString(name, "STATION_ADDR2", "0");
                            item.Ip1 = ini.ReadString(name, "IP1", string.Empty);
                            item.Ip2 = ini.ReadString(name, "IP2", string.Empty);
                            item.Mask1 = ini.ReadString(name, "MASK1", string.Empty);
                            item.Mask2 = ini.ReadString(name, "MASK2", string.Empty);
                            item.Dhcp1 = ini.ReadString(name, "DHCP1", "0");
                            item.Dhcp2 = ini.ReadString(name, "DHCP2", "0");
                            item.Protocol1 = ini.ReadString(name, "PROTOCOL1", "0");
                            item.Protocol2 = ini.ReadString(name, "PROTOCOL2", "0");
                            item.DelayTimeToReplay1 = ini.ReadString(name, "DelayTimeToReply1", "0");
                            item.DelayTimeToReplay2 = ini.ReadString(name, "DelayTimeToReply2", "0");
                            item.RetryTimes1 = ini.ReadString(name, "RETRY_TIMES1", "0");
                            item.RetryTimes2 = ini.ReadString(name, "RETRY_TIMES2", "0");
                            item.Timeout1 = ini.ReadString(name, "TIMEOUT1", "0");
                            item.Timeout2 = ini.ReadString(name, "TIMEOUT2", "0");
                            item.AsFCopmStation = ini.ReadString(name, "AS_FCOPM_STATION", "0");
                            item.AsFCopmRate = ini.ReadString(name, "AS_FCOPM_RATE", "0");
                        }

                        // EN_CARD
                        else if (item.BID == 1 && slotKey.Equals("0x2000401"))
                        {
                            // Only rack 1 slots whose MODULE_ID text is exactly 0x2000401 read
                            // these; the extension addresses are read unconditionally, while
                            // SaveIni_As writes them only when IsSupportFunctionCard is set.
                            item.CardType1 = ini.ReadInteger(name, "CARD_TYPE1", 0);
                            item.CardType2 = ini.ReadInteger(name, "CARD_TYPE2", 0);
                            item.Protocol1 = ini.ReadString(name, "PROTOCOL1", "0");
                            item.Protocol2 = ini.ReadString(name, "PROTOCOL2", "0");
                            item.StationAddress1 = ini.ReadString(name, "STATION_ADDR1", "0");
                            item.StationAddress2 = ini.ReadString(name, "STATION_ADDR2", "0");
                            item.BaudRate1 = ini.ReadInteger(name, "BAUD_RATE1", 0);
                            item.BaudRate2 = ini.ReadInteger(name, "BAUD_RATE2", 0);
                            item.Format1 = ini.ReadInteger(name, "FORMAT1", 0);
                            item.Format2 = ini.ReadInteger(name, "FORMAT2", 0);
                            item.Ip1 = ini.ReadString(name, "IP1", string.Empty);
                            item.Ip2 = ini.ReadString(name, "IP2", string.Empty);
                            item.Mask1 = ini.ReadString(name, "MASK1", string.Empty);
                            item.Mask2 = ini.ReadString(name, "MASK2", string.Empty);
                            item.Dhcp1 = ini.ReadString(name, "DHCP1", "0");
                            item.Dhcp2 = ini.ReadString(name, "DHCP2", "0");
                            item.CurrentFwVersion = ini.ReadInteger(name, "CURRENT_FW_VERSION", 0);
                            item.LatestFwVersion = ini.ReadInteger(name, "LASTEST_FW_VERSION", 0);
                            item.ExtInputAddress1 = ini.ReadInteger(name, "EXT1_INPUT_ADDR", 0);
                            item.ExtOutputAddress1 = ini.ReadInteger(name, "EXT1_OUTPUT_ADDR", 0);
                            item.ExtInputAddress2 = ini.ReadInteger(name, "EXT2_INPUT_ADDR", 0);
                            item.ExtOutputAddress2 = ini.ReadInteger(name, "EXT2_OUTPUT_ADDR", 0);
                        }

                        else if (item.BID == 1 && slotKey.Equals("0x2000402"))
                        {
                            item.InputAddr = ini.ReadInteger(name, "InputAddr", 0);
                            item.InputCount = ini.ReadInteger(name, "InputCount", 0);
                            item.OutputAddr = ini.ReadInteger(name, "OutputAddr", 0);
                            item.OutputCount = ini.ReadInteger(name, "OutputCount", 0);
                        }

                        // Modules that match no branch still get an entry holding only the four
                        // common values.
                        ispIniInfo.SlotInfoList.Add(item);
                    }
                }

                if (sectionList.Contains("HW_USED_DEVICE"))
                {
                    var hwUsedDevice = GetHwUsedDevice(ini);
                    if (hwUsedDevice != null)
                    {
                        ispIniInfo.HardwareDevice = hwUsedDevice;
                    }
                }
            }
            catch
            {
                // Any exception during reading discards the partly filled object and returns a
                // failure naming the ini path.
                return MyResult<IspSoftIniInfo>.Failure(string.Format(Message.FailedToLoadFile, ini.IniPath));
            }

            return MyResult<IspSoftIniInfo>.OK(ispIniInfo);
        }

        /// <summary>
        /// save ISPSoft project config ini with AS CPU
        /// </summary>
        /// <param name="hwIniInfo">ispsoft project config info</param>
        /// <param name="ini">loaded ini of target path</param>
        /// <returns>save result</returns>
        private static MyResult<bool> SaveIni_As(
            IspSoftIniInfo hwIniInfo,
            Ini ini)
        {
            try
            {
                // Unlike SaveIni_Ah, this writes neither IS_NNU nor FIRST_STATION, so those keys
                // keep what the Ini already holds.
                ini.WriteString("PRJ_DATA", "LANG", hwIniInfo.Language);
                ini.WriteString("PRJ_DATA", "CPU", hwIniInfo.CPU);
                ini.WriteString("PRJ_DATA", "DEVICE_LABEL", hwIniInfo.DeviceLabel);
                ini.WriteInteger("PRJ_DATA", "MONITOR_RADIX", hwIniInfo.MonitorRadix);
                ini.WriteInteger("PRJ_DATA", "DEVICE_TYPE", hwIniInfo.DeviceType);
                ini.WriteInteger("COM_MAN", "DRIVER_ID", hwIniInfo.DriverId);
                ini.WriteString("COM_MAN", "DRIVER_NAME", hwIniInfo.DriverName);
                ini.WriteString("COM_MAN", "LOCAL_IP", hwIniInfo.LocalIp);
                ini.WriteString("COM_MAN", "TARGET_IP", hwIniInfo.TargetIp);
                ini.WriteInteger("COM_MAN", "TARGET_PORT", hwIniInfo.TargetPort);
                ini.WriteInteger("COM_MAN", "TARGET_STATION", hwIniInfo.TargetStation);
                ini.WriteInteger("COM_MAN", "COM_NUM", hwIniInfo.ComNumber);
                ini.WriteInteger("COM_MAN", "CON_INTERFACE", hwIniInfo.ConnectInterface);
                ini.WriteString("COM_MAN", "ETH_CARD_NAME", hwIniInfo.EthCardName);
                ini.WriteString("COM_MAN", "ETH_CARD_MAC_ADDR", hwIniInfo.EthCardMacAddress);

                // HW_CFG is cleared and then rewritten only when EipRtuStartAddressX is non-blank;
                // with a blank value the file ends up with no HW_CFG section, RACK_ID1 included.
                ini.RemoveSection("HW_CFG");
                if (!string.IsNullOrWhiteSpace(hwIniInfo.EipRtuStartAddressX))
                {
                    ini.WriteString("HW_CFG", "RACK_ID1", hwIniInfo.RackId);
                    ini.WriteString("HW_CFG", "AS_EIP_RTU_START_ADDRESS_X", hwIniInfo.EipRtuStartAddressX);
                    ini.WriteString("HW_CFG", "AS_EIP_RTU_START_ADDRESS_Y", hwIniInfo.EipRtuStartAddressY);
                    ini.WriteString("HW_CFG", "AS_EIP_RTU_START_ADDRESS_D", hwIniInfo.EipRtuStartAddressD);
                }

                // clean the slot sections
                ini.RemoveSections(s => Regex.IsMatch(s, @"SLOT\d+"));

                // Section names and the uppercase hex MODULE_ID text follow the same scheme as
                // SaveIni_Ah.
                foreach (var slot in hwIniInfo.SlotInfoList)
                {
                    string section = "SLOT";
                    if (slot.BID == 1)
                    {
                        if (slot.SID == 0)
                        {
                            section += "00";
                        }
                        else if (slot.SID > 0)
                        {
                            section += "1" + (slot.SID - 1).ToString();
                        }
                    }
                    else
                    {
                        // Racks other than 1 concatenate the numbers unchanged, e.g. BID 0 SID 5
                        // gives SLOT05.
                        section += slot.BID.ToString() + slot.SID.ToString();
                    }

                    string moduleId = "0x" + slot.ModuleId.ToString("X");
                    ini.WriteString(section, "MODULE_ID", moduleId);
                    ini.WriteInteger(section, "SYNCH_ID", slot.SynchId);

                    // CPU
                    if (slot.BID == 1 && slot.SID == 0)
                    {
                        // The AS CPU slot writes the delay, AS_FCOPM, CANopen and Motion keys in
                        // addition to the keys SaveIni_Ah writes; null fields are still skipped.
                        WriteStringIfValueIsNotNull(ini, section, "STATION_ADDR1", slot.StationAddress1);
                        WriteStringIfValueIsNotNull(ini, section, "STATION_ADDR2", slot.StationAddress2);
                        WriteStringIfValueIsNotNull(ini, section, "IP1", slot.Ip1);
                        WriteStringIfValueIsNotNull(ini, section, "IP2", slot.Ip2);
                        WriteStringIfValueIsNotNull(ini, section, "MASK1", slot.Mask1);
                        WriteStringIfValueIsNotNull(ini, section, "MASK2", slot.Mask2);
                        WriteStringIfValueIsNotNull(ini, section, "DHCP1", slot.Dhcp1);
                        WriteStringIfValueIsNotNull(ini, section, "DHCP2", slot.Dhcp2);
                        WriteStringIfValueIsNotNull(ini, section, "PROTOCOL1", slot.Protocol1);
                        WriteStringIfValueIsNotNull(ini, section, "PROTOCOL2", slot.Protocol2);
                        WriteStringIfValueIsNotNull(ini, section, "RETRY_TIMES1", slot.RetryTimes1);
                        WriteStringIfValueIsNotNull(ini, section, "RETRY_TIMES2", slot.RetryTimes2);
                        WriteStringIfValueIsNotNull(ini, section, "DelayTimeToReply1", slot.DelayTimeToReplay1);
                        WriteStringIfValueIsNotNull(ini, section, "DelayTimeToReply2", slot.DelayTimeToReplay2);
                        WriteStringIfValueIsNotNull(ini, section, "TIMEOUT1", slot.Timeout1);
                        WriteStringIfValueIsNotNull(ini, section, "TIMEOUT2", slot.Timeout2);
                        WriteStringIfValueIsNotNull(ini, section, "AS_FCOPM_STATION", slot.AsFCopmStation);
                        WriteStringIfValueIsNotNull(ini, section, "AS_FCOPM_RATE", slot.AsFCopmRate);
                        WriteStringIfValueIsNotNull(ini, section, "CANopen_Baud_Rate", slot.CanopenBaudRate);
                        WriteStringIfValueIsNotNull(ini, section, "Motion_Baud_Rate", slot.MotionBaudRate);
                        WriteStringIfValueIsNotNull(ini, section, "CANOpen_Station", slot.CanopenStation);
                    }

                    // EN_CARD
                    else if (slot.BID == 1 && moduleId.Equals("0x2000401"))
                    {
                        // These EN_CARD keys are written directly rather than through the
                        // null-skipping helper, so none of them is skipped for a null value.
                        ini.WriteInteger(section, "CARD_TYPE1", slot.CardType1);
                        ini.WriteString(section, "PROTOCOL1", slot.Protocol1);
                        ini.WriteString(section, "STATION_ADDR1", slot.StationAddress1);
                        ini.WriteInteger(section, "BAUD_RATE1", slot.BaudRate1);
                        ini.WriteInteger(section, "FORMAT1", slot.Format1);
                        ini.WriteInteger(section, "CARD_TYPE2", slot.CardType2);
                        ini.WriteString(section, "PROTOCOL2", slot.Protocol2);
                        ini.WriteString(section, "STATION_ADDR2", slot.StationAddress2);
                        ini.WriteInteger(section, "BAUD_RATE2", slot.BaudRate2);
                        ini.WriteInteger(section, "FORMAT2", slot.Format2);
                        ini.WriteString(section, "DHCP1", slot.Dhcp1);
                        ini.WriteString(section, "IP1", slot.Ip1);
                        ini.WriteString(section, "MASK1", slot.Mask1);
                        ini.WriteString(section, "DHCP2", slot.Dhcp2);
                        ini.WriteString(section, "IP2", slot.Ip2);
                        ini.WriteString(section, "MASK2", slot.Mask2);
                        ini.WriteInteger(section, "CURRENT_FW_VERSION", slot.CurrentFwVersion);
                        ini.WriteInteger(section, "LASTEST_FW_VERSION", slot.LatestFwVersion);

                        // Extension addresses are written only for cards flagged
                        // IsSupportFunctionCard; otherwise those keys are absent from the rebuilt
                        // section.
                        if (slot.IsSupportFunctionCard)
                        {
                            ini.WriteInteger(section, "EXT1_INPUT_ADDR", slot.ExtInputAddress1);
                            ini.WriteInteger(section, "EXT1_OUTPUT_ADDR", slot.ExtOutputAddress1);
                            ini.WriteInteger(section, "EXT2_INPUT_ADDR", slot.ExtInputAddress2);
                            ini.WriteInteger(section, "EXT2_OUTPUT_ADDR", slot.ExtOutputAddress2);
                        }
                    }

                    else if (slot.BID == 1 && moduleId.Equals("0x2000402"))
                    {
                        // Any other non-CPU module gets no keys beyond MODULE_ID and SYNCH_ID.
                        ini.WriteInteger(section, "InputAddr", slot.InputAddr);
                        ini.WriteInteger(section, "InputCount", slot.InputCount);
                        ini.WriteInteger(section, "OutputAddr", slot.OutputAddr);
                        ini.WriteInteger(section, "OutputCount", slot.OutputCount);
                    }
                }

                // Unlike SaveIni_Ah, no entry is filtered out and the stored Count is written as
                // is.
                ini.RemoveSection("HW_USED_DEVICE");
                if (hwIniInfo.HardwareDevice != null)
                {
                    ini.WriteInteger("HW_USED_DEVICE", "Count", hwIniInfo.HardwareDevice.Count);
                    // ItemList must hold at least Count entries; a shorter list throws, and the
                    // catch turns that into a failure before SaveToFile is reached.
                    for (int index = 1; index <= hwIniInfo.HardwareDevice.Count; index++)
                    {
                        string key = "Item" + index.ToString();
                        ini.WriteString("HW_USED_DEVICE", key, hwIniInfo.HardwareDevice.ItemList[index - 1].Value);
                    }
                }

                // Writes the rebuilt Ini to disk; an exception here or in any earlier write
                // returns a failure naming the ini path.
                ini.SaveToFile();
            }
            catch
            {
                return MyResult<bool>.Failure(string.Format(Message.FailedToSaveFile, ini.IniPath));
            }

            return MyResult<bool>.OK(true);
        }

        /// <summary>
        /// Skips only null; an empty string is written as an empty value, so unset slot fields
        /// leave no key in the freshly rebuilt slot section.
        /// </summary>
        private static void WriteStringIfValueIsNotNull(Ini ini, string section, string key, string value)
        {
            if (value == null)
            {
                return;
            }

            ini.WriteString(section, key, value);
        }
    }
}
