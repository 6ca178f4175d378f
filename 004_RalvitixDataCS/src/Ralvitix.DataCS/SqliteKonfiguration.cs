// EF6-Konfiguration im Code (von EF6 in dieser Assembly gefunden): der SQLite-Provider System.Data.SQLite.EF6 und
// das Anlegen der Tabellen aus den Skripten unter Schema/ (eingebettet), wenn die Datenbank noch leer ist.
// Die Verbindungen stehen unter den Namen, die die Konstruktoren der Kontexte nennen, in der App.config des Programms.
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.SQLite;
using System.Data.SQLite.EF6;
using System.IO;
using System.Linq;

namespace Ralvitix.DataCS
{
    public class SqliteKonfiguration : DbConfiguration
    {
        public SqliteKonfiguration()
        {
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderServices("System.Data.SQLite", (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
            SetDatabaseInitializer(new SchemaAnlegen<ZALLABEX.ZALLABEX_Entities>("ZALLABEX"));
            SetDatabaseInitializer(new SchemaAnlegen<ZALLABEX_GLOBAL_API.ZALLABEX_GLOBAL_API_Entities>("ZALLABEX_GLOBAL_API"));
            SetDatabaseInitializer(new SchemaAnlegen<Zugang.ZugangEntities>("Zugang"));
        }
    }

    /// <summary>Legt in einer leeren Datenbank die Tabellen aus dem Skript Schema/{name}.sql an.</summary>
    public class SchemaAnlegen<T> : IDatabaseInitializer<T> where T : DbContext
    {
        private readonly string _skript;

        public SchemaAnlegen(string skript) => _skript = skript;

        public void InitializeDatabase(T context)
        {
            if (context.Database.SqlQuery<long>("SELECT COUNT(*) FROM sqlite_master WHERE type = 'table'").Single() > 0) return;
            using (var reader = new StreamReader(typeof(SchemaAnlegen<T>).Assembly.GetManifestResourceStream($"Ralvitix.DataCS.Schema.{_skript}.sql")))
                context.Database.ExecuteSqlCommand(reader.ReadToEnd());
        }
    }
}
