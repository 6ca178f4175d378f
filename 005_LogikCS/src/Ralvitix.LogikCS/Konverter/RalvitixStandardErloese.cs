/*
 * Reads one JSON file of sales transactions and turns each entry of its "vorgaenge" array into
 * booking records. The constructor runs InnerReadFromFile first and calls InnerDatevDatenErstellen
 * only while _dateiUebersprungen is still false, so each fatal problem sets that flag and returns
 * to keep the file out of that later step. For each entry the code parses and checks the date,
 * resolves both countries, and picks the debit account and receipt fields from the payment method.
 * It then writes one record to Daten.AddisonBuchungen when there are no positions or one tax rate,
 * or one record per position to Daten.Buchungsstapel when rates differ.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Newtonsoft.Json.Linq;

namespace Ralvitix.LogikCS.Konverter
{
    /// <summary>
    /// Ralvitix-Standard-Erloese-Konverter: liest eine JSON-Datei, die ein
    /// Array von Vorgaengen (Bestellungen/Rechnungen/Gutschriften) enthaelt,
    /// und erzeugt daraus Buchungssaetze, aufgeteilt nach Steuersatz pro Vorgang.
    ///
    /// Wirkt fuer jede Instanz nur auf EINE JSON-Datei (siehe _parser.AktuelleDatei)
    /// und ergaenzt <c>Daten.AddisonBuchungen</c> / <c>Daten.Buchungsstapel</c>.
    /// </summary>
    public class RalvitixStandardErloese : DatevBase, IReaderBase
    {
        /// <summary>
        /// Set by every error path in InnerReadFromFile; once true, the constructor skips
        /// InnerDatevDatenErstellen. An empty or missing "vorgaenge" array leaves it false.
        /// </summary>
        private bool _dateiUebersprungen = false;

        /// <summary>
        /// The two calls must stay in this order, because the flag they share is only known after
        /// reading has finished.
        /// </summary>
        public RalvitixStandardErloese(vFirmenZuParser parser)
            : base(parser)
        {
            InnerReadFromFile();
            if (!_dateiUebersprungen) InnerDatevDatenErstellen();
        }

        public void InnerReadFromFile()
        {
            // The instance works only on the file the parser currently points at, so a new
            // instance is needed for each file.
            var pfad = _parser.AktuelleDatei.DateiPfad;
            if (!File.Exists(pfad))
            {
                InnerLog($"Datei {pfad} nicht gefunden.", FehlerArten.Fehler);
                _dateiUebersprungen = true;
                return;
            }

            // The whole file is read with the parser's encoding and then handed to the JSON reader
            // as text, so a wrong encoding shows up as a parse error or as garbled field values
            // rather than an IO error.
            var jsonText = File.ReadAllText(pfad, _parser.Encoding);
            JObject jsonObj;
            try
            {
                jsonObj = JObject.Load(new Newtonsoft.Json.JsonTextReader(new StringReader(jsonText)) { DateParseHandling = Newtonsoft.Json.DateParseHandling.None }); // Datum als Text lassen (sonst Kultur-Umwandlung)
            }
            catch (Exception ex)
            {
                // This also catches a file whose root is not a JSON object, because JObject.Load
                // throws in that case.
                InnerLog($"JSON-Parsing fehlgeschlagen in {_parser.AktuelleDatei.DateiNameOriginal}: {ex.Message}. Datei wird uebersprungen.", FehlerArten.Fehler);
                _dateiUebersprungen = true;
                return;
            }

            // A "vorgaenge" property that is missing or is not an array gives null here and is
            // treated like an empty file.
            var vorgaenge = jsonObj["vorgaenge"] as JArray;
            if (vorgaenge == null || vorgaenge.Count == 0)
            {
                // Only a hint is logged and the skip flag stays false, so the file still counts as
                // processed even though it produced no records.
                InnerLog($"Keine Vorgaenge in {_parser.AktuelleDatei.DateiNameOriginal}.", FehlerArten.Hinweis);
                return;
            }

            foreach (var vorgang in vorgaenge)
            {
                // A missing property becomes an empty string. The only exception is currency,
                // which becomes EUR; a JSON null there still yields an empty string.
                var bestellNummer = vorgang["bestellNummer"]?.ToString() ?? string.Empty;
                var rechnungsNummer = vorgang["rechnungsNummer"]?.ToString() ?? string.Empty;
                var kundenNummer = vorgang["kundenNummer"]?.ToString() ?? string.Empty;
                var zahlungsart = vorgang["zahlungsart"]?.ToString() ?? string.Empty;
                var transaktionsId = vorgang["transaktionsId"]?.ToString() ?? string.Empty;
                var waehrung = vorgang["waehrung"]?.ToString() ?? "EUR";
                var belegName = vorgang["belegName"]?.ToString() ?? string.Empty;
                var belegArt = vorgang["belegArt"]?.ToString() ?? string.Empty;
                var plattform = vorgang["plattform"]?.ToString() ?? string.Empty;
                // The total is used only when an entry has no positions; otherwise the amounts are
                // rebuilt from the positions.
                var bruttoGesamt = vorgang["bruttoGesamt"]?.Value<decimal>() ?? 0m;
                var datumStr = vorgang["datum"]?.ToString() ?? string.Empty;

                // Datum parsen (ISO 8601). DateTime.TryParse ist das robuste Standardverfahren
                // fuer ISO-Format; die deutsche Fallback-Funktion erwartet dd.MM.yyyy.
                DateTime belegDatum;
                // Starts false so that an empty date string goes straight to the fallback parser
                // below.
                bool datumOk = false;

                // Erst ISO-Format versuchen (z.B. "2025-12-19T23:09:43.058Z")
                if (!string.IsNullOrEmpty(datumStr))
                {
                    // With the invariant culture an ISO string with a trailing Z is converted to
                    // local time. Because only dd.MM.yyyy is kept later, a time shortly before
                    // midnight UTC can land on the next local day.
                    datumOk = DateTime.TryParse(datumStr, CultureInfo.InvariantCulture,
                        DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite |
                        DateTimeStyles.AllowInnerWhite | DateTimeStyles.AssumeLocal, out belegDatum);
                }
                else
                {
                    // Assigned only to satisfy definite assignment; the fallback overwrites it.
                    belegDatum = DateTime.MinValue;
                }

                if (!datumOk)
                {
                    // Fallback: deutsches Format dd.MM.yyyy
                    try
                    {
                        // Any exception from the German-format parser is caught below, and only a
                        // result later than DateTime.MinValue counts as success.
                        belegDatum = Tools.DatumsTools.TryParse(datumStr, "de");
                        datumOk = belegDatum > DateTime.MinValue;
                    }
                    catch
                    {
                        datumOk = false;
                    }
                }

                // One bad date aborts the whole file, including all entries that come after this
                // one.
                if (!datumOk)
                {
                    InnerLog($"Ungültiges Datum '{datumStr}' in {_parser.AktuelleDatei.DateiNameOriginal}, Vorgang {bestellNummer}. Datei wird uebersprungen.", FehlerArten.Fehler);
                    _dateiUebersprungen = true;
                    return;
                }

                // Both the debit account lookup and the credit side depend on a business year, so
                // a date outside every configured year stops the file here.
                if (!_kontenErmittler.HatWirtschaftsjahr(belegDatum))
                {
                    InnerLog($"Kein Wirtschaftsjahr für das Datum {belegDatum:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. Kunde: {_parser.AktuelleDatei.FirmenKunden.KundenNummer} (Id: {_parser.FirmenKundenId}, {_parser.FirmenKundenKurzbezeichnung}). Datei wird übersprungen.", FehlerArten.Fehler);
                    _dateiUebersprungen = true;
                    return;
                }

                var senderAdresse = vorgang["senderAdresse"];
                var empfAdresse = vorgang["empfaengerAdresse"];
                if (senderAdresse == null) { InnerLog($"Keine Sender-Adresse zur Bestellung {bestellNummer} in {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", FehlerArten.Fehler); _dateiUebersprungen = true; return; }
                if (empfAdresse == null) { InnerLog($"Keine Empfaenger-Adresse zur Bestellung {bestellNummer} in {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", FehlerArten.Fehler); _dateiUebersprungen = true; return; }

                // Codes are trimmed and upper-cased so that values such as " de" still match
                // IsoCode2 below.
                var senderIso = (senderAdresse["isoCode"]?.ToString() ?? string.Empty).Trim().ToUpper();
                var empfIso = (empfAdresse["isoCode"]?.ToString() ?? string.Empty).Trim().ToUpper();
                var empfNachname = empfAdresse["nachname"]?.ToString() ?? string.Empty;
                var empfUstId = empfAdresse["umsatzSteuerId"]?.ToString() ?? string.Empty;

                // SingleOrDefault expects at most one country per ISO code; an empty or unknown
                // code gives null and skips the file.
                var land1 = AlleLaender.SingleOrDefault(l => l.IsoCode2.Equals(senderIso, StringComparison.OrdinalIgnoreCase));
                if (land1 == null) { InnerLog($"Sender-Land '{senderIso}' konnte nicht ermittelt werden. RE-Nr.: {rechnungsNummer}, Datei: {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", FehlerArten.Fehler); _dateiUebersprungen = true; return; }
                var land2 = AlleLaender.SingleOrDefault(l => l.IsoCode2.Equals(empfIso, StringComparison.OrdinalIgnoreCase));
                if (land2 == null) { InnerLog($"Empfänger-Land '{empfIso}' konnte nicht ermittelt werden. RE-Nr.: {rechnungsNummer}, Datei: {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", FehlerArten.Fehler); _dateiUebersprungen = true; return; }

                // Positionen
                var positionen = vorgang["positionen"] as JArray;
                // Each position keeps gross and net unit prices, tax rate, quantity and name. A
                // missing quantity defaults to 1 and missing prices or rate default to 0.
                var emittedPositionen = new List<(decimal brutto, decimal netto, decimal steuersatz, int stueckzahl, string artikelName)>();
                if (positionen != null)
                {
                    foreach (var pos in positionen)
                    {
                        emittedPositionen.Add((
                            pos["bruttopreis"]?.Value<decimal>() ?? 0m,
                            pos["nettopreis"]?.Value<decimal>() ?? 0m,
                            pos["mehrwertsteuersatz"]?.Value<decimal>() ?? 0m,
                            pos["stueckzahl"]?.Value<int>() ?? 1,
                            pos["artikelName"]?.ToString() ?? string.Empty
                        ));
                    }
                }

                // Sollkonto nach Zahlungsart + Buchungsdatum ermitteln
                var sollKontoStr = _kontenErmittler.GetKontoByProperty("sollKonto", belegDatum).ToString();
                // Every accepted payment method overwrites the default debit account and sets both
                // receipt fields. Unknown methods leave the switch through the default branch.
                var beleg1 = string.Empty; var beleg2 = string.Empty;

                // Matching is done on the trimmed, upper-cased text, so "PayPal " matches
                // "PAYPAL". Card and wallet-style methods put the transaction id in Beleg1, while
                // the others put the invoice number there.
                switch (zahlungsart.Trim().ToUpper())
                {
                    case "PAYPAL":
                    case "PAYPAL_DEBITOR":
                        sollKontoStr = _kontenErmittler.GetKontoByProperty("sollKontoPaypal", belegDatum).ToString();
                        beleg1 = transaktionsId; beleg2 = rechnungsNummer;
                        break;
                    case "KREDITKARTE":
                        sollKontoStr = _kontenErmittler.GetKontoByProperty("sollKontoKreditkarten", belegDatum).ToString();
                        beleg1 = transaktionsId; beleg2 = rechnungsNummer;
                        break;
                    case "KAUF AUF RECHNUNG (KLARNA)":
                    case "APPLE PAY":
                        sollKontoStr = _kontenErmittler.GetKontoByProperty("sollKontoKlarna", belegDatum).ToString();
                        beleg1 = rechnungsNummer; beleg2 = bestellNummer;
                        break;
                    case "SEPA":
                    case "SEPA LASTSCHRIFT":
                    case "LASTSCHRIFT":
                    case "SOFORTUEBERWEISUNG":
                    case "VORKASSE":
                    case "VORKASSE / ÜBERWEISUNG":
                    case "VOUCHERS":
                    case "RECHNUNG":
                        sollKontoStr = _kontenErmittler.GetKontoByProperty("sollKonto", belegDatum).ToString();
                        beleg1 = rechnungsNummer; beleg2 = bestellNummer;
                        break;
                    case "SOFORT.":
                    case "SOFORT BANKING":
                        sollKontoStr = _kontenErmittler.GetKontoByProperty("sollKontoPaypal", belegDatum).ToString();
                        beleg1 = transaktionsId; beleg2 = rechnungsNummer;
                        break;
                    case "MP":
                    case "CSCARD_CSCARD":
                    case "CSCARD_VORKASSE":
                        sollKontoStr = _kontenErmittler.GetKontoByProperty("sollKontoPaypal", belegDatum).ToString();
                        beleg1 = rechnungsNummer; beleg2 = bestellNummer;
                        break;
                    case "UNBEKANNT":
                        sollKontoStr = _kontenErmittler.GetKontoByProperty("sollKonto", belegDatum).ToString();
                        beleg1 = rechnungsNummer; beleg2 = bestellNummer;
                        break;
                    default:
                        // Any payment method not listed aborts the file, so adding a new method
                        // means adding a case here with its account property and receipt pair.
                        InnerLog($"Kontenzuordnung für Zahlungsart '{zahlungsart}' fehlt. Datei: {_parser.AktuelleDatei.DateiNameOriginal}, Vorgang: {bestellNummer}. Datei wird uebersprungen.", FehlerArten.Fehler);
                        _dateiUebersprungen = true;
                        return;
                }

                // BelegName → BEDI-Guid fuer Anlagen-Embedding
                var belegNameForDatev = string.Empty;
                // The receipt link is set only when the named file exists in the outgoing receipts
                // queue folder; otherwise BelegName stays empty.
                if (!string.IsNullOrEmpty(belegName))
                {
                    var quelle = Path.Combine(_parser.WarteschlangenPfade.AusgangsBelege, belegName);
                    if (File.Exists(quelle))
                    {
                        // An existing index entry with the same name, compared case-insensitively,
                        // is reused, so several entries that point to one receipt share one Guid.
                        var bedi = Daten.ExportPaket.XmlBelegIndex.FirstOrDefault(x => string.Equals(x.BelegName, belegName, StringComparison.OrdinalIgnoreCase));
                        if (bedi == null)
                        {
                            bedi = new BelegIndex { BelegName = belegName };
                            Daten.ExportPaket.XmlBelegIndex.Add(bedi);
                        }
                        // The record refers to the receipt through the index entry's Guid with a
                        // "BEDI " prefix, not through the file name.
                        belegNameForDatev = $"BEDI {bedi.Guid}";
                    }
                }

                // Without positions there is no tax rate, so the entry's total is booked with rate
                // 0 and booking key "0", and the text warns about this.
                if (emittedPositionen.Count == 0)
                {
                    // Vorgang ohne Positionen: 1 Buchungssatz, ohne eindeutige Steuer (Fallback 0 % / Gesamt-Brutto)
                    var buch = new AddisonBuchungssatz
                    {
                        Beleg1 = beleg1,
                        Beleg2 = beleg2,
                        Betrag = bruttoGesamt,
                        Waehrung = waehrung,
                        BelegDatum = belegDatum.ToString("dd.MM.yyyy"),
                        BuchungsDatum = belegDatum.ToString("dd.MM.yyyy"),
                        BelegName = belegNameForDatev,
                        Buchungsschluessel = "0",
                        SollKonto = GetPersonenkontoPadded(sollKontoStr),
                        Buchungstext = $"Achtung: Vorgang ohne Positionen, Steuer kann nicht ermittelt werden. | Belegart: {belegArt} | Zahlweg: {zahlungsart} | Land 1: {land1.IsoCode2} | Land 2: {land2.IsoCode2}"
                    };
                    // For credit notes and cancellation invoices only positive amounts are
                    // flipped, so an amount already sent as negative stays negative.
                    if ((belegArt.ToLower() == "gutschrift" || belegArt.ToLower() == "stornorechnung") && buch.Betrag > 0) { buch.Betrag = -buch.Betrag; }
                    // The credit side gets the recipient country first and the sender country
                    // second, along with the recipient VAT id. Any exception from it aborts the
                    // file.
                    try { HabenErmittler.ErgaenzeHabenseite(buch, 0m, land2, land1, empfUstId); }
                    catch (Exception ex) { InnerLog($"Habenseite-Ermittlung fehlgeschlagen fuer Vorgang {bestellNummer}: {ex.Message}. Datei wird uebersprungen.", FehlerArten.Fehler); _dateiUebersprungen = true; return; }
                    // Beleg1 comes from the transaction id or invoice number chosen above, so an
                    // empty source field there aborts the file here.
                    if (string.IsNullOrEmpty(buch.Beleg1)) { InnerLog($"Beleg1 ist leer, Vorgang {bestellNummer}, Datei {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", FehlerArten.Fehler); _dateiUebersprungen = true; return; }
                    Daten.AddisonBuchungen.Add(buch);
                    // Skips the single-rate and mixed-rate branches for this entry.
                    continue;
                }

                // AllSame: 1 Buchungssatz mit Summe der Positionen
                if (AlleGleichenSteuersatz(emittedPositionen))
                {
                    // With one rate the amounts are summed with their quantities. For example,
                    // 11.90 × 2 plus 5.95 × 1 at 19 % gives one record of 29.75.
                    var steuersatz = emittedPositionen.First().steuersatz;
                    var summeMitMenge = emittedPositionen.Sum(p => p.brutto * p.stueckzahl);

                    var buch = new AddisonBuchungssatz
                    {
                        Beleg1 = beleg1,
                        Beleg2 = beleg2,
                        Betrag = summeMitMenge,
                        Waehrung = waehrung,
                        BelegDatum = belegDatum.ToString("dd.MM.yyyy"),
                        BuchungsDatum = belegDatum.ToString("dd.MM.yyyy"),
                        BelegName = belegNameForDatev,
                        SollKonto = GetPersonenkontoPadded(sollKontoStr),
                        Buchungstext = $"Kunde: {empfNachname}, Belegart: {belegArt} | Zahlweg: {zahlungsart} | KundenNummer: {kundenNummer} | Sender-Land: {land1.IsoCode2} | Empfänger-Land: {land2.IsoCode2} | Plattform: {plattform}"
                    };
                    // The sign is flipped on the sum, so a credit note with positive prices is
                    // booked as a negative total.
                    if ((belegArt.ToLower() == "gutschrift" || belegArt.ToLower() == "stornorechnung") && buch.Betrag > 0) { buch.Betrag = -buch.Betrag; }
                    try { HabenErmittler.ErgaenzeHabenseite(buch, steuersatz, land2, land1, empfUstId); }
                    catch (Exception ex) { InnerLog($"Habenseite-Ermittlung fehlgeschlagen fuer Vorgang {bestellNummer}: {ex.Message}. Datei wird uebersprungen.", FehlerArten.Fehler); _dateiUebersprungen = true; return; }
                    // In this branch and the one without positions, a zero amount is still added;
                    // only the mixed-rate branch drops zero amounts.
                    if (string.IsNullOrEmpty(buch.Beleg1)) { InnerLog($"Beleg1 ist leer, Vorgang {bestellNummer}, Datei {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", FehlerArten.Fehler); _dateiUebersprungen = true; return; }
                    Daten.AddisonBuchungen.Add(buch);
                }
                else
                {
                    // MultiTax: Positionen nach Steuersatz gruppiert, je Position ein Buchungssatz
                    foreach (var steuersatzGruppe in emittedPositionen.GroupBy(p => p.steuersatz))
                    {
                        // Despite the grouping, each position gets its own record. The grouping
                        // only orders the positions by rate, with groups in order of first
                        // appearance.
                        foreach (var pos in steuersatzGruppe)
                        {
                            var brutto = pos.brutto;
                            var netto = pos.netto;
                            var qty = pos.stueckzahl;

                            // Gross and net are flipped together, but only gross times quantity
                            // goes into the amount.
                            if ((belegArt.ToLower() == "gutschrift" || belegArt.ToLower() == "stornorechnung") && brutto > 0)
                            {
                                brutto = -brutto; netto = -netto;
                            }

                            // For example, 10.70 × 3 at 7 % and 11.90 × 1 at 19 % give two records
                            // of 32.10 and 11.90, each with its own rate in the text.
                            var buch = new AddisonBuchungssatz
                            {
                                Beleg1 = beleg1,
                                Beleg2 = beleg2,
                                Betrag = brutto * qty,
                                Waehrung = waehrung,
                                BelegDatum = belegDatum.ToString("dd.MM.yyyy"),
                                BuchungsDatum = belegDatum.ToString("dd.MM.yyyy"),
                                BelegName = belegNameForDatev,
                                SollKonto = GetPersonenkontoPadded(sollKontoStr),
                                Buchungstext = $"Kunde: {empfNachname}, Belegart: {belegArt} | Zahlweg: {zahlungsart} | KundenNummer: {kundenNummer} | Sender-Land: {land1.IsoCode2} | Empfänger-Land: {land2.IsoCode2} | Betrag fuer {steuersatzGruppe.Key}% Steuern"
                            };
                            // Each position's credit side is worked out with its group's rate, so
                            // the mixed-rate case gets one tax split per position.
                            try { HabenErmittler.ErgaenzeHabenseite(buch, steuersatzGruppe.Key, land2, land1, empfUstId); }
                            catch (Exception ex) { InnerLog($"Habenseite-Ermittlung fehlgeschlagen fuer Position in Vorgang {bestellNummer}: {ex.Message}. Datei wird uebersprungen.", FehlerArten.Fehler); _dateiUebersprungen = true; return; }
                            if (string.IsNullOrEmpty(buch.Beleg1)) { InnerLog($"Beleg1 ist leer, Vorgang {bestellNummer}, Datei {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", FehlerArten.Fehler); _dateiUebersprungen = true; return; }
                            // The zero check runs after the credit side and the Beleg1 check, so
                            // an empty Beleg1 aborts the file even for a zero position.
                            if (buch.Betrag == 0m) { continue; }
                            // Unlike the other two branches, these records go into the stack
                            // through DatevBuchungsstapel, and their date is parsed back from the
                            // dd.MM.yyyy text into DatumsListe.
                            Daten.Buchungsstapel.Add(buch.DatevBuchungsstapel);
                            Daten.DatumsListe.Add(Tools.DatumsTools.TryParse(buch.BelegDatum, "de"));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decides between one summed record and one record per position for an entry.
        /// </summary>
        private bool AlleGleichenSteuersatz(List<(decimal brutto, decimal netto, decimal steuersatz, int stueckzahl, string artikelName)> positionen)
        {
            // An empty list or a single position counts as one rate.
            if (positionen.Count <= 1) return true;
            var erster = positionen.First().steuersatz;
            // Decimal equality ignores scale, so rates sent as 19 and 19.00 count as the same rate
            // here and also fall into the same GroupBy group.
            return positionen.All(p => p.steuersatz == erster);
        }
    }
}
