// Stand-in for the EtherCAT ENI engine, an outside library that cannot be had here (see README, "Stand-ins").
// Holds the engine's version line.
namespace EcEniEngine
{
    public static class EcEniEngine
    {
        public static string GetCmdLineVersionInfo(string appName)
        {
            return appName + " V" + typeof(EcEniEngine).Assembly.GetName().Version + " (ENI engine stand-in)";
        }
    }
}
