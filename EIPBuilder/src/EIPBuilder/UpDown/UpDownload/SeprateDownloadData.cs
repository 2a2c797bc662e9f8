/*
 * Turns connection records into download packets. SeprateDataFormIni builds the length definition
 * and has DataExFileProcess.Unpack fill the records. CreateDownloadPacket then splits each
 * record's cfg_data into AS300_MAX_TOTAL_LENGTH fragments and packs one copy of the record per
 * fragment. deLenthDefine is set in SeprateDataFormIni, so that method must run before
 * CreateDownloadPacket.
 */
using System.Collections.Generic;
using EIPBuilder.NetworkNode;
using EIPBuilder.EIP;
using EIPBuilder.Utility;

namespace EIPBuilder.UpDown.UpDownload
{
    class SeprateDownloadData
    {
        private ModuleInfo moduleInfo;
        private DataExLenthDefine deLenthDefine;
        private string version;
        public SeprateDownloadData(ModuleInfo moduleInfo, string version)
        {
            this.moduleInfo = moduleInfo;
            this.version = version;
        }
        public bool SeprateDataFormIni(ref List<byte[]> packetList)
        {
            deLenthDefine = new DataExLenthDefine(moduleInfo);
            byte[] dataArray = new byte[deLenthDefine.TOTAL_LENGTH * 150];
            // TOTAL_LENGTH divided by itself is 1, so a single record is unpacked.
            int _tableMaxlen = deLenthDefine.TOTAL_LENGTH / deLenthDefine.TOTAL_LENGTH;
            DataExFwPacket[] dataItem = new DataExFwPacket[_tableMaxlen];

            DataExFileProcess fp = DataExFileProcess.GetInstance(moduleInfo);
            fp.Unpack(dataArray, deLenthDefine.TOTAL_LENGTH, _tableMaxlen, ref dataItem, moduleInfo, version);
            packetList = CreateDownloadPacket(dataItem);
            // Returns true in every case that does not throw; the result is in packetList.
            return true;


        }

        private List<byte[]> CreateDownloadPacket(DataExFwPacket[] uploadItem)
        {
            List<byte[]> packetList = new List<byte[]>();
            foreach (var item in uploadItem)
            {
                var moreData = item.cfg_data;
                var fragmentPacket = DataHandling.FragmentPacket(moreData, deLenthDefine.AS300_MAX_TOTAL_LENGTH);
                foreach (var item1 in fragmentPacket)
                {
                    DataExFwPacket updown = new DataExFwPacket();
                    updown = item;
                    updown.cfg_data = item1;
                    // The length is stored as half the maximum byte length, byte-swapped, and is
                    // the same for every fragment, including the last one.
                    updown.connTblLen = DataHandling.ReverseBytes((ushort)(deLenthDefine.AS300_MAX_TOTAL_LENGTH / 2));
                    DataExFileProcess dataFile = DataExFileProcess.GetInstance(moduleInfo);

                    packetList.Add(dataFile.Pack(updown, moduleInfo));

                }

            }
            return packetList;
        }



    }

}
