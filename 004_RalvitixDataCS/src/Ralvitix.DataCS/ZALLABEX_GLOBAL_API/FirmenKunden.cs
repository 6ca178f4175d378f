/*
 * Models a customer of a company, with login data, tax and country settings and flags, and
 * navigation to its child records: country and wage type links, read-out options, debtor and
 * creditor accounts, wage lists, staff, portal areas, one master data record, questionnaires,
 * portal users, account assignments, parser settings, queue entries and counters. It belongs to
 * one Firmen through FirmenId. Several collections, among them KaConnectUser, KontenPrompts,
 * Warteschlange and Zaehler, are held by Firmen as well, so such child rows link to both a company
 * and one of its customers.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    using System.Collections.Generic;
    
    public class FirmenKunden
    {
        public long Id { get; set; }
        /// <summary>
        /// Holds the Id of the owning Firmen; the customer also appears in that company's
        /// FirmenKunden collection.
        /// </summary>
        public long FirmenId { get; set; }
        public string KundenNummer { get; set; }
        public string Kurzbezeichnung { get; set; }
        public System.DateTime AnlageDatum { get; set; }
        public string Login { get; set; }
        public string Passwort { get; set; }
        public string Notizen { get; set; }
        public string UmsatzSteuerId { get; set; }
        /// <summary>
        /// Holds the key of the Laender reference below, a single country kept apart from the
        /// FirmenKunden_Laender collection.
        /// </summary>
        public long SitzlandId { get; set; }
        public bool LieferschwelleAktiv { get; set; }
        public bool Status { get; set; }
        public bool IsDatevKanzlei { get; set; }
        /// <summary>
        /// DatevSachkontoLaenge and DatevSachkontenrahmen are nullable, so a customer can be stored
        /// without them; code that reads them must handle null as well as any number, including 0.
        /// </summary>
        public Nullable<int> DatevSachkontoLaenge { get; set; }
        public Nullable<int> DatevSachkontenrahmen { get; set; }
        public bool VerwendetAutomatikkonten { get; set; }
        public bool IsAkteUnterkontoSplit { get; set; }
    
        public virtual Firmen Firmen { get; set; }
        public virtual Laender Laender { get; set; }
        public virtual ICollection<FirmenKunden_Laender> FirmenKunden_Laender { get; set; }
        public virtual ICollection<FirmenKunden_Lohnarten> FirmenKunden_Lohnarten { get; set; }
        public virtual ICollection<FirmenKundenAusleseOptionen> FirmenKundenAusleseOptionen { get; set; }
        public virtual ICollection<FirmenKundenDebitorenKreditoren> FirmenKundenDebitorenKreditoren { get; set; }
        public virtual ICollection<FirmenKundenLohnlisten> FirmenKundenLohnlisten { get; set; }
        public virtual ICollection<FirmenKundenPersonal> FirmenKundenPersonal { get; set; }
        public virtual ICollection<FirmenKundenPortalbereiche> FirmenKundenPortalbereiche { get; set; }
        /// <summary>
        /// The only single-object child reference here besides Firmen and Laender; unlike the
        /// collections it is not created by the constructor and is null until loaded or assigned.
        /// </summary>
        public virtual FirmenKundenStammdaten FirmenKundenStammdaten { get; set; }
        public virtual ICollection<KaConnectFragebogen> KaConnectFragebogen { get; set; }
        public virtual ICollection<KaConnectRegistrierungsToken> KaConnectRegistrierungsToken { get; set; }
        public virtual ICollection<KaConnectUser> KaConnectUser { get; set; }
        public virtual ICollection<KontenPrompts> KontenPrompts { get; set; }
        public virtual ICollection<KontenZuweisungen> KontenZuweisungen { get; set; }
        public virtual ICollection<Parser_FirmenKunden> Parser_FirmenKunden { get; set; }
        public virtual ICollection<Parser_FirmenKundenKonfiguration> Parser_FirmenKundenKonfiguration { get; set; }
        public virtual ICollection<ParserProben> ParserProben { get; set; }
        public virtual ICollection<Warteschlange> Warteschlange { get; set; }
        public virtual ICollection<Zaehler> Zaehler { get; set; }

		/// <summary>
		/// Creates each of the 17 collections as an empty HashSet so children can be added right
		/// away; Firmen, Laender and FirmenKundenStammdaten are left null.
		/// </summary>
		public FirmenKunden()
		{
			this.FirmenKunden_Laender = new HashSet<FirmenKunden_Laender>();
			this.FirmenKunden_Lohnarten = new HashSet<FirmenKunden_Lohnarten>();
			this.FirmenKundenAusleseOptionen = new HashSet<FirmenKundenAusleseOptionen>();
			this.FirmenKundenDebitorenKreditoren = new HashSet<FirmenKundenDebitorenKreditoren>();
			this.FirmenKundenLohnlisten = new HashSet<FirmenKundenLohnlisten>();
			this.FirmenKundenPersonal = new HashSet<FirmenKundenPersonal>();
			this.FirmenKundenPortalbereiche = new HashSet<FirmenKundenPortalbereiche>();
			this.KaConnectFragebogen = new HashSet<KaConnectFragebogen>();
			this.KaConnectRegistrierungsToken = new HashSet<KaConnectRegistrierungsToken>();
			this.KaConnectUser = new HashSet<KaConnectUser>();
			this.KontenPrompts = new HashSet<KontenPrompts>();
			this.KontenZuweisungen = new HashSet<KontenZuweisungen>();
			this.Parser_FirmenKunden = new HashSet<Parser_FirmenKunden>();
			this.Parser_FirmenKundenKonfiguration = new HashSet<Parser_FirmenKundenKonfiguration>();
			this.ParserProben = new HashSet<ParserProben>();
			this.Warteschlange = new HashSet<Warteschlange>();
			this.Zaehler = new HashSet<Zaehler>();
		}
	}
}
