/*
 * Talks to a cloud ERP REST API over HTTP. It obtains an OAuth 2.0 client-credentials token,
 * checks with a one-item request that a tenant can be read, and pages through sales invoices in a
 * date range. Each call builds and disposes its own HttpClient from ErzeugeHttpClient, so no
 * connection or header state carries over between calls. The only shared state is the Logger and
 * AbbruchToken properties, which the caller sets before calling. The invoice fetch reads its
 * bearer token from the configuration object, not from the token result. Failures come back as
 * result objects and log lines, except when a later invoice page fails or a request throws while
 * no cancellation is pending.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.LogikCS.Tools.Logger;


namespace Ralvitix.LogikCS.Tools
{
    /// <summary>
    /// Anbindung an die JTL-Cloud-API (REST) zum Datenimport in Ralvitix.
    ///
    ///  - Authentifizierung: OAuth 2.0 Client Credentials ("grant_type": "client_credentials",
    ///    "client_id", "client_secret") an "https://auth.jtl-cloud.com/oauth2/token". Das zurueckgelieferte
    ///    Bearer-Token wird als "Authorization: Bearer &lt;Token&gt;" gesendet.
    ///  - Mandant: wird als HTTP-Header "x-tenant-id" mitgesendet.
    ///  - Abruf von Rechnungen: "GET /v2/sales-invoices" mit den Query-Parametern
    ///    pageNumber / pageSize / salesInvoiceDateAfter / salesInvoiceDateBefore.
    /// </summary>
    public class JtlCloudApi
    {
        /// <summary>
        /// Seitengroesse fuer den Rechnungsabruf.
        /// </summary>
        private const int SEITEN_GROESSE = 100;

        /// <summary>
        /// Optionaler Logger. Wird vom aufrufenden Service gesetzt.
        /// </summary>
        public ILogger Logger { get; set; }

        /// <summary>
        /// Liefert einen frisch konfigurierten <see cref="HttpClient"/> (automatische Dekompression).
        /// </summary>
        private static HttpClient ErzeugeHttpClient()
        {
            // Disposing the client also disposes this handler, so every caller wraps the client in
            // a using.
            var handler = new HttpClientHandler
            {
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
            };

            // A request running past 60 seconds is cancelled with an exception, which each
            // caller's catch or filter then handles.
            return new HttpClient(handler)
            {
                Timeout = TimeSpan.FromSeconds(60)
            };
        }

        /// <summary>
        /// Kuerzt langen Text fuers Logging.
        /// </summary>
        private static string Kuerze(string text, int max)
        {
            // Null or empty input yields an empty string, so log messages never show null.
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            // Example: with max 500, an 800-character body becomes its first 500 characters plus
            // the ellipsis, 501 characters in all.
            return text.Length <= max ? text : text.Substring(0, max) + "…";
        }

        /// <summary>
        /// Holt ein OAuth-2.0-Access-Token ueber den Client-Credentials-Flow.
        /// Zunaechst werden die Zugangsdaten per HTTP-Basic-Header gesendet, bei einem 401
        /// erneut im form-urlencoded Body.
        /// </summary>
        /// <param name="clientId">OAuth-Client-ID</param>
        /// <param name="clientSecret">OAuth-Client-Secret</param>
        /// <returns>Token-Ergebnis (Erfolg bzw. Fehlerbeschreibung)</returns>
        public JtlTokenErgebnis HoleZugriffsToken(string clientId, string clientSecret)
        {
            var ergebnis = new JtlTokenErgebnis();

            // Missing credentials return at once without any request, with only FehlerBody set.
            if (string.IsNullOrWhiteSpace(clientId) || string.IsNullOrWhiteSpace(clientSecret))
            {
                ergebnis.FehlerBody = "client oder secret fehlt.";
                return ergebnis;
            }

            // 1. Versuch: Basic-Auth
            ergebnis = TokenAnfrageAusfuehren(clientId, clientSecret, mitBasicAuth: true);
            if (ergebnis.Erfolg)
                return ergebnis;

            // 2. Versuch: Zugangsdaten im Body
            if (ergebnis.StatusCode == 401)
            {
                // Only a 401 triggers the second attempt. Other status codes and exceptions leave
                // StatusCode at a value other than 401, so the first result is returned. The retry
                // result replaces the first one entirely.
                Logger?.Log("HoleZugriffsToken (JTL): Basic-Auth mit 401 abgelehnt, versuche Zugangsdaten im Body.", FehlerArten.INFO);
                ergebnis = TokenAnfrageAusfuehren(clientId, clientSecret, mitBasicAuth: false);
            }

            return ergebnis;
        }

        /// <summary>
        /// Fuehrt eine Token-Anfrage aus (mit Basic-Auth oder Body).
        /// </summary>
        private JtlTokenErgebnis TokenAnfrageAusfuehren(string clientId, string clientSecret, bool mitBasicAuth)
        {
            // AuthMethode tags the log lines so the two attempts can be told apart.
            var ergebnis = new JtlTokenErgebnis { AuthMethode = mitBasicAuth ? "basic" : "post" };

            using (var httpClient = ErzeugeHttpClient())
            {
                var felder = new List<string>
                {
                    "grant_type=client_credentials"
                };

                // The environment variable, when set, replaces the built-in token endpoint.
                var anfrage = new HttpRequestMessage(HttpMethod.Post, Environment.GetEnvironmentVariable("JTL_AUTH_TOKEN_URL") ?? "https://auth.jtl-cloud.com/oauth2/token");

                if (mitBasicAuth)
                {
                    // Each part is percent-encoded before being joined with ':' and
                    // Base64-encoded. This way a colon or other reserved character in the id or
                    // secret cannot shift the split point.
                    string paar = Convert.ToBase64String(Encoding.UTF8.GetBytes(
                        Uri.EscapeDataString(clientId) + ":" + Uri.EscapeDataString(clientSecret)));
                    anfrage.Headers.Authorization = new AuthenticationHeaderValue("Basic", paar);
                }
                else
                {
                    felder.Add("client_id=" + Uri.EscapeDataString(clientId));
                    felder.Add("client_secret=" + Uri.EscapeDataString(clientSecret));
                }

                // Example body in the second mode:
                // grant_type=client_credentials&client_id=…&client_secret=…, with each value
                // already escaped.
                anfrage.Content = new StringContent(string.Join("&", felder), Encoding.UTF8, "application/x-www-form-urlencoded");
                anfrage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                try
                {
                    HttpResponseMessage antwort = httpClient.SendAsync(anfrage).GetAwaiter().GetResult();
                    string body = antwort.Content.ReadAsStringAsync().GetAwaiter().GetResult();

                    // The status is stored before the success check so that HoleZugriffsToken can
                    // see a 401. If parsing later throws, a 2xx code stays here.
                    ergebnis.StatusCode = (int)antwort.StatusCode;

                    if (!antwort.IsSuccessStatusCode)
                    {
                        ergebnis.FehlerBody = Kuerze(body, 500);
                        Logger?.Log($"TokenAnfrageAusfuehren (JTL, {ergebnis.AuthMethode}): HTTP {ergebnis.StatusCode} {antwort.ReasonPhrase}. Body: {ergebnis.FehlerBody}", FehlerArten.ERROR);
                        return ergebnis;
                    }

                    // A body that is not a JSON object throws here and ends in the catch below.
                    JObject json = JObject.Parse(body);
                    ergebnis.AccessToken = json["access_token"]?.ToString() ?? string.Empty;
                    // A missing expires_in becomes 0.
                    ergebnis.ExpiresIn = json["expires_in"]?.Value<int?>() ?? 0;
                    ergebnis.Scope = json["scope"]?.ToString() ?? string.Empty;
                    // A 2xx answer without a non-blank access_token still counts as failure and
                    // gets its own FehlerBody.
                    ergebnis.Erfolg = !string.IsNullOrWhiteSpace(ergebnis.AccessToken);

                    if(ergebnis.Erfolg)
                        Logger?.Log($"TokenAnfrageAusfuehren (JTL, {ergebnis.AuthMethode}): Token erhalten, gueltig {ergebnis.ExpiresIn}s, Scopes: {ergebnis.Scope}", FehlerArten.INFO);
                    else
                        ergebnis.FehlerBody = "Antwort ohne access_token.";
                }
                catch (Exception ex)
                {
                    ergebnis.FehlerBody = ex.GetType().Name + ": " + ex.Message;
                    Logger?.Log("TokenAnfrageAusfuehren (JTL, " + ergebnis.AuthMethode + "): " + ergebnis.FehlerBody, FehlerArten.ERROR);
                }
            }

            return ergebnis;
        }

        /// <summary>
        /// Prueft die Lesbarkeit des Mandanten (Header "x-tenant-id") mit einem minimalen Test-Abruf.
        /// </summary>
        public JtlZugriffErgebnis PruefeMandantenZugriff(string basisUrl, string accessToken, string tenant)
        {
            var ergebnis = new JtlZugriffErgebnis();

            using (var httpClient = ErzeugeHttpClient())
            {
                // Trimming the trailing slash avoids a double slash. One item on page one is
                // enough, because only the reported total is used.
                string url = basisUrl.TrimEnd('/') + "/v2/sales-invoices?pageNumber=1&pageSize=1";

                var anfrage = new HttpRequestMessage(HttpMethod.Get, url);
                anfrage.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                anfrage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                anfrage.Headers.TryAddWithoutValidation("x-tenant-id", tenant);

                try
                {
                    HttpResponseMessage antwort = httpClient.SendAsync(anfrage).GetAwaiter().GetResult();
                    string body = antwort.Content.ReadAsStringAsync().GetAwaiter().GetResult();

                    ergebnis.StatusCode = (int)antwort.StatusCode;

                    if (!antwort.IsSuccessStatusCode)
                    {
                        ergebnis.FehlerBody = Kuerze(body, 1000);
                        Logger?.Log(
                            $"PruefeMandantenZugriff (JTL): HTTP {ergebnis.StatusCode} {antwort.ReasonPhrase} fuer Mandant '{tenant}'. Body: {ergebnis.FehlerBody}",
                            FehlerArten.ERROR);
                        return ergebnis;
                    }

                    // A body that deserializes to null gives a total of 0 and still counts as
                    // success.
                    var seite = JsonConvert.DeserializeObject<JtlCloudSeite<JtlCloudRechnung>>(body);
                    ergebnis.AnzahlGesamt = seite?.Gesamt ?? 0;
                    ergebnis.Erfolg = true;
                    Logger?.Log(
                        $"PruefeMandantenZugriff (JTL): Mandant '{tenant}' lesbar, {ergebnis.AnzahlGesamt} Rechnung(en) insgesamt.",
                        FehlerArten.INFO);
                }
                catch (Exception ex)
                {
                    ergebnis.FehlerBody = ex.GetType().Name + ": " + ex.Message;
                    Logger?.Log("PruefeMandantenZugriff (JTL): " + ergebnis.FehlerBody, FehlerArten.ERROR);
                }
            }

            return ergebnis;
        }

        /// <summary>
        /// Holt alle Rechnungen im angegebenen Zeitraum, Seite fuer Seite.
        /// Ein gesetztes <see cref="AbbruchToken"/> bricht laufende HTTP-Anfragen ab.
        /// </summary>
        public async Task<List<JtlCloudRechnung>> GetTransactionAsync(DateTime datumVon, DateTime datumBis, ApiClientKonfiguration configuration)
        {
            var gesammelt = new List<JtlCloudRechnung>();

            // The token comes from the stored configuration, not from HoleZugriffsToken. Without
            // it, no request is made and an empty list is returned.
            string accessToken = LeseAccessToken(configuration);
            if (string.IsNullOrWhiteSpace(accessToken))
            {
                Logger?.Log("GetTransactionAsync (JTL): Kein Access-Token in der Konfiguration - Abruf nicht moeglich.", FehlerArten.ERROR);
                return gesammelt;
            }

            // Default-URL (Production)
            string basisUrl = string.IsNullOrWhiteSpace(configuration.ApiBaseUrl)
                ? "https://api.jtl-cloud.com/erp"
                : configuration.ApiBaseUrl.TrimEnd('/');

            Logger?.Log(
                $"GetTransactionAsync (JTL): Start. Zeitraum {datumVon:yyyy-MM-dd} bis {datumBis:yyyy-MM-dd}, Mandant '{configuration.tenant}'.",
                FehlerArten.INFO);

            // The registration cancels in-flight requests when AbbruchToken fires. The empty catch
            // swallows errors from a client that is already disposed. Because the inner using is
            // disposed first, the registration ends before the client does. With
            // CancellationToken.None the registration does nothing.
            using (var httpClient = ErzeugeHttpClient())
            using (AbbruchToken.Register(() =>
            {
                try
                {
                    httpClient.CancelPendingRequests();
                }
                catch
                {
                }
            }))
            {
                // Headers are set once on the client and sent with every page request.
                httpClient.DefaultRequestHeaders.Clear();
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                httpClient.DefaultRequestHeaders.TryAddWithoutValidation("Accept", "application/json");
                httpClient.DefaultRequestHeaders.TryAddWithoutValidation("x-tenant-id", configuration.tenant);

                int seite = 1;
                try
                {
                    while (true)
                    {
                        // Cancellation is checked before each page, and breaking out keeps the
                        // invoices already collected.
                        if (AbbruchToken.IsCancellationRequested)
                            break;

                        // The bounds are widened by one second each way, so an invoice stamped
                        // exactly at datumVon or datumBis still falls between the After and Before
                        // parameters. Example: a start of 00:00:00 becomes 23:59:59 of the day
                        // before. The "o" format emits an offset only for UTC or local DateTime
                        // kinds.
                        string von = datumVon.AddSeconds(-1).ToString("o");
                        string bis = datumBis.AddSeconds(1).ToString("o");

                        // The round-trip timestamps contain ':' and possibly '+', so they are
                        // escaped before going into the query.
                        string url = basisUrl + "/v2/sales-invoices"
                            + $"?pageNumber={seite}&pageSize={SEITEN_GROESSE}"
                            + $"&salesInvoiceDateAfter={Uri.EscapeDataString(von)}"
                            + $"&salesInvoiceDateBefore={Uri.EscapeDataString(bis)}";

                        HttpResponseMessage antwort = await httpClient.GetAsync(url).ConfigureAwait(false);
                        string body = await antwort.Content.ReadAsStringAsync().ConfigureAwait(false);

                        if (!antwort.IsSuccessStatusCode)
                        {
                            Logger?.Log(
                                $"GetTransactionAsync (JTL): Abruf fehlgeschlagen (Seite {seite}): {(int)antwort.StatusCode} {antwort.StatusCode}. Body (gekuerzt): " + Kuerze(body, 2000),
                                FehlerArten.ERROR);
                            // A failure on page 1 ends the loop quietly with an empty list. A
                            // failure on a later page throws, so the caller does not receive a
                            // partial list as if it were complete.
                            if (seite > 1)
                                throw new HttpRequestException($"GetTransactionAsync (JTL): Abruf fehlgeschlagen (Seite {seite}): {(int)antwort.StatusCode} {antwort.StatusCode}.");
                            break;
                        }

                        JtlCloudSeite<JtlCloudRechnung> data;
                        try
                        {
                            data = JsonConvert.DeserializeObject<JtlCloudSeite<JtlCloudRechnung>>(body);
                        }
                        catch (Exception ex)
                        {
                            Logger?.Log($"GetTransactionAsync (JTL): JSON-Parse-Fehler auf Seite {seite}: {ex.GetType().Name}. Body (gekuerzt): {Kuerze(body, 2000)}", FehlerArten.ERROR);
                            // Parse errors follow the same rule as HTTP errors, and throw rethrows
                            // the original exception.
                            if (seite > 1)
                                throw;
                            break;
                        }

                        // A missing or empty Items list ends paging, even if the flag below would
                        // say otherwise.
                        if (data?.Items == null || data.Items.Count == 0)
                            break;

                        gesammelt.AddRange(data.Items);

                        // The page's own flag, not a count comparison against SEITEN_GROESSE,
                        // decides whether another page is fetched.
                        if (!data.WeitereVorhanden)
                            break;

                        seite++;
                    }
                }
                catch (Exception) when (AbbruchToken.IsCancellationRequested)
                {
                    Logger?.Log($"GetTransactionAsync (JTL): HTTP-Anfrage durch Benutzer abgebrochen. Gesammelt: {gesammelt.Count}.", FehlerArten.INFO);
                }
            }

            Logger?.Log($"GetTransactionAsync (JTL): Ende. {gesammelt.Count} Rechnung(en) insgesamt.", FehlerArten.INFO);

            return gesammelt;
        }

        /// <summary>
        /// Liest das access_token aus der in der DB hinterlegten Konfiguration.
        /// </summary>
        private string LeseAccessToken(ApiClientKonfiguration configuration)
        {
            // A null configuration or a blank ApiToken gives an empty string, which
            // GetTransactionAsync treats as no token.
            if (string.IsNullOrWhiteSpace(configuration?.ApiToken))
                return string.Empty;

            // Token als JSON-Objekt (access_token, ...)
            try
            {
                // When the token is stored as a JSON object, its access_token field is used, and a
                // missing field gives an empty string. Text that is not a JSON object makes Parse
                // throw, and the stored value is then used as is.
                JObject json = JObject.Parse(configuration.ApiToken);
                return json["access_token"]?.ToString() ?? string.Empty;
            }
            catch
            {
                // Falls bereits ein reiner String hinterlegt wurde, diesen verwenden
                return configuration.ApiToken;
            }
        }

        /// <summary>
        /// Abbruch-Token vom aufrufenden Service. Bricht auch laufende HTTP-Aufrufe ab.
        /// </summary>
        public CancellationToken AbbruchToken { get; set; } = CancellationToken.None;
    }
}
