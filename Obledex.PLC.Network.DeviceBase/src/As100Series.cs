/*
 * Describes an AS100-series CPU device that extends As300VariantCpuBase, loads its catalog list
 * from DDF product data and reports which external builders it can host. Both constructors call
 * InitializeClassMembers, which fills analog text-only exchange lists for AS128 models.
 * CurrentSupportBuilder depends on the current CAN port working-mode parameter value, so its
 * result changes as parameters are edited. Changes to a fixed set of parameter numbers are routed
 * either to the power-on IO allocation event or to an RTU group refresh. The remaining overrides
 * supply layout rectangles for the extension IO image and the status lights.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Appearance;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Protocol.HWCONFIG;
using Obledex.PLC.DescriptionFile.DdfParameter;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.Language;
using Obledex.PLC.ProjectFile.V0003;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace Obledex.PLC.Network.DeviceBase
{
    public class As100Series : As300VariantCpuBase, IExternalBuilderSupport
    {

        #region - BRDM
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="deviceId">设备ID</param>
        /// <param name="isMainModule">是否为主模块</param>
        /// <param name="isGroupMaster">是否为Group主站</param>
        /// <param name="hostDevice">DDF型录产品</param>
        public As100Series(long deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice) : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
            // Runs after the base constructor has set Name, which the AS128 check depends on.
            InitializeClassMembers();
            Catalogs = DiaReader.GetDeviceViewProductList(ProtocolType.Obledex, Name);
        }
        #endregion

        #region - 移貝
        public As100Series(As100Series as100Series) : base(as100Series)
        {
            InitializeClassMembers();
            // Reuses the source's catalog list instead of querying DiaReader again.
            Catalogs = as100Series.Catalogs;
        }
        #endregion

        #region -- IExternalBuilderSupport --
        /// <summary>
        /// 額外需要額外支援的Builder
        /// </summary>
        public Builder[] SupportBuilder
        {
            get
            {
                // Lists every builder this model can host, whatever its settings;
                // CurrentSupportBuilder narrows this by the current working mode.
                return new Builder[] { BUILDER_EIP_BUILDER, BUILDER_CANOPEN_BUILDER };
            }
        }

        /// <summary>
        /// 目前型號支援掛載的Builder
        /// </summary>
        public Builder[] CurrentSupportBuilder
        {
            get
            {
                var supportList = new List<Builder>() { BUILDER_EIP_BUILDER };
                // A result of -1 means there is no working-mode parameter, so only the EtherNet/IP
                // builder is returned.
                var currentWorkingModeParamNo = RtuBehavior.GetWorkingModeParameterNo();
                if (currentWorkingModeParamNo != -1)
                {
                    // The parameter value is held as a hex string, converted to an int and cast to
                    // the working-mode enum; the CANopen builder is added only for the master or
                    // slave modes.
                    var workingMode = (ASCanPortWorkingMode)(ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == currentWorkingModeParamNo).Value.ConvertHexStringToInt32());
                    if (workingMode == ASCanPortWorkingMode.CANopenMaster || workingMode == ASCanPortWorkingMode.CANopenSlave)
                    {
                        supportList.Add(BUILDER_CANOPEN_BUILDER);
                    }
                }

                return supportList.ToArray();
            }
        }
        #endregion

        #region - Method
        public override HardwareConfiguration Clone()
        {
            return new As100Series(this);
        }
        /// <summary>
        /// 此模块支援的擴充裝載盒模組類型(若為模組則返回空List)
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<FunctionCardBoxType> GetSupportFunctionCardBoxType()
        {
            // Reports a single None entry, meaning this CPU takes no expansion card box.
            return new List<FunctionCardBoxType>() { FunctionCardBoxType.None };
        }

        /// <summary>
        /// 是否有DataExchangeTable顯示
        /// </summary>
        /// <returns></returns>
        public override IList<(int tableId, bool visibility)> IsDataExchangeTableVisible(ushort physicalPortId, FunctionCardSlotType? slotType)
        {
            var result = new List<(int dataExchangeId, bool visible)>();
            // Finds the physical port by id; every data exchange on it is reported as visible, and
            // a null or empty list gives an empty result.
            var dataExchangeList = GetPhysicalPorts().FirstOrDefault(x => x.Id == physicalPortId).DataExchangeList;
            if (dataExchangeList == null || !dataExchangeList.Any())
            {
                // NOTE: if no any dataExchange => no need:
                return result;
            }
            foreach (var item in dataExchangeList)
            {
                result.Add(((int)item.Id, true));
            }
            return result;
        }

        protected override bool IsRequiredToSubscribePropertyChangedEvent(IDdfParameterValue ddfParameterValue)
        {
            // Only these four parameter numbers are subscribed, and they must match the cases
            // handled in DdfParameterValue_PropertyChanged.
            return ddfParameterValue.Param_N == 4u ||
                   ddfParameterValue.Param_N == 615u ||
                   ddfParameterValue.Param_N == 617u ||
                   ddfParameterValue.Param_N == 625u;
        }
        protected override void DdfParameterValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Ignores other sender types and any property change other than Value.
            if (!(sender is DdfParameterValue ddfParameterVlaue) ||
                e.PropertyName != nameof(DdfParameterValue.Value))
            {
                return;
            }
            switch (ddfParameterVlaue.Param_N)
            {
                case 4u:
                    // Parameter 4 publishes the recomputed power-on IO allocation mode to
                    // subscribers.
                    IoAllocationSettingWhenPowerOnChanged.Invoke(GetIoAllocationSettingWhenPowerOnMode());
                    break;
                case 615u:
                case 617u:
                case 625u:
                    // Parameters 615, 617 and 625 all trigger an RTU group rebuild.
                    ChangeRTUGroup(false);
                    break;
            }
        }
        #endregion

        private void InitializeClassMembers()
        {
            // The ToUpper call makes the prefix match case-insensitive, so "as128" also matches;
            // other models keep the lists set by the base class.
            if (Name.ToUpper().StartsWith("AS128"))
            {
                NormalExchangeInputTextOnlyList = new List<NormalExchangeTextOnlyItem>() {
                                                                                            new NormalExchangeTextOnlyItem(string.Format(UserInterface.AnalogInputChanneln, 1),"SR168"),
                                                                                            new NormalExchangeTextOnlyItem(string.Format(UserInterface.AnalogInputChanneln, 2),"SR169"),
                                                                                         };
                NormalExchangeOutputTextOnlyList = new List<NormalExchangeTextOnlyItem>() {
                                                                                            new NormalExchangeTextOnlyItem(string.Format(UserInterface.AnalogOutputChanneln, 1),"SR172"),
                                                                                            new NormalExchangeTextOnlyItem(string.Format(UserInterface.AnalogOutputChanneln, 2),"SR173"),
                                                                                         };
            }
        }

        public override RectangleF GetExtensionIOImagePostition()
        {
            var width = 18f;
            float imageHeight = Image.Height;
            // The drawing height is the module height less padding on both sides; image-space
            // coordinates are scaled by moduleH / imageHeight. For example, with an image height
            // of 100 and moduleH of 80, X = 25 × 0.8 = 20 and Width = 18 × 0.8 = 14.4.
            float moduleH = AppearanceDefine.MODULE_HEIGHT - AppearanceDefine.PADDING_SIZE - AppearanceDefine.PADDING_SIZE;
            var x = 25f;
            return new RectangleF
            {
                X = x * moduleH / imageHeight,
                Y = 0,
                Width = width * moduleH / imageHeight,
                Height = moduleH,
            };
        }

        public override RectangleF GetErrorLight()
        {
            // Only X and Y are set, so Width and Height stay 0 and the rectangle gives only the
            // light's position.
            return new RectangleF
            {
                X = 1.8f,
                Y = 10f,
            };
        }

        public override RectangleF GetRunStopLight()
        {
            // Uses the same X as the error light but sits higher (Y 3 rather than 10).
            return new RectangleF
            {
                X = 1.8f,
                Y = 3f,
            };
        }
    }
}
