/*
 * Builds a landscape PDF that documents one converter, from data fetched through Hilfe: a title
 * and description, a name/value list, a column table for the fields, and a page of examples chosen
 * by the file extension. Layout runs on a shared text cursor (leftRight, topBottom) and a page
 * counter, all held in static fields. GenerateParserDoku resets them and then draws line by line.
 * Every vertical step goes through newLine, which also adds a page when the cursor passes the page
 * limit. GenerateTable walks nested fields recursively through the same cursor, and SetPdfToFile
 * wraps generation and saves the result.
 */
using Spire.Pdf;
using Spire.Pdf.Graphics;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.LogikCS.RalvitixApi;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ralvitix.LogikCS.Tools
{
    public class ParserDokuExport
    {
        private static int seitenCounter = 0;
        
        /// <summary>
        /// Blocks on the asynchronous lookup via .Result, then fills a new document top to bottom;
        /// throws when no documentation is returned for parserId.
        /// </summary>
        public static PdfDocument GenerateParserDoku(LoginDaten loginDaten, long parserId)
        {
            Hilfe hilfe = new Hilfe(loginDaten);
            KonverterDokumentation kd = hilfe.GetParserDokumentationAsync(parserId).Result;
            hilfe = null;
            PdfDocument pdf;

            // The cursor and page counter are static and outlive earlier calls, so they must be
            // reset before drawing; seitenCounter 1 means one page already exists and is the index
            // the next added page will get.
            leftRight = 10;
            topBottom = 20;
            seitenCounter = 1;
            if (kd != null)
            {
                pdf = new PdfDocument();
                pdf.PageSettings.Orientation = PdfPageOrientation.Landscape;
                pdf.Pages.Add();

                PdfPageBase aktuelleSeite = pdf.Pages[0];
                // Only this first page gets the background image; pages added later by newLine or
                // the example section have none.
                aktuelleSeite.BackgroundImage = Properties.Resources.ZALLABEX_A4_Landscape;
                aktuelleSeite.Canvas.DrawString(string.Format("{0}, Stand {1:dd.MM.yyyy}",kd.Parser.First().Name, DateTime.Today), fontBasisUeberschrift, brushBasisBlack, leftRight, topBottom, leftAlignment);
                newLine(pdf, ref aktuelleSeite);
                newLine(pdf, ref aktuelleSeite);
                aktuelleSeite.Canvas.DrawString(kd.Parser.First().Beschreibung, fontBasisNormal, brushBasisBlack, leftRight, topBottom, leftAlignment);
                newLine(pdf, ref aktuelleSeite);
                newLine(pdf, ref aktuelleSeite);
                // The first Parser entry gets the fixed label "Konverter-Name" beside its name;
                // every later entry prints its own Name and Wert as a label/value pair.
                int counter = 0;
                // newLine takes aktuelleSeite by ref, so a page break inside the loop changes the
                // captured variable, and later draws in the lambda land on the new page.
                kd.Parser.ForEach(p => {
                    if (counter == 0)
                    {
                        aktuelleSeite.Canvas.DrawString("Konverter-Name", fontBasisNormal, brushBasisBlack, leftRight, topBottom, leftAlignment);
                        aktuelleSeite.Canvas.DrawString(p.Name, fontBasisNormal, brushBasisBlack, leftRight + spalte, topBottom, leftAlignment);
                    }
                    else
                    {
                        aktuelleSeite.Canvas.DrawString(p.Name, fontBasisNormal, brushBasisBlack, leftRight, topBottom, leftAlignment);
                        aktuelleSeite.Canvas.DrawString(p.Wert, fontBasisNormal, brushBasisBlack, leftRight + spalte, topBottom, leftAlignment);
                    }
                    newLine(pdf, ref aktuelleSeite);
                    counter++;
                });
                newLine(pdf, ref aktuelleSeite);
                if (kd.Felder.Count > 0)
                {
                    aktuelleSeite.Canvas.DrawString("Spalten", fontBasisUeberschrift, brushBasisBlack, leftRight, topBottom, leftAlignment);
                    newLine(pdf, ref aktuelleSeite);
                    newLine(pdf, ref aktuelleSeite);
                    // Column x positions are leftRight plus multiples of spalte/3 = 50: Typ at
                    // 360, Pflicht 460, min 510, max 560, Format 610, Null-Wert 710.
                    aktuelleSeite.Canvas.DrawString("Spalten-Name", fontBasisNormalFett, brushBasisBlack, leftRight, topBottom, leftAlignment);
                    aktuelleSeite.Canvas.DrawString("Beschreibung", fontBasisNormalFett, brushBasisBlack, leftRight + spalte, topBottom, leftAlignment);
                    aktuelleSeite.Canvas.DrawString("Typ", fontBasisNormalFett, brushBasisBlack, leftRight + (spalte / 3f) * 7, topBottom, leftAlignment);
                    aktuelleSeite.Canvas.DrawString("Pflicht", fontBasisNormalFett, brushBasisBlack, leftRight + (spalte / 3f) * 9, topBottom, leftAlignment);
                    aktuelleSeite.Canvas.DrawString("min.", fontBasisNormalFett, brushBasisBlack, leftRight + (spalte / 3f) * 10, topBottom, leftAlignment);
                    aktuelleSeite.Canvas.DrawString("max.", fontBasisNormalFett, brushBasisBlack, leftRight + (spalte / 3f) * 11, topBottom, leftAlignment);
                    aktuelleSeite.Canvas.DrawString("Format", fontBasisNormalFett, brushBasisBlack, leftRight + (spalte / 3f) * 12, topBottom, leftAlignment);
                    aktuelleSeite.Canvas.DrawString("Null-Wert", fontBasisNormalFett, brushBasisBlack, leftRight + (spalte / 3f) * 14, topBottom, leftAlignment);
                    newLine(pdf, ref aktuelleSeite);
                    // Depth 0 starts the recursion, so top-level fields are drawn without indent
                    // markers.
                    GenerateTable(kd.Felder, ref aktuelleSeite, pdf, 0);
                    newLine(pdf, ref aktuelleSeite);
                    newLine(pdf, ref aktuelleSeite);
                }
            // SingleOrDefault throws InvalidOperationException if more than one entry is named
            // "Datei-Endung"; the value is lower-cased so the switch matches case-insensitively.
            String strExtention = kd.Parser.SingleOrDefault(x => x.Name == "Datei-Endung").Wert.ToLower();
            switch(strExtention)
                {
                    // Each example section starts on a fresh page with the cursor reset to 10/20,
                    // and seitenCounter is advanced so it stays equal to the page count that
                    // newLine relies on.
                    case "csv":
                        if (kd.Beispiele.CsvHeader.Length > 0)
                        {
                            leftRight = 10;
                            topBottom = 20;

                            pdf.Pages.Add();
                            aktuelleSeite = pdf.Pages[seitenCounter];
                            seitenCounter++;
                            aktuelleSeite.Canvas.DrawString("Beispiele", fontBasisUeberschrift, brushBasisBlack, leftRight, topBottom, leftAlignment);
                            newLine(pdf, ref aktuelleSeite);
                            newLine(pdf, ref aktuelleSeite);
                            aktuelleSeite.Canvas.DrawString("Erste Zeile in der Csv-Datei (sog. Header)", fontBasisNormalFett, brushBasisBlack, leftRight, topBottom, leftAlignment);
                            newLine(pdf, ref aktuelleSeite);
                            newLine(pdf, ref aktuelleSeite);
                            // The header is drawn into a box as wide as the page client area and
                            // 80 points high, so a long header wraps instead of running off the
                            // page.
                            aktuelleSeite.Canvas.DrawString(kd.Beispiele.CsvHeader, fontBasisNormal, brushBasisBlack, new RectangleF(leftRight, topBottom, aktuelleSeite.GetClientSize().Width, 80), leftAlignment);
                            // Ten newLine calls move the cursor 100 points, clearing the 80-point
                            // header box before the next heading.
                            newLine(pdf, ref aktuelleSeite);
                            newLine(pdf, ref aktuelleSeite);
                            newLine(pdf, ref aktuelleSeite);
                            newLine(pdf, ref aktuelleSeite);
                            newLine(pdf, ref aktuelleSeite);
                            newLine(pdf, ref aktuelleSeite);
                            newLine(pdf, ref aktuelleSeite);
                            newLine(pdf, ref aktuelleSeite);
                            newLine(pdf, ref aktuelleSeite);
                            newLine(pdf, ref aktuelleSeite);
                            // When sample data exists, only a heading and a literal "..." are
                            // drawn; the content of Beispieldaten itself is not printed.
                            if (!string.IsNullOrEmpty(kd.Beispiele.Beispieldaten))
                            {
                                aktuelleSeite.Canvas.DrawString("Beispiel-Daten", fontBasisNormalFett, brushBasisBlack, leftRight, topBottom, leftAlignment);
                                newLine(pdf, ref aktuelleSeite);
                                newLine(pdf, ref aktuelleSeite);
                                aktuelleSeite.Canvas.DrawString("...", fontBasisNormal, brushBasisBlack, leftRight, topBottom, leftAlignment);
                            }
                        }
                        break;
                    // Text-file converters get no example page.
                    case "txt":
                        break;
                    case "json":
                        if (kd.Beispiele.JsonProtoTyp.Length > 0)
                        {
                            // Re-serialising through JToken gives an indented layout whatever the
                            // stored formatting was; invalid JSON makes JToken.Parse throw.
                            string strJson = JToken.Parse(kd.Beispiele.JsonProtoTyp).ToString(Formatting.Indented);
                            leftRight = 10;
                            topBottom = 20;
                            pdf.Pages.Add();
                            aktuelleSeite = pdf.Pages[seitenCounter];
                            seitenCounter++;
                            aktuelleSeite.Canvas.DrawString("Beispiele", fontBasisUeberschrift, brushBasisBlack, leftRight, topBottom, leftAlignment);
                            newLine(pdf, ref aktuelleSeite);
                            newLine(pdf, ref aktuelleSeite);
                            // Splitting on all three line-break forms yields one drawable line
                            // each, and each line goes through newLine so long examples flow onto
                            // further pages.
                            string[] zeilen = strJson.Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);
                            foreach (string zeile in zeilen)
                            {
                                aktuelleSeite.Canvas.DrawString(zeile, fontBasisNormal, brushBasisBlack, leftRight, topBottom, leftAlignment);
                                newLine(pdf, ref aktuelleSeite);
                            }
                        }
                        break;
                    default:
                        // Any extension other than csv, txt or json aborts generation after the
                        // earlier pages are already drawn, so no document is returned.
                        throw new NotImplementedException(strExtention + " noch nicht implementiert");
                }
                return pdf;
            }
            else
                throw new Exception("Die Doku zum Konverter mit der Id " + parserId +" wurde nicht gefunden.");
        }
        /// <summary>
        /// Returns true after saving to dateiName; exceptions from generation or from SaveToFile
        /// pass through to the caller.
        /// </summary>
        public static bool SetPdfToFile(LoginDaten loginDaten, long parserId, string dateiName)
        {
            PdfDocument p = GenerateParserDoku(loginDaten, parserId);
            if (p == null)
                return false;
            else
            {
                p.SaveToFile(dateiName);
                return true;
            }
        }

        /// <summary>
        /// Draws one row per field and then, before the next sibling, the field's UnterObjekt
        /// children at recursion + 1, so nested fields appear directly under their parent in
        /// depth-first order.
        /// </summary>
        public static void  GenerateTable(List<ImportFormatFelder> felder, ref PdfPageBase aktuelleSeite, PdfDocument pdf, int recursion)
        {
            if (felder.Count > 0)
            {
                foreach(ImportFormatFelder f in felder)
                {
                    String min;
                    String max;
                    // A field with both lengths 0 shows empty min and max cells rather than "0".
                    if (f.MinLaenge == 0 & f.MaxLaenge == 0)
                    {
                        min = string.Empty;
                        max = string.Empty;
                    }
                    else
                    {
                        min = f.MinLaenge.ToString();
                        max = f.MaxLaenge.ToString();
                    }
                    // Indent markers are placed 3 points apart: at depth 2, "-" goes at 10 and ">"
                    // at 13, and the name then starts at 10 + 3·3 = 19.
                    for (int i=1; i <= recursion; i++)
                    {
                        if (i == recursion)
                            aktuelleSeite.Canvas.DrawString(">", fontBasisNormal, brushBasisNavy, leftRight + (i -1) * 3, topBottom, leftAlignment);
                        else
                            aktuelleSeite.Canvas.DrawString("-", fontBasisNormal, brushBasisNavy, leftRight + (i - 1) * 3, topBottom, leftAlignment);

                    }
                    if(recursion > 0)
                        aktuelleSeite.Canvas.DrawString(f.SpaltenName, fontBasisNormal, brushBasisBlack, leftRight + (recursion + 1)* 3, topBottom, leftAlignment);
                    else
                        aktuelleSeite.Canvas.DrawString(f.SpaltenName, fontBasisNormal, brushBasisBlack, leftRight, topBottom, leftAlignment);

                    aktuelleSeite.Canvas.DrawString(f.Beschreibung, fontBasisNormal, brushBasisBlack, leftRight + spalte, topBottom, leftAlignment);
                    // Here spalte / 3 is integer division (50), which gives the same offsets as
                    // the header's 150/3f for the whole multipliers.
                    aktuelleSeite.Canvas.DrawString(f.Typ, fontBasisNormal, brushBasisBlack, leftRight + (spalte / 3) * 7, topBottom, leftAlignment);
                    if (f.Pflichtfeld)
                        aktuelleSeite.Canvas.DrawString("ja", fontBasisNormal, brushBasisBlack, leftRight + (spalte / 3) * 9, topBottom, leftAlignment);
                    else
                        aktuelleSeite.Canvas.DrawString("nein", fontBasisNormal, brushBasisBlack, leftRight + (spalte / 3) * 9, topBottom, leftAlignment);
                    aktuelleSeite.Canvas.DrawString(min, fontBasisNormal, brushBasisBlack, leftRight + (spalte / 3) * 10, topBottom, leftAlignment);
                    aktuelleSeite.Canvas.DrawString(max, fontBasisNormal, brushBasisBlack, leftRight + (spalte / 3) * 11, topBottom, leftAlignment);
                    aktuelleSeite.Canvas.DrawString(f.FormatString, fontBasisNormal, brushBasisBlack, leftRight + (spalte / 3) * 12, topBottom, leftAlignment);
                    // 50 × 14.2 puts the null value at 720, ten points right of the Null-Wert
                    // heading at 710.
                    aktuelleSeite.Canvas.DrawString(f.NullWertString, fontBasisNormal, brushBasisBlack, leftRight + (spalte / 3) * 14.2f, topBottom, leftAlignment);
                    newLine(pdf, ref aktuelleSeite);
                    // An empty UnterObjekt list makes the recursive call draw nothing, which ends
                    // the recursion for that branch.
                    GenerateTable(f.UnterObjekt, ref aktuelleSeite, pdf, recursion + 1);
                }
            }
        }

        /// <summary>
        /// The overflow check runs before the advance: at 420 the cursor moves to 430 on the same
        /// page, and the next call sees 430 &gt; 420, adds a page and ends at 50 + 10 = 60.
        /// </summary>
        public static void newLine(PdfDocument pdf, ref PdfPageBase aktuelleSeite)
        {
            if(topBottom > absatz * maxZeilenProSeite)
            {
                leftRight = 10;
                topBottom = 50;
                pdf.Pages.Add();
                // The new page is fetched by seitenCounter, so this works only while the counter
                // equals the index of the page just added.
                aktuelleSeite = pdf.Pages[seitenCounter];
                seitenCounter++;
            }
            topBottom = topBottom + absatz;
        }
        private static readonly PdfTrueTypeFont fontBasisUeberschrift = new PdfTrueTypeFont(new System.Drawing.Font("Arial", 10), true);
        private static readonly PdfTrueTypeFont fontBasisNormal = new PdfTrueTypeFont(new System.Drawing.Font("Arial", 8), true);
        private static readonly PdfTrueTypeFont fontBasisNormalFett = new PdfTrueTypeFont(new System.Drawing.Font("Arial", 8, FontStyle.Bold), true);
        private static readonly PdfSolidBrush brushBasisBlack = new PdfSolidBrush(Color.Black);
        private static readonly PdfSolidBrush brushBasisWhite = new PdfSolidBrush(Color.White);
        private static readonly PdfSolidBrush brushBasisBlue = new PdfSolidBrush(Color.Blue);
        private static readonly PdfSolidBrush brushBasisAliceBlue = new PdfSolidBrush(Color.AliceBlue);
        private static readonly PdfSolidBrush brushBasisNavy = new PdfSolidBrush(Color.Navy);
        private static readonly PdfSolidBrush brushBasisAquamarine = new PdfSolidBrush(Color.Aquamarine);
        private static readonly PdfStringFormat leftAlignment = new PdfStringFormat(PdfTextAlignment.Left, PdfVerticalAlignment.Top);
        /// <summary>
        /// Width in points of the first table column; the later columns are placed at thirds of it.
        /// </summary>
        private static readonly int spalte = 150;
        /// <summary>
        /// Line height in points, added to topBottom by each newLine.
        /// </summary>
        private static readonly int absatz = 10;
        /// <summary>
        /// Together with absatz this sets the page-break threshold at topBottom 420.
        /// </summary>
        private static readonly int maxZeilenProSeite = 42;
        /// <summary>
        /// Shared drawing cursor used by all methods; it is static, so GenerateParserDoku resets it
        /// at the start of each run.
        /// </summary>
        private static int leftRight = 10;
        private static int topBottom = 20;
    }
}
