using System;
using System.Linq;
using System.Threading;
using TEConcept.IOLink.IODD.Models;
using TEConcept.IOLink.IODD.Types;

namespace Obledex.PLC.Network.DeviceBase
{
    /// <summary>
    /// One node of an IO-Link device's parameter tree: a menu, a variable (or a record or array
    /// item of one) of the IODD model, or a variable that only groups the nodes after it. Its
    /// value is read and written through the model's datatype.
    /// </summary>
    public class IoddParameter
    {
        private static int _lastId;

        private readonly AbstractModelBase_t _model;
        private readonly byte[] _initialRawData;

        public IoddParameter(AbstractModelBase_t model, int parentId)
        {
            _model = model;
            ID = Interlocked.Increment(ref _lastId);
            ParentID = parentId;
            Name = model.GetName();
            HasChild = ((ITreeElement)model).CanExpand();
            switch (model)
            {
                case VariableModel_t variable:
                    Index = variable.Index;
                    break;
                case RecordItemModel_t recordItem:
                    Index = recordItem.Index;
                    Subindex = recordItem.Subindex;
                    break;
                case ArrayItemModel_t arrayItem:
                    Index = arrayItem.Index;
                    Subindex = arrayItem.Subindex;
                    break;
                case ButtonModel_t button:
                    Index = button.Index;
                    break;
            }
            _initialRawData = RawData;
        }

        public IoddParameter(Variable_t variable, int parentId)
        {
            ID = Interlocked.Increment(ref _lastId);
            ParentID = parentId;
            Name = variable.Name?.Value;
            Index = variable.Index;
            HasChild = true;
            _initialRawData = RawData;
        }

        public int ID { get; }

        public int ParentID { get; }

        public string Name { get; }

        public bool HasChild { get; }

        public ushort Index { get; }

        public ushort Subindex { get; }

        /// <summary>
        /// Set once the device has chosen this parameter as its process data condition.
        /// </summary>
        public bool IsProcessDataConditionParameter { get; private set; }

        /// <summary>
        /// Told the new formatted value whenever the value changes.
        /// </summary>
        public Action<string> ProcessDataIdChangedNotify { get; set; }

        public ValueState ValueState
        {
            get
            {
                if (!(_model is AbstractParameterBase_t parameter) || parameter.GetAccessRights() == Access.READ)
                {
                    return ValueState.ReadOnly;
                }
                return RawData.SequenceEqual(_initialRawData) ? ValueState.Writeable : ValueState.Changed;
            }
        }

        public byte[] RawData => (_model as AbstractParameterBase_t)?.GetDatatype().GetRawValue() ?? new byte[0];

        /// <summary>
        /// The value as the IODD shows it (a single value as "Name (value)"); setting a text that is
        /// no value of the datatype leaves the value as it was.
        /// </summary>
        public object FormattedValue
        {
            get { return (_model as AbstractParameterBase_t)?.GetFormattedValue() ?? string.Empty; }
            set
            {
                if (_model is AbstractParameterBase_t parameter && parameter.TrySetFormattedValue(value?.ToString(), out _))
                {
                    ValueChangeNotify();
                }
            }
        }

        public bool IsConditionProcessDataParameter(int conditionIndex)
        {
            if (_model is AbstractParameterBase_t && !HasChild && Index == conditionIndex)
            {
                IsProcessDataConditionParameter = true;
            }
            return IsProcessDataConditionParameter;
        }

        public void ValueChangeNotify()
        {
            ProcessDataIdChangedNotify?.Invoke(FormattedValue.ToString());
        }
    }
}
