using System;

namespace EIPBuilder.NetworkNode
{
    /// <summary>
    /// 模組依通訊協定而不同的資料 (EIP: ModuleEIP, ECAT: ModuleECAT)
    /// </summary>
    [Serializable]
    public class ModuleBase
    {
    }
}
