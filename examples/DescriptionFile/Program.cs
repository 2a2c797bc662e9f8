/*
 * Takes a library folder and one DDF, EDS and IODD path, and installs each file that passes its
 * install check. It then lists the rows of every type, looks up the first DDF row's product code
 * in DiaReader, and uninstalls the root rows again. SaveDb follows each batch of Install and
 * Uninstall calls. The exit code is 1 for wrong usage, 2 for a failed install and 0 otherwise.
 */
using System;
using System.IO;
using System.Linq;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Project;
using Obledex.PLC.DescriptionFile.Manager;

namespace DescriptionFileExample
{
    /// <summary>
    /// Does what a host of the description-file library does: installs a DDF, an EDS and an IODD
    /// into a library folder, lists them, asks DiaReader about one of them and uninstalls them.
    /// Usage: DescriptionFileExample.exe LIBRARY-FOLDER DDF EDS IODD
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 4)
            {
                Console.WriteLine("Usage: DescriptionFileExample.exe LIBRARY-FOLDER DDF EDS IODD");
                return 1;
            }

            ProjectInfo.DESCRIPTION_PATH = Path.GetFullPath(args[0]);
            // Each tuple pairs an output label and a file type with its command-line argument, so
            // the EDS is handled first although it is the third argument.
            var files = new[] { ("EDS", FileTypeCode.EDS, args[2]), ("DDF", FileTypeCode.DDF, args[1]), ("IODD", FileTypeCode.IODD, args[3]) };

            foreach (var (name, type, path) in files)
            {
                var info = FileManagerOperator.GetInstallInformation(type, path);
                Console.WriteLine($"{name}: {Path.GetFileName(path)} - {info.DeviceName} {info.Version} {(info.Checked ? "installable" : info.Message)}");
                // A file whose check fails is only reported, with the check's message, and the run
                // goes on; only a checked file whose Install returns false ends the run.
                if (info.Checked && !FileManagerOperator.Install(type, path, true))
                {
                    Console.WriteLine($"{name}: install failed");
                    return 2;
                }
            }
            FileManagerOperator.SaveDb();

            Console.WriteLine("Installed:");
            foreach (var (name, type, _) in files)
            {
                foreach (var row in FileManagerOperator.GetUninstalledList(type))
                {
                    // Root rows print flush, and other rows are indented and marked as variants
                    // under them.
                    Console.WriteLine($"  {name}: {(row.IsRoot ? string.Empty : "  variant ")}{row.DeviceName} {row.Version}");
                }
            }

            // Takes the product code of the first DDF row, or null when there is none; when the
            // lookup below fails, the device report is skipped.
            var ddfCode = FileManagerOperator.GetUninstalledList(FileTypeCode.DDF).Select(x => ((Obledex.PLC.Common.Interface.DescriptionFile.DdfDevice)x.GetDeviceUnique).ProdCode).FirstOrDefault();
            var id = DiaReader.GetDiaDeviceIdByProdCode(ddfCode);
            if (id.Result)
            {
                var diaId = id.ReturnValue;
                Console.WriteLine($"Device {diaId} (product code {ddfCode}): {DiaReader.GetDeviceName(diaId)}");
                Console.WriteLine($"  DDF versions: {string.Join(", ", DiaReader.GetDdfInfos(diaId).Select(x => x.Basic.FWVer))}");
                // The EDS parameter count is read only when HasEds is true.
                Console.WriteLine($"  has EDS: {DiaReader.HasEds(diaId)}{(DiaReader.HasEds(diaId) ? ", " + DiaReader.GetEdsInfo(diaId).Params.Count() + " parameter(s)" : string.Empty)}");
            }

            foreach (var (_, type, _) in files)
            {
                // Uninstall is called only for root rows, each keyed by its GetDeviceUnique.
                foreach (var row in FileManagerOperator.GetUninstalledList(type).Where(x => x.IsRoot))
                {
                    FileManagerOperator.Uninstall(row.GetDeviceUnique);
                }
            }
            FileManagerOperator.SaveDb();
            // Sums, over the three types, the rows still returned after uninstalling, so 0 means
            // every listed row went.
            Console.WriteLine($"Uninstalled; left installed: {files.Sum(x => FileManagerOperator.GetUninstalledList(x.Item2).Count)}");
            return 0;
        }
    }
}
