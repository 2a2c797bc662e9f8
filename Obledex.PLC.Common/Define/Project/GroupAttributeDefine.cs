namespace Obledex.PLC.Define.Project
{
    /// <summary>
    /// Group attributes of DDF modes (the GroupAttr texts): which parameter groups a module shows.
    /// </summary>
    public static class GroupAttributeDefine
    {
        public const string RESERVE_1 = "RESERVE_1";
        public const string RESERVE_2 = "RESERVE_2";
        public const string SUBGROUP = "SUBGROUP";
        public const string AS00SCM_HW_RTU = "AS00SCM_HW_RTU";
        public const string AS00SCM_EIP_RTU = "AS00SCM_EIP_RTU";
        public const string CPU_MIO = "CPU_MIO";
    }
}
