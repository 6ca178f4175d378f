// Stand-in for the Ralvitix API server: controller "Monitoring" (computers of a firm, monitoring services, service status reports).
using static RalvitixApi.Stub.Crud;

namespace RalvitixApi.Stub;

public static class Monitoring
{
    public static void Map(WebApplication app, Store store)
    {
        var g = app.MapGroup("/Monitoring");
        g.MapGet("/GetAlleRechner/{firmenId:long}", (long firmenId, HttpRequest r) => Liste(store, r, true, "Monitoring", F("FirmenId", firmenId)));
        g.MapGet("/GetRechner/{firmenId:long}/{rechnerId:long}", (long firmenId, long rechnerId, HttpRequest r) => Eins(store, r, true, "Monitoring", F("FirmenId", firmenId), F("Id", rechnerId)));
        g.MapGet("/GetAlleMonitoringDienste", (HttpRequest r) => Liste(store, r, true, "MonitoringDienste"));
        g.MapPost("/SetRechner", (HttpRequest r) => Speichern(store, r, true, "Monitoring"));
        // ServiceStatusReport: the latest report per firm and service replaces the earlier one
        g.MapPost("/SetServiceStatus", (HttpRequest r) => Speichern(store, r, true, "ServiceStatus", Antwort.Ok, "FirmenId", "ServiceName"));
        g.MapPost("/DeleteRechner", (HttpRequest r) => LoeschenBody(store, r, true, "Monitoring"));
    }
}
