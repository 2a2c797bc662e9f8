/*
 * Declares module parameter handling: DDF parameter values, integer lookups for the PLC label and
 * two COM station parameters, whole-set lock, restore and default operations returning bool, and
 * menu and group attribute lists.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Define.Enum;
using System.Collections.Generic;

namespace Obledex.PLC.Network.DeviceBase
{
    public interface IParameterBehavior
    {
        IEnumerable<IDdfParameterValue> DdfParameterValueList { get; }

        int GetPLCLabelParamN();
        int GetCOM1StationParamN();
        int GetCOM2StationParamN();

        /// <summary>
        /// Takes ushort configuration words for a CommunicationAction and reports through MyResult.
        /// GetAllParameter returns the same list type.
        /// </summary>
        MyResult SetModuleParameter(CommunicationAction action, List<ushort> configData);
        List<ushort> GetAllParameter();

        bool LockParameter();
        bool RestoreParameter();
        bool SetDefaultParameter();

        IReadOnlyList<IParamMenu> GetParamMenu();

        List<string> GetSupportGroupAttributeList();
        List<string> GetRootSupportGroupAttributeList();
    }
}
