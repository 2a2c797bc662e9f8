// Stand-in for the EtherCAT ENI engine (see README, "Stand-ins"): the ESI manager. It indexes the devices of the
// ESI files (ETG EtherCATInfo XML) in EcDefaultFileIo.EsiPath by vendor id, product code and revision, and keeps
// that index in the ESI cache file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace EcEniEngine
{
    public class EcEsiManager
    {
        private class CacheEntry
        {
            public uint VendorId;
            public uint ProductCode;
            public uint RevisionNo;
            public string Name;
            public string File;
        }

        private readonly EcEniFile _eniFile;
        private readonly EcDefaultFileIo _fileIo;
        private readonly List<CacheEntry> _devices = new List<CacheEntry>();
        private string _lcid = "1033";

        internal EcEsiManager(EcEniFile eniFile, EcDefaultFileIo fileIo)
        {
            _eniFile = eniFile;
            _fileIo = fileIo;
        }

        /// <summary>
        /// Reads the ESI cache file; builds it from the ESI folder when it is missing or rebuild is set.
        /// </summary>
        public void LoadCache(string lcid, bool rebuild)
        {
            _lcid = lcid;
            if (rebuild || !File.Exists(_fileIo.EsiCacheFilename))
            {
                BuildCache(lcid, null);
                return;
            }

            _devices.Clear();
            foreach (var dev in XDocument.Load(_fileIo.EsiCacheFilename).Root.Elements("Device"))
            {
                _devices.Add(new CacheEntry
                {
                    VendorId = ParseHex((string)dev.Attribute("VendorId")),
                    ProductCode = ParseHex((string)dev.Attribute("ProductCode")),
                    RevisionNo = ParseHex((string)dev.Attribute("RevisionNo")),
                    Name = (string)dev.Attribute("Name"),
                    File = (string)dev.Attribute("File")
                });
            }
        }

        /// <summary>
        /// Copies an ESI file into the ESI folder. False when it is no readable ESI file.
        /// </summary>
        public bool AddEsi(string path)
        {
            try
            {
                if (XDocument.Load(path).Root.Name != "EtherCATInfo")
                    return false;
                Directory.CreateDirectory(_fileIo.EsiPath);
                File.Copy(path, Path.Combine(_fileIo.EsiPath, Path.GetFileName(path)), true);
                return true;
            }
            catch (Exception ex)
            {
                _eniFile.Notify(EcEniEngineCode.eENIENGINE_ESI_FILE_INVALID, path, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Indexes every ESI file of the ESI folder and writes the cache file. fileDone, when given, is called
        /// after each file.
        /// </summary>
        public void BuildCache(string lcid, Action<string> fileDone)
        {
            _lcid = lcid;
            _devices.Clear();
            var files = Directory.Exists(_fileIo.EsiPath) ? Directory.GetFiles(_fileIo.EsiPath, "*.xml") : new string[0];
            foreach (var file in files)
            {
                try
                {
                    var root = XDocument.Load(file).Root;
                    var vendorId = ParseHex((string)root.Element("Vendor").Element("Id"));
                    foreach (var dev in root.Element("Descriptions").Element("Devices").Elements("Device"))
                    {
                        var type = dev.Element("Type");
                        _devices.Add(new CacheEntry
                        {
                            VendorId = vendorId,
                            ProductCode = ParseHex((string)type.Attribute("ProductCode")),
                            RevisionNo = ParseHex((string)type.Attribute("RevisionNo")),
                            Name = LocalizedName(dev, lcid),
                            File = Path.GetFileName(file)
                        });
                    }
                }
                catch (Exception ex)
                {
                    _eniFile.Notify(EcEniEngineCode.eENIENGINE_ESI_FILE_INVALID, file, ex.Message);
                }
                if (fileDone != null)
                    fileDone(file);
            }

            var cache = new XElement("EsiCache", new XAttribute("Lcid", lcid),
                _devices.Select(d => new XElement("Device",
                    new XAttribute("VendorId", EcBaseXMLUtility.ToHexDec(d.VendorId)),
                    new XAttribute("ProductCode", EcBaseXMLUtility.ToHexDec(d.ProductCode)),
                    new XAttribute("RevisionNo", EcBaseXMLUtility.ToHexDec(d.RevisionNo)),
                    new XAttribute("Name", d.Name ?? ""),
                    new XAttribute("File", d.File))));
            EcBaseXMLUtility.Save(new XDocument(cache), _fileIo.EsiCacheFilename);
            _eniFile.Notify(EcEniEngineCode.eENIENGINE_ESI_CACHE_BUILT, _devices.Count, _fileIo.EsiPath);
        }

        /// <summary>
        /// The ESI Device element of a device, or null when no ESI file holds it.
        /// </summary>
        internal XElement FindDevice(uint vendorId, uint productCode, uint revisionNo)
        {
            var entry = _devices.FirstOrDefault(d => d.VendorId == vendorId && d.ProductCode == productCode && d.RevisionNo == revisionNo);
            if (entry == null)
                return null;
            var root = XDocument.Load(Path.Combine(_fileIo.EsiPath, entry.File)).Root;
            return root.Element("Descriptions").Element("Devices").Elements("Device").FirstOrDefault(dev =>
                ParseHex((string)dev.Element("Type").Attribute("ProductCode")) == productCode &&
                ParseHex((string)dev.Element("Type").Attribute("RevisionNo")) == revisionNo);
        }

        internal string Lcid
        {
            get { return _lcid; }
        }

        internal static string LocalizedName(XElement element, string lcid)
        {
            var names = element.Elements("Name").ToList();
            var name = names.FirstOrDefault(n => (string)n.Attribute("LcId") == lcid) ?? names.FirstOrDefault();
            return name == null ? null : name.Value;
        }

        private uint ParseHex(string value)
        {
            return EcBaseXMLUtility.ParseHexInt(value, _eniFile.ErrorHandler, "ESI value");
        }
    }
}
