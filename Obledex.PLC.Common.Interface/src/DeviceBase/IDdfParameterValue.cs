/*
 * Holds one parameter's value as strings, with its minimum, maximum, default and address, and
 * exposes change notification through INotifyPropertyChanged. Values, visibility and enablement
 * can be read or set either as a whole or per set index setN. User comments are exposed as a
 * read-only collection, so through this contract they change only via SetUserComment and
 * ResetUserComments.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Common.Interface.DeviceBase {
    public interface IDdfParameterValue : INotifyPropertyChanged {
        string Min { get; }

        string Max { get; }

        string Default { get; }

        uint Size { get; set; }

        uint Param_N { get; }

        string Value { get; }

        ReadOnlyCollection<string> UserComments { get; }

        bool Visible { get; set; }

        bool Enabled { get; set; }

        /// <summary>
        /// The property hands out a mutable Dictionary, so callers can change the map's contents
        /// directly.
        /// </summary>
        Dictionary<string, string> ComboGrpNoMap { get; }

        FieldType FieldType { get; }

        string Type { get; }

        string Address { get; }

        IParameterDeviceMappingInformation MappingInformation { get; set; }

        IParameterInfo Parameter { get; }

        bool IsSetNVisible(int setN);

        bool SetDefaultValue();

        void LockParameter();

        bool SetValue(string hexValue);

        void SetUserComment(int i, string comment);

        string GetValue();

        string GetSetNValue(int setN);

        uint GetSetNOffset(int setN);

        void SetSetNValue(int setN, string value);

        void SetSetNVisible(int setN, bool visible);

        void SetAllSetNVisible(bool visible);

        bool IsSetNEnable(int setN);

        void SetSetNEnable(int setN, bool enable);

        void SetAllSetNEnabled(bool enable);

        void ResetUserComments();
    }

}
