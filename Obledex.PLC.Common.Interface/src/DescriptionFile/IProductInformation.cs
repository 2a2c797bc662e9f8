using Obledex.PLC.Define.Enum;
using Obledex.PLC.ProjectFile.V0003;
using System.Collections.Generic;
using DeviceType = Obledex.PLC.ProjectFile.V0003.DeviceType;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// Full product information from a description file. Most fields are raw strings whose null
    /// default is given in each field's comment, so callers must apply that default when a field is
    /// null. Only the exchange lengths and AutoScan addresses are parsed to long, and DeviceType
    /// here is the project file type set by the alias above.
    /// </summary>
    public interface IProductInformation
    {
        /// <summary>
        ///     供應商代碼 (0~FFFF)(Null:　DFB 檔案編號的第1~4 碼)
        /// </summary>
        string VendorCode { get; }

        /// <summary>
        ///     產品分類 (0 ~ FF)(Null:預設"40")        
        /// </summary>
        string ProdClass { get; }

        /// <summary>
        ///     產品系列
        /// </summary>
        DeviceType ProdSeries { get; }

        /// <summary>
        ///     產品類型(8bit) (0 ~ F 或 0000 ~ FFFF)(Null:　DFB 檔案編號的第5 碼)
        ///     NOTE: 7bit(0~6bit) Model Code
        ///           1bit(7bit) Undefined
        /// </summary>
        string ProdType { get; }

        /// <summary>
        /// Product code used only for IODD files.
        /// </summary>
        string ProdCode { get; } //IODD only

        /// <summary>
        ///     產品組別(0~F)(Null:預設"0")
        /// </summary>
        string ProdGroup { get; }

        /// <summary>
        ///     產品校正單位)(0~F)(Null:預設"0")
        /// </summary>
        string CheckUnit { get; }

        /// <summary>
        ///     產品簡稱長度(8 ~ 12 Bytes)(Null:預設"8")
        /// </summary>
        string ProdaliasLen { get; }

        /// <summary>
        ///     產品型號
        /// </summary>
        DetailModuleType ProdFuncName { get; }

        /// <summary>
        /// All function names of the product; ProdFuncName holds a single one.
        /// </summary>
        IReadOnlyList<DetailModuleType> ProdFuncNameList { get; }

        /// <summary>
        ///     產品說明名稱
        /// </summary>
        string ProdDescrName { get; }

        /// <summary>
        ///     產品簡介名稱
        /// </summary>
        string ProdBriefName { get; }

        /// <summary>
        ///     最大軸數(1 ~ FF)
        /// </summary>
        string ProdAxisNum { get; }

        /// <summary>
        ///     工作點數上限(1 ~ FFFF)
        /// </summary>
        string IOPoint { get; }

        /// <summary>
        ///     可否自行開發程式(0 : 不能開發程式、1: 可開發程式)(Null:預設"0")
        /// </summary>
        string ProdProgAble { get; }

        /// <summary>
        ///     產品參數是否能讀取(0 : 不能、1:可讀寫)(Null:預設"0")
        /// </summary>
        string ProdParamBak { get; }

        /// <summary>
        ///     產品分類名稱
        /// </summary>
        string ProdClassName { get; }

        /// <summary>
        ///     產品規格名稱
        /// </summary>
        string ProdSpecName { get; }

        /// <summary>
        ///     產品長度(15 Bytes)(Null:預設空值)
        /// </summary>
        string ProdLength { get; }

        /// <summary>
        ///     產品寬度(15 Bytes)(Null:預設空值)
        /// </summary>
        string ProdWidth { get; }

        /// <summary>
        ///     產品高度(15 Bytes)(Null:預設空值)
        /// </summary>
        string ProdHeight { get; }

        /// <summary>
        ///     產品重量(g)(1 ~ FFFFFFFF)(Null:預設"0")
        /// </summary>
        string ProdWeight { get; }

        /// <summary>
        ///     產品圖示路徑
        /// </summary>
        string ProdIcon { get; }

        /// <summary>
        ///     產品網路連線圖示路徑(產品連線時長出現此圖檔)
        /// </summary>
        string ProdNetIcon { get; }

        /// <summary>
        /// Path of the icon shown in simulation.
        /// </summary>
        string ProdSimIcon { get; }

        /// <summary>
        ///     供電
        /// </summary>
        string CurrentConsumption { get; }

        /// <summary>
        ///     耗電
        /// </summary>
        string ExtCurrentConsumption { get; }

        /// <summary>
        ///     設備描述資料長度
        /// </summary>
        string MaxParamLength { get; }

        /// <summary>
        ///     呼叫Read時的連線期間資料預設交換內容長度
        /// </summary>
        long DEReadLen { get; }

        /// <summary>
        ///     呼叫Read時的連線期間資料預設交換內容長度
        /// </summary>
        long DEReadLenMax { get; }

        /// <summary>
        ///     呼叫Read時的連線期間資料預設交換內容長度
        /// </summary>
        long DEReadLenMin { get; }

        /// <summary>
        ///     呼叫Write時的連線期間資料預設交換內容長度
        /// </summary>
        long DEWriteLen { get; }

        /// <summary>
        ///     呼叫Write時的連線期間資料預設交換內容長度
        /// </summary>
        long DEWriteLenMax { get; }

        /// <summary>
        ///     呼叫Write時的連線期間資料預設交換內容長度
        /// </summary>
        long DEWriteLenMin { get; }

        /// <summary>
        /// Number of input data descriptions, kept as a string.
        /// </summary>
        string InDataDescQuan { get; }

        /// <summary>
        /// Number of output data descriptions, kept as a string.
        /// </summary>
        string OutDataDescQuan { get; }

        /// <summary>
        ///     AutoScan 時讀取用的起始位址
        /// </summary>
        long ASReadBeginAddr { get; }

        /// <summary>
        ///     AutoScan 時寫入用的起始位址
        /// </summary>
        long ASWriteBeginAddr { get; }

        /// <summary>
        ///     支援PLC安裝類別(Rack/Module)
        /// </summary>
        string LocationType { get; }

        /// <summary>
        ///     允許安裝在主機(1)和/或擴充架(0)
        /// </summary>
        string InstMainRack { get; }

        /// <summary>
        ///     在Main Unit中，允許單獨設定安裝的位置(0、1、2、3...)(RACK)
        /// </summary>
        string SetupPos { get; }

        /// <summary>
        ///     可安裝的Main unit (0:任何機種, 其他數值:對應InRack的數字代號)(Null:預設"0")
        /// </summary>
        string MaxRack { get; }

        /// <summary>
        ///     可佔用的槽位數量(沒有佔用為0)
        /// </summary>
        string RSlotQuan { get; }

        /// <summary>
        ///     可佔用的L槽位數量(沒有佔用為0)
        /// </summary>
        string LSlotQuan { get; }

        /// <summary>
        /// Rack type, kept as a raw string.
        /// </summary>
        string RackType { get; }

        /// <summary>
        ///     Rack 可支援 Module/Card 的 Input 資料格式
        /// </summary>
        DataType SupportInReg { get; }

        /// <summary>
        ///     Rack 可支援 Module/Card 的 Output 資料格式
        /// </summary>
        DataType SupportOutReg { get; }

        /// <summary>
        /// Node type, kept as a raw string.
        /// </summary>
        string NodeType { get; }

        /// <summary>
        ///     可否支援外部模組(0:無外部模組, 1:外部模組)(由Rack去設定是否支援外部模組)
        /// </summary>
        string ExtCard { get; }

        /// <summary>
        ///     使用RTC高速模組
        /// </summary>
        string HighSpeedMod { get; }

        /// <summary>
        ///     可安裝高速模組的數量
        /// </summary>
        string HighSpeedModQuan { get; }

        /// <summary>
        ///     設備場域(不支援為空白值(Null))
        /// </summary>
        string FieldDevice { get; }

        /// <summary>
        ///     產品模式

        /// </summary>
        string Relay { get; }

        /// <summary>
        /// Transistor mode, paired with Relay.
        /// </summary>
        string Transistor { get; }

        /// <summary>
        /// Path values kept as raw strings from the file.
        /// </summary>
        string LatAddrPath { get; }

        string VarAddrPath { get; }

        string TaskTypePath { get; }

        /// <summary>
        /// External module link, kept as a raw string.
        /// </summary>
        string ExtModLink { get; }

        /// <summary>
        /// Data exchange parameter limit, kept as a raw string.
        /// </summary>
        string DataExchangeMaxParamToD { get; }

        /// <summary>
        /// Hardware description entries of the product.
        /// </summary>
        IReadOnlyList<IProductHWDescr> HWDescrList { get; }
    }
}
