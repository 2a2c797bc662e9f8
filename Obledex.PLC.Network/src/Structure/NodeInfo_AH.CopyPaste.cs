/*
 * Handles copy, cut and paste of modules and racks within one node, plus rack lookup by id. A copy
 * or cut first records its source in CopyCutSource, and the paste methods read it back from there.
 * A cut source carries a cut module or rack state until a successful paste, or a new CopyCutRack
 * call, resets it. Module pastes check the destination rack, slot, install restriction and address
 * range, and a forReal flag lets callers test a paste without committing it. Rack pastes either
 * move a cut rack inside RackInfoList or build a new rack filled with clones of the source
 * modules.
 */
using Obledex.PLC.Common.Interface;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.ProjectFile.V0003;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obledex.PLC.Network.Structure
{
    internal partial class NodeInfo_AH : NodeInfoBase
    {
        /// <summary>
        /// Trial run of a cut-paste. It does the real removal and a trial add (forReal false), then
        /// always calls Rollback before returning, so the caller learns whether the paste works and
        /// which id it would give. Notifications are suspended first, and every later return pairs
        /// Rollback with ResumeNotify so the temporary moves raise no events.
        /// </summary>
        public MyResult<BuildingBlock> CanPasteCutModule(Guid dstRackId, int dstSlotIndex)
        {
            var forReal = false;
            if (CopyCutSource.ModuleInfo == null)
                return MyResult<BuildingBlock>.Failure("CopyCutSource is empty");
#pragma warning disable IDE0017 // Simplify object initialization
            // The local Rollback captures this variable rather than its value. It stays Guid.Empty
            // on the early failure paths and holds the trial add's id once that id is stored
            // below.
            var clonedId = new Guid();
#pragma warning restore IDE0017 // Simplify object initialization
            var srcModule = CopyCutSource.ModuleInfo;
            // Id and SyncId are saved before any move so Rollback can put them back on the same
            // module object after it is removed and re-added.
            var oldSyncId = srcModule.SyncId.Value;
            var oldModuleId = srcModule.Id;

            GlobalMyEventHandlerNotify.SuspendNotify();
            var rackInfoSrc = this.GetEntityRackByRackId(CopyCutSource.Element.RackId);
            // Re-adds the module to its original slot for real, restores its saved ids, passes the
            // cut flag, destination rack and captured id to CopyModule, and recalculates device
            // ranges. It runs on every failure path and also after success.
            void Rollback()
            {
                rackInfoSrc.AddModuleToSlot(srcModule, CopyCutSource.Element.SlotIndex, true);
                srcModule.Id = oldModuleId;
                srcModule.SyncId.Value = oldSyncId;
                this.CopyModule(CopyCutSource.IsCut, dstRackId, clonedId);
                this.UpdateDeviceRange();
            }

            var rackInfoDst = this.GetEntityRackByRackId(dstRackId);
            if (rackInfoDst == null)
            {
                Rollback();
                GlobalMyEventHandlerNotify.ResumeNotify();
                return MyResult<BuildingBlock>.Failure(string.Empty);
            }

            if (rackInfoDst.GetModuleInfoBySlotIndex(dstSlotIndex) != null)
            {
                Rollback();
                GlobalMyEventHandlerNotify.ResumeNotify();
                return MyResult<BuildingBlock>.Failure(string.Empty);
            }

            var ret = this.CheckModuleIntallRestriction(rackInfoDst, srcModule);
            if (!ret.Result)
            {
                Rollback();
                GlobalMyEventHandlerNotify.ResumeNotify();
                return MyResult<BuildingBlock>.Failure(ret.ErrorMessage);
            }

            // The module leaves its source before the trial add, matching the order of the real
            // move in PasteCutModule. Device ranges are then recalculated for the node without it.
            if (!rackInfoSrc.RemoveModuleByModuleId(CopyCutSource.Element.ModuleId))
            {
                Rollback();
                GlobalMyEventHandlerNotify.ResumeNotify();
                return MyResult<BuildingBlock>.Failure("can not remove");
            }
            this.UpdateDeviceRange();

            var retAdd = rackInfoDst.AddModuleToSlot(srcModule, dstSlotIndex, forReal);
            if (!retAdd.Result)
            {
                Rollback();
                GlobalMyEventHandlerNotify.ResumeNotify();
                return MyResult<BuildingBlock>.Failure(string.Empty);
            }
            clonedId = retAdd.ReturnValue;
            // Success also rolls back; the result only reports the id the paste would produce.
            Rollback();
            GlobalMyEventHandlerNotify.ResumeNotify();
            return MyResult<BuildingBlock>.OK(new BuildingBlock { NodeId = this.Id, RackId = dstRackId, ModuleId = clonedId });
        }
        /// <summary>
        /// Real move of the cut module, in the same order as CanPasteCutModule but with a committed
        /// add and without suspending notifications. On success the module keeps its old Id and
        /// SyncId, the cut state is cleared, and master and redundant racks are synced.
        /// </summary>
        public MyResult<BuildingBlock> PasteCutModule(Guid rackId, int slotIndex)
        {
            if (CopyCutSource.ModuleInfo == null)
                return MyResult<BuildingBlock>.Failure("CopyCutSource is empty");
#pragma warning disable IDE0017 // Simplify object initialization
            var clonedId = new Guid();
#pragma warning restore IDE0017 // Simplify object initialization
            var srcModule = CopyCutSource.ModuleInfo;
            var oldSyncId = srcModule.SyncId.Value;
            var oldModuleId = srcModule.Id;

            var rackInfoSrc = this.GetEntityRackByRackId(CopyCutSource.Element.RackId);
            void Rollback()
            {
                rackInfoSrc.AddModuleToSlot(srcModule, CopyCutSource.Element.SlotIndex, true);
                srcModule.Id = oldModuleId;
                srcModule.SyncId.Value = oldSyncId;
                this.CopyModule(CopyCutSource.IsCut, rackId, clonedId);
                this.UpdateDeviceRange();
            }

            // Returns the module to ModuleOK, clears IsCut on every function card slot, and
            // empties CopyCutSource. It is called only when the source was a cut, so a copy source
            // stays available for more pastes.
            void CopyCutClear()
            {
                srcModule.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.ModuleOK;
                ((srcModule.Modulebase.FieldBus.HardwareConfiguration) as IFunctionCardBehavior).FunctionCardBox.FunctionCardSlotList.ForEach(x => x.IsCut = false);
                CopyCutSource.Clear();
            }

            var rackInfoDst = this.GetEntityRackByRackId(rackId);
            if (rackInfoDst == null)
            {
                Rollback();
                if (CopyCutSource.IsCut)
                    CopyCutClear();
                return MyResult<BuildingBlock>.Failure(string.Empty);
            }

            // An occupied slot returns without Rollback or CopyCutClear, leaving the cut source
            // set.
            if (rackInfoDst.GetModuleInfoBySlotIndex(slotIndex) != null)
                return MyResult<BuildingBlock>.Failure(string.Empty);

            // A restriction failure rolls back but keeps the cut source set.
            var ret = this.CheckModuleIntallRestriction(rackInfoDst, srcModule);
            if (!ret.Result)
            {
                Rollback();
                return MyResult<BuildingBlock>.Failure(ret.ErrorMessage);
            }

            if (!rackInfoSrc.RemoveModuleByModuleId(CopyCutSource.Element.ModuleId))
            {
                Rollback();
                if (CopyCutSource.IsCut)
                    CopyCutClear();
                return MyResult<BuildingBlock>.Failure("can not remove");
            }

            var retAdd = rackInfoDst.AddModuleToSlot(srcModule, slotIndex, true);
            if (!retAdd.Result)
            {
                Rollback();
                if (CopyCutSource.IsCut)
                    CopyCutClear();
                return MyResult<BuildingBlock>.Failure(string.Empty);
            }
            clonedId = retAdd.ReturnValue;
            // The saved Id and SyncId go back onto the moved module object. clonedId still holds
            // the id returned by the add, and that id is what the result reports.
            srcModule.Id = oldModuleId;
            srcModule.SyncId.Value = oldSyncId;

            if (CopyCutSource.IsCut)
                CopyCutClear();

            SyncMasterRackAndRedundantRack();
            return MyResult<BuildingBlock>.OK(new BuildingBlock { NodeId = this.Id, RackId = rackId, ModuleId = clonedId });
        }
        /// <summary>
        /// Pastes a clone of the copied module and leaves the source and CopyCutSource untouched,
        /// so the same copy can be pasted again. The checks run in this order: destination rack,
        /// install restriction, address range, then the add. The first failure returns its message,
        /// or an empty one.
        /// </summary>
        public MyResult<BuildingBlock> PasteCopyModule(Guid dstRackId, int dstSlotIndex, bool forReal)
        {
            if (CopyCutSource.ModuleInfo == null)
                return MyResult<BuildingBlock>.Failure("CopyCutSource is empty");
#pragma warning disable IDE0017 // Simplify object initialization
            var clonedId = new Guid();
#pragma warning restore IDE0017 // Simplify object initialization
            var srcModule = CopyCutSource.ModuleInfo.Clone();
            var rackInfoDst = this.GetEntityRackByRackId(dstRackId);
            if (rackInfoDst == null)
                return MyResult<BuildingBlock>.Failure(string.Empty);
            var ret = this.CheckModuleIntallRestriction(rackInfoDst, srcModule);
            if (!ret.Result)
                return MyResult<BuildingBlock>.Failure(ret.ErrorMessage);

            // With no range rule, retRange is null and the range check passes. The rule is called
            // even when forReal is false.
            var retRange = _DeviceRangeRule?.SetCreateModule(srcModule.Modulebase);
            if (retRange != null && !retRange.Result)
                return MyResult<BuildingBlock>.Failure(retRange.ErrorMessage);

            var retAdd = rackInfoDst.AddModuleToSlot(srcModule, dstSlotIndex, forReal);
            if (!retAdd.Result)
                return MyResult<BuildingBlock>.Failure(string.Empty);

            clonedId = retAdd.ReturnValue;
            // Only a committed paste syncs the master rack with the redundant rack.
            if (forReal)
            {
                SyncMasterRackAndRedundantRack();
            }

            return MyResult<BuildingBlock>.OK(new BuildingBlock { NodeId = this.Id, RackId = dstRackId, ModuleId = clonedId });
        }

        /// <summary>
        /// Records a rack as the copy/cut source. First it resets the marking of an earlier cut
        /// source, whether module (state and function card IsCut flags) or rack (RackOK), so that
        /// source no longer shows as cut. It always returns true.
        /// </summary>
        public bool CopyCutRack(bool isCut, Guid rackId)
        {
            if (CopyCutSource.IsModuleSource)
            {
                if (CopyCutSource.IsCut && CopyCutSource.ModuleInfo != null)
                {
                    var info = this.GetModuleInfo(CopyCutSource.Element);
                    if (info != null)
                    {
                        info.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.ModuleOK;
                        ((info.Modulebase.FieldBus.HardwareConfiguration) as IFunctionCardBehavior).FunctionCardBox.FunctionCardSlotList.ForEach(x => x.IsCut = false);
                    }
                }
            }
            else
            {
                if (CopyCutSource.IsCut)
                {
                    var rackInfoSrc = this.GetEntityRackByRackId(CopyCutSource.Element.RackId);
                    if (rackInfoSrc != null)
                        rackInfoSrc.RackState = RackState.RackOK;
                }
            }

            var buildingBlock = new BuildingBlock()
            {
                NodeId = this.Id,
                RackId = rackId,
            };

            SetCopyRack(isCut, buildingBlock);

            // Only a cut marks the rack as CopyCutSource; a copied rack keeps its state.
            if (isCut)
                this.GetEntityRackByRackId(rackId).RackState = RackState.CopyCutSource;

            return true;
        }
        /// <summary>
        /// Pastes the rack recorded by CopyCutRack. A cut moves the source rack inside
        /// RackInfoList; a copy adds a new rack of the same product and clones each module into it.
        /// With forReal false it returns true once the checks pass and changes nothing. It returns
        /// false for a module source, an empty rackId or any failed check.
        /// </summary>
        public bool PasteRack(Guid rackId, bool forReal, bool isAppend = false)
        {
            void MoveRackListItem(List<EntityRack> list, int oldIndex, int newIndex)
            {
                var item = list[oldIndex];
                list.RemoveAt(oldIndex);
                list.Insert(newIndex, item);
            }
            void CopyCutClear()
            {
                GetEntityRackByRackId(CopyCutSource.Element.RackId).RackState = RackState.RackOK;
                CopyCutSource.Clear();
            }
            if (!CopyCutSource.IsModuleSource)
            {
                if (rackId != new Guid())
                {
                    // A cut rack pasted onto itself is refused unless appending, and no rack may
                    // be pasted at the main module rack.
                    if (CopyCutSource.IsCut && CopyCutSource.Element.RackId == rackId && !isAppend)
                        return false;

                    if (this.IsMainModuleRack(rackId))
                        return false;

                    var srcRackId = CopyCutSource.Element.RackId;
                    if (srcRackId != new Guid())
                    {
                        int srcRackIndex = GetRackIndexByRackId(srcRackId);
                        int dstRackIndex = GetRackIndexByRackId(rackId);

                        if (CopyCutSource.IsCut)
                        {
                            // A source index of zero or below is refused, so the rack at index 0
                            // is never moved.
                            if (srcRackIndex <= 0)
                                return false;
                            // Removing the source shifts later racks down by one. Example: source
                            // at 1, destination at 3; after removal the destination rack sits at
                            // 2, so inserting at 2 puts the moved rack just before it.
                            if (dstRackIndex > srcRackIndex)
                                dstRackIndex--;

                            // Append targets the last index as counted by GetAllRackId.
                            if (isAppend)
                                dstRackIndex = GetAllRackId().Count() - 1;

                            if (!forReal)
                                return true;

                            MoveRackListItem(RackInfoList, srcRackIndex, dstRackIndex);

                            CopyCutClear();

                            // Listeners receive the rack's index before and after the move, plus
                            // the destination rack id.
                            InsertedRackNotify.Invoke(new InsertedRackEventArgs { SrcRackId = srcRackId, SrcRackOrgainalIndex = srcRackIndex, SrcRackChangedIndex = dstRackIndex, DstRackId = rackId });
                            return true;

                        }
                        else
                        {
                            var srcRackInfo = this.GetEntityRackByRackId(srcRackId);
                            if (srcRackInfo == null)
                                return false;
                            // A copy needs the source rack's product code to resolve to a device
                            // id, and CanAddRack must allow one more rack.
                            MyResult<long> ret = DiaReader.GetDiaDeviceIdByProdCode(srcRackInfo.DdfInfo.Product.ProductInformation.ProdCode);
                            if (ret.Result && CanAddRack())
                            {
                                if (!forReal)
                                    return true;

                                // Outside append mode, the new rack is added relative to the rack
                                // one index before the destination.
                                dstRackIndex = dstRackIndex - 1;
                                Guid retId;

                                if (isAppend)
                                    retId = AddRackInfo((int)ret.ReturnValue);
                                else
                                    retId = AddRackInfo((int)ret.ReturnValue, GetRackIdByRackIndex(dstRackIndex));

                                // An empty id means AddRackInfo added no rack, and the method
                                // falls through to false.
                                if (retId != new Guid())
                                {
                                    foreach (var item in srcRackInfo.GetModuleInfoList())
                                    {
                                        // Each clone goes into the slot index its original held on
                                        // the source rack.
                                        var srcSlotIndex = srcRackInfo.GetSlotIndex(item.Id);
                                        var org = item.Clone();
                                        var retdr = _DeviceRangeRule?.SetCreateModule(org.Modulebase);
                                        // Each cloned module must get an address range. The first
                                        // failure returns false and leaves the new rack partly
                                        // filled; with no range rule, the check is skipped.
                                        if (retdr == null || retdr.Result)
                                        {
                                            this.GetEntityRackByRackId(retId).AddModuleToSlot(org, srcSlotIndex, true);
                                        }
                                        else
                                            return false;
                                    }

                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Finds any rack by id, and returns the redundant rack whether or not redundant mode is
        /// on. Guid.Empty gives null.
        /// </summary>
        public override RackInfo GetRackInfoByRackId(Guid rackId)
        {
            if (rackId == default)
                return null;

            if (RedundantRackInfo != null && RedundantRackInfo.Id == rackId)
                return RedundantRackInfo;

            return RackInfoList.FirstOrDefault(x => x.Id == rackId);
        }

        /// <summary>
        /// Unlike GetRackInfoByRackId, this returns the redundant rack only when
        /// IsRedundantModeEnabled yields true. A null or false result sends the search to
        /// RackInfoList alone.
        /// </summary>
        public EntityRack GetEntityRackByRackId(Guid rackId)
        {
            if (rackId == default)
                return null;

            var isRedundantMode = IsRedundantModeEnabled();
            if (isRedundantMode.HasValue && isRedundantMode.Value && RedundantRackInfo != null && RedundantRackInfo.Id == rackId)
                return RedundantRackInfo;

            return RackInfoList.FirstOrDefault(x => x.Id == rackId);
        }
    }
}
