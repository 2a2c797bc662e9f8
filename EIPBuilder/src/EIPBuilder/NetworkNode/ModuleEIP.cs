using System;

namespace EIPBuilder.NetworkNode
{
    /// <summary>
    /// EtherNet/IP 模組的資料
    /// </summary>
    [Serializable]
    public class ModuleEIP : ModuleBase
    {
    }
}
