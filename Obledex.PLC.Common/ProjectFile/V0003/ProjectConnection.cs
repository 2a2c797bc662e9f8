using System;

namespace Obledex.PLC.ProjectFile.V0003
{
    /// <summary>
    /// One saved connection: a module port tied to a line.
    /// </summary>
    public class ProjectConnection
    {
        public Guid Id { get; set; }

        public Guid LineId { get; set; }

        public BuildingBlock BuildingBlock { get; set; }
    }
}
