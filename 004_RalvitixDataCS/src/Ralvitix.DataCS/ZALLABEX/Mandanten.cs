/*
 * Entity for a Mandanten row and the hub of many relationships. It has thirteen collections of
 * dependent rows, plus single references to its Kontenrahmen and Gesellschaftsformen, whose ids
 * are held in KontenrahmenId and GesellschaftsformenId. Three NotMapped members hold in-memory
 * data that is never stored: a display string, a list of string pairs for UmsatzSteuerIds and a
 * Sitzland country object.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations.Schema;
    
    public class Mandanten
    {
        [NotMapped]
        public string DisplayString { get; set; }

        /// <summary>
        /// The property initializer sets this to an empty list, so it is never null on a new
        /// instance, and Entity Framework does not persist it.
        /// </summary>
        [NotMapped]
        public List<System.Tuple<string, string>> UmsatzSteuerIds { get; set; } = new List<System.Tuple<string, string>>();

        /// <summary>
        /// Starts as a new, empty Laender object rather than null, and Laender's own constructor
        /// creates its three collections. Code can therefore read Sitzland's members without a null
        /// check even before a country is assigned, getting a null Name and an Id of 0.
        /// </summary>
        [NotMapped]
        public Laender Sitzland { get; set; } = new Laender();

        /// <summary>
        /// The property initializers above run before this body. Every collection here starts
        /// empty, so related rows can be added to a new Mandanten directly.
        /// </summary>
        public Mandanten()
        {
            this.Anwendungen_Mandanten = new HashSet<Anwendungen_Mandanten>();
            this.BuchungsschluesselZuordnung = new HashSet<BuchungsschluesselZuordnung>();
            this.Firmenkundeneigene_Kontozuordnung = new HashSet<Firmenkundeneigene_Kontozuordnung>();
            this.ImportHistory = new HashSet<ImportHistory>();
            this.KontenZuordnung = new HashSet<KontenZuordnung>();
            this.LohnartenListe = new HashSet<LohnartenListe>();
            this.Mandant_DateiSysteme = new HashSet<Mandant_DateiSysteme>();
            this.Mandanten_CloudAccount = new HashSet<Mandanten_CloudAccount>();
            this.Mandanten_Laender = new HashSet<Mandanten_Laender>();
            this.Mandanten_Lohnarten = new HashSet<Mandanten_Lohnarten>();
            this.MandantenKontenrahmenVerlauf = new HashSet<MandantenKontenrahmenVerlauf>();
            this.MandantenKontonummern = new HashSet<MandantenKontonummern>();
            this.SteuerschluesselZuordnung = new HashSet<SteuerschluesselZuordnung>();
        }

        public long Id { get; set; }
        public long AddisonId { get; set; }
        public string KurzName { get; set; }
        public string Name { get; set; }
        public long KontenrahmenId { get; set; }
        /// <summary>
        /// isVirtuell and BetragNullBuchungZulassen are nullable and so have three states. The
        /// other flags in this class are plain bools that default to false.
        /// </summary>
        public Nullable<bool> isVirtuell { get; set; }
        public string KontoSparkasse { get; set; }
        public string Bemerkung { get; set; }
        public bool LieferschwelleAktiv { get; set; }
        public Nullable<bool> BetragNullBuchungZulassen { get; set; }
        public bool isOss { get; set; }
        public long GesellschaftsformenId { get; set; }
        public bool hatFibu { get; set; }
        public bool hatLohn { get; set; }
        public bool hatSteuer { get; set; }
        public bool Status { get; set; }
    
        public virtual ICollection<Anwendungen_Mandanten> Anwendungen_Mandanten { get; set; }
        public virtual ICollection<BuchungsschluesselZuordnung> BuchungsschluesselZuordnung { get; set; }
        public virtual ICollection<Firmenkundeneigene_Kontozuordnung> Firmenkundeneigene_Kontozuordnung { get; set; }
        public virtual Gesellschaftsformen Gesellschaftsformen { get; set; }
        public virtual ICollection<ImportHistory> ImportHistory { get; set; }
        public virtual Kontenrahmen Kontenrahmen { get; set; }
        public virtual ICollection<KontenZuordnung> KontenZuordnung { get; set; }
        public virtual ICollection<LohnartenListe> LohnartenListe { get; set; }
        public virtual ICollection<Mandant_DateiSysteme> Mandant_DateiSysteme { get; set; }
        public virtual ICollection<Mandanten_CloudAccount> Mandanten_CloudAccount { get; set; }
        public virtual ICollection<Mandanten_Laender> Mandanten_Laender { get; set; }
        public virtual ICollection<Mandanten_Lohnarten> Mandanten_Lohnarten { get; set; }
        public virtual ICollection<MandantenKontenrahmenVerlauf> MandantenKontenrahmenVerlauf { get; set; }
        public virtual ICollection<MandantenKontonummern> MandantenKontonummern { get; set; }
        public virtual ICollection<SteuerschluesselZuordnung> SteuerschluesselZuordnung { get; set; }
    }
}
