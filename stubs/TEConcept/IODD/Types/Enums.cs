// Stand-in for the TEConcept IO-Link IODD library: the enumerations of its IODD types.
namespace TEConcept.IOLink.IODD.Types
{
    /// <summary>
    /// IODD schema version. The values are the IO-Link revision ids (0x10, 0x11).
    /// </summary>
    public enum IODDVersion
    {
        VER_1_0 = 0x10,
        VER_1_1 = 0x11,
    }

    /// <summary>
    /// Text languages of the ExternalTextCollection that can be chosen (xml:lang "en", "zh...").
    /// </summary>
    public enum Languages
    {
        ENGLISH,
        CHINESE,
    }

    /// <summary>
    /// Access rights of a variable: "ro", "wo", "rw".
    /// </summary>
    public enum Access
    {
        READ,
        WRITE,
        READ_WRITE,
    }

    /// <summary>
    /// User roles of the IODD user interface; SERVICE reads the specialist role menu set.
    /// </summary>
    public enum UserRole
    {
        OBSERVER,
        MAINTENANCE,
        SERVICE,
    }

    /// <summary>
    /// Event types: "Notification", "Warning", "Error".
    /// </summary>
    public enum EventType
    {
        NOTIFICATION,
        WARNING,
        ERROR,
    }

    /// <summary>
    /// Outcome of an ISDU read or write.
    /// </summary>
    public enum IsduResponse
    {
        OK,
        ERROR,
    }
}
