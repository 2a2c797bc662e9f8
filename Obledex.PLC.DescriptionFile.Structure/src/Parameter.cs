/*
 * Gathers groups, parameter entries and associated-parameter rules; the constructor creates each
 * as an empty list, so none is null at first.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using System.Collections.Generic;

namespace Obledex.PLC.DescriptionFile.Structure
{
    internal sealed class Parameter : IParameter
    {
        public Parameter()
        {
            this.GroupList = new List<IGroup>();
            this.ParameterList = new List<IParameterInfo>();
            this.AssocParList = new List<IAssocPar>();
        }

        public IEnumerable<IGroup> GroupList { get; set; }
        public IEnumerable<IParameterInfo> ParameterList { get; set; }
        public IEnumerable<IAssocPar> AssocParList { get; set; }
    }
}
