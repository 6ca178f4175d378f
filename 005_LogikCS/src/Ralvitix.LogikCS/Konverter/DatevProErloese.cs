/*
 * Reads the current file of the parser as a DATEV export, turns each booking of a
 * Buchungsstapel-category file into an AddisonBuchungssatz and appends it to
 * Daten.AddisonBuchungen. The constructor runs the reading step first and calls
 * InnerDatevDatenErstellen only if no step has set _dateiUebersprungen. That flag is set by a
 * non-empty read Protokoll, an unsupported format category, an unparsable Belegdatum, or a date
 * for which _kontenErmittler reports no Wirtschaftsjahr. Bookings appended before such a failure
 * stay in Daten. The sign and side of each amount follow the Soll/Haben flag and the header's
 * Sachkontenlaenge.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualBasic.FileIO;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Exceptions;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Container = Ralvitix.ModelsCS.GlobalRalvitixApi.Datev.Container;

namespace Ralvitix.LogikCS.Konverter
{
    public class DatevProErloese : DatevBase, IReaderBase
    {
        /// <summary>
        /// Set by every path that rejects the file; once true, the constructor does not call
        /// InnerDatevDatenErstellen.
        /// </summary>
        private bool _dateiUebersprungen;

        public DatevProErloese(vFirmenZuParser parser)
            : base(parser)
        {
            _dateiUebersprungen = false;

            // Reading must finish before the flag is checked, because only the reading step can
            // set it.
            InnerReadFromFile();
            if (!_dateiUebersprungen)
                InnerDatevDatenErstellen();
        }

        public void InnerReadFromFile()
        {
            var dateiPfad = _parser.AktuelleDatei.DateiPfad;
            // The whole file is parsed into a container with header, bookings and a Protokoll
            // text; any text in Protokoll counts as a read error.
            var datevContainer = DatevdateiLesen.LeseDatevdatei(dateiPfad, _parser.Encoding);

            if (datevContainer.Protokoll.Length > 0)
            {
                InnerLog($"Fehler beim Lesen der DATEV-Datei: {datevContainer.Protokoll}", FehlerArten.Error);
                _dateiUebersprungen = true;
                return;
            }

            // Anzahl Stellen der Sachkonten ermitteln -> wird bei den Buchungen ausgewertet
            var sachkontenLaenge = datevContainer.Header.Sachkontenlaenge;

            // Only the Buchungsstapel category is converted; every other category is logged as an
            // error and the file is skipped.
            switch (datevContainer.Header.Formatkategorie)
            {
                case DatevFormatkategorie.Buchungsstapel:
                    VerarbeiteBuchungsstapel(datevContainer, sachkontenLaenge);
                    break;

                default:
                    InnerLog($"Formatkategorie {datevContainer.Header.Formatkategorie} wird nicht unterstuetzt.", FehlerArten.Error);
                    _dateiUebersprungen = true;
                    break;
            }
        }

        private void VerarbeiteBuchungsstapel(Container datevContainer, int sachkontenLaenge)
        {
            // An empty batch is only a warning and leaves the flag false, so
            // InnerDatevDatenErstellen still runs without new bookings.
            if (datevContainer.Buchungsstapel.Count == 0)
            {
                InnerLog("Keine Buchungssaetze in der DATEV-Datei vorhanden.", FehlerArten.Warning);
                return;
            }

            foreach (var buchungsstapel in datevContainer.Buchungsstapel)
            {
                // A fresh list per booking, appended to Daten.AddisonBuchungen at the end of the
                // loop body, so earlier bookings are already stored when a later one aborts the
                // file.
                var addisonBuchungssaetze = new List<AddisonBuchungssatz>();

                DateTime buchungsdatum;
                bool datumGueltig = false;
                if (!string.IsNullOrWhiteSpace(buchungsstapel.Belegdatum))
                {
                    try
                    {
                        // A four-character Belegdatum is day and month (TTMM) and gets the first
                        // four characters of the header's DatumVon appended, e.g. 0503 followed by
                        // those four characters; any other length is parsed as it stands.
                        buchungsdatum = DatumsTools.TryParse(buchungsstapel.Belegdatum.Length == 4 ? buchungsstapel.Belegdatum + datevContainer.Header.DatumVon?.Substring(0, 4) : buchungsstapel.Belegdatum, "de"); // EXTF: Belegdatum TTMM, Jahr aus dem Kopf
                        // A MinValue result counts as invalid, the same as an exception from the
                        // parser.
                        datumGueltig = buchungsdatum > DateTime.MinValue;
                    }
                    catch
                    {
                        datumGueltig = false;
                        buchungsdatum = DateTime.MinValue;
                    }
                }
                else
                {
                    buchungsdatum = DateTime.MinValue;
                }

                // A single bad Belegdatum aborts the whole file, not just this booking.
                if (!datumGueltig)
                {
                    InnerLog($"Ungültiges Belegdatum '{buchungsstapel.Belegdatum}' in {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.",
                        FehlerArten.Error);
                    _dateiUebersprungen = true;
                    return;
                }

                // The date must fall in a Wirtschaftsjahr known to _kontenErmittler, otherwise the
                // file is skipped.
                if (!_kontenErmittler.HatWirtschaftsjahr(buchungsdatum))
                {
                    InnerLog(
                        $"Kein Wirtschaftsjahr für das Datum {buchungsdatum:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. "
                        + $"Kunde: {_parser.AktuelleDatei.FirmenKunden.KundenNummer} (Id: {_parser.FirmenKundenId}, {_parser.FirmenKundenKurzbezeichnung}). "
                        + $"Datei wird übersprungen.",
                        FehlerArten.Error);
                    _dateiUebersprungen = true;
                    return;
                }

                // A blank Konto falls back to the fixed account 62000 and a blank Gegenkonto to 0.
                var sollKonto = string.IsNullOrWhiteSpace(buchungsstapel.Konto) ? "62000" : buchungsstapel.Konto;
                var habenKonto = string.IsNullOrWhiteSpace(buchungsstapel.Gegenkonto) ? "0" : buchungsstapel.Gegenkonto;

                // Built before the swap and sign change below, so the text shows the amount, key
                // and accounts exactly as read.
                var buchungstextFuerAddison = $"{buchungsstapel.Buchungstext} | Umsatz: {buchungsstapel.Umsatz} {buchungsstapel.WKZUmsatz} | BU-Schlüssel: {buchungsstapel.BUSchluessel} | Konto: {sollKonto} | Gegenkonto: {habenKonto}";

                // Leistungsdatum and Faelligkeit are optional: a parse exception or MinValue
                // result leaves the string empty instead of rejecting the booking;
                // ToShortDateString uses the current culture.
                string leistungsDatumString = string.Empty;
                if (!string.IsNullOrWhiteSpace(buchungsstapel.Leistungsdatum))
                {
                    try
                    {
                        var leistungsdatum = DatumsTools.TryParse(buchungsstapel.Leistungsdatum, "de");
                        if (leistungsdatum > DateTime.MinValue)
                            leistungsDatumString = leistungsdatum.ToShortDateString();
                    }
                    catch { /* bleibt leer */ }
                }

                string nettoDatumString = string.Empty;
                if (!string.IsNullOrWhiteSpace(buchungsstapel.Faelligkeit))
                {
                    try
                    {
                        var faelligkeit = DatumsTools.TryParse(buchungsstapel.Faelligkeit, "de");
                        if (faelligkeit > DateTime.MinValue)
                            nettoDatumString = faelligkeit.ToShortDateString();
                    }
                    catch { /* bleibt leer */ }
                }

                // BelegDatum and BuchungsDatum both take the Belegdatum.
                var addisonBuchungssatz = new AddisonBuchungssatz
                {
                    SollKonto = sollKonto,
                    HabenKonto = habenKonto,
                    Beleg1 = buchungsstapel.Belegfeld1,
                    Beleg2 = buchungsstapel.Belegfeld2,
                    BelegDatum = buchungsdatum.ToString("dd.MM.yyyy"),
                    BuchungsDatum = buchungsdatum.ToString("dd.MM.yyyy"),
                    Buchungstext = buchungstextFuerAddison,
                    Waehrung = buchungsstapel.WKZUmsatz,
                    Betrag = buchungsstapel.Umsatz,
                    BelegName = buchungsstapel.Beleglink,
                    Kosten1 = buchungsstapel.Kostenstelle1,
                    Kosten2 = buchungsstapel.Kostenstelle2,
                    Buchungsschluessel = buchungsstapel.BUSchluessel,
                    UmsatzSteuerId = buchungsstapel.EU_Land_UStID ?? string.Empty,
                    LeistungsDatum = leistungsDatumString,
                    NettoDatum = nettoDatumString,
                    MOOS_Land = buchungsstapel.Land ?? string.Empty,
                    UmsatzSteuerIdUrsprung = buchungsstapel.EuLandUndUStIdUrsprung ?? string.Empty
                };

                // Betrag bei Haben-Kennzeichen negativ machen
                if (buchungsstapel.SollHabenKennzeichen == DatevSollHabenKennzeichen.H)
                {
                    // An H booking is stored with a negated amount.
                    addisonBuchungssatz.Betrag = -1 * addisonBuchungssatz.Betrag;
                }

                //Wenn das HabenKonto eine größere Stelle als SachkontenLaenge hat, müssen Soll- und Haben-Konto getauscht werden
                if (addisonBuchungssatz.HabenKonto.Length > sachkontenLaenge)
                {
                    // Swap when the Gegenkonto has more digits than the Sachkontenlaenge, e.g.
                    // with length 4 and Gegenkonto 10000 (5 digits) it becomes SollKonto. The
                    // amount is negated again, so an H booking that is swapped ends up with its
                    // original sign.
                    var hilfsWert = addisonBuchungssatz.SollKonto;
                    addisonBuchungssatz.SollKonto = addisonBuchungssatz.HabenKonto;
                    addisonBuchungssatz.HabenKonto = hilfsWert;
                    addisonBuchungssatz.Betrag *= -1;
                }

                // A zero rate in the source is treated as not set and is not copied.
                if (buchungsstapel.EuSteuersatzBestimmungsland != 0)
                    addisonBuchungssatz.EuSteuersatzBestimmung = buchungsstapel.EuSteuersatzBestimmungsland;
                if (buchungsstapel.EuSteuersatzUrsprung != 0)
                    addisonBuchungssatz.EuSteuersatzUrsprung = buchungsstapel.EuSteuersatzUrsprung;

                addisonBuchungssaetze.Add(addisonBuchungssatz);
                if (addisonBuchungssaetze.Count > 0)
                    Daten.AddisonBuchungen.AddRange(addisonBuchungssaetze);
            }
        }
    }
}
