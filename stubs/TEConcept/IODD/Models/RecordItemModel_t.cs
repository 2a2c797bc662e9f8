// Stand-in for the TEConcept IO-Link IODD library: a record item shown in a menu.
using System.Linq;
using TEConcept.IOLink.IODD.Datatypes;
using TEConcept.IOLink.IODD.Types;

namespace TEConcept.IOLink.IODD.Models
{
    /// <summary>
    /// One item (Index, Subindex) of a record variable.
    /// </summary>
    public sealed class RecordItemModel_t : AbstractParameterBase_t
    {
        private readonly Variable_t _variable;
        private readonly RecordItem_t _recordItem;
        private readonly Access? _accessRestriction;

        internal RecordItemModel_t(Variable_t variable, byte subindex, Access? accessRestriction)
        {
            _variable = variable;
            _recordItem = ((Record_t)variable.Datatype).Items.First(x => x.Subindex == subindex);
            _accessRestriction = accessRestriction;
        }

        public ushort Index
        {
            get { return _variable.Index; }
        }

        public byte Subindex
        {
            get { return _recordItem.Subindex; }
        }

        public Variable_t GetRecordItemVariable()
        {
            return _variable;
        }

        public override string GetName()
        {
            return _recordItem.Name?.Value;
        }

        public override Datatype_t GetDatatype()
        {
            return _recordItem.Datatype;
        }

        public override Access GetAccessRights()
        {
            return _accessRestriction ?? _variable.AccessRights;
        }
    }
}
