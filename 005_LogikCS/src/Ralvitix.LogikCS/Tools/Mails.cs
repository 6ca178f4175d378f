/*
 * Sends mail through Microsoft Graph with app-only client-secret credentials, posting each message
 * through a mailbox's SendMail endpoint and blocking until the call returns. Configuration is read
 * once when the type initializes: each key comes from the database config parameter, else the
 * environment variable, else empty. From it a default-tenant client is built and, when all four
 * extern values are present, a second client for external recipients. An instance carries its own
 * client and sender for SendeMail, while the static methods share the static clients. Every send
 * method builds a Graph Message, attaches files read from disk through CreateAttachments when
 * paths are given, and reports failure by returning false instead of throwing; the extern variants
 * also write the failure to the Windows event log.
 */
using Azure.Identity;
using Ralvitix.LogikCS.DataBaseLogik;
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Graph.Users.Item.SendMail;
using Microsoft.Kiota.Abstractions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Ralvitix.LogikCS.Tools
{
    /// <summary>
    /// Instance use needs credentials passed in; static use relies only on the configuration read
    /// at type initialization.
    /// </summary>
    public sealed class Mails
    {
        #region Konfigurationslogik

        // erst bei Bedarf: ohne erreichbare Datenbank gelten die Umgebungsvariablen (CfgOrEmpty)
        static readonly Lazy<DataBaseLogik.Config> _configLogik = new Lazy<DataBaseLogik.Config>(() => new Ralvitix.LogikCS.DataBaseLogik.Config());

        /// <summary>
        /// Static auto-property initializers run in textual order together with the other static
        /// fields, once per process, so a later change in the database or environment is not picked
        /// up.
        /// </summary>
        private static string _GraphTenantId { get; set; } = CfgOrEmpty("Azure_TenantID");
        private static string _GraphClientId { get; set; } = CfgOrEmpty("Azure_ClientID");
        private static string _GraphClientSecret { get; set; } = CfgOrEmpty("Azure_ClientSecret");

        /// <summary>
        /// Last fallback sender for SendMail and the only sender for SendAdminMail.
        /// </summary>
        private static string _MailSender { get; set; } = CfgOrEmpty("Ralvitix_Mail");

        // Anmeldedienst und Graph-Adresse; Vorgabe ist die Microsoft-Cloud.
        private static readonly Uri _AuthorityHost = new Uri(CfgOrEmpty("Azure_AuthorityHost") is { Length: > 0 } a ? a : "https://login.microsoftonline.com/");
        /// <summary>
        /// Used as the base URL of every client built by NeuerGraphClient, and its host is the only
        /// host that receives tokens.
        /// </summary>
        private static readonly string _GraphBaseUrl = CfgOrEmpty("Graph_BaseUrl") is { Length: > 0 } g ? g : "https://graph.microsoft.com/v1.0";

        /// <summary>
        /// All three default credentials must be non-empty; otherwise _StaticGraphClient stays
        /// null.
        /// </summary>
        private static readonly bool _StandardAktiv =
            !string.IsNullOrEmpty(_GraphTenantId) &&
            !string.IsNullOrEmpty(_GraphClientId) &&
            !string.IsNullOrEmpty(_GraphClientSecret);

        /// <summary>
        /// _AuthorityHost and _GraphBaseUrl must stay declared above this field, since static
        /// initializers run top to bottom and NeuerGraphClient reads both; below it they would not
        /// yet be set when the client is built.
        /// </summary>
        private static readonly GraphServiceClient _StaticGraphClient = _StandardAktiv
            ? NeuerGraphClient(_GraphTenantId, _GraphClientId, _GraphClientSecret)
            : null;

        // Zweiter Tenant fuer Mail-OUT an externe Empfaenger.
        // Wenn die Vars nicht gesetzt sind, faellt SendExternMail auf den
        // Standard-Client/Sender zurueck.
        private static readonly string _GraphExternTenantId = CfgOrEmpty("Azure_Extern_TenantID");
        private static readonly string _GraphExternClientId = CfgOrEmpty("Azure_Extern_ClientID");
        private static readonly string _GraphExternClientSecret = CfgOrEmpty("Azure_Extern_ClientSecret");
        private static readonly string _ExternSender = CfgOrEmpty("Azure_Extern_Sender");

        // True sobald alle vier Advanced-Vars gesetzt sind (= externer Tenant aktiv).
        private static readonly bool _ExternAktiv =
            !string.IsNullOrEmpty(_GraphExternTenantId) &&
            !string.IsNullOrEmpty(_GraphExternClientId) &&
            !string.IsNullOrEmpty(_GraphExternClientSecret) &&
            !string.IsNullOrEmpty(_ExternSender);

        /// <summary>
        /// Built only when _ExternAktiv; the extern methods choose between this and
        /// _StaticGraphClient by that same flag on each call.
        /// </summary>
        private static readonly GraphServiceClient _StaticGraphClientExtern = _ExternAktiv
            ? NeuerGraphClient(_GraphExternTenantId, _GraphExternClientId, _GraphExternClientSecret)
            : null;

        /// <summary>
        /// Per-instance client and sender, set by the constructors and read only by SendeMail.
        /// </summary>
        private readonly GraphServiceClient _graphClient;
        private readonly string _senderMail;

        #endregion

        #region Constructors
        /// <summary>
        /// Microsoft Graph Konstruktor - verwendet Azure AD Client-Credentials direkt.
        /// </summary>
        /// <param name="tenantId">Azure AD Tenant ID</param>
        /// <param name="clientId">Azure AD Client ID</param>
        /// <param name="clientSecret">Azure AD Client Secret</param>
        public Mails(string tenantId, string clientId, string clientSecret, string senderAdresse = "noreply@steuerbuero.example")
        {
            // Each instance builds its own client, so these credentials can differ from the
            // configured default tenant; the authority host and Graph URL still come from the
            // static configuration.
            _graphClient = NeuerGraphClient(tenantId, clientId, clientSecret);
            _senderMail = senderAdresse;
        }

        /// <summary>
        /// DEPRECATED: SMTP wird nicht mehr unterstuetzt.
        /// </summary>
        [Obsolete("SMTP wird nicht mehr unterstuetzt. Bitte Konstruktor mit tenantId/clientId/clientSecret verwenden.")]
        public Mails(string server, string domain, string user, string passwort, string senderAdresse = "noreply@steuerbuero.example")
        {
            // The SMTP arguments are not read; the client uses the default-tenant credentials from
            // configuration, and only senderAdresse is taken over.
            _graphClient = NeuerGraphClient(_GraphTenantId, _GraphClientId, _GraphClientSecret);
            _senderMail = senderAdresse;
        }
        #endregion

        #region Senden von Mails per Graph API

        /// <summary>
        /// Sendet eine Mail mit den angegebenen Parametern.
        /// </summary>
        /// <param name="MailParameter">Mail-Parameter</param>
        /// <returns></returns>
        public bool SendeMail(MailEmpfaenger MailParameter)
        {
            try
            {
                // A non-empty address on SenderAndererAccount overrides the instance sender, and
                // Graph then sends from that mailbox.
                string senderAddress = !string.IsNullOrEmpty(MailParameter.SenderAndererAccount.mailAdresse)
                    ? MailParameter.SenderAndererAccount.mailAdresse
                    : _senderMail;

                // Empfaenger is placed as one single To recipient.
                var message = new Message
                {
                    Subject = MailParameter.Ueberschrift,
                    Body = new ItemBody
                    {
                        ContentType = MailParameter.IsBodyHtml ? BodyType.Html : BodyType.Text,
                        Content = MailParameter.Text
                    },
                    ToRecipients = new List<Recipient>
                    {
                        new Recipient
                        {
                            EmailAddress = new EmailAddress
                            {
                                Address = MailParameter.Empfaenger
                            }
                        }
                    },
                    Importance = MapPriority(MailParameter.FehlerArt)
                };

                // Anhang auf Basis der Dateipfade hinzufügen
                if (MailParameter.Anhaenge.Count > 0)
                {
                    // CreateAttachments skips paths that do not exist, so Attachments can be an
                    // empty list even when paths were given.
                    message.Attachments = CreateAttachments(MailParameter.Anhaenge);
                }

                // GetAwaiter().GetResult() blocks the caller until Graph answers; SaveToSentItems
                // false keeps no copy in the sender's Sent Items.
                _graphClient.Users[senderAddress]
                    .SendMail
                    .PostAsync(new SendMailPostRequestBody
                    {
                        Message = message,
                        SaveToSentItems = false
                    }).GetAwaiter().GetResult();

                return true;
            }
            catch (Exception)
            {
                // Any exception, from building the message, reading attachments or the Graph call,
                // becomes false; the cause is discarded.
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Static counterpart of SendeMail that posts through the shared default-tenant client.
        /// </summary>
        public static bool SendMail(Mail MailParameter)
        {
            try
            {
                // Sender order: SenderAndererAccount address, then MailParameter.Sender, then
                // _MailSender; e.g. with no account and an empty Sender, the configured
                // Ralvitix_Mail value is used.
                string senderAddress = !string.IsNullOrEmpty(MailParameter.SenderAndererAccount?.mailAdresse)
                    ? MailParameter.SenderAndererAccount.mailAdresse
                    : !string.IsNullOrEmpty(MailParameter.Sender)
                        ? MailParameter.Sender
                        : _MailSender;

                var message = new Message
                {
                    Subject = MailParameter.Ueberschrift,
                    Body = new ItemBody
                    {
                        ContentType = MailParameter.IsBodyHtml ? BodyType.Html : BodyType.Text,
                        Content = MailParameter.Text
                    },
                    ToRecipients = new List<Recipient>
            {
                new Recipient
                {
                    EmailAddress = new EmailAddress
                    {
                        Address = MailParameter.Empfaenger
                    }
                }
            },
                    Importance = MapPriority(MailParameter.FehlerArt)
                };

                // Anhang auf Basis der Dateipfade hinzufügen
                if (MailParameter.Anhaenge.Count > 0)
                {
                    message.Attachments = CreateAttachments(MailParameter.Anhaenge);
                }

                // If the default tenant is not fully configured, _StaticGraphClient is null, this
                // line throws into the catch and the method returns false.
                _StaticGraphClient.Users[senderAddress]
                    .SendMail
                    .PostAsync(new SendMailPostRequestBody
                    {
                        Message = message,
                        SaveToSentItems = false
                    }).GetAwaiter().GetResult();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Sends a plain-text notice from _MailSender, optionally followed by the error kind and
        /// the current call stack.
        /// </summary>
        public static bool SendAdminMail(Mail MailParameter, bool withTrace = true)
        {
            // An empty recipient returns false before any message is built.
            if (string.IsNullOrEmpty(MailParameter.Empfaenger))
                return false;

            try
            {
                var message = new Message();
                string senderAddress = _MailSender;

                StringBuilder sb = new StringBuilder();
                sb.AppendLine(MailParameter.Text);
                // For Info the body is only the text; for every other kind, and only when
                // withTrace is set, the kind and the stack follow.
                if (MailParameter.FehlerArt != FehlerArten.Info)
                {
                    if (withTrace)
                    {
                        sb.AppendLine($"Fehlerart: {MailParameter.FehlerArt.ToString()}");
                        sb.AppendLine("Trace:");

                        // The stack is taken here, inside SendAdminMail, so it shows the path of
                        // calls that led to this method, not the stack of an exception.
                        StackTrace stackTrace = new StackTrace();
                        if (stackTrace.GetFrames().Length > 0)
                        {
                            sb.AppendLine("");
                            sb.AppendLine("Fehler-Stapel:");
                            int i = 0;
                            foreach (var sFrame in stackTrace.GetFrames())
                            {
                                // Frame 0 is SendAdminMail itself, so skipping it makes the caller
                                // the first listed frame; e.g. three frames yield two lines.
                                if (i > 0)
                                    sb.AppendLine(sFrame.ToString());
                                i++;
                            }
                        }
                    }
                }

                // Betreff gleich ueberschrift
                // Body ist text
                // Adressat ist empfaenger

                message = new Message
                {
                    Subject = MailParameter.Ueberschrift,
                    Body = new ItemBody
                    {
                        ContentType = BodyType.Text,
                        Content = sb.ToString()
                    },
                    ToRecipients = new List<Recipient>
            {
                new Recipient
                {
                    EmailAddress = new EmailAddress
                    {
                        Address = MailParameter.Empfaenger
                    }
                }
            },
                    Importance = MapPriority(MailParameter.FehlerArt)
                };

                // Sent from _MailSender regardless of SenderAndererAccount or Sender on the
                // parameter.
                _StaticGraphClient.Users[senderAddress]
                    .SendMail
                    .PostAsync(new SendMailPostRequestBody
                    {
                        Message = message,
                        SaveToSentItems = false
                    }).GetAwaiter().GetResult();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Sendet eine Mail an einen externen Empfaenger ueber den externen Tenant
        /// (Fallback auf den Standard-Tenant/-Sender, falls die Variablen nicht gesetzt sind).
        /// Bei Fehler: Windows-Eventlog-Eintrag + false zurueck.
        /// </summary>
        public static bool SendExternMail(string empfaengerAdresse, string ueberschrift, string text, string[] Anhang = null)
        {
            // A null list becomes empty so the Length check below needs no null test.
            if (Anhang == null) Anhang = new string[] { };
            try
            {
                // The extern client is used only when all four Azure_Extern_* values were set at
                // startup; otherwise the default client, which may itself be null.
                var graph = _ExternAktiv ? _StaticGraphClientExtern : _StaticGraphClient;

                if (graph == null)
                {
                    // Without any client the failure is logged and false returned, no exception
                    // reaches the caller.
                    Logging.LogToWindows("SendExternMail: kein Graph-Client konfiguriert (Azure_Extern_* bzw. Azure_TenantID/ClientID/ClientSecret unvollstaendig) — externer Mailversand nicht moeglich.", EventLogEntryType.Error, false);
                    return false;
                }

                // Externer Absender kommt aus der Azure_Extern_Sender-Variable,
                // sonst aus dem Konfigurationsparameter der Datenbank.
                string senderAddress = _ExternAktiv
                    ? _ExternSender
                    : _configLogik.Value.GetConfigParameter("KA_technischerUserExternMail_MaiAdresse")?.Wert;

                // Without the extern tenant the sender is read from the database on each call; if
                // that read throws, the catch below logs it. Whitespace-only counts as missing
                // too.
                if (string.IsNullOrWhiteSpace(senderAddress))
                {
                    Logging.LogToWindows("SendExternMail: Absender fehlt (Azure_Extern_Sender bzw. KA_technischerUserExternMail_MaiAdresse) — externer Mailversand nicht moeglich.", EventLogEntryType.Error, false);
                    return false;
                }

                // 83 dashes separate the caller's text from the fixed notice.
                string strichLinie = new string('-', 83);

                // Verbatim interpolated string: the leading newline and each line's source
                // indentation become part of the mail body, so re-indenting this code changes the
                // sent text.
                var auto_text = $@"
                {strichLinie}
                Bitte antworten Sie nicht auf diese Mail, sie wird nicht gelesen oder ausgewertet.

                Muster Steuerberatung GmbH
                Steuerberatergesellschaft
                Mail: kanzlei@steuerbuero.example";

                // No importance is mapped here; the body is the caller's text followed directly by
                // the notice.
                var message = new Message
                {
                    Subject = ueberschrift,
                    Body = new ItemBody
                    {
                        ContentType = BodyType.Text,
                        Content = text + auto_text,
                    },
                    ToRecipients = new List<Recipient>
            {
                new Recipient
                {
                    EmailAddress = new EmailAddress
                    {
                        Address = empfaengerAdresse
                    }
                },
            },
                };

                // Anhang auf Basis der Dateipfade hinzufügen
                if (Anhang.Length > 0)
                {
                    message.Attachments = CreateAttachments(Anhang);
                }

                // SaveToSentItems follows _ExternAktiv: a copy is kept in the extern sender's Sent
                // Items, none when sending through the default tenant.
                graph.Users[senderAddress]
                    .SendMail
                    .PostAsync(new SendMailPostRequestBody
                    {
                        Message = message,
                        SaveToSentItems = _ExternAktiv,
                    }).GetAwaiter().GetResult();

                return true;
            }
            catch (Exception ex)
            {
                // Wir schreiben in das Windows-Eventlog statt zu werfen.
                Logging.LogToWindows("SendExternMail an '" + empfaengerAdresse + "' fehlgeschlagen: " + ex.GetBaseException().Message, EventLogEntryType.Error, false);
                // GetBaseException unwraps to the innermost exception, so the log shows the root
                // message together with the recipient.
                return false;
            }
        }

        /// <summary>
        /// HTML-Variante von SendExternMail. Sendet eine Mail mit HTML-Body und
        /// haengt optional einen Disclaimer-Footer an.
        /// </summary>
        public static bool SendExternMailHtml(string empfaengerAdresse, string ueberschrift, string htmlBody, string[] Anhang = null, bool appendFooter = true)
        {
            // Client and sender are chosen by the same rules as in SendExternMail.
            if (Anhang == null) Anhang = new string[] { };
            try
            {
                // Ohne Azure_Extern_* ueber den Default-Tenant senden.
                // _ExternAktiv haelt den Schalter einmal pro Prozess fest,
                // damit nicht pro Mail ein externer Graph-Client aufgebaut wird.
                var graph = _ExternAktiv ? _StaticGraphClientExtern : _StaticGraphClient;

                string senderAddress = _ExternAktiv
                    ? _ExternSender
                    : _configLogik.Value.GetConfigParameter("KA_technischerUserExternMail_MaiAdresse")?.Wert;

                if (string.IsNullOrWhiteSpace(senderAddress))
                {
                    Logging.LogToWindows("SendExternMailHtml: Absender fehlt (Azure_Extern_Sender bzw. KA_technischerUserExternMail_MaiAdresse) — externer Mailversand nicht moeglich.", EventLogEntryType.Error, false);
                    return false;
                }

                // Disclaimer als HTML-Footer (klein, dezent)
                string autoFooter = appendFooter
                    ? @"<hr style=""border:none;border-top:1px solid #e2e4ec;margin:28px 0 14px;"" />"
                      + @"<p style=""margin:0;color:#6b7280;font-size:12px;line-height:1.6;font-family:Helvetica,Arial,sans-serif;"">Bitte antworten Sie nicht auf diese Mail, sie wird nicht gelesen oder ausgewertet.<br />Muster Steuerberatung GmbH &middot; Steuerberatergesellschaft &middot; <a href=""mailto:kanzlei@steuerbuero.example"" style=""color:#252E56;"">kanzlei@steuerbuero.example</a></p>"
                    : string.Empty;

                // htmlBody is inserted as given, without escaping; the footer is appended after
                // the whole string, so it lands after any closing tags the caller supplied.
                var message = new Message
                {
                    Subject = ueberschrift,
                    Body = new ItemBody
                    {
                        ContentType = BodyType.Html,
                        Content = appendFooter ? htmlBody + autoFooter : htmlBody,
                    },
                    ToRecipients = new List<Recipient>
                {
                    new Recipient
                    {
                        EmailAddress = new EmailAddress
                        {
                            Address = empfaengerAdresse
                        }
                    },
                },
                };

                if (Anhang.Length > 0)
                {
                    message.Attachments = CreateAttachments(Anhang);
                }

                // When neither tenant is configured, graph is null and this call throws into the
                // catch, which logs and returns false.
                graph.Users[senderAddress]
                    .SendMail
                    .PostAsync(new SendMailPostRequestBody
                    {
                        Message = message,
                        SaveToSentItems = _ExternAktiv,
                    }).GetAwaiter().GetResult();

                return true;
            }
            catch (Exception ex)
            {
                // Wir warnen ins Windows-Eventlog und kehren false zurueck.
                Logging.LogToWindows("SendExternMailHtml an '" + empfaengerAdresse + "' fehlgeschlagen: " + ex.GetBaseException().Message, EventLogEntryType.Error, false);
                return false;
            }
        }

        #region Utilities

        /// <summary>
        /// Builds a client that authenticates with a client secret against _AuthorityHost and
        /// requests the .default scope, i.e. the application permissions granted to the app
        /// registration.
        /// </summary>
        private static GraphServiceClient NeuerGraphClient(string tenantId, string clientId, string clientSecret)
        {
            // Uri's != compares by value, so the default login host equals the public-cloud
            // constant and discovery stays enabled for it.
            var optionen = new ClientSecretCredentialOptions
            {
                AuthorityHost = _AuthorityHost,
                // Instanzsuche gibt es nur bei Microsofts Anmeldediensten
                DisableInstanceDiscovery = _AuthorityHost != AzureAuthorityHosts.AzurePublicCloud
            };
            // Token nur an den Graph-Host geben, auch wenn er nicht Microsofts ist
            var anmeldung = new Microsoft.Graph.Authentication.AzureIdentityAuthenticationProvider(
                new ClientSecretCredential(tenantId, clientId, clientSecret, optionen),
                new[] { new Uri(_GraphBaseUrl).Host }, null, true, "https://graph.microsoft.com/.default");
            // Every request from this client goes to _GraphBaseUrl.
            return new GraphServiceClient(anmeldung, _GraphBaseUrl);
        }

        /// <summary>
        /// Info maps to Low; Warnung, Fehler and KritischerFehler map to High; any other value maps
        /// to Normal.
        /// </summary>
        private static Importance MapPriority(FehlerArten fehlerArt)
        {
            switch (fehlerArt)
            {
                case FehlerArten.Info:
                    return Importance.Low;
                case FehlerArten.Warnung:
                case FehlerArten.Fehler:
                case FehlerArten.KritischerFehler:
                    return Importance.High;
                default:
                    return Importance.Normal;
            }
        }

        /// <summary>
        /// Files are read whole into memory; the returned list is in input order, holding only the
        /// files that exist.
        /// </summary>
        private static List<Attachment> CreateAttachments(IEnumerable<string> dateipfade)
        {
            var attachments = new List<Attachment>();

            foreach (string pfad in dateipfade)
            {
                // Paths that do not exist are skipped without notice, so the result may be shorter
                // than the input, or empty.
                if (File.Exists(pfad))
                {
                    var dateiBytes = File.ReadAllBytes(pfad);
                    // Only the file name, not its directory, is sent; the content type is
                    // application/octet-stream whatever the file holds.
                    attachments.Add(new FileAttachment
                    {
                        Name = Path.GetFileName(pfad),
                        ContentBytes = dateiBytes,
                        ContentType = "application/octet-stream"
                    });
                }
            }

            return attachments;
        }

        /// <summary>
        /// Konfigurationswert aus der Datenbank lesen, sonst Env-Var - leer wenn nicht gesetzt.
        /// </summary>
        private static string CfgOrEmpty(string key)
        {
            // Called from static initializers, so the first call forces the lazy Config. If its
            // constructor throws, Lazy caches that exception and rethrows it on each later Value,
            // so every key then falls through to the environment.
            try
            {
                var fromDb = _configLogik.Value.GetConfigParameter(key)?.Wert;
                // An empty database value counts as unset, so the environment variable can still
                // supply the key.
                if (!string.IsNullOrEmpty(fromDb)) return fromDb;
            }
            catch { /* DB nicht erreichbar -> Env-Var als Fallback nutzen */ }
            // A key missing everywhere gives an empty string, never null, which is why the callers
            // test with IsNullOrEmpty.
            return Environment.GetEnvironmentVariable(key) ?? string.Empty;
        }
        #endregion
    }
}
