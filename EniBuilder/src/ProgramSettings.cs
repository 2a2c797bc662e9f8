namespace EniBuilder
{
    /// <summary>
    /// Contains settings for the EniBuilder. Currently all fixed by the code
    /// </summary>
    public class ProgramSettings
    {
        private string configFileName;
        private string appDataDirectory;
        public string ConfigFileName { get { return configFileName; } set { configFileName = value; } }
        public string AppDataDirectory { get { return appDataDirectory; } set { appDataDirectory = value; } }
        public ProgramSettings()
        {
            // This is a bare file name with no folder part.
            ConfigFileName = "config.xml";
            // App data defaults to the engine's install folder; either value can be replaced
            // through its setter afterwards.
            AppDataDirectory = EcEniEngine.EcDefaultFileIo.GetInstallDir();
        }
    }
}
