namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    ///     機型代碼
    /// </summary>
    public interface IMachineCode
    {
        /// <summary>
        ///     CPU 廠牌機型代碼 (0~F 或 0ABC~FFFF) (Null:預設, FF:指定CPU 廠牌機型代碼)
        /// </summary>
        string CpuCode { get; }

        /// <summary>
        ///     I/O 模組機型代碼 (0~F 或 0ABC~FFFF) (Null:預設, FF:指定I/O 模組機型代碼)
        /// </summary>
        string ModuleCode { get; }

        /// <summary>
        ///     電源模組機型代碼 (0~F 或 0ABC~FFFF) (Null:預設, FF:指定電源模組機型代碼)
        /// </summary>
        string PowerCode { get; }

        /// <summary>
        ///     Main Rack (XXA) 類型A 機型代碼(Null:預設, FF:指定Main Rack 類型A 機型代碼)
        /// </summary>
        string MainRackCode { get; }

        /// <summary>
        ///     Extension Rack 機型代碼 (0~F 或 0ABC~FFFF) (Null:預設, FF:指定Extension Rack 機型代碼)
        /// </summary>
        string ExtensionRackCode { get; }
    }
}
