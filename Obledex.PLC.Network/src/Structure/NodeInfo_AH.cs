/*
 * Holds one node's racks and the modules in their slots, and keeps them consistent through rack
 * and module edits. RackInfoList is the shared state. Add, replace, move, swap and delete
 * operations change it in place. Most module edits then call SyncMasterRackAndRedundantRack, and
 * rack-level edits raise the inserted, removed or redraw notifications. Many checks first build a
 * throwaway EntityRack or consult DiaReader for a device id, then compare names or product codes
 * before changing anything. CompileHardwareConfiguration walks every rack and module and stores a
 * per-module compile result, then joins all failure messages into one.
 */
using Logger = Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.Language;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.Network.ProjectConverter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using Obledex.PLC.ProjectFile.V0003;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Common.Logger;
using MoreLinq;

namespace Obledex.PLC.Network.Structure
{
    internal partial class NodeInfo_AH : NodeInfoBase
    {
        #region Construct

        /// <summary>
        /// Creates the rack list and temporary file before Parser(deviceId) runs, so Parser works
        /// on an existing, empty list.
        /// </summary>
        public NodeInfo_AH(Guid selfId, int deviceId, Func<string, string, bool> askYesNoQuestion, bool isMasterNode,RoughProductSeries hostDevice)
             : base(selfId, deviceId, askYesNoQuestion, isMasterNode,hostDevice)
        {
            RackInfoList = new List<EntityRack>();
            this.TemporaryFile = new TemporaryFile();
            this.Parser(deviceId);
        }

        /// <summary>
        /// Copy constructor used by Clone. The new node gets its own list filled by
        /// CopyRackInfoList and its own TemporaryFile rather than sharing the source's.
        /// </summary>
        private NodeInfo_AH(NodeInfo_AH nodeInfo)
           : base(nodeInfo)
        {
            this.RackInfoList = new List<EntityRack>();
            this.TemporaryFile = new TemporaryFile();
            this.CopyRackInfoList(nodeInfo.RackInfoList, this.RackInfoList);
        }

        #endregion

        #region Proerty

        /// <summary>
        /// Get-only, so the same list object lives as long as the node; every edit below mutates it
        /// in place (Clear, Remove, Insert) instead of replacing it.
        /// </summary>
        public List<EntityRack> RackInfoList { get; }

        public TemporaryFile TemporaryFile { get; }

        /// <summary>
        /// Only set privately; stays null when no redundant rack is recorded, which
        /// IsRedundantRackId and CompileHardwareConfiguration both allow for.
        /// </summary>
        public EntityRack RedundantRackInfo { get; private set; }

        #endregion

        #region Method

        public override IEnumerable<RackInfo> GetRackInfoList()
        {
            return RackInfoList;
        }

        public override NodeInfoBase Clone()
        {
            return new NodeInfo_AH(this);
        }


        /// <summary>
        /// Resets copy/cut state and the auto-sync id to -1, then rebuilds the node from scratch.
        /// The device id is looked up from the main module's product code before any rack is
        /// cleared. If that lookup fails, it logs and returns with the racks left as they were.
        /// </summary>
        public override void ClearAll()
        {
            this.CopyCutSource = new CopyCutSource();
            _AutoSyncId.Value = -1;
            MyResult<long> result = DiaReader.GetDiaDeviceIdByProdCode(GetMainModuleInfo().Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Basic.Device.ProdCode);
            if (!result.Result)
            {
                Log.Write(Logger.Level.Fatal, result.ErrorMessage);
                return;
            }
            int deviceId = (int)result.ReturnValue;
            // Modules are removed from each rack before the list itself is emptied, and Parser
            // then repopulates the same list for the looked-up device.
            RackInfoList.ForEach(x => x.RemoveAllModule());
            RackInfoList.Clear();
            Parser(deviceId);
        }

        /// <summary>
        /// Removes every module except the CPU from all racks, optionally resetting CPU parameters
        /// to defaults first. It then tries to remove each rack.
        /// </summary>
        public override void ClearAllModule(bool isClearCpuParameter)
        {
            this.CopyCutSource = new CopyCutSource();
            if (isClearCpuParameter)
            {
                ModuleInfo mainModuleInfo = GetMainModuleInfo();
                if (mainModuleInfo.Modulebase.FieldBus.HardwareConfiguration != null)
                {
                    // Parameters are only reset when a hardware configuration exists on the main
                    // module.
                    mainModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ParameterBehavior.SetDefaultParameter();
                }
            }
            RackInfoList.ForEach(x => x.RemoveAllModuleWithoutCPU());
            // ToList takes a snapshot because RemoveRackInfo removes from RackInfoList during the
            // loop. RemoveRackInfo refuses any rack still holding the main module, so that rack
            // survives and all others go.
            RackInfoList.ToList().ForEach(x => this.RemoveRackInfo(x.Id));
        }

        /// <summary>
        /// Reads the product's MaxRack text. Blank, non-numeric or non-positive values all block
        /// adding.
        /// </summary>
        public bool CanAddRack()
        {
            string maxRack = GetMainModuleBase().FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.MaxRack;
            if (string.IsNullOrWhiteSpace(maxRack))
            {
                return false;
            }
            if (!int.TryParse(maxRack, out int maxCount))
            {
                return false;
            }
            if (maxCount <= 0)
            {
                return false;
            }
            //maxCount + master rack
            if (this.GetAllRackId().Count() >= maxCount + 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true only when some rack is in the Cutting state and it is not the rack passed
        /// in. Passing default(Guid) skips the exemption and simply reports whether any cut rack
        /// exists.
        /// </summary>
        public bool HasCuttingRack(Guid rackId)
        {
            //if the rack to be placed is the rack in RackState.Cutting, allow it to be placed
            if (rackId != default(Guid) && RackInfoList.FirstOrDefault(x => x.RackState == RackState.Cutting && x.Id == rackId) != null)
            {
                return false;
            }
            //no rack in RackState.Cutting
            if (RackInfoList.FirstOrDefault(x => x.RackState == RackState.Cutting) == null)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Checks run in order: capacity, then the redundant-mode rule that only a double-power
        /// rack is accepted, then rack type. A type mismatch asks the user. Any refusal or a "no"
        /// answer returns Guid.Empty.
        /// </summary>
        public Guid AddRack(int deviceId,Guid insertRackId = default(Guid))
        {
            if (!CanAddRack())
            {
                return Guid.Empty;
            }
            if (this.IsRedundantModeEnabled() is true)
            {
                bool ddfDeviceMountRestrictionIsPower = IsDoublePowerRack(deviceId);
                if (ddfDeviceMountRestrictionIsPower is false)
                {
                    Log.Write(Logger.Level.Warning, Message.AddRackErrorInRedundantMode);
                    return Guid.Empty;
                }
            }
            if (!IsSameRackType(deviceId))
            {
                if (_AskYesNoQuestion(Language.Common.Confirm, Message.ReplaceRackSure) is true)
                {
                    return AddRackInfo(deviceId, insertRackId,true);
                }

                return Guid.Empty;
            }
            else
            {
                return AddRackInfo(deviceId, insertRackId,true);
            }
        }

        public bool SwapRack(Guid rackId1, Guid rackId2)
        {
            return SwapRack(RackInfoList, rackId1, rackId2);
        }

        /// <summary>
        /// Moves the source rack to just after the destination rack. The destination index is read
        /// after the source is removed. For example, in [A,B,C,D], moving A after C gives original
        /// index 0; after removal [B,C,D] has C at 1, so A is inserted at 2, giving [B,C,A,D].
        /// </summary>
        public bool InsertRack(Guid srcRackId, Guid dstRackId)
        {
            EntityRack srcRack = RackInfoList.FirstOrDefault(x => x.Id == srcRackId);
            EntityRack dstRack = RackInfoList.FirstOrDefault(x => x.Id == dstRackId);
            if (srcRack != null && dstRack != null)
            {
                int srcRackOrigainalIndex = RackInfoList.IndexOf(srcRack);
                RackInfoList.Remove(srcRack);
                int dstIndex = RackInfoList.IndexOf(dstRack);
                RackInfoList.Insert(dstIndex + 1, srcRack);

                // The event carries both the original and new index of the moved rack so listeners
                // can reorder their own views.
                this.InsertedRackNotify.Invoke(new InsertedRackEventArgs() { SrcRackId = srcRackId, SrcRackOrgainalIndex = srcRackOrigainalIndex, SrcRackChangedIndex = dstIndex + 1, DstRackId = dstRackId });
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unknown ids and racks that contain the main module are refused. Otherwise the rack is
        /// removed and the removal is notified before the result is returned.
        /// </summary>
        public bool RemoveRackInfo(Guid rackId)
        {
            EntityRack rackInfo = RackInfoList.FirstOrDefault(x => x.Id == rackId);
            if (rackInfo == null)
            {
                return false;
            }
            if (rackInfo.GetModuleInfoList().Any(x => x.IsMainModule))
            {
                return false;
            }

            bool b = RackInfoList.Remove(rackInfo);
            this.RemovedRackNotify.Invoke(new RemovedRackEventArgs() { RackId = rackId });
            if (b)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Toggles every rack-module rack between its two name variants. It keeps the first seven
        /// characters of the name and appends either "R1-5A" (when the name has no "R") or "1-5A"
        /// (when it does). It then resolves that product name to a device id and replaces the rack.
        /// </summary>
        public void SwitchAllRack()
        {
            // Iterates a copy because ReplaceRack may change RackInfoList entries during the loop.
            var racks = RackInfoList.ToList();
            foreach (EntityRack entityRack in racks)
            {
                if (entityRack.DdfInfo.Product.ProductInformation.ProdFuncName == DetailModuleType.RackModule)
                {
                    if (!entityRack.Name.Contains("R"))
                    {
                        long deviceId = DiaReader.GetDeviceIdByProdName(entityRack.Name.Substring(0, 7) + "R1-5A");
                        this.ReplaceRack(entityRack.Id, (int)deviceId);
                    }
                    else if (entityRack.Name.Contains("R"))
                    {
                        long deviceId = DiaReader.GetDeviceIdByProdName(entityRack.Name.Substring(0, 7) + "1-5A");
                        this.ReplaceRack(entityRack.Id, (int)deviceId);
                    }
                }
            }
            // Despite the variable name, this picks the first rack-module rack in the list; its id
            // is what the redraw notification carries.
            var lastRack = RackInfoList.FirstOrDefault(x => x.DdfInfo.Product.ProductInformation.ProdFuncName == DetailModuleType.RackModule);
            if (lastRack != null)
            {
                this.RedrawRackNotify.Invoke(new RedrawRackEventArgs() { RackId = lastRack.Id });
            }
        }
        /// <summary>
        /// The new rack object is built only to read its name and type. When the types already
        /// match, or the rack being replaced is an InterDevice, only that one rack is replaced.
        /// Otherwise the target is replaced and every other rack-module rack whose name family
        /// differs from the new rack is toggled to the other variant, as in SwitchAllRack.
        /// </summary>
        public void ReplaceRackInfo(Guid rackId, int deviceId)
        {
            EntityRack entityRack = new EntityRack(deviceId, this._AutoSyncId, false);
            EntityRack oldRack = GetEntityRackByRackId(rackId);
            //If the replaced rack is of the same model
            if (IsSameRackType(deviceId) || (oldRack.DdfInfo.Product.ProductInformation.ProdFuncName==DetailModuleType.InterDevice))                                //replace rack
            {
                this.ReplaceRack(rackId, deviceId);
            }
            else
            {
                foreach (EntityRack entityRack3 in RackInfoList.ToList())  //traverse racks
                {
                    //check if the rack's type is rack module
                    if (entityRack3.DdfInfo.Product.ProductInformation.ProdFuncName == DetailModuleType.RackModule)
                    {
                        if (entityRack3.Id == rackId)
                        {
                            //replace the same type rackModule
                            ReplaceRack(rackId, deviceId);
                        }
                        //check whether the replaced rackModule is of the same model as the racks stored in RackInfoList
                        else if ((!entityRack.Name.Contains("E1-5A") || !entityRack3.Name.Contains("E1-5A")) && (!entityRack.Name.Contains("ER1-5A") || !entityRack3.Name.Contains("ER1-5A")))
                        {
                            if (!entityRack3.Name.Contains("R"))
                            {
                                long num = DiaReader.GetDeviceIdByProdName(entityRack3.Name.Substring(0, 7) + "R1-5A");
                                ReplaceRack(entityRack3.Id, (int)num);
                            }
                            else if (entityRack3.Name.Contains("R"))
                            {
                                long deviceIdByProdName = DiaReader.GetDeviceIdByProdName(entityRack3.Name.Substring(0, 7) + "1-5A");
                                ReplaceRack(entityRack3.Id, (int)deviceIdByProdName);
                            }
                        }
                    }
                }
            }

            // Runs after any branch so the redundant rack mirrors the master, then the replaced
            // rack is redrawn.
            this.SyncMasterRackAndRedundantRack();
            this.RedrawRackNotify.Invoke(new RedrawRackEventArgs() { RackId = rackId });
        }
        public bool IsRedundantRackId(Guid rackId)
        {
            if (RedundantRackInfo != null)
            { 
              return RedundantRackInfo.Id==rackId;
            }
            return false;
        }
        /// <summary>
        /// InterDevice racks always count as the same type. Otherwise every existing rack-module
        /// rack must share a name family with the new rack: both names contain "E1-5A", or both
        /// contain "ER1-5A". For example, a new "…ER1-5A" rack against an existing "…E1-5A" rack
        /// fails both tests, so the method returns false.
        /// </summary>
        public bool IsSameRackType(int deviceId)
        {
            EntityRack newRack = new EntityRack(deviceId, _AutoSyncId, false);
            if (newRack.DdfInfo.Product.ProductInformation.ProdFuncName == DetailModuleType.InterDevice)
            {
                return true;
            }
            foreach (EntityRack rackInfo in RackInfoList)
            {
                if (rackInfo.DdfInfo.Product.ProductInformation.ProdFuncName == DetailModuleType.RackModule)
                {
                    if ((newRack.Name.Contains("E1-5A") == false || rackInfo.Name.Contains("E1-5A") == false) &&
                        (newRack.Name.Contains("ER1-5A") == false || (rackInfo.Name.Contains("ER1-5A") == false)))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true when the candidate rack has fewer slots than the current one and a module
        /// sits in a slot that would disappear. For example, going from 8 slots to 6 checks slots 6
        /// and 7. An equal or larger candidate always returns false.
        /// </summary>
        public bool IsRackSlotLessThen(Guid rackId, int deviceId)
        {
            EntityRack rack = GetEntityRackByRackId(rackId);
            EntityRack entityRack = new EntityRack(deviceId, _AutoSyncId, false);
            int matachSlotSize = entityRack.GetSlotSize();
            int rackSlotSize = rack.GetSlotSize();
            bool flag = false;
            if (matachSlotSize < rackSlotSize)
            {
                for (int j = matachSlotSize; j < rackSlotSize; j++)
                {
                    if (rack.SlotInfoList.ToList()[j].ModuleInfo != null)
                    {
                        flag = true;
                        break;
                    }
                }
            }
            return flag;
        }
        /// <summary>
        /// Applies only to rack modules in redundant mode; everything else is allowed. The answer
        /// per device id is cached in _InstallRestrictionForMasterRackInRedundantMode. Two specific
        /// product codes are cached as false and every other code as true.
        /// </summary>
        public bool CanAddRackIntallRestriction(int deviceId, DetailModuleType detailModuleType)
        {
            if (this.IsRedundantModeEnabled() == true && detailModuleType == DetailModuleType.RackModule)
            {
                if (!_InstallRestrictionForMasterRackInRedundantMode.ContainsKey(deviceId))
                {
                    string productCode = DiaReader.GetProductCodeByDdfDeviceId(deviceId, false);
                    if (productCode == "0x000000013001" || productCode == "0x000000013002")
                    {
                        _InstallRestrictionForMasterRackInRedundantMode.Add(deviceId, false);
                        return false;
                    }
                    _InstallRestrictionForMasterRackInRedundantMode.Add(deviceId, true);
                    return true;
                }
                else
                {
                    return _InstallRestrictionForMasterRackInRedundantMode[deviceId];
                }
            }
            return true;
        }


        /// <summary>
        /// An empty slot counts as success. After a successful removal, a pending copy/cut that
        /// pointed at the same rack and slot is cleared so it no longer refers to the removed
        /// module.
        /// </summary>
        public MyResult DeleteModuleFromSlot(Guid rackId, int? slotIndex)
        {
            EntityRack rackInfo = GetEntityRackByRackId(rackId);
            ModuleInfo moduleInfo = rackInfo.SlotInfoList.ToList()[slotIndex.Value].ModuleInfo;
            if (moduleInfo == null)
            {
                return MyResult.OK();
            }
            if (!rackInfo.RemoveModuleByModuleId(moduleInfo.Id))
            {
                return MyResult.Failure(Message.RemoveModuleFail);
            }
            if (this.CopyCutSource.Element.RackId == rackId && this.CopyCutSource.Element.SlotIndex == slotIndex)
            {
                this.CopyCutSource.Clear();
            }

            SyncMasterRackAndRedundantRack();
            return MyResult.OK();
        }

        /// <summary>
        /// Power modules go through AddPowerModuleToSlot and skip the install-restriction check.
        /// All other modules must pass CheckModuleIntallRestriction first. Redundant-rack sync runs
        /// only after a successful add.
        /// </summary>
        public MyResult<Guid> AddModuleToSlot(Guid rackId, int? slotIndex, ModuleInfo moduleInfo, bool forceInstall = false)
        {
            EntityRack rackInfo = GetEntityRackByRackId(rackId);
            if (moduleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.PowerModule)
            {
                MyResult<Guid> innerMyResult = this.AddPowerModuleToSlot(rackInfo, slotIndex.Value, moduleInfo);
                if (innerMyResult.Result == true)
                {
                    SyncMasterRackAndRedundantRack();
                }
                return innerMyResult;
            }
            MyResult CheckModuleIntallRestrictionResult = this.CheckModuleIntallRestriction(rackInfo, moduleInfo);
            if (CheckModuleIntallRestrictionResult.Result == false)
            {
                return new MyResult<Guid>() { Result = false, ReturnValue = Guid.Empty, ErrorMessage = CheckModuleIntallRestrictionResult.ErrorMessage };
            }
            MyResult<Guid> result = rackInfo.AddModuleToSlot(moduleInfo, slotIndex);
            if (result.Result)
            {
                SyncMasterRackAndRedundantRack();
            }
            return result;
        }

        /// <summary>
        /// Builds the module from the device id before placing it. When forReal is false, this is a
        /// dry run: power modules return success with Guid.Empty, and other modules pass forReal on
        /// to the rack's AddModuleToSlot.
        /// </summary>
        public MyResult<Guid> AddModuleToSlot(Guid rackId, int? slotIndex, int deviceId, bool forReal, bool forceInstall = false)
        {
            EntityRack rackInfo = GetEntityRackByRackId(rackId);
            if (rackInfo == null)
            {
                return new MyResult<Guid>() { Result = false, ReturnValue = Guid.Empty, ErrorMessage = "EntityRack not found" };
            }

            string prodType = DiaReader.GetDdfInfos(deviceId, true).FirstOrDefault()?.Product.ProductInformation.ProdType;
            ModuleInfo module = CreateModuleInfo(deviceId, false, false, this.IsMaster, prodType);
            DetailModuleType? detailModuleType = DiaReader.GetDetailModuleTypeByDdfDeviceId(deviceId, false);
            if (detailModuleType == DetailModuleType.PowerModule)
            {
                if (forReal == false)
                {
                    return new MyResult<Guid>() { Result = true, ReturnValue = Guid.Empty };
                }
                MyResult<Guid> AddPowerModuleToSlotForMachineNodeResult = this.AddPowerModuleToSlot(rackInfo, slotIndex.Value, deviceId);
                if (AddPowerModuleToSlotForMachineNodeResult.Result is true)
                {
                    this.SyncMasterRackAndRedundantRack();
                }
                return AddPowerModuleToSlotForMachineNodeResult;
            }
            else
            {
                // _DeviceRangeRule is optional; when it is null, no device-range check is made and
                // the call continues.
                MyResult SetCreateModuleResult = this._DeviceRangeRule?.SetCreateModule(module.Modulebase);
                if (SetCreateModuleResult is not null && SetCreateModuleResult.Result == false)
                {
                    return new MyResult<Guid>() { Result = false, ReturnValue = Guid.Empty, ErrorMessage = SetCreateModuleResult.ErrorMessage };
                }
                // forceInstall skips only the install-restriction check; the device-range check
                // above still applies.
                if (!forceInstall)
                {
                    var result2 = this.CheckModuleIntallRestriction(rackInfo, module,prodType);
                    if (result2.Result is false)
                    {
                        return new MyResult<Guid>() { Result = false, ReturnValue = Guid.Empty, ErrorMessage = result2.ErrorMessage };
                    }
                }

                MyResult<Guid> result3 = rackInfo.AddModuleToSlot(module, slotIndex, forReal);
                if (result3.Result)
                {
                    SyncMasterRackAndRedundantRack();
                }
                return result3;
            }
        }

        /// <summary>
        /// Compiles each non-power, non-CPU module and stores its result on the module's hardware
        /// configuration. The overall result is the AND of all module results, so one failure fails
        /// the whole node.
        /// </summary>
        public override MyResult CompileHardwareConfiguration()
        {
            bool IsEmcModule(string productCode)
            {
                return productCode == "0x0000000060C3" || productCode == "0x0000000060C4" || productCode == "0x0000000060C5";
            }

            bool IsScmModule(string productCode)
            {
                return productCode == "0x000000005841" || productCode == "0x000000005842";
            }

            MyResult compileRackResult = MyResult.OK();
            List<string> errorStringList = new List<string>();
            bool isEnableRedundant = false;
            if (this.IsRedundantModeEnabled() is true)
            {
                isEnableRedundant = true;
            }
            foreach (EntityRack rackInfo in this.RackInfoList)
            {
                // The NIO and EMC counters are reset for each rack, so the installation limits
                // apply per rack, not per node.
                int nioCount = 0;
                int emcCount = 0;
                foreach (ModuleInfo module in rackInfo.GetModuleInfoList())
                {
                    var moduleCompileResult = MyResult.OK();
                    // Each later failing check overwrites moduleCompileResult, so a module that
                    // fails several checks keeps only the last failure's message.
                    if (module.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.PowerModule && module.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.CpuModule)
                    {

                        var compileModuleResult = this.CompileDeviceRange(module);
                        if (!compileModuleResult.Result)
                        {
                            moduleCompileResult = compileModuleResult;
                        }

                        //合規性
                        if (module.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.NIO_module)
                        {
                            if (!IsScmModule(module.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Basic.Device.ProdCode))
                            {
                                // Modules matching IsScmModule are NIO modules that are not
                                // counted. For example, with a limit of N, the (N+1)th counted NIO
                                // module in one rack and every one after it fail.
                                nioCount++;
                                if (nioCount > NIO_MAX_INSTALLATION_COUNT)
                                {
                                    moduleCompileResult = MyResult.Failure(string.Format(Message.LimitRackNioModuleQuatity, NIO_MAX_INSTALLATION_COUNT));
                                    moduleCompileResult.ErrorInfo1 = CompileFailedState.ApiFailed;
                                }
                            }
                        }

                        if (IsEmcModule(module.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Basic.Device.ProdCode))
                        {
                            emcCount++;
                            if (emcCount > EMC_MAX_INSTALLATION_COUNT)
                            {
                                moduleCompileResult = MyResult.Failure(string.Format(Message.LimitRackEmcModuleQuantity, EMC_MAX_INSTALLATION_COUNT));
                                moduleCompileResult.ErrorInfo1 = CompileFailedState.ApiFailed;
                            }
                        }

                        MyResult appenResult = rackInfo.CanAppendModuleByInstallRestriction(module.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.InstallRestrictions, module.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdType);
                        if (appenResult.Result == false)
                        {
                            moduleCompileResult = MyResult.Failure(appenResult.ErrorMessage);
                            moduleCompileResult.ErrorInfo1 = CompileFailedState.ApiFailed;
                        }

                        if (isEnableRedundant == true)
                        {
                            // Only modules on the master rack are checked against redundant-mode
                            // rules. A failure is also copied to the module in the same slot index
                            // of RedundantRackInfo, when one exists, so both sides show the same
                            // error.
                            if (this.GetMasterRack().Id == rackInfo.Id)
                            {
                                MyResult result = rackInfo.CanAppendModuleInEnableRedundantMode(module.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Basic.Device.ProdCode);
                                if (!result.Result)
                                {
                                    moduleCompileResult = result;
                                    moduleCompileResult.ErrorInfo1 = CompileFailedState.ApiFailed;
                                    var slotIndex = rackInfo.GetSlotIndex(module.Id);
                                    var slaveModuleInfo = this.RedundantRackInfo?.GetModuleInfoBySlotIndex((int)slotIndex);
                                    if (slaveModuleInfo != null)
                                    {
                                        slaveModuleInfo.Modulebase.FieldBus.HardwareConfiguration.Compile = result;
                                    }
                                }
                            }
                        }


                        module.Modulebase.FieldBus.HardwareConfiguration.Compile = moduleCompileResult;
                        compileRackResult.Result &= moduleCompileResult.Result;
                        if (moduleCompileResult.Result == false)
                        {
                            errorStringList.Add(moduleCompileResult.ErrorMessage);
                        }
                    }
                }
            }
            if (compileRackResult.Result is false)
            {
                // Failure messages are joined one per line in rack and slot order.
                compileRackResult.ErrorMessage = string.Join(Environment.NewLine, errorStringList);
            }
            // Runs whether or not compilation succeeded.
            this.UpdateDeviceRange();

            return compileRackResult;
        }

        /// <summary>
        /// Used to decide which devices to offer for a rack. Install restrictions per device id are
        /// read from file once and cached in _InstallRestrictionsCache; any restriction the rack
        /// rejects fails the check.
        /// </summary>
        public MyResult CanAddModuleToRackForShowAvailable(Guid dstRackId,int deviceId)
        {
            IEnumerable<IInstallRestrictions> installRestricitons;
            if (_InstallRestrictionsCache.ContainsKey(deviceId))
            {
                installRestricitons = _InstallRestrictionsCache[deviceId];
            }
            else
            {
                installRestricitons = DiaReader.GetInstallRestrictionsFromFile(deviceId);
                _InstallRestrictionsCache.Add(deviceId, installRestricitons);
            }
            EntityRack dstRack = GetEntityRackByRackId(dstRackId);
            foreach (IInstallRestrictions installRestricition in installRestricitons)
            {
                if (!dstRack.CanAppendModuleByInstallRestriction(installRestricition, null).Result)
                {
                    return MyResult.Failure(Message.MoveModuleFail);
                }
            }
            // On the main-module rack in redundant mode, a cached false rejects the device and a
            // cached true falls through to OK. An uncached device is checked, cached and returned
            // directly. This cache is shared with CanAddRackIntallRestriction, so whichever method
            // fills an entry first decides later answers.
            if (IsMainModuleRack(dstRackId))
            {
                if (IsRedundantModeEnabled() is true)
                {
                    if (_InstallRestrictionForMasterRackInRedundantMode.ContainsKey(deviceId))
                    {
                        if (_InstallRestrictionForMasterRackInRedundantMode[deviceId] == false)
                        {
                            return MyResult.Failure(Message.AddModuleToMainRackInRedundantModeError);
                        }
                    }
                    else
                    {
                        MyResult result = dstRack.CanAppendModuleInEnableRedundantMode(prodCode: DiaReader.GetProductCodeByDdfDeviceId(deviceId, false));
                        _InstallRestrictionForMasterRackInRedundantMode.Add(deviceId, result.Result);
                        return result;
                    }
                }
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Clears a pending cut on the module before checking the target slot. The cut is cleared
        /// even if the move is then refused.
        /// </summary>
        public MyResult MoveModule(Guid srcRackId, Guid srcModuleId, Guid dstRackId, int? dstSlotIndex, bool forReal)
        {
            EntityRack srcRack = GetEntityRackByRackId(srcRackId);
            EntityRack dstRack = GetEntityRackByRackId(dstRackId);
            if (srcRack == null || dstRack == null)
            {
                return MyResult.Failure("rack does not exist");
            }
            ModuleInfo moduleInfo = srcRack.GetModuleInfoById(srcModuleId);
            if (moduleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState == Define.Enum.ModuleState.Cut)
            {
                moduleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState = Define.Enum.ModuleState.Normal;
                (moduleInfo.Modulebase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.FunctionCardSlotList.ForEach(x => x.IsCut = false);
                CopyCutSource.Clear();
            }
            if (!dstRack.IsAvailableSlot(moduleInfo, dstSlotIndex))
            {
                return new MyResult() { Result = false, ErrorMessage = Message.SlotIsNotAvailable };
            }
            DetailModuleType? detailModuleType = moduleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType;
            if (detailModuleType is DetailModuleType.CpuModule || detailModuleType is DetailModuleType.PowerModule)
            {
                //CPU模块和电源模块禁止移动
                return MyResult.Failure(Message.MoveModuleFail);
            }
            // Install restrictions are only checked across racks; a move within one rack is
            // assumed to keep the rack's contents.
            if (srcRack != dstRack)
            {
                MyResult result = CheckModuleIntallRestriction(dstRack, moduleInfo);
                if (!result.Result)
                {
                    return result;
                }
            }
            // With forReal false, the method stops after the checks and reports whether the move
            // would succeed.
            if (forReal == false)
            {
                return MyResult.OK();
            }
            if (!srcRack.RemoveModuleByModuleId(srcModuleId))
            {
                return new MyResult() { Result = false, ErrorMessage = Message.RemoveModuleFail };
            }
            // Syncs after removal and again after adding, so the redundant rack never lags behind
            // the master in between.
            SyncMasterRackAndRedundantRack();
            if (!dstRack.AddModuleToSlot(moduleInfo, dstSlotIndex).Result)
            {
                return new MyResult() { Result = false, ErrorMessage = Message.AddModuleToSlotFail };
            }
            SyncMasterRackAndRedundantRack();
            return MyResult.OK();
        }

        /// <summary>
        /// Swapping a module with itself in the same rack is a no-op success. Missing modules fail
        /// with an empty message. CPU and power modules on either side block the swap.
        /// </summary>
        public MyResult SwapModule(Guid aRackId, int? aSlotIndex, Guid aModuleId, Guid bRackId, int? bSlotIndex, Guid bModuleId, bool forReal)
        {

            if (aRackId == bRackId && aModuleId == bModuleId)
            {
                return MyResult.OK();
            }

            EntityRack rackInfoA = this.GetEntityRackByRackId(aRackId);
            EntityRack rackInfoB = this.GetEntityRackByRackId(bRackId);
            ModuleInfo moduleInfoA = rackInfoA.GetModuleInfoById(aModuleId);
            ModuleInfo moduleInfoB = rackInfoB.GetModuleInfoById(bModuleId);
            if (moduleInfoA == null || moduleInfoB == null)
            {
                return MyResult.Failure(string.Empty);
            }
            DetailModuleType? detailModuleType = moduleInfoA.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType;
            if (detailModuleType is DetailModuleType.CpuModule || detailModuleType is DetailModuleType.PowerModule)
            {
                //CPU模块和电源模块禁止移动
                return MyResult.Failure(Message.MoveModuleFail);
            }
            detailModuleType = moduleInfoB.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType;
            if (detailModuleType is DetailModuleType.CpuModule || detailModuleType is DetailModuleType.PowerModule)
            {
                //CPU模块和电源模块禁止移动
                return MyResult.Failure(Message.MoveModuleFail);
            }
            // Across racks, each module is checked against the other module's rack, since that is
            // where it will end up.
            if (rackInfoA != rackInfoB)
            {
                MyResult result = CheckModuleIntallRestriction(rackInfoA, moduleInfoB);
                if (!result.Result)
                {
                    return result;
                }
                result = CheckModuleIntallRestriction(rackInfoB, moduleInfoA);
                if (!result.Result)
                {
                    return result;
                }
            }
            if (forReal == false)
            {
                return MyResult.OK();
            }
            // Both modules are removed before either is added, so each destination slot is free
            // when the other module is placed. The add results are not checked here.
            rackInfoA.RemoveModuleByModuleId(aModuleId);
            rackInfoB.RemoveModuleByModuleId(bModuleId);
            SyncMasterRackAndRedundantRack();
            rackInfoA.AddModuleToSlot(moduleInfoB, aSlotIndex);
            rackInfoB.AddModuleToSlot(moduleInfoA, bSlotIndex);
            SyncMasterRackAndRedundantRack();
            return MyResult.OK();
        }



        /// <summary>
        /// Returns null when no slot index is given, the rack is unknown, or the slot holds no
        /// module.
        /// </summary>
        public ModuleBase GetModuleBaseBySlotIndex(Guid rackId, int? slotIndex)
        {
            if (slotIndex == null)
            {
                return null;
            }
            EntityRack rackInfo = this.GetEntityRackByRackId(rackId);
            if (rackInfo == null)
            {
                return null;
            }
            return rackInfo.GetModuleInfoBySlotIndex((int)slotIndex)?.Modulebase;
        }
        #endregion
    }
}
