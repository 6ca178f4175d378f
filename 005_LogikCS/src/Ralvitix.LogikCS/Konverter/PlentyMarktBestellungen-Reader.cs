/*
 * Turns a JSON export of order lines into one Addison booking record per order and adds them to
 * Daten.AddisonBuchungen. The constructor runs InnerReadFromFile first and calls the inherited
 * InnerDatevDatenErstellen only when the read did not set _dateiUebersprungen. Lines with a
 * position and a non-zero gross price are grouped by order id. The first line of each group
 * supplies order, customer and country data, while amounts, tax rates and document numbers are
 * gathered across the whole group. InnerErmittleSollKonto maps the payment method id to a debit
 * account, and bookings are handed over only after the whole file has passed, so a file-level
 * error adds no booking.
 */
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using System;
using System.IO;

using System.Linq;

using System.Text.RegularExpressions;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Newtonsoft.Json;

namespace Ralvitix.LogikCS.Konverter
{
    #region Klassen in diesem Reader-Namespace

    /// <summary>
    /// Buchung Bestellungen
    /// </summary>
    public class PlentyMarketsBestellung: DatevBase, IReaderBase
    {
        /// <summary>
        /// Fixed debit/credit pair that replaces the determined accounts when the first line's
        /// Beleg is marked IstStorniert; the real accounts then survive only in the booking text.
        /// </summary>
        private const string _statistikSollKonto = "69998";
        private const string _statistikHabenKonto = "9999";

        /// <summary>
        /// Frühstes zulässiges Buchungsdatum
        /// </summary>
        private static readonly DateTime _fruehestesBuchungsdatum = new DateTime(2025, 1, 1);

        /// <summary>
        /// Datei überspringen
        /// </summary>
        private bool _dateiUebersprungen = false;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="parser"></param>
        public PlentyMarketsBestellung(vFirmenZuParser parser) : base(parser)
        {
            // Order matters: InnerReadFromFile sets _dateiUebersprungen on any file-level error,
            // and the check below reads it afterwards, so a skipped file never reaches
            // InnerDatevDatenErstellen.
            InnerReadFromFile();
            if (!_dateiUebersprungen)
                InnerDatevDatenErstellen();
        }
        /// <summary>
        /// Daten aus Datei lesen
        /// </summary>
        public void InnerReadFromFile()
        {
            // The whole file is read at once with the encoding configured on the parser.
            var text = System.IO.File.ReadAllText(_parser.AktuelleDatei.DateiPfad, _parser.Encoding);
            var formatter = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            };
            // The import type shares its simple name with this class, so it is named in full;
            // inside this class the short name would resolve to the reader itself.
            // NullValueHandling.Ignore leaves properties unset when the JSON holds null for them.
            var bestellungList =
                JsonConvert.DeserializeObject<System.Collections.Generic.List<Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.PlentyMarketsBestellung>>(text, formatter);

            // A null result, for example the JSON literal null, or an empty array is only a
            // warning; the file is flagged and produces no bookings.
            if (bestellungList == null || bestellungList.Count == 0)
            {
                InnerLog($"Keine Bestellungen in {_parser.AktuelleDatei.DateiNameOriginal} enthalten. Datei wird uebersprungen.", FehlerArten.Warnung);
                _dateiUebersprungen = true;
                return;
            }

            var manuelleBuchungen = new System.Collections.Generic.List<AddisonBuchungssatz>();

            // Lines without a Position or with a gross price of 0 are dropped before grouping, so
            // an order made only of such lines yields no booking at all; each remaining order id
            // yields at most one booking.
            foreach (var group in
                     bestellungList
                         .Where(eintrag => eintrag.Position != null && eintrag.Position.BruttoPreis != 0)
                         .GroupBy(eintrag => eintrag.Bestellung.id)
                         .ToList())
            {
                // The first line of the group stands for the whole order: date, status, countries,
                // customer, payment method, currency and the IstStorniert check all come from it.
                var bestellung = group.First();
                var buchungsdatum = bestellung.Bestellung.BestellDatum;
                // Bestellungen vor dem frühesten Buchungsdatum überspringen
                if (buchungsdatum < _fruehestesBuchungsdatum)
                    continue;
                // Orders before the cutoff are dropped silently, but a date with no fiscal year
                // known to _kontenErmittler aborts the whole file; bookings already built in this
                // loop are then discarded, because they are only added after the loop.
                if (!_kontenErmittler.HatWirtschaftsjahr(buchungsdatum))
                {
                    InnerLog($"Kein Wirtschaftsjahr fuer das Datum {buchungsdatum:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. Kunde: {_parser.FirmenKundenKurzbezeichnung} (Id: {_parser.FirmenKundenId}). Datei wird uebersprungen.", FehlerArten.Error);
                    _dateiUebersprungen = true;
                    return;
                }

                // The status number comes from the leading digits and dots of statusName; the dot
                // becomes a comma before decimal.TryParse, which uses the current culture. Under a
                // culture with a decimal comma, "8.1 …" gives 8.1 and counts as a cancellation (8
                // up to but not including 12), while "12" does not. A name without leading digits
                // fails to parse, leaves 0 and counts as no cancellation.
                var match = Regex.Match(bestellung.Bestellung.statusName ?? string.Empty, "^[0-9.]*");
                decimal.TryParse(match.Value.Replace(".", ","), out decimal statusNummer);
                var istStorno = statusNummer > 0 && statusNummer < 12 && statusNummer >= 8;

                // The sender country is matched by name and the receiver by ISO-2 code, both
                // case-insensitively via ToLower. A customer without an ISO code is treated as
                // "de" and later flagged with "Achtung Kunde leer!".
                var senderLand = (bestellung.Bestellung.SenderlandName ?? string.Empty).ToLower();
                var belegLand = AlleLaender.FirstOrDefault(land => (land.LaenderName ?? string.Empty).ToLower() == senderLand);
                var kundeLeer = string.IsNullOrEmpty(bestellung.Kunde?.countryIso2);
                var empfaengerIso = kundeLeer
                    ? "de"
                    : bestellung.Kunde.countryIso2.ToLower();
                var empfaengerLand = AlleLaender.FirstOrDefault(land => (land.IsoCode2 ?? string.Empty).ToLower() == empfaengerIso);

                // If either country is missing from AlleLaender, the file is aborted, since both
                // countries feed the booking text and the credit-side call below.
                if (belegLand == null || empfaengerLand == null)
                {
                    InnerLog($"Lagerland ('{bestellung.Bestellung.SenderlandName}') oder Empfaengerland ('{bestellung.Kunde?.EmpfaengerLand}', Iso: '{bestellung.Kunde?.countryIso2}') kann nicht ermittelt werden. Bestellung {bestellung.Bestellung.id} in {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", FehlerArten.Error);
                    _dateiUebersprungen = true;
                    return;
                }

                // The amount is the sum of gross price times quantity over all lines. For example,
                // 19.99 × 2 plus 5.00 × 1 gives 44.98, which is booked as -44.98 for a cancelled
                // status.
                var betrag = group.Sum(eintrag => eintrag.Position.BruttoPreis * eintrag.Position.Stueckzahl);
                if (istStorno)
                    betrag *= -1;

                // steuersatz is the first non-zero VAT rate in line order, or 0 when no line has
                // one. steuersaetze collects all distinct non-zero rates, so mixed-rate orders can
                // be flagged below while still being booked with that first rate.
                var steuersatz = group
                    .Select(eintrag => eintrag.Steuerangaben != null ? eintrag.Steuerangaben.vatRate : 0)
                    .FirstOrDefault(satz => satz != 0);

                var steuersaetze = group
                    .Where(eintrag => eintrag.Steuerangaben != null && eintrag.Steuerangaben.vatRate != 0)
                    .Select(eintrag => eintrag.Steuerangaben.vatRate)
                    .Distinct()
                    .ToList();

                // Document field 1 prefers the first non-empty external order number in the group
                // and falls back to the order id.
                var belegNummer = group
                    .Where(eintrag => !string.IsNullOrEmpty(eintrag.Bestellung.ExterneAuftragsNummer))
                    .Select(eintrag => eintrag.Bestellung.ExterneAuftragsNummer)
                    .FirstOrDefault();

                if (string.IsNullOrEmpty(belegNummer))
                {
                    belegNummer = bestellung.Bestellung.id.ToString();
                }

                // Document field 2 takes the first document number for normal orders and the first
                // prefixed Beleg number for cancellations, again falling back to the order id.
                string belegfeld2;
                if (!istStorno)
                {
                    belegfeld2 = group
                        .Where(eintrag => !string.IsNullOrEmpty(eintrag.Bestellung.DokumentNummer))
                        .Select(eintrag => eintrag.Bestellung.DokumentNummer)
                        .FirstOrDefault();
                }
                else
                {
                    belegfeld2 = group
                        .Where(eintrag => !string.IsNullOrEmpty(eintrag.Beleg?.numberWithPrefix))
                        .Select(eintrag => eintrag.Beleg.numberWithPrefix)
                        .FirstOrDefault();
                }

                if (string.IsNullOrEmpty(belegfeld2))
                {
                    belegfeld2 = bestellung.Bestellung.id.ToString();
                }

                var zahlungsartId = bestellung.Bestellung.Zahlungsart.ToString();

                // Each later condition prepends to this text, so the final order is: multiple-tax
                // warning | note | "Achtung Kunde leer!" status word, base text.
                var buchungstext =
                    $"Versandland: {belegLand.IsoCode2}, Empfangsland: {empfaengerLand.IsoCode2}, " +
                    $"Positionen in der Bestellung: {group.Count()}, " +
                    $"Zahlungsart-Id: {zahlungsartId}";

                if (istStorno)
                {
                    // The regex picks the first run of letters in statusName, and the Match is
                    // written as its matched text. For example, "8.1 Storno" gives "Storno".
                    buchungstext =
                        $"{Regex.Match(bestellung.Bestellung.statusName ?? string.Empty, "[A-Za-z]+")}, {buchungstext}";
                }

                if (kundeLeer)
                    buchungstext = $"Achtung Kunde leer! {buchungstext}";

                var hinweis = group
                    .Where(eintrag => !string.IsNullOrWhiteSpace(eintrag.Beleg?.BelegHinweis))
                    .Select(eintrag => eintrag.Beleg.BelegHinweis)
                    .FirstOrDefault();

                if (!string.IsNullOrWhiteSpace(hinweis))
                    buchungstext = $"{hinweis} | {buchungstext}";

                if (steuersaetze.Count > 1)
                    buchungstext =
                        $"PRUEFEN: mehrere Steuersaetze ({string.Join(" / ", steuersaetze.Select(satz => $"{satz}%"))}), " +
                        $"gebucht mit {steuersatz}% | {buchungstext}";

                // Booking date and document date are both the order date in dd.MM.yyyy; the
                // currency falls back to "EUR" when the first line has none.
                var manuelleBuchung = new AddisonBuchungssatz
                {
                    Beleg1 = belegNummer,
                    Beleg2 = belegfeld2,
                    Betrag = betrag,
                    BuchungsDatum = buchungsdatum.ToString("dd.MM.yyyy"),
                    BelegDatum = buchungsdatum.ToString("dd.MM.yyyy"),
                    Buchungstext = buchungstext,
                    Waehrung = string.IsNullOrEmpty(bestellung.Betrag?.Waehrung) ? "EUR" : bestellung.Betrag.Waehrung,
                    FreiFeld_Senderland = belegLand.IsoCode2,
                    FreiFeld_Empfaengerland = empfaengerLand.IsoCode2
                };

                // The debit account is resolved after the booking object is built. An ignored
                // payment method skips just this order with a warning, while an unknown one aborts
                // the file, so no booking lands on a wrong account.
                var sollKonto = InnerErmittleSollKonto(bestellung.Bestellung.Zahlungsart, buchungsdatum, out var unbekannteZahlungsart, out var ignorieren);

                if (ignorieren)
                {
                    InnerLog(
                        $"Zahlungsart {bestellung.Bestellung.Zahlungsart} entdeckt in {_parser.AktuelleDatei.DateiNameOriginal}. Die wird nach Absprache nicht gebucht, Bestellung wird uebersprungen.",
                        FehlerArten.Warnung);
                    continue;
                }

                if (unbekannteZahlungsart)
                {
                    InnerLog(
                        $"Unbekannte Zahlungsart {bestellung.Bestellung.Zahlungsart} in {_parser.AktuelleDatei.DateiNameOriginal} " +
                        $"(Bestellung {bestellung.Bestellung.id}). Die Zahlungsart muss eingebaut werden, " +
                        "sonst wird auf ein falsches Konto gebucht. Datei wird uebersprungen.",
                        FehlerArten.Error);
                    _dateiUebersprungen = true;
                    return;
                }

                manuelleBuchung.SollKonto = GetPersonenkontoPadded(sollKonto);

                // The customer's VAT id (empty when missing) is passed with the first non-zero tax
                // rate and both countries to HabenErmittler.ErgaenzeHabenseite. The cancellation
                // branch below reads HabenKonto, HabenUnterKonto and SteuersatzProzent from the
                // booking after this call.
                var ustIdNr = bestellung.Kunde?.UmsatzsteuerNummer?.ToString() ?? string.Empty;
                HabenErmittler.ErgaenzeHabenseite(manuelleBuchung, steuersatz, empfaengerLand, belegLand, ustIdNr);

                // This check uses the Beleg flag of the first line, independent of the
                // status-based istStorno. The accounts determined above are written into the text
                // as "Konto.Unterkonto" before being replaced by the statistic pair with empty
                // sub-accounts and tax "0".
                if (bestellung.Beleg?.IstStorniert == true)
                {
                    var gedachtesSoll = manuelleBuchung.SollKonto + (string.IsNullOrEmpty(manuelleBuchung.SollUnterkonto) ? "" : "." + manuelleBuchung.SollUnterkonto);
                    var gedachtesHaben = manuelleBuchung.HabenKonto + (string.IsNullOrEmpty(manuelleBuchung.HabenUnterKonto) ? "" : "." + manuelleBuchung.HabenUnterKonto);

                    manuelleBuchung.Buchungstext = $"STATISTIKKONTO wegen Storno — ermittelt war Soll {gedachtesSoll} an Haben {gedachtesHaben}, Steuerschluessel {manuelleBuchung.SteuersatzProzent} | {manuelleBuchung.Buchungstext}";
                    manuelleBuchung.SollKonto = _statistikSollKonto;
                    manuelleBuchung.HabenKonto = _statistikHabenKonto;
                    manuelleBuchung.SollUnterkonto = string.Empty;
                    manuelleBuchung.HabenUnterKonto = string.Empty;
                    manuelleBuchung.SteuersatzProzent = "0";

                    InnerLog(
                        $"Bestellung {bestellung.Bestellung.id} ist storniert — auf Statistikkonto " +
                        $"{_statistikSollKonto}/{_statistikHabenKonto} gebucht, die Originalkonten " +
                        $"({gedachtesSoll} an {gedachtesHaben}) stehen im Buchungstext.",
                        FehlerArten.Information);
                }

                // Last guard before the booking is accepted; an empty field 1 aborts the file.
                if (string.IsNullOrEmpty(manuelleBuchung.Beleg1))
                {
                    InnerLog(
                        $"Belegfeld 1 ist leer bei Bestellung {bestellung.Bestellung.id} in " +
                        $"{_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.",
                        FehlerArten.Error);
                    _dateiUebersprungen = true;
                    return;
                }

                // The date is recorded for each accepted booking, while the bookings themselves
                // wait in the local list until the loop ends.
                Daten.DatumsListe.Add(buchungsdatum);
                manuelleBuchungen.Add(manuelleBuchung);
            }

            // Reached only when no return fired, so a file either contributes all its accepted
            // bookings or none.
            if (manuelleBuchungen.Count > 0)
                Daten.AddisonBuchungen.AddRange(manuelleBuchungen);
        }

        #region eigene private Funktionen

        /// <summary>
        /// Soll-Konto ermitteln.
        /// </summary>
        /// <param name="zahlungsart">Id</param>
        /// <param name="datum"></param>
        /// <param name="unbekannt">Zahlungsart unbekannt – sie muss eingebaut werden</param>
        /// <param name="ignorieren">Zahlungsart wird nicht gebucht – überspringen</param>
        /// <returns></returns>
        private string InnerErmittleSollKonto(int zahlungsart, DateTime datum, out bool unbekannt, out bool ignorieren)
        {
            // Both flags start false, so every mapped case returns them cleared; only 6050 sets
            // ignorieren and only the default case sets unbekannt.
            unbekannt = false;
            ignorieren = false;

            string eigenschaft;
            // Ids are mapped to named account properties, with relational ranges covering blocks.
            // For example, 6030 falls in 6026–6042 and maps to sollKontoPaypal, while ids in gaps
            // such as 6020 or 6043–6049 hit default and count as unknown.
            switch (zahlungsart)
            {
                case 2: // Rechnung
                    eigenschaft = "sollKontoRechnung";
                    break;
                case 0:
                case 4: // Vorkasse
                case 6000: // Vorkasse
                    eigenschaft = "sollKontoVorkasse";
                    break;
                case 23: // Otto
                    eigenschaft = "sollKontoOtto";
                    break;
                case 9: // Amazon
                    eigenschaft = "sollKontoAmazon";
                    break;
                case 6025: // Amazon Pay
                    eigenschaft = "sollKontoAmazonPay";
                    break;
                case 14: // PayPal
                case >= 6001 and <= 6003:
                case >= 6026 and <= 6042:
                    eigenschaft = "sollKontoPaypal";
                    break;
                case >= 6004 and <= 6019: // Klarna
                    eigenschaft = "sollKontoKlarna";
                    break;
                case 12: // Kreditkarte
                    eigenschaft = "sollKontoKreditkarten";
                    break;
                case 1: // Nachnahme
                    eigenschaft = "sollKontoNachname";
                    break;
                case >= 6021 and <= 6023: // Zalando
                    eigenschaft = "sollKontoZalando";
                    break;
                case >= 1920 and <= 1921: // ebay
                    eigenschaft = "sollKontoEbay";
                    break;
                case 15: // Real/Kaufland
                    eigenschaft = "sollKontoRealKaufland";
                    break;
                case 5600: // Check24
                    eigenschaft = "sollKontoCheck24";
                    break;
                case 1910:
                case 4090:
                case 5000:
                case 5002:
                case 6024:
                    eigenschaft = "sollKonto";
                    break;
                case 6050:
                    ignorieren = true;
                    return string.Empty;
                default:
                    unbekannt = true;
                    return string.Empty;
            }

            // The property name and booking date go to _kontenErmittler, and the resulting account
            // is returned as a string.
            return _kontenErmittler.GetKontoByProperty(eigenschaft, datum).ToString();
        }
        #endregion eigene private Funktionen



        #endregion Klassen in diesem Reader-Namespace

    }
}
