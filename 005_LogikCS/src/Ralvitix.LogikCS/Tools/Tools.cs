/*
 * Unpacks ZIP archives into existing folders, builds ZIP archives from file lists, and inspects
 * archive entry names for CSV files containing "EXTF" and for a "document" XML entry. The extract
 * methods first check that the archive and the target folder exist. If either is missing, they
 * return quietly instead of throwing. The overwrite overloads delegate to the plain extract
 * overloads when overwriting is off; otherwise they extract entry by entry and wrap any failure in
 * ZipToolsException. ZipEntpacken additionally extracts ZIP files that the first extraction
 * produced, one level deep.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using System.IO.Compression;
using Ralvitix.LogikCS.Exceptions;

namespace Ralvitix.LogikCS.Tools
{
    public class ZipTools : IDisposable
    {
        public void ZipEntpackenEinzelnNonStatic(string zipArchiv, string ausgabeVerzeichnis)
        {
            // The single | evaluates both Exists checks. Either result being false ends the call
            // without extracting.
            if (!Directory.Exists(ausgabeVerzeichnis) | !File.Exists(zipArchiv))
                return;

            // Appending the separator makes the folder path end in one, so the path-prefix checks
            // in the overwrite overloads compare against a complete folder name.
            if (!ausgabeVerzeichnis.EndsWith(Path.DirectorySeparatorChar))
                ausgabeVerzeichnis = ausgabeVerzeichnis + Path.DirectorySeparatorChar;

            // ExtractToDirectory does not overwrite, so an entry whose file already exists makes
            // it throw an IOException.
            ZipFile.ExtractToDirectory(zipArchiv, ausgabeVerzeichnis);
        }

        public static void ZipEntpackenEinzeln(string zipArchiv, string ausgabeVerzeichnis)
        {
            if (!Directory.Exists(ausgabeVerzeichnis) | !File.Exists(zipArchiv))
                return;

            if (!ausgabeVerzeichnis.EndsWith(Path.DirectorySeparatorChar))
                ausgabeVerzeichnis = ausgabeVerzeichnis + Path.DirectorySeparatorChar;
            ZipFile.ExtractToDirectory(zipArchiv, ausgabeVerzeichnis);
        }

        public void ZipEntpackenEinzelnNonStatic(string zipArchiv, string ausgabeVerzeichnis, bool ueberschreiben)
        {
            if (!Directory.Exists(ausgabeVerzeichnis) | !File.Exists(zipArchiv))
                return;
            if (!ausgabeVerzeichnis.EndsWith(Path.DirectorySeparatorChar))
                ausgabeVerzeichnis = ausgabeVerzeichnis + Path.DirectorySeparatorChar;
            try
            {
                if (!ueberschreiben)
                {
                    // With overwriting off, this overload calls the two-argument one, which
                    // repeats the existence checks. Its IOException on existing files reaches the
                    // catch below and comes out as ZipToolsException.
                    ZipEntpackenEinzelnNonStatic(zipArchiv, ausgabeVerzeichnis);
                }
                else
                {
                    using (ZipArchive archive = ZipFile.OpenRead(zipArchiv))
                    {
                        foreach (ZipArchiveEntry z in archive.Entries)
                        {
                            // Each entry's target is resolved to an absolute path. For example,
                            // with folder "/out/" and entry "../x.txt", ziel becomes "/x.txt",
                            // which does not start with "/out/" and is rejected below.
                            string ziel = Path.GetFullPath(Path.Combine(ausgabeVerzeichnis, z.FullName));
                            if (!ziel.StartsWith(Path.GetFullPath(ausgabeVerzeichnis), StringComparison.Ordinal))
                                throw new IOException("Eintrag liegt außerhalb des Ausgabeverzeichnisses: " + z.FullName);
                            // The parent folder is created for every entry, so directory entries
                            // produce their folders and file entries have a folder to land in.
                            Directory.CreateDirectory(Path.GetDirectoryName(ziel));
                            // An empty Name marks a directory entry, whose FullName ends in a
                            // slash. Only entries with a file name are written, and existing files
                            // are replaced.
                            if (z.Name.Length > 0)
                                z.ExtractToFile(ziel, true);
                        }
                        archive.Dispose();
                    }

                }
            }
            catch (Exception e)
            {            
                // Every failure, including the out-of-folder IOException, is rethrown as
                // ZipToolsException whose message carries the archive and folder paths. The
                // original exception is only kept as text.
                throw new ZipToolsException("Fehler bei der Zip-Verarbeitung: " + e.Message + " " + e.InnerException?.Message + ", Dateiname: " + zipArchiv + ", Ausgabeverzeichnis: " + ausgabeVerzeichnis);
            }
        }

        /// <summary>
        /// This is the static counterpart of the instance overwrite overload, with the same checks,
        /// per-entry extraction and exception wrapping.
        /// </summary>
        public static void ZipEntpackenEinzeln(string zipArchiv, string ausgabeVerzeichnis, bool ueberschreiben)
        {
            if (!Directory.Exists(ausgabeVerzeichnis) | !File.Exists(zipArchiv))
                return;
            if (!ausgabeVerzeichnis.EndsWith(Path.DirectorySeparatorChar))
                ausgabeVerzeichnis = ausgabeVerzeichnis + Path.DirectorySeparatorChar;
            try
            {
                if (!ueberschreiben)
                {
                    ZipEntpackenEinzeln(zipArchiv, ausgabeVerzeichnis);
                }
                else
                {
                    using (ZipArchive archive = ZipFile.OpenRead(zipArchiv))
                    {
                        foreach (ZipArchiveEntry z in archive.Entries)
                        {
                            string ziel = Path.GetFullPath(Path.Combine(ausgabeVerzeichnis, z.FullName));
                            if (!ziel.StartsWith(Path.GetFullPath(ausgabeVerzeichnis), StringComparison.Ordinal))
                                throw new IOException("Eintrag liegt außerhalb des Ausgabeverzeichnisses: " + z.FullName);
                            Directory.CreateDirectory(Path.GetDirectoryName(ziel));
                            if (z.Name.Length > 0)
                                z.ExtractToFile(ziel, true);
                        }
                        archive.Dispose();
                    }

                }
            }
            catch (Exception e)
            {
                throw new ZipToolsException("Fehler bei der Zip-Verarbeitung: " + e.Message + " " + e.InnerException?.Message + ", Dateiname: " + zipArchiv + ", Ausgabeverzeichnis: " + ausgabeVerzeichnis);
            }
        }

        /// <summary>
        /// Returns 0 when the archive or folder is missing. Otherwise it returns the count that
        /// OrdnerUndDateien.GetFileInfosFromFolder reports for "*.*" after extraction, which
        /// includes files that were already in the folder.
        /// </summary>
        public static int ZipEntpacken(string zipArchiv, string ausgabeVerzeichnis, bool unterVerzeichnisseErstellen = false)
        {
            if (!Directory.Exists(ausgabeVerzeichnis) | !File.Exists(zipArchiv))
                return 0;
            if (!ausgabeVerzeichnis.EndsWith(Path.DirectorySeparatorChar))
                ausgabeVerzeichnis = ausgabeVerzeichnis + Path.DirectorySeparatorChar;
            // The snapshot taken before extracting lets the difference below isolate the files
            // this archive added.
            List<FileInfo> vorher = OrdnerUndDateien.GetFileInfosFromFolder(ausgabeVerzeichnis);
            ZipFile.ExtractToDirectory(zipArchiv, ausgabeVerzeichnis);

            List<FileInfo> fi = OrdnerUndDateien.GetFileInfosFromFolder(ausgabeVerzeichnis);
            // Only files whose full path was not present before remain, so ZIP files already in
            // the folder are not unpacked again.
            fi = fi.Where(x => !vorher.Any(v => v.FullName == x.FullName)).ToList();

            if (fi.Where(x => x.Extension == ".zip").Count() > 0)
            {
                if (unterVerzeichnisseErstellen & (fi.Where(x => x.Extension == ".zip").Count()) > 0)
                {
                    foreach (FileInfo fi1 in fi.Where(x => x.Extension == ".zip"))
                    {
                        // The subfolder name is the file name up to its first dot: "a.b.zip" gives
                        // folder "a".
                        Directory.CreateDirectory(ausgabeVerzeichnis + fi1.Name.Split('.').First());
                    }
                }

                foreach (FileInfo fi1 in fi.Where(x => x.Extension == ".zip"))
                {
                    if (unterVerzeichnisseErstellen)
                    {
                        // Nested archives are unpacked only one level deep. ZIP files they contain
                        // are not processed further.
                        ZipFile.ExtractToDirectory(fi1.FullName, ausgabeVerzeichnis + fi1.Name.Split('.').First());
                    }
                    else
                    {
                        // Without subfolders, all nested archives go into the same folder, so a
                        // file name that already exists there makes ExtractToDirectory throw.
                        ZipFile.ExtractToDirectory(fi1.FullName, ausgabeVerzeichnis);
                    }
                }
            }

            return OrdnerUndDateien.GetFileInfosFromFolder(ausgabeVerzeichnis, @"*.*").Count;
        }

        /// <summary>
        /// Returns false when the archive or folder is missing. The separator is not appended here,
        /// and an extraction exception surfaces at the await.
        /// </summary>
        public static async Task<bool> ZipEntpackenAsyn(string zipArchiv, string ausgabeVerzeichnis)
        {
            if (!Directory.Exists(ausgabeVerzeichnis) | !File.Exists(zipArchiv))
            {

                return false;
            }

            // StartNew runs the extraction on a thread-pool thread, so the caller is not blocked
            // while files are written.
            await Task.Factory.StartNew(delegate ()
            {
                System.IO.Compression.ZipFile.ExtractToDirectory(zipArchiv, ausgabeVerzeichnis);
            });
            return true;
        }

        /// <summary>
        /// An empty list returns false. A null list throws before the try, because Count() is
        /// called on it.
        /// </summary>
        public static bool ZipAnlegen(string dateiName, string[] dateiListe, bool dateienLoeschen = true)
        {
            if (dateiListe.Count() == 0)
                return false;
            try
            {
                // FileMode.Create replaces an existing file of that name.
                FileStream dateiZip = new FileStream(dateiName, FileMode.Create);
                ZipArchive archiv = new ZipArchive(dateiZip, ZipArchiveMode.Create);

                foreach (string datei in dateiListe)
                {
                    dateiName = datei;
                    FileInfo dateiInformation = new FileInfo(dateiName);
                    // Entries are named by file name only, without folders. Two source files with
                    // the same name therefore give two entries with the same name.
                    archiv.CreateEntryFromFile(dateiName, dateiInformation.Name);
                }
                // Disposing the archive before closing the stream writes the ZIP central directory
                // into the file.
                archiv.Dispose();
                dateiZip.Close();
                dateiZip.Dispose();
            }
            catch (Exception)
            {
                // Any failure while building returns false before the deletion step, so source
                // files are kept.
                return false;
            }
            if (dateienLoeschen)
            {
                // Source files are deleted only after the archive was written without an
                // exception.
                foreach (string datei in dateiListe)
                    File.Delete(datei);
            }
            return true;
        }

        /// <summary>
        /// Returns null when the file is missing, empty, or holds no CSV entry. If it holds exactly
        /// one entry whose name contains "EXTF" and ends in csv, only that name is returned. If it
        /// has no such entry, it returns the names of all CSV entries. If there are several "EXTF"
        /// entries, it throws ZipToolsException.
        /// </summary>
        public string[] GetDatevDateiNameFromZipFileNonStatic(string zipArchiv)
        {
            if (!File.Exists(zipArchiv))
                return null;

            List<string> entry = new List<string>();
            using (ZipArchive archive = ZipFile.OpenRead(zipArchiv))
            {
                foreach (ZipArchiveEntry z in archive.Entries)
                    entry.Add(z.Name);
                archive.Dispose();

            }
            if (entry.Count == 0)
                return null;

            // "EXTF" is matched case-sensitively, while the csv ending is matched without regard
            // to case.
            IEnumerable<string> zipFiles = entry.Where(x => x.Contains("EXTF") & x.ToLower().EndsWith("csv"));

            if (zipFiles.Count() == 0)
            {
                zipFiles = entry.Where(x => x.ToLower().EndsWith("csv"));
                if (zipFiles.Count() == 0)
                {
                    return null;
                }
                List<string> zFiles = new List<string>();
                foreach (string z in zipFiles)
                    zFiles.Add(z.ToString());

                return zFiles.ToArray();
            }
            else if (zipFiles.Count() == 1)
            {
                return new string[] { zipFiles.First() };
            }
            else
            {
                throw new ZipToolsException("Es sind mehrere EXTF-Dateien in der Datei " + zipArchiv + " enthalten.");
            }
        }

        /// <summary>
        /// This static variant keeps the archive open for the whole method and filters the entries
        /// directly. In the fallback case, ZipArchiveEntry.ToString() yields each entry's FullName,
        /// relative path included, while the single-match case returns the bare Name.
        /// </summary>
        public static string[] GetDatevDateiNameFromZipFile(string zipArchiv)
        {
            if (!File.Exists(zipArchiv))
                return null;

            using ZipArchive archiv = ZipFile.OpenRead(zipArchiv);
            ReadOnlyCollection<ZipArchiveEntry> entry = archiv.Entries;
            IEnumerable<ZipArchiveEntry> zipFiles = entry.Where(x => x.Name.Contains("EXTF") & x.Name.ToLower().EndsWith("csv"));

            if (zipFiles.Count() == 0)
            {
                zipFiles = entry.Where(x => x.Name.ToLower().EndsWith("csv"));
                if (zipFiles.Count() == 0)
                {
                    return null;
                }
                List<string> zFiles = new List<string>();
                foreach (ZipArchiveEntry z in zipFiles)
                    zFiles.Add(z.ToString());
                return zFiles.ToArray();
            }
            else if (zipFiles.Count() == 1)
            {
                return new string[] { zipFiles.First().Name };
            }
            else
            {
                throw new ZipToolsException("Es sind mehrere EXTF-Dateien in der Datei " + zipArchiv + " enthalten.");
            }
        }

        public bool GetDatevDocumentXmlExistNonStatic(string zipArchiv)
        {
            if (!File.Exists(zipArchiv))
                return false;

            using ZipArchive archiv = ZipFile.OpenRead(zipArchiv);
            // True only when exactly one entry name contains "document" (case-sensitive) and ends
            // in xml. Zero or several matches give false.
            return archiv.Entries.Where(x => x.Name.Contains("document") & x.Name.ToLower().EndsWith("xml")).Count() == 1;
        }

        public static bool GetDatevDocumentXmlExist(string zipArchiv)
        {
            if (!File.Exists(zipArchiv))
                return false;

            using ZipArchive archiv = ZipFile.OpenRead(zipArchiv);
            return archiv.Entries.Where(x => x.Name.Contains("document") & x.Name.ToLower().EndsWith("xml")).Count() == 1;
        }
        #region Dispose

        /// <summary>
        /// Dispose holds no resources of its own. It forces a garbage collection, waits for
        /// finalizers, and collects again, which can release archive handles that were left
        /// unclosed.
        /// </summary>
        public void Dispose()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        ~ZipTools()
        {
        }

        #endregion
    }
}
