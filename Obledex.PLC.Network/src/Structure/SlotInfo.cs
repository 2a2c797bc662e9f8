using Obledex.PLC.Common.Utility;
using Obledex.PLC.Define.Enum;
using System.Collections.Generic;
using System.Windows;

namespace Obledex.PLC.Network.Structure
{
    /// <summary>
    /// Slot 資訊
    /// </summary>
    public sealed class SlotInfo
    {
        /// <summary>
        /// A new slot is empty: no module, no supported types and a zero-size rectangle.
        /// </summary>
        public SlotInfo()
        {
            SupportModuleTypeList = new List<DetailModuleType>();
            ModuleInfo = null;
            SlotSize = new Rect(0, 0, 0, 0);

        }

        /// <summary>
        /// 支援模型
        /// </summary>
        public List<DetailModuleType> SupportModuleTypeList { get; set; }


        /// <summary>
        /// 模組資訊
        /// </summary>
        public ModuleInfo ModuleInfo { get; set; }

        public string DefaultModuleId { get; set; }

        /// <summary>
        /// 模組大小
        /// </summary>
        public Rect SlotSize { get; set; }


        /// <summary>
        /// 複製自己
        /// </summary>
        /// <returns></returns>
        public SlotInfo Clone()
        {
            // ModuleInfo.Clone is called on the current module when the slot holds one, otherwise the
            // copy stays empty; the copy gets its own type list and module.
            return new SlotInfo()
            {
                SupportModuleTypeList = SupportModuleTypeList.DeepClone(),
                ModuleInfo = ModuleInfo?.Clone(),
                DefaultModuleId = DefaultModuleId,
                SlotSize = SlotSize.DeepClone()
            };
        }
    }
}
