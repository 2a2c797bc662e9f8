// Stand-in for the TEConcept IO-Link IODD library: a record item of process data.
using System.Collections.Generic;
using TEConcept.IOLink.IODD.Datatypes;
using TEConcept.IOLink.IODD.Types;

namespace TEConcept.IOLink.IODD.Models
{
    public sealed class ProcessRecordItemDataModel_t : AbstractParameterBase_t
    {
        private readonly ProcessDataInOut_t _processDataInOut;

        internal ProcessRecordItemDataModel_t(ProcessDataInOut_t processDataInOut, RecordItem_t recordItem)
        {
            _processDataInOut = processDataInOut;
            RecordItem = recordItem;
        }

        public RecordItem_t RecordItem { get; }

        public override string GetName()
        {
            return RecordItem.Name?.Value;
        }

        public override Datatype_t GetDatatype()
        {
            return RecordItem.Datatype;
        }

        public override Access GetAccessRights()
        {
            return _processDataInOut.IsInput ? Access.READ : Access.WRITE;
        }

        public List<SingleValueModel_t> GetSingleValues()
        {
            return SingleValueModels();
        }
    }
}
