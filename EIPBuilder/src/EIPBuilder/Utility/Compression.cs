using System;
using System.IO;
using System.IO.Compression;

namespace EIPBuilder.Utility
{
    /// <summary>
    /// 專案檔與ENI檔的壓縮: 多個檔案放進一個封存檔 (Compress7z / Decompress7z), 單一檔案壓縮 (Compress)
    /// </summary>
    public static class Compression
    {
        /// <summary>
        /// 將檔案以檔名放進封存檔, 已存在的封存檔會被取代
        /// </summary>
        public static bool Compress7z(string archivePath, string[] files)
        {
            try
            {
                // ZipArchiveMode.Create will not open an existing file, so the old archive is
                // removed first.
                if (File.Exists(archivePath))
                    File.Delete(archivePath);
                using (ZipArchive archive = ZipFile.Open(archivePath, ZipArchiveMode.Create))
                {
                    // Entries are named by file name only. Two files with the same name from
                    // different folders give duplicate entries.
                    foreach (string file in files)
                        archive.CreateEntryFromFile(file, Path.GetFileName(file));
                }
                return true;
            }
            catch (Exception)
            {
                // Any exception gives false. By then the old archive is already deleted.
                return false;
            }
        }

        /// <summary>
        /// 將封存檔的檔案解到資料夾, 同名檔案會被覆蓋
        /// </summary>
        public static bool Decompress7z(string archivePath, string targetFolder)
        {
            try
            {
                Directory.CreateDirectory(targetFolder);
                using (ZipArchive archive = ZipFile.OpenRead(archivePath))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                        entry.ExtractToFile(Path.Combine(targetFolder, entry.FullName), true);
                }
                return true;
            }
            catch (Exception)
            {
                // A failure midway can leave the entries before it already extracted.
                return false;
            }
        }

        /// <summary>
        /// 將單一檔案壓縮 (gzip) 到目的檔
        /// </summary>
        public static bool Compress(string sourcePath, string targetPath)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(targetPath));
                using (FileStream source = File.OpenRead(sourcePath))
                using (FileStream target = File.Create(targetPath))
                using (GZipStream zip = new GZipStream(target, CompressionMode.Compress))
                {
                    // The using order matters: zip is disposed first and writes its final block
                    // into target while target is still open.
                    source.CopyTo(zip);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
