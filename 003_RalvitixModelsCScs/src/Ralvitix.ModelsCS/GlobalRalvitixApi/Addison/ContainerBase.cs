/*
 * Holds the state of one DATEV file import: the raw text, file info, parsed header, origin and
 * text encoding. It also holds the Anwender with firm, login data and debug flag, the collected
 * document index and three counters. Anwender, DateiInhalt, Encoding, XmlBelegIndex and
 * LogFilePath start non-null, while DatevHeader and DateiInfo start as null.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.Addison
{
    /// <summary>
    /// Basisklasse von <see cref="Container"/>: die DATEV-Datei, ihr Anwender und die Zähler des Imports
    /// </summary>
    public class ContainerBase
    {
        public Anwender Anwender { get; set; } = new Anwender();
        public Header DatevHeader { get; set; }
        public string DateiInhalt { get; set; } = string.Empty;
        public FileInfo DateiInfo { get; set; }
        public DateiUrsprung DatevDateiUrsprung { get; set; }
        /// <summary>
        /// UTF-8 unless set otherwise.
        /// </summary>
        public Encoding Encoding { get; set; } = Encoding.UTF8;
        public List<BelegIndex> XmlBelegIndex { get; set; } = new List<BelegIndex>();
        /// <summary>
        /// The three counters all start at 0, and nothing in the class ties them to one another.
        /// </summary>
        public int ImportCounter { get; set; }
        public int ImportCounterBelege { get; set; }
        public int ImportCounterZeilen { get; set; }
        public string LogFilePath { get; set; } = string.Empty;
    }

    /// <summary>
    /// Anwender eines Containers: Firma, Api-Zugang und Debug-Schalter
    /// </summary>
    public class Anwender
    {
        public bool Debug { get; set; }
        /// <summary>
        /// Firma and LoginDaten have no initialiser, so a new Anwender has both as null.
        /// </summary>
        public Firmen Firma { get; set; }
        public LoginDaten LoginDaten { get; set; }
    }
}
