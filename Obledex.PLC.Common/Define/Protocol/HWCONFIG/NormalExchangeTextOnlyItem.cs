using System;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Project;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Define.Protocol.HWCONFIG
{
    /// <summary>
    /// A normal-exchange word that a module maps to a fixed PLC address (such as an analog channel
    /// in SR168), known only by its name and address; it carries the word's tag.
    /// </summary>
    public sealed class NormalExchangeTextOnlyItem : PropertyObservable, ITag
    {
        private string _tagName = string.Empty;
        private string _tagComment = string.Empty;

        public NormalExchangeTextOnlyItem(string name, string address)
        {
            Name = name;
            Address = address;
            TagGuid = Guid.NewGuid();
        }

        public string Name { get; }

        public string Address { get; }

        /// <summary>One word.</summary>
        public long Length => 1;

        public DataUnit DataUnit => DataUnit.Bit_16;

        public TagType TagType => TagType.HardwareUnplugged;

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

        public string TagAddress { get; set; } = string.Empty;
        public Guid TagGuid { get; set; }
        public string TagDataType { get; set; } = string.Empty;
        public long TagLength { get; set; }
        public string TagDescription => Name.Trim();
    }
}
