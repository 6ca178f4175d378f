// Stand-in for the Ralvitix API server: shared handlers (list, read, store, change, delete) over the store's collections.
using System.Globalization;
using System.Text.Json.Nodes;

namespace RalvitixApi.Stub;

/// <summary>What a storing call answers: status only, the new Id (plain number, read as json or text long), or the stored object.</summary>
public enum Antwort { Ok, Id, Objekt }

public static class Crud
{
    /// <summary>Filter pair: field of the stored object and the wanted value (null = any).</summary>
    public static (string Feld, object? Wert) F(string feld, object? wert) => (feld, wert);

    public static bool Passt(JsonObject o, (string Feld, object? Wert)[] filter)
        => filter.All(f => f.Wert is null || (f.Wert is string s && s.Length == 0)
            || Store.SameNumber(Store.Str(o, f.Feld), Convert.ToString(f.Wert, CultureInfo.InvariantCulture)));

    public static IEnumerable<JsonObject> Alle(Store s, string name) => s.Arr(name).OfType<JsonObject>();

    public static IResult? Auth(Store s, HttpRequest req, bool auth) => auth && s.Bearer(req) is null ? Store.Unauthorized() : null;

    public static IResult Liste(Store s, HttpRequest req, bool auth, string name, params (string, object?)[] filter)
        => Auth(s, req, auth) ?? Store.Json(s.Read(_ => new JsonArray(Alle(s, name).Where(o => Passt(o, filter)).Select(o => o.DeepClone()).ToArray())));

    public static IResult Eins(Store s, HttpRequest req, bool auth, string name, params (string, object?)[] filter)
    {
        if (Auth(s, req, auth) is IResult r) return r;
        var o = s.Read(_ => Alle(s, name).FirstOrDefault(x => Passt(x, filter))?.DeepClone());
        return o is null ? NichtGefunden(name, filter) : Store.Json(o);
    }

    public static IResult NichtGefunden(string name, (string Feld, object? Wert)[] filter)
        => Results.Text($"{name}: kein Eintrag mit {string.Join(", ", filter.Select(f => $"{f.Feld}={f.Wert}"))}", statusCode: 404);

    /// <summary>Body (JSON object) → new entry with the next Id; <paramref name="setze"/> may fill fields (or return an error text).</summary>
    public static async Task<IResult> Anlegen(Store s, HttpRequest req, bool auth, string name, Antwort antwort = Antwort.Ok, Func<JsonObject, string?>? setze = null)
    {
        if (Auth(s, req, auth) is IResult r) return r;
        if (await Store.ReadBody(req) is not JsonObject o) return Results.Text($"{name}: JSON-Objekt erwartet", statusCode: 400);
        return s.Change(_ =>
        {
            var liste = s.Arr(name);
            o["Id"] = Store.NextId(liste);
            if (setze?.Invoke(o) is string fehler) return Results.Text(fehler, statusCode: 400);
            liste.Add(o);
            return Ergebnis(o, antwort);
        });
    }

    /// <summary>Body with the key field → its fields overwrite the stored entry (404 if there is none).</summary>
    public static async Task<IResult> Aendern(Store s, HttpRequest req, bool auth, string name, string schluessel = "Id", Antwort antwort = Antwort.Ok)
    {
        if (Auth(s, req, auth) is IResult r) return r;
        if (await Store.ReadBody(req) is not JsonObject o) return Results.Text($"{name}: JSON-Objekt erwartet", statusCode: 400);
        return s.Change(_ =>
        {
            var filter = new[] { F(schluessel, Store.Str(o, schluessel) ?? "-") };
            if (Alle(s, name).FirstOrDefault(x => Passt(x, filter)) is not JsonObject alt) return NichtGefunden(name, filter);
            Mischen(alt, o);
            return Ergebnis(alt, antwort);
        });
    }

    /// <summary>Body → change the entry with the body's Id if there is one, else add it.</summary>
    public static async Task<IResult> Speichern(Store s, HttpRequest req, bool auth, string name, Antwort antwort = Antwort.Ok, params string[] schluessel)
    {
        if (Auth(s, req, auth) is IResult r) return r;
        if (await Store.ReadBody(req) is not JsonObject o) return Results.Text($"{name}: JSON-Objekt erwartet", statusCode: 400);
        return s.Change(_ => Ergebnis(Upsert(s, name, o, schluessel), antwort));
    }

    public static JsonObject Upsert(Store s, string name, JsonObject o, params string[] schluessel)
    {
        var liste = s.Arr(name);
        var filter = schluessel.Length > 0 ? schluessel.Select(k => F(k, Store.Str(o, k) ?? "-")).ToArray() : new[] { F("Id", Store.Long(o, "Id") > 0 ? Store.Long(o, "Id") : -1) };
        if (Alle(s, name).FirstOrDefault(x => Passt(x, filter)) is JsonObject alt) { Mischen(alt, o); return alt; }
        o["Id"] = Store.NextId(liste);
        liste.Add(o);
        return o;
    }

    /// <summary>Removes every entry that matches (404 if none).</summary>
    public static IResult Loeschen(Store s, HttpRequest req, bool auth, string name, params (string, object?)[] filter)
    {
        if (Auth(s, req, auth) is IResult r) return r;
        return s.Change(_ =>
        {
            var liste = s.Arr(name);
            var weg = Alle(s, name).Where(o => Passt(o, filter)).ToList();
            foreach (var o in weg) liste.Remove(o);
            return weg.Count == 0 ? NichtGefunden(name, filter) : Results.Ok();
        });
    }

    /// <summary>Delete by the Id of the object in the body.</summary>
    public static async Task<IResult> LoeschenBody(Store s, HttpRequest req, bool auth, string name)
    {
        var o = await Store.ReadBody(req);
        return Loeschen(s, req, auth, name, F("Id", Store.Long(o, "Id")));
    }

    public static void Mischen(JsonObject ziel, JsonObject quelle)
    {
        foreach (var (k, v) in quelle.ToList())
            if (!string.Equals(k, "Id", StringComparison.OrdinalIgnoreCase) || Store.Long(ziel, "Id") == 0) ziel[k] = v?.DeepClone();
    }

    private static IResult Ergebnis(JsonObject o, Antwort antwort) => antwort switch
    {
        Antwort.Id => Results.Text(Store.Long(o, "Id").ToString(CultureInfo.InvariantCulture), "application/json"),
        Antwort.Objekt => Store.Json(o.DeepClone()),
        _ => Results.Ok(),
    };

    /// <summary>Plain text reply (not JSON-quoted).</summary>
    public static IResult Text(string? text) => Results.Text(text ?? string.Empty, "text/plain; charset=utf-8");

    public static IResult Zahl(object zahl) => Results.Text(Convert.ToString(zahl, CultureInfo.InvariantCulture)!, "application/json");
}
