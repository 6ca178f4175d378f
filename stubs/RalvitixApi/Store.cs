// Stand-in for the Ralvitix API server: the one in-memory store (seeded from seed.json, mirrored to state.json).
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace RalvitixApi.Stub;

public sealed class Store
{
    public static readonly JsonNodeOptions NodeOptions = new() { PropertyNameCaseInsensitive = true };
    public static readonly JsonSerializerOptions WriteOptions = new()
    {
        WriteIndented = true,
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
    };
    private static readonly JsonSerializerOptions ReplyOptions = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    private readonly object _lock = new();
    private readonly JsonObject _data;
    private readonly Dictionary<string, long> _tokens = new(); // token -> FirmenId

    public string SeedPath { get; }
    public string StatePath { get; }

    public Store(string seedPath, string dataDir)
    {
        SeedPath = Path.GetFullPath(seedPath);
        Directory.CreateDirectory(dataDir);
        StatePath = Path.Combine(Path.GetFullPath(dataDir), "state.json");
        _data = JsonNode.Parse(File.ReadAllText(SeedPath), NodeOptions)?.AsObject()
                ?? throw new InvalidDataException($"Seed {SeedPath} is empty");
        foreach (var name in new[] { "ApiBenutzer", "Firmen", "GlobalConfig", "FirmenKunden", "Loggings", "Zaehler" })
            if (_data[name] is not JsonArray) _data[name] = new JsonArray();
        if (_data["Mandanten"] is not JsonObject) _data["Mandanten"] = new JsonObject(NodeOptions);

        var addisonPfad = Environment.GetEnvironmentVariable("RALVITIX_STUB_ADDISON_PFAD");
        if (!string.IsNullOrEmpty(addisonPfad))
            foreach (var f in Arr("Firmen").OfType<JsonObject>())
                if (f["StandardProgramm"] is JsonObject sp) sp["StandardSoftwarePfadInstallation"] = addisonPfad;
        Save();
    }

    /// <summary>Read under the lock; return clones, never live nodes.</summary>
    public T Read<T>(Func<JsonObject, T> f) { lock (_lock) return f(_data); }

    /// <summary>Change under the lock, then write state.json.</summary>
    public T Change<T>(Func<JsonObject, T> f)
    {
        lock (_lock)
        {
            var r = f(_data);
            Save();
            return r;
        }
    }

    public JsonArray Arr(string name) => _data[name] as JsonArray ?? (JsonArray)(_data[name] = new JsonArray())!;

    private void Save()
    {
        var tmp = StatePath + ".tmp";
        File.WriteAllText(tmp, _data.ToJsonString(WriteOptions));
        File.Move(tmp, StatePath, overwrite: true);
    }

    // ---- auth ----
    private readonly Dictionary<string, DateTime> _ablauf = new(); // token -> GueltigBis (tokens without an entry do not expire)

    public string NewToken(long firmenId, DateTime? gueltigBis = null)
    {
        var token = "stub." + Convert.ToHexString(Guid.NewGuid().ToByteArray()).ToLowerInvariant() + ".sig"; // JWT-shaped (KaConnect checks for 3 parts)
        lock (_lock) { _tokens[token] = firmenId; if (gueltigBis is DateTime bis) _ablauf[token] = bis; }
        return token;
    }

    /// <summary>FirmenId of the Bearer token, or null.</summary>
    public long? Bearer(HttpRequest req)
    {
        var h = req.Headers.Authorization.ToString();
        if (!h.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)) return null;
        var t = h[7..].Trim();
        lock (_lock) return _tokens.TryGetValue(t, out var id) && (!_ablauf.TryGetValue(t, out var bis) || bis > DateTime.Now) ? id : null;
    }

    public static IResult Unauthorized(string text = "Unauthorized: missing or unknown Bearer token")
        => Results.Text(text, "text/plain; charset=utf-8", statusCode: 401);

    // ---- helpers ----
    public static async Task<JsonNode?> ReadBody(HttpRequest req)
    {
        using var sr = new StreamReader(req.Body);
        var text = await sr.ReadToEndAsync();
        if (string.IsNullOrWhiteSpace(text)) return null;
        try { return JsonNode.Parse(text, NodeOptions); }
        catch (JsonException) { return null; }
    }

    public static string? Str(JsonNode? node, string name)
    {
        var v = node is JsonObject o ? o[name] : null;
        return v is JsonValue jv ? jv.ToString() : null;
    }

    public static long Long(JsonNode? node, string name)
        => long.TryParse(Str(node, name), NumberStyles.Integer, CultureInfo.InvariantCulture, out var l) ? l : 0;

    public static long NextId(JsonArray arr)
        => arr.OfType<JsonObject>().Select(o => Long(o, "Id")).DefaultIfEmpty(0).Max() + 1;

    /// <summary>Customer numbers compare numerically when both are numbers ("010001" == "10001").</summary>
    public static bool SameNumber(string? a, string? b)
    {
        if (a is null || b is null) return false;
        a = a.Trim(); b = b.Trim();
        return long.TryParse(a, out var x) && long.TryParse(b, out var y) ? x == y : string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }

    public static bool TryDate(string? s, out DateTime d)
        => DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d);

    public static string Now() => DateTime.Now.ToString("s", CultureInfo.InvariantCulture);

    public static IResult Json(JsonNode? node) => Results.Content(
        node?.ToJsonString(ReplyOptions) ?? "null", "application/json; charset=utf-8");
}
