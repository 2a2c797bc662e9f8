// Stand-in for the TEConcept IO-Link IODD library: one process data layout with its models.
using TEConcept.IOLink.IODD.Types;

namespace TEConcept.IOLink.IODD.Models
{
    public sealed class ProcessDataLayoutModel_t
    {
        internal ProcessDataLayoutModel_t(ProcessData_t processData)
        {
            Id = processData.Id;
            ProcessDataInModel = processData.ProcessDataIn == null ? null : new ProcessDataModel_t(processData.ProcessDataIn);
            ProcessDataOutModel = processData.ProcessDataOut == null ? null : new ProcessDataModel_t(processData.ProcessDataOut);
        }

        public string Id { get; }

        public ProcessDataModel_t ProcessDataInModel { get; }

        public ProcessDataModel_t ProcessDataOutModel { get; }
    }
}
