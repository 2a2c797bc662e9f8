using System;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Define.Project
{
    /// <summary>
    /// A tag: a name and comment that the user gives to a PLC address of a module.
    /// </summary>
    public interface ITag
    {
        TagType TagType { get; }
        string TagName { get; set; }
        string TagComment { get; set; }
        string TagAddress { get; set; }
        Guid TagGuid { get; set; }
        string TagDataType { get; set; }
        long TagLength { get; set; }
        string TagDescription { get; }
    }
}
