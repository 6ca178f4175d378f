/*
 * Converts semicolon-separated payroll text from Daten.DateiInhalt into Lohn records while the
 * object is being constructed. The text is written to a memory stream with the container's
 * encoding, rewound, and read by a TextFieldParser. Each row maps columns 0 to 11, in order, onto
 * the Lohn fields as unconverted strings and is added to AddisonLohnsaetze.
 */
using System.Text;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Microsoft.VisualBasic.FileIO;
using System.IO;

namespace Ralvitix.LogikCS.Konverter.DatevToAddison
{
    public class RalvitixLohn : AddisonBase
    {
        public RalvitixLohn(Container daten) : base (daten)
        {
            MemoryStream memoryStream = new MemoryStream();
            StreamWriter stw = new StreamWriter(memoryStream, Daten.Encoding);
            stw.Write(Daten.DateiInhalt);
            stw.Flush();
            // Rewinding is required; without it the parser sees no data.
            memoryStream.Position = 0;
            using (var parser = new TextFieldParser(stw.BaseStream, Daten.Encoding))
            {
                parser.TextFieldType = FieldType.Delimited;
                parser.Delimiters = new string[] { ";" };
                while (!parser.EndOfData)
                {
                    //Process row
                    string[] fields = parser.ReadFields();
                    // Each row needs at least 12 fields, up to index 11; shorter rows throw
                    // IndexOutOfRangeException, and any extra columns are ignored.
                    Lohn lohn = new Lohn
                    {
                        Firmennummer = fields[0],
                        Personalnummer = fields[1],
                        Lohnart = fields[2],
                        Kostenstelle = fields[3],
                        Kostentraeger = fields[4],
                        Abrechnungstag = fields[5],
                        Abrechnungszeitraum = fields[6],
                        Lohnsatz = fields[7],
                        Prozentsatz = fields[8],
                        AnzahlTage = fields[9],
                        AnzahlStunden = fields[10],
                        Betrag = fields[11],
                    };
                    Daten.AddisonLohnsaetze.Add(lohn);
                }
            }
            // Closing the writer also disposes the memory stream.
            stw.Close();

        }
    }
}
