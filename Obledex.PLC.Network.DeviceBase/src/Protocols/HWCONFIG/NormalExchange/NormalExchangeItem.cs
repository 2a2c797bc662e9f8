/*
 * Wraps a description-file exchange item as an ITag. Identity, unit and position are read straight
 * through to the wrapped item, while tag name, comment, address and Guid are kept on this object.
 * ResetItem swaps the wrapped item, after which every pass-through property reports the new one
 * but the tag settings stay. ToString(DeviceRangeInformation) turns the item's word position,
 * offset by the device range start, into a display address or address range.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Project;
using Obledex.PLC.Language;
using Obledex.PLC.ProjectFile.V0003;
using System;

namespace Obledex.PLC.Network.DeviceBase.Protocols.HWCONFIG.NormalExchange
{
    public sealed class NormalExchangeItem : PropertyObservable, ITag
    {
        #region Fields

        private string _tagName;
        private string _tagComment;

        #endregion Fields

        #region Ctor

        public NormalExchangeItem(INormalExchangeItem normalExchangeItem)
        {
            _normalExchangeItem = normalExchangeItem;
            TagName = string.Empty;
            TagComment = string.Empty;
            TagAddress = string.Empty;
            TagDataType = string.Empty;
            TagLength = 0;
            TagGuid = Guid.NewGuid();
        }

        #endregion Ctor

        #region Propertyies

        /// <summary>
        /// Replaced by ResetItem; the pass-through properties read through it on each access, so
        /// none of them keep old values.
        /// </summary>
        private INormalExchangeItem _normalExchangeItem;

        public long ItemId => _normalExchangeItem.ItemId;

        public string Name => _normalExchangeItem.Name;

        public DataUnit DataUnit => _normalExchangeItem.DataUnit;


        public long WordBegin => _normalExchangeItem.WordBegin;

        public long BitBegin => _normalExchangeItem.BitBegin;

        public long Length => _normalExchangeItem.Length;

        #endregion Propertyies
        #region Interface   ITag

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

        /// <summary>
        /// Fixed for every instance, whatever item is wrapped.
        /// </summary>
        public TagType TagType => TagType.HardwareUnplugged;

        public string TagDataType { get; set; }
        public string TagAddress { get; set; }
        public string TagDescription => _normalExchangeItem.NameENG.Trim();
        public long TagLength { get; set; }
        public string TagLocation { get; set; }
        public Guid TagGuid { get; set; }
        public Guid TargetGuid { get; set; }

        #endregion

        #region Method

        public void ResetItem(INormalExchangeItem normalExchangeItem)
        {
            _normalExchangeItem = normalExchangeItem;
        }

        public string ToString(DeviceRangeInformation deviceRange)
        {
            var address = string.Empty;
            var endAddress = string.Empty;

            // 使用者要求，字組類型(WBX)的位址要依照 DDF 檔的顯示格式
            DataType dataType = deviceRange.DataType;
            switch (dataType)
            {
                case DataType.I:
                case DataType.Q:
                    // In IEC form the start and end are the same word, so a single address is
                    // produced whatever the Length.
                    if (deviceRange.UseIecRepresentation)
                    {
                        address = (deviceRange.StartValue + WordBegin).ToString();
                        endAddress = (deviceRange.StartValue + WordBegin).ToString();
                    }
                    else
                    {
                        // Here Length counts bits, 16 per word: with StartValue 100, WordBegin 2
                        // and Length 20, the last bit is 102*16+19 = 1651, so the range runs from
                        // 102.0 to 103.3.
                        long currentBaseAddress = (deviceRange.StartValue + WordBegin);

                        address = $"{currentBaseAddress}.0";

                        long value = (currentBaseAddress * 16) + Length - 1;
                        long endWord = value / 16;
                        long endBit = value % 16;

                        endAddress = $"{endWord}.{endBit}";
                    }
                    break;

                case DataType.W:
                    // Here Length counts words: StartValue 100, WordBegin 2 and Length 3 give 102
                    // to 104.
                    address = (deviceRange.StartValue + WordBegin).ToString();
                    endAddress = (deviceRange.StartValue + WordBegin + Length - 1).ToString();
                    break;

                default:
                    // Any other data type returns this text alone, with no type prefix.
                    return "N/A";
            }

            string dataTypeText = deviceRange.UseIecRepresentation
                ? $"{Define.Enum.DataTypeExtension.GetIecAliasName(dataType)}W"
                : dataType.GetDisplayName();
            // Equal ends collapse to one address; for example, a 1-bit item at word 102 prints as
            // 102.0 only.
            return address == endAddress
                ? $"{dataTypeText}{address}"
                : $"{dataTypeText}{address} - {dataTypeText}{endAddress}";
        }

        #endregion Method
    }
}
