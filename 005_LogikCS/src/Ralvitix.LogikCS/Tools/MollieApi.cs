/*
 * Fetches settlements and their payments, refunds and chargebacks from the Mollie REST API and
 * turns them into flat payment records with German-formatted amounts. GetTransactionAsync picks a
 * bearer credential from the configuration and pages through every settlement. It keeps those
 * whose settlement day in Berlin time falls in the requested range and bundles each with its three
 * linked lists into one JObject. BefuelleZahlungen consumes exactly that bundle shape and emits
 * one record per payment, refund, chargeback and fee cost entry. RefreshZugriffsToken stands
 * apart: it exchanges a refresh token for a new access token and reports failures in its return
 * value instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;

namespace Ralvitix.LogikCS.Tools
{
    /// <summary>
    /// Mollie-Adapter fuer TaxPilot.
    ///
    /// Datenfluss GetTransactionAsync():
    ///   1. Alle Settlements via /v2/settlements holen und lokal nach Datum filtern
    ///   2. Pro Settlement die Payments via /v2/settlements/{id}/payments holen
    ///   3. Pro Settlement die Refunds via /v2/settlements/{id}/refunds holen (falls vorhanden)
    ///   4. Pro Settlement die Chargebacks via /v2/settlements/{id}/chargebacks holen (falls vorhanden)
    /// </summary>
    public class MollieApi
    {
        /// <summary>
        /// The class holds no fields, so separate calls share no state and an instance can be
        /// reused freely.
        /// </summary>
        public MollieApi()
        {
        }

        /// <summary>
        /// Returns one JObject per settlement in the date range, each with the keys settlement,
        /// payments, refunds and chargebacks, which BefuelleZahlungen reads. It throws if no
        /// credential is configured, if the API returns no settlements, if none fall in the range,
        /// or on any failed HTTP request.
        /// </summary>
        public async Task<List<JObject>> GetTransactionAsync(
            DateTime datumVon,
            DateTime datumBis,
            ApiClientKonfiguration konfiguration)
        {
            // Each property is tried in turn and the first non-null one wins; a null configuration
            // leaves an empty key, which later fails the credential check.
            string apiKey = konfiguration?.ApiKey
                         ?? konfiguration?.key
                         ?? konfiguration?.ApiPasswort
                         ?? string.Empty;

            // Ein OAuth-Access-Token (access_…) wird bevorzugt; sonst wird der API-Key verwendet.
            string apiToken = konfiguration?.ApiToken
                         ?? konfiguration?.token
                         ?? konfiguration?.secret
                         ?? string.Empty;
            // An OAuth token is used only if it starts with "access_". Otherwise a non-empty API
            // key wins, and failing that the token is used even without the prefix. For example,
            // token "abc" plus key "live_x" gives "live_x", while token "abc" with no key gives
            // "abc".
            string bearer = !string.IsNullOrEmpty(apiToken) && apiToken.StartsWith("access_")
                ? apiToken
                : (!string.IsNullOrEmpty(apiKey) ? apiKey : apiToken);

            string basisUrl = (konfiguration?.ApiBaseUrl
                              ?? konfiguration?.url
                              ?? "https://api.mollie.com").TrimEnd('/');

            // This check runs before any HTTP request, so a missing credential never reaches the
            // network.
            if (string.IsNullOrWhiteSpace(bearer))
                throw new InvalidOperationException(
                    "Mollie API-Key fehlt in der Konfiguration (ApiKey/ApiToken/key/token/ApiPasswort/secret).");

            var gesamtListe = new List<JObject>();

            // The client carries the bearer header for every request below and is disposed once
            // all settlements are processed.
            using (var client = NeuerHttpClient(bearer))
            {
                // Every page of every settlement is loaded regardless of date; the range is only
                // applied afterwards.
                var settlements = await HoleAlleSettlementsAsync(client, basisUrl);

                // Fall A: Der Key ist nicht berechtigt / Score zu tief.
                // Fall B: Im gefragten Zeitraum gab es in dieser Organisation wirklich keine Settlements.
                if (settlements.Count == 0)
                {
                    // An empty list is treated as an error rather than a valid empty result. This
                    // extra small request captures the raw status code and body for the message,
                    // which is cut to at most 600 characters.
                    var rohAntwort = await client.GetAsync(basisUrl + "/v2/settlements?limit=3").ConfigureAwait(false);
                    var rohInhalt = await rohAntwort.Content.ReadAsStringAsync().ConfigureAwait(false);

                    throw new InvalidOperationException(
                        $"Mollie /v2/settlements liefert 0 Eintraege (HTTP {(int)rohAntwort.StatusCode}). " +
                        $"Verwendeter Key-Typ: {(bearer.StartsWith("access_") ? "access_token" : bearer.StartsWith("live_") ? "live_key" : bearer.StartsWith("test_") ? "test_key" : "unbekannt")}. " +
                        $"Rohantwort: {rohInhalt.Substring(0, Math.Min(600, rohInhalt.Length))}");
                }

                // Lokaler Datumsfilter (auf Deutsche-Zeit-Datum umgerechnet).
                var berliner = HoleBerlinZeitzone();
                // A settlement's day is taken from settledAt, or from createdAt when settledAt is
                // missing. It is converted from UTC to Berlin local time before taking the date.
                // For example, 23:30 UTC in winter is 00:30 the next day in Berlin and counts for
                // that next day.
                var gefiltert = settlements.Where(s =>
                {
                    var settledAt = s["settledAt"]?.ToString();
                    if (string.IsNullOrEmpty(settledAt)) settledAt = s["createdAt"]?.ToString();
                    // A settlement with neither timestamp, or with one that cannot be parsed, is
                    // dropped silently rather than failing the whole run.
                    if (string.IsNullOrEmpty(settledAt)) return false;
                    if (!DateTimeOffset.TryParse(settledAt, out var settledOffset)) return false;
                    var settledBerlin = TimeZoneInfo.ConvertTimeFromUtc(settledOffset.UtcDateTime, berliner).Date;
                    // Both bounds are inclusive and compared by date only, so any time of day on
                    // datumVon or datumBis is ignored.
                    return settledBerlin >= datumVon.Date && settledBerlin <= datumBis.Date;
                }).ToList();

                // An empty range also throws. The message lists up to five fetched settlements
                // with their id and timestamps, so the mismatch between range and data can be
                // seen.
                if (gefiltert.Count == 0)
                {
                    // Samples come from the unfiltered list in API order, not from near the
                    // requested range.
                    var beispieleDaten = settlements.Take(5).Select(s =>
                        $"id={s["id"]} settledAt={s["settledAt"]} createdAt={s["createdAt"]}").ToList();

                    throw new InvalidOperationException(
                        $"Mollie: {settlements.Count} Settlements von API erhalten, aber keines im Zeitraum " +
                        $"{datumVon:dd.MM.yyyy} bis {datumBis:dd.MM.yyyy}. " +
                        $"Beispiel-Settlements: {string.Join(" | ", beispieleDaten)}");
                }

                // For each settlement the three lists are fetched one after another with full
                // pagination. Any failed request throws out of the loop, discarding the bundles
                // already built.
                foreach (var settlement in gefiltert)
                {
                    var settlementId = settlement["id"]?.ToString();
                    // Without an id the settlement's sub-resources cannot be addressed, so it is
                    // skipped and produces no bundle.
                    if (string.IsNullOrEmpty(settlementId)) continue;

                    // Zahlungen im Settlement
                    var payments = await HolePaginierteListeAsync(
                        client,
                        basisUrl + $"/v2/settlements/{settlementId}/payments?limit=250",
                        "payments");

                    // Rueckerstattungen im Settlement (falls
                    // vorhanden)
                    var refunds = await HolePaginierteListeAsync(
                        client,
                        basisUrl + $"/v2/settlements/{settlementId}/refunds?limit=250",
                        "refunds");

                    // Chargebacks im Settlement (falls
                    // vorhanden)
                    var chargebacks = await HolePaginierteListeAsync(
                        client,
                        basisUrl + $"/v2/settlements/{settlementId}/chargebacks?limit=250",
                        "chargebacks");

                    // A settlement with no refunds or chargebacks still gets empty arrays under
                    // those keys.
                    var zusammengefuegtesObjekt = new JObject
                    {
                        ["settlement"] = settlement,
                        ["payments"] = new JArray(payments),
                        ["refunds"] = new JArray(refunds),
                        ["chargebacks"] = new JArray(chargebacks)
                    };

                    gesamtListe.Add(zusammengefuegtesObjekt);
                }
            }

            // Bundles keep the order in which the API returned the settlements.
            return gesamtListe;
        }

        /// <summary>
        /// Baut Zahlungs-Records aus den Mollie-Objekten...
        ///
        /// Pro Settlement werden erzeugt:
        ///   - pro Payment 1 Record mit TransaktionsTyp="payment"
        ///   - pro Refund 1 Record mit TransaktionsTyp="refund", Betrag negativ
        ///   - pro Chargeback 1 Record mit TransaktionsTyp="chargeback", Betrag negativ
        ///   - pro Settlement-Gebuehr 1 Record mit TransaktionsTyp="fee"
        /// </summary>
        public List<MollieZahlungen> BefuelleZahlungen(
            List<JObject> rohdaten,
            ApiClientKonfiguration konfiguration)
        {
            // Records are appended per settlement in a fixed order: its payments, then refunds,
            // then chargebacks, then fee costs.
            var alleZahlungen = new List<MollieZahlungen>();

            foreach (var zusammengefuegtesObjekt in rohdaten)
            {
                var settlement = zusammengefuegtesObjekt["settlement"] as JObject;
                // Missing or non-array lists fall back to empty arrays, so a partial bundle yields
                // fewer records instead of an exception.
                var payments = zusammengefuegtesObjekt["payments"] as JArray ?? new JArray();
                var refunds = zusammengefuegtesObjekt["refunds"] as JArray ?? new JArray();
                var chargebacks = zusammengefuegtesObjekt["chargebacks"] as JArray ?? new JArray();

                // Every record of this settlement carries the same cleaned reference and the raw
                // settledAt string. An empty string is used when the settlement object is absent.
                string settlementReference = BereinigeFeld(settlement?["reference"]?.ToString() ?? string.Empty);
                string settlementDatum = settlement?["settledAt"]?.ToString() ?? string.Empty;

                // 1. Zahlungen einlesen...
                foreach (var payment in payments)
                {
                    // The payment time is paidAt, or createdAt when the payment has no paidAt.
                    string datum = payment["paidAt"]?.ToString() ?? payment["createdAt"]?.ToString() ?? string.Empty;
                    string methode = payment["method"]?.ToString() ?? string.Empty;
                    // settlementAmount is preferred over amount whenever the token exists. If it
                    // exists but lacks a readable value, the result is "0,00" rather than a fall
                    // back to amount.
                    string betrag = FormatiereBetragAlsDeutsch(payment["settlementAmount"] ?? payment["amount"]);
                    // Currency follows the same preference and defaults to "EUR" when neither
                    // amount object names one.
                    string waehrung = payment["settlementAmount"]?["currency"]?.ToString()
                        ?? payment["amount"]?["currency"]?.ToString()
                        ?? "EUR";
                    // The name comes from consumerName, else cardHolder; which field is filled
                    // depends on the payment method.
                    string kundenName = BereinigeFeld(payment["details"]?["consumerName"]?.ToString()
                        ?? payment["details"]?["cardHolder"]?.ToString()
                        ?? string.Empty);
                    string kundenKonto = BereinigeFeld(payment["details"]?["consumerAccount"]?.ToString()
                        ?? payment["details"]?["bankAccount"]?.ToString()
                        ?? string.Empty);
                    string beschreibung = BereinigeFeld(payment["description"]?.ToString() ?? string.Empty);
                    // The transfer reference is used when present, otherwise the payment id.
                    // Refund and chargeback records reference paymentId, so they match a payment
                    // record's reference only in the second case.
                    string referenz = BereinigeFeld(payment["details"]?["transferReference"]?.ToString()
                        ?? payment["id"]?.ToString()
                        ?? string.Empty);

                    alleZahlungen.Add(new MollieZahlungen
                    {
                        Datum = datum,
                        TransaktionsTyp = "payment",
                        Zahlungsmethode = methode,
                        TransaktionsReferenz = referenz,
                        KundenName = kundenName,
                        KundenKonto = kundenKonto,
                        Beschreibung = beschreibung,
                        SettlementBetrag = betrag,
                        SettlementWaehrung = waehrung,
                        SettlementReferenz = settlementReference,
                        SettlementDatum = settlementDatum
                    });
                }

                // 2. Rueckerstattungen einlesen...
                foreach (var refund in refunds)
                {
                    // Refunds and chargebacks have no paid timestamp here, so createdAt is their
                    // date.
                    string datum = refund["createdAt"]?.ToString() ?? string.Empty;
                    // negativ forces the amount below zero, for example value "15.00" becomes
                    // "-15,00", so refunds offset payments when summed.
                    string betrag = FormatiereBetragAlsDeutsch(refund["settlementAmount"] ?? refund["amount"], negativ: true);
                    string waehrung = refund["settlementAmount"]?["currency"]?.ToString()
                        ?? refund["amount"]?["currency"]?.ToString()
                        ?? "EUR";
                    string beschreibung = BereinigeFeld(refund["description"]?.ToString() ?? string.Empty);

                    alleZahlungen.Add(new MollieZahlungen
                    {
                        Datum = datum,
                        TransaktionsTyp = "refund",
                        Zahlungsmethode = "refund",
                        TransaktionsReferenz = refund["paymentId"]?.ToString() ?? string.Empty,
                        KundenName = string.Empty,
                        KundenKonto = string.Empty,
                        Beschreibung = "Rueckerstattung " + beschreibung,
                        SettlementBetrag = betrag,
                        SettlementWaehrung = waehrung,
                        SettlementReferenz = settlementReference,
                        SettlementDatum = settlementDatum
                    });
                }

                // 3. Chargebacks einlesen...
                foreach (var chargeback in chargebacks)
                {
                    string datum = chargeback["createdAt"]?.ToString() ?? string.Empty;
                    // As with refunds, the amount is made negative and settlementAmount is
                    // preferred over amount.
                    string betrag = FormatiereBetragAlsDeutsch(chargeback["settlementAmount"] ?? chargeback["amount"], negativ: true);
                    string waehrung = chargeback["settlementAmount"]?["currency"]?.ToString()
                        ?? chargeback["amount"]?["currency"]?.ToString()
                        ?? "EUR";

                    // The description is built from paymentId. When that is missing, the text ends
                    // after "Zahlung " with nothing appended.
                    alleZahlungen.Add(new MollieZahlungen
                    {
                        Datum = datum,
                        TransaktionsTyp = "chargeback",
                        Zahlungsmethode = "chargeback",
                        TransaktionsReferenz = chargeback["paymentId"]?.ToString() ?? string.Empty,
                        KundenName = string.Empty,
                        KundenKonto = string.Empty,
                        Beschreibung = "Chargeback zu Zahlung " + chargeback["paymentId"]?.ToString(),
                        SettlementBetrag = betrag,
                        SettlementWaehrung = waehrung,
                        SettlementReferenz = settlementReference,
                        SettlementDatum = settlementDatum
                    });
                }

                // 4. Mollie-Gebuehren einlesen...
                var periods = settlement?["periods"] as JObject;
                // Fee costs sit two object levels below periods, and each inner value may hold a
                // costs array. Levels that are not objects, or entries without costs, are skipped.
                if (periods != null)
                {
                    foreach (var period in periods)
                    {
                        var monate = period.Value as JObject;
                        if (monate == null) continue;

                        foreach (var monat in monate)
                        {
                            var costs = monat.Value?["costs"] as JArray;
                            if (costs == null) continue;

                            foreach (var cost in costs)
                            {
                                // Only cost entries with an amountNet produce a fee record, so the
                                // net fee is booked and gross amounts are ignored.
                                if (cost["amountNet"] == null) continue;

                                string betrag = FormatiereBetragAlsDeutsch(cost["amountNet"], negativ: true);
                                string waehrung = cost["amountNet"]?["currency"]?.ToString() ?? "EUR";
                                // For description "X", count 3 and no method, this gives
                                // "Gebuehren: X (3x, diverse)" after cleaning.
                                string beschreibung = BereinigeFeld($"Gebuehren: {cost["description"]} ({cost["count"]}x, {cost["method"] ?? "diverse"})");

                                alleZahlungen.Add(new MollieZahlungen
                                {
                                    Datum = settlement["settledAt"]?.ToString() ?? string.Empty,
                                    TransaktionsTyp = "fee",
                                    Zahlungsmethode = string.Empty,
                                    TransaktionsReferenz = settlement["reference"]?.ToString() ?? string.Empty,
                                    KundenName = string.Empty,
                                    KundenKonto = string.Empty,
                                    Beschreibung = beschreibung,
                                    SettlementBetrag = betrag,
                                    SettlementWaehrung = waehrung,
                                    SettlementReferenz = settlementReference,
                                    SettlementDatum = settlementDatum
                                });
                            }
                        }
                    }
                }
            }

            return alleZahlungen;
        }

        /// <summary>
        /// Loest einen abgelaufenen Mollie-Access-Token mit dem Refresh-Token und den OAuth-Client-Zugangsdaten ueber Mollies OAuth-Endpoint ab.
        /// Gibt den neuen access_token, den refresh_token (der bisherige, falls keiner geliefert wird), die Laufzeit in Sekunden und einen Fehlertext (leer bei Erfolg) zurueck.
        /// </summary>
        public async Task<(string NeuerToken, string NeuerRefreshToken, int ExpiresInSekunden, string Fehler)> RefreshZugriffsToken(
            string refreshToken,
            string clientId,
            string clientSecret,
            string basisUrl = "https://api.mollie.com")
        {
            // Missing inputs return an error tuple at once, without any network request.
            if (string.IsNullOrWhiteSpace(refreshToken) || string.IsNullOrWhiteSpace(clientId) || string.IsNullOrWhiteSpace(clientSecret))
                return (string.Empty, string.Empty, 0, "fehlende Parameter (refreshToken/clientId/clientSecret)");

            // A blank base URL falls back to the public API host; the token endpoint path is
            // appended after trimming a trailing slash.
            string url = (string.IsNullOrWhiteSpace(basisUrl) ? "https://api.mollie.com" : basisUrl.TrimEnd('/')) + "/oauth2/tokens";

            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) })
                {
                    var parameter = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("grant_type", "refresh_token"),
                        new KeyValuePair<string, string>("refresh_token", refreshToken)
                    };

                    using (var anfrage = new HttpRequestMessage(HttpMethod.Post, url))
                    {
                        anfrage.Content = new FormUrlEncodedContent(parameter);
                        // The client credentials are sent as HTTP Basic authentication, base64 of
                        // "clientId:clientSecret", while the refresh token travels in the form
                        // body.
                        string basic = Convert.ToBase64String(Encoding.UTF8.GetBytes(clientId + ":" + clientSecret));
                        anfrage.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", basic);
                        anfrage.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                        anfrage.Headers.UserAgent.ParseAdd("TaxPilot-MollieAdapter/1.0");

                        var antwort = await client.SendAsync(anfrage).ConfigureAwait(false);
                        string antwortText = await antwort.Content.ReadAsStringAsync().ConfigureAwait(false);

                        // Non-success responses become an error tuple holding the status code and
                        // at most 500 characters of the body.
                        if (!antwort.IsSuccessStatusCode)
                            return (string.Empty, string.Empty, 0, $"HTTP {(int)antwort.StatusCode}: {antwortText.Substring(0, Math.Min(500, antwortText.Length))}");

                        JObject json;
                        try { json = JObject.Parse(antwortText); }
                        catch (Exception) { return (string.Empty, string.Empty, 0, "Antwort nicht als JSON parsebar: " + antwortText.Substring(0, Math.Min(300, antwortText.Length))); }

                        string neuerToken = json["access_token"]?.ToString() ?? string.Empty;
                        if (string.IsNullOrEmpty(neuerToken))
                            return (string.Empty, string.Empty, 0, "'access_token' fehlt in der Antwort");

                        string neuerRefreshToken = json["refresh_token"]?.ToString();
                        // When the response carries no new refresh token, the one passed in is
                        // returned so the caller can keep storing a usable value.
                        if (string.IsNullOrEmpty(neuerRefreshToken)) neuerRefreshToken = refreshToken; // unveraendert behalten

                        int expiresIn = 0;
                        var expiresInToken = json["expires_in"];
                        // expires_in stays 0 when it is absent or not an integer, so 0 means
                        // unknown rather than already expired.
                        if (expiresInToken != null) int.TryParse(expiresInToken.ToString(), out expiresIn);

                        return (neuerToken, neuerRefreshToken, expiresIn, string.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                // Timeouts, connection failures and other exceptions are all turned into an error
                // string. Callers must check Fehler for emptiness instead of catching exceptions.
                return (string.Empty, string.Empty, 0, "Netzwerk-/Laufzeitfehler: " + ex.Message);
            }
        }

        // = Private Hilfsmethoden ===============================================

        private HttpClient NeuerHttpClient(string apiKey)
                {
            // Every request made with this client shares the 30-second timeout and the bearer,
            // accept and user-agent headers. The caller owns disposal.
            var client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", apiKey);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            client.DefaultRequestHeaders.UserAgent.ParseAdd("TaxPilot-MollieAdapter/1.0");
            return client;
        }

        /// <summary>
        /// The list is started at the largest page size used here to keep the number of page
        /// requests low.
        /// </summary>
        private async Task<List<JObject>> HoleAlleSettlementsAsync(HttpClient client, string basisUrl)
                {
            // Es werden alle Settlements geholt und lokal gefiltert.
            return await HolePaginierteListeAsync(client, basisUrl + "/v2/settlements?limit=250", "settlements");
        }

        /// <summary>
        /// Follows _links.next.href from page to page until no next link is present. From each page
        /// it collects the objects in the _embedded array named by einbettungsName. A missing array
        /// adds nothing, and entries that are not objects are dropped.
        /// </summary>
        private async Task<List<JObject>> HolePaginierteListeAsync(
            HttpClient client,
            string startUrl,
            string einbettungsName)
        {
            var ergebnis = new List<JObject>();
            string url = startUrl;

            while (!string.IsNullOrEmpty(url))
            {
                var antwort = await client.GetAsync(url).ConfigureAwait(false);

                // Mollie-Rate-Limit abfangen: Bei HTTP 429 wird gewartet und erneut abgefragt.
                if (antwort.StatusCode == (HttpStatusCode)429)
                {
                    // "Retry-After" sagt, nach wie vielen Sekunden erneut versucht werden darf; sonst 2 Sekunden.
                    TimeSpan warteZeit = antwort.Headers.RetryAfter?.Delta ?? TimeSpan.FromSeconds(2);
                    // When Retry-After gives an absolute date instead of a delay, Delta is null
                    // and the 2-second default applies.
                    await Task.Delay(warteZeit).ConfigureAwait(false);
                    continue; // gleiche URL erneut abfragen
                }

                // Any other failed status throws and aborts the whole listing, with the failing
                // URL and whatever body could be read in the message.
                if (!antwort.IsSuccessStatusCode)
                {
                    string fehlerBody = string.Empty;
                    try
                    {
                        fehlerBody = await antwort.Content.ReadAsStringAsync().ConfigureAwait(false);
                    }
                    catch
                    {
                        // Body ist optional, wenn er nicht lesbar ist, einfach mit der Fehlermeldung ohne Body weiterfahren
                    }

                    throw new HttpRequestException(
                        $"Mollie API Fehler {(int)antwort.StatusCode} ({antwort.ReasonPhrase}) bei {url}. Body: {fehlerBody}");
                }

                string json = await antwort.Content.ReadAsStringAsync().ConfigureAwait(false);
                // A body that is not a JSON object makes Parse throw, which also ends the listing.
                var root = JObject.Parse(json);

                var eingebetteteObjekte = root.SelectToken($"_embedded.{einbettungsName}") as JArray;
                if (eingebetteteObjekte != null)
                {
                    foreach (var obj in eingebetteteObjekte)
                    {
                        if (obj is JObject jobj) ergebnis.Add(jobj);
                    }
                }

                var naechsteUrl = root.SelectToken("_links.next.href")?.ToString();
                // A missing next link yields an empty URL, which ends the while loop.
                url = naechsteUrl ?? string.Empty;
            }

            return ergebnis;
        }

        /// <summary>
        /// Reads the value string of a Mollie amount object, parsed with invariant culture, and
        /// prints it with two decimals in German format. For example "1234.5" becomes "1234,50",
        /// with no thousands separator. A missing token or unparseable value gives "0,00". With
        /// negativ, only positive numbers are flipped, so "-3.00" stays "-3,00" instead of turning
        /// positive.
        /// </summary>
        private static string FormatiereBetragAlsDeutsch(JToken betragToken, bool negativ = false)
                {
            if (betragToken == null) return "0,00";

            string quelle = betragToken["value"]?.ToString() ?? "0.00";
            if (!decimal.TryParse(quelle, NumberStyles.Any, CultureInfo.InvariantCulture, out var dezimalZahl))
                return "0,00";

            if (negativ && dezimalZahl > 0) dezimalZahl = -dezimalZahl;

            return dezimalZahl.ToString("F2", CultureInfo.GetCultureInfo("de-DE"));
        }

        /// <summary>
        /// Replaces semicolons and line breaks with spaces and double quotes with single quotes,
        /// then trims, so a value stays on one line with no semicolons. For example "a;b\n" becomes
        /// "a b". Null or empty input gives an empty string.
        /// </summary>
        private static string BereinigeFeld(string wert)
                {
            if (string.IsNullOrEmpty(wert)) return string.Empty;
            return wert
                .Replace(";", " ")
                .Replace("\r", " ")
                .Replace("\n", " ")
                .Replace("\"", "'")
                .Trim();
        }

        /// <summary>
        /// The Windows zone id is tried first and the IANA id when the lookup throws, which covers
        /// both kinds of host time-zone database. If both fail, the second exception reaches
        /// GetTransactionAsync.
        /// </summary>
        private static TimeZoneInfo HoleBerlinZeitzone()
                {
            try
            {
                return TimeZoneInfo.FindSystemTimeZoneById("W. Europe Standard Time");
            }
            catch
            {
                return TimeZoneInfo.FindSystemTimeZoneById("Europe/Berlin");
            }
        }
    }
}
