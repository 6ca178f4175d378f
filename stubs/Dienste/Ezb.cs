// Stand-in for the ECB reference-rate files (GET /ezb/stats/eurofxref/eurofxref-hist.xml and eurofxref-daily.xml) built from seeded rates.
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace Dienste.Stub;

public static class Ezb
{
    private static readonly XNamespace Gesmes = "http://www.gesmes.org/xml/2002-08-01";
    private static readonly XNamespace Kurse = "http://www.ecb.int/vocabulary/2002-08-01/eurofxref";

    public static void Map(WebApplication app, JsonObject seed)
    {
        // seed: { "rates": { "yyyy-MM-dd": { "USD": "1.0945", ... } } }; the ECB lists the newest day first
        var tage = seed["rates"]!.AsObject().OrderByDescending(t => t.Key, StringComparer.Ordinal).ToList();
        app.MapGet("/ezb/stats/eurofxref/eurofxref-hist.xml", () => Datei(tage));
        app.MapGet("/ezb/stats/eurofxref/eurofxref-daily.xml", () => Datei(tage.Take(1)));
    }

    private static IResult Datei(IEnumerable<KeyValuePair<string, JsonNode?>> tage)
    {
        var dokument = new XDocument(new XDeclaration("1.0", "UTF-8", null),
            new XElement(Gesmes + "Envelope", new XAttribute(XNamespace.Xmlns + "gesmes", Gesmes), new XAttribute("xmlns", Kurse),
                new XElement(Gesmes + "subject", "Reference rates"),
                new XElement(Gesmes + "Sender", new XElement(Gesmes + "name", "European Central Bank")),
                new XElement(Kurse + "Cube", tage.Select(t => new XElement(Kurse + "Cube", new XAttribute("time", t.Key),
                    t.Value!.AsObject().Select(k => new XElement(Kurse + "Cube", new XAttribute("currency", k.Key), new XAttribute("rate", k.Value!.ToString()))))))));
        return Results.Text(dokument.Declaration + "\n" + dokument.Root, "text/xml; charset=utf-8");
    }
}
