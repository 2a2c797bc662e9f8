/*
 * Describes a CPU model with two function-card positions, on physical ports 4 and 5, and keeps its
 * visual card box in step with its Ddf parameter values. SetFunctionCard,
 * SetFunctionCardDetectionMode and FunctionCardSlotChangedEvent store card numbers and detect
 * modes as hex text in parameters, and the getters parse that text back. When a subscribed
 * parameter's Value changes, DdfParameterValue_PropertyChanged resolves the card number to a slot
 * type through GetModeInformation and rebuilds the box with ChangeFunctionCardSlot, or refreshes
 * the RTU group. IsRtuMode, CurrentSupportBuilder and IsDataExchangeTableVisible then derive
 * behavior from the box contents, and the remaining overrides return rectangles for drawing the
 * module image.
 */
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.DescriptionFile.Manager;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace Obledex.PLC.Network.DeviceBase
{
    public class As300Series : As300VariantCpuBase,IExternalBuilderSupport
    {
        /// <summary>
        /// Physical port ids that select which parameter pair a call works on: port 4 pairs with
        /// the Card1 parameters and with Slot0, port 5 with the Card2 parameters and with Slot2.
        /// </summary>
        private const ushort Card1_PhysicalPort_Id = 4;
        private const ushort Card2_PhysicalPort_Id = 5;

        /// <summary>
        /// Builds the text-only exchange lists first, then loads the product catalog list for this
        /// device by its Name.
        /// </summary>
        public As300Series(long deviceId, bool isMainModule, bool isGroupMaster, ProjectFile.V0003.RoughProductSeries hostDevice) : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
            InitializeClassMembers();
            Catalogs = DiaReader.GetDeviceViewProductList(ProjectFile.V0003.ProtocolType.Obledex, Name);
        }

        /// <summary>
        /// Copy constructor used by Clone; it rebuilds the text-only lists and takes Catalogs from
        /// the source instead of reading the catalog again.
        /// </summary>
        public As300Series(As300Series as300Series) : base(as300Series)
        {
            InitializeClassMembers();
            Catalogs = as300Series.Catalogs;
        }

        /// <summary>
        /// RTU mode is possible only when the box is the single-slot type and the card on port 5 is
        /// an RS232 card; with both conditions met the base class decides.
        /// </summary>
        public override bool IsRtuMode
        {
            get
            {
                if (_functionCardBox.Type != Define.Enum.FunctionCardBoxType.Slot_1)
                {
                    return false;
                }

                if (!_functionCardBox.FunctionCardSlotList.Any(x => x.PhysicalPortId == Card2_PhysicalPort_Id && x.Type == Define.Enum.FunctionCardSlotType.Card_RS232))
                {
                    return false;
                }

                return base.IsRtuMode;
            }
        }

        /// <summary>
        /// Every builder this model can offer, whatever cards are fitted; CurrentSupportBuilder
        /// returns the subset that applies to the present configuration.
        /// </summary>
        public Common.Utility.Builder[] SupportBuilder => new Common.Utility.Builder[]
        {
            BUILDER_EIP_BUILDER,
            BUILDER_EIP_BUILDER_WITH_FEN02,
            BUILDER_CANOPEN_BUILDER_WITH_FCOPM,
        };

        /// <summary>
        /// The EIP builder is always offered. An Ethernet card anywhere in the box adds the FEN02
        /// variant. An RS232 card adds the CANopen builder only when the working-mode parameter
        /// exists, shown by a number other than -1, and its hex value converts to MASTER or SLAVE.
        /// </summary>
        public Common.Utility.Builder[] CurrentSupportBuilder
        {
            get
            {
                var builders = new List<Common.Utility.Builder>()
                {
                    BUILDER_EIP_BUILDER
                };

                if (this.FunctionCardBox.FunctionCardSlotList.Any(x => x.Type == Define.Enum.FunctionCardSlotType.Card_Enet))
                {
                    builders.Add(BUILDER_EIP_BUILDER_WITH_FEN02);
                }

                if (this.FunctionCardBox.FunctionCardSlotList.Any(x => x.Type == Define.Enum.FunctionCardSlotType.Card_RS232))
                {
                    var workingModeParameterNo = RtuBehavior.GetWorkingModeParameterNo();

                    if (workingModeParameterNo != -1)
                    {
                        var ddfParameterValue = ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == workingModeParameterNo);
                        var workingMode = (Define.Enum.ASCanPortWorkingMode)ddfParameterValue.Value.ConvertHexStringToInt32();

                        if (workingMode == Define.Enum.ASCanPortWorkingMode.MASTER || workingMode == Define.Enum.ASCanPortWorkingMode.SLAVE)
                        {
                            builders.Add(BUILDER_CANOPEN_BUILDER_WITH_FCOPM);
                        }
                    }
                }

                return builders.ToArray();
            }
        }

        public override HardwareConfiguration Clone()
        {
            return new As300Series(this);
        }

        /// <summary>
        /// Slot0 writes the Card1 parameters and Slot2 the Card2 parameters. The detect mode is set
        /// to accept-only first, then the card number is stored as four hex digits, so cardNo 10 is
        /// written as "000A"; the result is that of the card-number write.
        /// </summary>
        public override bool SetFunctionCard(Define.Enum.FunctionCardBoxSlot slot, int cardNo)
        {
            if (slot == Define.Enum.FunctionCardBoxSlot.Slot0)
            {
                DdfParameterValueList.FirstOrDefault(x => x.Param_N == Card1_Detect_Mode).SetValue(((int)Define.Enum.CardDetectMode.AS_B_Series_Only_Detect_AcceptedFunCards).ToString("X"));
              
                return DdfParameterValueList.FirstOrDefault(x => x.Param_N == Card1_Manual_Select_Card).SetValue(cardNo.ToString("X4"));
            }

            if (slot == Define.Enum.FunctionCardBoxSlot.Slot2)
            {
                DdfParameterValueList.FirstOrDefault(x => x.Param_N == Card2_Detect_Mode).SetValue(((int)Define.Enum.CardDetectMode.AS_B_Series_Only_Detect_AcceptedFunCards).ToString("X"));

                return DdfParameterValueList.FirstOrDefault(x => x.Param_N == Card2_Manual_Select_Card).SetValue(cardNo.ToString("X4"));
            }

            // Only the two card slots (Slot0, the first, and Slot2) exist on this CPU.
            throw new System.NotImplementedException();
        }
        
        /// <summary>
        /// Reads the stored card number back from hex, so "000A" yields 10; any slot other than
        /// Slot0 or Slot2 throws.
        /// </summary>
        public override ushort GetFunctionCard(Define.Enum.FunctionCardBoxSlot slot)
        {
            if (slot == Define.Enum.FunctionCardBoxSlot.Slot0)
            {
                return DdfParameterValueList.FirstOrDefault(x => x.Param_N == Card1_Manual_Select_Card).Value.ConvertHexStringToUInt16();
            }

            if (slot == Define.Enum.FunctionCardBoxSlot.Slot2)
            {
                return DdfParameterValueList.FirstOrDefault(x => x.Param_N == Card2_Manual_Select_Card).Value.ConvertHexStringToUInt16();
            }

            throw new System.NotImplementedException();
        }

        /// <summary>
        /// These five box types are the ones ChangeFunctionCardSlot can switch to.
        /// </summary>
        public override IEnumerable<Define.Enum.FunctionCardBoxType> GetSupportFunctionCardBoxType()
        {
            return new List<Define.Enum.FunctionCardBoxType>
            {
                Define.Enum.FunctionCardBoxType.Slot_1,
                Define.Enum.FunctionCardBoxType.Slot_2,
                Define.Enum.FunctionCardBoxType.Slot_6,
                Define.Enum.FunctionCardBoxType.Slot_6_Double,
                Define.Enum.FunctionCardBoxType.Slot_8
            };
        }

        /// <summary>
        /// Stores the detect mode as its integer value in four hex digits; a null port id or any
        /// port other than 4 or 5 throws.
        /// </summary>
        public override void SetFunctionCardDetectionMode(int? functionCardPortId, Define.Enum.CardDetectMode cardDetectMode)
        {
            if (functionCardPortId == Card1_PhysicalPort_Id)
            {
                DdfParameterValueList.FirstOrDefault(x => x.Param_N == Card1_Detect_Mode).SetValue(((int)cardDetectMode).ToString("X4"));

                return;
            }

            if (functionCardPortId == Card2_PhysicalPort_Id)
            {
                DdfParameterValueList.FirstOrDefault(x => x.Param_N == Card2_Detect_Mode).SetValue(((int)cardDetectMode).ToString("X4"));

                return;
            }

            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Parses the stored detect-mode text with int.Parse and casts it to the enum; a null port
        /// id or any port other than 4 or 5 throws.
        /// </summary>
        public override Define.Enum.CardDetectMode GetFunctionCardDetectionMode(int? functionCardPhysicalPortId)
        {
            if (functionCardPhysicalPortId == Card1_PhysicalPort_Id)
            {
                return (Define.Enum.CardDetectMode)int.Parse(DdfParameterValueList.FirstOrDefault(x => x.Param_N == Card1_Detect_Mode).GetValue());
            }

            if (functionCardPhysicalPortId == Card2_PhysicalPort_Id)
            {
                return (Define.Enum.CardDetectMode)int.Parse(DdfParameterValueList.FirstOrDefault(x => x.Param_N == Card2_Detect_Mode).GetValue());
            }

            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Returns one (table id, visible) pair for each exchange table on the port that also
        /// appears in the Ddf exchange list; tables without a match are skipped. With no slot type
        /// every table is visible. With a slot type, a table whose name contains "FEN02" shows only
        /// when an Ethernet card is fitted. A table whose name starts with "FunctionCard" shows
        /// only when no Ethernet card is fitted and the slot is RS422_4, RS485_2 or USB. Any other
        /// table shows.
        /// </summary>
        public override IList<(int, bool)> IsDataExchangeTableVisible(ushort physicalPortId, Define.Enum.FunctionCardSlotType? slotType)
        {
            var result = new List<(int, bool)>();
            var dataExchangeList = GetPhysicalPorts().FirstOrDefault(x => x.Id == physicalPortId).DataExchangeList;

            if (dataExchangeList == null || !dataExchangeList.Any())
            {
                return result;
            }

            var isHaveSlotType = slotType.HasValue;
            var isHasExtensionCardEtherent = isHaveSlotType && this.FunctionCardBox.FunctionCardSlotList.Any(x => x.Type == Define.Enum.FunctionCardSlotType.Card_Enet);

            foreach (var dataExchange in dataExchangeList)
            {
                var ddfDataExchange = DataExchangeBehavior.DdfDataExchangeList.FirstOrDefault(x => x.Id == dataExchange.Id);

                if (ddfDataExchange == null)
                {
                    continue;
                }

                bool isDataExchangeTableVisible;

                if (!isHaveSlotType)
                {
                    isDataExchangeTableVisible = true;
                }
                else if (ddfDataExchange.Name.IndexOf("FEN02", System.StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    isDataExchangeTableVisible = isHasExtensionCardEtherent;
                }
                else if (ddfDataExchange.Name.StartsWith("FunctionCard", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    isDataExchangeTableVisible =
                        !isHasExtensionCardEtherent &&
                        (slotType == Define.Enum.FunctionCardSlotType.Card_RS422_4 ||
                        slotType == Define.Enum.FunctionCardSlotType.Card_RS485_2 ||
                        slotType == Define.Enum.FunctionCardSlotType.Card_USB);
                }
                else
                {
                    isDataExchangeTableVisible = true;
                }

                result.Add(((int)dataExchange.Id, isDataExchangeTableVisible));
            }

            return result;
        }

        /// <summary>
        /// Returns failure only for the tables named exactly "FunctionCard1" or "FunctionCard2"
        /// when the card number read from their slot (Slot0 or Slot2) is 1. The message is
        /// formatted with the table's localized name and the literal "AS-F232". Unknown ids and
        /// other tables pass.
        /// </summary>
        public override Common.Utility.MyResult CanDataExchangeTableSlaveIdDiffer(int tableId)
        {
            //Slave id必須要和Function Card所設定的要一致
            var ddfDataExchange = DdfDataExchangeList.FirstOrDefault(x => x.Id == tableId);

            if (ddfDataExchange == null)
            {
                return Common.Utility.MyResult.OK();
            }

            ushort funcCardNo;

            if (ddfDataExchange.Name == "FunctionCard1")
            {
                funcCardNo = GetFunctionCard(Define.Enum.FunctionCardBoxSlot.Slot0);
            }
            else if (ddfDataExchange.Name == "FunctionCard2")
            {
                funcCardNo = GetFunctionCard(Define.Enum.FunctionCardBoxSlot.Slot2);
            }
            else
            {
                return Common.Utility.MyResult.OK();
            }

            if (funcCardNo == 1)
            {
                var name = GetDataExchangeTableLocalizedName(tableId);

                return Common.Utility.MyResult.Failure(string.Format(Language.Message.SlaveAddressMustSameWithFuncCard_Format, name, "AS-F232"));
            }

            return Common.Utility.MyResult.OK();
        }

        /// <summary>
        /// Handles a slot type chosen for port 4 or 5; a null id or any other port returns false.
        /// </summary>
        protected override bool FunctionCardSlotChangedEvent(int? FunctionCardPhysicalPortId, Define.Enum.FunctionCardSlotType slotType)
        {
            int paramN_CardDetectMode;
            int paramN_ManualSelectCard;

            if (!FunctionCardPhysicalPortId.HasValue)
            {
                return false;
            }

            if (FunctionCardPhysicalPortId == Card1_PhysicalPort_Id)
            {
                paramN_CardDetectMode = Card1_Detect_Mode;
                paramN_ManualSelectCard = Card1_Manual_Select_Card;
            }
            else if (FunctionCardPhysicalPortId == Card2_PhysicalPort_Id)
            {
                paramN_CardDetectMode = Card2_Detect_Mode;
                paramN_ManualSelectCard = Card2_Manual_Select_Card;
            }
            else
            {
                return false;
            }

            try
            {
                var ddfParameterValueOfCardDetectMode = DdfParameterValueList.FirstOrDefault(x => x.Param_N == paramN_CardDetectMode);
                var ddfParameterValueOfManualSelectFunctionCard = DdfParameterValueList.FirstOrDefault(x => x.Param_N == paramN_ManualSelectCard);
                // The card number for the slot type comes back as hex text; both sides are
                // converted to integers before comparing, so "0003" and "3" count as equal.
                var functionCardNo = GetFunctionCardNoByFunctionCardSlotType(slotType);

                // When the stored card already matches, nothing is written and the call still
                // reports success.
                if (ddfParameterValueOfManualSelectFunctionCard.Value.ConvertHexStringToInt32() == functionCardNo.ConvertHexStringToInt32())
                {
                    return true;
                }

                // Detect mode is written before the card number, as in SetFunctionCard.
                ddfParameterValueOfCardDetectMode.SetValue(((int)Define.Enum.CardDetectMode.AS_B_Series_Only_Detect_AcceptedFunCards).ToString("X4"));
                ddfParameterValueOfManualSelectFunctionCard.SetValue(functionCardNo);

                return true;
            }
            catch (System.Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Picks which parameters get their Value changes routed to
        /// DdfParameterValue_PropertyChanged; a parameter left out of this test never reaches that
        /// handler.
        /// </summary>
        protected override bool IsRequiredToSubscribePropertyChangedEvent(Common.Interface.DeviceBase.IDdfParameterValue ddfParameterValue)
        {
            return ddfParameterValue.Param_N == Card1_PhysicalPort_Id ||
                ddfParameterValue.Param_N == Card1_Detect_Mode ||
                ddfParameterValue.Param_N == Card1_Manual_Select_Card ||
                ddfParameterValue.Param_N == Card2_Detect_Mode ||
                ddfParameterValue.Param_N == Card2_Manual_Select_Card ||
                ddfParameterValue.Param_N == 615 ||
                ddfParameterValue.Param_N == 617 ||
                ddfParameterValue.Param_N == 625;
        }

        /// <summary>
        /// Reacts only to "Value" changes on a DdfParameterValue sender; other senders and other
        /// properties are ignored.
        /// </summary>
        protected override void DdfParameterValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is DescriptionFile.DdfParameter.DdfParameterValue ddfParameterValue) || e.PropertyName != "Value")
            {
                return;
            }

            switch (ddfParameterValue.Param_N)
            {
                // Parameters 600, 615, 617 and 625 all rebuild the RTU group.
                case 600:
                case 615:
                case 617:
                case 625:
                    ChangeRTUGroup(true);
                    break;
                // Maps the new card number to the first matching card across all physical ports
                // and uses its ModuleID, read as hex, as the slot type; with no match the type is
                // None, which puts the box back to the single-slot type.
                case 501:
                    var selectedFunctionCard = GetModeInformation().PhysicalPortList.SelectMany(x => x.FunctionCardList).FirstOrDefault(x => x.CardNo == ddfParameterValue.Value.ConvertHexStringToInt32());
                    var functionCardSlotType = Define.Enum.FunctionCardSlotType.None;

                    if (selectedFunctionCard != null)
                    {
                        functionCardSlotType = (Define.Enum.FunctionCardSlotType)
                            selectedFunctionCard.ModuleID.ConvertHexStringToInt32();
                    }

                    ChangeFunctionCardSlot(Card1_PhysicalPort_Id, functionCardSlotType);
                    break;
                // Same lookup as for 501, applied to port 5. Because IsRtuMode needs an RS232 card
                // on port 5, a non-RS232 card reports a group count of 0 and an RS232 card
                // rebuilds the RTU group.
                case 601:
                    selectedFunctionCard = GetModeInformation().PhysicalPortList.SelectMany(x => x.FunctionCardList).FirstOrDefault(x => x.CardNo == ddfParameterValue.Value.ConvertHexStringToInt32());
                    functionCardSlotType = Define.Enum.FunctionCardSlotType.None;

                    if (selectedFunctionCard != null)
                    {
                        functionCardSlotType = (Define.Enum.FunctionCardSlotType)
                            selectedFunctionCard.ModuleID.ConvertHexStringToInt32();
                    }

                    ChangeFunctionCardSlot(Card2_PhysicalPort_Id, functionCardSlotType);

                    if (functionCardSlotType != Define.Enum.FunctionCardSlotType.Card_RS232)
                    {
                        ChangeGroupCountEventNotify.Invoke(0);
                    }
                    else
                    {
                        ChangeRTUGroup(true);
                    }

                    break;
                // Parameter 4 reports the power-on I/O allocation mode again through its event.
                case 4:
                    IoAllocationSettingWhenPowerOnChanged.Invoke(GetIoAllocationSettingWhenPowerOnMode());
                    break;
            }
        }

        /// <summary>
        /// Both constructors call this, so copies get new lists. Each item pairs a localized label
        /// formatted with card number and channel number, 1 or 2 each, with a register name: inputs
        /// use SR168 to SR171, outputs SR172 to SR175.
        /// </summary>
        private void InitializeClassMembers()
        {
            NormalExchangeInputTextOnlyList = new List<Define.Protocol.HWCONFIG.NormalExchangeTextOnlyItem>
            {
                new Define.Protocol.HWCONFIG.NormalExchangeTextOnlyItem(string.Format(Language.UserInterface.CardnF2ADChannelmInput, 1,1), "SR168"),
                new Define.Protocol.HWCONFIG.NormalExchangeTextOnlyItem(string.Format(Language.UserInterface.CardnF2ADChannelmInput, 1,2), "SR169"),
                new Define.Protocol.HWCONFIG.NormalExchangeTextOnlyItem(string.Format(Language.UserInterface.CardnF2ADChannelmInput, 2,1), "SR170"),
                new Define.Protocol.HWCONFIG.NormalExchangeTextOnlyItem(string.Format(Language.UserInterface.CardnF2ADChannelmInput, 2,2), "SR171")
            };
            NormalExchangeOutputTextOnlyList = new List<Define.Protocol.HWCONFIG.NormalExchangeTextOnlyItem>
            {
                new Define.Protocol.HWCONFIG.NormalExchangeTextOnlyItem(string.Format(Language.UserInterface.CardnF2DAChannelmOutput, 1,1), "SR172"),
                new Define.Protocol.HWCONFIG.NormalExchangeTextOnlyItem(string.Format(Language.UserInterface.CardnF2DAChannelmOutput, 1,2), "SR173"),
                new Define.Protocol.HWCONFIG.NormalExchangeTextOnlyItem(string.Format(Language.UserInterface.CardnF2DAChannelmOutput, 2,1), "SR174"),
                new Define.Protocol.HWCONFIG.NormalExchangeTextOnlyItem(string.Format(Language.UserInterface.CardnF2DAChannelmOutput, 2,2), "SR175")
            };
        }

        /// <summary>
        /// Picks the box type from the card type: Ethernet gives Slot_2, AI_2_AO_2 gives Slot_6,
        /// AI_4_AO_4 gives Slot_6_Double, Temperature gives Slot_8, and every other type, None
        /// included, gives Slot_1. The box type is changed only when it differs, and then the card
        /// is added for the given port.
        /// </summary>
        private void ChangeFunctionCardSlot(int functionCardPhysicalPortId, Define.Enum.FunctionCardSlotType functionCardSlotType)
        {
            switch (functionCardSlotType)
            {
                case Define.Enum.FunctionCardSlotType.Card_Enet:
                    if (_functionCardBox.Type != Define.Enum.FunctionCardBoxType.Slot_2)
                    {
                        _functionCardBox.ChangeBoxType(Define.Enum.FunctionCardBoxType.Slot_2);
                    }
                    break;
                case Define.Enum.FunctionCardSlotType.Card_AI_2_AO_2:
                    if (_functionCardBox.Type != Define.Enum.FunctionCardBoxType.Slot_6)
                    {
                        _functionCardBox.ChangeBoxType(Define.Enum.FunctionCardBoxType.Slot_6);
                    }
                    break;
                case Define.Enum.FunctionCardSlotType.Card_AI_4_AO_4:
                    if (_functionCardBox.Type != Define.Enum.FunctionCardBoxType.Slot_6_Double)
                    {
                        _functionCardBox.ChangeBoxType(Define.Enum.FunctionCardBoxType.Slot_6_Double);
                    }
                    break;
                case Define.Enum.FunctionCardSlotType.Card_Temperature:
                    if (_functionCardBox.Type != Define.Enum.FunctionCardBoxType.Slot_8)
                    {
                        _functionCardBox.ChangeBoxType(Define.Enum.FunctionCardBoxType.Slot_8);
                    }
                    break;
                default:
                    if (_functionCardBox.Type != Define.Enum.FunctionCardBoxType.Slot_1)
                    {
                        _functionCardBox.ChangeBoxType(Define.Enum.FunctionCardBoxType.Slot_1);
                    }
                    break;
            }

            _functionCardBox.AddFunctionCardSlot(functionCardPhysicalPortId, functionCardSlotType);
        }

        /// <summary>
        /// Scales fixed source offsets by the drawn height over the image height. For example, with
        /// a drawn height of 50 and an image height of 100, X is 25 × 0.5 = 12.5 and Width is 18 ×
        /// 0.5 = 9, spanning the full drawn height.
        /// </summary>
        public override RectangleF GetExtensionIOImagePostition()
        {
            float width = 18;
            float orignalHeight = Image.Height;
            float currentImageHeight = Define.Appearance.AppearanceDefine.MODULE_HEIGHT - Define.Appearance.AppearanceDefine.PADDING_SIZE -
                Define.Appearance.AppearanceDefine.PADDING_SIZE;
            float left = 25;

            return new RectangleF
            {
                X = left * currentImageHeight / orignalHeight,
                Y = 0,
                Width = width * currentImageHeight / orignalHeight,
                Height = currentImageHeight
            };
        }

        /// <summary>
        /// Scales each coordinate by 50 over the image height. With an image height of 100 the
        /// scale is 0.5: card 1 gets X 1.75, Y 3.5, Width 4.15, Height 11, and card 2 is the same
        /// but at Y (7 + 27) × 0.5 = 17. A null id or any other port returns an empty rectangle.
        /// </summary>
        public override RectangleF GetFunctionCardSlotImagePostition(int? functionCardPhysicalPortId)
        {
            RectangleF rtResult = new RectangleF();

            float WidthBaseOnFunCardBoxChar = 8.3f;
            float orginalHeight = Image.Height;
            float HeightBaseOnFunCardBoxChar = 50f / Image.Height;//FunctionCardBox.BIN的圖片初始高度是50            
            float X0 = 3.5f;
            float height = 22;
            float Y = 7;

            if (functionCardPhysicalPortId == Card1_PhysicalPort_Id)
            {
                rtResult.X = X0 * HeightBaseOnFunCardBoxChar;
                rtResult.Y = Y * HeightBaseOnFunCardBoxChar;
                rtResult.Width = WidthBaseOnFunCardBoxChar * HeightBaseOnFunCardBoxChar;
                rtResult.Height = height * HeightBaseOnFunCardBoxChar;
            }
            else if (functionCardPhysicalPortId == Card2_PhysicalPort_Id)
            {
                rtResult.X = X0 * HeightBaseOnFunCardBoxChar;
                rtResult.Y = (7 + 27) * HeightBaseOnFunCardBoxChar;
                rtResult.Width = WidthBaseOnFunCardBoxChar * HeightBaseOnFunCardBoxChar;
                rtResult.Height = height * HeightBaseOnFunCardBoxChar;
            }

            return rtResult;
        }

        /// <summary>
        /// Only a position is set, so Width and Height stay 0; the error light sits at the same X
        /// as the run/stop light, lower at Y 10.
        /// </summary>
        public override RectangleF GetErrorLight()
        {
            return new RectangleF
            {
                X = 1.8f,
                Y = 10
            };
        }

        public override RectangleF GetRunStopLight()
        {
            return new RectangleF
            {
                X = 1.8f,
                Y = 3
            };
        }
    }
}
