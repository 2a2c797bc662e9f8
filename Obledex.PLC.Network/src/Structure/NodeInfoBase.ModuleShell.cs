using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Interface.ProjectConverter;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.Structure
{
    internal abstract partial class NodeInfoBase 
    {
    }
}
