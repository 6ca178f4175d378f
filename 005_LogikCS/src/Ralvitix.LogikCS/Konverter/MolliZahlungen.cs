/*
 * Reads a payment export line by line and turns each line into one DATEV booking, appending it and
 * its date to the shared Daten lists. Amount, debit/credit sign, dates, document fields, text and
 * accounts all come from fixed columns. The constructor reads first and then calls
 * InnerDatevDatenErstellen.
 */
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Ralvitix.LogikCS.Tools;
using Microsoft.VisualBasic.FileIO;
using System;

namespace Ralvitix.LogikCS.Konverter
{
    public class MolliZahlungen : DatevBase, IReaderBase
    {
        public MolliZahlungen(Ralvitix.DataCS.ZALLABEX_GLOBAL_API.vFirmenZuParser parser)
        : base(parser)
        {
            InnerReadFromFile();
            InnerDatevDatenErstellen();
        }

        public void InnerReadFromFile()
        {
            var sr = ToolsAllgemein.CleanDateiInhalt(_parser, "~~");

            using (TextFieldParser tfp = new TextFieldParser(sr.BaseStream, _parser.Encoding))
            {
                tfp.TextFieldType = FieldType.Delimited;
                tfp.Delimiters = new string[] { _parser.ParserTrenner };

                while (!tfp.EndOfData)
                {
                    string[] currentRow = tfp.ReadFields();

                    Buchungsstapel buchung = new Buchungsstapel();


                    decimal currentValue;

                    try
                    {
                        // The dot is replaced with a comma because decimal.Parse uses the current
                        // culture. A failure is rethrown with the whole row in the message and
                        // ends the read.
                        currentValue = decimal.Parse(currentRow[3].Replace(".", ","));
                    }
                    catch (Exception ex)
                    {
                        throw new FormatException("Betrag nicht lesbar in Zeile: " + string.Join(_parser.ParserTrenner, currentRow), ex);
                    }

                    // The sign moves into the indicator and the amount stays positive: "-25.00"
                    // gives Umsatz 25 with H, while "25.00" or "0" give S.
                    buchung.Umsatz = Math.Abs(currentValue);
                    buchung.SollHabenKennzeichen = currentValue < 0 ? DatevSollHabenKennzeichen.H : DatevSollHabenKennzeichen.S;
                    var currentValuta = DatumsTools.TryParse(currentRow[0], "de");
                    var lastTag = DatumsTools.TryParse(currentRow[0], "de");
                    buchung.Leistungsdatum = currentValuta.ToString("ddMMyyyy");
                    // Belegdatum carries only day and month, while the service and due dates
                    // include the year.
                    buchung.Belegdatum = lastTag.ToString("ddMM");
                    buchung.Faelligkeit = lastTag.ToString("ddMMyyyy");
                    buchung.Belegfeld1 = currentRow[1];
                    buchung.Belegfeld2 = currentRow[2];
                    buchung.Buchungstext = "Kunde: " + currentRow[4] + " | Typ: " + currentRow[1] + " | Bezahlung Bestellung Nr: " + currentRow[6];
                    // Konto comes from the "habenKonto" property and Gegenkonto from "sollKonto",
                    // both looked up for the row's date.
                    buchung.Konto = _kontenErmittler.GetKontoByProperty("habenKonto", (DatumsTools.TryParse(currentRow[0].ToString(), "de"))).ToString();
                    buchung.Gegenkonto = _kontenErmittler.GetKontoByProperty("sollKonto", DatumsTools.TryParse(currentRow[0].ToString(), "de")).ToString();

                    // The date and the booking are added together, so both lists grow by one entry
                    // for each row.
                    Daten.DatumsListe.Add(lastTag);
                    Daten.Buchungsstapel.Add(buchung);
                }
            }
        }
    }
}
