/*
 * Models one group of modules mounted side by side, keeping membership in a list and the physical
 * left-to-right order in each module's Left and Right links. Adding, moving and removing update
 * both the list and the links, number new modules from the counter given to the constructor, and
 * then raise the matching notification. Before a module is appended or inserted, checks consult
 * the group's reference module (the main module, else the first group master): its slot counts cap
 * each side and its product catalog limits which products fit there. Ordered reads walk the links
 * from the leftmost module.
 */
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Language;
using Obledex.PLC.Network.DeviceBase;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obledex.PLC.Network.Structure
{
    /// <summary>
    /// A group with any main module is treated as the main group; every other group is treated as a
    /// remote group, which changes its display name and the SupportGroup check.
    /// </summary>
    class VirtualRack : RackInfo, IVirtualRackNotify
    {
        #region Member Variable
        /// <summary>
        /// Membership only: the list is in insertion order, while placement lives only in the
        /// Left/Right links. Id lookups search this list; ordered reads walk the links.
        /// </summary>
        private List<ModuleInfo> _moduleInfoList;
        #endregion

        #region NotifyCollection
        /// <summary>
        /// Both constructors create every handler before any method runs, so the Invoke calls below
        /// find them non-null unless a caller replaces them.
        /// </summary>
        public MyEventHandler<AddedFirstModuleEventArgs> AddedFirstModuleNotify { get; set; }
        public MyEventHandler<AppendedModuleEventArgs> AppendedModuleNotify { get; set; }
        public MyEventHandler<InsertedModuleEventArgs> InsertedModuleNotifty { get; set; }
        /// <summary>
        /// Raised while the module is still listed; RemoveModuleNotifty gets the same argument
        /// object after the module has left the list.
        /// </summary>
        public MyEventHandler<RemoveModuleEventArgs> WillRemoveModuleNotifty { get; set; }
        public MyEventHandler<RemoveModuleEventArgs> RemoveModuleNotifty { get; set; }
        public MyEventHandler<MoveToUnplugListEventArgs> MoveToUnplugListNotify { get; set; }
        #endregion

        #region Property
        public override string ShowName =>
            IsMainModuleGroup() ? Language.Message.CpuGroup : Language.Message.GroupName;
        #endregion

        #region Constructor & Destructor
        /// <summary>
        /// Stores the counter used to number modules, creates every handler, then starts with an
        /// empty module list through Parser.
        /// </summary>
        public VirtualRack(int deviceId, ReferenceInt autoSyncId)
        {
            _autoSyncId = autoSyncId;

            #region Register NotifyCollection
            AddedFirstModuleNotify = new MyEventHandler<AddedFirstModuleEventArgs>();
            AppendedModuleNotify = new MyEventHandler<AppendedModuleEventArgs>();
            InsertedModuleNotifty = new MyEventHandler<InsertedModuleEventArgs>();
            WillRemoveModuleNotifty = new MyEventHandler<RemoveModuleEventArgs>();
            RemoveModuleNotifty = new MyEventHandler<RemoveModuleEventArgs>();
            MoveToUnplugListNotify = new MyEventHandler<MoveToUnplugListEventArgs>();
            #endregion

            Parser(deviceId);
        }

        /// <summary>
        /// Used by Clone: takes the source's modules in left-to-right order, clones each one and
        /// chains it to the previous clone, so the new list is in rack order. No new sync ids are
        /// drawn.
        /// </summary>
        private VirtualRack(ReferenceInt autoSyncId, VirtualRack virtualRack)
        {
            _autoSyncId = autoSyncId;

            #region Register NotifyCollection
            AddedFirstModuleNotify = new MyEventHandler<AddedFirstModuleEventArgs>();
            AppendedModuleNotify = new MyEventHandler<AppendedModuleEventArgs>();
            InsertedModuleNotifty = new MyEventHandler<InsertedModuleEventArgs>();
            WillRemoveModuleNotifty = new MyEventHandler<RemoveModuleEventArgs>();
            RemoveModuleNotifty = new MyEventHandler<RemoveModuleEventArgs>();
            MoveToUnplugListNotify = new MyEventHandler<MoveToUnplugListEventArgs>();
            #endregion

            _moduleInfoList = new List<ModuleInfo>();
            ModuleInfo previous = null;
            foreach (ModuleInfo item in virtualRack.GetModuleInfoList())
            {
                ModuleInfo clone = item.Clone();
                // Left is set to the previous clone and Right is set to null, then filled by the
                // next clone, so the links of each clone point only at other clones.
                clone.Left = previous;
                clone.Right = null;
                if (previous != null)
                    previous.Right = clone;
                _moduleInfoList.Add(clone);
                previous = clone;
            }
        }
        #endregion

        #region Method Function
        /// <summary>
        /// Gives the module a new sync id and lists it with no links and no limit check.
        /// GetLastModule starts its walk from the first listed module, so this module becomes that
        /// start only if the list was empty.
        /// </summary>
        public Guid AddFirstModule(ModuleInfo module)
        {
            module.SyncId.Value = _autoSyncId.SafeIncrement();
            _moduleInfoList.Add(module);

            AddedFirstModuleNotify.Invoke(new AddedFirstModuleEventArgs()
            {
                RackId = Id,
                ModuleId = module.Id
            });

            return module.Id;
        }

        /// <summary>
        /// Attaches the module at the outer end of the chain and returns its id, or Guid.Empty when
        /// the side's slot limit is reached or the end module refuses the neighbour. Example: chain
        /// A-B, direction Right: the end is B, so B.Right becomes M and M.Left becomes B, giving
        /// A-B-M.
        /// </summary>
        public Guid AppendModule(ModuleInfo module, AppendDirection direction)
        {
            if (!CanAppendModuleByRackLimit(direction).Result)
                return default;

            // The configuration of this end module, not that of the reference module, decides
            // whether the new neighbour fits.
            var lastModuleInfo = GetLastModule(direction);
            if(!lastModuleInfo.Modulebase.FieldBus.HardwareConfiguration.CanAppendModule(module.Modulebase,direction))
                return default;


            switch (direction)
            {
                case AppendDirection.Left:
                    lastModuleInfo.Left = module;
                    module.Right = lastModuleInfo;
                    module.SyncId.Value = _autoSyncId.SafeIncrement();
                    _moduleInfoList.Add(module);
                    break;
                case AppendDirection.Right:
                    lastModuleInfo.Right = module;
                    module.Left = lastModuleInfo;
                    module.SyncId.Value = _autoSyncId.SafeIncrement();
                    _moduleInfoList.Add(module);
                    // Only right-side appends move the new module to the latest Ddf version.
                    module.Modulebase.FieldBus.HardwareConfiguration.ChangeToLatestDdfVersion();

                    break;
                default:

                    return default;
            }

            AppendedModuleNotify.Invoke(new AppendedModuleEventArgs()
            {
                RackId = Id,
                ModuleId = module.Id,
                Direction = direction
            });

            return module.Id;
        }

        /// <summary>
        /// Joins the source's old neighbours, then splices the source beside the target. Example:
        /// chain A-B-C, moving A to the Right of C: B.Left becomes null, C has no right neighbour
        /// so A.Right becomes null, then C.Right = A and A.Left = C, giving B-C-A.
        /// </summary>
        public bool MoveModule(ModuleInfo sourceModule, ModuleInfo targetModule, AppendDirection direction)
        {
            if (sourceModule == null)
                return false;

            if (targetModule == null)
                return false;

            if (!this.CanInsertModuleByRackLimitAndInstallRestriction(sourceModule, targetModule, direction).Result)
                return false;

            // Closing the gap first keeps the old chain intact; the source's own links are
            // overwritten below.
            if (sourceModule.Right != null)
                sourceModule.Right.Left = sourceModule.Left;

            if (sourceModule.Left != null)
                sourceModule.Left.Right = sourceModule.Right;


            switch (direction)
            {
                case AppendDirection.Left:
                    // Append Left
                    if (targetModule.Left != null)
                    {
                        // The target's old left neighbour now points right to the source, putting
                        // the source between the two.
                        targetModule.Left.Right = sourceModule;
                        sourceModule.Left = targetModule.Left;

                    }
                    else
                    {
                        sourceModule.Left = null;
                    }
                    // Append self
                    targetModule.Left = sourceModule;
                    sourceModule.Right = targetModule;

                    // Adds the source to the list only if it is not there yet, so a move within
                    // one group lists it once.
                    if (!_moduleInfoList.Contains(sourceModule))
                        _moduleInfoList.Add(sourceModule);
                    break;
                case AppendDirection.Right:
                    // Append right
                    if (targetModule.Right != null)
                    {
                        targetModule.Right.Left = sourceModule;
                        sourceModule.Right = targetModule.Right;

                    }
                    else
                    {
                        sourceModule.Right = null;
                    }
                    // Append self
                    targetModule.Right = sourceModule;
                    sourceModule.Left = targetModule;

                    if (!_moduleInfoList.Contains(sourceModule))
                        _moduleInfoList.Add(sourceModule);

                    break;
                default:
                    return false;
            }

            InsertedModuleNotifty.Invoke(new InsertedModuleEventArgs()
            {
                RackId = Id,
                SrcModuleId = sourceModule.Id,
                DstModuleId = targetModule.Id,
                Direction = direction
            });

            return true;
        }

        /// <summary>
        /// When forReal is false it only checks and returns OK with Guid.Empty, changing nothing.
        /// Otherwise it numbers an unnumbered source, then MoveModule repeats the check and
        /// relinks. Unlike MoveModule, null arguments throw.
        /// </summary>
        public MyResult<Guid> InsertModule(ModuleInfo sourceModule, ModuleInfo targetModule, AppendDirection direction, bool forReal)
        {
            if (sourceModule == null)
                throw new ArgumentNullException();

            if (targetModule == null)
                throw new ArgumentNullException();


            MyResult rs = this.CanInsertModuleByRackLimitAndInstallRestriction(sourceModule, targetModule, direction);
            if (!rs.Result)
            {
                return MyResult<Guid>.Failure(rs.ErrorMessage, Guid.Empty);
            }


            if (!forReal)
                return MyResult<Guid>.OK(Guid.Empty);

            // A SyncId of -1 counts as not yet numbered; a module that already has an id keeps it.
            if (sourceModule.SyncId.Value == -1)
            {
                sourceModule.SyncId.Value = _autoSyncId.SafeIncrement();
            }
            
            if (!MoveModule(sourceModule, targetModule, direction))
            {
                return MyResult<Guid>.Failure(rs.ErrorMessage, Guid.Empty);
            }    

            return MyResult<Guid>.OK(sourceModule.Id);
        }

        /// <summary>
        /// Returns false for Guid.Empty or an unknown id. Otherwise it joins the neighbours across
        /// the gap, then raises WillRemove, drops the module from the list, hands the module to the
        /// unplug list and finally raises RemoveModule.
        /// </summary>
        public override bool RemoveModuleByModuleId(Guid moduleId)
        {
            if (moduleId == Guid.Empty)
                return false;

            var removeModule = this._moduleInfoList.FirstOrDefault(x => x.Id == moduleId);
            if (removeModule == null)
            {
                return false;
            }

            var rmLeftModuleInfo = removeModule.Left;
            var rmRightModuleInfo = removeModule.Right;

            if (rmLeftModuleInfo != null)
                rmLeftModuleInfo.Right = rmRightModuleInfo;

            if (rmRightModuleInfo != null)
                rmRightModuleInfo.Left = rmLeftModuleInfo;
            
            // Built before removal so it carries the module's sync id; the slot index is left
            // null.
            var notifyParam =
                        new RemoveModuleEventArgs(
                            this.Id,
                            moduleId,
                            slotIndex: null,
                            syncId: removeModule.SyncId.Value);
            
            WillRemoveModuleNotifty.Invoke(notifyParam);
            var result = _moduleInfoList.Remove(removeModule);
            MoveToUnplugListNotify.Invoke(new MoveToUnplugListEventArgs() { ModuleInfo = removeModule });
            this.RemoveModuleNotifty.Invoke(notifyParam);

            return result;
        }

        /// <summary>
        /// Empties the list only: it raises no notifications and leaves the Left/Right links as
        /// they are.
        /// </summary>
        public bool RemoveAllModule()
        {
            this._moduleInfoList.Clear();

            return true;
        }

        /// <summary>
        /// Calls RemoveAllConnectedModule on the first main module, if there is one, then keeps
        /// only main modules in the list. The result is always true.
        /// </summary>
        public bool RemoveAllModuleWithoutCPU()
        {
            var cpumodule = _moduleInfoList.FirstOrDefault(x => x.IsMainModule);
            if (cpumodule != null)
            {
                cpumodule.RemoveAllConnectedModule();
            }
            this._moduleInfoList.RemoveAll(x => !x.IsMainModule);

            return true;
        }

        /// <summary>
        /// Finds the leftmost module from the first listed one and follows Right links; an empty
        /// group gives an empty list. Only modules reachable by links are returned.
        /// </summary>
        public override List<ModuleInfo> GetModuleInfoList()
        {
            List<ModuleInfo> moduleInfoList = new List<ModuleInfo>();

            var leftMostModuleInfo = GetLastModule(AppendDirection.Left);
            for (ModuleInfo moudleInfo = leftMostModuleInfo; moudleInfo != null; moudleInfo = moudleInfo.Right)
            {
                moduleInfoList.Add(moudleInfo);
            }

            return moduleInfoList;
        }

        public override ModuleInfo GetModuleInfoById(Guid moduleId)
        {
            if (moduleId == Guid.Empty)
                return null;

            return this._moduleInfoList.FirstOrDefault(x => x.Id == moduleId);
        }

        /// <summary>
        /// Tests the module's own IsGroupMaster flag, while the limit checks test
        /// Modulebase.IsGroupMaster.
        /// </summary>
        public ModuleInfo GetGroupMasterModuleInfo()
        {
            return this._moduleInfoList.FirstOrDefault(x => x.IsGroupMaster);
        }

        /// <summary>
        /// Uses the first main module as the reference, or else the first module whose base is a
        /// group master.
        /// </summary>
        public MyResult CanAppendModuleByRackLimit(AppendDirection direction)
        {
            var moduleInfo = _moduleInfoList.FirstOrDefault(x => x.IsMainModule);

            if (moduleInfo == null)
            {
                moduleInfo = this._moduleInfoList.FirstOrDefault(x => x.Modulebase.IsGroupMaster); // IsRemote
            }

            return this.CanAppendModuleByRackLimit(moduleInfo, direction);
        }

        /// <summary>
        /// Normal detail types pass at once. Others need the reference's configuration to be an
        /// IProductCatalog whose list for that side holds an entry with the same detail type and
        /// name; any direction but Right uses the Left list. Without a catalog the check fails with
        /// an empty message.
        /// </summary>
        public MyResult CanAppendModuleByInstallRestriction(AppendDirection direction, ModuleBase moduleBase)
        {
            if (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.Normal)
                return MyResult.OK();


            var moduleInfo = _moduleInfoList.FirstOrDefault(x => x.IsMainModule);

            if (moduleInfo == null)
            {
                moduleInfo = this._moduleInfoList.FirstOrDefault(x => x.Modulebase.IsGroupMaster); // IsRemote
            }

            if (moduleInfo.Modulebase.FieldBus.HardwareConfiguration is IProductCatalog cpu)
            {
                if (direction == AppendDirection.Right)
                {
                    var productList = cpu.GetProductListByInstallRestriction(ModulePosition.Right);

                    var IsExist = productList.Any(x => x.ProductType == moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType
                    && x.ProductName == moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name);

                    return new MyResult()
                    {
                        Result = IsExist
                    };
                }
                else
                {
                    var productList = cpu.GetProductListByInstallRestriction(ModulePosition.Left);
                    var IsExist = productList.Any(x => x.ProductType == moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType
                    && x.ProductName == moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name);

                    return new MyResult()
                    {
                        Result = IsExist
                    };
                }
            }

            return MyResult.Failure(string.Empty);
        }

        /// <summary>
        /// Matches by device id and gives Normal modules no early pass. On a miss, a main-module
        /// reference reports that the module belongs in a remote group and a group-master reference
        /// that it belongs in the main group; other cases fail with an empty message.
        /// </summary>
        public MyResult CanAppendModuleByInstallRestriction(AppendDirection direction, long deviceId)
        {
            var moduleInfo = _moduleInfoList.FirstOrDefault(x => x.IsMainModule);

            if (moduleInfo == null)
            {
                moduleInfo = this._moduleInfoList.FirstOrDefault(x => x.Modulebase.IsGroupMaster);
            }

            if (moduleInfo.Modulebase.FieldBus.HardwareConfiguration is IProductCatalog cpu)
            {
                if (direction == AppendDirection.Right)
                {
                    var productList = cpu.GetProductListByInstallRestriction(ModulePosition.Right);

                    var IsExist = productList.Any(x => x.DeviceId == deviceId);
                    if (IsExist)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        if (moduleInfo.IsMainModule)
                        {
                            return MyResult.Failure(Message.ModuleCanOnlyBePlacedInTheRemoteGroup);
                        }
                        else if (moduleInfo.IsGroupMaster)
                        {
                            return MyResult.Failure(Message.ModuleCanOnlyBePlacedInTheMainGroup);
                        }
                    }
                }
                else
                {
                    var productList = cpu.GetProductListByInstallRestriction(ModulePosition.Left);

                    var IsExist = productList.Any(x => x.DeviceId == deviceId);

                    if (IsExist)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        if (moduleInfo.IsMainModule)
                        {
                            return MyResult.Failure(Message.ModuleCanOnlyBePlacedInTheRemoteGroup);
                        }
                        else if (moduleInfo.IsGroupMaster)
                        {
                            return MyResult.Failure(Message.ModuleCanOnlyBePlacedInTheMainGroup);
                        }
                    }
                }
            }

            return MyResult.Failure(string.Empty);
        }

        /// <summary>
        /// The slot limit is checked first and its failure, with its side-limit message, is
        /// returned unchanged; only then is the install restriction consulted.
        /// </summary>
        public MyResult CanAppendModuleByRackLimitAndInstallRestriction(AppendDirection direction, long deviceId)
        {
            var appendmodulebylimitrs = this.CanAppendModuleByRackLimit(direction);
            if (!appendmodulebylimitrs.Result)
            {
                return appendmodulebylimitrs;
            }

            return this.CanAppendModuleByInstallRestriction(direction, deviceId);
        }

        public MyResult CanAppendModuleByRackLimitAndInstallRestriction(AppendDirection direction, ModuleBase moduleBase)
        {
            var appendmodulebylimitrs = this.CanAppendModuleByRackLimit(direction);
            if (!appendmodulebylimitrs.Result)
            {
                return appendmodulebylimitrs;
            }

            return this.CanAppendModuleByInstallRestriction(direction, moduleBase);
        }

        /// <summary>
        /// In order: the target must accept the source on that side, the side the source would land
        /// on must equal its declared position, and its SupportGroup must allow this group type;
        /// these fail with no message. Modules new to the group also need room on that side.
        /// Example: a Left-declared source placed Left of a main module passes; placed Right of it,
        /// it fails.
        /// </summary>
        public MyResult CanInsertModuleByRackLimitAndInstallRestriction(ModuleInfo sourceModule, ModuleInfo targetModule, AppendDirection direction)
        {
            if (!targetModule.Modulebase.FieldBus.HardwareConfiguration.CanAppendModule(sourceModule.Modulebase, direction))
                return new MyResult() { Result = false };

            ModulePosition modulePosition = this.GetModulePosition(targetModule, direction);
            if (modulePosition != sourceModule.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.InstallRestrictions.Position)
                return new MyResult() { Result = false };

            if (!this.IsMainModuleGroup())
            {
                if (sourceModule.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.InstallRestrictions.SupportGroup == ModuleSupportGroup.OnlyMainGroup)
                    return new MyResult() { Result = false };
            }
            else
            {
                if (sourceModule.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.InstallRestrictions.SupportGroup == ModuleSupportGroup.OnlyRemoteGroup)
                    return new MyResult() { Result = false };
            }
            
            AppendDirection _direction = AppendDirection.Left;

            if (modulePosition == ModulePosition.Left)
            {
                _direction = AppendDirection.Left;
            }
            else
            {
                _direction = AppendDirection.Right;
            }

            // The slot limit uses the side the source will occupy, not the requested direction.
            // Inserting left of a right-side module still counts against the right limit.
            // A module already in this group is already counted on that side, so moving it does
            // not change the count.
            if (!this._moduleInfoList.Contains(sourceModule))
            {
                var appendmodulebylimitrs = this.CanAppendModuleByRackLimit(_direction);

                if (!appendmodulebylimitrs.Result)
                    return appendmodulebylimitrs;
            }

            return new MyResult() { Result = true };
        }

        /// <summary>
        /// Drives ShowName and the SupportGroup check in
        /// CanInsertModuleByRackLimitAndInstallRestriction.
        /// </summary>
        public virtual bool IsMainModuleGroup()
        {
            return this._moduleInfoList.Any(x => x.IsMainModule);
        }

        /// <summary>
        /// Starts from the first listed module, which need not be an end, and follows links until
        /// none remain; returns null for an empty group or another direction. Example: list [B, A,
        /// C] with chain A-B-C: Left walks from B to A.
        /// </summary>
        public ModuleInfo GetLastModule(AppendDirection direction)
        {
            var moduleInfo = this._moduleInfoList.FirstOrDefault();

            if (moduleInfo == null)
            {
                return null;
            }

            switch (direction)
            {
                case AppendDirection.Left:
                    while (moduleInfo.Left != null)
                    {
                        moduleInfo = moduleInfo.Left;
                    }
                    break;

                case AppendDirection.Right:
                    while (moduleInfo.Right != null)
                    {
                        moduleInfo = moduleInfo.Right;
                    }
                    break;
                default:
                    return null;
            }

            return moduleInfo;
        }

        /// <summary>
        /// T must be a type VirtualRack converts to, or the cast throws InvalidCastException.
        /// </summary>
        public override T Clone<T>(ReferenceInt autoSyncId)
        {
            return (T)(object)new VirtualRack(autoSyncId, this);
        }
        #endregion

        #region Private Method Function
        /// <summary>
        /// Compares the reference's slot count for that side with the listed modules, group masters
        /// excluded, declared on that side. With LSlotCount 2, two left modules give 2 &gt;= 2 and
        /// fail, while one left module passes. A null configuration fails with no message; another
        /// direction throws NotImplementedException.
        /// </summary>
        private MyResult CanAppendModuleByRackLimit(ModuleInfo moduleInfo, AppendDirection direction)
        {
            if (moduleInfo.Modulebase.FieldBus.HardwareConfiguration == null)
            {
                return new MyResult() { Result = false };
            }

            switch (direction)
            {
                case AppendDirection.Left:
                    var installRestrictionsForCPULeft = (int)moduleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.InstallRestrictionsForCPU.LSlotCount;
                    var modulesOnTheLeft = this._moduleInfoList.Count(x => !x.Modulebase.IsGroupMaster && x.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.InstallRestrictions.Position == ModulePosition.Left);
                    if (modulesOnTheLeft >= installRestrictionsForCPULeft)
                    {
                        return new MyResult() { Result = false, ErrorMessage = string.Format(Message.TheLeftSideNumberOfModulesIsOutOfLimit, installRestrictionsForCPULeft) };
                    }
                    break;
                case AppendDirection.Right:
                    var installRestrictionsForCPURight = (int)moduleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.InstallRestrictionsForCPU.RSlotCount;
                    var modulesOnTheRight = this._moduleInfoList.Count(x => !x.Modulebase.IsGroupMaster && x.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.InstallRestrictions.Position == ModulePosition.Right);
                    if (modulesOnTheRight >= installRestrictionsForCPURight)
                    {
                        return new MyResult() { Result = false, ErrorMessage = string.Format(Message.TheRightSideNumberOfModulesIsOutOfLimit, installRestrictionsForCPURight) };
                    }
                    break;
                default:
                    throw new NotImplementedException();
            }

            return new MyResult();
        }

        private void Parser(int deviceId)
        {
            this._moduleInfoList = new List<ModuleInfo>();


        }

        /// <summary>
        /// Beside a main module the side is the requested direction. Beside any other module the
        /// source takes the target's declared position, so inserting on either side of a right-side
        /// module keeps the source on the right.
        /// </summary>
        private ModulePosition GetModulePosition(ModuleInfo targetModule, AppendDirection direction)
        {
            if (targetModule.IsMainModule)
            {
                if (direction == AppendDirection.Left)
                {
                    return ModulePosition.Left;
                }

                return ModulePosition.Right;
            }

            return targetModule.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.InstallRestrictions.Position;
        }

        #endregion
    }
}
