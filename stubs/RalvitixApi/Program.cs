// Stand-in for the Ralvitix API server: start-up, arguments, request log, route registration.
// Usage: dotnet run --project stubs/RalvitixApi -- [<port> | --port <port>] [--seed <file>] [--data <dir>]
using System.Net;
using RalvitixApi.Stub;

int port = 5099;
string seed = Environment.GetEnvironmentVariable("RALVITIX_STUB_SEED") is { Length: > 0 } s ? s : Path.Combine(AppContext.BaseDirectory, "seed.json");
string dataDir = AppContext.BaseDirectory;
for (int i = 0; i < args.Length; i++)
{
    string Next() => i + 1 < args.Length ? args[++i] : throw new ArgumentException($"{args[i]} needs a value");
    switch (args[i])
    {
        case "--port": port = int.Parse(Next()); break;
        case "--seed": seed = Next(); break;
        case "--data": dataDir = Next(); break;
        default:
            if (!int.TryParse(args[i], out port)) { Console.Error.WriteLine($"Unknown argument '{args[i]}'"); return 2; }
            break;
    }
}

var store = new Store(seed, dataDir);
var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = [] });
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));
builder.Services.AddSingleton(store);
var app = builder.Build();

app.Use(async (ctx, next) =>
{
    await next();
    Console.WriteLine($"{DateTime.Now:HH:mm:ss} {ctx.Request.Method} {ctx.Request.Path} -> {ctx.Response.StatusCode}");
});

Firmen.Map(app, store);
KonfigParameter.Map(app, store);
Logging.Map(app, store);
Statistik.Map(app, store);
FirmenKunden.Map(app, store);
FirmenKunden.MapKonverter(app, store);
// the other client groups
foreach (var map in new Action<WebApplication, Store>[] { Preislisten.Map, Nummernkreise.Map, Adressarten.Map, ERechnung.Map, Mails.Map, MailTemplates.Map,
    Betriebssysteme.Map, Branchen.Map, Buchungsschluessel.Map, Dateiarten.Map, DokumentenSoftware.Map, FirmenAnwender.Map, FirmenServiceUpdate.Map, Hilfe.Map,
    KaConnect.Map, Leistungserfassung.Map, LizenzModule.Map, Lohn.Map, Monitoring.Map, Parser.Map, RemoteAccounts.Map, Rundmeldungen.Map, Verwaltung.Map })
    map(app, store);
Konten.Map(app, store);
Warteschlangen.Map(app, store); // manual API fetch (queue registration, OAuth refresh)
Kontenrahmen.Map(app, store);
Kontenrevision.Map(app, store); // account revision (plain text reply)
Laender.Map(app, store);

Console.WriteLine($"Ralvitix API stub on http://127.0.0.1:{port}/  seed: {store.SeedPath}  state: {store.StatePath}");
app.Run();
return 0;
