/*
 * Checks whether a newly produced EXTF export in a zip matches the latest related export of the
 * other kind for the same customer, by comparing their Belegfeld1 values (field index 10), and
 * records the outcome on the queue row. PruefeUndVermerke gates on parser kind and start date,
 * picks the counterpart closest in processing time, reads both zips through
 * InnerLiesBelegfeld1AusZip and computes the share of its own values found in the counterpart.
 * Once a file and zip path are present, each outcome, including a caught exception, goes through
 * the local SpeichereErgebnis, which writes four columns with raw SQL.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Microsoft.VisualBasic.FileIO;

namespace Ralvitix.LogikCS.Tools
{
    public static class Anbindungspruefung
    {
        /// <summary>
        /// Returns without writing anything when the file or its zip path is missing. Exceptions
        /// raised during the check are caught and stored as a failed check instead of reaching the
        /// caller.
        /// </summary>
        public static void PruefeUndVermerke(Warteschlange datei, DateTime? parserStartDatum, long? parserArtId, string eigenerZipPfad, string ausgabePfad, ZALLABEX_GLOBAL_API_Entities entities, Action<string, string> logger = null)
        {
            try
            {
                if (datei == null || string.IsNullOrEmpty(eigenerZipPfad)) return;

                // Only parser kinds 1 and 2 take part; any other kind, or a missing start date,
                // stores "not required" with empty result, details and date.
                if (!(parserStartDatum.HasValue && (parserArtId == 1 || parserArtId == 2)))
                {
                    SpeichereErgebnis(false, null, null);
                    return;
                }

                int tageAb = InnerLiesConfigInt(entities, "AnbindungspruefungTageAbStart", 90);
                // Uses calendar days only, so the time of day does not matter. With the default
                // limit of 90, a start 100 days ago is skipped. A start date in the future gives a
                // negative age and is skipped too.
                double alterTage = (DateTime.Today - parserStartDatum.Value.Date).TotalDays;
                if (alterTage < 0 || alterTage > tageAb)
                {
                    SpeichereErgebnis(false, null, null);
                    return;
                }

                logger?.Invoke($"Anbindungspruefung: {datei.DateiNameOriginal} (KundenId={datei.KundenId}) ist {alterTage:0} Tage alt (Grenze {tageAb}) - Pruefung erforderlich.", "INFO");

                // Kind 1 is checked against kind 2 and the reverse; the message below calls kind 1
                // "Erloese" and kind 2 "Zahlungen".
                long gegenArtId = (parserArtId == 1) ? 2 : 1;

                // Candidates come from the same customer, excluding this row, and must be
                // processed, not deleted and have an output file name.
                var kandidaten = entities.Warteschlange.Where(x =>
                    x.KundenId == datei.KundenId &&
                    x.Id != datei.Id &&
                    x.Verarbeitet == true &&
                    x.Geloescht == null &&
                    x.DateiNameNachVerarbeitung != null &&
                    x.Parser.ParserArtId == gegenArtId).OrderBy(x => x.verarbeitetDatum).ToList();

                if (kandidaten.Count == 0)
                {
                    string meldung = "Keine verarbeitete Gegenquelle (" + (gegenArtId == 1 ? "Erloese" : "Zahlungen") + ") fuer diesen Mandanten gefunden - Datenlage fuer den Abgleich unvollstaendig.";
                    SpeichereErgebnis(true, false, meldung);
                    logger?.Invoke($"Anbindungspruefung: {datei.DateiNameOriginal} - {meldung}", "WARNUNG");
                    return;
                }

                DateTime eigenesDatum = datei.verarbeitetDatum.HasValue ? datei.verarbeitetDatum.Value : DateTime.Now;
                // Picks the candidate whose processing time is closest to this file's time. A
                // candidate without a date counts as DateTime.MinValue, so it is picked last. The
                // sort is stable, so ties keep the earlier processing order from the query.
                var gegen = kandidaten.OrderBy(x => Math.Abs((x.verarbeitetDatum.HasValue ? x.verarbeitetDatum.Value : DateTime.MinValue).Ticks - eigenesDatum.Ticks)).First();

                // The same account-length filter is applied to both files so that their value sets
                // are comparable.
                int? personenkontoLaenge = InnerLiesPersonenkontoLaenge(entities, datei.KundenId);
                HashSet<string> eigene = InnerLiesBelegfeld1AusZip(eigenerZipPfad, personenkontoLaenge);
                HashSet<string> gegenBelegfelder = InnerLiesBelegfeld1AusZip(Path.Combine(ausgabePfad, gegen.DateiNameNachVerarbeitung), personenkontoLaenge);
                if (eigene == null || gegenBelegfelder == null)
                {
                    string meldung = "Belegfeld1 konnte aus einer der beiden EXTF-Dateien nicht gelesen werden (Datei nicht gefunden oder kein lesbares EXTF-Format).";
                    SpeichereErgebnis(true, false, meldung);
                    logger?.Invoke($"Anbindungspruefung: {datei.DateiNameOriginal} - {meldung}", "WARNUNG");
                    return;
                }

                if (eigene.Count == 0)
                {
                    string meldung = "Erzeugte Datei enthaelt keine Buchungszeilen (Belegfeld1 leer) - Abgleich nicht moeglich.";
                    SpeichereErgebnis(true, false, meldung);
                    return;
                }

                // Counts own values that also occur in the counterpart. For example, 42 of 50
                // gives 84.0%, which passes the default minimum of 80.
                int treffer = eigene.Count(b => gegenBelegfelder.Contains(b));
                double quote = 100.0 * treffer / eigene.Count;
                int minQuote = InnerLiesConfigInt(entities, "AnbindungspruefungMindestTrefferquote", 80);
                bool bestanden = quote >= minQuote;
                string details = $"Belegfeld1-Abgleich gegen {gegen.DateiNameOriginal}: {treffer}/{eigene.Count} Treffer ({quote:0.0}%), " +
                                 $"Mindest-Trefferquote {minQuote}% - {(bestanden ? "bestanden" : "NICHT bestanden")}.";
                SpeichereErgebnis(true, bestanden, details);
                logger?.Invoke($"Anbindungspruefung: {datei.DateiNameOriginal} - {details}", bestanden ? "INFO" : "WARNUNG");
            }
            catch (Exception ex)
            {
                SpeichereErgebnis(true, false, $"Anbindungspruefung selbst fehlgeschlagen: {ex.GetType().Name}: {ex.Message}");
                logger?.Invoke($"Anbindungspruefung fuer {datei?.DateiNameOriginal} fehlgeschlagen: {ex.Message}", "FEHLER");
            }

            // Captures datei, entities and logger from the enclosing method. The check date is set
            // only when a check was required. A failed save is only logged, so the method still
            // returns normally.
            void SpeichereErgebnis(bool erforderlich, bool? bestandenWert, string detailText)
            {
                try
                {
                    DateTime? pruefungDatum = erforderlich ? DateTime.Now : (DateTime?)null;
                    // The positional arguments map to @p0 to @p4 in order, and null values are
                    // sent as DBNull.
                    entities.Database.ExecuteSqlCommand(
                        "UPDATE Warteschlange SET PruefungErforderlich = @p1, PruefungBestanden = @p2, PruefungDetails = @p3, PruefungDatum = @p4 WHERE Id = @p0",
                        datei.Id,
                        erforderlich,
                        (object)bestandenWert ?? DBNull.Value,
                        (object)detailText ?? DBNull.Value,
                        (object)pruefungDatum ?? DBNull.Value);
                }
                catch (Exception speicherFehler)
                {
                    logger?.Invoke($"Anbindungspruefung: Ergebnis fuer Zeile {datei.Id} konnte nicht gespeichert werden: {speicherFehler.Message}", "WARNUNG");
                }
            }
        }

        private static int InnerLiesConfigInt(ZALLABEX_GLOBAL_API_Entities entities, string name, int standard)
        {
            // Throws if more than one row has this name; inside the check, that ends up in the
            // catch and is stored as a failed check.
            string wert = entities.GlobalConfiguration.SingleOrDefault(x => x.Name == name)?.Wert;
            // A missing or non-numeric value falls back to the default.
            return int.TryParse(wert, out int ergebnis) ? ergebnis : standard;
        }

        private static int? InnerLiesPersonenkontoLaenge(ZALLABEX_GLOBAL_API_Entities entities, long kundenId)
        {
            int? sachkontoLaenge = entities.FirmenKunden.FirstOrDefault(x => x.Id == kundenId)?.DatevSachkontoLaenge;
            if (!sachkontoLaenge.HasValue) return null;
            // The personal-account length is one more than the configured general-ledger length;
            // for example, 4 gives 5. It returns null when the customer or the setting is missing,
            // and then no account filter is applied.
            return sachkontoLaenge.Value + 1;
        }

        private static HashSet<string> InnerLiesBelegfeld1AusZip(string zipPfad, int? personenkontoLaenge = null)
        {
            // The caller treats null as "file not readable".
            if (string.IsNullOrEmpty(zipPfad) || !File.Exists(zipPfad)) return null;

            var belegfelder = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            using (ZipArchive archiv = ZipFile.OpenRead(zipPfad))
            {
                // Only the first .csv entry in the archive is read.
                ZipArchiveEntry eintrag = archiv.Entries.FirstOrDefault(e => e.FullName.EndsWith(".csv", StringComparison.OrdinalIgnoreCase));
                if (eintrag == null) return null;

                using (Stream stream = eintrag.Open())
                using (var parser = new TextFieldParser(stream, Encoding.Default))
                {
                    parser.TextFieldType = FieldType.Delimited;
                    parser.Delimiters = new[] { ";" };

                    // Skips the first two records, the EXTF header and the column titles, before
                    // reading booking rows.
                    if (!parser.EndOfData) parser.ReadFields();
                    if (!parser.EndOfData) parser.ReadFields();

                    while (!parser.EndOfData)
                    {
                        string[] felder = parser.ReadFields();
                        // Rows with fewer than 11 fields or a blank Belegfeld1 are ignored.
                        if (felder == null || felder.Length <= 10 || string.IsNullOrWhiteSpace(felder[10])) continue;

                        if (personenkontoLaenge.HasValue)
                        {
                            // Keeps a row only if the account (index 6) or the contra account
                            // (index 7) has the personal-account length. With length 5, "10001"
                            // qualifies and "1200" does not.
                            bool kontoPasst = felder.Length > 6 && felder[6]?.Trim().Length == personenkontoLaenge.Value;
                            bool gegenkontoPasst = felder.Length > 7 && felder[7]?.Trim().Length == personenkontoLaenge.Value;
                            if (!kontoPasst && !gegenkontoPasst) continue;
                        }

                        // The set ignores case and trims values, so repeated values count once and
                        // the quote works on distinct values.
                        belegfelder.Add(felder[10].Trim());
                    }
                }
            }
            // An empty set is returned when no row qualifies; the caller then reports that no
            // booking rows were found.
            return belegfelder;
        }
    }
}
