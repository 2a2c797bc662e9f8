// Stand-in for the TEConcept IO-Link IODD library: base of the models that hold a value.
using System.Collections.Generic;
using System.Linq;
using TEConcept.IOLink.IODD.Datatypes;
using TEConcept.IOLink.IODD.Types;

namespace TEConcept.IOLink.IODD.Models
{
    /// <summary>
    /// A node with a datatype and so a value: the value is read and written through the datatype.
    /// </summary>
    public abstract class AbstractParameterBase_t : AbstractModelBase_t
    {
        public abstract Datatype_t GetDatatype();

        public abstract Access GetAccessRights();

        /// <summary>
        /// The IODD name of the datatype, such as "BooleanT" or "UIntegerT".
        /// </summary>
        public string GetTypeInfo()
        {
            return GetDatatype().TypeName;
        }

        public string GetValue()
        {
            return GetDatatype().GetValueText();
        }

        public string GetFormattedValue()
        {
            return GetDatatype().GetFormattedValue();
        }

        public bool TrySetFormattedValue(string value, out string errorMessage)
        {
            return GetDatatype().TrySetFormattedValue(value, out errorMessage);
        }

        protected List<SingleValueModel_t> SingleValueModels()
        {
            return GetDatatype().SingleValues.Select(x => new SingleValueModel_t(x)).ToList();
        }

        /// <summary>
        /// A record's items or an array's elements as children, made by the callbacks.
        /// </summary>
        protected static List<AbstractModelBase_t> ItemModels(Datatype_t datatype,
            System.Func<RecordItem_t, AbstractModelBase_t> recordItem, System.Func<byte, Datatype_t, AbstractModelBase_t> arrayItem)
        {
            switch (datatype)
            {
                case Record_t record:
                    return record.Items.Select(recordItem).ToList();
                case Array_t array:
                    return array.Elements.Select((x, i) => arrayItem((byte)(i + 1), x)).ToList();
                default:
                    return new List<AbstractModelBase_t>();
            }
        }
    }
}
