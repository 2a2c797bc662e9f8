namespace EIPBuilder
{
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
