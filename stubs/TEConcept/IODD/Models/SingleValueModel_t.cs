// Stand-in for the TEConcept IO-Link IODD library: a choice of a value editor.
using TEConcept.IOLink.IODD.Datatypes;

namespace TEConcept.IOLink.IODD.Models
{
    /// <summary>
    /// A single value and its name; shown as "Name (value)".
    /// </summary>
    public sealed class SingleValueModel_t
    {
        private readonly SingleValue_t _singleValue;

        internal SingleValueModel_t(SingleValue_t singleValue)
        {
            _singleValue = singleValue;
        }

        public string Value
        {
            get { return _singleValue.Value; }
        }

        public string Name
        {
            get { return _singleValue.Name?.Value; }
        }

        public override string ToString()
        {
            return _singleValue.Format();
        }
    }
}
