/*
 * Models the Groups section of an EDS. Groups holds optional header counts and a list of numbered
 * GroupN entries, and each GroupN has a name, a member count and a list of members. Each member is
 * stored twice, as an object Member and as a typed …Field companion. GroupN rejects number 0, and
 * neither class creates its list, so both lists stay null until assigned.
 */
using System;
using System.Collections.Generic;

namespace Obledex.PLC.DescriptionFile.Structure.EDS
{
    /// <summary>
    /// 群
    /// </summary>
    public class GroupN
    {
        /// <summary>
        /// 代理參數或變異
        /// </summary>
        public class ParameterProxyParameterOrVariant
        {
            public object Member { get; set; }

            public Groups_GroupN_ParameterProxyParameterOrVariant ParameterProxyParameterOrVariantField { get; set; }
        }

        public GroupN(uint number)
        {
            if (number == 0)
            {
                throw new ArgumentException("Except that 0 is not allowed.");
            }

            this.Number = number;
        }

        /// <summary>
        /// 編號
        /// </summary>
        public uint Number { get; }

        /// <summary>
        /// 群組名字串
        /// </summary>
        public string GroupNameString { get; set; }

        /// <summary>
        /// 成員數量
        /// </summary>
        public uint NumberOfMembers { get; set; }

        /// <summary>
        /// NumberOfMembers is a separate uint; nothing in this class derives it from this list or
        /// checks that the two agree.
        /// </summary>
        public IReadOnlyList<ParameterProxyParameterOrVariant> ParameterProxyParameterOrVariantList { get; set; }
    }

    /// <summary>
    /// 群組集合
    /// </summary>
    public class Groups
    {
        /// <summary>
        /// 修訂
        /// </summary>
        public ushort? Revision { get; set; }

        /// <summary>
        /// 最大實作數
        /// </summary>
        public ushort? MaxInst { get; set; }

        /// <summary>
        /// 靜態實體數量
        /// </summary>
        public ushort? NumberOfStaticInstances { get; set; }

        /// <summary>
        /// 動態實體數量
        /// </summary>
        public ushort? MaxNumberOfDynamicInstances { get; set; }

        public IReadOnlyList<GroupN> GroupList { get; set; }
    }
}
