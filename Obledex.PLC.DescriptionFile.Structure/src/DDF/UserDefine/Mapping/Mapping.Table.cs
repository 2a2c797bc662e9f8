/*
 * Holds link records for a user-defined description. A Mapping object keeps one list per kind of
 * link. Each record class declared here pairs a ModeId and an ItemId with further ids, or with
 * lists of uint values. No code here looks ids up or checks that they match; other code fills and
 * reads the records as plain data. Unset long and uint fields read as 0. Mapping's constructor
 * starts each of its nine lists empty.
 */
namespace Obledex.PLC.DescriptionFile.Structure.DDF.UserDefine.Mapping
{
    using System.Collections.Generic;
    /// <summary>
    /// Its only state is nine independent lists. Nothing keeps them in step, so a record added to
    /// one list has no counterpart in another unless the caller adds it there too.
    /// </summary>
    internal sealed class Mapping
    {
        #region Constructor

        /// <summary>
        /// Creating every list here lets callers call Add or iterate at once, without null checks.
        /// The setters are public, so a list can still be replaced later, even by null, and then
        /// that guarantee is gone.
        /// </summary>
        public Mapping()
        {
            // Each list gets its own new instance, so adding to one never changes another.
            DataExchangeMenuDataExchangeList = new List<MappingDataExchangeMenuDataExchange>();
            DeviceRangeList = new List<MappingDeviceRange>();
            NormalExchangeList = new List<MappingNormalExchange>();
            ParamMenuParamRWList = new List<MappingParamMenuParamRW>();
            PhysicalPortDataExchangeList = new List<MappingPhysicalPortDataExchange>();
            PhysicalPortFunctionCardList = new List<MappingPhysicalPortFunctionCard>();
            PhysicalPortSupportProtocolList = new List<MappingPhysicalPortSupportProtocol>();
            MappingRedundantList = new List<MappingRedundant>();
            DeviceStatusList = new List<MappingDeviceStatus>();
        }


        #endregion

        #region DataExchangeMenuDataExchangeList
        /// <summary>
        /// DataExchangeMenuDataExchangeList
        /// </summary>
        public List<MappingDataExchangeMenuDataExchange> DataExchangeMenuDataExchangeList { get; set; }
        #endregion
        #region DeviceRangeList
        /// <summary>
        /// Keeps the order in which records were added. Nothing here prevents two records with the
        /// same ModeId and ItemId.
        /// </summary>
        public List<MappingDeviceRange> DeviceRangeList { get;set; }
        #endregion
        #region NormalExchangeList
        public List<MappingNormalExchange> NormalExchangeList { get;set; }
        #endregion
        #region ParamMenuParamRWList
        public List<MappingParamMenuParamRW> ParamMenuParamRWList { get; set; }
        #endregion
        #region PhysicalPortDataExchangeList
        public List<MappingPhysicalPortDataExchange> PhysicalPortDataExchangeList { get;set; }
        #endregion
        #region PhysicalPortFunctionCardList
        public List<MappingPhysicalPortFunctionCard> PhysicalPortFunctionCardList { get;set; }
        #endregion
        #region PhysicalPortSupportProtocolList
        public List<MappingPhysicalPortSupportProtocol> PhysicalPortSupportProtocolList { get;set; }
        #endregion
        #region MappingRedundantList
        public List<MappingRedundant> MappingRedundantList{get;set; }
        #endregion
        #region DeviceStatusList
        public List<MappingDeviceStatus> DeviceStatusList { get; set; }
        #endregion 
    }

    /// <summary>
    /// DataExchangeMenuDataExchange mapping
    /// </summary>
    internal sealed class MappingDataExchangeMenuDataExchange
    {
        #region ModeId
        /// <summary>
        /// ModeId
        /// </summary>
        public long ModeId { get; set; }
        #endregion
        #region ItemId
        /// <summary>
        /// ItemId
        /// </summary>
        public long ItemId { get; set; }
        #endregion
        #region DataExchangeMenuId
        /// <summary>
        /// DataExchangeMenuId
        /// </summary>
        public long DataExchangeMenuId { get; set; }

        #endregion
        #region DataExchangeId
        /// <summary>
        /// Like the other ids here, this is a 64-bit value that defaults to 0 when never assigned.
        /// </summary>
        public long DataExchangeId { get; set; }
        #endregion
    }

    /// <summary>
    /// Pairs one input range id with one output range id for a ModeId and ItemId. If only one of
    /// them is set, the other reads as 0.
    /// </summary>
    internal sealed class MappingDeviceRange
    {
        public long ModeId { get; set; }

        public long ItemId { get; set; }

        public long DeviceRangeInputId { get; set; }

        public long DeviceRangeOutputId { get; set; }
    }

    /// <summary>
    /// Mapping NormalExchange
    /// </summary>
    internal sealed class MappingNormalExchange
    {
        #region ModeId
        public long ModeId { get; set; }
        #endregion
        #region ItemId
        public long ItemId { get; set; }
        #endregion
        #region NormalExchangeInput
        /// <summary>
        /// Unlike Mapping's lists, no constructor creates these two lists. They stay null until
        /// assigned, so callers must set them before calling Add or iterating.
        /// </summary>
        public List<uint> NormalExchangeInput { get; set; }
        #endregion
        #region NormalExchangeOutput
        /// <summary>
        /// Nothing ties its length to NormalExchangeInput; the two lists may hold different counts.
        /// </summary>
        public List<uint> NormalExchangeOutput { get; set; }
        #endregion
    }

    /// <summary>
    /// Mapping ParamMenuParamRW
    /// </summary>
    internal sealed class MappingParamMenuParamRW
    {
        #region ModeId
        public long ModeId { get; set; }
        #endregion
        #region ItemId
        public long ItemId { get; set; }
        #endregion
        #region ParamMenuId
        public long ParamMenuId { get; set; }
        #endregion
        #region ParamRWId
        public long ParamRWId { get; set; }
        #endregion
    }

    /// <summary>
    /// Mapping PhysicalPortDataExchange
    /// </summary>
    internal sealed class MappingPhysicalPortDataExchange
    {
        #region ModeId
        public long ModeId { get; set; }
        #endregion
        #region ItemId
        public long ItemId { get; set; }
        #endregion
        #region PhysicalPortId
        public long PhysicalPortId { get; set; }
        #endregion
        #region DataExchangeId
        public long DataExchangeId { get; set; }
        #endregion
    }

    /// <summary>
    /// Mapping PhysicalPortFunctionCard
    /// </summary>
    internal sealed class MappingPhysicalPortFunctionCard
    {
        #region ModeId
        public long ModeId { get; set; }
        #endregion
        #region ItemId
        public long ItemId { get; set; }
        #endregion
        #region PhysicalPortId
        public long PhysicalPortId { get; set; }
        #endregion
        #region CardId
        public long CardId { get; set; }
        #endregion
        #region OccupySlotCount
        /// <summary>
        /// A count stored as long that defaults to 0. A record whose count was never set cannot be
        /// told apart from one set to 0.
        /// </summary>
        public long OccupySlotCount { get; set; }
        #endregion
    }

    internal sealed class MappingDeviceStatus
    {
        #region ModeId
        public long ModeId { get; set; }
        #endregion
        #region ItemId
        public long ItemId { get; set; }
        #endregion
        #region NormalExchangedInputId
        /// <summary>
        /// Unlike the other record classes here, this one links a ModeId and ItemId to a single
        /// further id.
        /// </summary>
        public long NormalExchangedInputId { get; set; }
        #endregion
    }


    /// <summary>
    /// Mapping PhysicalPortSupportProtocol
    /// </summary>
    internal sealed class MappingPhysicalPortSupportProtocol
    {
        #region ModeId
        public long ModeId { get; set; }
        #endregion
        #region ItemId
        public long ItemId { get; set; }
        #endregion
        #region PhysicalPortId
        public long PhysicalPortId { get; set; }
        #endregion
        #region ProtocolId
        /// <summary>
        /// Each record names one protocol for one port. A port with several protocols needs one
        /// record per protocol in PhysicalPortSupportProtocolList.
        /// </summary>
        public long ProtocolId { get; set; }
        #endregion
    }

}
