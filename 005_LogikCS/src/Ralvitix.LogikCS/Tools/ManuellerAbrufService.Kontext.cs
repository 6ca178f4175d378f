/*
 * Runs one manual API fetch for a client and parser over a date range. It fetches once for the
 * base configuration and, when that configuration lists api_accounts, once more for each account.
 * AbrufenAsync loads the configuration and bundles all inputs into one AbrufKontext. For each
 * selected account it sets aktuellerAccount and then calls AccountAbrufenAsync, so queue
 * registration tags files with that account. An error in one account is logged and added to the
 * shared result without stopping the others.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Tools.Logger;
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

#nullable disable

namespace Ralvitix.LogikCS.Tools
{
    /// <summary>
    /// Manueller API-Abruf fuer einen Mandanten und einen Parser (API-Anbindung) ueber einen Zeitraum:
    /// Anbieter abfragen, Import-CSV in die Warteschlange schreiben und registrieren, Belege laden.
    /// <br>Hat die Konfiguration <c>api_accounts</c>, wird neben der Basis ("main") jeder Account (<c>accN</c>) abgerufen.</br>
    /// </summary>
    public static partial class ManuellerAbrufService
    {
        public static async Task<ManuellerAbrufErgebnis> AbrufenAsync(
            FirmenKundenApiReturn kunde,
            ParserApiReturn parser,
            DateTime start,
            DateTime end,
            IManuellerAbrufParserZugriff parserApi,
            IManuellerAbrufFirmenZugriff firmenApi,
            IManuellerAbrufKonfigZugriff konfigApi,
            IManuellerAbrufWarteschlangenZugriff apiWarteschlangen,
            LoginDaten apiLoginDaten,
            ILogger logger,
            IAbrufFortschritt fortschritt,
            CancellationToken abbruch,
            IReadOnlyList<string> accountTags = null,
            bool testmodus = false)
        {
            // A missing parser throws before any configuration is loaded.
            if (parser == null)
                throw new ManuellerAbrufException("Kein Parser angegeben.");

            var (apiKonfig, konfigList, basisJson, basisKonfig, apiAccounts, mehrereAccounts) =
                await AbrufeParserFuerFirmaKundenAsync(parser, kunde, logger, parserApi).ConfigureAwait(false);

            var kontext = new AbrufKontext
            {
                kunde = kunde, parser = parser, start = start, end = end, logger = logger, fortschritt = fortschritt, abbruch = abbruch,
                firmenApi = firmenApi, konfigApi = konfigApi, apiWarteschlangen = apiWarteschlangen, apiLoginDaten = apiLoginDaten,
                konfigList = konfigList, apiKonfig = apiKonfig, ergebnis = new ManuellerAbrufErgebnis(), testmodus = testmodus
            };

            // The base runs in single-configuration mode regardless of tags, or when there is no
            // tag filter, or when the filter contains "main". aktuellerAccount stays null in
            // single mode.
            if (!mehrereAccounts || accountTags == null || accountTags.Contains("main"))
            {
                try
                {
                    // Only a token that changed during the fetch and is not empty gets persisted.
                    // Account tokens are not saved here.
                    string tokenVorher = basisKonfig.token;
                    kontext.aktuellerAccount = mehrereAccounts ? "main" : null;
                    await kontext.AccountAbrufenAsync(basisKonfig, kontext.aktuellerAccount).ConfigureAwait(false);
                    if (basisKonfig.token != tokenVorher && !string.IsNullOrEmpty(basisKonfig.token))
                        await PersistiereTokenStandAsync(basisJson, basisKonfig, konfigList?.FirstOrDefault(), apiKonfig, parserApi, logger).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    logger?.LogException(ex, "Fehler beim API-Abruf fuer die Basis-Konfiguration", FehlerArten.Parser_Fehler);
                    kontext.ergebnis.Fehlermeldungen.Add((mehrereAccounts ? "main: " : string.Empty) + ex.Message);
                }
            }

            if (mehrereAccounts)
            {
                // Tags are numbered from 1 in array order, and the counter rises before the filter
                // check, so acc2 stays acc2 even when acc1 is skipped.
                int idx = 0;
                foreach (JToken account in apiAccounts)
                {
                    string accTag = $"acc{++idx}";
                    if (accountTags != null && !accountTags.Contains(accTag)) continue;

                    // Konfiguration je Account = Basis + Felder des Accounts.
                    JObject accJson = (JObject)basisJson.DeepClone();
                    // The copy drops api_accounts, then the account's fields overwrite the base.
                    // Arrays are replaced whole, and nulls in the account keep the base value.
                    // Example: a base with url and token and an account with only a token keeps
                    // the base url and uses its own token.
                    accJson.Remove("api_accounts");
                    if (account is JObject accObj)
                        accJson.Merge(accObj, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace, MergeNullValueHandling = MergeNullValueHandling.Ignore });
                    ApiClientKonfiguration accKonfig;
                    // Merged JSON that cannot be converted falls back to an empty configuration
                    // instead of skipping the account.
                    try { accKonfig = accJson.ToObject<ApiClientKonfiguration>() ?? new ApiClientKonfiguration(); }
                    catch { accKonfig = new ApiClientKonfiguration(); }

                    try
                    {
                        // This must be set before the call, because DateienRegistrierenAsync reads
                        // it during the fetch.
                        kontext.aktuellerAccount = accTag;
                        await kontext.AccountAbrufenAsync(accKonfig, accTag).ConfigureAwait(false);
                    }
                    catch (Exception ex)
                    {
                        logger?.LogException(ex, $"Fehler beim API-Abruf fuer Account {accTag}", FehlerArten.Parser_Fehler);
                        kontext.ergebnis.Fehlermeldungen.Add($"{accTag}: {ex.Message}");
                    }
                }
            }

            // The result carries the files and errors gathered across all accounts.
            return kontext.ergebnis;
        }

        private sealed partial class AbrufKontext
        {
            internal FirmenKundenApiReturn kunde;
            internal ParserApiReturn parser;
            internal DateTime start;
            internal DateTime end;
            internal ILogger logger;
            internal IAbrufFortschritt fortschritt;
            internal CancellationToken abbruch;
            internal IManuellerAbrufFirmenZugriff firmenApi;
            internal IManuellerAbrufKonfigZugriff konfigApi;
            internal IManuellerAbrufWarteschlangenZugriff apiWarteschlangen;
            internal LoginDaten apiLoginDaten;
            internal List<ParserZuFirma> konfigList;
            internal ParserZuFirma apiKonfig;
            internal ManuellerAbrufErgebnis ergebnis;
            internal bool testmodus;
            /// <summary>
            /// Holds "main", "accN" or null in single mode, and is passed to queue registration.
            /// </summary>
            internal string aktuellerAccount;

            /// <summary>
            /// Forwards to the shared registration helper together with the current account tag and
            /// testmodus.
            /// </summary>
            private Task<long> DateienRegistrierenAsync(Ralvitix.ModelsCS.GlobalRalvitixApi.Firmen firma, string csvPfad, vApiZuFirmenKundenKonfiguration apiKonfiguration) =>
                WarteschlangenRegistrierung.DateienRegistrierenAsync(firma, csvPfad, apiKonfiguration, apiWarteschlangen, aktuellerAccount, testmodus, logger);
        }
    }
}
