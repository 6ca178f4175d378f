// Stand-in for Spire.PDF, not the real library: reads and writes the catalog's /Names /EmbeddedFiles tree with PDFsharp.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using Spire.Pdf.Attachments;

namespace Spire.Pdf.Internal
{
    internal static class EmbeddedFiles
    {
        /// <summary>Reads every embedded file of the name tree (with /Kids), in tree order.</summary>
        internal static List<PdfAttachment> Lesen(PdfSharp.Pdf.PdfDocument doc)
        {
            var ergebnis = new List<PdfAttachment>();
            PdfDictionary names = AlsDictionary(doc.Internals.Catalog.Elements["/Names"]);
            PdfDictionary baum = names == null ? null : AlsDictionary(names.Elements["/EmbeddedFiles"]);
            if (baum != null) Knoten(baum, ergebnis, new HashSet<PdfDictionary>(), 0);
            return ergebnis;
        }

        private static void Knoten(PdfDictionary knoten, List<PdfAttachment> ergebnis, HashSet<PdfDictionary> besucht, int tiefe)
        {
            if (tiefe > 64 || !besucht.Add(knoten)) return;

            if (AlsArray(knoten.Elements["/Names"]) is PdfArray paare)
            {
                for (int i = 0; i + 1 < paare.Elements.Count; i += 2)
                {
                    string schluessel = AlsText(Aufloesen(paare.Elements[i]));
                    PdfDictionary spec = AlsDictionary(paare.Elements[i + 1]);
                    if (spec == null) continue;
                    PdfAttachment a = AusSpec(spec, schluessel);
                    if (a != null) ergebnis.Add(a);
                }
            }

            if (AlsArray(knoten.Elements["/Kids"]) is PdfArray kinder)
            {
                foreach (PdfItem kind in kinder.Elements)
                {
                    PdfDictionary k = AlsDictionary(kind);
                    if (k != null) Knoten(k, ergebnis, besucht, tiefe + 1);
                }
            }
        }

        private static PdfAttachment AusSpec(PdfDictionary spec, string schluessel)
        {
            PdfDictionary ef = AlsDictionary(spec.Elements["/EF"]);
            if (ef == null) return null;
            PdfDictionary strom = AlsDictionary(ef.Elements["/UF"]) ?? AlsDictionary(ef.Elements["/F"])
                ?? ef.Elements.Values.Select(AlsDictionary).FirstOrDefault(d => d?.Stream != null);
            if (strom?.Stream == null) return null;

            byte[] daten = strom.Stream.UnfilteredValue ?? Array.Empty<byte>();
            string name = AlsText(Aufloesen(spec.Elements["/UF"]));
            if (string.IsNullOrEmpty(name)) name = AlsText(Aufloesen(spec.Elements["/F"]));
            if (string.IsNullOrEmpty(name)) name = schluessel ?? string.Empty;
            string beschreibung = AlsText(Aufloesen(spec.Elements["/Desc"]));
            string mime = null;
            if (Aufloesen(strom.Elements["/Subtype"]) is PdfName sub)
                mime = NameDekodieren(sub.Value);

            return new PdfAttachment(name, daten, beschreibung, mime, spec, schluessel);
        }

        /// <summary>
        /// Writes the attachments as a flat /EmbeddedFiles name tree (keys sorted), replacing the old tree.
        /// Unchanged attachments read from the file keep their file specification object (and so any /AF link to it).
        /// </summary>
        internal static void Schreiben(PdfSharp.Pdf.PdfDocument doc, IList<PdfAttachment> anhaenge)
        {
            PdfCatalog katalog = doc.Internals.Catalog;
            PdfDictionary names = AlsDictionary(katalog.Elements["/Names"]);

            if (anhaenge.Count == 0)
            {
                if (names != null) names.Elements.Remove("/EmbeddedFiles");
                return;
            }

            if (names == null)
            {
                names = new PdfDictionary(doc);
                katalog.Elements["/Names"] = names;
            }

            var eintraege = new List<KeyValuePair<string, PdfDictionary>>();
            var vergeben = new HashSet<string>(StringComparer.Ordinal);
            foreach (PdfAttachment a in anhaenge)
            {
                PdfDictionary spec = (!a.Geaendert && a.Quelle != null) ? a.Quelle : NeueSpec(doc, a);
                a.Quelle = spec;
                a.Geaendert = false;

                // name-tree keys must be unique; the file name itself stays in /F and /UF
                string schluessel = a.FileName;
                for (int n = 2; !vergeben.Add(schluessel); n++) schluessel = a.FileName + " (" + n + ")";
                a.Schluessel = schluessel;
                eintraege.Add(new KeyValuePair<string, PdfDictionary>(schluessel, spec));
            }

            // keys are sorted by their bytes (UTF-16BE for non-ASCII keys, as they are written)
            eintraege.Sort((x, y) => VergleicheBytes(SchluesselBytes(x.Key), SchluesselBytes(y.Key)));

            var paare = new PdfArray(doc);
            foreach (var e in eintraege)
            {
                paare.Elements.Add(Text(e.Key));
                paare.Elements.Add(e.Value.Reference);
            }
            var baum = new PdfDictionary(doc);
            baum.Elements["/Names"] = paare;
            names.Elements["/EmbeddedFiles"] = baum;
        }

        private static PdfDictionary NeueSpec(PdfSharp.Pdf.PdfDocument doc, PdfAttachment a)
        {
            var strom = new PdfDictionary(doc);
            strom.Elements["/Type"] = new PdfName("/EmbeddedFile");
            if (!string.IsNullOrEmpty(a.MimeType))
                strom.Elements["/Subtype"] = new PdfName("/" + a.MimeType); // PDFsharp writes delimiters as #xx itself
            var parameter = new PdfDictionary(doc);
            parameter.Elements["/Size"] = new PdfInteger(a.Data.Length);
            parameter.Elements["/ModDate"] = new PdfDate(DateTime.Now);
            strom.Elements["/Params"] = parameter;
            strom.CreateStream(a.Data);
            strom.Stream.Zip();
            doc.Internals.AddObject(strom);

            var spec = new PdfDictionary(doc);
            spec.Elements["/Type"] = new PdfName("/Filespec");
            spec.Elements["/F"] = Text(a.FileName);
            spec.Elements["/UF"] = new PdfString(a.FileName, PdfStringEncoding.Unicode);
            if (!string.IsNullOrEmpty(a.Description))
                spec.Elements["/Desc"] = new PdfString(a.Description, PdfStringEncoding.Unicode);
            var ef = new PdfDictionary(doc);
            ef.Elements["/F"] = strom.Reference;
            ef.Elements["/UF"] = strom.Reference;
            spec.Elements["/EF"] = ef;
            doc.Internals.AddObject(spec);
            return spec;
        }

        // ---- helpers ----

        private static bool IstAscii(string s) => s.All(c => c >= 0x20 && c < 0x7F);

        private static PdfString Text(string s) =>
            IstAscii(s) ? new PdfString(s, PdfStringEncoding.PDFDocEncoding) : new PdfString(s, PdfStringEncoding.Unicode);

        private static byte[] SchluesselBytes(string s) =>
            IstAscii(s) ? Encoding.ASCII.GetBytes(s) : new byte[] { 0xFE, 0xFF }.Concat(Encoding.BigEndianUnicode.GetBytes(s)).ToArray();

        private static int VergleicheBytes(byte[] a, byte[] b)
        {
            int n = Math.Min(a.Length, b.Length);
            for (int i = 0; i < n; i++)
                if (a[i] != b[i]) return a[i].CompareTo(b[i]);
            return a.Length.CompareTo(b.Length);
        }

        /// <summary>PDFsharp has already turned #xx escapes back into characters; only the leading '/' goes.</summary>
        private static string NameDekodieren(string wert) =>
            string.IsNullOrEmpty(wert) ? wert : wert.StartsWith("/") ? wert.Substring(1) : wert;

        private static PdfItem Aufloesen(PdfItem item) => item is PdfReference r ? r.Value : item;

        private static PdfDictionary AlsDictionary(PdfItem item) => Aufloesen(item) as PdfDictionary;

        private static PdfArray AlsArray(PdfItem item) => Aufloesen(item) as PdfArray;

        private static string AlsText(PdfItem item) => item switch
        {
            PdfString s => s.Value,
            PdfName n => NameDekodieren(n.Value),
            _ => null,
        };
    }
}
