using System.Collections.Generic;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// One connection entry from an EDS file. The raw bit fields are also given in decoded form.
    /// </summary>
    public interface IEdsConnect
    {
        /// <summary>
        /// 單一筆Connect
        /// </summary>
        string Key { get; }

        /// <summary>
        /// 序列編號，從1開始往上累加
        /// </summary>
        int Number { get; }

        /// <summary>
        /// TriggerAndTransport
        /// </summary>
        uint TriggerAndTransport { get; }

        /// <summary>
        /// Decoded form of TriggerAndTransport.
        /// </summary>
        IEdsConnectTriggerAndTransport StructTriggerAndTransport { get; }

        /// <summary>
        /// 連線特性
        /// </summary>
        uint ConnectionParameters { get; }

        /// <summary>
        /// Decoded form of ConnectionParameters.
        /// </summary>
        IEdsConnectionParameters StructConnectionParameters { get; }

        /// <summary>
        /// O2T RPI
        /// </summary>
        string O2T_RPI { get; }

        /// <summary>
        /// O2T 大小
        /// </summary>
        string O2T_Size { get; }

        /// <summary>
        /// O2T 格式
        /// </summary>
        string O2T_Format { get; }

        /// <summary>
        /// T2O RPI
        /// </summary>
        string T2O_RPI { get; }

        /// <summary>
        /// T2O 大小
        /// </summary>
        string T2O_Size { get; }

        /// <summary>
        /// T2O 格式
        /// </summary>
        string T2O_Format { get; }

        /// <summary>
        /// 配置訊息 代理器大小
        /// </summary>
        string ProxyConfigSize { get; }

        /// <summary>
        /// 配置訊息 代理器格式
        /// </summary>
        string ProxyConfigFormat { get; }

        /// <summary>
        /// Target config size, kept as a raw string like the proxy values.
        /// </summary>
        string TargetConfigSize { get; }

        /// <summary>
        /// Target config format, kept as a raw string.
        /// </summary>
        string TargetConfigFormat { get; }

        /// <summary>
        /// 連線名稱
        /// </summary>
        string ConnectionNameString { get; }

        /// <summary>
        /// 說明
        /// </summary>
        string HelpString { get; }

        /// <summary>
        /// 路徑Path
        /// </summary>
        string Path { get; }

        /// <summary>
        /// The path split into parts.
        /// </summary>
        List<string> PathList { get; }

        /// <summary>
        /// Path after any references have been resolved.
        /// </summary>
        string PathEntity { get; }

        /// <summary>
        /// Safety settings, kept as raw strings from the file.
        /// </summary>
        string SafetyASYNC { get; }

        string SafetyMaxConsumerNumber { get; }
    }
}
