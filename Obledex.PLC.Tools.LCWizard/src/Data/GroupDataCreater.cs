/*
 * Supplies the display-group tree for the AS02LC_A module. GetGroupData builds a static map from
 * each main tree node to a Group whose sub-groups list parameter numbers as pipe-separated
 * strings, then returns the entry for the requested node. Any other module throws
 * NotImplementedException before the map is touched. Sub-group Ids double as DataSource values
 * elsewhere: the calibration setup page casts its sub-group Id to DataSource and treats Id 3 as
 * channel 1, so the Ids must stay aligned with that enum.
 */
using System.Collections.Generic;

using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Tools.LCWizard.Common;
using Obledex.PLC.Common.Utility.Extension;

namespace Obledex.PLC.Tools.LCWizard.Data
{
    /// <summary>
    /// Plain settable holder for IGroup; the creator below fills only Id, Name and Sub1GroupList,
    /// so GroupAttr, ParamNo, AdvParamNo and HidParamNo stay null.
    /// </summary>
    internal class Group : IGroup
    {
        public ushort Id { get; set; }

        public string Name { get; set; }

        public string GroupAttr { get; set; }

        public string ParamNo { get; set; }

        public string AdvParamNo { get; set; }

        public string HidParamNo { get; set; }

        public List<ISub1Group> Sub1GroupList { get; set; }
    }

    internal class GroupDataCreator
    {

        #region Fields

        private static readonly SupportModule NowGroupDataModuleId = SupportModule.AS02LC_A;

        /// <summary>
        /// Built by the first GetGroupData call for the supported module and then shared by every
        /// later caller; it is never rebuilt.
        /// </summary>
        private static Dictionary<MainTreeNodeId, Group> _groupMap;

        #endregion Fields

        #region Method

        public static IGroup GetGroupData(SupportModule moduleId, MainTreeNodeId id)
        {
            if (moduleId == NowGroupDataModuleId)
            {
                // Because of this null check the three Create methods run once; later calls return
                // the same Group instances, so a change made to a returned group is seen by all
                // callers.
                if (_groupMap == null)
                {
                    _groupMap = new Dictionary<MainTreeNodeId, Group>
                    {
                        { MainTreeNodeId.ParameterSetting, CreateParameterDataGroup() },
                        { MainTreeNodeId.CalibrationProcess, CreateCalibrationParameterDataGroup() },
                        { MainTreeNodeId.Monitor, CreateMonitorDataGroup() }
                    };
                }
            }
            else
            {
                throw new System.NotImplementedException();
            }

            // The Dictionary indexer throws KeyNotFoundException for any node id other than
            // ParameterSetting, CalibrationProcess or Monitor.
            return _groupMap[id];
        }

        private static Group CreateParameterDataGroup()
        {
            Group parameterSettingGroup = new Group()
            {
                Id = 0x02,
                Name = DisplayUiText.ParameterSetting.GetDisplayName(),
                Sub1GroupList = new List<ISub1Group>()
            };

            #region Group A_
            // Channel 1 takes parameters 0 to 12 plus 68; channel 2 below uses the same layout
            // shifted by 34 (34 to 46) plus 69.
            Sub1Group subGroup1 = new Sub1Group()
            {
                Id = 0,
                Name = DisplayUiText.Channel1.GetDisplayName(),
                ParamNo = "0|1|2|3|4|5|6|7|8|9|10|11|12|68"
            };

            Sub1Group subGroup2 = new Sub1Group()
            {
                Id = 1,
                Name = DisplayUiText.Channel2.GetDisplayName(),
                ParamNo = "34|35|36|37|38|39|40|41|42|43|44|45|46|69"
            };

            Sub1Group subGroup3 = new Sub1Group()
            {
                Id = 2,
                Name = DisplayUiText.AlarmSetting.GetDisplayName(),
                ParamNo = "70"
            };

            parameterSettingGroup.Sub1GroupList.Add(subGroup1);
            parameterSettingGroup.Sub1GroupList.Add(subGroup2);
            parameterSettingGroup.Sub1GroupList.Add(subGroup3);

            #endregion Group A_

            return parameterSettingGroup;
        }

        private static Group CreateCalibrationParameterDataGroup()
        {
            Group calibrationGroup = new Group()
            {
                Id = 0x03,
                Name = DisplayUiText.Calibration.GetDisplayName(),
                Sub1GroupList = new List<ISub1Group>()
            };

            #region Group A

            // Ids 3 and 4 are read by the calibration setup page, which sends its Id as the
            // DataSource and picks the channel 1 process page when the Id is 3.
            Sub1Group subGroup1 = new Sub1Group()
            {
                Id = 3,
                Name = DisplayUiText.Channel1.GetDisplayName(),
                ParamNo = "13|14|15|16|17|18|19|20|21|22|23|24|25|26|27|28|29|30|31|32|33"
            };

            Sub1Group subGroup2 = new Sub1Group()
            {
                Id = 4,
                Name = DisplayUiText.Channel2.GetDisplayName(),
                ParamNo = "47|48|49|50|51|52|53|54|55|56|57|58|59|60|61|62|63|64|65|66|67"
            };

            // Ids 5 and 6 repeat the channel 1 and channel 2 parameter lists (13 to 33 and 47 to
            // 67) under new Ids, giving four sub-groups with only two distinct parameter sets.
            Sub1Group subGroup3 = new Sub1Group()
            {
                Id = 5,
                Name = DisplayUiText.Channel1.GetDisplayName(),
                ParamNo = "13|14|15|16|17|18|19|20|21|22|23|24|25|26|27|28|29|30|31|32|33"
            };

            Sub1Group subGroup4 = new Sub1Group()
            {
                Id = 6,
                Name = DisplayUiText.Channel2.GetDisplayName(),
                ParamNo = "47|48|49|50|51|52|53|54|55|56|57|58|59|60|61|62|63|64|65|66|67"
            };

            calibrationGroup.Sub1GroupList.Add(subGroup1);
            calibrationGroup.Sub1GroupList.Add(subGroup2);
            calibrationGroup.Sub1GroupList.Add(subGroup3);
            calibrationGroup.Sub1GroupList.Add(subGroup4);
            #endregion Group A

            return calibrationGroup;
        }

        private static Group CreateMonitorDataGroup()
        {
            // No Sub1GroupList is assigned, so this group's list is null rather than empty.
            Group monitorGroup = new Group()
            {
                Id = 0x04,
                Name = DisplayUiText.Monitor.GetDisplayName()
            };

            return monitorGroup;
        }

        #endregion Method

    }
}
