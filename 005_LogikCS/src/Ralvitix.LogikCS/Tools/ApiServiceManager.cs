/*
 * Works out which external service an API base URL belongs to, then checks that service's
 * credentials or fetches a token from it, and stores the result on the passed configuration
 * object. ApiTypErkennen maps a URL to an ApiTyp by ordered substring tests. GetAnwendungsToken
 * reads credential values from a dictionary by case-insensitive key through HoleWertAusSchluessel,
 * then branches on ApiTyp to send one or more blocking HTTP requests. Most branches return on
 * their own; eBay and unmatched types fall through to a shared Basic-auth form POST sent by
 * HttpAnfrage on the inherited _client. LetzterHttpFehler and LetzterFehlerIstDauerhaft are
 * instance state that GetAnwendungsToken resets first, and that HttpAnfrage and the PayPal refresh
 * path fill, so callers read them after the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS;
using System.Net.Http;
using System.Text;
using System.Security.Cryptography;
using System.Net.Http.Headers;


namespace Ralvitix.LogikCS.Tools
{
    /// <summary>
    /// The easybill, Klarna, Stripe and shared fallback paths use _client and SetAuthToken from
    /// ApiBase, so headers set there stay on that client. The other branches create and dispose
    /// their own HttpClient on each call.
    /// </summary>
    public class ApiServiceManager : ApiBase
    {
        public bool eingeloggt {  get; set; }
        /// <summary>
        /// HTTP-Status- bzw. Anforderungsfehler des letzten Verbindungstests (leer, wenn kein
        /// Fehler oder der Test noch nicht gelaufen ist).
        /// </summary>
        public string LetzterHttpFehler { get; private set; } = string.Empty;

        /// <summary>
        /// Kennzeichnet, ob der letzte Verbindungsfehler dauerhaft ist (z.B. <c>401</c> oder <c>403</c>),
        /// sodass ein erneuter Versuch mit demselben Token nicht zu einem anderen Ergebnis führt.
        /// </summary>
        public bool LetzterFehlerIstDauerhaft { get; private set; }
        /// <summary>
        /// Hauptfunktion, welche den verwendeten API-Typ anhand von Sting überprüft und entsprechend weiterleitet
        /// </summary>
        /// <param name="apiBaseUrl"></param>
        /// <returns></returns>
        public ApiTyp ApiTypErkennen(string apiBaseUrl)
        {
            // Verwende eine case-unsensitive Überprüfung, um mit verschiedenen Groß-/Kleinschreibungen umzugehen

            if (string.IsNullOrWhiteSpace(apiBaseUrl))
            {
                // Null, empty and whitespace-only input stops here, so ToLowerInvariant below
                // never sees null.
                return ApiTyp.None;
            }

            // Konvertiere die URL in Kleinbuchstaben für einheitliche Vergleiche
            string lowerUrl = apiBaseUrl.ToLowerInvariant();

            if (lowerUrl.Contains("paypal")) { return ApiTyp.PayPal; }
            if (lowerUrl.Contains("ebay")) { return ApiTyp.Ebay; }
            if (lowerUrl.Contains("billbee")) { return ApiTyp.Billbee; }
            if (lowerUrl.Contains("easybill")) { return ApiTyp.easybill; }
            if (lowerUrl.Contains("myshopify")) { return ApiTyp.Shopify; }
            if (lowerUrl.Contains("klarna")) { return ApiTyp.Klarna; }
            if (lowerUrl.Contains("kaufland")) { return ApiTyp.Kaufland; }
            if (lowerUrl.Contains("otto")) { return ApiTyp.otto; }
            if (lowerUrl.Contains("stripe")) { return ApiTyp.Stripe; }
            // easyCredit und Mollie vor dem allgemeinen .Contains("api") prüfen, damit sie einen eigenen Typ erhalten.
            if (lowerUrl.Contains("easycredit")) { return ApiTyp.EasyCredit; }
            if (lowerUrl.Contains("mollie")) { return ApiTyp.Mollie; }
            // WooCommerce is recognised by its REST path rather than a host name, so a shop on any
            // domain is detected as long as the URL carries this path.
            if (lowerUrl.Contains("/wp-json/wc/v3")) { return ApiTyp.Woocommerce; }
            if (lowerUrl.Contains("etsy")) { return ApiTyp.Etsy; }
            if (lowerUrl.Contains("sevdesk")) { return ApiTyp.sevDesk; }
            if (lowerUrl.Contains("scalapay")) { return ApiTyp.Scalapay; }
            if (lowerUrl.Contains("jtl-cloud")) { return ApiTyp.JtlCloud; }
            if (lowerUrl.Contains("api")) { return ApiTyp.Api; }

            // Also returned for URLs with no known term. GetAnwendungsToken then treats None like
            // eBay and sends the shared fallback request.
            return ApiTyp.None; // Falls keiner der Begriffe gefunden wird
        }
        /// <summary>
        /// Hauptfunktion zur Erstellung des OAuth2 Tokens welche die entsprechenden Parameter aus der von der Datenbank in .Net geladenen
        /// Kunden/Anbindungen auswählt und abhängig von ApiTyp die benötigten Daten an die benötigte Funktion weitergibt. Zusätzlich wird,
        /// wenn ein Refresh Token existiert, das Token über diesen erneuert 
        /// </summary>
        /// <param name="parameterWerte"></param>
        /// <param name="apiTyp"></param>
        /// <returns></returns>
        public Boolean GetAnwendungsToken(Dictionary<String, String> parameterWerte, ApiTyp apiTyp, Ralvitix.ModelsCS.ApiClientKonfiguration configuration)
        {
            // Clears the error state left by an earlier call. Only HttpAnfrage and the PayPal
            // refresh path set it again, so a failure in another branch leaves both properties
            // empty and reports through configuration.Warnung, or not at all.
            LetzterHttpFehler = string.Empty;
            LetzterFehlerIstDauerhaft = false;
            // Parameter sicher aufteilen
            if (parameterWerte == null || parameterWerte.Count == 0)
            {
                // Returns before any network call and before configuration is touched.
                return false; // Sicherheitsprüfung für leere oder null-Werte
            }

            // Keys and values are copied into two lists in the same order, so index i in keyListe
            // belongs to index i in werteListe, which HoleWertAusSchluessel relies on.
            List<string> keyListe = parameterWerte.Keys.ToList();
            List<string> werteListe = keyListe.Select(key => parameterWerte[key]).ToList();

            // This value is only checked for presence here. Later it serves only as the fallback
            // host for the PayPal refresh path; request URLs are built from name instead.
            string url = HoleWertAusSchluessel("url", keyListe, werteListe);
            if (string.IsNullOrWhiteSpace(url))
            {
                // Fallback: Host als ApiBaseUrl statt als url
                url = HoleWertAusSchluessel("ApiBaseUrl", keyListe, werteListe);
                if (string.IsNullOrWhiteSpace(url))
                {
                    // Fails when neither "url" nor "ApiBaseUrl" holds a non-blank value.
                    return false; // Sicherheitsprüfung für leere oder null-Werte
                }
            }

            // Initialisiere Variablen vor dem switch
            string urlanfrage = string.Empty;
            // urlanfrage and parameter are filled by the out parameters of TokenAnfrage in the
            // Api, Klarna, PayPal and eBay branches. The shared tail after the switch sends them
            // for eBay and unmatched types.
            string parameter = string.Empty;
            string credentials = string.Empty;
            HttpRequestMessage request = new HttpRequestMessage();
            HttpResponseMessage response = new HttpResponseMessage();
            StringContent content = new StringContent(parameter,Encoding.UTF8,"application/json");

            // erster Parameter ist allgemein Name der Credentialen für den Fall, dass es kein RefreshToken gibt, also die Anwendung selbst einen neuen Token beschaffen muß
            string name = HoleWertAusSchluessel(keyListe.ElementAt(0), keyListe, werteListe);

            // zweiter und dritter Parameter variiert und der holt sich normalerweise die Credentialen Clientsecret und ClientID.
            string parameter2 = HoleWertAusSchluessel("client", keyListe, werteListe);
            // A missing key yields "" rather than null. For example, without a "secret" entry
            // parameter3 is "", and Basic credentials built from it encode "client:" with an empty
            // secret.
            string parameter3 = HoleWertAusSchluessel("secret", keyListe, werteListe);

            // von billbee und woocommerce benötigter Key für die Anwendung
            string parameter4 = HoleWertAusSchluessel("key", keyListe, werteListe);

            // bei Shopify wird direkt ein token als private App hinterlegt
            string parameter5 = HoleWertAusSchluessel("token", keyListe, werteListe);

            // URL-Schema an den API-Basispfad anhängen, falls nicht bereits vorhanden
            if (!string.IsNullOrWhiteSpace(name) &&
                !name.StartsWith("http://", StringComparison.OrdinalIgnoreCase) &&
                !name.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                name = "https://" + name.TrimStart('/');
                if (configuration != null)
                    configuration.ApiBaseUrl = name;
            }

            switch (apiTyp)
            {
                case ApiTyp.Api:
                    // Returns Base64 of "client:secret" in UTF-8 (nutzeAscii is false) and sets
                    // urlanfrage to name + "/oauth/token" and parameter to the client-credentials
                    // grant string.
                    credentials = TokenAnfrage(out urlanfrage, out parameter, "grant_type=client_credentials", name, "/oauth/token", parameter2, parameter3, false);

                    request = new HttpRequestMessage(HttpMethod.Post, urlanfrage)
                    {
                        Content = new StringContent(parameter, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded")
                    };
                    request.Headers.TryAddWithoutValidation("Authorization", $"Basic {credentials}");
                    request.Headers.TryAddWithoutValidation("Accept", "application/json");

                    using (HttpClient clientjwt = new HttpClient())
                    {
                        // Blocks on .Result. On success the whole response body, not just the
                        // access token, goes into configuration.ApiToken; on any non-success
                        // status ApiToken is cleared.
                        HttpResponseMessage jwtresponse = clientjwt.SendAsync(request).Result;
                        if (jwtresponse.IsSuccessStatusCode)
                        {
                            configuration.ApiToken = jwtresponse.Content.ReadAsStringAsync().Result;
                            return true;
                        }
                        else
                        {
                            configuration.ApiToken = null;
                            return false;
                        }
                    }

                // ---------------------------------------------------
                // easyCredit (Ratenkauf-Transaktionen)
                // Auth: HTTP Basic Auth (Base64(client:secret))
                // Kein OAuth2 Token-Exchange
                // ---------------------------------------------------
                case ApiTyp.EasyCredit:
                {
                    // ASCII encoding turns any non-ASCII character in client or secret into '?'
                    // before Base64. No token is exchanged: the GET below is itself the credential
                    // check.
                    string easyCreditKey = Convert.ToBase64String(Encoding.ASCII.GetBytes($"{parameter2}:{parameter3}"));
                    urlanfrage = $"{name.TrimEnd('/')}/api/merchant/v3/transaction";

                    using (HttpClient clientEC = new HttpClient())
                    {
                        request = new HttpRequestMessage(HttpMethod.Get, urlanfrage);
                        request.Headers.TryAddWithoutValidation("Authorization", $"Basic {easyCreditKey}");
                        request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                        request.Headers.TryAddWithoutValidation("User-Agent", "ralvitix");
                        HttpResponseMessage easyCreditResponse = clientEC.SendAsync(request).Result;
                        if (easyCreditResponse.IsSuccessStatusCode)
                        {
                            // On success the transaction list returned by the check is what is
                            // stored as ApiToken.
                            configuration.ApiToken = easyCreditResponse.Content.ReadAsStringAsync().Result;
                            return true;
                        }
                        else
                        {
                            configuration.ApiToken = null;
                            return false;
                        }
                    }
                }

                // ---------------------------------------------------
                // Mollie — Zugriffstoken oder API-Key als Bearer
                // ---------------------------------------------------
                case ApiTyp.Mollie:
                {
                    // Key-Auswahl: ein OAuth-Zugriffstoken ("access_...") hat Vorrang, danach der API-Key.
                    string accessToken = !string.IsNullOrWhiteSpace(parameter5) && parameter5.StartsWith("access_", StringComparison.Ordinal) ? parameter5
                                         : !string.IsNullOrWhiteSpace(parameter3) && parameter3.StartsWith("access_", StringComparison.Ordinal) ? parameter3
                                         : string.Empty;
                    // Precedence example: token empty, key "k1", secret "access_x" gives
                    // accessToken "access_x", which then wins over "k1". Without any "access_"
                    // value the order is key, then configuration.ApiKey, then secret.
                    string molliekey = !string.IsNullOrWhiteSpace(accessToken) ? accessToken
                                       : !string.IsNullOrWhiteSpace(parameter4) ? parameter4
                                       : !string.IsNullOrWhiteSpace(configuration?.ApiKey) ? configuration.ApiKey
                                       : parameter3; // alter Fallback auf den Sekundär-Credential-Slot
                    // Fails before any request when every candidate is blank.
                    if (string.IsNullOrWhiteSpace(molliekey))
                    {
                        configuration.ApiToken = null;
                        return false;
                    }

                    // Falls back to the public API host when name is blank, and otherwise strips a
                    // trailing slash so the check path joins cleanly.
                    string molliebase = string.IsNullOrWhiteSpace(name) ? "https://api.mollie.com" : name.TrimEnd('/');
                    // Bei einem OAuth-Zugriffstoken wird gegen /v2/organizations/me geprüft, sonst gegen /v2/methods.
                    string molliecheckpfad = !string.IsNullOrWhiteSpace(accessToken) ? "/v2/organizations/me" : "/v2/methods";

                    using (HttpClient client = new HttpClient())
                    {
                        // Caps the check at 30 seconds instead of HttpClient's default timeout.
                        client.Timeout = TimeSpan.FromSeconds(30);
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", molliekey);
                        client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                        client.DefaultRequestHeaders.UserAgent.ParseAdd("TaxPilot-MollieAdapter/1.0");

                        request = new HttpRequestMessage(HttpMethod.Get, $"{molliebase}{molliecheckpfad}");
                        HttpResponseMessage mresp = client.SendAsync(request).Result;
                        if (mresp.IsSuccessStatusCode)
                        {
                            // On success ApiToken holds the access token if one was found, else
                            // the "token" value, else the check response body. configuration.token
                            // receives only the access token or the "token" value, which may be
                            // empty.
                            configuration.ApiKey = molliekey;
                            configuration.ApiBaseUrl = molliebase;
                            configuration.ApiToken = !string.IsNullOrEmpty(accessToken) ? accessToken
                                : !string.IsNullOrEmpty(parameter5) ? parameter5
                                : mresp.Content.ReadAsStringAsync().Result;
                            configuration.token = !string.IsNullOrEmpty(accessToken) ? accessToken : parameter5;
                            return true;
                        }
                        else
                        {
                            configuration.ApiToken = null;
                            return false;
                        }
                    }
                }

                // ---------------------------------------------------
                // Scalapay — Token als Bearer
                // Wir speichern das Ergebnis im ApiToken-Slot.
                // ---------------------------------------------------
                case ApiTyp.Scalapay:
                {
                    // Scalapay needs the "token" entry; without it the branch fails before any
                    // request.
                    if (string.IsNullOrWhiteSpace(parameter5))
                    {
                        configuration.ApiToken = null;
                        return false;
                    }

                    string scalapayBase = string.IsNullOrWhiteSpace(name) ? "https://api.scalapay.com" : name.TrimEnd('/');
                    using (HttpClient client = new HttpClient())
                    {
                        client.Timeout = TimeSpan.FromSeconds(30);
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", parameter5);
                        client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                        // Verbindungstest: reporting/payouts als GET; ?size=1 minimiert die Antwortgroesse.
                        request = new HttpRequestMessage(HttpMethod.Get, $"{scalapayBase}/v1/reporting/payouts?size=1&page=0");
                        // The same token is used as the Bearer key for this check and, on success,
                        // is stored unchanged below.
                        HttpResponseMessage sresp = client.SendAsync(request).Result;
                        if (sresp.IsSuccessStatusCode)
                        {
                            // Stores the base URL without a trailing slash and the token in both
                            // ApiToken and token.
                            configuration.ApiBaseUrl = scalapayBase;
                            configuration.ApiToken = parameter5;
                            configuration.token = parameter5;
                            return true;
                        }
                        else
                        {
                            configuration.ApiToken = null;
                            return false;
                        }
                    }
                }

                // ---------------------------------------------------
                // JTL-Cloud — OAuth 2.0 Client-Credentials + Mandanten-Prüfung
                // ---------------------------------------------------
                case ApiTyp.JtlCloud:
                {
                    // The tenant value is read only for this service and is required together with
                    // client and secret.
                    string mandantWert = HoleWertAusSchluessel("tenant", keyListe, werteListe);
                    if (!string.IsNullOrWhiteSpace(parameter2) && !string.IsNullOrWhiteSpace(parameter3)
                        && !string.IsNullOrWhiteSpace(mandantWert))
                    {
                        // The base URL is used only for the tenant check. The token request gets
                        // just client and secret.
                        string jtlBaseOhneSlash = string.IsNullOrWhiteSpace(name)
                            ? "https://api.jtl-cloud.com/erp"
                            : name.TrimEnd('/');
                        var jtlApi = new JtlCloudApi();
                        // This is a two-step check: the token request must succeed before the
                        // tenant read is tried. Either failure puts the HTTP status and error body
                        // into Warnung and clears ApiToken.
                        var jtlErgebnis = jtlApi.HoleZugriffsToken(parameter2, parameter3);
                        if (!jtlErgebnis.Erfolg)
                        {
                            configuration.ApiToken = null;
                            configuration.Warnung = $"JTL-Cloud: Token-Anfrage fehlgeschlagen (HTTP {jtlErgebnis.StatusCode}). {jtlErgebnis.FehlerBody}";
                            return false;
                        }
                        var jtlMandantErgebnis = jtlApi.PruefeMandantenZugriff(jtlBaseOhneSlash, jtlErgebnis.AccessToken, mandantWert);
                        if (!jtlMandantErgebnis.Erfolg)
                        {
                            configuration.ApiToken = null;
                            configuration.Warnung = $"JTL-Cloud: Token erhalten, aber Lesezugriff auf den Mandanten '{mandantWert}' fehlgeschlagen (HTTP {jtlMandantErgebnis.StatusCode}). {jtlMandantErgebnis.FehlerBody}";
                            return false;
                        }
                        // On success ApiToken becomes compact JSON with only access_token and
                        // expires_in, the same shape the OTTO service-partner path writes.
                        configuration.ApiBaseUrl = jtlBaseOhneSlash;
                        configuration.tenant = mandantWert;
                        // Im Erfolgsfall ein JSON-Objekt mit access_token/expires_in ablegen.
                        configuration.ApiToken = new Newtonsoft.Json.Linq.JObject
                        {
                            ["access_token"] = jtlErgebnis.AccessToken,
                            ["expires_in"] = jtlErgebnis.ExpiresIn,
                        }.ToString(Newtonsoft.Json.Formatting.None);
                        return true;
                    }
                    // Reached when any of client, secret or tenant is blank.
                    configuration.ApiToken = null;
                    configuration.Warnung = "JTL-Cloud: client, secret oder tenant fehlt in den Zugangsdaten.";
                    return false;
                }

                // ---------------------------------------------------
                // Etsy — Access-Token über den hinterlegten Refresh-Token erneuern.
                // ---------------------------------------------------
                case ApiTyp.Etsy:
                {
                    // Here the "token" entry acts as the refresh token and "client" as the client
                    // id passed to the refresh call.
                    string etsytoken = parameter5; // Refresh-Token
                    if (string.IsNullOrWhiteSpace(etsytoken))
                    {
                        configuration.ApiToken = null;
                        return false;
                    }

                    // Item1 of the result becomes ApiToken and Item2 becomes configuration.token.
                    // An empty Item1 counts as failure.
                    var etsyResult = new EtsyApi { BasisUrl = name }.RefreshZugriffsToken(parameter2, etsytoken);
                    if (string.IsNullOrEmpty(etsyResult.Item1))
                    {
                        configuration.ApiToken = null;
                        return false;
                    }
                    configuration.token = etsyResult.Item2;
                    configuration.ApiToken = etsyResult.Item1;
                    return true;
                }

                case ApiTyp.Stripe:
                        // The secret is used as the Bearer key. It is set on the shared _client's
                        // default headers, so it stays on that client for later requests sent
                        // through it.
                        _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", parameter3);
                        request = new HttpRequestMessage(HttpMethod.Get, $"{name}/v1/account"); // Minimal-Check
                        response = _client.SendAsync(request).Result;
                        if (response.IsSuccessStatusCode)
                        {
                            // On success the account response body is stored as ApiToken.
                            configuration.ApiToken = response.Content.ReadAsStringAsync().Result;
                            return true;
                        }
                        else
                        {
                            configuration.ApiToken = null;
                            return false;
                        }

                    case ApiTyp.otto:
                    {
                        // ---------------------------------------------------
                        // OTTO Service-Partner
                        // Sind installationId und appId gesetzt, wird mit den zentralen
                        // Zugangsdaten aus den Umgebungsvariablen OTTO_CENTRAL_CLIENT_ID/_SECRET
                        // ein Developer-Token und daraus ein Merchant-Access-Token geholt.
                        // Ohne sie greift der bisherige Pfad (client:secret).
                        // ---------------------------------------------------
                        var ottoInstallationId = HoleWertAusSchluessel("installationId", keyListe, werteListe);
                        var ottoAppId = HoleWertAusSchluessel("appId", keyListe, werteListe);

                        // The service-partner path runs only when both installationId and appId
                        // are non-blank; otherwise the client:secret path below runs.
                        if (!string.IsNullOrWhiteSpace(ottoInstallationId) &&
                            !string.IsNullOrWhiteSpace(ottoAppId))
                        {
                            // The central credentials are read from the environment on each call,
                            // so a change takes effect without a restart.
                            var ottoSwitchClientId = Environment.GetEnvironmentVariable("OTTO_CENTRAL_CLIENT_ID");
                            var ottoSwitchClientSecret = Environment.GetEnvironmentVariable("OTTO_CENTRAL_CLIENT_SECRET");
                            if (string.IsNullOrWhiteSpace(ottoSwitchClientId) ||
                                string.IsNullOrWhiteSpace(ottoSwitchClientSecret))
                            {
                                configuration.ApiToken = null;
                                configuration.Warnung = "OTTO Service-Partner: OTTO_CENTRAL_CLIENT_ID/_CLIENT_SECRET fehlen in der Umgebung — Token kann nicht gemintet werden.";
                                return false;
                            }

                            var otto = new OttoApi();
                            // GetAwaiter().GetResult() blocks on the async call and rethrows the
                            // original exception rather than wrapping it in an AggregateException.
                            var devErgebnis = otto.OttoDeveloperTokenAsync(name, ottoSwitchClientId, ottoSwitchClientSecret).GetAwaiter().GetResult();
                            if (!devErgebnis.Erfolg)
                            {
                                configuration.ApiToken = null;
                                configuration.Warnung = $"OTTO Service-Partner: Developer-Token fehlgeschlagen (HTTP {devErgebnis.StatusCode}).";
                                return false;
                            }

                            // The developer token from the first call authorises minting the
                            // merchant token for this app and installation, with scope "orders
                            // receipts".
                            var jwtErgebnis = otto.OttoMerchantAccessTokenAsync(name, ottoAppId, ottoInstallationId, devErgebnis.AccessToken, "orders receipts").GetAwaiter().GetResult();
                            if (!jwtErgebnis.Erfolg)
                            {
                                configuration.ApiToken = null;
                                configuration.Warnung = $"OTTO Service-Partner: Merchant-Access-Token fehlgeschlagen (HTTP {jwtErgebnis.StatusCode}).";
                                return false;
                            }

                            // Only the access token and its lifetime are kept, as compact JSON.
                            configuration.ApiToken = new Newtonsoft.Json.Linq.JObject
                            {
                                ["access_token"] = jwtErgebnis.AccessToken,
                                ["expires_in"] = jwtErgebnis.ExpiresIn,
                            }.ToString(Newtonsoft.Json.Formatting.None);
                            return true;
                        }

                        // Bestandskunden-Pfad (Client:Secret, kein Token-Mint).
                        using (HttpClient clientotto = new HttpClient())
                        {
                            // The token endpoint is built directly on name, so a trailing slash on
                            // the base would give a double slash.
                            urlanfrage = $"{name}/v1/token";
                            // The joined form body reads
                            // "grant_type=client_credentials&client_id=<client>&client_secret=<secret>&scope=orders
                            // receipts".
                            var ottoParam = new List<string>
                            {
                                "grant_type=client_credentials",
                                $"client_id={parameter2}",
                                $"client_secret={parameter3}",
                                "scope=orders receipts"
                            };
                            StringContent ottoRequestContent = new StringContent(
                                string.Join("&", ottoParam),
                                Encoding.UTF8,
                                "application/x-www-form-urlencoded");

                            // This PostAsync is the request actually sent. On success its body
                            // becomes ApiToken.
                            HttpResponseMessage ottoresponse = clientotto.PostAsync(urlanfrage, ottoRequestContent).Result;
                            request = new HttpRequestMessage(HttpMethod.Post, urlanfrage)
                            {
                                Content = ottoRequestContent
                            };
                            if (ottoresponse.IsSuccessStatusCode)
                            {
                                configuration.ApiToken = ottoresponse.Content.ReadAsStringAsync().Result;
                                return true;
                            }
                            else
                            {
                                configuration.ApiToken = null;
                                return false;
                            }
                        }
                    }

                    case ApiTyp.easybill:

                    // Uses the secret as a Bearer key on the shared _client. HttpAnfrage decides
                    // the result and fills the error state, and configuration is not changed.
                    SetAuthToken("Bearer", parameter3);
                    request = new HttpRequestMessage(HttpMethod.Get, $"{name}/rest/v1/logins"); // Minimal-Check
                    return HttpAnfrage(_client, request);

                // ---------------------------------------------------
                // Shopify — Private App Token (wie easybill)
                // ---------------------------------------------------
                case ApiTyp.Shopify:
                    // The access token goes in a custom header instead of Authorization. The
                    // outcome comes only from HttpAnfrage, and configuration is not written.
                    using (HttpClient clientShopify = new HttpClient())
                    {
                        urlanfrage = $"{name}/admin/api/2025-01/graphql.json";
                        request = new HttpRequestMessage(HttpMethod.Post, urlanfrage);
                        request.Headers.Add("X-Shopify-Access-Token", HoleWertAusSchluessel("token", keyListe, werteListe));
                        string query = "{ shop { name } }";
                        // Produces the body {"query": "{ shop { name } }"}, a minimal GraphQL
                        // query that succeeds only with a valid token.
                        request.Content = new StringContent($@"{{""query"": ""{query}""}}", Encoding.UTF8, "application/json");
                        return HttpAnfrage(clientShopify, request);
                    }

                // ---------------------------------------------------
                // Kaufland — HMAC-SHA256 Timestamp/Signature
                // ---------------------------------------------------
                case ApiTyp.Kaufland:
                    // 1. Timestamp erstellen (Unix-Zeit in Sekunden)
                    string timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
                    // 2. URI bestimmen
                    string uri = $"{name}/v2/reports";
                    // 3. Body leer lassen bei GET
                    parameter = string.Empty;
                    // 4. Signatur mit dem Secret erstellen
                    string signatur = SignaturAnfrage("GET", uri, parameter, timestamp, parameter3);
                    // The signature covers method, full URI, empty body and timestamp, so all four
                    // must match the request exactly. The timestamp is computed once and used for
                    // both the header and the signature.
                    request = new HttpRequestMessage(HttpMethod.Get, uri);
                    // Kaufland benötigt das Header "Accept" und "User-Agent" sowie die drei Auth-Header
                    using (var clientKaufland = new HttpClient())
                    {
                        request.Headers.TryAddWithoutValidation("Accept", "application/json");
                        // The public client key comes from "key"; the secret that signed the
                        // request never leaves the process.
                        request.Headers.TryAddWithoutValidation("Shop-Client-Key", parameter4);
                        request.Headers.TryAddWithoutValidation("Shop-Timestamp", timestamp);
                        request.Headers.TryAddWithoutValidation("Shop-Signature", signatur);
                        request.Headers.TryAddWithoutValidation("User-Agent", "ralvitix");
                        return HttpAnfrage(clientKaufland, request);
                    }

                case ApiTyp.Klarna:
                    using (HttpClient clientklarna = new HttpClient())
                    {
                        // Because apiTyp is Klarna, TokenAnfrage ignores the "/settlements/v1"
                        // endpoint argument and returns the payouts URL with size=0, plus ASCII
                        // Base64 of client:secret.
                        credentials = TokenAnfrage(out urlanfrage, out parameter, "", name, "/settlements/v1", parameter2, parameter3, true, ApiTyp.Klarna);

                        request = new HttpRequestMessage(HttpMethod.Get, urlanfrage);
                        request.Headers.TryAddWithoutValidation("Authorization", $"Basic {credentials}");
                        SetAuthToken("Basic", credentials);
                        // Sent through the inherited _client, so HttpAnfrage records any failure
                        // in LetzterHttpFehler.
                        return HttpAnfrage(_client, request);
                    }

                case ApiTyp.Billbee:
                    using (HttpClient clientbillbee = new HttpClient())
                    {
                        HttpRequestMessage requestBillbee = new HttpRequestMessage(HttpMethod.Get, $"{name}/enums/paymenttypes");

                        // Authorization-Header setzen
                        string credentialsNeu = Convert.ToBase64String(Encoding.ASCII.GetBytes($"{parameter2}:{parameter3}"));
                        // Basic auth uses client:secret in ASCII; the Billbee API key from "key"
                        // goes in its own header below.
                        clientbillbee.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", credentialsNeu);

                        // Accept- und API-Key-Header setzen
                        requestBillbee.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                        requestBillbee.Headers.Add("X-Billbee-Api-Key", parameter4);

                        // Anfrage senden
                        HttpResponseMessage response2 = clientbillbee.SendAsync(requestBillbee).Result;
                        if (response2.IsSuccessStatusCode)
                        {
                        // On success the payment-type list is stored in ApiPaymentTypes, not
                        // ApiToken. On failure false is returned and configuration is left
                        // unchanged.
                        configuration.ApiPaymentTypes = response2.Content.ReadAsStringAsync().Result;
                        return true;
                        }
                        else
                        {
                            return false;
                        }
                    }

                // ---------------------------------------------------
                // PayPal — OAuth2 Token holen
                // ---------------------------------------------------
                // Zweig A: vorhandenes Refresh-Token über PayPals Token-Endpunkt erneuern
                // Zweig B: Client-Credentials-Grant mit den hinterlegten Zugangsdaten
                case ApiTyp.PayPal:
                    // A refresh token on the configuration takes priority over a "refreshToken"
                    // entry in the dictionary.
                    string existierendesRefreshToken = configuration?.refreshToken;
                    if (string.IsNullOrWhiteSpace(existierendesRefreshToken))
                    {
                        existierendesRefreshToken = HoleWertAusSchluessel("refreshToken", keyListe, werteListe);
                    }

                    if (!string.IsNullOrWhiteSpace(existierendesRefreshToken))
                    {
                        // The refresh host is configuration.url, or else the dictionary's
                        // url/ApiBaseUrl value, not name.
                        string apiBaseUrl = !string.IsNullOrWhiteSpace(configuration?.url) ? configuration.url : url;
                        // The refresh result is returned directly; a failed refresh does not fall
                        // back to client credentials.
                        return PaypalTokenUeberRefreshHolen(existierendesRefreshToken, apiBaseUrl, configuration);
                    }

                    // Fallback Client-Credentials
                    credentials = TokenAnfrage(out urlanfrage, out parameter, "grant_type=client_credentials", name, "/v1/oauth2/token", parameter2, parameter3);
                    using (HttpClient client = new HttpClient())
                    {
                        client.DefaultRequestHeaders.Clear();
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", credentials);
                        client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                        // parameter holds "grant_type=client_credentials", set by TokenAnfrage,
                        // and is posted to name + "/v1/oauth2/token".
                        StringContent paypalcontent = new StringContent(parameter, Encoding.UTF8, "application/x-www-form-urlencoded");

                        HttpResponseMessage paypalresponse = client.PostAsync(urlanfrage, paypalcontent).Result;
                        if (paypalresponse.IsSuccessStatusCode)
                        {
                            string json = paypalresponse.Content.ReadAsStringAsync().Result;
                            configuration.ApiToken = json;
                            try
                            {
                                // The scope value in the token response is searched for the
                                // substring. A missing scope gives "" and triggers the warning. A
                                // JSON parse error is swallowed, giving no warning, and the call
                                // still returns true.
                                var scope = Newtonsoft.Json.Linq.JObject.Parse(json)["scope"]?.ToString() ?? string.Empty;
                                if (!scope.Contains("reporting/search/read"))
                                {
                                    // Token ist gültig, die Transaktionssuch-Berechtigung fehlt aber.
                                    configuration.Warnung = "Verbindung erfolgreich, ABER die Berechtigung 'Transaction Search' ist im PayPal-Konto/der App nicht freigegeben. Der eigentliche Datenabruf wird deshalb fehlschlagen. Der Kunde muss das im PayPal Developer Dashboard unter App -> Features -> Transaction Search aktivieren.";
                                }
                            }
                            catch { }
                            return true;
                        }

                        // The failure message carries the numeric status, the enum name and the
                        // response body, e.g. "HTTP 401 Unauthorized. {...}".
                        configuration.ApiToken = null;
                        var paypalerror = paypalresponse.Content.ReadAsStringAsync().Result;
                        configuration.Warnung = $"PayPal-Tokenanfrage fehlgeschlagen: HTTP {(int)paypalresponse.StatusCode} {paypalresponse.StatusCode}. {paypalerror}";
                        return false;
                    }

                // ---------------------------------------------------
                // eBay — Client-Credentials, Anfrage über den gemeinsamen Abschluss
                // ---------------------------------------------------
                case ApiTyp.Ebay:
                    credentials = TokenAnfrage(out urlanfrage, out parameter, $"grant_type=client_credentials&scope={name}/oauth/api_scope", name, "/identity/v1/oauth2/token", parameter2, parameter3);
                    break;

                // ---------------------------------------------------
                // WooCommerce — Basic Auth mit key:secret
                // ---------------------------------------------------
                case ApiTyp.Woocommerce:
                {
                    // The consumer key is the username and the secret is the password in Basic
                    // auth.
                    string wooCredentials = Convert.ToBase64String(Encoding.ASCII.GetBytes($"{parameter4}:{parameter3}"));
                    using (HttpClient clientWoo = new HttpClient())
                    using (HttpRequestMessage requestWoo = new HttpRequestMessage(HttpMethod.Get, name))
                    {
                        requestWoo.Headers.TryAddWithoutValidation("Authorization", $"Basic {wooCredentials}");
                        // name itself, including any REST path, is requested. Only the status
                        // decides the result, and configuration is not written.
                        HttpResponseMessage wooResponse = clientWoo.SendAsync(requestWoo).Result;
                        return wooResponse.IsSuccessStatusCode;
                    }
                }

                // ---------------------------------------------------
                // sevDesk — API-Token direkt im Authorization-Header
                // ---------------------------------------------------
                case ApiTyp.sevDesk:
                {
                    using (HttpClient clientSevDesk = new HttpClient())
                    {
                        clientSevDesk.Timeout = TimeSpan.FromSeconds(30);
                        // Precedence is key, then token, then secret.
                        string sevDeskToken = !string.IsNullOrWhiteSpace(parameter4) ? parameter4
                                              : !string.IsNullOrWhiteSpace(parameter5) ? parameter5
                                              : parameter3;
                        if (string.IsNullOrWhiteSpace(sevDeskToken))
                        {
                            configuration.ApiToken = null;
                            return false;
                        }

                        string sevDeskBase = name.TrimEnd('/');
                        // The token goes into the Authorization header on its own, with no scheme
                        // prefix.
                        clientSevDesk.DefaultRequestHeaders.Add("Authorization", sevDeskToken);
                        clientSevDesk.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                        // limit=1 keeps the check response to at most one invoice.
                        request = new HttpRequestMessage(HttpMethod.Get, $"{sevDeskBase}/Invoice?limit=1");
                        HttpResponseMessage sevDeskResponse = clientSevDesk.SendAsync(request).Result;
                        if (sevDeskResponse.IsSuccessStatusCode)
                        {
                            // On success the token is saved as both ApiKey and ApiToken, together
                            // with the base URL without a trailing slash.
                            configuration.ApiKey = sevDeskToken;
                            configuration.ApiToken = sevDeskToken;
                            configuration.ApiBaseUrl = sevDeskBase;
                            return true;
                        }
                        else
                        {
                            configuration.ApiToken = null;
                            return false;
                        }
                    }
                }
                
                // ApiTyp.None and any type without its own case continue to the shared POST below.
                default:                    
                    break;
            }            
            // This shared tail sets Basic credentials on _client and POSTs the form body to
            // urlanfrage; for eBay that is name + "/identity/v1/oauth2/token". HttpAnfrage gives
            // only a success flag and error state, and configuration is not written here.
            SetAuthToken("Basic", credentials);
            request = new HttpRequestMessage(HttpMethod.Post, urlanfrage)
            {
                Content = new StringContent(parameter, Encoding.UTF8, "application/x-www-form-urlencoded")
            };
            return HttpAnfrage(_client, request);
        }

        /// <summary>
        /// Hilfsfunktion um in der für die jeweilige API zu verwendenen Anmeldedaten anhand des Bezeichners auf der Datenbank
        /// den richtigen Wert auszuwählen.
        /// </summary>
        /// <param name="k"></param>
        /// <param name="keyListe"></param>
        /// <param name="werteListe"></param>
        /// <returns></returns>
        private string HoleWertAusSchluessel(String k, List<String> keyListe, List<String> werteListe)
        {
            // Comparison ignores case and returns the first match in list order. Given keys
            // "Client" and "client" in a case-sensitive dictionary, whichever comes first wins; a
            // missing key yields "".
            int index = keyListe.FindIndex(x => x.Equals(k, StringComparison.OrdinalIgnoreCase));
            return index >= 0 ? werteListe[index] : "";
        }

        /// <summary>
        /// Allgemeine Funktion um einen HTTP/HTTPS Request aus dem Modul an ein entfernten Server zu senden.
        /// Schreibt bei einem nicht erfolgreichen Status die HTTP-Statuszeile + (abgekürzten) Response-Body in
        /// <see cref="LetzterHttpFehler"/>.
        /// </summary>
        /// <param name="client"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        private Boolean HttpAnfrage(HttpClient client, HttpRequestMessage request)
        {
            // Resets the error state so each request reports only its own outcome.
            LetzterHttpFehler = string.Empty;
            LetzterFehlerIstDauerhaft = false;
            HttpResponseMessage response = client.SendAsync(request).Result;
            if (response.IsSuccessStatusCode)
                return true;

            int statusCode = (int)response.StatusCode;
            string body = string.Empty;
            // A failure while reading the error body is swallowed so that the status line can
            // still be reported.
            try { body = response.Content?.ReadAsStringAsync().Result ?? string.Empty; }
            catch { }
            // Line breaks are replaced so the message fits on one line.
            body = (body ?? string.Empty).Replace("\r", " ").Replace("\n", " ").Trim();
            // Long bodies are cut, e.g. an 800-character body keeps its first 500 characters
            // followed by " …".
            if (body.Length > 500) body = body.Substring(0, 500) + " …";
            // 401 — Token ungültig; 403 — keine Berechtigung — beides gilt als dauerhaft.
            LetzterHttpFehler = string.IsNullOrEmpty(body)
                ? $"HTTP {statusCode} {response.ReasonPhrase}"
                : $"HTTP {statusCode} {response.ReasonPhrase}: {body}";
            // Only 401 and 403 count as permanent. Any other failure, such as 500 or 429, leaves
            // the flag false, so a retry may succeed.
            LetzterFehlerIstDauerhaft = statusCode == 401 || statusCode == 403;
            return false;
        }

        /// <summary>
        /// Hilfsfunktion um die Signatur für Kaufland zu bilden
        /// </summary>
        /// <param name="method"></param>
        /// <param name="uri"></param>
        /// <param name="body"></param>
        /// <param name="timestamp"></param>
        /// <param name="secretKey"></param>
        /// <returns></returns>
        public static string SignaturAnfrage(string method, string uri, string body, string timestamp, string secretKey)
        {
            // 1. String-Ausgabe bilden mit den erforderlichen Angaben
            string stringToSign = string.Join("\n", method, uri, body, timestamp);

            // 2. HMACSHA256 Hash erstellen
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secretKey)))
            {
                // Signs the four parts joined by "\n", e.g.
                // "GET\n<base>/v2/reports\n\n<timestamp>" for the empty GET body, with the secret
                // as HMAC key.
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(stringToSign));
                // The 32-byte hash becomes 64 lowercase hex characters once BitConverter's dashes
                // are removed.
                return BitConverter.ToString(hash).Replace("-", "").ToLower();
            }
        }

        /// <summary>
        /// Erneuert einen PayPal-Zugriffstoken über den OAuth2-Refresh-Token-Grant.
        /// Nutzt die zentralen Credentials (Environment-Variablen).
        /// </summary>
        /// <param name="refreshToken">aus dem vorigen OAuth-Aufruf erhaltenes Refresh-Token</param>
        /// <param name="apiBaseUrl">API-Basis-URL (steuert Live/Sandbox)</param>
        /// <param name="configuration">Konfiguration mit ApiBaseUrl und ApiToken</param>
        /// <returns>true bei erfolgreichem Refresh, sonst false</returns>
        private bool PaypalTokenUeberRefreshHolen(string refreshToken, string apiBaseUrl, Ralvitix.ModelsCS.ApiClientKonfiguration configuration)
        {
            // --------------- 1. API-Base-URL bereinigen ---------------
            string cleanApiBase = (apiBaseUrl ?? string.Empty).Trim().TrimEnd('/');
            // A missing host is marked permanent, since retrying with the same configuration
            // cannot succeed.
            if (string.IsNullOrWhiteSpace(cleanApiBase))
            {
                LetzterHttpFehler = "PayPal-OAuth: API-Host unbekannt (weder 'url' noch ApiBaseUrl gesetzt).";
                LetzterFehlerIstDauerhaft = true;
                return false;
            }
            if (!cleanApiBase.StartsWith("http://", StringComparison.OrdinalIgnoreCase) &&
                !cleanApiBase.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                cleanApiBase = "https://" + cleanApiBase.TrimStart('/');
            // The normalised host is saved so later requests use the same base.
            if (configuration != null)
                configuration.ApiBaseUrl = cleanApiBase;

            // --------------- 2. Zentrale Credentials holen ------------
            string clientId = Environment.GetEnvironmentVariable("PAYPAL_CENTRAL_CLIENT_ID");
            string clientSecret = Environment.GetEnvironmentVariable("PAYPAL_CENTRAL_CLIENT_SECRET");
            // Missing central credentials are marked permanent, because retrying cannot fix the
            // environment.
            if (string.IsNullOrWhiteSpace(clientId) || string.IsNullOrWhiteSpace(clientSecret))
            {
                LetzterHttpFehler = "PayPal-OAuth: PAYPAL_CENTRAL_CLIENT_ID/_CLIENT_SECRET sind auf diesem Rechner nicht im Environment gesetzt. Ohne die Zugangsdaten der zentralen App lässt sich kein Zugriffstoken erneuern.";
                LetzterFehlerIstDauerhaft = true;
                return false;
            }

            // --------------- 3. Refresh-Grant ausführen ---------------
            try
            {
                using (var clientoauth = new HttpClient())
                {
                    string basicCreds = Convert.ToBase64String(Encoding.UTF8.GetBytes(clientId + ":" + clientSecret));
                    clientoauth.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", basicCreds);

                    // The refresh token is escaped so characters such as '+', '/' or '=' survive
                    // form encoding.
                    string body = "grant_type=refresh_token&refresh_token=" + Uri.EscapeDataString(refreshToken);
                    var content = new StringContent(body, Encoding.UTF8, "application/x-www-form-urlencoded");
                    var response = clientoauth.PostAsync(cleanApiBase + "/v1/oauth2/token", content).Result;
                    // The body is read before the status check so it can serve as the token on
                    // success or go into the error message on failure.
                    string bodyAntwort = response.Content.ReadAsStringAsync().Result ?? string.Empty;

                    if (!response.IsSuccessStatusCode)
                    {
                        int statusCode = (int)response.StatusCode;
                        // 400 also counts as permanent here, since OAuth 2.0 returns 400 for a
                        // rejected refresh grant; 5xx and other codes stay retryable.
                        LetzterFehlerIstDauerhaft = statusCode == 400 || statusCode == 401 || statusCode == 403;
                        // Includes at most the first 300 characters of the response body.
                        LetzterHttpFehler = $"PayPal-OAuth: Token-Erneuerung fehlgeschlagen (HTTP {statusCode}). Möglicherweise muss der Mandant die Anbindung neu autorisieren. Antwort: {bodyAntwort.Substring(0, Math.Min(300, bodyAntwort.Length))}";
                        if (configuration != null)
                            configuration.ApiToken = null;
                        return false;
                    }

                    // The full token response JSON is stored as ApiToken.
                    if (configuration != null)
                        configuration.ApiToken = bodyAntwort;
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Catches network errors, timeouts and exceptions rethrown by .Result.
                // LetzterFehlerIstDauerhaft stays false here, so the failure is treated as
                // retryable.
                LetzterHttpFehler = "PayPal-OAuth: unerwarteter Fehler bei der Token-Erneuerung: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Funktion zur Erstellung des Tokens auf Basis der Credentials, wenn es noch kein Refreshtoken gibt, z.B.: Ebay, PayPal Server2Server
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private static string TokenAnfrage(out string url, out string body, string credential, string apiBaseUrl, string tokenEndpunkt, string clientId, string secret, bool nutzeAscii = false, ApiTyp apiTyp = ApiTyp.None)
        {
            // Chooses the byte encoding for client:secret in the non-Klarna path; ASCII turns
            // non-ASCII characters into '?'.
            Encoding auth = nutzeAscii ? Encoding.ASCII : Encoding.UTF8;

            // Klarna: GET statt POST — liefert direkt die Abfrage-URL
            if (apiTyp == ApiTyp.Klarna)
            {
                // For Klarna, tokenEndpunkt and credential are ignored. The result is a
                // settlements query URL with an empty body, and ASCII is always used.
                url = $"{apiBaseUrl}/settlements/v1/payouts?size=0";
                body = string.Empty;
                return Convert.ToBase64String(Encoding.ASCII.GetBytes($"{clientId}:{secret}"));
            }

            // Plain concatenation, so apiBaseUrl must not end in a slash when tokenEndpunkt starts
            // with one.
            url = $"{apiBaseUrl}{tokenEndpunkt}";
            body = credential;
            if (string.IsNullOrWhiteSpace(credential))
            {
                // An empty or blank credential falls back to the client-credentials grant, as with
                // Klarna's "" in other callers.
                body = "grant_type=client_credentials";
            }
            // The return value is the Base64 "clientId:secret" pair that callers put after "Basic
            // ".
            return Convert.ToBase64String(auth.GetBytes($"{clientId}:{secret}"));
        }

    }
}
