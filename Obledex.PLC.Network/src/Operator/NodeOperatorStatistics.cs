/*
 * Works out width and current figures for modules and racks from their product information.
 * GetModuleStatistics reads one module's width and either its supply current, for power-supply
 * modules, or its internal and external draw, plus one entry per function card in physical port
 * order. GetRackStatistics sums these over a rack, while GetAHRackStatistics takes the width from
 * the rack entity itself, skips function cards and keeps only the largest supply. The static
 * checks compare a rack's totals with a fixed internal-current limit or with the supply, and
 * inspect a rack's modules for one specific product combination.
 */
using System.Collections.Generic;
using System.Linq;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.Network.Structure;

namespace Obledex.PLC.Network.Operator
{
    public class NodeOperatorStatistics
    {
        /// <summary>
        /// Limit for a rack's summed InternalCurrent, used by IsAsSeriesPowerConsumptionOverload;
        /// it is in the same unit as the parsed CurrentConsumption values that make up that sum.
        /// </summary>
        public static readonly uint AS_MAX_INTERNAL_CURRENT_CONSUMPTION = 2000;

        /// <summary>
        /// The node whose racks GetRackStatistics and GetAHRackStatistics enumerate; private
        /// protected limits access to derived classes within this assembly.
        /// </summary>
        private protected readonly NodeInfoBase _nodeInfo;

        internal NodeOperatorStatistics(NodeInfoBase nodeInfo)
        {
            this._nodeInfo = nodeInfo;
        }

        /// <summary>
        /// Per-module figures: when built by GetModuleStatistics, either Supply or Consumption is
        /// set, never both.
        /// </summary>
        public class ModuleStatistics
        {
            public float Width { get; set; }
            public PowerConsumption Consumption { get; set; }
            public PowerSupply Supply { get; set; }
            /// <summary>
            /// One entry per function card slot in ascending PhysicalPortId order; index 0 may hold
            /// null when a leading slot is padded for the two CPU kinds handled below.
            /// </summary>
            public readonly List<PowerConsumption> FunctionCardConsumption = new List<PowerConsumption>();

            public class PowerConsumption
            {
                public float InternalCurrent { get; set; }
                public float ExternalCurrent { get; set; }
            }

            public class PowerSupply
            {
                public float Current { get; set; }
            }
        }

        /// <summary>
        /// Totals for one rack; PowerSupplyCurrent stays null when no module in the rack reported a
        /// supply.
        /// </summary>
        public class RackStatistics
        {
            public RackStatistics(float totalWidth, float internalCurrent, float externalCurrent, float? powerSupplyCurrent)
            {
                TotalWidth = totalWidth;
                InternalCurrent = internalCurrent;
                ExternalCurrent = externalCurrent;
                PowerSupplyCurrent = powerSupplyCurrent;
            }

            public float TotalWidth { get; set; }
            public float InternalCurrent { get; set; }
            public float ExternalCurrent { get; set; }
            public float? PowerSupplyCurrent { get; set; }
        }

        /// <summary>
        /// Returns false for any module that is not a power supply, so callers treat it as a
        /// consumer. For a power supply with a blank CurrentConsumption it returns true with
        /// powerCurrent at 0; otherwise the result is the parse outcome, so "1500" gives true and
        /// 1500, while "1.5A" gives false and 0.
        /// </summary>
        public static bool TryGetPowerSupplyCurrent(ModuleBase moduleBase, out uint powerCurrent)
        {
            powerCurrent = 0;
            if (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.PowerSupply)
                return false;

            IProductInformation productInfo = moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation;
            if (string.IsNullOrWhiteSpace(productInfo.CurrentConsumption))
                return true;

            return uint.TryParse(productInfo.CurrentConsumption ?? "0", out powerCurrent);
        }

        /// <summary>
        /// True when the summed internal current is above the limit, e.g. 2100 &gt; 2000; a total
        /// of exactly 2000 is not an overload.
        /// </summary>
        public static bool IsAsSeriesPowerConsumptionOverload(RackStatistics rackStatistics)
        {
            return rackStatistics.InternalCurrent > AS_MAX_INTERNAL_CURRENT_CONSUMPTION;
        }

        /// <summary>
        /// False whenever PowerSupplyCurrent is null, so a rack without a supply module never
        /// reports this; with 1800 internal against a 1500 supply it is true.
        /// </summary>
        public static bool IsAsSeriesPowerConsumptionOverSupply(RackStatistics rackStatistics)
        {
            return rackStatistics.PowerSupplyCurrent != null && rackStatistics.InternalCurrent > rackStatistics.PowerSupplyCurrent;
        }

        /// <summary>
        /// Looks for a module whose product type is "AS-PS02A" and counts modules whose function
        /// name is the AIO series; returns true only when that product is present and at least
        /// three AIO modules are counted.
        /// </summary>
        public static bool AsSeriesMainRackWithMoreThanTwoAioWhileAttachedAS_PS02A(NodeOperator nodeOperator, System.Guid rackId)
        {
            List<ModuleBase> moduleBases = nodeOperator.GetAllModuleBasesInRack(rackId);

            bool hasAS_PS02A = false;
            int aioCount = 0;
            foreach (ModuleBase moduleBase in moduleBases)
            {
                // Modules without a hardware configuration, or with null product information, are
                // neither matched nor counted.
                if (moduleBase.FieldBus.HardwareConfiguration != null)
                {
                    var productInfo = moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation;
                    // Because of the else-if, a module matching the product type is never also
                    // counted as AIO.
                    if (productInfo != null && productInfo.ProdType == "AS-PS02A")
                        hasAS_PS02A = true;
                    else if (productInfo != null && productInfo.ProdFuncName == DetailModuleType.AIO_Series)
                        aioCount++;
                }
            }

            return hasAS_PS02A && aioCount > 2;
        }

        /// <summary>
        /// Returns null when the module has no hardware configuration, and both rack methods skip
        /// such modules. Width stays 0 when ProdWidth does not parse as a float.
        /// </summary>
        public static ModuleStatistics GetModuleStatistics(ModuleBase moduleBase)
        {
            if (moduleBase.FieldBus.HardwareConfiguration == null)
                return null;

            ModuleStatistics moduleStatistics = new ModuleStatistics();
            IProductInformation productInfo = moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation;
            if (float.TryParse(productInfo.ProdWidth, out float width))
                moduleStatistics.Width = width;

            // Power-supply modules get only Supply; every other module, and any supply whose
            // current string does not parse, gets Consumption instead.
            if (NodeOperatorStatistics.TryGetPowerSupplyCurrent(moduleBase, out uint powerCurrent))
            {
                moduleStatistics.Supply = new ModuleStatistics.PowerSupply
                {
                    Current = powerCurrent
                };
            }
            else
            {
                moduleStatistics.Consumption = new ModuleStatistics.PowerConsumption();

                // An unparsable current counts as 0 and is logged as a warning, so a missing value
                // lowers the rack totals instead of failing the calculation.
                if (uint.TryParse(productInfo.CurrentConsumption, out uint internalCurrent))
                    moduleStatistics.Consumption.InternalCurrent = internalCurrent;
                else
                {
                    moduleStatistics.Consumption.InternalCurrent = 0;
                    Obledex.PLC.Common.Logger.Log.Write(Level.Warn, $"Cannot parse productInfo.CurrentConsumption");
                }

                if (uint.TryParse(productInfo.ExtCurrentConsumption, out uint externalCurrent))
                    moduleStatistics.Consumption.ExternalCurrent = externalCurrent;
                else
                {
                    moduleStatistics.Consumption.ExternalCurrent = 0;
                    Obledex.PLC.Common.Logger.Log.Write(Level.Warn, $"Cannot parse productInfo.ExtCurrentConsumption");
                }
            }

            // Modules with no function card box leave FunctionCardConsumption empty.
            var functionCardSlotList = ((moduleBase.FieldBus.HardwareConfiguration as IFunctionCardBehavior)).FunctionCardBox?.FunctionCardSlotList;
            if (functionCardSlotList != null)
            {
                // OrderBy is deferred, so orderedList re-reads the slot list each time it is
                // enumerated, including by Count() below.
                var orderedList = functionCardSlotList.OrderBy((x) => x.PhysicalPortId);
                foreach (var functionCard in orderedList)
                {
                    // An entry is added for every slot even when its description data or product
                    // information is missing; both currents then stay 0.
                    ModuleStatistics.PowerConsumption powerConsumption = new ModuleStatistics.PowerConsumption();
                    moduleStatistics.FunctionCardConsumption.Add(powerConsumption); 

                    if (functionCard.HardwareConfigurationWithoutFwValue.DdfInfo != null)
                    {
                        IProductInformation functionCardProductInfo = functionCard.HardwareConfigurationWithoutFwValue.DdfInfo.Product.ProductInformation;
                        if (functionCardProductInfo != null)
                        {
                            if (uint.TryParse(functionCardProductInfo.CurrentConsumption, out uint fInternalCurrent))
                                powerConsumption.InternalCurrent = fInternalCurrent;

                            if (uint.TryParse(functionCardProductInfo.ExtCurrentConsumption, out uint fExternalCurrent))
                                powerConsumption.ExternalCurrent = fExternalCurrent;
                        }
                    }
                }

                // Function card of AS-If and AS-RTU SCM will bias 1 position.
                if (IsAs300CPU(moduleBase) || IsAsRtu(moduleBase))
                {
                    // With fewer than two cards a null is put at index 0, shifting the real
                    // entries one place, so one card becomes [null, card]; GetRackStatistics skips
                    // null entries, so totals are unchanged.
                    if (orderedList.Count() < 2)
                    {
                        moduleStatistics.FunctionCardConsumption.Insert(0, null);
                    }
                }
            }

            return moduleStatistics;
        }
        
        /// <summary>
        /// True for an As00Scm configuration only when the module is also its group master.
        /// </summary>
        private static bool IsAsRtu(ModuleBase moduleBase)
        {
            HardwareConfiguration hWConfig = moduleBase.FieldBus.HardwareConfiguration;
            return hWConfig != null && hWConfig is As00Scm && moduleBase.IsGroupMaster;
        }

        /// <summary>
        /// True when the configuration is an As300Series instance or a type derived from it.
        /// </summary>
        private static bool IsAs300CPU(ModuleBase moduleBase)
        {
            HardwareConfiguration hWConfig = moduleBase.FieldBus.HardwareConfiguration;
            return hWConfig != null && hWConfig is As300Series;
        }

        /// <summary>
        /// Sums width and internal and external current over the rack's non-null modules, including
        /// every non-null function card entry, and adds up the supply currents of power-supply
        /// modules; two supplies of 1000 give 2000. Virtual, so a derived class can replace the
        /// rule.
        /// </summary>
        public virtual RackStatistics GetRackStatistics(System.Guid rackId)
        {
            IEnumerable<ModuleBase> modules = _nodeInfo.GetAllModulebaseByRackId(rackId);

            float totalWidth = 0;
            float internalCurrent = 0;
            float externalCurrent = 0;
            float? powerSupplyCurrent = null;
            foreach (ModuleBase moduleBase in modules)
            {
                if (moduleBase != null)
                {
                    var moduleStat = GetModuleStatistics(moduleBase);
                    if (moduleStat != null)
                    {
                        totalWidth += moduleStat.Width;

                        if (moduleStat.Supply != null)
                        {
                            // The first supply starts the sum, so null continues to mean that the
                            // rack has no supply module.
                            if (powerSupplyCurrent == null)
                                powerSupplyCurrent = moduleStat.Supply.Current;
                            else
                                powerSupplyCurrent += moduleStat.Supply.Current;
                        }

                        if (moduleStat.Consumption != null)
                        {
                            internalCurrent += moduleStat.Consumption.InternalCurrent;
                            externalCurrent += moduleStat.Consumption.ExternalCurrent;
                        }
                    }

                    if (moduleStat != null)
                    {
                        foreach (var fc in moduleStat.FunctionCardConsumption)
                        {
                            if (fc != null)
                            {
                                internalCurrent += fc.InternalCurrent;
                                externalCurrent += fc.ExternalCurrent;
                            }
                        }
                    }
                }
            }

            return new RackStatistics(totalWidth, internalCurrent, externalCurrent, powerSupplyCurrent);
        }

        /// <summary>
        /// Returns null unless the node is a NodeInfo_AH. Unlike GetRackStatistics, the width comes
        /// from the rack's own ProdWidth, function card currents are left out, and the supply is
        /// the largest single module supply rather than a sum; supplies of 1000 and 1500 give 1500.
        /// </summary>
        public RackStatistics GetAHRackStatistics(System.Guid rackId)
        {
            NodeInfo_AH nodeInfo = _nodeInfo as NodeInfo_AH;
            if (nodeInfo == null) return null;

            IEnumerable<ModuleBase> modules = _nodeInfo.GetAllModulebaseByRackId(rackId);
            
            float internalCurrent = 0;
            float externalCurrent = 0;
            float? powerSupplyCurrent = null;

            // The TryParse result is ignored, so an unparsable rack width leaves totalWidth at 0.
            float.TryParse(nodeInfo.GetEntityRackByRackId(rackId).DdfInfo.Product.ProductInformation.ProdWidth, out float totalWidth);

            foreach (ModuleBase moduleBase in modules)
            {
                if (moduleBase != null)
                {
                    var moduleStat = GetModuleStatistics(moduleBase);
                    if (moduleStat != null)
                    {
                        if (moduleStat.Supply != null)
                        {
                            if ((powerSupplyCurrent == null) || (moduleStat.Supply.Current > powerSupplyCurrent))
                                powerSupplyCurrent = moduleStat.Supply.Current;
                        }

                        if (moduleStat.Consumption != null)
                        {
                            internalCurrent += moduleStat.Consumption.InternalCurrent;
                            externalCurrent += moduleStat.Consumption.ExternalCurrent;
                        }
                    }
                }
            }

            return new RackStatistics(totalWidth, internalCurrent, externalCurrent, powerSupplyCurrent);
        }

    }
}
