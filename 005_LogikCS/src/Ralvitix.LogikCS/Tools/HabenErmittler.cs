/*
 * Completes the credit side of a revenue booking line. From the tax rate, recipient country,
 * sender country, the client's home country and the customer's VAT ID it chooses one
 * Geschaeftsvorfall, then sets the credit account, booking key and EU/OSS fields. The constructor
 * fixes Sitzland and the two client flags once. ErgaenzeHabenseite then classifies the line,
 * resets the EU fields and writes the values for its case. Last, it redirects to the wrong-tax
 * account when the rate is not one the destination country uses. Accounts come from
 * Kontenermittler by property name and date; tax rates come from Steuersatz for the booking date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;

namespace Ralvitix.LogikCS.Tools
{
    /// <summary>
    /// Ergänzt bei Erlösbuchungen die Habenseite: Erlöskonto, Steuerschlüssel (DATEV) und die EU-/OSS-Angaben,
    /// aus Steuersatz, Empfänger- und Versandland, Sitzland des Mandanten und USt-IdNr. des Kunden
    /// (Regeln wie im früheren HabenErmittlerErlöse/OssFaelle, Konten über die Kontoeigenschaften des <see cref="Kontenermittler"/>).
    /// </summary>
    public class HabenErmittler
    {
        /// <summary>
        /// The classification is returned to the caller. Cases booked through SetzeEu also fill
        /// MOOS_Land and EuSteuersatzBestimmung.
        /// </summary>
        public enum Geschaeftsvorfall
        {
            Inland,
            InlandSteuerbarAnderesEuLand,
            OssAusSitzland,
            OssInsSitzland,
            OssZwischenEuLaendern,
            DropshippingInEu,
            IglAusSitzland,
            IglAusEuLager,
            DrittlandAusSitzland,
            DrittlandAusEuLager,
            DrittlandZuDrittland
        }

        private readonly Kontenermittler _konten;
        private readonly List<Land> _laender;

        public Land Sitzland { get; }
        public bool LieferschwelleAktiv { get; set; }
        public bool VerwendetAutomatikkonten { get; set; }

        public HabenErmittler(Kontenermittler konten, List<Land> alleLaender)
        {
            _konten = konten;
            _laender = alleLaender ?? new List<Land>();
            var kunde = konten.FirmenKunde;
            // Sitzland is the client's country looked up by Id (Id 0 never matches), else the
            // list's DE entry, else a new DE Land. If that country carries no tax rates,
            // Steuersatz returns null for it, and Inland lines at non-zero rates go to 9999.
            Sitzland = _laender.FirstOrDefault(l => kunde != null && l.Id == kunde.SitzlandId && l.Id != 0)
                ?? _laender.FirstOrDefault(l => l.IsoCode2 == "DE")
                ?? new Land { IsoCode2 = "DE", LaenderName = "Deutschland", EuLand = true };
            // Both flags are read from the client once; the setters allow a caller to override
            // them afterwards.
            LieferschwelleAktiv = kunde?.LieferschwelleAktiv ?? false;
            VerwendetAutomatikkonten = kunde?.VerwendetAutomatikkonten ?? false;
        }

        /// <summary>
        /// Setzt HabenKonto, Buchungsschluessel, UmsatzSteuerId, MOOS_Land, EuSteuersatzBestimmung und die Freifelder der Länder.
        /// Wirft <see cref="ArgumentException"/>, wenn ein Land fehlt oder das Datum nicht lesbar ist.
        /// </summary>
        public Geschaeftsvorfall ErgaenzeHabenseite(AddisonBuchungssatz zeile, decimal umsatzSteuerSatz, Land empfaengerLand, Land senderLand, string ustIdKunde, bool istB2B = false)
        {
            string fehler = (zeile == null ? "Buchungssatz fehlt. " : string.Empty)
                + (empfaengerLand == null ? "Empfängerland fehlt. " : string.Empty)
                + (senderLand == null ? "Senderland fehlt." : string.Empty);
            // Every missing argument is collected into one message before throwing.
            if (fehler.Length > 0) throw new ArgumentException(fehler.Trim());

            // LeistungsDatum is preferred and BelegDatum is the fallback, both in German format. A
            // MinValue result counts as unreadable. The date chooses the valid rates and accounts.
            DateTime datum = DatumsTools.TryParse(zeile.LeistungsDatum, "de");
            if (datum == DateTime.MinValue) datum = DatumsTools.TryParse(zeile.BelegDatum, "de");
            if (datum == DateTime.MinValue) throw new ArgumentException($"Kein Belegdatum im Buchungssatz {zeile.Beleg1}.");

            ustIdKunde = (ustIdKunde ?? string.Empty).Trim();
            // Either the caller's flag or a VAT ID marks a business customer. With istB2B but no
            // VAT ID, the next branch books the line as Inland.
            bool firma = istB2B || ustIdKunde.Length > 0;
            string sitz = Sitzland.IsoCode2, empf = empfaengerLand.IsoCode2, send = senderLand.IsoCode2;
            bool empfEu = empfaengerLand.EuLand == true, sendEu = senderLand.EuLand == true;
            // Rounding lets 19.000 compare equal to a stored rate of 19 after both are rounded to
            // two places.
            umsatzSteuerSatz = Math.Round(umsatzSteuerSatz, 2);

            // The order of the tests decides the case. Example with Sitzland DE: sender DE,
            // recipient FR, private customer, no Lieferschwelle gives OssAusSitzland; with a VAT
            // ID it gives IglAusSitzland. A non-EU recipient is tested first, so the VAT ID does
            // not matter there. LieferschwelleAktiv turns every remaining private EU case into
            // Inland.
            Geschaeftsvorfall fall;
            if (!empfEu)
                fall = sendEu ? (send == sitz ? Geschaeftsvorfall.DrittlandAusSitzland : Geschaeftsvorfall.DrittlandAusEuLager) : Geschaeftsvorfall.DrittlandZuDrittland;
            else if ((empf == sitz && send == sitz) || (firma && ustIdKunde.Length == 0))
                fall = Geschaeftsvorfall.Inland;
            else if (firma)
                fall = send == sitz ? Geschaeftsvorfall.IglAusSitzland : Geschaeftsvorfall.IglAusEuLager;
            else if (LieferschwelleAktiv)
                fall = Geschaeftsvorfall.Inland;
            else if (!sendEu)
                fall = empf == sitz ? Geschaeftsvorfall.Inland : Geschaeftsvorfall.DropshippingInEu;
            else if (send == empf)
                fall = Geschaeftsvorfall.InlandSteuerbarAnderesEuLand;
            else if (send == sitz)
                fall = Geschaeftsvorfall.OssAusSitzland;
            else if (empf == sitz)
                fall = Geschaeftsvorfall.OssInsSitzland;
            else
                fall = Geschaeftsvorfall.OssZwischenEuLaendern;

            // These are reset on every call because only the EU cases write them again; otherwise
            // values from an earlier use of the same line would remain.
            zeile.UmsatzSteuerId = string.Empty;
            zeile.MOOS_Land = string.Empty;
            zeile.EuSteuersatzBestimmung = 0m;
            zeile.FreiFeld_Empfaengerland = empf;
            zeile.FreiFeld_Senderland = send;

            switch (fall)
            {
                // The rate is compared with Sitzland's full rate, its reduced rate (Halb1), and
                // then 0, with keys 3, 2 and 1; with automatic accounts the key stays empty.
                // Example: 7 against 19/7 gives DE_Erlöse_Halb and key "2". Any other rate gives
                // account 9999 and a text marking the line for a split booking.
                case Geschaeftsvorfall.Inland:
                    {
                        var satz = Steuersatz(Sitzland, datum);
                        if (satz != null && umsatzSteuerSatz == Math.Round(satz.Voll, 2))
                            Setze(zeile, Konto(nameof(Kontenermittler.KontoEigenschaft.DE_Erlöse_Voll), datum), VerwendetAutomatikkonten ? string.Empty : "3");
                        else if (satz != null && umsatzSteuerSatz == Math.Round(satz.Halb1, 2))
                            Setze(zeile, Konto(nameof(Kontenermittler.KontoEigenschaft.DE_Erlöse_Halb), datum), VerwendetAutomatikkonten ? string.Empty : "2");
                        else if (umsatzSteuerSatz == 0m)
                            Setze(zeile, Konto(nameof(Kontenermittler.KontoEigenschaft.DE_Erlöse_Frei), datum), VerwendetAutomatikkonten ? string.Empty : "1");
                        else
                        {
                            Setze(zeile, "9999", string.Empty);
                            zeile.Buchungstext = "Gemischte Rechnung --> Splittbuchung erstellen |" + zeile.Buchungstext;
                        }
                        break;
                    }
                // Sender and recipient are the same EU country other than Sitzland, with key 241.
                case Geschaeftsvorfall.InlandSteuerbarAnderesEuLand:
                    SetzeEu(zeile, Konto(nameof(Kontenermittler.KontoEigenschaft.Erlöse_Im_anderen_EU_Steuerbar), datum), "241", empf, umsatzSteuerSatz);
                    break;
                // Both OSS cases use the recipient country's OSS account: 240 when shipped from
                // Sitzland, 241 between two other EU countries.
                case Geschaeftsvorfall.OssAusSitzland:
                    SetzeEu(zeile, _konten.GetOssKonto(empfaengerLand, datum).ToString(), "240", empf, umsatzSteuerSatz);
                    break;
                case Geschaeftsvorfall.OssZwischenEuLaendern:
                    SetzeEu(zeile, _konten.GetOssKonto(empfaengerLand, datum).ToString(), "241", empf, umsatzSteuerSatz);
                    break;
                // Key 285 when the rate equals Sitzland's reduced rate, otherwise 286.
                case Geschaeftsvorfall.OssInsSitzland:
                    {
                        var satz = Steuersatz(Sitzland, datum);
                        SetzeEu(zeile, _konten.GetOssKonto(empfaengerLand, datum).ToString(), satz != null && umsatzSteuerSatz == Math.Round(satz.Halb1, 2) ? "285" : "286", empf, umsatzSteuerSatz);
                        break;
                    }
                case Geschaeftsvorfall.DropshippingInEu:
                    SetzeEu(zeile, Konto(nameof(Kontenermittler.KontoEigenschaft.Erloese_Dropshipping_in_EU), datum), string.Empty, empf, umsatzSteuerSatz);
                    break;
                // Intra-EU deliveries carry the customer's VAT ID on the line. Delivery from an EU
                // warehouse uses the separate account from GetIglEuKonto.
                case Geschaeftsvorfall.IglAusSitzland:
                    Setze(zeile, Konto(nameof(Kontenermittler.KontoEigenschaft.Erlöse_IGL), datum), string.Empty);
                    zeile.UmsatzSteuerId = ustIdKunde;
                    break;
                case Geschaeftsvorfall.IglAusEuLager:
                    Setze(zeile, _konten.GetIglEuKonto(datum).ToString(), string.Empty);
                    zeile.UmsatzSteuerId = ustIdKunde;
                    break;
                // A country-specific non-OSS account for the recipient is tried first; otherwise
                // the general third-country account for the sender case is used.
                case Geschaeftsvorfall.DrittlandAusSitzland:
                case Geschaeftsvorfall.DrittlandAusEuLager:
                    {
                        string allgemein = fall == Geschaeftsvorfall.DrittlandAusSitzland
                            ? nameof(Kontenermittler.KontoEigenschaft.Erlöse_Drittstaat_DE)
                            : nameof(Kontenermittler.KontoEigenschaft.Erlöse_Drittstaat_EU);
                        Setze(zeile, _konten.GetKontoMitSpezifischemFallback(Kontenermittler.GetNonOssKontoPropertyname(empfaengerLand), allgemein, datum, out _).ToString(), string.Empty);
                        break;
                    }
                case Geschaeftsvorfall.DrittlandZuDrittland:
                    Setze(zeile, Konto(nameof(Kontenermittler.KontoEigenschaft.Erlöse_Drittstaat_Drittstaat), datum), string.Empty);
                    break;
            }

            // Ein Steuersatz, den das Bestimmungsland nicht kennt, wird auf das Konto für falsche Steuer gebucht
            if (zeile.EuSteuersatzBestimmung != 0m || fall == Geschaeftsvorfall.OssInsSitzland)
            {
                // The check runs for every EU case with a non-zero rate. For OssInsSitzland it
                // also runs at rate 0, since that case sets EuSteuersatzBestimmung to 0 there. A
                // date without any rate entry (null) leaves the account unchanged.
                var satz = Steuersatz(empfaengerLand, datum);
                if (satz != null && umsatzSteuerSatz != Math.Round(satz.Voll, 2) && umsatzSteuerSatz != Math.Round(satz.Halb1, 2))
                {
                    zeile.HabenKonto = Konto(nameof(Kontenermittler.KontoEigenschaft.KontoFalscheSteuer), datum);
                    zeile.Buchungstext = $"Steuersatz {umsatzSteuerSatz:0.00} passt nicht zu {empf} | " + zeile.Buchungstext;
                }
            }
            return fall;
        }

        /// <summary>
        /// Returns the account number as a string, as the booking fields expect.
        /// </summary>
        private string Konto(string eigenschaft, DateTime datum) => _konten.GetKontoByProperty(eigenschaft, datum).ToString();

        /// <summary>
        /// Clears the sub-account so a value from an earlier booking does not remain.
        /// </summary>
        private static void Setze(AddisonBuchungssatz zeile, string konto, string buchungsschluessel)
        {
            zeile.HabenKonto = konto;
            zeile.HabenUnterKonto = string.Empty;
            zeile.Buchungsschluessel = buchungsschluessel;
        }

        private static void SetzeEu(AddisonBuchungssatz zeile, string konto, string buchungsschluessel, string empfaengerIso, decimal satz)
        {
            Setze(zeile, konto, buchungsschluessel);
            zeile.MOOS_Land = empfaengerIso;
            zeile.EuSteuersatzBestimmung = satz;
        }

        /// <summary>Steuersätze des Landes am Datum (Einträge ohne Datum gelten immer)</summary>
        public static LandSteuer Steuersatz(Land land, DateTime datum)
        {
            return land?.LaenderSteuersaetze?
                .Where(x => (x.DatumVon ?? DateTime.MinValue) <= datum.Date && (x.DatumBis ?? DateTime.MaxValue) >= datum.Date)
                .OrderByDescending(x => x.DatumVon ?? DateTime.MinValue)
                .FirstOrDefault();
        }
    }
}
