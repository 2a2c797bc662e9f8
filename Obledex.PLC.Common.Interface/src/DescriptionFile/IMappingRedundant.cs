namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// Redundant mapping that links an Id to a module.
    /// </summary>
    public interface IMappingRedundant
    {
        /// <summary>
        ///     參數資料模式組合項目ID
        /// </summary>
        ushort Id { get; }

        /// <summary>
        ///     模組碼。
        /// </summary>
        string ModuleId { get; }
    }
}
