namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// One group member: the parameter number and the parameter it resolves to.
    /// </summary>
    public interface IEdsGroupItem
    {
        /// <summary>
        /// 參數成員
        /// </summary>
        int Parameter { get; }

        /// <summary>
        /// 參數內容
        /// </summary>
        IEdsParam ParameterEntity { get; }
    }
}
