/*
 * Holds the helper logic behind the AS node's hardware tree: it creates and admits modules, walks
 * racks, and turns the tree into the slot, rack and data-exchange records that are sent out. A new
 * module is built by CreateModuleInfo and then admitted by CanAppendModule. CanAppendModule chains
 * the rack's own limits, the node-wide counts from CheckAllModuleCount and the optional
 * device-range rule, and stops at the first failure. For output, CreateRackInfoList walks each
 * rack's modules through GetModuleBaseListByDirection and builds one slot record per module with
 * CreateAsSeriesSlotInfo. That in turn calls CreateAsParameterInfoList for the main module and
 * CreateDataExchangeList. GetHwExInfo and CreateRemoteModuleAmount flatten the main module's
 * exchange ports and the per-rack module counts the same way.
 */
using Obledex.PLC.Common;
using Obledex.PLC.Common.Communication;
using Obledex.PLC.Common.Communication.Protocol.AS;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.ProjectConverter;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Protocol;
using Obledex.PLC.Define.Protocol.HWCONFIG.Ddf;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.Language;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.ProjectFile.V0003;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Obledex.PLC.Network.Structure
{
    internal partial class NodeInfo_AS : NodeInfoBase
    {
        /// <summary>
        /// 檢查當前系統的模組個數是否在配置限制內.
        /// </summary>
        /// <param name="moduleType"></param>
        /// <returns></returns>
        private MyResult CheckAllModuleCount(DetailModuleType moduleType)
        {
            // The CPU module is admitted without any count check, so it never counts against the
            // node-wide or per-type limits.
            if (moduleType == DetailModuleType.CpuModule)
            {
                return MyResult.OK();
            }

            // The total leaves out CPU modules, main modules and group masters, so only ordinary
            // modules count toward the configured maximum.
            int CurrentModuleCount = RackInfoList.Sum(x => x.GetModuleInfoList().Where(y => y.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.CpuModule && y.IsMainModule == false && y.IsGroupMaster == false).Count());
            int MaxSupportModuleCount = GetMainModuleBase().FieldBus.HardwareConfiguration.GetMaxSupportModuleCount();

            // The check runs before the module is added, so reaching the limit already refuses the
            // next one. With a maximum of 8 and 8 modules present, a ninth gets the failure
            // message with 8 filled in.
            if (CurrentModuleCount >= MaxSupportModuleCount)
            {
                return MyResult.Failure(string.Format(Language.Message.TheTotalNumberOfModulesIsOutOfLimit, MaxSupportModuleCount));
            }

            // After the total passes, only analog, pulse-collector and network modules have a
            // second, per-type limit.
            switch (moduleType)
            {
                case DetailModuleType.AnalogModule:

                    // Unlike the total, this count includes every analog module, main or group
                    // master alike, and the same >= rule applies against MAX_AIO_MODULE_COUNT.
                    if (RackInfoList.Sum(x => x.GetModuleInfoList().Where(y => y.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.AnalogModule).Count()) >= this.MAX_AIO_MODULE_COUNT)
                    {
                        return MyResult.Failure(string.Format(Message.TheNumberOfAnalogModuleIsOutOfLimit, MAX_AIO_MODULE_COUNT));
                    }

                    break;

                case DetailModuleType.PulseCollectorModule:

                    if (RackInfoList.Sum(x => x.GetModuleInfoList().Where(y => y.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.PulseCollectorModule).Count()) >= this.MAX_PIO_MODULE_COUNT)
                    {
                        return MyResult.Failure(string.Format(Message.TheNumberOfPulseModuleIsOutOfLimit, MAX_PIO_MODULE_COUNT));
                    }

                    break;

                case DetailModuleType.NetworkModule:

                    // Network modules that are group masters, as flagged on their module base, are
                    // left out of this per-type count.
                    if (RackInfoList.Sum(x => x.GetModuleInfoList().Where(y => y.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.NetworkModule && y.Modulebase.IsGroupMaster == false).Count()) >= this.MAX_NIO_MODULE_COUNT)
                    {
                        return MyResult.Failure(string.Format(Message.TheNumberOfNetworkModuleIsOutOfLimit, MAX_NIO_MODULE_COUNT));
                    }

                    break;

                // Types without a per-type limit are accepted once the total check above has
                // passed.
                default:
                    return MyResult.OK();
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Builds a ModuleInfo for a device id. A non-main module whose id has no DDF is swapped to
        /// a fallback device id, and a warning is logged, so that an unknown device still yields a
        /// usable module.
        /// </summary>
        private ModuleInfo CreateModuleInfo(int deviceId, bool isMainModule, bool isGroupMaster, bool isMasterNode, string deviceName = "")
        {
            // Every created module is wired to the node here. Slot changes in its hardware
            // configuration trigger Compile, and a main module also reports group-count changes to
            // ChangeGroupCountEvent under this node's UniqueName. Modules without a hardware
            // configuration get no subscriptions.
            ModuleInfo CreateNewInfo(int localDeviceId)
            {
                ModuleInfo result = new ModuleInfo(localDeviceId, isMasterNode, isMainModule, isGroupMaster, HostDevice);

                if (result.Modulebase.FieldBus.HardwareConfiguration != null)
                {
                    result.Modulebase.FieldBus.HardwareConfiguration.NotifyEvent.SubscribeSlotChangedNotify(this, x => this.Compile(x));

                    if (isMainModule)
                    {
                        result.Modulebase.FieldBus.HardwareConfiguration.NotifyEvent.ChangeGroupCountEventNotify.Subscribe(this.UniqueName, ChangeGroupCountEvent);
                    }
                }

                return result;
            }

            // The DDF lookup and fallback apply only to non-main modules. A main module is always
            // built from the id it was given.
            if (isMainModule != true)
            {
                if (DiaReader.HasDdf(deviceId) == false)
                {
                    // The fallback is only taken when the main module has a hardware
                    // configuration. Otherwise the unknown id is passed through to CreateNewInfo
                    // unchanged.
                    if (GetMainModuleBase().FieldBus.HardwareConfiguration != null)
                    {
                        // The warning names the device when a name was passed, and falls back to a
                        // generic unknown-type message for a blank or whitespace name.
                        if (string.IsNullOrWhiteSpace(deviceName))
                        {
                            Log.Write(Level.Warn, string.Format(Message.UnknowDeviceType));
                        }
                        else
                        {
                            Log.Write(Level.Warn, String.Format(Message.NotSupportDevice, deviceName));
                        }

                        deviceId = (int)DiaReader.GetDeviceIdByMachineCode("0000", "AS");

                        return CreateNewInfo(deviceId);
                    }
                }
            }

            return CreateNewInfo(deviceId);
        }

        /// <summary>
        /// Returns the first failing result among four checks, in this order: the rack must exist,
        /// the rack's limits and install restrictions, the node-wide counts, then the device-range
        /// rule. Only when all pass does it return OK.
        /// </summary>
        private MyResult CanAppendModule(Guid rackId, ModuleInfo moduleInfo, AppendDirection direction)
        {
            IInstallRestrictions installRestrictions = moduleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.InstallRestrictions;
            DetailModuleType DetailModuleType = moduleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdFuncName;

            var rack = this.GetRackInfoByRackId(rackId);
            if (rack == null)
            {
                // An unknown rack id fails with no message, unlike the other checks, which return
                // their own result objects.
                return new MyResult() { Result = false };
            }

            var resultValue = rack.CanAppendModuleByRackLimitAndInstallRestriction(direction, moduleInfo.Modulebase);
            if (resultValue.Result == false)
            {
                return resultValue;
            }

            resultValue = CheckAllModuleCount(DetailModuleType);
            if (resultValue.Result == false)
            {
                return resultValue;
            }

            // The device-range rule is optional. When _DeviceRangeRule is null, resultValue
            // becomes null, and that counts as a pass.
            resultValue = this._DeviceRangeRule?.CheckIfCreateModule(rackId, moduleInfo.Modulebase);
            if (resultValue != null && resultValue.Result == false)
            {
                return resultValue;
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Flattens a module's data exchanges into an HwExInfo. There is one port per exchange that
        /// appears in the exchange menu, and each port holds one block per configured exchange
        /// entry, padded up to the menu's connection count.
        /// </summary>
        private HwExInfo GetHwExInfo(DeviceType localDeviceType, ModuleBase moduleBase)
        {
            var result = new HwExInfo();
            string prodCode = moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode;
            // Takes the last seven characters of the product code as hex and stores their value as
            // a decimal string. A code ending in 0000010 gives "16". Codes shorter than seven
            // characters make Substring throw ArgumentOutOfRangeException.
            result.MasterDeviceType = prodCode.Substring(prodCode.Length - 7, 7).ConvertHexStringToInt32().ToString();

            result.DeviceType = moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries;

            // Exchanges are processed in ascending Id order, so ports are added to PortList in
            // that order.
            foreach (var ddfDataExchange in moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.DdfDataExchangeList.OrderBy(x => x.Id))
            {
                // Exchanges with no matching menu entry produce no port at all.
                if (moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().FirstOrDefault(x => x.Id == Convert.ToByte(ddfDataExchange.Id)) == null)
                {
                    continue;
                }

                // The port Index is one-based: exchange Id 0 becomes Index 1. The protocol type
                // comes from the matching menu entry.
                var portInfo = new HwExPortInfo()
                {
                    Index = (ushort)(ddfDataExchange.Id + 1),
                    ProtocolType = moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().FirstOrDefault(x => x.Id == Convert.ToByte(ddfDataExchange.Id)).DataExchange.ProtocolType,
                    Mode = ddfDataExchange.DataExchangeMode,
                    IsAutoScan = ddfDataExchange.AutoScanFirstTime,
                };

                foreach (var ddfDataExchangeInfo in ddfDataExchange.DdfDataExchangeInfoList)
                {
                    var blockInfo = new HwExBlockInfo()
                    {
                        Enabled = ddfDataExchangeInfo.IsEnabled,
                        StationAddr = ddfDataExchangeInfo.SlaveAddress,
                    };

                    // A remote IP is only parsed for TcpMasterCh1 ports, and IPAddress.Parse
                    // throws FormatException on a malformed address string.
                    if (portInfo.ProtocolType == ProtocolType.TcpMasterCh1)
                    {
                        blockInfo.RemoteIp = IPAddress.Parse(ddfDataExchangeInfo.IpAddress);
                    }

                    blockInfo.DeviceTypeCode = ddfDataExchangeInfo.RemoteDeviceType;

                    blockInfo.IntervalTime = ddfDataExchangeInfo.UpdateCycle;

                    blockInfo.Timeout = (ushort)ddfDataExchangeInfo.ConnectionTimeout;

                    // The first Read row and the first Write row of the entry supply both the
                    // remote register types and the local and remote addresses used below.
                    var localReadRow = ddfDataExchangeInfo.Rows.FirstOrDefault(x => x.RowType == DataExchangeInfoRowTypeOptions.Read);
                    var localWriteRow = ddfDataExchangeInfo.Rows.FirstOrDefault(x => x.RowType == DataExchangeInfoRowTypeOptions.Write);
                    RegisterType readRegisterType = localReadRow.RemoteStartAddressType;
                    RegisterType writeRegisterType = localWriteRow.RemoteStartAddressType;

                    // Only a remote device of type Others gets an address type derived from its
                    // read and write register types. Known device types are marked NoDefine.
                    if (ddfDataExchangeInfo.RemoteDeviceType == DeviceType.Others)
                    {
                        blockInfo.AddrType = (ushort)(DdfMappingTable.GetAddressTypeByRemoteDeviceType(readRegisterType, writeRegisterType));
                    }
                    else
                    {
                        blockInfo.AddrType = (ushort)AddrTypeOptions.NoDefine;
                    }

                    // A main module's local start addresses are used as they are. On other modules
                    // the addresses are made relative to the function card that owns the
                    // exchange's physical port.
                    if (moduleBase.IsMainModule == true)
                    {
                        blockInfo.InAddress = localReadRow.LocalStartAddressInteger;
                        blockInfo.OutAddress = localWriteRow.LocalStartAddressInteger;
                    }
                    else
                    {
                        // The physical port is the one whose exchange list contains this
                        // exchange's Id. Its function-card slot is then found by that port's Id.
                        var physicalPort = moduleBase.FieldBus.HardwareConfiguration.GetPhysicalPorts().FirstOrDefault(x => x.DataExchangeList.Any(y => y.Id == ddfDataExchange.Id));

                        var functionCardSlot = moduleBase.FieldBus.HardwareConfiguration.As<IFunctionCardBehavior>().FunctionCardBox.FunctionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == physicalPort.Id);

                        // For the card in Slot1, the input offset is measured from the card's
                        // InputStartValue. The output offset is measured from the end of the input
                        // range, InputStartValue + INPUT_LENGTH, and shifted by 0x100. A read
                        // start equal to InputStartValue gives InAddress 0, and a write start
                        // right after the input range gives OutAddress 0x100.
                        if (functionCardSlot.PhysicalPortId == moduleBase.FieldBus.HardwareConfiguration.As<IFunctionCardBehavior>().FunctionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.Slot1))
                        {
                            var ddfConfig = functionCardSlot.HardwareConfigurationWithoutFwValue;

                            blockInfo.InAddress = localReadRow.LocalStartAddressInteger - ddfConfig.FunctionCardDeviceRange.InputStartValue;

                            blockInfo.OutAddress = localWriteRow.LocalStartAddressInteger - (ddfConfig.FunctionCardDeviceRange.InputStartValue + DeviceBase.FunctionCardDeviceRange.INPUT_LENGTH) + 0x100;
                        }
                        else
                        {
                            // Any other card slot uses the same offsets, shifted by 0x200 for
                            // input and by 0x300 for output.
                            var ddfConfig = functionCardSlot.HardwareConfigurationWithoutFwValue;

                            blockInfo.InAddress = localReadRow.LocalStartAddressInteger - ddfConfig.FunctionCardDeviceRange.InputStartValue + 0x200;

                            blockInfo.OutAddress = localWriteRow.LocalStartAddressInteger - (ddfConfig.FunctionCardDeviceRange.InputStartValue + DeviceBase.FunctionCardDeviceRange.INPUT_LENGTH) + 0x300;
                        }
                    }

                    uint readAddress = 0;
                    // The mapping table combines device type, register type, integer address and
                    // decimal point into one total remote address, returned through the ref
                    // parameter.
                    DdfMappingTable.GetTotalAddress(ddfDataExchangeInfo.RemoteDeviceType, readRegisterType, localReadRow.RemoteStartAddressInteger, localReadRow.RemoteStartAddressDecimalPoint, ref readAddress);
                    blockInfo.ReadAddress = readAddress;
                    blockInfo.ReadAmount = localReadRow.Quantity;
                    // The function code is chosen from the synchronisation flag, both device
                    // types, the register type, the row type, the computed total address and the
                    // quantity.
                    blockInfo.ReadFunctionCode = DdfMappingTable.GetFunctionCode(ddfDataExchangeInfo.IsSupportReadWriteSynchronization, localDeviceType, ddfDataExchangeInfo.RemoteDeviceType, localReadRow.RemoteStartAddressType, localReadRow.RowType, blockInfo.ReadAddress, localReadRow.RemoteStartAddressInteger, (uint)localReadRow.Quantity);

                    uint writeAddress = 0;
                    DdfMappingTable.GetTotalAddress(ddfDataExchangeInfo.RemoteDeviceType, writeRegisterType, localWriteRow.RemoteStartAddressInteger, localWriteRow.RemoteStartAddressDecimalPoint, ref writeAddress);
                    blockInfo.WriteAddress = writeAddress;
                    blockInfo.WriteAmount = localWriteRow.Quantity;
                    blockInfo.WriteFunctionCode = DdfMappingTable.GetFunctionCode(ddfDataExchangeInfo.IsSupportReadWriteSynchronization, localDeviceType, ddfDataExchangeInfo.RemoteDeviceType, localWriteRow.RemoteStartAddressType, localWriteRow.RowType, blockInfo.WriteAddress, localWriteRow.RemoteStartAddressInteger, (uint)localWriteRow.Quantity);

                    portInfo.BlockList.Add(blockInfo);
                }

                // Connections from the menu entry sets how many blocks the port must carry.
                var connections = Convert.ToUInt16(moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().FirstOrDefault(x => x.Id == Convert.ToByte(ddfDataExchange.Id)).DataExchange.Connections);

                // When fewer exchange entries exist than connections, disabled blocks with zeroed
                // fields fill the gap. With 2 entries and 4 connections, 2 placeholders are added.
                // Extra entries beyond the connection count are not trimmed.
                if (portInfo.BlockList.Count < connections)
                {
                    var count = connections - portInfo.BlockList.Count;

                    for (ushort i = 0; i < count; i++)
                    {
                        var blockInfo = new HwExBlockInfo()
                        {
                            Enabled = false,
                            StationAddr = 0,
                        };

                        if (portInfo.ProtocolType == ProtocolType.TcpMasterCh1)
                        {
                            // Placeholders on a TCP master port still carry an IP address, set to
                            // all zeros, the same as real blocks on that protocol.
                            blockInfo.RemoteIp = IPAddress.Parse("0.0.0.0");
                        }

                        blockInfo.DeviceTypeCode = DeviceType.NotDefine;

                        blockInfo.IntervalTime = 0;

                        blockInfo.Timeout = 0;

                        blockInfo.AddrType = (ushort)AddrTypeOptions.NoDefine;
                        blockInfo.InAddress = 0;
                        blockInfo.OutAddress = 0;
                        blockInfo.ReadAddress = 0;
                        blockInfo.ReadAmount = 0;
                        blockInfo.ReadFunctionCode = 0;
                        blockInfo.WriteAddress = 0;
                        blockInfo.WriteAmount = 0;
                        blockInfo.WriteFunctionCode = 0;

                        portInfo.BlockList.Add(blockInfo);
                    }
                }

                result.PortList.Add(portInfo);
            }

            return result;
        }

        /// <summary>
        /// 始能遠程模組用，初始化遠程模組的數量.
        /// 星序表示每個主模組或是被動模組在那個轉換模組下面為第 n 個被動模組.
        /// </summary>
        /// <returns>Byte 陣列. 起始點為 0. 00h~3Fh.</returns>
        private byte[] CreateRemoteModuleAmount(IEnumerable<Guid> rackList)
        {
            // The array length is the main module's maximum remote module count. The rackList may
            // hold at most one more rack than that, or the index below runs past the end.
            var result = new byte[GetMainModuleBase().FieldBus.HardwareConfiguration.RtuBehavior.GetMaxRemoteModuleCount()];
            Array.Clear(result, 0, result.Length);
            // The loop starts at the second rack, so the first rack in the sequence has no entry.
            // Rack i is stored at index i - 1. With racks [A, B, C], the result is [count(B),
            // count(C), 0, ...].
            for (int i = 1; i < rackList.Count(); i++)
            {
                var rackId = rackList.ToArray()[i];
                var moduleIds = GetAllModuleIdByRackId(rackId);
                // Convert.ToByte throws OverflowException if a rack holds more than 255 modules.
                result[i - 1] = Convert.ToByte(moduleIds.Count());
            }

            return result;
        }

        /// <summary>
        /// 建立機架資訊列表.
        /// </summary>
        /// <returns>機架資訊列表的結果.</returns>
        private List<AsSeriesRackInfo> CreateRackInfoList(IEnumerable<Guid> rackList)
        {
            List<AsSeriesRackInfo> rackInfoList = new List<AsSeriesRackInfo>();

            foreach (var rackId in rackList)
            {
                // Racks for which GetBidByRackId fails are left out of the list entirely.
                bool isMainModuleRack = this.IsMainModuleRack(rackId);

                var result = GetBidByRackId(rackId);
                if (result.Result)
                {
                    int rackNo = result.ReturnValue;

                    // Right-side modules become the rack's slots, and left-side modules are only
                    // inspected for the power module.
                    var moduleListA = GetModuleBaseListByDirection(rackId, AppendDirection.Right);
                    var moduleListB = GetModuleBaseListByDirection(rackId, AppendDirection.Left);

                    int totalSlot = 0;

                    // On the main module's rack, the right-side list includes the main module
                    // itself, so one is subtracted. Three entries there give totalSlot 2.
                    if (isMainModuleRack)
                    {
                        totalSlot = moduleListA.Count() - 1;
                    }
                    else
                    {
                        totalSlot = moduleListA.Count();
                    }

                    AsSeriesRackInfo rackInfo = new AsSeriesRackInfo(rackNo, totalSlot);

                    // The power module id is the hex module code of the first left-side module
                    // that is neither main module nor group master. With no such module it is 0.
                    if (moduleListB.Any(x => x.IsMainModule == false && x.IsGroupMaster == false))
                    {
                        rackInfo.PowerModuleId = moduleListB.FirstOrDefault(x => x.IsGroupMaster == false && x.IsMainModule == false).FieldBus.HardwareConfiguration.DdfInfo.UserDefine.MachineCode.ModuleCode.ConvertHexStringToUInt16();
                    }
                    else
                    {
                        rackInfo.PowerModuleId = 0;
                    }

                    List<AsSeriesSlotInfo> slotInfoList = new List<AsSeriesSlotInfo>();

                    foreach (var moduleBase in moduleListA)
                    {
                        if (moduleBase.IsMainModule == true)
                        {
                            // NOTE: 主模組的Slot號碼要跳過0，並且不能被佈建.
                            continue;
                        }

                        AsSeriesSlotInfo slotInfo = CreateAsSeriesSlotInfo(moduleBase);
                        slotInfoList.Add(slotInfo);
                    }

                    rackInfo.SlotInfoList = slotInfoList;

                    rackInfoList.Add(rackInfo);
                }
            }
            return rackInfoList;
        }

        /// <summary>
        /// 取得指定方向的 ModuleInfo 列表.
        /// 主模組或群組主模組加入集合後，再開始遞迴.
        /// </summary>
        /// <param name="mainModuleInfo">主模組，從最左方的主模組開始遞迴.</param>
        /// <param name="direction">方向.</param>
        /// <param name="resultList">引用的廻傳結果.</param>
        /// <returns>是否沒有遇到死迴圈.</returns>
        private bool GetModuleInfoListByDirection(ModuleInfo mainModuleInfo, AppendDirection direction, ref List<ModuleInfo> resultList)
        {
            // Walks the Left or Right links from the given module recursively and appends each
            // module reached to resultList, starting with the given module when it is a main
            // module or group master. The recursion depth equals the length of the chain.
            bool isNotDeadLoop = true;
            if (mainModuleInfo == null) // 不是集合元素且到底了.
            {
                return isNotDeadLoop;
            }

            // A null list is created on the first call, and the ref parameter hands it back to the
            // caller.
            if (resultList == null)
            {
                resultList = new List<ModuleInfo>();
            }

            // A main module or group master is added here when it is reached; any other neighbour
            // is added before the call that recurses into it, so none is added twice.
            if (mainModuleInfo.IsMainModule || mainModuleInfo.IsGroupMaster)
            {
                resultList.Add(mainModuleInfo);
            }

            var nextModuleInfo = GetModuleInfoByDirection(mainModuleInfo, direction);
            if (nextModuleInfo != null)
            {
                if (!(nextModuleInfo.IsMainModule || nextModuleInfo.IsGroupMaster))
                {
                    resultList.Add(nextModuleInfo);
                }

                // The result of the deepest call is passed back up unchanged.
                isNotDeadLoop = GetModuleInfoListByDirection(nextModuleInfo, direction, ref resultList);
            }

            return isNotDeadLoop;
        }

        /// <summary>
        /// 取得下一個 ModuleInfo.
        /// </summary>
        /// <param name="mainModuleInfo">模組.</param>
        /// <param name="direction">方向.</param>
        /// <returns>下一個 ModuleInfo.</returns>
        private ModuleInfo GetModuleInfoByDirection(ModuleInfo mainModuleInfo, AppendDirection direction)
        {
            // Any direction other than Left or Right yields null, which ends the walk in
            // GetModuleInfoListByDirection.
            switch (direction)
            {
                case AppendDirection.Left:
                    return mainModuleInfo.Left;

                case AppendDirection.Right:
                    return mainModuleInfo.Right;

                default:
                    break;
            }

            return null;
        }

        /// <summary>
        /// 取得模組名稱(給 AS 使用，需要加標頭和 ID)
        /// 目前只有 Dev, CPU 有分，其他都用 "Default", 未來會被如果堆疊的設備數量變多，且需要 JIT 時則會修改.
        /// </summary>
        /// <param name="moduleBase">模組基類.</param>
        /// <returns>模組名稱.</returns>
        private string GetModuleLabelByAs(ModuleBase moduleBase)
        {
            // CPU modules and main-module type units get fixed labels. Every other module is
            // labelled by its zero-based slot.
            if (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.CpuModule)
            {
                return "PWR__0";
            }
            else if (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.MainModuleTypeUnit)
            {
                return "Default_AbbrName";
            }

            // The slot number is made one-based before subtracting. Slot 3 gives "Dev_2", and slot
            // 0 is treated as slot 1, giving "Dev_0".
            this.GetModuleLocation(moduleBase, out var rawPhySlot, out var slotNo);
            if (slotNo == 0)
            {
                slotNo = 1;
            }

            return "Dev_" + (slotNo - 1).ToString();
        }

        private AsSeriesSlotInfo CreateAsSeriesSlotInfo(ModuleBase moduleBase)
        {
            AsSeriesSlotInfo slotInfo = new AsSeriesSlotInfo();

            // SID is the slot number from GetModuleLocation. Convert.ToByte throws
            // OverflowException above 255.
            this.GetModuleLocation(moduleBase, out var rawPhySlot, out var slotNo);

            slotInfo.SID = Convert.ToByte(slotNo);

            // Slot0 = CPU true
            if (moduleBase.IsMainModule == true)
            {
                // A main module carries no config data or function cards. Its content is the CPU
                // parameter list and its data exchanges.
                slotInfo.ConfigDataChecksum = 0;

                slotInfo.ConfigDataLength = 0;

                slotInfo.IsSupportFunctionCard = false;

                slotInfo.FunctionCard1Type = 0;

                slotInfo.FunctionCard2Type = 0;

                slotInfo.FcopmMode = 0;

                // CPU 參數.
                slotInfo.ParameterInfoList = this.CreateAsParameterInfoList(moduleBase);

                slotInfo.DataExchangeList = CreateDataExchangeList(moduleBase);
            }
            else // Slot-1 = DRV false
            {
                // NOTE: ConfigData = paramter.
                var data = moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetAllParameter();
                // The checksum is a CRC over the parameter words converted to bytes.
                // ConfigDataLength counts words, not bytes.
                slotInfo.ConfigDataChecksum = (UInt16)DataConvert.CalculateCRCCheckSum(DataConvert.ConvertWordListToByteList(data));
                slotInfo.ConfigData = data;

                slotInfo.ConfigDataLength = (ushort)data.Count;

                // Function-card support is true when the card box type is non-zero.
                slotInfo.IsSupportFunctionCard = ((uint)moduleBase.FieldBus.HardwareConfiguration.As<IFunctionCardBehavior>().FunctionCardBox.Type != 0x0);

                slotInfo.FunctionCard1Type = moduleBase.FieldBus.HardwareConfiguration.As<IFunctionCardBehavior>().GetFunctionCard(FunctionCardBoxSlot.Slot1);

                slotInfo.FunctionCard2Type = moduleBase.FieldBus.HardwareConfiguration.As<IFunctionCardBehavior>().GetFunctionCard(FunctionCardBoxSlot.Slot2);

                slotInfo.FcopmMode = moduleBase.FieldBus.HardwareConfiguration.As<IFunctionCardBehavior>().GetCanPortWorkingMode();

                slotInfo.AsSlotConfigData = moduleBase.GetDeviceRange();

                // Non-main modules get a data-exchange list only when their DDF defines at least
                // one exchange. Otherwise the list is left as the slot record's default.
                if (moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.DdfDataExchangeList.Any())
                {
                    slotInfo.DataExchangeList = CreateDataExchangeList(moduleBase);
                }
            }

            // For an As04Sil configuration, the two buffer start numbers are overwritten with the
            // process-data input and output start values, after AsSlotConfigData was set from
            // GetDeviceRange.
            if (moduleBase.FieldBus.HardwareConfiguration is As04Sil As04)
            {
                slotInfo.AsSlotConfigData.Buffer1DStartNo = (ushort)As04.ProcessDataDeviceRange.InputStartValue;
                slotInfo.AsSlotConfigData.Buffer2DStartNo = (ushort)As04.ProcessDataDeviceRange.OutputStartValue;
            }

            return slotInfo;
        }

        /// <summary>
        /// 建立參數列表(AS)
        /// </summary>
        /// <returns>參數列表.</returns>
        private List<ParameterInfo> CreateAsParameterInfoList(ModuleBase moduleBase)
        {

            // The AS parameter interface is checked first, so a configuration that implements both
            // interfaces uses the AS list.
            if (moduleBase.FieldBus.HardwareConfiguration is IAsCpuParameter AsCpuParameter)
            {
                return AsCpuParameter.GetCpuParameterInfoList();
            }

            if (moduleBase.FieldBus.HardwareConfiguration is IAhCpuParameter AhCpuParameter)
            {
                return AhCpuParameter.GetAsCpuParameterInfoList();
            }

            // Configurations implementing neither CPU parameter interface cause
            // NotSupportedException, which escapes through CreateAsSeriesSlotInfo for a main
            // module.
            throw new NotSupportedException();
        }
    }
}
