/*
 * Reads an Etsy payment CSV with TextFieldParser and turns each row into an AddisonBuchungssatz,
 * which is appended to Daten.AddisonBuchungen. The constructor runs the read first and calls
 * InnerDatevDatenErstellen only if no row set _dateiUebersprungen. Each row is routed by its field
 * count: rows of exactly 11 fields go to VerarbeiteLedgerZeile, other rows of 8 or more fields are
 * mapped by their second column, and shorter rows are dropped. Every booking amount is stored as a
 * negated absolute value, so the booking direction comes only from which side gets the Etsy bank
 * account.
 */
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Microsoft.VisualBasic.FileIO;
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Ralvitix.LogikCS.Konverter
{
    /// <summary>
    /// Konverter fuer Etsy-Zahlungsuebersichten. Die Datei wird geparst und
    /// in Addison-Buchungszeilen (AddisonBuchungen) umgewandelt.
    /// </summary>
    public class EtsyZahlungen : DatevBase, IReaderBase
    {
        /// <summary>
        /// Set by any row that aborts the import, whether the date is invalid, no fiscal year is
        /// found or an 8-column row has an unknown kind. Once set, the constructor does not
        /// generate DATEV data.
        /// </summary>
        private bool _dateiUebersprungen = false;

        /// <summary>
        /// The order matters: InnerReadFromFile must finish before the flag is read, because only
        /// the read sets it.
        /// </summary>
        public EtsyZahlungen(vFirmenZuParser parser) : base(parser)
        {
            // Bookings added before an abort stay in Daten.AddisonBuchungen. The flag only stops
            // the following generation step.
            InnerReadFromFile();
            if (!_dateiUebersprungen)
                InnerDatevDatenErstellen();
        }

        /// <summary>
        /// Liest die Etsy-Zahlungsuebersicht ein und erzeugt pro CSV-Zeile eine
        /// Buchungszeile, die in die Basisklasse uebernommen wird.
        /// </summary>
        public void InnerReadFromFile()
        {
            // The cleaned content is read with the parser's configured encoding and delimiter, so
            // both settings must match the export.
            var datei = ToolsAllgemein.CleanDateiInhalt(_parser, Array.Empty<string>());

            using (var reader = new TextFieldParser(datei.BaseStream, _parser.Encoding))
            {
                reader.TextFieldType = FieldType.Delimited;
                reader.Delimiters = new[] { _parser.ParserTrenner };

                while (!reader.EndOfData)
                {
                    var buchung = new AddisonBuchungssatz();
                    // A null result becomes an empty array, which the length check below skips.
                    var feld = reader.ReadFields() ?? Array.Empty<string>();

                    // 11-Spalten Etsy-Ledger CSV
                    if (feld.Length == 11)
                    {
                        // The 11-field check runs before the 8-field check, so the format is
                        // decided row by row. A false result means VerarbeiteLedgerZeile has
                        // already logged the problem and set the flag.
                        if (!VerarbeiteLedgerZeile(feld))
                            return; // ganze ImportDatei ueberspringen
                        continue;
                    }

                    // Rows with 9, 10 or 12+ fields fall through to the 8-column mapping. Only the
                    // first seven fields are read there.
                    if (feld.Length < 8)
                        continue;

                    var datumRoh = feld[0]?.Trim() ?? string.Empty;

                    // The date is parsed with German culture, so "03.04.2024" means 3 April. If
                    // any row with enough columns fails to parse, the whole file is abandoned
                    // instead of just that row.
                    if (!DateTime.TryParse(datumRoh, CultureInfo.GetCultureInfo("de-DE"),
                            DateTimeStyles.AllowWhiteSpaces, out DateTime buchungstag))
                    {
                        InnerLog($"Ungültiges Datum '{datumRoh}' in {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", FehlerArten.Pruefung);
                        _dateiUebersprungen = true;
                        return; // ganze ImportDatei ueberspringen
                    }

                    // A booking date outside every configured fiscal year also aborts the file,
                    // because the account lookups below are keyed by that date.
                    if (!_kontenErmittler.HatWirtschaftsjahr(buchungstag))
                    {
                        InnerLog($"Kein Wirtschaftsjahr für {buchungstag:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", FehlerArten.Pruefung);
                        _dateiUebersprungen = true;
                        return; // ganze ImportDatei ueberspringen
                    }

                    // The kind is lowercased with the invariant culture, so "Sale" and "SALE" both
                    // reach the "sale" case, and "Überweisung" becomes "überweisung".
                    var sachverhalt = feld[1]?.Trim().ToLowerInvariant() ?? string.Empty;
                    var info = feld[2]?.Trim() ?? string.Empty;
                    var titel = feld[3]?.Trim() ?? string.Empty;

                    // Betrag und Gebuehren parsen.
                    decimal betrag = ParseEtsyBetrag(feld[5]);
                    // Column 6 is used only by the fee and marketing cases. The other cases take
                    // their amount from column 5 or, for transfers, from the info text.
                    decimal gebuehren = ParseEtsyBetrag(feld[6]);

                    // Belegnummer: Titel, falls vorhanden, sonst die Info-Spalte.
                    var beleg = !string.IsNullOrEmpty(titel) && titel != "--" ? titel : info;
                    // A title of "--" counts as empty, and the info column is used instead. The
                    // result is cut to its first 36 characters, so a 50-character title keeps only
                    // characters 0–35.
                    if (beleg.Length > 36)
                        beleg = beleg.Substring(0, 36);

                    buchung.BuchungsDatum = buchungstag.ToString("dd.MM.yyyy");
                    buchung.BelegDatum = buchungstag.ToString("dd.MM.yyyy");
                    buchung.Beleg1 = beleg;

                    switch (sachverhalt)
                    {
                        case "sale":
                            {
                                // Verkauf auf Forderung (SollKontoEtsy) gegen das Etsy-Bankkonto.
                                buchung.Betrag = -Math.Abs(betrag);
                                // The receivable account is padded through GetPersonenkontoPadded
                                // on the debit side. The refund case uses the same account on the
                                // credit side.
                                buchung.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("SollKontoEtsy", buchungstag).ToString());
                                buchung.HabenKonto = _kontenErmittler.GetKontoByProperty("BankEtsy", buchungstag).ToString();
                                // This replaces the 36-character Beleg1 set above. Info "Payment
                                // for Order #2987654" yields "2987654". Without a '#' followed by
                                // digits, the truncated beleg stays.
                                buchung.Beleg1 = ExtrahiereBestellnummer(info, beleg);
                                buchung.Buchungstext = "Etsy Sale: " + info;
                                break;
                            }
                        case "refund":
                            {
                                // Gutschrift/Retoure reduziert die Forderung.
                                buchung.Betrag = -Math.Abs(betrag);
                                // Refunds use the same negated amount as sales, with the debit and
                                // credit accounts swapped.
                                buchung.SollKonto = _kontenErmittler.GetKontoByProperty("BankEtsy", buchungstag).ToString();
                                buchung.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("SollKontoEtsy", buchungstag).ToString());
                                buchung.Beleg1 = ExtrahiereBestellnummer(info, beleg);
                                buchung.Buchungstext = "Etsy Refund: " + info;
                                break;
                            }
                        case "fee":
                        case "marketing":
                            {
                                // Etsy-Gebuehren/Werbeeinblendungen: aus dem Bankkonto auf
                                // Aufwand (Gebuehren/Werbekosten).
                                buchung.Betrag = -Math.Abs(gebuehren);
                                buchung.SollKonto = _kontenErmittler.GetKontoByProperty("BankEtsy", buchungstag).ToString();
                                var aufwandKategorie = sachverhalt == "marketing" ? "Werbekosten_Etsy" : "Gebuehren_Etsy";
                                // The specific key "Werbekosten_Etsy" or "Gebuehren_Etsy" is
                                // passed together with the general key "Gebühren". The discarded
                                // out value is not checked.
                                buchung.HabenKonto = _kontenErmittler.GetKontoMitSpezifischemFallback(aufwandKategorie, "Gebühren", buchungstag, out _).ToString();
                                buchung.Buchungstext = "Etsy " + sachverhalt + ": " + info;
                                break;
                            }
                        case "überweisung":
                            {
                                // Bankueberweisung auf das Transferkonto.
                                buchung.Betrag = -Math.Abs(ParseEtsyBetragAusTitel(info));
                                buchung.SollKonto = _kontenErmittler.GetKontoByProperty("BankEtsy", buchungstag).ToString();
                                buchung.HabenKonto = _kontenErmittler.GetKontoMitSpezifischemFallback("Banktransit_Etsy", "Banktransit", buchungstag, out _).ToString();
                                buchung.Buchungstext = "Etsy Überweisung: " + info;
                                break;
                            }
                        default:
                            {
                                // An unknown kind stops the whole file rather than dropping the
                                // row. Any new Etsy kind needs its own case here.
                                InnerLog($"Sachverhalt '{sachverhalt}' nicht implementiert in {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", FehlerArten.Pruefung);
                                _dateiUebersprungen = true;
                                return; // ganze ImportDatei ueberspringen
                            }
                    }

                    Daten.AddisonBuchungen.Add(buchung);
                }
            }
        }

        /// <summary>
        /// Verarbeitet eine Zeile des Etsy-Ledgers (11 Spalten).
        ///
        /// Felder: 0 Eintrag, 1 Referenztyp, 2 Referenzzusatz, 3 Datum, 4 Typ,
        /// 5 Beschreibung, 6 Betrag, 7 Waehrung, 8 Saldo, 9 Referenz-ID, 10 Belegreferenz.
        /// </summary>
        /// <returns>true bei erfolgreicher Verarbeitung, false fuer Datei-Ueberspringen</returns>
        private bool VerarbeiteLedgerZeile(string[] feld)
        {
            // Each ledger row builds its own booking. Fields 6 (amount) and 7–10 are read by
            // index, so the 11-column layout in the summary must match the export.
            var buchung = new AddisonBuchungssatz();

            var ereignis = feld[0]?.Trim() ?? string.Empty;
            var referenzTyp = feld[1]?.Trim() ?? string.Empty;
            var referenzZusatz = feld[2]?.Trim() ?? string.Empty;
            var datumRoh = feld[3]?.Trim() ?? string.Empty;
            var typ = feld[4]?.Trim() ?? string.Empty;
            var beschreibung = feld[5]?.Trim() ?? string.Empty;
            var waehrung = feld[7]?.Trim() ?? string.Empty;
            var saldo = feld[8]?.Trim() ?? string.Empty;
            var referenzId = feld[9]?.Trim() ?? string.Empty;
            var buchungsreferenz = feld[10]?.Trim() ?? string.Empty;

            if (!DateTime.TryParse(datumRoh, CultureInfo.GetCultureInfo("de-DE"),
                    DateTimeStyles.AllowWhiteSpaces, out DateTime buchungstag))
            {
                // This has the same abort rules as the 8-column path. The flag is set here because
                // the caller only returns on false.
                InnerLog($"Ungültiges Datum '{datumRoh}' im Etsy-Ledger von {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", FehlerArten.Pruefung);
                _dateiUebersprungen = true;
                return false;
            }

            if (!_kontenErmittler.HatWirtschaftsjahr(buchungstag))
            {
                InnerLog($"Kein Wirtschaftsjahr für {buchungstag:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", FehlerArten.Pruefung);
                _dateiUebersprungen = true;
                return false;
            }

            decimal betrag = ParseEtsyBetrag(feld[6]);   // Betrag (zum Buchungsbetrag)

            buchung.BuchungsDatum = buchungstag.ToString("dd.MM.yyyy");
            buchung.BelegDatum = buchungstag.ToString("dd.MM.yyyy");
            // Belegnummer: Belegreferenz aus der letzten Spalte; sonst der Eintrag.
            buchung.Beleg1 = !string.IsNullOrWhiteSpace(buchungsreferenz) && buchungsreferenz != "0"
                ? buchungsreferenz
                : ereignis;
            // Reference type "transaction" with addition "123" gives "transaction-123". With no
            // addition, only the type is used.
            buchung.Beleg2 = string.IsNullOrWhiteSpace(referenzZusatz) ? referenzTyp : referenzTyp + "-" + referenzZusatz;
            // Missing currency defaults to "EUR"; otherwise the column text is copied unchanged.
            buchung.Waehrung = string.IsNullOrWhiteSpace(waehrung) ? "EUR" : waehrung;

            // The text is built as "Etsy <type>: <description>", then " | Ref: <id> <reference>"
            // if an id exists, then " | Saldo: <balance>". TrimEnd drops the trailing space when
            // the reference is empty.
            var buchungstext = new StringBuilder("Etsy " + typ + ": " + beschreibung);
            if (!string.IsNullOrWhiteSpace(referenzId))
                buchungstext.Append($" | Ref: {referenzId} {buchungsreferenz}".TrimEnd());
            if (!string.IsNullOrWhiteSpace(saldo))
                buchungstext.Append(" | Saldo: " + saldo);
            buchung.Buchungstext = buchungstext.ToString();

            // Both accounts are looked up once per row by booking date, even for types that do not
            // use sollKontoEtsy.
            var bankEtsy = _kontenErmittler.GetKontoByProperty("BankEtsy", buchungstag).ToString();
            var sollKontoEtsy = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("SollKontoEtsy", buchungstag).ToString());

            // Types match case-insensitively. Only the account pair changes between cases, since
            // each case stores -|betrag|.
            switch (typ.ToLowerInvariant())
            {
                case "sale":
                case "payment_gross":
                    {
                        // Verkauf bzw. Brutto-Zahlung des Kaeufers auf Forderung.
                        buchung.Betrag = -Math.Abs(betrag);
                        buchung.SollKonto = sollKontoEtsy;
                        buchung.HabenKonto = bankEtsy;
                        break;
                    }
                case "refund":
                    {
                        // Rueckerstattung: Forderung geht zurueck.
                        buchung.Betrag = -Math.Abs(betrag);
                        buchung.SollKonto = bankEtsy;
                        buchung.HabenKonto = sollKontoEtsy;
                        break;
                    }
                case "fee":
                case "listing":
                case "auto_renew_expired":
                case "renew_expired":
                case "renew_sold":
                case "transaction":
                case "shipping_transaction":
                case "payment_processing_fee":
                case "vat_seller_services":
                case "vat_on_processing_fees":
                    {
                        // Etsy-Gebuehren (listing, Transaktions-, Zahlungsabwicklungs-, MWSt-Zeilen):
                        // aus dem Bankkonto in den Aufwand buchen.
                        buchung.Betrag = -Math.Abs(betrag);
                        buchung.SollKonto = bankEtsy;
                        buchung.HabenKonto = _kontenErmittler.GetKontoMitSpezifischemFallback("Gebuehren_Etsy", "Gebühren", buchungstag, out _).ToString();
                        break;
                    }
                case "marketing":
                case "offsite_ads_fee":
                    {
                        // Etsy-Werbeeinblendungen in den Werbekosten-Aufwand buchen.
                        buchung.Betrag = -Math.Abs(betrag);
                        buchung.SollKonto = bankEtsy;
                        buchung.HabenKonto = _kontenErmittler.GetKontoMitSpezifischemFallback("Werbekosten_Etsy", "Gebühren", buchungstag, out _).ToString();
                        break;
                    }
                case "payment":
                case "disburse2":
                    {
                        // Bankueberweisung auf das Transferkonto.
                        buchung.Betrag = -Math.Abs(betrag);
                        buchung.SollKonto = bankEtsy;
                        // Here the transit account comes from a plain "Banktransit" lookup. The
                        // 8-column transfer case instead tries "Banktransit_Etsy" first.
                        buchung.HabenKonto = _kontenErmittler.GetKontoByProperty("Banktransit", buchungstag).ToString();
                        break;
                    }
                case "billing_payment":
                    {
                        // Etsy-Rechnung: vom Transferkonto auf das Etsy-Bankkonto.
                        buchung.Betrag = -Math.Abs(betrag);
                        // Billing payments run the other way from payouts: the transit account is
                        // debited and the Etsy bank account credited.
                        buchung.SollKonto = _kontenErmittler.GetKontoByProperty("Banktransit", buchungstag).ToString();
                        buchung.HabenKonto = bankEtsy;
                        break;
                    }
                default:
                    {
                        // Sonstige Bewegungen: als Klaerungsposten auf das
                        // Gebuehren-Aufwandskonto buchen und protokollieren.
                        buchung.Betrag = -Math.Abs(betrag);
                        buchung.SollKonto = bankEtsy;
                        buchung.HabenKonto = _kontenErmittler.GetKontoMitSpezifischemFallback("Gebuehren_Etsy", "Gebühren", buchungstag, out _).ToString();
                        // Unlike the 8-column path, an unknown type does not abort the file. The
                        // row is still booked, and the message is logged at the Wurschtigkeit
                        // level.
                        InnerLog($"Etsy-Ledger: unbekannter Typ '{typ}' bei Eintrag {ereignis} am {buchungstag:dd.MM.yyyy} — als Klaerungsposten gebucht, bitte Konto pruefen.", FehlerArten.Wurschtigkeit);
                        break;
                    }
            }

            Daten.AddisonBuchungen.Add(buchung);
            return true;
        }

        /// <summary>
        /// Wandelt einen Betragswert aus der Etsy-CSV in decimal um
        /// (Euro-Zeichen wird entfernt, invariante Kultur).
        /// </summary>
        /// <param name="rohwert">Betrag im CSV-Format</param>
        /// <returns>Betrag als decimal; 0 wenn der Wert nicht parsbar ist</returns>
        private static decimal ParseEtsyBetrag(string rohwert)
        {
            // A missing value or Etsy's "--" placeholder counts as zero.
            if (string.IsNullOrEmpty(rohwert) || rohwert.Trim() == "--")
                return 0m;

            // The euro sign is stripped explicitly, because the invariant culture's currency
            // symbol is not "€".
            var bereinigt = rohwert
                .Replace("€", "")
                .Trim();

            // NumberStyles.Any accepts signs, thousands separators and parentheses, so "1,234.50"
            // gives 1234.50 and "(5.00)" gives -5.00. A failed parse leaves wert at 0, which is
            // returned without a log entry.
            decimal.TryParse(bereinigt, NumberStyles.Any, CultureInfo.InvariantCulture, out decimal wert);
            return wert;
        }

        /// <summary>
        /// Sucht in einem Text die Bestellnummer (z.B. "#123456") und gibt sie
        /// ohne "#" zurueck. Fallback ist der uebergebene Wert.
        /// </summary>
        /// <param name="titel">Text mit der Bestellnummer</param>
        /// <param name="fallback">Vorgabewert, wenn keine Bestellnummer gefunden wird</param>
        /// <returns>Bestellnummer oder Fallback</returns>
        private static string ExtrahiereBestellnummer(string titel, string fallback)
        {
            // Only the first match is used: "#12 and #34" yields "12". A null text is treated as
            // empty and returns the fallback.
            Match m = Regex.Match(titel ?? string.Empty, @"#(\d+)");
            return m.Success ? m.Groups[1].Value : fallback;
        }

        /// <summary>
        /// Extrahiert den Geldbetrag aus einem Transfer-Titel (erstes Token bis zum
        /// Leerzeichen) und parst ihn mit ParseEtsyBetrag.
        /// </summary>
        /// <param name="titel">Titel der Ueberweisungszeile</param>
        /// <returns>Betrag als decimal; 0 wenn der Wert nicht parsbar ist</returns>
        private static decimal ParseEtsyBetragAusTitel(string titel)
        {
            if (string.IsNullOrEmpty(titel))
                return 0m;

            // The caller passes trimmed text, so a space is not at index 0. Text without a space
            // is parsed whole, and text whose first token is not a number gives 0.
            int erstesLeerzeichen = titel.IndexOf(' ');
            string betragToken = erstesLeerzeichen > 0 ? titel.Substring(0, erstesLeerzeichen) : titel;
            return ParseEtsyBetrag(betragToken);
        }
    }
}
