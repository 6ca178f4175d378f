/*
 * Builds the label and value pairs of an invoice header: invoice number and customer number only
 * when not blank, both trimmed, and the issue date always as the last pair.
 */
using System;
using System.Collections.Generic;

namespace Ralvitix.LogikCS.Tools.Pdf
{
    public static class RechnungsKopf
    {
        public const string BeschriftungRechnungsnummer = "Rechnungsnummer";
        public const string BeschriftungKundennummer = "Kundennummer";
        public const string BeschriftungDatum = "Datum";

        public static List<Tuple<string, string>> Informationsblock(string rechnungsnummer, string kundennummer, DateTime datumAusstellung)
        {
            List<Tuple<string, string>> parameter = new List<Tuple<string, string>>();

            // Whitespace-only values are skipped; " R-17 " is stored as "R-17".
            if (HatWert(rechnungsnummer)) parameter.Add(Tuple.Create(BeschriftungRechnungsnummer, rechnungsnummer.Trim()));
            if (HatWert(kundennummer)) parameter.Add(Tuple.Create(BeschriftungKundennummer, kundennummer.Trim()));

            // Day and month always take two digits, the year four, joined by dots.
            parameter.Add(Tuple.Create(BeschriftungDatum, datumAusstellung.ToString("dd.MM.yyyy")));

            return parameter;
        }

        private static bool HatWert(string wert)
        {
            return !string.IsNullOrWhiteSpace(wert);
        }
    }
}
