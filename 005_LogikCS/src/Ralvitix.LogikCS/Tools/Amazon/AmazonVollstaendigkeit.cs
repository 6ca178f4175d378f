/*
 * Holds the result of a completeness check for one Amazon month: findings with country, severity
 * and text, plus the expected and finished country lists. Vollstaendig is derived from the
 * findings, so only a Fehler finding makes the month incomplete; warnings and hints do not.
 * AlsText renders a header, both country lists and each finding through AmazonBefund.ToString.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Ralvitix.LogikCS.Tools.Amazon
{
    /// <summary>Ein Prüfbefund zur Vollständigkeit/Lieferung eines Amazon-Monats.</summary>
    public class AmazonBefund
    {
        /// <summary>Betroffenes Land; leer, wenn kein Land zugeordnet ist.</summary>
        public string Land { get; set; } = string.Empty;
        public AmazonBefundArt Art { get; set; }
        public string Text { get; set; } = string.Empty;

        public override string ToString()
        {
            // Any value other than Fehler or Warnung is shown as "Hinweis".
            string art = Art == AmazonBefundArt.Fehler ? "FEHLER"
                       : Art == AmazonBefundArt.Warnung ? "WARNUNG"
                       : "Hinweis";
            // Example: Land "DE", Warnung, Text "fehlt" gives "[WARNUNG] DE: fehlt".
            return string.IsNullOrEmpty(Land) ? $"[{art}] {Text}" : $"[{art}] {Land}: {Text}";
        }
    }

    /// <summary>
    /// Ergebnis der Vollständigkeitsprüfung eines Amazon-Monats mit erwarteten
    /// und fertigen Ländern sowie den Befunden.
    /// </summary>
    public class AmazonVollstaendigkeitsErgebnis
    {
        public string KundenNummer { get; set; } = string.Empty;
        public int Jahr { get; set; }
        public int Monat { get; set; }
        public List<AmazonBefund> Befunde { get; set; } = new List<AmazonBefund>();

        /// <summary>Monat gilt als vollständig, wenn kein Befund vom Typ Fehler vorliegt.</summary>
        public bool Vollstaendig =>
            !Befunde.Any(b => b.Art == AmazonBefundArt.Fehler);

        /// <summary>Erwartete Länder.</summary>
        public List<string> ErwarteteLaender { get; set; } = new List<string>();
        /// <summary>Als fertig gemeldete Länder.</summary>
        public List<string> FertigeLaender { get; set; } = new List<string>();

        public string AlsText()
        {
            var zeilen = new List<string>();
            // Example: 2023, month 1, customer 123 and no errors gives
            // "Amazon-Vollständigkeitsprüfung 2023-01 / Kunde 123: vollständig".
            zeilen.Add(string.Format(CultureInfo.InvariantCulture,
                "Amazon-Vollständigkeitsprüfung {0:0000}-{1:00}{2}: {3}",
                Jahr, Monat,
                string.IsNullOrEmpty(KundenNummer) ? string.Empty : " / Kunde " + KundenNummer,
                Vollstaendig ? "vollständig" : "UNVOLLSTÄNDIG"));
            // An empty list is printed as "-" rather than as empty parentheses.
            zeilen.Add(string.Format("Erwartet: {0} Land/Länder ({1})",
                ErwarteteLaender.Count, ErwarteteLaender.Count == 0 ? "-" : string.Join(", ", ErwarteteLaender)));
            zeilen.Add(string.Format("Fertig:   {0} Land/Länder ({1})",
                FertigeLaender.Count, FertigeLaender.Count == 0 ? "-" : string.Join(", ", FertigeLaender)));

            if (Befunde.Count == 0)
                zeilen.Add("Keine Befunde.");
            else
            {
                // A blank line separates the summary lines from the indented findings.
                zeilen.Add(string.Empty);
                foreach (AmazonBefund b in Befunde) zeilen.Add("  " + b.ToString());
            }
            return string.Join(Environment.NewLine, zeilen);
        }
    }
}
