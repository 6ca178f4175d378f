/*
 * Runs one manual fetch for a single configured API account of a customer. It first completes the
 * client configuration and obtains an application token with retries. It then resolves and
 * instantiates the API client type by reflection from the parser container name, pulls the
 * period's data through a provider-specific branch or a reflective fallback, and writes it as a
 * CSV into the company's Empfang queue folder. Once that CSV is registered, provider-specific
 * follow-up steps download receipt documents or write extra payment and revenue CSVs against the
 * returned queue ids. Every run that does not throw appends exactly one
 * ManuellerAbrufAccountErgebnis to ergebnis.Accounts, and LiegtImBelegOrdner keeps receipt paths
 * inside the receipt folder.
 */
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Tools.Logger;
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Threading.Tasks;
using ImportFormate = Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;

#nullable disable

namespace Ralvitix.LogikCS.Tools
{
    public static partial class ManuellerAbrufService
    {
        private sealed partial class AbrufKontext
        {
            /// <summary>
            /// accountTag identifies the account inside the parser configuration. An empty tag or
            /// "main" means the default account, which gets no suffix in file names and no prefix
            /// in the result message. configuration is changed in place: url, ApiBaseUrl, ApiKey,
            /// ApiToken, ApiLogin and ApiPasswort are overwritten here, and the Etsy step may
            /// replace token, so the caller sees those values after return. The method reads shared
            /// context state such as parser, kunde, start, end, abbruch, fortschritt and logger,
            /// and it either records a result or throws ManuellerAbrufException.
            /// </summary>
            internal async Task AccountAbrufenAsync(ApiClientKonfiguration configuration, string accountTag)
            {
                // A single manager instance is used for both API type detection and token
                // acquisition, so the token retries below all go through the same object.
                ApiServiceManager serviceManager = new ApiServiceManager();

                // The host fallback only applies when both url and ApiBaseUrl are blank. The
                // container name is compared ignoring case, so "paypalapi" also matches. Any other
                // container with no URL stays blank, and the check after the dictionary build
                // rejects it.
                if (string.IsNullOrWhiteSpace(configuration.url) && string.IsNullOrWhiteSpace(configuration.ApiBaseUrl))
                {
                    // Bekannte, feste API-Hosts als Fallback; eine konfigurierte URL hat immer Vorrang.
                    string bekannterHost = string.Equals(parser?.ParserContainer, "PaypalApi", StringComparison.OrdinalIgnoreCase) ? "https://api.paypal.com"
                                         : string.Equals(parser?.ParserContainer, "MollieApi", StringComparison.OrdinalIgnoreCase) ? "https://api.mollie.com"
                                         : null;
                    // A defaulted host is logged as a warning, so it stays visible that the value
                    // came from code and not from the stored configuration.
                    if (bekannterHost != null)
                    {
                        logger?.Log(
                            $"Basis-URL fehlte in der Konfiguration fuer Parser '{parser?.ParserContainer}' (Mandant {kunde?.KundenNummer}) — auf bekannten festen Host {bekannterHost} defaultet."
                            , FehlerArten.Warnung);
                        // Only url is set here. ApiBaseUrl is filled from url a few steps later,
                        // so both end up pointing at the same fixed host.
                        configuration.url = bekannterHost;
                    }
                }

                // These are trimmed copies of the raw fields, passed to the token request.
                // ApiBaseUrl falls back to url, so a configuration with only url still yields a
                // base URL entry. A missing field produces a null value rather than a missing key.
                // The dictionary is built after the host fallback, so a defaulted host is included
                // too.
                Dictionary<string, string> konfigWerte = new Dictionary<string, string>
                {
                    { "url", configuration.url?.Trim() },
                    { "ApiBaseUrl", (configuration.ApiBaseUrl ?? configuration.url)?.Trim() },
                    { "client", configuration.client?.Trim() },
                    { "secret", configuration.secret?.Trim() },
                    { "key", configuration.key?.Trim() },
                    { "token", configuration.token?.Trim() },
                    { "tenant", configuration.tenant?.Trim() },
                    { "installationId", configuration.installationId?.Trim() },
                    { "appId", configuration.appId?.Trim() }
                };

                // This is the second blank check, after the fallback. It throws before any network
                // call is made, with a user message that tells where to enter the URL.
                if (string.IsNullOrWhiteSpace(configuration.url) && string.IsNullOrWhiteSpace(configuration.ApiBaseUrl))
                {
                    logger?.Log($"Keine Basis-URL in der Konfiguration fuer Parser '{parser?.ParserContainer}' (Mandant {kunde?.KundenNummer}). Bitte URL in der Verwaltung eintragen."
                        , FehlerArten.Error);
                    throw new ManuellerAbrufException("In der Konfiguration fehlt die Basis-URL.\nBitte die URL für den Parser '" + parser?.ParserContainer + "' in der TaxPilot-Verwaltung eintragen.");
                }

                // url is preferred over ApiBaseUrl for detection, and an empty string is passed
                // when both are null. The detected type is used for the token call and later for
                // the CSV format: Etsy gets a comma separator, and Etsy and WooCommerce set the
                // last writer flag.
                ApiTyp apiTyp = serviceManager.ApiTypErkennen(configuration.url ?? configuration.ApiBaseUrl ?? string.Empty);

                // The ?? operator only replaces null. An explicitly stored ApiBaseUrl is kept even
                // when it differs from url, and a null one takes url. For example, url "x" and
                // ApiBaseUrl null give ApiBaseUrl "x".
                configuration.ApiBaseUrl = configuration.ApiBaseUrl ?? configuration.url;
                // Die API-Clients lesen ApiKey/ApiToken/ApiLogin/ApiPasswort, daher aus key/token/client/secret ableiten.
                configuration.ApiKey = configuration.key ?? configuration.ApiKey;
                configuration.ApiToken = configuration.token ?? configuration.ApiToken;
                configuration.ApiLogin = configuration.client ?? configuration.ApiLogin;
                configuration.ApiPasswort = configuration.secret ?? configuration.ApiPasswort;

                bool tokenOk = false;
                // The loop makes at most 8 token calls and pauses 500 ms after every failed call,
                // including the last one. A token that never succeeds therefore costs about 4
                // seconds of waiting plus the time of the calls.
                int maxVersuche = 8;

                for (int versuch = 1; versuch <= maxVersuche; versuch++)
                {
                    // Each call receives the trimmed values, the detected API type and the
                    // configuration object itself. The call may leave a text in
                    // configuration.Warnung, which both checks below read.
                    tokenOk = serviceManager.GetAnwendungsToken(konfigWerte, apiTyp, configuration);
                    if (tokenOk) break;

                    // ConfigureAwait(false) is used here and on every later await, so
                    // continuations do not resume on the caller's synchronization context.
                    await Task.Delay(500).ConfigureAwait(false);
                }

                if (!tokenOk)
                {
                    // The warning is appended after an empty line only when one exists, so the
                    // user message does not end in blank lines when there is none.
                    string warnung = string.IsNullOrEmpty(configuration.Warnung)
                        ? "" : "\n\n" + configuration.Warnung;

                    logger?.Log($"API-Verbindung fuer Parser '{parser?.ParserContainer}' (Mandant {kunde?.KundenNummer}) fehlgeschlagen nach {maxVersuche} Versuchen. {configuration.Warnung}"
                        , FehlerArten.Error);
                    throw new ManuellerAbrufException("Verbindung zur API '" + (configuration.ApiBaseUrl ?? configuration.url) + "' konnte nicht hergestellt werden." + warnung);
                }

                // A token that succeeded but left a Warnung still aborts the run. The warning text
                // alone becomes the user message and no data is fetched.
                if (!string.IsNullOrEmpty(configuration.Warnung))
                {
                    logger?.Log($"API-Verbindung fuer Parser '{parser?.ParserContainer}' (Mandant {kunde?.KundenNummer}) hergestellt, aber mit Warnung: {configuration.Warnung}"
                        , FehlerArten.Warnung);
                    throw new ManuellerAbrufException(configuration.Warnung);
                }

                // Container kann in geschweiften Klammern stehen und einen vollen Namespace enthalten.
                string typFullName = (parser.ParserContainer ?? string.Empty).Trim();
                // Braces are stripped only when both are present. For example,
                // "{Some.Ns.PaypalApi}" becomes "Some.Ns.PaypalApi", while "{Some.Ns.PaypalApi" is
                // left as it is.
                if (typFullName.StartsWith("{") && typFullName.EndsWith("}"))
                {
                    typFullName = typFullName.Substring(1, typFullName.Length - 2).Trim();
                }

                // This check runs after the braces are stripped, so a container of "{ }" is also
                // treated as not configured.
                if (string.IsNullOrWhiteSpace(typFullName))
                {
                    logger?.Log("parser.ParserContainer ist leer oder nicht konfiguriert.", FehlerArten.Warnung);
                    throw new ManuellerAbrufException("Parser-Container ist nicht konfiguriert.");
                }

                // shortName is the segment after the last dot. For example, "Some.Ns.PaypalApi"
                // gives "PaypalApi", and a name without dots is its own short name. It drives the
                // fallback searches and appears in the failure log.
                string shortName = typFullName.Contains('.') ? typFullName.Split('.').Last() : typFullName;
                // The found type and the instance are tracked separately. A type can be found
                // without being instantiated, and the second block below then only instantiates
                // it.
                Type gefundenerTyp = null;
                object clientObj = null;

                // (1) Erst in allen bereits geladenen Assemblies suchen.
                foreach (var ass in AppDomain.CurrentDomain.GetAssemblies())
                {
                    // Exceptions from an individual assembly are swallowed, so one assembly that
                    // cannot answer does not stop the search through the rest.
                    try
                    {
                        // The lookup passes throwOnError false and ignoreCase true, so it needs
                        // the exact full name but ignores case. Short names never match in this
                        // first loop.
                        Type t = ass.GetType(typFullName, false, true);
                        if (t != null)
                        {
                            gefundenerTyp = t;
                            break;
                        }
                    }
                    catch { }
                }

                // The DLL fallback runs only when the full name matched nothing already loaded.
                // Unlike the first loop, it also constructs the instance right away, and the
                // second block then does nothing.
                if (gefundenerTyp == null)
                {
                    try
                    {
                        // Fallback: Assembly im aktuellen Verzeichnis
                        string dllPfad = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Ralvitix.LogikCS.dll");
                        // If the file is missing, this block does nothing and resolution continues
                        // with the simple-name scan in the second block.
                        if (File.Exists(dllPfad))
                        {
                            var ass = Assembly.LoadFrom(dllPfad);
                            // The first guess combines the loaded assembly's own name, the Tools
                            // namespace and the short name. For example, assembly name X and
                            // shortName "PaypalApi" give "X.Tools.PaypalApi", matched ignoring
                            // case.
                            var toolsTypName = $"{ass.GetName().Name}.Tools.{shortName}";
                            gefundenerTyp = ass.GetType(toolsTypName, false, true);
                            // The suffix match takes the first type, in GetTypes order, whose full
                            // name ends with the short name ignoring case. A type named
                            // "OtherPaypalApi" would therefore also match "PaypalApi". If GetTypes
                            // throws, the catch below logs the error and clientObj stays null.
                            if (gefundenerTyp == null)
                            {
                                // Suffix-Vergleich (für lange Namespaces)
                                gefundenerTyp = ass.GetTypes().FirstOrDefault(x => x.FullName.EndsWith(shortName, StringComparison.OrdinalIgnoreCase));
                            }

                            if (gefundenerTyp != null)
                            {
                                // Versuch (i): Konstruktor mit ApiClientKonfiguration aufrufen.
                                var ctor = gefundenerTyp.GetConstructor(new[] { typeof(ApiClientKonfiguration) });
                                // Constructor preference, used again in the second block: a
                                // constructor taking ApiClientKonfiguration first, then a
                                // parameterless one, then one taking LoginDaten, which is given
                                // the context's apiLoginDaten.
                                if (ctor != null)
                                {
                                    clientObj = ctor.Invoke(new object[] { configuration });
                                }
                                else if (gefundenerTyp.GetConstructor(Type.EmptyTypes) != null)
                                {
                                    // Versuch (ii): parameterloser Konstruktor + SetConfiguration.
                                    clientObj = Activator.CreateInstance(gefundenerTyp);
                                    // The setter lookup covers public instance methods and ignores
                                    // case. SetConfiguration is preferred over Init. If neither
                                    // exists, the client only gets the configuration that later
                                    // calls pass explicitly.
                                    var setter = gefundenerTyp.GetMethod("SetConfiguration", BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)
                                               ?? gefundenerTyp.GetMethod("Init", BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                                    if (setter != null)
                                    {
                                        try
                                        {
                                            // Exceptions from the setter are ignored, so the
                                            // instance is still used even if it could not take the
                                            // configuration.
                                            setter.Invoke(clientObj, new object[] { configuration });
                                        }
                                        catch { }
                                    }
                                }
                                else
                                {
                                    // Versuch (iii): Ctor mit LoginDaten.
                                    var loginCtor = gefundenerTyp.GetConstructor(new[] { typeof(LoginDaten) });
                                    if (loginCtor != null)
                                    {
                                        // A client that only has a LoginDaten constructor receives
                                        // the context's apiLoginDaten instead of the configuration
                                        // object.
                                        clientObj = loginCtor.Invoke(new object[] { apiLoginDaten });
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex) { logger?.LogException(ex, "Fehler beim Laden/Instanziieren aus Ralvitix.LogikCS.dll", FehlerArten.Error); }
                }

                // This block runs whenever nothing has been instantiated yet. The assembly scan is
                // replaced by an empty array once a type is known, whether it was found in the
                // first loop or in the DLL without a usable constructor. In that case only the
                // construction part below runs.
                if (clientObj == null)
                {
                    // (2) Typ in allen geladenen Assemblies suchen
                    foreach (var ass in gefundenerTyp == null ? AppDomain.CurrentDomain.GetAssemblies() : Array.Empty<Assembly>())
                    {
                        try
                        {
                            // This compares the simple Name ignoring case, so "paypalapi" matches
                            // a type PaypalApi in any namespace. The first assembly in
                            // GetAssemblies order that has such a type wins. Assemblies whose
                            // GetTypes throws are skipped.
                            var found = ass.GetTypes().FirstOrDefault(t => string.Equals(t.Name, shortName, StringComparison.OrdinalIgnoreCase));
                            if (found != null)
                            {
                                gefundenerTyp = found;
                                break;
                            }
                        }
                        catch { }
                    }

                    // Unlike the DLL path, the parameterless constructor here is not followed by a
                    // SetConfiguration or Init call.
                    if (gefundenerTyp != null)
                    {
                        var ctor = gefundenerTyp.GetConstructor(new[] { typeof(ApiClientKonfiguration) });
                        if (ctor != null)
                        {
                            clientObj = ctor.Invoke(new object[] { configuration });
                        }
                        else if (gefundenerTyp.GetConstructor(Type.EmptyTypes) != null)
                        {
                            clientObj = Activator.CreateInstance(gefundenerTyp);
                        }
                        else
                        {
                            var loginCtor = gefundenerTyp.GetConstructor(new[] { typeof(LoginDaten) });
                            if (loginCtor != null)
                            {
                                clientObj = loginCtor.Invoke(new object[] { apiLoginDaten });
                            }
                        }
                    }
                }

                // This fails when the type is unknown or when it has none of the three supported
                // constructor shapes. The log also records the short name that was searched for.
                if (gefundenerTyp == null || clientObj == null)
                {
                    logger?.Log($"API-Client '{typFullName}' konnte nicht aufgelöst werden. ShortName={shortName}"
                       , FehlerArten.Warnung);
                    throw new ManuellerAbrufException(
                        $"API-Client '{typFullName}' nicht in geladenen Assemblies gefunden.{Environment.NewLine}Prüfe parser.ParserContainer (z.B. 'PaypalApi') und ob Ralvitix.LogikCS.dll im Output liegt.");
                }

                // data receives the rows for the main CSV. The typed lists keep a provider's raw
                // results for the follow-up steps after registration. Only the matching branch
                // fills its own list, so the follow-up blocks of all other providers see null and
                // are skipped.
                IEnumerable<object> data = null;
                List<ImportFormate.BillbeeApi.Rootobject> billbeeRechnungen = null;
                List<ImportFormate.WooCommerceErloese> wooCommerceErloese = null;
                List<ImportFormate.EasyBillApi.Item> easyBillBelege = null;
                List<ImportFormate.ShopwareApi.ShopwareOrderResponse> shopwareBestellungen = null;
                List<ImportFormate.SevDeskZahlungen> sevDeskZahlungen = null;
                List<ImportFormate.SevDeskErloese> sevDeskErloese = null;
                List<ImportFormate.OttoApi.Resource> ottoBelege = null;

                // The company record supplies FirmenNummer for the folder layout, and it is passed
                // unchanged to every DateienRegistrierenAsync call below.
                Ralvitix.ModelsCS.GlobalRalvitixApi.Firmen firma = await firmenApi.GetFirmaAsync(kunde.FirmenId).ConfigureAwait(false);
                var pfadParameter = await konfigApi.GetKonfigParameter("warteschlangenpfad").ConfigureAwait(false);
                string pfad = pfadParameter.Wert;
                // A blank "warteschlangenpfad" parameter falls back to a Warteschlangen folder
                // under the application base directory.
                if (string.IsNullOrWhiteSpace(pfad))
                {
                    pfad = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Warteschlangen");
                }

                // The folder layout is queue root, then FirmenNummer, then the Empfang name of the
                // GlobalApiWarteschlange enum. kundenPfad is also the base for the Ausgangsbelege
                // receipt folder and the download target passed to the clients.
                string kundenPfad = Path.Combine(pfad, firma.FirmenNummer);
                string empfangPfad = Path.Combine(kundenPfad, GlobalApiWarteschlange.Empfang.ToString());
                if (!Directory.Exists(empfangPfad)) Directory.CreateDirectory(empfangPfad);

                // CSV-Dateiname: API-Anbieter-Name + optionales Konto-Kuerzel + Mandant + Datum/Uhrzeit;
                // ungueltige Dateinamenszeichen werden durch '_' ersetzt.
                string anbieterName = (parser.Name ?? "api").Replace(" ", "_");
                // Spaces become underscores first, then every character invalid in file names does
                // too. For example, "Shop API/EU" becomes "Shop_API_EU". A null parser name
                // becomes "api".
                foreach (char ungueltig in Path.GetInvalidFileNameChars())
                    anbieterName = anbieterName.Replace(ungueltig, '_');
                // For example, accountTag "eu" gives "_eu", while "main", null or an empty tag
                // give an empty suffix.
                string accountBezeichner = string.IsNullOrEmpty(accountTag) || accountTag == "main"
                    ? string.Empty
                    : $"_{accountTag}";
                // For example, anbieterName "Shop", tag "eu" and KundenNummer 4711 give
                // "Shop_eu-4711-" followed by the local time as yyyy-MM-dd_HHmmss and ".csv".
                // Branches or the type-name check below may rebuild the name with a "-Zahlungen"
                // or "-Erloese" fragment.
                string csvDateiName = $"{anbieterName}{accountBezeichner}-{kunde.KundenNummer}-{DateTime.Now:yyyy-MM-dd_HHmmss}.csv";
                string csvPfad = Path.Combine(empfangPfad, csvDateiName);

                // This try covers only the fetch and mapping. ManuellerAbrufException from a
                // branch passes through unchanged, and any other exception is logged and wrapped
                // with its message.
                try
                {
                    // The type tests run in order and the first concrete client that matches wins.
                    // Types without their own branch, EtsyApi included, go to the reflective else
                    // branch. Each branch reports progress with -1 as the percent value and casts
                    // its rows to object for the CSV writer. Most branches also hand over the
                    // cancellation token.
                    if (clientObj is PaypalApi paypalClient)
                    {
                        paypalClient.AbbruchToken = abbruch;
                        fortschritt?.Aktualisieren(-1, "PayPal-Transaktionen werden abgerufen...");
                        var transaktionen = await paypalClient.GetTransactionAsync(start, end, configuration).ConfigureAwait(false);
                        fortschritt?.Aktualisieren(-1, $"Daten werden aufbereitet ({transaktionen.Count} Transaktionen)...");
                        // The PayPal mapper turns raw transactions into payment rows without the
                        // configuration, unlike the Stripe mapper below.
                        var zahlungen = paypalClient.BefuelleZahlungen(transaktionen);
                        data = zahlungen.Cast<object>();
                        fortschritt?.Aktualisieren(-1, "CSV wird erstellt...");
                    }
                    else if (clientObj is StripeApi stripeClient)
                    {
                        stripeClient.AbbruchToken = abbruch;
                        fortschritt?.Aktualisieren(-1, "Stripe-Transaktionen werden abgerufen...");
                        // Stripe is fetched as balance transactions, and its mapper also receives
                        // the configuration.
                        var transaktionen = await stripeClient.GetBalanceTransactionAsync(start, end, configuration).ConfigureAwait(false);
                        fortschritt?.Aktualisieren(-1, $"Daten werden aufbereitet ({transaktionen.Count} Transaktionen)...");
                        var zahlungen = stripeClient.BefuelleZahlungen(transaktionen, configuration);
                        data = zahlungen.Cast<object>();
                        fortschritt?.Aktualisieren(-1, "CSV wird erstellt...");
                    }
                    else if (clientObj is BillbeeApi billbeeClient)
                    {
                        billbeeClient.AbbruchToken = abbruch;
                        fortschritt?.Aktualisieren(-1, "Billbee-Rechnungen werden abgerufen...");
                        var rechnungen = await billbeeClient.GetTransactionAsync(start, end, configuration).ConfigureAwait(false);
                        // The raw invoices are kept because the PDF step later needs
                        // BillBeeOrderId and Rechnungsnummer from each of them.
                        billbeeRechnungen = rechnungen;
                        fortschritt?.Aktualisieren(-1, $"Daten werden aufbereitet ({rechnungen.Count} Rechnungen)...");
                        var erloese = billbeeClient.BefuelleErloese(rechnungen, configuration);
                        data = erloese.Cast<object>();
                        fortschritt?.Aktualisieren(-1, "CSV wird erstellt...");
                    }
                    else if (clientObj is ShopifyApi shopifyClient)
                    {
                        shopifyClient.Logger = logger;
                        shopifyClient.AbbruchToken = abbruch;
                        // With revenue switched off, data is set to an empty list. Because every
                        // Shopify client sets istShopifyPayments, the empty-data return below is
                        // bypassed and the payouts step still runs.
                        if (!configuration.ErloeseAktiv)
                        {
                            fortschritt?.Aktualisieren(-1, "Shopify-Erlöse-Abruf per Mandanten-Einstellung deaktiviert - übersprungen.");
                            data = new List<object>();
                        }
                        else
                        {
                            fortschritt?.Aktualisieren(-1, "Shopify-Bestellungen werden abgerufen...");
                            // GetBestellungen returns its list directly, so Task.Run moves the
                            // work off the calling thread. A null result counts as 0 in the
                            // message and becomes an empty list for the mapper.
                            List<JObject> bestellungen = await Task.Run(() => shopifyClient.GetBestellungen(start, end, configuration)).ConfigureAwait(false);
                            fortschritt?.Aktualisieren(-1, $"Daten werden aufbereitet ({bestellungen?.Count ?? 0} Bestellungen)...");
                            var erloese = shopifyClient.BefuelleShopifyErloese(bestellungen ?? new List<JObject>());
                            data = erloese.Cast<object>();
                            fortschritt?.Aktualisieren(-1, "Erloese-CSV wird erstellt...");
                        }
                    }
                    else if (clientObj is WooCommerceApi wooCommerceClient)
                    {
                        wooCommerceClient.Logger = logger;
                        wooCommerceClient.AbbruchToken = abbruch;
                        fortschritt?.Aktualisieren(-1, "WooCommerce-Bestellungen werden abgerufen...");
                        List<JObject> bestellungen = await wooCommerceClient.GetBestellungen(start, end, configuration).ConfigureAwait(false);
                        fortschritt?.Aktualisieren(-1, $"Daten werden aufbereitet ({bestellungen?.Count ?? 0} Bestellungen)...");
                        // The mapped revenue rows are kept because the WooCommerce receipt step
                        // reads BelegUrl, BelegDateiname and Rechnungsnummer from them.
                        wooCommerceErloese = wooCommerceClient.BefuelleErloese(bestellungen ?? new List<JObject>());
                        data = wooCommerceErloese.Cast<object>();
                        fortschritt?.Aktualisieren(-1, "Erloese-CSV wird erstellt...");
                    }
                    else if (clientObj is EbayApi ebayClient)
                    {
                        ebayClient.Logger = logger;
                        ebayClient.AbbruchToken = abbruch;
                        // The token refresh needs a configuration record. Wert takes the first
                        // konfigList entry's value, then parser.Parameter, and finally "{}" when
                        // both are null.
                        var ebayApiKonfig = new vApiZuFirmenKundenKonfiguration
                        {
                            Id = apiKonfig.Id,
                            ParserId = parser.Id,
                            FirmenId = kunde.FirmenId,
                            FirmenKundenId = kunde.KundenId,
                            Name = parser.Name ?? string.Empty,
                            Wert = konfigList?.FirstOrDefault()?.Wert ?? parser.Parameter ?? "{}"
                        };

                        fortschritt?.Aktualisieren(-1, "eBay-Token wird aktualisiert...");
                        // ApiToken was derived from configuration.token or the previous ApiToken.
                        // Without it, no refresh is attempted and the run stops with an
                        // authorization hint.
                        if (string.IsNullOrWhiteSpace(configuration.ApiToken))
                        {
                            logger?.Log("eBay: Kein Refresh-Token in der Konfiguration vorhanden. Mandant muss zuerst autorisiert werden.", FehlerArten.Error);
                            throw new ManuellerAbrufException("eBay-Mandant ist noch nicht autorisiert. Bitte zuerst die OAuth-Autorisierung durchfuehren.");
                        }

                        string ebayAccessToken = await Task.Run(() => ebayClient.RefreshZugriffsToken(ebayApiKonfig, configuration)).ConfigureAwait(false);
                        // The refresh and signing calls report failures as text starting with
                        // "Fehler", compared ignoring case. A blank answer and such a text are
                        // both treated as failure. The raw answer goes to the log only.
                        if (string.IsNullOrWhiteSpace(ebayAccessToken) || ebayAccessToken.StartsWith("Fehler", StringComparison.OrdinalIgnoreCase))
                        {
                            logger?.Log("eBay: RefreshZugriffsToken fehlgeschlagen. Antwort: " + ebayAccessToken, FehlerArten.Error);
                            throw new ManuellerAbrufException("eBay-Token konnte nicht aktualisiert werden. Mandant ggf. neu autorisieren. Details im Log.");
                        }

                        fortschritt?.Aktualisieren(-1, "eBay-Signatur-Schluessel wird angefordert...");
                        string signaturAntwort = await Task.Run(() => ebayClient.SetSigningKey(ebayAccessToken, configuration)).ConfigureAwait(false);
                        Dictionary<string, object> ebaySignaturSchluessel = null;
                        if (!string.IsNullOrWhiteSpace(signaturAntwort) && !signaturAntwort.StartsWith("Fehler", StringComparison.OrdinalIgnoreCase))
                        {
                            try
                            {
                                // The signing answer is parsed as JSON and three fields are copied
                                // into a dictionary that ignores key case. content-Digest falls
                                // back to contentDigest, and missing fields become null values
                                // instead of errors. A parse failure is logged and leaves the
                                // dictionary null, which the following check turns into an
                                // exception.
                                JObject signaturJson = JObject.Parse(signaturAntwort);
                                ebaySignaturSchluessel = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
                                {
                                    ["privateKey"] = signaturJson["privateKey"]?.ToString(),
                                    ["jwe"] = signaturJson["jwe"]?.ToString(),
                                    ["content-Digest"] = (signaturJson["content-Digest"] ?? signaturJson["contentDigest"])?.ToString()
                                };
                            }
                            catch (Exception ex)
                            {
                                logger?.LogException(ex, "eBay: SetSigningKey-Antwort konnte nicht geparst werden", FehlerArten.Error);
                            }
                        }
                        else
                        {
                            logger?.Log("eBay: SetSigningKey fehlgeschlagen. Antwort: " + signaturAntwort, FehlerArten.Error);
                        }

                        if (ebaySignaturSchluessel == null)
                        {
                            throw new ManuellerAbrufException("eBay-Signatur-Schluessel konnte nicht erzeugt werden. Details im Log.");
                        }

                        fortschritt?.Aktualisieren(-1, "eBay-Transaktionen und Auszahlungen werden abgerufen...");
                        // The fetch returns a list of response pages, so the progress text shows
                        // pages rather than transactions. A null result becomes an empty list, so
                        // the static mapper always receives a list.
                        var antworten = await Task.Run(() => ebayClient.GetTransaktionenUndAuszahlungen(start, end, configuration, ebayAccessToken, ebaySignaturSchluessel)).ConfigureAwait(false);
                        int seitenAnzahl = antworten?.Count ?? 0;
                        fortschritt?.Aktualisieren(-1, $"Daten werden aufbereitet ({seitenAnzahl} Antwort-Seiten)...");
                        if (antworten == null)
                        {
                            antworten = new List<ImportFormate.EbayApi.TransactionResponse>();
                        }
                        // BefuelleEbayZahlungen is called on the type, not on the instance.
                        var zahlungen = EbayApi.BefuelleEbayZahlungen(antworten);
                        data = zahlungen.Cast<object>();
                        fortschritt?.Aktualisieren(-1, "CSV wird erstellt...");
                    }
                    else if (clientObj is KlarnaApi klarnaClient)
                    {
                        klarnaClient.Logger = logger;
                        klarnaClient.AbbruchToken = abbruch;
                        fortschritt?.Aktualisieren(-1, "Klarna-Settlements werden abgerufen...");
                        var settlements = await klarnaClient.GetTransactionAsync(start, end, configuration).ConfigureAwait(false);
                        fortschritt?.Aktualisieren(-1, $"Daten werden aufbereitet ({settlements?.Count ?? 0} Bestellungen)...");
                        // A null settlement list becomes an empty list before mapping. The
                        // progress text labels the count as orders.
                        var zahlungen = klarnaClient.BefuelleZahlungen(settlements ?? new List<ImportFormate.KlarnaApi>());
                        data = zahlungen.Cast<object>();
                        fortschritt?.Aktualisieren(-1, "CSV wird erstellt...");
                    }
                    else if (clientObj is EasyCreditApi easyCreditClient)
                    {
                        easyCreditClient.Logger = logger;
                        easyCreditClient.AbbruchToken = abbruch;
                        fortschritt?.Aktualisieren(-1, "EasyCredit-Transaktionen werden abgerufen...");
                        var transaktionen = await easyCreditClient.GetTransactionAsync(start, end, configuration).ConfigureAwait(false);
                        fortschritt?.Aktualisieren(-1, $"Daten werden aufbereitet ({transaktionen?.Count ?? 0} Transaktionen)...");
                        var zahlungen = easyCreditClient.BefuelleZahlungen(transaktionen ?? new List<ImportFormate.EasyCreditApi.TransactionItem>(), configuration);
                        data = zahlungen.Cast<object>();
                        fortschritt?.Aktualisieren(-1, "CSV wird erstellt...");
                    }
                    else if (clientObj is ShopwareApi shopwareClient)
                    {
                        shopwareClient.Logger = logger;
                        shopwareClient.AbbruchToken = abbruch;
                        fortschritt?.Aktualisieren(-1, "Shopware-Bestellungen werden abgerufen...");
                        // The Shopware result is a list of pages, each with a Data list. The count
                        // adds up the Data counts, so pages with 100 and 37 orders report 137, and
                        // null pages or Data count as 0. The pages themselves are kept for the
                        // document step.
                        shopwareBestellungen = await shopwareClient.GetShopwareOrdersAsync(start, end, configuration).ConfigureAwait(false);
                        int bestellungenAnzahl = 0;
                        if (shopwareBestellungen != null)
                        {
                            foreach (var antwort in shopwareBestellungen)
                            {
                                bestellungenAnzahl += antwort?.Data?.Count ?? 0;
                            }
                        }
                        fortschritt?.Aktualisieren(-1, $"Daten werden aufbereitet ({bestellungenAnzahl} Bestellungen)...");
                        var erloese = shopwareClient.BefuelleErloese(shopwareBestellungen ?? new List<ImportFormate.ShopwareApi.ShopwareOrderResponse>(), configuration);
                        data = erloese.Cast<object>();
                        fortschritt?.Aktualisieren(-1, "Erloese-CSV wird erstellt...");
                    }
                    else if (clientObj is OttoApi ottoClient)
                    {
                        ottoClient.Logger = logger;
                        ottoClient.AbbruchToken = abbruch;
                        fortschritt?.Aktualisieren(-1, "Otto-Belege werden abgerufen...");
                        // The raw Otto resources are kept for the later revenue CSV and for the
                        // receipt numbers used in the document download.
                        ottoBelege = await ottoClient.GetTransactionAsync(start, end, configuration).ConfigureAwait(false);
                        fortschritt?.Aktualisieren(-1, $"Daten werden aufbereitet ({ottoBelege?.Count ?? 0} Belege)...");
                        var zahlungen = ottoClient.BefuelleOttoZahlungen(ottoBelege ?? new List<ImportFormate.OttoApi.Resource>());
                        data = zahlungen.Cast<object>();
                        fortschritt?.Aktualisieren(-1, "CSV wird erstellt...");
                    }
                    else if (clientObj is EasyBillApi easyBillClient)
                    {
                        easyBillClient.AbbruchToken = abbruch;
                        fortschritt?.Aktualisieren(-1, "EasyBill-Belege und Zahlungen werden abgerufen...");
                        // The fourth argument is an empty string. A null result becomes an empty
                        // list, which is also kept for the document and payment steps.
                        var belege = await easyBillClient.GetBelegeUndDetails(start, end, configuration, string.Empty).ConfigureAwait(false);
                        easyBillBelege = belege ?? new List<ImportFormate.EasyBillApi.Item>();
                        fortschritt?.Aktualisieren(-1, $"Daten werden aufbereitet ({easyBillBelege.Count} Belege)...");
                        var erloese = easyBillClient.BefuelleEasyBillErloese(easyBillBelege);
                        data = erloese.Cast<object>();
                        // The file name gets a fixed "-Erloese" fragment here. The type-name check
                        // after the try then finds the fragment already present and leaves the
                        // name alone.
                        csvDateiName = $"{anbieterName}{accountBezeichner}-Erloese-{kunde.KundenNummer}-{DateTime.Now:yyyy-MM-dd_HHmmss}.csv";
                        csvPfad = Path.Combine(empfangPfad, csvDateiName);
                        fortschritt?.Aktualisieren(-1, "Erloese-CSV wird erstellt...");
                    }
                    else if (clientObj is RealKauflandApi kauflandClient)
                    {
                        kauflandClient.Logger = logger;
                        kauflandClient.AbbruchToken = abbruch;
                        fortschritt?.Aktualisieren(-1, "Kaufland-Buchungsreport wird angefordert...");
                        // The booking report is downloaded to a temporary file in the Empfang
                        // folder. The GUID in "N" format is 32 hex digits without hyphens, so two
                        // runs do not share a file. The leading underscore keeps it apart from the
                        // final CSV names.
                        string originalPfad = Path.Combine(empfangPfad, $"_kaufland_original_{Guid.NewGuid():N}.csv");
                        bool reportGeladen = false;
                        try
                        {
                            // A thrown exception is logged and treated like a false result. Both
                            // cases delete any partial file and give the same user error.
                            reportGeladen = await kauflandClient.DownloadBookingReportAsync(start, end, configuration, originalPfad).ConfigureAwait(false);
                        }
                        catch (Exception ex)
                        {
                            logger?.LogException(ex, "DownloadBookingReportAsync (Kaufland)", FehlerArten.Error);
                        }

                        if (!reportGeladen)
                        {
                            try
                            {
                                if (File.Exists(originalPfad)) File.Delete(originalPfad);
                            }
                            catch { }
                            throw new ManuellerAbrufException("Kaufland-Buchungsreport konnte nicht heruntergeladen werden. Details im Log.");
                        }

                        fortschritt?.Aktualisieren(-1, "Kaufland-CSV wird eingelesen...");
                        // The mapper reads the temporary report file. The file is deleted only
                        // after mapping, and errors while deleting are ignored.
                        var zahlungen = kauflandClient.BefuelleZahlungen(originalPfad);
                        data = zahlungen.Cast<object>();
                        try
                        {
                            if (File.Exists(originalPfad)) File.Delete(originalPfad);
                        }
                        catch { }
                        fortschritt?.Aktualisieren(-1, $"Daten werden aufbereitet ({zahlungen.Count} Buchungen)...");
                    }
                    else if (clientObj is MollieApi mollieClient)
                    {
                        fortschritt?.Aktualisieren(-1, "Mollie-Settlements werden abgerufen...");
                        List<JObject> settlements = await mollieClient.GetTransactionAsync(start, end, configuration).ConfigureAwait(false);
                        fortschritt?.Aktualisieren(-1, $"Daten werden aufbereitet ({settlements.Count} Settlements)...");
                        // Mollie settlements arrive as JObjects, and the mapper also receives the
                        // configuration.
                        var zahlungen = mollieClient.BefuelleZahlungen(settlements, configuration);
                        data = zahlungen.Cast<object>();
                        fortschritt?.Aktualisieren(-1, "CSV wird erstellt...");
                    }
                    else if (clientObj is SevDeskApi sevDeskClient)
                    {
                        fortschritt?.Aktualisieren(-1, "SevDesk-Rechnungen werden abgerufen...");
                        // SevDesk runs in two stages. First, invoices become revenue rows for the
                        // main CSV, named with "-Erloese". These rows are also kept in
                        // sevDeskErloese, because the PDF step downloads by their Id.
                        var rechnungen = await sevDeskClient.GetTransactionAsync(start, end, configuration).ConfigureAwait(false);
                        fortschritt?.Aktualisieren(-1, $"Daten werden aufbereitet ({rechnungen.Count} Rechnungen)...");
                        var erloese = sevDeskClient.BefuelleErloese(rechnungen, configuration);
                        sevDeskErloese = erloese;
                        data = erloese.Cast<object>();
                        csvDateiName = $"{anbieterName}{accountBezeichner}-Erloese-{kunde.KundenNummer}-{DateTime.Now:yyyy-MM-dd_HHmmss}.csv";
                        csvPfad = Path.Combine(empfangPfad, csvDateiName);

                        fortschritt?.Aktualisieren(-1, "SevDesk-Kontotransaktionen werden abgerufen...");
                        // Second, bank account transactions become payment rows in
                        // sevDeskZahlungen. These are not part of data and are written as their
                        // own CSV after registration.
                        var transaktionsListe = await sevDeskClient.GetSevDeskZahlungen(start, end, configuration).ConfigureAwait(false);
                        fortschritt?.Aktualisieren(-1, $"Zahlungen werden aufbereitet ({transaktionsListe.Count} Transaktionen)...");
                        sevDeskZahlungen = sevDeskClient.BefuelleZahlungenAusTransaktionen(transaktionsListe);
                        fortschritt?.Aktualisieren(-1, "Erloese-CSV wird erstellt...");
                    }
                    else if (clientObj is ScalapayApi scalapayClient)
                    {
                        scalapayClient.Logger = logger;
                        scalapayClient.AbbruchToken = abbruch;
                        fortschritt?.Aktualisieren(-1, "Scalapay-Auszahlungen werden abgerufen...");
                        var auszahlungen = await scalapayClient.GetTransactionAsync(start, end, configuration).ConfigureAwait(false);
                        fortschritt?.Aktualisieren(-1, $"Daten werden aufbereitet ({auszahlungen?.Count ?? 0} Bestellungen)...");
                        var zahlungen = scalapayClient.BefuelleZahlungen(auszahlungen ?? new List<ImportFormate.ScalapayApi>());
                        data = zahlungen.Cast<object>();
                        fortschritt?.Aktualisieren(-1, "CSV wird erstellt...");
                    }
                    else
                    {
                        // Generic path: a writable AbbruchToken property is set by reflection, and
                        // any error doing so is ignored.
                        PropertyInfo abbruchProperty = gefundenerTyp.GetProperty("AbbruchToken");
                        if (abbruchProperty != null && abbruchProperty.CanWrite)
                        {
                            try
                            {
                                abbruchProperty.SetValue(clientObj, abbruch);
                            }
                            catch { }
                        }

                        fortschritt?.Aktualisieren(-1, "Daten werden abgerufen...");
                        MethodInfo[] methoden = gefundenerTyp.GetMethods(BindingFlags.Public | BindingFlags.Instance);
                        // This takes the first public instance method in GetMethods order that
                        // meets any of the conditions. The listed exact names have no priority
                        // over the substring tests, so a method such as "GetOrderCount" would win
                        // if it came first. GetMethods does not promise a particular order.
                        MethodInfo transaktionMethode = methoden.FirstOrDefault(m =>
                            string.Equals(m.Name, "GetTransactionAsync", StringComparison.OrdinalIgnoreCase) ||
                            string.Equals(m.Name, "GetTransactionsAsync", StringComparison.OrdinalIgnoreCase) ||
                            string.Equals(m.Name, "GetTransaction", StringComparison.OrdinalIgnoreCase) ||
                            string.Equals(m.Name, "GetTransactions", StringComparison.OrdinalIgnoreCase) ||
                            m.Name.IndexOf("transaction", StringComparison.OrdinalIgnoreCase) >= 0 ||
                            m.Name.IndexOf("order", StringComparison.OrdinalIgnoreCase) >= 0);

                        if (transaktionMethode == null)
                        {
                            // Sonst eine Methode mit (Start, Ende[, Konfiguration]) als Signatur suchen.
                            transaktionMethode = methoden.FirstOrDefault(m =>
                            {
                                // Accepted date parameters are DateTime, string or a type whose
                                // full name ends with "DateTime". A three-parameter method also
                                // needs a third parameter whose full name contains
                                // "ApiClientKonfiguration". For example, (DateTime, string,
                                // ApiClientKonfiguration) matches, and so does (string, string)
                                // with two parameters.
                                ParameterInfo[] p = m.GetParameters();
                                if (p.Length == 3)
                                {
                                    if ((p[0].ParameterType == typeof(DateTime) || p[0].ParameterType == typeof(string) || p[0].ParameterType.FullName.EndsWith("DateTime"))
                                        && (p[1].ParameterType == typeof(DateTime) || p[1].ParameterType == typeof(string) || p[1].ParameterType.FullName.EndsWith("DateTime")))
                                    {
                                        return p[2].ParameterType.FullName.IndexOf("ApiClientKonfiguration", StringComparison.OrdinalIgnoreCase) >= 0;
                                    }
                                    return false;
                                }
                                return p.Length == 2
                                    && (p[0].ParameterType == typeof(DateTime) || p[0].ParameterType == typeof(string) || p[0].ParameterType.FullName.EndsWith("DateTime"))
                                    && (p[1].ParameterType == typeof(DateTime) || p[1].ParameterType == typeof(string) || p[1].ParameterType.FullName.EndsWith("DateTime"));
                            });
                        }

                        if (transaktionMethode == null)
                        {
                            // The log lists at most the first 40 methods with their parameter type
                            // names, for example "GetData(DateTime, DateTime)". This helps when
                            // choosing a matching method name.
                            string verfuegbar = string.Join(", ", methoden.Take(40).Select(m =>
                                m.Name + "(" + string.Join(", ", m.GetParameters().Select(pa => pa.ParameterType.Name)) + ")"));
                            logger?.Log($"Keine passende Transaktions-Methode auf '{gefundenerTyp.FullName}' gefunden. Verfügbare Methoden: {verfuegbar}", FehlerArten.Warnung);
                            throw new ManuellerAbrufException("Keine passende Transaktions-Methode auf dem API-Client gefunden. Details im Log.");
                        }

                        logger?.Log($"Transaktions-Methode gefunden: {transaktionMethode.Name} in {gefundenerTyp.FullName}", FehlerArten.Debug);

                        object rohdaten = null;
                        try
                        {
                            var parameterTyps = transaktionMethode.GetParameters();
                            object[] paramsArray;
                            if (parameterTyps.Length == 3)
                            {
                                // A string parameter gets the date in the round-trip "o" format,
                                // and any other type gets the DateTime as it is. A method chosen
                                // by name had its parameters not checked, so the third argument is
                                // always the configuration. One parameter gets only the
                                // configuration, and any other count gets an empty argument array.
                                object startWert = parameterTyps[0].ParameterType == typeof(string) ? start.ToString("o") : (object)start;
                                object endWert = parameterTyps[1].ParameterType == typeof(string) ? end.ToString("o") : (object)end;
                                paramsArray = new object[] { startWert, endWert, configuration };
                            }
                            else if (parameterTyps.Length == 2)
                            {
                                object startWert = parameterTyps[0].ParameterType == typeof(string) ? start.ToString("o") : (object)start;
                                object endWert = parameterTyps[1].ParameterType == typeof(string) ? end.ToString("o") : (object)end;
                                paramsArray = new object[] { startWert, endWert };
                            }
                            else if (parameterTyps.Length == 1) paramsArray = new object[] { configuration };
                            else paramsArray = Array.Empty<object>();

                            var result = transaktionMethode.Invoke(clientObj, paramsArray);
                            // A returned Task is awaited, and then Result is read by reflection
                            // because its type argument is unknown. If the task type has no Result
                            // property, rohdaten stays null. A non-task return value is used
                            // directly.
                            if (result is Task taskResult)
                            {
                                await taskResult.ConfigureAwait(false);
                                rohdaten = taskResult.GetType().GetProperty("Result")?.GetValue(taskResult);
                            }
                            else
                            {
                                rohdaten = result;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure while invoking or awaiting is logged with its details.
                            // The user only sees a generic message pointing to the log.
                            logger?.LogException(ex, "Fehler beim Aufruf der Transaktions-Methode", FehlerArten.Error);
                            throw new ManuellerAbrufException("Fehler beim Abruf der Transaktionen. Details im Log.");
                        }

                        fortschritt?.Aktualisieren(-1, "Daten werden aufbereitet...");

                        try
                        {
                            // Aufbereitung ueberspringen, wenn die Transaktions-Methode bereits ein fertiges Import-Format liefert.
                            IEnumerable rohListe = rohdaten as IEnumerable;
                            // Only the first element's runtime type name is inspected. For
                            // example, a type name containing "Zahlungen" or "Erloese" skips
                            // mapping, while "JObject" goes to mapping. A null, empty or
                            // non-enumerable result gives an empty name, so mapping is attempted.
                            object erstesRohElement = rohListe == null ? null : rohListe.Cast<object>().FirstOrDefault();
                            string typeName = erstesRohElement?.GetType().Name ?? string.Empty;
                            bool istFertigesFormat =
                                   typeName.IndexOf("Zahlungen", StringComparison.OrdinalIgnoreCase) >= 0
                                || typeName.IndexOf("Erloese", StringComparison.OrdinalIgnoreCase) >= 0;
                            if (istFertigesFormat)
                            {
                                logger?.Log($"Aufbereitung uebersprungen: {typeName} ist bereits ein fertiges Import-Format.", FehlerArten.Debug);
                            }

                            // The mapper is the first public instance method, in GetMethods order,
                            // whose name contains "Befuell", ignoring case.
                            MethodInfo befuellMethode = istFertigesFormat ? null : gefundenerTyp.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                                .FirstOrDefault(m => m.Name.IndexOf("Befuell", StringComparison.OrdinalIgnoreCase) >= 0);

                            if (befuellMethode != null)
                            {
                                var pars = befuellMethode.GetParameters();
                                object[] invokeArgs;
                                // A one-parameter mapper gets only the raw data. Any other count,
                                // whether two or none, gets the raw data plus the configuration.
                                // Null raw data becomes an empty object sequence, which only binds
                                // if the parameter type accepts it.
                                if (pars.Length == 2) invokeArgs = new object[] { rohdaten ?? Enumerable.Empty<object>(), configuration };
                                else if (pars.Length == 1) invokeArgs = new object[] { rohdaten ?? Enumerable.Empty<object>() };
                                else invokeArgs = new object[] { rohdaten ?? Enumerable.Empty<object>(), configuration };

                                var invokeResult = befuellMethode.Invoke(clientObj, invokeArgs);
                                if (invokeResult is Task taskResult)
                                {
                                    await taskResult.ConfigureAwait(false);
                                    object taskWert = taskResult.GetType().GetProperty("Result")?.GetValue(taskResult);
                                    IEnumerable resultIter = taskWert as IEnumerable;
                                    // Normalization rule used in every branch here: a non-string
                                    // enumerable becomes its elements, and a string or any other
                                    // single object becomes one row. Null becomes no rows. For
                                    // example, the string "abc" gives one row "abc", not three
                                    // characters.
                                    data = resultIter == null || taskWert is string
                                        ? (taskWert == null ? Enumerable.Empty<object>() : new object[] { taskWert })
                                        : resultIter.Cast<object>();
                                }
                                else
                                {
                                    IEnumerable resultIter = invokeResult as IEnumerable;
                                    data = resultIter == null || invokeResult is string
                                        ? (invokeResult == null ? Enumerable.Empty<object>() : new object[] { invokeResult })
                                        : resultIter.Cast<object>();
                                }
                            }
                            else
                            {
                                IEnumerable dataIter = rohdaten as IEnumerable;
                                data = dataIter == null || rohdaten is string
                                    ? (rohdaten == null ? Enumerable.Empty<object>() : new object[] { rohdaten })
                                    : dataIter.Cast<object>();
                            }
                        }
                        catch (Exception ex)
                        {
                            // If mapping fails, the raw data is normalized with the same rule. The
                            // CSV is then written from the unmapped objects instead of the run
                            // being aborted.
                            logger?.LogException(ex, "Fehler bei der Aufbereitung der API-Daten", FehlerArten.Error);
                            var dataIter = rohdaten as IEnumerable;
                            data = dataIter == null || rohdaten is string
                                ? (rohdaten == null ? Enumerable.Empty<object>() : new object[] { rohdaten })
                                : dataIter.Cast<object>();
                        }
                    }
                }
                catch (ManuellerAbrufException)
                {
                    // The user message of a ManuellerAbrufException is kept unchanged. Only other
                    // exception types are wrapped below.
                    throw;
                }
                catch (Exception ex)
                {
                    logger?.LogException(ex, "Fehler beim API-Abruf", FehlerArten.Error);
                    throw new ManuellerAbrufException("Fehler beim API-Abruf: " + ex.Message);
                }

                // The rows are materialized once here. The Cast sequences built above are
                // therefore enumerated a single time, and the Any, FirstOrDefault and CSV writer
                // calls all work on the list.
                List<object> dataList = (data ?? Enumerable.Empty<object>()).ToList();
                // This is true for every ShopifyApi client, whatever its settings. It lets an
                // empty revenue result go on, keeps a failed CSV write from being fatal, and
                // enables the payouts step.
                bool istShopifyPayments = clientObj is ShopifyApi;
                bool keineDaten = !dataList.Any();

                // Funktionsname (Zahlungen/Erloese) anhand des Element-Typs in den Dateinamen einfuegen.
                var firstItem = dataList.FirstOrDefault();
                // The fragment comes from the first row's type name, and "Zahlungen" is checked
                // before "Erloese". For example, a payment row and "Shop-4711-….csv" give
                // "Shop-Zahlungen-4711-….csv". The rebuilt name takes a new timestamp.
                if (firstItem != null)
                {
                    string typeNameItem = firstItem.GetType().Name;
                    string fragment = null;
                    if (typeNameItem.IndexOf("Zahlungen", StringComparison.OrdinalIgnoreCase) >= 0) fragment = "-Zahlungen";
                    else if (typeNameItem.IndexOf("Erloese", StringComparison.OrdinalIgnoreCase) >= 0) fragment = "-Erloese";

                    if (fragment != null && csvDateiName.IndexOf(fragment, StringComparison.OrdinalIgnoreCase) < 0)
                    {
                        csvDateiName = $"{anbieterName}{accountBezeichner}{fragment}-{kunde.KundenNummer}-{DateTime.Now:yyyy-MM-dd_HHmmss}.csv";
                        csvPfad = Path.Combine(empfangPfad, csvDateiName);
                    }
                }

                // Without rows, and for any client but Shopify, the run is recorded as successful
                // without writing or registering a CSV. The follow-up steps for receipts and extra
                // CSVs are skipped as well.
                if (keineDaten && !istShopifyPayments)
                {
                    ergebnis.Accounts.Add(new ManuellerAbrufAccountErgebnis
                    {
                        AccountTag = accountTag,
                        Erfolgreich = true,
                        WurdeAbgebrochen = abbruch.IsCancellationRequested,
                        Meldung = "Keine Datensätze von der API erhalten. Es wurde keine CSV erstellt."
                    });
                    return;
                }

                try
                {
                    vApiZuFirmenKundenKonfiguration apiKonfiguration = null;
                    // The registration metadata comes from the first konfigList entry only. A
                    // FirmenKundenId or FirmenId of 0 falls back to the customer's own ids. Name
                    // uses KurzBezeichnung unless it is blank, then the parser name. Both Id and
                    // Parser_FirmenId take apiKonfig.Id.
                    if (konfigList != null && konfigList.Any())
                    {
                        ParserZuFirma ersteKonfig = konfigList.First();
                        apiKonfiguration = new vApiZuFirmenKundenKonfiguration
                        {
                            Id = apiKonfig.Id,
                            ParserId = parser.Id,
                            StartDatum = ersteKonfig.StartDatum,
                            BeendetDatum = ersteKonfig.BeendetDatum,
                            Parser_FirmenId = apiKonfig.Id,
                            FirmenKundenId = ersteKonfig.FirmenKundenId != 0 ? ersteKonfig.FirmenKundenId : kunde.KundenId,
                            KonfigId = ersteKonfig.Id,
                            FirmenId = ersteKonfig.FirmenId != 0 ? ersteKonfig.FirmenId : kunde.FirmenId,
                            Name = !string.IsNullOrWhiteSpace(ersteKonfig.KurzBezeichnung) ? ersteKonfig.KurzBezeichnung : parser?.Name ?? ersteKonfig.KurzBezeichnung,
                            Wert = ersteKonfig.Wert,
                            WertId = ersteKonfig.Id
                        };
                        // TagDifferenz is copied only when it parses as a long. For example, "3"
                        // sets 3, while "abc" or blank leaves the property at its default.
                        if (!string.IsNullOrWhiteSpace(ersteKonfig.TagDifferenz) && long.TryParse(ersteKonfig.TagDifferenz, out long tagDifferenz))
                        {
                            apiKonfiguration.TagDifferenz = tagDifferenz;
                        }
                    }
                    else
                    {
                        // Without a konfigList entry, a minimal record is built, and Wert holds
                        // the configuration URL or an empty string.
                        apiKonfiguration = new vApiZuFirmenKundenKonfiguration
                        {
                            ParserId = parser.Id,
                            FirmenId = kunde.FirmenId,
                            FirmenKundenId = kunde.KundenId,
                            Name = parser.Name ?? string.Empty,
                            Wert = configuration?.url ?? string.Empty
                        };
                    }

                    // The id stays 0 when there are no rows, when the Shopify write failed, or
                    // when registration threw. The receipt blocks and the EasyBill and Otto steps
                    // need an id above 0, and the result message reports a failed registration.
                    long warteschlangenId = 0;
                    if (!keineDaten)
                    {
                        // Etsy writes with a comma and every other type with a semicolon. The last
                        // writer flag is true for Etsy and WooCommerce. For example, Woocommerce
                        // gives ";" and true.
                        bool istKommaFormat = apiTyp == ApiTyp.Etsy;
                        fortschritt?.Aktualisieren(-1, "CSV wird erstellt...");
                        bool csvGeschrieben = await CsvTools.SchreibeCsvAsync(dataList, csvPfad, true, istKommaFormat ? "," : ";", istKommaFormat || apiTyp == ApiTyp.Woocommerce).ConfigureAwait(false);
                        // A failed write is fatal for every client except Shopify. Shopify goes on
                        // with id 0, so its payouts step can still produce a CSV.
                        if (!csvGeschrieben)
                        {
                            logger?.Log("Fehler beim Schreiben der CSV: " + csvPfad, FehlerArten.Warnung);
                            if (!istShopifyPayments)
                            {
                                throw new ManuellerAbrufException("Fehler beim Schreiben der CSV: " + csvPfad);
                            }
                        }
                        else
                        {
                            try
                            {
                                fortschritt?.Aktualisieren(-1, "Datei wird in der Warteschlange registriert...");
                                // Registration runs through Task.Run. An exception is only logged
                                // and leaves the id at 0, so the CSV stays in the folder and the
                                // message reports the failed registration.
                                warteschlangenId = await Task.Run(() => DateienRegistrierenAsync(firma, csvPfad, apiKonfiguration)).ConfigureAwait(false);
                            }
                            catch (Exception ex)
                            {
                                logger?.LogException(ex, "Fehler bei DateienRegistrieren", FehlerArten.Error);
                            }
                        }
                    }

                    // SevDesk: Zahlungen aus den Kontotransaktionen als zusaetzliche CSV.
                    if (sevDeskZahlungen != null && sevDeskZahlungen.Count > 0)
                    {
                        try
                        {
                            fortschritt?.Aktualisieren(-1, "SevDesk-Zahlungen-CSV wird erstellt...");
                            // The SevDesk payments CSV does not depend on the main registration,
                            // and it uses the same metadata record. Its registration id is not
                            // kept, so it affects neither the success flag nor the message.
                            string zahlungenDateiName = $"{anbieterName}{accountBezeichner}-Zahlungen-{kunde.KundenNummer}-{DateTime.Now:yyyy-MM-dd_HHmmss}.csv";
                            string zahlungenCsvPfad = Path.Combine(empfangPfad, zahlungenDateiName);
                            if (await CsvTools.SchreibeCsvAsync(sevDeskZahlungen.Cast<object>().ToList(), zahlungenCsvPfad, true, ";", false).ConfigureAwait(false))
                            {
                                fortschritt?.Aktualisieren(-1, "SevDesk-Zahlungen werden in der Warteschlange registriert...");
                                await Task.Run(() => DateienRegistrierenAsync(firma, zahlungenCsvPfad, apiKonfiguration)).ConfigureAwait(false);
                            }
                        }
                        catch (Exception ex)
                        {
                            logger?.LogException(ex, "Fehler beim Schreiben/Registrieren der SevDesk-Zahlungen-CSV", FehlerArten.Error);
                        }
                    }

                    // SevDesk: Beleg-PDFs herunterladen und der Warteschlange zuordnen.
                    if (warteschlangenId > 0 && sevDeskErloese != null && sevDeskErloese.Count > 0
                        && clientObj is SevDeskApi sevDeskBelegClient && !abbruch.IsCancellationRequested)
                    {
                        try
                        {
                            fortschritt?.Aktualisieren(-1, "SevDesk-Belege werden heruntergeladen...");
                            // Ausgangsbelege under the customer folder is the shared receipt
                            // folder of every provider. Files end up named by their content hash.
                            string belegOrdner = Path.Combine(kundenPfad, "Ausgangsbelege");
                            if (!Directory.Exists(belegOrdner)) Directory.CreateDirectory(belegOrdner);
                            IManuellerAbrufWarteschlangenZugriff warteschlangenZugriff = apiWarteschlangen;
                            int sevDeskBelegeGesamt = sevDeskErloese.Count;
                            int sevDeskBelegeErfolgreich = 0;

                            // The SevDesk counters are kept apart from belegeGesamt and
                            // belegeHeruntergeladen. The SevDesk count therefore appears in the
                            // progress text only, not in the result message.
                            for (int i = 0; i < sevDeskBelegeGesamt; i++)
                            {
                                if (abbruch.IsCancellationRequested)
                                {
                                    logger?.Log($"SevDesk-Beleg-Download durch Benutzer abgebrochen nach {sevDeskBelegeErfolgreich} von {sevDeskBelegeGesamt} Beleg(en).", FehlerArten.Info);
                                    break;
                                }

                                var erloes = sevDeskErloese[i];
                                try
                                {
                                    if (string.IsNullOrWhiteSpace(erloes?.Id)) continue;

                                    // Receipt progress maps onto 85 to 99 percent. For example,
                                    // with 4 receipts, the first gives 85 + (int)(0.25 × 14 = 3.5)
                                    // = 88 and the last gives 85 + 14 = 99. 100 is reported after
                                    // the loop.
                                    int prozent = 85 + (int)((double)(i + 1) / sevDeskBelegeGesamt * 14d);
                                    fortschritt?.Aktualisieren(prozent, $"Beleg {i + 1} von {sevDeskBelegeGesamt} wird heruntergeladen...");
                                    // The client downloads into the customer folder and returns
                                    // the file path. A blank path or a missing file counts as a
                                    // failure, and the invoice is skipped with a warning.
                                    string belegPfad = await sevDeskBelegClient.GetBelegAsync(erloes.Id, configuration, kundenPfad).ConfigureAwait(false);
                                    if (string.IsNullOrWhiteSpace(belegPfad) || !File.Exists(belegPfad))
                                    {
                                        logger?.Log($"SevDesk-Beleg-Download fehlgeschlagen fuer Rechnung Id {erloes.Id}.", FehlerArten.Warnung);
                                        continue;
                                    }

                                    // The stored name is the content hash plus the original
                                    // extension. Identical content always maps to the same name,
                                    // and if that file already exists no move happens and the
                                    // existing name is registered.
                                    string hash = Strings.GetHashFromFile(belegPfad);
                                    string endung = Path.GetExtension(belegPfad);
                                    string originalName = Path.GetFileName(belegPfad);
                                    string zielName = hash + endung;
                                    string zielPfad = Path.Combine(belegOrdner, zielName);
                                    if (!File.Exists(zielPfad)) File.Move(belegPfad, zielPfad);

                                    // Each PDF is registered against the main CSV's queue id.
                                    // BelegNummer uses the invoice number, or the SevDesk Id when
                                    // the number is blank.
                                    await warteschlangenZugriff.RegisterBelegAsync(new WarteschlangenBelege
                                    {
                                        WarteschlangenId = warteschlangenId,
                                        DateiName = zielName,
                                        DateiNameOriginal = originalName,
                                        HashWert = hash,
                                        BelegNummer = string.IsNullOrWhiteSpace(erloes.RechnungsNummer) ? erloes.Id : erloes.RechnungsNummer
                                    }).ConfigureAwait(false);
                                    sevDeskBelegeErfolgreich++;
                                }
                                catch (Exception ex)
                                {
                                    // A failure on one invoice is logged and the loop continues.
                                    // The success counter only counts invoices that reached
                                    // registration.
                                    logger?.LogException(ex, "Fehler beim SevDesk-Beleg-Download fuer Rechnung Id " + erloes?.Id, FehlerArten.Error);
                                }
                            }

                            fortschritt?.Aktualisieren(100, $"{sevDeskBelegeErfolgreich} von {sevDeskBelegeGesamt} Beleg(en) heruntergeladen.");
                        }
                        catch (Exception ex)
                        {
                            logger?.LogException(ex, "Fehler beim SevDesk-Beleg-Download", FehlerArten.Error);
                        }
                    }

                    // These counters are shared by the Billbee, WooCommerce, EasyBill, Shopware
                    // and Otto receipt steps. Only one client type applies per run, so at most one
                    // of them fills the counters. A belegeGesamt above 0 adds the count line to
                    // the message.
                    int belegeHeruntergeladen = 0;
                    int belegeGesamt = 0;

                    // Billbee: Rechnungs-PDFs herunterladen.
                    if (warteschlangenId > 0 && billbeeRechnungen != null && billbeeRechnungen.Count > 0
                        && !abbruch.IsCancellationRequested && configuration.BelegeAktiv)
                    {
                        try
                        {
                            fortschritt?.Aktualisieren(85, "Belege werden heruntergeladen...");
                            string belegOrdner = Path.Combine(kundenPfad, "Ausgangsbelege");
                            if (!Directory.Exists(belegOrdner)) Directory.CreateDirectory(belegOrdner);
                            BillbeeApi billbeeBelegClient = new BillbeeApi();
                            billbeeBelegClient.AbbruchToken = abbruch;
                            IManuellerAbrufWarteschlangenZugriff warteschlangenZugriff = apiWarteschlangen;
                            belegeGesamt = billbeeRechnungen.Count;

                            for (int i = 0; i < belegeGesamt; i++)
                            {
                                if (abbruch.IsCancellationRequested)
                                {
                                    logger?.Log($"Billbee-Beleg-Download durch Benutzer abgebrochen nach {belegeHeruntergeladen} von {belegeGesamt} Beleg(en).", FehlerArten.Info);
                                    break;
                                }

                                var rechnung = billbeeRechnungen[i];
                                try
                                {
                                    // Invoices without a BillBeeOrderId are skipped, and so are
                                    // those where GetBeleg returns a blank answer.
                                    if (rechnung?.Data?.BillBeeOrderId == null) continue;

                                    int prozent = 85 + (int)((double)(i + 1) / belegeGesamt * 14d);
                                    fortschritt?.Aktualisieren(prozent, $"Beleg {i + 1} von {belegeGesamt} wird heruntergeladen...");
                                    string antwort = await billbeeBelegClient.GetBeleg(rechnung.Data.BillBeeOrderId, configuration, kundenPfad).ConfigureAwait(false);
                                    if (string.IsNullOrWhiteSpace(antwort)) continue;

                                    string rechnungsnummer = rechnung.Data.Rechnungsnummer ?? string.Empty;
                                    // The PDF is expected under the invoice number. For example,
                                    // "R-100" gives Ausgangsbelege\R-100.pdf, and a null number
                                    // gives ".pdf". LiegtImBelegOrdner rejects numbers containing
                                    // path parts that point outside the folder.
                                    string pdfPfad = Path.Combine(belegOrdner, rechnungsnummer + ".pdf");
                                    if (LiegtImBelegOrdner(belegOrdner, pdfPfad) && File.Exists(pdfPfad))
                                    {
                                        string hash = Strings.GetHashFromFile(pdfPfad);
                                        string zielName = hash + ".pdf";
                                        string zielPfad = Path.Combine(belegOrdner, zielName);
                                        if (!File.Exists(zielPfad)) File.Move(pdfPfad, zielPfad);

                                        await warteschlangenZugriff.RegisterBelegAsync(new WarteschlangenBelege
                                        {
                                            WarteschlangenId = warteschlangenId,
                                            DateiName = zielName,
                                            DateiNameOriginal = rechnungsnummer + ".pdf",
                                            HashWert = hash,
                                            BelegNummer = rechnungsnummer
                                        }).ConfigureAwait(false);
                                    }
                                    belegeHeruntergeladen++;
                                }
                                catch (Exception ex)
                                {
                                    logger?.LogException(ex, "Fehler beim Beleg-Download fuer BillBeeOrderId " + rechnung?.Data?.BillBeeOrderId, FehlerArten.Error);
                                }
                            }

                            fortschritt?.Aktualisieren(100, $"{belegeHeruntergeladen} von {belegeGesamt} Beleg(en) heruntergeladen.");
                        }
                        catch (Exception ex)
                        {
                            logger?.LogException(ex, "Fehler beim Billbee-Beleg-Download", FehlerArten.Error);
                        }
                    }

                    // WooCommerce: Belege ueber die Beleg-URL herunterladen.
                    if (warteschlangenId > 0 && wooCommerceErloese != null && wooCommerceErloese.Count > 0 && !abbruch.IsCancellationRequested)
                    {
                        try
                        {
                            fortschritt?.Aktualisieren(85, "WooCommerce-Belege werden heruntergeladen...");
                            string belegOrdner = Path.Combine(kundenPfad, "Ausgangsbelege");
                            if (!Directory.Exists(belegOrdner)) Directory.CreateDirectory(belegOrdner);
                            IManuellerAbrufWarteschlangenZugriff warteschlangenZugriff = apiWarteschlangen;
                            belegeGesamt = wooCommerceErloese.Count;
                            belegeHeruntergeladen = 0;

                            for (int i = 0; i < wooCommerceErloese.Count; i++)
                            {
                                if (abbruch.IsCancellationRequested)
                                {
                                    logger?.Log($"WooCommerce-Beleg-Download durch Benutzer abgebrochen nach {belegeHeruntergeladen} von {belegeGesamt} Beleg(en).", FehlerArten.Info);
                                    break;
                                }

                                var datensatz = wooCommerceErloese[i];
                                string zielDateipfad;
                                try
                                {
                                    // A row needs both a URL and a target file name, otherwise it
                                    // is skipped with an Info log.
                                    if (string.IsNullOrWhiteSpace(datensatz?.BelegUrl) || string.IsNullOrWhiteSpace(datensatz?.BelegDateiname))
                                    {
                                        logger?.Log($"Keine Beleg-URL oder Dateiname fuer Rechnung '{datensatz?.Rechnungsnummer}' - uebersprungen.", FehlerArten.Info);
                                        continue;
                                    }

                                    int prozent = 85 + (int)((double)(i + 1) / belegeGesamt * 14d);
                                    fortschritt?.Aktualisieren(prozent, $"Beleg {i + 1} von {belegeGesamt} wird heruntergeladen...");
                                    zielDateipfad = Path.Combine(belegOrdner, datensatz.BelegDateiname);
                                    // BelegDateiname comes from API data, so the combined path is
                                    // checked before anything is downloaded. For example,
                                    // "..\x.pdf" resolves outside the folder and is skipped with a
                                    // warning.
                                    if (!LiegtImBelegOrdner(belegOrdner, zielDateipfad))
                                    {
                                        logger?.Log($"Ungueltiger Beleg-Dateiname fuer Rechnung '{datensatz.Rechnungsnummer}' - uebersprungen.", FehlerArten.Warnung);
                                        continue;
                                    }
                                    // The static download runs off-thread and returns a flag.
                                    // Whether the file exists is checked separately below, because
                                    // success alone does not guarantee the file is at the target
                                    // path.
                                    bool geladen = await Task.Run(() => WooCommerceApi.BelegHerunterladen(datensatz.BelegUrl, zielDateipfad)).ConfigureAwait(false);
                                    if (!geladen)
                                    {
                                        logger?.Log($"WooCommerce-Beleg-Download fehlgeschlagen fuer Rechnung '{datensatz.Rechnungsnummer}' (URL: {datensatz.BelegUrl}).", FehlerArten.Warnung);
                                        continue;
                                    }

                                    if (!File.Exists(zielDateipfad))
                                    {
                                        logger?.Log("WooCommerce-Beleg wurde nicht im Zielpfad abgelegt: " + zielDateipfad, FehlerArten.Warnung);
                                        continue;
                                    }

                                    string hash = Strings.GetHashFromFile(zielDateipfad);
                                    string endung = Path.GetExtension(zielDateipfad);
                                    string zielName = hash + endung;
                                    string zielPfad = Path.Combine(belegOrdner, zielName);
                                    if (!File.Exists(zielPfad)) File.Move(zielDateipfad, zielPfad);

                                    await warteschlangenZugriff.RegisterBelegAsync(new WarteschlangenBelege
                                    {
                                        WarteschlangenId = warteschlangenId,
                                        DateiName = zielName,
                                        DateiNameOriginal = datensatz.BelegDateiname,
                                        HashWert = hash,
                                        BelegNummer = datensatz.Rechnungsnummer ?? string.Empty
                                    }).ConfigureAwait(false);
                                    belegeHeruntergeladen++;
                                }
                                catch (Exception ex)
                                {
                                    logger?.LogException(ex, "Fehler beim WooCommerce-Beleg-Download fuer Rechnung '" + datensatz?.Rechnungsnummer + "'", FehlerArten.Error);
                                }
                            }

                            fortschritt?.Aktualisieren(100, $"{belegeHeruntergeladen} von {belegeGesamt} Beleg(en) heruntergeladen.");
                        }
                        catch (Exception ex)
                        {
                            logger?.LogException(ex, "Fehler beim WooCommerce-Beleg-Download", FehlerArten.Error);
                        }
                    }

                    // EasyBill: Beleg-Dokumente herunterladen.
                    if (warteschlangenId > 0 && easyBillBelege != null && easyBillBelege.Count > 0
                        && clientObj is EasyBillApi easyBillBelegClient && !abbruch.IsCancellationRequested)
                    {
                        try
                        {
                            fortschritt?.Aktualisieren(-1, "EasyBill-Belege werden heruntergeladen...");
                            string belegOrdner = Path.Combine(kundenPfad, "Ausgangsbelege");
                            if (!Directory.Exists(belegOrdner)) Directory.CreateDirectory(belegOrdner);
                            IManuellerAbrufWarteschlangenZugriff warteschlangenZugriff = apiWarteschlangen;
                            belegeGesamt = easyBillBelege.Count;
                            belegeHeruntergeladen = 0;

                            // One HttpClient serves the whole batch and is disposed after the
                            // loop. Its bearer token is ApiPasswort, which was taken from secret
                            // near the start of the method.
                            using (HttpClient httpClient = new HttpClient())
                            {
                                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", configuration.ApiPasswort);

                                for (int i = 0; i < easyBillBelege.Count; i++)
                                {
                                    if (abbruch.IsCancellationRequested)
                                    {
                                        logger?.Log($"EasyBill-Beleg-Download durch Benutzer abgebrochen nach {belegeHeruntergeladen} von {belegeGesamt} Beleg(en).", FehlerArten.Info);
                                        break;
                                    }

                                    var beleg = easyBillBelege[i];
                                    try
                                    {
                                        // Convert.ToInt64 turns the document Id into a number. A
                                        // value of 0 or below is skipped, and a non-numeric Id
                                        // throws, which the per-item catch logs.
                                        long dokumentId = Convert.ToInt64(beleg.Id);
                                        if (dokumentId <= 0)
                                        {
                                            logger?.Log("EasyBill-Beleg ohne gueltige Dokument-Id - uebersprungen.", FehlerArten.Info);
                                            continue;
                                        }

                                        int prozent = 85 + (int)((double)(i + 1) / belegeGesamt * 14d);
                                        fortschritt?.Aktualisieren(prozent, $"Beleg {i + 1} von {belegeGesamt} wird heruntergeladen...");
                                        string belegPfad = await easyBillBelegClient.GetBelegeAsync(httpClient, dokumentId, configuration, kundenPfad).ConfigureAwait(false);
                                        if (string.IsNullOrWhiteSpace(belegPfad) || !File.Exists(belegPfad))
                                        {
                                            logger?.Log($"EasyBill-Beleg-Download fehlgeschlagen fuer Dokument-Id {dokumentId}.", FehlerArten.Warnung);
                                            continue;
                                        }

                                        string hash = Strings.GetHashFromFile(belegPfad);
                                        string endung = Path.GetExtension(belegPfad);
                                        string originalName = Path.GetFileName(belegPfad);
                                        string zielName = hash + endung;
                                        string zielPfad = Path.Combine(belegOrdner, zielName);
                                        if (!File.Exists(zielPfad)) File.Move(belegPfad, zielPfad);

                                        // The receipt number prefers Number, then OrderNumber,
                                        // then the document id as text. For example, a blank
                                        // Number with OrderNumber "A7" gives "A7".
                                        string belegNummer = !string.IsNullOrWhiteSpace(beleg.Number) ? beleg.Number
                                                           : !string.IsNullOrWhiteSpace(beleg.OrderNumber) ? beleg.OrderNumber
                                                           : dokumentId.ToString();

                                        await warteschlangenZugriff.RegisterBelegAsync(new WarteschlangenBelege
                                        {
                                            WarteschlangenId = warteschlangenId,
                                            DateiName = zielName,
                                            DateiNameOriginal = originalName,
                                            HashWert = hash,
                                            BelegNummer = belegNummer
                                        }).ConfigureAwait(false);
                                        belegeHeruntergeladen++;
                                    }
                                    catch (Exception ex)
                                    {
                                        logger?.LogException(ex, $"Fehler beim EasyBill-Beleg-Download fuer Dokument-Id {beleg?.Id}", FehlerArten.Error);
                                    }
                                }
                            }

                            fortschritt?.Aktualisieren(100, $"{belegeHeruntergeladen} von {belegeGesamt} Beleg(en) heruntergeladen.");
                        }
                        catch (Exception ex)
                        {
                            logger?.LogException(ex, "Fehler beim EasyBill-Beleg-Download", FehlerArten.Error);
                        }
                    }

                    // Shopware: Dokumente der Bestellungen herunterladen.
                    if (warteschlangenId > 0 && shopwareBestellungen != null && shopwareBestellungen.Count > 0
                        && clientObj is ShopwareApi shopwareBelegClient && !abbruch.IsCancellationRequested)
                    {
                        try
                        {
                            fortschritt?.Aktualisieren(-1, "Shopware-Belege werden heruntergeladen...");
                            string belegOrdner = Path.Combine(kundenPfad, "Ausgangsbelege");
                            if (!Directory.Exists(belegOrdner)) Directory.CreateDirectory(belegOrdner);
                            IManuellerAbrufWarteschlangenZugriff warteschlangenZugriff = apiWarteschlangen;

                            // The Shopware pages are flattened into one order list, and pages
                            // whose Data is null are skipped. belegeGesamt counts orders, not
                            // pages.
                            var bestellungen = new List<ImportFormate.ShopwareApi.ShopwareOrder>();
                            foreach (var antwort in shopwareBestellungen)
                            {
                                if (antwort?.Data != null)
                                {
                                    bestellungen.AddRange(antwort.Data);
                                }
                            }

                            belegeGesamt = bestellungen.Count;
                            belegeHeruntergeladen = 0;

                            for (int i = 0; i < bestellungen.Count; i++)
                            {
                                if (abbruch.IsCancellationRequested)
                                {
                                    logger?.Log($"Shopware-Beleg-Download durch Benutzer abgebrochen nach {belegeHeruntergeladen} von {belegeGesamt} Beleg(en).", FehlerArten.Info);
                                    break;
                                }

                                var bestellung = bestellungen[i];
                                try
                                {
                                    // Only the first document of an order is used. Orders without
                                    // a document or without a document Id are skipped with an Info
                                    // log.
                                    if (bestellung?.Documents == null || bestellung.Documents.Count == 0 || string.IsNullOrWhiteSpace(bestellung.Documents[0]?.Id))
                                    {
                                        logger?.Log($"Shopware-Bestellung '{bestellung?.OrderNumber}' hat kein Dokument - uebersprungen.", FehlerArten.Info);
                                        continue;
                                    }

                                    int prozent = 85 + (int)((double)(i + 1) / belegeGesamt * 14d);
                                    fortschritt?.Aktualisieren(prozent, $"Beleg {i + 1} von {belegeGesamt} wird heruntergeladen...");
                                    string belegPfad = await shopwareBelegClient.GetBeleg(bestellung, configuration, kundenPfad).ConfigureAwait(false);
                                    if (string.IsNullOrWhiteSpace(belegPfad) || !File.Exists(belegPfad))
                                    {
                                        logger?.Log($"Shopware-Beleg-Download fehlgeschlagen fuer Bestellung '{bestellung.OrderNumber}'.", FehlerArten.Warnung);
                                        continue;
                                    }

                                    string hash = Strings.GetHashFromFile(belegPfad);
                                    string endung = Path.GetExtension(belegPfad);
                                    string originalName = Path.GetFileName(belegPfad);
                                    string zielName = hash + endung;
                                    string zielPfad = Path.Combine(belegOrdner, zielName);
                                    if (!File.Exists(zielPfad)) File.Move(belegPfad, zielPfad);

                                    // ?? only replaces null, so an empty DocumentNumber is kept.
                                    // Only a null one falls back to OrderNumber, or to an empty
                                    // string when that is blank.
                                    string belegNummer = bestellung.Documents[0]?.DocumentNumber
                                        ?? (string.IsNullOrWhiteSpace(bestellung.OrderNumber) ? string.Empty : bestellung.OrderNumber);

                                    await warteschlangenZugriff.RegisterBelegAsync(new WarteschlangenBelege
                                    {
                                        WarteschlangenId = warteschlangenId,
                                        DateiName = zielName,
                                        DateiNameOriginal = originalName,
                                        HashWert = hash,
                                        BelegNummer = belegNummer
                                    }).ConfigureAwait(false);
                                    belegeHeruntergeladen++;
                                }
                                catch (Exception ex)
                                {
                                    logger?.LogException(ex, "Fehler beim Shopware-Beleg-Download fuer Bestellung '" + bestellung?.OrderNumber + "'", FehlerArten.Error);
                                }
                            }

                            fortschritt?.Aktualisieren(100, $"{belegeHeruntergeladen} von {belegeGesamt} Beleg(en) heruntergeladen.");
                        }
                        catch (Exception ex)
                        {
                            logger?.LogException(ex, "Fehler beim Shopware-Beleg-Download", FehlerArten.Error);
                        }
                    }

                    // EasyBill: Zahlungen als eigene CSV.
                    int easyBillZahlungenAnzahl = 0;
                    long easyBillZahlungenId = 0;
                    string easyBillZahlungenCsvPfad = null;
                    // EasyBill payments need the main registration and are fetched separately for
                    // the same period. The mapper gets an empty JObject list plus the payment
                    // positions. The CSV uses ";" with the flag false, and its registration id
                    // counts toward success.
                    if (warteschlangenId > 0 && clientObj is EasyBillApi easyBillZahlungClient && !abbruch.IsCancellationRequested)
                    {
                        try
                        {
                            easyBillZahlungClient.AbbruchToken = abbruch;
                            fortschritt?.Aktualisieren(-1, "EasyBill-Zahlungen werden abgerufen...");
                            var zahlungsPositionen = await easyBillZahlungClient.GetEasyBillZahlungen(start, end, configuration).ConfigureAwait(false);
                            if (zahlungsPositionen != null && zahlungsPositionen.Count > 0)
                            {
                                fortschritt?.Aktualisieren(60, $"Daten werden aufbereitet ({zahlungsPositionen.Count} Zahlungen)...");
                                var easyBillZahlungen = easyBillZahlungClient.BefuelleEasyBillZahlungen(new List<JObject>(), zahlungsPositionen);
                                easyBillZahlungenAnzahl = easyBillZahlungen?.Count ?? 0;
                                if (easyBillZahlungenAnzahl > 0)
                                {
                                    string zahlungenDateiName = $"{anbieterName}{accountBezeichner}-Zahlungen-{kunde.KundenNummer}-{DateTime.Now:yyyy-MM-dd_HHmmss}.csv";
                                    easyBillZahlungenCsvPfad = Path.Combine(empfangPfad, zahlungenDateiName);
                                    if (await CsvTools.SchreibeCsvAsync(easyBillZahlungen.Cast<object>().ToList(), easyBillZahlungenCsvPfad, true, ";", false).ConfigureAwait(false))
                                    {
                                        fortschritt?.Aktualisieren(96, "Zahlungs-CSV wird in der Warteschlange registriert...");
                                        try
                                        {
                                            easyBillZahlungenId = await Task.Run(() => DateienRegistrierenAsync(firma, easyBillZahlungenCsvPfad, apiKonfiguration)).ConfigureAwait(false);
                                        }
                                        catch (Exception ex)
                                        {
                                            logger?.LogException(ex, "Fehler bei DateienRegistrieren (EasyBill Zahlungen)", FehlerArten.Error);
                                        }
                                    }
                                    else
                                    {
                                        logger?.Log("Fehler beim Schreiben der EasyBill-Zahlungs-CSV: " + easyBillZahlungenCsvPfad, FehlerArten.Warnung);
                                    }
                                }
                            }

                            fortschritt?.Aktualisieren(100, $"{easyBillZahlungenAnzahl} EasyBill-Zahlung(en) verarbeitet.");
                        }
                        catch (Exception ex)
                        {
                            logger?.LogException(ex, "Fehler beim EasyBill-Zahlungs-Abruf", FehlerArten.Error);
                        }
                    }

                    // Shopify Payments: Zahlungen als eigene CSV.
                    int shopifyZahlungenAnzahl = 0;
                    long shopifyZahlungenId = 0;
                    string shopifyZahlungenCsvPfad = null;
                    // Shopify payouts are fetched even when the revenue CSV was empty or could not
                    // be written. GetZahlungen returns its list directly, hence Task.Run.
                    if (istShopifyPayments && clientObj is ShopifyApi shopifyZahlungenClient && !abbruch.IsCancellationRequested)
                    {
                        try
                        {
                            shopifyZahlungenClient.Logger = logger;
                            shopifyZahlungenClient.AbbruchToken = abbruch;
                            fortschritt?.Aktualisieren(-1, "Shopify-Zahlungen werden abgerufen...");
                            List<JObject> auszahlungen = await Task.Run(() => shopifyZahlungenClient.GetZahlungen(start, end, configuration)).ConfigureAwait(false);
                            if (auszahlungen != null && auszahlungen.Count > 0)
                            {
                                fortschritt?.Aktualisieren(92, $"Daten werden aufbereitet ({auszahlungen.Count} Zahlungen)...");
                                var shopifyZahlungen = shopifyZahlungenClient.BefuelleShopifyZahlungen(auszahlungen);
                                shopifyZahlungenAnzahl = shopifyZahlungen?.Count ?? 0;
                                if (shopifyZahlungenAnzahl > 0)
                                {
                                    string zahlungenDateiName = $"{anbieterName}{accountBezeichner}-Zahlungen-{kunde.KundenNummer}-{DateTime.Now:yyyy-MM-dd_HHmmss}.csv";
                                    shopifyZahlungenCsvPfad = Path.Combine(empfangPfad, zahlungenDateiName);
                                    if (await CsvTools.SchreibeCsvAsync(shopifyZahlungen.Cast<object>().ToList(), shopifyZahlungenCsvPfad, true, ";", false).ConfigureAwait(false))
                                    {
                                        fortschritt?.Aktualisieren(96, "Zahlungs-CSV wird in der Warteschlange registriert...");
                                        try
                                        {
                                            shopifyZahlungenId = await Task.Run(() => DateienRegistrierenAsync(firma, shopifyZahlungenCsvPfad, apiKonfiguration)).ConfigureAwait(false);
                                        }
                                        catch (Exception ex)
                                        {
                                            logger?.LogException(ex, "Fehler bei DateienRegistrieren (Shopify Zahlungen)", FehlerArten.Error);
                                        }
                                    }
                                    else
                                    {
                                        logger?.Log("Fehler beim Schreiben der Shopify-Zahlungs-CSV: " + shopifyZahlungenCsvPfad, FehlerArten.Warnung);
                                    }
                                }
                            }

                            fortschritt?.Aktualisieren(100, $"{shopifyZahlungenAnzahl} Shopify-Zahlung(en) verarbeitet.");
                        }
                        catch (Exception ex)
                        {
                            logger?.LogException(ex, "Fehler beim Shopify-Zahlungs-Abruf", FehlerArten.Error);
                        }
                    }

                    // Etsy: Erloese als eigene CSV.
                    int etsyErloeseAnzahl = 0;
                    string etsyErloeseCsvPfad = null;
                    // The Etsy revenue step needs ErloeseAktiv but not a main registration. It
                    // runs for an EtsyApi client reached through the reflective branch.
                    if (clientObj is EtsyApi etsyClientErloese && !abbruch.IsCancellationRequested && configuration.ErloeseAktiv)
                    {
                        try
                        {
                            // The lowercase fields are preferred over ApiLogin and ApiToken, and a
                            // blank value counts as missing.
                            string etsyKeystring = !string.IsNullOrWhiteSpace(configuration.client) ? configuration.client : configuration.ApiLogin;
                            string etsyRefreshToken = !string.IsNullOrWhiteSpace(configuration.token) ? configuration.token : configuration.ApiToken;
                            long etsyShopId = 0;
                            // A missing or non-numeric shop_id leaves 0, which is passed on
                            // unchanged.
                            long.TryParse(configuration.shop_id, out etsyShopId);

                            if (string.IsNullOrWhiteSpace(etsyKeystring) || string.IsNullOrWhiteSpace(etsyRefreshToken))
                            {
                                logger?.Log("Etsy-Erloese: Keystring oder Token fehlt in der Mandanten-Konfiguration — Erloese-Csv uebersprungen.", FehlerArten.Warnung);
                            }
                            else
                            {
                                fortschritt?.Aktualisieren(-1, "Etsy-Bestellungen werden abgerufen...");
                                // Item1 holds the orders and Item2 a token. A non-empty Item2
                                // replaces configuration.token in the caller's object.
                                var etsyAbruf = await Task.Run(() => etsyClientErloese.GetErloeseBestellungen(etsyKeystring, etsyRefreshToken, etsyShopId, start, end)).ConfigureAwait(false);
                                if (!string.IsNullOrEmpty(etsyAbruf.Item2))
                                {
                                    configuration.token = etsyAbruf.Item2;
                                }

                                // A recorded LetzterAbrufFehler takes precedence. Nothing is
                                // written even if orders were returned.
                                if (!string.IsNullOrEmpty(etsyClientErloese.LetzterAbrufFehler))
                                {
                                    logger?.Log("Etsy-Erloese: Abruf fehlgeschlagen, es wird KEINE Csv geschrieben. " + etsyClientErloese.LetzterAbrufFehler, FehlerArten.Error);
                                }
                                else if (etsyAbruf.Item1 == null || etsyAbruf.Item1.Count <= 0)
                                {
                                    logger?.Log("Etsy-Erloese: keine Bestellungen im Zeitraum — Erloese-Csv uebersprungen.", FehlerArten.Debug);
                                }
                                else
                                {
                                    fortschritt?.Aktualisieren(-1, $"Etsy-Erloese werden aufbereitet ({etsyAbruf.Item1.Count} Bestellungen)...");
                                    var etsyErloese = etsyClientErloese.BefuelleErloese(etsyAbruf.Item1);
                                    etsyErloeseAnzahl = etsyErloese?.Count ?? 0;
                                    if (etsyErloeseAnzahl > 0)
                                    {
                                        string erloeseDateiName = $"{anbieterName}{accountBezeichner}-Erloese-{kunde.KundenNummer}-{DateTime.Now:yyyy-MM-dd_HHmmss}.csv";
                                        etsyErloeseCsvPfad = Path.Combine(empfangPfad, erloeseDateiName);
                                        // The Etsy revenue CSV uses a comma and the flag true,
                                        // like the main Etsy CSV. Its registration id is
                                        // discarded, so it affects neither success nor the
                                        // message.
                                        if (await CsvTools.SchreibeCsvAsync(etsyErloese.Cast<object>().ToList(), etsyErloeseCsvPfad, true, ",", true).ConfigureAwait(false))
                                        {
                                            fortschritt?.Aktualisieren(96, "Etsy-Erloese-CSV wird in der Warteschlange registriert...");
                                            try
                                            {
                                                await Task.Run(() => DateienRegistrierenAsync(firma, etsyErloeseCsvPfad, apiKonfiguration)).ConfigureAwait(false);
                                            }
                                            catch (Exception ex)
                                            {
                                                logger?.LogException(ex, "Fehler bei DateienRegistrieren (Etsy Erloese)", FehlerArten.Error);
                                            }
                                        }
                                        else
                                        {
                                            logger?.Log("Fehler beim Schreiben der Etsy-Erloese-CSV: " + etsyErloeseCsvPfad, FehlerArten.Warnung);
                                        }
                                    }
                                }
                            }

                            fortschritt?.Aktualisieren(100, $"{etsyErloeseAnzahl} Etsy-Erloes-Zeile(n) verarbeitet.");
                        }
                        catch (Exception ex)
                        {
                            logger?.LogException(ex, "Fehler beim Etsy-Erloese-Abruf", FehlerArten.Error);
                        }
                    }

                    // Otto: Erloese als eigene CSV, anschliessend die Belege.
                    int ottoErloeseAnzahl = 0;
                    long ottoErloeseId = 0;
                    string ottoErloeseCsvPfad = null;
                    // The Otto revenue CSV needs the main registration, the kept resources and
                    // ErloeseAktiv. Receipts additionally need BelegeAktiv and a registered
                    // revenue CSV, and they are attached to that CSV's id instead of the main one.
                    if (warteschlangenId > 0 && ottoBelege != null && ottoBelege.Count > 0
                        && clientObj is OttoApi ottoErloeseClient && !abbruch.IsCancellationRequested && configuration.ErloeseAktiv)
                    {
                        try
                        {
                            fortschritt?.Aktualisieren(-1, "Otto-Erloese werden aufbereitet...");
                            var ottoErloese = ottoErloeseClient.BefuelleOttoErloese(ottoBelege);
                            ottoErloeseAnzahl = ottoErloese?.Count ?? 0;
                            if (ottoErloeseAnzahl > 0)
                            {
                                string erloeseDateiName = $"{anbieterName}{accountBezeichner}-Erloese-{kunde.KundenNummer}-{DateTime.Now:yyyy-MM-dd_HHmmss}.csv";
                                ottoErloeseCsvPfad = Path.Combine(empfangPfad, erloeseDateiName);
                                if (await CsvTools.SchreibeCsvAsync(ottoErloese.Cast<object>().ToList(), ottoErloeseCsvPfad, true, ";", false).ConfigureAwait(false))
                                {
                                    fortschritt?.Aktualisieren(96, "Otto-Erloese-CSV wird in der Warteschlange registriert...");
                                    try
                                    {
                                        ottoErloeseId = await Task.Run(() => DateienRegistrierenAsync(firma, ottoErloeseCsvPfad, apiKonfiguration)).ConfigureAwait(false);
                                    }
                                    catch (Exception ex)
                                    {
                                        logger?.LogException(ex, "Fehler bei DateienRegistrieren (Otto Erloese)", FehlerArten.Error);
                                    }

                                    if (ottoErloeseId > 0 && configuration.BelegeAktiv)
                                    {
                                        try
                                        {
                                            fortschritt?.Aktualisieren(-1, "Otto-Belege werden heruntergeladen...");
                                            // Blank receipt numbers are dropped and duplicates
                                            // removed. For example, A, A, B and a blank one give
                                            // [A, B], so belegeGesamt is 2.
                                            List<string> belegNummern = ottoBelege
                                                .Where(b => !string.IsNullOrWhiteSpace(b.ReceiptNumber))
                                                .Select(b => b.ReceiptNumber)
                                                .Distinct()
                                                .ToList();
                                            belegeGesamt = belegNummern.Count;
                                            belegeHeruntergeladen = 0;
                                            IManuellerAbrufWarteschlangenZugriff warteschlangenZugriff = apiWarteschlangen;

                                            for (int i = 0; i < belegNummern.Count; i++)
                                            {
                                                if (abbruch.IsCancellationRequested)
                                                {
                                                    logger?.Log($"Otto-Beleg-Download durch Benutzer abgebrochen nach {belegeHeruntergeladen} von {belegeGesamt} Beleg(en).", FehlerArten.Info);
                                                    break;
                                                }

                                                string belegNummer = belegNummern[i];
                                                try
                                                {
                                                    int prozent = 85 + (int)((double)(i + 1) / belegeGesamt * 14d);
                                                    fortschritt?.Aktualisieren(prozent, $"Beleg {i + 1} von {belegeGesamt} wird heruntergeladen...");
                                                    string belegPfad = await ottoErloeseClient.GetBeleg(belegNummer, configuration, kundenPfad).ConfigureAwait(false);
                                                    if (string.IsNullOrWhiteSpace(belegPfad) || !File.Exists(belegPfad))
                                                    {
                                                        logger?.Log($"Otto-Beleg-Download fehlgeschlagen fuer Belegnummer '{belegNummer}'.", FehlerArten.Warnung);
                                                        continue;
                                                    }

                                                    string hash = Strings.GetHashFromFile(belegPfad);
                                                    string originalName = Path.GetFileName(belegPfad);
                                                    string zielName = hash + Path.GetExtension(belegPfad);
                                                    // The target is the same Ausgangsbelege folder,
                                                    // built inline from kundenPfad. The name is the hash
                                                    // plus the extension, as in the other receipt steps.
                                                    string zielPfad = Path.Combine(Path.Combine(kundenPfad, "Ausgangsbelege"), zielName);
                                                    if (!File.Exists(zielPfad)) File.Move(belegPfad, zielPfad);

                                                    await warteschlangenZugriff.RegisterBelegAsync(new WarteschlangenBelege
                                                    {
                                                        WarteschlangenId = ottoErloeseId,
                                                        DateiName = zielName,
                                                        DateiNameOriginal = originalName,
                                                        HashWert = hash,
                                                        BelegNummer = belegNummer
                                                    }).ConfigureAwait(false);
                                                    belegeHeruntergeladen++;
                                                }
                                                catch (Exception ex)
                                                {
                                                    logger?.LogException(ex, "Fehler beim Otto-Beleg-Download fuer Belegnummer '" + belegNummer + "'", FehlerArten.Error);
                                                }
                                            }

                                            fortschritt?.Aktualisieren(100, $"{belegeHeruntergeladen} von {belegeGesamt} Otto-Beleg(en) heruntergeladen.");
                                        }
                                        catch (Exception ex)
                                        {
                                            logger?.LogException(ex, "Fehler beim Otto-Beleg-Download", FehlerArten.Error);
                                        }
                                    }
                                }
                                else
                                {
                                    logger?.Log("Fehler beim Schreiben der Otto-Erloese-CSV: " + ottoErloeseCsvPfad, FehlerArten.Warnung);
                                }
                            }

                            fortschritt?.Aktualisieren(100, $"{ottoErloeseAnzahl} Otto-Erloes-Position(en) verarbeitet.");
                        }
                        catch (Exception ex)
                        {
                            logger?.LogException(ex, "Fehler beim Otto-Erloese-Abruf", FehlerArten.Error);
                        }
                    }

                    // Ergebnismeldung fuer dieses Konto zusammenstellen.
                    bool wurdeAbgebrochen = abbruch.IsCancellationRequested;
                    // For example, tag "eu" gives "[eu] ". An empty tag or "main" gives no prefix.
                    string kontoPraefix = !string.IsNullOrEmpty(accountTag) && accountTag != "main" ? "[" + accountTag + "] " : string.Empty;
                    string abbruchHinweis = wurdeAbgebrochen ? " (vom Benutzer abgebrochen)" : string.Empty;
                    string meldung;
                    if (keineDaten)
                    {
                        meldung = kontoPraefix + "Keine Bestellungen im Zeitraum gefunden" + abbruchHinweis + ".";
                    }
                    else
                    {
                        // With rows present, an id of 0 or below means the CSV path is reported
                        // together with a failed registration. Otherwise the message shows the
                        // queue id and the path.
                        meldung = warteschlangenId <= 0
                            ? $"{kontoPraefix}CSV erstellt ({csvPfad}), Registrierung fehlgeschlagen{abbruchHinweis}."
                            : $"{kontoPraefix}CSV erstellt und registriert (Id {warteschlangenId}){abbruchHinweis}: {csvPfad}";
                    }

                    // Only the shared counters feed this line. SevDesk PDF counts are not
                    // included.
                    if (belegeGesamt > 0)
                    {
                        meldung += $"{Environment.NewLine}{belegeHeruntergeladen} von {belegeGesamt} Beleg(en) heruntergeladen.";
                    }

                    // Shopify reports one of three states: registered with its id, written but not
                    // registered, or no payouts in the period.
                    if (shopifyZahlungenId > 0)
                    {
                        meldung += $"{Environment.NewLine}Shopify-Zahlungs-CSV erstellt und registriert (Id {shopifyZahlungenId}): {shopifyZahlungenCsvPfad}";
                    }
                    else if (shopifyZahlungenAnzahl > 0)
                    {
                        meldung = meldung + Environment.NewLine + "Shopify-Zahlungs-CSV: " + shopifyZahlungenCsvPfad + ", Registrierung fehlgeschlagen.";
                    }
                    else if (istShopifyPayments)
                    {
                        meldung = meldung + Environment.NewLine + "Shopify Payments: keine Settlements im Zeitraum — Zahlungs-CSV nicht erstellt.";
                    }

                    if (easyBillZahlungenId > 0)
                    {
                        meldung += $"{Environment.NewLine}EasyBill-Zahlungs-CSV erstellt und registriert (Id {easyBillZahlungenId}): {easyBillZahlungenCsvPfad}";
                    }
                    else if (easyBillZahlungenAnzahl > 0)
                    {
                        meldung = meldung + Environment.NewLine + "EasyBill-Zahlungs-CSV: " + easyBillZahlungenCsvPfad + ", Registrierung fehlgeschlagen.";
                    }

                    if (ottoErloeseId > 0)
                    {
                        meldung += $"{Environment.NewLine}Otto-Erloese-CSV erstellt und registriert (Id {ottoErloeseId}): {ottoErloeseCsvPfad}";
                    }
                    else if (ottoErloeseAnzahl > 0)
                    {
                        meldung = meldung + Environment.NewLine + "Otto-Erloese-CSV: " + ottoErloeseCsvPfad + ", Registrierung fehlgeschlagen.";
                    }

                    // The account counts as successful when any of the four tracked registrations
                    // returned an id. The SevDesk payments and Etsy revenue registrations do not
                    // count.
                    bool erfolgreich = warteschlangenId > 0 || shopifyZahlungenId > 0 || easyBillZahlungenId > 0 || ottoErloeseId > 0;

                    // In test mode, the stored message gets this prefix. The method itself only
                    // changes the text.
                    if (testmodus)
                    {
                        meldung = "[TESTABRUF — Registrierung(en) wurden nach der Pruefung automatisch wieder entfernt]" + Environment.NewLine + meldung;
                    }

                    ergebnis.Accounts.Add(new ManuellerAbrufAccountErgebnis
                    {
                        AccountTag = accountTag,
                        Erfolgreich = erfolgreich,
                        WurdeAbgebrochen = wurdeAbgebrochen,
                        Meldung = meldung
                    });
                }
                catch (ManuellerAbrufException)
                {
                    // ManuellerAbrufException, such as a fatal CSV write failure, passes through
                    // unchanged. Any other exception from this whole post-fetch block is logged
                    // and reported as a CSV writing error.
                    throw;
                }
                catch (Exception ex)
                {
                    logger?.LogException(ex, "Fehler beim Schreiben der CSV", FehlerArten.Error);
                    throw new ManuellerAbrufException("Fehler beim Schreiben der CSV: " + ex.Message);
                }
            }

            /// <summary>
            /// Both paths are resolved to full paths. The folder gets exactly one trailing
            /// separator, so a sibling such as "Ausgangsbelege2" does not pass as a prefix match.
            /// For example, folder C:\k\Ausgangsbelege and path C:\k\Ausgangsbelege\..\x.pdf
            /// resolve to C:\k\x.pdf and return false. The comparison ignores case, and the folder
            /// path itself also returns false.
            /// </summary>
            private static bool LiegtImBelegOrdner(string ordner, string pfad)
            {
                string basis = Path.GetFullPath(ordner).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                return Path.GetFullPath(pfad).StartsWith(basis, StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
