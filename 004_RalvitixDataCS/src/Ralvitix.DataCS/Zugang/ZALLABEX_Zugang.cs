/*
 * Entity Framework 6 entity classes and the context that exposes each of them as a set.
 * ZugangEntities takes its connection from the configuration entry named ZugangEntities. It hands
 * model configuration to Abbildung.Anwenden when the model is built. Firma and Mandanten reference
 * each other through navigation properties, and Mandanten also carries a FirmenID value. Abfragen
 * repeats the columns of Logging, Mandanten and Firma in one flat record without navigation.
 */
namespace Ralvitix.DataCS.Zugang
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    /// <summary>
    /// Its fields repeat those of Logging, Mandanten and Firma, so a column added to one of those
    /// classes does not appear here by itself and must be added by hand if needed.
    /// </summary>
    public class Abfragen
    {
        public long Id { get; set; }
        public string StickID { get; set; }
        public string IP { get; set; }
        public Nullable<System.DateTime> Abfragedatum { get; set; }
        public Nullable<long> Expr1 { get; set; }
        public Nullable<long> FirmenID { get; set; }
        public string MdtNr { get; set; }
        public string Mandantenname { get; set; }
        public string Gesperrt { get; set; }
        public string ZielIP { get; set; }
        public Nullable<decimal> Zielport { get; set; }
        public Nullable<decimal> Hostport { get; set; }
        public string Windowsuser { get; set; }
        public string SSH_User { get; set; }
        public string Expr2 { get; set; }
        public string Passwort { get; set; }
        public string Schluesseldatei { get; set; }
        public Nullable<long> Expr3 { get; set; }
        public Nullable<int> SSH_Port { get; set; }
        public Nullable<int> Local_Port { get; set; }
        public Nullable<int> Remote_Port { get; set; }
        public string Ziel_IP { get; set; }
        public string SSH_URL { get; set; }
        public string AnzeigeURL { get; set; }
        public string Kanzlei { get; set; }
        public string Domaine { get; set; }
    }

    public class Firma
    {
        public Firma()
        {
            // Starting with an empty set lets code add Mandanten to a newly constructed Firma
            // without a null check.
            this.Mandanten = new HashSet<Mandanten>();
        }
    
        public long ID { get; set; }
        public Nullable<int> SSH_Port { get; set; }
        public Nullable<int> Local_Port { get; set; }
        public Nullable<int> Remote_Port { get; set; }
        public string Ziel_IP { get; set; }
        public string SSH_URL { get; set; }
        public string AnzeigeURL { get; set; }
        public string Kanzlei { get; set; }
        public string Domaine { get; set; }
    
        /// <summary>
        /// Being virtual lets EF6 lazy-load a Firma's Mandanten on first access when proxies and
        /// lazy loading are enabled on the context.
        /// </summary>
        public virtual ICollection<Mandanten> Mandanten { get; set; }
    }

    public class Logging
    {
        public long Id { get; set; }
        public string StickID { get; set; }
        public string IP { get; set; }
        public Nullable<System.DateTime> Abfragedatum { get; set; }
    }

    public class Mandanten
    {
        public long ID { get; set; }
        /// <summary>
        /// Nullable, so a Mandanten row may carry no firm id at all.
        /// </summary>
        public Nullable<long> FirmenID { get; set; }
        public string MdtNr { get; set; }
        public string Mandantenname { get; set; }
        public string Gesperrt { get; set; }
        public string ZielIP { get; set; }
        public Nullable<decimal> Zielport { get; set; }
        public Nullable<decimal> Hostport { get; set; }
        public string Windowsuser { get; set; }
        public string SSH_User { get; set; }
        public string StickID { get; set; }
        public string Passwort { get; set; }
        public string Schluesseldatei { get; set; }
        public string MailExtern { get; set; }
    
        /// <summary>
        /// Being virtual allows lazy loading of the related Firma, which stays null when no
        /// matching row is found or loading is off.
        /// </summary>
        public virtual Firma Firma { get; set; }
    }

    public class Entities
    {
        public Entities()
        {
        }
    }

    public class TerminalServer
    {
        /// <summary>
        /// NotMapped keeps DisplayString out of the table and out of LINQ-to-Entities queries, so
        /// filtering on it in a query fails; it holds only what code assigns in memory.
        /// </summary>
        [NotMapped()]
        public object DisplayString { get; set; }
        public long Id { get; set; }
        public string Name { get; set; }
        public string Beschreibung { get; set; }
        public string Ip { get; set; }
    }

    public class sysdiagrams
    {
        public string name { get; set; }
        public int principal_id { get; set; }
        public int diagram_id { get; set; }
        public Nullable<int> version { get; set; }
        public byte[] definition { get; set; }
    }

    public class ZugangEntities : DbContext
    {
        /// <summary>
        /// With the name= form, EF requires a connection string called ZugangEntities in the
        /// application configuration and throws if none is found.
        /// </summary>
        public ZugangEntities()
            : base("name=ZugangEntities")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // EF runs this once per context type and caches the resulting model, so changes in
            // Abbildung.Anwenden take effect only in a new process.
            Abbildung.Anwenden(modelBuilder);
        }
    
        public virtual DbSet<Firma> Firma { get; set; }
        public virtual DbSet<Logging> Logging { get; set; }
        public virtual DbSet<Mandanten> Mandanten { get; set; }
        public virtual DbSet<sysdiagrams> sysdiagrams { get; set; }
        public virtual DbSet<TerminalServer> TerminalServer { get; set; }
        public virtual DbSet<Abfragen> Abfragen { get; set; }
    }
}
