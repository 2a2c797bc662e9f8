/*
 * Converts an older module's DDF parameter values (the ah5x0 side, read through the module's
 * field-bus hardware configuration) into a parameter list laid out for a newer device (the ah5x1
 * side). A template list is built first from the new device's default parameters. A fixed sequence
 * of local helpers then overwrites template values by number, through plain copies with width
 * normalisation, bit remaps, time-zone splits and unpacked mail trigger records. All helpers share
 * the template list and the sorted source query, skip a mapping silently when either number is
 * absent, and only work after the template loop has filled the list.
 */
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.Common.Interface.ProjectConverter;
using System.Collections;
using System.Collections.Generic;
using Obledex.PLC.Define.Protocol.HWCONFIG.Ddf;
using Obledex.PLC.Common.Utility.Extension;
using System.Linq;
using System;
using System.Security.Cryptography;
using Obledex.PLC.Common.Interface.DeviceBase;
using System.Text;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.Structure
{
    partial class NodeInfo_AH : NodeInfoBase
    {
        /// <summary>
        /// Returns a list of new Param objects; the helpers assign Value only on template entries,
        /// never on source entries. Everything that reads the source or fills the result lives in
        /// local functions declared first. The statements at the end of the method, not the
        /// declaration order, decide what runs and in which order.
        /// </summary>
        private List<Param> GatAh5x1ParamFrom5x0(ModuleBase moduleBase)
        {
            // OrderBy is deferred, so every FirstOrDefault on this query re-sorts
            // DdfParameterValueList and sees its current contents. Among entries sharing a
            // Param_N, the stable sort keeps their original order and the first one wins. A null
            // anywhere in the property chain throws before any conversion happens.
            var ah5x0DdfParamList = moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.OrderBy(x => x.Param_N);
            // Normalises a source value to "0x"-prefixed upper-case hex sized by the source
            // parameter's own Type, so the hex parsers that follow get a consistent string.
            // Example: Value "0x1f" with Type "u16" gives "0x001F", and with "u32" it gives
            // "0x0000001F"; u8 values come from GetValue instead.
            string GetValueByType(IDdfParameterValue paramValue)
            {
                var result = paramValue.Value;
                // Replace removes every "0x" occurrence in the string, not only a leading prefix.
                var hex = result.Replace("0x", string.Empty);
                hex = hex.Replace("0x", string.Empty);
                if (paramValue.Type == "u8")
                {
                    result = paramValue.GetValue();
                }
                else if (paramValue.Type == "u16")
                {
                    result = "0x" + hex.PadLeft(4, '0').ToUpper();
                }
                else if (paramValue.Type == "u32")
                {
                    result = "0x" + hex.PadLeft(8, '0').ToUpper();
                }
                else
                {
                    // Any other Type keeps its digit count, so "0xab12cd" becomes "0xAB12CD" with
                    // no padding.
                    result = "0x" + hex.ToUpper();
                }

                return result;
            }
            // Turns a hex string into bytes and lets AH5x0TriggerConfigurationInfo.Unpack fill its
            // fields from them; the byte layout belongs to that type.
            AH5x0TriggerConfigurationInfo GetMailInfo(string byteArrayToHexString)
            {
                var mailData = byteArrayToHexString.ConvertHexStringToBytes();
                var mailInfo = new AH5x0TriggerConfigurationInfo();
                mailInfo.Unpack(mailData);
                return mailInfo;
            }
            
            //用來存回傳的結果
            var paramList = new List<Param>();
            // Copies one source value into one template entry, sizing it by the target entry's
            // Type rather than the source's. Example: source "0x1A" becomes "0x0000001A" in a u32
            // target and "0x001A" in a u16 target. If the source number or the target number is
            // missing, nothing changes and no error is raised. Calls that name the same target
            // overwrite each other, so the later call wins.
            void Add5x0To5x1ParameterValue(int ah5x0paramN, int ah5x1paramN)
            {
                var ah5x0paraValue = ah5x0DdfParamList.FirstOrDefault(x => x.Param_N == ah5x0paramN);
                var ah5x1Param = paramList.FirstOrDefault(x => x.Param_N == ah5x1paramN);
                if (ah5x0paraValue == null || ah5x1Param == null)
                {
                    return;
                }

                var value = ah5x0paraValue.Value;
                var hex = value.Replace("0x", string.Empty);

                //如果5.0轉5.1時，type不相同會造成收縮，補齊8個0，例如原為8bit要塞入16bit，則塞入0000 0000 1xxx xxxx
                if (ah5x1Param.Type == "u8")
                {
                    // For a u8 target the source's GetValue result is stored as returned, without
                    // a "0x" prefix being added here.
                    value = ah5x0paraValue.GetValue();
                }
                else if (ah5x1Param.Type == "u16")
                {
                    if (ah5x1paramN == 503)
                    {
                        var port = hex.ConvertHexStringToInt64().ToString("X");
                        hex = port;
                    }
                    // PadLeft never truncates, so a source with more digits than the target width,
                    // such as eight hex digits going into a u16 target, keeps all of its digits.
                    value = "0x" + hex.PadLeft(4, '0').ToUpper();
                }
                else if (ah5x1Param.Type == "u32")
                {
                    value = "0x" + hex.PadLeft(8, '0').ToUpper();
                }
                else
                {
                    value = "0x" + hex.ToUpper();
                }
                // For these sixteen targets (every third number from 440 to 485) any ':'
                // characters are stripped after formatting, so a formatted "0xAB:CD" is stored as
                // "0xABCD".
                if (ah5x1paramN == 440 || ah5x1paramN == 443 || ah5x1paramN == 446 || ah5x1paramN == 449 ||
                    ah5x1paramN == 452 || ah5x1paramN == 455 || ah5x1paramN == 458 || ah5x1paramN == 461 ||
                    ah5x1paramN == 464 || ah5x1paramN == 467 || ah5x1paramN == 470 || ah5x1paramN == 473 ||
                    ah5x1paramN == 476 || ah5x1paramN == 479 || ah5x1paramN == 482 || ah5x1paramN == 485)
                {
                    value = value.Replace(":", string.Empty);
                }

                // For these eight targets (721 to 791 in steps of ten) the text "0x0000003C"
                // inside the formatted value is replaced by "0x00000000". The match is on text, so
                // it applies to the eight-digit form produced for u32 targets.
                if (ah5x1paramN == 721 || ah5x1paramN == 731 || ah5x1paramN == 741 || ah5x1paramN == 751 ||
                    ah5x1paramN == 761 || ah5x1paramN == 771 || ah5x1paramN == 781 || ah5x1paramN == 791)
                {
                    value = value.Replace("0x0000003C", "0x00000000");
                }
                
                // Same kind of text replacement for these sixteen targets, 712 to 862 in steps of
                // ten, where "0xC0A80101" is turned into "0x00000000".
                if (ah5x1paramN == 712 || ah5x1paramN == 722 || ah5x1paramN == 732 || ah5x1paramN == 742 ||
                    ah5x1paramN == 752 || ah5x1paramN == 762 || ah5x1paramN == 772 || ah5x1paramN == 782 ||
                    ah5x1paramN == 792 || ah5x1paramN == 802 || ah5x1paramN == 812 || ah5x1paramN == 822 ||
                    ah5x1paramN == 832 || ah5x1paramN == 842 || ah5x1paramN == 852 || ah5x1paramN == 862)
                {
                    value = value.Replace("0xC0A80101", "0x00000000");
                }

                if (ah5x1paramN == 873)
                {
                    value = value.Replace("0x0000", "0x0002");
                }
                

                // Only the Value string is replaced; Type, Size and the other template fields stay
                // as the template loop set them.
                ah5x1Param.Value = value;
            }

            // Splits source parameter 2 across three template entries. Ten of its bits (5 to 9 and
            // 11 to 15, as GetBitState numbers them) are reordered into the low ten bits of entry
            // 3, bit 10 becomes entry 5 and bit 16 becomes entry 11. If the source or any of the
            // three targets is missing, the method returns before writing anything, so none of
            // them is partly updated.
            void AddFlagToParameterList()
            {
                var ah5x0param = ah5x0DdfParamList.FirstOrDefault(x => x.Param_N == 2);
                if (ah5x0param == null)
                {
                    return;
                }
                var ah5x1param1 = paramList.FirstOrDefault(x => x.Param_N == 11);
                if (ah5x1param1 == null)
                {
                    return;
                }
                var ah5x1param2 = paramList.FirstOrDefault(x => x.Param_N == 3);
                if (ah5x1param2 == null)
                {
                    return;
                }
                
                var ah5x1param3 = paramList.FirstOrDefault(x => x.Param_N == 5);
                if (ah5x1param3 == null)
                {
                    return;
                }
                
                //ah5x0.size = 32 bit
                //ah5x1 1.size = 16 bit
                //ah5x1 2.size = 16 bit
                //flag
                var item2Value = ah5x0param.Value.ConvertHexStringToInt32();
                var item10 = item2Value.GetBitState(10) ? 1 : 0;
                var item16 = item2Value.GetBitState(16) ? 1 : 0;

                //16 bits
                var bitArray = new BitArray(16);
                // The first argument is the position in the new value and the GetBitState argument
                // is the source bit. The order is not monotonic, so each pairing must be kept
                // exactly as written.
                bitArray.Set(0, item2Value.GetBitState(15));
                bitArray.Set(1, item2Value.GetBitState(12));
                bitArray.Set(2, item2Value.GetBitState(13));
                bitArray.Set(3, item2Value.GetBitState(7));
                bitArray.Set(4, item2Value.GetBitState(6));
                bitArray.Set(5, item2Value.GetBitState(11));
                bitArray.Set(6, item2Value.GetBitState(8));
                bitArray.Set(7, item2Value.GetBitState(5));
                bitArray.Set(8, item2Value.GetBitState(14));
                bitArray.Set(9, item2Value.GetBitState(9));
                // A new BitArray starts with every bit false, so positions 10 to 15 end up zero
                // either way.
                bitArray.Set(10, false);
                bitArray.Set(11, false);
                bitArray.Set(12, false);
                bitArray.Set(13, false);
                bitArray.Set(14, false);
                bitArray.Set(15, false);
                // The resulting hex text depends on how the ToByteArray and ByteArrayToHexString
                // extensions order bits and bytes. No padding is applied, so the stored width is
                // whatever they produce.
                var bitArrayHex = bitArray.ToByteArray().ByteArrayToHexString();
                
                ah5x1param2.Value = "0x" + bitArrayHex.ToUpper();
                // item10 and item16 are 0 or 1, so ToString("X") gives "0" or "1" and PadLeft
                // turns them into "0x0000" or "0x0001".
                ah5x1param3.Value = "0x" + item10.ToString("X").PadLeft(4, '0').ToUpper();
                ah5x1param1.Value = "0x" + item16.ToString("X").PadLeft(4, '0').ToUpper();
            }

            // Ip Mode
            void SetIpModeValue()
            {
                // Moves two mode bits of source 301 (GetBitState 9 and 10) into positions 0 and 1
                // of a 16-bit value stored in template 306; all other positions stay zero. If
                // either entry is missing, 306 keeps its template value.
                var ah5x0ModeParam = ah5x0DdfParamList.FirstOrDefault(x => x.Param_N == 301);
                if (ah5x0ModeParam == null)
                {
                    return;
                }
                var ah5x1Param = paramList.FirstOrDefault(x => x.Param_N == 306);
                if (ah5x1Param == null)
                {
                    return;
                }
                //5.0 Bit 9, Bit 10
                //5.1 Bit 0, Bit 1
                var ah5x0TcpIpIpMode = GetValueByType(ah5x0ModeParam).ConvertHexStringToInt32();
                var tcpIpIpConfig = new BitArray(16);
                tcpIpIpConfig.Set(0, ah5x0TcpIpIpMode.GetBitState(9));
                tcpIpIpConfig.Set(1, ah5x0TcpIpIpMode.GetBitState(10));
                var tcpIpIpConfigHex = tcpIpIpConfig.ToByteArray().ByteArrayToHexString();
                ah5x1Param.Value = "0x" + tcpIpIpConfigHex.ToUpper();
            }
            // transfer mode Ethernet config transfer mode TCP/IP config transfer mode
            void SetTransferModeValue()
            {
                // Two independent conversions share this helper: source 104 to template 104, then
                // source 204 to template 204. Each stores "0x0001" when GetBitState(15) is set and
                // "0x0000" otherwise. The early returns are sequential, so a missing 104 on either
                // side also skips the 204 conversion.
                var ah5x0tcpIpTransferModeParam = ah5x0DdfParamList.FirstOrDefault(x => x.Param_N == 104);
                if (ah5x0tcpIpTransferModeParam == null)
                {
                    return;
                }
                var ah5x1tcpIpTransferModeParam = paramList.FirstOrDefault(x => x.Param_N == 104);
                if (ah5x1tcpIpTransferModeParam == null)
                {
                    return;
                }
                //5.0 default:0x0014(MSB BIT 15),auto:0x0004(MSB BIT 13)
                //5.1 default:0x0001,auto:0x0004
                var tcpIpValue = GetValueByType(ah5x0tcpIpTransferModeParam).ConvertHexStringToInt32();
                var tcpIpTransferValue = tcpIpValue.GetBitState(15) ? "0x0001" : "0x0000";
                ah5x1tcpIpTransferModeParam.Value = tcpIpTransferValue;


                var ah5x0EthernetTransferModeParam = ah5x0DdfParamList.FirstOrDefault(x => x.Param_N == 204);
                if (ah5x0EthernetTransferModeParam == null)
                {
                    return;
                }
                var ah5x1EthernetTransferModeParam = paramList.FirstOrDefault(x => x.Param_N == 204);
                if (ah5x1EthernetTransferModeParam == null)
                {
                    return;
                }
                //5.0 default:0x0014(MSB BIT 15),auto:0x0004(MSB BIT 13)
                //5.1 default:0x0001,auto:0x0004
                var ethValue = GetValueByType(ah5x0EthernetTransferModeParam).ConvertHexStringToInt32();
                tcpIpTransferValue = ethValue.GetBitState(15) ? "0x0001" : "0x0000";
                ah5x1EthernetTransferModeParam.Value = tcpIpTransferValue;
            }

            //configuration functionflag
            void SetConfigFunctionFlagValue()
            {
                //5.0 NetworkOption
                //5.1 NetworkOption
                var ah5x0NetworkOption1Param = ah5x0DdfParamList.FirstOrDefault(x => x.Param_N == 401);
                if (ah5x0NetworkOption1Param == null)
                {
                    return;
                }
                // Every target is looked up before anything is written. One missing template
                // number (872, 710, 499, 486, 402 or 436) therefore leaves all six at their
                // template values.
                var ah5x1NetworkOption1UseNatParam = paramList.FirstOrDefault(x => x.Param_N == 872);
                if (ah5x1NetworkOption1UseNatParam == null)
                {
                    return;
                }
                var ah5x1NetworkOption1ShareNetworkParam = paramList.FirstOrDefault(x => x.Param_N == 710);
                if (ah5x1NetworkOption1ShareNetworkParam == null)
                {
                    return;
                }
                var ah5x1NetworkOption1AutoLoginAblParam = paramList.FirstOrDefault(x => x.Param_N == 499);
                if (ah5x1NetworkOption1AutoLoginAblParam == null)
                {
                    return;
                }
                var ah5x1NetworkOption1NatByPassPortParam = paramList.FirstOrDefault(x => x.Param_N == 486);
                if (ah5x1NetworkOption1NatByPassPortParam == null)
                {
                    return;
                }
                var ah5x1NetworkOption1EnterpriseNetworkParam = paramList.FirstOrDefault(x => x.Param_N == 402);
                if (ah5x1NetworkOption1EnterpriseNetworkParam == null)
                {
                    return;
                }
                var ah5x1NetworkOption1EnterpriseXferAblParam = paramList.FirstOrDefault(x => x.Param_N == 436);
                if (ah5x1NetworkOption1EnterpriseXferAblParam == null)
                {
                    return;
                }
                //5.0 Bit 5, Bit 6, Bit 7, Bit 8, Bit 15, Bit 16
                var ah5x0NetworkOption1Value = GetValueByType(ah5x0NetworkOption1Param).ConvertHexStringToInt32();
                // Source 401 bits 5, 6, 7, 8, 15 and 16 become, in that order, the
                // "0x0001"/"0x0000" flags for templates 872, 710, 499, 486, 402 and 436; the other
                // source bits are not carried.
                var useNat = ah5x0NetworkOption1Value.GetBitState(5)? "0x0001" : "0x0000";
                var shareNetwork = ah5x0NetworkOption1Value.GetBitState(6)? "0x0001" : "0x0000";
                var autoLoginAbl = ah5x0NetworkOption1Value.GetBitState(7)? "0x0001" : "0x0000";
                var natByPassPort = ah5x0NetworkOption1Value.GetBitState(8)? "0x0001" : "0x0000";
                var enterpriseNetwork = ah5x0NetworkOption1Value.GetBitState(15)? "0x0001" : "0x0000";
                var enterpriseXferAbl = ah5x0NetworkOption1Value.GetBitState(16)? "0x0001" : "0x0000";
                ah5x1NetworkOption1UseNatParam.Value = useNat;
                ah5x1NetworkOption1ShareNetworkParam.Value = shareNetwork;
                ah5x1NetworkOption1AutoLoginAblParam.Value = autoLoginAbl;
                ah5x1NetworkOption1NatByPassPortParam.Value = natByPassPort;
                ah5x1NetworkOption1EnterpriseNetworkParam.Value = enterpriseNetwork;
                ah5x1NetworkOption1EnterpriseXferAblParam.Value = enterpriseXferAbl;
            }

            
            // Time Zone 設定
            void SetTimeZoneValue()
            {
                // Unpacks source time-zone words 485, 487, 488 and 489 into byte-sized template
                // entries, and adds the upper group of source 494. The blocks run in sequence and
                // every missing entry returns from the whole method. A gap in an earlier block
                // therefore also skips every later block.
                var ah5x0TimeZoneParam = ah5x0DdfParamList.FirstOrDefault(x => x.Param_N == 485);
                if (ah5x0TimeZoneParam == null)
                {
                    return;
                }
                var ah5x1TimeZonDstParam = paramList.FirstOrDefault(x => x.Param_N == 497);
                if (ah5x1TimeZonDstParam == null)
                {
                    return;
                }
                var ah5x1TimeZonGmtParam = paramList.FirstOrDefault(x => x.Param_N == 490);
                if (ah5x1TimeZonGmtParam == null)
                {
                    return;
                }
                //5.0 TimeZone
                //5.1 DST + GMT
                //DST 設定取出後，轉換成5.1格式，分別一bit一bit放入
                var dstHex = GetValueByType(ah5x0TimeZoneParam);
                var dstValue = dstHex.ConvertHexStringToInt32();
                var dstArray = new BitArray(8);
                var gmtArray = new BitArray(8);
                // GetBitState(i + 1) for i = 0..7 takes source bits 1 to 8 into the array for
                // template 497, and the second loop takes bits 9 to 16 into the array for template
                // 490.
                for (int i = 0; i < 8; i++)
                {
                    dstArray.Set(i, dstValue.GetBitState(i + 1));
                }
                var dstHexString = dstArray.ToByteArray().ByteArrayToHexString();
                // PadLeft(4) widens the hex of the one-byte array, so "1F" is stored as "0x001F".
                ah5x1TimeZonDstParam.Value = "0x" + dstHexString.PadLeft(4, '0').ToUpper();
                for (int i = 0; i < 8; i++)
                {
                    gmtArray.Set(i, dstValue.GetBitState(i + 1 + 8));
                }
                var gmtHexString = gmtArray.ToByteArray().ByteArrayToHexString();
                ah5x1TimeZonGmtParam.Value = "0x" + gmtHexString.PadLeft(4, '0').ToUpper();

                #region Enable Daylight Saving ParamN - 487

                // Source 487 is split the same way as 485: bits 1 to 8 go to template 492 and bits
                // 9 to 16 go to template 491.
                var ah5x0Param487 = ah5x0DdfParamList.FirstOrDefault(x => x.Param_N == 487);
                if (ah5x0Param487 == null)
                {
                    return;
                }

                var ah5x1Param492 = paramList.FirstOrDefault(x => x.Param_N == 492);
                if (ah5x1Param492 == null)
                {
                    return;
                }

                var ah5x1Param491 = paramList.FirstOrDefault(x => x.Param_N == 491);
                if (ah5x1Param491 == null)
                {
                    return;
                }

                var arr01 = new BitArray(8);
                var arr02 = new BitArray(8);
                var dstValue1 = GetValueByType(ah5x0Param487).ConvertHexStringToInt32();
                for (int i = 0; i < 8; i++)
                {
                    arr01.Set(i, dstValue1.GetBitState(i + 1));
                }
                var dstHexString1 = arr01.ToByteArray().ByteArrayToHexString();
                ah5x1Param492.Value = "0x" + dstHexString1.PadLeft(4, '0').ToUpper();
                for (int i = 0; i < 8; i++)
                {
                    arr02.Set(i, dstValue1.GetBitState(i + 1 + 8));
                }
                var dstHexString2 = arr02.ToByteArray().ByteArrayToHexString();
                ah5x1Param491.Value = "0x" + dstHexString2.PadLeft(4, '0').ToUpper();

                #endregion Enable Daylight Saving ParamN - 487

                #region Daylight Saving Starting Time Month Day  - ParamN - 488

                // Only the lower group (bits 1 to 8) of source 488 is carried, into template 493.
                var ah5x0Param488 = ah5x0DdfParamList.FirstOrDefault(x => x.Param_N == 488);
                if (ah5x0Param488 == null)
                {
                    return;
                }

                var ah5x1Param493 = paramList.FirstOrDefault(x => x.Param_N == 493);
                if (ah5x1Param493 == null)
                {
                    return;
                }

                var arr03 = new BitArray(8);
                var dstValue2 = GetValueByType(ah5x0Param488).ConvertHexStringToInt32();
                for (int i = 0; i < 8; i++)
                {
                    arr03.Set(i, dstValue2.GetBitState(i + 1));
                }
                var dstHexString3 = arr03.ToByteArray().ByteArrayToHexString();
                ah5x1Param493.Value = "0x" + dstHexString3.PadLeft(4, '0').ToUpper();

                #endregion Daylight Saving Starting Time Month Day  - ParamN - 488

                #region Daylight Saving Starting Time Hour Minute - ParamN - 489

                // Source 489 splits into template 496 (bits 1 to 8) and template 495 (bits 9 to
                // 16).
                var ah5x0Param489 = ah5x0DdfParamList.FirstOrDefault(x => x.Param_N == 489);
                if (ah5x0Param489 == null)
                {
                    return;
                }

                var ah5x1Param496 = paramList.FirstOrDefault(x => x.Param_N == 496);
                if (ah5x1Param496 == null)
                {
                    return;
                }

                var ah5x1Param495 = paramList.FirstOrDefault(x => x.Param_N == 495);
                if (ah5x1Param495 == null)
                {
                    return;
                }

                var arr05 = new BitArray(8);
                var arr06 = new BitArray(8);
                var dstValue3 = GetValueByType(ah5x0Param489).ConvertHexStringToInt32();
                for (int i = 0; i < 8; i++)
                {
                    arr05.Set(i, dstValue3.GetBitState(i + 1));
                }
                var dstHexString5 = arr05.ToByteArray().ByteArrayToHexString();
                ah5x1Param496.Value = "0x" + dstHexString5.PadLeft(4, '0').ToUpper();
                for (int i = 0; i < 8; i++)
                {
                    arr06.Set(i, dstValue3.GetBitState(i + 1 + 8));
                }
                var dstHexString6 = arr06.ToByteArray().ByteArrayToHexString();
                ah5x1Param495.Value = "0x" + dstHexString6.PadLeft(4, '0').ToUpper();

                #endregion Daylight Saving Starting Time Hour Minute - ParamN - 489

                #region Daylight Saving Starting Time Offset Hour Minute - ParamN - 494

                // Source 494 contributes only its upper group, bits 9 to 16, which is stored in
                // template 507; its lower bits are not carried.
                var ah5x0Param494 = ah5x0DdfParamList.FirstOrDefault(x => x.Param_N == 494);
                if (ah5x0Param494 == null)
                {
                    return;
                }

                var ah5x1Param507 = paramList.FirstOrDefault(x => x.Param_N == 507);
                if (ah5x1Param507 == null)
                {
                    return;
                }

                var arr07 = new BitArray(8);
                var dstValue4 = GetValueByType(ah5x0Param494).ConvertHexStringToInt32();
                for (int i = 0; i < 8; i++)
                {
                    arr07.Set(i, dstValue4.GetBitState(i + 1 + 8));
                }
                var dstHexString7 = arr07.ToByteArray().ByteArrayToHexString();
                ah5x1Param507.Value = "0x" + dstHexString7.PadLeft(4, '0').ToUpper();

                #endregion Daylight Saving Starting Time Offset Hour Minute - ParamN - 494
            }
            
            // Selects the source record and the target block for one of eight mail triggers.
            // Source numbers step by 3 (512, 515 up to 533), and each target block is 24 higher
            // than the previous one, so the trigger name goes to 518, 542, 566 and so on. A number
            // outside 1 to 8 matches no case and does nothing.
            void SetMail(int mailN)
            {
                switch (mailN)
                {
                    case 1:
                        SetMailParamN(512, 518, 519, 521, 522, 524, 523, 527, 526, 528, 529, 531, 532, 533, 520, 534, 536, 537, 539, 540);
                        break;
                    case 2:
                        SetMailParamN(515, 542, 543, 545, 546, 548, 547, 551, 550, 552, 553, 555, 556, 557, 544, 558, 560, 561, 563, 564);
                        break;
                    case 3:
                        SetMailParamN(518, 566, 567, 569, 570, 572, 571, 575, 574, 576, 577, 579, 580, 581, 568, 582, 584, 585, 587, 588);
                        break;
                    case 4:
                        SetMailParamN(521, 590, 591, 593, 594, 596, 595, 599, 598, 600, 601, 603, 604, 605, 592, 606, 608, 609, 611, 612);
                        break;
                    case 5:
                        SetMailParamN(524, 614, 615, 617, 618, 620, 619, 623, 622, 624, 625, 627, 628, 629, 616, 630, 632, 633, 635, 636);
                        break;
                    case 6:
                        SetMailParamN(527, 638, 639, 641, 642, 644, 643, 647, 646, 648, 649, 651, 652, 653, 640, 654, 656, 657, 659, 660);
                        break;
                    case 7:
                        SetMailParamN(530, 662, 663, 665, 666, 668, 667, 671, 670, 672, 673, 675, 676, 677, 664, 678, 680, 681, 683, 684);
                        break;
                    case 8:
                        SetMailParamN(533, 686, 687, 689, 690, 692, 691, 695, 694, 696, 697, 699, 700, 701, 688, 702, 704, 705, 707, 708);
                        break;
                }
            }

            // Writes a value by template number and silently ignores numbers the template lacks,
            // so a missing target drops only that one mail field.
            void SetParamValue(int paramN, string value)
            {
                var ah5x1Param = paramList.FirstOrDefault(x => x.Param_N == paramN);
                if (ah5x1Param == null)
                {
                    return;
                }
                ah5x1Param.Value = value;
            }

            // Unpacks one source mail record into the separate template entries named by the
            // arguments. The record is read from source paramN, normalised by GetValueByType and
            // parsed by GetMailInfo. A missing source entry returns before any target is touched.
            void SetMailParamN(int paramN, int triggerNameParamN,                          //trigger NamePar
                int triggerMinCycleParamN,                      //trigger MinCycle
                int triggerTriggerModeParamN,                   //trigger TriggerMode
                int cpuErrorParamN,                             //cpu error mode
                int bitTriggerStateParamN,                      //bit Trigger State
                int bitTriggerAddressParamN,                    //bit Trigger Address
                int regTriggerStateParamN,                      //reg Trigger State
                int regTriggerAddressParamN,                    //reg Trigger Address
                int triggerValueParamN,                          //trigger value
                int userMessageEnableParamN,                     //user Message Enable
                int userMessageParamN,                            //user message
                int errorLogEnableParamN,                         //error log enable
                int attachmentModeParamN,                         //attachmentMode
                int triggerRecipientParamN,                       //trigger Recipient
                int attachmentFileParamN,                         //attachment File
                int attachmentData1AddressParamN,                 //attachment Data1 Address
                int attachmentData1LengthParamN,                  //attachment Data1 Length
                int attachmentData2AddressParamN,                 //attachment Data2 Address
                int attachmentData2LengthParamN)                  //attachment Data2 Length
            {
                var ddfParamValue = ah5x0DdfParamList.FirstOrDefault(x => x.Param_N == paramN);
                if (ddfParamValue == null)
                {
                    return;
                }
                // The padding width comes from the source entry's Type, so a u32 record is widened
                // to eight hex digits before its bytes are produced.
                AH5x0TriggerConfigurationInfo mailInfo = GetMailInfo(GetValueByType(ddfParamValue));

                //Trigger Name
                var name = System.Text.Encoding.Default.GetString(mailInfo.Name).TrimEnd('\0');
                // Encoding.Default decodes the name bytes, so the text depends on the runtime's
                // default encoding. Trailing NUL padding has been trimmed, and an empty result is
                // stored as an empty string.
                if (string.IsNullOrEmpty(name))
                {
                    SetParamValue(triggerNameParamN, string.Empty);
                }
                else
                {
                    SetParamValue(triggerNameParamN, name);
                }

                //trigger MinCycle
                var triggerMinCycleValue = "0x" +
                                           mailInfo.TriggerTimer.ToString("X").PadLeft(4, '0').ToUpper();
                // Numeric fields use ToString("X") padded to at least four digits, so a
                // TriggerTimer of 300 is stored as "0x012C".
                SetParamValue(triggerMinCycleParamN, triggerMinCycleValue);


                //trigger TriggerMode
                var triggerTriggerModeValue = "0x" +
                                              mailInfo.Mode.ByteArraySwap().ByteArrayToHexString().PadLeft(4, '0').ToUpper();
                // Mode is a byte array: the ByteArraySwap extension swaps it, it is rendered as
                // hex and then padded to at least four digits.
                SetParamValue(triggerTriggerModeParamN, triggerTriggerModeValue);

                //trigger value
                var triggerValue = "0x" +
                                   mailInfo.TriggerValue.ToString("X").PadLeft(4, '0').ToUpper();
                SetParamValue(triggerValueParamN, triggerValue);

                //user Message Enable
                var userMessageEnableValue = mailInfo.UserMessageEnable ? "0x0001" : "0x0000";
                SetParamValue(userMessageEnableParamN, userMessageEnableValue);


                //user message
                var message = System.Text.Encoding.Default.GetString(mailInfo.UserMessage).TrimEnd('\0');
                // The trimmed message is re-encoded with the same default encoding and stored as
                // Base64. An empty message gives "" from ToBase64String, which is stored as an
                // empty string.
                var base64 = System.Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(message));
                if (string.IsNullOrEmpty(base64))
                {
                    SetParamValue(userMessageParamN, string.Empty);
                }
                else
                {
                    SetParamValue(userMessageParamN, base64);
                }
                

                //error log enable
                var errorLogEnableValue = mailInfo.ErrorLogEnable ? "0x0001" : "0x0000";
                SetParamValue(errorLogEnableParamN, errorLogEnableValue);


                //attachmentMode
                var attachmentMode = string.Empty;
                // The attachment flags become a mode code. Both 0 gives "0x0000", only
                // Attachment_2 == 1 gives "0x0001" and only Attachment_1 == 1 gives "0x0010". Any
                // other combination, such as both flags set to 1, leaves the string empty, and an
                // empty value is written.
                if (mailInfo.Attachment_1 == 0 && mailInfo.Attachment_2 == 0)
                {
                    attachmentMode = "0x0000";
                }
                else if (mailInfo.Attachment_1 == 0 && mailInfo.Attachment_2 == 1)
                {
                    attachmentMode = "0x0001";
                }
                else if (mailInfo.Attachment_1 == 1 && mailInfo.Attachment_2 == 0)
                {
                    attachmentMode = "0x0010";
                }
                
                SetParamValue(attachmentModeParamN, attachmentMode);

                //trigger Recipient
                var triggerRecipient = "0x" + mailInfo.SendAddress.ToString("X").PadLeft(4, '0').ToUpper();
                SetParamValue(triggerRecipientParamN, triggerRecipient);


                //attachment File
                var attachmentFile = "0x" + mailInfo.AttachmentFile.ToString("X").PadLeft(4, '0').ToUpper();
                SetParamValue(attachmentFileParamN, attachmentFile);


                //attachment Data1 Address
                var attachmentData1Address = "0x" + mailInfo.AttachAddress[0].ToString("X").PadLeft(8, '0').ToUpper();
                // Addresses are padded to eight digits and lengths to four, so an address 0x1234
                // is stored as "0x00001234". AttachAddress and AttachLength need at least two
                // elements, or the [1] lookups below throw.
                SetParamValue(attachmentData1AddressParamN, attachmentData1Address);


                //attachment Data1 Length
                var attachmentData1Length = "0x" + mailInfo.AttachLength[0].ToString("X").PadLeft(4, '0').ToUpper();
                SetParamValue(attachmentData1LengthParamN, attachmentData1Length);

                //attachment Data2 Address
                var attachmentData2Address = "0x" + mailInfo.AttachAddress[1].ToString("X").PadLeft(8, '0').ToUpper();
                SetParamValue(attachmentData2AddressParamN, attachmentData2Address);

                //attachment Data2 Length
                var attachmentData2Length = "0x" + mailInfo.AttachLength[1].ToString("X").PadLeft(4, '0').ToUpper();
                SetParamValue(attachmentData2LengthParamN, attachmentData2Length);

            }

            // bit2, bit1, bit0    inEnglish inTCN inSCN inKorean inJapanese
            void SetLanguageValue()
            {
                // Copies source 482 bits 9 to 16 into the low eight positions of a 16-bit value
                // stored in template 873; the upper eight positions stay zero.
                var ah5x0ModeParam = ah5x0DdfParamList.FirstOrDefault(x => x.Param_N == 482);
                if (ah5x0ModeParam == null)
                {
                    return;
                }
                var ah5x1Param = paramList.FirstOrDefault(x => x.Param_N == 873);
                if (ah5x1Param == null)
                {
                    return;
                }
                //5.0 (International Language) bit 9 .. bit 16
                var inEnglistValue = GetValueByType(ah5x0ModeParam).ConvertHexStringToInt32();
                var language = new BitArray(16);
                language.Set(0, inEnglistValue.GetBitState(9));
                language.Set(1, inEnglistValue.GetBitState(10));
                language.Set(2, inEnglistValue.GetBitState(11));
                language.Set(3, inEnglistValue.GetBitState(12));
                language.Set(4, inEnglistValue.GetBitState(13));
                language.Set(5, inEnglistValue.GetBitState(14));
                language.Set(6, inEnglistValue.GetBitState(15));
                language.Set(7, inEnglistValue.GetBitState(16));
                var dstHexString = language.ToByteArray().ByteArrayToHexString();
                // No PadLeft is applied, so the digit count is whatever ByteArrayToHexString
                // yields for the two bytes.
                ah5x1Param.Value = "0x" + dstHexString.ToUpper();
            }
            
            
            
            //將AH500參數匯入AH500EN，並依過去方式逐一轉換
            foreach (var param in new AhCpu531En(DiaReader.GetDeviceIdByProdName("AHCPU531-EN"), true, false, RoughProductSeries.AH).ParameterBehavior.DdfParameterValueList.OrderBy(x => x.Param_N))
            {
                //因為不需要RTC開關設定，所以異動
                if (param.Param_N == 25)
                {
                    // Template entry 25 is left out entirely, so the returned list has no
                    // parameter 25 and any lookup for it finds nothing.
                    continue;
                }
                // Each template entry becomes a new Param, so later Value changes are made on
                // these objects rather than on the device object's parameter values.
                var item = new Param
                {
                    Param_N = param.Param_N,
                };

                // The width rules match GetValueByType but leave out ToUpper, so template digits
                // keep their own letter case until a helper overwrites them.
                var value = param.Value;
                var hex = value.Replace("0x", string.Empty);
                hex = hex.Replace("0x", string.Empty);
                if (param.Type == "u8")
                {
                    value = param.GetValue();
                }
                else if (param.Type == "u16")
                {
                    value = "0x" + hex.PadLeft(4, '0');
                }
                else if (param.Type == "u32")
                {
                    value = "0x" + hex.PadLeft(8, '0');
                }
                else
                {
                    value = "0x" + hex;
                }

                item.Value = value;
                item.Type = param.Type;
                // uint.Parse throws if the template Size is not a plain non-negative integer
                // string, and that aborts the whole conversion.
                item.Size = uint.Parse(param.Parameter.Size);
                item.FieldType = param.FieldType;
                // DataType depends only on FieldType: FieldType.B gives "b" and every other field
                // type gives "w".
                item.DataType = item.FieldType == Define.Enum.FieldType.B ? "b" : "w";
                item.Monitor = "0";
                // Comments are copied element by element into a new array of the same length, so
                // an empty UserComments gives an empty array, not null.
                item.Comments = new string[param.UserComments.Count];
                for (int index = 0; index < item.Comments.Length; index++)
                {
                    item.Comments[index] = param.UserComments[index];
                }

                // Entries are added in ascending Param_N because the template query is ordered;
                // the helpers find them by number, not by position.
                paramList.Add(item);
            }
            

            //原本 5.0 RTC offset 已調整 起始為 1968
            Add5x0To5x1ParameterValue(0, 1);
            //原本 5.0 RTC 開關調整,原5.0 為開啟
            Add5x0To5x1ParameterValue(1, 2);
            //根據 5.0 已開啟為 bit 0001
            AddFlagToParameterList();

            // These four parameters keep their numbers; the target entry's Type still decides the
            // stored width.
            Add5x0To5x1ParameterValue(102, 102);
            Add5x0To5x1ParameterValue(103, 103);
            Add5x0To5x1ParameterValue(202, 202);
            Add5x0To5x1ParameterValue(203, 203);

            //5.0 default:0x0014(MSB BIT 15),auto:0x0004(MSB BIT 13)
            //5.1 default:0x0001(LSB),auto:0x0004(LSB)
            SetTransferModeValue();

            // Template 306 is written only by SetIpModeValue in this sequence.
            SetIpModeValue();


            //NetworkOption
            SetConfigFunctionFlagValue();
            // The time-zone targets (490 to 497 and 507) differ from the numbers written by the
            // plain copies further down, such as 501, 502 and 504 onward.
            SetTimeZoneValue();

            //5.0 SNTP Address Type
            //5.1 SNTP Type
            Add5x0To5x1ParameterValue(502, 508);

            //5.0 Time SNTP Timeout Value
            //5.1 Time SNTP Timeout Value
            Add5x0To5x1ParameterValue(503, 509);

            // The eight mail triggers are converted one after another; each one reads its own
            // source record and writes its own target block.
            SetMail(1);
            SetMail(2);
            SetMail(3);
            SetMail(4);
            SetMail(5);
            SetMail(6);
            SetMail(7);
            SetMail(8);


            // Helpers and plain copies write into the same list. Wherever two statements name the
            // same target number, their order matters because the later write wins.
            Add5x0To5x1ParameterValue(6, 4);
            //common part
            Add5x0To5x1ParameterValue(3, 6);
            Add5x0To5x1ParameterValue(7, 7);
            Add5x0To5x1ParameterValue(8, 8);
            Add5x0To5x1ParameterValue(9, 9);
            Add5x0To5x1ParameterValue(10, 10);

            // Numbering shifts between the two layouts. Sources 4 and 5 land in 12 and 13, and
            // sources 12 to 21 land in 15 to 24, three numbers higher.
            Add5x0To5x1ParameterValue(4, 12);
            Add5x0To5x1ParameterValue(5, 13);

            Add5x0To5x1ParameterValue(12, 15);
            Add5x0To5x1ParameterValue(13, 16);
            Add5x0To5x1ParameterValue(14, 17);
            Add5x0To5x1ParameterValue(15, 18);
            Add5x0To5x1ParameterValue(16, 19);
            Add5x0To5x1ParameterValue(17, 20);
            Add5x0To5x1ParameterValue(18, 21);
            Add5x0To5x1ParameterValue(19, 22);
            Add5x0To5x1ParameterValue(20, 23);
            Add5x0To5x1ParameterValue(21, 24);

            Add5x0To5x1ParameterValue(105, 105);
            Add5x0To5x1ParameterValue(106, 106);
            Add5x0To5x1ParameterValue(107, 107);

            Add5x0To5x1ParameterValue(205, 205);
            Add5x0To5x1ParameterValue(206, 206);
            Add5x0To5x1ParameterValue(207, 207);

            Add5x0To5x1ParameterValue(302, 302);
            Add5x0To5x1ParameterValue(303, 303);
            Add5x0To5x1ParameterValue(304, 304);
            Add5x0To5x1ParameterValue(305, 305);

            //5.0 DataLog 1 & 2
            Add5x0To5x1ParameterValue(402, 404);
            // The first part of the data-log block is shifted by two, from 402 to 404 through 433
            // to 435.
            Add5x0To5x1ParameterValue(403, 405);
            Add5x0To5x1ParameterValue(404, 406);
            Add5x0To5x1ParameterValue(405, 407);
            Add5x0To5x1ParameterValue(406, 408);
            Add5x0To5x1ParameterValue(407, 409);
            Add5x0To5x1ParameterValue(408, 410);
            Add5x0To5x1ParameterValue(409, 411);
            Add5x0To5x1ParameterValue(410, 412);
            Add5x0To5x1ParameterValue(411, 413);
            Add5x0To5x1ParameterValue(412, 414);
            Add5x0To5x1ParameterValue(413, 415);
            Add5x0To5x1ParameterValue(414, 416);
            Add5x0To5x1ParameterValue(415, 417);
            Add5x0To5x1ParameterValue(416, 418);
            Add5x0To5x1ParameterValue(417, 419);
            Add5x0To5x1ParameterValue(418, 420);
            Add5x0To5x1ParameterValue(419, 421);
            Add5x0To5x1ParameterValue(420, 422);
            Add5x0To5x1ParameterValue(421, 423);
            Add5x0To5x1ParameterValue(422, 424);
            Add5x0To5x1ParameterValue(423, 425);
            Add5x0To5x1ParameterValue(424, 426);
            Add5x0To5x1ParameterValue(425, 427);
            Add5x0To5x1ParameterValue(426, 428);
            Add5x0To5x1ParameterValue(427, 429);
            Add5x0To5x1ParameterValue(428, 430);
            Add5x0To5x1ParameterValue(429, 431);
            Add5x0To5x1ParameterValue(430, 432);
            Add5x0To5x1ParameterValue(431, 433);
            Add5x0To5x1ParameterValue(432, 434);
            Add5x0To5x1ParameterValue(433, 435);
            Add5x0To5x1ParameterValue(436, 438);
            // From here sources and targets interleave: pairs such as 434/439 and 437/442 fill
            // targets 440/441 and 443/444, and both sides advance by three. Colons are stripped
            // from targets 440, 443 and onward inside Add5x0To5x1ParameterValue.
            Add5x0To5x1ParameterValue(434, 440);
            Add5x0To5x1ParameterValue(439, 441);
            Add5x0To5x1ParameterValue(437, 443);
            Add5x0To5x1ParameterValue(442, 444);
            Add5x0To5x1ParameterValue(440, 446);
            Add5x0To5x1ParameterValue(445, 447);
            Add5x0To5x1ParameterValue(443, 449);
            Add5x0To5x1ParameterValue(448, 450);
            Add5x0To5x1ParameterValue(446, 452);
            Add5x0To5x1ParameterValue(451, 453);
            Add5x0To5x1ParameterValue(449, 455);
            Add5x0To5x1ParameterValue(454, 456);
            Add5x0To5x1ParameterValue(452, 458);
            Add5x0To5x1ParameterValue(457, 459);
            Add5x0To5x1ParameterValue(455, 461);
            Add5x0To5x1ParameterValue(460, 462);
            Add5x0To5x1ParameterValue(458, 464);
            Add5x0To5x1ParameterValue(463, 465);
            Add5x0To5x1ParameterValue(461, 467);
            Add5x0To5x1ParameterValue(466, 468);
            Add5x0To5x1ParameterValue(464, 470);
            Add5x0To5x1ParameterValue(469, 471);
            Add5x0To5x1ParameterValue(467, 473);
            Add5x0To5x1ParameterValue(472, 474);
            Add5x0To5x1ParameterValue(470, 476);
            Add5x0To5x1ParameterValue(475, 477);
            Add5x0To5x1ParameterValue(473, 479);
            Add5x0To5x1ParameterValue(478, 480);
            Add5x0To5x1ParameterValue(476, 482);
            Add5x0To5x1ParameterValue(481, 483);
            Add5x0To5x1ParameterValue(479, 485);
     

            //檔名 不轉移
            //5.0 Device Information & Task Identification
            Add5x0To5x1ParameterValue(483, 488);
            // Sources 483 and 484 become 488 and 489. Sources 485, 487, 488 and 489 are read by
            // SetTimeZoneValue instead of being copied one to one.
            Add5x0To5x1ParameterValue(484, 489);


            // Target numbers jump ahead here (491 to 501, 500 to 504, 504 to 510). Targets 508 and
            // 509 are filled earlier from sources 502 and 503, and 507 is filled by
            // SetTimeZoneValue.
            Add5x0To5x1ParameterValue(491, 501);
            Add5x0To5x1ParameterValue(492, 502);
            Add5x0To5x1ParameterValue(500, 504);
            Add5x0To5x1ParameterValue(501, 505);


            Add5x0To5x1ParameterValue(504, 510);
            Add5x0To5x1ParameterValue(505, 511);
            Add5x0To5x1ParameterValue(506, 512);

            Add5x0To5x1ParameterValue(507, 513);
            Add5x0To5x1ParameterValue(508, 514);
            Add5x0To5x1ParameterValue(509, 515);
            Add5x0To5x1ParameterValue(510, 516);
            Add5x0To5x1ParameterValue(511, 517);

            // Template 873 is written only by SetLanguageValue in this sequence.
            SetLanguageValue();

            
            //5.0 Modbus Slave
            //5.1
            Add5x0To5x1ParameterValue(539, 715);
            // One value per group of ten moves across: source 539 to 715, then 549 to 725, and
            // onward in steps of ten up to 689 to 865.
            Add5x0To5x1ParameterValue(549, 725);
            Add5x0To5x1ParameterValue(559, 735);
            Add5x0To5x1ParameterValue(569, 745);
            Add5x0To5x1ParameterValue(579, 755);
            Add5x0To5x1ParameterValue(589, 765);
            Add5x0To5x1ParameterValue(599, 775);
            Add5x0To5x1ParameterValue(609, 785);
            Add5x0To5x1ParameterValue(619, 795);
            Add5x0To5x1ParameterValue(629, 805);
            Add5x0To5x1ParameterValue(639, 815);
            Add5x0To5x1ParameterValue(649, 825);
            Add5x0To5x1ParameterValue(659, 835);
            Add5x0To5x1ParameterValue(669, 845);
            Add5x0To5x1ParameterValue(679, 855);
            Add5x0To5x1ParameterValue(689, 865);

            // Within a block the sources run 536, 537, 538, 540, 541, 542, 543 and the targets
            // 712, 713, 714, 716, 718, 719, 721. The gap widens at 718 and again at 721. Target
            // 721 passes through the "0x0000003C" replacement and 712 through the "0xC0A80101"
            // replacement.
            Add5x0To5x1ParameterValue(536, 712);
            Add5x0To5x1ParameterValue(537, 713);
            Add5x0To5x1ParameterValue(538, 714);
            Add5x0To5x1ParameterValue(540, 716);
            Add5x0To5x1ParameterValue(541, 718);
            Add5x0To5x1ParameterValue(542, 719);
            Add5x0To5x1ParameterValue(543, 721);

            //5.0 Modbus Slave No.2
            //5.1
            Add5x0To5x1ParameterValue(616, 792);
            // The same offset pattern repeats for each numbered block. The blocks appear out of
            // numeric order, and only the source/target pairs decide the result as long as no two
            // calls share a target.
            Add5x0To5x1ParameterValue(617, 793);
            Add5x0To5x1ParameterValue(618, 794);
            Add5x0To5x1ParameterValue(620, 796);
            Add5x0To5x1ParameterValue(621, 798);
            Add5x0To5x1ParameterValue(622, 799);

            
            
            Add5x0To5x1ParameterValue(546, 722);
            Add5x0To5x1ParameterValue(547, 723);
            Add5x0To5x1ParameterValue(548, 724);
            Add5x0To5x1ParameterValue(550, 726);
            Add5x0To5x1ParameterValue(551, 728);
            Add5x0To5x1ParameterValue(552, 729);
            Add5x0To5x1ParameterValue(553, 731);

            //5.0 Modbus Slave No.3
            //5.1
            Add5x0To5x1ParameterValue(626, 802);
            Add5x0To5x1ParameterValue(627, 803);
            Add5x0To5x1ParameterValue(628, 804);
            Add5x0To5x1ParameterValue(630, 806);
            Add5x0To5x1ParameterValue(631, 808);
            Add5x0To5x1ParameterValue(632, 809);

            Add5x0To5x1ParameterValue(556, 732);
            Add5x0To5x1ParameterValue(557, 733);
            Add5x0To5x1ParameterValue(558, 734);
            Add5x0To5x1ParameterValue(560, 736);
            Add5x0To5x1ParameterValue(561, 738);
            Add5x0To5x1ParameterValue(562, 739);
            Add5x0To5x1ParameterValue(563, 741);

            //5.0 Modbus Slave No.4
            //5.1
            Add5x0To5x1ParameterValue(636, 812);
            Add5x0To5x1ParameterValue(637, 813);
            Add5x0To5x1ParameterValue(638, 814);
            Add5x0To5x1ParameterValue(640, 816);
            Add5x0To5x1ParameterValue(641, 818);
            Add5x0To5x1ParameterValue(642, 819);

            Add5x0To5x1ParameterValue(566, 742);
            Add5x0To5x1ParameterValue(567, 743);
            Add5x0To5x1ParameterValue(568, 744);
            Add5x0To5x1ParameterValue(570, 746);
            Add5x0To5x1ParameterValue(571, 748);
            Add5x0To5x1ParameterValue(572, 749);
            Add5x0To5x1ParameterValue(573, 751);

            //5.0 Modbus Slave No.5
            //5.1
            Add5x0To5x1ParameterValue(646, 822);
            Add5x0To5x1ParameterValue(647, 823);
            Add5x0To5x1ParameterValue(648, 824);
            Add5x0To5x1ParameterValue(650, 826);
            Add5x0To5x1ParameterValue(651, 828);
            Add5x0To5x1ParameterValue(652, 829);

            
            
            Add5x0To5x1ParameterValue(576, 752);
            Add5x0To5x1ParameterValue(577, 753);
            Add5x0To5x1ParameterValue(578, 754);
            Add5x0To5x1ParameterValue(580, 756);
            Add5x0To5x1ParameterValue(581, 758);
            Add5x0To5x1ParameterValue(582, 759);
            Add5x0To5x1ParameterValue(583, 761);

            //5.0 Modbus Slave No.6
            //5.1
            Add5x0To5x1ParameterValue(656, 832);
            Add5x0To5x1ParameterValue(657, 833);
            Add5x0To5x1ParameterValue(658, 834);
            Add5x0To5x1ParameterValue(660, 836);
            Add5x0To5x1ParameterValue(661, 838);
            Add5x0To5x1ParameterValue(662, 839);

            
            
            Add5x0To5x1ParameterValue(586, 762);
            Add5x0To5x1ParameterValue(587, 763);
            Add5x0To5x1ParameterValue(588, 764);
            Add5x0To5x1ParameterValue(590, 766);
            Add5x0To5x1ParameterValue(591, 768);
            Add5x0To5x1ParameterValue(592, 769);
            Add5x0To5x1ParameterValue(593, 771);

            //5.0 Modbus Slave No.7
            //5.1
            Add5x0To5x1ParameterValue(666, 842);
            Add5x0To5x1ParameterValue(667, 843);
            Add5x0To5x1ParameterValue(668, 844);
            Add5x0To5x1ParameterValue(670, 846);
            Add5x0To5x1ParameterValue(671, 848);
            Add5x0To5x1ParameterValue(672, 849);

            //5.0 Modbus Slave No.8
            //5.1
            Add5x0To5x1ParameterValue(676, 852);
            Add5x0To5x1ParameterValue(677, 853);
            Add5x0To5x1ParameterValue(678, 854);
            Add5x0To5x1ParameterValue(680, 856);
            Add5x0To5x1ParameterValue(681, 858);
            Add5x0To5x1ParameterValue(682, 859);

            //5.0 CMD2.TCP Serv (TCP Listen) (0.5000)
            Add5x0To5x1ParameterValue(596, 772);
            // The 596 and 606 groups land on 772 and 782, between the numbered blocks. Target 781
            // goes through the "0x0000003C" replacement, and 772 and 782 go through the
            // "0xC0A80101" replacement.
            Add5x0To5x1ParameterValue(597, 773);
            Add5x0To5x1ParameterValue(598, 774);
            Add5x0To5x1ParameterValue(600, 776);
            Add5x0To5x1ParameterValue(601, 778);
            Add5x0To5x1ParameterValue(602, 779);
            Add5x0To5x1ParameterValue(603, 781);

            //5.0 CMD3.TCP Serv (TCP Listen) (0.6000)
            Add5x0To5x1ParameterValue(606, 782);
            Add5x0To5x1ParameterValue(607, 783);
            Add5x0To5x1ParameterValue(608, 784);
            Add5x0To5x1ParameterValue(610, 786);
            Add5x0To5x1ParameterValue(611, 788);
            Add5x0To5x1ParameterValue(612, 789);

            // Source 613 to target 791 fills the seventh slot of the 606 group, the same slot that
            // 543 to 721 fills in the first block, so it also goes through the "0x0000003C"
            // replacement.
            Add5x0To5x1ParameterValue(613, 791);

            //5.0 Modbus Server 0x0200 0530
            Add5x0To5x1ParameterValue(686, 862);
            // The 686 group fills targets 862 to 869, the last block in the sequence, and 862 goes
            // through the "0xC0A80101" replacement.
            Add5x0To5x1ParameterValue(687, 863);
            Add5x0To5x1ParameterValue(688, 864);
            Add5x0To5x1ParameterValue(690, 866);
            Add5x0To5x1ParameterValue(691, 868);
            Add5x0To5x1ParameterValue(692, 869);

            // A new list sorted by Param_N is returned, so callers do not share paramList itself.
            return paramList.OrderBy(x => x.Param_N).ToList();
        }
    }
}
