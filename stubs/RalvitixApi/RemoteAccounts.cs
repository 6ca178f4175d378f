// Stand-in for the Ralvitix API server: controller "RemoteAccounts" (remote desktop accounts, servers and clients of a firm).
using System.Text.Json.Nodes;
using static RalvitixApi.Stub.Crud;

namespace RalvitixApi.Stub;

public static class RemoteAccounts
{
    public static void Map(WebApplication app, Store store)
    {
        var g = app.MapGroup("/RemoteAccounts");
        // json RemoteLoginAccountDaten {SshUser, SshPasswort, StickNummer} -> the account (401 if wrong)
        g.MapPost("/Login", async (HttpRequest r) =>
        {
            if (Auth(store, r, true) is IResult a) return a;
            var b = await Store.ReadBody(r);
            var acc = store.Read(_ => Alle(store, "RemoteDesktopAccounts").FirstOrDefault(x => Store.Str(x, "SshUser") == Store.Str(b, "SshUser")
                && Store.Str(x, "SshPasswort") == Store.Str(b, "SshPasswort") && Store.Str(x, "StickNummer") == Store.Str(b, "StickNummer"))?.DeepClone() as JsonObject);
            if (acc is null) return Store.Unauthorized("Remote-Login falsch");
            acc["LoginOk"] = true;
            return Store.Json(acc);
        });
        g.MapGet("/GetAllUserAccounts", (HttpRequest r) => store.Bearer(r) is long f ? Liste(store, r, true, "RemoteDesktopAccounts", F("FirmenId", f)) : Store.Unauthorized());
        g.MapPost("/SetUserAccount", (HttpRequest r) => Anlegen(store, r, true, "RemoteDesktopAccounts", Antwort.Id, o => { if (Store.Long(o, "FirmenId") == 0) o["FirmenId"] = store.Bearer(r); return null; }));
        // json RemoteAccount {Id, SshKey} -> 200; only the key of the account with that Id changes (404 if unknown)
        g.MapPost("/SetSshKeyToAccount", async (HttpRequest r) =>
        {
            if (Auth(store, r, true) is IResult a) return a;
            var b = await Store.ReadBody(r);
            return store.Change(_ =>
            {
                if (Alle(store, "RemoteDesktopAccounts").FirstOrDefault(x => Store.Long(x, "Id") == Store.Long(b, "Id")) is not JsonObject acc) return NichtGefunden("RemoteDesktopAccounts", [F("Id", Store.Long(b, "Id"))]);
                acc["SshKey"] = Store.Str(b, "SshKey"); return Results.Ok();
            });
        });
        g.MapPost("/DeleteAccount/{id:long}", (long id, HttpRequest r) => Loeschen(store, r, true, "RemoteDesktopAccounts", F("Id", id)));
        g.MapGet("/GetRemoteServer/{id:long}", (long id, HttpRequest r) => Eins(store, r, true, "RemoteServer", F("Id", id)));
        g.MapPost("/SetRemoteServerFuerFirma/{firmenId:long}", (long firmenId, HttpRequest r) => Anlegen(store, r, true, "RemoteServer", Antwort.Id, o => { o["FirmenId"] = firmenId; return null; }));
        g.MapGet("/GetRemoteClientsFuerServer/{id:long}", (long id, HttpRequest r) => Liste(store, r, true, "RemoteClients", F("RemoteServerId", id)));
    }
}
