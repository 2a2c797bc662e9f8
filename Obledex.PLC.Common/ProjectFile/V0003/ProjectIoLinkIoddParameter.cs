namespace Obledex.PLC.ProjectFile.V0003
{
    /// <summary>
    /// One saved IODD parameter changed by the user, as its formatted value.
    /// </summary>
    public class ProjectIoLinkIoddParameter
    {
        public int Index { get; set; }

        public byte SubIndex { get; set; }

        public string Value { get; set; }

        public bool IsProcessDataCondition { get; set; }
    }
}
