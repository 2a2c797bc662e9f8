using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{
    /// <inheritdoc />
    internal sealed class EdsConnectionParameters : IEdsConnectionParameters
    {
        /// <inheritdoc />
        public int Bit00_O2tFixedSizeSupported { get; set; }

        /// <inheritdoc />
        public int Bit01_O2tVariableSizeSupported { get; set; }

        /// <inheritdoc />
        public int Bit02_T2oFixedSizeSupported { get; set; }

        /// <inheritdoc />
        public int Bit03_T2oVariableSizeSupported { get; set; }

        /// <inheritdoc />
        public int Bit04_O2tNumberOfBytesPerSlot { get; set; }

        /// <inheritdoc />
        public int Bit06_T2oNumberOfBytesPerSlot { get; set; }

        /// <inheritdoc />
        public int Bit08_O2tRealTimeTransferFormat { get; set; }

        /// <inheritdoc />
        public int Bit11_Reserved { get; set; }

        /// <inheritdoc />
        public int Bit12_T2oRealTimeTransferFormat { get; set; }

        /// <inheritdoc />
        public int Bit15_Reserved { get; set; }

        /// <inheritdoc />
        public int Bit16_O2tConnectionTypeNull { get; set; }

        /// <inheritdoc />
        public int Bit17_O2tConnectionTypeMulticast { get; set; }

        /// <inheritdoc />
        public int Bit18_O2tConnectionTypePoint2point { get; set; }

        /// <inheritdoc />
        public int Bit19_O2tConnectionTypeReserved { get; set; }

        /// <inheritdoc />
        public int Bit20_T2oConnectionTypeNull { get; set; }

        /// <inheritdoc />
        public int Bit21_T2oConnectionTypeMulticast { get; set; }

        /// <inheritdoc />
        public int Bit22_T2oConnectionTypePoint2point { get; set; }

        /// <inheritdoc />
        public int Bit23_T2oConnectionTypeReserved { get; set; }

        /// <inheritdoc />
        public int Bit24_O2tPriorityLow { get; set; }

        /// <inheritdoc />
        public int Bit25_O2tPriorityHigh { get; set; }

        /// <inheritdoc />
        public int Bit26_O2tPriorityScheduled { get; set; }

        /// <inheritdoc />
        public int Bit27_O2tPriorityReserved { get; set; }

        /// <inheritdoc />
        public int Bit28_T2oPriorityLow { get; set; }

        /// <inheritdoc />
        public int Bit29_T2oPriorityHigh { get; set; }

        /// <inheritdoc />
        public int Bit30_T2oPriorityScheduled { get; set; }

        /// <inheritdoc />
        public int Bit31_T2oPriorityReserved { get; set; }
    }
}
