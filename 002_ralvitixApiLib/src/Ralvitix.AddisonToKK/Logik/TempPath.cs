using System;
using System.IO;

namespace Ralvitix.AddisonToKK.Logik
{
    /// <summary>
    /// Diese Klasse implementiert IDisposable um im Using-Konstrukt einen temporären, einzigartige 
    /// Dateinamen zu erhalten, der im Abschluss des Using-Blocks gelöscht wird.
    /// </summary>
    public class TempPath : IDisposable
    {
        /// <summary>
        /// Diese Property hält den Dateipfad, welcher einzigartig im Dateisystem ist und automatisch mit Dispose() gelöscht wird.
        /// </summary>
        public string Pfad { get; set; }

        /// <summary>
        /// Konstruktor, mit dem bekannten Dateipfad. Wird in <see cref="TempPath.GetRandom(string)"/> bzw. <see cref="TempPath.CopyToRandomPath(string)"/> verwendet.
        /// </summary>
        /// <param name="path">Den Dateipfad bestimmen</param>
        public TempPath(string path)
        {
            this.Pfad = path;
        }       

        /// <summary>
        /// Die Datei "this.Pfad" wird gelöscht, falls die Datei existiert.
        /// </summary>
        public void Dispose()
        {
            // File.Delete does not throw when the file is already gone, so disposing twice does no
            // harm. It does throw when Pfad is null or empty.
            File.Delete(this.Pfad);
        }

        /// <summary>
        /// Diese Methode gibt einen TempPath zurück. Dabei ist der Pfad innerhalb einer IMMER einzigartigen Datei im Filesystem zu finden. Die meisten APIs brauchen keine Endung, von daher wird das weggelassen.
        /// </summary>
        /// <param name="path">Pfad, an den noch der Dateiname kommt. Default: aktuelles Arbeitsverzeichnis.</param>
        /// <returns></returns>
        public static TempPath GetRandom(string path = "")
        {
            Random rand = new Random();
            while (true)
            {
                // The number is appended directly without a separator: "C:\tmp" plus 12345 gives
                // "C:\tmp12345". A directory therefore needs a trailing separator. The default ""
                // yields a bare number in the working directory.
                string uniquePath = path + rand.Next();
                // Draws new numbers until one names no existing file.
                if (!File.Exists(uniquePath))
                {
                    // The placeholder text creates the file at once, so a later GetRandom call
                    // sees it as taken. Callers overwrite it.
                    File.WriteAllText(uniquePath, "temporaer blockiert");
                    return new TempPath(uniquePath);
                }
            };
        }

        /// <summary>
        /// Diese Methode kopiert die Datei und gibt einen TempPath zurück, wobei der Pfad zur neuen, einzigartigen Datei führt.
        /// </summary>
        /// <param name="path">Pfad zur Quelldatei</param>
        /// <returns>Copy-Pfad der Datei.</returns>
        public static TempPath CopyToRandomPath(string path)
        {
            Random rand = new Random();
            while (true)
            {
                string uniquePath = path + rand.Next();
                if (!File.Exists(uniquePath))
                {
                    // The copy lands beside the source, e.g. "beleg.pdf" becomes "beleg.pdf8812".
                    // File.Copy throws if the source is missing. Dispose deletes only the copy,
                    // never the source.
                    File.Copy(path, uniquePath);
                    return new TempPath(uniquePath);
                }
            };
        }

        /// <summary>
        /// Diese öffentliche Methode gibt den Pfad als String zurück.
        /// </summary>
        /// <param name="pfad">TempPath-Objekt, Wert der Pfad-Properti wird zurückgegeben</param>
        public static implicit operator string(TempPath pfad)
        {
            return pfad.Pfad;
        }

        /// <summary>
        /// Gibt den in der Property <code> Pfad </code> gespeicherten String-Wert zurück.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.Pfad;
        }
    }
}
