namespace Obledex.PLC.Define.Project
{
    /// <summary>
    /// Kind of a node of the project tree. Spellings of one kind from other versions are aliases.
    /// </summary>
    public enum ProjectTreeNodeType
    {
        Station,
        ROOT = Station,
        PLCTag,
        LocalModules,
        AddonFolder,
        Network,
        NETWORK = Network,
        MASTERDEVICE,
        SLAVEDEVICE,
        Node,
        VirtualRackFolder,
        VirtualRack,
        Slot,
        Module,
        ModuleBase
    }
}
