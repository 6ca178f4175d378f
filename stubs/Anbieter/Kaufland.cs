// Stand-in for the Kaufland Marketplace Seller API v2 under /kaufland: every signed call checks Shop-Client-Key and
// Shop-Signature = hex HMAC-SHA256(secret, "METHOD\nfull URL\nbody\ntimestamp"); GET v2/reports (check),
// POST v2/reports/bookings-new {date_from, date_to} → id_report, GET v2/reports/{id} → DONE + url, GET report-files/{id}.csv
// (unsigned; ';' CSV of the bookings with booking_date in the range, columns = the keys of the seeded rows).
// Seed "kaufland": {clients:[{key, secret}], bookings:[{booking_date, booking_text, order_number, amount, …}]}.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using static Anbieter.Stub.Hilfe;

namespace Anbieter.Stub;

public static class Kaufland
{
    public static void Map(WebApplication app, JsonObject seed)
    {
        var berichte = new List<(string von, string bis)>();
        async Task<(bool, string)> Signiert(HttpRequest r)
        {
            string body = await new StreamReader(r.Body).ReadToEndAsync();
            var c = Objekte(seed, "clients").FirstOrDefault(x => x["key"]?.ToString() == r.Headers["Shop-Client-Key"]);
            if (c is null) return (false, body);
            string eingabe = string.Join("\n", r.Method, $"{r.Scheme}://{r.Host}{r.Path}{r.QueryString}", body, r.Headers["Shop-Timestamp"].ToString());
            string soll = Convert.ToHexString(HMACSHA256.HashData(Encoding.UTF8.GetBytes(c["secret"]!.ToString()), Encoding.UTF8.GetBytes(eingabe))).ToLowerInvariant();
            return (soll == r.Headers["Shop-Signature"].ToString(), body);
        }
        IResult Unberechtigt() => Json(new JsonObject { ["message"] = "Unauthorized: signature invalid" }, 401);
        app.MapGet("/kaufland/v2/reports", async (HttpRequest r) => (await Signiert(r)).Item1 ? Json(new JsonObject { ["data"] = new JsonArray() }) : Unberechtigt());
        app.MapPost("/kaufland/v2/reports/bookings-new", async (HttpRequest r) =>
        {
            var (ok, body) = await Signiert(r);
            if (!ok) return Unberechtigt();
            var b = JsonNode.Parse(body);
            if (b?["date_from"] is null || b["date_to"] is null) return Fehler(400, "date_from/date_to required");
            int id;
            lock (berichte) { berichte.Add((b["date_from"]!.ToString(), b["date_to"]!.ToString())); id = berichte.Count; }
            return Json(new JsonObject { ["data"] = new JsonObject { ["id_report"] = id, ["status"] = "PENDING" } }, 202);
        });
        // Every report that exists is DONE on its first poll, while Kaufland can keep a report
        // PENDING for some time, so a client's wait-and-poll loop only ever runs one round against
        // this stub.
        app.MapGet("/kaufland/v2/reports/{id:int}", async (int id, HttpRequest r) =>
            !(await Signiert(r)).Item1 ? Unberechtigt()
            : id < 1 || id > berichte.Count ? Fehler(404, "report not found")
            : Json(new JsonObject { ["data"] = new JsonObject { ["id_report"] = id, ["status"] = "DONE", ["url"] = $"{r.Scheme}://{r.Host}/kaufland/report-files/{id}.csv" } }));
        app.MapGet("/kaufland/report-files/{id:int}.csv", (int id) =>
        {
            if (id < 1 || id > berichte.Count) return Results.NotFound();
            var (von, bis) = berichte[id - 1];
            var zeilen = Objekte(seed, "bookings").Where(b => string.CompareOrdinal(b["booking_date"]?.ToString()?[..10], von) >= 0 && string.CompareOrdinal(b["booking_date"]?.ToString()?[..10], bis) <= 0).ToList();
            var spalten = Objekte(seed, "bookings").SelectMany(b => b.Select(p => p.Key)).Distinct().ToList();
            string Feld(string? s) => s is null ? "" : s.Contains(';') || s.Contains('"') ? "\"" + s.Replace("\"", "\"\"") + "\"" : s;
            var csv = new StringBuilder(string.Join(";", spalten)).Append('\n');
            foreach (var z in zeilen) csv.Append(string.Join(";", spalten.Select(s => Feld(z[s]?.ToString())))).Append('\n');
            return Results.Text(csv.ToString(), "text/csv", Encoding.UTF8);
        });
    }
}
