/*
 * Fans each ILogger call out to every logger in the Logger list, in list order, so one call
 * reaches several outputs at once. GetLogger and GetAllLogger find children by their type. Setting
 * Configuration pushes the same instance into each child currently in the list; loggers added to
 * the list later keep their own configuration.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using System.Collections.Generic;

namespace Ralvitix.LogikCS.Tools.Logger
{
    /// <summary>
    /// Wrapper zum Loggen an mehrere Logging-Optionen-gleichzeitig
    /// </summary>
    public class MultiLogger : ILogger
    {
        /// <summary>
        /// Alle Logger, auf die gleichzeitig geloggt wird.
        /// </summary>
        public List<ILogger> Logger { get; } = new List<ILogger>();

        #region Konstruktoren

        /// <summary>
        /// Erstellt einen Neuen MultiLogger ohne Logger-vorher
        /// </summary>
        public MultiLogger()
        {

        }

        /// <summary>
        /// Erstellt einen Neuen MultiLogger mit bereits übergebenen Loggern.
        /// </summary>
        public MultiLogger(params ILogger[] logger)
        {
            // Order is kept and duplicates too, so a logger passed twice receives every message
            // twice.
            Logger.AddRange(logger);
        }

        #endregion

        #region Methoden

        public void Log(string text, FehlerArten fehlerArt)
        {
            // An exception from one logger ends the loop, so loggers later in the list miss that
            // message.
            foreach (var logger in Logger)
            {
                logger.Log(text, fehlerArt);
            }
        }

        public void EmptyLine(int anzahl = 1)
        {
            foreach (var logger in Logger)
            {
                logger.EmptyLine(anzahl);
            }
        }

        public void Clear()
        {
            foreach (var logger in Logger)
            {
                logger.Clear();
            }
        }

        public T GetLogger<T>() where T : ILogger
        {
            foreach (var logger in Logger)
            {
                // Returns the first match in list order, or default(T), which is null for
                // reference types, when none matches.
                if (logger is T erg)
                {
                    return erg;
                }
            }
            return default;
        }

        public List<T> GetAllLogger<T>() where T : ILogger
        {
            // Collects every match in list order; the result is an empty list, not null, when
            // nothing matches.
            List<T> erg = new List<T>();
            foreach (var logger in Logger)
            {
                if (logger is T log)
                {
                    erg.Add(log);
                }
            }
            return erg;
        }

        public void Flush()
        {
            foreach (var logger in Logger)
            {
                logger.Flush();
            }
        }

        /// <summary>
        /// Disposes every child, so the children must not be used after the wrapper is disposed.
        /// </summary>
        public void Dispose()
        {
            foreach (var logger in Logger)
            {
                logger.Dispose();
            }
        }

        private LoggerConfiguration _configuration = new LoggerConfiguration();

        public LoggerConfiguration Configuration
        {
            get
            {
                return _configuration;
            }
            set
            {
                // The instance is shared, so later changes to its properties affect this wrapper
                // and each child it was given to.
                _configuration = value;
                foreach (var logger in Logger)
                {
                    logger.Configuration = value;
                }
            }
        }
        #endregion
    }
}
