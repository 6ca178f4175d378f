/*
 * Extension helpers that turn plain values, JSON-serialisable objects, exceptions, API errors and
 * HTTP responses into text and hand it to an ILogger's Log method with a chosen kind. The logging
 * helpers build one string and make one Log call, so filtering and formatting stay with the target
 * logger. Exception text comes from GetExceptionLogText, which walks the chain of inner exceptions
 * through AppendInnerExceptions. LogAsJson serialises through the shared JsonSettings and turns
 * failures into a Warning instead of throwing.
 */
using System;
using System.Net.Http;
using System.Text;
using Ralvitix.LogikCS.RalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Newtonsoft.Json;

namespace Ralvitix.LogikCS.Tools.Logger
{
    public static class ILoggerFunktionen
    {
        /// <summary>
        /// Shortcut that logs text at Info level.
        /// </summary>
        public static void Log(this ILogger logger, string text)
        {
            logger.Log(text, FehlerArten.Info);
        }
        /// <summary>
        /// Logs o.ToString(); a null o throws before anything is logged.
        /// </summary>
        public static void Log(this ILogger logger, object o, FehlerArten fehlerArt = FehlerArten.Info)
        {
            logger.Log(o.ToString(), fehlerArt);
        }

        /// <summary>
        /// JSON-Settings, die beim LogExceptions angewendet werden sollen.
        /// </summary>
        public static JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            MaxDepth = 3 // eher 8, aber ich möchte nicht unnötig mit daten fluten, selbst im logging
        };

        /// <summary>
        /// Any exception inside the try, from serialisation or from Log itself, is caught and
        /// replaced by a Warning naming the exception type and o's runtime type, or "null".
        /// </summary>
        public static void LogAsJson(this ILogger logger, object o, FehlerArten fehlerArt = FehlerArten.Info, bool indented = true)
        {
            try
            {
                // indented true gives multi-line JSON, false a single line; both obey the MaxDepth
                // and loop handling of JsonSettings.
                logger.Log(JsonConvert.SerializeObject(o, indented ? Formatting.Indented : Formatting.None, JsonSettings), fehlerArt);
            }
            catch (Exception e)
            {
                logger.Log($"LogAsJson fehlgeschlagen ({e.GetType().Name}): {o?.GetType().FullName ?? "null"}", FehlerArten.Warning);
            }
        }

        /// <summary>
        /// Same as the overload above, but additionalMessage and a colon precede the JSON and also
        /// the failure warning.
        /// </summary>
        public static void LogAsJson(this ILogger logger, object o, string additionalMessage, FehlerArten fehlerArt = FehlerArten.Info, bool indented = true)
        {
            try
            {
                logger.Log($"{additionalMessage}: {JsonConvert.SerializeObject(o, indented ? Formatting.Indented : Formatting.None, JsonSettings)}", fehlerArt);
            }
            catch (Exception e)
            {
                logger.Log($"{additionalMessage}: LogAsJson fehlgeschlagen ({e.GetType().Name}): {o?.GetType().FullName ?? "null"}", FehlerArten.Warning);
            }
        }


        /// <summary>
        /// Handlicher wiederverwendbarer Loggingtext für Aufgetretene Exceptions,
        /// der auch Innerexceptions+StackTraces einbezieht.
        /// </summary>
        public static string GetExceptionLogText(Exception ex)
        {
            // Top exception first: type, message and stack trace; a null StackTrace, as on an
            // exception never thrown, leaves an empty line.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Exception Type: " + ex.GetType().FullName);
            sb.AppendLine("Exception Message: " + ex.Message);
            sb.AppendLine("Stack Trace:");
            sb.AppendLine(ex.StackTrace);
            // Inner exceptions follow, numbered from 1.
            AppendInnerExceptions(sb, ex);
            return sb.ToString();
        }

        /// <summary>
        /// Loggt Eine Exception mit der Fehlerart Fatal im Logger.
        /// </summary>
        public static void LogException(this ILogger logger, Exception ex, string additionalMessage = null, FehlerArten fehlerArt = FehlerArten.Fatal)
        {
            StringBuilder sb = new StringBuilder();
            // A null or whitespace additionalMessage is left out; otherwise it heads the text,
            // followed by one empty line.
            if (!string.IsNullOrWhiteSpace(additionalMessage))
            {
                sb.AppendLine(additionalMessage);
                sb.AppendLine();
            }
            sb.AppendLine(GetExceptionLogText(ex));

            // Kind defaults to Fatal unless the caller passes another.
            logger.Log(sb.ToString(), fehlerArt);
        }

        /// <summary>
        /// Loggt Eine Exception mit der Fehlerart Fatal im Logger.
        /// </summary>
        public static void LogApiException(this ILogger logger, LastApiError error, string additionalMessage = null, FehlerArten fehlerArt = FehlerArten.Fatal)
        {
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(additionalMessage))
            {
                sb.AppendLine(additionalMessage);
                sb.AppendLine();
            }
            // The label shows the runtime class name of the error object.
            sb.AppendLine("API: " + error.GetType().Name);
            sb.AppendLine("Fehlercode: " + error.StatusCode.ToString());
            sb.AppendLine("Fehlermeldung: " + error.Message);

            logger.Log(sb.ToString(), fehlerArt);
        }


        /// <summary>
        /// Loggt Eine Exception mit der Fehlerart Fatal im Logger.
        /// </summary>
        public static void LogApiException(this ILogger logger, ApiBasis api, string additionalMessage = null, FehlerArten fehlerArt = FehlerArten.Fatal)
        {
            // Delegates to the LastApiError overload with the API's LastError.
            logger.LogApiException(api.LastError, additionalMessage, fehlerArt);
        }

        /// <summary>
        /// Loggt eine HTTPResponse im Logger
        /// </summary>
        public static void LogHttpResponse(this ILogger logger, HttpResponseMessage response, string additionalMessage = null, FehlerArten fehlerArt = FehlerArten.Info)
        {
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(additionalMessage))
            {
                sb.AppendLine(additionalMessage);
                sb.AppendLine();
            }
            sb.AppendLine("HTTP Response:");
            // Shows the numeric code and the enum name, e.g. 404 becomes "Status Code: 404 -
            // NotFound".
            sb.AppendLine($"Status Code: {(int)response.StatusCode} - {response.StatusCode}");
            if (!string.IsNullOrWhiteSpace(response.ReasonPhrase))
            {
                sb.AppendLine("Reason Phrase: " + response.ReasonPhrase);
            }
            if (response.Content != null)
            {
                sb.AppendLine("Content:");
                // Blocks on .Result, so the caller waits until the whole body has been read as a
                // string.
                sb.AppendLine(response.Content.ReadAsStringAsync().Result);
            }
            logger.Log(sb.ToString(), fehlerArt);
        }

        /// <summary>
        /// Hängt die InnerExceptions samt StackTraces rekursiv an den Loggingtext an.
        /// </summary>
        internal static void AppendInnerExceptions(StringBuilder sb, Exception ex, int level = 1)
        {
            // Recursion ends at the innermost exception.
            if (ex.InnerException == null) return;

            sb.AppendLine();
            // level counts depth: for A holding B holding C, B is section 1 and C section 2.
            sb.AppendLine($"Inner Exception {level}:");
            sb.AppendLine("Exception Type: " + ex.InnerException.GetType().FullName);
            sb.AppendLine("Exception Message: " + ex.InnerException.Message);
            sb.AppendLine("Stack Trace:");
            sb.AppendLine(ex.InnerException.StackTrace);
            AppendInnerExceptions(sb, ex.InnerException, level + 1);
        }
    }
}
