// Stand-in for the DocuWare .NET SDK (DocuWare.Platform.ServerClient), not the real SDK: the local JSON file store behind it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using DocuWare.Services.Http;

namespace DocuWare.Platform.ServerClient
{
    // ---------- JSON model (seed docuware.json and organisation.json use the same classes) ----------

    internal sealed class SeedDaten
    {
        public string Organisation { get; set; }
        public List<BenutzerDaten> Benutzer { get; set; } = new List<BenutzerDaten>();
        public List<CabinetDaten> Cabinets { get; set; } = new List<CabinetDaten>();
        public List<WorkflowDaten> Workflows { get; set; } = new List<WorkflowDaten>();
    }

    internal sealed class BenutzerDaten
    {
        public string Name { get; set; }
        public string Passwort { get; set; }
    }

    internal sealed class OrgDaten
    {
        public string Id { get; set; }
        public string Guid { get; set; }
        public string Name { get; set; }
        public string Server { get; set; }
        public int NaechsteDokumentId { get; set; } = 1;
        public List<CabinetDaten> Cabinets { get; set; } = new List<CabinetDaten>();
        public List<WorkflowDaten> Workflows { get; set; } = new List<WorkflowDaten>();
    }

    internal sealed class CabinetDaten
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool IsBasket { get; set; }
        public List<FeldDaten> Felder { get; set; } = new List<FeldDaten>();
        public List<DialogDaten> Dialoge { get; set; } = new List<DialogDaten>();
    }

    internal sealed class FeldDaten
    {
        public string DBFieldName { get; set; }
        public string DisplayName { get; set; }
        /// <summary>Name of a <see cref="DWFieldType"/> value (Text, Memo, Numeric, Decimal, Date, DateTime, Keywords).</summary>
        public string Typ { get; set; } = "Text";
        /// <summary>Optional maximum length for text fields.</summary>
        public int? Laenge { get; set; }

        internal DWFieldType FeldTyp => Enum.TryParse(Typ, true, out DWFieldType t) ? t : DWFieldType.Text;
    }

    internal sealed class DialogDaten
    {
        public string Id { get; set; }
        public string Name { get; set; }
        /// <summary>Name of a <see cref="DialogTypes"/> value.</summary>
        public string Typ { get; set; } = "Search";
    }

    internal sealed class WorkflowDaten
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public List<TaskDaten> Tasks { get; set; } = new List<TaskDaten>();
    }

    internal sealed class TaskDaten
    {
        public string Id { get; set; }
        public string InstanceId { get; set; }
        public string ActivityName { get; set; }
        public string ActivityType { get; set; } = "GeneralTask";
        public List<string> Empfaenger { get; set; } = new List<string>();
        public DateTime? Eingang { get; set; }
        public DateTime? Frist { get; set; }
        public int? DocId { get; set; }
        public Dictionary<string, string> Felder { get; set; } = new Dictionary<string, string>();
    }

    internal sealed class DokDaten
    {
        public int Id { get; set; }
        public string CabinetId { get; set; }
        public string Title { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime LastModified { get; set; }
        public string StoreUser { get; set; }
        public string ModUser { get; set; }
        public string DateiName { get; set; }
        public string ContentType { get; set; }
        public List<WertDaten> Felder { get; set; } = new List<WertDaten>();
    }

    internal sealed class WertDaten
    {
        public string Name { get; set; }
        public string Typ { get; set; }
        /// <summary>Invariant text form (dates ISO 8601 round-trip, numbers with '.').</summary>
        public string Wert { get; set; }
    }

    // ---------- the store ----------

    /// <summary>
    /// One organization of one server URI: &lt;root&gt;/&lt;server&gt;/&lt;organization&gt;/ with organisation.json,
    /// dokumente/&lt;id&gt;.json and dateien/&lt;id&gt;/&lt;file&gt;. Every access reads the files fresh, under a lock
    /// that also holds across processes (flock through FileShare.None).
    /// </summary>
    internal sealed class Speicher
    {
        internal const string SeedDatei = "docuware.json";
        internal const string UmgebungsVariable = "DOCUWARE_STUB_DATA";

        private static readonly ConcurrentDictionary<string, object> ProzessSperren = new ConcurrentDictionary<string, object>();
        [ThreadStatic] private static Dictionary<string, int> _tiefe;

        internal static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            WriteIndented = true,
            PropertyNameCaseInsensitive = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        internal string Wurzel { get; }
        internal string Ordner { get; }
        internal string Benutzer { get; }

        private string OrgDatei => Path.Combine(Ordner, "organisation.json");
        private string DokOrdner => Path.Combine(Ordner, "dokumente");
        private string DateiOrdner => Path.Combine(Ordner, "dateien");

        private Speicher(string wurzel, string ordner, string benutzer)
        {
            Wurzel = wurzel;
            Ordner = ordner;
            Benutzer = benutzer;
        }

        internal static string WurzelOrdner()
        {
            string env = Environment.GetEnvironmentVariable(UmgebungsVariable);
            return Path.GetFullPath(string.IsNullOrWhiteSpace(env) ? Path.Combine(Directory.GetCurrentDirectory(), "docuware-daten") : env);
        }

        /// <summary>Login: checks the users of the seed (if it lists any) and creates the organization on first use.</summary>
        internal static Speicher Oeffnen(Uri server, string benutzer, string passwort, string organisation)
        {
            string wurzel = WurzelOrdner();
            SeedDaten seed = LeseSeed(wurzel);

            // Credentials are checked only when the seed lists users, matching the name in any
            // letter case and the password exactly. With no users listed, any name and password
            // are accepted, unlike a DocuWare server, which rejects a login that fails
            // authentication.
            if (seed.Benutzer != null && seed.Benutzer.Count > 0 &&
                !seed.Benutzer.Any(b => string.Equals(b.Name, benutzer, StringComparison.OrdinalIgnoreCase) && b.Passwort == passwort))
            {
                throw Antwort.Fehler(HttpStatusCode.Unauthorized, "Login failed. Invalid user name or password for '" + benutzer + "'.");
            }

            string orgName = string.IsNullOrWhiteSpace(organisation) ? (string.IsNullOrWhiteSpace(seed.Organisation) ? "Ralvitix" : seed.Organisation.Trim()) : organisation.Trim();
            string ordner = Path.Combine(wurzel, Slug(ServerName(server)), Slug(orgName));
            Directory.CreateDirectory(ordner);

            var speicher = new Speicher(wurzel, ordner, benutzer);
            speicher.MitSperre(() =>
            {
                // On first login the organization is created locally from the seed's cabinets and
                // workflows. A DocuWare server instead refuses a login to an organization it does
                // not have.
                if (!File.Exists(speicher.OrgDatei)) speicher.SchreibeJson(speicher.OrgDatei, NeueOrganisation(seed, orgName, server));
                return 0;
            });
            return speicher;
        }

        private static string ServerName(Uri server)
        {
            string name = server.Host + (server.IsDefaultPort ? "" : "_" + server.Port.ToString(CultureInfo.InvariantCulture));
            string pfad = server.AbsolutePath.Trim('/');
            return pfad.Length == 0 ? name : name + "_" + pfad;
        }

        private static string Slug(string text)
        {
            var sb = new StringBuilder();
            foreach (char c in text.ToLowerInvariant()) sb.Append(char.IsLetterOrDigit(c) || c == '-' || c == '.' ? c : '_');
            string s = sb.ToString().Trim('.', '_');
            return s.Length == 0 ? "_" : s;
        }

        private static SeedDaten LeseSeed(string wurzel)
        {
            string datei = Path.Combine(wurzel, SeedDatei);
            string json;
            if (File.Exists(datei))
            {
                json = File.ReadAllText(datei);
            }
            else
            {
                using Stream s = typeof(Speicher).Assembly.GetManifestResourceStream(SeedDatei);
                if (s == null) return new SeedDaten();
                using var r = new StreamReader(s);
                json = r.ReadToEnd();
            }
            return JsonSerializer.Deserialize<SeedDaten>(json, Json) ?? new SeedDaten();
        }

        private static OrgDaten NeueOrganisation(SeedDaten seed, string orgName, Uri server)
        {
            var org = new OrgDaten
            {
                Id = "1",
                Guid = System.Guid.NewGuid().ToString(),
                Name = orgName,
                Server = server.ToString(),
                Cabinets = seed.Cabinets ?? new List<CabinetDaten>(),
                Workflows = seed.Workflows ?? new List<WorkflowDaten>()
            };
            foreach (var c in org.Cabinets)
            {
                c.Id ??= System.Guid.NewGuid().ToString();
                c.Felder ??= new List<FeldDaten>();
                c.Dialoge ??= new List<DialogDaten>();
                if (c.Dialoge.Count == 0) c.Dialoge.Add(new DialogDaten { Name = "Suche", Typ = "Search" });
                foreach (var d in c.Dialoge) d.Id ??= System.Guid.NewGuid().ToString();
            }
            foreach (var w in org.Workflows)
            {
                w.Id ??= System.Guid.NewGuid().ToString();
                w.Tasks ??= new List<TaskDaten>();
                foreach (var t in w.Tasks)
                {
                    t.Id ??= System.Guid.NewGuid().ToString();
                    t.InstanceId ??= System.Guid.NewGuid().ToString();
                    t.Eingang ??= DateTime.Now;
                }
            }
            return org;
        }

        // ---------- locking and files ----------

        internal T MitSperre<T>(Func<T> arbeit)
        {
            object sperre = ProzessSperren.GetOrAdd(Ordner, _ => new object());
            lock (sperre)
            {
                _tiefe ??= new Dictionary<string, int>();
                _tiefe.TryGetValue(Ordner, out int tiefe);
                if (tiefe > 0)
                {
                    _tiefe[Ordner] = tiefe + 1;
                    try { return arbeit(); } finally { _tiefe[Ordner] = tiefe; }
                }
                using FileStream datei = SperrdateiOeffnen();
                _tiefe[Ordner] = 1;
                try { return arbeit(); } finally { _tiefe[Ordner] = 0; }
            }
        }

        private FileStream SperrdateiOeffnen()
        {
            string pfad = Path.Combine(Ordner, ".sperre");
            DateTime bis = DateTime.UtcNow.AddSeconds(30);
            while (true)
            {
                try { return new FileStream(pfad, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None); }
                catch (IOException) when (DateTime.UtcNow < bis) { Thread.Sleep(20); }
            }
        }

        private T LeseJson<T>(string pfad) => JsonSerializer.Deserialize<T>(File.ReadAllText(pfad), Json);

        private void SchreibeJson<T>(string pfad, T inhalt)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(pfad));
            string tmp = pfad + ".tmp-" + System.Guid.NewGuid().ToString("N");
            File.WriteAllText(tmp, JsonSerializer.Serialize(inhalt, Json));
            File.Move(tmp, pfad, true);
        }

        // ---------- organization ----------

        internal OrgDaten LeseOrg() => MitSperre(() => LeseJson<OrgDaten>(OrgDatei));

        internal CabinetDaten Cabinet(string cabinetId)
        {
            CabinetDaten c = LeseOrg().Cabinets.FirstOrDefault(x => string.Equals(x.Id, cabinetId, StringComparison.OrdinalIgnoreCase));
            return c ?? throw Antwort.NichtGefunden("File cabinet '" + cabinetId + "' not found.");
        }

        // ---------- documents ----------

        private string DokPfad(int id) => Path.Combine(DokOrdner, id.ToString(CultureInfo.InvariantCulture) + ".json");

        internal string DateiPfad(DokDaten d) => Path.Combine(DateiOrdner, d.Id.ToString(CultureInfo.InvariantCulture), d.DateiName);

        internal DokDaten LeseDok(int id, string cabinetId = null) => MitSperre(() =>
        {
            string pfad = DokPfad(id);
            DokDaten d = File.Exists(pfad) ? LeseJson<DokDaten>(pfad) : null;
            if (d == null || (cabinetId != null && !string.Equals(d.CabinetId, cabinetId, StringComparison.OrdinalIgnoreCase)))
                throw Antwort.NichtGefunden("Document " + id + " not found in file cabinet '" + cabinetId + "'.");
            return d;
        });

        internal List<DokDaten> AlleDoks(string cabinetId) => MitSperre(() =>
        {
            if (!Directory.Exists(DokOrdner)) return new List<DokDaten>();
            return Directory.EnumerateFiles(DokOrdner, "*.json")
                .Select(LeseJson<DokDaten>)
                .Where(d => d != null && string.Equals(d.CabinetId, cabinetId, StringComparison.OrdinalIgnoreCase))
                .OrderBy(d => d.Id)
                .ToList();
        });

        /// <summary>Gives the document the next id, copies the file and writes the index data.</summary>
        internal DokDaten NeuesDok(DokDaten d, FileInfo quelle) => MitSperre(() =>
        {
            OrgDaten org = LeseJson<OrgDaten>(OrgDatei);
            d.Id = org.NaechsteDokumentId++;
            SchreibeJson(OrgDatei, org);

            string ziel = DateiPfad(d);
            Directory.CreateDirectory(Path.GetDirectoryName(ziel));
            File.Copy(quelle.FullName, ziel, true);
            SchreibeJson(DokPfad(d.Id), d);
            return d;
        });

        internal void SchreibeDok(DokDaten d) => MitSperre(() => { SchreibeJson(DokPfad(d.Id), d); return 0; });

        internal void LoescheDok(int id) => MitSperre(() =>
        {
            string pfad = DokPfad(id);
            if (!File.Exists(pfad)) throw Antwort.NichtGefunden("Document " + id + " not found.");
            File.Delete(pfad);
            string dateien = Path.Combine(DateiOrdner, id.ToString(CultureInfo.InvariantCulture));
            if (Directory.Exists(dateien)) Directory.Delete(dateien, true);
            return 0;
        });

        // ---------- values: typed <-> invariant text ----------

        internal static object Umwandeln(object wert, FeldDaten feld)
        {
            if (wert == null) return null;
            if (wert is string s && s.Length == 0) return null;
            DWFieldType typ = feld.FeldTyp;
            try
            {
                switch (typ)
                {
                    case DWFieldType.Date:
                    case DWFieldType.DateTime:
                        DateTime dt = wert switch
                        {
                            DateTime x => x,
                            DateTimeOffset o => o.LocalDateTime,
                            string t => ParseDatum(t),
                            _ => Convert.ToDateTime(wert, CultureInfo.InvariantCulture)
                        };
                        if (typ == DWFieldType.Date)
                        {
                            if (dt.Kind == DateTimeKind.Utc) dt = dt.ToLocalTime();
                            return DateTime.SpecifyKind(dt.Date, DateTimeKind.Unspecified);
                        }
                        return dt;
                    case DWFieldType.Decimal:
                        return wert is string ds ? ParseZahl(ds) : Convert.ToDecimal(wert, CultureInfo.InvariantCulture);
                    case DWFieldType.Numeric:
                        return wert is string ns ? Convert.ToInt32(ParseZahl(ns)) : Convert.ToInt32(wert, CultureInfo.InvariantCulture);
                    default:
                        string text = wert is DateTime d2 ? d2.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : Convert.ToString(wert, CultureInfo.InvariantCulture);
                        if (feld.Laenge.HasValue && text.Length > feld.Laenge.Value)
                            throw Antwort.Ungueltig($"Value for field '{feld.DBFieldName}' is longer than {feld.Laenge.Value} characters.");
                        return text;
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                throw Antwort.Ungueltig($"Value '{wert}' does not fit field '{feld.DBFieldName}' of type {typ}.");
            }
        }

        internal static DateTime ParseDatum(string t)
        {
            if (DateTime.TryParse(t, CultureInfo.GetCultureInfo("de-DE"), DateTimeStyles.RoundtripKind, out DateTime d)) return d;
            if (DateTime.TryParse(t, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out d)) return d;
            throw new FormatException("no date: " + t);
        }

        internal static decimal ParseZahl(string t)
        {
            t = t.Trim();
            CultureInfo kultur = t.Contains(',') ? CultureInfo.GetCultureInfo("de-DE") : CultureInfo.InvariantCulture;
            return decimal.Parse(t, NumberStyles.Number, kultur);
        }

        internal static string ZuText(object typisiert) => typisiert switch
        {
            null => null,
            DateTime d => d.ToString("o", CultureInfo.InvariantCulture),
            _ => Convert.ToString(typisiert, CultureInfo.InvariantCulture)
        };

        internal static object AusText(string text, string typ)
        {
            if (text == null) return null;
            Enum.TryParse(typ, true, out DWFieldType t);
            return t switch
            {
                DWFieldType.Date or DWFieldType.DateTime => DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind),
                DWFieldType.Decimal => decimal.Parse(text, CultureInfo.InvariantCulture),
                DWFieldType.Numeric => int.Parse(text, CultureInfo.InvariantCulture),
                _ => text
            };
        }

        internal static string MediaType(string dateiName) => Path.GetExtension(dateiName ?? "").ToLowerInvariant() switch
        {
            ".pdf" => "application/pdf",
            ".xml" => "application/xml",
            ".json" => "application/json",
            ".txt" => "text/plain",
            ".csv" => "text/csv",
            ".jpg" or ".jpeg" => "image/jpeg",
            ".png" => "image/png",
            ".tif" or ".tiff" => "image/tiff",
            ".zip" => "application/zip",
            ".docx" => "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
            ".xlsx" => "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
            _ => "application/octet-stream"
        };
    }
}
