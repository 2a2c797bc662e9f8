/*
 * Models an RTU I/O table in memory as header fields, fixed-length byte arrays and a nested tree.
 * The tree runs from IO_Table_Data to Rack_Info to Slot_Conf_Data. Each constructor allocates its
 * arrays and lists, so a fresh object never holds null collections. No code here reads or writes
 * the bytes themselves.
 */
using System;
using System.Collections.Generic;
using EIPBuilder.HardwareConfig.Data;

namespace EIPBuilder.UpDown.Communication
{
    public class RTUIoTableStruct
    {
        public ushort TblChksm { get; set; }

        public byte TableStatus { get; set; }
        /// <summary>
        /// Master-slave用予約領域 もともとはPPC over ethernet用の識別符号
        /// </summary>
        public byte RtuTblIndex { get; set; }

        public uint IpAddress { get; set; }
        public uint VenderCode { get; set; }
        public byte[] ProductCode { get; set; }
        public ushort RtuConnMode { get; set; }
        /// <summary>
        /// Ⅰ/O設定テーブルの登録インデックス
        /// </summary>
        public ushort IoConfTblIndex { get; set; }
        /// <summary>
        /// Ⅰ/O設定テーブル数
        /// </summary>
        public ushort IoConfigDataAmt { get; set; }
        /// <summary>
        /// 通信カードのパラメータ領域 オフセット0x00B2 (表記はデータシート掲載順)
        /// 10バイト
        /// </summary>
        public byte[] RTUConfigData { get; set; }
        /// <summary>
        /// ベリファイコード
        /// </summary>
        public uint VerifyCode { get; set; }
        /// <summary>
        /// Ⅰ/O設定テーブルサイズ
        /// RTU config data末尾から(本ヘッダを除く)
        /// </summary>
        public ushort Tbl_wLen { get; set; }
        public byte[] ITH { get; set; }
        public IO_Table_Data IOTableData { get; set; }

        /// <summary>
        /// RTUマスタ I/Oテーブルで使用するリザーブ
        /// </summary>
        public byte[] Reserve { get; set; }

        /// <summary>
        /// Sizes every byte array and creates an empty I/O tree; the setters accept arrays of any
        /// length, so code that assigns one must keep the same size.
        /// </summary>
        public RTUIoTableStruct()
        {
            ProductCode = new byte[8];
            RTUConfigData = new byte[10];
            ITH = new byte[8];
            IOTableData = new IO_Table_Data();
            // 438 + 16 gives 454 zero-filled bytes.
            Reserve = new byte[438 + 16]; /* D30A_If_Conv_Programの0x1B2以降 */
        }
    }

    public class IO_Table_Data
    {
        /// <summary>
        /// EDSで設定できるラック数は1個
        /// </summary>
        public List<Rack_Info> Racks { get; set; }

        /// <summary>
        /// Starts with an empty list, not null, so callers must add the single rack themselves.
        /// </summary>
        public IO_Table_Data()
        {
            Racks = new List<Rack_Info>();
        }
    }

    public class Rack_Info
    {
        public byte[] RH { get; set; }
        public List<Slot_Conf_Data> Slots { get; set; }

        /// <summary>
        /// The rack header is 6 zero-filled bytes, and the slot list starts empty.
        /// </summary>
        public Rack_Info()
        {
            RH = new byte[6]; /* ラックヘッダ */
            Slots = new List<Slot_Conf_Data>();
        }
    }

    /// <summary>
    /// One slot entry: module ID and version, then input and output device type, device number and
    /// word count; the field widths come from the property types.
    /// </summary>
    public class Slot_Conf_Data
    {
        public byte BID { get; set; }
        public byte SID { get; set; }
        public ushort ModuleID { get; set; }
        public ushort Version { get; set; }
        public ushort InDevType { get; set; }
        public uint InDevNo { get; set; }
        public ushort InWordCount { get; set; }
        public ushort OutDevType { get; set; }
        public uint OutDevNo { get; set; }
        public ushort OutWordCount { get; set; }
    }
}
