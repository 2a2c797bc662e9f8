using System.Collections.Generic;

namespace EIPBuilder
{
    /// <summary>
    /// The parameters of one member of a connection's assembly, as the EDS defines them.
    /// </summary>
    public class ParamSet
    {
        public string AssembName;
        public List<ParamInfo> Params;
    }
}
