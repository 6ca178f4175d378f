/*
 * Defines the company record at the root of this model: scalar columns for logins, mail contacts,
 * linked document and standard software settings, validity dates and flags, plus navigation
 * properties to the company's addresses, users, customers, queue entries, logs and other child
 * records. Child classes point back through a long FirmenId (FirmaId in FirmenAbrechnung) and a
 * Firmen reference, so Id is the value they hold. The constructor fills every collection
 * navigation with an empty HashSet, while the three single references stay null until assigned.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    using System.Collections.Generic;
    
    public class Firmen
    {
        /// <summary>
        /// Key that child rows such as FirmenAdressen, FirmenKunden and Warteschlange store in
        /// FirmenId, and FirmenAbrechnung stores in FirmaId, to point at this company; it is 0 on a
        /// new instance until set.
        /// </summary>
        public long Id { get; set; }
        public string FirmenNummer { get; set; }
        public string Name { get; set; }
        public string Login { get; set; }
        public string Passwort { get; set; }
        public string MailKontakt { get; set; }
        public string MailRechnung { get; set; }
        public bool DatenCheck { get; set; }
        public bool SystemAdmin { get; set; }
        /// <summary>
        /// Non-nullable, so an instance that never sets it carries DateTime.MinValue (0001-01-01)
        /// rather than null; GueltigAb and GueltigBis below behave the same way.
        /// </summary>
        public System.DateTime AnlageDatum { get; set; }
        /// <summary>
        /// Holds the key of the StandardSoftware reference below; as a plain long it is 0 on a new
        /// instance, not null.
        /// </summary>
        public long StandardSoftwareId { get; set; }
        public string StandardSoftwareLogin { get; set; }
        public string StandardSoftwarePasswort { get; set; }
        public string StandardSoftwarePfadInstallation { get; set; }
        /// <summary>
        /// Holds the key of the DokumentenSoftware reference below; the Verbindung, Login,
        /// Passwort, ArchivName and OrganisationsName strings that follow belong to that same
        /// linked software.
        /// </summary>
        public long DokumentenSoftwareId { get; set; }
        public string DokumentenSoftwareVerbindung { get; set; }
        public string DokumentenSoftwareLogin { get; set; }
        public string DokumentenSoftwarePasswort { get; set; }
        public string DokumentenSoftwareArchivName { get; set; }
        public string DokumentenSoftwareOrganisationsName { get; set; }
        /// <summary>
        /// GueltigAb and GueltigBis bound a validity span; nothing in this class checks that the
        /// start lies before the end.
        /// </summary>
        public System.DateTime GueltigAb { get; set; }
        public System.DateTime GueltigBis { get; set; }
        public bool DirektImport { get; set; }
        public bool DatenCheckFreigabeAuto { get; set; }
        public bool IstAkteZielSystem { get; set; }
        public bool AddisonBeleg1Kurz15 { get; set; }
        public bool AddisonBeleg2Kurz15 { get; set; }
        public bool DatenArchivierung { get; set; }
        public string AocBelegeRootPfad { get; set; }
        public string LokalerFirmenSpeicherpfad { get; set; }
        public string Notizen { get; set; }
        /// <summary>
        /// The DatumUpdate* fields are nullable, so a row can hold no update date at all, which the
        /// non-nullable AnlageDatum cannot express; readers must handle null.
        /// </summary>
        public Nullable<System.DateTime> DatumUpdateStammdaten { get; set; }
        public Nullable<System.DateTime> DatumUpdatePersonal { get; set; }
        public bool LoggingDateienAngefordert { get; set; }
        /// <summary>
        /// Holds the key of the Laender reference below.
        /// </summary>
        public long SitzlandId { get; set; }
        public string Debitor { get; set; }
        public string BeraternummerDatev { get; set; }
        public bool Status { get; set; }
        public Nullable<System.DateTime> DatumUpdateDebitorenKreditoren { get; set; }
        public Nullable<System.DateTime> DatumUpdateKanzleiMitarbeiter { get; set; }
    
        /// <summary>
        /// Each of the 33 collection navigations here is replaced by an empty HashSet in the
        /// constructor, so code can call Add or enumerate on a fresh instance without a null check.
        /// </summary>
        public virtual ICollection<CompanyPortalCheck> CompanyPortalCheck { get; set; }
        /// <summary>
        /// The single-object navigations DokumentenSoftware, Laender and StandardSoftware are not
        /// set by the constructor and stay null on a new instance until assigned.
        /// </summary>
        public virtual DokumentenSoftware DokumentenSoftware { get; set; }
        public virtual ICollection<Firmen_Buchungsschluessel> Firmen_Buchungsschluessel { get; set; }
        public virtual Laender Laender { get; set; }
        public virtual ICollection<Firmen_LizenzModule> Firmen_LizenzModule { get; set; }
        public virtual StandardSoftware StandardSoftware { get; set; }
        public virtual ICollection<FirmenAbrechnung> FirmenAbrechnung { get; set; }
        public virtual ICollection<FirmenAdressen> FirmenAdressen { get; set; }
        public virtual ICollection<FirmenAnwender> FirmenAnwender { get; set; }
        public virtual ICollection<FirmenAnwendungStatus> FirmenAnwendungStatus { get; set; }
        public virtual ICollection<LeistungserfassungLeistungsArten> LeistungserfassungLeistungsArten { get; set; }
        public virtual ICollection<LeistungserfassungLeistungsErfassungen> LeistungserfassungLeistungsErfassungen { get; set; }
        public virtual ICollection<LeistungserfassungObjekte> LeistungserfassungObjekte { get; set; }
        public virtual ICollection<KaConnectRegistrierungsToken> KaConnectRegistrierungsToken { get; set; }
        public virtual ICollection<KaConnectUser> KaConnectUser { get; set; }
        public virtual ICollection<KontenPrompts> KontenPrompts { get; set; }
        public virtual ICollection<KontenZuweisungen> KontenZuweisungen { get; set; }
        public virtual ICollection<Loggings> Loggings { get; set; }
        public virtual ICollection<MailTemplates> MailTemplates { get; set; }
        /// <summary>
        /// Customers of this company; each FirmenKunden points back through its own FirmenId, and
        /// collections such as KaConnectUser, KontenPrompts and Warteschlange exist on both this
        /// class and the customer class.
        /// </summary>
        public virtual ICollection<FirmenKunden> FirmenKunden { get; set; }
        public virtual ICollection<Monitoring> Monitoring { get; set; }
        public virtual ICollection<Parser_Firmen> Parser_Firmen { get; set; }
        public virtual ICollection<Parser_FirmenKunden> Parser_FirmenKunden { get; set; }
        public virtual ICollection<ParserProben> ParserProben { get; set; }
        public virtual ICollection<Preislisten_Firmen> Preislisten_Firmen { get; set; }
        public virtual ICollection<RechnungArchiv> RechnungArchiv { get; set; }
        public virtual ICollection<RemoteDesktopAccounts> RemoteDesktopAccounts { get; set; }
        public virtual ICollection<RemoteServer> RemoteServer { get; set; }
        public virtual ICollection<RundMeldungen> RundMeldungen { get; set; }
        public virtual ICollection<SupportTickets> SupportTickets { get; set; }
        public virtual ICollection<Textbausteine> Textbausteine { get; set; }
        public virtual ICollection<Verwaltung> Verwaltung { get; set; }
        public virtual ICollection<VerwaltungGruppen> VerwaltungGruppen { get; set; }
        /// <summary>
        /// Queue entries of this company; each Warteschlange also carries a FirmenKunden reference,
        /// so an entry links to a company and to one of its customers.
        /// </summary>
        public virtual ICollection<Warteschlange> Warteschlange { get; set; }
        public virtual ICollection<Zaehler> Zaehler { get; set; }
        public virtual ICollection<ZaehlerThemen_Firmen> ZaehlerThemen_Firmen { get; set; }
    
        /// <summary>
        /// The HashSets use default equality; FirmenAdressen does not override Equals, so two Add
        /// calls with one FirmenAdressen object leave Count at 1, while two distinct objects with
        /// equal fields give Count 2.
        /// </summary>
        public Firmen()
        {
            this.CompanyPortalCheck = new HashSet<CompanyPortalCheck>();
            this.Firmen_Buchungsschluessel = new HashSet<Firmen_Buchungsschluessel>();
            this.Firmen_LizenzModule = new HashSet<Firmen_LizenzModule>();
            this.FirmenAbrechnung = new HashSet<FirmenAbrechnung>();
            this.FirmenAdressen = new HashSet<FirmenAdressen>();
            this.FirmenAnwender = new HashSet<FirmenAnwender>();
            this.FirmenAnwendungStatus = new HashSet<FirmenAnwendungStatus>();
            this.LeistungserfassungLeistungsArten = new HashSet<LeistungserfassungLeistungsArten>();
            this.LeistungserfassungLeistungsErfassungen = new HashSet<LeistungserfassungLeistungsErfassungen>();
            this.LeistungserfassungObjekte = new HashSet<LeistungserfassungObjekte>();
            this.KaConnectRegistrierungsToken = new HashSet<KaConnectRegistrierungsToken>();
            this.KaConnectUser = new HashSet<KaConnectUser>();
            this.KontenPrompts = new HashSet<KontenPrompts>();
            this.KontenZuweisungen = new HashSet<KontenZuweisungen>();
            this.Loggings = new HashSet<Loggings>();
            this.MailTemplates = new HashSet<MailTemplates>();
            this.FirmenKunden = new HashSet<FirmenKunden>();
            this.Monitoring = new HashSet<Monitoring>();
            this.Parser_Firmen = new HashSet<Parser_Firmen>();
            this.Parser_FirmenKunden = new HashSet<Parser_FirmenKunden>();
            this.ParserProben = new HashSet<ParserProben>();
            this.Preislisten_Firmen = new HashSet<Preislisten_Firmen>();
            this.RechnungArchiv = new HashSet<RechnungArchiv>();
            this.RemoteDesktopAccounts = new HashSet<RemoteDesktopAccounts>();
            this.RemoteServer = new HashSet<RemoteServer>();
            this.RundMeldungen = new HashSet<RundMeldungen>();
            this.SupportTickets = new HashSet<SupportTickets>();
            this.Textbausteine = new HashSet<Textbausteine>();
            this.Verwaltung = new HashSet<Verwaltung>();
            this.VerwaltungGruppen = new HashSet<VerwaltungGruppen>();
            this.Warteschlange = new HashSet<Warteschlange>();
            this.Zaehler = new HashSet<Zaehler>();
            this.ZaehlerThemen_Firmen = new HashSet<ZaehlerThemen_Firmen>();
        }
    }
}
