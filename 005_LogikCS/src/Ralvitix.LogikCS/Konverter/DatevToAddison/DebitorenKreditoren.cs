/*
 * Converts the semicolon-separated DATEV debtor and creditor text in Daten.DateiInhalt into
 * Addison records while the object is being constructed. The text is written into a memory stream
 * with the container's encoding and parsed row by row. Each row becomes one record with Satzart
 * "K", and the record is appended to AddisonBuchungsaetzeDebitorenKreditoren.
 */
using System.Text;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Microsoft.VisualBasic.FileIO;
using Ralvitix.LogikCS.Tools;
using System.IO.Compression;
using System.IO;

namespace Ralvitix.LogikCS.Konverter.DatevToAddison
{
    public class DebitorenKreditoren : AddisonBase
    {
        public DebitorenKreditoren(Container daten) : base(daten)
        {
            MemoryStream memoryStream = new MemoryStream();
            StreamWriter stw = new StreamWriter(memoryStream, Daten.Encoding);
            stw.Write(Daten.DateiInhalt);
            stw.Flush();
            // Rewinds the stream after writing; otherwise the parser starts at the end and reads
            // no rows.
            memoryStream.Position = 0;
            using (var parser = new TextFieldParser(stw.BaseStream, Daten.Encoding))
            {
                parser.TextFieldType = FieldType.Delimited;
                parser.Delimiters = new string[] { ";" };
                while (!parser.EndOfData)
                {
                    //Process row
                    string[] fields = parser.ReadFields();
                    // Every row needs at least 33 fields, because index 32 is read; a shorter row
                    // throws IndexOutOfRangeException and ends the conversion.
                    AddisonDebitorenKreditoren dk = new AddisonDebitorenKreditoren
                    {
                        Satzart = "K",
                        LAND = fields[19],
                        ORT = fields[18],
                        PLZ = fields[17],
                        STRASSE = fields[15],
                        ANREDE = fields[10],
                        EMAIL = fields[32],
                        TELEFON1 = fields[28],
                        KONTO = fields[0],
                        USTID = fields[8] + fields[9],
                        BEZEICHNUNG = fields[1],
                        BEZEICHNUNG2 = fields[4],
                        BEZEICHNUNG3 = fields[3],
                    };
                    Daten.AddisonBuchungsaetzeDebitorenKreditoren.Add(dk);
                }
            }
            // Closing the writer also closes the memory stream it wraps.
            stw.Close();

        }
    }
}
