/*
 * Shared base for the KaConnect converters. The constructor stores the user, service, storage
 * folder and encoding, and opens the database context for development or production depending on
 * isDebug. It then logs identifying entries and finally lists the storage folder's files into
 * _dateien, so derived constructors, which run afterwards, can count and process them at once.
 * InnerSetLogbucheintrag formats log entries and keeps the processed-line and error counters, and
 * InnerCheckDatevCsv validates a DATEV EXTF header line. The nested classes carry parsed headers,
 * bookings and PDF link data between these steps.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Data.SqlClient;
using Ralvitix.ModelsCS.Schnittstellen;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using KaConnectDienste = Ralvitix.DataCS.ZALLABEX_GLOBAL_API.KaConnectDienste;
using Ralvitix.LogikCS.Tools;

namespace Ralvitix.LogikCS.Konverter.KaConnect
{
    public abstract class KaConnectBasis
    {
        #region Eigenschaften
        /// <summary>
        /// Database context; which environment it targets depends only on _isDebug at construction.
        /// </summary>
        protected ZALLABEX_GLOBAL_API_Entities _entities;
        protected KaConnectUser _user { get; set; }
        protected KaConnectDienste _dienst { get; set; }
        protected string _speicherPfad { get; set; }
        /// <summary>
        /// Full paths of the files directly inside _speicherPfad, read once at the end of the
        /// constructor; files written later are not added.
        /// </summary>
        protected string[] _dateien { get; set; }
        protected Encoding _globalEncoding;
        /// <summary>
        /// Paths of every file a converter produces, for the caller to pick up.
        /// </summary>
        public List<string> ErgebnisDateien { get; set; } = new List<string>();
        /// <summary>
        /// Log text built by InnerSetLogbucheintrag, one line per entry, later handed to the log
        /// file generator.
        /// </summary>
        protected StringBuilder Logbuch { get; set; } = new StringBuilder();
        /// <summary>
        /// German culture used for all exact date parses.
        /// </summary>
        protected CultureInfo _deDE = new CultureInfo("de-DE");
        /// <summary>
        /// The counters are raised by the converters and by the log method's arguments;
        /// InhaltFehler only grows through anzahlAufgetreteneFehler.
        /// </summary>
        public int InhaltZeilen { get; set; }
        public int InhaltZeilenVerarbeitet { get; set; }
        public int InhaltManipulationen { get; set; }
        public int InhaltFehler { get; set; }
        /// <summary>
        /// File name of the DATEV document-link XML written into the storage folder.
        /// </summary>
        protected readonly string _datevBelegLinkXml = "document.xml";
        protected bool _isDebug = false;
        #endregion

        #region Konstruktoren
        public KaConnectBasis(KaConnectUser user, KaConnectDienste dienst, string speicherpfad, Encoding encoding, bool isDebug = false)
        {
            _user = user;
            _dienst = dienst;
            _speicherPfad = speicherpfad;
            _globalEncoding = encoding;
            _isDebug = isDebug;
            _entities = _isDebug ? new ZALLABEX_GLOBAL_API_Entities(env.development) : new ZALLABEX_GLOBAL_API_Entities(env.production);
            /// hier kommt im den Ausgangslogs eine leere Zeile
            InnerSetLogbucheintrag($"User-Id: {_user.Id}, Name: {_user.Vorname} {_user.Nachname}");
            InnerSetLogbucheintrag($"Dienst-Id: {_dienst.Id}, Name: {_dienst.DienstName}");
            // An empty text still gets the timestamp and a closing period, so this entry acts as a
            // separator in the log.
            InnerSetLogbucheintrag("");
            // Listed after the log entries. Directory.GetFiles without a pattern returns only
            // top-level files, without recursing.
            _dateien = Directory.GetFiles(_speicherPfad);
        }
        #endregion

        #region allgemeine Methoden
        /// <summary>
        /// Format eines Logbucheintrags in diesem KaConnect-Dienst
        /// </summary>
        /// <param name="text">Text, der protokolliert werden soll.</param>
        /// <param name="geleseneZeilen">Anzahl der gelesenen Zeilen (wenn z.B. Tabellen analysiert werden)</param>
        /// <param name="anzahlAufgetreteneFehler">Anzahl der Fehler, die aufgetreten sind.</param>
        protected void InnerSetLogbucheintrag(string text, int geleseneZeilen = 0, int anzahlAufgetreteneFehler = 0)
        {
            // One trailing period is removed and one is added back below, so texts with and
            // without a final period give the same entry. With errors, the entry ends with ",
            // Fehler: 1." instead.
            if (text.EndsWith(".")) text = text.Substring(0, text.Length - 1);
            // geleseneZeilen feeds InhaltZeilenVerarbeitet, not InhaltZeilen.
            if (geleseneZeilen > 0) InhaltZeilenVerarbeitet += geleseneZeilen;
            if (anzahlAufgetreteneFehler > 0) InhaltFehler += anzahlAufgetreteneFehler;
            // The timestamp uses H and a dot before the seconds, so 9:05:07 appears as T9:05.07.
            var eintrag = $"\t{DateTime.Now:yyyy-MM-ddTH:mm.ss}: {text}";
            if (anzahlAufgetreteneFehler > 0) eintrag += $", Fehler: {anzahlAufgetreteneFehler}.";
            else eintrag += ".";
            Logbuch.AppendLine(eintrag);
        }

        /// <summary>
        /// Prüft, ob es sich bei der eingehenden Datei um eine Datev-Datei handelt.
        /// </summary>
        /// <param name="dateiName">Datei, die überprüft werden soll.</param>
        /// <returns>true, wenn es sich um eine Datev-Datei handelt.</returns>
        protected bool InnerCheckDatevCsv(string dateiName)
        {
            // Reads the whole file, although only the first line is examined.
            var fi = new FileInfo(dateiName);
            var lines = File.ReadAllLines(fi.FullName, _globalEncoding);

            /// Pruefungen bzw. Tests des Headers:
            /// 1. Beginnt er mit "EXTF"? Von dort können lt. Interfaceanforderung von Datev alle weiteren Steps durchgeführt werden
            /// 2. Ist eine gültige Datev-Version vorhanden?
            /// 3. Ist Datum von einwandfrei? (=valider Stapel)
            /// 4. Ist Datum bis einwandfrei? (=valider Stapel)
            /// 5. Ist der Beginn des Wirtschaftsjahrs einwandfrei?

            if (!lines[0].StartsWith("\"EXTF"))
            {
                // Every failure logs 1 read line and 1 error, raising InhaltZeilenVerarbeitet and
                // InhaltFehler by one each, and returns false at once.
                InnerSetLogbucheintrag($"Datei wurde nicht als Datev-Datei erkannt.", 1, 1);
                return false;
            }
            var header = ToolsAllgemein.ReadDatevHeaderFromFile(lines[0]);
            // A version number of 0 is treated like an unreadable header.
            if (header == null || header.Versionsnummer == 0)
            {
                InnerSetLogbucheintrag($"Datev-Header der Datei {fi.Name} konnte nicht gelesen oder ausgewertet werden.", 1, 1);
                return false;
            }
            InnerSetLogbucheintrag($"Datev-Version in der Datei {fi.Name} ermittelt: {header.Versionsnummer}");
            // All three dates must be exact yyyyMMdd; only success matters, not the parsed value.
            // For example, 20230701 passes while 2023-07-01 fails.
            if (!DateTime.TryParseExact(header.DatumVon, "yyyyMMdd", _deDE, DateTimeStyles.None, out var ausgabeDatum))
            {
                InnerSetLogbucheintrag($"Beginn der Periode des Stapels in der Datei {fi.Name} kann nicht ermittelt werden", 1, 1);
                return false;
            }
            if (!DateTime.TryParseExact(header.DatumBis, "yyyyMMdd", _deDE, DateTimeStyles.None, out ausgabeDatum))
            {
                InnerSetLogbucheintrag($"Ende der Periode des Stapels in der Datei {fi.Name} kann nicht ermittelt werden", 1, 1);
                return false;
            }
            if (!DateTime.TryParseExact(header.WirtschaftsjahrBeginn, "yyyyMMdd", _deDE, DateTimeStyles.None, out ausgabeDatum))
            {
                InnerSetLogbucheintrag($"Der Beginn des Wirtschaftsjahres in der Datei {fi.Name} kann nicht ermittelt werden", 1, 1);
                return false;
            }
            // On success, InhaltZeilen rises by 1 and InhaltZeilenVerarbeitet by 2: once here and
            // once through the log call's geleseneZeilen.
            InhaltZeilen++;
            InhaltZeilenVerarbeitet++;
            InnerSetLogbucheintrag($"Header-Zeile in der Datei in der Datei {fi.Name} gelesen und ausgewertet", 1);
            return true;
        }
        #endregion

        #region innere Klassen
        /// <summary>
        /// Holds one CSV's parsed header, its column header line and its bookings;
        /// ExtfAmaInvoicePaket also uses it for the merged result.
        /// </summary>
        protected class InnerDatevContainer
        {
            public Ralvitix.ModelsCS.GlobalRalvitixApi.Datev.Header Header { get; set; } = new Ralvitix.ModelsCS.GlobalRalvitixApi.Datev.Header();
            public string Tabellenkopf { get; set; } = string.Empty;
            public List<InnerDatevBuchungssatz> Buchungssaetze { get; set; } = new List<InnerDatevBuchungssatz>();
        }
        /// <summary>
        /// One booking line: the raw text written back to the output, the date built from field
        /// index 9, and field index 10 used to find a PDF.
        /// </summary>
        protected class InnerDatevBuchungssatz
        {
            public string RohDaten { get; set; } // Buchungssatz direkt wie aus CSV-Datei
            public DateTime BuchungsDatum { get; set; }
            public string Belegfeld1 { get; set; } = string.Empty;
        }
        /// <summary>
        /// One booking-to-PDF link, rendered as a document element in document.xml; Datum is the
        /// booking month in yyyy/MM form, used as the third repository level.
        /// </summary>
        protected class InnerDatevXmlDaten
        {
            public string BelegNummer { get; set; } = string.Empty;
            public string Guid { get; set; } = string.Empty;
            public string PdfDateiName { get; set; } = string.Empty;
            public string Datum { get; set; } = string.Empty;
        }
        #endregion
    }
}
