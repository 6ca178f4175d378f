/*
 * Maps each line of a delimited export, split by _parser.ParserTrenner, to one AddisonBuchungssatz
 * and appends it to Daten.AddisonBuchungen. Columns are read by fixed index through GetField and
 * ParseDecimal, which give an empty string or 0 for missing columns. For each line the code sets
 * the booking date, receipt number and amount sign, then lets HabenErmittler fill the Haben side,
 * then picks the Soll account from the payment-method text. The first line that fails the date
 * check, the Wirtschaftsjahr check or the Soll account lookup sets _dateiUebersprungen and stops
 * reading. Lines already appended stay in Daten, and the constructor then skips
 * InnerDatevDatenErstellen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.VisualBasic.FileIO;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Exceptions;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Import.Schnittstellen;

namespace Ralvitix.LogikCS.Konverter
{
    /// <summary>
    /// Ixnovia-Variante: Afterbuy-CSV nach Addison mappen.
    /// </summary>
    public class IxnoviaAfterbuyErloese : DatevBase, IReaderBase
    {
        /// <summary>
        /// Set when a line aborts reading; the constructor checks it before calling
        /// InnerDatevDatenErstellen.
        /// </summary>
        private bool _dateiUebersprungen;

        public IxnoviaAfterbuyErloese(vFirmenZuParser parser)
            : base(parser)
        {
            _dateiUebersprungen = false;

            InnerReadFromFile();
            if (!_dateiUebersprungen)
                InnerDatevDatenErstellen();
        }

        public void InnerReadFromFile()
        {
            // The file content goes through CleanDateiInhalt with the marker "~~" first; the field
            // parser then reads the underlying stream of the returned reader with the parser's
            // encoding.
            var sr = ToolsAllgemein.CleanDateiInhalt(_parser, new string[] { "~~" });

            using (var tfp = new TextFieldParser(sr.BaseStream, _parser.Encoding))
            {
                tfp.TextFieldType = FieldType.Delimited;
                tfp.Delimiters = new string[] { _parser.ParserTrenner };

                while (!tfp.EndOfData)
                {
                    var addisonBuchungssaetze = new List<AddisonBuchungssatz>();
                    var addisonBuchungssatz = new AddisonBuchungssatz();

                    var feld = tfp.ReadFields();
                    if (feld == null)
                        continue;

                    // === Buchungsdatum bestimmen ===
                    var buchungsdatum = DatumsTools.TryParse(GetField(feld, 66), "de"); // Gutschriften
                    if (buchungsdatum == default(DateTime))
                    {
                        bool parseOk = false;
                        buchungsdatum = DatumsHelfer.DatumParsen(GetField(feld, 5), ref parseOk, _parser, "de-DE"); // Bestellungen
                        if (!parseOk)
                        {
                            InnerLog($"Ungültiges Datum in {_parser.AktuelleDatei?.DateiNameOriginal}. Datei wird uebersprungen.",
                                FehlerArten.Error);
                            _dateiUebersprungen = true;
                            return;
                        }
                    }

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

                    // Both countries come from the ISO code in field 25; an unknown or empty code
                    // sets both to DE.
                    var rechnungsland = AlleLaender.SingleOrDefault(land => land.IsoCode2 == GetField(feld, 25));
                    var senderLand = AlleLaender.SingleOrDefault(land => land.IsoCode2 == GetField(feld, 25));
                    if (rechnungsland == null)
                    {
                        rechnungsland = AlleLaender.SingleOrDefault(land => land.IsoCode2 == "DE");
                        senderLand = AlleLaender.SingleOrDefault(land => land.IsoCode2 == "DE");
                    }

                    var ustId = GetField(feld, 107);
                    // Amount from field 71; a missing or unparsable value gives 0.
                    var betrag = ParseDecimal(feld, 71);
                    // Receipt number is field 183, or field 87 when 183 is blank.
                    var belegnr = string.IsNullOrWhiteSpace(GetField(feld, 183)) ? GetField(feld, 87) : GetField(feld, 183);

                    // --- Paypal Beleg: bevorzugt dedizierte Paypal-ID ---
                    var zahlart = (GetField(feld, 8) ?? string.Empty);
                    // For payment text starting with paypal in any case, a non-blank field 94
                    // replaces the receipt number. Without it, a still blank number on a line
                    // whose field 180 is gutschrift takes field 53.
                    if (zahlart.ToLowerInvariant().StartsWith("paypal"))
                    {
                        var paypalId = GetField(feld, 94);
                        if (!string.IsNullOrWhiteSpace(paypalId))
                        {
                            belegnr = paypalId;
                        }
                        else
                        {
                            // Keine Paypal-ID gefunden: bei Gutschriften Feld 53 als Fallback
                            if (string.IsNullOrWhiteSpace(belegnr)
                                && (GetField(feld, 180) ?? string.Empty).Equals("gutschrift", StringComparison.OrdinalIgnoreCase))
                            {
                                belegnr = GetField(feld, 53);
                            }
                        }
                    }

                    // Fallback, wenn doch leer
                    if (string.IsNullOrWhiteSpace(belegnr))
                    {
                        // Final fallback for every payment method, so at this point Beleg1 is
                        // blank only if field 53 is blank too.
                        belegnr = GetField(feld, 53);
                    }

                    // === Mapping ===
                    addisonBuchungssatz.Beleg1 = belegnr;
                    addisonBuchungssatz.Beleg2 = GetField(feld, 53);
                    addisonBuchungssatz.Betrag = betrag;
                    addisonBuchungssatz.BuchungsDatum = buchungsdatum.ToString("dd.MM.yyyy");
                    addisonBuchungssatz.BelegDatum = buchungsdatum.ToString("dd.MM.yyyy");
                    addisonBuchungssatz.BelegName = GetField(feld, 53);
                    addisonBuchungssatz.Buchungstext =
                        "Art: " + (GetField(feld, 180)?.ToUpperInvariant()) +
                        ", Zahlart: " + GetField(feld, 8) +
                        ", Artikel: " + GetField(feld, 0);
                    // The tax rate is always the text of 0 and the currency always EUR, whatever
                    // the line contains.
                    addisonBuchungssatz.SteuersatzProzent = 0m.ToString();
                    addisonBuchungssatz.UmsatzSteuerId = ustId;
                    addisonBuchungssatz.Waehrung = "EUR";
                    // Rückgabe => Betrag negativ
                    if (GetField(feld, 4).ToLowerInvariant().Contains("return"))
                        addisonBuchungssatz.Betrag = -Math.Abs(addisonBuchungssatz.Betrag);


                    // The Haben side is filled from the amount in field 14, the two countries and
                    // the VAT ID before the Soll account is chosen; the switch below only sets
                    // SollKonto and, in some cases, Beleg1.
                    HabenErmittler.ErgaenzeHabenseite(
                        addisonBuchungssatz,
                        ParseDecimal(feld, 14),
                        rechnungsland,
                        senderLand,
                        ustId);

                    try
                    {
                        var automatikkonto = _kontenErmittler.GetKontoByProperty("sollKontoPaypal", buchungsdatum);

                        // The lowercased text of field 8 must match a case exactly, so extra
                        // spaces or other wording fall to default. An empty field 8 is handled
                        // like the sollKontoRealKaufland case. Each chosen account is read for the
                        // booking date and passed through GetPersonenkontoPadded.
                        switch ((zahlart ?? string.Empty).ToLowerInvariant())
                        {
                            case "ebay managed payment":
                                addisonBuchungssatz.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoEbay", buchungsdatum).ToString());
                                break;

                            case "amazon pay checkout":
                                addisonBuchungssatz.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoAmazonPay", buchungsdatum).ToString());
                                break;

                            case "paypal":
                            case "paypal standard":
                            case "paypal - standard":
                                addisonBuchungssatz.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoPaypal", buchungsdatum).ToString());
                                break;

                            case "vorkasse/überweisung":
                            case "vorkasse / überweisung":
                            case "vorkasse":
                                addisonBuchungssatz.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoRechnung", buchungsdatum).ToString());
                                // These cases overwrite the receipt number chosen above with field
                                // 53.
                                addisonBuchungssatz.Beleg1 = GetField(feld, 53);
                                break;

                            case "bar bei abholung":
                                addisonBuchungssatz.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoVorkasse", buchungsdatum).ToString());
                                addisonBuchungssatz.Beleg1 = GetField(feld, 53);
                                break;

                            case "überweisung/rechnung":
                            case "vorkasse / banküberweisung":
                                addisonBuchungssatz.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoRechnung", buchungsdatum).ToString());
                                break;

                            case "zahlung erfolgt an kaufland":
                            case "":
                                addisonBuchungssatz.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoRealKaufland", buchungsdatum).ToString());
                                // This case takes field 83 as Beleg1 instead.
                                addisonBuchungssatz.Beleg1 = GetField(feld, 83);
                                break;

                            default:
                                // An unknown payment text is logged as a warning, then thrown into
                                // the catch below, which logs it again as an error and skips the
                                // file.
                                var fehlerText = $"Der Sachverhalt {feld[23].Trim()} in {_parser.AktuelleDatei.DateiNameOriginal} wurde nicht programmiert. Bei {_parser.FirmenKundenKurzbezeichnung}, Datei {_parser.AktuelleDatei.DateiNameOriginal}";
                                InnerLog(fehlerText, FehlerArten.Warning);
                                throw new CsvToAddisonParserException(fehlerText);
                        }
                    }
                    catch (Exception ex)
                    {
                        InnerLog($"Fehler beim Ermitteln des Soll-Kontos in {_parser.AktuelleDatei.DateiNameOriginal}: {ex.Message}. Datei wird uebersprungen.",
                            FehlerArten.Error);
                        _dateiUebersprungen = true;
                        return;
                    }

                    addisonBuchungssaetze.Add(addisonBuchungssatz);
                    if (addisonBuchungssaetze.Count > 0)
                        Daten.AddisonBuchungen.AddRange(addisonBuchungssaetze);
                }
            }
        }

        // Helper-Methoden:
        private static string GetField(string[] fields, int idx) => (fields != null && fields.Length > idx) ? (fields[idx] ?? string.Empty) : string.Empty;
        private static decimal ParseDecimal(string[] fields, int idx)
        {
            if (fields == null || !(fields.Length > idx)) return 0;
            var s = fields[idx];
            if (string.IsNullOrWhiteSpace(s)) return 0;
            // normalisiere Deutsch/Englisch-Format: zuerst deutsch => dann invariant fallback
            s = s.Trim();
            decimal res;
            // ParseDecimal tries three parses in order. Text containing a comma is parsed as de-DE
            // first, e.g. 1.234,56 gives 1234.56. Otherwise dots become commas and de-DE is tried,
            // so 12.50 gives 12.5, but 1.234 also reads as 1,234, which is 1.234. Invariant
            // culture is the last try, and anything unparsable gives 0.
            if (s.Contains(",") && decimal.TryParse(s, System.Globalization.NumberStyles.Number, new System.Globalization.CultureInfo("de-DE"), out res))
                return res;
            if (decimal.TryParse(s.Replace(".", ","), System.Globalization.NumberStyles.Number, new System.Globalization.CultureInfo("de-DE"), out res))
                return res;
            if (decimal.TryParse(s, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out res))
                return res;
            return 0;
        }
        private static DateTime ParseDate(string[] fields, int idx)
        {
            // ParseDate uses DateTime.TryParse with the current culture; a missing field or a
            // failed parse gives default(DateTime).
            if (fields == null || !(fields.Length > idx)) return default(DateTime);
            if (DateTime.TryParse(fields[idx], out var retVal)) return retVal;
            return default(DateTime);
        }
        private static bool ParseBool(string[] fields, int idx)
        {
            // ParseBool accepts only true or false text, in any case; anything else, or a missing
            // field, gives false.
            if (fields == null || !(fields.Length > idx)) return false;
            if (bool.TryParse(fields[idx], out var retVal)) return retVal;
            return false;
        }
        private static long TryParseLong(string s)
        {
            // TryParseLong uses the current culture and returns 0 when parsing fails, so a failed
            // parse and a real 0 look the same.
            if (long.TryParse(s, out var retVal)) return retVal;
            return 0;
        }
    }
}
