#region using directives

using System;
using System.Collections.Generic;

using Obledex.PLC.Common.Communication.Connector;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Tools.LCWizard.Common;

#endregion using directives

namespace Obledex.PLC.Tools.LCWizard.Communication
{
    /// <summary>
    /// Class for As02Lc Communication
    /// </summary>
    /// <seealso cref="Delta.PLC.Tools.LCWizard.Communication.ModuleCommunication" />
    internal class As02lcCommunication : ModuleCommunication
    {
        #region Fields

        /// <summary>
        /// Series ROM address
        /// </summary>
        private static readonly int CR_ADDR_MODULE_SERIES = 1000;

        /// <summary>
        /// Channel output value ROM address
        /// </summary>
        private static readonly int CR_ADDR_CHANNEL_OUTPUT = 2020;

        /// <summary>
        /// Light signal ROM address
        /// </summary>
        private static readonly int CR_ADDR_MODULE_STATUS = 200;

        /// <summary>
        /// Current weight ROM address
        /// </summary>
        private static readonly int CR_ADDR_MODULE_TARE_WEIGHT = 604;

        /// <summary>
        /// User command ROM address
        /// </summary>
        private static readonly int CR_ADDR_MODULE_USER_COMMAND = 201;

        /// <summary>
        /// 4257 command ROM address
        /// </summary>
        private static readonly int CR_ADDR_BLOCKER_4257_COMMAND = 121;

        /// <summary>
        /// Parameter setting channel 1 ROM address
        /// </summary>
        private static readonly int CR_ADDR_MODULE_PARAMETER_SETTING_CH1 = 0;

        /// <summary>
        /// Parameter setting channel 2 ROM address
        /// </summary>
        private static readonly int CR_ADDR_MODULE_PARAMETER_SETTING_CH2 = 59;

        /// <summary>
        /// Alarm setting ROM address
        /// </summary>
        private static readonly int CR_ADDR_MODULE_ALARM_SETTING = 120;

        /// <summary>
        /// CALIBRATION POINT ROM address
        /// </summary>
        private static readonly int CR_ADDR_MODULE_CALIBRATIONPOINT_CH1 = 18;

        /// <summary>
        /// CALIBRATION POINT ROM address
        /// </summary>
        private static readonly int CR_ADDR_MODULE_CALIBRATIONPOINT_CH2 = 77;

        /// <summary>
        /// CALIBRATION POINT contain decimal point ROM address
        /// </summary>
        private static readonly int CR_ADDR_MODULE_PARAMETER_SETTING_DECIMAL_POINT = 118;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="As02lcCommunication"/> class.
        /// </summary>
        /// <param name="commgr">The communications.</param>
        /// <param name="bid">The BID.</param>
        /// <param name="sid">The sid.</param>
        /// <param name="slaveId">The station no.</param>
        /// <param name="isKeepCommunication">If set to <c>true</c> [is keep communication].</param>
        public As02lcCommunication(COMMGR commgr, int bid, int sid, short slaveId, bool isKeepCommunication = false) : base(commgr, bid, sid, slaveId, isKeepCommunication)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="As02lcCommunication"/> class.
        /// </summary>
        /// <param name="driverId">The driver identifier.</param>
        /// <param name="ip">The ip.</param>
        /// <param name="port">The port.</param>
        /// <param name="bid">The bid.</param>
        /// <param name="sid">The sid.</param>
        /// <param name="slaveId">The slave identifier.</param>
        /// <param name="isKeepCommunication">If set to <c>true</c> [is keep communication].</param>
        public As02lcCommunication(ushort driverId, string ip, ushort port, int bid, int sid, short slaveId, bool isKeepCommunication = false) : base(driverId, ip, port, bid, sid, slaveId, isKeepCommunication)
        {
        }

        #endregion Constructors

        #region Method

        /// <summary>
        /// Gets the module parameter setting command.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="dataLength">Length of the data.</param>
        /// <param name="dataList">The data list.</param>
        /// <returns>MyResult.</returns>
        public MyResult GetModuleParameterSettingCommand(DataSource channel, int dataLength, out List<ushort> dataList)
        {
            // Reads dataLength registers starting at the block mapped from the channel. Only the
            // parameter, alarm and calibration-point sources are accepted; any other source throws
            // NotImplementedException before anything is sent.
            return GetModuleSettingCommand(GetCRAddressFromDataSource(channel), dataLength, out dataList);
        }

        /// <summary>
        /// Gets the module parameter setting command decimal point.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="dataList">The data list.</param>
        /// <returns>MyResult.</returns>
        public MyResult GetModuleParameterSettingCommandDecimalPoint(DataSource channel, out List<ushort> dataList)
        {
            // The decimal point takes one register per channel, so exactly one word is read.
            return GetModuleSettingCommand(GetDecimalPointCRAddressFromDataSource(channel), 1, out dataList);
        }

        /// <summary>
        /// Sets the module setting commanddecimal point.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="dataList">The data list.</param>
        /// <returns>MyResult.</returns>
        public MyResult SetModuleSettingCommandDecimalPoint(DataSource channel, List<ushort> dataList)
        {
            // Only the two parameter-setting channels have a decimal-point register; any other
            // source throws before the write.
            return SetModuleSettingCommand(GetDecimalPointCRAddressFromDataSource(channel), dataList);
        }

        /// <summary>
        /// Sets the module parameter setting command.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="dataList">The data list.</param>
        /// <returns>MyResult.</returns>
        public MyResult SetModuleParameterSettingCommand(DataSource channel, List<ushort> dataList)
        {
            // The write starts at the same address that GetModuleParameterSettingCommand reads for
            // this channel, so values read from a channel go back to the same registers.
            return SetModuleSettingCommand(GetCRAddressFromDataSource(channel), dataList);
        }

        /// <summary>
        /// Sets the user command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>MyResult.</returns>
        public MyResult SetUserCommand(ushort command)
        {
            // The user command is a single word written to register 201.
            List<ushort> data = new List<ushort>() { command };
            return SetFromToCommand(CR_ADDR_MODULE_USER_COMMAND, data);
        }

        /// <summary>
        /// Sets the blocker_4257 command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>MyResult.</returns>
        public MyResult Set4257BlockCommand(ushort command)
        {
            // Same single-word write, this time to register 121.
            List<ushort> data = new List<ushort>() { command };
            return SetFromToCommand(CR_ADDR_BLOCKER_4257_COMMAND, data);
        }

        /// <summary>
        /// Gets the module status.
        /// </summary>
        /// <param name="mAS02LcModuleStatus">The Get status.</param>
        /// <param name="dataLength">Length of the data.</param>
        /// <param name="dataList">The data list.</param>
        /// <returns>MyResult.</returns>
        /// <exception cref="NotImplementedException"></exception>
        public MyResult GetModuleStatus(As02LcModuleStatus mAS02LcModuleStatus, int dataLength, out List<ushort> dataList)
        {
            // Every listed status assigns an address and the default throws, so the initial 0 is
            // never used.
            int cr_address = 0;

            switch (mAS02LcModuleStatus)
            {
                case As02LcModuleStatus.ChannelOutput:
                    {
                        cr_address = CR_ADDR_CHANNEL_OUTPUT;
                    }
                    break;
                case As02LcModuleStatus.ChannelTareWeight:
                    {
                        cr_address = CR_ADDR_MODULE_TARE_WEIGHT;
                    }
                    break;
                case As02LcModuleStatus.LightSignal:
                    {
                        cr_address = CR_ADDR_MODULE_STATUS;
                    }
                    break;
                case As02LcModuleStatus.ModuleSeries:
                    {
                        cr_address = CR_ADDR_MODULE_SERIES;
                    }
                    break;
                default:
                    {
                        throw new NotImplementedException();
                    }
            }
            // Reads dataLength registers from the selected address, for example the module series
            // from 1000 or the channel output from 2020.
            return GetFromToCommand(cr_address, dataLength, out dataList);
        }

        /// <summary>
        /// Gets the cr address from data source.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns>System.Int32.</returns>
        /// <exception cref="NotImplementedException"></exception>
        private int GetCRAddressFromDataSource(DataSource channel)
        {
            // Channel 2 blocks sit 59 registers after channel 1: parameters start at 0 and 59,
            // calibration points at 18 and 77. Alarm settings start at 120.
            int cr_address = 0;
            switch (channel)
            {
                case DataSource.ParameterSettingChannel1:
                    {
                        cr_address = CR_ADDR_MODULE_PARAMETER_SETTING_CH1;
                    }
                    break;

                case DataSource.ParameterSettingChannel2:
                    {
                        cr_address = CR_ADDR_MODULE_PARAMETER_SETTING_CH2;
                    }
                    break;

                case DataSource.AlarmAlarmSetting:
                    {
                        cr_address = CR_ADDR_MODULE_ALARM_SETTING;
                    }
                    break;

                case DataSource.CalibrationParameterSettingChannel1:
                    {
                        cr_address = CR_ADDR_MODULE_CALIBRATIONPOINT_CH1;
                    }
                    break;
                case DataSource.CalibrationParameterSettingChannel2:
                    {
                        cr_address = CR_ADDR_MODULE_CALIBRATIONPOINT_CH2;
                    }
                    break;
                default:
                    {
                        // Sources with no register block here, such as CalibrationProcessChannel1,
                        // throw NotImplementedException.
                        throw new NotImplementedException();
                    }
            }
            return cr_address;
        }

        /// <summary>
        /// Gets the cr address from data source.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns>System.Int32.</returns>
        /// <exception cref="NotImplementedException"></exception>
        private int GetDecimalPointCRAddressFromDataSource(DataSource channel)
        {
            // The decimal points for both channels sit in consecutive registers: channel 1 at 118,
            // channel 2 at 118 + 1 = 119.
            int cr_address = 0;
            switch (channel)
            {
                case DataSource.ParameterSettingChannel1:
                    {
                        cr_address = CR_ADDR_MODULE_PARAMETER_SETTING_DECIMAL_POINT;
                    }
                    break;

                case DataSource.ParameterSettingChannel2:
                    {
                        cr_address = CR_ADDR_MODULE_PARAMETER_SETTING_DECIMAL_POINT + 1;
                    }
                    break;
                default:
                    {
                        // Alarm and calibration-point sources have no decimal-point register, so
                        // they throw NotImplementedException.
                        throw new NotImplementedException();
                    }
            }
            return cr_address;
        }

        #endregion Method
    }
}
