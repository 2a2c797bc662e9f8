/*
 * Holds a device's process data as an ordered list of items built from an IODD process data model.
 * It gives each item three addresses: an initial one taken from the IODD bit offset, a sorted one
 * that packs single-bit items into 16-bit words ahead of word-aligned multi-bit items, and a PLC
 * one that adds a caller-supplied base to the sorted address. It also unpacks a raw input buffer
 * into item values and packs boolean item values back into bytes. SetProcessDataList must fill
 * ProcessDataList before the address and value methods are called, because every other method
 * works over that list and its order.
 */
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Protocol.HWCONFIG.IOLink;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TEConcept.IOLink.IODD.Models;

namespace Obledex.PLC.Network.DeviceBase
{
    public sealed class ProcessData
    {
        #region Private Fields

        private readonly string BOOLEAN_TRUE = "True";
        private readonly string BOOLEAN_FALSE = "False";
        /// <summary>
        /// Buffers and sorted addresses are counted in 16-bit words, so each item's size is rounded
        /// up to whole words of two bytes.
        /// </summary>
        private readonly int WORD_TO_BIT_COUNT = 16;
        private readonly int WORD_TO_BYTE_COUNT = 2;
        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// The address blocks start empty and the list stays empty until SetProcessDataList runs.
        /// </summary>
        public ProcessData(DeviceRangeInOut deviceRangeInOut)
        {
            DeviceRangeInOut = deviceRangeInOut;

            AddressByteFromInitial = new PortAddress();
            AddressByteFromSort = new PortAddress();
            AddressWordFromPlc = new PortAddress();
            ProcessDataList = new List<ProcessDataItem>();
        }

        #endregion Public Constructors

        #region Public Properties

        public DeviceRangeInOut DeviceRangeInOut { get; }

        public PortAddress AddressByteFromInitial { get; set; }

        public PortAddress AddressByteFromSort { get; set; }

        public PortAddress AddressWordFromPlc { get; set; }

        /// <summary>
        /// Boolean items come first, then the rest; each group is ordered by IODD bit offset, and
        /// SetValue reads the buffer in this order.
        /// </summary>
        public List<ProcessDataItem> ProcessDataList { get; private set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Sorted addresses must be set before PLC addresses, because SetProcessDataFromPlc adds
        /// its base to each SortAddress and copies the total length from AddressByteFromSort.
        /// </summary>
        public void SetProcessDataAddress(uint startValue)
        {
            SetProcessDataFromIodd();
            SetProcessDataFromSort();
            SetProcessDataFromPlc(startValue);
        }

        public void SetValue(byte[] data)
        {
            //Bit資料型態在前面
            var boolData = ProcessDataList.Where(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN).ToList();
            int boolCount = boolData.Count;
            // Booleans take whole words, so 20 booleans give (20+15)/16 = 2 words, which is 4
            // bytes.
            int wordCount = ((boolCount + WORD_TO_BIT_COUNT - 1) / WORD_TO_BIT_COUNT) * 2;

            using (var ms = new MemoryStream(data))
            using (var reader = new BinaryReader(ms))
            {
                if (boolData.Any())
                {
                    var boolBytes = reader.ReadBytes(wordCount);
                    // Reversing puts the buffer's last byte first, so bit 0 of that byte becomes
                    // the first boolean in BitArray's least-significant-bit-first order, matching
                    // the layout GetDataArrayProcessDataIsBit produces.
                    Array.Reverse(boolBytes);

                    var bitData = new BitArray(boolBytes);

                    for (int i = 0; i < boolCount; i++)
                    {
                        string bitValue = bitData[i] ? BOOLEAN_TRUE : BOOLEAN_FALSE;
                        boolData[i].SetBooleanData(bitValue);
                    }
                }

                var rowData = ProcessDataList.Where(x => x.DataType != IoddDescription.DATA_TYPE_BOOLEAN).ToList();

                for (int i = 0; i < rowData.Count; i += 1)
                {
                    var item = rowData[i];
                    // Each remaining item reads its own word-rounded span in list order, for
                    // example BitLength 8 reads 2 bytes and BitLength 32 reads 4;
                    // BinaryReader.ReadBytes returns a shorter array if the data runs out.
                    int itemWordCount = ((item.BitLength + WORD_TO_BIT_COUNT - 1) / WORD_TO_BIT_COUNT) * WORD_TO_BYTE_COUNT;
                    var itemBytes = reader.ReadBytes(itemWordCount);
                    item.SetRowData(itemBytes);
                }
            }
        }

        public void SetEmptyValue()
        {
            foreach (var dataItem in ProcessDataList)
            {
                dataItem.SetEmptyValue();
            }
        }

        /// <summary>
        /// Any earlier list is discarded. A model with children gives one item per child, and a
        /// model with no children becomes a single item itself.
        /// </summary>
        public void SetProcessDataList(DeviceRangeInOut deviceRangeInOut, ProcessDataModel_t processDataModel)
        {
            ProcessDataList.Clear();

            if(processDataModel.Childs().Any() == true)
            {
                List<ProcessDataItem> tempList = new List<ProcessDataItem>();

                foreach (AbstractModelBase_t item in processDataModel.Childs())
                {
                    tempList.Add(new ProcessDataItem(item, deviceRangeInOut));
                }

                var boolComponentData = tempList.Where(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN);

                if(boolComponentData.Any())
                {
                    ProcessDataList.AddRange(boolComponentData.OrderBy(x => x.BitOffset));
                }

                var rowComponentData = tempList.Where(x => x.DataType != IoddDescription.DATA_TYPE_BOOLEAN);

                if(rowComponentData.Any())
                {
                    ProcessDataList.AddRange(rowComponentData.OrderBy(x => x.BitOffset));
                }
            }
            else
            {
                // With no children, the whole model is one item and is added without sorting.
                var dataItem = new ProcessDataItem(processDataModel, deviceRangeInOut);
                ProcessDataList.Add(dataItem);
            }
        }

        /// <summary>
        /// Returns null when there are no boolean items, so callers must handle a missing bit
        /// block.
        /// </summary>
        public byte[] GetDataArrayProcessDataIsBit()
        {
            IEnumerable<ProcessDataItem> boolComponentData = ProcessDataList.Where(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN);

            if (boolComponentData.Any() != true)
            {
                return null;
            }

            List<bool> datalist = new List<bool>();

            foreach (ProcessDataItem dataItem in boolComponentData)
            {
                // An item counts as set when its value contains "TRUE" in any letter case.
                datalist.Add(dataItem.Value.ToUpper().Contains("TRUE") ? true : false);
            }

            var bitArray = datalist.ToArray();
            var byteArray = new byte[(bitArray.Length + 7) / 8];
            var bitIndex = 0;
            var byteIndex = 0;

            for (var i = 0; i < bitArray.Length; i++)
            {
                // Bit i goes into byte i/8 at position i%8, least significant bit first, so 10
                // booleans fill all of byte 0 and the two low bits of byte 1.
                if (bitArray[i]) byteArray[byteIndex] |= (byte)(1 << bitIndex);
                bitIndex++;
                if (bitIndex == 8)
                {
                    bitIndex = 0;
                    byteIndex++;
                }
            }

            // An odd byte count is padded with a zero byte so the block fills whole 16-bit words,
            // for example 3 booleans give one byte padded to two.
            if(byteArray.Length % 2 != 0)
            {
                var length = byteArray.Length;
                byte[] tempArray = new byte[length + 1];
                byteArray.CopyTo(tempArray, 0);
                tempArray[length] = 0x00;
                byteArray = tempArray;
            }

            // The reversal mirrors the one in SetValue, so the padding byte ends up first, as [0,
            // bits] for the 3-boolean case.
            Array.Reverse(byteArray);

            return byteArray;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Every item shares the block start and keeps its own IODD bit offset.
        /// </summary>
        private void SetProcessDataFromIodd()
        {
            uint startAddress = AddressByteFromInitial.StartValue;

            foreach (var item in ProcessDataList)
            {
                item.InitialAddress.StartValue = startAddress;
                item.InitialAddress.BitOffset = item.BitOffset;
            }
        }

        /// <summary>
        /// Single-bit items fill words 16 at a time, so with a start of 10 and 18 such items, items
        /// 0 to 15 sit at word 10 with offsets 0 to 15, and items 16 and 17 sit at word 11 with
        /// offsets 0 and 1.
        /// </summary>
        private void SetProcessDataFromSort()
        {
            uint startAddress = AddressByteFromSort.StartValue;

            var boolData = ProcessDataList.Where(x => x.BitLength == 1);

            uint boolAddress = startAddress;
            int boolIndex = 0;

            foreach (var item in boolData)
            {
                item.SortAddress.BitOffset = (ushort)(boolIndex % WORD_TO_BIT_COUNT);
                item.SortAddress.StartValue = boolAddress;
                boolIndex++;

                if (boolIndex % WORD_TO_BIT_COUNT == 0)
                {
                    boolAddress++;
                }
            }

            // In that example the bits take 2 words, so the first multi-bit item starts at word
            // 12.
            int totalWordCount = (boolData.Count() + WORD_TO_BIT_COUNT - 1) / WORD_TO_BIT_COUNT;

            startAddress += (ushort)totalWordCount;

            var rowData = ProcessDataList.Where(x => x.BitLength != 1);

            int rowWordCount = 0;

            foreach (var item in rowData)
            {
                item.SortAddress.StartValue = startAddress;
                item.SortAddress.BitOffset = 0;

                // A 32-bit item takes 2 words, so the next item would start at word 14.
                rowWordCount = (item.BitLength + WORD_TO_BIT_COUNT - 1) / WORD_TO_BIT_COUNT;
                totalWordCount += rowWordCount;

                startAddress = (ushort)(item.SortAddress.StartValue + rowWordCount);
            }

            // The length is the total word count of bits and other items together, and
            // SetProcessDataFromPlc reuses it.
            AddressByteFromSort.Length = (ushort)totalWordCount;
        }

        private void SetProcessDataFromPlc(uint startValue)
        {
            var boolDataFromSort = ProcessDataList.Where(x => x.BitLength == 1);

            foreach (var item in boolDataFromSort)
            {
                // The PLC address is the sorted address, which already includes
                // AddressByteFromSort.StartValue, plus the caller's base.
                item.PlcAddress.StartValue = startValue + item.SortAddress.StartValue;
                item.PlcAddress.BitOffset = item.SortAddress.BitOffset;
            }

            var rowDataFromSort = ProcessDataList.Where(x => x.BitLength != 1);

            foreach (var item in rowDataFromSort)
            {
                item.PlcAddress.StartValue = startValue + item.SortAddress.StartValue;
                item.PlcAddress.BitOffset = 0;
            }

            ushort wordStartAddress = 0;

            // A single item and a multi-item list both take the first item's PLC start as the word
            // block start.
            if (ProcessDataList.Count == 1)
            {
                wordStartAddress = (ushort)ProcessDataList.First().PlcAddress.StartValue;
            }
            else
            {
                var firstData = ProcessDataList.FirstOrDefault();

                // An empty list logs an error and returns, leaving AddressWordFromPlc unchanged.
                if (firstData == null)
                {
                    Log.Write(Level.ERROR, "Process data information is wrong.");
                    return ;
                }

                wordStartAddress = (ushort)firstData.PlcAddress.StartValue;

                var lastData = ProcessDataList.LastOrDefault();

                if (lastData == null)
                {
                    Log.Write(Level.ERROR, "Process data information is wrong.");
                    return;
                }
            }

            this.AddressWordFromPlc.StartValue = wordStartAddress;
            this.AddressWordFromPlc.Length = this.AddressByteFromSort.Length;
        }

        #endregion Private Methods
    }
}
