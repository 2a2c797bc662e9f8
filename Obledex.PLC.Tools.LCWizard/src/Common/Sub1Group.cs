using System.Collections.Generic;

using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.Tools.LCWizard.Common
{
    /// <summary>
    /// A sub-group of the wizard's tree: one page, with the parameter numbers it shows.
    /// </summary>
    public class Sub1Group : ISub1Group
    {
        public ushort Id { get; set; }

        public string Name { get; set; }

        public string GroupAttr { get; set; }

        public string ParamNo { get; set; }

        public List<ISub2Group> Sub2GroupList { get; set; }
    }
}
