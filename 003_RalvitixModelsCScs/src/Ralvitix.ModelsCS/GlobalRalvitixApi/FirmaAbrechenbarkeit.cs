/*
 * Holds per-company billing data and chooses the mail address that invoices go to.
 * FirmaAbrechenbarkeit only carries flags, a list of missing booking-data fields, customer and
 * debtor values and counters. RechnungsMailHelfer does the work. Ermittle returns the trimmed
 * invoice mail if it is not blank. Otherwise it returns the trimmed contact mail, but only if that
 * passes IstGueltigesFormat. Otherwise it returns an empty string. IstVorhanden and
 * StammtAusKontakt are built on Ermittle.
 */
using System;
using System.Collections.Generic;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    public class FirmaAbrechenbarkeit
    {
        public const string FeldDebitorennummer = "Debitorennummer";

        public long Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Firmennummer { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to true, as does AbrechnungFreigegeben, while the other flags start false.
        /// </summary>
        public bool Status { get; set; } = true;
        public bool MailRechnungVorhanden { get; set; }
        public bool RechnungsadresseVorhanden { get; set; }
        public bool BuchungsdatenVollstaendig { get; set; }
        public bool Abrechenbar { get; set; }
        /// <summary>
        /// Starts as an empty list so items can be added at once, but the setter can still assign
        /// null.
        /// </summary>
        public List<string> FehlendeBuchungsdatenFelder { get; set; } = new List<string>();
        public string Kundennummer { get; set; } = string.Empty;
        public string DebitorAltwert { get; set; } = string.Empty;
        public bool DebitorennummerGueltig { get; set; }
        public DateTime? ProduktivAb { get; set; }
        public bool AbrechnungFreigegeben { get; set; } = true;
        public bool FreigegebenOhneAbrechnung { get; set; }
        public long? Importe { get; set; }
        public long? Belege { get; set; }
        /// <summary>
        /// Has no default, unlike the other strings, so it is null until set; the helper treats
        /// null like empty.
        /// </summary>
        public string MailRechnung { get; set; }
    }

    // Gibt die fuer Rechnungsversand geeignete Mailadresse zurueck.
    public static class RechnungsMailHelfer
    {
        public static string Ermittle(string mailRechnung, string mailKontakt)
        {
            // The invoice mail is returned without any format check; a value of only whitespace
            // counts as absent.
            string rechnungsMail = (mailRechnung ?? String.Empty).Trim();
            if (rechnungsMail.Length > 0) return rechnungsMail;

            string kontaktMail = (mailKontakt ?? String.Empty).Trim();
            // The contact mail must also pass the format check, so "info@firma" (no dot in the
            // domain) gives an empty result.
            if (kontaktMail.Length > 0 && IstGueltigesFormat(kontaktMail)) return kontaktMail;

            return String.Empty;
        }

        public static string Ermittle(Firmen firma)
        {
            // A null company gives an empty string instead of an exception.
            if (firma == null) return String.Empty;
            return Ermittle(firma.MailRechnung, firma.MailKontakt);
        }

        public static bool IstVorhanden(string mailRechnung, string mailKontakt)
        {
            return Ermittle(mailRechnung, mailKontakt).Length > 0;
        }

        public static bool IstVorhanden(Firmen firma)
        {
            return Ermittle(firma).Length > 0;
        }

        public static bool StammtAusKontakt(string mailRechnung, string mailKontakt)
        {
            string rechnungsMail = (mailRechnung ?? String.Empty).Trim();
            // True only when the invoice mail is blank and the contact mail is valid, that is,
            // when Ermittle fell back to the contact mail.
            if (rechnungsMail.Length > 0) return false;
            return Ermittle(mailRechnung, mailKontakt).Length > 0;
        }

        private static bool IstGueltigesFormat(string wert)
        {
            // at < 1 rejects both a missing @ (-1) and an @ in first position (0).
            int at = wert.IndexOf('@');
            // Genau ein @, mit Teilen davor und danach
            if (at < 1 || at != wert.LastIndexOf('@')) return false;
            string domain = wert.Substring(at + 1);
            // Domain mit einem Punkt, der nicht am Rand steht
            if (domain.IndexOf('.') < 0 || domain.StartsWith(".") || domain.EndsWith(".")) return false;
            try
            {
                var mail = new System.Net.Mail.MailAddress(wert);
                return mail.Address == wert;
            }
            catch { return false; }
        }
    }
}
