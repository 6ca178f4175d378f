using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Ralvitix.LogikCS.Tools
{
    public sealed class OrdnerUndDateien

    {
        /// <summary>
        /// Wartet solange bis die angegebene Datei freigegeben wird
        /// </summary>
        /// <param name="pfad"></param>
        /// <param name="maxWarteZeitMS"></param>
        /// <param name="abfrageIntervallMS"></param>
        /// <returns></returns>
        public static bool WarteAufDateiFreigabe(string pfad, int maxWarteZeitMS = 30000, int abfrageIntervallMS = 500)
        {
            if (!File.Exists(pfad))
                return false;

            int zeit = 0;

            while (zeit < maxWarteZeitMS)
            {
                try
                {
                    using (FileStream fs = new FileStream(pfad, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    {
                        return true; // Datei freigegeben
                    }
                }
                catch (IOException)
                {
                    Thread.Sleep(abfrageIntervallMS);
                    zeit += abfrageIntervallMS;
                }
                catch (Exception)
                {
                    return false;
                }
            }

            return false; // Timeout erreicht
        }
        /// <summary>
        /// Ermittelt alle Dateien im gewählten Ordner inklusive und Unterordnern
        /// </summary>
        /// <param name="Ordner"></param>
        /// <returns></returns>
        public static List<string> ListeFilesMitUnterordnern(string Ordner)
        {
            List<string> files = new List<string>();
            FilesListen(ref files, Ordner);
            return files;
        }
        
        /// <summary>
        /// Private und verdeckte Hilfsmethode zum ermitteln der Dateien in den Ordnern
        /// </summary>
        /// <param name="Fileliste"></param>
        /// <param name="Ordner"></param>
        private static void FilesListen(ref List<string> Fileliste, string Ordner)
        {

            List<string> ListDo = new List<string>();
            ListDo.AddRange(Directory.GetDirectories(Ordner));
            Fileliste.AddRange(Directory.GetFiles(Ordner).ToArray());

            foreach (string ordner in ListDo)
                FilesListen(ref Fileliste, ordner);
        }
        /// <summary>
        /// Löscht rekursiv Leere Ordner
        /// </summary>
        /// <param name="Ordner"></param>
        public static void LeereOrdnerLöschen(string Ordner)
        {
            try
            {
                List<string> d = new List<string>(Directory.GetDirectories(Ordner));
                foreach (string ord in d)
                {
                    if (Directory.GetDirectories(ord).Count() > 0)
                    {
                        LeereOrdnerLöschen(ord);
                    }
                    if (Directory.GetDirectories(ord).Count() == 0 & Directory.GetFiles(ord).Count() == 0)
                    {
                       Console.WriteLine("Lösche Ordner: " + ord);
                        Directory.Delete(ord);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Ermittelt die Datei Infos aller Dateien
        /// </summary>
        /// <param name="eingabePfad"></param>
        /// <returns></returns>
        public static List<FileInfo> GetFileInfosFromFolder(string eingabePfad)
        {
            return GetFileInfosFromFolder(eingabePfad, "*.*");
        }
        /// <summary>
        /// Ermittelt die Dateiinfos aller Dateien aus dem betreffenden Ordner
        /// </summary>
        /// <param name="eingabePfad">Der Eingabepfad im Zielordner</param>
        /// <param name="dateiEndungen">Sollen nur bestimmte Endungen gefunden werden*Default wird (*.*)*"/></param>
        /// <returns></returns>
        public static List<FileInfo> GetFileInfosFromFolder(string eingabePfad, string dateiEndungen = "*.*")
        {
            if (String.IsNullOrEmpty(eingabePfad))
            {
                throw new ArgumentNullException("Verzeichnis nicht uebergeben");
            }

            if (!Directory.Exists(eingabePfad))
            {
                throw new DirectoryNotFoundException("Uebergebenes Eingabeverzeichnis existiert nicht");
            }

            if (!eingabePfad.EndsWith(Path.DirectorySeparatorChar)) eingabePfad += Path.DirectorySeparatorChar;
            List<FileInfo> fileInfo = new List<FileInfo>();

            foreach (string fName in Directory.GetFiles(eingabePfad, dateiEndungen))
            {
                try
                {
                    fileInfo.Add(new FileInfo(fName));
                }
                catch (PathTooLongException)
                {
                }
            }

            return fileInfo;
        }
        /// <summary>
        /// Ermittelt die DateiInfo aus einer uebergebenen Datei
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public static FileInfo GetFileInfoFromFile(string FileName)
        {
            if (!File.Exists(FileName))
            {
                return null;
            }
            return new FileInfo(FileName);
        }
        /// <summary>
        /// Sofern noch nicht vorhanden wird das Verzeichnis angelegt
        /// </summary>
        /// <param name="pfad">Zu überprüfender Pfad</param>
        /// <returns></returns>
        public static bool VerzeichnisAnlegen(string pfad)
        {
            if (Directory.Exists(pfad))
                return true;
            return Directory.CreateDirectory(pfad).Exists;
        }
        /// <summary>
        /// liefert wahr sofern nicht vorhanden
        /// </summary>
        /// <param name="pfad"></param>
        /// <returns></returns>
        public static bool DateiAnlegen(string pfad)
        {
            if(File.Exists(pfad))
                return false;
            File.Create(pfad).Dispose();
            return true;
        }
        /// <summary>
        /// Schreibt eine Datei in den Zielordner
        /// </summary>
        /// <param name="pfad">Pfad zum aktuellen Ordner</param>
        /// <param name="inhalt">Dateiinhalt der zu schreibenden Datei</param>
        /// <returns></returns>
        public static bool DateiAnlegen(string pfad, string inhalt)
        {
            if (File.Exists(pfad))
                File.Delete(pfad);

            File.WriteAllText(pfad, inhalt);
            return true;
        }
        /// <summary>
        /// Schreibt eine Datei im zu uebergebenden entsprechenden Encoding
        /// </summary>
        /// <param name="pfad">Dateipfad</param>
        /// <param name="inhalt">Dateiinhalt anhand dem Encoding</param>
        /// <param name="inhaltEncoding">Zu ermittelndes Encoding welches an die Datei uebergeben wird</param>
        /// <returns></returns>
        public static bool DateiAnlegen(string pfad, string inhalt, Encoding inhaltEncoding)
        {
            if (File.Exists(pfad))
                File.Delete(pfad);

            File.WriteAllText(pfad, inhalt, inhaltEncoding);
            return true;
        }
        /// <summary>
        /// Ermittelt Directoryfiles aus dem Ordner
        /// </summary>
        /// <param name="directory"></param>
        /// <returns></returns>
        public static DirectoryInfo GetDirectoryInfoFromDirectory(string directory)
        {
            if (!Directory.Exists(directory))
                throw new DirectoryNotFoundException("Verzeichnis existiert nicht.");

            return new DirectoryInfo(directory);
        }
        /// <summary>
        /// loescht das zu uebergebende Verzeichnis und alle enthaltenen Dateien
        /// </summary>
        /// <param name="pfad"></param>
        /// <returns></returns>
        public static bool VerzeichnisLoeschen(string pfad)
        {
            if (!Directory.Exists(pfad))
                return true;

            try
            {
                Directory.Delete(pfad, true);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Liefert die Einträge der benoetigten Section (z.b. Kunden) aus der ini Datei
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="section"></param>
        /// <returns></returns>
        public static Array GetIniFileAndReadSection(string fileName, IniSections section)
        {
            FileInfo fi = GetFileInfoFromFile(fileName);
            string[] allLines = File.ReadAllLines(fileName);
            int lineNumber = 1; 
            foreach (string line in allLines)
            {
                if (line.ToUpper() == "[" + section.ToString().ToUpper() + "]")
                {
                    if (line.StartsWith("[") & line.EndsWith("]"))
                    {
                        break;
                    }
                    else { lineNumber++; }
                }
                else
                    lineNumber++;
            }

            List<string> neuArr = new List<string>();

            while (lineNumber > 0 && lineNumber < allLines.Length)
            {
                if (allLines[lineNumber] != string.Empty && !allLines[lineNumber].Contains("["))
                {
                    string[] strArr = allLines[lineNumber].Split(new[] { '=' }, 2);
                    if (Information.IsNumeric(strArr[0]))
                        neuArr.Add(strArr[1]);
                    lineNumber += 1;
                }
                else
                {
                    lineNumber = 0;
                }
            }
                    
            return neuArr.ToArray();
        }
        public static int GetZeilenAnzahl(string dateiName)
        {
            if (!File.Exists(dateiName))
                return 0;

            return File.ReadAllLines(dateiName).Length;
        }

        public static int GetSpaltenAnzahl(string dateiName, string[] delimeter, int lesenAbZeile = 1)
        {
            if (!File.Exists(dateiName))
                return 0;

            if (lesenAbZeile < 1)
                return 0;

            if (delimeter.Length == 0)
                return 0;

            var zeilen = File.ReadAllLines(dateiName);

            if (lesenAbZeile > zeilen.Length)
                return 0;

            foreach (string del in delimeter)
            {
                char delimi = Conversions.ToChar(del);
                int anzSpalten = zeilen[lesenAbZeile - 1].Split(delimi).Length;
                if (anzSpalten > 1)
                    return anzSpalten;
            }
            return 0;
        }
        /// <summary>
        /// Ermittelt die vorhanden Directory aus dem Verzeichnis und liefert eine Liste mit den DirectoryInfos zurueck
        /// </summary>
        /// <param name="dirName"></param>
        /// <returns></returns>
        public static List<DirectoryInfo> GetDirectories(string dirName)
        {
            if (!Directory.Exists(dirName))
                throw new DirectoryNotFoundException("Verzeichnis existiert nicht.");

            List<DirectoryInfo> dirList = new List<DirectoryInfo>();

            string[] allDir = Directory.GetDirectories(dirName);

            if (allDir.Count() > 0)
            {
                foreach (string d in allDir)
                    dirList.Add(new DirectoryInfo(d));
            }
            return dirList;
        }
        /// <summary>
        /// erstellt eine Datei in einem Zielpfad mit dem entsprechenden Inhalt
        /// </summary>
        /// <param name="dateiName"></param>
        /// <param name="text"></param>
        public static void SchreibeTextInDatei(string dateiName, string text)
        {
            if (!File.Exists(dateiName))
            {
                File.WriteAllText(dateiName, text + "\r\n");
            }
            else
            {
                File.AppendAllText(dateiName, text + "\r\n");
            }
        }
        /// <summary>
        /// liefert die DateiInfos aus dem Vergabepfad inlusive aller Unterordner
        /// </summary>
        /// <param name="directory"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public static List<FileInfo> GetFileListeFromDirectoryRecursiv(string directory, string filter = "*.*")
        {
            return new DirectoryInfo(directory).GetFiles(filter, SearchOption.AllDirectories).ToList();
        }
        public static void DeleteDateien(string ordner, string endung)
        {
            string[] filePaths = Directory.GetFiles(ordner, endung);
            foreach(string file in filePaths)
                File.Delete(file);
        }

    }
}
