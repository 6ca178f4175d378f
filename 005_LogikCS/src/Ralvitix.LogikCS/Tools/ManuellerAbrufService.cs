/*
 * Runs one manual, on-demand fetch from an external payment or shop API for a given customer,
 * parser and time window, and enqueues the resulting files. AbrufenAsync first calls
 * ResolveKonfigurationAsync to read the stored JSON configuration; that call also writes an
 * account mapping back to the record. It then runs the local DurchfuehrenAsync once for the base
 * configuration and once per requested account, and every run adds its messages to one shared
 * ManuellerAbrufErgebnis. DurchfuehrenAsync picks a fetch path by ApiTyp on a fresh
 * ApiServiceManager and hands each produced directory/file pair to the queue registration. A
 * changed base token is written back through PersistiereRotiertenTokenAsync, and
 * ErmittleAccountsAsync reuses the same resolution to list the selectable accounts.
 */
using Ralvitix.DataCS;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Tools.Logger;
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.EasyBillApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.EasyCreditApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.KlarnaApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.MollieApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.OttoApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.PaypalApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.ScalapayApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.SevDeskApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.ShopwareApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.StripeApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.BillbeeApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.WooCommerce;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.EbayApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.RealKaufland;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.Amazon;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.Zalando;
using Ralvitix.LogikCS.Tools.Api;
using Ralvitix.DataCS.EBilanz;
using Ralvitix.DataCS.InstandhaltungDb;
using Ralvitix.LogikCS.InstandhaltungDb;
using Ralvitix.LogikCS.VerkaufsModul;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Ralvitix.LogikCS.Tools
{
    /// <summary>
    /// Manuelle, interaktive Ausloesung eines API-Abrufes fuer einen konkreten
    /// Kunden/Parser/Zeitraum. Die erzeugten Dateien werden in die Warteschlange
    /// eingetragen.
    ///
    /// Unterstuetzt Mehrfach-Accounts: Ist <c>Api_Konfiguration</c> ein Array,
    /// wird neben der Basis-Konfiguration ("main") je Account (<c>accN</c>) ein
    /// Abruf ausgefuehrt. Die manuelle Abfrage kann gezielt fuer einzelne Accounts erfolgen.
    ///
    /// Die Verbindungsparameter werden ueber die Zugriffs-Interfaces
    /// <see cref="IManuellerAbrufParserZugriff"/>, <see cref="IManuellerAbrufFirmenZugriff"/>,
    /// <see cref="IManuellerAbrufKonfigZugriff"/> und
    /// <see cref="IManuellerAbrufWarteschlangenZugriff"/> bereitgestellt.
    /// </summary>
    public static partial class ManuellerAbrufService
    {
        /// <summary>
        /// Fuehrt den manuellen Abruf aus. Erwartet, dass bereits ein Parser gewaehlt ist;
        /// eine fehlende Auswahl wird ueber <paramref name="parser"/> = null signalisiert
        /// (Exception mit passender Meldung).
        /// </summary>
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
            bool testmodus = false,
            bool testAbholbar = false)
        {
            // A null parser is the only input rejected here by an exception; failures inside each
            // fetch are caught below and turned into messages instead.
            if (parser == null)
                throw new ManuellerAbrufException("Kein Parser angegeben.");

            // Shared by the base run, every account run and the local functions below. They append
            // to its message lists and set the same ApiTyp and Parsername on each run.
            var ergebnis = new ManuellerAbrufErgebnis();

            // Receives the tuple from ResolveKonfigurationAsync: the first ParserZuFirma record,
            // the full list, the parsed JSON root, the base client configuration, the account
            // array of a top-level JSON array, and whether that array is non-empty. An exception
            // thrown while resolving is not caught here and leaves AbrufenAsync.
            ParserZuFirma apiKonfig;
            List<ParserZuFirma> konfigList;
            JObject configRoot;
            ApiClientKonfiguration baseConfig;
            JArray accountsArray;
            bool hatMehrereAccounts;
            (apiKonfig, konfigList, configRoot, baseConfig, accountsArray, hatMehrereAccounts) =
                await ResolveKonfigurationAsync(kunde, parser, parserApi, logger).ConfigureAwait(false);

            // The base run happens when there is no account array, when no selection was passed,
            // or when the selection names "main". Example: with an array of two accounts and
            // accountTags = ["acc2"], this block is skipped and only acc2 runs below. With a
            // single JSON object, any selection still runs the base configuration. An empty
            // selection list on an array runs nothing at all.
            if (!hatMehrereAccounts || accountTags == null || accountTags.Contains("main"))
            {
                // Basis-Konfiguration ("main" bzw. einziger Account).
                try
                {
                    // Snapshot of the token before the fetch. baseConfig is the same object handed
                    // to DurchfuehrenAsync, so a token replaced on it during the call shows up as
                    // a difference afterwards.
                    var tokenVorherMain = baseConfig!.token;
                    // The tag "main" is passed only in the multi-account layout. With a single
                    // configuration the tag is null and no "Account:" line is logged.
                    await DurchfuehrenAsync(baseConfig!, hatMehrereAccounts ? "main" : null).ConfigureAwait(false);
                    // Persisting happens only for a new, non-empty token and only after the fetch
                    // succeeded, because an exception skips this line. Account runs below never
                    // persist their tokens.
                    if (baseConfig!.token != tokenVorherMain && !string.IsNullOrEmpty(baseConfig.token))
                        await PersistiereRotiertenTokenAsync(parserApi, apiKonfig!, konfigList?.FirstOrDefault(), configRoot!, baseConfig, logger).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    // A failing base run is logged and recorded with the prefix
                    // "Basis-Konfiguration: ". Processing then continues with the accounts instead
                    // of returning.
                    logger?.LogException(ex, "Fehler beim API-Abruf fuer Basis-Konfiguration",
                        FehlerArten.Parser_Fehler);
                    ergebnis.Fehlermeldungen.Add("Basis-Konfiguration: " + ex.Message);
                }
            }

            // Account runs exist only when the stored JSON is a non-empty top-level array. A
            // single object, even one with an "accounts" property, never enters this loop.
            if (hatMehrereAccounts)
            {
                // Multi-Account: jeden Account separat verarbeiten.
                int idx = 0;
                foreach (var accToken in accountsArray!)
                {
                    // The counter advances before the filter, so tags follow the element position
                    // in the array: the third element is "acc3" even when earlier ones are
                    // skipped. ResolveKonfigurationAsync and ErmittleAccountsAsync number the same
                    // way, so a tag taken from the account list matches this loop.
                    idx++;
                    var accTag = $"acc{idx}";
                    // The selection is matched exactly and case-sensitively with the default
                    // string comparison. A null selection runs every account.
                    if (accountTags != null && !accountTags.Contains(accTag))
                        continue;   // nicht angefordert

                    // Konfiguration pro Account = Basis (Root) + Account-Felder.
                    var konfigRoot = (JObject)configRoot!.DeepClone();
                    // configRoot is deep-cloned first, so merging one account cannot leak its
                    // fields into the next. In the array layout configRoot is an empty object, so
                    // the merged result holds just this element's fields. An element that is not
                    // an object skips the merge and yields a configuration built from the root
                    // alone.
                    if (accToken is JObject accObj)
                    {
                        // Arrays in the account replace those of the root rather than being
                        // concatenated. Null values in the account are ignored, so they cannot
                        // erase a root value. Example: root {"url":"A","token":"T"} merged with
                        // {"url":null,"token":"U"} gives {"url":"A","token":"U"}.
                        konfigRoot.Merge(accObj, new JsonMergeSettings
                        {
                            MergeArrayHandling = MergeArrayHandling.Replace,
                            MergeNullValueHandling = MergeNullValueHandling.Ignore
                        });
                    }

                    ApiClientKonfiguration accConfig;
                    try
                    {
                        // A deserialization error falls back to an empty configuration. The
                        // account still runs, with base values filled in below, instead of
                        // aborting the loop.
                        accConfig = konfigRoot.ToObject<ApiClientKonfiguration>()
                                    ?? new ApiClientKonfiguration();
                    }
                    catch
                    {
                        accConfig = new ApiClientKonfiguration();
                    }

                    // Blank fields (null, empty or whitespace) inherit the base configuration's
                    // value. Example: account {"key":" "} with base key "K" ends with key "K".
                    accConfig.url = string.IsNullOrWhiteSpace(accConfig.url) ? baseConfig.url : accConfig.url;
                    accConfig.client = string.IsNullOrWhiteSpace(accConfig.client) ? baseConfig.client : accConfig.client;
                    accConfig.secret = string.IsNullOrWhiteSpace(accConfig.secret) ? baseConfig.secret : accConfig.secret;
                    accConfig.key = string.IsNullOrWhiteSpace(accConfig.key) ? baseConfig.key : accConfig.key;
                    accConfig.token = string.IsNullOrWhiteSpace(accConfig.token) ? baseConfig.token : accConfig.token;
                    // The Api* fields are filled after the plain fields, so each falls back to the
                    // already completed plain value. In the example above ApiKey also becomes "K",
                    // unless the account sets ApiKey itself.
                    accConfig.ApiBaseUrl = string.IsNullOrWhiteSpace(accConfig.ApiBaseUrl) ? accConfig.url : accConfig.ApiBaseUrl;
                    accConfig.ApiKey = string.IsNullOrWhiteSpace(accConfig.ApiKey) ? accConfig.key : accConfig.ApiKey;
                    accConfig.ApiToken = string.IsNullOrWhiteSpace(accConfig.ApiToken) ? accConfig.token : accConfig.ApiToken;
                    accConfig.ApiLogin = string.IsNullOrWhiteSpace(accConfig.ApiLogin) ? accConfig.client : accConfig.ApiLogin;
                    accConfig.ApiPasswort = string.IsNullOrWhiteSpace(accConfig.ApiPasswort) ? accConfig.secret : accConfig.ApiPasswort;

                    try
                    {
                        // Account runs take no token snapshot and never persist tokens. An
                        // exception here affects only this account.
                        await DurchfuehrenAsync(accConfig, accTag).ConfigureAwait(false);
                    }
                    catch (Exception ex)
                    {
                        logger?.LogException(ex, $"Fehler beim API-Abruf fuer Account {accTag}",
                            FehlerArten.Parser_Fehler);
                        // The message is prefixed with the account tag, e.g. "acc2: ...", so the
                        // caller can tell which account failed while later accounts still run.
                        ergebnis.Fehlermeldungen.Add($"{accTag}: {ex.Message}");
                    }
                }
            }

            // The result is returned even when every run failed, so callers must inspect
            // Fehlermeldungen rather than expect an exception.
            return ergebnis;

            // Local function that performs one fetch for one configuration. It captures start,
            // end, kunde, parser, apiKonfig, the access interfaces, the test flags and ergebnis
            // from the enclosing method. Its only per-call inputs are the configuration and the
            // account tag, which is used in the log and in the SevDesk queue entry.
            async Task DurchfuehrenAsync(ApiClientKonfiguration configuration, string accountTag)
            {
                // These strings appear only in log entries; the fetch calls receive the DateTime
                // values unchanged.
                string formatierterBegin = start.ToString("dd.MM.yyyy HH:mm");
                string formatierterEnde = end.ToString("dd.MM.yyyy HH:mm");

                // Each run, base or account, works on its own ApiServiceManager instance.
                var serviceManager = new ApiServiceManager();

                // Treats a parameter as a date when it is DateTime, string, or any type whose full
                // name ends in "DateTime", so methods that take the dates as text also qualify.
                bool IstDatumsParameter(Type typ) =>
                    typ == typeof(DateTime) || typ == typeof(string) || typ.FullName.EndsWith("DateTime");

                // Keys are readable signatures such as "GetTransactionsAsync(DateTime, DateTime,
                // ApiClientKonfiguration)", and values are the bare method names. Overloads with
                // different parameters therefore get separate entries that share one value.
                var methods = new Dictionary<string, string>();
                // Every public method of ApiServiceManager whose name contains "transaction" or
                // "order", in any case, passes this name filter. That includes all four explicitly
                // listed names.
                var methodInfos = serviceManager.GetType().GetMethods()
                    .Where(m => string.Equals(m.Name, "GetTransactionAsync", StringComparison.OrdinalIgnoreCase) ||
                                string.Equals(m.Name, "GetTransactionsAsync", StringComparison.OrdinalIgnoreCase) ||
                                string.Equals(m.Name, "GetTransaction", StringComparison.OrdinalIgnoreCase) ||
                                string.Equals(m.Name, "GetTransactions", StringComparison.OrdinalIgnoreCase) ||
                                m.Name.IndexOf("transaction", StringComparison.OrdinalIgnoreCase) >= 0 ||
                                m.Name.IndexOf("order", StringComparison.OrdinalIgnoreCase) >= 0)
                    .Where(m =>
                    {
                        var parameters = m.GetParameters();
                        // A three-parameter candidate needs two date parameters followed by a type
                        // whose full name contains "ApiClientKonfiguration". Such methods are
                        // later invoked with the configuration as the third argument.
                        if (parameters.Length == 3)
                        {
                            return IstDatumsParameter(parameters[0].ParameterType)
                                   && IstDatumsParameter(parameters[1].ParameterType)
                                   && parameters[2].ParameterType.FullName.IndexOf("ApiClientKonfiguration", StringComparison.OrdinalIgnoreCase) >= 0;
                        }
                        // A two-parameter candidate needs just two date parameters. Any other
                        // parameter count is rejected.
                        return parameters.Length == 2
                               && IstDatumsParameter(parameters[0].ParameterType)
                               && IstDatumsParameter(parameters[1].ParameterType);
                    });
                foreach (var methodInfo in methodInfos)
                {
                    var kommentar = methodInfo.Name + "(" +
                        string.Join(", ", methodInfo.GetParameters().Select(pa => pa.ParameterType.Name)) + ")";

                    // Assigning by key keeps the last entry for a duplicated signature, where Add
                    // would throw.
                    methods[kommentar] = methodInfo.Name;
                }

                // Only the first collected method name is used, and only by the Api_1_00 case.
                // Which one comes first depends on the order in which reflection returned the
                // methods. With no candidate the value is null.
                var parserMethode = methods.Values.FirstOrDefault();

                // The numeric API type of the stored record selects the branch below; without a
                // record it is 0. A value that matches no case fetches nothing but still logs
                // success at the end.
                ApiTyp apiTyp = (ApiTyp)(apiKonfig?.IDApi_Typ ?? 0);
                ergebnis.ApiTyp = apiTyp;
                // ParserName is preferred, then WDfbName, then an empty string, so Parsername is
                // never null.
                ergebnis.Parsername = parser.ParserName ?? parser.WDfbName ?? string.Empty;

                // Set by every branch that takes its test path. It only changes the wording of the
                // final log entry.
                bool testModeActive = false;

                // When the test range is requested but IsAbsolutesDateRangeFormat rejects the
                // configuration, only an error is logged. The run continues, and the branches
                // below still call their test variants.
                if (testAbholbar && !IsAbsolutesDateRangeFormat(configuration))
                {
                    logger?.LogException(
                        $"Test-Modus 'Test abholbar' ist fuer {apiTyp} nicht verfuegbar: "
                        + "kein vordefiniertes absolutes Datumsintervallformat bekannt.",
                        null, FehlerArten.Parser_Fehler);
                }

                // Root directory for this firm and customer, passed to each registration as the
                // incoming location. It is fetched before the switch for every API type.
                var warteschlangen = await firmenApi.GetRootDirektVerzeichnisAsync(new Dictionary<string, string>
                {
                    { "IDFirmen", kunde.WFirm.ToString() },
                    { "IDKunden", kunde.IDKunden.ToString() }
                });

                // Queue configuration for firm, customer and parser, with parser.WParser sent
                // under the key IDApi_Warteschlange. Every registration in this run uses it.
                var konfiguration = await konfigApi.GetApiZuFirmenKundenKonfigurationAsync(
                    new Dictionary<string, string>
                    {
                        { "IDFirma", kunde.WFirm.ToString() },
                        { "IDKunde", kunde.IDKunden.ToString() },
                        { "IDApi_Warteschlange", parser.WParser.ToString() }
                    });

                switch (apiTyp)
                {
                    // Generic path: the method picked by reflection is looked up by name and
                    // invoked on the service manager. A null name makes GetMethod throw, which the
                    // caller's catch turns into an error message.
                    case ApiTyp.Api_1_00:
                        {
                            var executer = serviceManager.GetType().GetMethod(parserMethode!)!;

                            // The argument list mirrors the two accepted signatures: dates plus
                            // configuration, or dates only.
                            var argumente = executer.GetParameters().Length == 3
                                ? new object[] { start, end, configuration }
                                : new object[] { start, end };

                            var task = executer.Invoke(
                                serviceManager,
                                argumente)!;
                            // The invoked method is expected to return a Task. Awaiting it
                            // surfaces its exceptions here, and the cast throws if it returns
                            // anything else.
                            await (Task)task;

                            // The Result property is read by reflection because the concrete
                            // Task<T> type is known only at run time.
                            var resultProp = task.GetType().GetProperty("Result");
                            var erg = resultProp?.GetValue(task);

                            // The result must be an IDictionary<string,string>, or the cast
                            // throws. Each key becomes the directory and each value the file
                            // passed to registration.
                            var egDict = (IDictionary<string, string>)erg!;

                            // An empty result logs "no payments in period" and leaves the switch
                            // via break. The success line after the switch is still added, so an
                            // empty fetch yields two entries.
                            if (egDict == null || egDict.Count == 0)
                            {
                                ergebnis.LogEintraege.Add(
                                    $"Abruf erfolgreich. Keine Zahlungen im Zeitraum {formatierterBegin} - {formatierterEnde}");
                                break;
                            }

                            foreach (var eintrag in egDict!)
                            {
                                // Files are registered one after another, each awaited, through
                                // RegistriereAsync. It forwards to
                                // WarteschlangenRegistrierung.DateienRegistrieren with the queue
                                // access, the logger and both test flags.
                                await RegistriereAsync(eintrag.Key, kunde.Firmen!, warteschlangen, eintrag.Value, konfiguration);
                            }
                        }
                        break;

                    // Most branches below follow this pattern. testAbholbar picks the
                    // AbholbarerZeitraum variant and sets testModeActive, an empty list logs and
                    // breaks, and otherwise every directory/file pair from the converter is
                    // registered. An empty PayPal list never reaches
                    // BefuellePaypalFromTransactionDetails.
                    case ApiTyp.Paypal:
                        {
                            List<Transaction_Details> erg;
                            if (testAbholbar)
                            {
                                erg = await serviceManager.GetPayPalTransaktionenAbholbarerZeitraumAsync(configuration, start, end);
                                testModeActive = true;
                            }
                            else
                            {
                                erg = await serviceManager.GetPayPalTransaktionenAsync(configuration, start, end);
                            }
                            // Count is read directly, so the fetch method must return a list, even
                            // an empty one.
                            if (erg.Count == 0)
                            {
                                ergebnis.LogEintraege.Add(
                                    $"Abruf erfolgreich. Keine Zahlungen im Zeitraum {formatierterBegin} - {formatierterEnde}");
                                break;
                            }
                            foreach (var (directory, datei) in serviceManager.BefuellePaypalFromTransactionDetails(erg))
                            {
                                await RegistriereAsync(directory, kunde.Firmen!, warteschlangen, datei, konfiguration);
                            }
                        }
                        break;

                    // The Stripe converter yields triples; the third element is discarded, and
                    // only directory and file are registered.
                    case ApiTyp.Stripe:
                        {
                            List<BalanceTransaction> erg;
                            if (testAbholbar)
                            {
                                erg = await serviceManager.GetStripeTransaktionenAbholbarerZeitraumAsync(configuration, start, end);
                                testModeActive = true;
                            }
                            else
                            {
                                erg = await serviceManager.GetStripeTransaktionenAsync(configuration, start, end);
                            }
                            if (erg.Count == 0)
                            {
                                ergebnis.LogEintraege.Add(
                                    $"Abruf erfolgreich. Keine Zahlungen im Zeitraum {formatierterBegin} - {formatierterEnde}");
                                break;
                            }
                            foreach (var (directory, datei, _) in serviceManager.BefuelleStripeFromBalanceTransactions(erg))
                            {
                                await RegistriereAsync(directory, kunde.Firmen!, warteschlangen, datei, konfiguration);
                            }
                        }
                        break;

                    // Outside test mode Billbee orders come from GetBillbeeOrders. The converter
                    // also receives a new, empty folder list on each run.
                    case ApiTyp.Billbee:
                        {
                            List<BillbeeApi.Rootobject> erg;
                            if (testAbholbar)
                            {
                                erg = await serviceManager.GetBillbeeOrderAbholbarerZeitraumAsync(configuration, start, end);
                                testModeActive = true;
                            }
                            else
                            {
                                erg = await serviceManager.GetBillbeeOrders(configuration, start, end);
                            }
                            if (erg.Count == 0)
                            {
                                ergebnis.LogEintraege.Add(
                                    $"Abruf erfolgreich. Keine Zahlungen im Zeitraum {formatierterBegin} - {formatierterEnde}");
                                break;
                            }
                            var folder = new List<string>();
                            foreach (var (directory, datei) in serviceManager.BefuelleBillbeeFromOrder(erg, folder))
                            {
                                await RegistriereAsync(directory, kunde.Firmen!, warteschlangen, datei, konfiguration);
                            }
                        }
                        break;

                    // WooCommerce orders arrive as raw JObject instances and are converted by
                    // BefuelleWooCommerceFromOrder.
                    case ApiTyp.WooCommerce:
                        {
                            List<Newtonsoft.Json.Linq.JObject> erg;
                            if (testAbholbar)
                            {
                                erg = await serviceManager.GetWooCommerceOrderAbholbarerZeitraumAsync(configuration, start, end);
                                testModeActive = true;
                            }
                            else
                            {
                                erg = await serviceManager.GetWooCommerceOrdersAsync(configuration, start, end);
                            }
                            if (erg.Count == 0)
                            {
                                ergebnis.LogEintraege.Add(
                                    $"Abruf erfolgreich. Keine Zahlungen im Zeitraum {formatierterBegin} - {formatierterEnde}");
                                break;
                            }
                            foreach (var (directory, datei) in serviceManager.BefuelleWooCommerceFromOrder(erg))
                            {
                                await RegistriereAsync(directory, kunde.Firmen!, warteschlangen, datei, konfiguration);
                            }
                        }
                        break;

                    // Outside test mode only order IDs are fetched, as strings.
                    // BefuelleEbayFromOrderAusknobeln builds the files from that string list.
                    case ApiTyp.Ebay:
                        {
                            List<string> erg;
                            if (testAbholbar)
                            {
                                erg = await serviceManager.GetEbayOrderAbholbarerZeitraumAsync(configuration, start, end);
                                testModeActive = true;
                            }
                            else
                            {
                                erg = await serviceManager.GetEbayOrderIDsAsync(configuration, start, end);
                            }
                            if (erg.Count == 0)
                            {
                                ergebnis.LogEintraege.Add(
                                    $"Abruf erfolgreich. Keine Zahlungen im Zeitraum {formatierterBegin} - {formatierterEnde}");
                                break;
                            }
                            foreach (var (directory, datei) in serviceManager.BefuelleEbayFromOrderAusknobeln(erg))
                            {
                                await RegistriereAsync(directory, kunde.Firmen!, warteschlangen, datei, konfiguration);
                            }
                        }
                        break;

                    // This type is served by the Klarna fetch methods and Klarna Item lists. A
                    // null result from either variant becomes an empty list, so the count check
                    // below never sees null.
                    case ApiTyp.EasyBillApi:
                        {
                            List<Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.KlarnaApi.Item> transactionsList;
                            if (testAbholbar)
                            {
                                transactionsList = await serviceManager.GetKlarnaTransaktionenAbholbarerZeitraumAsync(configuration, start, end)
                                    ?? new List<Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.KlarnaApi.Item>();
                                testModeActive = true;
                            }
                            else
                            {
                                var transactionsResult = await serviceManager.GetKlarnaTransaktionenAsync(configuration, start, end);
                                transactionsList = transactionsResult ?? new List<Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.KlarnaApi.Item>();
                            }

                            if (transactionsList.Count == 0)
                            {
                                ergebnis.LogEintraege.Add(
                                    $"Abruf erfolgreich. Keine Zahlungen im Zeitraum {formatierterBegin} - {formatierterEnde}");
                                break;
                            }

                            foreach (var (directory, datei, _) in
                                     serviceManager.BefuelleEasyBillApiFromKlarnaItem(transactionsList))
                            {
                                await RegistriereAsync(directory, kunde.Firmen!, warteschlangen, datei, konfiguration);
                            }
                        }
                        break;

                    case ApiTyp.Shopware:
                        {
                            List<ShopwareOrderResponse> erg;
                            if (testAbholbar)
                            {
                                erg = await serviceManager.GetShopwareOrderAbholbarerZeitraumAsync(configuration, start, end);
                                testModeActive = true;
                            }
                            else
                            {
                                erg = await serviceManager.GetShopwareOrdersAsync(configuration, start, end);
                            }
                            if (erg.Count == 0)
                            {
                                ergebnis.LogEintraege.Add(
                                    $"Abruf erfolgreich. Keine Zahlungen im Zeitraum {formatierterBegin} - {formatierterEnde}");
                                break;
                            }
                            foreach (var (directory, datei) in serviceManager.BefuelleShopwareV6JsonFromOrders(erg))
                            {
                                await RegistriereAsync(directory, kunde.Firmen!, warteschlangen, datei, konfiguration);
                            }
                        }
                        break;

                    // Unlike the other branches, SevDesk files go straight to
                    // AddApiWarteschlangeAsync with the configuration ID and the account tag.
                    // RegistriereAsync is bypassed, so the root directory, the queue configuration
                    // and the test flags are not passed here.
                    case ApiTyp.SevDesk:
                        {
                            List<SevDeskZahlungen> erg;
                            if (testAbholbar)
                            {
                                erg = await serviceManager.GetSevDeskZahlungenAbholbarerZeitraumAsync(configuration, start, end);
                                testModeActive = true;
                            }
                            else
                            {
                                erg = await serviceManager.GetSevDeskZahlungenAsync(configuration, start, end);
                            }
                            if (erg.Count == 0)
                            {
                                ergebnis.LogEintraege.Add(
                                    $"Abruf erfolgreich. Keine Zahlungen im Zeitraum {formatierterBegin} - {formatierterEnde}");
                                break;
                            }
                            foreach (var (directory, datei, zahl) in
                                     serviceManager.GroupedTransactionstoCSVBefuelleSevDeskZahlungenFromRechnung(erg))
                            {
                                await apiWarteschlangen.AddApiWarteschlangeAsync(directory, datei, apiKonfig?.ID_Api_Konfiguration, accountTag);
                            }
                        }
                        break;

                    // Example for the filter below: resources with receipts "A", "A" and a blank
                    // one, all with positions, reduce to a single resource for "A", the first one
                    // in fetch order. A resource without positions is dropped even when it has a
                    // receipt number.
                    case ApiTyp.Otto:
                        {
                            List<Resource> erg;
                            if (testAbholbar)
                            {
                                erg = await serviceManager.GetOttoOrderAbholbarerZeitraumAsync(configuration, start, end);
                                testModeActive = true;
                            }
                            else
                            {
                                erg = await serviceManager.GetOttoOrderAsync(configuration, start, end);
                            }
                            if (erg.Count == 0)
                            {
                                ergebnis.LogEintraege.Add(
                                    $"Abruf erfolgreich. Keine Zahlungen im Zeitraum {formatierterBegin} - {formatierterEnde}");
                                break;
                            }
                            // Nur Resources mit Positionen und Belegnummer, je Belegnummer eine.
                            foreach (var (directory, datei, _) in
                                     serviceManager.BefuelleOttoFromResource(
                                         erg.Where(b=> b?.LineItems?.ItemPositions != null
                                                          && b.LineItems.ItemPositions.Count > 0
                                                          && !string.IsNullOrWhiteSpace(b.ReceiptNumber))
                                            .GroupBy(b => b.ReceiptNumber)
                                            .Select(g => g.First()).ToList()
                                     ))
                            {
                                await RegistriereAsync(directory, kunde.Firmen!, warteschlangen, datei, konfiguration);
                            }
                        }
                        break;

                    // Each fetched EasyBill item is processed on its own. Its payments are
                    // requested separately, and it is converted with a one-entry dictionary keyed
                    // by its order id, so n items mean n payment requests.
                    case ApiTyp.EasyBill:
                        {
                            List<EasyBillApi.Item> erg;
                            if (testAbholbar)
                            {
                                erg = await serviceManager.GetEasyBillTransaktionenAbholbarerZeitraumAsync(configuration, start, end);
                                testModeActive = true;
                            }
                            else
                            {
                                erg = await serviceManager.GetEasyBillTransaktionenAsync(configuration, start, end);
                            }
                            if (erg.Count == 0)
                            {
                                ergebnis.LogEintraege.Add(
                                    $"Abruf erfolgreich. Keine Zahlungen im Zeitraum {formatierterBegin} - {formatierterEnde}");
                                break;
                            }
                            foreach (var item in erg)
                            {
                                var items = new Dictionary<string, EasyBillApi.Item> { { item.Orderid.ToString(), item } };
                                var httpClient = new HttpClient();
                                // GetEasyBillPaymentAsync is called as an extension on a new
                                // HttpClient for every item, with the same start and end as the
                                // item fetch.
                                var payments = await httpClient.GetEasyBillPaymentAsync(configuration, new List<EasyBillApi.Item> { item }, start, end);
                                foreach (var (directory, datei, _) in serviceManager.BefuelleEasyBillApiFromEasyBillApiItem(items, payments))
                                {
                                    await RegistriereAsync(directory, kunde.Firmen!, warteschlangen, datei, konfiguration);
                                }
                            }
                        }
                        break;

                    // No list is checked here. The fetch results are not used, the converters
                    // receive only names derived from the time window, and registration runs even
                    // when nothing was fetched.
                    case ApiTyp.RealKaufland:
                        {
                            // Times are written with underscores, e.g. a start at 08:30 appears as
                            // 08_30_00, so neither name contains a colon.
                            var dateiname = $"RealKaufland({start:dd.MM.yyyy HH_mm_ss} - {end:dd.MM.yyyy HH_mm_ss}).json";
                            var pdfdateiname = $"RealKauflandPdfs({start:dd.MM.yyyy HH_mm_ss} - {end:dd.MM.yyyy HH_mm_ss}).zip";
                            if (testAbholbar)
                            {
                                await serviceManager.GetRealKauflandOrderAbholbarerZeitraumAsync(configuration, start, end);
                                testModeActive = true;
                            }
                            else
                            {
                                await serviceManager.GetRealKauflandOrderAsync(configuration, start, end);
                            }
                            foreach (var (directory, datei, _) in serviceManager.BefuelleRealKauflandFromOrder(dateiname))
                            {
                                await RegistriereAsync(directory, kunde.Firmen!, warteschlangen, datei, konfiguration);
                            }
                            // A second pass registers the files produced for the .zip name after
                            // those for the JSON name.
                            foreach (var (directory, datei, _) in serviceManager.BefuelleRealKauflandFromRealKauflandPdf(pdfdateiname))
                            {
                                await RegistriereAsync(directory, kunde.Firmen!, warteschlangen, datei, konfiguration);
                            }
                        }
                        break;

                    // Mollie transactions are grouped into CSV files by
                    // GroupedTransactionstoCSVBefuelleMollie, and the third tuple element is
                    // dropped.
                    case ApiTyp.Mollie:
                        {
                            List<MollieApiTransaction> erg;
                            if (testAbholbar)
                            {
                                erg = await serviceManager.GetMolliePaymentAbholbarerZeitraumAsync(configuration, start, end);
                                testModeActive = true;
                            }
                            else
                            {
                                erg = await serviceManager.GetMollieTransaktionenAsync(configuration, start, end);
                            }
                            if (erg.Count == 0)
                            {
                                ergebnis.LogEintraege.Add(
                                    $"Abruf erfolgreich. Keine Zahlungen im Zeitraum {formatierterBegin} - {formatierterEnde}");
                                break;
                            }
                            foreach (var (directory, datei, _) in
                                     serviceManager.GroupedTransactionstoCSVBefuelleMollie(erg))
                            {
                                await RegistriereAsync(directory, kunde.Firmen!, warteschlangen, datei, konfiguration);
                            }
                        }
                        break;

                    // Each Zalando order is converted on its own, as a one-element list together
                    // with the requested start and end.
                    case ApiTyp.Zalando:
                        {
                            List<ZalandoOrder> erg;
                            if (testAbholbar)
                            {
                                erg = await serviceManager.GetZalandoTransaktionAbholbarerZeitraumAsync(configuration, start, end);
                                testModeActive = true;
                            }
                            else
                            {
                                erg = await serviceManager.GetParserApiZalandoAllWareHouseOrder(configuration, start, end);
                            }
                            if (erg.Count == 0)
                            {
                                ergebnis.LogEintraege.Add(
                                    $"Abruf erfolgreich. Keine Zahlungen im Zeitraum {formatierterBegin} - {formatierterEnde}");
                                break;
                            }
                            foreach (var order in erg)
                            {
                                foreach (var (directory, datei, _) in
                                         serviceManager.BefuelleZalandoFromOrder(new List<ZalandoOrder> { order }, start, end))
                                {
                                    await RegistriereAsync(directory, kunde.Firmen!, warteschlangen, datei, konfiguration);
                                }
                            }
                        }
                        break;

                    // Amazon orders come back as the same Resource type as Otto and go through
                    // BefuelleOttoFromResource, but without Otto's position and receipt-number
                    // filter.
                    case ApiTyp.Amazon:
                        {
                            List<Resource> erg;
                            if (testAbholbar)
                            {
                                erg = await serviceManager.GetAmazonSellerOrderAbholbarerZeitraumAsync(configuration, start, end);
                                testModeActive = true;
                            }
                            else
                            {
                                erg = await serviceManager.GetAmazonSellerOrderAsync(configuration, start, end);
                            }
                            if (erg.Count == 0)
                            {
                                ergebnis.LogEintraege.Add(
                                    $"Abruf erfolgreich. Keine Zahlungen im Zeitraum {formatierterBegin} - {formatierterEnde}");
                                break;
                            }
                            foreach (var (directory, datei, _) in serviceManager.BefuelleOttoFromResource(erg))
                            {
                                await RegistriereAsync(directory, kunde.Firmen!, warteschlangen, datei, konfiguration);
                            }
                        }
                        break;

                    // Same Resource handling as Amazon: converted by BefuelleOttoFromResource
                    // without filtering or de-duplication.
                    case ApiTyp.TaxPilotDe:
                        {
                            List<Resource> erg;
                            if (testAbholbar)
                            {
                                erg = await serviceManager.GetTaxPilotAbholbarerZeitraumAsync(configuration, start, end);
                                testModeActive = true;
                            }
                            else
                            {
                                erg = await serviceManager.GetTaxPilotAsync(configuration, start, end);
                            }
                            if (erg.Count == 0)
                            {
                                ergebnis.LogEintraege.Add(
                                    $"Abruf erfolgreich. Keine Zahlungen im Zeitraum {formatierterBegin} - {formatierterEnde}");
                                break;
                            }
                            foreach (var (directory, datei, _) in serviceManager.BefuelleOttoFromResource(erg))
                            {
                                await RegistriereAsync(directory, kunde.Firmen!, warteschlangen, datei, konfiguration);
                            }
                        }
                        break;
                }

                // Reached after every branch, including empty results and unmatched API types,
                // because their break only leaves the switch. An exception skips it.
                ergebnis.LogEintraege.Add(
                    $"Abruf erfolgreich ({(testModeActive ? "Testmodus (abholbar)" : "Produktiv-Modus")}). Importzeitraum: {formatierterBegin} - {formatierterEnde}");

                // Set only in the multi-account layout, where the base run passes "main" and
                // accounts pass accN.
                if (accountTag != null)
                    ergebnis.LogEintraege.Add($"Account: {accountTag}");
            }

            // Registriert eine Datei in der Warteschlange.
            async Task<long> RegistriereAsync(string directory, Firmen firma, string eingang, string datei, vApiZuFirmenKundenKonfiguration konfiguration) =>
                WarteschlangenRegistrierung.DateienRegistrieren(
                    directory, firma, eingang, datei, konfiguration, apiWarteschlangen, null, null, logger,
                    false, null, null, testmodus, testAbholbar);
        }

        /// <summary>
        /// Fragt die Konfiguration ab, prueft, ob es sich um ein Array mit mehreren
        /// Accounts handelt, baut die Basis-Konfiguration fuer den
        /// (ggf. B2S-rotierenden) Token.
        /// </summary>
        private static async Task<(ParserZuFirma? konfig,
            List<ParserZuFirma>? konfigList,
            JObject? configRoot,
            ApiClientKonfiguration baseConfig,
            JArray? accountsArray,
            bool hatMehrereAccounts)> ResolveKonfigurationAsync(
                FirmenKundenApiReturn kunde,
                ParserApiReturn parser,
                IManuellerAbrufParserZugriff parserApi,
                ILogger? logger = null)
        {
            // Looks up the stored parser-to-firm records for this firm, customer and parser. Only
            // the first record is used; a null or empty list leads to the "{}" default below.
            var konfigList = await parserApi.GetParserZuFirmaAsync(new Dictionary<string, string>
            {
                { "IDFirma", kunde.WFirm.ToString() },
                { "IDKunde", kunde.IDKunden.ToString() },
                { "IDApi_Warteschlange", parser.WParser.ToString() }
            }).ConfigureAwait(false);

            var konfig = konfigList?.FirstOrDefault();

            // Without a record or a stored string, the configuration is an empty object.
            var rawJson = konfig?.Api_Konfiguration ?? "{}";
            JToken? rootToken;
            try
            {
                // Unparseable JSON is treated like an empty object instead of failing the fetch.
                rootToken = JToken.Parse(rawJson);
            }
            catch
            {
                rootToken = new JObject();
            }

            JObject? configRoot;
            JArray? accountsArray;
            bool istArray;
            // Three layouts are handled: a top-level array of accounts with an empty root, a
            // single object used as the root, or anything else (a JSON scalar or null) treated as
            // an empty root. istArray is true for the first two; multi-account mode also requires
            // a non-empty array.
            if (rootToken is JArray arr)
            {
                accountsArray = arr;
                configRoot = new JObject();
                istArray = true;
            }
            else if (rootToken is JObject obj)
            {
                accountsArray = null;
                configRoot = obj;
                istArray = true;
            }
            else
            {
                accountsArray = null;
                configRoot = new JObject();
                istArray = false;
            }

            ApiClientKonfiguration baseConfig;
            try
            {
                // In the array layout this deserializes the empty root, so baseConfig carries
                // default values; in the object layout it reflects the stored fields. Errors fall
                // back to a default instance.
                baseConfig = configRoot.ToObject<ApiClientKonfiguration>()
                             ?? new ApiClientKonfiguration();
            }
            catch
            {
                baseConfig = new ApiClientKonfiguration();
            }

            // Mapping aller Accounts (Basis + Accounts[]) sammeln (main, accN).
            var accountsMapping = new Dictionary<string, ApiClientKonfiguration>
            {
                { "main", baseConfig }
            };
            // Builds a tag-to-configuration map, "main" plus acc1, acc2 and so on in array order,
            // using the same blank-field fallbacks as the account runs in AbrufenAsync.
            if (accountsArray != null)
            {
                int idx = 0;
                foreach (var acc in accountsArray)
                {
                    idx++;
                    // Each element is reparsed from its text. An element that is not an object
                    // makes JObject.Parse throw; nothing here catches it, so the whole resolution
                    // fails. Unlike AbrufenAsync, no root fields are merged in.
                    var accObj = JObject.Parse(acc.ToString());
                    var ac = accObj.ToObject<ApiClientKonfiguration>() ?? new ApiClientKonfiguration();
                    ac.url = string.IsNullOrWhiteSpace(ac.url) ? baseConfig.url : ac.url;
                    ac.client = string.IsNullOrWhiteSpace(ac.client) ? baseConfig.client : ac.client;
                    ac.secret = string.IsNullOrWhiteSpace(ac.secret) ? baseConfig.secret : ac.secret;
                    ac.key = string.IsNullOrWhiteSpace(ac.key) ? baseConfig.key : ac.key;
                    ac.token = string.IsNullOrWhiteSpace(ac.token) ? baseConfig.token : ac.token;
                    ac.ApiBaseUrl = string.IsNullOrWhiteSpace(ac.ApiBaseUrl) ? ac.url : ac.ApiBaseUrl;
                    ac.ApiKey = string.IsNullOrWhiteSpace(ac.ApiKey) ? ac.key : ac.ApiKey;
                    ac.ApiToken = string.IsNullOrWhiteSpace(ac.ApiToken) ? ac.token : ac.ApiToken;
                    ac.ApiLogin = string.IsNullOrWhiteSpace(ac.ApiLogin) ? ac.client : ac.ApiLogin;
                    ac.ApiPasswort = string.IsNullOrWhiteSpace(ac.ApiPasswort) ? ac.secret : ac.ApiPasswort;
                    // Tags are unique because idx grows by one per element.
                    accountsMapping[$"acc{idx}"] = ac;
                }
            }

            // Account-Mapping in Parser_Zu_Firma speichern.
            if (konfig != null)
            {
                // The mapping is written on every resolution, including the account listing in
                // ErmittleAccountsAsync. It goes both to the in-memory record and through
                // UpdateAccountsJsonAsync; a failure is logged and does not stop the fetch.
                try
                {
                    var accountsJsonString = JsonConvert.SerializeObject(accountsMapping);
                    konfig.ParserApiAccountsJson = accountsJsonString;
                    await parserApi.UpdateAccountsJsonAsync(konfig.ID_Parser_Zu_Firma, accountsJsonString).ConfigureAwait(false);

                    // Example: an array of two accounts gives three entries and the text "3
                    // Accounts (Hauptkonfiguration + 2 Multi-Accounts)". Without an array the text
                    // is "1 Account (Hauptkonfiguration)".
                    var accountText = accountsMapping.Count > 1
                        ? $"{accountsMapping.Count} Accounts (Hauptkonfiguration + {accountsMapping.Count - 1} Multi-Accounts)"
                        : "1 Account (Hauptkonfiguration)";
                    logger?.LogInfo($"ParserApiAccounts geladen und in Parser_Zu_Firma gespeichert: {accountText}", 0, 0);
                }
                catch (Exception ex)
                {
                    logger?.LogException("Fehler beim Speichern von ParserApiAccountsJson", ex, FehlerArten.Parser_Fehler);
                }
            }

            // Only a non-empty top-level array enables multi-account mode. An empty array resolves
            // like a single configuration with default values.
            var hatMehrereAccounts = istArray && accountsArray != null && accountsArray.Count > 0;
            return (konfig, konfigList, configRoot, baseConfig, accountsArray, hatMehrereAccounts);
        }

        /// <summary>
        /// Alle Accounts des aktuellen Kunden/Parsers ermitteln (Account-Auswahl in der GUI).
        /// Ohne mehrere Accounts wird eine leere Liste geliefert, sonst "main" mit der
        /// Basis-URL und je Account <c>accN</c> mit dessen <c>url</c> (falls gesetzt,
        /// sonst der Basis-URL).
        /// </summary>
        public static async Task<IReadOnlyList<(string Tag, string BaseUrl)>> ErmittleAccountsAsync(
            FirmenKundenApiReturn kunde,
            ParserApiReturn parser,
            IManuellerAbrufParserZugriff parserApi,
            ILogger? logger = null)
        {
            (_ /* konfig */,
                _ /* konfigList */,
                _ /* configRoot */,
                ApiClientKonfiguration baseConfig,
                JArray? accountsArray,
                bool hatMehrereAccounts) = await ResolveKonfigurationAsync(kunde, parser, parserApi, logger).ConfigureAwait(false);

            // Callers get an empty list both for a single configuration and for an empty array, so
            // an empty result means no account choice is offered.
            if (!hatMehrereAccounts)
                return Array.Empty<(string, string)>();

            // In the array layout baseConfig comes from an empty root, so the "main" entry carries
            // the url of a default instance.
            var liste = new List<(string, string)> { ("main", baseConfig.url) };
            int idx = 0;
            foreach (var acc in accountsArray!)
            {
                idx++;
                var url = baseConfig.url;
                // Only an object element with a non-blank url overrides the base URL; any other
                // element keeps it.
                if (acc is JObject obj && obj["url"] != null)
                {
                    var u = obj["url"]?.ToString();
                    if (!string.IsNullOrWhiteSpace(u)) url = u;
                }
                // Tags are numbered as in AbrufenAsync, so a tag chosen from this list selects the
                // same array element there.
                liste.Add(($"acc{idx}", url));
            }
            return liste;
        }

        /// <summary>
        /// Persistiert einen durch die Transaktionsabfrage rotierten B2S-Token in
        /// <c>Parser_Zu_Firma.Api_Konfiguration</c>. Aendert NUR <c>token</c> im
        /// bestehenden JSON-Objekt/Arrayelement - alle anderen Felder bleiben unveraendert.
        /// </summary>
        private static async Task PersistiereRotiertenTokenAsync(
            IManuellerAbrufParserZugriff parserApi,
            ParserZuFirma apiKonfig,
            ParserZuFirma? bestehendeKonfig,
            JObject basisJson,
            ApiClientKonfiguration configuration,
            ILogger? logger)
        {
            // Everything is wrapped so that persisting problems are only logged; the fetch result
            // and its messages are unaffected.
            try
            {
                // BearbeiteParserZuFirma receives the record before any check, even if the token
                // turns out to be empty.
                parserApi.BearbeiteParserZuFirma(apiKonfig);

                // Guards against clearing a stored token; AbrufenAsync already calls this method
                // only for a non-empty token.
                if (string.IsNullOrEmpty(configuration.token))
                    return;

                // Edits go to a deep clone, so basisJson keeps the old token that the account
                // match below compares against.
                var deepCloneWork = (JObject)basisJson.DeepClone();

                JObject? konfigZumAendern = null;

                // Fall 1: Multi-Account-Array
                if (deepCloneWork["accounts"] is JArray arr &&
                    arr.FirstOrDefault(a => string.Equals(a["token"]?.ToString(), basisJson["token"]?.ToString(), StringComparison.Ordinal)) is JObject treffer)
                {
                    // Case 1 applies when the root has an "accounts" array with an element
                    // carrying the same token as the root; only that element is updated. Example:
                    // root {"token":"old","accounts":[{"token":"old"},{"token":"x"}]} with new
                    // token "new" changes the first element only, and case 2 handles the root
                    // token.
                    treffer["token"] = configuration.token;
                    konfigZumAendern = deepCloneWork;
                }

                // Fall 2: einzelnes Konfigurationsobjekt
                JObject? einzelnObjekt = deepCloneWork;
                // Case 2 updates the root token whenever the key exists. einzelnObjekt is the same
                // clone, so a match from case 1 is kept in the written JSON. In the
                // top-level-array layout basisJson is an empty object, so neither case matches and
                // nothing is saved.
                if (einzelnObjekt["token"] != null)
                {
                    einzelnObjekt["token"] = configuration.token;
                    konfigZumAendern = einzelnObjekt;
                }

                // Without a token field in the root, the method returns without writing.
                if (konfigZumAendern == null)
                    return;

                // Serialized without indentation, so the stored string is compact single-line
                // JSON.
                var neuesJson = konfigZumAendern.ToString(Newtonsoft.Json.Formatting.None);

                var aktualisiertes = apiKonfig;
                // Without a record, only a warning is logged and nothing is written.
                if (aktualisiertes == null)
                {
                    logger?.LogWarning($"KeinVorhandenerDatensatz fuer Token-Speicherung", 0, 1);
                    return;
                }

                // Both fields on the in-memory record get the new JSON, replacing the account
                // mapping that ResolveKonfigurationAsync put on this object. The store update
                // passes only the record ID and the new JSON.
                aktualisiertes.Api_Konfiguration = neuesJson;
                aktualisiertes.ParserApiAccountsJson = neuesJson;

                await parserApi.UpdateApiKonfigurationAsync(aktualisiertes.ID_Parser_Zu_Firma, neuesJson).ConfigureAwait(false);
                logger?.LogInfo($"Rotierter B2S-Token fuer {aktualisiertes.ID_Parser_Zu_Firma} gespeichert.", 0, 0);
            }
            catch (Exception ex)
            {
                // Exceptions are logged as parser errors and not rethrown, so a failed save does
                // not appear in Fehlermeldungen.
                logger?.LogException("Fehler beim Persistieren des rotierten Tokens", ex, FehlerArten.Parser_Fehler);
            }
        }
    }
}
