/*
 * Converts load-cell wizard operations into word reads and writes on a module.
 * As02lcDataCommunication turns the values in the DDF parameter list into lists of 16-bit words
 * and back, and passes them to the As02lcCommunication it was built with. The abstract
 * DataCommunication holds that module link, the value list and the node operator, and runs each
 * operation as a thread-pool task. Download walks a group's parameter numbers in order and packs
 * each value by its type. Upload reads a fixed-length block and consumes it through a queue in
 * that same order, so both depend on the group's parameter list matching the module's word layout.
 */
using Obledex.PLC.Common.Communication.Protocol.AS;
using Obledex.PLC.Common.Interface.Communication;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Network.Operator;
using Obledex.PLC.Tools.LCWizard.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Obledex.PLC.Tools.LCWizard.Communication
{
    /// <summary>
    /// Module-specific implementation. Every operation casts MyModuleCommunication to
    /// As02lcCommunication, which the constructor guarantees by taking that type for its link.
    /// </summary>
    internal class As02lcDataCommunication : DataCommunication
    {
        public As02lcDataCommunication(IEnumerable<IDdfParameterValue> ddfParameterValueList, As02lcCommunication as02lcCommunication, NodeOperatorAS nodeOperator)
            : base(ddfParameterValueList, as02lcCommunication, nodeOperator)
        {
        }

        /// <summary>
        /// Channel output and channel tare weight read four words and give two floats. Every other
        /// status item reads one word, returned as a ushort. A command that is not an
        /// As02LcModuleStatus returns null rather than a failed result, with dataList left empty.
        /// </summary>
        public override MyResult GetModuleStatus(object command, out List<object> dataList)
        {
            dataList = new List<object>();
            if (command != null && command is As02LcModuleStatus)
            {
                var status = (As02LcModuleStatus)command;
                var wordCount = 1;
                if (status == As02LcModuleStatus.ChannelOutput || status == As02LcModuleStatus.ChannelTareWeight)
                {
                    wordCount = 4;
                }

                var result = ((As02lcCommunication)MyModuleCommunication).GetModuleStatus(status, wordCount, out List<ushort> tempDataList);
                if(result.Result)
                {
                    if(status == As02LcModuleStatus.ChannelOutput || status == As02LcModuleStatus.ChannelTareWeight)
                    {
                        for (int i = 0; i < 2; i++)
                        {
                            // Each float is built from words 2i and 2i+1, with the odd word passed
                            // first. For example, i = 1 passes word 3 and then word 2, the same
                            // high-then-low order the upload path uses.
                            dataList.Add(Tool.ConvertUshortToFloat(tempDataList[i * 2 + 1], tempDataList[i * 2]));
                        }
                    }
                    else
                    {
                        dataList.Add(tempDataList[0]);
                    }
                }
                // On failure dataList stays empty but the result is still returned, so callers
                // must check Result before indexing tempDataList or dataList.
                return result;
            }

            return null;
        }
        public override MyResult GetModuleParameterSettingCommandDecimalPoint(DataSource dataSource, out List<ushort> dataList)
        {
            return ((As02lcCommunication)MyModuleCommunication).GetModuleParameterSettingCommandDecimalPoint(dataSource, out dataList);
        }

        /// <summary>
        /// The word sent is the enum value of an As02LcCalibrationCR201Command, or 0 when command
        /// is anything else. The channel 2 sources shift this value before it is written.
        /// </summary>
        protected override MyResult SetUserCommand(object command, DataSource dataSource)
        {
            ushort useCommand = 0;
            if (command != null && command is As02LcCalibrationCR201Command)
            {
                useCommand = (ushort)(As02LcCalibrationCR201Command)command;
            }

            // Channel 1 and other sources send the raw value. For the three channel 2 sources,
            // zero calibration, gain calibration and the flash write keep their value, the three
            // backup gain commands add 3, and every other command adds 20. For example, a command
            // of value v in the default branch is sent as v + 20.
            switch (dataSource)
            {
                case DataSource.CalibrationParameterSettingChannel2:
                case DataSource.CalibrationProcessChannel2:
                case DataSource.ParameterSettingChannel2:
                    var buttonClicked = (As02LcCalibrationCR201Command)command;
                    switch (buttonClicked)
                    {
                        case As02LcCalibrationCR201Command.ZeroCalibration:
                        case As02LcCalibrationCR201Command.GainCalibration:
                            break;
                        case As02LcCalibrationCR201Command.BackupGain1:
                        case As02LcCalibrationCR201Command.BackupGain2:
                        case As02LcCalibrationCR201Command.BackupGain3:
                            useCommand += 3;
                            break;
                        case As02LcCalibrationCR201Command.WriteFlashSettingFunction:
                            break;
                        default:
                            useCommand += 20;
                            break;
                    }
                    break;
                default:
                    break;
            }

            return ((As02lcCommunication)MyModuleCommunication).SetUserCommand(useCommand);
        }

        /// <summary>
        /// Writes one group. Values are packed in ParamNo order into a single block write, and the
        /// parameter setting groups then get a separate decimal point write.
        /// </summary>
        protected override MyResult ParameterSettingDownload(IGroupBase group)
        {
            DataSource dataSource = (DataSource)((ISub1Group)group).Id;
            dataSource = (DataSource)((ISub1Group)group).Id;
            List<ushort> dataList = new List<ushort>();
            ushort needSetDecimalPoint = 0;
            // The word order of dataList follows this list exactly, so ParamNo must match the
            // module's register layout for the group.
            foreach (var param_N in ((IGroupBase)group as ISub1Group).ParamNo.SplitParamNoToList())
            {
                // Every number in ParamNo needs an entry in the value list, because the result is
                // used without a null check.
                var ddfParameterValue = DdfParameterValueList.FirstOrDefault(x => x.Param_N == param_N);
                if (ddfParameterValue.Type == DdfParameterTypeEnum.s16.ToString() || ddfParameterValue.Type == DdfParameterTypeEnum.u16.ToString())
                {
                    // unchecked keeps only the low 16 bits, so an s16 value of -1 becomes 0xFFFF.
                    var data = unchecked((ushort)Convert.ToInt32(ddfParameterValue.GetValue()));
                    // Parameters 68 and 69 are kept out of the block and held for the decimal
                    // point write. If both appear in one group, the later one is the value
                    // written.
                    if (param_N == 68 || param_N == 69)
                    {
                        needSetDecimalPoint = data;
                    }
                    else
                    {
                        dataList.Add(data);
                    }
                }
                else if (ddfParameterValue.Type == DdfParameterTypeEnum.u32.ToString())
                {
                    var data32 = Convert.ToUInt32(ddfParameterValue.GetValue());
                    // u32 values go low word first: 0x00012345 is added as 0x2345 and then 0x0001.
                    dataList.Add((ushort)(data32 & 0xFFFF));
                    dataList.Add((ushort)(data32 >> 16));
                }
                else if (ddfParameterValue.Type == DdfParameterTypeEnum.fl32.ToString())
                {
                    // A 32-bit float value is parsed as an invariant-culture float and split into two
                    // words with the low word first, matching the order the upload side reads
                    // back.
                    var dataByte = BitConverter.GetBytes(float.Parse(ddfParameterValue.GetValue(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
                    dataList.Add((ushort)((dataByte[1] << 8) + dataByte[0]));
                    dataList.Add((ushort)((dataByte[3] << 8) + dataByte[2]));
                }
                else
                {
                    // Any other type stops the download with an exception. Nothing has been
                    // written at that point, because words are only collected before the block
                    // write.
                    throw new NotSupportedException(ddfParameterValue.Type);
                }
            }

            //set MODULE_PARAMETER_SETTING_MODULE_CLASS
            var result = ((As02lcCommunication)MyModuleCommunication).SetModuleParameterSettingCommand(dataSource, dataList);

            // The list is reused to carry the single decimal point word.
            dataList.Clear();
            // For the parameter setting groups, a failure of the block write above is reported
            // first; otherwise the result of the decimal point write is returned.
            if (dataSource == DataSource.ParameterSettingChannel1 || dataSource == DataSource.ParameterSettingChannel2)
            {
                // When the group held neither 68 nor 69, the word written here is 0.
                dataList.Add(needSetDecimalPoint);
                var decimalPointResult = ((As02lcCommunication)MyModuleCommunication).SetModuleSettingCommandDecimalPoint(dataSource, dataList);
                dataList.Clear();
                return result.Result ? decimalPointResult : result;
            }
            return result;
        }
        /// <summary>
        /// Word counts read by upload for the parameter setting and calibration parameter setting
        /// groups.
        /// </summary>
        private static readonly int MODULE_PARAMETER_SETTING_LENGTH = 18;
        private static readonly int MODULE_CALIBRATION_PARAMETER_SETTING_LENGHT = 41;
        /// <summary>
        /// Reverses the download packing. It reads the group's word block and writes each value
        /// back into the DDF list as hex text.
        /// </summary>
        protected override MyResult ParameterSettingUpload(IGroupBase group)
        {
            DataSource dataSource = (DataSource)((ISub1Group)group).Id;
            dataSource = (DataSource)((ISub1Group)group).Id;
            // Alarm setting reads one word. Any other data source keeps a length of 0.
            int length = 0;
            if (dataSource == DataSource.AlarmAlarmSetting)
            {
                length = 1;
            }
            else if (dataSource == DataSource.ParameterSettingChannel1 || dataSource == DataSource.ParameterSettingChannel2)
            {
                length = MODULE_PARAMETER_SETTING_LENGTH;
            }
            else if (dataSource == DataSource.CalibrationParameterSettingChannel1 || dataSource == DataSource.CalibrationParameterSettingChannel2)
            {
                length = MODULE_CALIBRATION_PARAMETER_SETTING_LENGHT;
            }

            var result = ((As02lcCommunication)MyModuleCommunication).GetModuleParameterSettingCommand(dataSource, length, out List<ushort> dataList);
            if(result.Result)
            {
                if (dataSource == DataSource.ParameterSettingChannel1 || dataSource == DataSource.ParameterSettingChannel2)
                {
                    // The decimal point word is appended after the block, so the decimal point
                    // parameter has to be last in ParamNo for the queue to line up. A failed read
                    // of it is not reported in the result.
                    var decimalPoint = ((As02lcCommunication)MyModuleCommunication).GetModuleParameterSettingCommandDecimalPoint(dataSource, out List<ushort> ushortList);
                    if(decimalPoint.Result && ushortList.Count > 0)
                    {
                        dataList?.Add(ushortList[0]);
                    }
                }
                // Each type takes as many words as download produced for it: one for s16 and u16,
                // and two, low word first, for u32 and fl32. A group that needs more words than
                // were read throws from Dequeue.
                var queue = new Queue<ushort>(dataList);
                foreach (var param_N in ((IGroupBase)group as ISub1Group).ParamNo.SplitParamNoToList())
                {
                    var ddfParameterValue = DdfParameterValueList.FirstOrDefault(x => x.Param_N == param_N);
                    if (ddfParameterValue.Type == DdfParameterTypeEnum.s16.ToString())
                    {
                        // The word is reinterpreted as a signed short, so a word above 32767
                        // reads as a negative value.
                        short data = unchecked((short)queue.Dequeue());
                        // Hex formatting keeps the 16-bit pattern, so a short of -1 is stored as
                        // "FFFF".
                        ddfParameterValue.SetValue(data.ToString("X"));
                    }
                    else if (ddfParameterValue.Type == DdfParameterTypeEnum.u16.ToString())
                    {
                        // The word's decimal text is parsed back into a ushort and stored as hex;
                        // for example, 255 becomes "FF".
                        if(ushort.TryParse(queue.Dequeue().ToString(), out ushort data))
                        {
                            ddfParameterValue.SetValue(data.ToString("X"));
                        }
                    }
                    else if (ddfParameterValue.Type == DdfParameterTypeEnum.u32.ToString())
                    {
                        //為Delta.PLC.AS-wizard UCPARASET22.parsebytestou32 轉換，_bitconverter.GetBytes是錯的
                        ushort lowWord = queue.Dequeue();
                        // The second word dequeued is the high half, so words 0x2345 then 0x0001
                        // give 0x00012345.
                        var data = (uint)((queue.Dequeue() << 16) + lowWord);
                        ddfParameterValue.SetValue(data.ToString("X"));
                    }
                    else if (ddfParameterValue.Type == DdfParameterTypeEnum.fl32.ToString())
                    {
                        //為Delta.PLC.AS-wizard UCPARASET22.parsebytestou32 轉換，_bitconverter.GetBytes是錯的
                        ushort lowWord = queue.Dequeue();
                        var data = Tool.ConvertUshortToFloat(queue.Dequeue(), lowWord);
                        // Stored as the float's IEEE 754 bit pattern in hex, matching what
                        // download parses.
                        ddfParameterValue.SetValue(data.ToIEEE754HexString());
                    }
                    else
                    {
                        throw new NotSupportedException(ddfParameterValue.Type);
                    }
                }
            }
            
            // A failed block read leaves every value unchanged and returns that failure.
            return result;
        }

        /// <summary>
        /// The device is accepted only when the module series status word equals 800. A failed
        /// status read returns its own failure, and a mismatch returns a result whose Result is
        /// false.
        /// </summary>
        protected override MyResult IsCorrectDevice()
        {
            var result = new MyResult();
            var current = GetModuleStatus(As02LcModuleStatus.ModuleSeries, out List<object> tempDataList);

            if (current.Result)
            {
                if ((ushort)tempDataList[0] == 800)
                {
                    result.Result = true;
                }
                else
                {
                    result.Result = false;
                }
                return result;
            }
            return current;
        }

        /// <summary>
        /// Downloads the whole hardware configuration. The connector settings must be valid, then
        /// parameter entries with Id 0 to 3 in the CPU slot info are marked for download before the
        /// full download runs.
        /// </summary>
        protected override MyResult ParameterSettingDownloadAll()
        {
            if(MyNodeOperator != null)
            {
                var (isValid, _) = ((NodeOperator)MyNodeOperator).ConnectorSetting.IsSettingValid();
                if (!isValid)
                {
                    return MyResult.Failure(Language.UserInterface.ErrorMessage);
                }

                for (int i = 0; i < 4; i++)
                {
                    // An Id with no entry in the list is skipped.
                    var parameter = MyNodeOperator.AsPacketHWCONFIGDownload().CpuSlotInfo.ParameterInfoList.FirstOrDefault(x => x.Id == i);
                    if (parameter != null)
                    {
                        parameter.IsDownload = true;
                    }
                }

                var structureModuleDevice = MyNodeOperator.GetAsStructureDeviceDataAndCheck(((NodeOperator)MyNodeOperator).GetMainModuleBase());
                // The cancel flag is local and starts as false, so no caller can set it during
                // this download.
                ReferenceBool isCannceled = new ReferenceBool
                {
                    Value = false
                };
                return MyModuleCommunication.DownloadAllParameter(structureModuleDevice, MyNodeOperator.AsPacketHWCONFIGDownload(), isCannceled);
            }

            return MyResult.Failure("NodeOperator is null");
        }

        /// <summary>
        /// The enum value of the command is sent directly as the block command word.
        /// </summary>
        protected override MyResult SetBlocker4257Command(Blocker4257StatusCommand command)
        {
            return ((As02lcCommunication)MyModuleCommunication).Set4257BlockCommand((ushort)command);
        }
    }

    /// <summary>
    /// Shared base for module-specific data access. Callers outside the hierarchy reach the
    /// protected operations through the Async wrappers, each of which runs its operation on
    /// Task.Run and awaits it.
    /// </summary>
    internal abstract class DataCommunication
    {
        public DataCommunication(IEnumerable<IDdfParameterValue> ddfParameterValueList, ModuleCommunication moduleCommunication, NodeOperatorAS nodeOperator)
        {
            MyModuleCommunication = moduleCommunication;
            DdfParameterValueList = ddfParameterValueList;
            MyNodeOperator = nodeOperator;
        }
        protected ModuleCommunication MyModuleCommunication { get; private set; }
        protected IEnumerable<IDdfParameterValue> DdfParameterValueList { get; private set; }
        protected NodeOperatorAS MyNodeOperator { get; private set; }
        public abstract MyResult GetModuleParameterSettingCommandDecimalPoint(DataSource dataSource, out List<ushort> dataList);
        public abstract MyResult GetModuleStatus(object command, out List<object> dataList);
        protected abstract MyResult ParameterSettingDownload(IGroupBase group);
        protected abstract MyResult ParameterSettingDownloadAll();
        protected abstract MyResult ParameterSettingUpload(IGroupBase group);
        protected abstract MyResult IsCorrectDevice();
        protected abstract MyResult SetUserCommand(object command, DataSource dataSource);
        protected abstract MyResult SetBlocker4257Command(Blocker4257StatusCommand command);

        public async Task<MyResult> ParameterSettingDownloadAsync(IGroupBase group)
        {
            return await Task.Run(() => ParameterSettingDownload(group));
        }

        public async Task<MyResult> ParameterSettingDownloadAllAsync()
        {
            return await Task.Run(() => ParameterSettingDownloadAll());
        }

        public async Task<MyResult> ParameterSettingUploadAsync(IGroupBase group)
        {
            return await Task.Run(() => ParameterSettingUpload(group));
        }

        public async Task<MyResult> SetUserCommandAsync(object command, DataSource dataSource)
        {
            return await Task.Run(() => SetUserCommand(command, dataSource));
        }

        public async Task<MyResult> SetBlocker4257CommandAsync(Blocker4257StatusCommand command)
        {
            return await Task.Run(() => SetBlocker4257Command(command));
        }

        public async Task<MyResult> IsRightDeviceAsync()
        {
            return await Task.Run(() => IsCorrectDevice());
        }
        /// <summary>
        /// The link itself decides whether anything is closed, based on its keep-communication
        /// setting.
        /// </summary>
        public virtual void CloseCommunication()
        {
            MyModuleCommunication.CloseCommunication();
        }
    }
}
