namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// Ethernet settings of a communication parameter, kept as raw strings.
    /// </summary>
    public interface IEth
    {
        /// <summary>
        ///     模式
        /// </summary>
        string Mode { get; }

        /// <summary>
        ///     IP
        /// </summary>
        string IP { get; }

        /// <summary>
        ///     遮罩
        /// </summary>
        string Mask { get; }

        /// <summary>
        ///     端口
        /// </summary>
        string Port { get; }
    }
}
