/*
 * Keeps the AH node's rack list: it adds racks, fills power-supply slots with their default
 * modules, and swaps a rack for another model while carrying its modules across. Every rack put
 * into RackInfoList has its module-added and module-removed notifications subscribed to Compile,
 * so later module changes on that rack trigger Compile. Adding a rack raises AddedRackNotify and
 * replacing one raises ReplacedRackNotify. ReplaceRack builds the new rack, copies the modules,
 * takes over the old Id and refills the power slots before putting the rack into the list.
 */
using System;
using System.Linq;

using Newtonsoft.Json;

using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Network.Structure;
using Obledex.PLC.Define;
using Obledex.PLC.DescriptionFile.Manager;

namespace Obledex.PLC.Network.Structure
{
    partial class NodeInfo_AH : NodeInfoBase
    {
        #region Rack 設定

        /// <summary>
        /// 加入 Rack，可指定插入於某個 Rack 之後
        /// </summary>
        /// <param name="rackInfo"></param>
        /// <param name="insertIntoRackId"></param>
        /// <returns></returns>
        private Guid AddRackInfo(EntityRack rackInfo, Guid insertIntoRackId = default(Guid))
        {
            // Subscribe before the rack joins the list, so that every later module add or remove
            // on it calls Compile.
            rackInfo.AddedFirstModuleNotify.Subscribe(this, Compile);
            rackInfo.AddedModuleNotify.Subscribe(this, Compile);
            rackInfo.RemoveModuleNotifty.Subscribe(this, Compile);

            // With no target rack id the rack is appended at the end.
            if (insertIntoRackId == default(Guid))
            {
                //insertIntoRackId == default(Guid) 時，為原始狀態 rack 的添加
                RackInfoList.Add(rackInfo);

                // For appends the event carries only RackId, with no RackIndex.
                AddedRackNotify.Invoke(new AddedRackEventArgs() { RackId = rackInfo.Id });

            }
            else
            {
                var rackIndex = GetRackIndexByRackId(insertIntoRackId);
                // With three racks and the target at index 1, afterIndex is 2 and the rack is
                // inserted there; with the target at index 2, afterIndex is 3, which is not below
                // the count, so the rack is appended instead.
                var afterIndex = rackIndex + 1;

                if (afterIndex < RackInfoList.Count())
                {
                    RackInfoList.Insert(afterIndex, rackInfo);
                    AddedRackNotify.Invoke(new AddedRackEventArgs() { RackId = rackInfo.Id, RackIndex = afterIndex });
                }
                else
                {
                    RackInfoList.Add(rackInfo);
                    AddedRackNotify.Invoke(new AddedRackEventArgs() { RackId = rackInfo.Id });
                }
            }
            return rackInfo.Id;
        }
        /// <summary>
        /// 初始化 Rack 上的電源模組
        /// </summary>
        private void InitialPowerModule(EntityRack rackInfo)
        {
            // Every slot is checked, and only slots that accept an AHPS module receive one.
            for (var i = 0; i < rackInfo.SlotInfoList.Count(); ++i)
            {
                var slot = rackInfo.GetSlotInfo(i);
                if (slot.SupportModuleTypeList.Any(x => x == DetailModuleType.AHPS))
                {
                    // The slot's DefaultModuleId is prefixed with 0x to form a product code, and
                    // the device id found for it is passed on as an int.
                    var res = DiaReader.GetDiaDeviceIdByProdCode($"0x{slot.DefaultModuleId}");
                    AddPowerModuleToSlot(rackInfo, i, (int)res.ReturnValue);
                }
            }
        }

        /// <summary>
        /// 依據 devicid 切換成 PowerSupply
        /// </summary>
        /// <param name="rackInfo"></param>
        /// <param name="slotIndex"></param>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        private MyResult<Guid> AddPowerModuleToSlot(EntityRack rackInfo, int slotIndex, int deviceId)
        {
            // If no DDF info is found, prodType stays null and the module is still created.
            var ddfInfo = DiaReader.GetDdfInfos(deviceId, true).FirstOrDefault();
            var prodType = ddfInfo?.Product.ProductInformation.ProdType;
            var emptyModule = CreateModuleInfo(deviceId, false, false, IsMaster, prodType);
            return rackInfo.AddModuleToSlot(emptyModule, slotIndex, true);
        }
        /// <summary>
        /// 依據 ModuleInfo 切換成 PowerSupply
        /// </summary>
        /// <param name="rackInfo"></param>
        /// <param name="slotIndex"></param>
        /// <param name="moduleInfo"></param>
        /// <returns></returns>
        private MyResult<Guid> AddPowerModuleToSlot(EntityRack rackInfo, int slotIndex, ModuleInfo moduleInfo)
        {
            // The given module is placed as it is, with no new module created.
            return rackInfo.AddModuleToSlot(moduleInfo, slotIndex, true);
        }
        /// <summary>
        /// 
        /// AH 系列 替代 rack 時需顧慮的細節
        /// 1. 硬體設定中，配合有效的 RF Module 與 對應的 CPU 
        /// 2. 不同型號支援的插槽數量不同，會按照實際插槽數量做配置，因此必須注意插槽配置的問題
        /// 3. 若原始設定的 Rack 在轉移到新的 Rack時，其插槽未與原始 Rack 相同，則需捨去。
        /// 4. 替換的 Rack 若原始 rack 的 可用插槽數量大於新 rack 則捨去，若是小於則保留空置插槽。
        /// 5. 替換 Rack 時，若原本的 Rack 上被設定的 Module 在新的 model 不允許存在，則該 Module 不被設定。
        /// 
        /// </summary>
        /// <param name="replaceRackId"></param>
        /// <param name="replaceDeviceId"></param>
        private void ReplaceRack(Guid replaceRackId, int replaceDeviceId)
        {
            var newRackInfo = new EntityRack(replaceDeviceId, _AutoSyncId, false); //告知建構式，初始化時不添加 CPU
            var originalRackInfo = GetEntityRackByRackId(replaceRackId);
            // The modules to carry over are read from the original rack.
            var original = originalRackInfo.GetModuleInfoList();

            // The original rack's position is reused both to look up each module's old slot and to
            // put the new rack in its place.
            var rackIndex = RackInfoList.FindIndex(x => x.Id == replaceRackId);

            for (var i = 0; i < original.Count; ++i)
            {
                var module = original[i];
                if (module.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.CPU)
                {
                    // The CPU goes to the first slot on the new model that accepts a CPU, and it
                    // is dropped when no slot does.
                    var cpuSlot = newRackInfo.SlotInfoList.FirstOrDefault(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.CPU));
                    if (cpuSlot == null)
                    {
                        continue;
                    }
                    var slotIndex = newRackInfo.SlotInfoList.ToList().FindIndex(x => x == cpuSlot);
                    var addResult = newRackInfo.AddModuleToSlot(module, slotIndex, true);
                    // A module that cannot be placed on the new model is skipped; the remaining
                    // modules are still copied.
                    if (!addResult.Result)
                    {
                        //添加失敗，略過此模組
                        continue;
                    }
                }
                else if (module.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.AHPS)
                {
                    //排除 AHPS 模組
                    var originalAvailablePS = originalRackInfo.SlotInfoList.Where(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.AHPS)).Count();
                    var newAvailablePS = newRackInfo.SlotInfoList.Where(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.AHPS)).Count();
                    // Modules shift by the difference in power-supply slot counts: with one such
                    // slot before and two after, add is 1, so a module in slot 3 moves to slot 4.
                    var add = newAvailablePS - originalAvailablePS;
                    // RackInfoList[rackIndex] is still the original rack at this point, so
                    // GetSlotIndex returns the module's old slot.
                    var addResult = newRackInfo.AddModuleToSlot(module, RackInfoList[rackIndex].GetSlotIndex(module.Id) + add, true);
                    if (!addResult.Result)
                    {
                        //添加失敗，略過此模組
                        continue;
                    }
                }
            }

            // Keeping the old Id makes SrcRackId and DstRackId the same in the event below.
            newRackInfo.Id = originalRackInfo.Id;
            // Power modules are filled in after copying, because original AHPS modules were not
            // carried over.
            InitialPowerModule(newRackInfo);
            RackInfoList[rackIndex] = newRackInfo;
            // The new rack gets the same Compile subscriptions that AddRackInfo sets up.
            newRackInfo.AddedFirstModuleNotify.Subscribe(this, Compile);
            newRackInfo.AddedModuleNotify.Subscribe(this, Compile);
            newRackInfo.RemoveModuleNotifty.Subscribe(this, Compile);
            ReplacedRackNotify.Invoke(new ReplacedRackEventArgs()
            {
                SrcRackId = replaceRackId,
                DstRackId = newRackInfo.Id
            });
        }
        #endregion //Rack 設定
    }
}
