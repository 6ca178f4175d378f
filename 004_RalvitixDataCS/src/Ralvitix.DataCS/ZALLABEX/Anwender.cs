/*
 * Defines the Anwender entity: its scalar columns, several nullable id columns, and virtual
 * navigation properties that connect it to many related entity types in this namespace. The
 * constructor gives every collection navigation an empty HashSet, so children can be added to a
 * fresh instance without null checks. The single references Anwender2, Essengruppen and Firmen
 * start null until they are set or loaded. TimasAngaben is excluded from the mapping and holds
 * per-instance data from the Timas namespace.
 */
using System;
using System.Collections.Generic;

namespace Ralvitix.DataCS.ZALLABEX
{
    using System;
    using System.Collections.Generic;
    
    public partial class Anwender
    {
        /// <summary>
        /// Each collection gets its own set instance, so adding to one never touches another. A
        /// collection property added to this class later needs its own line here, or it starts
        /// null. The setters are public, so code can still assign null after construction.
        /// </summary>
        public Anwender()
        {
            this.ParserNotizen = new HashSet<ParserNotizen>();
            this.Anwender1 = new HashSet<Anwender>();
            this.Anwender_Anwendungen = new HashSet<Anwender_Anwendungen>();
            this.Anwender_Hausverwaltung_Leistungen = new HashSet<Anwender_Hausverwaltung_Leistungen>();
            this.Anwender_Hausverwaltung_UnFakLeistungen = new HashSet<Anwender_Hausverwaltung_UnFakLeistungen>();
            this.Anwender_SayHelloKategorien = new HashSet<Anwender_SayHelloKategorien>();
            this.Anwender_SayHelloTickets = new HashSet<Anwender_SayHelloTickets>();
            this.Anwender_SayHelloNachrichten = new HashSet<Anwender_SayHelloNachrichten>();
            this.Anwender_Teams = new HashSet<Anwender_Teams>();
            this.CloudUeberwachung = new HashSet<CloudUeberwachung>();
            this.Einarbeitung_Tagesplan = new HashSet<Einarbeitung_Tagesplan>();
            this.SayHelloEvents = new HashSet<SayHelloEvents>();
            this.SayHelloNachrichten = new HashSet<SayHelloNachrichten>();
            this.SayHelloTickets = new HashSet<SayHelloTickets>();
            this.SayHelloTickets1 = new HashSet<SayHelloTickets>();
            this.SayHelloNachrichtenVerkehr = new HashSet<SayHelloNachrichtenVerkehr>();
            this.TeamsChecklistenCheckStatus = new HashSet<TeamsChecklistenCheckStatus>();
        }
    
        public long Id { get; set; }
        public string KurzName { get; set; }
        public string Name { get; set; }
        public string DocuwareName { get; set; }
        /// <summary>
        /// Admin and Status have three states, so null must be handled apart from false. For
        /// example, Admin == true treats null as not admin, and Admin != false treats null as
        /// admin.
        /// </summary>
        public Nullable<bool> Admin { get; set; }
        public Nullable<bool> Status { get; set; }
        public Nullable<long> VertretungId { get; set; }
        /// <summary>
        /// This flag is not nullable, so a new instance starts with false, while the nullable flags
        /// above start with null.
        /// </summary>
        public bool siehtAlleMandanten { get; set; }
        public Nullable<long> PersonalId { get; set; }
        public Nullable<long> FirmenId { get; set; }
        public Nullable<long> EssenGruppenId { get; set; }
        public Nullable<long> FirmenPersonalnr { get; set; }
    
        public virtual ICollection<ParserNotizen> ParserNotizen { get; set; }
        /// <summary>
        /// Anwender1 and Anwender2 relate Anwender to itself. Anwender2 is the single linked row,
        /// and Anwender1 collects the rows on the other side of that same link.
        /// </summary>
        public virtual ICollection<Anwender> Anwender1 { get; set; }
        public virtual Anwender Anwender2 { get; set; }
        public virtual ICollection<Anwender_Anwendungen> Anwender_Anwendungen { get; set; }
        public virtual Essengruppen Essengruppen { get; set; }
        public virtual Firmen Firmen { get; set; }
        public virtual ICollection<Anwender_Hausverwaltung_Leistungen> Anwender_Hausverwaltung_Leistungen { get; set; }
        public virtual ICollection<Anwender_Hausverwaltung_UnFakLeistungen> Anwender_Hausverwaltung_UnFakLeistungen { get; set; }
        public virtual ICollection<Anwender_SayHelloKategorien> Anwender_SayHelloKategorien { get; set; }
        public virtual ICollection<Anwender_SayHelloTickets> Anwender_SayHelloTickets { get; set; }
        public virtual ICollection<Anwender_SayHelloNachrichten> Anwender_SayHelloNachrichten { get; set; }
        public virtual ICollection<Anwender_Teams> Anwender_Teams { get; set; }
        public virtual ICollection<CloudUeberwachung> CloudUeberwachung { get; set; }
        public virtual ICollection<Einarbeitung_Tagesplan> Einarbeitung_Tagesplan { get; set; }
        public virtual ICollection<SayHelloEvents> SayHelloEvents { get; set; }
        public virtual ICollection<SayHelloNachrichten> SayHelloNachrichten { get; set; }
        public virtual ICollection<SayHelloTickets> SayHelloTickets { get; set; }
        /// <summary>
        /// This is a second collection of the same SayHelloTickets type and stands for a separate
        /// relationship. Swapping it with SayHelloTickets or merging the two would attach tickets
        /// through the wrong link.
        /// </summary>
        public virtual ICollection<SayHelloTickets> SayHelloTickets1 { get; set; }
        public virtual ICollection<SayHelloNachrichtenVerkehr> SayHelloNachrichtenVerkehr { get; set; }
        public virtual ICollection<TeamsChecklistenCheckStatus> TeamsChecklistenCheckStatus { get; set; }

        /// <summary>
        /// NotMapped keeps this property out of the database mapping, so it is neither saved nor
        /// loaded with the row. The initializer gives each instance its own empty Employee, so
        /// reading it before anything fills it returns default values, not null.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public Ralvitix.DataCS.Timas.Employee TimasAngaben { get; set; } = new Ralvitix.DataCS.Timas.Employee();
    }
}
