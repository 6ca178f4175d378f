/*
 * Flat record that combines mandant, cloud account, parser, file type and API connection fields in
 * one object, with no navigation properties. The constructor fills the NotMapped path strings and
 * lists, so callers can append ParserMerkmale and nested vCloudSystem entries at once. The other
 * NotMapped flags carry runtime state and are never stored.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.IO;
    
    public class vCloudSystem
    {    
        /// <summary>
        /// The paths start as empty strings rather than null, so string operations on them need no
        /// null check. The lists use List rather than HashSet, which keeps insertion order and
        /// allows duplicates.
        /// </summary>
        public vCloudSystem()
        {
            //Spezialeigenschaften
            ReEingangsPfad = string.Empty;
            ReAusgangsPfad = string.Empty;
            ParserMerkmale = new List<ParserMerkmale>();
            ParserErweiterungen = new List<vCloudSystem>();
        }

        //Unmapped

        [NotMapped]
        public FileInfo aktuelleDatei { get; set; }
        [NotMapped]
        public bool IstScanner { get; set; }
        [NotMapped]
        public bool CleanCsvOpenerIsRunning { get; set; }
        [NotMapped]
        public bool IstDebug { get; set; }



        public long MandantId { get; set; }
        public long CloudId { get; set; }
        public string CloudLogin { get; set; }
        public int CloudArchivTage { get; set; }
        /// <summary>
        /// CloudImportPauseDatumBis is a non-nullable DateTime, so an unset value is
        /// DateTime.MinValue rather than null. LetzteAusfuehrungVon and LetzteAusfuehrungBis below
        /// work differently, since they are nullable.
        /// </summary>
        public System.DateTime CloudImportPauseDatumBis { get; set; }
        public long AddisonId { get; set; }
        public string MandantName { get; set; }
        public string MandantUrsprungsKurzname { get; set; }
        public bool MandantStatus { get; set; }
        public long ParserId { get; set; }
        public string ParserName { get; set; }
        public string ParserBeschreibung { get; set; }
        public string ParserContainerName { get; set; }
        public bool ParserIstHardware { get; set; }
        public bool ParserIstBackupSystem { get; set; }
        public Nullable<long> ErweiterungenParserId { get; set; }
        public bool ParserStatus { get; set; }
        public bool ParserIstApi { get; set; }
        public string DateiArtenName { get; set; }
        public string DateiArtenEndung { get; set; }
        public long ParserArtenId { get; set; }
        public string ParserArtenName { get; set; }
        public string SerienNummer { get; set; }
        public string Werkspasswort { get; set; }
        public string CloudExternUrl { get; set; }
        public string CloudExternLogin { get; set; }
        public string CloudExternPasswort { get; set; }
        public string ApiBaseUrl { get; set; }
        public string ApiKey { get; set; }
        public string ApiToken { get; set; }
        public string ApiLogin { get; set; }
        public string ApiPasswort { get; set; }


        public bool ohneBerechnung { get; set; }
        public Nullable<System.DateTime> LetzteAusfuehrungVon { get; set; }
        public Nullable<System.DateTime> LetzteAusfuehrungBis { get; set; }
        public bool Status { get; set; }
        public long Parser_MandantenCloudAccountId { get; set; }
        public Nullable<long> TageVersatz { get; set; }
        public Nullable<long> Expr1 { get; set; }
        
        //Spezial
        [NotMapped]
        public string ReEingangsPfad { get; set; }
        [NotMapped]
        public string ReAusgangsPfad { get; set; }
        [NotMapped]
        public List<ParserMerkmale> ParserMerkmale { get; set; }
        [NotMapped]
        public List<vCloudSystem> ParserErweiterungen { get; set; }
    }
}
