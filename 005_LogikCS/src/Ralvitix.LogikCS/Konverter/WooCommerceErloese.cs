/*
 * Turns a semicolon-separated revenue export into Addison booking lines. The whole file is parsed
 * into records by ParseLine first, skipping the header line, and only when every line parsed does
 * a second pass build bookings. That pass checks the fiscal year of the invoice date, resolves
 * delivery and sender countries, and picks the debit account and receipt numbers by payment method
 * before HabenErmittler fills the credit side. A parse error, a date without fiscal year or an
 * unknown payment method sets _dateiUebersprungen and ends reading, so the constructor does not
 * run InnerDatevDatenErstellen.
 */
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Ralvitix.LogikCS.Konverter
{
    public class WooCommerceErloese : DatevBase, IReaderBase
    {
        // True, wenn ein Zeilenparsing-Fehler aufgetreten ist und die Datei übersprungen wird.
        private bool _dateiUebersprungen = false;

        public WooCommerceErloese(vFirmenZuParser parser) :
          base(parser)
        {
            InnerReadFromFile();
            if (!_dateiUebersprungen) InnerDatevDatenErstellen();
        }

        public void InnerReadFromFile()
        {
            // Kompletter Datei einlesen
            var woocommerceLinien = new List<ModelsCS.GlobalRalvitixApi.ImportFormate.WooCommerceErloese>();
            // File.ReadLines streams lazily, and Skip(1) drops the first line as the header
            // whatever it contains.
            var woocommerceDaten = File.ReadLines(_parser.AktuelleDatei.DateiPfad, _parser.Encoding).Skip(1);

            foreach (var lineRaw in woocommerceDaten)
            {
                try
                {
                    // Blank lines and lines with fewer than 28 fields come back as null and are
                    // dropped without any log entry.
                    var datensatz = ParseLine(lineRaw);
                    if (datensatz != null)
                    {
                        woocommerceLinien.Add(datensatz);
                    }
                }
                catch (Exception catchExc)
                {
                    InnerLog(
                        "Fehler beim Parsen einer WooCommerce-Zeile in "
                        + _parser.AktuelleDatei.DateiNameOriginal
                        + ": " + catchExc.Message
                        + ". Datei wird uebersprungen.",
                        FehlerArten.Error);
                    // This happens in the first pass, so no booking from this file has been added
                    // to Daten yet.
                    _dateiUebersprungen = true;
                    return;
                }
            }

            // Land des Mandanten einmalig ermitteln (aus Firmenkonfiguration der Datei).
            // Der Fallback für das Senderland ist somit immer der Mandant selbst.
            var mandantIso = _parser?.AktuelleDatei?.FirmenKunden?.Laender?.IsoCode2;
            // SingleOrDefault gives null when no country has the client's code and throws if
            // several share it; the result is the sender fallback for every record.
            var mandantLand = AlleLaender.SingleOrDefault(land => land.IsoCode2 == mandantIso);

            foreach (var datensatz in woocommerceLinien)
            {
                AddisonBuchungssatz zeile = new AddisonBuchungssatz();

                // Kontenermittlung: kein Wirtschaftsjahr für Rechnungsdatum vorhanden.
                // Ohne Wirtschaftsjahr sind die Kontonummern (Sollkonto-WJ etc.) nicht zuverlässig ermittelbar.
                if (!_kontenErmittler.HatWirtschaftsjahr(datensatz.Rechnungsdatum))
                {
                    // Unparseable invoice dates arrive here as DateTime.MinValue. Bookings added
                    // for earlier records stay in Daten when the loop stops.
                    InnerLog(
                        $"Kein Wirtschaftsjahr für das Datum {datensatz.Rechnungsdatum:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. " +
                        $"Kunde: {_parser.AktuelleDatei.FirmenKunden.KundenNummer} (Id: {_parser.FirmenKundenId}, {_parser.FirmenKundenKurzbezeichnung}). " +
                        $"Datei wird übersprungen.",
                        FehlerArten.Error);
                    _dateiUebersprungen = true;
                    return;
                }

                // An unknown delivery country stays null and is passed on as is, while an unknown
                // or empty warehouse country falls back to the client's country.
                var land = AlleLaender.SingleOrDefault(land => land.IsoCode2 == datensatz.Lieferland);
                var lager = AlleLaender.SingleOrDefault(land => land.IsoCode2 == datensatz.Lagerland) ?? mandantLand;

                zeile.Betrag = datensatz.GesamtpreisBrutto;
                zeile.Waehrung = datensatz.Waehrung;
                // All three dates come from the invoice date in dd.MM.yyyy form, so a missing date
                // prints as 01.01.0001.
                zeile.BuchungsDatum = datensatz.Rechnungsdatum.ToString("dd.MM.yyyy");
                zeile.LeistungsDatum = datensatz.Rechnungsdatum.ToString("dd.MM.yyyy");
                zeile.BelegDatum = datensatz.Rechnungsdatum.ToString("dd.MM.yyyy");
                zeile.BelegName = datensatz.BelegDateiname;
                // The text shows the raw country codes from the file, even when a fallback country
                // is used for the sender.
                zeile.Buchungstext =
                    "Status: " + datensatz.Status +
                    ", Zahlart: " + datensatz.Zahlungsart +
                    ", Senderland: " + datensatz.Lagerland +
                    ", Empfängerland: " + datensatz.Lieferland;

                // Zahlungsart is already trimmed by ParseLine; lower-casing makes "BACS" and
                // "bacs" take the same branch.
                switch (datensatz.Zahlungsart.Trim().ToLower())
                {
                    // This method uses the order number as first receipt and the invoice number as
                    // second; the other known methods use the invoice number for both.
                    case "ppcp-gateway":
                        // Each debit account is read by property name for the invoice date and
                        // passed through GetPersonenkontoPadded; only the property name differs
                        // between methods.
                        zeile.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoPaypal", datensatz.Rechnungsdatum).ToString());
                        zeile.Beleg1 = datensatz.Bestellnummer;
                        zeile.Beleg2 = datensatz.Rechnungsnummer;
                        HabenErmittler.ErgaenzeHabenseite(zeile: zeile, umsatzSteuerSatz: datensatz.UmsatzSteuerSatz,
                        empfaengerLand: land, senderLand: lager, ustIdKunde: datensatz.UstIdKunde, istB2B: datensatz.IsB2B);
                        break;
                    case "bacs":
                        zeile.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoRechnung", datensatz.Rechnungsdatum).ToString());
                        zeile.Beleg1 = datensatz.Rechnungsnummer;
                        zeile.Beleg2 = datensatz.Rechnungsnummer;
                        HabenErmittler.ErgaenzeHabenseite(zeile: zeile, umsatzSteuerSatz: datensatz.UmsatzSteuerSatz,
                        empfaengerLand: land, senderLand: lager, ustIdKunde: datensatz.UstIdKunde, istB2B: datensatz.IsB2B);
                        break;
                    case "cod":
                        zeile.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKonto", datensatz.Rechnungsdatum).ToString());
                        zeile.Beleg1 = datensatz.Rechnungsnummer;
                        zeile.Beleg2 = datensatz.Rechnungsnummer;
                        HabenErmittler.ErgaenzeHabenseite(zeile: zeile, umsatzSteuerSatz: datensatz.UmsatzSteuerSatz,
                        empfaengerLand: land, senderLand: lager, ustIdKunde: datensatz.UstIdKunde, istB2B: datensatz.IsB2B);
                        break;
                    // An empty method is handled exactly like cod.
                    case "": // Sammelrechnung
                        zeile.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKonto", datensatz.Rechnungsdatum).ToString());
                        zeile.Beleg1 = datensatz.Rechnungsnummer;
                        zeile.Beleg2 = datensatz.Rechnungsnummer;
                        HabenErmittler.ErgaenzeHabenseite(zeile: zeile, umsatzSteuerSatz: datensatz.UmsatzSteuerSatz,
                        empfaengerLand: land, senderLand: lager, ustIdKunde: datensatz.UstIdKunde, istB2B: datensatz.IsB2B);
                        break;
                    default:
                        // Any other method stops the whole file rather than skipping the record.
                        InnerLog(
                        "Die Zahlungsart '" + datensatz.Zahlungsart +
                        "' in " + _parser.AktuelleDatei.DateiNameOriginal +
                        " wurde nicht programmiert. Datei wird uebersprungen.",
                        FehlerArten.Error);
                        _dateiUebersprungen = true;
                        return;
                }

                // Auf die Default-Addison-Buchungsliste adden
                Daten.AddisonBuchungen.Add(zeile);
            }
        }

        /// <summary>
        /// Fields are taken by fixed position after a plain split on every semicolon, with no
        /// handling of quotes, and each is trimmed; columns beyond the 28th are ignored.
        /// </summary>
        private static ModelsCS.GlobalRalvitixApi.ImportFormate.WooCommerceErloese? ParseLine(string? line)
        {
            if (string.IsNullOrWhiteSpace(line)) return null;

            var parts = line.Split(';');
            if (parts.Length < 28) return null;

            return new ModelsCS.GlobalRalvitixApi.ImportFormate.WooCommerceErloese
            {
                WooCommerceBestellnummer = parts[0].Trim(),
                KundenNummer = parts[1].Trim(),
                RechnungsId = parts[2].Trim(),
                Rechnungsnummer = parts[3].Trim(),
                Bestellnummer = parts[4].Trim(),
                TransaktionsId = parts[5].Trim(),
                Auftragsdatum = ParseDateTime(parts[6].Trim()),
                Rechnungsdatum = ParseDateTime(parts[7].Trim()),
                Zahlungsdatum = ParseDateTime(parts[8].Trim()),
                Status = parts[9].Trim(),
                Bezahlungsstatus = parts[10].Trim(),
                Zahlungsart = parts[11].Trim(),
                GesamtpreisBrutto = ParseDecimal(parts[12].Trim()),
                UstBetrag = ParseDecimal(parts[13].Trim()),
                UmsatzSteuerSatz = ParseDecimal(parts[14].Trim()),
                Waehrung = parts[15].Trim(),
                Lieferland = parts[16].Trim(),
                Lagerland = parts[17].Trim(),
                UstIdKunde = parts[18].Trim(),
                BelegUrl = parts[19].Trim(),
                BelegDateiname = parts[20].Trim(),
                IsB2B = ParseBool(parts[21].Trim()),
                IsReverseCharge = ParseBool(parts[22].Trim()),
                IsEuIntraCommunitySupply = ParseBool(parts[23].Trim()),
                IsEuCrossBorderSupply = ParseBool(parts[24].Trim()),
                IsEu = ParseBool(parts[25].Trim()),
                IsEuVat = ParseBool(parts[26].Trim()),
                IsThirdCountry = ParseBool(parts[27].Trim())
            };
        }

        /// <summary>
        /// Parsing uses the invariant culture; anything blank or unreadable becomes
        /// DateTime.MinValue rather than an error.
        /// </summary>
        private static DateTime ParseDateTime(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return DateTime.MinValue;
            if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dt))
                return dt;
            return DateTime.MinValue;
        }

        /// <summary>
        /// Invariant culture with NumberStyles.Number reads "1,234.50" as 1234.50; a failed parse
        /// returns the 0 that TryParse leaves in its out value.
        /// </summary>
        private static decimal ParseDecimal(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return decimal.Zero;
            decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out var d);
            return d;
        }

        /// <summary>
        /// Only the text "true" in any letter case gives true; "1", "yes" or blank give false.
        /// </summary>
        private static bool ParseBool(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return false;
            return string.Equals(s, "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
