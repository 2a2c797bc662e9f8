using Obledex.PLC.Common.Utility;
using Obledex.PLC.Network.DeviceBase;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Obledex.PLC.Network.Structure
{
    /// <summary>
    /// Rack信息的依據
    /// </summary>
    public abstract class RackInfo : IRackInfo
    {
        /// <summary>
        /// rack訊息
        /// </summary>
        public RackInfo()
        {
            // Each rack starts with a new Id; the public setter lets it be replaced afterwards.
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// RackID
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Rack名稱
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Rack 顯示名稱
        /// </summary>
        public virtual string ShowName
        {
            // By default the display name is the same as Name; derived racks may override it.
            get { return Name; }
        }

        /// <summary>
        /// Rack起始座標
        /// </summary>
        public Point? Position { get; set; }

        public uint DeviveRangeStartAddressTypeX { get; set; }

        public uint DeviveRangeStartAddressTypeY { get; set; }

        public uint DeviveRangeStartAddressTypeD { get; set; }

        /// <summary>
        /// 自動同步ID
        /// </summary>
        protected ReferenceInt _autoSyncId { get; set; }

        /// <summary>
        /// 取得模組資訊列舉式
        /// </summary>
        /// <returns>模組資訊列舉式</returns>
        public abstract List<ModuleInfo> GetModuleInfoList();

        /// <summary>
        /// 取得模組基礎列表
        /// </summary>
        /// <returns>模組基礎列表</returns>
        public List<ModuleBase> GetModuleBaseList()
        {
            // One entry per ModuleInfo, in the same order; an entry is null where a ModuleInfo has
            // no Modulebase.
            return GetModuleInfoList().Select(x => x.Modulebase).ToList();
        }

        /// <summary>
        /// Derived racks define how modules are looked up by Id.
        /// </summary>
        public abstract ModuleInfo GetModuleInfoById(Guid moduleId);

        /// <summary>
        /// 拷貝自己變成獨立無關的另一個Rack
        /// </summary>
        /// <param name="autoSyncId">自訂義增加ID</param>
        /// <returns>T類型Rack</returns>
        public abstract T Clone<T>(ReferenceInt autoSyncId) where T : RackInfo;

        /// <summary>
        /// 移除RackInfo中包的ModuleInfo實體依據
        /// </summary>
        /// <param name="moduleId">ModuleId</param>
        public abstract bool RemoveModuleByModuleId(Guid moduleId);
    }
}
