namespace Obledex.PLC.Define.Enum
{
    /// <summary>
    /// Working mode of a module, from the DDF Mode name.
    /// </summary>
    public enum ModuleMode
    {
        CPU,
        MainModule,
        ExpansionModule,
        Function_Card,
        ModularMode,
        Master,
        Slave,
        GroupMaster,
        PdpGroupMaster,
        CCLinkRackMaster,
        FlagEthernetNetworkIndex
    }
}
