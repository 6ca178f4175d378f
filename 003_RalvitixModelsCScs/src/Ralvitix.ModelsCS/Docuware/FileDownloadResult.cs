using System;

namespace Ralvitix.ModelsCS.Docuware
{
    /// <summary>
    /// Carries one download: content stream, MIME type and file name. ContentLength is typed as
    /// object, so it may hold a long or nothing.
    /// </summary>
    public class FileDownloadResult
    {
        // MIME-Type, z. B. "application/pdf"
        public string ContentType { get; set; }

        // Ziel-Dateiname im Browser, z. B. "Rechnung_1234.pdf"
        public string FileName { get; set; }

        // Optional: Dateigröße in Bytes (object → kann long sein)
        public object ContentLength { get; set; }

        // Eigentlicher Inhalt
        public System.IO.Stream Stream { get; set; }
    }
}
