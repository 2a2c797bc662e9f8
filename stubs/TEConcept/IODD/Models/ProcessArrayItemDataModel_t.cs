// Stand-in for the TEConcept IO-Link IODD library: an array element of process data.
using System.Collections.Generic;
using TEConcept.IOLink.IODD.Datatypes;
using TEConcept.IOLink.IODD.Types;

namespace TEConcept.IOLink.IODD.Models
{
    /// <summary>
    /// One element (subindex from 1) of array process data, named "process data[subindex]".
    /// </summary>
    public sealed class ProcessArrayItemDataModel_t : AbstractParameterBase_t
    {
        private readonly ProcessDataInOut_t _processDataInOut;
        private readonly byte _subindex;
        private readonly Datatype_t _datatype;

        internal ProcessArrayItemDataModel_t(ProcessDataInOut_t processDataInOut, byte subindex, Datatype_t datatype)
        {
            _processDataInOut = processDataInOut;
            _subindex = subindex;
            _datatype = datatype;
        }

        public override string GetName()
        {
            return (_processDataInOut.Name?.Value ?? _processDataInOut.Id) + "[" + _subindex + "]";
        }

        public override Datatype_t GetDatatype()
        {
            return _datatype;
        }

        public override Access GetAccessRights()
        {
            return _processDataInOut.IsInput ? Access.READ : Access.WRITE;
        }

        public List<SingleValueModel_t> GetFormattedSingleValues()
        {
            return SingleValueModels();
        }
    }
}
