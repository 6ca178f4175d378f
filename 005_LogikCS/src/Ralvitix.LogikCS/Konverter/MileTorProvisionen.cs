/*
 * Reads a delimited commission export row by row and turns each row into a DATEV booking, added to
 * the shared Daten container together with its document date. The constructor runs the reading
 * step and then the DATEV build step.
 */
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Microsoft.VisualBasic.FileIO;
using System;
using System.Linq;

namespace Ralvitix.LogikCS.Konverter
{
    public class MileTorProvisionen : DatevBase, IReaderBase
    {
        public MileTorProvisionen(vFirmenZuParser parser) :
            base(parser)
        {
            InnerReadFromFile();
            InnerDatevDatenErstellen();
        }

        public void InnerReadFromFile()
        {
            var datei = ToolsAllgemein.CleanDateiInhalt(_parser, "~~");

            using var parser = new TextFieldParser(datei.BaseStream, _parser.Encoding)
            {
                TextFieldType = FieldType.Delimited,
                Delimiters = new[] { _parser.ParserTrenner }
            };

            while (!parser.EndOfData)
            {
                var row = parser.ReadFields();

                var buchung = new ModelsCS.GlobalRalvitixApi.Datev.Buchungsstapel();

                decimal umsatz;

                // Dots in the column 5 amount become commas before parsing, so "12.50" becomes
                // "12,50". A row whose amount fails to parse is logged as a warning and skipped
                // entirely.
                try { umsatz = decimal.Parse(row[5].Replace(".", ",")); } catch (Exception) { InnerLog($"Ungültiger Betrag '{row[5]}' in {_parser.AktuelleDatei.DateiNameOriginal}. Zeile wird übersprungen.", ModelsCS.GlobalRalvitixApi.Enumerations.FehlerArten.Warnung); continue; }

                // The amount is stored unsigned and its sign becomes the flag: -12,50 gives 12,50
                // with H, while zero or positive gives S.
                buchung.Umsatz = Math.Abs(umsatz);

                if (umsatz < 0)
                {
                    buchung.SollHabenKennzeichen = ModelsCS.GlobalRalvitixApi.Enumerations.DatevSollHabenKennzeichen.H;
                }
                else
                {
                    buchung.SollHabenKennzeichen = ModelsCS.GlobalRalvitixApi.Enumerations.DatevSollHabenKennzeichen.S;
                }

                var leistungsDatum = DatumsTools.TryParse(row[1], "de");
                var belegDatum = DatumsTools.TryParse(row[0], "de");

                buchung.Leistungsdatum = leistungsDatum.ToString("ddMMyyyy");
                // Belegdatum keeps only day and month, so 3 July gives "0307". Leistungsdatum also
                // keeps the year.
                buchung.Belegdatum = DatumsTools.TryParse(row[0], "de").ToString("ddMM");
                buchung.Belegfeld1 = row[4];
                buchung.Buchungstext = row[13];
                buchung.Konto = row[10];
                buchung.Gegenkonto = row[11];

      
                // Only for client 10852, account 8200 becomes 1710 and 220146 becomes 227056, on
                // both Konto and Gegenkonto. Other accounts pass through unchanged.
                switch (Daten.Header.Mandantennummer)
                {
                    case "10852":
                        buchung.Konto = buchung.Konto == "8200" ? "1710" : buchung.Konto == "220146" ? "227056" : buchung.Konto;
                        buchung.Gegenkonto = buchung.Gegenkonto == "8200" ? "1710" : buchung.Gegenkonto == "220146" ? "227056" : buchung.Gegenkonto;
                        break;
                }

                buchung.Kostenstelle1 = row[2];
                // Only the text before the first '}' is kept, so "A1}x" becomes "A1".
                buchung.Kostenstelle2 = row[3].Contains("}") ? row[3].Split('}').First() : row[3];
                buchung.EU_Land_UStID = row[14].Replace(" ", string.Empty); // UstID

                // The full document date is recorded once per accepted row, next to its booking.
                Daten.DatumsListe.Add(belegDatum);

                Daten.Buchungsstapel.Add(buchung);
            }
        }
    }
}
