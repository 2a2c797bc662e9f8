/*
 * Holds one process data value of a device, moved as raw bytes and shown as formatted text. The
 * constructor fixes one of two modes: a single-bit DI/DO mode with no IODD model, or a model mode
 * where every conversion goes through the wrapped model's datatype. Received bytes enter through
 * SetRowData and user text through SetValue or SetBooleanData, and each of these refreshes Value.
 * RawData reads the stored raw value back out, padded to an even byte count. The ITag members let
 * the item be listed as an IO tag.
 */
using Obledex.PLC.Common.Interface;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Project;
using Obledex.PLC.Language;
using Obledex.PLC.ProjectFile.V0003;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TEConcept.IOLink.IODD.Datatypes;
using TEConcept.IOLink.IODD.Models;
using TEConcept.IOLink.IODD.Types;

namespace Obledex.PLC.Network.DeviceBase
{
    /// <summary>
    /// Data transmitted by I/O Link devices.
    /// </summary>
    public sealed class ProcessDataItem : PropertyObservable, ITag
    {
        /// <summary>
        /// True only for the name-based constructor; each member that converts data checks it first
        /// and then bypasses the model, which is null in that mode.
        /// </summary>
        private bool _isDiOrDoMode;

        private AbstractModelBase_t _abstractModelBase;

        private string _value;
        private string _tagName;
        private string _tagComment;

        #region Constructors

        /// <summary>
        /// In model mode, UpdateInformation copies name, data type, value and bit layout from the
        /// model. It accepts only ProcessRecordItemDataModel_t or ProcessDataModel_t and throws
        /// NotImplementedException for any other non-null model. A null model gets the DI/DO
        /// defaults without setting the mode flag.
        /// </summary>
        public ProcessDataItem(AbstractModelBase_t abstractModelBase, DeviceRangeInOut deviceRangeInOut)
        {
            _isDiOrDoMode = false;
            DeviceRangeInOut = deviceRangeInOut;
            _abstractModelBase = abstractModelBase;

            InitialAddress = new Address();
            SortAddress = new Address();
            PlcAddress = new Address();
            UpdateInformation();
            TagName = string.Empty;
            TagComment = string.Empty;
            TagAddress = string.Empty;
            TagDataType = string.Empty;
            TagLength = 0;
            TagGuid = Guid.NewGuid();
        }

        /// <summary>
        /// Name is set before UpdateInformation, whose null-model branch leaves it untouched and
        /// sets DataType "bit", BitLength 1 and BitOffset 0.
        /// </summary>
        public ProcessDataItem(string name, DeviceRangeInOut deviceRangeInOut)
        {
            _isDiOrDoMode = true;
            Name = name;
            DeviceRangeInOut = deviceRangeInOut;

            InitialAddress = new Address();
            SortAddress = new Address();
            PlcAddress = new Address();
            UpdateInformation();
            TagName = string.Empty;
            TagComment = string.Empty;
            TagAddress = string.Empty;
            TagDataType = string.Empty;
            TagLength = 0;
            TagGuid = Guid.NewGuid();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Filled in only for record items, from the record item's subindex; otherwise it stays 0
        /// unless a caller sets it.
        /// </summary>
        public uint Id { get; set; }
        // 網頁上使用此 Name, 因為我們希望 ProcessDataModel_t 與 RecordItemModel_t 兩個都能被使用
        public string Name { get; private set; }
        // 初始位址
        public Address InitialAddress { get; private set; }
        // 排序用的位址
        public Address SortAddress { get; set; }
        // PLC 內部使用位址
        public Address PlcAddress { get; set; }
        // 給 PLC 讀取的資料型態
        public string DataType { get; set; }
        public string Value
        {
            get { return this._value; }
            // Notifies on every assignment, even when the text is unchanged; because the setter is
            // private, callers change it through SetValue, SetRowData, SetBooleanData or
            // SetEmptyValue.
            private set
            {
                this._value = value;
                OnPropertyChanged("Value");
            }
        }
        public Obledex.PLC.Define.Enum.DeviceRangeInOut DeviceRangeInOut { get; }
        public int BitLength { get; private set; }
        /// <summary>
        /// Set only for record items, so process data models and DI/DO items keep offset 0.
        /// </summary>
        public ushort BitOffset { get; private set; }

        public List<SingleValueModel_t> ComboboxInfo
        {
            get
            {
                // DI/DO items have no enumerated values, so each read gets a new empty list; a
                // model of any type other than the three below throws.
                if (_isDiOrDoMode)
                {
                    return new List<SingleValueModel_t>();
                }

                switch (_abstractModelBase)
                {
                    case ProcessDataModel_t pdm when _abstractModelBase is ProcessDataModel_t:
                        return pdm.GetFormattedSingleValues();

                    case ProcessRecordItemDataModel_t prim when _abstractModelBase is ProcessRecordItemDataModel_t:
                        return prim.GetSingleValues();

                    case ProcessArrayItemDataModel_t paim when _abstractModelBase is ProcessArrayItemDataModel_t:
                        return paim.GetFormattedSingleValues();
                }

                throw new NotImplementedException();
            }
        }
        public byte[] RawData
        {
            get
            {
                if (_isDiOrDoMode)
                {
                    // Only the exact text "0" maps to two zero bytes; any other Value, including
                    // the initial empty string, yields {01 00}.
                    if (Value == "0")
                    {
                        return new byte[2];
                    }
                    else
                    {
                        return new byte[2] {0x01, 0x00};
                    }
                }

                byte[] rawData = null;
                switch (_abstractModelBase)
                {
                    case ProcessDataModel_t pdm when _abstractModelBase is ProcessDataModel_t:
                        rawData = pdm.GetDatatype().GetRawValue();
                        break;
                    case ProcessRecordItemDataModel_t prim when _abstractModelBase is ProcessRecordItemDataModel_t:
                        rawData = prim.GetDatatype().GetRawValue();
                        break;
                    case ProcessArrayItemDataModel_t paim when _abstractModelBase is ProcessArrayItemDataModel_t:
                        rawData = paim.GetDatatype().GetRawValue();
                        break;
                    default:
                        throw new NotImplementedException();
                }


                // H/W CONFIG ppv2 須以 2 Bytes 回傳
                // 若看到最後一個 byte 是單數時會自動補 1 bytes 到前面
                // 例如 {5A 01 5A} => {00 5A 01 5A}
                if (rawData.Length % 2 != 0)
                {
                    // An odd length gets one leading zero byte, so the value stays at the end: a
                    // 1-byte {7F} becomes {00 7F}. SetRowData strips this byte again when the data
                    // comes back.
                    byte[] remake_rawData = new byte[rawData.Length + 1];
                    rawData.CopyTo(remake_rawData, 1);
                    remake_rawData[0] = 0;
                    rawData = remake_rawData;
                }

                return rawData;
            }
        }

        public string ValueRange
        {
            get
            {
                if (_isDiOrDoMode)
                {
                    return "0 - 1";
                }

                if (_abstractModelBase is AbstractParameterBase_t apb)
                {
                    Datatype_t datatype = null;
                    switch (apb)
                    {
                        case ProcessDataModel_t pdm when _abstractModelBase is ProcessDataModel_t:
                            datatype = pdm.GetDatatype();
                            break;
                        case ProcessRecordItemDataModel_t prim when _abstractModelBase is ProcessRecordItemDataModel_t:
                            datatype = prim.GetDatatype();
                            break;
                        case ProcessArrayItemDataModel_t paim when _abstractModelBase is ProcessArrayItemDataModel_t:
                            datatype = paim.GetDatatype();
                            break;
                        default:
                            throw new NotImplementedException();
                    }

                    // Only the first declared range is shown, as "lower - upper". Without any
                    // range, integer types fall back to their type limits and other types show
                    // "-".
                    if (datatype.GetValueRanges().Any())
                    {
                        return datatype.GetValueRanges()[0].LowerValue + " - " + datatype.GetValueRanges()[0].UpperValue;
                    }

                    switch (datatype)
                    {
                        case Integer_t it when datatype is Integer_t:
                            return $"{it.MinValue} - {it.MaxValue}";
                        case UInteger_t ut when datatype is UInteger_t:
                            return $"{ut.MinValue} - {ut.MaxValue}";
                    }

                    return "-";
                }

                // Also reached for a null model outside DI/DO mode, since null matches no type
                // pattern.
                return "-";
            }
        }
        #endregion

        #region Interface ITag
        public TagType TagType => TagType.IO;
        public string TagName
        {
            get => _tagName;
            set
            {
                _tagName = value;
                OnPropertyChanged(nameof(TagName));
            }
        }        
        public string TagComment
        {
            get => _tagComment;
            set
            {
                _tagComment = value;
                OnPropertyChanged(nameof(TagComment));
            }
        }
        public string TagAddress { get; set; }
        public Guid TagGuid { get; set; }
        public Guid TargetGuid { get; set; }        
        public string TagDataType { get; set; }
        public long TagLength { get; set; }
        /// <summary>
        /// DI/DO items have no model, so the description falls back to the DeviceRangeInOut enum
        /// name.
        /// </summary>
        public string TagDescription => _abstractModelBase == null ? DeviceRangeInOut.ToString().Trim() : _abstractModelBase.GetName().Trim();
        public string TagLocation { get; set; }
        #endregion 

        #region Method

        public void SetRowData(byte[] data)
        {
            if (_isDiOrDoMode)
            {
                // 只檢查第一個 index 就好
                var offsetAndLengthSetter = new BitArray(data);
                // BitArray takes bit 0 from the least significant bit of data[0], so {01 00} gives
                // "1" and {02 00} gives "0"; an empty array throws because index 0 does not exist.
                Value = offsetAndLengthSetter[0] ? "1" : "0";
            }
            else
            {
                // Models that are not AbstractParameterBase_t are skipped silently, leaving Value
                // as it was.
                if (!(_abstractModelBase is AbstractParameterBase_t apb))
                {
                    return;
                }

                int dataTypeLength = apb.GetDatatype().GetLength();

                // 感測器 DIO 輸出型態為 Bit 時, byte 長度會多 1
                if (dataTypeLength % 2 != 0)
                {
                    // 因此移除多餘的 byte
                    byte[] newDataType = new byte[dataTypeLength];
                    // Drops data[0] and keeps the next dataTypeLength bytes, undoing the padding
                    // RawData adds. For a 3-byte type, {00 11 22 33} becomes {11 22 33}, so data
                    // must hold at least dataTypeLength + 1 bytes.
                    for (int count = 0; count < newDataType.Length; count++)
                    {
                        newDataType[count] = data[count + 1];
                    }
                    data = newDataType;
                }

                apb.GetFormattedValue();
                // Even-length types reach this step with the buffer unchanged and are cut to their
                // declared length, so extra trailing bytes are ignored. For example, 4 received
                // bytes for a 2-byte type keep only the first 2.
                data = data.Take(dataTypeLength).ToArray();

                switch (apb)
                {
                    case ProcessDataModel_t pdm when _abstractModelBase is ProcessDataModel_t:
                        // The datatype stores the raw bytes, and Value is then refreshed from the
                        // model's formatted text, so the display shows the parsed value rather
                        // than the bytes.
                        pdm.GetDatatype().SetRawValue(data, ReceivedValueType.ProcessData);
                        Value = pdm.GetFormattedValue();
                        break;

                    case ProcessRecordItemDataModel_t prim when _abstractModelBase is ProcessRecordItemDataModel_t:
                        prim.GetDatatype().SetRawValue(data, ReceivedValueType.ProcessData);
                        Value = prim.GetFormattedValue();
                        break;

                    case ProcessArrayItemDataModel_t paim when _abstractModelBase is ProcessArrayItemDataModel_t:
                        paim.GetDatatype().SetRawValue(data, ReceivedValueType.ProcessData);
                        Value = paim.GetFormattedValue();
                        break;

                    default:
                        throw new NotImplementedException();
                }
            }
        }

        public void SetBooleanData(string data)
        {
            // Does not check the DI/DO flag: on a DI/DO item the model is null and the default
            // case throws. A rejected input only logs a warning and leaves Value unchanged.
            switch (_abstractModelBase)
            {
                case ProcessDataModel_t pdm when _abstractModelBase is ProcessDataModel_t:
                    if (pdm.TrySetFormattedValue(data, out string errorMessage))
                    {
                        Value = pdm.GetFormattedValue();
                    }
                    else
                    {
                        Log.Write(Level.Warn, errorMessage);
                    }
                    break;

                case ProcessRecordItemDataModel_t prim when _abstractModelBase is ProcessRecordItemDataModel_t:
                    if (prim.TrySetFormattedValue(data, out string errorMessage2))
                    {
                        Value = prim.GetFormattedValue();
                    }
                    else
                    {
                        Log.Write(Level.Warn, errorMessage2);
                    }
                    break;

                case ProcessArrayItemDataModel_t paim when _abstractModelBase is ProcessArrayItemDataModel_t:
                    if (paim.TrySetFormattedValue(data, out string errorMessage3))
                    {
                        Value = paim.GetFormattedValue();
                    }
                    else
                    {
                        Log.Write(Level.Warn, errorMessage3);
                    }
                    break;

                default:
                    throw new NotImplementedException();
            }
        }

        public void SetEmptyValue()
        {
            // Clears only the shown text; for model items, RawData still returns the model's
            // stored raw value.
            Value = string.Empty;
        }

        public MyResult SetValue(string value)
        {
            if (_isDiOrDoMode)
            {
                // DI/DO input is stored exactly as given, with no validation; RawData later treats
                // only "0" as off.
                Value = value;
                return new MyResult
                {
                    Result = true
                };
            }

            if (!(_abstractModelBase is AbstractParameterBase_t apb))
            {
                return new MyResult
                {
                    Result = false,
                    ErrorMessage = "Cannot set value"
                };
            }
            if (!apb.TrySetFormattedValue(value, out string errorMessage))
            {
                return new MyResult
                {
                    Result = false,
                    ErrorMessage = errorMessage
                };
            }

            // Value takes the model's formatted form, which can be written differently from the
            // text the caller passed in.
            Value = apb.GetFormattedValue();
            return new MyResult
            {
                Result = true
            };
        }


        private void UpdateInformation()
        {
            // Reached for DI/DO items and for a model-mode item built with a null model.
            if (_abstractModelBase == null)
            {
                DataType = "bit";        // 避免為 null
                Value = string.Empty;
                BitLength = 1;
                BitOffset = 0;
                return;
            }

            if (!(_abstractModelBase is AbstractParameterBase_t apb))
            {
                throw new NotImplementedException();
            }

            switch (apb)
            {
                case ProcessRecordItemDataModel_t prim when _abstractModelBase is ProcessRecordItemDataModel_t:
                    Name = prim.GetName();
                    DataType = prim.GetTypeInfo().ToString();
                    Value = prim.GetValue();
                    Id = prim.RecordItem.Subindex ;
                    BitLength = prim.RecordItem.GetBitLength();
                    BitOffset = prim.RecordItem.BitOffset;
                    break;

                case ProcessDataModel_t pdm when _abstractModelBase is ProcessDataModel_t:
                    Name = pdm.GetName();
                    DataType = pdm.GetTypeInfo().ToString();
                    Value = pdm.GetValue();
                    // Process data models leave Id and BitOffset untouched, so both keep their
                    // values from construction.
                    BitLength = pdm.ProcessDataInOut.BitLength;
                    break;

                default:
                    throw new NotImplementedException();
            }
        }

        #endregion
    }
}
