/*
 * Client-side wrapper that calls a remote HTTP API to read and write parser records, their
 * features, booking types, assignments of parsers to companies and company customers, and OAuth
 * authorization steps. Nearly every method follows one pattern: build a URL, take a client from
 * InnerGetHttpClient, attach a bearer token from ApiTokenReturn.Token, send, and on a 2xx status
 * deserialize the JSON body with Newtonsoft. On any other status it copies the response body and
 * numeric status code into LastError and returns a fallback value (null, 0, false or an empty
 * tuple). Callers should test that fallback first and only then read LastError. The OAuth methods
 * work in two steps: a session call returns an authorization URL and a state, and a later token
 * call takes that state to collect the result.
 */
namespace Ralvitix.LogikCS.RalvitixApi
{
    #region Includes
    using Ralvitix.LogikCS.RalvitixApi;
    using Ralvitix.ModelsCS.GlobalRalvitixApi;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;
    #endregion Includes
    /// <summary>
    /// The methods keep no state of their own; they share the inherited URL, client factory, token
    /// and LastError. Two failing calls running at the same time on one instance write to the same
    /// LastError, so the later failure replaces the earlier one.
    /// </summary>
    public class Parser : ApiBasis, Ralvitix.LogikCS.Tools.IManuellerAbrufParserZugriff
    {
        /// <summary>
        /// The login data goes straight to the base class; nothing else is set up here.
        /// </summary>
        public Parser(LoginDaten loginDaten) : base(loginDaten)
        {

        }
        /// <summary>
        /// Sends a GET to ApiUrl + "GetAlleParser" and expects a JSON array. The model type is
        /// written with its full namespace because this class is also named Parser, and the short
        /// name would resolve to the class itself. Returns null after a non-success status.
        /// </summary>
        public async Task<List<Ralvitix.ModelsCS.GlobalRalvitixApi.Parser>> GetAlleParserAsync()
        {
            var url = this.ApiUrl + "GetAlleParser";
            // Each call creates its own client and disposes it when the block ends, so the
            // Authorization header set on its default headers applies only to this one call.
            using (var client = this.InnerGetHttpClient(url))
            {
                // The token is read when the call runs, not when the object is built, so a change
                // to ApiTokenReturn.Token between calls is used by the next request.
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                    // Nothing in this method catches exceptions, so a transport failure such as an
                    // unreachable host is thrown to the caller instead of being written to
                    // LastError. Only HTTP error statuses end up there.
                    var result = await client.GetAsync(url).ConfigureAwait(false);
                    // IsSuccessStatusCode covers 200 to 299. A 2xx reply with an empty body
                    // deserializes to null, which gives the caller the same null as a failure.
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<List<Ralvitix.ModelsCS.GlobalRalvitixApi.Parser>>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        // The raw response text is stored unparsed, so LastError.Message may hold
                        // JSON, HTML or plain text, whatever the server sent.
                        this.LastError.Message = result.Content.ReadAsStringAsync().Result;
                        // The enum is cast to its numeric code, for example
                        // HttpStatusCode.NotFound becomes 404.
                        this.LastError.StatusCode = (int)result.StatusCode;
                    }
                }
            }
            // This line is reached only after a non-success status. LastError is written only on
            // failure and never cleared here, so after a success it still holds the previous
            // failure and can't by itself show that the last call failed.
            return null;

        }

        /// <summary>
        /// The id is put into the path. For example, parserId 42 gives ApiUrl followed by
        /// "GetParser/42". Returns the ParserApiReturn wrapper, or null after a non-success status.
        /// </summary>
        public async Task<ParserApiReturn> GetParserAsync(long parserId)
        {
            var url = this.ApiUrl + $"GetParser/{parserId}";
            using (var client = this.InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                    var result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<ParserApiReturn>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        this.LastError.Message = result.Content.ReadAsStringAsync().Result;
                        this.LastError.StatusCode = (int)result.StatusCode;
                    }
                }
            }
            return null;

        }

        /// <summary>
        /// Posts the serialized ParserForUpdate and reads the reply body as a single long. For
        /// example, a body of 17 returns 17.
        /// </summary>
        public async Task<long> SetParserAsync(ParserForUpdate parser)
        {
            var url = this.ApiUrl + $"SetParser";
            using (var client = this.InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage(new HttpMethod("POST"), url))
                {
                    request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                    string json = JsonConvert.SerializeObject(parser);
                    // Sends UTF-8 with content type application/json so the server reads the body
                    // as JSON. The request owns this content and disposes it together with the
                    // request.
                    request.Content = new StringContent(json, Encoding.UTF8, "application/json");

                    var result = await client.SendAsync(request).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<long>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        this.LastError.Message = result.Content.ReadAsStringAsync().Result;
                        this.LastError.StatusCode = (int)result.StatusCode;
                    }
                }
            }
            // 0 is the failure marker, so a caller can't tell a server-assigned id of 0 apart from
            // a failed call.
            return 0;
        }

        /// <summary>
        /// Sends the serialized parser with the PUT verb. On success the body is ignored and only
        /// the status counts.
        /// </summary>
        public async Task<bool> UpdateParserAsync(ParserForUpdate parser)
        {
            var url = this.ApiUrl + $"UpdateParser";
            using (var client = this.InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (var request = new HttpRequestMessage(new HttpMethod("PUT"), url))
                {
                    request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                    string json = Newtonsoft.Json.JsonConvert.SerializeObject(parser);
                    request.Content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");

                    var response = await client.SendAsync(request).ConfigureAwait(false);

                    if (!response.IsSuccessStatusCode)
                    {
                        this.LastError.Message = response.Content.ReadAsStringAsync().Result;
                        this.LastError.StatusCode = (int)response.StatusCode;
                    }
                    // Returns true exactly for a 2xx status. LastError was filled just above in
                    // the false case.
                    return response.IsSuccessStatusCode;
                }

            }
        }
        /// <summary>
        /// The delete is sent as a POST without a body, not with the DELETE verb, to a path holding
        /// the id. For example, parserId 5 gives ApiUrl followed by "DeleteParser/5". Returns true
        /// only for a 2xx status.
        /// </summary>
        public async Task<bool> DeleteParser(long parserId)
        {
            var url = $"{ApiUrl}DeleteParser/{parserId}";
            using (var client = this.InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage(new HttpMethod("POST"), url))
                {
                    request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                    var response = await client.SendAsync(request).ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        this.LastError.Message = response.Content.ReadAsStringAsync().Result;
                        this.LastError.StatusCode = (int)response.StatusCode;
                    }
                    return response.IsSuccessStatusCode;
                }

            }

        }

        /// <summary>
        /// Takes no parameters and returns the full list of booking types from the server, or null
        /// after a non-success status.
        /// </summary>
        public async Task<List<ParserBuchungsarten>> GetParserbuchungsartenAsync()
        {
            var url = this.ApiUrl + "GetParserBuchungsarten";
            using (var client = this.InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                    var result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<List<ParserBuchungsarten>>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        this.LastError.Message = result.Content.ReadAsStringAsync().Result;
                        this.LastError.StatusCode = (int)result.StatusCode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Loads the parser assignments for one company customer, with the id in the path. Returns
        /// null after a non-success status.
        /// </summary>
        public async Task<List<ParserZuFirma>> GetVorhandeneParserZuFirmenKundenZuweisungenAsync(long firmenKundenId)
        {
            var url = $"{ApiUrl}GetVorhandeneParserZuFirmenKundenZuweisungen/{firmenKundenId}";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(
                    new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                    var result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                    {
                        // NullValueHandling.Ignore means a JSON null leaves the property at the
                        // value the object's constructor gave it. MissingMemberHandling.Ignore
                        // lets properties unknown to ParserZuFirma pass without an error.
                        var einstellungen = new JsonSerializerSettings()
                        {
                            NullValueHandling = NullValueHandling.Ignore,
                            MissingMemberHandling = MissingMemberHandling.Ignore
                        };
                        // The settings are passed here, so nulls in the reply don't overwrite
                        // defaults of ParserZuFirma.
                        return JsonConvert.DeserializeObject<List<ParserZuFirma>>(result.Content.ReadAsStringAsync().Result, einstellungen);
                    }
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (int)result.StatusCode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Speichert eine Parserzu Zuweisung für einen Firmenkunden in der Datenbank
        /// </summary>
        public async Task<ParserZuFirma> SetParserZuFirmenKundeAsync(ParserZuFirma zuweisung)
        {
            // Posts the serialized assignment and returns the server's version of it as a new
            // object. The argument passed in is left unchanged, so callers must use the return
            // value to see server-set fields.
            var url = $"{ApiUrl}SetParserZuFirmenKunde";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                // PostAsync is used directly with inline JSON content. UTF-8 and application/json
                // match the other write calls.
                var result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(zuweisung), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (result.IsSuccessStatusCode)
                {
                    var einstellungen = new JsonSerializerSettings()
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        MissingMemberHandling = MissingMemberHandling.Ignore
                    };
                    return JsonConvert.DeserializeObject<ParserZuFirma>(result.Content.ReadAsStringAsync().Result, einstellungen);
                }
                else
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (int)result.StatusCode;
                }

            }
            return null;
        }

        /// <summary>
        /// The company-level counterpart of the company-customer lookup above, keyed by firmenId in
        /// the path. Returns null after a non-success status.
        /// </summary>
        public async Task<List<ParserZuFirma>> GetVorhandeneParserZuFirmenZuweisungenAsync(long firmenId)
        {

            var url = $"{ApiUrl}GetVorhandeneParserZuFirmenZuweisungen/{firmenId}";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(
                    new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                    var result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                    {
                        var einstellungen = new JsonSerializerSettings()
                        {
                            NullValueHandling = NullValueHandling.Ignore,
                            MissingMemberHandling = MissingMemberHandling.Ignore
                        };
                        // DeserializeObject is called here without the settings object, so
                        // Newtonsoft's default handling applies to this reply.
                        return JsonConvert.DeserializeObject<List<ParserZuFirma>>(result.Content.ReadAsStringAsync().Result);
                    }
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        LastError.StatusCode = (int)result.StatusCode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Speichert eine Parserzu Zuweisung für den aktuellen Firma in der Datenbank
        /// </summary>
        public async Task<ParserZuFirma> SetParserZuFirmaAsync(ParserZuFirma zuweisung)
        {
            // The company-level save, parallel to the company-customer save above. Posts the
            // assignment and returns the server's copy, or null after a non-success status.
            var url = $"{ApiUrl}SetParserZuFirma";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                var result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(zuweisung), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (result.IsSuccessStatusCode)
                {
                    var einstellungen = new JsonSerializerSettings()
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        MissingMemberHandling = MissingMemberHandling.Ignore
                    };
                    return JsonConvert.DeserializeObject<ParserZuFirma>(result.Content.ReadAsStringAsync().Result);
                }
                else
                {
                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (int)result.StatusCode;
                }

            }

            return null;
        }

        public async Task<ParserZuFirma> SetKonverterZuFirmenKundenKonfigurationAsync(ParserZuFirma zuweisungFirma)
        {
            // Posts a ParserZuFirma to a separate endpoint from the parser-configuration save
            // below, even though both take and return the same type. The path literal is sent
            // exactly as written.
            var url = $"{ApiUrl}SetKonverterZuFirmenKundenKonfigurationAsync";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                var erg = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(zuweisungFirma), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (erg.IsSuccessStatusCode)
                {
                    var einstellungen = new JsonSerializerSettings()
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        MissingMemberHandling = MissingMemberHandling.Ignore
                    };
                    // Success returns the server's object, deserialized with default settings.
                    // Failure falls through to null below.
                    return JsonConvert.DeserializeObject<ParserZuFirma>(erg.Content.ReadAsStringAsync().Result);
                }
                else
                {
                    LastError.Message = erg.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (int)erg.StatusCode;
                }

            }
            return null;
        }

        public async Task<ParserZuFirma> SetParserZuFirmenKundenKonfigurationAsync(ParserZuFirma zuweisungFirma)
        {
            // Takes the same input shape as the method above, with a different endpoint path.
            // Failure handling and the null fallback are the same.
            var url = $"{ApiUrl}SetParserZuFirmenKundenKonfiguration";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                var erg = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(zuweisungFirma), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (erg.IsSuccessStatusCode)
                {
                    var einstellungen = new JsonSerializerSettings()
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        MissingMemberHandling = MissingMemberHandling.Ignore
                    };
                    return JsonConvert.DeserializeObject<ParserZuFirma>(erg.Content.ReadAsStringAsync().Result);
                }
                else
                {
                    LastError.Message = erg.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (int)erg.StatusCode;
                }

            }
            return null;
        }

        /// <summary>
        /// Laesst den Server den OAuth-Token eines Anbieters ("mollie", "shopify") fuer den Mandanten erneuern.
        /// <br>Rueckgabe: (erneuert, Status); Status "refresh-fehlgeschlagen" heisst: der Mandant muss neu autorisieren.</br>
        /// </summary>
        public async Task<(bool, string)> OAuthTokenErneuernFuerAsync(string anbieter, long firmenKundenId)
        {
            // Uses the inherited GenerischerHttpRequest instead of a client built here. The
            // provider name is escaped before it goes into the path, for example "a b" becomes
            // "a%20b", so a name containing a slash can't add path segments. The using declaration
            // disposes the response when the method returns.
            using var erg = await GenerischerHttpRequest($"{ApiUrl}OAuthTokenErneuern/{Uri.EscapeDataString(anbieter)}/{firmenKundenId}", "POST").ConfigureAwait(false);
            // The body is read once, before the status check, so the same text serves as the error
            // message or as the JSON to parse.
            string text = await erg.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (!erg.IsSuccessStatusCode)
            {
                LastError.Message = text;
                LastError.StatusCode = (int)erg.StatusCode;
                // Failure returns (false, ""), which looks the same as a success reply that
                // reports no renewal and carries no status. The tuple alone can't separate the two
                // cases.
                return (false, string.Empty);
            }
            // JObject.Parse throws if the body isn't a JSON object. For example, a bare true in
            // the body throws instead of returning a value.
            var antwort = Newtonsoft.Json.Linq.JObject.Parse(text);
            // Indexer lookups are case-sensitive and give null for a missing key, so the nullable
            // casts fall back to false and "". For example, {"erneuert":true} returns (true, "").
            return ((bool?)antwort["erneuert"] ?? false, (string)antwort["status"] ?? string.Empty);
        }

        public async Task<List<ParserZuFirma>> GetParserZuFirmenKundenKonfigurationAsync(ParserZuFirma firma)
        {
            // Despite being a read, this call posts the serialized ParserZuFirma as a filter and
            // expects a list of matching configurations back.
            var url = ApiUrl + $"GetParserZuFirmenKundenKonfiguration";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                string json = JsonConvert.SerializeObject(firma);
                // The content is disposed when its block ends, after the response has been read,
                // so it isn't reused.
                using (var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json"))
                {
                    // The body is read later with a plain await, without ConfigureAwait(false),
                    // unlike the send here. The continuation after that read therefore resumes on
                    // the captured context, if there is one.
                    var result = await client.PostAsync(url, content).ConfigureAwait(false);

                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<List<ParserZuFirma>>(await result.Content.ReadAsStringAsync());
                    else
                    {
                        this.LastError.Message = await result.Content.ReadAsStringAsync();
                        this.LastError.StatusCode = (int)result.StatusCode;
                    }

                }
            }
            return null;
        }

        /// <summary>
        /// gibt alle ParserArten zurück
        /// </summary>
        public async Task<List<ParserArt>> GetAlleParserArten()
        {
            // Returns every parser type the server lists, or null after a non-success status.
            var url = this.ApiUrl + "GetAlleParserArten";
            using (var client = this.InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                    var result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<List<ParserArt>>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        this.LastError.Message = result.Content.ReadAsStringAsync().Result;
                        this.LastError.StatusCode = (int)result.StatusCode;
                    }
                }
            }
            return null;

        }

        public async Task<List<ParserMerkmale>> GetParserMerkmaleAsync(long parserId)
        {
            // Builds the path from the parser id, for example 42 gives ApiUrl followed by
            // "GetParserMerkmale/42". Returns the features of that one parser.
            var url = this.ApiUrl + $"GetParserMerkmale/{parserId}";
            using (var client = this.InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                    var result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<List<ParserMerkmale>>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        this.LastError.Message = result.Content.ReadAsStringAsync().Result;
                        this.LastError.StatusCode = (int)result.StatusCode;
                    }
                }
            }
            return null;

        }
        /// <summary>
        /// Removes all features of one parser using the DELETE verb. Returns true for a 2xx status;
        /// otherwise it fills LastError and returns false.
        /// </summary>
        public async Task<bool> DeleteMerkmaleFuerParserAsync(long parserId)
        {
            var url = $"{ApiUrl}DeleteMerkmaleFuerParser/{parserId}";

            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                using (var request = new HttpRequestMessage(new HttpMethod("DELETE"), url))
                {
                    // TryAddWithoutValidation adds the header text as given without parsing it.
                    // Header names are matched case-insensitively, so "accept" has the same effect
                    // as Accept.
                    request.Headers.TryAddWithoutValidation("accept", "application/json");

                    var response = await client.SendAsync(request).ConfigureAwait(false);

                    if (response.IsSuccessStatusCode)
                        return response.IsSuccessStatusCode;
                    else
                    {
                        this.LastError.Message = response.Content.ReadAsStringAsync().Result;
                        this.LastError.StatusCode = (int)response.StatusCode;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Works the same way as the parser save: posts one feature and returns the long from the
        /// reply body, or 0 after a non-success status.
        /// </summary>
        public async Task<long> SetParserMerkmalAsync(ParserMerkmale merkmal)
        {
            var url = $"{ApiUrl}SetParserMerkmal";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage(new HttpMethod("POST"), url))
                {
                    request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                    string json = JsonConvert.SerializeObject(merkmal);
                    request.Content = new StringContent(json, Encoding.UTF8, "application/json");

                    var result = await client.SendAsync(request).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<long>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        this.LastError.Message = result.Content.ReadAsStringAsync().Result;
                        this.LastError.StatusCode = (int)result.StatusCode;
                    }
                }
            }
            return 0;
        }
        /// <summary>
        /// Erstellt eine Shopify-OAuth-Sitzung. Gibt ein AuthUrl (Url, die man im Browser öffnen muss um die Einwilligung zur Datenabfrage zu geben) und einen State zurück(State, der bei der Authentifizierung als Key dient).
        /// </summary>
        public async Task<(string? authUrl, string? state)> ShopifyOAuthSessionErstellenAsync(string clientId, string clientSecret, string shop, long? firmenKundenId = null, long? parserFirmenKundenId = null)
        {
            // The OAuth calls build on _loginDaten.Url, not ApiUrl. Nothing adds a separator, so
            // Url must end with a slash for the controller path in the literal to join correctly.
            var url = this._loginDaten.Url + "ShopifyOAuth/ShopifyOAuthSessionErstellen";

            using (var client = this.InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                // Anonymous-object member names become the JSON keys exactly as written. Optional
                // ids left at null are sent as JSON null, because Newtonsoft includes nulls by
                // default. The client secret is put into this request body.
                string body = JsonConvert.SerializeObject(new
                {
                    clientId,
                    clientSecret,
                    shop,
                    firmenKundenId,
                    parserFirmenKundenId
                });

                using (var content = new StringContent(body, System.Text.Encoding.UTF8, "application/json"))
                {
                    var result = await client.PostAsync(url, content).ConfigureAwait(false);

                    if (result.IsSuccessStatusCode)
                    {
                        // Parsing to dynamic gives a JObject. Member access such as json.state is
                        // case-sensitive and yields null for a missing key, so a reply without
                        // state returns a null state.
                        var json = JsonConvert.DeserializeObject<dynamic>(await result.Content.ReadAsStringAsync().ConfigureAwait(false));

                        string state = json.state;
                        string authUrl = json.authUrl;
                        return (authUrl, state);

                    }
                    else
                    {
                        this.LastError.Message = await result.Content.ReadAsStringAsync().ConfigureAwait(false);
                        this.LastError.StatusCode = (int)result.StatusCode;
                    }


                }
            }

            // (null, null) is the failure fallback. A caller should treat a null authUrl as
            // failure and then look at LastError.
            return (null, null);
        }

        /// <summary>
        /// Takes the state returned by the session call and appends it to the path as given, then
        /// reads the token and whether the server stored it.
        /// </summary>
        public async Task<(string token, bool inDbGespeichert)> ShopifyOAuthTokenAbholenAsync(string state)
        {
            var url = this._loginDaten.Url + "ShopifyOAuth/ShopifyOAuthTokenAbholen/" + state;

            using (var client = this.InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                var result = await client.GetAsync(url).ConfigureAwait(false);

                if (result.IsSuccessStatusCode)
                {
                    var json = JsonConvert.DeserializeObject<dynamic>(await result.Content.ReadAsStringAsync().ConfigureAwait(false));

                    // A missing token property falls back to "", so the fallback tuple
                    // (string.Empty, false) matches a success reply without a token.
                    string token = (string)json.token ?? string.Empty;
                    // A missing inDbGespeichert becomes false; when the property is present, the
                    // dynamic value is converted to bool.
                    bool inDbGespeichert = json.inDbGespeichert ?? false;
                    return (token, inDbGespeichert);

                }
                else
                {
                    this.LastError.Message = await result.Content.ReadAsStringAsync().ConfigureAwait(false);
                    this.LastError.StatusCode = (int)result.StatusCode;
                }
            }

            return (string.Empty, false);
        }
        public async Task<(string? authUrl, string? state)> EbayOAuthSessionErstellenAsync(string appId, string certId, string ruName, string apiBaseUrl)
        {
            // Posts app id, cert id, redirect name and API base URL as JSON keys named after the
            // parameters. Unlike the other session calls, it sends no customer ids. The reply is
            // read the same way, as authUrl and state.
            var url = this._loginDaten.Url + "EbayOAuth/EbayOAuthSessionErstellen";

            using (var client = this.InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                string body = JsonConvert.SerializeObject(new
                {
                    appId,
                    certId,
                    ruName,
                    apiBaseUrl
                });

                using (var content = new StringContent(body, System.Text.Encoding.UTF8, "application/json"))
                {
                    var result = await client.PostAsync(url, content).ConfigureAwait(false);

                    if (result.IsSuccessStatusCode)
                    {
                        var json = JsonConvert.DeserializeObject<dynamic>(await result.Content.ReadAsStringAsync().ConfigureAwait(false));

                        string state = json.state;
                        string authUrl = json.authUrl;
                        return (authUrl, state);

                    }
                    else
                    {
                        this.LastError.Message = await result.Content.ReadAsStringAsync().ConfigureAwait(false);
                        this.LastError.StatusCode = (int)result.StatusCode;
                    }


                }
            }

            return (null, null);
        }

        public async Task<(string token, int zugriffsTokenLaufzeit, int refreshTokenLaufzeit)> EbayOAuthTokenAbholenAsync(string state)
        {
            // The state from the matching session call goes into the path. The reply supplies a
            // token and two lifetimes.
            var url = this._loginDaten.Url + "EbayOAuth/EbayOAuthTokenAbholen/" + state;

            using (var client = this.InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                var result = await client.GetAsync(url).ConfigureAwait(false);

                if (result.IsSuccessStatusCode)
                {
                    var json = JsonConvert.DeserializeObject<dynamic>(await result.Content.ReadAsStringAsync().ConfigureAwait(false));

                    // The returned token element is filled from the reply's refreshToken property.
                    // A missing one becomes "".
                    string token = (string)json.refreshToken ?? string.Empty;
                    // Both lifetimes are read as int and fall back to 0 when the key is missing.
                    // The code gives no unit, so don't assume seconds or minutes.
                    int zugriffsTokenLaufzeit = json.zugriffsTokenLaufzeit ?? 0;
                    int refreshTokenLaufzeit = json.refreshTokenLaufzeit ?? 0;
                    return (token, zugriffsTokenLaufzeit, refreshTokenLaufzeit);

                }
                else
                {
                    this.LastError.Message = await result.Content.ReadAsStringAsync().ConfigureAwait(false);
                    this.LastError.StatusCode = (int)result.StatusCode;
                }
            }

            return (string.Empty, 0, 0);
        }

        /// <summary>
        /// The scopes array is serialized as a JSON array, or as null when the caller omits it. The
        /// optional customer ids follow the same null rule as in the other session calls.
        /// </summary>
        public async Task<(string? authUrl, string? state)> EtsyOAuthSessionErstellenAsync(string clientId, string redirectUri, string[] scopes = null, long? firmenKundenId = null, long? parserFirmenKundenId = null)
        {
            var url = this._loginDaten.Url + "EtsyOAuth/EtsyOAuthSessionErstellen";

            using (var client = this.InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                string body = JsonConvert.SerializeObject(new
                {
                    clientId,
                    redirectUri,
                    scopes,
                    firmenKundenId,
                    parserFirmenKundenId
                });

                using (var content = new StringContent(body, System.Text.Encoding.UTF8, "application/json"))
                {
                    var result = await client.PostAsync(url, content).ConfigureAwait(false);

                    if (result.IsSuccessStatusCode)
                    {
                        var json = JsonConvert.DeserializeObject<dynamic>(await result.Content.ReadAsStringAsync().ConfigureAwait(false));

                        string state = json.state;
                        string authUrl = json.authUrl;
                        return (authUrl, state);

                    }
                    else
                    {
                        this.LastError.Message = await result.Content.ReadAsStringAsync().ConfigureAwait(false);
                        this.LastError.StatusCode = (int)result.StatusCode;
                    }


                }
            }

            return (null, null);
        }

        /// <summary>
        /// Collects six values for a state created by the session call above. On failure it returns
        /// empty strings, zeros and false, after filling LastError.
        /// </summary>
        public async Task<(string token, string refreshToken, int zugriffsTokenLaufzeit, int refreshTokenLaufzeit, long shopId, bool inDbGespeichert)> EtsyOAuthTokenAbholenAsync(string state)
        {
            var url = this._loginDaten.Url + "EtsyOAuth/EtsyOAuthTokenAbholen/" + state;

            using (var client = this.InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                var result = await client.GetAsync(url).ConfigureAwait(false);

                if (result.IsSuccessStatusCode)
                {
                    var json = JsonConvert.DeserializeObject<dynamic>(await result.Content.ReadAsStringAsync().ConfigureAwait(false));

                    // The reply key is accessToken, not token. Missing keys fall back to "", 0 or
                    // false as written below.
                    string accessToken = json.accessToken ?? string.Empty;
                    string refreshToken = json.refreshToken ?? string.Empty;
                    // The zugriffsTokenLaufzeit element is read from the accessTokenLaufzeit key,
                    // so the server's key name and the tuple name differ.
                    int zugriffsTokenLaufzeit = json.accessTokenLaufzeit ?? 0;
                    int refreshTokenLaufzeit = json.refreshTokenLaufzeit ?? 0;
                    // shopId falls back to 0L when missing, so 0 also stands for "no shop id in
                    // the reply".
                    long shopId = json.shopId ?? 0L;
                    bool inDbGespeichert = json.inDbGespeichert ?? false;
                    return (accessToken, refreshToken, zugriffsTokenLaufzeit, refreshTokenLaufzeit, shopId, inDbGespeichert);

                }
                else
                {
                    this.LastError.Message = await result.Content.ReadAsStringAsync().ConfigureAwait(false);
                    this.LastError.StatusCode = (int)result.StatusCode;
                }
            }

            return (string.Empty, string.Empty, 0, 0, 0, false);
        }
        public async Task<(bool success, string? authUrl, long shopId)> EtsyManuellerCodeTauschAsync(string state, string code)
        {
            // Posts the state together with a code the user typed in by hand, for a token exchange
            // done outside the usual redirect.
            var url = this._loginDaten.Url + "EtsyOAuth/EtsyManuellerCodeTausch";
            using (var client = this.InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                string body = JsonConvert.SerializeObject(new { state, code });

                using (var content = new StringContent(body, System.Text.Encoding.UTF8, "application/json"))
                {
                    var result = await client.PostAsync(url, content).ConfigureAwait(false);

                    if (result.IsSuccessStatusCode)
                    {
                        var json = JsonConvert.DeserializeObject<dynamic>(await result.Content.ReadAsStringAsync().ConfigureAwait(false));

                        // The success element is taken from inDbGespeichert, so it is true only
                        // when the server reports that it stored the result.
                        bool inDbGespeichert = json.inDbGespeichert ?? false;
                        string authUrl = json.refreshToken ?? string.Empty;
                        long shopId = json.shopId ?? 0L;

                        return (inDbGespeichert, authUrl, shopId);

                    }
                    else
                    {
                        this.LastError.Message = await result.Content.ReadAsStringAsync().ConfigureAwait(false);
                        this.LastError.StatusCode = (int)result.StatusCode;
                    }

                }
            }

            // The failure fallback, returned after LastError has been filled.
            return (false, string.Empty, 0);
        }

        /// <summary>
        /// Returns the array of names from the server, or null after a non-success status. An empty
        /// array means the call worked and the server listed no names.
        /// </summary>
        public async Task<string[]> GetParserKlassenNamen()
        {
            var url = this.ApiUrl + $"GetParserKlassenNamen";
            using (var client = this.InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage())
                {
                    request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                    var result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<string[]>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        this.LastError.Message = result.Content.ReadAsStringAsync().Result;
                        this.LastError.StatusCode = (int)result.StatusCode;
                    }
                }
            }
            return null;

        }

    }

}
