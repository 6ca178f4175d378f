/*
 * Reads delimited customer rows from the parser's cleaned file, adds each as a DebitorenKreditoren
 * entry to Daten, and then calls InnerDatevDatenErstellen. The constructor fixes that order, so
 * the list is filled before that call.
 */
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Microsoft.VisualBasic.FileIO;

namespace Ralvitix.LogikCS.Konverter
{
    public class MileTorKunden : DatevBase, IReaderBase
    {
        public MileTorKunden(vFirmenZuParser parser) : base(parser)
        {
            InnerReadFromFile();
            InnerDatevDatenErstellen();
        }

        public void InnerReadFromFile()
        {
            // The cleaned content is read back through the writer's underlying stream, using the
            // parser's encoding and delimiter.
            System.IO.StreamWriter streamwriter = ToolsAllgemein.CleanDateiInhalt(_parser, new string[] { "~~" });

            using (TextFieldParser csvReader = new TextFieldParser(streamwriter.BaseStream, _parser.Encoding))
            {
                csvReader.TextFieldType = FieldType.Delimited;
                csvReader.Delimiters = new string[] { _parser.ParserTrenner };
                while (!csvReader.EndOfData)
                {
                    string[] fields = csvReader.ReadFields();

                    // Liste erstellen gemäß Datev Schnittstellen_Struktur_DE.pdf für Kreditoren Buchungsstapel (ähnlich zu Buchungen "Buchungen_Struktur").
                    DebitorenKreditoren kund = new DebitorenKreditoren();
                    // Columns are mapped by fixed position; an empty company name later makes the
                    // entry a Privatperson instead of an Unternehmen.
                    kund.Firma = fields[0];
                    kund.Land = fields[1];
                    kund.Postleitzahl = fields[2];
                    kund.Ort = fields[3];
                    kund.Strasse = fields[4];
                    kund.Anrede = fields[5];
                    kund.Nachname = fields[6];
                    kund.Vorname = fields[7];
                    kund.EMail = fields[8];
                    kund.Telefon = fields[9];
                    // Field 10 is skipped; a row with fewer than twelve fields, or a non-numeric
                    // account field, throws and stops the import.
                    kund.Konto = int.Parse(fields[11]);

                    // Zuweisung des Adresstyp. Wenn ein Firmenname vorhanden ist, ist es ein Unternehmen, sonst eine Privatperson.
                    kund.Adressatentyp = (kund.Firma != string.Empty) ?
                        DatevAdressatentyp.Unternehmen : DatevAdressatentyp.Privatperson;

                    Daten.DebitorenKreditoren.Add(kund);
                }
            }
        }
    }
}
