/*
 * Holds the DDF version selection for a device that has no firmware value, together with a
 * function card's input and output start values. The id constructor loads the device's DDF list
 * and picks the lowest firmware version by numeric comparison. ChangeDdfVersion later switches
 * only to a version that is present in that list. FunctionCardDeviceRange is a notifying holder
 * whose data types are fixed to Word.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.DescriptionFile.Manager;

namespace Obledex.PLC.Network.DeviceBase
{
    /// <summary>
    /// 目前硬體還沒定好，今天被迫先這麼寫法
    /// </summary>
    public sealed class HardwareConfigurationWithoutFwValue
    {
        public HardwareConfigurationWithoutFwValue(long deviceId)
        {
            // DdfInfos must be loaded first because GetMinimumVersion reads it, and DdfInfo is
            // then matched on the chosen version string.
            DdfInfos = DiaReader.GetDdfInfos(deviceId, true);

            //目前情況是選最低版本
            CurrentDdfVersion = GetMinimumVersion();
            DdfInfo = DdfInfos.FirstOrDefault(x => x.Basic.FWVer == CurrentDdfVersion);
            FunctionCardDeviceRange = new FunctionCardDeviceRange();//目前只支援功能卡。
        }

        /// <summary>
        /// Leaves DdfInfos, DdfInfo and CurrentDdfVersion null and creates only the function card
        /// range.
        /// </summary>
        public HardwareConfigurationWithoutFwValue()
        {
            FunctionCardDeviceRange = new FunctionCardDeviceRange();//目前只支援功能卡。
        }

        public IEnumerable<IDdfInfo> DdfInfos { get; private set; }
        public IDdfInfo DdfInfo { get; private set; }
        /// <summary>
        /// Has a public setter, but assigning it directly does not update DdfInfo; ChangeDdfVersion
        /// keeps the two in step.
        /// </summary>
        public string CurrentDdfVersion { get; set; }
        public FunctionCardDeviceRange FunctionCardDeviceRange { get; set; }

        public bool ChangeDdfVersion(string version)
        {
            //確保ddf存在
            var existSameVersion = DdfInfos.Any(x => x.Basic.FWVer == version);
            // An unknown version returns false and leaves DdfInfo and CurrentDdfVersion as they
            // were.
            if (!existSameVersion)
                return false;

            DdfInfo = DdfInfos.FirstOrDefault(x => x.Basic.FWVer == version);
            CurrentDdfVersion = version;
            return true;
        }

        /// <summary>
        /// Parses each FWVer with System.Version, so the comparison is numeric. For "1.10", "1.9"
        /// and "1.2", the minimum is 1.2 at index 2. It returns the original string, not
        /// Version.ToString(), so the FWVer equality match in the constructor still finds it. A
        /// string that Version cannot parse throws.
        /// </summary>
        private string GetMinimumVersion()
        {
            List<string> allVersionString = DdfInfos.Select(x => x.Basic.FWVer).ToList();
            List<Version> versions = new List<Version>();
            foreach (string verString in allVersionString)
            {
                Version ver = new Version(verString);
                versions.Add(ver);
            }
            var minValIndex = versions.IndexOf(versions.Min());
            return allVersionString[minValIndex];
        }

    }

    public sealed class FunctionCardDeviceRange : PropertyObservable
    {
        public static readonly uint INPUT_LENGTH = 100;
        public static readonly uint OUTPUT_LENGTH = 100;

        private uint _inputDeviceRangeStartValue;
        private uint _outputDeviceRangeStartValue;

        public FunctionCardDeviceRange()
        {
        }

        public uint InputStartValue
        {
            get { return _inputDeviceRangeStartValue; }
            set
            {
                _inputDeviceRangeStartValue = value;
                OnPropertyChanged("InputStartValue");
            }
        }

        public DataType InputType
        {
            get { return DataType.Word; }
        }

        public uint OutputStartValue
        {
            get { return _outputDeviceRangeStartValue; }
            set
            {
                _outputDeviceRangeStartValue = value;
                OnPropertyChanged("OutputStartValue");
            }
        }

        public DataType OutputType
        {
            get { return DataType.Word; }
        }
    }
}
