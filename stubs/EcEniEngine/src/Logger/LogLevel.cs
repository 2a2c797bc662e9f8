// Stand-in for the ENI engine's logging library (EcResources.Logger; see README, "Stand-ins"): message levels,
// lowest first.
namespace EcResources.Logger
{
    public enum LogLevel
    {
        Debug,
        Info,
        Warn,
        Error
    }
}
