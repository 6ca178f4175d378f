using System.Collections.Generic;
using System.Text;

namespace Ralvitix.AddisonToKK.Models.Import
{
    /// <summary>
    /// Ein Bündel von Zeilen-Elementen zur Weitergabe der gelesenen und transformierten Daten
    /// einer Addison-Import-Datei für den Datenaustausch 
    /// zwischen den einzelnen Transformations-Routnen.
    /// Die einzelnen Importe an Konten von Addison
    /// werden beim Format, der Codierung und des Encodings angepasst.
    /// </summary>
    public class KontoStapel
    {
        /// <summary>
        /// ID der im Mapping von Ralvitix Konfiguration vorhanden ist.
        /// </summary>
        public int AddisonMandantId { get; set; }

        /// <summary>
        /// Wert des von Addison gem. Ordnung gelsenen Enkodings einer zu importierenden Datei.
        /// </summary>
        public string ImportQuelle { get; set; } = string.Empty;

        /// <summary>
        /// Enkodierung der zu importierenden Datei bzw. des Inhalts einer Datei.
        /// </summary>
        public Encoding Encoding { get; set; } = Encoding.Default;

        /// <summary>
        /// Name und Pgad zu einer temporären Datei für den Nachweis und die 
        /// Möglichkeit des manuellen Nachvollzugs. 
        /// </summary>
        public string TempPfad { get; set; } = string.Empty;

        /// <summary>
        /// Liste von Konto-Elementen, die die gesammelten Zeilen eines zu importierenden
        /// Datei-Inhalts enthält.
        /// </summary>
        public List<KontoSatz> AddisonKontos { get; set; }
    }
}
