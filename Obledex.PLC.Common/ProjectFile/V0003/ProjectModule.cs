/*
 * Holds one saved module's identity, role flags, description-file version and product code, and
 * owns its device range, IO-Link master, changed parameters and data exchange tables.
 */
using System;
using System.Collections.Generic;
using Obledex.PLC.Common.Utility;

namespace Obledex.PLC.ProjectFile.V0003
{
    /// <summary>
    /// One saved module: identity, description-file version, device range, changed parameters,
    /// data exchange tables and IO-Link devices.
    /// </summary>
    public class ProjectModule
    {
        public Guid Guid { get; set; }

        /// <summary>
        /// Gets its own ReferenceInt on creation, so a new module never has a null SyncId.
        /// </summary>
        public ReferenceInt SyncId { get; set; } = new ReferenceInt();

        public bool IsMainModule { get; set; }

        public bool IsGroupMaster { get; set; }

        public bool IsMasterNode { get; set; }

        public RoughProductSeries HostDevice { get; set; }

        public string Name { get; set; }

        public string Comment { get; set; }

        public string DdfVersion { get; set; }

        public string ProdCode { get; set; }

        /// <summary>
        /// Starts as true rather than null.
        /// </summary>
        public bool? Enable { get; set; } = true;

        public bool IsPowerModule { get; set; }

        /// <summary>
        /// These nested parts all start as empty objects or lists, never null, on a new module.
        /// </summary>
        public ProjectDeviceRange DeviceRange { get; set; } = new ProjectDeviceRange();

        public ProjectIoLinkMaster IoLinkMaster { get; set; } = new ProjectIoLinkMaster();

        public List<ProjectDdfParameterValue> DdfParameterValues { get; set; } = new List<ProjectDdfParameterValue>();

        public List<ProjectDdfDataExchange> DdfDataExchangeList { get; set; } = new List<ProjectDdfDataExchange>();
    }
}
