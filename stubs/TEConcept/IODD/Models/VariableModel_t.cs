// Stand-in for the TEConcept IO-Link IODD library: a variable shown in a menu.
using System.Collections.Generic;
using TEConcept.IOLink.IODD.Datatypes;
using TEConcept.IOLink.IODD.Types;

namespace TEConcept.IOLink.IODD.Models
{
    /// <summary>
    /// A variable of a menu; a record's items or an array's elements are its children.
    /// </summary>
    public sealed class VariableModel_t : AbstractParameterBase_t
    {
        private readonly Variable_t _variable;
        private readonly Access? _accessRestriction;

        internal VariableModel_t(Variable_t variable, Access? accessRestriction)
        {
            _variable = variable;
            _accessRestriction = accessRestriction;
        }

        public ushort Index
        {
            get { return _variable.Index; }
        }

        public override string GetName()
        {
            return _variable.Name?.Value ?? _variable.Id;
        }

        public override Datatype_t GetDatatype()
        {
            return _variable.Datatype;
        }

        public override Access GetAccessRights()
        {
            return _accessRestriction ?? _variable.AccessRights;
        }

        protected override List<AbstractModelBase_t> BuildChilds()
        {
            return ItemModels(_variable.Datatype, x => new RecordItemModel_t(_variable, x.Subindex, _accessRestriction), (x, y) => new ArrayItemModel_t(_variable, x, _accessRestriction));
        }
    }
}
