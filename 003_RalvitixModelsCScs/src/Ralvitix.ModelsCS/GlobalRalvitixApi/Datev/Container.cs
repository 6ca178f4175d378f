/*
 * Collects the result of one conversion to DATEV. It holds a header, bookings both in ADDISON form
 * and as Buchungsstapel rows, person accounts in both forms, payroll lines, a document package and
 * a protocol text. Every list and object starts empty rather than null, so converters can add
 * entries without checks. ExportPaket pairs the BelegIndex entries with a package name, and
 * RalvitixLohn is one payroll row.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.Datev
{
    /// <summary>
    /// Ergebnis eines Konverters nach DATEV: Header, Buchungen (ADDISON-Form und DATEV-Buchungsstapel), Stammdaten, Lohn und Belege
    /// </summary>
    public class Container
    {
        public Header Header { get; set; } = new Header();
        public List<AddisonBuchungssatz> AddisonBuchungen { get; set; } = new List<AddisonBuchungssatz>();
        public List<AddisonDebitorenKreditoren> AddisonDebitorenKreditoren { get; set; } = new List<AddisonDebitorenKreditoren>();
        public List<Buchungsstapel> Buchungsstapel { get; set; } = new List<Buchungsstapel>();
        /// <summary>
        /// Holds dates alongside the bookings, and nothing here links an entry to a particular row.
        /// </summary>
        public List<DateTime> DatumsListe { get; set; } = new List<DateTime>();
        public List<DebitorenKreditoren> DebitorenKreditoren { get; set; } = new List<DebitorenKreditoren>();
        public List<RalvitixLohn> Lohn { get; set; } = new List<RalvitixLohn>();
        public ExportPaket ExportPaket { get; set; } = new ExportPaket();
        /// <summary>
        /// A StringBuilder, so converters can append protocol lines step by step during the run.
        /// </summary>
        public StringBuilder Protokoll { get; set; } = new StringBuilder();
    }

    /// <summary>
    /// Belege zum Buchungsstapel (document.xml) und der Name des Pakets
    /// </summary>
    public class ExportPaket
    {
        public List<BelegIndex> XmlBelegIndex { get; set; } = new List<BelegIndex>();
        public string PaketName { get; set; } = string.Empty;
    }

    /// <summary>
    /// Lohnzeile im Ralvitix-Lohnformat (Firmennummer;Personalnummer;Lohnart;Kostenstelle;…;Betrag)
    /// </summary>
    public class RalvitixLohn
    {
        /// <summary>
        /// Firmennummer and Personalnummer are ints, so any leading zeros in source values are
        /// lost.
        /// </summary>
        public int Firmennummer { get; set; }
        public int Personalnummer { get; set; }
        public int Lohnart { get; set; }
        /// <summary>
        /// Unlike the other numbers in this row, Kostenstelle is a long.
        /// </summary>
        public long Kostenstelle { get; set; }
        /// <summary>
        /// A full DateTime stands for the period, and the type does not restrict which day of it is
        /// stored.
        /// </summary>
        public DateTime Abrechnungszeitraum { get; set; }
        public int AnzahlTage { get; set; }
        public decimal AnzahlStunden { get; set; }
        public decimal Betrag { get; set; }
    }
}
