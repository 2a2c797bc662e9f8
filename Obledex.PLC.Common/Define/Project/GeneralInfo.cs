namespace Obledex.PLC.Define.Project
{
    /// <summary>
    /// General environment settings.
    /// </summary>
    public sealed class GeneralInfo
    {
        /// <summary>
        /// Whether saving a project also copies the description files that it uses beside it.
        /// </summary>
        public bool NeedToAttachmentFileWhenSaveing { get; set; }
    }
}
