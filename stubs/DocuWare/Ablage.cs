// Stand-in for the DocuWare .NET SDK (DocuWare.Platform.ServerClient), not the real SDK: file cabinets, documents, dialogs and searches.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DocuWare.Services.Http;

namespace DocuWare.Platform.ServerClient
{
    public enum DWFieldType { Text, Memo, Numeric, Decimal, Date, DateTime, Keywords }

    public enum DialogTypes { Search, Store, ResultList, TaskList, InfoDialog }

    public enum DialogExpressionOperation { And, Or }

    public enum FileDownloadType { Auto, PDF, Zip }

    // ---------------- file cabinets ----------------

    public class FileCabinets
    {
        public List<FileCabinet> FileCabinet { get; set; } = new List<FileCabinet>();
    }

    public class FileCabinetField
    {
        public string DBFieldName { get; set; }
        public string DisplayName { get; set; }
        public DWFieldType DWFieldType { get; set; }
    }

    public class FileCabinet
    {
        private readonly ServiceConnection _verbindung;

        public FileCabinet() { }

        internal FileCabinet(ServiceConnection verbindung, CabinetDaten c, bool mitFeldern)
        {
            _verbindung = verbindung;
            Id = c.Id;
            Name = c.Name;
            IsBasket = c.IsBasket;
            if (mitFeldern)
                Fields = c.Felder.Select(f => new FileCabinetField { DBFieldName = f.DBFieldName, DisplayName = f.DisplayName ?? f.DBFieldName, DWFieldType = f.FeldTyp }).ToList();
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public bool IsBasket { get; set; }
        /// <summary>Empty in the cabinet list; filled by <see cref="GetFileCabinetFromSelfRelation"/>.</summary>
        public List<FileCabinetField> Fields { get; set; } = new List<FileCabinetField>();

        private Speicher Speicher => (_verbindung ?? throw new InvalidOperationException("File cabinet has no server link.")).Pruefe();

        public FileCabinet GetFileCabinetFromSelfRelation() => new FileCabinet(_verbindung, Speicher.Cabinet(Id), mitFeldern: true);

        /// <summary>The search dialogs of the cabinet.</summary>
        public DialogInfos GetDialogInfosFromSearchesRelation()
        {
            CabinetDaten c = Speicher.Cabinet(Id);
            return new DialogInfos
            {
                Dialog = c.Dialoge.Select(d => new DialogInfo(_verbindung, c, d)).Where(d => d.Type == DialogTypes.Search).ToList()
            };
        }

        public Document UploadDocument(Document document, string path) => UploadDocument(document, new FileInfo(path));

        /// <summary>Copies the file into the store and indexes it with <c>document.Fields</c> (names must be fields of the cabinet).</summary>
        public Document UploadDocument(Document document, FileInfo file)
        {
            if (document == null) throw new ArgumentNullException(nameof(document));
            if (file == null) throw new ArgumentNullException(nameof(file));
            if (!file.Exists) throw new FileNotFoundException("File to upload not found.", file.FullName);

            Speicher speicher = Speicher;
            CabinetDaten c = speicher.Cabinet(Id);
            DateTime jetzt = DateTime.Now;
            var d = new DokDaten
            {
                CabinetId = c.Id,
                Title = string.IsNullOrEmpty(document.Title) ? Path.GetFileNameWithoutExtension(file.Name) : document.Title,
                CreatedAt = jetzt,
                LastModified = jetzt,
                StoreUser = speicher.Benutzer,
                ModUser = speicher.Benutzer,
                DateiName = file.Name,
                ContentType = Speicher.MediaType(file.Name)
            };
            Suche.SetzeWerte(d, c, document.Fields);
            d = speicher.NeuesDok(d, file);
            return new Document(_verbindung, c, d);
        }
    }

    // ---------------- dialogs ----------------

    public class DialogInfos
    {
        public List<DialogInfo> Dialog { get; set; } = new List<DialogInfo>();
    }

    public class DialogInfo
    {
        private readonly ServiceConnection _verbindung;

        public DialogInfo() { }

        internal DialogInfo(ServiceConnection verbindung, CabinetDaten c, DialogDaten d)
        {
            _verbindung = verbindung;
            Id = d.Id;
            DisplayName = d.Name;
            Type = Enum.TryParse(d.Typ, true, out DialogTypes t) ? t : DialogTypes.Search;
            FileCabinetId = c.Id;
        }

        public string Id { get; set; }
        public string DisplayName { get; set; }
        public DialogTypes Type { get; set; }
        public string FileCabinetId { get; set; }

        public Dialog GetDialogFromSelfRelation()
        {
            if (_verbindung == null) throw new InvalidOperationException("Dialog info has no server link.");
            CabinetDaten c = _verbindung.Pruefe().Cabinet(FileCabinetId);
            DialogDaten d = c.Dialoge.FirstOrDefault(x => x.Id == Id) ?? throw Antwort.NichtGefunden("Dialog '" + Id + "' not found.");
            return new Dialog(_verbindung, c, d);
        }
    }

    public class Dialog
    {
        private readonly ServiceConnection _verbindung;

        internal Dialog(ServiceConnection verbindung, CabinetDaten c, DialogDaten d)
        {
            _verbindung = verbindung;
            Id = d.Id;
            DisplayName = d.Name;
            Type = Enum.TryParse(d.Typ, true, out DialogTypes t) ? t : DialogTypes.Search;
            FileCabinetId = c.Id;
        }

        public string Id { get; }
        public string DisplayName { get; }
        public DialogTypes Type { get; }
        public string FileCabinetId { get; }

        /// <summary>Search: conditions (each: field + values; one value = equal, * and ? as wildcards; two values on
        /// date/number fields = range; otherwise any of the values), joined with <c>Operation</c>; or
        /// <c>CompleteCondition</c>. Pages by Start/Count (default 0/1000), ordered by document id.</summary>
        public DocumentsQueryResult GetDocumentsResult(DialogExpression expression)
        {
            CabinetDaten c = _verbindung.Pruefe().Cabinet(FileCabinetId);
            expression ??= new DialogExpression();
            Func<DokDaten, bool> filter = Suche.Filter(expression, c);
            var abfrage = new Abfrage(_verbindung, c, filter, expression.Start ?? 0, expression.Count ?? 1000);
            return abfrage.Seite(abfrage.Start);
        }

        /// <summary>Distinct values of one field over the cabinet's documents.</summary>
        public SelectListResult PostToSelectListRelationForSelectListResult(SelectListExpression expression)
        {
            if (expression == null || string.IsNullOrWhiteSpace(expression.FieldName)) throw Antwort.Ungueltig("Select list needs a field name.");
            Speicher speicher = _verbindung.Pruefe();
            CabinetDaten c = speicher.Cabinet(FileCabinetId);
            if (Suche.FeldTyp(c, expression.FieldName) == null) throw Antwort.Ungueltig("Field '" + expression.FieldName + "' does not exist in file cabinet '" + c.Name + "'.");
            int limit = new[] { expression.Count, expression.Limit }.Where(x => x.HasValue && x.Value > 0).Select(x => x.Value).DefaultIfEmpty(int.MaxValue).Min();
            List<string> werte = speicher.AlleDoks(c.Id)
                .Select(d => Suche.Werte(d, c).TryGetValue(expression.FieldName, out var w) ? Suche.Anzeige(w.Wert, w.Typ) : null)
                .Where(v => !string.IsNullOrEmpty(v))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderBy(v => v, StringComparer.OrdinalIgnoreCase)
                .Take(limit)
                .ToList();
            return new SelectListResult { Value = werte };
        }
    }

    public class DialogExpression
    {
        public DialogExpressionOperation Operation { get; set; } = DialogExpressionOperation.And;
        public List<DialogExpressionCondition> Condition { get; set; } = new List<DialogExpressionCondition>();
        public int? Count { get; set; }
        public int? Start { get; set; }
        /// <summary>SQL-like condition: FIELD = 'x', &lt;&gt;, &lt;, &gt;, &lt;=, &gt;=, [NOT] LIKE '%x_', [NOT] IN ('a','b'), IS [NOT] NULL, AND, OR, NOT, ( ).</summary>
        public string CompleteCondition { get; set; }
    }

    public class DialogExpressionCondition
    {
        public string DBName { get; set; }
        public List<string> Value { get; set; } = new List<string>();

        public static DialogExpressionCondition Create(string dbName, params string[] values) =>
            new DialogExpressionCondition { DBName = dbName, Value = (values ?? new string[] { null }).ToList() };
    }

    public class SelectListExpression
    {
        public string FieldName { get; set; }
        public int? Count { get; set; }
        public int? Limit { get; set; }
    }

    public class SelectListResult
    {
        public List<string> Value { get; set; } = new List<string>();
    }

    public class DocumentsQueryResult
    {
        internal Func<DocumentsQueryResult> Weiter;

        public List<Document> Items { get; set; } = new List<Document>();
        /// <summary>Set while more hits follow; then <see cref="GetDocumentsQueryResultFromNextRelation"/> gives the next page.</summary>
        public string NextRelationLink { get; set; }

        public DocumentsQueryResult GetDocumentsQueryResultFromNextRelation()
        {
            if (NextRelationLink == null || Weiter == null) throw new InvalidOperationException("The query result has no next page.");
            return Weiter();
        }

        /// <summary>
        /// The next page is built in memory and handed back as a completed task, unlike the SDK,
        /// which fetches the next page from the server over HTTP.
        /// </summary>
        public Task<DeserializedHttpResponse<DocumentsQueryResult>> GetDocumentsQueryResultFromNextRelationAsync() =>
            Task.FromResult(new DeserializedHttpResponse<DocumentsQueryResult>(GetDocumentsQueryResultFromNextRelation()));
    }

    // ---------------- documents ----------------

    public class DocumentIndexField
    {
        public string FieldName { get; set; }
        public object Item { get; set; }

        public static DocumentIndexField Create(string fieldName, object value) => new DocumentIndexField { FieldName = fieldName, Item = value };
    }

    public class DocumentIndexFields
    {
        public List<DocumentIndexField> Field { get; set; } = new List<DocumentIndexField>();
    }

    public class FileDownload
    {
        public FileDownloadType TargetFileType { get; set; } = FileDownloadType.Auto;
        public bool KeepAnnotations { get; set; }
    }

    public class Document
    {
        private readonly ServiceConnection _verbindung;
        private readonly string _cabinetId;

        public Document() { }

        internal Document(ServiceConnection verbindung, CabinetDaten c, DokDaten d, string[] nurFelder = null, bool ohneSystemfelder = false)
        {
            _verbindung = verbindung;
            _cabinetId = c.Id;
            Id = d.Id;
            Title = d.Title;
            CreatedAt = d.CreatedAt;
            FileDownloadRelationLink = "/DocuWare/Platform/FileCabinets/" + c.Id + "/Documents/" + d.Id.ToString(CultureInfo.InvariantCulture) + "/FileDownload";
            Fields = Suche.Werte(d, c)
                .Where(kv => !(ohneSystemfelder && Suche.IstSystemfeld(kv.Key)))
                .Where(kv => nurFelder == null || nurFelder.Contains(kv.Key, StringComparer.OrdinalIgnoreCase))
                .Select(kv => DocumentIndexField.Create(kv.Key, kv.Value.Wert))
                .ToList();
        }

        public int Id { get; set; }
        public string Title { get; set; }
        public DateTime CreatedAt { get; set; }
        public List<DocumentIndexField> Fields { get; set; } = new List<DocumentIndexField>();
        public string FileDownloadRelationLink { get; set; }

        private Speicher Speicher => (_verbindung ?? throw new InvalidOperationException("Document has no self link (it was not loaded from the server).")).Pruefe();

        public Document GetDocumentFromSelfRelation()
        {
            Speicher speicher = Speicher;
            return new Document(_verbindung, speicher.Cabinet(_cabinetId), speicher.LeseDok(Id, _cabinetId));
        }

        /// <summary>
        /// Returns an already completed task with no network round trip, unlike the DocuWare SDK,
        /// whose async relation methods send an HTTP request to the Platform server.
        /// </summary>
        public Task<DeserializedHttpResponse<Document>> GetDocumentFromSelfRelationAsync() =>
            Task.FromResult(new DeserializedHttpResponse<Document>(GetDocumentFromSelfRelation()));

        public string DeleteSelfRelation()
        {
            Speicher speicher = Speicher;
            speicher.LeseDok(Id, _cabinetId);
            speicher.LoescheDok(Id);
            return string.Empty;
        }

        /// <summary>Sets the given index fields (others stay); returns all fields of the document afterwards.</summary>
        public DocumentIndexFields PutToFieldsRelationForDocumentIndexFields(DocumentIndexFields fields)
        {
            if (fields?.Field == null || fields.Field.Count == 0) throw Antwort.Ungueltig("No index fields given.");
            Speicher speicher = Speicher;
            CabinetDaten c = speicher.Cabinet(_cabinetId);
            DokDaten neu = speicher.MitSperre(() =>
            {
                DokDaten d = speicher.LeseDok(Id, _cabinetId);
                Suche.SetzeWerte(d, c, fields.Field);
                d.LastModified = DateTime.Now;
                d.ModUser = speicher.Benutzer;
                speicher.SchreibeDok(d);
                return d;
            });
            return new DocumentIndexFields { Field = new Document(_verbindung, c, neu).Fields };
        }

        /// <summary>PDF/Auto: the stored file as is (no conversion: a non-PDF file comes back in its own type).
        /// Zip: a zip archive with the stored file. Headers carry file name, media type and length.</summary>
        public Task<DeserializedHttpResponse<Stream>> PostToFileDownloadRelationForStreamAsync(FileDownload fileDownload)
        {
            Speicher speicher = Speicher;
            DokDaten d = speicher.LeseDok(Id, _cabinetId);
            byte[] daten = File.ReadAllBytes(speicher.DateiPfad(d));
            string name = d.DateiName;
            string mediaType = d.ContentType ?? Speicher.MediaType(name);

            if (fileDownload?.TargetFileType == FileDownloadType.Zip)
            {
                using (var ms = new MemoryStream())
                {
                    using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                    {
                        ZipArchiveEntry eintrag = zip.CreateEntry(name, CompressionLevel.Optimal);
                        eintrag.LastWriteTime = d.LastModified;
                        using Stream s = eintrag.Open();
                        s.Write(daten, 0, daten.Length);
                    }
                    daten = ms.ToArray();
                }
                name = Path.GetFileNameWithoutExtension(name) + ".zip";
                mediaType = "application/zip";
            }

            HttpContentHeaders headers = new ByteArrayContent(Array.Empty<byte>()).Headers;
            headers.ContentType = new MediaTypeHeaderValue(mediaType);
            headers.ContentLength = daten.Length;
            var disposition = new ContentDispositionHeaderValue("attachment");
            if (name.All(ch => ch >= 32 && ch < 127)) disposition.FileName = "\"" + name + "\"";
            else disposition.FileNameStar = name;
            headers.ContentDisposition = disposition;

            Stream inhalt = new MemoryStream(daten, writable: false);
            return Task.FromResult(new DeserializedHttpResponse<Stream>(inhalt, headers));
        }
    }

    // ---------------- internals: paging and matching ----------------

    internal sealed class Abfrage
    {
        private readonly ServiceConnection _verbindung;
        private readonly CabinetDaten _cabinet;
        private readonly Func<DokDaten, bool> _filter;

        internal Abfrage(ServiceConnection verbindung, CabinetDaten cabinet, Func<DokDaten, bool> filter, int start, int anzahl)
        {
            _verbindung = verbindung;
            _cabinet = cabinet;
            _filter = filter;
            Start = Math.Max(0, start);
            Anzahl = anzahl <= 0 ? 1000 : anzahl;
        }

        internal int Start { get; }
        internal int Anzahl { get; }
        internal string[] Sortierung { get; set; }
        internal string[] Felder { get; set; }
        internal bool OhneSystemfelder { get; set; }

        internal DocumentsQueryResult Seite(int start)
        {
            IEnumerable<DokDaten> treffer = _verbindung.Pruefe().AlleDoks(_cabinet.Id).Where(_filter);
            treffer = Sortieren(treffer);
            List<DokDaten> alle = treffer.ToList();
            var ergebnis = new DocumentsQueryResult
            {
                Items = alle.Skip(start).Take(Anzahl).Select(d => new Document(_verbindung, _cabinet, d, Felder, OhneSystemfelder)).ToList()
            };
            int naechste = start + Anzahl;
            if (naechste < alle.Count)
            {
                ergebnis.NextRelationLink = "/DocuWare/Platform/FileCabinets/" + _cabinet.Id + "/Documents?start=" + naechste + "&count=" + Anzahl;
                ergebnis.Weiter = () => Seite(naechste);
            }
            return ergebnis;
        }

        private IEnumerable<DokDaten> Sortieren(IEnumerable<DokDaten> docs)
        {
            if (Sortierung == null || Sortierung.Length == 0) return docs.OrderBy(d => d.Id);
            IOrderedEnumerable<DokDaten> sortiert = null;
            foreach (string s in Sortierung.Where(x => !string.IsNullOrWhiteSpace(x)))
            {
                string[] teile = s.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                string feld = teile[0];
                bool ab = teile.Length > 1 && teile[1].StartsWith("desc", StringComparison.OrdinalIgnoreCase);
                Func<DokDaten, object> schluessel = d => Suche.Werte(d, _cabinet).TryGetValue(feld, out var w) ? w.Wert : null;
                var vergleicher = Comparer<object>.Create(Suche.VergleicheWerte);
                sortiert = sortiert == null
                    ? (ab ? docs.OrderByDescending(schluessel, vergleicher) : docs.OrderBy(schluessel, vergleicher))
                    : (ab ? sortiert.ThenByDescending(schluessel, vergleicher) : sortiert.ThenBy(schluessel, vergleicher));
            }
            return sortiert ?? docs.OrderBy(d => d.Id);
        }
    }

    internal static class Suche
    {
        private static readonly string[] Systemfelder = { "DWDOCID", "DWSTOREDATETIME", "DWMODDATETIME", "DWSTOREUSER", "DWMODUSER" };

        internal static bool IstSystemfeld(string name) => Systemfelder.Contains(name, StringComparer.OrdinalIgnoreCase);

        internal static DWFieldType? FeldTyp(CabinetDaten c, string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            FeldDaten f = c.Felder.FirstOrDefault(x => string.Equals(x.DBFieldName, name, StringComparison.OrdinalIgnoreCase));
            if (f != null) return f.FeldTyp;
            switch (name.ToUpperInvariant())
            {
                case "DWDOCID": return DWFieldType.Numeric;
                case "DWSTOREDATETIME":
                case "DWMODDATETIME": return DWFieldType.DateTime;
                case "DWSTOREUSER":
                case "DWMODUSER": return DWFieldType.Text;
                default: return null;
            }
        }

        /// <summary>All index values of a document, typed, cabinet fields first (null when unset), then system fields.</summary>
        internal static Dictionary<string, (object Wert, DWFieldType Typ)> Werte(DokDaten d, CabinetDaten c)
        {
            var erg = new Dictionary<string, (object, DWFieldType)>(StringComparer.OrdinalIgnoreCase);
            foreach (FeldDaten f in c.Felder)
            {
                WertDaten w = d.Felder.FirstOrDefault(x => string.Equals(x.Name, f.DBFieldName, StringComparison.OrdinalIgnoreCase));
                erg[f.DBFieldName] = (w == null ? null : Speicher.AusText(w.Wert, w.Typ), f.FeldTyp);
            }
            erg["DWDOCID"] = (d.Id, DWFieldType.Numeric);
            erg["DWSTOREDATETIME"] = (d.CreatedAt, DWFieldType.DateTime);
            erg["DWMODDATETIME"] = (d.LastModified, DWFieldType.DateTime);
            erg["DWSTOREUSER"] = (d.StoreUser, DWFieldType.Text);
            erg["DWMODUSER"] = (d.ModUser, DWFieldType.Text);
            return erg;
        }

        /// <summary>Writes index values into the document data; unknown or system fields are refused like the server does.</summary>
        internal static void SetzeWerte(DokDaten d, CabinetDaten c, IEnumerable<DocumentIndexField> felder)
        {
            foreach (DocumentIndexField f in felder ?? Enumerable.Empty<DocumentIndexField>())
            {
                if (f == null) continue;
                FeldDaten def = c.Felder.FirstOrDefault(x => string.Equals(x.DBFieldName, f.FieldName, StringComparison.OrdinalIgnoreCase))
                    ?? throw Antwort.Ungueltig("Field '" + f.FieldName + "' does not exist in file cabinet '" + c.Name + "' or is read-only.");
                object typisiert = Speicher.Umwandeln(f.Item, def);
                d.Felder.RemoveAll(x => string.Equals(x.Name, def.DBFieldName, StringComparison.OrdinalIgnoreCase));
                if (typisiert != null) d.Felder.Add(new WertDaten { Name = def.DBFieldName, Typ = def.FeldTyp.ToString(), Wert = Speicher.ZuText(typisiert) });
            }
        }

        internal static string Anzeige(object wert, DWFieldType typ)
        {
            if (wert == null) return null;
            if (wert is DateTime d) return typ == DWFieldType.Date ? d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            return Convert.ToString(wert, CultureInfo.InvariantCulture);
        }

        internal static int VergleicheWerte(object a, object b)
        {
            if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
            if (a is string sa && b is string sb) return string.Compare(sa, sb, StringComparison.OrdinalIgnoreCase);
            if (a is IComparable ca && a.GetType() == b.GetType()) return ca.CompareTo(b);
            return string.Compare(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
        }

        internal static Func<DokDaten, bool> Filter(DialogExpression exp, CabinetDaten c)
        {
            var teile = new List<Func<DokDaten, bool>>();
            var bedingungen = (exp.Condition ?? new List<DialogExpressionCondition>()).Where(x => x != null).ToList();
            foreach (DialogExpressionCondition b in bedingungen)
            {
                DWFieldType typ = FeldTyp(c, b.DBName) ?? throw Antwort.Ungueltig("Field '" + b.DBName + "' does not exist in file cabinet '" + c.Name + "'.");
                string feld = b.DBName;
                List<string> werte = b.Value ?? new List<string> { null };
                teile.Add(d => PasstBedingung(Werte(d, c)[feld].Wert, typ, werte));
            }
            Func<DokDaten, bool> bed;
            if (teile.Count == 0) bed = _ => true;
            else if (exp.Operation == DialogExpressionOperation.Or) bed = d => teile.Any(t => t(d));
            else bed = d => teile.All(t => t(d));

            if (string.IsNullOrWhiteSpace(exp.CompleteCondition)) return bed;
            Func<DokDaten, bool> sql = Bedingung(exp.CompleteCondition, c);
            return teile.Count == 0 ? sql : (d => bed(d) && sql(d));
        }

        private static bool PasstBedingung(object wert, DWFieldType typ, List<string> werte)
        {
            bool bereichsTyp = typ == DWFieldType.Date || typ == DWFieldType.DateTime || typ == DWFieldType.Decimal || typ == DWFieldType.Numeric;
            if (werte.Count == 2 && bereichsTyp)
            {
                if (wert == null) return false;
                if (!string.IsNullOrWhiteSpace(werte[0]) && Vergleiche(wert, typ, werte[0], nurDatum: false) < 0) return false;
                if (!string.IsNullOrWhiteSpace(werte[1]))
                {
                    int v = Vergleiche(wert, typ, werte[1], nurDatum: typ == DWFieldType.DateTime && !werte[1].Contains(':'));
                    if (v > 0) return false;
                }
                return true;
            }
            return werte.Any(w => Gleich(wert, typ, w));
        }

        private static bool Gleich(object wert, DWFieldType typ, string such)
        {
            if (string.IsNullOrEmpty(such) || string.Equals(such, "EMPTY()", StringComparison.OrdinalIgnoreCase))
                return wert == null || (wert is string s0 && s0.Length == 0);
            if (string.Equals(such, "NOTEMPTY()", StringComparison.OrdinalIgnoreCase)) return wert != null;
            if (wert == null) return false;
            if (wert is string s)
            {
                if (such.IndexOfAny(new[] { '*', '?' }) < 0) return string.Equals(s.Trim(), such.Trim(), StringComparison.OrdinalIgnoreCase);
                string muster = "^" + Regex.Escape(such).Replace("\\*", ".*").Replace("\\?", ".") + "$";
                return Regex.IsMatch(s, muster, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            }
            try
            {
                bool nurDatum = typ == DWFieldType.Date || (typ == DWFieldType.DateTime && !such.Contains(':'));
                return Vergleiche(wert, typ, such, nurDatum) == 0;
            }
            catch (FormatException) { return false; }
            catch (OverflowException) { return false; }
        }

        /// <summary>Compares a typed stored value with a search text read as the field's type.</summary>
        private static int Vergleiche(object wert, DWFieldType typ, string such, bool nurDatum)
        {
            switch (wert)
            {
                case DateTime d:
                    DateTime s = Speicher.ParseDatum(such);
                    if (s.Kind == DateTimeKind.Utc) s = s.ToLocalTime();
                    if (d.Kind == DateTimeKind.Utc) d = d.ToLocalTime();
                    return nurDatum ? d.Date.CompareTo(s.Date) : d.CompareTo(s);
                case decimal m: return m.CompareTo(Speicher.ParseZahl(such));
                case int i: return ((decimal)i).CompareTo(Speicher.ParseZahl(such));
                default: return string.Compare(Convert.ToString(wert, CultureInfo.InvariantCulture), such, StringComparison.OrdinalIgnoreCase);
            }
        }

        // ---------- CompleteCondition: a small SQL-like parser ----------

        internal static Func<DokDaten, bool> Bedingung(string text, CabinetDaten c)
        {
            var p = new Parser(text, c);
            Func<Dictionary<string, (object Wert, DWFieldType Typ)>, bool> f = p.Ausdruck();
            if (!p.AmEnde) throw Antwort.Ungueltig("Cannot read condition near '" + p.Rest + "'.");
            return d => f(Werte(d, c));
        }

        private sealed class Parser
        {
            private enum Art { Wort, Text, Op, Auf, Zu, Komma }
            private readonly List<(Art Art, string Text)> _tok = new List<(Art, string)>();
            private readonly CabinetDaten _c;
            private int _pos;

            internal Parser(string text, CabinetDaten c)
            {
                _c = c;
                int i = 0;
                while (i < text.Length)
                {
                    char ch = text[i];
                    if (char.IsWhiteSpace(ch)) { i++; continue; }
                    if (ch == '\'' || ch == '"')
                    {
                        var sb = new StringBuilder();
                        i++;
                        while (i < text.Length)
                        {
                            if (text[i] == ch && i + 1 < text.Length && text[i + 1] == ch) { sb.Append(ch); i += 2; continue; }
                            if (text[i] == ch) break;
                            sb.Append(text[i++]);
                        }
                        if (i >= text.Length) throw Antwort.Ungueltig("Unclosed string in condition.");
                        i++;
                        _tok.Add((Art.Text, sb.ToString()));
                        continue;
                    }
                    if (ch == '(') { _tok.Add((Art.Auf, "(")); i++; continue; }
                    if (ch == ')') { _tok.Add((Art.Zu, ")")); i++; continue; }
                    if (ch == ',') { _tok.Add((Art.Komma, ",")); i++; continue; }
                    if ("<>=!".IndexOf(ch) >= 0)
                    {
                        string op = i + 1 < text.Length && (text.Substring(i, 2) is "<=" or ">=" or "<>" or "!=") ? text.Substring(i, 2) : ch.ToString();
                        if (op == "!") throw Antwort.Ungueltig("Unknown operator '!'.");
                        _tok.Add((Art.Op, op == "!=" ? "<>" : op));
                        i += op.Length;
                        continue;
                    }
                    if (ch == '[')
                    {
                        int ende = text.IndexOf(']', i);
                        if (ende < 0) throw Antwort.Ungueltig("Unclosed '[' in condition.");
                        _tok.Add((Art.Wort, text.Substring(i + 1, ende - i - 1)));
                        i = ende + 1;
                        continue;
                    }
                    int start = i;
                    while (i < text.Length && !char.IsWhiteSpace(text[i]) && "()<>=!,'\"".IndexOf(text[i]) < 0) i++;
                    _tok.Add((Art.Wort, text.Substring(start, i - start)));
                }
            }

            internal bool AmEnde => _pos >= _tok.Count;
            internal string Rest => string.Join(" ", _tok.Skip(_pos).Select(t => t.Text));

            private bool IstWort(string w) => !AmEnde && _tok[_pos].Art == Art.Wort && string.Equals(_tok[_pos].Text, w, StringComparison.OrdinalIgnoreCase);
            private bool Nimm(string w) { if (!IstWort(w)) return false; _pos++; return true; }
            private (Art Art, string Text) Naechstes() => !AmEnde ? _tok[_pos++] : throw Antwort.Ungueltig("Condition ends too early.");

            internal Func<Dictionary<string, (object Wert, DWFieldType Typ)>, bool> Ausdruck()
            {
                var links = Und();
                while (Nimm("OR")) { var l = links; var r = Und(); links = w => l(w) || r(w); }
                return links;
            }

            private Func<Dictionary<string, (object Wert, DWFieldType Typ)>, bool> Und()
            {
                var links = Einzel();
                while (Nimm("AND")) { var l = links; var r = Einzel(); links = w => l(w) && r(w); }
                return links;
            }

            private Func<Dictionary<string, (object Wert, DWFieldType Typ)>, bool> Einzel()
            {
                if (Nimm("NOT")) { var inner = Einzel(); return w => !inner(w); }
                if (!AmEnde && _tok[_pos].Art == Art.Auf)
                {
                    _pos++;
                    var inner = Ausdruck();
                    if (AmEnde || _tok[_pos].Art != Art.Zu) throw Antwort.Ungueltig("Missing ')' in condition.");
                    _pos++;
                    return inner;
                }
                return Vergleich();
            }

            private string Wert()
            {
                var t = Naechstes();
                if (t.Art != Art.Text && t.Art != Art.Wort) throw Antwort.Ungueltig("Value expected in condition, found '" + t.Text + "'.");
                return t.Art == Art.Wort && string.Equals(t.Text, "NULL", StringComparison.OrdinalIgnoreCase) ? null : t.Text;
            }

            private Func<Dictionary<string, (object Wert, DWFieldType Typ)>, bool> Vergleich()
            {
                var feldTok = Naechstes();
                if (feldTok.Art != Art.Wort) throw Antwort.Ungueltig("Field name expected in condition, found '" + feldTok.Text + "'.");
                string feld = feldTok.Text;
                DWFieldType typ = FeldTyp(_c, feld) ?? throw Antwort.Ungueltig("Field '" + feld + "' does not exist in file cabinet '" + _c.Name + "'.");
                object Lies(Dictionary<string, (object Wert, DWFieldType Typ)> w) => w.TryGetValue(feld, out var x) ? x.Wert : null;

                if (Nimm("IS"))
                {
                    bool nicht = Nimm("NOT");
                    if (!Nimm("NULL")) throw Antwort.Ungueltig("NULL expected after IS.");
                    return w => (Lies(w) == null) != nicht;
                }
                bool neg = Nimm("NOT");
                if (Nimm("LIKE"))
                {
                    string muster = Wert() ?? "";
                    string regex = "^" + Regex.Escape(muster).Replace("%", ".*").Replace("_", ".").Replace("\\*", ".*").Replace("\\?", ".") + "$";
                    var re = new Regex(regex, RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    return w => { string s = Anzeige(Lies(w), typ); return s != null && re.IsMatch(s) != neg; };
                }
                if (Nimm("IN"))
                {
                    if (AmEnde || _tok[_pos].Art != Art.Auf) throw Antwort.Ungueltig("'(' expected after IN.");
                    _pos++;
                    var liste = new List<string> { Wert() };
                    while (!AmEnde && _tok[_pos].Art == Art.Komma) { _pos++; liste.Add(Wert()); }
                    if (AmEnde || _tok[_pos].Art != Art.Zu) throw Antwort.Ungueltig("')' expected after IN list.");
                    _pos++;
                    return w => liste.Any(v => v != null && Gleich(Lies(w), typ, v)) != neg;
                }
                if (neg) throw Antwort.Ungueltig("LIKE or IN expected after NOT.");

                var op = Naechstes();
                if (op.Art != Art.Op) throw Antwort.Ungueltig("Operator expected after '" + feld + "', found '" + op.Text + "'.");
                string wert = Wert();
                if (wert == null)
                {
                    if (op.Text == "=") return w => Lies(w) == null;
                    if (op.Text == "<>") return w => Lies(w) != null;
                    throw Antwort.Ungueltig("NULL only works with = and <>.");
                }
                bool nurDatum = typ == DWFieldType.Date || (typ == DWFieldType.DateTime && !wert.Contains(':'));
                return w =>
                {
                    object v = Lies(w);
                    if (v == null) return false;
                    int r;
                    try
                    {
                        if (v is string s && (op.Text == "=" || op.Text == "<>")) return string.Equals(s.Trim(), wert.Trim(), StringComparison.OrdinalIgnoreCase) == (op.Text == "=");
                        r = Vergleiche(v, typ, wert, nurDatum);
                    }
                    catch (FormatException) { return false; }
                    return op.Text switch
                    {
                        "=" => r == 0,
                        "<>" => r != 0,
                        "<" => r < 0,
                        ">" => r > 0,
                        "<=" => r <= 0,
                        ">=" => r >= 0,
                        _ => false
                    };
                };
            }
        }
    }
}
