/*
 * Gathers the entries of a user-defined description into ten lists, one per entry kind, that other
 * code fills and reads. The constructor starts each list empty, so Add works at once. The public
 * setters still let any list be replaced, null included.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Obledex.PLC.DescriptionFile.Structure.DDF.UserDefine.XML
{
    /// <summary>
    /// Holds no links or ids of its own, only the lists. Each list keeps items in the order callers
    /// added them.
    /// </summary>
    internal sealed class UserDefineRelated
    {
        #region Constructor

        /// <summary>
        /// Every list gets a separate new instance. Code that reads any of them right after
        /// construction sees an empty list rather than null.
        /// </summary>
        public UserDefineRelated()
        {
            this.PhysicalPortList = new List<PhysicalPort>();
            this.ParamMenuList = new List<ParamMenu>();
            this.SupportProtocolList = new List<SupportProtocol>();
            this.FunctionCardList = new List<FunctionCard>();
            this.DataExchangeMenuList = new List<DataExchangeMenu>();
            this.DeviceRangeInputList = new List<DeviceRangeInput>();
            this.DeviceRangeOutputList = new List<DeviceRangeOutput>();
            this.NormalExchangeInputList = new List<NormalExchangeInput>();
            this.NormalExchangeOutputList = new List<NormalExchangeOutput>();
            // Created last, but nothing depends on the order of these assignments.
            this.ModeList = new List<Mode>();
        }
        #endregion

        #region PhysicalPortList
        /// <summary>
        /// Being public and settable, this list can be swapped for a shared one, and then changes
        /// made through either reference show in both.
        /// </summary>
        public List<PhysicalPort> PhysicalPortList { get; set; }
        #endregion
        #region ParamMenuList
        public List<ParamMenu> ParamMenuList { get; set; }
        #endregion
        #region SupportProtocolList
        public List<SupportProtocol> SupportProtocolList { get; set; }
        #endregion
        #region FunctionCardList
        public List<FunctionCard> FunctionCardList { get; set; }
        #endregion
        #region DataExchangeMenuList
        public List<DataExchangeMenu> DataExchangeMenuList { get; set; }
        #endregion
        #region DeviceRangeInputList
        public List<DeviceRangeInput> DeviceRangeInputList { get; set; }
        #endregion
        #region DeviceRangeOutputList
        public List<DeviceRangeOutput> DeviceRangeOutputList { get; set; }
        #endregion
        #region NormalExchangeInputList
        public List<NormalExchangeInput> NormalExchangeInputList { get; set; }
        #endregion
        #region NormalExchangeOutputList
        public List<NormalExchangeOutput> NormalExchangeOutputList { get; set; }
        #endregion
        #region ModeList
        public List<Mode> ModeList { get; set; }
        #endregion
    }
}
