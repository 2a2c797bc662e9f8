/*
 * Holds one tag as read from or written to the tag INI file. Beyond ITag it adds TargetGuid and
 * TagLocation, and lets TagType and TagDescription be set.
 */
using System;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Define.Project
{
    /// <summary>
    /// A tag as the tag INI file keeps it.
    /// </summary>
    public class TagInfo : ITag
    {
        public TagType TagType { get; set; }
        public string TagName { get; set; }
        public string TagComment { get; set; }
        public string TagAddress { get; set; }
        public Guid TagGuid { get; set; }
        public Guid TargetGuid { get; set; }
        public string TagDataType { get; set; }
        public long TagLength { get; set; }
        public string TagDescription { get; set; }
        public string TagLocation { get; set; }
    }
}
