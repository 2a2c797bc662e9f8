// Stand-in for the TEConcept IO-Link IODD library: an array element shown in a menu.
using TEConcept.IOLink.IODD.Datatypes;
using TEConcept.IOLink.IODD.Types;

namespace TEConcept.IOLink.IODD.Models
{
    /// <summary>
    /// One element (Index, Subindex from 1) of an array variable, named "variable[subindex]".
    /// </summary>
    public sealed class ArrayItemModel_t : AbstractParameterBase_t
    {
        private readonly Variable_t _variable;
        private readonly Access? _accessRestriction;

        internal ArrayItemModel_t(Variable_t variable, byte subindex, Access? accessRestriction)
        {
            _variable = variable;
            Subindex = subindex;
            _accessRestriction = accessRestriction;
        }

        public ushort Index
        {
            get { return _variable.Index; }
        }

        public byte Subindex { get; }

        public override string GetName()
        {
            return (_variable.Name?.Value ?? _variable.Id) + "[" + Subindex + "]";
        }

        public override Datatype_t GetDatatype()
        {
            return _variable.Datatype.GetSubindex(Subindex);
        }

        public override Access GetAccessRights()
        {
            return _accessRestriction ?? _variable.AccessRights;
        }
    }
}
