namespace ECATBuilder.ConfigGenerator
{
    /// <summary>
    /// The Info part of config.xml: where EniBuilder finds the ESI files and where it writes the ENI.
    /// </summary>
    public class Info
    {
        public const string FILE_FORMAT_VERSION = "1.1";

        /// <summary>
        /// ESI folder, relative to the EniBuilder program.
        /// </summary>
        public string EsiPath { get; set; }

        /// <summary>
        /// ENI file to write; a relative name counts from the folder of config.xml.
        /// </summary>
        public string EniFileName { get; set; }
    }
}
