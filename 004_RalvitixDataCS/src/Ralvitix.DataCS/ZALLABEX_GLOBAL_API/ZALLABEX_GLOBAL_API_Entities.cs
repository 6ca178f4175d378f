/*
 * Entity Framework 6 context for one database: it exposes a DbSet per mapped entity and picks its
 * named connection string from an environment value. Every exception from SaveChanges goes through
 * one logging path. GetExceptionLogText turns the exception and its inner-exception chain into
 * text, and validation failures add each rejected property with its value. LogSaveChangesError
 * then writes that text to the console in development, to a timestamped file, and as a Loggings
 * row. Before saving that row it detaches all pending added, modified and deleted entries, so only
 * the log row is written, and the original exception is then rethrown to the caller.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.EntityClient;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Core.Metadata.Edm;
    using System.Text;
    using System.IO;
    using System.Data.Entity.Validation;
    
    public class ZALLABEX_GLOBAL_API_Entities : DbContext
    {
        /// <summary>
        /// True only when the context is built from an environment equal to development; the
        /// EntityConnection and parameterless constructors leave it false, so their errors are not
        /// echoed to the console.
        /// </summary>
        private readonly bool _isDebug;

        /// <summary>
        /// Appends the lower-cased environment to the connection name, e.g. "Development" gives
        /// name=ZALLABEX_GLOBAL_API_Entities_development and turns on debug output. env is
        /// dereferenced in the base call, so a null value throws before the body runs.
        /// </summary>
        public ZALLABEX_GLOBAL_API_Entities(string env)
            : base($"name=ZALLABEX_GLOBAL_API_Entities_{env.ToLower()}")
        {
            // The comparison uses the lower-cased text, so "DEVELOPMENT" or "Development" also
            // enable console output.
            _isDebug = env.ToLower() == "development";
        }

        /// <summary>
        /// Enum counterpart of the string constructor: the member name is lower-cased into the
        /// connection name, so env.development resolves to the same _development entry and sets
        /// debug mode.
        /// </summary>
        public ZALLABEX_GLOBAL_API_Entities(env umgebung)
            : base($"name=ZALLABEX_GLOBAL_API_Entities_{umgebung.ToString().ToLower()}")
        {
            _isDebug = umgebung == env.development;
        }

        /// <summary>
        /// Wraps an existing EntityConnection; with contextOwnsConnection false, disposing the
        /// context leaves the connection open and the caller must dispose it. Debug output stays
        /// off here.
        /// </summary>
        public ZALLABEX_GLOBAL_API_Entities(EntityConnection connection, bool contextOwnsConnection = false)
            : base(connection, contextOwnsConnection)
        {

        }

        public static string EdmxMetadata
        {
            get { return "res://*/ZALLABEX_GLOBAL_API.ZALLABEX_GLOBAL_API.csdl|res://*/ZALLABEX_GLOBAL_API.ZALLABEX_GLOBAL_API.ssdl|res://*/ZALLABEX_GLOBAL_API.ZALLABEX_GLOBAL_API.msl"; }
        }

        /// <summary>
        /// Every exception is logged before it propagates. The validation handler must come before
        /// the general catch, or its per-property details would never be built.
        /// </summary>
        public override int SaveChanges()
        {
            try
            {
                return base.SaveChanges();
            }
            catch (DbEntityValidationException ex)
            {
                // Starts from the generic exception text, then adds one block for each failed
                // property of each invalid entity, so an entity with two bad properties
                // contributes two blocks.
                StringBuilder errorBuilder = new StringBuilder(GetExceptionLogText(ex));
                errorBuilder.AppendLine();
                errorBuilder.AppendLine("Entity Validation Errors:");
                errorBuilder.AppendLine();

                foreach (var entityValidationError in ex.EntityValidationErrors)
                {
                    string entityTypeName = entityValidationError.Entry.Entity.GetType().Name;

                    foreach (var validationError in entityValidationError.ValidationErrors)
                    {
                        errorBuilder.AppendLine($"Entity: {entityTypeName}");
                        errorBuilder.AppendLine($"Property: {validationError.PropertyName}");
                        errorBuilder.AppendLine($"Error: {validationError.ErrorMessage}");

                        // Reads the value the entity currently holds for the failing property, so
                        // the log shows what was rejected; a null value is written as (null).
                        object currentValue = entityValidationError.Entry.CurrentValues.GetValue<object>(validationError.PropertyName);

                        errorBuilder.AppendLine($"Attempted Value: {currentValue ?? "(null)"}");
                        errorBuilder.AppendLine();
                    }
                }

                LogSaveChangesError(errorBuilder.ToString());

                // Rethrows the same exception with its stack trace intact, after logging has run
                // and the pending changes have been detached.
                throw;
            }
            catch (Exception ex)
            {
                // Covers all other failures, including update errors whose database details sit
                // only in the inner-exception chain, which GetExceptionLogText walks.
                string exceptionLog = GetExceptionLogText(ex);

                LogSaveChangesError(exceptionLog);

                throw;
            }
        }

        /// <summary>
        /// Writes type, message and stack trace of the exception, then every nested inner exception
        /// under a numbered heading. Example: an exception wrapping A, which wraps B, yields the
        /// outer block, then "Inner Exception 1:" for A and "Inner Exception 2:" for B. Recursion
        /// stops at the first null InnerException.
        /// </summary>
        private static string GetExceptionLogText(Exception ex)
        {
            StringBuilder errorBuilder = new StringBuilder();

            errorBuilder.AppendLine("Exception Type: " + ex.GetType().FullName);
            errorBuilder.AppendLine("Exception Message: " + ex.Message);
            errorBuilder.AppendLine("Stack Trace:");
            errorBuilder.AppendLine(ex.StackTrace);

            // Called after the outer block so the inner blocks follow it; the local function
            // appends to the same captured builder that is returned below.
            LogExceptionDetails(ex, 1);

            return errorBuilder.ToString();

            void LogExceptionDetails(Exception currentException, int level = 1)
            {
                if (currentException.InnerException == null)
                    return;

                errorBuilder.AppendLine();
                errorBuilder.AppendLine($"Inner Exception {level}:");
                errorBuilder.AppendLine("Exception Type: " + currentException.InnerException.GetType().FullName);
                errorBuilder.AppendLine("Exception Message: " + currentException.InnerException.Message);
                errorBuilder.AppendLine("Stack Trace:");
                errorBuilder.AppendLine(currentException.InnerException.StackTrace);

                // Each deeper layer gets the next number, so headings count outward-to-inward from
                // 1.
                LogExceptionDetails(currentException.InnerException, level + 1);
            }
        }

        /// <summary>
        /// Sends the text to three sinks in order: console (development only), a file, then the
        /// Loggings table. A failure while writing the file is printed to the console together with
        /// the original text, regardless of debug mode, and does not stop the database entry.
        /// </summary>
        private void LogSaveChangesError(string errorMessage)
        {
            if (_isDebug)
            {
                Console.WriteLine(errorMessage);
            }

            try
            {
                // Fixed local folder, created on first use if it does not exist yet.
                string basis = "C:\\temp";

                if (!Directory.Exists(basis))
                {
                    Directory.CreateDirectory(basis);
                }

                // The name comes from local time with milliseconds appended directly to the
                // seconds, so the files sort chronologically by name.
                string filePath = Path.Combine(basis, $"{DateTime.Now:yyyy-MM-dd-HH-mm-ssfff}-Fehler-SaveChanges.txt");

                File.WriteAllText(filePath, errorMessage);
            }
            catch (Exception ex)
            {
                string errorLog = GetExceptionLogText(ex);

                Console.WriteLine("Fehler beim Schreiben in die Log-Datei:");
                Console.WriteLine(errorLog);

                Console.WriteLine("Originaler Fehler:");
                Console.WriteLine(errorMessage);
            }

            // Detaches every pending insert, update and delete so the following save contains only
            // the log row; otherwise the same failing changes would be sent again. Those changes
            // are gone from this context afterwards, while unchanged tracked entities stay
            // attached.
            foreach (var entry in ChangeTracker.Entries())
            {
                if (entry.State == EntityState.Added || entry.State == EntityState.Modified || entry.State == EntityState.Deleted)
                {
                    entry.State = EntityState.Detached;
                }
            }

            // Company and topic ids are fixed values; the complete error text, including
            // validation details, goes into Text.
            Loggings logging = new Loggings()
            {
                FirmenId = 2,
                Datum = DateTime.Now,
                Anwender = "System",
                Anwendung = "ZALLABEX_GLOBAL_API_Entities => SaveChanges",
                LoggingsThemenId = 3,
                Text = errorMessage
            };

            Loggings.Add(logging);

            // Calls the base implementation rather than this override, so a failure while saving
            // the log row is not routed back into this logging method.
            base.SaveChanges();
        }

        /// <summary>
        /// Uses the connection name without an environment suffix; debug output stays off.
        /// </summary>
        public ZALLABEX_GLOBAL_API_Entities()
            : base("name=ZALLABEX_GLOBAL_API_Entities")
        {
        }
    
        /// <summary>
        /// All model configuration for the sets below comes from Abbildung.Anwenden. EF6 builds the
        /// model once per context type and caches it, so a change there affects every instance
        /// regardless of constructor.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            Abbildung.Anwenden(modelBuilder);
        }
    
        /// <summary>
        /// One set per mapped entity; they are virtual, so a derived class can override them.
        /// </summary>
        public virtual DbSet<AdressArten> AdressArten { get; set; }
        public virtual DbSet<Betriebssysteme> Betriebssysteme { get; set; }
        public virtual DbSet<Branchen> Branchen { get; set; }
        public virtual DbSet<Buchungsschluessel> Buchungsschluessel { get; set; }
        public virtual DbSet<CompanyPortalCheck> CompanyPortalCheck { get; set; }
        public virtual DbSet<DateiArten> DateiArten { get; set; }
        public virtual DbSet<DatenCheckParameter> DatenCheckParameter { get; set; }
        public virtual DbSet<DokumentenSoftware> DokumentenSoftware { get; set; }
        public virtual DbSet<Firmen> Firmen { get; set; }
        public virtual DbSet<Firmen_Buchungsschluessel> Firmen_Buchungsschluessel { get; set; }
        public virtual DbSet<Firmen_LizenzModule> Firmen_LizenzModule { get; set; }
        public virtual DbSet<FirmenAbrechnung> FirmenAbrechnung { get; set; }
        public virtual DbSet<FirmenAdressen> FirmenAdressen { get; set; }
        public virtual DbSet<FirmenAnwender> FirmenAnwender { get; set; }
        public virtual DbSet<FirmenAnwendungStatus> FirmenAnwendungStatus { get; set; }
        public virtual DbSet<FirmenKunden> FirmenKunden { get; set; }
        public virtual DbSet<FirmenKunden_Laender> FirmenKunden_Laender { get; set; }
        public virtual DbSet<FirmenKunden_Lohnarten> FirmenKunden_Lohnarten { get; set; }
        public virtual DbSet<FirmenKundenAusleseOptionen> FirmenKundenAusleseOptionen { get; set; }
        public virtual DbSet<FirmenKundenDebitorenKreditoren> FirmenKundenDebitorenKreditoren { get; set; }
        public virtual DbSet<FirmenKundenKontenSuSa> FirmenKundenKontenSuSa { get; set; }
        public virtual DbSet<FirmenKundenSachkonten> FirmenKundenSachkonten { get; set; }
        public virtual DbSet<FirmenKundenLohnlisten> FirmenKundenLohnlisten { get; set; }
        public virtual DbSet<FirmenKundenLohnlisten_Lohnarten> FirmenKundenLohnlisten_Lohnarten { get; set; }
        public virtual DbSet<FirmenKundenPersonal> FirmenKundenPersonal { get; set; }
        public virtual DbSet<FirmenKundenPersonal_Personalbogen> FirmenKundenPersonal_Personalbogen { get; set; }
        public virtual DbSet<FirmenKundenPortalbereiche> FirmenKundenPortalbereiche { get; set; }
        public virtual DbSet<FirmenKundenStammdaten> FirmenKundenStammdaten { get; set; }
        public virtual DbSet<FirmenKundenStammdatenWirtschaftsjahre> FirmenKundenStammdatenWirtschaftsjahre { get; set; }
        public virtual DbSet<FirmenServiceModulZeitplan> FirmenServiceModulZeitplan { get; set; }
        public virtual DbSet<GlobalConfiguration> GlobalConfiguration { get; set; }
        public virtual DbSet<Hilfe> Hilfe { get; set; }
        public virtual DbSet<KaConnectBuchungszeiten> KaConnectBuchungszeiten { get; set; }
        public virtual DbSet<KaConnectDienste> KaConnectDienste { get; set; }
        public virtual DbSet<KaConnectFragebogen> KaConnectFragebogen { get; set; }
        public virtual DbSet<KaConnectRegistrierungsToken> KaConnectRegistrierungsToken { get; set; }
        public virtual DbSet<KaConnectUser> KaConnectUser { get; set; }
        public virtual DbSet<KaConnectUser_KaConnectDienste> KaConnectUser_KaConnectDienste { get; set; }
        public virtual DbSet<KaConnectZahlungsarten> KaConnectZahlungsarten { get; set; }
        public virtual DbSet<Konten> Konten { get; set; }
        public virtual DbSet<KontenArten> KontenArten { get; set; }
        public virtual DbSet<KontenEigenschaften> KontenEigenschaften { get; set; }
        public virtual DbSet<KontenFilter> KontenFilter { get; set; }
        public virtual DbSet<KontenPrompts> KontenPrompts { get; set; }
        public virtual DbSet<KontenRahmen> KontenRahmen { get; set; }
        public virtual DbSet<KontenZuweisungen> KontenZuweisungen { get; set; }
        public virtual DbSet<Laender> Laender { get; set; }
        public virtual DbSet<LaenderSteuersatz> LaenderSteuersatz { get; set; }
        public virtual DbSet<LeistungserfassungLeistungsArten> LeistungserfassungLeistungsArten { get; set; }
        public virtual DbSet<LeistungserfassungLeistungsErfassungen> LeistungserfassungLeistungsErfassungen { get; set; }
        public virtual DbSet<LeistungserfassungObjekte> LeistungserfassungObjekte { get; set; }
        public virtual DbSet<LeistungserfassungObjekteKontoangaben> LeistungserfassungObjekteKontoangaben { get; set; }
        public virtual DbSet<LizenzModule> LizenzModule { get; set; }
        /// <summary>
        /// LogSaveChangesError adds its error rows to this set.
        /// </summary>
        public virtual DbSet<Loggings> Loggings { get; set; }
        public virtual DbSet<LoggingsThemen> LoggingsThemen { get; set; }
        public virtual DbSet<Lohnarten> Lohnarten { get; set; }
        public virtual DbSet<LohnartenEinheiten> LohnartenEinheiten { get; set; }
        public virtual DbSet<MailTemplates> MailTemplates { get; set; }
        public virtual DbSet<MailTemplatesPlatzhalter> MailTemplatesPlatzhalter { get; set; }
        public virtual DbSet<Monitoring> Monitoring { get; set; }
        public virtual DbSet<Monitoring_MonitoringDienste> Monitoring_MonitoringDienste { get; set; }
        public virtual DbSet<MonitoringDienste> MonitoringDienste { get; set; }
        public virtual DbSet<Nummernkreise> Nummernkreise { get; set; }
        public virtual DbSet<NummernkreiseRueckgaben> NummernkreiseRueckgaben { get; set; }
        public virtual DbSet<Parser> Parser { get; set; }
        public virtual DbSet<Parser_Firmen> Parser_Firmen { get; set; }
        public virtual DbSet<Parser_FirmenKunden> Parser_FirmenKunden { get; set; }
        public virtual DbSet<Parser_FirmenKundenKonfiguration> Parser_FirmenKundenKonfiguration { get; set; }
        public virtual DbSet<Parser_FirmenKundenKonfigurationWerte> Parser_FirmenKundenKonfigurationWerte { get; set; }
        public virtual DbSet<ParserAnleitungen> ParserAnleitungen { get; set; }
        public virtual DbSet<ParserArt> ParserArt { get; set; }
        public virtual DbSet<ParserBuchungsarten> ParserBuchungsarten { get; set; }
        public virtual DbSet<ParserMerkmal> ParserMerkmal { get; set; }
        public virtual DbSet<ParserProben> ParserProben { get; set; }
        public virtual DbSet<Personalbogen> Personalbogen { get; set; }
        public virtual DbSet<Preislisten> Preislisten { get; set; }
        public virtual DbSet<Preislisten_Firmen> Preislisten_Firmen { get; set; }
        public virtual DbSet<PreislistenArten> PreislistenArten { get; set; }
        public virtual DbSet<PreislistenStandards> PreislistenStandards { get; set; }
        public virtual DbSet<PreislistenZeilen> PreislistenZeilen { get; set; }
        public virtual DbSet<RechnungArchiv> RechnungArchiv { get; set; }
        public virtual DbSet<RemoteClients> RemoteClients { get; set; }
        public virtual DbSet<RemoteDesktopAccounts> RemoteDesktopAccounts { get; set; }
        public virtual DbSet<RemoteServer> RemoteServer { get; set; }
        public virtual DbSet<RundMeldungen> RundMeldungen { get; set; }
        public virtual DbSet<StandardSoftware> StandardSoftware { get; set; }
        public virtual DbSet<SupportTickets> SupportTickets { get; set; }
        public virtual DbSet<SupportTicketsThema> SupportTicketsThema { get; set; }
        public virtual DbSet<Textbausteine> Textbausteine { get; set; }
        public virtual DbSet<Verwaltung> Verwaltung { get; set; }
        public virtual DbSet<VerwaltungGruppen> VerwaltungGruppen { get; set; }
        public virtual DbSet<Warteschlange> Warteschlange { get; set; }
        public virtual DbSet<WarteschlangeBelege> WarteschlangeBelege { get; set; }
        public virtual DbSet<Zaehler> Zaehler { get; set; }
        public virtual DbSet<ZaehlerThemen> ZaehlerThemen { get; set; }
        public virtual DbSet<ZaehlerThemen_Firmen> ZaehlerThemen_Firmen { get; set; }
        public virtual DbSet<Parser_FirmenKunden_BAK_20260506> Parser_FirmenKunden_BAK_20260506 { get; set; }
        public virtual DbSet<Parser_FirmenKundenKonfiguration_BAK_20260506> Parser_FirmenKundenKonfiguration_BAK_20260506 { get; set; }
        public virtual DbSet<vApiZuFirmenKundenKonfiguration> vApiZuFirmenKundenKonfiguration { get; set; }
        public virtual DbSet<vFirmenKundenPersonal> vFirmenKundenPersonal { get; set; }
        public virtual DbSet<vFirmenZuParser> vFirmenZuParser { get; set; }
        public virtual DbSet<vKaConnectDienstZuUser> vKaConnectDienstZuUser { get; set; }
        public virtual DbSet<vKonten> vKonten { get; set; }
        public virtual DbSet<vLeistungserfassungLeistungsErfassungen> vLeistungserfassungLeistungsErfassungen { get; set; }
        public virtual DbSet<vWarteschlange> vWarteschlange { get; set; }
    }
}
