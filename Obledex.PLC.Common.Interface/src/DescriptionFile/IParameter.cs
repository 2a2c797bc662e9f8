/*
 * Gathers a description file's parameter groups, parameter definitions and associated-parameter
 * links as three read-only sequences.
 */
using System.Collections.Generic;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface IParameter
    {
        IEnumerable<IGroup> GroupList { get; }

        IEnumerable<IParameterInfo> ParameterList { get; }

        IEnumerable<IAssocPar> AssocParList { get; }
    }
}
