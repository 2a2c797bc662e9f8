namespace Obledex.PLC.ProjectFile.V0003
{
    /// <summary>
    /// One saved DDF parameter that differs from its default (value, comments, D mapping).
    /// </summary>
    public class ProjectDdfParameterValue
    {
        public uint Param_N { get; set; }

        public string Value { get; set; }

        public string[] UserComments { get; set; }

        public string DMappingStartAddress { get; set; }
    }
}
