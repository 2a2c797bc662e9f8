// Stand-in for the TEConcept IO-Link IODD library: a Button of a menu.
using System.Xml.Linq;
using TEConcept.IOLink.IODD.Datatypes;
using TEConcept.IOLink.IODD.Types;

namespace TEConcept.IOLink.IODD.Models
{
    /// <summary>
    /// A button that writes its buttonValue to the variable at Index; its datatype holds that
    /// value, so its raw value is what a press sends.
    /// </summary>
    public sealed class ButtonModel_t : AbstractParameterBase_t
    {
        private readonly Variable_t _variable;
        private readonly Datatype_t _datatype;
        private readonly string _name;

        internal ButtonModel_t(Variable_t variable, XElement button, IoddContext context)
        {
            _variable = variable;
            _datatype = variable.NewDatatype();
            _datatype.TrySetFormattedValue(button.Attr("buttonValue"), out string errorMessage);
            _name = context.TextOf(button, "Description")?.Value ?? button.Attr("buttonValue");
        }

        public ushort Index
        {
            get { return _variable.Index; }
        }

        public override string GetName()
        {
            return _name;
        }

        public override Datatype_t GetDatatype()
        {
            return _datatype;
        }

        public override Access GetAccessRights()
        {
            return Access.WRITE;
        }
    }
}
