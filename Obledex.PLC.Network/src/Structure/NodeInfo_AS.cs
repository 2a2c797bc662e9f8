/*
 * Keeps a node's hardware layout as a list of virtual racks and edits it: adding, removing and
 * swapping racks, and appending, inserting and moving modules. It also runs copy, cut and paste
 * through the inherited CopyCutSource state. Most edits check first and act second:
 * CanAppendModule, CanInsertModule or a rack-level check returns a failed MyResult, and only when
 * that passes does the VirtualRack change. Building and ClearAll both fill the layout by calling
 * Parser with a device id; ClearAll gets that id again from the main module's product code.
 * Pasting a cut module takes it out of its source rack, tries the destination, and puts it back if
 * that fails. CanPasteCutModule does this with global notifications suspended and always puts the
 * module back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Language;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.ProjectFile.V0003;
using Obledex.PLC.Define.Enum;
using MoreLinq.Extensions;

namespace Obledex.PLC.Network.Structure
{
    internal partial class NodeInfo_AS : NodeInfoBase
    {
        private readonly int MAX_RTU_RACK_COUNT = 15;
        private readonly int MAX_AIO_MODULE_COUNT = 16;
        private readonly int MAX_PIO_MODULE_COUNT = 8;
        private readonly int MAX_NIO_MODULE_COUNT = 4;
        /// <summary>
        /// RackInfoList and TemporaryFile are created before Parser(deviceId) runs. ClearAll later
        /// empties this same list and calls Parser again with a device id looked up from the main
        /// module.
        /// </summary>
        public NodeInfo_AS(Guid selfId, int deviceId, Func<string, string, bool> askYesNoQuestion, bool isMasterNode, RoughProductSeries hostDevice)
            : base(selfId, deviceId, askYesNoQuestion, isMasterNode, hostDevice)
        {
            RackInfoList = new List<VirtualRack>();
            TemporaryFile = new TemporaryFile();
            Parser(deviceId);
        }

        /// <summary>
        /// Assigns neither RackInfoList nor TemporaryFile and never calls Parser, so both stay null
        /// unless a derived type supplies them; RackInfoList is virtual for that reason.
        /// </summary>
        protected NodeInfo_AS()
        {
        }

        /// <summary>
        /// Used only by Clone. The copy gets its own new list, filled by CopyRackInfoList from the
        /// source's racks, and a new TemporaryFile rather than the source's one.
        /// </summary>
        private NodeInfo_AS(NodeInfo_AS nodeInfo) : base(nodeInfo)
        {
            RackInfoList = new List<VirtualRack>();
            TemporaryFile = new TemporaryFile();
            CopyRackInfoList(nodeInfo.RackInfoList, RackInfoList);
        }

        public virtual List<VirtualRack> RackInfoList { get; }
        public TemporaryFile TemporaryFile { get; }

        /// <summary>
        /// Because the clone owns a separate list, adding or removing racks on it does not change
        /// this node's RackInfoList.
        /// </summary>
        public override NodeInfoBase Clone()
        {
            return new NodeInfo_AS(this);
        }

        public override void ClearAll()
        {
            // Resets the shared copy/cut state and the auto sync id to -1 before anything else.
            // Both resets stay in effect even when the device id lookup below fails.
            CopyCutSource = new CopyCutSource();
            _AutoSyncId.Value = -1;
            // The device id used to rebuild the layout comes from the main module's product code,
            // so ClearAll depends on the main module still being present.
            MyResult<long> diaDeviceIdResult = DiaReader.GetDiaDeviceIdByProdCode(GetMainModuleInfo().Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Basic.Device.ProdCode);
            if (!diaDeviceIdResult.Result)
            {
                // On lookup failure the error is logged and the method returns before any rack is
                // touched, so the existing layout stays in place.
                Log.Write(Level.Error, diaDeviceIdResult.ErrorMessage);
                return;
            }
            int deviceId = (int)diaDeviceIdResult.ReturnValue;
            // Every module is removed from each rack before the list itself is emptied, and only
            // then does Parser rebuild the layout.
            RackInfoList.ForEach(x => x.RemoveAllModule());
            RackInfoList.Clear();
            Parser(deviceId);
        }
        /// <summary>
        /// Leaves the racks in place and empties each one except for its CPU. CPU parameters go
        /// back to defaults only when isClearCpuParameter is true.
        /// </summary>
        public override void ClearAllModule(bool isClearCpuParameter)
        {
            CopyCutSource = new CopyCutSource();
            if (isClearCpuParameter)
            {
                ModuleInfo mainModuleInfo = GetMainModuleInfo();
                // The null-conditional makes a main module with no HardwareConfiguration skip the
                // parameter reset instead of failing.
                mainModuleInfo.Modulebase.FieldBus.HardwareConfiguration?.ParameterBehavior.SetDefaultParameter();
            }
            // The group count is reported as 0 before the modules are removed.
            ChangeGroupCountEvent(0);
            RackInfoList.ForEach(x => x.RemoveAllModuleWithoutCPU());
        }

        /// <summary>
        /// Wraps the unshown CanSetRtu(uint) check and adds a user message when that check fails.
        /// On success errorMessage stays empty.
        /// </summary>
        public bool CanSetRtu(uint count, out string errorMessage)
        {
            errorMessage = string.Empty;
            if (!CanSetRtu(count))
            {
                // Building the message needs the RTU D-range start, so a hardware configuration
                // without IDeviceRangeRule is treated as an invalid state and throws.
                if (!(GetMainModuleBase().FieldBus.HardwareConfiguration is IDeviceRangeRule deviceRange))
                {
                    throw new InvalidOperationException();
                }

                var dataType = string.Format(Message.TypeRegister, "D");
                // The last message line states the highest allowed address. For example, if
                // START_DEVICERANGE_RTU_TYPE_D is 5000, it reads "<D type> < 4999".
                errorMessage = Message.ExceedsTheDeviceRange + Environment.NewLine + Message.PleaseModifyTheDeviceAddress + Environment.NewLine + string.Format("{0} < {1}", dataType, deviceRange.START_DEVICERANGE_RTU_TYPE_D - 1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The new rack shares the node's _AutoSyncId. Its first module is built from the same
        /// device id, and both go to the overload that registers them; that overload's Guid is
        /// returned.
        /// </summary>
        public Guid AddRackInfo(int deviceId)
        {
            VirtualRack rackInfo = new VirtualRack(deviceId, _AutoSyncId);
            ModuleInfo moduleInfo = CreateModuleInfo(deviceId, false, true, IsMaster);
            return AddRackInfo(rackInfo, moduleInfo);
        }

        /// <summary>
        /// Delegates to the inherited generic swap over RackInfoList and returns its success flag.
        /// </summary>
        public bool SwapRack(Guid rackId1, Guid rackId2)
        {
            return SwapRack<VirtualRack>(RackInfoList, rackId1, rackId2);
        }

        /// <summary>
        /// A rack is removed only if it exists, holds no main module, and the main module's
        /// RtuBehavior accepts RemoveRemoteRack. That behavior is asked before the list changes.
        /// </summary>
        public bool RemoveRackInfo(Guid rackId)
        {
            var rackInfo = RackInfoList.FirstOrDefault(x => x.Id == rackId);
            if (rackInfo == null)
            {
                return false;
            }

            var mainModule = rackInfo.GetModuleInfoList().Any(x => x.IsMainModule);
            if (mainModule)
            {
                return false;
            }

            if (!GetMainModuleInfo().Modulebase.FieldBus.HardwareConfiguration.RtuBehavior.RemoveRemoteRack())
            {
                return false;
            }

            var result = RackInfoList.Remove(rackInfo);
            // The removal event is raised once every check has passed, before the result of
            // List.Remove is inspected.
            RemovedRackNotify.Invoke(new RemovedRackEventArgs()
            {
                RackId = rackId
            });
            if (result)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same as the ModuleInfo overload, except the module is first created from deviceId, with
        /// deviceName passed through to CreateModuleInfo.
        /// </summary>
        public MyResult<Guid> AddModuleToTail(Guid rackId, int deviceId, bool forceInstall, string deviceName = "")
        {
            ModuleInfo moduleInfo = CreateModuleInfo(deviceId, false, false, IsMaster, deviceName);
            return AddModuleToTail(rackId, moduleInfo, forceInstall);
        }

        /// <summary>
        /// Appends on the right end of the rack. With forceInstall true the CanAppendModule check
        /// is skipped, and the module is appended whatever its install restrictions.
        /// </summary>
        public MyResult<Guid> AddModuleToTail(Guid rackId, ModuleInfo moduleInfo, bool forceInstall)
        {
            VirtualRack rackInfo = GetRackInfoByRackId(rackId);
            //不強制安裝,在拍直接安裝時會重架
            if (!forceInstall)
            {
                var result = CanAppendModule(rackId, moduleInfo, AppendDirection.Right);
                if (!result.Result)
                {
                    return new MyResult<Guid>() { Result = false, ReturnValue = default(Guid), ErrorMessage = result.ErrorMessage };
                }
            }

            // On success ReturnValue carries the Guid that AppendModule returns for the placed
            // module.
            return new MyResult<Guid>() { Result = true, ReturnValue = rackInfo.AppendModule(moduleInfo, AppendDirection.Right) };
        }

        public MyResult<Guid> AddModuleToFront(Guid rackId, int deviceId, bool forceInstall)
        {
            ModuleInfo moduleInfo = CreateModuleInfo(deviceId, false, false, IsMaster);
            return AddModuleToFront(rackId, moduleInfo, forceInstall);
        }
        /// <summary>
        /// Mirror of AddModuleToTail, using AppendDirection.Left for both the check and the append.
        /// </summary>
        public MyResult<Guid> AddModuleToFront(Guid rackId, ModuleInfo moduleInfo, bool forceInstall)
        {
            VirtualRack rackInfo = GetRackInfoByRackId(rackId);
            //不強制安裝,在拍直接安裝時會重架
            if (!forceInstall)
            {
                var result = CanAppendModule(rackId, moduleInfo, AppendDirection.Left);
                if (!result.Result)
                {
                    return new MyResult<Guid>() { Result = false, ReturnValue = default(Guid), ErrorMessage = result.ErrorMessage };
                }
            }

            return new MyResult<Guid>() { Result = true, ReturnValue = rackInfo.AppendModule(moduleInfo, AppendDirection.Left) };
        }

        /// <summary>
        /// No module exists yet at this point, so only the rack's own limit for the given direction
        /// is checked, not any module's install restriction.
        /// </summary>
        public MyResult CanAppendModuleForPreAddModule(Guid rackId, AppendDirection direction)
        {
            return GetRackInfoByRackId(rackId).CanAppendModuleByRackLimit(direction);
        }

        /// <summary>
        /// (前置平拍)(自身重複)可插入于同一行中的新模块，新模块将插在最末尾直接插模块或在特定的MODULE之后。回传新插入的模块id
        /// </summary>
        public MyResult<Guid> InsertSameModule(Guid rackId, Guid id, AppendDirection direction)
        {
            // When id is the empty Guid, the anchor is the rack's last module in the given
            // direction. Otherwise the anchor is the module with that id, so the copy lands beside
            // it.
            var srcModule = GetModuleInfo(rackId, id);
            var rackInfo = GetRackInfoByRackId(rackId);
            var lastModule = (id == default(Guid)) ? rackInfo.GetLastModule(direction) : rackInfo.GetModuleInfoById(id);
            var newModule = srcModule.Clone();

            // The clone is checked against the anchor before the rack changes. A failure returns
            // the check's message and inserts nothing.
            var result = CanInsertModule(rackInfo.Id, newModule, lastModule, direction);
            if (!result.Result)
            {
                return MyResult<Guid>.Failure(result.ErrorMessage);
            }
          
            return rackInfo.InsertModule(newModule, lastModule, direction, true);
        }

        /// <summary>
        /// Checks the rack limit and the install restriction for a module type given by device id.
        /// A failure returns the rack's own result so its message is kept.
        /// </summary>
        public MyResult CanAppendModule(Guid rackId, int deviceId, AppendDirection direction)
        {
            var rackLimit = GetRackInfoByRackId(rackId).CanAppendModuleByRackLimitAndInstallRestriction(direction, deviceId);
            if (!rackLimit.Result)
            {
                return rackLimit;
            }
            return new MyResult() { Result = true };
        }

        /// <summary>
        /// A module whose description defines no InstallRestrictions is accepted at once, without
        /// asking the rack, so the rack limit is not checked for it here.
        /// </summary>
        public virtual MyResult CanAppendModule(Guid rackId, ModuleBase srcModuleBase, AppendDirection direction)
        {
            if (srcModuleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.InstallRestrictions is null)
            {
                return new MyResult() { Result = true };
            }

            var rackLimit = GetRackInfoByRackId(rackId).CanAppendModuleByRackLimitAndInstallRestriction(direction, srcModuleBase);
            if (!rackLimit.Result)
            {
                return rackLimit;
            }

            return new MyResult() { Result = true };
        }

        /// <summary>
        /// Creates the module from deviceId and inserts it to the right of moduleId.
        /// </summary>
        public MyResult<Guid> InsertAfterModule(Guid rackId, Guid moduleId, int deviceId)
        {
            ModuleInfo srcModule = CreateModuleInfo(deviceId, false, false, IsMaster);
            return InsertAfterModule(rackId, moduleId, srcModule);
        }

        public MyResult<Guid> InsertAfterModule(Guid rackId, Guid moduleId, ModuleInfo srcModule)
        {
            VirtualRack rackInfo = GetRackInfoByRackId(rackId); ;
            ModuleInfo current = rackInfo.GetModuleInfoById(moduleId);

            // A failed check is wrapped in MyResult<Guid>, so the caller still gets its error
            // message.
            MyResult result = CanInsertModule(rackId, srcModule, current, AppendDirection.Right);
            if (!result.Result)
            {
                return new MyResult<Guid>(result);
            }

            return rackInfo.InsertModule(srcModule, current, AppendDirection.Right, true);
        }

        public MyResult<Guid> InsertBeforeModule(Guid rackId, Guid moduleId, int deviceId)
        {
            ModuleInfo srcModule = CreateModuleInfo(deviceId, false, false, IsMaster);
            return InsertBeforeModule(rackId, moduleId, srcModule);
        }

        /// <summary>
        /// Inserts srcModule to the left of moduleId. Unlike InsertAfterModule, a failed check
        /// returns an empty error message.
        /// </summary>
        public MyResult<Guid> InsertBeforeModule(Guid rackId, Guid moduleId, ModuleInfo srcModule)
        {
            VirtualRack rackInfo = GetRackInfoByRackId(rackId); ;
            ModuleInfo current = rackInfo.GetModuleInfoById(moduleId);

            if (!CanInsertModule(rackId, srcModule, current, AppendDirection.Left).Result)
            {
                return MyResult<Guid>.Failure(string.Empty);
            }

            return rackInfo.InsertModule(srcModule, current, AppendDirection.Left, true);
        }

        /// <summary>
        /// Moves a module beside dstModuleId on the given side, possibly into another rack. With
        /// forReal false, the checks run and MyResult.OK() is returned without moving anything.
        /// </summary>
        public MyResult MoveModule(Guid srcRackId, Guid srcModuleId, Guid dstRackId, Guid dstModuleId, AppendDirection direction, bool forReal)
        {
            var srcRack = GetRackInfoByRackId(srcRackId);
            var dstRack = GetRackInfoByRackId(dstRackId);
            if (srcRack is null || dstRack is null)
            {
                return MyResult.Failure(string.Empty);
            }
            ModuleInfo srcModule = srcRack.GetModuleInfoById(srcModuleId);
            ModuleInfo dstModule = dstRack.GetModuleInfoById(dstModuleId);

            // Dropping a module onto itself is refused.
            if (srcModule == dstModule)
            {
                return MyResult.Failure(string.Empty);
            }

            // Moving a cut module cancels its pending cut: the module state and slot cut marks are
            // reset and CopyCutSource is cleared. This happens before the dry-run return as well.
            if (srcModule.Modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Cut)
            {
                srcModule.Modulebase.FieldBus.HardwareConfiguration.ModuleState = default;
                ((IFunctionCardBehavior)srcModule.Modulebase.FieldBus.HardwareConfiguration).FunctionCardBox.FunctionCardSlotList.ForEach(x => x.IsCut = false);
                CopyCutSource.Clear();
            }

            // Only Left and Right are valid. A drop that would not change position, such as
            // dst.Left already being src with direction Left, is refused.
            switch (direction)
            {
                case AppendDirection.Left:
                    if (dstModule.Left == srcModule)
                    {
                        return MyResult.Failure(string.Empty);
                    }
                    break;
                case AppendDirection.Right:
                    if (dstModule.Right == srcModule)
                    {
                        return MyResult.Failure(string.Empty);
                    }
                    break;
                default:
                    return MyResult.Failure(string.Empty);
            }

            // The destination module's hardware configuration decides first whether the source
            // module may sit beside it on that side.
            if (!dstModule.Modulebase.FieldBus.HardwareConfiguration.CanAppendModule(srcModule.Modulebase, direction))
            {
                return MyResult.Failure(Message.MoveModuleFail);
            }

            // If no range rule is set, result is null and the range check is skipped.
            var result = _DeviceRangeRule?.CheckIfMoveModule(srcRackId, dstRackId, srcModule.Modulebase);
            if (result != null && !result.Result)
            {
                return MyResult.Failure(Message.MoveModuleFail + ": " + result.ErrorMessage);
            }
            //IO模组装在外框末端模组之后时,经由GUI拖拉后,IO模组预设插至首单位(right----left)----粗拉功能
            AppendDirection appendDirection = direction;
            // When the drop target is an ordinary I/O module, the side used for the install check
            // follows that module's own install position instead of the drop side; a main
            // module, group master or module without install restrictions keeps the requested side.
            if (!dstModule.Modulebase.IsMainModule && !dstModule.Modulebase.IsGroupMaster && !(dstModule.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.InstallRestrictions is null))
            {
                if (dstModule.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.InstallRestrictions.Position == ModulePosition.Right)
                {
                    appendDirection = AppendDirection.Right;
                }
                else
                {
                    appendDirection = AppendDirection.Left;
                }
            }

            // Within one rack the module count does not change, so only install restrictions are
            // checked. Across racks the destination's rack limit is checked as well.
            if (srcRackId == dstRackId)
            {
                if (!dstRack.CanAppendModuleByInstallRestriction(appendDirection, srcModule.Modulebase).Result)
                {
                    return MyResult.Failure(Message.MoveModuleFail);
                }
            }
            else
            {
                if (!dstRack.CanAppendModuleByRackLimitAndInstallRestriction(appendDirection, srcModule.Modulebase).Result)
                {
                    return MyResult.Failure(Message.MoveModuleFail);
                }
            }
            if (!forReal)
            {
                return MyResult.OK();
            }
            // The module is taken from the source rack before it is placed. Placement uses the
            // original drop direction, not appendDirection, which served only the install check.
            if (!srcRack.RemoveModuleByModuleId(srcModuleId))
            {
                return MyResult.Failure(Message.MoveModuleFail);
            }
            if (!dstRack.MoveModule(srcModule, dstModule, direction))
            {
                return MyResult.Failure(Message.MoveModuleFail);
            }
            return new MyResult();
        }

        /// <summary>
        /// Records a module, or one of its function-card slots, as the copy or cut source. It
        /// returns false for a missing module or module base, a module without a FunctionCardBox,
        /// or a group master.
        /// </summary>
        public bool CopyFunctionCardSlot(bool isCut, Guid rackId, Guid moduleId, int? FunctionCardPhysicalPortId)
        {
            var module = GetModuleInfo(rackId, moduleId);
            if (module is null)
            {
                return false;
            }
            var moduleBase = GetModuleBase(rackId, moduleId);
            if (moduleBase is null)
            {
                return false;
            }
            if ((moduleBase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox is null)
            {
                return false;
            }
            //CRE0301499: AHxxEH5bit外接模块不能接以太网卡,IFDxxEH有IO用,不能直接改当下模块line
            if (moduleBase.IsGroupMaster)
            {
                return false;
            }

            // Only one cut can be pending. If the previous source was a cut, its module state and
            // slot cut marks are reset before the new source is marked.
            if (CopyCutSource.IsCut)
            {
                var oldModule = GetModuleInfo(CopyCutSource.Element);
                if (oldModule != null)
                {
                    oldModule.Modulebase.FieldBus.HardwareConfiguration.ModuleState = default;
                    ((IFunctionCardBehavior)oldModule.Modulebase.FieldBus.HardwareConfiguration).FunctionCardBox.FunctionCardSlotList.ForEach(x => x.IsCut = false);
                }

            }
            // Only the slot whose PhysicalPortId equals the argument gets IsCut. A null port id
            // matches only slots whose PhysicalPortId is also null.
            FunctionCardSlot functionCardSlot = (moduleBase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.FunctionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == FunctionCardPhysicalPortId);
            if (!(functionCardSlot is null))
            {
                functionCardSlot.IsCut = isCut;
            }

            var oldElement = new BuildingBlock()
            {
                NodeId = Id,
                RackId = rackId,
                ModuleId = moduleId,
                FunctionCardPhysicalPortId = FunctionCardPhysicalPortId
            };

            // The slot type is read through the ModuleInfo path. If no slot matches, the method
            // returns false without recording the source, although IsCut may already have been set
            // above.
            var oldFunctioncardSlot = (module.Modulebase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.FunctionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == FunctionCardPhysicalPortId);
            if (oldFunctioncardSlot == null)
            {
                return false;
            }

            SetCopyFunctionCardSlot(isCut, oldElement, oldFunctioncardSlot.Type);
            return true;
        }

        /// <summary>
        /// Overwrites IsCut, Element and FunctionCardSlotType on the shared CopyCutSource and
        /// leaves its other fields alone.
        /// </summary>
        public void SetCopyFunctionCardSlot(bool isCut, BuildingBlock OldElement, FunctionCardSlotType oldFunctionCardSlot)
        {
            CopyCutSource.IsCut = isCut;
            CopyCutSource.Element = OldElement;
            CopyCutSource.FunctionCardSlotType = oldFunctionCardSlot;
        }

        /// <summary>
        /// Tests a cut-paste by doing it: the module is removed from its source and inserted at the
        /// destination. Rollback then always runs, on success as well, so the layout ends as it
        /// started.
        /// </summary>
        public MyResult<BuildingBlock> CanPasteCutModule(Guid dstRackId, Guid dstModuleId, AppendDirection direction)
        {
            var isNofifyComplete = false;
            if (CopyCutSource.ModuleInfo == null)
            {
                return MyResult<BuildingBlock>.Failure("CopyCutSource is empty");
            }

            Guid returnDstModuleId = default(Guid);
            var moduleInfo = CopyCutSource.ModuleInfo;
            var syncId = moduleInfo.SyncId.Value;
            var oldModuleId = moduleInfo.Id;
            // Global notifications stay suspended from here to every return, and each exit path
            // resumes them, so the trial moves are not broadcast.
            GlobalMyEventHandlerNotify.SuspendNotify();
            // The module's left neighbour is the reinsertion anchor. If it has none, its right
            // neighbour is used instead.
            var left = CopyCutSource.ModuleInfo.Left;
            if (left == null)
            {
                left = CopyCutSource.ModuleInfo.Right;
            }

            var rackInfoSrc = GetRackInfoByRackId(CopyCutSource.Element.RackId);
            // Rollback reinserts the module beside the anchor, trying Right and then Left, and
            // restores its original Id and SyncId. As a local function it reads returnDstModuleId
            // when called, so the final call sees the id set by the insert.
            void Rollback()
            {
                if (!rackInfoSrc.InsertModule(moduleInfo, left, AppendDirection.Right, true).Result)
                {
                    rackInfoSrc.InsertModule(moduleInfo, left, AppendDirection.Left, true);
                }
                moduleInfo.Id = oldModuleId;
                moduleInfo.SyncId.Value = syncId;
                CopyModule(CopyCutSource.IsCut, dstRackId, returnDstModuleId, null);
                UpdateDeviceRange();
            }

            if (!rackInfoSrc.RemoveModuleByModuleId(CopyCutSource.Element.ModuleId))
            {
                Rollback();
                GlobalMyEventHandlerNotify.ResumeNotify();
                return MyResult<BuildingBlock>.Failure("can not remove");
            }
            // The device range is recalculated after the removal so the destination checks see the
            // layout without the module.
            UpdateDeviceRange();
            var rackInfo = GetRackInfoByRackId(dstRackId);
            // With an empty dstModuleId nothing is inserted, and the result is OK with an empty
            // ModuleId after rollback.
            if (dstModuleId != default(Guid))
            {
                var dstModule = rackInfo.GetModuleInfoById(dstModuleId);
                // An unknown destination id falls back to the rack's last module in the requested
                // direction.
                if (dstModule == null)
                {
                    dstModule = rackInfo.GetLastModule(direction);
                }
                var resultForInsert = CanInsertModule(dstRackId, moduleInfo, dstModule, direction);
                if (!resultForInsert.Result)
                {
                    Rollback();
                    GlobalMyEventHandlerNotify.ResumeNotify();
                    return MyResult<BuildingBlock>.Failure(resultForInsert.ErrorMessage);
                }
                // Passes false as InsertModule's last argument, the flag that PasteCopyModule
                // drives from forReal.
                var installResult = rackInfo.InsertModule(moduleInfo, dstModule, direction, isNofifyComplete);
                if (!installResult.Result)
                {
                    Rollback();
                    GlobalMyEventHandlerNotify.ResumeNotify();
                    return MyResult<BuildingBlock>.Failure(installResult.ErrorMessage);
                }
                returnDstModuleId = installResult.ReturnValue;
            }

            Rollback();
            GlobalMyEventHandlerNotify.ResumeNotify();
            return MyResult<BuildingBlock>.OK(new BuildingBlock() { NodeId = Id, RackId = dstRackId, ModuleId = returnDstModuleId });
        }

        /// <summary>
        /// Actually moves the cut module. On success and on most failures a pending cut is cleared,
        /// while a copy source is kept for later pastes.
        /// </summary>
        public MyResult<BuildingBlock> PasteCutModule(Guid dstRackId, Guid dstModuleId, AppendDirection direction)
        {
            if (CopyCutSource.ModuleInfo == null)
            {
                return MyResult<BuildingBlock>.Failure("CopyCutSource is empty");
            }
            Guid returnDstModuleId = default(Guid);
            var moduleInfo = CopyCutSource.ModuleInfo;
            var syncId = moduleInfo.SyncId.Value;
            var oldModuleId = moduleInfo.Id;
            var left = CopyCutSource.ModuleInfo.Left;
            // Resets the module's state and its slot cut marks, then empties CopyCutSource. It is
            // called only when the source was a cut.
            void CopyCutClear()
            {
                moduleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState = default;
                ((IFunctionCardBehavior)moduleInfo.Modulebase.FieldBus.HardwareConfiguration).FunctionCardBox.FunctionCardSlotList.ForEach(x => x.IsCut = false);
                CopyCutSource.Clear();
            }
            // A source module with no left neighbour is refused with the power/CPU message. There
            // is no fallback to the right neighbour here.
            if (left is null)
            {
                if (CopyCutSource.IsCut)
                {
                    CopyCutClear();
                }
                return MyResult<BuildingBlock>.Failure("Power/CPU Module can not be Pasted.");
            }

            var rackInfoDst = GetRackInfoByRackId(dstRackId);
            // With an empty dstModuleId nothing is removed or inserted, but the cut is still
            // cleared and OK is returned with an empty ModuleId.
            if (dstModuleId != default(Guid))
            {
                var rackInfoSrc = GetRackInfoByRackId(CopyCutSource.Element.RackId);
                // Here rollback only reinserts the module to the right of its former left
                // neighbour.
                void Rollback()
                {
                    rackInfoSrc.InsertModule(moduleInfo, left, AppendDirection.Right, true);
                }
                if (!rackInfoSrc.RemoveModuleByModuleId(CopyCutSource.Element.ModuleId))
                {
                    Rollback();
                    if (CopyCutSource.IsCut)
                    {
                        CopyCutClear();
                    }
                    return MyResult<BuildingBlock>.Failure("can not remove");
                }

                // An unknown destination id falls back to the rack's last module in the requested
                // direction.
                var dstModule = rackInfoDst.GetModuleInfoById(dstModuleId);
                if (dstModule == null)
                {
                    dstModule = rackInfoDst.GetLastModule(direction);
                }
                var resultForInsert = CanInsertModule(dstRackId, moduleInfo, dstModule, direction);
                if (!resultForInsert.Result)
                {
                    Rollback();
                    if (CopyCutSource.IsCut)
                    {
                        CopyCutClear();
                    }
                    return MyResult<BuildingBlock>.Failure(resultForInsert.ErrorMessage);
                }
                var result = rackInfoDst.InsertModule(moduleInfo, dstModule, direction, true);
                if (!result.Result)
                {
                    Rollback();
                    if (CopyCutSource.IsCut)
                    {
                        CopyCutClear();
                    }
                    return MyResult<BuildingBlock>.Failure(result.ErrorMessage);
                }
                returnDstModuleId = result.ReturnValue;
            }

            // After insertion the module gets its original Id and SyncId back, whatever insertion
            // did to them, so references to it stay valid.
            moduleInfo.Id = oldModuleId;
            moduleInfo.SyncId.Value = syncId;
            if (CopyCutSource.IsCut)
            {
                CopyCutClear();
            }
            return MyResult<BuildingBlock>.OK(new BuildingBlock() { NodeId = Id, RackId = dstRackId, ModuleId = returnDstModuleId });
        }

        /// <summary>
        /// Pastes a clone, so the copy source stays unchanged and can be pasted again. No rollback
        /// is needed because the source rack is never touched.
        /// </summary>
        public MyResult<BuildingBlock> PasteCopyModule(Guid rackId, Guid moduleId, AppendDirection direction, bool forReal)
        {
            if (CopyCutSource.ModuleInfo == null)
            {
                return MyResult<BuildingBlock>.Failure("CopyCutSource is empty");
            }
            Guid returnDstModuleId = default(Guid);
            var moduleInfo = CopyCutSource.ModuleInfo.Clone();

            var rackInfoDst = GetRackInfoByRackId(rackId);
            // With an empty moduleId nothing is inserted, and the result is OK with an empty
            // ModuleId.
            if (moduleId != default(Guid))
            {
                var dstModule = rackInfoDst.GetModuleInfoById(moduleId);
                if (dstModule == null)
                {
                    dstModule = rackInfoDst.GetLastModule(direction);
                }
                var resultForInsert = CanInsertModule(rackId, moduleInfo, dstModule, direction);
                if (!resultForInsert.Result)
                {
                    return MyResult<BuildingBlock>.Failure(resultForInsert.ErrorMessage);
                }

                // forReal is passed on to InsertModule, which with false only runs its checks and
                // returns the empty id, so a non-real paste inserts nothing.
                var installResult = rackInfoDst.InsertModule(moduleInfo, dstModule, direction, forReal);
                if (!installResult.Result)
                {
                    return MyResult<BuildingBlock>.Failure(installResult.ErrorMessage);
                }
                returnDstModuleId = installResult.ReturnValue;
            }

            return MyResult<BuildingBlock>.OK(new BuildingBlock() { NodeId = Id, RackId = rackId, ModuleId = returnDstModuleId });
        }

        /// <summary>
        /// Returns null when the rack is unknown or has no group master.
        /// </summary>
        public ModuleBase GetGroupMasterModuleBase(Guid rackId)
        {
            VirtualRack rackInfo = GetRackInfoByRackId(rackId);
            if (rackInfo == null)
            {
                return null;
            }
            ModuleInfo moduleInfo = rackInfo.GetGroupMasterModuleInfo();
            if (moduleInfo == null)
            {
                return null;
            }
            return moduleInfo.Modulebase;
        }

        /// <summary>
        /// A rack holding both kinds returns its main module; otherwise its group master, or null
        /// if it has neither or the rack is unknown.
        /// </summary>
        public ModuleInfo GetRackMainModuleInfo(Guid rackId)
        {
            var rackInfo = GetRackInfoByRackId(rackId);
            if (rackInfo == null)
            {
                return null;
            }
            var moduleInfoList = rackInfo.GetModuleInfoList();
            var mainModule = moduleInfoList.FirstOrDefault(x => x.IsMainModule);
            if (mainModule != null)
            {
                return mainModule;
            }

            var groupMaster = moduleInfoList.FirstOrDefault(x => x.IsGroupMaster);
            if (groupMaster != null)
            {
                return groupMaster;
            }

            return null;
        }

        public ModuleBase GetRackMainModuleBase(Guid rackId)
        {
            var moduleInfo = GetRackMainModuleInfo(rackId);
            if (moduleInfo == null)
            {
                return null;
            }
            return moduleInfo.Modulebase;
        }

        /// <summary>
        /// Returns the head module of a neighbouring rack in GetAllRackId order: the next rack, or
        /// the previous one for the last rack. With a single rack it returns that rack's own head
        /// module.
        /// </summary>
        public ModuleBase GetNextGroupMaster(Guid rackId)
        {
            var rackIdList = GetAllRackId().ToList();
            if (rackIdList.Count == 1)
            {
                return GetRackMainModuleBase(rackId);
            }

            // For ids [A, B, C], B gives C and C gives B. An id not in the list gives index -1,
            // which selects A.
            var index = rackIdList.IndexOf(rackId);
            var nextRackId = (rackIdList.Count > (index + 1)) ? rackIdList[index + 1] : rackIdList[index - 1];          
            return GetRackMainModuleBase(nextRackId);
        }
    }
}
