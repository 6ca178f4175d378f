/*
 * Declares Entity Framework 6 entity classes (System.Data.Entity). They are plain property bags
 * with no logic: scalar properties hold column values, and virtual properties link to related
 * entities. A single-valued navigation points to one related row and usually sits beside a long id
 * property. Collection navigations are the other side of those links, and each constructor seeds
 * them with an empty HashSet, so a new object can take related items without a null check. Nothing
 * here validates values, so required fields, ranges and key pairings come only from the property
 * types and from how the model is mapped.
 */
namespace Ralvitix.DataCS.ZALLABEX {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity;

    /// <summary>
    /// Flat record with no navigation properties and no constructor. It carries ids and text for a
    /// team document, its team and a user side by side, so reading it needs no further loading, but
    /// it can't be walked to related entities.
    /// </summary>
    public class vTeamsDokumenteZuAnwender {
        public long TeamsDokumenteId { get; set; }
        public string TeamsDokumenteName { get; set; }
        public string TeamsDokumenteBeschreibung { get; set; }
        public string TeamsDokumentePfad { get; set; }
        public long TeamsId { get; set; }
        public string TeamsName { get; set; }
        public long AnwenderId { get; set; }
        public string AnwenderKurzName { get; set; }
        public string AnwenderName { get; set; }

        /// <summary>
        /// NotMapped keeps EF from reading or writing a column for DateiEndung, so it is empty
        /// after every query until code sets it; the initializer means it is never null unless null
        /// is assigned.
        /// </summary>
        [NotMapped]
        public string DateiEndung { get; set; } = string.Empty;
    }

    public class Essengruppen
    {
        /// <summary>
        /// Seeding the collection with an empty HashSet lets a new Essengruppen take users before
        /// it has been saved; every constructor in this file follows the same pattern.
        /// </summary>
        public Essengruppen()
        {
            this.Anwender = new HashSet<Anwender>();
        }

        public long Id { get; set; }
        public string Name { get; set; }
        public bool Status { get; set; }
    
        /// <summary>
        /// Being virtual lets EF6 override this getter in a proxy subclass, so with lazy loading
        /// on, the first read queries the related rows; once the context is disposed, that read can
        /// throw.
        /// </summary>
        public virtual ICollection<Anwender> Anwender { get; set; }
    }

    public class Farben
    {
        public Farben()
        {
            this.SuSaPruefregeln = new HashSet<SuSaPruefregeln>();
        }

        public long ID { get; set; }
        public string Farbbezeichnung { get; set; }
        public long Farbcode { get; set; }
        /// <summary>
        /// Priorität is a plain long and nothing here orders by it, so any ranking among colours is
        /// left to callers.
        /// </summary>
        public long Priorität { get; set; }
    
        public virtual ICollection<SuSaPruefregeln> SuSaPruefregeln { get; set; }
    }

    public class Firmen
    {
        public Firmen()
        {
            this.Anwender = new HashSet<Anwender>();
            this.Firmenkundeneigene_Kontozuordnung = new HashSet<Firmenkundeneigene_Kontozuordnung>();
        }

        public long Id { get; set; }
        public string Name { get; set; }
        public long AddisonId { get; set; }
        public bool Status { get; set; }
    
        public virtual ICollection<Anwender> Anwender { get; set; }
        public virtual ICollection<Firmenkundeneigene_Kontozuordnung> Firmenkundeneigene_Kontozuordnung { get; set; }
    }

    /// <summary>
    /// Links a Firmen row and a Kontenrahmen row to an int Konto for one Property string. FirmenID
    /// and KontenrahmenID sit beside their navigations, but no property in this class is named
    /// after the Mandanten navigation.
    /// </summary>
    public class Firmenkundeneigene_Kontozuordnung
    {
        public long ID { get; set; }
        public long FirmenID { get; set; }
        public long FirmenkundenID { get; set; }
        public string Property { get; set; }
        public long KontenrahmenID { get; set; }
        /// <summary>
        /// Konto is an int, whereas MandantenKontonummern keeps account numbers as strings, so
        /// comparing the two needs a conversion.
        /// </summary>
        public int Konto { get; set; }
    
        public virtual Firmen Firmen { get; set; }
        public virtual Kontenrahmen Kontenrahmen { get; set; }
        public virtual Mandanten Mandanten { get; set; }
    }

    /// <summary>
    /// Neither ImageId nor GalleryId matches EF's Id or ClassNameId key convention, and there is no
    /// Key attribute, so the key has to be configured for the model.
    /// </summary>
    public class GalerieBilderMap
    {
        public long ImageId { get; set; }
        public long GalleryId { get; set; }
        /// <summary>
        /// AddedDate is nullable, so a mapping row may carry no date at all.
        /// </summary>
        public Nullable<System.DateTime> AddedDate { get; set; }
    
        public virtual BilderGalerie BilderGalerie { get; set; }
        public virtual BilderKatalog BilderKatalog { get; set; }
    }

    public class Gesellschaftsformen
    {
        public Gesellschaftsformen()
        {
            this.Mandanten = new HashSet<Mandanten>();
            this.Rechtsform = new HashSet<Rechtsform>();
            this.SuSaPruefregeln = new HashSet<SuSaPruefregeln>();
        }

        public long ID { get; set; }
        public string Gesellschaftsform { get; set; }
    
        public virtual ICollection<Mandanten> Mandanten { get; set; }
        public virtual ICollection<Rechtsform> Rechtsform { get; set; }
        public virtual ICollection<SuSaPruefregeln> SuSaPruefregeln { get; set; }
    }

    public class GlobalConfig
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Beschreibung { get; set; }
        /// <summary>
        /// Wert is kept as a string whatever the setting means, so readers must parse it
        /// themselves.
        /// </summary>
        public string Wert { get; set; }
        /// <summary>
        /// Status and IstDebugParameter are non-nullable bools and read false on a new object until
        /// set.
        /// </summary>
        public bool Status { get; set; }
        public bool IstDebugParameter { get; set; }
    }

    /// <summary>
    /// Anwender and Anwendung are plain strings, not navigations. Inside this class the name
    /// Anwender means the string property, not the entity class, so log rows have no relationship
    /// to user rows.
    /// </summary>
    public class GlobalLogging
    {
        public long Id { get; set; }
        public System.DateTime Datum { get; set; }
        public string Anwendung { get; set; }
        public string Anwender { get; set; }
        public string Thema { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// Gruppierung is optional; entries written without it hold null.
        /// </summary>
        public Nullable<long> Gruppierung { get; set; }
    }

    /// <summary>
    /// ParserId is non-nullable, so every check row must point at a Parser, while DatumCheck may be
    /// null. FileCabinetId and DocumentId are strings, not numeric ids.
    /// </summary>
    public class GlobalLoggingParserCheck
    {
        public long Id { get; set; }
        public string FileCabinetId { get; set; }
        public string DocumentId { get; set; }
        public long ParserId { get; set; }
        public Nullable<System.DateTime> DatumCheck { get; set; }
        public string Herkunft { get; set; }
        public string DateiName { get; set; }
        /// <summary>
        /// Hashwert is stored as text; nothing in this class computes or compares it.
        /// </summary>
        public string Hashwert { get; set; }
    
        public virtual Parser Parser { get; set; }
    }

    /// <summary>
    /// MandantId and ParserId are both required. Vergleichswert is free text, and this class
    /// doesn't say how it is compared.
    /// </summary>
    public class ImportHistory
    {
        public long Id { get; set; }
        public long MandantId { get; set; }
        public long ParserId { get; set; }
        public System.DateTime Datum { get; set; }
        public string Vergleichswert { get; set; }
    
        public virtual Mandanten Mandanten { get; set; }
        public virtual Parser Parser { get; set; }
    }

    public class KontenKategorie
    {
        public KontenKategorie()
        {
            this.Konten_Standard = new HashSet<Konten_Standard>();
        }

        public long ID { get; set; }
        /// <summary>
        /// C# forbids a member with the same name as its enclosing type, which rules out a property
        /// called KontenKategorie here; the same holds for Rechtsform1 below.
        /// </summary>
        public string KontenKategorie1 { get; set; }
    
        public virtual ICollection<Konten_Standard> Konten_Standard { get; set; }
    }

    public class KontenrahmenKonten
    {
        public long Id { get; set; }
        public long KontenrahmenId { get; set; }
        public int Kontonummer { get; set; }
        public string AbfrageKuerzel { get; set; }
        public string Beschreibung { get; set; }
    
        public virtual Kontenrahmen Kontenrahmen { get; set; }
    }

    /// <summary>
    /// Relates an account range in one Kontenrahmen (the _KR_A members) to a range in another
    /// (_KR_B). Both framework ids are required, but each Von and Bis bound is a nullable int and
    /// may be missing.
    /// </summary>
    public class Kontenrahmenuebersetzer
    {
        public long ID { get; set; }
        public Nullable<int> Konto_Von_KR_A { get; set; }
        public Nullable<int> Konto_Bis_KR_A { get; set; }
        public string Bezeichnung_KR_A { get; set; }
        public Nullable<int> Konto_Von_KR_B { get; set; }
        public Nullable<int> Konto_Bis_KR_B { get; set; }
        public string Bezeichnung_KR_B { get; set; }
        public long KontenrahmenID_KR_A { get; set; }
        public long KontenrahmenID_KR_B { get; set; }
    
        /// <summary>
        /// The row references two Kontenrahmen ids, so it needs two navigations to that type. The
        /// class itself doesn't tie Kontenrahmen or Kontenrahmen1 to the A or B side, so check the
        /// model mapping before relying on either.
        /// </summary>
        public virtual Kontenrahmen Kontenrahmen { get; set; }
        public virtual Kontenrahmen Kontenrahmen1 { get; set; }
    }

    public class Konten_Property
    {
        public long ID { get; set; }
        public string Property { get; set; }
        public string Beschreibung { get; set; }
    }

    /// <summary>
    /// A standard account with four non-nullable ids (KontorahmenID, KontenartID, StandardID,
    /// KontenKategorieID). VerdichtungskontoID is the only nullable id, so it is the one link an
    /// account may lack.
    /// </summary>
    public class Konten_Standard
    {
        public Konten_Standard()
        {
            this.Konten_Standard1 = new HashSet<Konten_Standard>();
            this.StandardKontoZuordnungECommerce = new HashSet<StandardKontoZuordnungECommerce>();
            this.UnterkontenVerbindung = new HashSet<UnterkontenVerbindung>();
            this.UnterkontenVerbindung1 = new HashSet<UnterkontenVerbindung>();
        }

        public long ID { get; set; }
        public int KontoNR { get; set; }
        public string Bezeichnung { get; set; }
        public string Kurzbezeichnung { get; set; }
        public Nullable<long> VerdichtungskontoID { get; set; }
        public long KontorahmenID { get; set; }
        public long KontenartID { get; set; }
        public long StandardID { get; set; }
        public long KontenKategorieID { get; set; }
    
        /// <summary>
        /// Konten_Standard1 and Konten_Standard2 are the collection side and the single side of a
        /// relationship between this class and itself.
        /// </summary>
        public virtual ICollection<Konten_Standard> Konten_Standard1 { get; set; }
        public virtual Konten_Standard Konten_Standard2 { get; set; }
        public virtual KontenKategorie KontenKategorie { get; set; }
        public virtual Kontenrahmen Kontenrahmen { get; set; }
        public virtual Kontoarten Kontoarten { get; set; }
        public virtual StandardKontenrahmen StandardKontenrahmen { get; set; }
        public virtual ICollection<StandardKontoZuordnungECommerce> StandardKontoZuordnungECommerce { get; set; }
        /// <summary>
        /// Two collections of UnterkontenVerbindung mean that type refers to Konten_Standard
        /// through two separate relationships; the numeric suffix alone doesn't say which is which.
        /// </summary>
        public virtual ICollection<UnterkontenVerbindung> UnterkontenVerbindung { get; set; }
        public virtual ICollection<UnterkontenVerbindung> UnterkontenVerbindung1 { get; set; }
    }

    public class Kontoarten
    {
        public Kontoarten()
        {
            this.BuchungsschluesselZuordnung = new HashSet<BuchungsschluesselZuordnung>();
            this.Konten_Standard = new HashSet<Konten_Standard>();
            this.KontenZuordnung = new HashSet<KontenZuordnung>();
        }

        public long Id { get; set; }
        public string Name { get; set; }
        public string Kuerzel { get; set; }
    
        public virtual ICollection<BuchungsschluesselZuordnung> BuchungsschluesselZuordnung { get; set; }
        public virtual ICollection<Konten_Standard> Konten_Standard { get; set; }
        public virtual ICollection<KontenZuordnung> KontenZuordnung { get; set; }
    }

    /// <summary>
    /// All-text shape with no id and no navigation properties. Kontenrahmen, Kontoart and
    /// Kontokathegorie are strings here, not entities, and KontoNR is a string although
    /// Konten_Standard stores it as an int. With no Id-like property and no Key attribute, EF
    /// conventions find no key.
    /// </summary>
    public class Kontorehmen
    {
        public string KontoNR { get; set; }
        public string Bezeichnung { get; set; }
        public string Kurzbezeichnung { get; set; }
        public Nullable<int> Verdichtungskonto { get; set; }
        public string Kontenrahmen { get; set; }
        public string Kontoart { get; set; }
        public string Rahmenbezeichnung { get; set; }
        public string Kontokathegorie { get; set; }
    }

    /// <summary>
    /// DatumVon and DatumBis are both required, and whether DatumBis counts as inclusive is not
    /// settled here. voll and halb1 are required decimals, while halb2, halb3 and ZwischenSatz may
    /// be null.
    /// </summary>
    public class LaenderSteuersaetze
    {
        public long Id { get; set; }
        public long LaenderId { get; set; }
        public System.DateTime DatumVon { get; set; }
        public System.DateTime DatumBis { get; set; }
        public decimal voll { get; set; }
        public decimal halb1 { get; set; }
        public Nullable<decimal> halb2 { get; set; }
        public Nullable<decimal> halb3 { get; set; }
        public Nullable<decimal> ZwischenSatz { get; set; }
    
        public virtual Laender Laender { get; set; }
    }

    public class LohnartenEinheit
    {
        public LohnartenEinheit()
        {
            this.Lohnarten = new HashSet<Lohnarten>();
        }

        public long Id { get; set; }
        public string Bezeichnung { get; set; }
    
        public virtual ICollection<Lohnarten> Lohnarten { get; set; }
    }

    /// <summary>
    /// A named list tied to one Mandanten row; Mandanten_Lohnarten entries join it through their
    /// nullable LohnartenListeId.
    /// </summary>
    public class LohnartenListe
    {
        public LohnartenListe()
        {
            this.Mandanten_Lohnarten = new HashSet<Mandanten_Lohnarten>();
        }

        public long Id { get; set; }
        public long MandantenId { get; set; }
        public string Name { get; set; }
        public string Bemerkung { get; set; }
    
        public virtual Mandanten Mandanten { get; set; }
        public virtual ICollection<Mandanten_Lohnarten> Mandanten_Lohnarten { get; set; }
    }

    /// <summary>
    /// Each flag is nullable and so has three states: true, false and null. Code reading it must
    /// decide what null means. The class has only an Id and no navigation property.
    /// </summary>
    public class MandantenBuchungsarten
    {
        public long Id { get; set; }
        public Nullable<bool> hatFibu { get; set; }
        public Nullable<bool> hatLohn { get; set; }
        public Nullable<bool> hatSteuern { get; set; }
    }

    /// <summary>
    /// Dated spans with two framework ids held as plain longs and no Kontenrahmen navigation, so
    /// loading the framework itself needs a separate query.
    /// </summary>
    public class MandantenKontenrahmenVerlauf
    {
        public long Id { get; set; }
        public long MandantenId { get; set; }
        public System.DateTime DatumVon { get; set; }
        public System.DateTime DatumBis { get; set; }
        public long KontenrahmenId { get; set; }
        public long AddisonKontenrahmenId { get; set; }
    
        public virtual Mandanten Mandanten { get; set; }
    }

    public class MandantenKontonummern
    {
        public long Id { get; set; }
        public long MandantenId { get; set; }
        /// <summary>
        /// Kontonummer is a string here, unlike the int account numbers elsewhere. Leading zeros
        /// and non-digits survive, but numeric comparison needs parsing.
        /// </summary>
        public string Kontonummer { get; set; }
        public string Bemerkung { get; set; }
    
        public virtual Mandanten Mandanten { get; set; }
    }

    /// <summary>
    /// Joins a CloudAccounts row to a Mandanten row, and is itself the parent of
    /// Parser_MandantenCloudAccount entries, which attach parsers to that pairing.
    /// </summary>
    public class Mandanten_CloudAccount
    {
        public Mandanten_CloudAccount()
        {
            this.Parser_MandantenCloudAccount = new HashSet<Parser_MandantenCloudAccount>();
        }

        public long Id { get; set; }
        public long CloudAccountsId { get; set; }
        public long MandantenId { get; set; }
        public string MandantUrsprungsKurzname { get; set; }
    
        public virtual CloudAccounts CloudAccounts { get; set; }
        public virtual Mandanten Mandanten { get; set; }
        public virtual ICollection<Parser_MandantenCloudAccount> Parser_MandantenCloudAccount { get; set; }
    }

    /// <summary>
    /// Join row between Mandanten and Laender that also carries a UmsatzSteuerId string for that
    /// pair.
    /// </summary>
    public class Mandanten_Laender
    {
        public long Id { get; set; }
        public long MandantenId { get; set; }
        public long LaenderId { get; set; }
        public string UmsatzSteuerId { get; set; }
    
        public virtual Laender Laender { get; set; }
        public virtual Mandanten Mandanten { get; set; }
    }

    public class Mandanten_Lohnarten
    {
        public long Id { get; set; }
        public long MandantId { get; set; }
        public long LohnartId { get; set; }
        /// <summary>
        /// Sortierung and LohnartenListeId are nullable, so an entry can exist outside any list and
        /// without a position; sorting code must place nulls itself.
        /// </summary>
        public Nullable<int> Sortierung { get; set; }
        public Nullable<long> LohnartenListeId { get; set; }
    
        public virtual Lohnarten Lohnarten { get; set; }
        public virtual LohnartenListe LohnartenListe { get; set; }
        public virtual Mandanten Mandanten { get; set; }
    }

    /// <summary>
    /// Ties a Mandanten row to a DateiSysteme row with a path and login fields. Status is nullable,
    /// so readers face true, false or null.
    /// </summary>
    public class Mandant_DateiSysteme
    {
        public long Id { get; set; }
        public long MandantId { get; set; }
        public string KurzName { get; set; }
        public string Beschreibung { get; set; }
        public long DateiSystemId { get; set; }
        public string Pfad { get; set; }
        public string Login { get; set; }
        public string Passwort { get; set; }
        public Nullable<bool> Status { get; set; }
    
        public virtual DateiSysteme DateiSysteme { get; set; }
        public virtual Mandanten Mandanten { get; set; }
    }

    public class ParserArten
    {
        public ParserArten()
        {
            this.Parser = new HashSet<Parser>();
        }

        public long Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Status is nullable here but a plain bool in ParserGruppen, so code filtering both by
        /// status has to treat null separately for ParserArten.
        /// </summary>
        public Nullable<bool> Status { get; set; }
    
        public virtual ICollection<Parser> Parser { get; set; }
    }

    public class ParserGruppen
    {
        public ParserGruppen()
        {
            this.Parser = new HashSet<Parser>();
        }

        public long Id { get; set; }
        public string Name { get; set; }
        public bool Status { get; set; }
    
        public virtual ICollection<Parser> Parser { get; set; }
    }

    /// <summary>
    /// Each row adds one Merkmal string to a Parser, so a parser with several values has several
    /// rows.
    /// </summary>
    public class ParserMerkmale
    {
        public long Id { get; set; }
        public long ParserId { get; set; }
        public string Merkmal { get; set; }
    
        public virtual Parser Parser { get; set; }
    }

    public class ParserNotizen
    {
        public long Id { get; set; }
        public System.DateTime Datum { get; set; }
        public long AnwenderId { get; set; }
        public long Parser_MandantenCloudAccountId { get; set; }
        public bool StatusChange { get; set; }
        public string Notiz { get; set; }
    
        public virtual Anwender Anwender { get; set; }
        public virtual Parser_MandantenCloudAccount Parser_MandantenCloudAccount { get; set; }
    }

    /// <summary>
    /// Settings for running one Parser under one Mandanten_CloudAccount. The connection fields are
    /// optional strings; only ParserId, MandantenCloudAccountId, ohneBerechnung and Status hold
    /// values that can't be null.
    /// </summary>
    public class Parser_MandantenCloudAccount
    {
        public Parser_MandantenCloudAccount()
        {
            this.ParserNotizen = new HashSet<ParserNotizen>();
        }

        public long Id { get; set; }
        public long ParserId { get; set; }
        public long MandantenCloudAccountId { get; set; }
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
        /// <summary>
        /// LetzteAusfuehrungVon and LetzteAusfuehrungBis stay null until a value is written, so
        /// readers must handle a row with no recorded span. TageVersatz is likewise nullable.
        /// </summary>
        public Nullable<System.DateTime> LetzteAusfuehrungVon { get; set; }
        public Nullable<System.DateTime> LetzteAusfuehrungBis { get; set; }
        public Nullable<long> TageVersatz { get; set; }
        /// <summary>
        /// IstApi is nullable, so callers must choose how to treat null.
        /// </summary>
        public Nullable<bool> IstApi { get; set; }
        public bool Status { get; set; }
    
        public virtual Mandanten_CloudAccount Mandanten_CloudAccount { get; set; }
        public virtual Parser Parser { get; set; }
        public virtual ICollection<ParserNotizen> ParserNotizen { get; set; }
        /// <summary>
        /// Two single-valued navigations to this same class with no matching id property in the
        /// class; which ends they represent comes from the model mapping, not from these names.
        /// </summary>
        public virtual Parser_MandantenCloudAccount Parser_MandantenCloudAccount1 { get; set; }
        public virtual Parser_MandantenCloudAccount Parser_MandantenCloudAccount2 { get; set; }
    }

    public class Rechtsform
    {
        public Rechtsform()
        {
            this.SuSaPruefregeln = new HashSet<SuSaPruefregeln>();
        }

        public long id { get; set; }
        public string Rechtsform1 { get; set; }
        /// <summary>
        /// GeselschaftsformID is nullable, so the Gesellschaftsformen navigation may be null on a
        /// loaded row.
        /// </summary>
        public Nullable<long> GeselschaftsformID { get; set; }
        public Nullable<bool> EURZulaessig { get; set; }
    
        public virtual Gesellschaftsformen Gesellschaftsformen { get; set; }
        public virtual ICollection<SuSaPruefregeln> SuSaPruefregeln { get; set; }
    }

    public class SayHelloAktionen
    {
        public SayHelloAktionen()
        {
            this.SayHelloEvents = new HashSet<SayHelloEvents>();
        }

        public long Id { get; set; }
        public string Name { get; set; }
        public string Beschreibung { get; set; }
        public bool Status { get; set; }
        public string Nachricht { get; set; }
    
        public virtual ICollection<SayHelloEvents> SayHelloEvents { get; set; }
    }

    public class SayHelloDateien
    {
        public long Id { get; set; }
        public long SayHelloTicketId { get; set; }
        public string DateiName { get; set; }
        /// <summary>
        /// DateiInhalt holds the whole file as a byte array. As a scalar property it is loaded by
        /// every query that materializes this entity, so listing files also loads their contents.
        /// </summary>
        public byte[] DateiInhalt { get; set; }
    
        public virtual SayHelloTickets SayHelloTickets { get; set; }
    }

    /// <summary>
    /// Records one action on a ticket by one user. TicketId and AktionId don't follow the
    /// NavigationName plus Id pattern of SayHelloTickets and SayHelloAktionen, so EF6 conventions
    /// alone won't pair them.
    /// </summary>
    public class SayHelloEvents
    {
        public long Id { get; set; }
        public long TicketId { get; set; }
        public long AnwenderId { get; set; }
        public long AktionId { get; set; }
        public System.DateTime EventDatum { get; set; }
        public bool Status { get; set; }
    
        public virtual Anwender Anwender { get; set; }
        public virtual SayHelloAktionen SayHelloAktionen { get; set; }
        public virtual SayHelloTickets SayHelloTickets { get; set; }
    }

    public class SayHelloKategorien
    {
        public SayHelloKategorien()
        {
            this.Anwender_SayHelloKategorien = new HashSet<Anwender_SayHelloKategorien>();
            this.SayHelloTickets = new HashSet<SayHelloTickets>();
        }

        public long Id { get; set; }
        public string KategorieName { get; set; }
        public string KategorieBeschreibung { get; set; }
        public bool istFehlerKategorie { get; set; }
        public bool Status { get; set; }
    
        public virtual ICollection<Anwender_SayHelloKategorien> Anwender_SayHelloKategorien { get; set; }
        public virtual ICollection<SayHelloTickets> SayHelloTickets { get; set; }
    }

    /// <summary>
    /// A message stores its text twice, as NachrichtRtfFormat and as Nachricht; nothing here keeps
    /// the two in step. TeamId sits beside the Teams navigation.
    /// </summary>
    public class SayHelloNachrichten
    {
        public SayHelloNachrichten()
        {
            this.Anwender_SayHelloNachrichten = new HashSet<Anwender_SayHelloNachrichten>();
        }

        public long Id { get; set; }
        public long AnwenderId { get; set; }
        public long TeamId { get; set; }
        public System.DateTime Datum { get; set; }
        public string NachrichtRtfFormat { get; set; }
        public string Nachricht { get; set; }
    
        public virtual Anwender Anwender { get; set; }
        public virtual ICollection<Anwender_SayHelloNachrichten> Anwender_SayHelloNachrichten { get; set; }
        public virtual Teams Teams { get; set; }
    }

    public class SayHelloNachrichtenVerkehr
    {
        public long Id { get; set; }
        public System.DateTime Datum { get; set; }
        public long AnwenderId { get; set; }
        public long SayHelloTicketId { get; set; }
        public string Nachricht { get; set; }
        /// <summary>
        /// Gelesen is required and starts false on a new object.
        /// </summary>
        public bool Gelesen { get; set; }
    
        public virtual Anwender Anwender { get; set; }
        public virtual SayHelloTickets SayHelloTickets { get; set; }
    }

    public class SayHelloTickets
    {
        public SayHelloTickets()
        {
            this.Anwender_SayHelloTickets = new HashSet<Anwender_SayHelloTickets>();
            this.SayHelloDateien = new HashSet<SayHelloDateien>();
            this.SayHelloEvents = new HashSet<SayHelloEvents>();
            this.SayHelloNachrichtenVerkehr = new HashSet<SayHelloNachrichtenVerkehr>();
        }

        public long Id { get; set; }
        public long AnwenderId { get; set; }
        public long SayHelloKategorieId { get; set; }
        public System.DateTime Datum { get; set; }
        public string NachrichtRtfFormat { get; set; }
        public string Nachricht { get; set; }
        public bool Erledigt { get; set; }
        /// <summary>
        /// AnwenderId is required while BearbeiterId is nullable, so one of the two Anwender
        /// navigations below can be null on a loaded ticket. The class doesn't say which navigation
        /// maps to which id.
        /// </summary>
        public Nullable<long> BearbeiterId { get; set; }
    
        public virtual Anwender Anwender { get; set; }
        public virtual Anwender Anwender1 { get; set; }
        public virtual ICollection<Anwender_SayHelloTickets> Anwender_SayHelloTickets { get; set; }
        public virtual ICollection<SayHelloDateien> SayHelloDateien { get; set; }
        public virtual ICollection<SayHelloEvents> SayHelloEvents { get; set; }
        public virtual SayHelloKategorien SayHelloKategorien { get; set; }
        public virtual ICollection<SayHelloNachrichtenVerkehr> SayHelloNachrichtenVerkehr { get; set; }
    }

    public class StandardKontenrahmen
    {
        public StandardKontenrahmen()
        {
            this.Konten_Standard = new HashSet<Konten_Standard>();
        }

        public long ID { get; set; }
        public string Standardbezeichnung { get; set; }
    
        public virtual ICollection<Konten_Standard> Konten_Standard { get; set; }
    }

    public class StandardKontoZuordnungECommerce
    {
        public long id { get; set; }
        public string Property { get; set; }
        /// <summary>
        /// Konten_StandardID is nullable, so a Property string may have no standard account and the
        /// navigation below may be null.
        /// </summary>
        public Nullable<long> Konten_StandardID { get; set; }
    
        public virtual Konten_Standard Konten_Standard { get; set; }
    }

    /// <summary>
    /// Per-Mandanten mapping from the Fremdbezeichnung_kurz and Fremdbezeichnung_Lang strings to a
    /// required decimal Steuersatz, a key string and a nullable int account.
    /// </summary>
    public class SteuerschluesselZuordnung
    {
        public long ID { get; set; }
        public long MandantenId { get; set; }
        public string Fremdbezeichnung_kurz { get; set; }
        public string Fremdbezeichnung_Lang { get; set; }
        public decimal Steuersatz { get; set; }
        public string AddisonSteuerschluessel { get; set; }
        public Nullable<int> AddisonKonto { get; set; }
    
        public virtual Mandanten Mandanten { get; set; }
    }

    /// <summary>
    /// Only KontenrahmenID and FarbeID are required ids. RechtsformID, GesellschaftsformID,
    /// AddMandantenID and ErsatzFuerPruefung are nullable, so Rechtsform and Gesellschaftsformen
    /// may be null.
    /// </summary>
    public class SuSaPruefregeln
    {
        public long ID { get; set; }
        public long KontenrahmenID { get; set; }
        /// <summary>
        /// KontoVon and KontoBis are longs, wider than the int account numbers elsewhere. An int
        /// always fits, but a long above int.MaxValue (2147483647) can't go back into an int
        /// account field.
        /// </summary>
        public long KontoVon { get; set; }
        public long KontoBis { get; set; }
        public string Pruefung { get; set; }
        public long FarbeID { get; set; }
        public string Kommentar { get; set; }
        public bool Pflichtpruefung { get; set; }
        public Nullable<long> AddMandantenID { get; set; }
        public Nullable<long> ErsatzFuerPruefung { get; set; }
        /// <summary>
        /// Gewinnermittlung is free text; nothing in this class restricts its values.
        /// </summary>
        public string Gewinnermittlung { get; set; }
        public Nullable<long> RechtsformID { get; set; }
        public Nullable<long> GesellschaftsformID { get; set; }
    
        public virtual Farben Farben { get; set; }
        public virtual Gesellschaftsformen Gesellschaftsformen { get; set; }
        public virtual Kontenrahmen Kontenrahmen { get; set; }
        public virtual Rechtsform Rechtsform { get; set; }
    }

    /// <summary>
    /// Syntax and Formel are stored as plain strings; this class neither parses nor evaluates them.
    /// </summary>
    public class SuSaRechnenregeln
    {
        public long ID { get; set; }
        public string Syntax { get; set; }
        public string Formel { get; set; }
    }

    /// <summary>
    /// A team links member assignments, messages, checklist assignments, check statuses and
    /// document assignments, each seeded empty in the constructor.
    /// </summary>
    public class Teams
    {
        public Teams()
        {
            this.Anwender_Teams = new HashSet<Anwender_Teams>();
            this.SayHelloNachrichten = new HashSet<SayHelloNachrichten>();
            this.TeamsChecklisten_Teams = new HashSet<TeamsChecklisten_Teams>();
            this.TeamsChecklistenCheckStatus = new HashSet<TeamsChecklistenCheckStatus>();
            this.TeamsDokumente_Teams = new HashSet<TeamsDokumente_Teams>();
        }

        public long Id { get; set; }
        public string Name { get; set; }
    
        public virtual ICollection<Anwender_Teams> Anwender_Teams { get; set; }
        public virtual ICollection<SayHelloNachrichten> SayHelloNachrichten { get; set; }
        public virtual ICollection<TeamsChecklisten_Teams> TeamsChecklisten_Teams { get; set; }
        public virtual ICollection<TeamsChecklistenCheckStatus> TeamsChecklistenCheckStatus { get; set; }
        public virtual ICollection<TeamsDokumente_Teams> TeamsDokumente_Teams { get; set; }
    }

    public class TeamsChecklisten
    {
        public TeamsChecklisten()
        {
            this.TeamsChecklisten_Teams = new HashSet<TeamsChecklisten_Teams>();
            this.TeamsChecklisten1 = new HashSet<TeamsChecklisten>();
            this.TeamsChecklistenCheckStatus = new HashSet<TeamsChecklistenCheckStatus>();
        }

        public long Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Sortierung is a non-nullable int, so new entries start at 0 and tie until a value is
        /// set.
        /// </summary>
        public int Sortierung { get; set; }
        /// <summary>
        /// ParentId is a non-nullable long, so a top-level entry must still hold some number, and
        /// the class doesn't say which. TeamsChecklisten1 and TeamsChecklisten2 are the collection
        /// and single sides of a relationship with itself.
        /// </summary>
        public long ParentId { get; set; }
        public string ExtraText { get; set; }
        public bool Checkbox { get; set; }
        /// <summary>
        /// Wochentage is free text; its format isn't checked here.
        /// </summary>
        public string Wochentage { get; set; }
        public bool TeamsAufgabe { get; set; }
        public bool Status { get; set; }
    
        public virtual ICollection<TeamsChecklisten_Teams> TeamsChecklisten_Teams { get; set; }
        public virtual ICollection<TeamsChecklisten> TeamsChecklisten1 { get; set; }
        public virtual TeamsChecklisten TeamsChecklisten2 { get; set; }
        public virtual ICollection<TeamsChecklistenCheckStatus> TeamsChecklistenCheckStatus { get; set; }
    }
}
