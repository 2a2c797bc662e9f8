namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// ConnectionParameters split into its bits. A name such as Bit04 covers the field that starts
    /// at that bit; the positions it skips belong to that field.
    /// </summary>
    public interface IEdsConnectionParameters
    {
        /// <summary>
        /// O->T不支援Fix Size
        /// </summary>
        int Bit00_O2tFixedSizeSupported { get; }

        /// <summary>
        /// O->T 支援Variable Size
        /// </summary>
        int Bit01_O2tVariableSizeSupported { get; }

        /// <summary>
        /// T->0不支援Fix Size
        /// </summary>
        int Bit02_T2oFixedSizeSupported { get; }

        /// <summary>
        /// T->0支援Variable Size
        /// </summary>
        int Bit03_T2oVariableSizeSupported { get; }

        /// <summary>
        /// O->T每個slot使用一個單字
        /// </summary>
        int Bit04_O2tNumberOfBytesPerSlot { get; }

        /// <summary>
        /// T->O每個slot使用一個單字
        /// </summary>
        int Bit06_T2oNumberOfBytesPerSlot { get; }

        /// <summary>
        /// 0:Modeless && Run/ldle Header
        /// 1:32-bit Header
        /// </summary>
        int Bit08_O2tRealTimeTransferFormat { get; }

        /// <summary>
        /// 0
        /// </summary>
        int Bit11_Reserved { get; }

        /// <summary>
        /// 0:Modeless && Run/ldle Header
        /// 1:32-bit Header
        /// </summary>
        int Bit12_T2oRealTimeTransferFormat { get; }

        /// <summary>
        /// 0
        /// </summary>
        int Bit15_Reserved { get; }

        /// <summary>
        /// 0:不是Null
        /// 1:是Null 作為一致性參數管理
        /// </summary>
        int Bit16_O2tConnectionTypeNull { get; }

        /// <summary>
        /// 0:不是Multicasr
        /// 1:是Multicasr
        /// </summary>
        int Bit17_O2tConnectionTypeMulticast { get; }

        /// <summary>
        /// 0:不是Point2point
        /// 1:是Point2point
        /// </summary>
        int Bit18_O2tConnectionTypePoint2point { get; }

        /// <summary>
        /// 0
        /// </summary>
        int Bit19_O2tConnectionTypeReserved { get; }

        /// <summary>
        /// 0:不是Null
        /// 1:是Null 作為一致性參數管理
        /// </summary>
        int Bit20_T2oConnectionTypeNull { get; }

        /// <summary>
        /// 0:不是Multicasr
        /// 1:是Multicasr
        /// </summary>
        int Bit21_T2oConnectionTypeMulticast { get; }

        /// <summary>
        /// 0:不是Point2point
        /// 1:是Point2point
        /// </summary>
        int Bit22_T2oConnectionTypePoint2point { get; }

        /// <summary>
        /// 0
        /// </summary>
        int Bit23_T2oConnectionTypeReserved { get; }

        /// <summary>
        /// O->T 04   0:不是低速優先進程   1:允許低速優先進程
        /// </summary>
        int Bit24_O2tPriorityLow { get; }

        /// <summary>
        /// O->T 05   0:不是高速優先進程   1:允許高速優先進程
        /// </summary>
        int Bit25_O2tPriorityHigh { get; }

        /// <summary>
        /// O->T 06   0:不是排程優先進程   1:允許排程優先進程
        /// </summary>
        int Bit26_O2tPriorityScheduled { get; }

        /// <summary>
        /// O->T 07   0
        /// </summary>
        int Bit27_O2tPriorityReserved { get; }

        /// <summary>
        /// T->O 04   0:不是低速優先進程   1:允許低速優先進程
        /// </summary>
        int Bit28_T2oPriorityLow { get; }

        /// <summary>
        /// T->O 05   0:不是高速優先進程   1:允許高速優先進程
        /// </summary>
        int Bit29_T2oPriorityHigh { get; }

        /// <summary>
        /// T->O 06   0:不是排程優先進程   1:允許排程優先進程
        /// </summary>
        int Bit30_T2oPriorityScheduled { get; }

        /// <summary>
        /// T->O 07   0
        /// </summary>
        int Bit31_T2oPriorityReserved { get; }
    }
}
