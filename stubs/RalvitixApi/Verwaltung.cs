// Stand-in for the Ralvitix API server: controllers "Verwaltung" (admin users and groups) and "TaskScheduler" (folders and tasks kept in the store).
using System.Text.Json.Nodes;
using static RalvitixApi.Stub.Crud;

namespace RalvitixApi.Stub;

public static class Verwaltung
{
    public static void Map(WebApplication app, Store store)
    {
        var g = app.MapGroup("/Verwaltung");
        g.MapPost("/SetUserInitial", (HttpRequest r) => Anlegen(store, r, true, "Verwaltung", setze: o =>
            Alle(store, "Verwaltung").Any(v => Store.Str(v, "Login") == Store.Str(o, "Login")) ? "Login gibt es schon" : null));
        // json VerwaltungsUser {Login, Passwort} -> the user with LetztesLogin set (401 if wrong)
        g.MapPost("/Login", async (HttpRequest r) =>
        {
            if (Auth(store, r, true) is IResult a) return a;
            var b = await Store.ReadBody(r);
            return store.Change(_ =>
            {
                var u = Alle(store, "Verwaltung").FirstOrDefault(v => Store.Str(v, "Login") == Store.Str(b, "Login") && Store.Str(v, "Passwort") == Store.Str(b, "Passwort") && Store.Str(v, "Status") != "false");
                if (u is null) return Store.Unauthorized("Login falsch");
                u["LetztesLogin"] = Store.Now();
                return Store.Json(u.DeepClone());
            });
        });
        g.MapGet("/GetVerwaltungsAnwender/{firmenId:long}", (long firmenId, HttpRequest r) => Liste(store, r, true, "Verwaltung", F("FirmenId", firmenId)));
        g.MapGet("/GetVerwaltungsGruppen/{firmenId:long}", (long firmenId, HttpRequest r) => Liste(store, r, true, "VerwaltungGruppen", F("FirmenId", firmenId)));
        g.MapPost("/SetNeueGruppe", (HttpRequest r) => Anlegen(store, r, true, "VerwaltungGruppen"));
        g.MapPost("/UpdateGruppe", (HttpRequest r) => Aendern(store, r, true, "VerwaltungGruppen"));
        g.MapPost("/UpdateAnwender", (HttpRequest r) => Aendern(store, r, true, "Verwaltung"));
        g.MapPost("/DeleteAnwender", (HttpRequest r) => LoeschenBody(store, r, true, "Verwaltung"));

        // TaskScheduler: the user must be a known scheduler user (TaskSchedulerUser {Server, Login, Passwort})
        var t = app.MapGroup("/TaskScheduler");
        t.MapPost("/CheckAccess", async (HttpRequest r) => await Zugang(store, r) ?? Results.Ok());
        t.MapPost("/GetFolder", async (HttpRequest r) => await Zugang(store, r) ?? Liste(store, r, true, "TaskSchedulerFolder"));
        t.MapPost("/GetFolderTasks/{folder}", async (string folder, HttpRequest r) => await Zugang(store, r) ?? Liste(store, r, true, "TaskSchedulerTasks", F("Ordner", folder)));
    }

    private static async Task<IResult?> Zugang(Store store, HttpRequest r)
    {
        if (Auth(store, r, true) is IResult a) return a;
        var b = await Store.ReadBody(r);
        return store.Read(_ => Alle(store, "TaskSchedulerUser").Any(u => Store.Str(u, "Login") == Store.Str(b, "Login") && Store.Str(u, "Passwort") == Store.Str(b, "Passwort")))
            ? null : Results.Text("Kein Zugriff auf die Aufgabenplanung", statusCode: 403);
    }
}
