namespace Obledex.PLC.Common.Interface.ProjectConverter
{
    using System.Collections.Generic;

    /// <summary>
    ///     (程式轉換器)硬體設定基本資訊定義檔/模組規範
    /// </summary>
    public sealed class ModuleBlock
    {
        /// <summary>
        /// ParamList starts empty, so a block with no parameters has an empty list rather than
        /// null.
        /// </summary>
        public ModuleBlock()
        {
            ParamList = new List<Param>();
        }

        /// <summary>
        ///     取得或設定 模组ID
        /// </summary>
        public string BlockNumber { get; set; }

        /// <summary>
        ///     取得或設定 参数清单
        /// </summary>
        public List<Param> ParamList { get; set; }

        /// <summary>
        ///     取得或設定 最大参数实例数
        /// </summary>
        public int MaxParmInst { get; set; }

        /// <summary>
        ///     取得或設定 定義檔版本
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        ///     取得或設定 定義檔版本字串
        /// </summary>
        public string VersionString { get; set; }
    }
}
