/*
 * Resolves which parser assignment and stored configuration apply to one customer of a firm, and
 * persists a rotated API token back into that configuration. The retrieval method first fills the
 * assignment record with an assignment Id and an active customer assignment. It then loads the
 * stored configuration JSON and deserializes it, and for the two API types that map to a refresh
 * provider it renews the OAuth token and reloads the configuration. Finally it pulls the optional
 * account list out of the raw JSON. The persistence method takes the resulting JSON, assignment
 * record and client configuration and writes the token state back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ralvitix.LogikCS.Tools.Logger;
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ralvitix.LogikCS.Tools
{
    public static partial class ManuellerAbrufService
    {
        /// <summary>
        /// Returns all intermediate results as one tuple so the caller can reuse the raw JSON, the
        /// typed configuration and the account list without parsing again.
        /// </summary>
        public static async Task<(ParserZuFirma apiKonfig, List<ParserZuFirma> parserKonfigurationen, JObject basisJson, ApiClientKonfiguration konfigurationsKonfig, JArray apiAccounts, bool apiAccountsVorhanden)> AbrufeParserFuerFirmaKundenAsync(ParserApiReturn parser, FirmenKundenApiReturn kunde, ILogger logger, IManuellerAbrufParserZugriff parserApi)
        {
            // Id and ParserFirmenKundenId stay at their defaults here and are only filled by the
            // lookups below.
            ParserZuFirma apiKonfig = new ParserZuFirma { ParserId = parser.Id, FirmenId = kunde.FirmenId, FirmenKundenId = kunde.KundenId, KurzBezeichnung = kunde.Kurzbezeichnung, FirmenKundenNummer = kunde.KundenNummer };

            // Zuweisung der Firma und des konkreten Mandanten (FirmenKundenId) ermitteln; bei einem Fehler gilt die Zuweisung aus dem Parser.
            try
            {
                var vorhandeneZuweisungen = await parserApi.GetVorhandeneParserZuFirmenZuweisungenAsync(apiKonfig.FirmenId) ?? new List<ParserZuFirma>();
                // Ranks a customer-specific assignment first, a firm-wide one (FirmenKundenId 0)
                // second and any other third. For customer 7 with candidates 7, 0 and 9, the one
                // with 7 wins.
                var passendeZuweisung = vorhandeneZuweisungen.Where(z => z.ParserId == parser.Id).OrderBy(z => z.FirmenKundenId == apiKonfig.FirmenKundenId ? 0 : z.FirmenKundenId == 0 ? 1 : 2).FirstOrDefault();
                if (passendeZuweisung != null && passendeZuweisung.Id > 0)
                {
                    apiKonfig.Id = passendeZuweisung.Id;
                    // The firm Id is only overwritten when the stored assignment carries a
                    // positive one.
                    if (passendeZuweisung.FirmenId > 0) apiKonfig.FirmenId = passendeZuweisung.FirmenId;
                }
                else if (parser.ZuweisungenZuFirma > 0) apiKonfig.Id = parser.ZuweisungenZuFirma;

                var vorhandeneKundenZuweisungen = await parserApi.GetVorhandeneParserZuFirmenKundenZuweisungenAsync(apiKonfig.FirmenKundenId) ?? new List<ParserZuFirma>();
                // An assignment counts as active when it has no end date or its end date lies in
                // the future.
                var passendeKundenZuweisung = vorhandeneKundenZuweisungen.Where(z => z.ParserId == parser.Id && (z.BeendetDatum == null || z.BeendetDatum > DateTime.Now)).FirstOrDefault();
                if (passendeKundenZuweisung != null && passendeKundenZuweisung.Id > 0) apiKonfig.ParserFirmenKundenId = passendeKundenZuweisung.Id;
            }
            catch
            {
                // Any lookup failure falls back to the parser's own assignment Id, so retrieval
                // continues.
                if (parser.ZuweisungenZuFirma > 0) apiKonfig.Id = parser.ZuweisungenZuFirma;
            }

            List<ParserZuFirma> parserKonfigurationen = await parserApi.GetParserZuFirmenKundenKonfigurationAsync(apiKonfig);
            // Falls back from the first stored value to the parser's default parameters, then to
            // an empty JSON object.
            string konfigurationJson = parserKonfigurationen?.FirstOrDefault()?.Wert ?? parser.Parameter ?? "{}";
            ApiClientKonfiguration konfigurationsKonfig;
            // Malformed JSON yields an empty configuration instead of an exception.
            try { konfigurationsKonfig = JsonConvert.DeserializeObject<ApiClientKonfiguration>(konfigurationJson) ?? new ApiClientKonfiguration(); } catch { konfigurationsKonfig = new ApiClientKonfiguration(); }

            ApiTyp apiTyp = new ApiServiceManager().ApiTypErkennen(konfigurationsKonfig.url ?? konfigurationsKonfig.ApiBaseUrl ?? string.Empty);
            // Only these two API types have a refresh provider name; every other type skips the
            // token refresh.
            string safeRefreshAnbieter = apiTyp == ApiTyp.MOLLIE ? "mollie" : apiTyp == ApiTyp.SHOPIFY ? "shopify" : null;
            if (safeRefreshAnbieter != null && apiKonfig.FirmenKundenId > 0)
            {
                try
                {
                    var tokenErgebnis = await parserApi.OAuthTokenErneuernFuerAsync(safeRefreshAnbieter, apiKonfig.FirmenKundenId).ConfigureAwait(false);
                    bool tokenErneuert = tokenErgebnis.Item1;
                    // This marker means the refresh token itself is unusable. The exception is
                    // rethrown below rather than swallowed, so the caller receives this message.
                    if (tokenErgebnis.Item2 == "refresh-fehlgeschlagen")
                    {
                        // Refresh nicht möglich → definitiver Fehler mit klarer Meldung statt eines sinnlosen Abrufversuchs weiter unten.
                        logger?.Log($"{safeRefreshAnbieter}-Token-Refresh fehlgeschlagen (Mandant {kunde?.KundenNummer}) — Refresh-Token vermutlich abgelaufen/ungueltig.", FehlerArten.Error);
                        throw new ManuellerAbrufException($"Die {safeRefreshAnbieter}-Anbindung für '{parser?.ParserContainer}' (Mandant {kunde?.KundenNummer}) muss neu autorisiert werden — der Refresh-Token ist abgelaufen oder ungültig.\n\nBitte den Zugang in ka-connect erneut verbinden.");
                    }
                    if (tokenErneuert)
                    {
                        // The renewed token lives in the stored configuration, so the JSON and the
                        // typed configuration are reloaded to pick it up.
                        parserKonfigurationen = await parserApi.GetParserZuFirmenKundenKonfigurationAsync(apiKonfig);
                        konfigurationJson = parserKonfigurationen?.FirstOrDefault()?.Wert ?? parser.Parameter ?? "{}";
                        try { konfigurationsKonfig = JsonConvert.DeserializeObject<ApiClientKonfiguration>(konfigurationJson) ?? new ApiClientKonfiguration(); } catch { konfigurationsKonfig = new ApiClientKonfiguration(); }
                        logger?.Log($"{safeRefreshAnbieter}-Token erneuert (Mandant {kunde?.KundenNummer}).", FehlerArten.Info);
                    }
                }
                catch (ManuellerAbrufException) { throw; }
                catch (Exception ex) { logger?.LogException(ex, $"{safeRefreshAnbieter}-Token-Refresh (Vorab-Aufruf) fehlgeschlagen", FehlerArten.Error); }
            }

            JObject basisJson;
            // Parsed from the same string as the typed configuration, so both reflect the reloaded
            // state after a refresh.
            try { basisJson = JObject.Parse(konfigurationJson); } catch { basisJson = new JObject(); }

            JArray apiAccounts = null;
            JToken apiAccountsToken = basisJson["api_accounts"];
            if (apiAccountsToken != null)
            {
                // The accounts may be stored as a real array or as a string holding an array. A
                // string that fails to parse leaves the list null.
                if (apiAccountsToken.Type == JTokenType.Array) apiAccounts = (JArray)apiAccountsToken;
                else if (apiAccountsToken.Type == JTokenType.String) { try { apiAccounts = JArray.Parse(apiAccountsToken.ToString()); } catch { } }
            }
            // True only for a non-empty list; an empty array counts as absent.
            bool apiAccountsVorhanden = apiAccounts != null && apiAccounts.Count > 0;

            return (apiKonfig, parserKonfigurationen, basisJson, konfigurationsKonfig, apiAccounts, apiAccountsVorhanden);
        }

        // Schreibt den aktuellen Token (und ggf. die shop_id) in die gespeicherte Mandanten-Konfiguration zurück.
        private static async Task PersistiereTokenStandAsync(JObject basisJson, ApiClientKonfiguration configuration, ParserZuFirma bestehendeKonfig, ParserZuFirma apiKonfig, IManuellerAbrufParserZugriff parserApi, ILogger logger)
        {
            try
            {
                // Works on a deep copy so that the caller's basisJson is not changed by the token
                // update.
                JObject persistenzBasis = (JObject)basisJson.DeepClone();
                persistenzBasis["token"] = configuration.token;
                // The shop_id is only written when present, so an existing stored value is not
                // blanked.
                if (!string.IsNullOrEmpty(configuration.shop_id)) persistenzBasis["shop_id"] = configuration.shop_id;

                ParserZuFirma persistenzKonfig = new ParserZuFirma
                {
                    Id               = bestehendeKonfig?.Id ?? apiKonfig.Id,
                    FirmenId         = apiKonfig.FirmenId,
                    ParserId         = apiKonfig.ParserId,
                    FirmenKundenId   = apiKonfig.FirmenKundenId,
                    FirmenKundenNummer = apiKonfig.FirmenKundenNummer,
                    ParserFirmenKundenId = apiKonfig.ParserFirmenKundenId,
                    Wert             = persistenzBasis.ToString(Newtonsoft.Json.Formatting.None),
                    TagDifferenz     = bestehendeKonfig?.TagDifferenz,
                };
                // Any failure here is logged and not rethrown, so a failed save never aborts a
                // retrieval that has already succeeded.
                await parserApi.SetParserZuFirmenKundenKonfigurationAsync(persistenzKonfig).ConfigureAwait(false);
                logger?.Log($"Rotierter API-Token persistiert (Parser {apiKonfig.ParserId}, Mandant {apiKonfig.FirmenKundenId}).", FehlerArten.Info);
            }
            catch (Exception ex) { logger?.LogException(ex, "Token-Persistierung nach API-Abruf fehlgeschlagen", FehlerArten.Error); }
        }
    }
}
