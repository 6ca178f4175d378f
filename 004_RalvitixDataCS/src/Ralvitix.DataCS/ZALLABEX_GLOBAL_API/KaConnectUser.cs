/*
 * Describes a portal user with name, mail, password, validity window, two-factor settings,
 * country, status and user type. FirmenId, FirmenKundenId and VerwaltungId are all nullable, so a
 * user can be tied to a company, one of its customers, an administration record, any mix of these
 * or none, while LaenderId is required. IstFirmenKunde is not persisted and must be set by the
 * code that loads the user.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations.Schema;
    
    public class KaConnectUser
    {
        public long Id { get; set; }
        public Nullable<long> FirmenId { get; set; }
        public string Vorname { get; set; }
        public string Nachname { get; set; }
        public string Mail { get; set; }
        public string Passwort { get; set; }
        public System.DateTime DatumAnmeldung { get; set; }
        public Nullable<System.DateTime> DatumGueltigAb { get; set; }
        /// <summary>
        /// Both validity dates are nullable, so an open start or end is stored as null; nothing
        /// here checks their order.
        /// </summary>
        public Nullable<System.DateTime> DatumGueltigBis { get; set; }
        public bool IstZweifaktorAuthentifizierung { get; set; }
        public bool Zweifaktor2faUebersprungen { get; set; }
        public string HandyNummer { get; set; }
        public long LaenderId { get; set; }
        public bool Status { get; set; }
        /// <summary>
        /// Plain int with no range or named values defined in this class.
        /// </summary>
        public int UserTyp { get; set; }
        public Nullable<long> VerwaltungId { get; set; }
        public Nullable<long> FirmenKundenId { get; set; }
        public string ZweifaktorSecret { get; set; }
    
        public virtual Firmen Firmen { get; set; }
        public virtual FirmenKunden FirmenKunden { get; set; }
        public virtual ICollection<KaConnectFragebogen> KaConnectFragebogen { get; set; }
        public virtual ICollection<KaConnectUser_KaConnectDienste> KaConnectUser_KaConnectDienste { get; set; }
        public virtual Laender Laender { get; set; }
        public virtual Verwaltung Verwaltung { get; set; }
    
        /// <summary>
        /// NotMapped keeps this flag out of the table mapping, so it reads false after loading
        /// until code sets it, and setting it is never saved.
        /// </summary>
        [NotMapped]
        public bool IstFirmenKunde { get; set; }
        public KaConnectUser()
        {
            this.KaConnectFragebogen = new HashSet<KaConnectFragebogen>();
            this.KaConnectUser_KaConnectDienste = new HashSet<KaConnectUser_KaConnectDienste>();
        }
    }
}
