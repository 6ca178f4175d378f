/*
 * Files contract PDFs in a DocuWare cabinet, searches them, downloads them and deletes them, all
 * under one client number and the fixed KANZLEI area. Filing goes through BuildIndexFelder, which
 * checks the request and builds the index values, then looks up the DOKUMENTID so the same
 * document is not filed twice, then uploads. Search pages through a dialog query, maps each hit
 * with Map, then filters, sorts and caps the list in memory. The subject line joins segments with
 * dash or pipe separators. The office name has to appear there as a whole segment, because the
 * search filter, GehoertZuKanzlei and the subject rebuilding all use IstKanzleiImBetreff. Delete
 * checks ownership and the expected subject before it removes anything.
 */
using DocuWare.Platform.ServerClient;
using DocuWare.Platform.ServerClient.Extensions;
using Ralvitix.ModelsCS.Docuware;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Ralvitix.LogikCS.DokuWare
{
    public class VertraegeDocuWareService
    {
        public const string CabinetName = "ADDISON";

        public const string DefaultMandantNr = "10008";

        public const string BereichKanzlei = "KANZLEI";

        public const string ConfigKeyMandantNr = "DocuWare_TaxpilotMandantNr";
        public const string ConfigKeyMandantName = "DocuWare_TaxpilotMandantName";
        public const string ConfigKeySearchDialog = "Vertraege_SearchDialog";

        public const int DefaultMaxResults = 500;

        public const string DokumentIdPraefix = "crm-taxpilot:";

        private const int SeitenGroesse = 200;

        /// <summary>
        /// Hard cap on documents read from the server per search, before any in-memory filtering;
        /// at 200 per page this is reached after 25 full pages.
        /// </summary>
        public const int AbsolutesHoechstLimit = 5000;

        /// <summary>
        /// Stops paging after this many follow-up pages even when the item cap is not reached, for
        /// example when pages come back short.
        /// </summary>
        private const int MaxSeiten = 100;

        /// <summary>
        /// Set once by the constructor and never empty: a blank argument falls back to
        /// DefaultMandantNr, and other values are trimmed. Every index write, search condition and
        /// ownership check compares against this value.
        /// </summary>
        private readonly string _mandantNr;
        private readonly string _mandantName;
        private readonly string _cabinet;

        /// <summary>
        /// Characters that are refused in kanzleiName and dokumentId, since those values are later
        /// used as search condition values.
        /// </summary>
        private static readonly char[] WildcardZeichen = { '*', '?', '%' };

        /// <summary>
        /// En dash, em dash and pipe separate the segments of a subject line; splitting on them is
        /// how IstKanzleiImBetreff finds the office name.
        /// </summary>
        private static readonly char[] BetreffTrenner = { '–', '—', '|' };

        public string MandantNr => _mandantNr;

        public string Cabinet => _cabinet;
        /// <summary>
        /// Each argument is trimmed, and a blank cabinet falls back to CabinetName, so later code
        /// never has to check these fields for null.
        /// </summary>
        public VertraegeDocuWareService(string mandantNr, string mandantName, string cabinet = null)
        {
            _mandantNr = string.IsNullOrWhiteSpace(mandantNr) ? DefaultMandantNr : mandantNr.Trim();
            _mandantName = string.IsNullOrWhiteSpace(mandantName) ? string.Empty : mandantName.Trim();
            _cabinet = string.IsNullOrWhiteSpace(cabinet) ? CabinetName : cabinet.Trim();
        }

        /// <summary>
        /// BuildIndexFelder runs first, so a bad request throws before any server call is made.
        /// Only when searchDialog is given does the method look for an existing document with the
        /// same DOKUMENTID; on a hit it returns that id with AlreadyExisted set and uploads
        /// nothing. It returns null when the upload call returns null.
        /// </summary>
        public VertragAblegenResult Ablegen(DocuWareAPI api, VertragAblegenRequest req, string tempPdfPath, string searchDialog)
        {
            if (api == null) throw new ArgumentNullException(nameof(api));

            List<DocuWareIndexFeld> felder = BuildIndexFelder(req);
            string dokumentId = req.DokumentId.Trim();
            // First() cannot fail here, because BuildIndexFelder always adds a BEZEICHNUNG_BETREFF
            // entry.
            string bezeichnung = felder.First(f => f.Name == "BEZEICHNUNG_BETREFF").Wert;
            if (!string.IsNullOrWhiteSpace(searchDialog))
            {
                // Any exception from the duplicate lookup is swallowed, and the method goes on to
                // upload as if no copy existed.
                try
                {
                    int? vorhandenId = FindByDokumentId(api, searchDialog, dokumentId);
                    if (vorhandenId.HasValue)
                    {
                        return new VertragAblegenResult
                        {
                            DocumentId = vorhandenId.Value.ToString(CultureInfo.InvariantCulture),
                            AlreadyExisted = true
                        };
                    }
                }
                catch
                {
                }
            }
            var doc = api.SendeDatei(bezeichnung, felder, tempPdfPath);
            return doc == null
                ? null
                : new VertragAblegenResult
                {
                    DocumentId = doc.Id.ToString(CultureInfo.InvariantCulture),
                    AlreadyExisted = false
                };
        }
        /// <summary>
        /// A null request, or a blank kanzleiName, dokumentId or dateiname, throws
        /// ArgumentException. So does a wildcard in the office name or id, or a separator in the
        /// office name. The other fields get defaults: the subject, the date (now), the year (taken
        /// from the date), the client name (from the constructor) and the status "erledigt".
        /// </summary>
        public List<DocuWareIndexFeld> BuildIndexFelder(VertragAblegenRequest req)
        {
            if (req == null) throw new ArgumentException("metadata fehlt");
            if (string.IsNullOrWhiteSpace(req.KanzleiName)) throw new ArgumentException("kanzleiName fehlt");
            if (string.IsNullOrWhiteSpace(req.DokumentId)) throw new ArgumentException("dokumentId fehlt");
            if (string.IsNullOrWhiteSpace(req.Dateiname)) throw new ArgumentException("dateiname fehlt");

            string kanzlei = req.KanzleiName.Trim();
            ValidateKeineWildcards(kanzlei, "kanzleiName");
            ValidateKeineWildcards(req.DokumentId.Trim(), "dokumentId");
            // A separator inside the office name would split it across segments, so
            // IstKanzleiImBetreff could never match the stored subject again.
            if (kanzlei.IndexOfAny(BetreffTrenner) >= 0)
                throw new ArgumentException("kanzleiName darf keine Segment-Trennzeichen (–, —, |) enthalten.");

            string betreffRaw = string.IsNullOrWhiteSpace(req.Betreff)
                ? BaueBetreff(kanzlei, req.DocType)
                : req.Betreff.Trim();
            string betreff;
            string sep = " – " + kanzlei;
            // A given subject is kept only if it is at most 250 characters and already holds the
            // office name as its own segment. In every other case it is cut and " – " plus the
            // office name is appended. Example: for office "Muster" the suffix is 9 characters
            // long, so a 300-character subject is cut to 241 characters and ends at exactly 250.
            if (betreffRaw.Length <= 250
                && IstKanzleiImBetreff(betreffRaw, kanzlei))
            {
                betreff = betreffRaw;
            }
            else
            {
                // Max keeps the cut length at zero or more when a very long office name makes the
                // suffix longer than 250 characters; the result can then be longer than 250.
                int maxBetreff = System.Math.Max(0, 250 - sep.Length);
                betreff = Truncate(betreffRaw, maxBetreff) + sep;
            }

            DateTimeOffset datum = req.Dokumentdatum ?? DateTimeOffset.Now;
            string datumIso = datum.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            // The year falls back to the first four characters of the yyyy-MM-dd date, so it
            // always agrees with DOKUMENTDATUM unless the caller sets Jahr.
            string jahr = string.IsNullOrWhiteSpace(req.Jahr) ? datumIso.Substring(0, 4) : req.Jahr.Trim();
            string mandantName = string.IsNullOrWhiteSpace(req.MandantName) ? _mandantName : req.MandantName.Trim();
            string bearbeitungsstatus = string.IsNullOrWhiteSpace(req.Bearbeitungsstatus) ? "erledigt" : req.Bearbeitungsstatus.Trim();
            return new List<DocuWareIndexFeld>
            {
                new DocuWareIndexFeld { Name = "MANDANTENNUMMER", Wert = _mandantNr },
                new DocuWareIndexFeld { Name = "MANDANTENNAME", Wert = mandantName },
                new DocuWareIndexFeld { Name = "BEZEICHNUNG_BETREFF", Wert = betreff },
                new DocuWareIndexFeld { Name = "BEREICH", Wert = BereichKanzlei },
                new DocuWareIndexFeld { Name = "DOKUMENTID", Wert = req.DokumentId.Trim() },
                new DocuWareIndexFeld { Name = "DATEINAME", Wert = req.Dateiname.Trim() },
                new DocuWareIndexFeld { Name = "DOKUMENTDATUM", Wert = datumIso },
                new DocuWareIndexFeld { Name = "JAHR", Wert = jahr },
                new DocuWareIndexFeld { Name = "BEARBEITUNGSSTATUS", Wert = bearbeitungsstatus }
            };
        }

        /// <summary>
        /// The office name is placed between dash separators, so a subject built here always passes
        /// IstKanzleiImBetreff. Example: office "Muster" with docType "NDA" gives "Vertrag – Muster
        /// – NDA".
        /// </summary>
        private static string BaueBetreff(string kanzlei, string docType)
        {
            return string.IsNullOrWhiteSpace(docType)
                ? "Vertrag – " + kanzlei
                : "Vertrag – " + kanzlei + " – " + docType.Trim();
        }
        /// <summary>
        /// Searches the cabinet with a single DOKUMENTID condition and returns the Id of the first
        /// hit. Null or an empty result gives null; if there are several hits, the others are
        /// ignored.
        /// </summary>
        public int? FindByDokumentId(DocuWareAPI api, string searchDialog, string dokumentId)
        {
            var docs = api.GetDokumente(_cabinet, searchDialog, new List<DocuWareIndexFeld>
            {
                new DocuWareIndexFeld { Name = "DOKUMENTID", Wert = dokumentId }
            });
            if (docs == null || docs.Count == 0) return null;
            return docs[0].Id;
        }
        /// <summary>
        /// Reads at most AbsolutesHoechstLimit documents for this client number and area, then
        /// filters them in memory. The office filter needs a whole subject segment. The q filter
        /// does a case-insensitive substring match on subject or file name. Results are sorted
        /// newest first, and documents without a date come last through MinValue. A maxResults of
        /// zero or less means 500. truncated is set when the server read was cut short or when more
        /// than limit matches remain. Matches beyond the server cap are never seen, which is why
        /// that case also sets the flag.
        /// </summary>
        public List<VertragDto> Suche(DocuWareAPI api, string searchDialog, string kanzlei, string q, int maxResults, out bool truncated)
        {
            if (api == null) throw new ArgumentNullException(nameof(api));
            truncated = false;
            int limit = maxResults <= 0 ? DefaultMaxResults : maxResults;

            List<DocuWareIndexFeld> basisFelder = new List<DocuWareIndexFeld>
            {
                new DocuWareIndexFeld { Name = "MANDANTENNUMMER", Wert = _mandantNr },
                new DocuWareIndexFeld { Name = "BEREICH", Wert = BereichKanzlei }
            };
            bool parseTruncated;
            var alle = HoleSeitenweise(api, searchDialog, basisFelder, AbsolutesHoechstLimit, out parseTruncated);
            if (parseTruncated) truncated = true;
            var result = alle.Select(Map).ToList();
            if (!string.IsNullOrWhiteSpace(kanzlei))
            {
                string kan = kanzlei.Trim();
                result = result.Where(d => IstKanzleiImBetreff(d.Betreff, kan)).ToList();
            }
            if (!string.IsNullOrWhiteSpace(q))
            {
                string qq = q.Trim();
                result = result.Where(d =>
                    ContainsCI(d.Betreff, qq) || ContainsCI(d.Dateiname, qq)).ToList();
            }
            result = result.OrderByDescending(d => d.DatumSort ?? DateTimeOffset.MinValue).ToList();
            if (result.Count > limit)
            {
                truncated = true;
                result = result.Take(limit).ToList();
            }
            return result;
        }

        /// <summary>
        /// Finds the search dialog by exact, case-sensitive display name and ANDs all conditions
        /// into one query of 200 items per page. A missing archive list, dialog or dialog object
        /// gives an empty list instead of an error. abgeschnitten reports whether more documents
        /// existed than were returned.
        /// </summary>
        private List<Document> HoleSeitenweise(DocuWareAPI api, string searchDialog,
            List<DocuWareIndexFeld> bedingungen, int hoechstZahl, out bool abgeschnitten)
        {
            abgeschnitten = false;
            List<Document> gesammelt = new List<Document>();
            List<DialogInfo> dialogs = api.GetArchive(_cabinet);
            if (dialogs == null) return gesammelt;
            DialogInfo recherche = dialogs.FirstOrDefault(x => x != null && string.Equals(x.DisplayName, searchDialog, StringComparison.Ordinal));
            if (recherche == null) return gesammelt;
            Dialog dialog = recherche.GetDialogFromSelfRelation();
            if (dialog == null) return gesammelt;
            var conditions = new List<DialogExpressionCondition>();
            bedingungen.ForEach(x => conditions.Add(DialogExpressionCondition.Create(x.Name, x.Wert)));
            var dialogExpression = new DialogExpression
            {
                Operation = DialogExpressionOperation.And,
                Condition = conditions,
                Count = SeitenGroesse,
                Start = 0
            };

            DocumentsQueryResult page = dialog.GetDocumentsResult(dialogExpression);
            int seiten = 0;
            while (page != null)
            {
                var items = page.Items;
                if (items != null && items.Count > 0)
                    gesammelt.AddRange(items);

                bool hatNaechsteSeite = page.NextRelationLink != null;
                // Once the cap is reached, the flag is set only if another page exists or this
                // page went past the cap. Example: with a cap of 5000, page 25 brings the count to
                // exactly 5000; with no next link the flag stays false, so a complete result is
                // not reported as cut.
                if (gesammelt.Count >= hoechstZahl)
                {
                    abgeschnitten = hatNaechsteSeite || gesammelt.Count > hoechstZahl;
                    if (gesammelt.Count > hoechstZahl)
                        gesammelt = gesammelt.Take(hoechstZahl).ToList();
                    break;
                }

                if (!hatNaechsteSeite)
                    break;

                // seiten counts follow-up pages only, so at most 100 pages are read in total,
                // counting the first.
                if (++seiten >= MaxSeiten)
                {
                    abgeschnitten = true;
                    break;
                }

                page = page.GetDocumentsQueryResultFromNextRelation();
            }

            return gesammelt;
        }

        /// <summary>
        /// Turns a hit into the list row. Field names match without regard to case, and a field
        /// whose value is null counts as missing. The file name falls back to the document title,
        /// then to "vertrag-&lt;id&gt;.pdf". The date is taken from DOKUMENTDATUM, then BELEGDATUM,
        /// then DWSTOREDATETIME, then CreatedAt. DatumSort keeps the full value for sorting, and
        /// Datum shows only yyyy-MM-dd.
        /// </summary>
        public VertragDto Map(Document doc)
        {
            var dto = new VertragDto
            {
                DocId = doc.Id.ToString(CultureInfo.InvariantCulture),
                Betreff = GetFeld(doc, "BEZEICHNUNG_BETREFF"),
                Dateiname = GetFeld(doc, "DATEINAME"),
                MandantName = GetFeld(doc, "MANDANTENNAME"),
                DokumentId = GetFeld(doc, "DOKUMENTID")
            };
            if (string.IsNullOrWhiteSpace(dto.Dateiname))
                dto.Dateiname = string.IsNullOrWhiteSpace(doc.Title) ? "vertrag-" + dto.DocId + ".pdf" : doc.Title;
            object datumRaw = GetFeldRaw(doc, "DOKUMENTDATUM")
                              ?? GetFeldRaw(doc, "BELEGDATUM")
                              ?? GetFeldRaw(doc, "DWSTOREDATETIME");
            DateTimeOffset? datum = ToDate(datumRaw);
            if (datum == null && doc.CreatedAt != default(DateTime))
                datum = new DateTimeOffset(doc.CreatedAt);
            dto.DatumSort = datum;
            dto.Datum = datum.HasValue ? datum.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : null;
            return dto;
        }
        /// <summary>
        /// Resolves the configured cabinet name to its id and throws InvalidOperationException when
        /// that id comes back blank. Everything else is left to DownloadByCabinetIdAsync.
        /// </summary>
        public async Task<(FileDownloadResult File, DocuWareAPI Api)> DownloadAsync(DocuWareAPI api, int docId,
            Func<Document, bool> authorize = null)
        {
            if (api == null) throw new ArgumentNullException(nameof(api));
            string cabinetId = api.GetFileCabinetId(_cabinet);
            if (string.IsNullOrWhiteSpace(cabinetId))
                throw new InvalidOperationException("Cabinet " + _cabinet + " nicht gefunden.");
            return await DownloadByCabinetIdAsync(api, cabinetId, docId, authorize).ConfigureAwait(false);
        }
        /// <summary>
        /// A lookup exception that LooksLikeNotFound accepts gives the same (null, api) result as a
        /// missing document; any other exception propagates. When authorize is given, it is checked
        /// against the fully loaded document, or against the first result if that load throws, and
        /// a refusal also returns a null file. The file itself is fetched for the document from the
        /// first lookup.
        /// </summary>
        public async Task<(FileDownloadResult File, DocuWareAPI Api)> DownloadByCabinetIdAsync(DocuWareAPI api,
            string cabinetId, int docId, Func<Document, bool> authorize = null)
        {
            if (api == null) throw new ArgumentNullException(nameof(api));
            if (string.IsNullOrWhiteSpace(cabinetId))
                throw new ArgumentException("cabinetId fehlt", nameof(cabinetId));

            Document doc;
            try
            {
                doc = api.GetDocument(docId, cabinetId);
            }
            catch (Exception ex) when (LooksLikeNotFound(ex))
            {
                doc = null;
            }
            if (doc == null) return (null, api);
            if (authorize != null)
            {
                Document voll;
                try
                {
                    var response = await doc.GetDocumentFromSelfRelationAsync().ConfigureAwait(false);
                    voll = (Document)response;
                }
                catch
                {
                    voll = doc;
                }
                if (voll == null || !authorize(voll))
                    return (null, api);
            }
            FileDownloadResult file = await api.GetDocumentFileAsync(doc).ConfigureAwait(false);
            return (file, api);
        }
        /// <summary>
        /// True only when the document's client number, trimmed, equals this service's number
        /// exactly and its subject holds kanzleiName as a whole segment. A null document or a blank
        /// name returns false.
        /// </summary>
        public bool GehoertZuKanzlei(Document doc, string kanzleiName)
        {
            if (doc == null || string.IsNullOrWhiteSpace(kanzleiName)) return false;
            if (!string.Equals(GetFeld(doc, "MANDANTENNUMMER")?.Trim(), _mandantNr, StringComparison.Ordinal))
                return false;
            string betreff = GetFeld(doc, "BEZEICHNUNG_BETREFF");
            return IstKanzleiImBetreff(betreff, kanzleiName);
        }
        /// <summary>
        /// The checks run in order, and grund names the first one that fails: no document, another
        /// client number, another area (compared without case), then not a contract. A document
        /// counts as a contract if its DOKUMENTID starts with DokumentIdPraefix or its subject
        /// starts with "Vertrag"; either one is enough.
        /// </summary>
        public bool IstLoeschbarerVertrag(Document doc, out string grund)
        {
            grund = null;
            if (doc == null) { grund = "kein_dokument"; return false; }
            if (!string.Equals(GetFeld(doc, "MANDANTENNUMMER")?.Trim(), _mandantNr, StringComparison.Ordinal))
            { grund = "fremde_mandantennummer"; return false; }
            if (!string.Equals(GetFeld(doc, "BEREICH")?.Trim(), BereichKanzlei, StringComparison.OrdinalIgnoreCase))
            { grund = "fremder_bereich"; return false; }
            string dokumentId = GetFeld(doc, "DOKUMENTID");
            string betreff = GetFeld(doc, "BEZEICHNUNG_BETREFF");
            bool nachVertrag = dokumentId != null && dokumentId.Trim().StartsWith(DokumentIdPraefix, StringComparison.OrdinalIgnoreCase);
            bool nachBetreff = betreff != null && betreff.TrimStart().StartsWith("Vertrag", StringComparison.OrdinalIgnoreCase);
            if (!nachVertrag && !nachBetreff) { grund = "kein_vertrag"; return false; }
            return true;
        }
        /// <summary>
        /// Deletes only after the document is found, passes IstLoeschbarerVertrag and has a current
        /// subject that, trimmed, matches erwarteterBetreff exactly, case included. A null on
        /// either side counts as an empty string. Each failed step returns its own status and
        /// performs no delete. The checks use the fully loaded document, or the first lookup result
        /// if that load returns null or throws.
        /// </summary>
        public VertragLoeschErgebnis Loesche(DocuWareAPI api, string cabinetId, int docId, string erwarteterBetreff)
        {
            if (api == null) throw new ArgumentNullException(nameof(api));
            if (string.IsNullOrWhiteSpace(cabinetId)) throw new ArgumentException("cabinetId fehlt", nameof(cabinetId));

            Document doc;
            try { doc = api.GetDocument(docId, cabinetId); }
            catch (Exception ex) when (LooksLikeNotFound(ex)) { doc = null; }
            if (doc == null)
                return new VertragLoeschErgebnis { Status = VertragLoeschStatus.NichtGefunden };

            Document voll;
            try { voll = doc.GetDocumentFromSelfRelation() ?? doc; }
            catch { voll = doc; }

            if (!IstLoeschbarerVertrag(voll, out string grund))
                return new VertragLoeschErgebnis { Status = VertragLoeschStatus.Verweigert, Grund = grund };

            string aktuellerBetreff = GetFeld(voll, "BEZEICHNUNG_BETREFF");
            string dokId = GetFeld(voll, "DOKUMENTID");
            if (!string.Equals((erwarteterBetreff ?? string.Empty).Trim(), (aktuellerBetreff ?? string.Empty).Trim(), StringComparison.Ordinal))
            {
                return new VertragLoeschErgebnis
                {
                    Status = VertragLoeschStatus.BetreffAbweichung,
                    Grund = "betreff_stimmt_nicht",
                    Betreff = aktuellerBetreff,
                    DokumentId = dokId
                };
            }

            voll.DeleteSelfRelation();
            return new VertragLoeschErgebnis
            {
                Status = VertragLoeschStatus.Geloescht,
                Betreff = aktuellerBetreff,
                DokumentId = dokId
            };
        }

        /// <summary>
        /// A null or empty input passes without a check; this method only rejects wildcard
        /// characters.
        /// </summary>
        public static void ValidateKeineWildcards(string input, string feldName)
        {
            if (string.IsNullOrEmpty(input)) return;
            if (input.IndexOfAny(WildcardZeichen) >= 0)
                throw new ArgumentException(feldName + " darf keine Wildcard-Zeichen (*, ?, %) enthalten.");
        }

        /// <summary>
        /// An empty haystack or needle returns false rather than matching, so a blank query never
        /// reaches this method with a match.
        /// </summary>
        private static bool ContainsCI(string haystack, string needle)
        {
            if (string.IsNullOrEmpty(haystack) || string.IsNullOrEmpty(needle)) return false;
            return haystack.IndexOf(needle, StringComparison.OrdinalIgnoreCase) >= 0;
        }
        /// <summary>
        /// Matches the office name against whole segments after trimming and ignoring case, not as
        /// a substring. Example: "Vertrag – Muster – NDA" matches "muster", but "Vertrag – Muster
        /// GmbH" does not match "Muster", because that segment is "Muster GmbH".
        /// </summary>
        public static bool IstKanzleiImBetreff(string betreff, string kanzlei)
        {
            if (string.IsNullOrWhiteSpace(betreff) || string.IsNullOrWhiteSpace(kanzlei)) return false;
            string erwartet = kanzlei.Trim();
            foreach (string segment in betreff.Split(BetreffTrenner))
            {
                if (string.Equals(segment.Trim(), erwartet, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }
        private static string GetFeld(Document doc, string name)
        {
            object raw = GetFeldRaw(doc, name);
            return raw?.ToString();
        }

        /// <summary>
        /// Skips fields whose Item is null, so the fallback chain in Map moves on to the next field
        /// name when a field is present but empty.
        /// </summary>
        private static object GetFeldRaw(Document doc, string name)
        {
            if (doc == null || doc.Fields == null) return null;
            var field = doc.Fields.FirstOrDefault(x => x != null && x.Item != null &&
                string.Equals(x.FieldName, name, StringComparison.OrdinalIgnoreCase));
            return field?.Item;
        }

        /// <summary>
        /// Typed date values are used as they are; a default DateTime counts as no date. Text is
        /// first parsed with the invariant culture, then with German culture, so day.month.year
        /// strings are read correctly. Anything that cannot be parsed gives null.
        /// </summary>
        private static DateTimeOffset? ToDate(object item)
        {
            switch (item)
            {
                case null: return null;
                case DateTimeOffset dto: return dto;
                case DateTime dt: return dt == default(DateTime) ? (DateTimeOffset?)null : new DateTimeOffset(dt);
            }
            string text = item.ToString();
            if (string.IsNullOrWhiteSpace(text)) return null;
            if (DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture,
                DateTimeStyles.None, out DateTimeOffset asDto)) return asDto;
            if (DateTime.TryParse(text, CultureInfo.GetCultureInfo("de-DE"),
                DateTimeStyles.None, out DateTime asDt)) return new DateTimeOffset(asDt);
            return null;
        }

        /// <summary>
        /// Null or empty input becomes an empty string, and a max of zero also gives an empty
        /// string, so the subject built from it is just the office suffix.
        /// </summary>
        private static string Truncate(string s, int max)
        {
            if (string.IsNullOrEmpty(s)) return string.Empty;
            return s.Length <= max ? s : s.Substring(0, max);
        }
        /// <summary>
        /// Walks the whole InnerException chain. It treats a message as not found when it holds 404
        /// as a separate number or contains "Not Found" or "NotFound" in any case. The regex
        /// requires non-digits around 404, so "HTTP 404" matches but "14045" does not.
        /// </summary>
        public static bool LooksLikeNotFound(Exception ex)
        {
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                var m = e.Message;
                if (string.IsNullOrEmpty(m)) continue;
                if (System.Text.RegularExpressions.Regex.IsMatch(m, @"(^|\D)404(\D|$)") ||
                    m.IndexOf("Not Found", StringComparison.OrdinalIgnoreCase) >= 0 ||
                    m.IndexOf("NotFound", StringComparison.OrdinalIgnoreCase) >= 0)
                    return true;
            }
            return false;
        }
    }
    public class VertragAblegenRequest
    {
        public string Betreff { get; set; }
        public string KanzleiName { get; set; }
        public string MandantName { get; set; }
        public string Jahr { get; set; }
        public string DocType { get; set; }
        public string DokumentId { get; set; }
        public string Dateiname { get; set; }
        public DateTimeOffset? Dokumentdatum { get; set; }
        public string Bearbeitungsstatus { get; set; }
    }

    /// <summary>
    /// AlreadyExisted is true when Ablegen found an existing document with the same DOKUMENTID and
    /// did not upload.
    /// </summary>
    public class VertragAblegenResult
    {
        public string DocumentId { get; set; }
        public bool AlreadyExisted { get; set; }
    }

    public class VertragLoeschErgebnis
    {
        public VertragLoeschStatus Status { get; set; }
        public string Grund { get; set; }
        public string Betreff { get; set; }
        public string DokumentId { get; set; }
    }

    /// <summary>
    /// DocId is the DocuWare document id, while DokumentId is the DOKUMENTID index value written at
    /// filing.
    /// </summary>
    public class VertragDto
    {
        public string DocId { get; set; }
        public string Betreff { get; set; }
        public string Dateiname { get; set; }
        public string Datum { get; set; }
        public string MandantName { get; set; }
        public string DokumentId { get; set; }
        /// <summary>
        /// Holds the full date that Suche sorts on; it is internal, so only the yyyy-MM-dd string
        /// in Datum is public.
        /// </summary>
        internal DateTimeOffset? DatumSort { get; set; }
    }
}
