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
}
