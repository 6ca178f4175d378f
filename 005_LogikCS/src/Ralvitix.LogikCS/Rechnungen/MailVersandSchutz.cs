using System;
using System.Net.Mail;

namespace Ralvitix.LogikCS.Rechnungen
{
    /// <summary>
    /// Schutz: Versand nur an gepflegte/freigegebene Empfänger sicherstellen.
    ///
    /// Sicherheitsprinzip: Fehlende Konfiguration führt nie zu einem Echtversand. Ohne die
    /// ausdrückliche Freigabe darf nicht an echte Empfänger gesendet werden — ohne dass
    /// die Sendemethode etwas davon wissen muss. Es gibt bewusst KEINEN Rückfall auf
    /// einen festen Ersatzpostkasten.
    /// </summary>
    public sealed class MailVersandEntscheidung
    {
        internal MailVersandEntscheidung(MailVersandArt art, string empfaenger,
            string echterEmpfaenger, string begruendung)
        {
            Art = art;
            // Null becomes an empty string, so callers can log and compare the three texts without
            // null checks.
            Empfaenger = empfaenger ?? string.Empty;
            EchterEmpfaenger = echterEmpfaenger ?? string.Empty;
            Begruendung = begruendung ?? string.Empty;
        }

        /// <summary>Wie verfahren wird.</summary>
        public MailVersandArt Art { get; }

        /// <summary>
        /// Tatsächliche Empfängeradresse. Bei einer Umleitung ist das der Testempfänger.
        /// </summary>
        public string Empfaenger { get; }

        /// <summary>Was der Empfänger ohne Umleitung gewesen wäre.</summary>
        public string EchterEmpfaenger { get; }

        /// <summary>Für Log und Fehlermeldung: WARUM so entschieden wurde.</summary>
        public string Begruendung { get; }

        /// <summary>true, falls gesendet werden darf (Test oder ausdrücklicher Echtversand).</summary>
        public bool DarfSenden => Art != MailVersandArt.Blockiert;

        /// <summary>true nur bei ausdrücklich freigegebenem, echtem Kundenversand.</summary>
        public bool GehtAnKunden => Art == MailVersandArt.Echtversand;
    }

    /// <summary>
    /// Decides in a fixed order: no real recipient blocks; a configured test recipient redirects,
    /// or blocks if malformed; otherwise only an explicit release allows real sending; anything
    /// else blocks.
    /// </summary>
    public static class MailVersandSchutz
    {
        /// <summary>
        /// Globale_Einstellung-Schlüssel — GLOBAL pro Mandant, bewusst nicht je Firmenzeile:
        /// ein Testlauf muss für alle Firmen derselbe sein, sonst geht eine vergessene Firma scharf.
        /// </summary>
        public const string SchluesselTestEmpfaenger = "Abrechnung_Mail_TestEmpfaenger";
        /// <summary>
        /// Read through IstFreigegeben, so only "1", "true" or "ja" enable real sending.
        /// </summary>
        public const string SchluesselEchtversand = "Abrechnung_Mail_Echtversand";

        /// <summary>
        /// Entscheidet Empfänger und ob überhaupt gesendet werden darf.
        /// </summary>
        /// <param name="echterEmpfaenger">Der Empfänger, der ohne Schutz verwendet würde (ggf. leer).</param>
        /// <param name="testEmpfaenger">Der zentrale Testempfänger (Globale_Einstellung, kann leer sein).</param>
        /// <param name="echtversandFreigabe">Wert der Freigabe für echten Kundenversand.</param>
        public static MailVersandEntscheidung Entscheide(string echterEmpfaenger,
            string testEmpfaenger, string echtversandFreigabe)
        {
            // Trimming makes a whitespace-only value count as empty, e.g. "  " as real recipient
            // blocks and "  " as test recipient counts as not configured.
            var echter = (echterEmpfaenger ?? string.Empty).Trim();
            var test = (testEmpfaenger ?? string.Empty).Trim();

            // Ohne jeden ermittelbaren Empfänger ist eine Mail sowieso sinnlos — früh, harmlos.
            if (echter.Length == 0)
                return new MailVersandEntscheidung(MailVersandArt.Blockiert, string.Empty, string.Empty,
                    "Kein Empfänger ermittelt: weder übergeben noch an der Firma als Rechnungs- oder Kontaktmail hinterlegt.");

            // Konfigurierter Testempfänger gewinnt IMMER. Das Format wird hier hart geprüft:
            // lieber blockieren als ersatzweise an den echten Kunden durchlassen.
            if (test.Length > 0)
            {
                // A malformed test address returns here, before the release is checked, so it
                // blocks even when real sending is released.
                if (!IstGueltigesFormat(test))
                    return new MailVersandEntscheidung(MailVersandArt.Blockiert, string.Empty, echter,
                        "Der konfigurierte Testempfänger (" + SchluesselTestEmpfaenger + " = \"" + test +
                        "\") ist keine gültige Adresse. Es wird nichts versendet — der Kunde wird bewusst NICHT ersatzweise beliefert.");

                // The real address stays in EchterEmpfaenger for the log, while Empfaenger holds
                // only the test address.
                return new MailVersandEntscheidung(MailVersandArt.Umgeleitet, test, echter,
                    "Umgeleitet an den Testempfänger " + test + " (echter Empfänger wäre " + echter + ").");
            }

            // Kein Testempfänger gepflegt → Echtversand nur mit ausdrücklicher Freigabe.
            if (IstFreigegeben(echtversandFreigabe))
                return new MailVersandEntscheidung(MailVersandArt.Echtversand, echter, echter,
                    "Echtversand ist über " + SchluesselEchtversand + " ausdrücklich freigegeben.");

            // Every blocked result has an empty Empfaenger, so nothing can be sent from it by
            // mistake.
            return new MailVersandEntscheidung(MailVersandArt.Blockiert, string.Empty, echter,
                "Der Versand an echte Empfänger ist gesperrt. Es ist weder ein Testempfänger (" +
                SchluesselTestEmpfaenger + ") hinterlegt noch der Echtversand freigegeben (" +
                SchluesselEchtversand + "). Solange beides fehlt, wird bewusst nichts versendet.");
        }

        /// <summary>true|1|ja gilt als freigegeben; leer/nicht vorhanden oder jeder andere Wert = gesperrt.</summary>
        public static bool IstFreigegeben(string wert)
        {
            var w = (wert ?? string.Empty).Trim();
            if (w.Length == 0) return false; // nicht gepflegt = GESPERRT (Fail-Safe)
            // Case is ignored, so "JA" or "True" release; "yes", "0" or "false" block.
            return w.Equals("1", StringComparison.OrdinalIgnoreCase)
                || w.Equals("true", StringComparison.OrdinalIgnoreCase)
                || w.Equals("ja", StringComparison.OrdinalIgnoreCase);
        }

        // Strukturprüfung als Pflicht — der MailAddress-Konstruktor akzeptiert auch Adressen
        // ohne Domain mit Punkt. Darum zusätzlich die Domain-Grundform prüfen.
        private static bool IstGueltigesFormat(string wert)
        {
            var at = wert.IndexOf('@');
            if (at < 1 || at != wert.LastIndexOf('@')) return false;

            var domain = wert.Substring(at + 1);
            if (domain.IndexOf('.') < 0 || domain.StartsWith(".") || domain.EndsWith(".")) return false;

            try
            {
                var ma = new MailAddress(wert);
                return ma.Address == wert; // kein Anzeigename, keine Abweichung
            }
            catch
            {
                // Any parse failure counts as invalid, which blocks instead of sending.
                return false;
            }
        }
    }
}
