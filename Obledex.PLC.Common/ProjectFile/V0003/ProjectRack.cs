namespace Obledex.PLC.ProjectFile.V0003
{
    /// <summary>
    /// A saved AH rack with the start addresses of its device ranges.
    /// </summary>
    public class ProjectRack : ProjectEntityRack
    {
        public uint DeviveRangeStartAddressTypeX { get; set; }

        public uint DeviveRangeStartAddressTypeY { get; set; }

        public uint DeviveRangeStartAddressTypeD { get; set; }
    }
}
