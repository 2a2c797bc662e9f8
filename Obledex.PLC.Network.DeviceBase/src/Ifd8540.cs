/*
 * Models a wireless gateway device as a hardware configuration whose parameters are read and
 * written as blocks of 16-bit words. GetCpuParameterInfoList turns each user-defined parameter
 * group into a ParameterInfo with a start address, a word count and data padded or trimmed to the
 * address gaps between members. SetCpuParameterByAddress goes the other way: it takes a hex
 * string, finds the group owning the given address and slices the string into each member's value.
 * Both paths consult IsParameterValueNeedWordSwapOnCommunication, which is false here, so words
 * keep their stored order. No status lights are drawn and scanning is reported as unsupported.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Obledex.PLC.Common.Communication.Protocol.AS;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Utility.Extension;
using System;
using System.Drawing;
using Obledex.PLC.ProjectFile.V0003;
using Obledex.PLC.DescriptionFile.DdfParameter;
using Obledex.PLC.Language;

namespace Obledex.PLC.Network.DeviceBase
{
   /// <summary>
   /// IFD8540 (Wireless Gateway)
   /// </summary>
   public class Ifd8540 : HardwareConfigurationImp, IAsCpuParameter
   {
      /// <summary>
      /// Ifd8540
      /// </summary>
      /// <param name="deviceId"></param>
      /// <param name="isMainModule"></param>
      /// <param name="isGroupMaster"></param>
      /// <param name="hostDevice"></param>
      public Ifd8540(long deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
         : base(deviceId, isMainModule, isGroupMaster, hostDevice)
      {
      }

      /// <summary>
      /// Copy constructor; all copying is delegated to the base class.
      /// </summary>
      public Ifd8540(Ifd8540 ifd8540)
         : base(ifd8540)
      {
      }

      /// <summary>
      /// 取得Ifd8540裝置所支援的參數資料
      /// </summary>
      /// <returns></returns>
      public List<ParameterInfo> GetCpuParameterInfoList()
      {
         // One ParameterInfo is produced per group in DdfInfo.UserDefine.ParamRWList. A group is
         // left out when its end lookups fail or either end address is blank.
         List<ParameterInfo> parameterInfoList = new List<ParameterInfo>();
         foreach (IParamRW paramRW in DdfInfo.UserDefine.ParamRWList)
         {
            // The first and last numbers in this list bound the group's address range. An empty
            // list makes both lookups search for parameter number 0.
            List<uint> paramNoList = paramRW.ParamNo.SplitParamNoToList();
            ParameterInfo parameterInfo = new ParameterInfo();

            // 真正要讀的，是Address 小的那個參數，以 <Param_N id="3334" size="13" Access="RW" Address="04140660" Type="u8" /> 為例，
            // 應該要讀起始點 Address 為 04140660 的 13 個Byte，而非 id="3335" 的 3 個 Byte。
            IDdfParameterValue addressBeginParameterValue = ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == paramNoList.FirstOrDefault());
            IDdfParameterValue addressEndParameterValue = ParameterBehavior.DdfParameterValueList.LastOrDefault(x => x.Param_N == paramNoList.LastOrDefault());
            // FirstOrDefault/LastOrDefault return null when the parameter number is not found;
            // such an entry is skipped.
            if (addressBeginParameterValue == null || addressEndParameterValue == null)
            {
               continue;
            }
            // A blank start address gives BeginAddr 0, but such a group is still dropped later by
            // the address check before it is added.
            parameterInfo.BeginAddr = string.IsNullOrWhiteSpace(addressBeginParameterValue.Address) ? 0 : addressBeginParameterValue.Address.ConvertHexStringToUInt32();
            // Each member contributes the words from its own address up to the next member's
            // address. The last member contributes its full value.
            for (var paramNo = 0; paramNo < paramNoList.Count; paramNo++)
            {
               DdfParameterValue paramAddr = ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == paramNoList[paramNo]) as DdfParameterValue;
               if (paramAddr != null)
               {
                  // 不需要再搜尋下一個位址的參數，因為最後一個像是 Param_N id = "3336" size="1" 佔了一字元(8位元)，最後一個Byte需要特別取出來做轉換
                  if (paramNo == paramNoList.Count - 1)
                  {
                     bool needWordSwap = IsParameterValueNeedWordSwapOnCommunication(paramAddr);
                     // The last member's value is appended in full, so its length comes from the
                     // value itself, not from an address gap.
                     ushort[] data = paramAddr.GetCommunicationValue(needWordSwap).ConvertHexStringToWords();
                     parameterInfo.DataList.AddRange(data);
                  }
                  // 其他情況下，需要再搜尋下一個位址的參數，才能計算出這個參數所占據的空間大小
                  else
                  {
                     IDdfParameterValue nextParamAddr = ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == paramNoList[paramNo + 1]);
                     if (nextParamAddr != null)
                     {
                        if (!string.IsNullOrWhiteSpace(nextParamAddr.Address) && !string.IsNullOrWhiteSpace(paramAddr.Address))
                        {
                           // The gap between consecutive hex addresses sets how many words this
                           // member occupies. For example, 0x0100 followed by 0x0104 gives 4
                           // words. A member whose next lookup fails, or with a blank address,
                           // adds nothing.
                           ushort[] data = new ushort[nextParamAddr.Address.ConvertHexStringToInt32() - paramAddr.Address.ConvertHexStringToInt32()];
                           var needWordSwap = IsParameterValueNeedWordSwapOnCommunication(paramAddr);
                           ushort[] buf = paramAddr.GetCommunicationValue(needWordSwap).ConvertHexStringToWords();
                           // When the value holds more words than the gap, u8 values keep their
                           // leading words and other types keep their trailing words. A 6-word
                           // buffer in a 4-word gap yields buf[0..3] for u8 and buf[2..5]
                           // otherwise.
                           if (buf.Length > data.Length)
                           {
                              if (paramAddr.Type == "u8")
                              {
                                 Array.Copy(buf, 0, data, 0, data.Length);
                              }
                              else
                              {
                                 Array.Copy(buf, buf.Length - data.Length, data, 0, data.Length);
                              }
                           }
                           else if (buf.Length == data.Length)
                           {
                              data = buf;
                           }
                           else
                           {
                              // A value shorter than the gap is copied to the front and the
                              // remaining words stay zero.
                              Array.Clear(data, 0, data.Length);
                              Array.Copy(buf, 0, data, 0, buf.Length);
                           }
                           parameterInfo.DataList.AddRange(data);
                        }
                     }
                  }
               }
            }

            // The group is reported only when both end addresses are present, since the word count
            // needs both.
            if (!string.IsNullOrWhiteSpace(addressEndParameterValue.Address) && !string.IsNullOrWhiteSpace(addressBeginParameterValue.Address))
            {
               // The word count spans from the first address to the end of the last member. A
               // start of 0x100 and a last member at 0x10A with size 1 give 0x10A + 1 - 0x100 =
               // 11. The result is cast to ushort.
               parameterInfo.WordCount = (ushort)(addressEndParameterValue.Address.ConvertHexStringToUInt32() + addressEndParameterValue.Size - addressBeginParameterValue.Address.ConvertHexStringToUInt32());
               parameterInfo.Id = (int)paramRW.Id;
               parameterInfoList.Add(parameterInfo);
            }
         }

         return parameterInfoList;
      }

      /// <summary>
      /// 取得錯誤燈號顯示的區域
      /// </summary>
      /// <returns></returns>
      public override RectangleF GetErrorLight()
      {
         // An empty rectangle (zero position and size) means there is no error-light area for this
         // device.
         return new RectangleF();
      }

      /// <summary>
      /// 取得運轉/停止燈號顯示的區域
      /// </summary>
      /// <returns></returns>
      public override RectangleF GetRunStopLight()
      {
         return new RectangleF();
      }

      /// <summary>
      /// 依照指定的記憶體位置開始寫參數資料
      /// </summary>
      /// <param name="address"></param>
      /// <param name="data"></param>
      /// <param name="confirmLoadParam">
      /// 參數為字串類型的參數字樣，那要先轉為ASCII再轉HEX字串，如是16進制要編輯的話是否同意，輸入狀況不對時請返回否
      /// Returns:
      ///     是否同意寫入
      /// </param>
      /// <returns>
      /// 是否設定成功
      /// </returns>
      public bool SetCpuParameterByAddress(string address, string data, Func<IDdfParameterValue, bool> confirmLoadParam)
      {
         // The given address only identifies which group to write. Parsing of data always starts
         // at its first character.
         var parameters = _parameterDataCreator.GetDdfParameterValuesList().Cast<DdfParameterValue>();
         // Addresses are compared as numbers, so "04140660" and "4140660" select the same
         // parameter.
         var ddfParameter = parameters.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.Address) && x.Address.ConvertHexStringToInt32() == address.ConvertHexStringToInt32());
         if (ddfParameter == null)
         {
            return false;
         }
         // The owning group is the first one whose number list contains the matched parameter.
         // Returns false if no group owns it.
         var paramRW = DdfInfo.UserDefine.ParamRWList.FirstOrDefault(x => x.ParamNo.SplitParamNoToList().Contains(ddfParameter.Param_N));
         if (paramRW == null)
         {
            return false;
         }

         // Every "0x" is removed, not just a leading one, so data may be written as several
         // prefixed chunks.
         data = data.Replace("0x", string.Empty);
         var paramNoList = paramRW.ParamNo.SplitParamNoToList();
         // This is a character index into data, not a word or byte offset.
         var parameterBeginIndex = 0u;
         for (var i = 0; i < paramNoList.Count; i++)
         {
            // 拆下來的Param_N 應該要從之前的paramNoList 順序找起
            DdfParameterValue parameter = parameters.FirstOrDefault(x => x.Param_N == paramNoList[i]);
            if (parameter != null)
            {
               if (i == 0)
               {
                  // Size is in words, so bufferSize is bytes and bufferSize * 2 is hex characters.
                  // Size 3 needs 12 characters.
                  uint bufferSize = parameter.Size * 2;
                  if (data.Length < bufferSize * 2)
                  {
                     return false;
                  }
                  var parameterValue = data.Substring(0, (int)bufferSize * 2);

                  var parameterInfo = DdfInfo.Parameter.ParameterList.FirstOrDefault(x => x.Id == paramNoList[i]);

                  // With no callback, or no description entry, the value is loaded without asking.
                  // parameterBeginIndex advances for every parameter, loaded or declined.
                  if (parameterInfo == null || confirmLoadParam == null || confirmLoadParam(parameter) == true)
                  {
                     // Only u8 parameters are decoded as text. Everything else is stored as the
                     // raw hex slice.
                     if (parameterInfo != null && parameterInfo.Type == "u8")
                     {
                        // Field "30" marks UTF-16 text, which is re-encoded with Encoding.Unicode.
                        // Other u8 text goes through the platform's default ANSI code page.
                        if (parameterInfo.Field == "30")
                        {
                           parameterValue = parameterValue.ConvertHexStringToUnicodeString();
                           var unicodeValue = Encoding.Unicode.GetBytes(parameterValue).ByteArrayToHexString();
                           SetParameterValue(parameter, unicodeValue);
                        }
                        else
                        {
                           parameterValue = parameterValue.ConvertHexStringToAnsiString();
                           var asciiValue = Encoding.Default.GetBytes(parameterValue).ByteArrayToHexString();
                           SetParameterValue(parameter, asciiValue);
                        }
                     }
                     else
                     {
                        // The first member is stored with SetValue directly. Later non-u8 members
                        // go through SetParameterValue.
                        parameter.SetValue(parameterValue);
                     }
                  }

                  parameterBeginIndex += (bufferSize * 2);
               }
               else
               {
                  // 該UserDefine 的Param_N 依序和隱藏DDF的 Param_N 比較起來，當順序是Param_N 較前面的屬於較靠近addressBegin 的地方
                  DdfParameterValue curParameter = parameters.FirstOrDefault(x => x.Param_N == paramNoList[i - 1]);
                  // offset 需要是(當前parameter的Address - 前一個參數的Address)·2·2
                  var offset = ParameterOperator.GetAddressOffset(parameter, curParameter);
                  // Before slicing, the index moves past the address gap reported by
                  // GetAddressOffset, at four hex characters per unit of offset, on top of the
                  // advance made after the previous member.
                  parameterBeginIndex += offset * 2 * 2;

                  uint bufferSize = parameter.Size * 2;
                  // Members before this one have already been updated when this returns false, so
                  // a short data string can leave the group partly written.
                  if (parameterBeginIndex + bufferSize * 2 > data.Length)
                  {
                     return false;
                  }

                  string parameterValue = data.Substring((int)parameterBeginIndex, (int)bufferSize * 2);

                  var parameterInfo = DdfInfo.Parameter.ParameterList.FirstOrDefault(x => x.Id == paramNoList[i]);

                  if (parameterInfo == null || confirmLoadParam == null || confirmLoadParam(parameter) == true)
                  {
                     if (parameterInfo != null && parameterInfo.Type == "u8")
                     {
                        if (parameterInfo.Field == "30")
                        {
                           parameterValue = parameterValue.ConvertHexStringToUnicodeString();
                           var unicodeValue = Encoding.Unicode.GetBytes(parameterValue).ByteArrayToHexString();
                           SetParameterValue(parameter, unicodeValue);
                        }
                        else
                        {
                           parameterValue = parameterValue.ConvertHexStringToAnsiString();
                           var asciiValue = Encoding.Default.GetBytes(parameterValue).ByteArrayToHexString();
                           SetParameterValue(parameter, asciiValue);
                        }
                     }
                     else
                     {
                        // Later non-u8 members are stored as communication values, which honours
                        // the word-swap setting.
                        SetParameterValue(parameter, parameterValue);
                     }
                  }

                  parameterBeginIndex += (bufferSize * 2);
               }
            }
         }
         // True only means the data was long enough for every found member. Members whose number
         // has no DDF entry are skipped silently, and declined members are left unchanged.
         return true;

         // Callers ignore the bool returned by SetCommunicationValue.
         bool SetParameterValue(IDdfParameterValue parameter, string value)
         {
            var needWordSwap = IsParameterValueNeedWordSwapOnCommunication(parameter);
            return (parameter as DdfParameterValue).SetCommunicationValue(value, needWordSwap);
         }
      }

      /// <summary>
      /// 是否要進行Word 交換來做Communication 取值
      /// </summary>
      /// <param name="val"></param>
      /// <returns></returns>
      public override bool IsParameterValueNeedWordSwapOnCommunication(IDdfParameterValue val)
      {
         // Returning false keeps words in stored order on both the read path and the write path of
         // this class.
         return false;
      }

      /// <summary>
      /// 支援搜尋功能
      /// </summary>
      public override bool SupportScan
      {
         // Reports that scanning is not supported for this device.
         get { return false; }
      }

      /// <summary>
      /// 設備類別
      /// </summary>
      /// <returns></returns>
      public override string GetModuleTypeName()
      {
         // The module type name is the localized text held in UserInterface.BluetoothGateway.
         return UserInterface.BluetoothGateway;
      }
   }
}
