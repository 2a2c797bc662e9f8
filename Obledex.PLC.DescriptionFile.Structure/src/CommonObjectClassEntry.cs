/*
 * Holds the revision, instance limits, attribute and service codes, name and optional class code
 * of one object class entry.
 */
using System.Collections.Generic;

namespace Obledex.PLC.DescriptionFile.Structure
{
    public class CommonObjectClassEntry
    {
        /// <summary>
        /// Each list is created as an empty List&lt;ushort&gt; but exposed read-only, so callers
        /// replace the whole list to change it. ObjectClassCode stays null until assigned.
        /// </summary>
        public CommonObjectClassEntry()
        {
            this.ClassAttributes = new List<ushort>();
            this.InstanceAttributes = new List<ushort>();
            this.ClassServices = new List<ushort>();
            this.InstanceServices = new List<ushort>();
        }

        public ushort Revision { get; set; }
        public ushort MaxInst { get; set; }
        public ushort NumberOfStaticInstances { get; set; }
        public ushort MaxNumberOfDynamicInstances { get; set; }
        public IReadOnlyList<ushort> ClassAttributes { get; set; }
        public IReadOnlyList<ushort> InstanceAttributes { get; set; }
        public IReadOnlyList<ushort> ClassServices { get; set; }
        public IReadOnlyList<ushort> InstanceServices { get; set; }
        public string ObjectName { get; set; }
        public uint? ObjectClassCode { get; set; }
    }
}
