// Stand-in for the TEConcept IO-Link IODD library: the input or output process data of a layout.
using System.Collections.Generic;
using TEConcept.IOLink.IODD.Datatypes;
using TEConcept.IOLink.IODD.Types;

namespace TEConcept.IOLink.IODD.Models
{
    /// <summary>
    /// ProcessDataIn (read) or ProcessDataOut (written); a record's items or an array's elements
    /// are its children.
    /// </summary>
    public sealed class ProcessDataModel_t : AbstractParameterBase_t
    {
        internal ProcessDataModel_t(ProcessDataInOut_t processDataInOut)
        {
            ProcessDataInOut = processDataInOut;
        }

        public ProcessDataInOut_t ProcessDataInOut { get; }

        public override string GetName()
        {
            return ProcessDataInOut.Name?.Value ?? ProcessDataInOut.Id;
        }

        public override Datatype_t GetDatatype()
        {
            return ProcessDataInOut.Datatype;
        }

        public override Access GetAccessRights()
        {
            return ProcessDataInOut.IsInput ? Access.READ : Access.WRITE;
        }

        public List<SingleValueModel_t> GetFormattedSingleValues()
        {
            return SingleValueModels();
        }

        protected override List<AbstractModelBase_t> BuildChilds()
        {
            return ItemModels(ProcessDataInOut.Datatype, x => new ProcessRecordItemDataModel_t(ProcessDataInOut, x), (x, y) => new ProcessArrayItemDataModel_t(ProcessDataInOut, x, y));
        }
    }
}
