namespace EIPBuilder
{
    /// <summary>
    /// Trigger of a connection as bits 4 to 6 of its transport trigger byte hold it.
    /// </summary>
    public enum TriggerMode : uint
    {
        TRIGGER_CYCLIC = 1,
        TRIGGER_CHANGE = 2,
        TRIGGER_APPCMD = 4
    }

    /// <summary>
    /// The trigger modes of TriggerMode under their connection manager names.
    /// </summary>
    public enum TRIGGERMODE : ushort
    {
        kCrCnxnTriggerModeCyclic = (ushort)TriggerMode.TRIGGER_CYCLIC,
        kCrCnxnTriggerModeChange = (ushort)TriggerMode.TRIGGER_CHANGE,
        kCrCnxnTriggerModeProgrammed = (ushort)TriggerMode.TRIGGER_APPCMD
    }
}
