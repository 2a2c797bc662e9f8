using System;
using System.Collections.Generic;

namespace Obledex.PLC.DescriptionFile.Structure.EDS
{
    /// <summary>
    /// 模組
    /// </summary>
    public class Modular
    {
        /// <summary>
        /// Only the Module type gets a Width and a rack list; for any other type both stay null, so
        /// callers must check the type first.
        /// </summary>
        public Modular(ModulerType modulerType)
        {
            this.ModulerType = modulerType;

            if (this.ModulerType == ModulerType.Module)
            {
                this.Width = new Width();
                this.RackList = new List<RackN>();
            }
        }

        /// <summary>
        /// Fixed at construction, so the Width and RackList rule above holds for the object's
        /// lifetime.
        /// </summary>
        public ModulerType ModulerType { get; }

        /// <summary>
        /// 寬度
        /// </summary>
        public Width Width { get; set; }

        /// <summary>
        /// 設備
        /// </summary>
        public List<RackN> RackList { get; set; }

        /// <summary>
        /// 定義機架內插槽數
        /// </summary>
        public ushort DefineSlotsInRack { get; set; }

        /// <summary>
        /// 插槽顯示規則
        /// </summary>
        public ParamNBase SlotDisplayRule { get; set; }
    }

    /// <summary>
    /// 寬度
    /// </summary>
    public class Width
    {
        /// <summary>
        /// 所用插槽
        /// </summary>
        public ushort ConsumedSlot { get; set; }

        /// <summary>
        /// 連接插槽
        /// </summary>
        public ushort? ConnectSlot { get; set; }
    }

    /// <summary>
    /// 機架設備
    /// </summary>
    public class RackN
    {
        /// <summary>
        /// The number must be non-zero; the legal slot list starts empty.
        /// </summary>
        public RackN(uint number)
        {
            if (number == 0)
            {
                throw new ArgumentException("Except that 0 is not allowed.");
            }

            this.Number = number;
            this.LegalSlot = new List<ushort>();
        }

        /// <summary>
        /// 編號
        /// </summary>
        public uint Number { get; }

        /// <summary>
        /// 供應商代碼
        /// </summary>
        public ushort VendorID { get; set; }

        /// <summary>
        /// 產品類型
        /// </summary>
        public ushort ProductType { get; set; }

        /// <summary>
        /// 產品代碼
        /// </summary>
        public ushort ProductCode { get; set; }

        /// <summary>
        /// 產品主要版號
        /// </summary>
        public ushort MajorRevision { get; set; }

        /// <summary>
        /// 產品次要版號
        /// </summary>
        public ushort MinorRevision { get; set; }

        /// <summary>
        /// 合法插槽
        /// </summary>
        public List<ushort> LegalSlot { get; set; }
    }
}
