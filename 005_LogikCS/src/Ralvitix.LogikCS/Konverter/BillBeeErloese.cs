/*
 * Reads a delimited sales export file row by row and turns each row into one AddisonBuchungssatz,
 * appending it to Daten.AddisonBuchungen. The constructor runs the reader first and then, unless a
 * row set _dateiUebersprungen, the base-class step InnerDatevDatenErstellen. Per file, the reader
 * loads two yes/no options from the parser configuration via the API. When the target system is
 * BMD, it also builds a map from plain document names to coded file names. For each row, the
 * payment-type column picks the debit account and fills Beleg1/Beleg2, HabenErmittler fills the
 * credit side, and fixed customer/order-id checks can then override the account. A bad date, an
 * unknown fiscal year, an unknown receiver country or an unparsable amount stops reading and marks
 * the file skipped; an unknown payment type throws.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Core.Objects;
using System.IO;
using System.Linq;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;
using Microsoft.VisualBasic.FileIO;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Ralvitix.LogikCS.Tools;
using Newtonsoft.Json;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.LogikCS.Exceptions;


namespace Ralvitix.LogikCS.Konverter
{
    /// <summary>
    /// Converter built on DatevBase; all its work happens in the constructor, which reads the file
    /// and builds the booking data from the shared _parser, _entities, _kontenErmittler and Daten
    /// members of the base class.
    /// </summary>
    public class BillBeeErloese : DatevBase, IReaderBase
    {
        /// <summary>
        /// Set to true by InnerReadFromFile when a row fails a required check; once set it stays
        /// true and keeps the constructor from calling InnerDatevDatenErstellen.
        /// </summary>
        private bool _dateiUebersprungen = false;

        /// <summary>
        /// The order is fixed: InnerReadFromFile must finish and fill Daten.AddisonBuchungen before
        /// InnerDatevDatenErstellen runs, and the flag checked between them is only known after
        /// reading.
        /// </summary>
        public BillBeeErloese(vFirmenZuParser parser) : base(parser)
        {
            InnerReadFromFile();

            // Rows read before the failing row are already in Daten.AddisonBuchungen, but the
            // export step is skipped for the whole file.
            if (!_dateiUebersprungen)
                InnerDatevDatenErstellen();
        }

        /// <summary>
        /// Single pass over the file: load options, optionally build the BMD name map, then parse
        /// every record, stopping at the first row that fails a required check. Each record is
        /// appended as soon as it is built.
        /// </summary>
        public void InnerReadFromFile()
        {
            // Passes the two marker strings shown to the shared cleaning helper; only the returned
            // reader's BaseStream is used further down, as input for TextFieldParser.
            var reader = ToolsAllgemein.CleanDateiInhalt(_parser , new[] {"~~" , "\""});

            // Lade Optionen aus Parser-Optionen
            bool spalteTauschen = false;
            // Both options default to false and keep that value if the configuration is missing,
            // empty or fails to load or parse.
            bool gutschriftKuerzelEntfernen = false;
            // Optionen aus der Parser-Konfiguration per API laden
            try
            {
                // Loads the parser and its company link for the current _parser so that the
                // customer-specific configuration can be queried.
                var api = new Ralvitix.LogikCS.Tools.ApiKonverterService();
                Ralvitix.LogikCS.RalvitixApi.Parser parserApi;
                ParserZuFirma parserZuFirma;
                api.LadeParserUndFirmenObjekt(out parserApi, out parserZuFirma, this._parser);
                // .Result blocks until the async call finishes; any exception from it is caught by
                // the outer catch and only logged.
                var zusatzInfos = parserApi.GetParserZuFirmenKundenKonfigurationAsync(parserZuFirma).Result;
                // Only the Wert of the first configuration entry is read; with no entries, or a
                // null value, the text becomes "{}" and the JSON step is skipped.
                var optRaw = zusatzInfos?.FirstOrDefault()?.Wert ?? "{}";
                if (!string.IsNullOrWhiteSpace(optRaw) && optRaw != "{}")
                {
                    try
                    {
                        // The configuration is expected to be a flat JSON object whose values are
                        // strings, for example {"spalte_tauschen":"1"}.
                        var objOpt = JsonConvert.DeserializeObject<Dictionary<string, string>>(optRaw) ;
                        if (objOpt != null)
                        {
                            // A value counts as true when it is exactly "1" or "true", or "ja" in
                            // any case; "True" or "JA " with a space both stay false because the
                            // first two checks are case-sensitive and nothing is trimmed.
                            if (objOpt.TryGetValue("spalte_tauschen", out var v))
                                spalteTauschen = v == "1" || v == "true" || v.Equals("ja", StringComparison.OrdinalIgnoreCase);
                            if (objOpt.TryGetValue("gutschrift_kuerzel_entfernen", out var v2))
                                gutschriftKuerzelEntfernen = v2 == "1" || v2 == "true" || v2.Equals("ja", StringComparison.OrdinalIgnoreCase);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A malformed JSON object is logged as an error and reading goes on with
                        // both options false.
                        InnerLog($"Fehler beim Parsen der Parser-Konfiguration (JSON) für BillBee: {ex.Message}", FehlerArten.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failure to reach the API is also only logged, so the file is still converted
                // with default options.
                InnerLog($"Fehler beim Laden der Parser-Konfiguration per API (BillBee): {ex.Message}", FehlerArten.Error);
            }

            // Klar-Dateiname -> codierter Dateiname im AusgangsBelege-Ordner.
            var klarnamenNachCodiert = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            // Prüfe ob BMD-Zielsystem; erst dann die Warteschlange laden.
            bool istBmdZiel = InnerErmittleIstBmdZielSystem();
            // The queue table is only queried when the target system is BMD, because the map is
            // only read in the BMD branch near the end of each row.
            if (istBmdZiel)
            {
                try
                {
                    // All queue document entries that belong to the file currently being
                    // processed, matched by the current file's Id.
                    var warteschlangeBelege = _entities.WarteschlangeBelege.Where(b => b.WarteschlangeId == _parser.AktuelleDatei.Id).ToList();
                    foreach (var w in warteschlangeBelege)
                    {
                        // Entries without a coded file name cannot be linked, so they add nothing
                        // to the map.
                        if (string.IsNullOrEmpty(w.Dateiname)) continue;
                        // The key is the original file name without extension, so "RE-1001.pdf" is
                        // stored as "RE-1001"; a later entry with the same key overwrites the
                        // earlier one.
                        if (!string.IsNullOrEmpty(w.DateinameOriginal))
                            klarnamenNachCodiert[Path.GetFileNameWithoutExtension(w.DateinameOriginal)] = w.Dateiname;
                        // BelegNummer is only a fallback key: it never replaces a key already set,
                        // whether by an original file name or by an earlier document number.
                        if (!string.IsNullOrEmpty(w.BelegNummer) && !klarnamenNachCodiert.ContainsKey(w.BelegNummer))
                            klarnamenNachCodiert[w.BelegNummer] = w.Dateiname;
                    }
                }
                catch (Exception ex)
                {
                    // If the queue cannot be loaded, the map stays empty and no BEDI links are
                    // set, but rows are still converted.
                    InnerLog($"BillBeeErloese: WarteschlangeBelege nicht ladbar: {ex.Message}", FehlerArten.Error);
                }
            }

            // Fields are split with the delimiter and encoding configured on _parser;
            // TextFieldParser also handles quoted fields.
            using (TextFieldParser tfp = new TextFieldParser(reader.BaseStream , this._parser.Encoding))
            {
                tfp.TextFieldType = FieldType.Delimited;
                tfp.Delimiters = new string[] {_parser.ParserTrenner};

                // Every record is treated as data; there is no header skip here, so each row must
                // pass the date, country and amount checks.
                while (!tfp.EndOfData)
                {
                    // A null result becomes an empty array, and each column access below is
                    // guarded by a length check that falls back to an empty string or zero.
                    var feld = tfp.ReadFields() ?? Array.Empty<string>();

                    // Holds the bookings of this one row; only one is ever added before the list
                    // is appended to Daten.AddisonBuchungen.
                    List<AddisonBuchungssatz> buchungsSaetze = new List<AddisonBuchungssatz>();

                    // first main record, typically always made of the main fields
                    AddisonBuchungssatz firstBookingPartition = new AddisonBuchungssatz();

                    AddisonBuchungssatz seccondBookingPartition = new AddisonBuchungssatz();

                    // Datum mit deutscher Kultur parsen
                    var datumsString = feld.Length > 1 ? feld[1]?.Trim() ?? string.Empty : string.Empty;
                    // The date comes from the second column (index 1), trimmed; an empty or
                    // missing value goes straight to the fallback parser.
                    DateTime datum;
                    bool parsed = false;
                    if (!string.IsNullOrEmpty(datumsString))
                    {
                        // German culture reads a dotted date day first, so "03.04" means the third
                        // day of the fourth month, and the style flags allow extra whitespace
                        // around and inside the text.
                        parsed = DateTime.TryParse(datumsString, new System.Globalization.CultureInfo("de-DE"), System.Globalization.DateTimeStyles.AllowLeadingWhite | System.Globalization.DateTimeStyles.AllowTrailingWhite | System.Globalization.DateTimeStyles.AllowInnerWhite | System.Globalization.DateTimeStyles.AssumeLocal, out datum);
                    }
                    else
                    {
                        // MinValue is the marker for "no date yet"; the fallback below only counts
                        // a value later than this as parsed.
                        datum = DateTime.MinValue;
                    }
                    if (!parsed)
                    {
                        // Letzter Versuch über den Datums-Helper mit deutscher Kultur.
                        try
                        {
                            datum = DatumsTools.TryParse(datumsString, "de");
                            // A result of MinValue from the helper is treated as failure, as is
                            // any exception it throws.
                            parsed = datum > DateTime.MinValue;
                        }
                        catch { parsed = false; }
                    }
                    if (!parsed)
                    {
                        // Critical log and early return: the rest of the file is not read, and
                        // rows already appended stay in Daten.AddisonBuchungen while the export
                        // step is skipped.
                        InnerLog($"Ungültiges Datum '{datumsString}' in {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", FehlerArten.Critical);
                        _dateiUebersprungen = true;
                        return; // exit parser cleanly, do not throw
                    }

                    // Prüfe ob Wirtschaftsjahr für dieses Datum gefunden werden kann
                    if (!_kontenErmittler.HatWirtschaftsjahr(datum))
                    {
                        // Account lookups below take the date, so a date outside every known
                        // fiscal year stops the file here instead of failing later in
                        // GetKontoByProperty.
                        InnerLog(
                            $"Kein Wirtschaftsjahr für das Datum {datum:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. " +
                            $"Kunde: {_parser.AktuelleDatei.FirmenKunden.KundenNummer} (Id: {_parser.FirmenKundenId}, {_parser.FirmenKundenKurzbezeichnung}). " +
                            "Datei wird übersprungen.",
                            FehlerArten.Critical);
                        _dateiUebersprungen = true;
                        return; // exit parser cleanly
                    }
                     
                    // Column 13 holds customer text that is passed unchanged to HabenErmittler for
                    // every payment type.
                    var kundenCsvString = feld.Length > 13 ? feld[13] : string.Empty;

                    // Sitzland des Mandanten als Fallback für das Senderland
                    string mandantIso = null;
                    // The navigation chain may hit a missing customer or country; any exception
                    // simply leaves mandantIso null so the German fallback is used.
                    try { mandantIso = this._parser?.AktuelleDatei?.FirmenKunden?.Laender?.IsoCode2; } catch { mandantIso = null; }
                    // SingleOrDefault returns null when no country matches and throws if more than
                    // one country has the same two-letter code.
                    var sitzland = AlleLaender.SingleOrDefault(land => land.IsoCode2 == mandantIso);

                    // Receiver country comes from column 6 and sender country from column 27, both
                    // matched by exact two-letter ISO code.
                    var empfaengerLand = AlleLaender.SingleOrDefault(land => land.IsoCode2 == (feld.Length > 6 ? feld[6] : string.Empty));
                    var senderLand = AlleLaender.SingleOrDefault(land => land.IsoCode2 == (feld.Length > 27 ? feld[27] : string.Empty));

                    // The receiver country is required; an unknown or empty code stops reading the
                    // file.
                    if (empfaengerLand == null)
                    {
                        var isoCode = feld.Length > 6 ? feld[6] : string.Empty;
                        InnerLog(
                            $"Unbekannter Lieferland-Laendercode '{isoCode}' in {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.",
                            FehlerArten.Critical);
                        _dateiUebersprungen = true;
                        return; // exit parser cleanly
                    }

                    // A missing sender country is replaced by the customer's own country if known,
                    // otherwise by "DE". Single throws if that country is not in AlleLaender.
                    if (senderLand == null)
                    {
                        // Fallback: Sitzland des Mandanten, sonst Deutschland.
                        if (sitzland != null)
                            senderLand = AlleLaender.Single(land => land.IsoCode2 == sitzland.IsoCode2);
                        else
                            senderLand = AlleLaender.Single(land => land.IsoCode2 == "DE");
                    }

                    // Ungültiger Betrag überspringt die Datei, ohne den Lauf abzubrechen.
                    try {
                        // Column 14 is the booking amount; dots are turned into commas before
                        // parsing with a comma separator, so "12.50" becomes "12,50". A row with
                        // 14 or fewer fields gets zero.
                        firstBookingPartition.Betrag = feld.Length > 14 ? DecimalExtentions.TryParse(feld[14].Replace(".", ","), ",") : decimal.Zero;
                    } catch (Exception bex) {
                        // An amount the helper cannot parse stops the file the same way as a bad
                        // date.
                        InnerLog($"Fehler beim Parsen des Betrags in {_parser.AktuelleDatei.DateiNameOriginal}: {bex.Message}. Datei wird uebersprungen.", FehlerArten.Critical);
                        _dateiUebersprungen = true;
                        return; // exit parser cleanly
                    }
                    // Currency is column 5, copied as it stands.
                    firstBookingPartition.Waehrung = feld.Length > 5 ? feld[5] : string.Empty;
                    // Booking date and document date are the same row date, always written as
                    // two-digit day, two-digit month and four-digit year with dots.
                    firstBookingPartition.BuchungsDatum = datum.ToString("dd.MM.yyyy");
                    firstBookingPartition.BelegDatum = datum.ToString("dd.MM.yyyy");
                    // Buchungstext
                    firstBookingPartition.Buchungstext = $"Status: {(feld.Length > 9 ? feld[9] : string.Empty)}, Zahlart: {(feld.Length > 10 ? feld[10] : string.Empty)}, Senderland: {senderLand.IsoCode2}, Empfängerland: {empfaengerLand.IsoCode2}";
                    // Column 36 is appended to the booking text when present and is also the
                    // preferred Beleg1 for the Mollie payment types below.
                    var paymentId = feld.Length > 36 ? feld[36] : string.Empty;
                    if (!string.IsNullOrWhiteSpace(paymentId))
                    {
                        firstBookingPartition.Buchungstext += $" | Zahlungs-Id: {paymentId}";
                    }

                    // Column 38 as a number; when it is missing or not numeric it is 0, which
                    // matches none of the order-id overrides after the switch.
                    long orderId = (feld.Length > 38 && long.TryParse(feld[38], out var oid)) ? oid : 0L;

                    // Zahlart aus Spalte 11 bestimmt Sollkonto und Belegfelder
                    var zahlartCsv = Strings.KonvertiereZuUtf8(feld.Length > 10 ? feld[10] : string.Empty).Trim().ToLower();
                    // Column 8 is the gross total handed to HabenErmittler; it is parsed
                    // separately from Betrag (column 14) with German culture after the same
                    // dot-to-comma swap, and a missing column gives "0".
                    decimal totalGross;
                    if (!decimal.TryParse(feld.Length > 8 ? feld[8].Replace(".", ",") : "0", System.Globalization.NumberStyles.Number, new System.Globalization.CultureInfo("de-DE"), out totalGross))
                    {
                        // An unparsable total stops the file like the other required fields.
                        InnerLog($"Ungültiger Gesamtbetrag '{(feld.Length > 8 ? feld[8] : string.Empty)}' in {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", FehlerArten.Critical);
                        _dateiUebersprungen = true;
                        return; // exit parser cleanly
                    }
                    // The payment type is column 10, converted, trimmed and lower-cased, so
                    // matching is exact on the lower-case text. Each case picks a debit-account
                    // property for the row date, fills Beleg1/Beleg2 from columns 31, 35, 36 or
                    // 37, and then calls HabenErmittler.ErgaenzeHabenseite.
                    switch (zahlartCsv)
                    {
                        // Beleg1 prefers the trimmed column 37 and falls back to column 35; Beleg2
                        // is column 31.
                        case "ebay":
                        {
                            var kontoEbay = _kontenErmittler.GetKontoByProperty("sollKontoEbay", datum).ToString();
                            firstBookingPartition.SollKonto = GetPersonenkontoPadded(kontoEbay);
                            var BuLink = feld.Length > 37 ? feld[37]?.Trim() ?? string.Empty : string.Empty;
                            firstBookingPartition.Beleg1 = !string.IsNullOrEmpty(BuLink) ? BuLink : (feld.Length > 35 ? feld[35] : string.Empty);
                            firstBookingPartition.Beleg2 = feld.Length > 31 ? feld[31] : string.Empty;
                            HabenErmittler.ErgaenzeHabenseite(firstBookingPartition, totalGross, empfaengerLand, senderLand, kundenCsvString);
                            break;
                        }
                        // Fixed layout: Beleg1 from column 35, Beleg2 from column 31, with no
                        // option handling.
                        case "kaufland.de":
                        {
                            var kontoKaufland = _kontenErmittler.GetKontoByProperty("sollKontoRealKaufland", datum).ToString();
                            firstBookingPartition.SollKonto = GetPersonenkontoPadded(kontoKaufland);
                            firstBookingPartition.Beleg1 = feld.Length > 35 ? feld[35] : string.Empty;
                            firstBookingPartition.Beleg2 = feld.Length > 31 ? feld[31] : string.Empty;
                            HabenErmittler.ErgaenzeHabenseite(firstBookingPartition, totalGross, empfaengerLand, senderLand, kundenCsvString);
                            break;
                        }
                        // Without spalte_tauschen, Beleg1 is column 31 and Beleg2 is column 35,
                        // each gated by the length checks shown; with it, Beleg1 is column 35
                        // unless that is empty, then column 31, and Beleg2 is column 31.
                        case "kreditkarte":
                        {
                            var sollKontoBank = _kontenErmittler.GetKontoByProperty("SollkontoBank", datum).ToString();
                            firstBookingPartition.SollKonto = GetPersonenkontoPadded(sollKontoBank);
                            if (spalteTauschen)
                            {
                                firstBookingPartition.Beleg1 = (feld.Length > 35 && !string.IsNullOrEmpty(feld[35])) ? feld[35] : (feld.Length > 31 ? feld[31] : string.Empty);
                                firstBookingPartition.Beleg2 = feld.Length > 31 ? feld[31] : string.Empty;
                            }
                            else
                            {
                                firstBookingPartition.Beleg1 = feld.Length > 35 ? feld[31] : string.Empty;
                                firstBookingPartition.Beleg2 = feld.Length > 31 ? feld[35] : string.Empty;
                            }
                            HabenErmittler.ErgaenzeHabenseite(firstBookingPartition, totalGross, empfaengerLand, senderLand, kundenCsvString);
                            break;
                        }
                        // Defaults are set first and only replaced when spalte_tauschen is on. For
                        // example, with column 31 "RE-1" and column 35 empty, the option gives
                        // Beleg1 "RE-1" and Beleg2 "RE-1".
                        case "rechnung":
                        case "nachnahme":
                        {
                            var sollKontoBank2 = _kontenErmittler.GetKontoByProperty("SollkontoBank", datum).ToString();
                            firstBookingPartition.SollKonto = GetPersonenkontoPadded(sollKontoBank2);
                            firstBookingPartition.Beleg1 = feld.Length > 35 ? feld[31] : string.Empty;
                            firstBookingPartition.Beleg2 = feld.Length > 31 ? feld[35] : string.Empty;
                            if (spalteTauschen)
                            {
                                firstBookingPartition.Beleg1 = (feld.Length > 35 && !string.IsNullOrEmpty(feld[35])) ? feld[35] : (feld.Length > 31 ? feld[31] : string.Empty);
                                firstBookingPartition.Beleg2 = feld.Length > 35 ? feld[31] : string.Empty;
                            }
                            HabenErmittler.ErgaenzeHabenseite(firstBookingPartition, totalGross, empfaengerLand, senderLand, kundenCsvString);
                            break;
                        }
                        // Same document-field pattern as "rechnung", but the debit account comes
                        // from the property "sollKonto".
                        case "barzahlung":
                        {
                            var sollKonto = _kontenErmittler.GetKontoByProperty("sollKonto", datum).ToString();
                            firstBookingPartition.SollKonto = GetPersonenkontoPadded(sollKonto);
                            firstBookingPartition.Beleg1 = feld.Length > 35 ? feld[31] : string.Empty;
                            firstBookingPartition.Beleg2 = feld.Length > 31 ? feld[35] : string.Empty;
                            if (spalteTauschen)
                            {
                                firstBookingPartition.Beleg1 = (feld.Length > 35 && !string.IsNullOrEmpty(feld[35])) ? feld[35] : (feld.Length > 31 ? feld[31] : string.Empty);
                                firstBookingPartition.Beleg2 = feld.Length > 35 ? feld[31] : string.Empty;
                            }
                            HabenErmittler.ErgaenzeHabenseite(firstBookingPartition, totalGross, empfaengerLand, senderLand, kundenCsvString);
                            break;
                        }
                        // Bank account with the same default-then-swap document handling as
                        // "rechnung".
                        case "vorkasse":
                        {
                            var sollKontoBank3 = _kontenErmittler.GetKontoByProperty("SollkontoBank", datum).ToString();
                            firstBookingPartition.SollKonto = GetPersonenkontoPadded(sollKontoBank3);
                            firstBookingPartition.Beleg1 = feld.Length > 35 ? feld[31] : string.Empty;
                            firstBookingPartition.Beleg2 = feld.Length > 31 ? feld[35] : string.Empty;
                            if (spalteTauschen)
                            {
                                firstBookingPartition.Beleg1 = (feld.Length > 35 && !string.IsNullOrEmpty(feld[35])) ? feld[35] : (feld.Length > 31 ? feld[31] : string.Empty);
                                firstBookingPartition.Beleg2 = feld.Length > 35 ? feld[31] : string.Empty;
                            }
                            HabenErmittler.ErgaenzeHabenseite(firstBookingPartition, totalGross, empfaengerLand, senderLand, kundenCsvString);
                            break;
                        }
                        // Fixed layout like the marketplace cases, with no option handling.
                        case "stripe":
                        {
                            var kontoStripe = _kontenErmittler.GetKontoByProperty("sollKontoStripe", datum).ToString();
                            firstBookingPartition.SollKonto = GetPersonenkontoPadded(kontoStripe);
                            firstBookingPartition.Beleg1 = feld.Length > 35 ? feld[35] : string.Empty;
                            firstBookingPartition.Beleg2 = feld.Length > 31 ? feld[31] : string.Empty;
                            HabenErmittler.ErgaenzeHabenseite(firstBookingPartition, totalGross, empfaengerLand, senderLand, kundenCsvString);
                            break;
                        }
                        // Both spellings, with and without a space, land here.
                        case "etsy payments":
                        case "etsypayments":
                        {
                            var kontoEtsy = _kontenErmittler.GetKontoByProperty("SollKontoEtsy", datum).ToString();
                            firstBookingPartition.SollKonto = GetPersonenkontoPadded(kontoEtsy);
                            firstBookingPartition.Beleg1 = feld.Length > 35 ? feld[35] : string.Empty;
                            firstBookingPartition.Beleg2 = feld.Length > 31 ? feld[31] : string.Empty;
                            HabenErmittler.ErgaenzeHabenseite(firstBookingPartition, totalGross, empfaengerLand, senderLand, kundenCsvString);
                            break;
                        }
                        // Three spellings of the same payment type share one account property.
                        case "amazon marketplace":
                        case "amazon_marketplace":
                        case "amazonpayments":
                        {
                            var kontoAmazon = _kontenErmittler.GetKontoByProperty("sollKontoAmazon", datum).ToString();
                            firstBookingPartition.SollKonto = GetPersonenkontoPadded(kontoAmazon);
                            firstBookingPartition.Beleg1 = feld.Length > 35 ? feld[35] : string.Empty;
                            firstBookingPartition.Beleg2 = feld.Length > 31 ? feld[31] : string.Empty;
                            HabenErmittler.ErgaenzeHabenseite(firstBookingPartition, totalGross, empfaengerLand, senderLand, kundenCsvString);
                            break;
                        }
                        // Beleg1 prefers the trimmed column 37, like the "ebay" case; Beleg2 is
                        // column 31.
                        case "paypal":
                        case "paypal (rechnung)":
                        {
                            var kontoPayPal = _kontenErmittler.GetKontoByProperty("sollKontoPaypal", datum).ToString();
                            firstBookingPartition.SollKonto = GetPersonenkontoPadded(kontoPayPal);
                            var eigKuerzel = feld.Length > 37 ? feld[37]?.Trim() ?? string.Empty : string.Empty;
                            firstBookingPartition.Beleg1 = !string.IsNullOrEmpty(eigKuerzel) ? eigKuerzel : (feld.Length > 35 ? feld[35] : string.Empty);
                            firstBookingPartition.Beleg2 = feld.Length > 31 ? feld[31] : string.Empty;
                            HabenErmittler.ErgaenzeHabenseite(firstBookingPartition, totalGross, empfaengerLand, senderLand, kundenCsvString);
                            break;
                        }
                        // Both spellings, with "ue" and with the umlaut, are accepted; the account
                        // property is "sollKontoRechnung".
                        case "bankueberweisung":
                        case "banküberweisung":
                        {
                            var sollKontoRechnung = _kontenErmittler.GetKontoByProperty("sollKontoRechnung", datum).ToString();
                            firstBookingPartition.SollKonto = GetPersonenkontoPadded(sollKontoRechnung);
                            firstBookingPartition.Beleg1 = feld.Length > 35 ? feld[31] : string.Empty;
                            firstBookingPartition.Beleg2 = feld.Length > 31 ? feld[35] : string.Empty;
                            if (spalteTauschen)
                            {
                                firstBookingPartition.Beleg1 = (feld.Length > 35 && !string.IsNullOrEmpty(feld[35])) ? feld[35] : (feld.Length > 31 ? feld[31] : string.Empty);
                                firstBookingPartition.Beleg2 = feld.Length > 35 ? feld[31] : string.Empty;
                            }
                            HabenErmittler.ErgaenzeHabenseite(firstBookingPartition, totalGross, empfaengerLand, senderLand, kundenCsvString);
                            break;
                        }
                        case "molliebankueberweisung":
                        {
                            // Mollie-Überweisung: für Mandant 129027 eigenes Konto sollKontoMollie, sonst sollKontoRechnung
                            var zielSollMollie = _parser.FirmenKundenId == 129027L ? "sollKontoMollie" : "sollKontoRechnung";
                            // The property name depends only on the customer id, so the same
                            // payment type can book to different accounts for different customers.
                            var sollKontoMolliebu = _kontenErmittler.GetKontoByProperty(zielSollMollie, datum).ToString();
                            firstBookingPartition.SollKonto = GetPersonenkontoPadded(sollKontoMolliebu);
                            // The payment id from column 36 wins over column 31 for Beleg1;
                            // spalte_tauschen below replaces both fields again and ignores the
                            // payment id.
                            firstBookingPartition.Beleg1 = !string.IsNullOrEmpty(paymentId) ? paymentId : (feld.Length > 35 ? feld[31] : string.Empty);
                            firstBookingPartition.Beleg2 = feld.Length > 31 ? feld[35] : string.Empty;
                            if (spalteTauschen)
                            {
                                firstBookingPartition.Beleg1 = (feld.Length > 35 && !string.IsNullOrEmpty(feld[35])) ? feld[35] : (feld.Length > 31 ? feld[31] : string.Empty);
                                firstBookingPartition.Beleg2 = feld.Length > 35 ? feld[31] : string.Empty;
                            }
                            HabenErmittler.ErgaenzeHabenseite(firstBookingPartition, totalGross, empfaengerLand, senderLand, kundenCsvString);
                            break;
                        }
                        // Bank account with the default-then-swap document handling.
                        case "andere":
                        {
                            var sollKontoBank4 = _kontenErmittler.GetKontoByProperty("SollkontoBank", datum).ToString();
                            firstBookingPartition.SollKonto = GetPersonenkontoPadded(sollKontoBank4);
                            firstBookingPartition.Beleg1 = feld.Length > 35 ? feld[31] : string.Empty;
                            firstBookingPartition.Beleg2 = feld.Length > 31 ? feld[35] : string.Empty;
                            if (spalteTauschen)
                            {
                                firstBookingPartition.Beleg1 = (feld.Length > 35 && !string.IsNullOrEmpty(feld[35])) ? feld[35] : (feld.Length > 31 ? feld[31] : string.Empty);
                                firstBookingPartition.Beleg2 = feld.Length > 35 ? feld[31] : string.Empty;
                            }
                            HabenErmittler.ErgaenzeHabenseite(firstBookingPartition, totalGross, empfaengerLand, senderLand, kundenCsvString);
                            break;
                        }
                        // Uses the property "sollKonto" with the fixed column-35/column-31 layout
                        // and no option handling.
                        case "check":
                        {
                            var sollKonto = _kontenErmittler.GetKontoByProperty("sollKonto", datum).ToString();
                            firstBookingPartition.SollKonto = GetPersonenkontoPadded(sollKonto);
                            firstBookingPartition.Beleg1 = feld.Length > 35 ? feld[35] : string.Empty;
                            firstBookingPartition.Beleg2 = feld.Length > 31 ? feld[31] : string.Empty;
                            HabenErmittler.ErgaenzeHabenseite(firstBookingPartition, totalGross, empfaengerLand, senderLand, kundenCsvString);
                            break;
                        }
                        // Two spellings share the property "sollKontoRechnung", with the fixed
                        // layout.
                        case "giro":
                        case "giropay":
                        {
                            var sollKontoRechnung2 = _kontenErmittler.GetKontoByProperty("sollKontoRechnung", datum).ToString();
                            firstBookingPartition.SollKonto = GetPersonenkontoPadded(sollKontoRechnung2);
                            firstBookingPartition.Beleg1 = feld.Length > 35 ? feld[35] : string.Empty;
                            firstBookingPartition.Beleg2 = feld.Length > 31 ? feld[31] : string.Empty;
                            HabenErmittler.ErgaenzeHabenseite(firstBookingPartition, totalGross, empfaengerLand, senderLand, kundenCsvString);
                            break;
                        }
                        // Bank account with the default-then-swap document handling.
                        case "sofortüberweisung":
                        {
                            var sollKontoBank5 = _kontenErmittler.GetKontoByProperty("SollkontoBank", datum).ToString();
                            firstBookingPartition.SollKonto = GetPersonenkontoPadded(sollKontoBank5);
                            firstBookingPartition.Beleg1 = feld.Length > 35 ? feld[31] : string.Empty;
                            firstBookingPartition.Beleg2 = feld.Length > 31 ? feld[35] : string.Empty;
                            if (spalteTauschen)
                            {
                                firstBookingPartition.Beleg1 = (feld.Length > 35 && !string.IsNullOrEmpty(feld[35])) ? feld[35] : (feld.Length > 31 ? feld[31] : string.Empty);
                                firstBookingPartition.Beleg2 = feld.Length > 35 ? feld[31] : string.Empty;
                            }
                            HabenErmittler.ErgaenzeHabenseite(firstBookingPartition, totalGross, empfaengerLand, senderLand, kundenCsvString);
                            break;
                        }
                        // An empty or missing column 10 is matched here, so rows without a payment
                        // type book on "sollKonto" instead of reaching the default branch.
                        case "":
                        case "applepay":
                        case "googlepay":
                        {
                            var sollKonto = _kontenErmittler.GetKontoByProperty("sollKonto", datum).ToString();
                            firstBookingPartition.SollKonto = GetPersonenkontoPadded(sollKonto);
                            firstBookingPartition.Beleg1 = feld.Length > 35 ? feld[31] : string.Empty;
                            firstBookingPartition.Beleg2 = feld.Length > 31 ? feld[35] : string.Empty;
                            if (spalteTauschen)
                            {
                                firstBookingPartition.Beleg1 = (feld.Length > 35 && !string.IsNullOrEmpty(feld[35])) ? feld[35] : (feld.Length > 31 ? feld[31] : string.Empty);
                                firstBookingPartition.Beleg2 = feld.Length > 35 ? feld[31] : string.Empty;
                            }
                            HabenErmittler.ErgaenzeHabenseite(firstBookingPartition, totalGross, empfaengerLand, senderLand, kundenCsvString);
                            break;
                        }
                        case "scalapay":
                        case "docmorris":
                        {
                            // The property name is picked from the matched text: "docmorris" gives
                            // "sollKontoDocMorris", and "scalapay" gives "sollKontoScalapay".
                            var zielSollKonto = zahlartCsv == "docmorris" ? "sollKontoDocMorris" : "sollKontoScalapay";
                            var sollKonto = _kontenErmittler.GetKontoByProperty(zielSollKonto, datum).ToString();
                            firstBookingPartition.SollKonto = GetPersonenkontoPadded(sollKonto);
                            firstBookingPartition.Beleg1 = feld.Length > 35 ? feld[31] : string.Empty;
                            firstBookingPartition.Beleg2 = feld.Length > 31 ? feld[35] : string.Empty;
                            if (spalteTauschen)
                            {
                                firstBookingPartition.Beleg1 = (feld.Length > 35 && !string.IsNullOrEmpty(feld[35])) ? feld[35] : (feld.Length > 31 ? feld[31] : string.Empty);
                                firstBookingPartition.Beleg2 = feld.Length > 35 ? feld[31] : string.Empty;
                            }
                            HabenErmittler.ErgaenzeHabenseite(firstBookingPartition, totalGross, empfaengerLand, senderLand, kundenCsvString);
                            break;
                        }
                        case "klarna":
                        case "klarna_invoice":
                        {
                            // Beleg1 prefers column 37 and falls back to column 35. In this case
                            // spalte_tauschen does not touch the document fields; it changes the
                            // account property to "sollKontoStripe".
                            firstBookingPartition.Beleg1 = (feld.Length > 37 && !string.IsNullOrEmpty(feld[37])) ? feld[37] : (feld.Length > 35 ? feld[35] : string.Empty);
                            firstBookingPartition.Beleg2 = feld.Length > 31 ? feld[31] : string.Empty;
                            if (spalteTauschen)
                            {
                                var sollKonto = _kontenErmittler.GetKontoByProperty("sollKontoStripe", datum).ToString();
                                firstBookingPartition.SollKonto = GetPersonenkontoPadded(sollKonto);
                            }
                            else
                            {
                                var sollKonto = _kontenErmittler.GetKontoByProperty("sollKontoKlarna", datum).ToString();
                                firstBookingPartition.SollKonto = GetPersonenkontoPadded(sollKonto);
                            }
                            HabenErmittler.ErgaenzeHabenseite(firstBookingPartition, totalGross, empfaengerLand, senderLand, kundenCsvString);
                            break;
                        }
                        case "molliecreditcard":
                        case "molliebancontact":
                        case "molliebillie":
                        case "mollieeps":
                        case "mollieideal":
                        case "ideal":
                        case "mollieklarnapaynow":
                        case "mollieprzelewy24":
                        {
                            // Beleg1 prefers the payment id from column 36. Both branches of the
                            // option read "sollKontoMollie", so the account does not depend on
                            // spalte_tauschen here.
                            firstBookingPartition.Beleg1 = !string.IsNullOrEmpty(paymentId) ? paymentId : (feld.Length > 35 ? feld[35] : string.Empty);
                            firstBookingPartition.Beleg2 = feld.Length > 31 ? feld[31] : string.Empty;
                            if (spalteTauschen)
                            {
                                var sollKonto = _kontenErmittler.GetKontoByProperty("sollKontoMollie", datum).ToString();
                                firstBookingPartition.SollKonto = GetPersonenkontoPadded(sollKonto);
                            }
                            else
                            {
                                var sollKonto = _kontenErmittler.GetKontoByProperty("sollKontoMollie", datum).ToString();
                                firstBookingPartition.SollKonto = GetPersonenkontoPadded(sollKonto);
                            }
                            HabenErmittler.ErgaenzeHabenseite(firstBookingPartition, totalGross, empfaengerLand, senderLand, kundenCsvString);
                            break;
                        }
                        default:
                        {
                            // Unlike the other failures, an unknown payment type is logged and
                            // thrown; the exception leaves the constructor, and rows appended
                            // earlier stay in Daten.AddisonBuchungen.
                            var errorText = $"Der Sachverhalt {zahlartCsv} in {_parser.AktuelleDatei.DateiNameOriginal} wurde nicht programmiert. Bei {_parser.FirmenKundenKurzbezeichnung}, Datei {_parser.AktuelleDatei.DateiNameOriginal}";
                            InnerLog(errorText, FehlerArten.Error);
                            throw new CsvToAddisonParserException(errorText);
                        }
                    }
                    // Shopify-Sonderbehandlung für Mandant 129027
                    if (_parser.FirmenKundenId == 129027L && orderId == 99247L)
                    {
                        // Runs after the switch, so it replaces whatever debit account the payment
                        // type chose; it only fires for this customer and order-id pair.
                        var kontoShopify = _kontenErmittler.GetKontoByProperty("sollKontoShopify", datum).ToString();
                        firstBookingPartition.SollKonto = GetPersonenkontoPadded(kontoShopify);
                        var buLinkCsv = feld.Length > 35 ? feld[35]?.Trim() ?? string.Empty : string.Empty;
                        if (!string.IsNullOrEmpty(buLinkCsv))
                        {
                            // Beleg1 gets a leading "#" when it has none, so "1234" becomes
                            // "#1234" and "#1234" stays as is. If column 35 is empty, the document
                            // fields from the switch are kept.
                            firstBookingPartition.Beleg1 = buLinkCsv.StartsWith("#") ? buLinkCsv : "#" + buLinkCsv;
                            firstBookingPartition.Beleg2 = feld.Length > 31 ? feld[31] : string.Empty;
                        }
                    }
                    // Shop-Apotheke-Varianten
                    if (_parser.FirmenKundenId == 129027L && (orderId == 100255L || orderId == 100447L || orderId == 100997L))
                    {
                        // Three order ids share one account property and only the debit account is
                        // replaced; the document fields stay as set by the switch.
                        var kontoShapotheke = _kontenErmittler.GetKontoByProperty("sollKontoShopapotheke", datum).ToString();
                        firstBookingPartition.SollKonto = GetPersonenkontoPadded(kontoShapotheke);
                    }
                    // Otto-Sonderbehandlung
                    if (_parser.FirmenKundenId == 129027L && orderId == 96395L)
                    {
                        // Each override block is checked on its own, so when more than one
                        // matches, the later block's account wins.
                        var kontoOtto = _kontenErmittler.GetKontoByProperty("sollKontoOtto", datum).ToString();
                        firstBookingPartition.SollKonto = GetPersonenkontoPadded(kontoOtto);
                    }

                    // Gutschrift-Kürzel aus Beleg1 entfernen
                    if (gutschriftKuerzelEntfernen && !string.IsNullOrEmpty(firstBookingPartition.Beleg1)
                        && firstBookingPartition.Beleg1.EndsWith("-GS", StringComparison.OrdinalIgnoreCase))
                    {
                        // Removes the last three characters, so "RE-7-GS" becomes "RE-7"; the
                        // suffix check ignores case. This runs after all overrides, so it also
                        // applies to a Beleg1 set by them.
                        firstBookingPartition.Beleg1 = firstBookingPartition.Beleg1.Substring(0, firstBookingPartition.Beleg1.Length - 3);
                    }

                    // BEDI-Verknüpfung über Klar-Dateiname (nur BMD)
                    if (istBmdZiel)
                    {
                        // Column 31 is looked up as the plain document name in the map built
                        // before the loop; the map ignores case.
                        var klarName = feld.Length > 31 ? feld[31]?.Trim() ?? string.Empty : string.Empty;
                        if (!string.IsNullOrEmpty(klarName) && klarnamenNachCodiert.TryGetValue(klarName, out var codiert))
                        {
                            var pfad = Path.Combine(_parser.WarteschlangenPfade.AusgangsBelege, codiert);
                            // The link is only made when the coded file exists in the outgoing
                            // documents folder; otherwise BelegName stays unset.
                            if (File.Exists(pfad))
                            {
                                // Index-Eintrag je Klar-Dateiname anlegen oder wiederverwenden
                                var klarDateiname = klarName + ".pdf";
                                // One index entry per plain name with ".pdf" added. Rows that
                                // refer to the same document reuse the entry and get the same
                                // Guid, and no second entry is added to the export package.
                                var idxEintrag = Daten.ExportPaket.XmlBelegIndex.FirstOrDefault(x => string.Equals(x.BelegName, klarDateiname, StringComparison.OrdinalIgnoreCase));
                                if (idxEintrag == null)
                                {
                                    idxEintrag = new BelegIndex { BelegName = klarDateiname, QuellDateiname = codiert };
                                    Daten.ExportPaket.XmlBelegIndex.Add(idxEintrag);
                                }
                                // BelegName refers to the index entry by its Guid, which ties the
                                // booking to the document entry in the export package.
                                firstBookingPartition.BelegName = $"BEDI {idxEintrag.Guid}";
                            }
                        }
                    }
                    // Add the parsed booking to the list
                    buchungsSaetze.Add(firstBookingPartition);

                    // Appending inside the loop means rows processed before a later failing row
                    // are already stored when the method returns early.
                    if (buchungsSaetze.Count > 0)
                    {
                        // add to the global booking records (into Daten.AddisonBuchungen)
                        Daten.AddisonBuchungen.AddRange(buchungsSaetze);
                    }
                }
            }
        }
    }
}
