/*
 * Configures an AS200-family CPU on top of As300VariantCpuBase. It covers a product catalog read
 * by name, external builders that depend on the CAN port working mode, data-exchange table
 * visibility per physical port, and drawing positions for the expansion strip and status lights.
 * Four DDF parameters are watched: a change to 615, 617 or 625 regroups the RTU configuration, and
 * a change to 4 reports the current power-on I/O allocation mode. Models whose name contains AS218
 * also get fixed analog channel text items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using static Obledex.PLC.Common.Utility.ExternalExecute;
using Obledex.PLC.Define.Appearance;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Protocol.HWCONFIG;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.Language;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.DeviceBase
{
    public class As200Series : As300VariantCpuBase, IExternalBuilderSupport
    {
        public As200Series(long deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
            InitializeClassMembers();
            // Catalogs is loaded here from the description reader by device name, while the copy
            // constructor reuses the source's collection.
            Catalogs = DiaReader.GetDeviceViewProductList(ProtocolType.COMM, Name);
        }

        public As200Series(As200Series as200Series)
            : base(as200Series)
        {
            InitializeClassMembers();
            Catalogs = as200Series.Catalogs;
        }
        public Builder[] SupportBuilder => new[] { BUILDER_EIP_BUILDER, BUILDER_CANOPEN_BUILDER };

        public Builder[] CurrentSupportBuilder
        {
            get
            {
                // EIP is always offered. CANopen is added only when a working-mode parameter
                // exists (its number is not -1) and its hex value converts to Master or Slave.
                var builders = new List<Builder>() { BUILDER_EIP_BUILDER };
                var workingModeParameterNo = RtuBehavior.GetWorkingModeParameterNo();
                if (workingModeParameterNo != -1)
                {
                    var asCanWorkingMode = (ASCanPortWorkingMode)ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => (long)x.Param_N == (long)workingModeParameterNo).Value.ConvertHexStringToInt32();
                    if (asCanWorkingMode == ASCanPortWorkingMode.Master || asCanWorkingMode == ASCanPortWorkingMode.Slave)
                        builders.Add(BUILDER_CANOPEN_BUILDER);
                }
                return builders.ToArray();
            }
        }

        public override HardwareConfiguration Clone()
        {
            return new As200Series(this);
        }

        public override IEnumerable<FunctionCardBoxType> GetSupportFunctionCardBoxType()
        {
            return new List<FunctionCardBoxType>()
                {
                    FunctionCardBoxType.Standard
                };
        }

        /// <summary>
        /// Returns one (id, true) pair for each data exchange of the given port, so every table of
        /// that port is shown. slotType does not affect the result, and a port without data
        /// exchanges gives an empty list.
        /// </summary>
        public override IList<(int tableId, bool visibility)> IsDataExchangeTableVisible(ushort physicalPortId, FunctionCardSlotType? slotType)
        {
            var dataExchangeVisible = new List<(int index, bool isVisible)>();
            var dataExchangeList = GetPhysicalPorts().FirstOrDefault(x => x.Id == physicalPortId).DataExchangeList;
            if (dataExchangeList == null || dataExchangeList.Any() == false)
                return dataExchangeVisible;

            foreach (var dataExchange in dataExchangeList)
            {
                dataExchangeVisible.Add(((int)dataExchange.Id, true));
            }
            return dataExchangeVisible;
        }

        protected override bool IsRequiredToSubscribePropertyChangedEvent(IDdfParameterValue ddfParameterValue)
        {
            // These four numbers match the cases handled in DdfParameterValue_PropertyChanged,
            // which reacts to no other parameter.
            bool isMatchKeyParameter =
                ddfParameterValue.Param_N == 4u ||
                ddfParameterValue.Param_N == 615u ||
                ddfParameterValue.Param_N == 617u ||
                ddfParameterValue.Param_N == 625u;
            return isMatchKeyParameter;
        }

        protected override void DdfParameterValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to Value matter; other property notifications, and senders of any other
            // type, are ignored.
            if (!(sender is Obledex.PLC.DescriptionFile.DdfParameter.DdfParameterValue ddfParameterValue) || e.PropertyName != nameof(ddfParameterValue.Value))
                return;

            switch (ddfParameterValue.Param_N)
            {
                case 615:
                case 617:
                case 625:
                    // Any of the three parameters triggers the same regrouping call.
                    ChangeRTUGroup(false);
                    break;
                case 4:
                    // The handler receives the mode as read after the change has been applied.
                    IoAllocationSettingWhenPowerOnChanged.Invoke(GetIoAllocationSettingWhenPowerOnMode());
                    break;
            }
        }

        private void InitializeClassMembers()
        {
            // The name is upper-cased before the check, so the match ignores case.
            if (this.Name.ToUpper().Contains("AS218"))
            {
                this.NormalExchangeInputTextOnlyList = new List<NormalExchangeTextOnlyItem>()
                {
                   new NormalExchangeTextOnlyItem(string.Format(UserInterface.AnalogInputChanneln, 1), "SR168"),
                   new NormalExchangeTextOnlyItem(string.Format(UserInterface.AnalogInputChanneln, 2), "SR169")
                };

                this.NormalExchangeOutputTextOnlyList = new List<NormalExchangeTextOnlyItem>()
                {
                   new NormalExchangeTextOnlyItem(string.Format(UserInterface.AnalogOutputChanneln, 1), "SR172"),
                   new NormalExchangeTextOnlyItem(string.Format(UserInterface.AnalogOutputChanneln, 2), "SR173")
                };
            }
        }
        #region Extension-IO
        public override RectangleF GetExtensionIOImagePostition()
        {
            float BuiltInExpansionSignalWidth = 18f;//內建的延伸訊號高度，可以自己量圖片像素。
            float orignImageHeigth = Image.Height;  //原始圖片的高度。
            float gap = AppearanceDefine.MODULE_HEIGHT - AppearanceDefine.PADDING_SIZE - AppearanceDefine.PADDING_SIZE;   //因為圖片原本有內縮，所以我們count gap來去承接整個高度
            float BuiltInExpansionSignalX = 25f;
            // The pixel offsets 25 and 18 are scaled by gap over the image height. For an image
            // 100 high and a gap of 50, X is 12.5, Width is 9 and Height is 50.
            return new RectangleF()
            {
                X = BuiltInExpansionSignalX * gap / orignImageHeigth,
                Y = 0,
                Width = BuiltInExpansionSignalWidth * gap / orignImageHeigth,
                Height = gap
            };
        }
        #endregion

        #region CPUError&&Status
        public override RectangleF GetErrorLight()
        {
            // Only a position is set, so width and height stay 0; the error light sits 7 units
            // below the run/stop light at the same X.
            return new RectangleF()
            {
                X = 1.8f,
                Y = 10f
            };
        }

        public override RectangleF GetRunStopLight()
        {
            return new RectangleF()
            {
                X = 1.8f,
                Y = 3f
            };
        }
        #endregion
    }
}
