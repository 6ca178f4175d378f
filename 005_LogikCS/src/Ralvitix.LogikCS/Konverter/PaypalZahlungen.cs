/*
 * Reads a PayPal transaction CSV export row by row and turns each row into a booking entry, plus a
 * separate fee entry when the row carries a non-zero fee. These entries are appended to the Daten
 * collections. Before reading, customer-specific settings are fetched through the API and parsed
 * from JSON: column swap, credit-note suffix, and which part of the invoice number becomes the
 * document number. Column 3 of each row names the transaction type, and that type selects the
 * debit and credit accounts that _kontenErmittler resolves for the row's date. An unknown type
 * logs an error and throws. The constructor runs the read first, then checks _dateiUebersprungen
 * to decide whether InnerDatevDatenErstellen runs.
 */
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Exceptions;
using Ralvitix.LogikCS.RalvitixApi;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Microsoft.VisualBasic.FileIO;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Ralvitix.LogikCS.Konverter
{
    /// <summary>
    /// Converter for one PayPal export file; _parser and _kontenErmittler are not declared here and
    /// come through the DatevBase base constructor.
    /// </summary>
    public class PaypalZahlungen : DatevBase, IReaderBase
    {
        /// <summary>
        /// Set by InnerReadFromFile when a row has an unreadable date or a date with no fiscal
        /// year. Once set, the constructor skips building the DATEV output for this file.
        /// </summary>
        private bool _dateiUebersprungen = false;
        /// <summary>
        /// All work happens during construction, so creating the object reads the file. The order
        /// matters: the read has to finish and set the skip flag before the flag is checked.
        /// </summary>
        public PaypalZahlungen(vFirmenZuParser parser) : base(parser)
        {
            // An exception from the read, such as an unknown transaction type or an unparsable
            // amount, leaves the constructor and no object is created.
            InnerReadFromFile();
            //RalvitixFile erstellen, wenn Dateirückgabe
            if (!_dateiUebersprungen)
                InnerDatevDatenErstellen();
        }

        // Liest den Sachverhalt aus der angegebenen Datei
        public void InnerReadFromFile()
        {

            // The marker string "~~" is passed to the cleaning helper together with the parser.
            // The BaseStream of the returned writer is what the CSV reader below consumes.
            StreamWriter stream = ToolsAllgemein.CleanDateiInhalt(_parser, new[] { "~~" });

            // Parser-Konfiguration (spalte_tauschen) per API laden
            bool spaltenTauschenParser = false;
            // These defaults stay in force whenever the configuration is missing, cannot be loaded
            // or cannot be parsed.
            bool gutschriftKuerzel = false;
            // Null means no invoice-part setting, so the column-16 document number is taken whole.
            string paypalRechnungsteil = null;
            // The outer try covers the API calls: any failure there is logged as an error and
            // reading continues with the defaults.
            try
            {
                // The service supplies both the API client and the parser-to-company record for
                // this _parser; the configuration lookup needs both.
                var apiKonverterService = new ApiKonverterService();
                apiKonverterService.LadeParserUndFirmenObjekt(out var apiParser, out var ParserZuFirma, this._parser);

                // .Result blocks until the asynchronous call finishes. Only the first returned
                // assignment is used, even if several are returned.
                var zuordnung = apiParser.GetParserZuFirmenKundenKonfigurationAsync(ParserZuFirma).Result;
                // A null result, an empty list or a null Wert all fall back to "{}", which the
                // next check treats as having no configuration.
                string konfigurationWert = zuordnung?.FirstOrDefault()?.Wert ?? "{}";
                if (!string.IsNullOrWhiteSpace(konfigurationWert) && konfigurationWert != "{}")
                {
                    // The inner try keeps JSON errors apart from API errors. If deserialization
                    // fails, none of the three settings is changed.
                    try
                    {
                        // The configuration is expected to be a flat JSON object of string keys
                        // and string values, for example {"spalte_tauschen":"ja"}.
                        var cfg = JsonConvert.DeserializeObject<Dictionary<string, string>>(konfigurationWert);
                        if (cfg != null)
                        {
                            if (cfg.TryGetValue("spalte_tauschen", out var spalteTauschenRaw))
                            {
                                // Only "1", the exact lowercase "true", or "ja" in any case turn
                                // the flag on. For example "True" gives false, because the first
                                // comparisons are case-sensitive and only "ja" is compared
                                // ignoring case.
                                spaltenTauschenParser = spalteTauschenRaw == "1" || spalteTauschenRaw == "true" || spalteTauschenRaw.Equals("ja", StringComparison.OrdinalIgnoreCase);
                            }
                            if (cfg.TryGetValue("gutschrift_kuerzel", out var gutschriftKuerzelRaw))
                            {
                                // Same truth rule as spalte_tauschen. When on, Rückzahlung rows
                                // get "-GS" appended to Beleg1 further down.
                                gutschriftKuerzel = gutschriftKuerzelRaw == "1" || gutschriftKuerzelRaw == "true" || gutschriftKuerzelRaw.Equals("ja", StringComparison.OrdinalIgnoreCase);
                            }
                            // A blank value is ignored, so paypalRechnungsteil stays null.
                            // Surrounding spaces are removed before the value is used.
                            if (cfg.TryGetValue("paypal_rechnungsteil", out var rechnungsteilRaw) && !string.IsNullOrWhiteSpace(rechnungsteilRaw))
                            {
                                paypalRechnungsteil = rechnungsteilRaw.Trim();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        this.InnerLog("Fehler beim Parsen der Parser-Konfiguration (JSON): " + ex.Message, FehlerArten.Fehler);
                    }
                }
            }
            catch (Exception ex)
            {
                this.InnerLog($"Fehler beim Laden der Parser-Kunden-Konfiguration per API: {ex.Message}", FehlerArten.Fehler);
            }

            //CSV-Reader initialisieren
            using (TextFieldParser csvparser = new TextFieldParser(stream.BaseStream, _parser.Encoding))
            {
                csvparser.TextFieldType = FieldType.Delimited;
                csvparser.Delimiters = new string[] { _parser.ParserTrenner };
                //Bis zum Ende der Datei jede Zeile lesen
                while (!csvparser.EndOfData)
                {
                    // A new list and new entries are created for every row. The list holds at most
                    // two entries: the main booking and, when there is a fee, the fee booking.
                    var buchungsSaetze = new List<AddisonBuchungssatz>();
                    var buchungssatz = new AddisonBuchungssatz();
                    // Filled only when column 6 holds a non-zero fee; otherwise it is never added.
                    var buchungUnterkonto = new AddisonBuchungssatz();
                    //String-Array mit den Daten der Zeile
                    string[] ct = csvparser.ReadFields();
                    // Column 0 holds the date. A row with no fields gives an empty string, which
                    // then fails the date check and skips the file.
                    string datum = ct.Length > 0 ? ct[0]?.Trim() ?? string.Empty : string.Empty;
                    bool ok = false;
                    //Datumsfeld validiert den String, wird er das Datum nicht akzeptiert wird die gesamte Datei übersprungen
                    DateTime datumParsed = DatumsHelfer.DatumParsen(datum, ref ok, _parser, "de-DE");
                    // The first row with an unreadable date stops the whole read. Rows processed
                    // before it have already been added to Daten, and the flag prevents the DATEV
                    // output step from running.
                    if (!ok)
                    {
                        InnerLog($"Ungültiges Datum '{datum}' in {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", FehlerArten.Warnung);
                        _dateiUebersprungen = true;
                        return;
                    }
                    // A date outside every known fiscal year stops the read in the same way, with
                    // the customer number, id and short name in the warning.
                    if (!_kontenErmittler.HatWirtschaftsjahr(datumParsed))
                    {
                        InnerLog($"Kein Wirtschaftsjahr für das Datum {datumParsed:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. Kunde: {_parser.AktuelleDatei.FirmenKunden.KundenNummer} (Id: {_parser.FirmenKundenId}, {_parser.FirmenKundenKurzbezeichnung}). Datei wird übersprungen.", FehlerArten.Warnung);
                        _dateiUebersprungen = true;
                        return;
                    }
                    // Document date and booking date are both the transaction date, written as
                    // dd.MM.yyyy, for example 03.05.2024.
                    buchungssatz.BelegDatum = datumParsed.ToString("dd.MM.yyyy");
                    buchungssatz.BuchungsDatum = datumParsed.ToString("dd.MM.yyyy");

                    // Beleg-Tausch: wenn spaltenTauschenParser true -> Beleg aus Spalte 9, sonst wie bisher
                    // Hilfsvariable für Beleg (Zeile wird evtl. angepasst)
                    string belegRaw = string.Empty;
                    // If anything in choosing the document numbers throws, the catch falls back to
                    // column 9 for both Beleg1 and Beleg2.
                    try
                    {
                        // In swap mode, column 9 becomes Beleg1 and column 16 becomes Beleg2, and
                        // the invoice-part setting is not applied. belegRaw also takes column 9,
                        // so a Rückzahlung row here ends up with column 9 in both Beleg fields.
                        if (spaltenTauschenParser)
                        {
                            belegRaw = ct.Length > 9 ? ct[9] : string.Empty;
                            buchungssatz.Beleg1 = ct.Length > 9 ? ct[9] : string.Empty;
                            buchungssatz.Beleg2 = ct.Length > 16 ? ct[16] : string.Empty;
                        }
                        else
                        {
                            // Without swap, column 16 is used only when it exists and is not
                            // blank; otherwise the else branch uses column 9 for both fields.
                            if (ct.Length > 16 && !string.IsNullOrWhiteSpace(ct[16]))
                            {
                                belegRaw = ct[16];
                                // Wenn paypal_rechnungsteil konfiguriert, verarbeite belegRaw
                                // Möglichkeiten: "vorbindestrich", "nachbindestrich", "ganze"
                                if (!string.IsNullOrWhiteSpace(paypalRechnungsteil))
                                {
                                    // Only the first dash counts. For "RE100-7-B", vorbindestrich
                                    // gives "RE100", nachbindestrich gives "7-B", and ganze keeps
                                    // the whole value.
                                    switch (paypalRechnungsteil.Trim().ToLowerInvariant())
                                    {
                                        case "vorbindestrich":
                                            if (!string.IsNullOrEmpty(belegRaw))
                                            {
                                                var idx = belegRaw.IndexOf('-');
                                                // idx > 0 keeps a value that starts with a dash
                                                // unchanged: "-7" stays "-7" rather than becoming
                                                // empty.
                                                belegRaw = idx > 0 ? belegRaw.Substring(0, idx) : belegRaw;
                                            }
                                            break;
                                        case "nachbindestrich":
                                            if (!string.IsNullOrEmpty(belegRaw))
                                            {
                                                var idx = belegRaw.IndexOf('-');
                                                // A trailing dash or no dash keeps the whole value.
                                                // For example "RE100-" stays "RE100-" because idx +
                                                // 1 equals the length.
                                                belegRaw = (idx >= 0 && idx + 1 < belegRaw.Length) ? belegRaw.Substring(idx + 1) : belegRaw;
                                            }
                                            break;
                                        // Any unrecognised setting value behaves like ganze.
                                        case "ganze":
                                        default:
                                            // nichts tun -> ganze Rechnung verwenden
                                            break;
                                    }
                                    // Trimming happens only when a setting is configured;
                                    // otherwise column 16 is used exactly as read.
                                    if (!string.IsNullOrEmpty(belegRaw)) belegRaw = belegRaw.Trim();
                                }
                                buchungssatz.Beleg1 = belegRaw;
                                // Reading ct[9] directly cannot go out of range here, because this
                                // branch requires more than 16 columns.
                                buchungssatz.Beleg2 = ct[9];
                            }
                            else
                            {
                                // In this branch belegRaw stays empty. A Rückzahlung row that
                                // reaches here therefore gets an empty Beleg1, or just "-GS" when
                                // the suffix setting is on.
                                buchungssatz.Beleg1 = ct.Length > 9 ? ct[9] : string.Empty;
                                buchungssatz.Beleg2 = ct.Length > 9 ? ct[9] : string.Empty;
                            }
                        }
                    }
                    catch
                    {
                        buchungssatz.Beleg1 = ct.Length > 9 ? ct[9] : string.Empty;
                        buchungssatz.Beleg2 = ct.Length > 9 ? ct[9] : string.Empty;
                    }

                    // Resolved once per row before the switch, whether or not the row's type uses
                    // it. When the out flag is true, the bank-transfer and credit cases below
                    // write no HabenUnterKonto.
                    int banktransitKonto = _kontenErmittler.GetKontoMitSpezifischemFallback("Banktransit_PayPal", "Banktransit", datumParsed, out bool banktransitFallback);
                    // Column 3 is converted, trimmed and lowercased, then compared with the
                    // lowercase German type texts below. Text that matches no case ends in the
                    // default branch, which throws.
                    switch (Ralvitix.LogikCS.Tools.Strings.KonvertiereZuUtf8(ct[3]).Trim().ToLower())
                    {
                        case "allgemeine zahlung":
                        case "allgemeine kreditkarteneinzahlung":
                        case "vorausgenehmigte zahlung":
                            // Dots become commas before parsing with German culture, so "-12.50"
                            // becomes "-12,50" and then the decimal -12.50.
                            buchungssatz.Betrag = decimal.Parse(ct[5].Replace(".", ","), CultureInfo.GetCultureInfo("de-DE"));
                            // Column 11 containing "PayPal (Europe)" marks a counterpart of PayPal
                            // itself, which sends the row either to the PayPal loan account or to
                            // the new-issue account.
                            if (ct[11].Contains("PayPal (Europe)"))
                            {
                                // Column 6, the fee, is parsed here with the current culture
                                // rather than German. An empty column 6 throws at this point and
                                // ends the read.
                                if (decimal.Parse(ct[6]) == decimal.Zero)
                                {
                                    buchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                                    buchungssatz.HabenKonto = _kontenErmittler.GetKontoByProperty("Paypal_Darlehen", datumParsed).ToString();
                                    buchungssatz.Buchungstext = ct[3] + " (Kredit-Abzahlung)";
                                }
                                else
                                {
                                    // A PayPal (Europe) payment that carries a fee is routed to
                                    // the neue_Sachverhalte account. Its text starts with "Neuer
                                    // Sachverhalt!" so it stands out for review.
                                    buchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                                    buchungssatz.HabenKonto = _kontenErmittler.GetKontoByProperty("neue_Sachverhalte", datumParsed).ToString();
                                    buchungssatz.Buchungstext = "Neuer Sachverhalt! " + ct[3];
                                }
                            }
                            else
                            {
                                buchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                                // Any other counterpart is booked against the PayPal purchase
                                // creditor, padded as a personal account. The text asks for the
                                // case to be checked with the client.
                                buchungssatz.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("KreditorPayPalEinkauf", datumParsed).ToString());

                                buchungssatz.Buchungstext = ct[3] + " | Sachverhalt mit Mandanten abstimmen";
                            }
                            break;
                        case "sammelzahlung":
                            buchungssatz.Buchungstext = ct[3];
                            buchungssatz.Betrag = decimal.Parse(ct[5].Replace(".", ","), CultureInfo.GetCultureInfo("de-DE"));
                            // The Sammelzahlung-specific creditor is preferred, with the general
                            // PayPal purchase creditor as the fallback account.
                            int kreditorEinkaufKontoSammelzahlung = _kontenErmittler.GetKontoMitSpezifischemFallback("KreditorPayPalSammelzahlung", "KreditorPayPalEinkauf", datumParsed, out bool kreditorEinkaufFallbackSammelzahlung);
                            // With a zero fee the row goes to the creditor. With a fee it goes to
                            // the sollKontoPaypal personal account, unless the negative-amount
                            // check below replaces the accounts.
                            if (decimal.Parse(ct[6]) == decimal.Zero)
                            {
                                buchungssatz.HabenKonto = GetPersonenkontoPadded(kreditorEinkaufKontoSammelzahlung.ToString());
                                buchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            }
                            else
                            {
                                buchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                                buchungssatz.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoPaypal", datumParsed).ToString());
                            }
                            // Prüfung auf Kredit-Abzahlung
                            if (buchungssatz.Betrag < 0)
                            {
                                if (ct[11].Contains("PayPal (Europe)"))
                                {
                                    buchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                                    buchungssatz.HabenKonto = _kontenErmittler.GetKontoByProperty("Paypal_Darlehen", datumParsed).ToString();
                                    buchungssatz.Betrag = decimal.Parse(ct[5].Replace(".", ","), CultureInfo.GetCultureInfo("de-DE"));
                                    buchungssatz.Buchungstext = ct[3] + " (Kredit-Abzahlung)";
                                }
                                else
                                {
                                    buchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                                    buchungssatz.HabenKonto = GetPersonenkontoPadded(kreditorEinkaufKontoSammelzahlung.ToString());
                                }
                            }
                            break;
                        case "express-zahlung":
                        case "paypal express-zahlung":
                        case "abonnementzahlung":
                        case "website-zahlung":
                        case "paypal checkout":
                        case "mobile zahlung":
                        case "direkte zahlungs-api":
                            // These checkout-style payments follow the Sammelzahlung rules, except
                            // that the creditor is always the general KreditorPayPalEinkauf
                            // account.
                            buchungssatz.Buchungstext = ct[3];
                            buchungssatz.Betrag = decimal.Parse(ct[5].Replace(".", ","), CultureInfo.GetCultureInfo("de-DE"));
                            if (decimal.Parse(ct[6]) == decimal.Zero)
                            {
                                buchungssatz.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("KreditorPayPalEinkauf", datumParsed).ToString());
                                buchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            }
                            else
                            {
                                buchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                                buchungssatz.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoPaypal", datumParsed).ToString());
                            }
                            // Prüfung auf Kredit-Abzahlung
                            if (buchungssatz.Betrag < 0)
                            {
                                if (ct[11].Contains("PayPal (Europe)"))
                                {
                                    buchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                                    buchungssatz.HabenKonto = _kontenErmittler.GetKontoByProperty("Paypal_Darlehen", datumParsed).ToString();
                                    buchungssatz.Betrag = decimal.Parse(ct[5].Replace(".", ","), CultureInfo.GetCultureInfo("de-DE"));
                                    buchungssatz.Buchungstext = ct[3] + " (Kredit-Abzahlung)";
                                }
                                else
                                {
                                    buchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                                    buchungssatz.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("KreditorPayPalEinkauf", datumParsed).ToString());
                                }
                            }
                            break;
                        case "währungsumrechnung":
                        case "allgemeine währungsumrechnung":
                        case "währungsumrechnung durch nutzer":
                        case "benutzerinitiierte währungsumrechnung":
                            // Currency conversions post against the conversion account and also
                            // set HabenUnterKonto to the PayPal bank account. Column 17 is added
                            // to the text as the related transaction code.
                            buchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            buchungssatz.HabenKonto = _kontenErmittler.GetKontoByProperty("Währungsumrechnung", datumParsed).ToString();
                            buchungssatz.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            buchungssatz.Betrag = decimal.Parse(ct[5].Replace(".", ","), CultureInfo.GetCultureInfo("de-DE"));
                            // Column 17 is read without a length check; a shorter row throws
                            // IndexOutOfRangeException here.
                            buchungssatz.Buchungstext = ct[3] + " | zugehoeriger Transaktionscode: " + ct[17];
                            break;
                        case "allgemeine anpassung ohne geschäftliche ereignisse":
                            buchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            buchungssatz.HabenKonto = _kontenErmittler.GetKontoByProperty("Zahlungen_ohne_Beleg", datumParsed).ToString();
                            buchungssatz.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            buchungssatz.Betrag = decimal.Parse(ct[5].Replace(".", ","), CultureInfo.GetCultureInfo("de-DE"));
                            // Columns 9, 16 and 17 are all copied into the text so that a payment
                            // with no document can be traced later.
                            buchungssatz.Buchungstext = ct[3] + " | zugehoeriger Transaktionscode: " + ct[17] + " | Transaktionscode: " + ct[9] + " | Rechnungsnummer: " + ct[16];
                            break;
                        case "allgemeine bankbuchung":
                        case "allgemeine abbuchung":
                        case "allgemeine kreditkartenabhebung":
                        case "bankkonto":
                        case "allgemeine abbuchung – bankkonto":
                        case "überweisung als zahlungsquelle":
                        case "direkte kreditkartenzahlung":
                        case "von nutzer eingeleitete abbuchung":
                        case "allgemeine abhebung vom paypal-konto":
                        case "allgemeine finanzierung des paypal-kontos":
                            // For bank movements, the counter account is the transit account
                            // resolved before the switch; column 12 and column 13 are appended to
                            // the text.
                            buchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            buchungssatz.HabenKonto = banktransitKonto.ToString();
                            // HabenUnterKonto is written only when the PayPal-specific transit
                            // account was found rather than the fallback.
                            if (!banktransitFallback)
                                buchungssatz.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            buchungssatz.Betrag = decimal.Parse(ct[5].Replace(".", ","), CultureInfo.GetCultureInfo("de-DE"));
                            buchungssatz.Buchungstext = ct[3] + " | " + ct[12] + " " + ct[13];
                            break;
                        case "allgemeine gutschrift":
                        case "allgemeine gutschrift auf kreditkarte":
                        case "paypal-käuferschutzbonus, auszahlung für paypal-käuferschutz, auszahlung für vollständigen schutz mit paypal-käuferkredit":
                        // Matched literally against the lowercased column-3 text, exactly like the
                        // descriptive cases above it.
                        case "t0805":

                            buchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            buchungssatz.HabenKonto = banktransitKonto.ToString();
                            if (!banktransitFallback)
                                buchungssatz.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            buchungssatz.Betrag = decimal.Parse(ct[5].Replace(".", ","), CultureInfo.GetCultureInfo("de-DE"));
                            buchungssatz.Buchungstext = ct[3];
                            break;
                        // Unlike the cases above, this one always uses the general Banktransit
                        // account and always sets HabenUnterKonto, whatever the fallback flag
                        // says.
                        case "bankgutschrift auf paypal-konto":
                            buchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            buchungssatz.HabenKonto = _kontenErmittler.GetKontoByProperty("Banktransit", datumParsed).ToString();
                            buchungssatz.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            buchungssatz.Betrag = decimal.Parse(ct[5].Replace(".", ","), CultureInfo.GetCultureInfo("de-DE"));
                            buchungssatz.Buchungstext = ct[3] + " | " + ct[12] + " " + ct[13];
                            break;
                        case "zahlung per händlerabbuchung mit zahlungsrechnung":
                        case "zahlung im einzugsverfahren mit zahlungsrechnung":
                            buchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            buchungssatz.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("KreditorPayPalEinkauf", datumParsed).ToString());
                            buchungssatz.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            buchungssatz.Betrag = decimal.Parse(ct[5].Replace(".", ","), CultureInfo.GetCultureInfo("de-DE"));
                            // Column 11 names the counterpart. A positive amount reads "Zahlung
                            // von ..." and includes the related transaction code from column 17.
                            buchungssatz.Buchungstext = "Zahlung von " + ct[11] + " | " + ct[3] + " | zugehoeriger Transaktionscode: " + ct[17];
                            // A negative amount keeps the same accounts and the HabenUnterKonto
                            // set above, and only changes the text to "Zahlung an ..." without the
                            // transaction code.
                            if (buchungssatz.Betrag < 0)
                            {
                                buchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                                buchungssatz.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("KreditorPayPalEinkauf", datumParsed).ToString());
                                buchungssatz.Buchungstext = "Zahlung an " + ct[11] + " | " + ct[3];
                            }
                            break;
                        case "rückbuchung von ach-gutschrift":
                        case "rückbuchung einer ach-einzahlung":
                        case "rückbuchung von ach-abbuchung":
                            // ACH reversals are booked against the general transit account, with
                            // the related transaction code from column 17 in the text.
                            buchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            buchungssatz.HabenKonto = _kontenErmittler.GetKontoByProperty("Banktransit", datumParsed).ToString();
                            buchungssatz.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            buchungssatz.Betrag = decimal.Parse(ct[5].Replace(".", ","), CultureInfo.GetCultureInfo("de-DE"));
                            buchungssatz.Buchungstext = ct[3] + " | " + ct[17];
                            break;
                        case "rückzahlung":
                            buchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();

                            // The key here is "SollkontoPayPal", spelled as it stands. Its value
                            // is padded as a personal account.
                            buchungssatz.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("SollkontoPayPal", datumParsed).ToString());
                            buchungssatz.Betrag = decimal.Parse(ct[5].Replace(".", ","), CultureInfo.GetCultureInfo("de-DE"));
                            buchungssatz.Buchungstext = ct[3] + " | " + ct[17];
                            // This replaces the Beleg1 chosen earlier with belegRaw. For example
                            // "RE100" becomes "RE100-GS" when gutschrift_kuerzel is on. Beleg2 is
                            // set from column 9 again.
                            buchungssatz.Beleg1 = belegRaw;
                            if (gutschriftKuerzel)
                            {
                                buchungssatz.Beleg1 = belegRaw + "-GS";
                            }
                            buchungssatz.Beleg2 = ct[9];
                            break;
                        case "rückbuchung":
                        case "rückbuchung allgemeiner einbehaltung":
                        case "rücklastschriftgebühr":
                        case "aufhebung der sperre zur streitbeilegung":
                        case "sperre zur untersuchung des streits":
                        case "zahlungsrückbuchung":
                        case "kontosperre für offene autorisierung":
                        case "rückbuchung einer allgemeinen kontosperre":
                        case "gebühr für streitfälle":
                        case "allgemeine sperre":
                        case "reserve-sperre":
                        case "freigabe der reserve":
                            // Chargebacks, holds, reserves and their releases all post to the
                            // PayPal retention account, with column 17 in the text.
                            buchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            buchungssatz.HabenKonto = _kontenErmittler.GetKontoByProperty("Paypal_Einbehalt", datumParsed).ToString();
                            buchungssatz.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            buchungssatz.Betrag = decimal.Parse(ct[5].Replace(".", ","), CultureInfo.GetCultureInfo("de-DE"));
                            buchungssatz.Buchungstext = ct[3] + " | " + ct[17];
                            break;
                        case "allgemeiner kontoausgleich":
                            // The only case whose debit side is not the PayPal bank account; it
                            // uses the payment-provider payout account.
                            buchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("AuszahlungenZahldienstleister", datumParsed).ToString();
                            buchungssatz.HabenKonto = _kontenErmittler.GetKontoByProperty("Paypal_Einbehalt", datumParsed).ToString();
                            buchungssatz.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            buchungssatz.Betrag = decimal.Parse(ct[5].Replace(".", ","), CultureInfo.GetCultureInfo("de-DE"));
                            buchungssatz.Buchungstext = ct[3] + " | " + ct[17];
                            break;
                        case "handyzahlung":
                            buchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            buchungssatz.HabenKonto = _kontenErmittler.GetKontoByProperty("Banktransit", datumParsed).ToString();
                            buchungssatz.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            buchungssatz.Betrag = decimal.Parse(ct[5].Replace(".", ","), CultureInfo.GetCultureInfo("de-DE"));
                            buchungssatz.Buchungstext = ct[3];
                            break;
                        case "ebay-auktionszahlung":
                            buchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            // eBay auction payments go to the sollKontoPaypal personal account,
                            // whatever the fee in column 6 says.
                            buchungssatz.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoPaypal", datumParsed).ToString());
                            buchungssatz.Betrag = decimal.Parse(ct[5].Replace(".", ","), CultureInfo.GetCultureInfo("de-DE"));
                            buchungssatz.Buchungstext = ct[3];
                            break;
                        case "einbehaltung für offene autorisierung":
                            buchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            buchungssatz.HabenKonto = _kontenErmittler.GetKontoByProperty("Paypal_Einbehalt", datumParsed).ToString();
                            buchungssatz.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            buchungssatz.Betrag = decimal.Parse(ct[5].Replace(".", ","), CultureInfo.GetCultureInfo("de-DE"));
                            buchungssatz.Buchungstext = ct[3] + " | " + ct[17];
                            break;
                        case "konfliktgebühr":
                        case "partnergebühr":
                            buchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            // Dispute and partner fees taken as a separate transaction post
                            // directly to the general fee account. This is separate from the fee
                            // entry built from column 6 further down.
                            buchungssatz.HabenKonto = _kontenErmittler.GetKontoByProperty("Gebühren", datumParsed).ToString();
                            buchungssatz.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            buchungssatz.Betrag = decimal.Parse(ct[5].Replace(".", ","), CultureInfo.GetCultureInfo("de-DE"));
                            buchungssatz.Buchungstext = ct[3] + " | " + ct[17];
                            break;
                        case "guthabeneinbehaltung":
                        case "aufhebung der guthabeneinbehaltung":
                        case "guthabeneinbehaltung für konfliktlösung":
                        case "einbehaltung nach zahlungsprüfung":
                        case "allgemeine einbehaltung":
                        case "zahlungsüberprüfungssperre":
                            buchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            buchungssatz.HabenKonto = _kontenErmittler.GetKontoByProperty("Paypal_Einbehalt", datumParsed).ToString();
                            buchungssatz.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            buchungssatz.Betrag = decimal.Parse(ct[5].Replace(".", ","), CultureInfo.GetCultureInfo("de-DE"));
                            buchungssatz.Buchungstext = ct[3] + " | " + ct[17];
                            break;
                        case "ach-gutschrift":
                        case "ach-abbuchung":
                            // ACH credits and debits, the hold releases below and the ACH balance
                            // top-up all post against the general transit account, each with a
                            // HabenUnterKonto.
                            buchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            buchungssatz.HabenKonto = _kontenErmittler.GetKontoByProperty("Banktransit", datumParsed).ToString();
                            buchungssatz.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            buchungssatz.Betrag = decimal.Parse(ct[5].Replace(".", ","), CultureInfo.GetCultureInfo("de-DE"));
                            buchungssatz.Buchungstext = ct[3];
                            break;
                        case "freigabe allgemeiner einbehaltung":
                        case "aufhebung der guthabeneinbehaltung für konfliktlösung":
                        case "freigabe nach zahlungsprüfung":
                        case "allgemeine freigabe der sperre":
                        case "freigabe der zahlungsüberprüfung":
                            buchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            buchungssatz.HabenKonto = _kontenErmittler.GetKontoByProperty("Banktransit", datumParsed).ToString();
                            buchungssatz.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            buchungssatz.Betrag = decimal.Parse(ct[5].Replace(".", ","), CultureInfo.GetCultureInfo("de-DE"));
                            buchungssatz.Buchungstext = ct[3];
                            break;
                        case "ach-überweisung als zahlungsquelle für ausgleich von kontoguthaben":
                            buchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            buchungssatz.HabenKonto = _kontenErmittler.GetKontoByProperty("Banktransit", datumParsed).ToString();
                            buchungssatz.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                            buchungssatz.Betrag = decimal.Parse(ct[5].Replace(".", ","), CultureInfo.GetCultureInfo("de-DE"));
                            buchungssatz.Buchungstext = ct[3];
                            break;
                        default:
                            // The message names the unknown type, the customer short name and the
                            // file twice.
                            string nachricht = $"Der Sachverhalt {ct[3].Trim()} in {_parser.AktuelleDatei.DateiNameOriginal} wurde nicht programmiert. Bei {_parser.FirmenKundenKurzbezeichnung}, Datei {_parser.AktuelleDatei.DateiNameOriginal}";
                            InnerLog(nachricht, FehlerArten.Fehler);
                            // Throwing stops the read and leaves the constructor. Rows processed
                            // before this one have already been added to Daten.
                            throw new CsvToAddisonParserException(nachricht);
                    }
                    // Jeden Buchungssatz prüfen und nur hinzufügen, wenn der Betrag nicht 0 ist
                    if (buchungssatz.Betrag == 0)
                    {
                        // überspringen, leere Sätze nicht speichern
                    }
                    else
                    {
                        // Only non-zero amounts are kept. A zero-amount row is dropped together
                        // with its fee, because the fee check sits inside this branch.
                        buchungsSaetze.Add(buchungssatz);

                        // Gebührenbuchung will kein Nulleintrag sein
                        string gebuehrText = ct?.Length > 6 ? ct[6] : null;
                        if (!string.IsNullOrWhiteSpace(gebuehrText))
                        {
                            // TryParse is used here, not Parse, so an unreadable or zero fee
                            // creates no fee entry and raises no error. For example "-0.35"
                            // becomes -0.35 and creates a fee entry for that amount.
                            if (decimal.TryParse(
                                    gebuehrText.Replace(".", ","),
                                    NumberStyles.Number,
                                    CultureInfo.GetCultureInfo("de-DE"),
                                    out decimal gebuehrDecimal) && gebuehrDecimal != 0)
                            {
                                // The PayPal-specific fee account is preferred, and the general
                                // Gebühren account is the fallback.
                                int gebuehrenKonto = _kontenErmittler.GetKontoMitSpezifischemFallback("Gebuehren_PayPal", "Gebühren", datumParsed, out bool gebuehrenFallback);

                                buchungUnterkonto.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                                buchungUnterkonto.HabenKonto = gebuehrenKonto.ToString();
                                // With the fallback account, the fee entry gets booking key "9"
                                // and no HabenUnterKonto; with the specific account it gets
                                // HabenUnterKonto instead.
                                if (gebuehrenFallback)
                                {
                                    buchungUnterkonto.Buchungsschluessel = "9";
                                }
                                else
                                {
                                    buchungUnterkonto.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_PayPal", datumParsed).ToString();
                                }
                                // Beleg1/Beleg2 aus dem fertigen buchungssatz, dort ist der Spaltentausch bereits ausgewertet
                                buchungUnterkonto.Beleg1 = buchungssatz.Beleg1;
                                // Taken from the finished main entry, so document numbers,
                                // including swap and invoice-part handling, always match the main
                                // entry.
                                buchungUnterkonto.Beleg2 = buchungssatz.Beleg2;
                                // Parses the same column 6 again with German culture, giving the
                                // same value that TryParse checked just above.
                                buchungUnterkonto.Betrag = decimal.Parse(ct[6].Replace(".", ","), CultureInfo.GetCultureInfo("de-DE"));
                                buchungUnterkonto.BelegDatum = buchungssatz.BelegDatum;
                                buchungUnterkonto.BuchungsDatum = buchungssatz.BuchungsDatum;
                                // The fee text repeats the main entry's text and ends with the
                                // transaction code from column 9.
                                buchungUnterkonto.Buchungstext = buchungssatz.Buchungstext + " | Gebühr aus " + ct[9];
                                buchungsSaetze.Add(buchungUnterkonto);
                            }
                        }
                        // This check always passes here, because the main entry was just added.
                        if (buchungsSaetze.Count > 0)
                        {
                            // The three collections are extended in the same order, so position n
                            // in each refers to the same entry.
                            Daten.Buchungsstapel.AddRange(buchungsSaetze.Select(p => p.DatevBuchungsstapel).ToArray());
                            // Each entry's document date is parsed back from its dd.MM.yyyy text
                            // for the date list.
                            Daten.DatumsListe.AddRange(buchungsSaetze.Select(p => DatumsTools.TryParse(p.BelegDatum, "de")).ToArray());
                            Daten.AddisonBuchungen.AddRange(buchungsSaetze);
                        }
                    }
                }
            }
        }
    }
}
