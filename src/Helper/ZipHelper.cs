using System;
using System.IO;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

namespace Helper
{
    /// <summary>
    /// Access to entries of the password-protected database archive. Entry paths may be built
    /// with either separator ("VDML\name.vdml" or "VDML/name.vdml"); the archive stores '/'.
    /// Entry names are matched ignoring case.
    /// </summary>
    public static class ZipHelper
    {
        /// <summary>
        /// The archive's name for the entry, or null when the entry or the archive is missing.
        /// </summary>
        public static string FileExist(string entryPath, string zipFilePath)
        {
            if (string.IsNullOrEmpty(entryPath) || string.IsNullOrEmpty(zipFilePath) || !File.Exists(zipFilePath))
            {
                return null;
            }
            using (ZipFile zip = new ZipFile(zipFilePath))
            {
                int index = zip.FindEntry(ToEntryName(entryPath), true);
                return index < 0 ? null : zip[index].Name;
            }
        }

        /// <summary>
        /// Extracts the entry to a new file and returns its path; the caller deletes it. The file
        /// keeps the entry's extension and goes to outputFolder, or to the system temporary folder
        /// when that is null. Throws when the archive or the entry is missing or the pass code is
        /// wrong.
        /// </summary>
        public static string ExtractFile(string zipFilePath, string entryPath, string passCode, string outputFolder = null)
        {
            using (ZipFile zip = new ZipFile(zipFilePath))
            {
                zip.Password = string.IsNullOrEmpty(passCode) ? null : passCode;
                int index = zip.FindEntry(ToEntryName(entryPath), true);
                if (index < 0)
                {
                    throw new FileNotFoundException("Entry not found in archive.", entryPath);
                }
                ZipEntry entry = zip[index];

                string folder = string.IsNullOrEmpty(outputFolder) ? Path.GetTempPath() : outputFolder;
                Directory.CreateDirectory(folder);
                string target = Path.Combine(folder, Guid.NewGuid().ToString("N") + Path.GetExtension(entry.Name));

                using (Stream input = zip.GetInputStream(entry))
                using (FileStream output = File.Create(target))
                {
                    StreamUtils.Copy(input, output, new byte[4096]);
                }
                return target;
            }
        }

        /// <summary>
        /// Writes the file into the archive as the given entry, replacing an entry of the same
        /// name; the archive is created when missing. The entry is encrypted with the pass code
        /// (none when it is empty).
        /// </summary>
        public static void UpdateFile(string zipFilePath, string entryPath, string sourceFilePath, string passCode)
        {
            if (!File.Exists(zipFilePath))
            {
                string folder = Path.GetDirectoryName(Path.GetFullPath(zipFilePath));
                Directory.CreateDirectory(folder);
                using (ZipFile created = ZipFile.Create(zipFilePath))
                {
                    created.BeginUpdate();
                    created.CommitUpdate();
                }
            }

            using (ZipFile zip = new ZipFile(zipFilePath))
            {
                zip.Password = string.IsNullOrEmpty(passCode) ? null : passCode;
                string entryName = ToEntryName(entryPath);

                zip.BeginUpdate();
                int index = zip.FindEntry(entryName, true);
                if (index >= 0)
                {
                    // Keeps the archive's spelling of an existing entry.
                    entryName = zip[index].Name;
                    zip.Delete(zip[index]);
                }
                zip.Add(sourceFilePath, entryName);
                zip.CommitUpdate();
            }
        }

        private static string ToEntryName(string entryPath)
        {
            return ZipEntry.CleanName(entryPath.Replace('\\', '/'));
        }
    }
}
