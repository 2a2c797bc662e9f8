namespace EIPBuilder.NetworkNode
{
    /// <summary>
    /// 模組種類. 「未使用」在不同檔案中有不同拼法, 都是 UNUSED 的別名.
    /// </summary>
    public enum ModuleType
    {
        UNUSED,
        CPU,
        NORMAL,
        PowerModule,

        NONE = UNUSED,
        None = UNUSED,
        Null = UNUSED,
        NotUse = UNUSED,
        NON = UNUSED,
        MT_NO = UNUSED
    }
}
