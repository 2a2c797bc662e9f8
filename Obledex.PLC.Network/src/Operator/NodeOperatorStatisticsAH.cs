/*
 * Totals a rack's module currents for AH node info and reports the largest supply current,
 * together with the rack width read from the rack's product data.
 */
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.Network.Structure;
using System;
using System.Collections.Generic;

namespace Obledex.PLC.Network.Operator
{
    public sealed class NodeOperatorStatisticsAH : NodeOperatorStatistics
    {
        internal NodeOperatorStatisticsAH(NodeInfoBase nodeInfo) : base(nodeInfo)
        {
        }

        public override RackStatistics GetRackStatistics(Guid rackId)
        {
            // Node info of any other type gets an all-zero result with no supply current.
            if (!(_nodeInfo is NodeInfo_AH nodeInfo)) return new RackStatistics(0f, 0f, 0f, null);
            IEnumerable<ModuleBase> modules = _nodeInfo.GetAllModulebaseByRackId(rackId);
            float internalCurrent = 0;
            float externalCurrent = 0;
            float? current = null;
            float width;
            // If ProdWidth does not parse as a float, TryParse leaves width at 0.
            float.TryParse(nodeInfo.GetEntityRackByRackId(rackId).DdfInfo.Product.ProductInformation.ProdWidth, out width);
            foreach (ModuleBase module in modules)
            {
                if (module == null) continue;
                ModuleStatistics statistics = GetModuleStatistics(module);
                if (statistics == null) continue;
                if (statistics.Supply != null)
                {
                    // Keeps the largest supply current seen, so supplies of 2 and 5 give 5; it
                    // stays null if no module has a supply.
                    if (current == null || statistics.Supply.Current > current.Value)
                    {
                        current = statistics.Supply.Current;
                    }
                }
                if (statistics.Consumption != null)
                {
                    // Consumption from every module is added up, unlike supply, where only the
                    // maximum is kept.
                    internalCurrent += statistics.Consumption.InternalCurrent;
                    externalCurrent += statistics.Consumption.ExternalCurrent;
                }
            }
            return new RackStatistics(width, internalCurrent, externalCurrent, current);
        }
    }
}
