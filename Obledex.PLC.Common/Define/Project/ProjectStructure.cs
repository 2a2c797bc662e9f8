namespace Obledex.PLC.Define.Project
{
    /// <summary>
    /// Constants of the project file layout.
    /// </summary>
    public static class ProjectStructure
    {
        /// <summary>
        /// Version written into the files of a project (project file model V0003).
        /// </summary>
        public const string PROJECT_FILE_VERSION = "0003";
    }
}
