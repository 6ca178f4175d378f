using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using System.IO;

namespace Ralvitix.LogikCS.Tools.Logger
{
    /// <summary>
    /// Stellt einen Logger zur Verfügung, der die übergebenen Textnachrichten in eine Datei schreibt.
    /// </summary>
    public class FileLogger : ILogger
    {
        /// <summary>
        /// Der Writer für die logging-Datei
        /// </summary>
        private StreamWriter writer;

        /// <summary>
        /// Der Pfad, wo die logging-Datei liegt.
        /// </summary>
        private readonly string filepath;

        public string FilePath => filepath;

        public LoggerConfiguration Configuration { get; set; } = new LoggerConfiguration();

        /// <summary>
        /// Erzeugt eine neue Instanz des FileLoggers.
        /// </summary>
        /// <param name="filepath">Der Pfad, wo die logging-Datei liegt oder liegen soll.</param>
        /// <param name="overrideExistingFile">Ob die Datei, die bisher am Pfad liegt, überschrieben oder angehängt werden soll. (default false) (anhängen)</param>
        public FileLogger(string filepath, bool overrideExistingFile = false)
        {
            // For a bare file name GetDirectoryName returns an empty string, meaning the current
            // directory, so nothing is created.
            string pfad = Path.GetDirectoryName(filepath);
            if (!string.IsNullOrEmpty(pfad) && !Directory.Exists(pfad))
            {
                Directory.CreateDirectory(pfad);
            }

            if (overrideExistingFile)
            {
                // This runs after the directory exists, since File.Delete throws for a missing
                // directory but not for a missing file.
                File.Delete(filepath);
            }

            this.filepath = filepath;
            // The writer always appends; overriding is done only by the delete above. AutoFlush
            // pushes every line to the file immediately.
            this.writer = new StreamWriter(filepath, append: true, System.Text.Encoding.UTF8)
            {
                AutoFlush = true
            };
        }

        public void Log(string text, FehlerArten fehlerArt)
        {
            if (Configuration.ShouldIgnoreFehlerart(fehlerArt)) return;
            writer.WriteLine(Configuration.GetConfiguredLog(text, fehlerArt));
        }

        public void EmptyLine(int anzahl = 1)
        {
            for (int i = 0; i < anzahl; i++)
            {
                writer.WriteLine();
            }
        }

        /// <summary>
        /// The writer has to be closed first because its open stream holds the file. A new writer
        /// on the same path lets logging continue.
        /// </summary>
        public void Clear()
        {
            writer.Close();
            File.Delete(filepath);
            writer = new StreamWriter(filepath, append: true, System.Text.Encoding.UTF8)
            {
                AutoFlush = true
            };
        }

        public void Flush()
        {
            writer.Flush();
        }

        /// <summary>
        /// After this the writer is disposed, so further Log, EmptyLine or Flush calls throw
        /// ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
            Flush();
            writer.Dispose();
        }
    }
}
