using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using System;
using System.IO;

namespace Ralvitix.LogikCS.Tools.Logger
{
    /// <summary>
    /// Stellt einen Logger zur Verfügung, der die übergebenen Textnachrichten in eine Datei schreibt.
    /// </summary>
    public class StreamlessFileLogger : ILogger
    {
        /// <summary>
        /// Der Pfad, wo die logging-Datei liegt.
        /// </summary>
        private readonly string filepath;

        public string FilePath => filepath;

        public LoggerConfiguration Configuration { get; set; } = new LoggerConfiguration();

        /// <summary>
        /// Erzeugt eine neue Instanz des FileLoggers ohne stream-Instanz.
        /// Damit werden Probleme bei langem Offenhalten von Dateien umgangen.
        /// </summary>
        /// <param name="filepath">Der Pfad, wo die logging-Datei liegt oder liegen soll.</param>
        /// <param name="overrideExistingFile">Ob die Datei, die bisher am Pfad liegt, überschrieben oder angehängt werden soll. (default false) (anhängen)</param>
        public StreamlessFileLogger(string filepath, bool overrideExistingFile = false)
        {
            // An empty directory part means the current directory, so nothing is created.
            string pfad = Path.GetDirectoryName(filepath);
            if (!string.IsNullOrEmpty(pfad) && !Directory.Exists(pfad))
            {
                Directory.CreateDirectory(pfad);
            }

            if (overrideExistingFile)
            {
                File.Delete(filepath);
            }

            this.filepath = filepath;
        }

        public void Log(string text, FehlerArten fehlerArt)
        {
            if (Configuration.ShouldIgnoreFehlerart(fehlerArt)) return;
            // Opens, appends and closes the file on every call, so no handle stays open between
            // entries, and a missing file is created. The default encoding is UTF-8 without a BOM.
            File.AppendAllLines(filepath, new string[] { Configuration.GetConfiguredLog(text, fehlerArt) });
        }

        public void EmptyLine(int anzahl = 1)
        {
            // All line breaks are built first so the file is opened only once. Example: anzahl 2
            // appends two Environment.NewLine; zero or less appends an empty string, which still
            // creates the file.
            string line = string.Empty;
            for (int i = 0; i < anzahl; i++)
            {
                line += Environment.NewLine;
            }
            File.AppendAllText(filepath, line);
        }

        public void Clear()
        {
            // A missing file raises no error; the next Log creates it again.
            File.Delete(filepath);
        }

        // ohne stream unnötig.
        public void Flush()
        {

        }

        /// <summary>
        /// There is nothing to release, because no file handle is held between calls.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
