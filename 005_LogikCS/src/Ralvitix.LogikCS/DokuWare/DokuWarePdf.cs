/*
 * Embeds DocuWare index values into a PDF as a JSON file attachment and reads them back.
 * BuildIndexJson gathers field values from a dictionary or a DocuWare Document into a
 * DocuWareIndexJson. ReichereDownloadAn turns that object into bytes with ToJsonBytes and passes
 * them to EmbedJsonInPdf, which loads the PDF with Spire.Pdf, adds the attachment and saves into a
 * new MemoryStream that replaces the download's stream. The reading methods copy the PDF into
 * memory and find the attachment by name, ignoring case. They strip a UTF-8 BOM, deserialize with
 * Newtonsoft.Json, and return null or false instead of throwing when loading or parsing fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ralvitix.ModelsCS.Docuware;
using Newtonsoft.Json;
using Spire.Pdf;
using Spire.Pdf.Attachments;
using Document = DocuWare.Platform.ServerClient.Document;
using DocumentIndexField = DocuWare.Platform.ServerClient.DocumentIndexField;

namespace Ralvitix.LogikCS.DokuWare
{
    /// <summary>
    /// Has only an empty constructor and holds no state.
    /// </summary>
    internal class DokuWarePdf
    {
        public DokuWarePdf()
        {
        }
    }

    /// <summary>
    /// Anreicherung von PDF-Dokumenten mit den DocuWare-Indexwerten.
    /// Diese werden als zusaetzliche JSON-Datei in das PDF eingebettet
    /// und koennen spaeter wieder aus der Datei gelesen werden.
    /// </summary>
    public static class PdfJsonAnreicherung
    {
        /// <summary>Standard-Dateiname der eingebetteten JSON-Datei.</summary>
        public const string StandardAnhangName = "docuware-indexwerte.json";

        /// <summary>Baut eine DocuWareIndexJson aus IDictionary + Optionen.</summary>
        public static DocuWareIndexJson BuildIndexJson(long dwDocId, IDictionary<string, string> indexwerte, string quelle = null, IEnumerable<string> alleFeldnamen = null)
        {
            // The loops below write into result.Indexwerte without creating it, so they rely on
            // the new instance already providing that dictionary.
            var result = new DocuWareIndexJson
            {
                DWDOCID = dwDocId,
                Quelle = quelle
            };

            // alle uebergebenen Feldnamen mit leerem Wert vorbelegen
            if (alleFeldnamen != null)
            {
                // Pre-filling with empty strings makes fields that are missing from indexwerte
                // still appear in the JSON. Empty names are skipped, and a repeated name keeps a
                // single entry.
                foreach (var key in alleFeldnamen)
                {
                    if (string.IsNullOrEmpty(key)) continue;
                    if (!result.Indexwerte.ContainsKey(key)) result.Indexwerte[key] = string.Empty;
                }
            }

            // Indexwerte aus dem uebergebenen Dictionary uebernehmen
            if (indexwerte != null)
            {
                // Supplied values overwrite the pre-filled blanks, and null values become empty
                // strings. Example: alleFeldnamen {A, B} and indexwerte {B:"x", C:null} give
                // {A:"", B:"x", C:""}, and SchemaFeldanzahl becomes 3.
                foreach (var kv in indexwerte)
                {
                    if (string.IsNullOrEmpty(kv.Key)) continue;
                    result.Indexwerte[kv.Key] = kv.Value ?? string.Empty;
                }
            }

            // Wenn gar keine Feldnamen vorgegeben wurden: SchemaFeldanzahl auf 0 setzen
            result.SchemaFeldanzahl = (alleFeldnamen == null) ? 0 : result.Indexwerte.Count;
            // SchemaFeldanzahl also counts keys that came only from indexwerte, so it can exceed
            // the number of names in alleFeldnamen.
            return result;
        }

        /// <summary>Baut eine DocuWareIndexJson direkt aus einem DocuWare-Document.</summary>
        public static DocuWareIndexJson BuildIndexJson(Document dokument, string quelle = null, IEnumerable<string> alleFeldnamen = null)
        {
            if (dokument == null) throw new ArgumentNullException(nameof(dokument));

            // The map ignores case, so field names that differ only in case collapse into one
            // entry, and the last field read wins.
            Dictionary<string, string> map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (dokument.Fields != null)
            {
                foreach (DocumentIndexField field in dokument.Fields)
                {
                    if (field == null || string.IsNullOrEmpty(field.FieldName)) continue;
                    string val = string.Empty;
                    // A null Item still yields an entry with an empty value, so the field is kept
                    // rather than dropped. Other items are stored as their ToString text.
                    if (field.Item != null) val = field.Item.ToString();
                    map[field.FieldName] = val;
                }
            }

            return BuildIndexJson((long)dokument.Id, map, quelle, alleFeldnamen);
        }

        /// <summary>Bettet ein JSON-Byte-Array als Embedded-File in ein PDF-Stream ein. Liefert einen neuen MemoryStream (PDF + Anhang).</summary>
        public static MemoryStream EmbedJsonInPdf(Stream pdfStream, byte[] jsonBytes, string anhangName = StandardAnhangName, string beschreibung = "DocuWare Indexwerte (JSON)")
        {
            if (pdfStream == null) throw new ArgumentNullException(nameof(pdfStream));
            if (jsonBytes == null) throw new ArgumentNullException(nameof(jsonBytes));

            // Working on an in-memory copy leaves the caller's stream open and owned by the
            // caller. A non-seekable stream is copied from its current position, not from the
            // start.
            MemoryStream opened = new MemoryStream();
            // Stream in MemoryStream kopieren
            if (pdfStream.CanSeek) pdfStream.Position = 0;
            pdfStream.CopyTo(opened);
            opened.Position = 0;

            // The output stream is not disposed here. The caller owns it, and it is rewound before
            // return so it can be read from the start.
            MemoryStream output = new MemoryStream();
            using (PdfDocument doc = new PdfDocument())
            {
                doc.LoadFromStream(opened);

                // The attachment name is the key that InnerLeseAnhangBytes later matches, so
                // reading must use the same anhangName.
                PdfAttachment attachment = new PdfAttachment(anhangName, jsonBytes);
                attachment.Description = beschreibung;
                attachment.MimeType = "application/json";
                doc.Attachments.Add(attachment);

                doc.SaveToStream(output);
                doc.Close();
            }

            output.Position = 0;
            return output;
        }

        /// <summary>
        /// Reichert ein FileDownloadResult von DocuWare um die Indexwerte als eingebettete JSON-Datei an.
        /// Voraussetzungen:
        ///   - der Inhalt ist ein PDF (ContentType / FileName)
        ///   - die Indexwerte sind im DocuWare-Document verfuegbar
        /// </summary>
        public static FileDownloadResult ReichereDownloadAn(FileDownloadResult downloadResult, Document dokument, string quelle = null, IEnumerable<string> alleFeldnamen = null, string anhangName = StandardAnhangName)
        {
            // A null result yields null. A result with no stream, or one that is not a PDF, is
            // returned unchanged and unenriched.
            if (downloadResult == null) return null;
            if (downloadResult.Stream == null) return downloadResult;
            if (!IstPdf(downloadResult)) return downloadResult; // nur PDF anreichern

            // A null dokument throws here, but only after the download has passed the PDF check.
            DocuWareIndexJson index = BuildIndexJson(dokument, quelle, alleFeldnamen);
            MemoryStream anreichert = EmbedJsonInPdf(downloadResult.Stream, index.ToJsonBytes(), anhangName, "DocuWare Indexwerte (JSON)");

            // Stream ersetzen
            try { downloadResult.Stream.Close(); } catch { /* ignorieren */ }
            // The old stream is closed first, with errors ignored. ContentLength is set to the new
            // size. ContentType is set to PDF because detection may have relied on the file name
            // alone.
            downloadResult.Stream = anreichert;
            downloadResult.ContentLength = anreichert.Length;
            downloadResult.ContentType = "application/pdf";
            return downloadResult;
        }

        /// <summary>Erkennt, ob das FileDownloadResult ein PDF enthaelt.</summary>
        public static bool IstPdf(FileDownloadResult downloadResult)
        {
            if (downloadResult == null) return false;
            // Any content type that contains "pdf", ignoring case, counts as a PDF. The file name
            // ending is checked only as a fallback, and the bytes are never inspected.
            if (!string.IsNullOrEmpty(downloadResult.ContentType) && downloadResult.ContentType.IndexOf("pdf", StringComparison.OrdinalIgnoreCase) >= 0) return true;
            if (!string.IsNullOrEmpty(downloadResult.FileName) && downloadResult.FileName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }

        /// <summary>Liest den Anhang aus einem PDF-Stream (nur Anhang-Bereich).</summary>
        private static byte[] InnerLeseAnhangBytes(Stream pdfStream, string anhangName)
        {
            if (pdfStream == null) return null;
            // Copying to memory gives Spire a seekable stream that starts at position 0, whatever
            // kind of stream the caller passed.
            MemoryStream tmp = new MemoryStream();
            if (pdfStream.CanSeek) pdfStream.Position = 0;
            pdfStream.CopyTo(tmp);
            tmp.Position = 0;

            using (PdfDocument doc = new PdfDocument())
            {
                doc.LoadFromStream(tmp);
                if (doc.Attachments == null) return null;
                // The first attachment whose FileName matches, ignoring case, wins. Null is
                // returned when there is no match.
                for (int i = 0; i < doc.Attachments.Count; i++)
                {
                    PdfAttachment a = doc.Attachments[i];
                    if (a == null) continue;
                    if (string.Equals(a.FileName, anhangName, StringComparison.OrdinalIgnoreCase))
                        return a.Data;
                }
                return null;
            }
        }

        /// <summary>Prueft, ob das PDF den Standard-Anhang enthaelt.</summary>
        public static bool EnthaeltIndexJson(Stream pdfStream, string anhangName = StandardAnhangName)
        {
            if (pdfStream == null) return false;
            try
            {
                // Load failures such as a damaged PDF are reported as false, not thrown.
                return InnerLeseAnhangBytes(pdfStream, anhangName) != null;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>Prueft, ob das PDF den Standard-Anhang enthaelt (Pfad).</summary>
        public static bool EnthaeltIndexJson(string pdfPfad, string anhangName = StandardAnhangName)
        {
            // A missing file gives false. An exception from File.OpenRead, such as missing access
            // rights, is not caught and reaches the caller.
            if (string.IsNullOrEmpty(pdfPfad) || !File.Exists(pdfPfad)) return false;
            using (FileStream fs = File.OpenRead(pdfPfad))
                return EnthaeltIndexJson(fs, anhangName);
        }

        /// <summary>Liest die eingebetteten Indexwerte als DocuWareIndexJson, oder null.</summary>
        public static DocuWareIndexJson LeseIndexJsonAusPdf(Stream pdfStream, string anhangName = StandardAnhangName)
        {
            if (pdfStream == null) return null;
            byte[] daten = null;
            // Read errors map to null, the same result as a missing attachment.
            try { daten = InnerLeseAnhangBytes(pdfStream, anhangName); }
            catch { return null; }
            if (daten == null || daten.Length == 0) return null;

            int offset = 0;
            // UTF-8 BOM ueberspringen
            if (daten.Length >= 3 && daten[0] == 0xEF && daten[1] == 0xBB && daten[2] == 0xBF) offset = 3;

            string json = System.Text.Encoding.UTF8.GetString(daten, offset, daten.Length - offset);
            try
            {
                // Malformed JSON yields null rather than an exception.
                return JsonConvert.DeserializeObject<DocuWareIndexJson>(json);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>Liest die eingebetteten Indexwerte als DocuWareIndexJson, oder null (Pfad).</summary>
        public static DocuWareIndexJson LeseIndexJsonAusPdf(string pdfPfad, string anhangName = StandardAnhangName)
        {
            // Mirrors the path overload of EnthaeltIndexJson: a missing file gives null, but
            // failures while opening the file still propagate.
            if (string.IsNullOrEmpty(pdfPfad) || !File.Exists(pdfPfad)) return null;
            using (FileStream fs = File.OpenRead(pdfPfad))
                return LeseIndexJsonAusPdf(fs, anhangName);
        }
    }
}
