/*
 * Reads description data directly from a file on disk through a fresh DdfParser per call. Each
 * method returns null when the file is missing or the parser yields no root XML element. Otherwise
 * it asks the parser for description info or install restrictions, either for one firmware version
 * or for every version the file lists. Failed info parses are logged as warnings. Failed
 * restriction parses are dropped without logging.
 */
using System.Collections.Generic;
using System.IO;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.DescriptionFile.Parser;
using Obledex.PLC.DescriptionFile.Structure;

namespace Obledex.PLC.DescriptionFile.Manager
{
    internal static class DdfReaderFromFile
    {
        internal static IDdfInfo GetDdfInfo(string filePath, string fwVer = null)
        {
            if (!File.Exists(filePath)) return null;

            var ddfParser = new DdfParser(filePath, out var fileVer);
            if (ddfParser.GetXmlElement() == null) return null;

            // Passes true for the CPU-first flag that GetDdfInfos lets callers choose. On failure
            // the warning is logged, yet ddfInfo is still returned as whatever the parser set in
            // the out parameter.
            if (!ddfParser.GetDdfInfo(out DdfInfo ddfInfo, out string msg, fwVer, true))
                Log.Write(Level.Warning, msg);

            return ddfInfo;
        }

        /// <summary>
        /// Returns one entry per version that parses. A readable file whose versions all fail gives
        /// an empty list, not null.
        /// </summary>
        internal static IEnumerable<IDdfInfo> GetDdfInfos(string filePath, bool cpuFirst = true)
        {
            if (!File.Exists(filePath)) return null;

            var ddfParser = new DdfParser(filePath, out var _);
            if (ddfParser.GetXmlElement() == null) return null;

            var retTempList = new List<IDdfInfo>();
            var versionList = ddfParser.GetVersionList();
            foreach (var version in versionList)
            {
                if (ddfParser.GetDdfInfo(out DdfInfo ddfInfo, out string msg, version, cpuFirst))
                    retTempList.Add(ddfInfo);
                else
                    Log.Write(Level.Warning, msg);
            }

            return retTempList;
        }

        internal static IEnumerable<IInstallRestrictions> GetInstallRestrictions(string filePath)
        {
            if (!File.Exists(filePath)) return null;

            var ddfParser = new DdfParser(filePath, out var _);
            if (ddfParser.GetXmlElement() == null) return null;

            var retTempList = new List<IInstallRestrictions>();
            var versionList = ddfParser.GetVersionList();
            foreach (var version in versionList)
            {
                // Versions whose restrictions cannot be read are skipped silently, so the result
                // may be shorter than the version list.
                if (ddfParser.GetInstallRestrictions(out IInstallRestrictions installRestrictions, version))
                    retTempList.Add(installRestrictions);
            }

            return retTempList;
        }

        internal static IInstallRestrictions GetInstallRestriction(string filePath, string ddfVersion)
        {
            if (!File.Exists(filePath)) return null;

            var ddfParser = new DdfParser(filePath, out var _);
            if (ddfParser.GetXmlElement() == null) return null;

            // A failed read for the requested version returns null, the same result as a missing
            // or unreadable file.
            if (!ddfParser.GetInstallRestrictions(out IInstallRestrictions installRestrictions, ddfVersion))
                return null;

            return installRestrictions;
        }
    }
}
