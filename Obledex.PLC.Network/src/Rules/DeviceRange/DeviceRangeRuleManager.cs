/*
 * Picks the device-range rule for a station from its master node and attaches it to that node.
 * Constructing the manager does all the work: the constructor calls Dispatcher, which checks
 * whether the node needs a rack and whether the main module's field-bus hardware configuration
 * implements IDeviceRangeRule. It then stores the chosen calculator on the node and runs its
 * post-initialisation arrangement.
 */
using Obledex.PLC.Network.Structure;
using Obledex.PLC.Network.DeviceBase;


namespace Obledex.PLC.Network.Rules.DeviceRange
{
    public class DeviceRangeRuleManager
    {
        public DeviceRangeRuleManager(StationBase station)
        {
            Dispatcher(station);
        }

        private void Dispatcher(StationBase station)
        {
            NodeInfoBase node = station.MasterNode;

            // This default is replaced in every branch below.
            IDeviceRangeBehavior ruleCalculator = new DeviceRangeRuleNotSupport(station);


            var isNeedRack = node.IsNeedRack;
            var hasRule = node.GetMainModuleBase().FieldBus.HardwareConfiguration is IDeviceRangeRule;

            // A rack-based node with a rule gets the Ah rule. A rackless node with a rule is split
            // by CPU type. A node without a rule falls to the not-supported rule whatever its rack
            // setting.
            if (isNeedRack && hasRule)
            {
                ruleCalculator = new DeviceRangeRuleAh(station);
            }
            else if (!isNeedRack && hasRule)
            {
                if (node.GetMainModuleBase().FieldBus.HardwareConfiguration is As524cVariantCpuBase)
                {
                    ruleCalculator = new DeviceRangeRuleAs524cVariant(station);
                }
                else
                {
                    ruleCalculator = new DeviceRangeRuleAs300Variant(station);
                }
            }
            else
            {
                ruleCalculator = new DeviceRangeRuleNotSupport(station);
            }

            // The rule is stored on the node before ArrangeAfterInitial runs on it.
            node.SetDeviceRangeRule(ruleCalculator);
            ruleCalculator.ArrangeAfterInitial();
        }
    }
}
