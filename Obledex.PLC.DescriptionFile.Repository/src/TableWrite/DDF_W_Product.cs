/*
 * Product attributes for one DDF version, linked by VersionId to DDF_W_Version.Id. DB.RemoveDdf
 * deletes the row when that version's device is removed, and DB.ClearAllDdf empties the whole
 * table.
 */
namespace Obledex.PLC.DescriptionFile.Repository.TableWrite
{
    public class DDF_W_Product
    {
        /// <summary>
        /// Row key; DB never matches on it, because deletion goes through VersionId.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Foreign key to DDF_W_Version.Id and the only field DB matches on when removing products.
        /// </summary>
        public int VersionId { get; set; }
        /// <summary>
        /// These five identifying fields share names with DDF_W_Device, but DB never compares them;
        /// the link to a device runs only through VersionId.
        /// </summary>
        public string VendorCode { get; set; }
        public string ProdClass { get; set; }
        public string ProdSeries { get; set; }
        public string ProdType { get; set; }
        public string ProdCode { get; set; }
        public string ProdGroup { get; set; }
        public string CheckUnit { get; set; }
        public string ProdaliasLen { get; set; }
        public string ProdFuncName { get; set; }
        /// <summary>
        /// Each name property has CHT and CHS companions next to the unsuffixed one; the three are
        /// independent strings, and this class does no fallback between them.
        /// </summary>
        public string ProdFuncNameCHT { get; set; }
        public string ProdFuncNameCHS { get; set; }
        public string ProdDescrName { get; set; }
        public string ProdDescrNameCHT { get; set; }
        public string ProdDescrNameCHS { get; set; }
        public string ProdBriefName { get; set; }
        public string ProdBriefNameCHT { get; set; }
        public string ProdBriefNameCHS { get; set; }
        public string ProdAxisNum { get; set; }
        public string IOPoint { get; set; }
        public string ProdProgAble { get; set; }
        public string ProdParamBak { get; set; }
        public string ProdClassName { get; set; }
        public string ProdClassNameCHT { get; set; }
        public string ProdClassNameCHS { get; set; }
        public string ProdSpecName { get; set; }
        public string ProdSpecNameCHT { get; set; }
        public string ProdSpecNameCHS { get; set; }
        /// <summary>
        /// Even the fields named for sizes, weights, lengths, counts and addresses are strings, so
        /// any caller that needs a number must parse them and handle empty or malformed text.
        /// </summary>
        public string ProdLength { get; set; }
        public string ProdWidth { get; set; }
        public string ProdHeight { get; set; }
        public string ProdWeight { get; set; }
        public string ProdIcon { get; set; }
        public string ProdNetIcon { get; set; }
        public string ProdSimIcon { get; set; }
        public string CurrentConsumption { get; set; }
        public string ExtCurrentConsumption { get; set; }
        public string MaxParamLength { get; set; }
        /// <summary>
        /// DEReadLen and DEWriteLen each come with Max and Min companions; nothing here checks that
        /// a value lies between them.
        /// </summary>
        public string DEReadLen { get; set; }
        public string DEReadLenMax { get; set; }
        public string DEReadLenMin { get; set; }
        public string DEWriteLen { get; set; }
        public string DEWriteLenMax { get; set; }
        public string DEWriteLenMin { get; set; }
        public string InDataDescQuan { get; set; }
        public string OutDataDescQuan { get; set; }
        public string ASReadBeginAddr { get; set; }
        public string ASWriteBeginAddr { get; set; }
        public string LocationType { get; set; }
        public string InstMainRack { get; set; }
        public string SetupPos { get; set; }
        public string MaxRack { get; set; }
        public string RSlotQuan { get; set; }
        public string LSlotQuan { get; set; }
        public string RackType { get; set; }
        public string SupportInReg { get; set; }
        public string SupportOutReg { get; set; }
        public string NodeType { get; set; }
        public string ExtCard { get; set; }
        public string HighSpeedMod { get; set; }
        public string HighSpeedModQuan { get; set; }
        public string FieldDevice { get; set; }
        public string Relay { get; set; }
        public string Transistor { get; set; }
        /// <summary>
        /// The path fields and ExtModLink are plain strings with no validation in this class.
        /// </summary>
        public string LatAddrPath { get; set; }
        public string VarAddrPath { get; set; }
        public string TaskTypePath { get; set; }
        public string ExtModLink { get; set; }
    }
}
