/*
 * Looks up modules of this node by walking the racks in the order GetRackInfoList yields them, and
 * converts between a module and its position. A position is a 1-based rack number (bid) plus a
 * 0-based slot number (sid) counted over the rack's modules after leaving out those whose
 * DetailModuleType is 工作模式選擇; GetModuleLocation produces it and GetModuleByLocation reads it back.
 * The main module is the first module flagged IsMainModule in that walk, and the building-block
 * lookup gives the node, rack and module ids that hold a given ModuleBase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Interface.ProjectConverter;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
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
        /// 取得<see cref="ModuleInfo"/>
        /// </summary>
        public ModuleInfo? GetMainModuleInfo()
        {
            // Collects ids from every rack first and then resolves each id again through
            // GetModuleInfo, so the search cost grows with racks times modules.
            var moduleIdList = GetAllModuleId();

            foreach (var moduleId in moduleIdList)
            {
                var moduleInfo = GetModuleInfo(moduleId);
                if (moduleInfo != null && moduleInfo.IsMainModule)
                {
                    return moduleInfo;
                }
            }
            return null;
        }

        public List<Guid> GetAllModuleId()
        {
            var allModuleId = new List<Guid>();
            var rackIdList = GetAllRackId();
            foreach (var rackId in rackIdList)
            {
                allModuleId.AddRange(GetAllModuleIdByRackId(rackId));
            }
            return allModuleId;
        }

        public List<ModuleInfo> GetAllModuleInfoList()
        {
            var allEntityModule = new List<ModuleInfo>();
            foreach (var rackInfo in GetRackInfoList())
            {
                allEntityModule.AddRange(rackInfo.GetModuleInfoList());
            }
            return allEntityModule;
        }

        /// <summary>
        /// The empty Guid never names a module, so it is answered without a search; otherwise the
        /// first rack holding the id wins.
        /// </summary>
        public ModuleInfo? GetModuleInfo(Guid moduleId)
        {
            if (moduleId == default)
            {
                return null;
            }

            foreach (var rackId in GetAllRackId())
            {
                var moduleInfo = GetModuleInfo(rackId, moduleId);
                if (moduleInfo != null)
                {
                    return moduleInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Virtual so node types can change how a module is found inside a rack; returns null both
        /// for an unknown rack and for an unknown module.
        /// </summary>
        public virtual ModuleInfo? GetModuleInfo(Guid rackId, Guid moduleId)
        {         
            var rackInfo = GetRackInfoByRackId(rackId);
            if (rackInfo == null)
            {
                return null;
            }

            var moduleInfo = rackInfo.GetModuleInfoById(moduleId);
            if (moduleInfo == null)
            {
                return null;
            }
            return moduleInfo;
        }

        public ModuleBase? GetMainModuleBase()
        {
            var moduleInfo = GetMainModuleInfo();
            if (moduleInfo is null)
            {
                return null;
            }
            return moduleInfo.Modulebase;
        }

        public ModuleBase? GetModuleBase(Guid rackId, Guid moduleId)
        {
            var moduleInfo = GetModuleInfo(rackId, moduleId);
            if (moduleInfo == null)
            {
                return null;
            }
            return moduleInfo.Modulebase;
        }

        public virtual bool GetModuleLocation(ModuleBase moduleBase, out int bid, out int sid)
        {
            bid = -1;
            sid = -1;

            var elemnt = GetBuildingBlockByModuleBase(moduleBase);
            if (elemnt == null)
            {
                return false;
            }

            var rackInfo = GetRackInfoByRackId(elemnt.RackId);
            if (rackInfo == null)
            {
                return false;
            }

            // Bid is the rack's 1-based position: the first rack gives 1, the third gives 3.
            bid = GetAllRackId().ToList().IndexOf(elemnt.RackId) + 1; ;
            // Sid is 0-based among the rack's modules other than 工作模式選擇 ones, so with modules
            // [工作模式選擇, A, B] module B gets sid 1; a module missing from that filtered list gives
            // -1 while the method still returns true.
            sid = rackInfo.GetModuleBaseList().Where(x=> x.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.工作模式選擇).ToList().IndexOf(moduleBase);
            return true;
        }

        public ModuleBase? GetModuleByLocation(int bid, int sid)
        {
            // An out-of-range bid yields the empty Guid, which GetRackInfoByRackId turns into
            // null, so the method returns null.
            var rackId = GetRackIdByBid(bid);
            var rackInfo = GetRackInfoByRackId(rackId);
            if (rackInfo == null)
            {
                return default;
            }

            // Filtered the same way as in GetModuleLocation so a sid produced there points back at
            // the same module.
            var ModuleBaseList = rackInfo.GetModuleBaseList().Where(x => x.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.工作模式選擇).ToList();

            if (sid < 0 || sid >= ModuleBaseList.Count)
            {
                return default;
            }
            if (GetMainModuleBase().FieldBus.HardwareConfiguration is IModuleEnable mainModuleBase)
            {
                // In online mode with this power-on IO setting, sid counts only the main module
                // and modules whose Enabled flag is true: for [main, B disabled, C enabled], sid 1
                // gives C online but B offline.
                if (mainModuleBase.GetIoAllocationSettingWhenPowerOnMode() == IoAllocationSettingWhenPowerOnMode.僅分配啟用模組所佔用之IO點 && IsOnlineMode)
                {
                    var moduleBases = ModuleBaseList.Where(x => x.IsMainModule || x.FieldBus.HardwareConfiguration.ProductInfo.Enabled.HasValue && x.FieldBus.HardwareConfiguration.ProductInfo.Enabled.Value).ToList();

                    if (sid >= moduleBases.Count)
                    {
                        return default;
                    }
                    return moduleBases[sid];
                }
                return ModuleBaseList[sid];
            }
            return ModuleBaseList[sid];
        }

        public BuildingBlock? GetBuildingBlockByModuleBase(ModuleBase moduleBase)
        {
            BuildingBlock? buildingBlock = null;
            foreach (var rackId in GetAllRackId())
            {
                foreach (var module in GetRackInfoByRackId(rackId).GetModuleInfoList())
                {
                    // Matches the ModuleBase with ==, not by id, and stops at the first rack that
                    // holds it.
                    if (module.Modulebase == moduleBase)
                    {
                        buildingBlock = new BuildingBlock()
                        {
                            NodeId = Id,
                            RackId = rackId,
                            ModuleId = module.Id
                        };
                        return buildingBlock;
                    }
                }
            }
            return buildingBlock;
        }
        #endregion
    }
}
