/*
 * Describes one module: its role flags, host device series, a sync counter, and links to
 * neighbouring modules in four directions. The public constructor sets the module type and builds
 * the underlying ModuleBase through ModuleBaseFactory from a device id. The private constructor
 * skips that step so Clone can attach a copied ModuleBase instead. Id is read and written through
 * Modulebase, so Modulebase must be set before Id is used.
 */
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.ProjectFile.V0003;
using System;

namespace Obledex.PLC.Network.Structure
{
    /// <summary>
    /// 模組資訊
    /// </summary>
    public class ModuleInfo
    {
        public ModuleInfo(int deviceId, bool isMasterNode, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
        {
            IsMasterNode = isMasterNode;
            IsMainModule = isMainModule;
            IsGroupMaster = isGroupMaster;
            HostDevice = hostDevice;
            // Each instance gets its own counter starting at -1. This object is passed to the
            // factory or to ModuleBase.Clone with the role flags.
            SyncId = new ReferenceInt(-1);

            //init network link
            Right = null;
            Left = null;
            Top = null;
            Down = null;

            //解析DLL
            Parser(deviceId);
        }

        /// <summary>
        /// Leaves every property at its default, including SyncId and Modulebase. A derived type
        /// has to supply Modulebase before Id can be used.
        /// </summary>
        protected ModuleInfo()
        {
        }

        private ModuleInfo(bool isMainModule, bool isMasterNode, bool isGroupMaster, RoughProductSeries hostDevice, ModuleType moduleType)
        {
            IsMasterNode = isMasterNode;
            IsMainModule = isMainModule;
            IsGroupMaster = isGroupMaster;
            HostDevice = hostDevice;
            SyncId = new ReferenceInt(-1);

            //init network link
            Right = null;
            Left = null;
            Top = null;
            Down = null;
            ModuleType = moduleType;
        }

        /// <summary>
        /// 是否為主節點
        /// </summary>
        public bool IsMasterNode { get; }


        /// <summary>
        /// 模組ID
        /// </summary>
        public Guid Id {            
            // Id has no storage of its own. While Modulebase is null, both the getter and the
            // setter throw.
            get => Modulebase.Id;
            set => Modulebase.Id = value;
        }

        public ReferenceInt SyncId
        {
            get;
        }

        public ModuleType ModuleType { get; set; }

        public virtual bool IsMainModule { get; }

        public bool IsGroupMaster { get; }

        public RoughProductSeries HostDevice { get; }

        /// <summary>
        /// 所有的模組基礎來源
        /// </summary>
        public virtual ModuleBase Modulebase { get; set; }

        public virtual ModuleInfo Right { get; set; }

        public virtual ModuleInfo Left { get; set; }

        public virtual ModuleInfo Top { get; set; }

        public virtual ModuleInfo Down { get; set; }


        /// <summary>
        /// 複製自己
        /// </summary>
        /// <returns></returns>
        public ModuleInfo Clone()
        {
            // The copy gets a fresh SyncId at -1 rather than this module's counter. Its four
            // neighbour links are null, so the clone starts detached from any layout.
            ModuleInfo clone = new ModuleInfo(IsMainModule, IsMasterNode, IsGroupMaster, HostDevice, ModuleType);
            // The base is cloned against the clone's own SyncId, so the copy and the original do
            // not share a counter.
            clone.Modulebase = Modulebase.Clone(clone.SyncId, IsMainModule, IsGroupMaster, IsMasterNode, HostDevice);
            return clone;
        }


        /// <summary>
        /// 移除所有連線的模組資訊
        /// </summary>
        public void RemoveAllConnectedModule()
        {
            Right = null;
            Left = null;
            Top = null;
            Down = null;
        }

        #region Private Method
        private void Parser(int deviceId)
        {
            // GetModuleType returns default(ModuleType) for every device id, so the type does not
            // depend on deviceId.
            ModuleType = GetModuleType(deviceId);
            Modulebase = GetModuleBase(deviceId);
        }

        private ModuleBase GetModuleBase(int deviceId)
        {
            // The factory receives SyncId and the role flags. These must already be assigned when
            // Parser runs, which is why the constructor sets them first.
            return ModuleBaseFactory.CreateModuleBase(deviceId, SyncId, IsMainModule, IsGroupMaster, IsMasterNode, HostDevice);
        }

        private ModuleType GetModuleType(int deviceId)
        {
            return default(ModuleType);
        }
        #endregion
    }
}
