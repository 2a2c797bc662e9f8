namespace Obledex.PLC.ProjectFile.V0003
{
    /// <summary>
    /// One saved slot of an AH rack.
    /// </summary>
    public class ProjectSlot
    {
        public int? SlotIndex { get; set; }

        public ProjectModule ModuleInfo { get; set; }
    }
}
