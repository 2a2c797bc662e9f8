/*
 * Converts one AH node between its live racks and modules and the saved V0003 project objects, and
 * answers layout and redundancy questions about that node. LoadNodeProjectAndReturnMessage matches
 * saved racks to RackInfoList by position and rebuilds their modules. GetProjectNode and
 * GetProjectEntityRackInfoList turn RackInfoList back into project objects.
 * GetAh5x0DataExchangeList builds fixed-size data exchange tables for the main module, padding
 * each table with zeroed items. Several methods share RackInfoList, RedundantRackInfo and the main
 * module from GetMainModuleBase, and Parser places the main module in a new default rack.
 */
using Obledex.PLC.Common.Communication.Protocol.AH;
using Obledex.PLC.Common.Interface;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Protocol.HWCONFIG.Ddf;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.Language;
using Obledex.PLC.Network.DeviceBase;
using MoreLinq.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using static Obledex.PLC.Common.Utility.Extension.StringExtension;

namespace Obledex.PLC.Network.Structure
{
    partial class NodeInfo_AH : NodeInfoBase
    {
        /// <summary>
        /// 取得 ddf 內建的資料交換
        /// </summary>
        public List<Ah5x0DataExchange> GetAh5x0DataExchangeList(Obledex.PLC.ProjectFile.V0003.DeviceType deviceType)
        {
            // Every table below comes from this one main module. Its hex ModuleCode maps the
            // caller's deviceType to the type that function-code selection needs.
            var module = this.GetMainModuleBase();
            // HexNumber parsing turns "00A1" into 161. Text that is not hex throws
            // FormatException, and a value above FFFF throws OverflowException.
            var moduleCode = ushort.Parse(module.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.MachineCode.ModuleCode, NumberStyles.HexNumber);
            // correctDeviceType is used only in the two GetFunctionCode calls. Address mapping
            // uses each entry's RemoteDeviceType instead.
            var correctDeviceType = DdfMappingTable.GetDeviceType(deviceType, moduleCode);
            var ah200DataExchangeList = new List<Ah5x0DataExchange>();
            // Each DDF table yields at most one Ah5x0DataExchange. A table with no menu entry of
            // the same byte Id is skipped entirely, so the result can be shorter than
            // DdfDataExchangeList.
            foreach (var dataExchangeTable in module.FieldBus.HardwareConfiguration.DataExchangeBehavior.DdfDataExchangeList)
            {
                var ah200DataExchange = new Ah5x0DataExchange();
                // Convert.ToByte throws OverflowException for an Id outside 0–255, which aborts
                // the whole build.
                var dataExchangeMenu = module.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().FirstOrDefault(x => x.Id == Convert.ToByte(dataExchangeTable.Id));
                if (dataExchangeMenu != null)
                {
                    ah200DataExchange.ProtocolType = module.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().FirstOrDefault(x => x.Id == Convert.ToByte(dataExchangeTable.Id)).DataExchange.ProtocolType;
                    ah200DataExchange.Id = Convert.ToByte(dataExchangeTable.Id);
                    ah200DataExchange.Name = dataExchangeTable.Name;
                    // OpMode stores the numeric value of the DataExchangeMode enum.
                    ah200DataExchange.OpMode = (UInt16)dataExchangeTable.DataExchangeMode;
                    // Connections is the number of item slots the table must fill. The padding
                    // loop below uses it.
                    ah200DataExchange.Connections = Convert.ToUInt16(module.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().FirstOrDefault(x => x.Id == Convert.ToByte(dataExchangeTable.Id)).DataExchange.Connections);
                    // Count holds only the configured entries, not the padded total that
                    // DataExchangeItemList reaches.
                    ah200DataExchange.Count = (ushort)dataExchangeTable.DdfDataExchangeInfoList.Count;
                    // The unchecked cast keeps only the low 16 bits of the converted AreaCode.
                    ah200DataExchange.AreaCode = (ushort)dataExchangeMenu.DataExchange.AreaCode.ConvertHexStringToUInt32();
                    foreach (var dataExchange in dataExchangeTable.DdfDataExchangeInfoList)
                    {
                        // Flag is 3 for an enabled entry and 1 for a disabled one, while padding
                        // items use 0. Enable is the sync flag as 1 or 0, and every configured
                        // entry gets MaxDataSize 100.
                        var item = new Ah5x0DataExchangeItem
                        {
                            Flag = dataExchange.IsEnabled ? (ushort)3 : (ushort)1,
                            StationAddress = (ushort)dataExchange.SlaveAddress,
                            RemoteIp = dataExchange.IpAddress.IpStringToByteArray(),
                            RefreshCycle = (ushort)dataExchange.UpdateCycle,
                            Enable = Convert.ToUInt16(dataExchange.IsSupportReadWriteSynchronization),
                            Timeout = (ushort)dataExchange.ConnectionTimeout,
                            Device = (ushort)dataExchange.RemoteDeviceType,
                            MaxDataSize = 100,
                        };
                        //處理內存起始位置
                        var readRow = dataExchange.Rows.FirstOrDefault(x => x.RowType == Obledex.PLC.ProjectFile.V0003.DataExchangeInfoRowTypeOptions.Consumed);
                        // Each entry must carry both a Consumed row and a Produced row. The fields
                        // below read from both without a null check: Consumed fills the read (In)
                        // side and Produced fills the write (Out) side.
                        var writeRow = dataExchange.Rows.FirstOrDefault(x => x.RowType == Obledex.PLC.ProjectFile.V0003.DataExchangeInfoRowTypeOptions.Produced);
                        // The local start address is truncated to ushort.
                        item.InAddress = (ushort)readRow.LocalStartAddressInteger;
                        item.ReadQuantity = readRow.Quantity;
                        var readStartAddressType = readRow.RemoteStartAddressType;
                        // Declared zero because C# requires a ref argument to be definitely
                        // assigned.
                        uint readAddress = 0;
                        // A remote address that cannot be mapped throws InvalidOperationException
                        // with no message. No partial list is returned to the caller.
                        if (!DdfMappingTable.GetAddressForAh5x0(dataExchange.RemoteDeviceType, readStartAddressType, readRow.RemoteStartAddressInteger, readRow.RemoteStartAddressDecimalPoint, ref readAddress))
                        {
                            throw new InvalidOperationException();
                        }
                        item.ReadAddress = readAddress;
                        item.ReadDataType = (ushort)readRow.RemoteStartAddressType;
                        // This must run after item.ReadAddress is set, because the mapped address
                        // is one of the inputs to the function code.
                        item.ReadFunctionCode = DdfMappingTable.GetFunctionCode(dataExchange.IsSupportReadWriteSynchronization, correctDeviceType, dataExchange.RemoteDeviceType, readRow.RemoteStartAddressType, readRow.RowType, item.ReadAddress, readRow.RemoteStartAddressInteger, (uint)readRow.Quantity);
                        uint readAddress1 = 0;
                        ushort readQuantity1 = 0;
                        uint readAddress2 = 0;
                        ushort readQuantity2 = 0;
                        // The read range is split into up to two Modbus address/quantity pairs.
                        // All four outputs start at zero for the ref rule, and a false result
                        // aborts like the address check above.
                        if (!DdfMappingTable.GetModbusAddressAndQuantityForAh5x0(dataExchange.RemoteDeviceType, readStartAddressType, readRow.RemoteStartAddressInteger, readRow.RemoteStartAddressDecimalPoint, readRow.Quantity, ref readAddress1, ref readQuantity1, ref readAddress2, ref readQuantity2))
                        {
                            throw new InvalidOperationException();
                        }
                        item.ReadQuantity1 = readQuantity1;
                        item.ReadAddress1 = readAddress1;
                        item.ReadQuantity2 = readQuantity2;
                        item.ReadAddress2 = readAddress2;

                        // The write side repeats the read-side steps on the Produced row, in the
                        // same order and with the same failure rules.
                        item.OutAddress = (ushort)writeRow.LocalStartAddressInteger;
                        item.WriteQuantity = writeRow.Quantity;
                        var writeStartAddressType = writeRow.RemoteStartAddressType;
                        uint writeAddress = 0;
                        if (!DdfMappingTable.GetAddressForAh5x0(dataExchange.RemoteDeviceType, writeStartAddressType, writeRow.RemoteStartAddressInteger, writeRow.RemoteStartAddressDecimalPoint, ref writeAddress))
                        {
                            throw new InvalidOperationException();
                        }
                        item.WriteAddress = writeAddress;
                        item.WriteDataType = (ushort)writeRow.RemoteStartAddressType;
                        // This depends on item.WriteAddress, which is assigned just above.
                        item.WriteFunctionCode = DdfMappingTable.GetFunctionCode(dataExchange.IsSupportReadWriteSynchronization, correctDeviceType, dataExchange.RemoteDeviceType, writeRow.RemoteStartAddressType, writeRow.RowType, item.WriteAddress, writeRow.RemoteStartAddressInteger, (uint)writeRow.Quantity);
                        uint writeAddress1 = 0;
                        ushort writeQuantity1 = 0;
                        uint writeAddress2 = 0;
                        ushort writeQuantity2 = 0;
                        if (!DdfMappingTable.GetModbusAddressAndQuantityForAh5x0(dataExchange.RemoteDeviceType, writeStartAddressType, writeRow.RemoteStartAddressInteger, writeRow.RemoteStartAddressDecimalPoint, writeRow.Quantity, ref writeAddress1, ref writeQuantity1, ref writeAddress2, ref writeQuantity2))
                        {
                            throw new InvalidOperationException();
                        }
                        item.WriteQuantity1 = writeQuantity1;
                        item.WriteAddress1 = writeAddress1;
                        item.WriteQuantity2 = writeQuantity2;
                        item.WriteAddress2 = writeAddress2;
                        // Configured items keep the order of DdfDataExchangeInfoList and come
                        // before any padding.
                        ah200DataExchange.DataExchangeItemList.Add(item);
                    }

                    var emptyDataExchangeItemList = new List<Ah5x0DataExchangeItem>();
                    // The padding count is Connections minus the configured entries. For example,
                    // Connections 8 with 3 entries adds 5 zeroed items, for 8 in all. When the
                    // entries already reach or exceed Connections, the int difference is zero or
                    // negative, so nothing is added and nothing is trimmed.
                    for (var i = 0; i < ah200DataExchange.Connections - dataExchangeTable.DdfDataExchangeInfoList.Count(); i++)
                    {
                        // Padding items set every numeric field to 0, including Flag, which marks
                        // them apart from real entries. RemoteIp and Device keep their default
                        // values.
                        var emptyDataExchangeItem = new Ah5x0DataExchangeItem
                        {
                            Flag = 0,
                            StationAddress = 0,
                            RefreshCycle = 0,
                            Timeout = 0,
                            Enable = 0,
                            MaxDataSize = 0,
                            InAddress = 0,
                            ReadQuantity = 0,
                            ReadAddress = 0,
                            ReadDataType = 0,
                            ReadFunctionCode = 0,
                            ReadQuantity1 = 0,
                            ReadAddress1 = 0,
                            ReadQuantity2 = 0,
                            ReadAddress2 = 0,
                            OutAddress = 0,
                            WriteQuantity = 0,
                            WriteAddress = 0,
                            WriteDataType = 0,
                            WriteFunctionCode = 0,
                            WriteQuantity1 = 0,
                            WriteAddress1 = 0,
                            WriteQuantity2 = 0,
                            WriteAddress2 = 0,
                        };
                        emptyDataExchangeItemList.Add(emptyDataExchangeItem);
                    }
                    // Padding is appended after the real items, so configured entries always take
                    // the first positions.
                    ah200DataExchange.DataExchangeItemList.AddRange(emptyDataExchangeItemList);
                    ah200DataExchangeList.Add(ah200DataExchange);
                }

            }

            // The list is empty when no table had a matching menu entry.
            return ah200DataExchangeList;
        }

        /// <summary>
        /// Applies a saved node to the existing racks. Racks are matched by position: indexes past
        /// the current count add new racks, while existing positions update the rack at that index.
        /// The returned message list is never filled here; failures are only logged.
        /// </summary>
        public override List<string> LoadNodeProjectAndReturnMessage(Obledex.PLC.ProjectFile.V0003.ProjectNode nodeProject, Func<IDdfParameterValue, bool> confirmLoadModuleParam)
        {
            // The node's Id and Remark come from the save, but Name is not loaded here.
            this.Id = nodeProject.Guid;
            this.Remark = nodeProject.Remark;
            var errorMessageList = new List<string>();
            foreach (var entityRackInfo in nodeProject.EntityRackInfoList)
            {
                // The saved list position decides which live rack an entry targets. Saved rack 0
                // updates RackInfoList[0], and a position past the end asks for a new rack.
                var idx = nodeProject.EntityRackInfoList.IndexOf(entityRackInfo);
                if (idx >= this.RackInfoList.Count)
                {
                    // The rack type is resolved from the saved product name. The rack is added
                    // only when CanAddRack allows it.
                    var rackDeviceId = (int)DiaReader.GetDeviceIdByProdName(entityRackInfo.Name);
                    if (this.CanAddRack())
                    {
                        this.AddRackInfoWithExistedRackId(rackDeviceId, entityRackInfo.Guid);
                    }
                }
                else
                {
                    // Targets the rack at idx. That rack is given the saved Guid
                    // before any replace, so ReplaceRackInfo is called with the saved Id.
                    this.RackInfoList[idx].Id = entityRackInfo.Guid;
                    // Racks are compared by Name only. A differing name replaces the rack with the
                    // device found for the saved name, using the Id that was just set from the
                    // save.
                    if (this.RackInfoList[idx].Name != entityRackInfo.Name)
                    {
                        var rackDeviceId = (int)DiaReader.GetDeviceIdByProdName(entityRackInfo.Name);
                        this.ReplaceRackInfo(this.RackInfoList[idx].Id, rackDeviceId);
                    }
                }

                // The Id is read again after any add or replace, then resolved through
                // GetEntityRackByRackId so the live rack object is updated.
                var rackId = this.RackInfoList[idx].Id;
                var rackInfo = this.GetEntityRackByRackId(rackId);
                // Entries must be ProjectRack instances, or this cast throws InvalidCastException.
                rackInfo.DeviveRangeStartAddressTypeD = ((Obledex.PLC.ProjectFile.V0003.ProjectRack)entityRackInfo).DeviveRangeStartAddressTypeD;
                rackInfo.DeviveRangeStartAddressTypeY = ((Obledex.PLC.ProjectFile.V0003.ProjectRack)entityRackInfo).DeviveRangeStartAddressTypeY;
                rackInfo.DeviveRangeStartAddressTypeX = ((Obledex.PLC.ProjectFile.V0003.ProjectRack)entityRackInfo).DeviveRangeStartAddressTypeX;
                // Slots saved with no ModuleInfo are skipped. Modules already in those live slots
                // are not removed.
                foreach (var slotInfo in entityRackInfo.SlotInfoList)
                {
                    if (slotInfo.ModuleInfo != null)
                    {
                        // The main module is never added to a slot; the existing one is updated in
                        // place. Id and SyncId are assigned only after SetParameter and
                        // SetDataExchange run.
                        if (slotInfo.ModuleInfo.IsMainModule)
                        {
                            var mainModule = this.GetMainModuleBase();
                            if (mainModule != null)
                            {
                                this.SetDeviceRange(slotInfo.ModuleInfo, mainModule);
                                mainModule.FieldBus.HardwareConfiguration.ProductInfo.Comment = slotInfo.ModuleInfo.Comment;
                                mainModule.FieldBus.HardwareConfiguration.ChangeDdfVersion(slotInfo.ModuleInfo.DdfVersion);
                                this.SetParameter(slotInfo.ModuleInfo, mainModule, confirmLoadModuleParam);
                                this.SetDataExchange(slotInfo.ModuleInfo, mainModule);
                                mainModule.Id = slotInfo.ModuleInfo.Guid;
                                mainModule.SyncId.Value = slotInfo.ModuleInfo.SyncId.Value;
                            }
                        }
                        // A group master is neither updated nor added, so it is skipped here.
                        if (slotInfo.ModuleInfo.IsMainModule == false && slotInfo.ModuleInfo.IsGroupMaster == false)
                        {
                            // -1 is passed on when the product code is not found; AddModuleToSlot
                            // then decides the outcome.
                            var moduleDeviceId = -1;
                            var deviceIdResult = DiaReader.GetDiaDeviceIdByProdCode(slotInfo.ModuleInfo.ProdCode);
                            if (deviceIdResult.Result)
                            {
                                moduleDeviceId = (int)deviceIdResult.ReturnValue;
                            }

                            var moduleResult = this.AddModuleToSlot(rackId, slotInfo.SlotIndex, moduleDeviceId, true);
                            // A failed add is logged at Err and the slot is skipped. The message
                            // goes to the log, not to the returned list.
                            if (!moduleResult.Result)
                            {
                                Log.Write(Level.Err, moduleResult.ErrorMessage);
                                continue;
                            }
                            var moduleInfo = this.GetModuleInfo(moduleResult.ReturnValue);
                            if (moduleInfo.IsMainModule == false)
                            {
                                this.SetDeviceRange(slotInfo.ModuleInfo, moduleInfo.Modulebase);
                                moduleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Comment = slotInfo.ModuleInfo.Comment;
                                // Only non-main modules restore the saved Enable flag.
                                moduleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Enabled = slotInfo.ModuleInfo.Enable;
                                moduleInfo.Modulebase.FieldBus.HardwareConfiguration.ChangeDdfVersion(slotInfo.ModuleInfo.DdfVersion);
                                this.SetParameter(slotInfo.ModuleInfo, moduleInfo.Modulebase, confirmLoadModuleParam);
                                this.SetDataExchange(slotInfo.ModuleInfo, moduleInfo.Modulebase);
                                moduleInfo.Modulebase.Id = slotInfo.ModuleInfo.Guid;
                                moduleInfo.Modulebase.SyncId.Value = slotInfo.ModuleInfo.SyncId.Value;
                            }
                        }
                    }
                }
            }
            // This list is never filled, so callers always get an empty list.
            return errorMessageList;
        }

        public override Obledex.PLC.ProjectFile.V0003.ProjectNode GetProjectNode()
        {
            var rackInfoList = this.GetProjectEntityRackInfoList();
            // IsNeedRack is always true for this node type. The rack list comes from the live
            // RackInfoList.
            var node = new Obledex.PLC.ProjectFile.V0003.ProjectNode()
            {
                Guid = this.Id,
                IsMaster = this.IsMaster,
                IsNeedRack = true,
                Name = this.Name,
                Remark = this.Remark,
                HostDevice = this.HostDevice,
                EntityRackInfoList = rackInfoList
            };
            return node;
        }

        public Boolean IsSupportRedundantMode()
        {
            // Support means the main module's HardwareConfiguration implements IRedundant; it does
            // not mean redundancy is turned on.
            return GetMainModuleInfo().Modulebase.FieldBus.HardwareConfiguration is IRedundant;
        }

        /// <summary>
        /// Returns null when redundancy is unsupported, and otherwise the current IsRedundant
        /// setting.
        /// </summary>
        public Boolean? IsRedundantModeEnabled()
        {
            if (GetMainModuleInfo().Modulebase.FieldBus.HardwareConfiguration is IRedundant redundant)
            {
                return redundant.IsRedundant;
            }
            return null;
        }

        /// <summary>
        /// Returns true only when redundancy is supported and enabled and the module is found in
        /// RedundantRackInfo. Modules in the other racks always give false.
        /// </summary>
        public Boolean IsInRedundantRack(Guid moduleId)
        {
            var redundancyModeStatus = IsRedundantModeEnabled();
            if (redundancyModeStatus.HasValue == false)
                return false;
            if (redundancyModeStatus.Value)
            {
                if (RedundantRackInfo.GetModuleInfoById(moduleId) != null)
                {
                    return true;
                }
            }
            return false;
        }

        public List<Obledex.PLC.ProjectFile.V0003.ProjectEntityRack> GetProjectEntityRackInfoList()
        {
            var rackInfoList = new List<Obledex.PLC.ProjectFile.V0003.ProjectEntityRack>();
            // Every rack is written, including racks with no modules, which get an empty
            // SlotInfoList.
            foreach (var rack in RackInfoList)
            {
                var slotInfoList = new List<Obledex.PLC.ProjectFile.V0003.ProjectSlot>();
                foreach (var slot in rack.SlotInfoList)
                {
                    // Empty slots produce no ProjectSlot. Loading therefore relies on each saved
                    // SlotIndex rather than on list order.
                    if (slot.ModuleInfo != null)
                    {
                        var ddfParameterValues = new List<Obledex.PLC.ProjectFile.V0003.ProjectDdfParameterValue>();
                        var ddfParameterValueList = slot.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList;
                        foreach (var parameter in ddfParameterValueList)
                        {
                            // A parameter is saved only if its value differs from Default, it has
                            // mapping information, or it has at least one non-blank comment. For
                            // example, a default value with no mapping and comments "" and " " is
                            // left out.
                            var hasUserComments = parameter.UserComments != null && parameter.UserComments.Any(x => !string.IsNullOrWhiteSpace(x));
                            if (parameter.GetValue() != parameter.Default || (parameter.MappingInformation != null) || hasUserComments)
                            {
                                // Comments are copied into a new array, and a null comment list is
                                // saved as an empty array.
                                var userComments = new string[parameter.UserComments?.Count ?? 0];
                                for (var i = 0; i < userComments.Length; i++)
                                {
                                    userComments[i] = parameter.UserComments[i];
                                }
                                var param = new Obledex.PLC.ProjectFile.V0003.ProjectDdfParameterValue()
                                {
                                    Param_N = parameter.Param_N,
                                    Value = parameter.Value,
                                    UserComments = userComments,
                                };
                                if (parameter.MappingInformation != null)
                                {
                                    // Only the mapping start value is saved, as text, and only
                                    // when mapping information exists.
                                    param.DMappingStartAddress = parameter.MappingInformation.StartValue.ToString();
                                }
                                ddfParameterValues.Add(param);
                            }
                        }

                        var ddfDataExchangeList = new List<Obledex.PLC.ProjectFile.V0003.ProjectDdfDataExchange>();
                        // Every data exchange table is saved with no filtering, each converted by
                        // GetLatestProjectDdfDataExchange.
                        foreach (var ddfDataExchange in slot.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.DataExchangeBehavior.DdfDataExchangeList)
                        {
                            var projectDdfDataExchange = this.GetLatestProjectDdfDataExchange(ddfDataExchange);
                            ddfDataExchangeList.Add(projectDdfDataExchange);
                        }

                        var moduleInfo = new Obledex.PLC.ProjectFile.V0003.ProjectModule()
                        {
                            Guid = slot.ModuleInfo.Id,
                            SyncId = slot.ModuleInfo.SyncId,
                            IsMainModule = slot.ModuleInfo.IsMainModule,
                            IsGroupMaster = slot.ModuleInfo.IsGroupMaster,
                            IsMasterNode = slot.ModuleInfo.IsMasterNode,
                            HostDevice = slot.ModuleInfo.HostDevice,
                            Name = slot.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Name,
                            Comment = slot.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Comment,
                            DdfVersion = slot.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.CurrentDdfVersion,
                            ProdCode = slot.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Basic.Device.ProdCode,
                            DeviceRange = this.GetProjectDeviceRange(slot.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.Register.DeviceRange),
                            DdfParameterValues = ddfParameterValues,
                            DdfDataExchangeList = ddfDataExchangeList,
                        };
                        var slotInfo = new Obledex.PLC.ProjectFile.V0003.ProjectSlot()
                        {
                            ModuleInfo = moduleInfo,
                            SlotIndex = rack.GetSlotIndex(moduleInfo.Guid),
                        };
                        slotInfoList.Add(slotInfo);
                    }
                }

                var rackInfo = new Obledex.PLC.ProjectFile.V0003.ProjectRack()
                {
                    Guid = rack.Id,
                    Name = rack.Name,
                    SlotInfoList = slotInfoList,
                    DeviveRangeStartAddressTypeX = rack.DeviveRangeStartAddressTypeX,
                    DeviveRangeStartAddressTypeY = rack.DeviveRangeStartAddressTypeY,
                    DeviveRangeStartAddressTypeD = rack.DeviveRangeStartAddressTypeD,
                };
                rackInfoList.Add(rackInfo);
            }
            return rackInfoList;
        }

        public override string GetRackName(Guid rackId)
        {
            // An unknown rack Id gives an empty string.
            var rackInfo = GetEntityRackByRackId(rackId);
            if (rackInfo == null)
            {
                return string.Empty;
            }
            else if (rackInfo == RedundantRackInfo)
            {
                // The redundant rack gets a fixed localized label with no number.
                return Obledex.PLC.Language.UserInterface.RedundantRack;
            }
            else
            {
                // Other racks are numbered by their 1-based position in GetAllRackId. For example,
                // the third Id gives "ShowName 3".
                var idx = this.GetAllRackId().ToList().IndexOf(rackId);
                return $"{rackInfo.ShowName} {idx + 1}";
            }
        }

        public override string GetNodeName(Guid rackId)
        {
            var rackInfo = GetEntityRackByRackId(rackId);
            // Numbering here uses the position in RackInfoList, not GetAllRackId as GetRackName
            // does, and the rack Name is added in parentheses, such as "ShowName 2 (Name)". The Id
            // must belong to a rack in RackInfoList, because the lookup result is used without a
            // null check.
            var rackIndex = this.RackInfoList.IndexOf(rackInfo) + 1;
            return $"{rackInfo.ShowName} {rackIndex} ({rackInfo.Name})";
        }

        /// <summary>
        /// Left empty, so this node type writes no attached description files.
        /// </summary>
        public override void SaveAttachDescriptionFile(string descriptionFileFolderPath)
        {

        }

        public override bool GetModuleLocation(ModuleBase moduleBase, out int bid, out int sid)
        {
            // Both outputs stay -1 whenever the method returns false.
            bid = -1;
            sid = -1;

            var buildingBlockInfo = this.GetBuildingBlockByModuleBase(moduleBase);
            if (buildingBlockInfo == null)
            {
                return false;
            }
            var rackInfo = this.GetEntityRackByRackId(buildingBlockInfo.RackId);
            if (rackInfo == null)
            {
                return false;
            }
            // bid is the 1-based position of the module's rack in GetAllRackId.
            bid = this.GetAllRackId().ToList().IndexOf(buildingBlockInfo.RackId) + 1;
            var slotIndex = rackInfo.GetSlotIndex(moduleBase.Id);
            var noNeedToRackSlots = rackInfo.SlotInfoList.Where(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.NoNeedToRack));
            // The count subtracts every NoNeedToRack slot in the rack, not only those before the
            // module. slotIndex must have a value, or .Value throws InvalidOperationException.
            sid = slotIndex.Value - noNeedToRackSlots.Count();
            // For example, slot index 5 in a rack with 2 NoNeedToRack slots gives sid 3 in rack 1
            // and sid 4 in rack 2 or later.
            if (bid > 1)
                sid = sid + 1;
            return true;
        }

        /// <summary>
        /// Checks run in order: install restrictions, then the EMC rule, then the NIO rule. The
        /// first failure returns its message and stops the remaining checks.
        /// </summary>
        private MyResult CheckModuleIntallRestriction(EntityRack rackInfo, ModuleInfo moduleInfo, string deviceName = null)
        {
            var result1 = rackInfo.CanAppendModuleByInstallRestriction(moduleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.InstallRestrictions, deviceName);
            if (result1.Result == false)
            {
                return MyResult.Failure(result1.ErrorMessage);
            }
            var result2 = rackInfo.CanAppendModuleByEmcRuleRestriction(moduleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Basic.Device.ProdCode);
            if (result2.Result == false)
            {
                return MyResult.Failure(result2.ErrorMessage);
            }
            var result3 = rackInfo.CanAppendModuleByNioRuleRestriction(moduleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType, moduleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Basic.Device.ProdCode);
            if (result3.Result == false)
            {
                return MyResult.Failure(result3.ErrorMessage);
            }
            var redundancyModeStatus = this.IsRedundantModeEnabled();
            // The redundancy rule applies only when redundancy is supported and the target is the
            // master rack. The current on/off value is passed to it.
            if (redundancyModeStatus.HasValue)
            {
                if (this.GetMasterRack().Id == rackInfo.Id)
                {
                    var result4 = rackInfo.CanAppendModuleInEnableRedundantMode(moduleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Basic.Device.ProdCode, redundancyModeStatus.Value);
                    if (result4.Result == false)
                    {
                        return MyResult.Failure(result4.ErrorMessage);
                    }
                }
            }
            return MyResult.OK();
        }

        private String GetBlockNumber(ModuleBase moduleBase)
        {
            // The success flag is ignored. An unlocated non-main module therefore yields "-1-1".
            GetModuleLocation(moduleBase, out var blockNumber, out var slotIndex);
            if (moduleBase.IsMainModule)
            {
                return "00";
            }
            else
            {
                // The two numbers are joined with no separator. Block 1, slot 3 gives "13", and
                // block 1, slot 12 gives "112".
                return $"{blockNumber}{slotIndex}";
            }
        }

        private ModuleInfo CreateModuleInfo(int deviceId, Boolean isMainModule, Boolean isGroupMaster, Boolean isMasterNode, string deviceName = "")
        {
            // The local function builds a ModuleInfo and subscribes this node to its notifications
            // only when it has a HardwareConfiguration. Slot changes always go to Compile, and a
            // main module implementing IRedundant also routes redundancy changes to
            // ChangeRedundantModeEvent, keyed by UniqueName, and to Compile.
            ModuleInfo GetModuleInfo(int localDeviceId)
            {
                var moduleInfo = new ModuleInfo(localDeviceId, isMasterNode, isMainModule, isGroupMaster, HostDevice);
                if (moduleInfo.Modulebase.FieldBus.HardwareConfiguration != null)
                {
                    moduleInfo.Modulebase.FieldBus.HardwareConfiguration.NotifyEvent.SubscribeSlotChangedNotify(this, Compile<SlotChangedEventArgs>);
                    if (isMainModule)
                    {
                        if (moduleInfo.Modulebase.FieldBus.HardwareConfiguration is IRedundant redundant)
                        {
                            moduleInfo.Modulebase.FieldBus.HardwareConfiguration.NotifyEvent.ChangeRedundancyEventNotify.Subscribe(this.UniqueName, ChangeRedundantModeEvent);
                            moduleInfo.Modulebase.FieldBus.HardwareConfiguration.NotifyEvent.ChangeRedundancyEventNotify.Subscribe(this, Compile<AhRedundantPacket>);
                        }
                    }
                }
                return moduleInfo;
            }

            // Only a non-main device with no DDF falls back. The fallback applies only when the
            // main module already has a HardwareConfiguration; otherwise the original deviceId is
            // used as is.
            if (isMainModule == false && DiaReader.HasDdf(deviceId) == false)
            {
                if (this.GetMainModuleBase().FieldBus.HardwareConfiguration != null)
                {
                    if (string.IsNullOrWhiteSpace(deviceName))
                    {
                        // Without a device name the warning is generic; with one, the name is
                        // included in the message.
                        Log.Write(Level.Warn, string.Format(Message.UnknowDeviceType));
                    }
                    else
                    {
                        Log.Write(Level.Warn, string.Format(Message.NotSupportDevice, deviceName));
                    }
                    // The replacement device Id is looked up by the fixed machine code and series
                    // arguments, and the module is still created and subscribed.
                    deviceId = (int)DiaReader.GetDeviceIdByMachineCode("0000", "AH");
                    return GetModuleInfo(deviceId);
                }
            }

            return GetModuleInfo(deviceId);
        }

        private void Parser(int diaDeviceId)
        {
            // This reset comes first because the same _AutoSyncId object is handed to the new
            // EntityRack below.
            _AutoSyncId.Value = -1;

            // The rack type is the device's default supported rack, and the power module is
            // initialised before the main module is placed.
            DiaReader.GetDefaultSupportRackId(diaDeviceId, out var rackDeviceId);
            var rackInfo = new EntityRack(rackDeviceId, _AutoSyncId);
            this.InitialPowerModule(rackInfo);
            var moduleInfo = CreateModuleInfo(diaDeviceId, true, false, this.IsMaster);
            // The main module takes the first available slot. When no slot is available, the rack
            // is never added to the node.
            if (rackInfo.GetAvailableSlotList(moduleInfo).Any())
            {
                var slotIndex = rackInfo.GetAvailableSlotList(moduleInfo).First();
                rackInfo.AddModuleToSlot(moduleInfo, slotIndex);
                this.AddRackInfo(rackInfo, new Guid());
            }
        }
    }
}
