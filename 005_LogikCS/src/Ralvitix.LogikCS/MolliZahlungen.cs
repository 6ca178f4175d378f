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

                    Buchungsstapel x = new Buchungsstapel();


                    decimal currentValue;

                    try
                    {
                        currentValue = decimal.Parse(currentRow[3].Replace(".", ","));
                    }
                    catch (Exception ex)
                    {
                        throw new FormatException("Betrag nicht lesbar in Zeile: " + string.Join(_parser.ParserTrenner, currentRow), ex);
                    }

                    x.Umsatz = Math.Abs(currentValue);
                    x.SollHabenKennzeichen = currentValue < 0 ? DatevSollHabenKennzeichen.H : DatevSollHabenKennzeichen.S;
                    var currentValuta = DatumsTools.TryParse(currentRow[0], "de");
                    var lastTag = DatumsTools.TryParse(currentRow[0], "de");
                    x.Leistungsdatum = currentValuta.ToString("ddMMyyyy");
                    x.Belegdatum = lastTag.ToString("ddMM");
                    x.Faelligkeit = lastTag.ToString("ddMMyyyy");
                    x.Belegfeld1 = currentRow[1];
                    x.Belegfeld2 = currentRow[2];
                    x.Buchungstext = "Kunde: " + currentRow[4] + " | Typ: " + currentRow[1] + " | Bezahlung Bestellung Nr: " + currentRow[6];
                    x.Konto = _kontenErmittler.GetKontoByProperty("habenKonto", (DatumsTools.TryParse(currentRow[0].ToString(), "de"))).ToString();
                    x.Gegenkonto = _kontenErmittler.GetKontoByProperty("sollKonto", DatumsTools.TryParse(currentRow[0].ToString(), "de")).ToString();

                    Daten.DatumsListe.Add(lastTag);
                    Daten.Buchungsstapel.Add(x);
                }
            }
        }
    }
}
