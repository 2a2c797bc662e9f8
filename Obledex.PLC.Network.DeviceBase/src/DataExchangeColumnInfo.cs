/*
 * Presents one data-exchange connection as a grid row. Most columns read and write straight
 * through to the wrapped DataExchangeConnection, so editing a cell changes the connection itself.
 * IsT2O picks the direction. When it is true, the address and length columns use the in/read side
 * and T2OSize. When it is false, they use the out/write side and O2TSize. DisplayName attributes
 * name the visible columns. Display(AutoGenerateField = false) keeps the ids, Index, Connection
 * and IsT2O out of generated columns.
 */
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing;

namespace Obledex.PLC.Network.DeviceBase
{
    public sealed class DataExchangeColumnInfo
    {
        #region Constructor

        /// <summary>
        /// Stores the direction and the connection once. The pass-through properties dereference
        /// Connection on every access, so a null connection makes them throw. NodeId, RackId and
        /// ModuleId start as Guid.Empty until a caller sets them.
        /// </summary>
        public DataExchangeColumnInfo(bool isT2O, DataExchangeConnection dataExchangeConnection)
        {
            IsT2O = isT2O;

            Connection = dataExchangeConnection;

            NodeId = default;
            RackId = default;
            ModuleId = default;
        }

        #endregion Constructor

        #region Property

        /// <summary>
        /// Status, Plus and Arrow are plain image holders that are not tied to the connection;
        /// whoever builds the row fills them.
        /// </summary>
        [DisplayName("Status")]
        public Image Status { get; set; }

        /// <summary>
        /// Enable, Tag and Ip ignore IsT2O, so rows for both directions read and set the same
        /// connection-wide values.
        /// </summary>
        [DisplayName("Enable")]
        public bool Enable
        {
            get
            {
                return Connection.IsFwEnable();
            }
            set
            {
                Connection.SetFwEnable(value);
            }
        }

        [DisplayName("Tag")]
        public bool Tag
        {
            get
            {
                return Connection.IsFwUseTag();
            }
            set
            {
                Connection.SetFwUseTag(value);
            }
        }

        [DisplayName("Ip Address")]
        public string Ip
        {
            get
            {
                return Connection.GetIpAddres();
            }
            set
            {
                Connection.SetIpAddress(value);
            }
        }

        [DisplayName("Device Name")]
        public string DeviceName { get; set; }

        /// <summary>
        /// StartAddress and ScannerAddress use the same in/out address accessors. Setting one of
        /// them on a row therefore also changes what the other returns.
        /// </summary>
        [DisplayName("Start Address")]
        public string StartAddress
        {
            get
            {
                return IsT2O ? Connection.GetInAddress() : Connection.GetOutAddress();
            }
            set
            {
                if (IsT2O)
                {
                    Connection.SetInAddress(value);
                }
                else
                {
                    Connection.SetOutAddress(value);
                }
            }
        }

        [DisplayName("Plus")]
        public Image Plus { get; set; }

        [DisplayName("Scanner Address")]
        public string ScannerAddress
        {
            get
            {
                return IsT2O ? Connection.GetInAddress() : Connection.GetOutAddress();
            }
            set
            {
                if (IsT2O)
                {
                    Connection.SetInAddress(value);
                }
                else
                {
                    Connection.SetOutAddress(value);
                }
            }
        }

        [DisplayName("Arrow")]
        public Image Arrow { get; set; }

        /// <summary>
        /// Adapter uses the read/write address pair instead: read for a T2O row, write otherwise.
        /// </summary>
        [DisplayName("Adapter")]
        public string AdapterAddress
        {
            get
            {
                return IsT2O ? Connection.GetReadAddress() : Connection.GetWriteAddress();
            }
            set
            {
                if (IsT2O)
                {
                    Connection.SetReadAddress(value);
                }
                else
                {
                    Connection.SetWriteAddress(value);
                }
            }
        }

        /// <summary>
        /// Length shows the size number as text. Setting it goes through Convert.ToUInt16, so text
        /// outside 0..65535 throws OverflowException, non-numeric text throws FormatException, and
        /// null stores 0. Example: on a T2O row, setting "16" stores T2OSize = 16, and the getter
        /// then returns "16".
        /// </summary>
        [DisplayName("Length")]
        public string Length
        {
            get
            {
                return IsT2O ? Connection.DataExchangeFwTable.T2OSize.ToString() : Connection.DataExchangeFwTable.O2TSize.ToString();
            }
            set
            {
                if (IsT2O)
                {
                    Connection.DataExchangeFwTable.T2OSize = Convert.ToUInt16(value);
                }
                else
                {
                    Connection.DataExchangeFwTable.O2TSize = Convert.ToUInt16(value);
                }
            }
        }

        [DisplayName("Help")]
        public string Help { get; set; }

        [DisplayName("Property")]
        public string Property { get; set; }

        [DisplayName("Description")]
        public string Description { get; set; }

        [Display(AutoGenerateField = false)]
        public int Index { get; set; }

        [Display(AutoGenerateField = false)]
        public Guid NodeId { get; set; }

        [Display(AutoGenerateField = false)]
        public Guid RackId { get; set; }

        [Display(AutoGenerateField = false)]
        public Guid ModuleId { get; set; }

        [Display(AutoGenerateField = false)]
        public DataExchangeConnection Connection { get; set; }

        [Display(AutoGenerateField = false)]
        public bool IsT2O { get; set; }

        #endregion Property
    }
}
