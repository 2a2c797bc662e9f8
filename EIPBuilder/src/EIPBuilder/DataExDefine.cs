/*
 * Holds the byte-size limits used to build a connection table, plus a parameter record and a set
 * of monitor result codes. DataExLenthDefine's constructor picks a full or reduced size set by
 * asking EIPCommon whether the module id passes any of three family checks. UseTag and NoUseTag
 * re-pick a set by the same test. SetDriverType halves the totals for USB and restores them for
 * Ethernet. UseTag and NoUseTag write absolute values, so calling either after a switch to USB
 * discards the halving; call them before SetDriverType.
 */
using System;
using System.Collections.Generic;
using EIPBuilder.Utility;

namespace EIPBuilder
{
    /// <summary>
    /// 256 bytes也有433 bytes
    /// 相差了177 bytes
    /// </summary>
    public class DataExLenthDefine
    {
        /// <summary>
        /// CFG_DATA最大長度為500 bytes。
        /// </summary>
        /// <remarks>
        /// 因為AH500連線都要設416 bytes，所以這個表格設定比416大。
        /// </remarks>
        public int CFG_DATA_LENGTH = 500;
        public const int TAGNAME_LENGTH = 40;
        public const int RESERVE_LENGTH_NOTAG = 12;
        public const int RESERVE_LENGTH = 6;
        public const int VERIFY_SIZE = 2;
        public const int LABEL_NAME_SIZE = 16;
        /// <summary>
        /// 用在AS300控制器檢查規劃表是否超過上限，以免燒寫超過時造成控制器當機。
        /// </summary>
        public int AS300_MAX_TOTAL_LENGTH = 200;
        public int TOTAL_LENGTH_NOTAG = 610;
        public int TOTAL_LENGTH = 650;

        public ushort CONN_PARA_SIZE_NOTAG = 602;
        public ushort CONN_PARA_SIZE = 642;
        public const int RTU_RtuErrAct = 16;
        public CommSetInfo.DriverType DriverType = CommSetInfo.DriverType.ETHERNET_PORT;
        public const int TAG_NAME = 40;

        /// <summary>
        /// Matched families get 500/650/642 and all others get 400/546/538. In both sets
        /// TOTAL_LENGTH is CONN_PARA_SIZE plus 8, and the values equal what UseTag picks.
        /// </summary>
        public DataExLenthDefine(NetworkNode.ModuleInfo moduleInfo)
        {
            if (EIP.EIPCommon.IsAH500Series(moduleInfo.DeltaModuleId) ||
                EIP.EIPCommon.IsAH10EN(moduleInfo.DeltaModuleId) ||
                EIP.EIPCommon.IsAH10EMC(moduleInfo.DeltaModuleId))
            {
                this.CFG_DATA_LENGTH = 500;
                this.TOTAL_LENGTH = 650;
                this.CONN_PARA_SIZE = 642;
            }
            else
            {
                this.CFG_DATA_LENGTH = 400;
                this.TOTAL_LENGTH = 546;
                this.CONN_PARA_SIZE = 538;
            }
        }


        /// <summary>
        /// Uses the same family test, but the totals are 36 bytes smaller: 614/606 instead of
        /// 650/642, or 510/502 instead of 546/538. CFG_DATA_LENGTH stays the same and the _NOTAG
        /// fields are not touched.
        /// </summary>
        public void NoUseTag(NetworkNode.ModuleInfo moduleInfo)
        {
            if (EIP.EIPCommon.IsAH500Series(moduleInfo.DeltaModuleId) ||
                EIP.EIPCommon.IsAH10EN(moduleInfo.DeltaModuleId) ||
                EIP.EIPCommon.IsAH10EMC(moduleInfo.DeltaModuleId))
            {
                this.CFG_DATA_LENGTH = 500;
                this.TOTAL_LENGTH = 614;
                this.CONN_PARA_SIZE = 606;
            }
            else
            {
                this.CFG_DATA_LENGTH = 400;
                this.TOTAL_LENGTH = 510;
                this.CONN_PARA_SIZE = 502;
            }
        }


        public void UseTag(NetworkNode.ModuleInfo moduleInfo)
        {
            // CFG_DATA_LENGTH 和 CONN_PARA_SIZE 有Tag標籤(40)
            if (EIP.EIPCommon.IsAH500Series(moduleInfo.DeltaModuleId) ||
                EIP.EIPCommon.IsAH10EN(moduleInfo.DeltaModuleId) ||
                EIP.EIPCommon.IsAH10EMC(moduleInfo.DeltaModuleId))
            {
                this.CFG_DATA_LENGTH = 500;
                this.TOTAL_LENGTH = 650;
                this.CONN_PARA_SIZE = 642;
            }
            else
            {
                this.CFG_DATA_LENGTH = 400;
                this.TOTAL_LENGTH = 546;
                this.CONN_PARA_SIZE = 538;
            }
        }


        /// <summary>
        /// Only USB_PORT and ETHERNET_PORT change anything, and neither scales CFG_DATA_LENGTH or
        /// the CONN_PARA_SIZE fields.
        /// </summary>
        public void SetDriverType(CommSetInfo.DriverType driverType)
        {
            switch (driverType)
            {
                case CommSetInfo.DriverType.USB_PORT:
                    this.DriverType = CommSetInfo.DriverType.USB_PORT;
                    // Integer halving, e.g. 200→100, 610→305, 650→325. Every default here is even,
                    // so the Ethernet branch below doubles them back exactly.
                    this.AS300_MAX_TOTAL_LENGTH /= 2;
                    this.TOTAL_LENGTH_NOTAG /= 2;
                    this.TOTAL_LENGTH /= 2;
                    break;
                default:
                    break;
            }

            if (driverType == CommSetInfo.DriverType.ETHERNET_PORT)
            {
                // Doubling happens only when the previous state was USB, so an Ethernet call from
                // the Ethernet state leaves the sizes alone; 325 returns to 650.
                if (this.DriverType == CommSetInfo.DriverType.USB_PORT)
                {
                    this.DriverType = CommSetInfo.DriverType.ETHERNET_PORT;
                    this.AS300_MAX_TOTAL_LENGTH *= 2;
                    this.TOTAL_LENGTH_NOTAG *= 2;
                    this.TOTAL_LENGTH *= 2;
                }
            }
        }
    }

    /// <summary>
    /// One EDS parameter. GetReadWriteAddrShowText stores a raw config word in CurrValue and uses
    /// it as the key into ValueArray for display text, or falls back to Name.
    /// </summary>
    public class ParamInfo
    {
        public string Name;
        public uint BitSize;
        public int DValue;
        public string Min;
        public string Max;
        public bool IsCombo;
        public int CurrValue;
        public bool ReadOnly;
        public Dictionary<ushort, string> ValueArray;
    }

    #region Monitor Result Define
    /// <summary>
    /// Result codes 0–7 as ushort: 0 is success, the others are distinct failure kinds, and the
    /// last is the generic RESULT_FAIL.
    /// </summary>
    public class MonitorRes_Define
    {
        public const UInt16 RESULT_SUCCESS = 0;
        public const UInt16 RESULT_UNCONNECT = 1;
        public const UInt16 RESULT_TABLE_DIFFERENT = 2;
        public const UInt16 RESULT_FW_ERROR = 3;
        public const UInt16 RESULT_COMMAN_ERROR = 4;
        public const UInt16 RESULT_RACK_OUTRANGE = 5;
        public const UInt16 RESULT_PLCID_ERROR = 6;

        public const UInt16 RESULT_FAIL = 7;
    }
    #endregion
}
