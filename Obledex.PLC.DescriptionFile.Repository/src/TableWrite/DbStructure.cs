/*
 * The whole writable database as one JSON-serialized object: a version string plus one list per
 * table, grouped into DIA, DDF, EDS, ESI and IODD tables. Tables relate only through integer Id
 * fields, which DB's removal methods follow by hand; nothing in this class enforces those links.
 * The constructor fills every list, so a new instance, such as the empty one DB.LoadDb falls back
 * to, can be appended to without null checks.
 */
using Obledex.PLC.Define.Enum;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Obledex.PLC.DescriptionFile.Repository.TableWrite
{
    public sealed class DbStructure
    {
        #region Constructor...

        public DbStructure()
        {
            DIA_W_Devices = new List<DIA_W_Device>();

            DDF_W_Completes = new List<DDF_W_Complete>();
            DDF_W_Devices = new List<DDF_W_Device>();
            DDF_W_Products = new List<DDF_W_Product>();
            DDF_W_Versions = new List<DDF_W_Version>();
            DDF_W_UserDefines = new List<DDF_W_UserDefine>();
            DDF_W_UserDefine_ExternalLink_EDSs = new List<DDF_W_UserDefine_ExternalLink_EDS>();
            DDF_W_UserDefine_MachineCodes = new List<DDF_W_UserDefine_MachineCode>();

            EDS_W_Completes = new List<EDS_W_Complete>();
            EDS_W_Devices = new List<EDS_W_Device>();
            EDS_W_Imports = new List<EDS_W_Import>();

            ESI_W_Devices = new List<ESI_W_Device>();

            IODD_W_Completes = new List<IODD_W_Complete>();
            IODD_W_Devices = new List<IODD_W_Device>();
            IODD_W_Products = new List<IODD_W_Product>();
        }

        #endregion 

        #region Public Property Region...

        /// <summary>
        /// DB.CheckVersionCorrect compares this against ProjectInfo.DATABASE_VERSION; a stored
        /// value that differs makes DB.LoadDb ignore the whole file.
        /// </summary>
        [JsonProperty]
        public string DB_FILE_VERSION { get; set; }

        /// <summary>
        /// Cross-table link rows; DB.ClearDia decides when rows here are dropped.
        /// </summary>
        public List<DIA_W_Device> DIA_W_Devices { get; set; }

        public List<DDF_W_Complete> DDF_W_Completes { get; set; }
        public List<DDF_W_Device> DDF_W_Devices { get; set; }
        public List<DDF_W_Product> DDF_W_Products { get; set; }
        public List<DDF_W_Version> DDF_W_Versions { get; set; }
        public List<DDF_W_UserDefine> DDF_W_UserDefines { get; set; }
        public List<DDF_W_UserDefine_ExternalLink_EDS> DDF_W_UserDefine_ExternalLink_EDSs { get; set; }
        public List<DDF_W_UserDefine_MachineCode> DDF_W_UserDefine_MachineCodes { get; set; }

        public List<EDS_W_Complete> EDS_W_Completes { get; set; }
        public List<EDS_W_Device> EDS_W_Devices { get; set; }
        public List<EDS_W_Import> EDS_W_Imports { get; set; }

        /// <summary>
        /// DB has no Remove or ClearAll method for ESI devices, yet DIA rows can point at them
        /// through EsiDeviceId.
        /// </summary>
        public List<ESI_W_Device> ESI_W_Devices { get; set; }

        public List<IODD_W_Complete> IODD_W_Completes { get; set; }
        public List<IODD_W_Device> IODD_W_Devices { get; set; }
        public List<IODD_W_Product> IODD_W_Products { get; set; }

        #endregion
    }
}
