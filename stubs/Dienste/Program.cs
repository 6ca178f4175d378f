// Stand-in for the outside services of the product (Kanboard, NextCloud, OpenAI, ECB, Microsoft Entra + Graph mail, ADDISON OneClick, remote login server): start-up and routes.
// Usage: dotnet Dienste.Stub.dll --port <http> [--https-port <https>] [--seed <dir>] [--data <dir>]
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json.Nodes;
using Dienste.Stub;

int port = 5199, httpsPort = 0;
string seedDir = Path.Combine(AppContext.BaseDirectory, "seed"), dataDir = AppContext.BaseDirectory;
for (int i = 0; i < args.Length; i++)
{
    string Next() => i + 1 < args.Length ? args[++i] : throw new ArgumentException($"{args[i]} needs a value");
    switch (args[i])
    {
        case "--port": port = int.Parse(Next()); break;
        case "--https-port": httpsPort = int.Parse(Next()); break;
        case "--seed": seedDir = Next(); break;
        case "--data": dataDir = Next(); break;
        default: Console.Error.WriteLine($"Unknown argument '{args[i]}'"); return 2;
    }
}
JsonObject Seed(string name) => JsonNode.Parse(File.ReadAllText(Path.Combine(seedDir, name + ".json")))!.AsObject();

var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = [] });
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
builder.WebHost.ConfigureKestrel(k =>
{
    k.Listen(IPAddress.Loopback, port);
    // Microsoft's sign-in library accepts only https authorities: own certificate for 127.0.0.1, public part in <data>/dienste-zertifikat.pem
    if (httpsPort > 0) k.Listen(IPAddress.Loopback, httpsPort, l => l.UseHttps(Zertifikat(dataDir)));
});
var app = builder.Build();
app.Use(async (ctx, next) =>
{
    await next();
    Console.WriteLine($"{DateTime.Now:HH:mm:ss} {ctx.Request.Method} {ctx.Request.Path}{ctx.Request.QueryString} -> {ctx.Response.StatusCode}");
});

Kanboard.Map(app, Seed("kanboard"));
NextCloud.Map(app, Seed("nextcloud"));
OpenAi.Map(app, Seed("openai"));
Ezb.Map(app, Seed("ezb"));
Graph.Map(app, Seed("graph"));
OneClick.Map(app, Seed("oneclick"));
RemoteLogin.Map(app, Seed("remotelogin"));

Console.WriteLine($"Dienste stub on http://127.0.0.1:{port}/" + (httpsPort > 0 ? $" and https://127.0.0.1:{httpsPort}/" : "") + $"  seed: {seedDir}");
app.Run();
return 0;

static X509Certificate2 Zertifikat(string dataDir)
{
    using var key = RSA.Create(2048);
    var req = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
    var san = new SubjectAlternativeNameBuilder();
    san.AddIpAddress(IPAddress.Loopback);
    san.AddDnsName("localhost");
    req.CertificateExtensions.Add(san.Build());
    req.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
    using var cert = req.CreateSelfSigned(DateTimeOffset.UtcNow.AddMinutes(-5), DateTimeOffset.UtcNow.AddDays(2));
    File.WriteAllText(Path.Combine(dataDir, "dienste-zertifikat.pem"), cert.ExportCertificatePem());
    return X509CertificateLoader.LoadPkcs12(cert.Export(X509ContentType.Pfx), null);
}
