namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// Fields shared by a group and its sub-groups.
    /// </summary>
    public interface IGroupBase
    {
        string Name { get; }

        string GroupAttr { get; }

        /// <summary>
        ///     Sub1 或 Sub2 沒有對應物，為動態生成
        /// </summary>
        string ParamNo { get; }
    }
}
