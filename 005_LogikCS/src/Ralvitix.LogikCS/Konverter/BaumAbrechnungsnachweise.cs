/*
 * Converts a cleaned CSV of settlement statements into Addison booking records, up to four per
 * row. InnerReadFromFile, run from the constructor, skips short rows, rows with an unreadable date
 * and rows dated before 2026, then checks the fiscal year and resolves one debit and four credit
 * accounts by property name. It builds one record for each nonzero amount among the Forderung,
 * Ab-/Zusetzungen, Verrechnungen and Gebühren columns, with FormatAbrechnungsnummer and
 * ParseEuroBetrag preparing the document number and amounts. Each row's records go to
 * Buchungsstapel, AddisonBuchungen and DatumsListe; a missing fiscal year stops reading, and the
 * constructor then skips InnerDatevDatenErstellen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

using Microsoft.VisualBasic.FileIO;

using Ralvitix.DataCS;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;

using Ralvitix.LogikCS;
using Ralvitix.LogikCS.Tools;

using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Import.Schnittstellen;

using System.Data;

namespace Ralvitix.LogikCS.Konverter
{
    /// <summary>
    /// Konverter für Baum-Abrechnungsnachweise (Dienstleister-Gutschriften)
    /// Konvertiert je Zeile der CSV-Datei bis zu vier Buchungssätze je Abrechnungsnummer.
    /// 
    /// CSV-Struktur: Belegdatum;Abrechnungsnummer;Forderung;AbUndZusetzungen;Verrechnungen;Gebuehren
    /// Zeilen mit Belegdatum vor 2026 werden ignoriert; fehlt das Wirtschaftsjahr, wird die Datei übersprungen.
    /// </summary>
    public class BaumAbrechnungsnachweise : DatevBase, IReaderBase
    {
        /// <summary>
        /// Skip-Flag: Wenn kein Wirtschaftsjahr für das Belegdatum gefunden wird,
        /// wird die gesamte Datei übersprungen.
        /// </summary>
        private bool _dateiUebersprungen = false;

        // Eigenschaftsnamen für die Kontenermittlung (GetKontoByProperty):
        private const string PROP_SOLLKONTO = "Baum_Sollkonto";        // Sollkonto aller Buchungssätze
        private const string PROP_HABEN_FORDERUNG = "Baum_HabenForderung";     // Forderung           → Betrag (3. Spalte)
        private const string PROP_HABEN_AB_ZUSETZUNGEN = "Baum_HabenAbZusetzungen";   // AbUndZusetzungen    → Betrag (4. Spalte)
        private const string PROP_HABEN_VERRECHNUNGEN = "Baum_HabenVerrechnungen";   // Verrechnungen       → Betrag (5. Spalte)
        private const string PROP_HABEN_GEBUEHREN = "Baum_HabenGebuehren";       // Gebuehren           → Betrag (6. Spalte)

        /// <summary>
        /// All reading runs in the constructor; DATEV data is only built if no row hit a missing
        /// fiscal year.
        /// </summary>
        public BaumAbrechnungsnachweise(vFirmenZuParser parser) : base(parser)
        {
            InnerReadFromFile();
            if (!_dateiUebersprungen) InnerDatevDatenErstellen();
        }

        /// <summary>
        /// Gemeinsame Einlese-/Erzeugungsroutine je Datensatz der CSV.
        /// </summary>
        public void InnerReadFromFile()
        {
            StreamWriter bereinigterInhalt = ToolsAllgemein.CleanDateiInhalt(_parser);
            // The parser reads from the base stream of the writer returned by CleanDateiInhalt,
            // starting at that stream's current position.
            using (var csvparser = new TextFieldParser(bereinigterInhalt.BaseStream, _parser.Encoding))
            {
                {
                    csvparser.TextFieldType = FieldType.Delimited;
                    csvparser.Delimiters = new string[] { _parser.ParserTrenner };
                    // Quoted fields may contain the delimiter without being split.
                    csvparser.HasFieldsEnclosedInQuotes = true;
                }

                while (!csvparser.EndOfData)
                {
                    string[] feld = csvparser.ReadFields() ?? Array.Empty<string>();
                    // Rows with fewer than six fields are skipped without a log, so the fixed
                    // indices 0 to 5 below are always present.
                    if (feld.Length < 6) continue; // Unvollständige Zeile

                    string datum = feld[0]?.Trim() ?? string.Empty; // Belegdatum
                    string nrRaw = feld[1]?.Trim() ?? string.Empty; // Abrechnungsnummer (Rohwert)

                    bool istErkannt = false;
                    // Rows whose date cannot be read are skipped silently, so a header line with a
                    // column title in the first field passes through here without effect.
                    DateTime belegdatum = DatumsHelfer.DatumParsen(datum, ref istErkannt, _parser, "de-DE");
                    if (!istErkannt)
                    {
                        continue;
                    }

                    // Only rows from 2026 on are booked; earlier rows are ignored rather than
                    // aborting the file.
                    if (belegdatum.Year < 2026)
                        continue;

                    // Wirtschaftsjahr prüfen — wenn nicht vorhanden → Datei überspringen
                    if (!_kontenErmittler.HatWirtschaftsjahr(belegdatum))
                    {
                        InnerLog($"Kein Wirtschaftsjahr fuer {belegdatum:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", FehlerArten.Abbruch);
                        _dateiUebersprungen = true;
                        // Records from earlier rows remain in Daten, but because the flag is set
                        // the constructor builds no DATEV data.
                        return;
                    }
                    // Abrechnungsnummer formatieren ("/" vor den letzten 2 Stellen)
                    string formatierteNr = FormatAbrechnungsnummer(nrRaw);

                    // Sachkonten aus dem Wirtschaftsjahr des Belegdatums
                    string sollKonto = _kontenErmittler
                        .GetKontoByProperty(PROP_SOLLKONTO, belegdatum).ToString();
                    // Every account lookup uses the row's date, so rows from different fiscal
                    // years can post to different accounts.
                    string habenForderung = _kontenErmittler
                        .GetKontoByProperty(PROP_HABEN_FORDERUNG, belegdatum).ToString();
                    string habenAbZusetzungen = _kontenErmittler
                        .GetKontoByProperty(PROP_HABEN_AB_ZUSETZUNGEN, belegdatum).ToString();
                    string habenVerrechnungen = _kontenErmittler
                        .GetKontoByProperty(PROP_HABEN_VERRECHNUNGEN, belegdatum).ToString();
                    string habenGebuehren = _kontenErmittler
                        .GetKontoByProperty(PROP_HABEN_GEBUEHREN, belegdatum).ToString();

                    // Beträge parsen; bei 0 wird keine Buchung erzeugt
                    decimal forderung = ParseEuroBetrag(feld[2]);
                    // Unparsable amounts become 0, so a malformed cell produces no booking rather
                    // than an error.
                    decimal abZusetzungen = ParseEuroBetrag(feld[3]);
                    decimal verrechnungen = ParseEuroBetrag(feld[4]);
                    decimal gebuehren = ParseEuroBetrag(feld[5]);

                    string belegdatumText = belegdatum.ToString("dd.MM.yyyy");

                    List<AddisonBuchungssatz> saetze = new List<AddisonBuchungssatz>();

                    // Each amount that is not 0 gets its own record with the same date, document
                    // number and debit account; only the credit account, amount and text differ,
                    // and negative amounts keep their sign.
                    if (forderung != 0)
                    {
                        AddisonBuchungssatz forderungsSatz = new AddisonBuchungssatz();
                        forderungsSatz.BelegDatum = belegdatumText;
                        forderungsSatz.BuchungsDatum = belegdatumText;
                        forderungsSatz.Beleg1 = formatierteNr;
                        forderungsSatz.Betrag = forderung;
                        forderungsSatz.SollKonto = sollKonto;
                        forderungsSatz.HabenKonto = habenForderung;
                        forderungsSatz.Buchungstext = "Forderung | " + formatierteNr + " |";
                        saetze.Add(forderungsSatz);
                    }

                    if (abZusetzungen != 0)
                    {
                        AddisonBuchungssatz abZusetzungenSatz = new AddisonBuchungssatz();
                        abZusetzungenSatz.BelegDatum = belegdatumText;
                        abZusetzungenSatz.BuchungsDatum = belegdatumText;
                        abZusetzungenSatz.Beleg1 = formatierteNr;
                        abZusetzungenSatz.Betrag = abZusetzungen;
                        abZusetzungenSatz.SollKonto = sollKonto;
                        abZusetzungenSatz.HabenKonto = habenAbZusetzungen;
                        abZusetzungenSatz.Buchungstext = "Ab- und Zusetzungen | " + formatierteNr + " |";
                        saetze.Add(abZusetzungenSatz);
                    }

                    if (verrechnungen != 0)
                    {
                        AddisonBuchungssatz verrechnungenSatz = new AddisonBuchungssatz();
                        verrechnungenSatz.BelegDatum = belegdatumText;
                        verrechnungenSatz.BuchungsDatum = belegdatumText;
                        verrechnungenSatz.Beleg1 = formatierteNr;
                        verrechnungenSatz.Betrag = verrechnungen;
                        verrechnungenSatz.SollKonto = sollKonto;
                        verrechnungenSatz.HabenKonto = habenVerrechnungen;
                        verrechnungenSatz.Buchungstext = "Verrechnungen | " + formatierteNr + " |";
                        saetze.Add(verrechnungenSatz);
                    }

                    if (gebuehren != 0)
                    {
                        AddisonBuchungssatz gebuehrenSatz = new AddisonBuchungssatz();
                        gebuehrenSatz.BelegDatum = belegdatumText;
                        gebuehrenSatz.BuchungsDatum = belegdatumText;
                        gebuehrenSatz.Beleg1 = formatierteNr;
                        gebuehrenSatz.Betrag = gebuehren;
                        gebuehrenSatz.SollKonto = sollKonto;
                        gebuehrenSatz.HabenKonto = habenGebuehren;
                        gebuehrenSatz.Buchungstext = "Gebühren inkl. MwSt. | " + formatierteNr + " |";
                        saetze.Add(gebuehrenSatz);
                    }

                    // The row's records feed three parallel lists; DatumsListe gets each record's
                    // date by parsing its dd.MM.yyyy text back.
                    Daten.Buchungsstapel.AddRange(saetze.Select(p => p.DatevBuchungsstapel).ToArray());
                    Daten.AddisonBuchungen.AddRange(saetze);
                    Daten.DatumsListe.AddRange(saetze.Select(p => DatumsTools.TryParse(p.BelegDatum, "de")).ToArray());
                }
            }
        }

        /// <summary>
        /// Fügt vor den letzten 2 Stellen der Rohnummer einen "/" ein.
        /// Kürzere oder leere Werte werden unverändert zurückgegeben.
        /// </summary>
        public static string FormatAbrechnungsnummer(string rawNr)
        {
            // Values shorter than three characters, or blank, are returned unchanged and null
            // becomes empty; '12345678' becomes '123456/78'.
            if (string.IsNullOrWhiteSpace(rawNr) || rawNr.Length < 3)
                return rawNr ?? string.Empty;
            int slashPos = rawNr.Length - 2;
            return rawNr.Substring(0, slashPos) + "/" + rawNr.Substring(slashPos);
        }

        /// <summary>
        /// Entfernt Leerraum sowie "€" und "EUR" und parst den Betrag mittels InvariantCulture.
        /// Komma wird als Dezimaltrennzeichen behandelt; sind Punkt und Komma vorhanden, gilt der Punkt als Tausendertrenner.
        /// </summary>
        public static decimal ParseEuroBetrag(string wert)
        {
            // Whitespace, 'EUR' (case-sensitive) and '€' are removed, then separators are unified
            // for invariant parsing: '1.234,56 €' gives 1234.56, '12,5' gives 12.5, '1.234' (each
            // dot group three digits) gives 1234, while '12.50' keeps its dot and gives 12.50.
            if (string.IsNullOrWhiteSpace(wert))
                return 0m;

            // Leerraum sowie das Euro-Suffix entfernen:
            string bereinigt = new string(wert.Where(c => !char.IsWhiteSpace(c)).ToArray())
                                 .Replace("€", string.Empty)
                                 .Replace("EUR", string.Empty);

            // Dezimaltrennzeichen auf Punkt vereinheitlichen
            if (bereinigt.Contains(",") && bereinigt.Contains("."))
                bereinigt = bereinigt.Replace(".", string.Empty).Replace(",", ".");
            else if (bereinigt.Contains(","))
                bereinigt = bereinigt.Replace(",", ".");
            else if (bereinigt.Contains(".") && bereinigt.Split('.').Skip(1).All(t => t.Length == 3))
                bereinigt = bereinigt.Replace(".", string.Empty);

            decimal result;
            // NumberStyles.Number allows a leading sign, so '-1.234,56' returns -1234.56; anything
            // still unparsable returns 0.
            return decimal.TryParse(bereinigt,
                                     NumberStyles.Number,
                                     CultureInfo.InvariantCulture,
                                     out result) ? result : 0m;
        }
    }
}
