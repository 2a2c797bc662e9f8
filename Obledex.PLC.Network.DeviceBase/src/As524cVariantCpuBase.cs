/*
 * Models a CPU configuration with IEC representation, fixed device ranges, a 32-module limit, and
 * CANopen and EIP builders. Its product catalog is read by device name at construction and
 * filtered by install position. CPU parameters travel as area-coded hex: SetCpuParameterByAreaCode
 * cuts one area's hex string into the DDF parameters listed for that area, and
 * GetCpuParameterInfoListGeneric packs every area's parameter values into word lists.
 * GetCpuParameterInfoList and GetAsCpuParameterInfoList only choose the packet type. Both
 * directions ask IsParameterValueNeedWordSwapOnCommunication for each parameter, and in this class
 * it answers false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using Obledex.PLC.Common.Communication.Protocol.AH;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using static Obledex.PLC.Common.Utility.ExternalExecute;
using Obledex.PLC.Define.Appearance;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Protocol.HWCONFIG;
using Obledex.PLC.DescriptionFile.DdfParameter;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.Language;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.DeviceBase
{
    public class As524cVariantCpuBase : HardwareConfigurationImp, IDeviceRangeRule, IExternalBuilderSupport, IAhCpuParameter, IProductCatalog, IParameterBehavior
    {
        /// <summary>
        /// Shared by all instances; SupportBuilder hands out a clone so the shared array cannot be
        /// altered through it.
        /// </summary>
        private static readonly Builder[] SupportedBuilders = new[] { new Builder(Soft.CANopenMaster, "CANopen Builder"), new Builder(Soft.EIPScanner, "EIP Builder") };

        public As524cVariantCpuBase(As524cVariantCpuBase source)
            : base(source)
        {
            // The copy shares the source's catalog collection instead of reading it again.
            Catalogs = source.Catalogs;
        }

        public As524cVariantCpuBase(long deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
            Catalogs = DiaReader.GetDeviceViewProductList(ProtocolType.COMM, Name);
        }

        /// <summary>
        /// Fixed answers in this class: IEC representation is on, RTU mode is off and forcing coils
        /// is not supported.
        /// </summary>
        public override bool UseIecRepresentation { get { return true; } }
        #region Device Range Amount
        /// <summary>
        /// The first D range ends at 10500, exactly where the write range starts, and the write
        /// range runs on to 20000.
        /// </summary>
        public uint START_DEVICERANGE_CPU_TYPE_D { get; } = 10000;
        public uint END_DEVICERANGE_CPU_TYPE_D { get; } = 10500;
        public uint START_DEVICERANGE_CPU_TYPE_D_WRITE { get; } = 10500;
        public uint END_DEVICERANGE_CPU_TYPE_D_WRITE { get; } = 20000;

        /// <summary>
        /// The START values for X and Y have no initializer and so are 0; both ranges end at 64,
        /// the same as TYPE_XADDY_DEVICERANGE_COUNT.
        /// </summary>
        public uint START_DEVICERANGE_TYPE_X{ get; }
        public uint END_DEVICERANGE_TYPE_X { get; } = 64;
        public uint START_DEVICERANGE_TYPE_Y { get; }
        public uint END_DEVICERANGE_TYPE_Y { get; } = 64;
        public uint START_DEVICERANGE_RTU_TYPE_D => 0;
        public uint END_DEVICERANGE_RTU_TYPE_D => 0;
        public uint TYPE_XADDY_DEVICERANGE_COUNT => 64;
        public uint DEVICERANGE_D_SIZE => 0;
        #endregion

        public override bool IsRtuMode => false;

        public Builder[] SupportBuilder { get { return (Builder[])SupportedBuilders.Clone(); } }

        public Builder[] CurrentSupportBuilder => SupportBuilder;

        public override bool SupportForceCoil => false;

        public IEnumerable<Obledex.PLC.Common.Interface.DescriptionFile.IProductInfo> Catalogs { get; private set; }

        public virtual IEnumerable<Obledex.PLC.Common.Interface.DescriptionFile.IProductInfo> GetProductListByInstallRestriction(ModulePosition position)
        {
            switch (position)
            {
                case ModulePosition.Master:
                    // Master positions list only Master_CDNU products, and slave positions list
                    // EXP and Slave_MBUS. Any other position throws ArgumentOutOfRangeException.
                    return Catalogs.Where(x => x.ProductType == DetailModuleType.Master_CDNU);

                case ModulePosition.Slave:
                    return Catalogs.Where(x => x.ProductType == DetailModuleType.EXP ||
                                               x.ProductType == DetailModuleType.Slave_MBUS);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public override HardwareConfiguration Clone()
        {
            return new As524cVariantCpuBase(this);
        }

        public override int GetMaxSupportModuleCount()
        {
            return 32;
        }

        public override void Reload()
        {
            base.Reload();
            // After the base reload, the property-changed subscriptions are set up again.
            SubscribePropertyChangedEvent();
        }

        public void ReloadCatalogs()
        {
            // Replaces this object's catalog; copies made earlier keep the collection they shared
            // before.
            Catalogs = DiaReader.GetDeviceViewProductList(ProtocolType.COMM, Name);
        }

        public bool SetCpuParameterByAreaCode(string areaCode, string data)
        {
            // Matches the area code as an exact string; an unknown code returns false before any
            // parameter changes.
            var register = DdfInfo.UserDefine.ParamRWList.FirstOrDefault(x => x.AreaCode == areaCode);
            if (register == null) return false;
            // Every "0x" in data is removed, not only a leading prefix.
            data = data.Replace("0x", string.Empty);

            // The parameters are filled back to back from data in the order ParamNo lists them.
            var indexList = register.ParamNo.SplitParamNoToList();
            uint Index = 0;

            foreach (var paramno in indexList)
            {
                var ddfParameterValue = DdfParameterValueList.FirstOrDefault(x => x.Param_N == paramno);
                if (ddfParameterValue == null)
                {
                    Log.Write(Level.Warning, $"Cannot set CPU parameter (Param-{paramno} not found)");
                    // Parameters written in earlier passes of the loop keep their new values when
                    // this return is taken.
                    return false;
                }

                // Each parameter consumes Size times 4 hex characters. For Size 2, size is 4 and 8
                // characters are taken starting at Index.
                uint size = ddfParameterValue.Size * 2;
                // Data that is too short returns false, and parameters already written stay
                // changed.
                if (Index + size * 2 > data.Length) return false;
                string newValue = data.Substring((int)Index, (int)(size) * 2);
                if (ddfParameterValue.FieldType == FieldType.VisbleString)
                {
                    // Unicode string parameters are decoded from hex to text, then re-encoded as
                    // UTF-16 bytes and turned back into hex before storing.
                    newValue = newValue.ConvertHexStringToUnicodeString();
                    var bytes = Encoding.Unicode.GetBytes(newValue);
                    var str = bytes.ByteArrayToHexString();
                    Func<IDdfParameterValue, string, bool> setValue = (parameter, value) =>
                    {
                        bool useWordSwap = IsParameterValueNeedWordSwapOnCommunication(parameter);
                        return (parameter as DdfParameterValue).SetCommunicationValue(value, useWordSwap);
                    };
                    setValue(ddfParameterValue, str);
                }
                else if (ddfParameterValue.FieldType == FieldType.ANSIString)
                {
                    newValue = newValue.ConvertHexStringToAnsiString();
                    // ANSI string parameters take the same round trip, using Encoding.Default for
                    // the bytes.
                    var bytes = Encoding.Default.GetBytes(newValue);
                    var str = bytes.ByteArrayToHexString();
                    Func<IDdfParameterValue, string, bool> setValue = (parameter, value) =>
                    {
                        bool useWordSwap = IsParameterValueNeedWordSwapOnCommunication(parameter);
                        return (parameter as DdfParameterValue).SetCommunicationValue(value, useWordSwap);
                    };
                    setValue(ddfParameterValue, str);
                }
                else
                {
                    Func<IDdfParameterValue, string, bool> setValue = (parameter, value) =>
                    {
                        bool useWordSwap = IsParameterValueNeedWordSwapOnCommunication(parameter);
                        return (parameter as DdfParameterValue).SetCommunicationValue(value, useWordSwap);
                    };
                    setValue(ddfParameterValue, newValue);
                }
                // Index advances by exactly the count taken, so the next parameter starts where
                // this one ended.
                Index += size * 2;
            }
            return true;
        }

        public List<ParameterInfo> GetCpuParameterInfoList()
        {
            return GetCpuParameterInfoListGeneric((id, areaCode, wordCount, dataList) =>
            {
                return new ParameterInfo()
                {
                    Id = id,
                    AreaCode = areaCode,
                    WordCount = wordCount,
                    DataList = dataList
                };
            });
        }

        public ParameterInfo GetCpuParameterInfo(string areaCode)
        {
            return null;
        }

        public List<Common.Communication.Protocol.AS.ParameterInfo> GetAsCpuParameterInfoList()
        {
            return GetCpuParameterInfoListGeneric((id, areaCode, wordCount, dataList) =>
            {
                return new Common.Communication.Protocol.AS.ParameterInfo()
                {
                    Id = id,
                    AreaCode = areaCode,
                    WordCount = wordCount,
                    DataList = dataList
                };
            });
        }

        /// <summary>
        /// pack receives the area Id as an int, the area code parsed from hex into a ushort, the
        /// word count and the packed words. Its result is appended once for each ParamRWList entry,
        /// in list order.
        /// </summary>
        public List<T> GetCpuParameterInfoListGeneric<T>(Func<int, ushort, ushort, List<ushort>, T> pack)
        {
            List<T> parameterInfoList = new List<T>();
            foreach (var cpuParam in DdfInfo.UserDefine.ParamRWList)
            {
                List<uint> paramNoList = cpuParam.ParamNo.SplitParamNoToList();
                var parameterValueList = ParameterBehavior.DdfParameterValueList;
                var ddfParameterValueList = parameterValueList.Where(x => paramNoList.Any(y => y == x.Param_N));
                ushort areaCode = cpuParam.AreaCode.ConvertHexStringToUInt16();
                // The word count covers every listed parameter that exists, whichever of them the
                // loop below actually packs.
                ushort wordCount = (ushort)ddfParameterValueList.GetWordSizeOfTotalParameters();

                List<ushort> dataList = new List<ushort>();
                for (int i = 0; i < paramNoList.Count; i++)
                {
                    // A listed number with no matching value, or a value of another type, adds no
                    // words.
                    if (parameterValueList.FirstOrDefault(x => x.Param_N == paramNoList[i]) is DdfParameterValue ddfParameterValue)
                    {
                        // The last parameter of an area is always packed. An earlier one is packed
                        // only when it has an address, and so has the next parameter if it exists.
                        if (i == paramNoList.Count - 1)
                        {
                            var useWordSwap = IsParameterValueNeedWordSwapOnCommunication(ddfParameterValue);
                            var ddfParameterValues = ddfParameterValue.GetCommunicationValue(useWordSwap).ConvertHexStringToWords();
                            dataList.AddRange(ddfParameterValues);
                        }
                        else
                        {
                            var nextDdfParameterValue = parameterValueList.FirstOrDefault(x => x.Param_N == paramNoList[i + 1]);
                            // For an area listing A then B, where A has an address and B has none,
                            // A adds no words here and B is packed later as the last parameter.
                            if ((nextDdfParameterValue == null || !string.IsNullOrWhiteSpace(nextDdfParameterValue.Address)) && !string.IsNullOrWhiteSpace(ddfParameterValue.Address))
                            {
                                var useWordSwap = IsParameterValueNeedWordSwapOnCommunication(ddfParameterValue);
                                var ddfParameterValues = ddfParameterValue.GetCommunicationValue(useWordSwap).ConvertHexStringToWords();
                                dataList.AddRange(ddfParameterValues);
                            }
                        }
                    }
                }

                parameterInfoList.Add(pack((int)cpuParam.Id, areaCode, wordCount, dataList));
            }
            return parameterInfoList;
        }

        /// <summary>
        /// No parameter of this class is selected for property-change subscription.
        /// </summary>
        protected override bool IsRequiredToSubscribePropertyChangedEvent(IDdfParameterValue ddfParameterValue)
        {
            return false;
        }

        protected override void DdfParameterValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is DdfParameterValue ddfParameterValue) || e.PropertyName != nameof(ddfParameterValue.Value))
                return;
        }

        #region WordSwap
        /// <summary>
        /// Covers every parameter here, for writing in SetCpuParameterByAreaCode and for packing in
        /// GetCpuParameterInfoListGeneric.
        /// </summary>
        public override bool IsParameterValueNeedWordSwapOnCommunication(IDdfParameterValue val)
        {
            return  false;
        }
        #endregion
        #region Extension-IO
        public override RectangleF GetExtensionIOImagePostition()
        {
            float BuiltInExpansionSignalWidth = 18f;//內建的延伸訊號高度，可以自己量圖片像素。
            float orignImageHeigth = Image.Height;  //原始圖片的高度。
            float gap = AppearanceDefine.MODULE_HEIGHT - AppearanceDefine.PADDING_SIZE - AppearanceDefine.PADDING_SIZE;   //因為圖片原本有內縮，所以我們count gap來去承接整個高度
            float BuiltInExpansionSignalX = 25f;
            // X is 25 times gap over the image height, and the width is 18 times the same ratio.
            // An image 200 high with a gap of 100 gives X 12.5 and width 9.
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
            // Only a position is set; the error light sits 7 units below the run/stop light, at
            // the same X.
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
