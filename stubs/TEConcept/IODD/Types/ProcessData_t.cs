// Stand-in for the TEConcept IO-Link IODD library: one ProcessData layout of an IODD.
using System.Xml.Linq;

namespace TEConcept.IOLink.IODD.Types
{
    /// <summary>
    /// Input and output process data of one layout (either may be null), and the condition that
    /// chooses it (null when the IODD has a single layout).
    /// </summary>
    public sealed class ProcessData_t
    {
        internal ProcessData_t(XElement processData, IoddContext context)
        {
            Id = processData.Attr("id");
            XElement condition = processData.Child("Condition");
            Condition = condition == null ? null : new Condition_t(condition);
            XElement input = processData.Child("ProcessDataIn");
            ProcessDataIn = input == null ? null : new ProcessDataInOut_t(input, context);
            XElement output = processData.Child("ProcessDataOut");
            ProcessDataOut = output == null ? null : new ProcessDataInOut_t(output, context);
        }

        public string Id { get; }

        public Condition_t Condition { get; }

        public ProcessDataInOut_t ProcessDataIn { get; }

        public ProcessDataInOut_t ProcessDataOut { get; }
    }
}
