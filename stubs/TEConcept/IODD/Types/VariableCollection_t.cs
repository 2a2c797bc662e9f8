// Stand-in for the TEConcept IO-Link IODD library: the VariableCollection of an IODD.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TEConcept.IOLink.IODD.Datatypes;

namespace TEConcept.IOLink.IODD.Types
{
    /// <summary>
    /// The device's variables in file order, with the variable that chooses the process data
    /// layout (null when the layouts have no condition).
    /// </summary>
    public sealed class VariableCollection_t
    {
        private readonly List<string> _conditionVariableIds;

        internal VariableCollection_t(XElement deviceFunction, IoddContext context)
        {
            Variables = new List<Variable_t>();
            foreach (XElement element in deviceFunction.Child("VariableCollection")?.Elements() ?? Enumerable.Empty<XElement>())
            {
                Variable_t variable = element.Name.LocalName == "StdVariableRef" ? Variable_t.FromStandard(element, context) : new Variable_t(element, context, null);
                if (variable != null)
                {
                    Variables.Add(variable);
                }
            }
            _conditionVariableIds = deviceFunction.Descendants().Where(x => x.Name.LocalName == "Condition").Select(x => x.Attr("variableId")).Distinct().ToList();
            XElement processDataCondition = deviceFunction.Child("ProcessDataCollection").Children("ProcessData").Select(x => x.Child("Condition")).FirstOrDefault(x => x != null);
            ProcessDataCondition = processDataCondition == null ? null : Find(processDataCondition.Attr("variableId"));
        }

        public List<Variable_t> Variables { get; }

        public Variable_t ProcessDataCondition { get; }

        /// <summary>
        /// Puts every variable that a condition (of a process data layout or a menu) tests back
        /// to its default value.
        /// </summary>
        public void InitializeConditionalVariables()
        {
            foreach (string id in _conditionVariableIds)
            {
                Find(id)?.Datatype.Reset();
            }
        }

        internal Variable_t Find(string id)
        {
            return Variables.FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// Whether the variable (or its item) that the condition names has the condition's value.
        /// </summary>
        internal bool Holds(Condition_t condition)
        {
            Variable_t variable = Find(condition.VariableId);
            if (variable == null)
            {
                return false;
            }
            Datatype_t datatype = condition.Subindex == 0 ? variable.Datatype : variable.Datatype.GetSubindex(condition.Subindex);
            return string.Equals(datatype.GetValueText(), condition.Value, StringComparison.OrdinalIgnoreCase);
        }
    }
}
