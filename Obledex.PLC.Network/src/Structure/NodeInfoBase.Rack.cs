/*
 * Manages the node's racks: looking a rack up by id, 0-based index or 1-based bid, copying and
 * cutting modules into the shared CopyCutSource, swapping and removing racks with change
 * notifications, and moving module settings between the runtime model and project-file objects.
 * Rack storage and file formats are left to subclasses through the abstract members. Rack order is
 * whatever GetRackInfoList yields, and every index, bid and lookup here is worked out from that
 * order on each call. Loading restores device-range start values, DDF parameter values and
 * data-exchange tables from a ProjectModule; the GetProject helpers build the matching objects for
 * saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obledex.PLC.Common.Communication.Protocol;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Interface.ProjectConverter;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.Language;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.Network.ProjectConverter;
using Obledex.PLC.Network.Structure.Connector;
using Obledex.PLC.ProjectFile.V0003;
using MoreLinq;

namespace Obledex.PLC.Network.Structure
{
    internal abstract partial class NodeInfoBase
    {
        #region Method
        /// <summary>
        /// False both for an unknown rack and for a rack without a main module.
        /// </summary>
        public bool IsMainModuleRack(Guid rackId)
        {
            var rackInfo = GetRackInfoByRackId(rackId);
            if (rackInfo.IsNull())
            {
                return false;
            }
            return rackInfo.GetModuleBaseList().Any(x => x.IsMainModule);
        }

        public abstract void ClearAll();

        public abstract void ClearAllModule(bool isClearCpuParameter);

        public abstract NodeInfoBase Clone();

        /// <summary>
        /// Sets the shared counter to the highest SyncId of any module, or -1 when the node has no
        /// modules; for example SyncIds 2, 5 and 3 give 5.
        /// </summary>
        public void CalibrateAutoId()
        {
            var moduleInfoList = GetAllModuleInfoList();
            _AutoSyncId.Value = moduleInfoList.Any()
                ? moduleInfoList.Max(x => x.SyncId.Value)
                : -1;
        }

        /// <summary>
        /// Source of every rack lookup in this class; its order defines rack indices and bids.
        /// </summary>
        public abstract IEnumerable<RackInfo> GetRackInfoList();

        public abstract MyResult LoadLegacyHwProject(string filePath, IspSoftIniInfo ispIniInfo);

        public abstract MyResult<bool> SaveHwFile(string path);

        public abstract MyResult<bool> SaveDlhwFile(string path);

        public abstract MyResult<bool> SaveExFile(string path);

        public abstract MyResult<bool> SaveIniFile(string path);

        public abstract MyResult<bool> SaveParaFile(string path);

        public abstract void SaveAttachDescriptionFile(string descriptionFileFolderPath);

        /// <summary>
        /// The callback has the same type as the confirmLoadParam that SetParameter takes, and
        /// receives one DDF parameter value at a time.
        /// </summary>
        public abstract List<string> LoadNodeProjectAndReturnMessage(ProjectNode nodeProject, Func<IDdfParameterValue, bool> confirmLoadModuleParam);

        public abstract string GetRackName(Guid rackId);

        public abstract string GetNodeName(Guid rackId);

        public abstract ProjectNode GetProjectNode();

        /// <summary>
        /// The empty Guid is rejected before the search; otherwise the first rack with the id is
        /// returned, or null.
        /// </summary>
        public virtual RackInfo? GetRackInfoByRackId(Guid rackId)
        {
            if (rackId == default)
            {
                return null;
            }

            return GetRackInfoList().FirstOrDefault(x => x.Id == rackId);
        }

        /// <summary>
        /// Returns the rack's 1-based position with -1 as the failure value: with racks [R1, R2],
        /// R2 gives 2, while an unknown or empty id gives -1.
        /// </summary>
        public MyResult<int> GetBidByRackId(Guid rackId)
        {
            if (rackId == default)
            {
                return MyResult<int>.Failure("rackId doesn't have a value", -1);
            }

            if (!GetAllRackId().Contains(rackId))
            {
                return MyResult<int>.Failure("rackId not found", -1);
            }

            return MyResult<int>.OK(GetAllRackId().ToList().IndexOf(rackId) + 1);
        }

        /// <summary>
        /// Lazy: every enumeration calls GetRackInfoList again, which is why callers that index
        /// into it materialise it with ToList.
        /// </summary>
        public IEnumerable<Guid> GetAllRackId()
        {
            return GetRackInfoList().Select(x => x.Id);
        }

        /// <summary>
        /// The null-forgiving operator makes an existing rack a precondition; an unknown id throws
        /// instead of giving an empty list.
        /// </summary>
        public List<Guid> GetAllModuleIdByRackId(Guid rackId)
        {
            return GetRackInfoByRackId(rackId)!
                .GetModuleInfoList()
                .Select(x => x.Id)
                .ToList();
        }

        public IEnumerable<ModuleBase> GetAllModulebaseByRackId(Guid rackId)
        {
            return GetRackInfoByRackId(rackId)!
                .GetModuleInfoList()
                .Select(x => x.Modulebase);
        }

        /// <summary>
        /// Marks a module as the copy or cut source. Main modules and group masters are refused;
        /// the marks of the earlier source, module or rack, are cleared before the new one is set,
        /// so an earlier cut does not stay marked.
        /// </summary>
        public bool CopyModule(bool isCut, Guid rackId, Guid moduleId, int? slotIndex = null)
        {
            var moduleInfo = GetModuleInfo(rackId, moduleId);
            if (moduleInfo.IsNull())
            {
                return false;
            }

            if (moduleInfo!.Modulebase.IsMainModule)
            {
                return false;
            }
            if (moduleInfo!.Modulebase.IsGroupMaster)
            {
                return false;
            }

            var moduleBase = GetModuleBase(rackId, moduleId);
            if (moduleBase == null)
            {
                return false;
            }

            // A previous module source that was cut gets ModuleState.None, and its function-card
            // slots lose IsCut.
            if (CopyCutSource.IsModuleSource)
            {
                if (CopyCutSource.IsCut)
                {
                    if (CopyCutSource.ModuleInfo != null)
                    {
                        var oldModuleInfo = GetModuleInfo(CopyCutSource.Element);
                        if (oldModuleInfo.NotNull())
                        {
                            oldModuleInfo!.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.None;

                            (oldModuleInfo!.Modulebase.FieldBus.HardwareConfiguration as IFunctionCardBehavior)!.FunctionCardBox.FunctionCardSlotList
                                .ForEach(x => x.IsCut = false);
                        }
                    }
                }
            }
            else
            {
                // A previous rack source that was cut gets RackState.None; the cast and Element!
                // require that the source rack is an EntityRack and that Element was recorded.
                if (CopyCutSource.IsCut)
                {
                    (GetRackInfoByRackId(CopyCutSource.Element!.RackId) as EntityRack)!.RackState = RackState.None;
                }
            }

            // Cutting is shown both on the module state and on each function-card slot; a plain
            // copy clears both.
            if (isCut)
            {
                moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Cutting;
            }
            else
            {
                moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.None;
            }

            (moduleBase.FieldBus.HardwareConfiguration as IFunctionCardBehavior)!.FunctionCardBox.FunctionCardSlotList
                .ForEach(x => x.IsCut = isCut);

            // SlotIndex is stored as given, so a null slotIndex stays null in the recorded source.
            var oldElemnt = new BuildingBlock
            {
                NodeId = Id,
                RackId = rackId,
                ModuleId = moduleId,
                SlotIndex = slotIndex
            };
            SetCopyModule(isCut, oldElemnt, moduleInfo);
            return true;
        }

        /// <summary>
        /// 0-based position in the rack list; an unknown id gives -1.
        /// </summary>
        protected int GetRackIndexByRackId(Guid rackId)
        {
            return GetRackInfoList().ToList().IndexOf(GetRackInfoList().FirstOrDefault(x => x.Id == rackId));
        }

        /// <summary>
        /// Out-of-range indices give the empty Guid, which the lookups above treat as not found.
        /// </summary>
        protected Guid GetRackIdByRackIndex(int rackIndex)
        {
            if (rackIndex < 0 || rackIndex >= GetAllRackId().Count())
            {
                return default;
            }
            return GetAllRackId().ToList()[rackIndex];
        }
        
        /// <summary>
        /// Bids are 1-based: bid 1 maps to index 0, and bid 0 maps to -1 and so to the empty Guid.
        /// </summary>
        protected Guid GetRackIdByBid(int bid)
        {
            var rackIndex = bid - 1;
            return GetRackIdByRackIndex(rackIndex);
        }

        /// <summary>
        /// Each rack is cloned with the shared _AutoSyncId passed to Clone, and the clones are
        /// appended to dstList without clearing it first.
        /// </summary>
        protected void CopyRackInfoList<T>(List<T> srcList, List<T> dstList)
            where T : RackInfo
        {
            foreach (var info in srcList)
            {
                dstList.Add(info.Clone<T>(_AutoSyncId));
            }
        }

        /// <summary>
        /// 編譯硬體設定資料
        /// </summary>
        protected void Compile<T1>(T1 t)
        {
            CompileHardwareConfiguration();
        }

        /// <summary>
        /// Both racks must be in the list; otherwise nothing moves and no notification is sent.
        /// </summary>
        protected bool SwapRack<T>(IList<T> rackList, Guid srcRackId, Guid dstRackId)
            where T : RackInfo
        {
            if (!rackList.Any(x => x.Id == srcRackId))
            {
                return false;
            }
            if (!rackList.Any(x => x.Id == dstRackId))
            {
                return false;
            }

            var srcIndex = rackList.IndexOf(rackList.FirstOrDefault(x => x.Id == srcRackId));
            var dstIndex = rackList.IndexOf(rackList.FirstOrDefault(x => x.Id == dstRackId));
            // Exchanges the two entries in place, so every other rack keeps its position.
            var temp = rackList[srcIndex];
            rackList[srcIndex] = rackList[dstIndex];
            rackList[dstIndex] = temp;

            // Indices in the event are the positions after the swap: the source rack now sits at
            // dstIndex and the destination rack at srcIndex, so swapping racks at 0 and 2 reports
            // SrcRackIndex 2 and DstRackIndex 0.
            SwappedRackNotify.Invoke(new SwappedRackEventArgs
            {
                SrcRackId = srcRackId,
                SrcRackIndex = dstIndex,
                DstRackId = dstRackId,
                DstRackIndex = srcIndex
            });
            return true;
        }

        protected bool RemoveRackInfo<T>(IList<T> rackList, Guid rackId)
            where T : RackInfo
        {
            var rackInfo = rackList.FirstOrDefault(x => x.Id == rackId);
            if (rackInfo == null)
            {
                return false;
            }
            // A rack holding the main module is never removed.
            if (rackInfo.GetModuleInfoList().Any(x => x.IsMainModule))
            {
                return false;
            }

            var isRemoved = rackList.Remove(rackInfo);
            // The notification goes out after the Remove call and carries only the rack id.
            RemovedRackNotify.Invoke(new RemovedRackEventArgs
            {
                RackId = rackId
            });
            if (isRemoved)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Null-tolerant lookup for BuildingBlock records such as CopyCutSource.Element; a null
        /// element yields null.
        /// </summary>
        protected ModuleInfo? GetModuleInfo(BuildingBlock? element)
        {
            if (element.IsNull())
            {
                return null;
            }
            return GetModuleInfo(element!.RackId, element.ModuleId);
        }

        /// <summary>
        /// Records a module source; IsModuleSource tells CopyModule which kind of mark to clear on
        /// the next copy.
        /// </summary>
        protected void SetCopyModule(bool isCut, BuildingBlock OldElement , ModuleInfo oldModuleInfo)
        {
            CopyCutSource.IsCut = isCut;
            CopyCutSource.Element = OldElement;
            CopyCutSource.ModuleInfo = oldModuleInfo;
            CopyCutSource.IsModuleSource = true;
        }

        /// <summary>
        /// Records a rack source, which CopyModule clears through RackState when IsCut is set.
        /// </summary>
        protected void SetCopyRack(bool isCut, BuildingBlock OldElement)
        {
            CopyCutSource.IsCut = isCut;
            CopyCutSource.Element = OldElement;
            CopyCutSource.IsModuleSource = false;
        }

        /// <summary>
        /// Only the two start values are restored; every other range field keeps what the module's
        /// hardware configuration already holds.
        /// </summary>
        protected void SetDeviceRange(ProjectModule moduleProject, ModuleBase moduleBase)
        {
            moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue = moduleProject.DeviceRange.Input.StartValue;
            moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue = moduleProject.DeviceRange.Output.StartValue;
        }

        /// <summary>
        /// Applies saved DDF parameter values to the module's parameters, matching them by Param_N.
        /// </summary>
        protected void SetParameter(ProjectModule moduleProject, ModuleBase moduleBase, Func<IDdfParameterValue, bool> confirmLoadParam)
        {
            foreach (var parameterProject in moduleProject.DdfParameterValues)
            {
                var parameterValue = moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == parameterProject.Param_N);
                // Saved parameters the module does not define are logged as a warning and skipped.
                if (parameterValue.IsNull())
                {
                    Log.Write(Level.Warning, string.Format(Message.CannotFindDdfParam, moduleProject.Name, parameterProject.Param_N));
                    continue;
                }
                // A null callback loads every matched parameter; a callback returning false keeps
                // the module's current value.
                if (confirmLoadParam != null)
                {
                    if (confirmLoadParam(parameterValue) == false)
                    {
                        continue;
                    }
                }
                parameterValue.SetValue(parameterProject.Value);

                // Comments are reset and then filled slot by slot: with three slots and a saved
                // array of one entry "a", the slots become "a", empty, empty; saved entries beyond
                // the slot count are dropped.
                parameterValue.ResetUserComments();
                if (parameterProject.UserComments is string[] arrayUserComment)
                {
                    for (int i = 0; i < parameterValue.UserComments.Count; i++)
                    {
                        if (i >= arrayUserComment.Length)
                        {
                            parameterValue.SetUserComment(i, string.Empty);
                        }
                        else
                        {
                            parameterValue.SetUserComment(i, arrayUserComment[i]);
                        }
                    }
                }

                // A device mapping is created only when the saved start address parses as uint,
                // and it is always typed UINT with the parameter's own size.
                if (!string.IsNullOrWhiteSpace(parameterProject.DMappingStartAddress)
                    && uint.TryParse(parameterProject.DMappingStartAddress, out var dmappingStartAddress))
                {
                    var data = new ParameterDeviceMappingInformation(parameterProject.Param_N, DataType.UINT, dmappingStartAddress, parameterValue.Size);
                    parameterValue.MappingInformation = data;
                }
            }
        }

        protected void SetDataExchange(ProjectModule moduleProject, ModuleBase moduleBase)
        {
            // Exchange tables are matched by Id, and saved tables the module lacks are skipped;
            // saved infos and rows are added through AddNewDdfDataExchangeInfoList and AddNewRow.
            foreach (var dataExangeProject in moduleProject.DdfDataExchangeList)
            {
                var dataEx = moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.DdfDataExchangeList.FirstOrDefault(x => x.Id == dataExangeProject.Id);
                if (dataEx == null)
                {
                    continue;
                }
                dataEx.DataExchangeMode = dataExangeProject.DataExchangeMode;
                dataEx.AutoScanFirstTime = dataExangeProject.AutonScanFirstTime;
                dataEx.UpdateCycleApplyToAll = dataExangeProject.UpdateCycleApplyToAll;
                dataEx.ConnectionTimeoutApplyToAll = dataExangeProject.ConnectionTimeoutApplyToAll;

                foreach (var ddfDataExchangeInfoProject in dataExangeProject.DdfDataExchangeInfoList)
                {
                    var dataExInfo = dataEx.AddNewDdfDataExchangeInfoList();
                    dataExInfo.ConnectionTimeout = ddfDataExchangeInfoProject.ConnectionTimeout;
                    dataExInfo.IdCellMerge = ddfDataExchangeInfoProject.IdCellMerge;
                    dataExInfo.IpAddress = ddfDataExchangeInfoProject.IpAddress;
                    dataExInfo.IsEnabled = ddfDataExchangeInfoProject.IsEnabled;
                    dataExInfo.IsSupportReadWriteSynchronization = ddfDataExchangeInfoProject.IsSupportReadWriteSynchronization;
                    dataExInfo.RemoteDeviceType = ddfDataExchangeInfoProject.RemoteDeviceType;
                    dataExInfo.SlaveAddress = ddfDataExchangeInfoProject.SlaveAddress;
                    dataExInfo.UpdateCycle = ddfDataExchangeInfoProject.UpdateCycle;

                    foreach (var dataExInfoRowProject in ddfDataExchangeInfoProject.Rows)
                    {
                        var row = dataExInfo.AddNewRow();
                        row.FunctionCode = dataExInfoRowProject.FunctionCode;
                        row.LocalStartAddressDecimalPoint = dataExInfoRowProject.LocalStartAddressDecimalPoint;
                        row.LocalStartAddressInteger = dataExInfoRowProject.LocalStartAddressInteger;
                        // Register types are kept as keyword strings in the project and turned
                        // back into RegisterType here; GetProjectDdfDataExchangeInfoRow writes
                        // them with GetPrimaryKeyword.
                        row.LocalStartAddressType = dataExInfoRowProject.LocalStartAddressType.GetEnumValueFromPrimaryKeyword<RegisterType>();
                        row.Quantity = dataExInfoRowProject.Quantity;
                        row.RemoteStartAddressDecimalPoint = dataExInfoRowProject.RemoteStartAddressDecimalPoint;
                        row.RemoteStartAddressInteger = dataExInfoRowProject.RemoteStartAddressInteger;
                        row.RemoteStartAddressType = dataExInfoRowProject.RemoteStartAddressType.GetEnumValueFromPrimaryKeyword<RegisterType>();
                        row.RowType = dataExInfoRowProject.RowType;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces one exchange table for each port in hwExInfo, in ascending port order.
        /// </summary>
        protected bool LoadDataExchange(ModuleBase moduleBase, HwExInfo hwExInfo)
        {
            foreach (var portInfo in hwExInfo.PortList.OrderBy(x => x.Index))
            {
                // Port indices in hwExInfo are 1-based while table indices are 0-based, so port 1
                // replaces table 0.
                var index = (ushort)(portInfo.Index - 1);
                moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.ReplaceDataExchangeTable(index, hwExInfo);
            }
            return true;
        }

        /// <summary>
        /// Builds the project-file form of a data exchange for saving; a null input gives an empty
        /// ProjectDdfDataExchange with default values instead of null.
        /// </summary>
        protected ProjectDdfDataExchange GetLatestProjectDdfDataExchange(IDdfDataExchange? ddfDataExchange)
        {
            var projectDdfDataExchange = new ProjectDdfDataExchange();
            if (ddfDataExchange.IsNull()) return projectDdfDataExchange;
            projectDdfDataExchange.Id = ddfDataExchange!.Id;
            projectDdfDataExchange.Name = ddfDataExchange.Name;
            projectDdfDataExchange.ProtocolType = ddfDataExchange.ProtocolType;
            projectDdfDataExchange.DataExchangeMode = ddfDataExchange.DataExchangeMode;
            projectDdfDataExchange.AutonScanFirstTime = ddfDataExchange.AutoScanFirstTime;
            projectDdfDataExchange.UpdateCycleApplyToAll = ddfDataExchange.UpdateCycleApplyToAll;
            projectDdfDataExchange.ConnectionTimeoutApplyToAll = ddfDataExchange.ConnectionTimeoutApplyToAll;
            projectDdfDataExchange.DdfDataExchangeInfoList = new List<ProjectDdfDataExchangeInfo>();
            foreach (var info in ddfDataExchange.DdfDataExchangeInfoList)
            {
                projectDdfDataExchange.DdfDataExchangeInfoList.Add(GetProjectDdfDataExchangeInfo(info));
            }
            return projectDdfDataExchange;
        }

        /// <summary>
        /// Converts one exchange info the same way, with each row converted by
        /// GetProjectDdfDataExchangeInfoRow.
        /// </summary>
        protected ProjectDdfDataExchangeInfo GetProjectDdfDataExchangeInfo(IDdfDataExchangeInfo ddfDataExchangeInfo)
        {
            var projectDdfDataExchangeInfo = new ProjectDdfDataExchangeInfo();
            if (ddfDataExchangeInfo.IsNull()) return projectDdfDataExchangeInfo;

            var projectDdfDataExchangeInfoRows = new List<ProjectDdfDataExchangeInfoRow>();
            foreach (var row in ddfDataExchangeInfo.Rows)
            {
                projectDdfDataExchangeInfoRows.Add(GetProjectDdfDataExchangeInfoRow(row));
            }

            projectDdfDataExchangeInfo.Rows = projectDdfDataExchangeInfoRows;
            projectDdfDataExchangeInfo.IsEnabled = ddfDataExchangeInfo.IsEnabled;
            projectDdfDataExchangeInfo.UpdateCycle = ddfDataExchangeInfo.UpdateCycle;
            projectDdfDataExchangeInfo.ConnectionTimeout = ddfDataExchangeInfo.ConnectionTimeout;
            projectDdfDataExchangeInfo.IsSupportReadWriteSynchronization = ddfDataExchangeInfo.IsSupportReadWriteSynchronization;
            projectDdfDataExchangeInfo.SlaveAddress = ddfDataExchangeInfo.SlaveAddress;
            projectDdfDataExchangeInfo.IpAddress = ddfDataExchangeInfo.IpAddress;
            projectDdfDataExchangeInfo.RemoteDeviceType = ddfDataExchangeInfo.RemoteDeviceType;
            projectDdfDataExchangeInfo.IdCellMerge = ddfDataExchangeInfo.IdCellMerge;

            return projectDdfDataExchangeInfo;
        }

        protected ProjectDdfDataExchangeInfoRow GetProjectDdfDataExchangeInfoRow(IDdfDataExchangeInfoRow ddfDataExchangeInfoRow)
        {
            var projectDdfDataExchangeInfoRow = new ProjectDdfDataExchangeInfoRow();
            if (ddfDataExchangeInfoRow.IsNull()) return projectDdfDataExchangeInfoRow;
            projectDdfDataExchangeInfoRow.RowType = ddfDataExchangeInfoRow.RowType;
            projectDdfDataExchangeInfoRow.LocalStartAddressType = ddfDataExchangeInfoRow.LocalStartAddressType.GetPrimaryKeyword();
            projectDdfDataExchangeInfoRow.LocalStartAddressInteger = ddfDataExchangeInfoRow.LocalStartAddressInteger;
            projectDdfDataExchangeInfoRow.LocalStartAddressDecimalPoint = ddfDataExchangeInfoRow.LocalStartAddressDecimalPoint;
            projectDdfDataExchangeInfoRow.RemoteStartAddressType = ddfDataExchangeInfoRow.RemoteStartAddressType.GetPrimaryKeyword();
            projectDdfDataExchangeInfoRow.RemoteStartAddressInteger = ddfDataExchangeInfoRow.RemoteStartAddressInteger;
            projectDdfDataExchangeInfoRow.RemoteStartAddressDecimalPoint = ddfDataExchangeInfoRow.RemoteStartAddressDecimalPoint;
            projectDdfDataExchangeInfoRow.Quantity = ddfDataExchangeInfoRow.Quantity;
            projectDdfDataExchangeInfoRow.FunctionCode = ddfDataExchangeInfoRow.FunctionCode;

            return projectDdfDataExchangeInfoRow;
        }

        /// <summary>
        /// Only StartValue of input and output is written, matching SetDeviceRange, which restores
        /// just those two values.
        /// </summary>
        protected ProjectDeviceRange GetProjectDeviceRange(DeviceRange src)
        {
            var dst = new ProjectDeviceRange();
            if (src.IsNull()) return dst;

            dst.Input = GetProjectDeviceRangeInformation(src.Input);
            dst.Output = GetProjectDeviceRangeInformation(src.Output);
            return dst;
        }

        protected ProjectDeviceRangeInformation GetProjectDeviceRangeInformation(DeviceRangeInformation src)
        {
            var dst = new ProjectDeviceRangeInformation();
            if (src.IsNull()) return dst;

            dst.StartValue = src.StartValue;
            return dst;
        }
        #endregion
    }
}
