// Code-Abbildung der drei EF6-Kontexte in Stelle der fehlenden EDMX-Dateien (Datenbank-zuerst): Tabellen heißen wie die
// Klassen, die Fremdschlüssel sind die vorhandenen Id-Eigenschaften, die Sichten ohne Id-Spalte bekommen als Schlüssel
// ihre Spalten, die nicht NULL sein können (wie der EDMX-Designer). Navigationen ohne eigene Fremdschlüssel-Spalte bleiben
// unabgebildet (Ignore).
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;

namespace Ralvitix.DataCS.ZALLABEX
{
    /// <summary>
    /// Configures the entity classes of the ZALLABEX namespace. The same class name appears again
    /// in the two namespaces below, and each block touches only the classes of its own namespace.
    /// So a name such as Parser or Lohnarten means a different class in each block, with its own
    /// rules.
    /// </summary>
    internal static class Abbildung
    {
        /// <summary>
        /// Applies every relation, ignored property and explicit key to the builder it is given.
        /// EF6 builds the model from this once per context type and caches it for the life of the
        /// process, so an edit here takes effect only after a restart. The calls are grouped in
        /// three parts: relations first, then properties left out of the model, then keys for
        /// classes that have no plain Id property.
        /// </summary>
        internal static void Anwenden(DbModelBuilder mb)
        {
            // Without this, EF6 would look each entity up in a table with a pluralized name, for
            // example Parser in Parsers. With the convention removed, Parser reads the table
            // Parser.
            mb.Conventions.Remove<PluralizingTableNameConvention>();
            // Each relation line names four things: the dependent class, its navigation to the
            // principal, the principal's inverse collection, and the dependent's key property.
            // Names such as KlassifizierungsID match none of EF6's foreign-key naming conventions.
            // Without HasForeignKey, EF would build an independent association and query a column
            // named after the navigation instead. HasOptional only accepts a nullable key property
            // such as int?, so making a relation optional also means changing the property type.
            mb.Entity<Einarbeitung_Video>().HasOptional(x => x.Einarbeitung_Klassifizierung).WithMany(x => x.Einarbeitung_Video).HasForeignKey(x => x.KlassifizierungsID);
            mb.Entity<Einarbeitung_Conct_Video_Modulplan>().HasOptional(x => x.Einarbeitung_Modulplan).WithMany(x => x.Einarbeitung_Conct_Video_Modulplan).HasForeignKey(x => x.ModulplanID);
            mb.Entity<Einarbeitung_Conct_Video_Modulplan>().HasOptional(x => x.Einarbeitung_Video).WithMany(x => x.Einarbeitung_Conct_Video_Modulplan).HasForeignKey(x => x.VideoID);
            mb.Entity<Einarbeitung_Modulplan>().HasOptional(x => x.Einarbeitung_Modulname).WithMany(x => x.Einarbeitung_Modulplan).HasForeignKey(x => x.ModulnameID);
            // A day plan's employee is an Anwender reached through MitarbeiterID. Both links of a
            // day plan are optional, so a plan can be stored with neither an employee nor a module
            // plan set.
            mb.Entity<Einarbeitung_Tagesplan>().HasOptional(x => x.Anwender).WithMany(x => x.Einarbeitung_Tagesplan).HasForeignKey(x => x.MitarbeiterID);
            mb.Entity<Einarbeitung_Tagesplan>().HasOptional(x => x.Einarbeitung_Modulplan).WithMany(x => x.Einarbeitung_Tagesplan).HasForeignKey(x => x.ModulplanID);
            // Self-reference on Anwender: Anwender2 is the user named by VertretungId, and
            // Anwender1 collects every user whose VertretungId points at this one. For example, if
            // user 7 has VertretungId 3, then user 7's Anwender2 is user 3, and user 3's Anwender1
            // contains user 7. A user without a deputy has VertretungId null.
            mb.Entity<Anwender>().HasOptional(x => x.Anwender2).WithMany(x => x.Anwender1).HasForeignKey(x => x.VertretungId);
            mb.Entity<Anwender>().HasOptional(x => x.Essengruppen).WithMany(x => x.Anwender).HasForeignKey(x => x.EssenGruppenId);
            mb.Entity<Anwender>().HasOptional(x => x.Firmen).WithMany(x => x.Anwender).HasForeignKey(x => x.FirmenId);
            // A check-status row always belongs to one user and one checklist, while its team may
            // be missing. Under EF6's default conventions the two required links also carry
            // cascade delete. Deleting a user or a checklist through the context therefore also
            // deletes its check-status rows that are loaded.
            mb.Entity<TeamsChecklistenCheckStatus>().HasRequired(x => x.Anwender).WithMany(x => x.TeamsChecklistenCheckStatus).HasForeignKey(x => x.AnwenderId);
            mb.Entity<TeamsChecklistenCheckStatus>().HasOptional(x => x.Teams).WithMany(x => x.TeamsChecklistenCheckStatus).HasForeignKey(x => x.TeamsId);
            mb.Entity<TeamsChecklistenCheckStatus>().HasRequired(x => x.TeamsChecklisten).WithMany(x => x.TeamsChecklistenCheckStatus).HasForeignKey(x => x.TeamsChecklistenId);
            // Checklists form a tree through ParentId: TeamsChecklisten2 is the parent and
            // TeamsChecklisten1 holds the children. Because the relation is required, every
            // checklist saved through this context must carry a ParentId that names an existing
            // checklist row.
            mb.Entity<TeamsChecklisten>().HasRequired(x => x.TeamsChecklisten2).WithMany(x => x.TeamsChecklisten1).HasForeignKey(x => x.ParentId);
            // Link tables such as TeamsChecklisten_Teams join two required references, here a team
            // and a checklist, so each row ties together exactly one of each. The collections on
            // both principals let code walk from a team to its checklists and back.
            mb.Entity<TeamsChecklisten_Teams>().HasRequired(x => x.Teams).WithMany(x => x.TeamsChecklisten_Teams).HasForeignKey(x => x.TeamsId);
            mb.Entity<TeamsChecklisten_Teams>().HasRequired(x => x.TeamsChecklisten).WithMany(x => x.TeamsChecklisten_Teams).HasForeignKey(x => x.TeamsChecklistenId);
            mb.Entity<TeamsDokumente_Teams>().HasRequired(x => x.Teams).WithMany(x => x.TeamsDokumente_Teams).HasForeignKey(x => x.TeamsId);
            mb.Entity<TeamsDokumente_Teams>().HasRequired(x => x.TeamsDokumente).WithMany(x => x.TeamsDokumente_Teams).HasForeignKey(x => x.TeamsDokumenteId);
            // The author of a message is mapped with WithMany() and no collection, because
            // Anwender.SayHelloNachrichten is left out of the model further down. A message
            // therefore knows its author, but a user has no mapped list of the messages they
            // wrote. The team of a message goes through TeamId.
            mb.Entity<SayHelloNachrichten>().HasRequired(x => x.Anwender).WithMany().HasForeignKey(x => x.AnwenderId);
            mb.Entity<SayHelloNachrichten>().HasRequired(x => x.Teams).WithMany(x => x.SayHelloNachrichten).HasForeignKey(x => x.TeamId);
            // The per-user rows for a message are a separate relation from the author link above,
            // keyed to the message by the singular SayHelloNachrichtId. So one message has exactly
            // one author but can have any number of these user rows.
            mb.Entity<Anwender_SayHelloNachrichten>().HasRequired(x => x.Anwender).WithMany(x => x.Anwender_SayHelloNachrichten).HasForeignKey(x => x.AnwenderId);
            mb.Entity<Anwender_SayHelloNachrichten>().HasRequired(x => x.SayHelloNachrichten).WithMany(x => x.Anwender_SayHelloNachrichten).HasForeignKey(x => x.SayHelloNachrichtId);
            mb.Entity<Anwender_Teams>().HasRequired(x => x.Anwender).WithMany(x => x.Anwender_Teams).HasForeignKey(x => x.AnwenderId);
            mb.Entity<Anwender_Teams>().HasRequired(x => x.Teams).WithMany(x => x.Anwender_Teams).HasForeignKey(x => x.TeamId);
            mb.Entity<SayHelloNachrichtenVerkehr>().HasRequired(x => x.Anwender).WithMany(x => x.SayHelloNachrichtenVerkehr).HasForeignKey(x => x.AnwenderId);
            mb.Entity<SayHelloNachrichtenVerkehr>().HasRequired(x => x.SayHelloTickets).WithMany(x => x.SayHelloNachrichtenVerkehr).HasForeignKey(x => x.SayHelloTicketId);
            // A ticket points at two users: Anwender through AnwenderId, which is always set, and
            // Anwender1 through BearbeiterId, which may be null. Only the second has an inverse
            // collection, SayHelloTickets1, because Anwender.SayHelloTickets is ignored below. For
            // example, a ticket with AnwenderId 5 and BearbeiterId 9 appears in user 9's
            // SayHelloTickets1, but in no collection of user 5.
            mb.Entity<SayHelloTickets>().HasRequired(x => x.Anwender).WithMany().HasForeignKey(x => x.AnwenderId);
            mb.Entity<SayHelloTickets>().HasOptional(x => x.Anwender1).WithMany(x => x.SayHelloTickets1).HasForeignKey(x => x.BearbeiterId);
            mb.Entity<SayHelloTickets>().HasRequired(x => x.SayHelloKategorien).WithMany(x => x.SayHelloTickets).HasForeignKey(x => x.SayHelloKategorieId);
            mb.Entity<Anwender_SayHelloKategorien>().HasRequired(x => x.Anwender).WithMany(x => x.Anwender_SayHelloKategorien).HasForeignKey(x => x.AnwenderId);
            mb.Entity<Anwender_SayHelloKategorien>().HasRequired(x => x.SayHelloKategorien).WithMany(x => x.Anwender_SayHelloKategorien).HasForeignKey(x => x.SayHelloKategorieId);
            // An event needs a user, an action and a ticket, joined through AnwenderId, AktionId
            // and TicketId. A ticket's events, files and message traffic all depend on it through
            // required links.
            mb.Entity<SayHelloEvents>().HasRequired(x => x.Anwender).WithMany(x => x.SayHelloEvents).HasForeignKey(x => x.AnwenderId);
            mb.Entity<SayHelloEvents>().HasRequired(x => x.SayHelloAktionen).WithMany(x => x.SayHelloEvents).HasForeignKey(x => x.AktionId);
            mb.Entity<SayHelloEvents>().HasRequired(x => x.SayHelloTickets).WithMany(x => x.SayHelloEvents).HasForeignKey(x => x.TicketId);
            mb.Entity<SayHelloDateien>().HasRequired(x => x.SayHelloTickets).WithMany(x => x.SayHelloDateien).HasForeignKey(x => x.SayHelloTicketId);
            mb.Entity<Anwender_SayHelloTickets>().HasRequired(x => x.Anwender).WithMany(x => x.Anwender_SayHelloTickets).HasForeignKey(x => x.AnwenderId);
            mb.Entity<Anwender_SayHelloTickets>().HasRequired(x => x.SayHelloTickets).WithMany(x => x.Anwender_SayHelloTickets).HasForeignKey(x => x.SayHelloTicketId);
            mb.Entity<CloudUeberwachung>().HasRequired(x => x.Anwender).WithMany(x => x.CloudUeberwachung).HasForeignKey(x => x.AnwenderId);
            mb.Entity<CloudUeberwachung>().HasOptional(x => x.CloudAccounts).WithMany(x => x.CloudUeberwachung).HasForeignKey(x => x.CloudAccountsId);
            mb.Entity<Mandanten_CloudAccount>().HasRequired(x => x.CloudAccounts).WithMany(x => x.Mandanten_CloudAccount).HasForeignKey(x => x.CloudAccountsId);
            mb.Entity<Mandanten_CloudAccount>().HasRequired(x => x.Mandanten).WithMany(x => x.Mandanten_CloudAccount).HasForeignKey(x => x.MandantenId);
            // Parser_MandantenCloudAccount points at the client–cloud-account link row through
            // MandantenCloudAccountId, not at Mandanten and CloudAccounts directly. So a parser is
            // assigned to one particular pairing of client and cloud account. ParserNotizen in
            // turn hang off that assignment through Parser_MandantenCloudAccountId.
            mb.Entity<Parser_MandantenCloudAccount>().HasRequired(x => x.Mandanten_CloudAccount).WithMany(x => x.Parser_MandantenCloudAccount).HasForeignKey(x => x.MandantenCloudAccountId);
            mb.Entity<Parser_MandantenCloudAccount>().HasRequired(x => x.Parser).WithMany(x => x.Parser_MandantenCloudAccount).HasForeignKey(x => x.ParserId);
            mb.Entity<ParserNotizen>().HasRequired(x => x.Anwender).WithMany(x => x.ParserNotizen).HasForeignKey(x => x.AnwenderId);
            mb.Entity<ParserNotizen>().HasRequired(x => x.Parser_MandantenCloudAccount).WithMany(x => x.ParserNotizen).HasForeignKey(x => x.Parser_MandantenCloudAccountId);
            // In this context every reference of Parser is optional. The Parser class of the
            // global API context below requires its file type and its parser kind instead.
            mb.Entity<Parser>().HasOptional(x => x.DateiArten).WithMany(x => x.Parser).HasForeignKey(x => x.DateiArtId);
            // Parser2 is the parser named by ErweiterungenParserId, and Parser1 collects the
            // parsers that name this one there. For example, if parser 12 has
            // ErweiterungenParserId 4, then parser 4's Parser1 contains parser 12.
            mb.Entity<Parser>().HasOptional(x => x.Parser2).WithMany(x => x.Parser1).HasForeignKey(x => x.ErweiterungenParserId);
            mb.Entity<Parser>().HasOptional(x => x.ParserArten).WithMany(x => x.Parser).HasForeignKey(x => x.ParserArtenId);
            mb.Entity<Parser>().HasOptional(x => x.ParserGruppen).WithMany(x => x.Parser).HasForeignKey(x => x.ParserGruppenId);
            mb.Entity<ParserMerkmale>().HasRequired(x => x.Parser).WithMany(x => x.ParserMerkmale).HasForeignKey(x => x.ParserId);
            mb.Entity<ImportHistory>().HasRequired(x => x.Mandanten).WithMany(x => x.ImportHistory).HasForeignKey(x => x.MandantId);
            mb.Entity<ImportHistory>().HasRequired(x => x.Parser).WithMany(x => x.ImportHistory).HasForeignKey(x => x.ParserId);
            mb.Entity<Mandanten>().HasRequired(x => x.Gesellschaftsformen).WithMany(x => x.Mandanten).HasForeignKey(x => x.GesellschaftsformenId);
            mb.Entity<Mandanten>().HasRequired(x => x.Kontenrahmen).WithMany(x => x.Mandanten).HasForeignKey(x => x.KontenrahmenId);
            mb.Entity<SteuerschluesselZuordnung>().HasRequired(x => x.Mandanten).WithMany(x => x.SteuerschluesselZuordnung).HasForeignKey(x => x.MandantenId);
            mb.Entity<MandantenKontonummern>().HasRequired(x => x.Mandanten).WithMany(x => x.MandantenKontonummern).HasForeignKey(x => x.MandantenId);
            mb.Entity<MandantenKontenrahmenVerlauf>().HasRequired(x => x.Mandanten).WithMany(x => x.MandantenKontenrahmenVerlauf).HasForeignKey(x => x.MandantenId);
            // A client's wage-type row must name a wage type and a client, but its
            // LohnartenListeId may be null. So a wage type can be assigned to a client without
            // belonging to any list.
            mb.Entity<Mandanten_Lohnarten>().HasRequired(x => x.Lohnarten).WithMany(x => x.Mandanten_Lohnarten).HasForeignKey(x => x.LohnartId);
            mb.Entity<Mandanten_Lohnarten>().HasOptional(x => x.LohnartenListe).WithMany(x => x.Mandanten_Lohnarten).HasForeignKey(x => x.LohnartenListeId);
            mb.Entity<Mandanten_Lohnarten>().HasRequired(x => x.Mandanten).WithMany(x => x.Mandanten_Lohnarten).HasForeignKey(x => x.MandantId);
            mb.Entity<LohnartenListe>().HasRequired(x => x.Mandanten).WithMany(x => x.LohnartenListe).HasForeignKey(x => x.MandantenId);
            mb.Entity<Lohnarten>().HasOptional(x => x.LohnartenEinheit).WithMany(x => x.Lohnarten).HasForeignKey(x => x.LohnartenEinheitId);
            mb.Entity<Mandanten_Laender>().HasRequired(x => x.Laender).WithMany(x => x.Mandanten_Laender).HasForeignKey(x => x.LaenderId);
            mb.Entity<Mandanten_Laender>().HasRequired(x => x.Mandanten).WithMany(x => x.Mandanten_Laender).HasForeignKey(x => x.MandantenId);
            mb.Entity<LaenderSteuersaetze>().HasRequired(x => x.Laender).WithMany(x => x.LaenderSteuersaetze).HasForeignKey(x => x.LaenderId);
            mb.Entity<Bundeslaender>().HasRequired(x => x.Laender).WithMany(x => x.Bundeslaender).HasForeignKey(x => x.LaenderId);
            mb.Entity<Mandant_DateiSysteme>().HasRequired(x => x.DateiSysteme).WithMany(x => x.Mandant_DateiSysteme).HasForeignKey(x => x.DateiSystemId);
            mb.Entity<Mandant_DateiSysteme>().HasRequired(x => x.Mandanten).WithMany(x => x.Mandant_DateiSysteme).HasForeignKey(x => x.MandantId);
            mb.Entity<KontenZuordnung>().HasRequired(x => x.Kontenrahmen).WithMany(x => x.KontenZuordnung).HasForeignKey(x => x.KontenRahmenId);
            mb.Entity<KontenZuordnung>().HasRequired(x => x.Kontoarten).WithMany(x => x.KontenZuordnung).HasForeignKey(x => x.KontoArtId);
            mb.Entity<KontenZuordnung>().HasRequired(x => x.Mandanten).WithMany(x => x.KontenZuordnung).HasForeignKey(x => x.MandantId);
            // Konten_Standard refers to itself through VerdichtungskontoID: Konten_Standard2 is
            // the account named there, and Konten_Standard1 collects the accounts that name this
            // one. The other four links of a standard account are required, and each of them names
            // a key property whose spelling differs from its navigation, such as KontorahmenID for
            // Kontenrahmen.
            mb.Entity<Konten_Standard>().HasOptional(x => x.Konten_Standard2).WithMany(x => x.Konten_Standard1).HasForeignKey(x => x.VerdichtungskontoID);
            mb.Entity<Konten_Standard>().HasRequired(x => x.KontenKategorie).WithMany(x => x.Konten_Standard).HasForeignKey(x => x.KontenKategorieID);
            mb.Entity<Konten_Standard>().HasRequired(x => x.Kontenrahmen).WithMany(x => x.Konten_Standard).HasForeignKey(x => x.KontorahmenID);
            mb.Entity<Konten_Standard>().HasRequired(x => x.Kontoarten).WithMany(x => x.Konten_Standard).HasForeignKey(x => x.KontenartID);
            mb.Entity<Konten_Standard>().HasRequired(x => x.StandardKontenrahmen).WithMany(x => x.Konten_Standard).HasForeignKey(x => x.StandardID);
            // There are two keys to the same class here: HauptKontoID fills Konten_Standard, and
            // UnkerkontoID fills Konten_Standard1. Each is paired with its own collection,
            // UnterkontenVerbindung and UnterkontenVerbindung1. With two relations between the
            // same two types, EF6 cannot pair the navigations by convention, so both must be
            // named. Swapping the two collection names would swap main account and sub-account in
            // every query.
            mb.Entity<UnterkontenVerbindung>().HasRequired(x => x.Konten_Standard).WithMany(x => x.UnterkontenVerbindung).HasForeignKey(x => x.HauptKontoID);
            mb.Entity<UnterkontenVerbindung>().HasRequired(x => x.Konten_Standard1).WithMany(x => x.UnterkontenVerbindung1).HasForeignKey(x => x.UnkerkontoID);
            mb.Entity<StandardKontoZuordnungECommerce>().HasOptional(x => x.Konten_Standard).WithMany(x => x.StandardKontoZuordnungECommerce).HasForeignKey(x => x.Konten_StandardID);
            mb.Entity<SuSaPruefregeln>().HasRequired(x => x.Farben).WithMany(x => x.SuSaPruefregeln).HasForeignKey(x => x.FarbeID);
            mb.Entity<SuSaPruefregeln>().HasOptional(x => x.Gesellschaftsformen).WithMany(x => x.SuSaPruefregeln).HasForeignKey(x => x.GesellschaftsformID);
            mb.Entity<SuSaPruefregeln>().HasRequired(x => x.Kontenrahmen).WithMany(x => x.SuSaPruefregeln).HasForeignKey(x => x.KontenrahmenID);
            mb.Entity<SuSaPruefregeln>().HasOptional(x => x.Rechtsform).WithMany(x => x.SuSaPruefregeln).HasForeignKey(x => x.RechtsformID);
            mb.Entity<Rechtsform>().HasOptional(x => x.Gesellschaftsformen).WithMany(x => x.Rechtsform).HasForeignKey(x => x.GeselschaftsformID);
            // The same two-relation case as above: KontenrahmenID_KR_A fills Kontenrahmen and
            // KontenrahmenID_KR_B fills Kontenrahmen1. Each chart of accounts therefore lists the
            // translator rows where it is side A in Kontenrahmenuebersetzer, and those where it is
            // side B in Kontenrahmenuebersetzer1.
            mb.Entity<Kontenrahmenuebersetzer>().HasRequired(x => x.Kontenrahmen).WithMany(x => x.Kontenrahmenuebersetzer).HasForeignKey(x => x.KontenrahmenID_KR_A);
            mb.Entity<Kontenrahmenuebersetzer>().HasRequired(x => x.Kontenrahmen1).WithMany(x => x.Kontenrahmenuebersetzer1).HasForeignKey(x => x.KontenrahmenID_KR_B);
            mb.Entity<KontenrahmenKonten>().HasRequired(x => x.Kontenrahmen).WithMany(x => x.KontenrahmenKonten).HasForeignKey(x => x.KontenrahmenId);
            mb.Entity<Firmenkundeneigene_Kontozuordnung>().HasRequired(x => x.Firmen).WithMany(x => x.Firmenkundeneigene_Kontozuordnung).HasForeignKey(x => x.FirmenID);
            mb.Entity<Firmenkundeneigene_Kontozuordnung>().HasRequired(x => x.Kontenrahmen).WithMany(x => x.Firmenkundeneigene_Kontozuordnung).HasForeignKey(x => x.KontenrahmenID);
            // The Mandanten navigation of this class is filled through FirmenkundenID, not through
            // a property named after Mandanten. The Firmen navigation uses FirmenID.
            mb.Entity<Firmenkundeneigene_Kontozuordnung>().HasRequired(x => x.Mandanten).WithMany(x => x.Firmenkundeneigene_Kontozuordnung).HasForeignKey(x => x.FirmenkundenID);
            mb.Entity<BuchungsschluesselZuordnung>().HasRequired(x => x.Kontoarten).WithMany(x => x.BuchungsschluesselZuordnung).HasForeignKey(x => x.KontoArtenId);
            mb.Entity<BuchungsschluesselZuordnung>().HasRequired(x => x.Mandanten).WithMany(x => x.BuchungsschluesselZuordnung).HasForeignKey(x => x.MandantId);
            mb.Entity<Anwendungen_Mandanten>().HasRequired(x => x.Anwendungen).WithMany(x => x.Anwendungen_Mandanten).HasForeignKey(x => x.AnwendungenId);
            mb.Entity<Anwendungen_Mandanten>().HasRequired(x => x.Mandanten).WithMany(x => x.Anwendungen_Mandanten).HasForeignKey(x => x.MandantenId);
            mb.Entity<AnwendungenTabPages>().HasRequired(x => x.Anwendungen).WithMany(x => x.AnwendungenTabPages).HasForeignKey(x => x.AnwendungenId);
            mb.Entity<AnwendungenEinstellungen>().HasRequired(x => x.Anwendungen).WithMany(x => x.AnwendungenEinstellungen).HasForeignKey(x => x.AnwendungenId);
            mb.Entity<Anwender_Anwendungen>().HasRequired(x => x.Anwender).WithMany(x => x.Anwender_Anwendungen).HasForeignKey(x => x.AnwenderId);
            mb.Entity<Anwender_Anwendungen>().HasRequired(x => x.Anwendungen).WithMany(x => x.Anwender_Anwendungen).HasForeignKey(x => x.AnwendungenId);
            mb.Entity<GlobalLoggingParserCheck>().HasRequired(x => x.Parser).WithMany(x => x.GlobalLoggingParserCheck).HasForeignKey(x => x.ParserId);
            mb.Entity<Anwender_Hausverwaltung_UnFakLeistungen>().HasRequired(x => x.Anwender).WithMany(x => x.Anwender_Hausverwaltung_UnFakLeistungen).HasForeignKey(x => x.AnwenderId);
            mb.Entity<Anwender_Hausverwaltung_Leistungen>().HasRequired(x => x.Anwender).WithMany(x => x.Anwender_Hausverwaltung_Leistungen).HasForeignKey(x => x.AnwenderId);
            // The image map joins a gallery (GalleryId) and an image (ImageId). The same two
            // columns are declared as its composite key further down, so the keys do double duty.
            mb.Entity<GalerieBilderMap>().HasRequired(x => x.BilderGalerie).WithMany(x => x.GalerieBilderMap).HasForeignKey(x => x.GalleryId);
            mb.Entity<GalerieBilderMap>().HasRequired(x => x.BilderKatalog).WithMany(x => x.GalerieBilderMap).HasForeignKey(x => x.ImageId);
            // An ignored property is neither read nor written by this context. A value set on Zeit
            // is not saved, and after a load it holds its default.
            mb.Entity<Einarbeitung_Video>().Ignore(x => x.Zeit); // TimeSpan: der SQLite-Provider kennt keinen Zeit-Typ
            // The pair Einarbeitung_Klassifizierung1 and Einarbeitung_Video1 has no key property
            // of its own. If either end stayed mapped, EF6 would pair them by convention as an
            // independent association and query a column named after the navigation. Both ends are
            // excluded, so queries never fill these properties.
            mb.Entity<Einarbeitung_Video>().Ignore(x => x.Einarbeitung_Klassifizierung1);
            mb.Entity<Einarbeitung_Klassifizierung>().Ignore(x => x.Einarbeitung_Video1);
            // These two collections belong to the relations above that use WithMany() without a
            // collection. Ignoring them stops EF6 from building a further relation for them by
            // convention.
            mb.Entity<Anwender>().Ignore(x => x.SayHelloNachrichten);
            mb.Entity<Anwender>().Ignore(x => x.SayHelloTickets);
            // Both navigations between Parser_MandantenCloudAccount rows are excluded together. So
            // EF6 neither pairs them nor looks for a column for them, and they stay unfilled after
            // a query.
            mb.Entity<Parser_MandantenCloudAccount>().Ignore(x => x.Parser_MandantenCloudAccount1);
            mb.Entity<Parser_MandantenCloudAccount>().Ignore(x => x.Parser_MandantenCloudAccount2);
            // EF6 finds a key by convention only on a property named Id or on the class name
            // followed by Id. Without one, building the model fails, so classes that have neither
            // get an explicit key. For views, the key also drives identity resolution: rows that
            // agree in every key column come back as the same object. For example, two rows of
            // vTeamsDokumenteZuAnwender with equal TeamsDokumenteId, TeamsId and AnwenderId yield
            // the first row's object twice.
            mb.Entity<vTeamsDokumenteZuAnwender>().HasKey(x => new { x.TeamsDokumenteId, x.TeamsId, x.AnwenderId });
            mb.Entity<vTeamsChecklistenZuAnwender>().HasKey(x => new { x.ChecklistenId, x.TeamsId, x.AnwenderId });
            // Here a single column is enough. The convention would look for
            // vStandardKontoZuordnungECommerceId, with the v in front, so
            // StandardKontoZuordnungECommerceId must be named explicitly.
            mb.Entity<vStandardKontoZuordnungECommerce>().HasKey(x => x.StandardKontoZuordnungECommerceId);
            // Both account views share the same five-column key. Two rows count as one entity only
            // if account number, account kind, chart, standard and category all match.
            mb.Entity<vStandardKontenrahmen_Unterkonten_2>().HasKey(x => new { x.KontoNR, x.KontenartID, x.KontorahmenID, x.StandardID, x.KontenKategorieID });
            mb.Entity<vStandardKontenrahmen_Hauptkonten>().HasKey(x => new { x.KontoNR, x.KontenartID, x.KontorahmenID, x.StandardID, x.KontenKategorieID });
            // The ticket view's key also includes flag and date columns. A ticket therefore
            // appears as one object per distinct combination of user, category, error flag, date
            // and done flag.
            mb.Entity<vSayHelloSystem>().HasKey(x => new { x.TicketId, x.AnwenderId, x.KategorieId, x.KategorieIstFehler, x.TicketDatum, x.TicketIstErledigt });
            mb.Entity<vParserNotizenAktivierungen>().HasKey(x => new { x.Datum, x.StatusChange, x.AddisonId });
            mb.Entity<vLohnMandanten>().HasKey(x => new { x.MandantenId, x.AddisonId, x.LohnartenId, x.LohnartenEinheitId, x.LohnartenListeId });
            mb.Entity<vLohnartenFuerListe>().HasKey(x => new { x.LohnartenListeId, x.LohnartenId });
            mb.Entity<vKontenZusammenhaengeFuerExport>().HasKey(x => new { x.KontenStandard_Id, x.KontenStandard_KontoNr, x.Kontenrahmen_Id, x.KontoArt_Id, x.KontenKategorie_Id });
            mb.Entity<vCloudZuMandant>().HasKey(x => new { x.CloudAccountsId, x.MandantenId, x.AddisonId });
            // The cloud view's key spans fifteen columns, so only rows that match in all of them
            // collapse into one object. Adding a column to this list, or removing one, changes
            // which view rows a query returns as separate objects.
            mb.Entity<vCloudSystem>().HasKey(x => new { x.MandantId, x.CloudId, x.CloudArchivTage, x.CloudImportPauseDatumBis, x.AddisonId, x.MandantStatus, x.ParserId, x.ParserIstHardware, x.ParserIstBackupSystem, x.ParserStatus, x.ParserIstApi, x.ParserArtenId, x.ohneBerechnung, x.Status, x.Parser_MandantenCloudAccountId });
            mb.Entity<vAnwenderTeamleiter>().HasKey(x => new { x.KurzName, x.TeamName });
            // Kontorehmen rows are identified by account number together with Kontenrahmen. The
            // same KontoNR may occur once in each chart.
            mb.Entity<Kontorehmen>().HasKey(x => new { x.KontoNR, x.Kontenrahmen });
            // Because the two link columns form the key, an image can be mapped into a given
            // gallery only once. Adding the same ImageId and GalleryId a second time makes the
            // context report a key conflict.
            mb.Entity<GalerieBilderMap>().HasKey(x => new { x.ImageId, x.GalleryId });
            // Journal rows are identified by LOCATION and TYPE together. A second entry with the
            // same pair clashes with the first in the context.
            mb.Entity<DeleteJournal>().HasKey(x => new { x.LOCATION, x.TYPE });
        }
    }
}

namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    /// <summary>
    /// Configures the entity classes of the ZALLABEX_GLOBAL_API namespace, following the same
    /// pattern as the block above.
    /// </summary>
    internal static class Abbildung
    {
        /// <summary>
        /// Applies the relations, the one ignored navigation and the view keys for this context to
        /// the given builder. EF6 caches the resulting model per context type.
        /// </summary>
        internal static void Anwenden(DbModelBuilder mb)
        {
            // As above, this makes a class such as Firmen read the table Firmen rather than a
            // pluralized name.
            mb.Conventions.Remove<PluralizingTableNameConvention>();
            // ZaehlerThemen_Firmen links a company to a counter topic. A counter itself needs a
            // company, a customer and a topic, all three through required keys.
            mb.Entity<ZaehlerThemen_Firmen>().HasRequired(x => x.Firmen).WithMany(x => x.ZaehlerThemen_Firmen).HasForeignKey(x => x.FirmenId);
            mb.Entity<ZaehlerThemen_Firmen>().HasRequired(x => x.ZaehlerThemen).WithMany(x => x.ZaehlerThemen_Firmen).HasForeignKey(x => x.ZaehlerThemenId);
            mb.Entity<Zaehler>().HasRequired(x => x.Firmen).WithMany(x => x.Zaehler).HasForeignKey(x => x.FirmenId);
            mb.Entity<Zaehler>().HasRequired(x => x.FirmenKunden).WithMany(x => x.Zaehler).HasForeignKey(x => x.FirmenKundenId);
            mb.Entity<Zaehler>().HasRequired(x => x.ZaehlerThemen).WithMany(x => x.Zaehler).HasForeignKey(x => x.ZaehlerThemenId);
            // A customer always belongs to one company through FirmenId, and most customer-level
            // tables below hang off FirmenKunden in the same way.
            mb.Entity<FirmenKunden>().HasRequired(x => x.Firmen).WithMany(x => x.FirmenKunden).HasForeignKey(x => x.FirmenId);
            // This relation is configured from the Laender side because FirmenKunden.Laender is
            // ignored further down. WithRequired() without a navigation keeps a required relation
            // on SitzlandId while FirmenKunden has no reference back. Code therefore reaches a
            // customer's country through SitzlandId or through the country's FirmenKunden
            // collection. Firmen, by contrast, keeps its own Laender navigation on its SitzlandId.
            mb.Entity<Laender>().HasMany(x => x.FirmenKunden).WithRequired().HasForeignKey(x => x.SitzlandId);
            // A queue entry names its customer through KundenId, not FirmenKundenId, and its
            // parser may be null. Queue documents may also be stored without an entry, since their
            // WarteschlangeId is optional.
            mb.Entity<Warteschlange>().HasRequired(x => x.Firmen).WithMany(x => x.Warteschlange).HasForeignKey(x => x.FirmenId);
            mb.Entity<Warteschlange>().HasRequired(x => x.FirmenKunden).WithMany(x => x.Warteschlange).HasForeignKey(x => x.KundenId);
            mb.Entity<Warteschlange>().HasOptional(x => x.Parser).WithMany(x => x.Warteschlange).HasForeignKey(x => x.ParserId);
            mb.Entity<WarteschlangeBelege>().HasOptional(x => x.Warteschlange).WithMany(x => x.WarteschlangeBelege).HasForeignKey(x => x.WarteschlangeId);
            // Unlike the Parser class of the ZALLABEX block, this Parser must have a file type and
            // a parser kind. The kind is reached through the singular ParserArt, keyed by
            // ParserArtId.
            mb.Entity<Parser>().HasRequired(x => x.DateiArten).WithMany(x => x.Parser).HasForeignKey(x => x.DateiArtenId);
            mb.Entity<Parser>().HasRequired(x => x.ParserArt).WithMany(x => x.Parser).HasForeignKey(x => x.ParserArtId);
            mb.Entity<ParserProben>().HasRequired(x => x.Firmen).WithMany(x => x.ParserProben).HasForeignKey(x => x.FirmenId);
            mb.Entity<ParserProben>().HasRequired(x => x.FirmenKunden).WithMany(x => x.ParserProben).HasForeignKey(x => x.FirmenKundenId);
            mb.Entity<ParserProben>().HasRequired(x => x.Parser).WithMany(x => x.ParserProben).HasForeignKey(x => x.ParserId);
            mb.Entity<Firmen>().HasRequired(x => x.DokumentenSoftware).WithMany(x => x.Firmen).HasForeignKey(x => x.DokumentenSoftwareId);
            mb.Entity<Firmen>().HasRequired(x => x.Laender).WithMany(x => x.Firmen).HasForeignKey(x => x.SitzlandId);
            mb.Entity<Firmen>().HasRequired(x => x.StandardSoftware).WithMany(x => x.Firmen).HasForeignKey(x => x.StandardSoftwareId);
            mb.Entity<VerwaltungGruppen>().HasRequired(x => x.Firmen).WithMany(x => x.VerwaltungGruppen).HasForeignKey(x => x.FirmenId);
            mb.Entity<Verwaltung>().HasRequired(x => x.Firmen).WithMany(x => x.Verwaltung).HasForeignKey(x => x.FirmenId);
            // A KaConnect user must have a country, while company, customer and administration may
            // each be null. Any of these three may therefore be missing without breaking the
            // relation.
            mb.Entity<KaConnectUser>().HasOptional(x => x.Firmen).WithMany(x => x.KaConnectUser).HasForeignKey(x => x.FirmenId);
            mb.Entity<KaConnectUser>().HasOptional(x => x.FirmenKunden).WithMany(x => x.KaConnectUser).HasForeignKey(x => x.FirmenKundenId);
            mb.Entity<KaConnectUser>().HasRequired(x => x.Laender).WithMany(x => x.KaConnectUser).HasForeignKey(x => x.LaenderId);
            mb.Entity<KaConnectUser>().HasOptional(x => x.Verwaltung).WithMany(x => x.KaConnectUser).HasForeignKey(x => x.VerwaltungId);
            mb.Entity<MailTemplates>().HasRequired(x => x.Firmen).WithMany(x => x.MailTemplates).HasForeignKey(x => x.FirmenId);
            mb.Entity<MailTemplates>().HasRequired(x => x.Laender).WithMany(x => x.MailTemplates).HasForeignKey(x => x.LaenderId);
            mb.Entity<LaenderSteuersatz>().HasRequired(x => x.Laender).WithMany(x => x.LaenderSteuersatz).HasForeignKey(x => x.LaenderId);
            mb.Entity<Hilfe>().HasRequired(x => x.Laender).WithMany(x => x.Hilfe).HasForeignKey(x => x.LaenderId);
            mb.Entity<FirmenKunden_Laender>().HasRequired(x => x.FirmenKunden).WithMany(x => x.FirmenKunden_Laender).HasForeignKey(x => x.FirmenKundenId);
            mb.Entity<FirmenKunden_Laender>().HasRequired(x => x.Laender).WithMany(x => x.FirmenKunden_Laender).HasForeignKey(x => x.LaenderId);
            mb.Entity<FirmenAdressen>().HasRequired(x => x.AdressArten).WithMany(x => x.FirmenAdressen).HasForeignKey(x => x.AdressArtId);
            mb.Entity<FirmenAdressen>().HasRequired(x => x.Firmen).WithMany(x => x.FirmenAdressen).HasForeignKey(x => x.FirmenId);
            mb.Entity<FirmenAdressen>().HasRequired(x => x.Laender).WithMany(x => x.FirmenAdressen).HasForeignKey(x => x.LandId);
            mb.Entity<NummernkreiseRueckgaben>().HasRequired(x => x.AdressArten).WithMany(x => x.NummernkreiseRueckgaben).HasForeignKey(x => x.AdressArtId);
            mb.Entity<Nummernkreise>().HasRequired(x => x.AdressArten).WithMany(x => x.Nummernkreise).HasForeignKey(x => x.AdressArtId);
            // A user-to-service booking needs four required references: the user, the service, the
            // booking time and the payment kind. A row cannot be saved until all four keys point
            // at existing rows.
            mb.Entity<KaConnectUser_KaConnectDienste>().HasRequired(x => x.KaConnectBuchungszeiten).WithMany(x => x.KaConnectUser_KaConnectDienste).HasForeignKey(x => x.KaConnectBuchungszeitenId);
            mb.Entity<KaConnectUser_KaConnectDienste>().HasRequired(x => x.KaConnectDienste).WithMany(x => x.KaConnectUser_KaConnectDienste).HasForeignKey(x => x.KaConnectDiensteId);
            mb.Entity<KaConnectUser_KaConnectDienste>().HasRequired(x => x.KaConnectUser).WithMany(x => x.KaConnectUser_KaConnectDienste).HasForeignKey(x => x.KaConnectUserId);
            mb.Entity<KaConnectUser_KaConnectDienste>().HasRequired(x => x.KaConnectZahlungsarten).WithMany(x => x.KaConnectUser_KaConnectDienste).HasForeignKey(x => x.KaConnectZahlungsartenId);
            mb.Entity<KaConnectDienste>().HasRequired(x => x.DateiArten).WithMany(x => x.KaConnectDienste).HasForeignKey(x => x.DateiArtenId);
            mb.Entity<KaConnectFragebogen>().HasRequired(x => x.FirmenKunden).WithMany(x => x.KaConnectFragebogen).HasForeignKey(x => x.FirmenKundenId);
            mb.Entity<KaConnectFragebogen>().HasRequired(x => x.KaConnectUser).WithMany(x => x.KaConnectFragebogen).HasForeignKey(x => x.KaConnectUserId);
            mb.Entity<Textbausteine>().HasRequired(x => x.Firmen).WithMany(x => x.Textbausteine).HasForeignKey(x => x.FirmenId);
            // A text module always belongs to a company, but its FirmenAnwenderId may be null, so
            // a module can exist with no user attached.
            mb.Entity<Textbausteine>().HasOptional(x => x.FirmenAnwender).WithMany(x => x.Textbausteine).HasForeignKey(x => x.FirmenAnwenderId);
            mb.Entity<FirmenAnwender>().HasRequired(x => x.Firmen).WithMany(x => x.FirmenAnwender).HasForeignKey(x => x.FirmenId);
            // A service entry ties together company, user, service kind and object. The object is
            // reached through ObjectId rather than a key named after LeistungserfassungObjekte.
            mb.Entity<LeistungserfassungLeistungsErfassungen>().HasRequired(x => x.Firmen).WithMany(x => x.LeistungserfassungLeistungsErfassungen).HasForeignKey(x => x.FirmenId);
            mb.Entity<LeistungserfassungLeistungsErfassungen>().HasRequired(x => x.FirmenAnwender).WithMany(x => x.LeistungserfassungLeistungsErfassungen).HasForeignKey(x => x.FirmenAnwenderId);
            mb.Entity<LeistungserfassungLeistungsErfassungen>().HasRequired(x => x.LeistungserfassungLeistungsArten).WithMany(x => x.LeistungserfassungLeistungsErfassungen).HasForeignKey(x => x.LeistungserfassungLeistungsArtenId);
            mb.Entity<LeistungserfassungLeistungsErfassungen>().HasRequired(x => x.LeistungserfassungObjekte).WithMany(x => x.LeistungserfassungLeistungsErfassungen).HasForeignKey(x => x.ObjektId);
            mb.Entity<LeistungserfassungObjekte>().HasRequired(x => x.Firmen).WithMany(x => x.LeistungserfassungObjekte).HasForeignKey(x => x.FirmenId);
            mb.Entity<LeistungserfassungObjekteKontoangaben>().HasRequired(x => x.LeistungserfassungObjekte).WithMany(x => x.LeistungserfassungObjekteKontoangaben).HasForeignKey(x => x.LeistungserfassungObjekteId);
            mb.Entity<LeistungserfassungLeistungsArten>().HasRequired(x => x.Firmen).WithMany(x => x.LeistungserfassungLeistungsArten).HasForeignKey(x => x.FirmenId);
            mb.Entity<SupportTickets>().HasRequired(x => x.Firmen).WithMany(x => x.SupportTickets).HasForeignKey(x => x.FirmenId);
            mb.Entity<SupportTickets>().HasRequired(x => x.SupportTicketsThema).WithMany(x => x.SupportTickets).HasForeignKey(x => x.SupportTicketsThemaId);
            mb.Entity<RundMeldungen>().HasRequired(x => x.Firmen).WithMany(x => x.RundMeldungen).HasForeignKey(x => x.FirmenId);
            mb.Entity<RemoteServer>().HasRequired(x => x.Betriebssysteme).WithMany(x => x.RemoteServer).HasForeignKey(x => x.BetriebssystemeId);
            mb.Entity<RemoteServer>().HasRequired(x => x.Firmen).WithMany(x => x.RemoteServer).HasForeignKey(x => x.FirmenId);
            // Remote desktop accounts need an operating system, a company, a client and a server.
            // Clients themselves also point at a server, so one server can be reached both
            // directly and through its clients.
            mb.Entity<RemoteDesktopAccounts>().HasRequired(x => x.Betriebssysteme).WithMany(x => x.RemoteDesktopAccounts).HasForeignKey(x => x.BetriebssystemId);
            mb.Entity<RemoteDesktopAccounts>().HasRequired(x => x.Firmen).WithMany(x => x.RemoteDesktopAccounts).HasForeignKey(x => x.FirmenId);
            mb.Entity<RemoteDesktopAccounts>().HasRequired(x => x.RemoteClients).WithMany(x => x.RemoteDesktopAccounts).HasForeignKey(x => x.RemoteClientsId);
            mb.Entity<RemoteDesktopAccounts>().HasRequired(x => x.RemoteServer).WithMany(x => x.RemoteDesktopAccounts).HasForeignKey(x => x.RemoteServerId);
            mb.Entity<RemoteClients>().HasRequired(x => x.RemoteServer).WithMany(x => x.RemoteClients).HasForeignKey(x => x.RemoteServerId);
            mb.Entity<Monitoring>().HasRequired(x => x.Betriebssysteme).WithMany(x => x.Monitoring).HasForeignKey(x => x.BetriebssystemeId);
            mb.Entity<Monitoring>().HasRequired(x => x.Firmen).WithMany(x => x.Monitoring).HasForeignKey(x => x.FirmenId);
            mb.Entity<Monitoring_MonitoringDienste>().HasRequired(x => x.Monitoring).WithMany(x => x.Monitoring_MonitoringDienste).HasForeignKey(x => x.MonitoringId);
            mb.Entity<Monitoring_MonitoringDienste>().HasRequired(x => x.MonitoringDienste).WithMany(x => x.Monitoring_MonitoringDienste).HasForeignKey(x => x.MonitoringDiensteId);
            mb.Entity<RechnungArchiv>().HasRequired(x => x.Firmen).WithMany(x => x.RechnungArchiv).HasForeignKey(x => x.FirmenId);
            mb.Entity<Preislisten_Firmen>().HasRequired(x => x.Firmen).WithMany(x => x.Preislisten_Firmen).HasForeignKey(x => x.FirmenId);
            mb.Entity<Preislisten_Firmen>().HasRequired(x => x.Preislisten).WithMany(x => x.Preislisten_Firmen).HasForeignKey(x => x.PreislistenId);
            mb.Entity<Preislisten_Firmen>().HasRequired(x => x.PreislistenArten).WithMany(x => x.Preislisten_Firmen).HasForeignKey(x => x.PreislistenArtId);
            mb.Entity<PreislistenStandards>().HasRequired(x => x.Preislisten).WithMany(x => x.PreislistenStandards).HasForeignKey(x => x.PreislistenId);
            mb.Entity<PreislistenStandards>().HasRequired(x => x.PreislistenArten).WithMany(x => x.PreislistenStandards).HasForeignKey(x => x.PreislistenArtId);
            mb.Entity<PreislistenZeilen>().HasRequired(x => x.Preislisten).WithMany(x => x.PreislistenZeilen).HasForeignKey(x => x.PreislistenId);
            mb.Entity<Parser_FirmenKunden>().HasRequired(x => x.Firmen).WithMany(x => x.Parser_FirmenKunden).HasForeignKey(x => x.FirmenId);
            mb.Entity<Parser_FirmenKunden>().HasRequired(x => x.FirmenKunden).WithMany(x => x.Parser_FirmenKunden).HasForeignKey(x => x.FirmenKundenId);
            mb.Entity<Parser_FirmenKunden>().HasRequired(x => x.Parser).WithMany(x => x.Parser_FirmenKunden).HasForeignKey(x => x.ParserId);
            mb.Entity<Parser_FirmenKunden>().HasRequired(x => x.ParserBuchungsarten).WithMany(x => x.Parser_FirmenKunden).HasForeignKey(x => x.ParserBuchungsartenId);
            // All three links of a customer parser configuration are optional. A configuration can
            // therefore hang off a customer, a company parser assignment or a customer parser
            // assignment, or off none of them. Its values attach optionally through
            // ParserFirmenKonfigurationId.
            mb.Entity<Parser_FirmenKundenKonfiguration>().HasOptional(x => x.FirmenKunden).WithMany(x => x.Parser_FirmenKundenKonfiguration).HasForeignKey(x => x.FirmenKundenId);
            mb.Entity<Parser_FirmenKundenKonfiguration>().HasOptional(x => x.Parser_Firmen).WithMany(x => x.Parser_FirmenKundenKonfiguration).HasForeignKey(x => x.Parser_FirmenId);
            mb.Entity<Parser_FirmenKundenKonfiguration>().HasOptional(x => x.Parser_FirmenKunden).WithMany(x => x.Parser_FirmenKundenKonfiguration).HasForeignKey(x => x.Parser_FirmenKundenId);
            mb.Entity<Parser_FirmenKundenKonfigurationWerte>().HasOptional(x => x.Parser_FirmenKundenKonfiguration).WithMany(x => x.Parser_FirmenKundenKonfigurationWerte).HasForeignKey(x => x.ParserFirmenKonfigurationId);
            mb.Entity<Parser_Firmen>().HasRequired(x => x.Firmen).WithMany(x => x.Parser_Firmen).HasForeignKey(x => x.FirmenId);
            mb.Entity<Parser_Firmen>().HasRequired(x => x.Parser).WithMany(x => x.Parser_Firmen).HasForeignKey(x => x.ParserId);
            mb.Entity<Parser_Firmen>().HasRequired(x => x.ParserBuchungsarten).WithMany(x => x.Parser_Firmen).HasForeignKey(x => x.ParserBuchungsartenId);
            mb.Entity<Loggings>().HasRequired(x => x.Firmen).WithMany(x => x.Loggings).HasForeignKey(x => x.FirmenId);
            mb.Entity<Loggings>().HasRequired(x => x.LoggingsThemen).WithMany(x => x.Loggings).HasForeignKey(x => x.LoggingsThemenId);
            mb.Entity<KontenZuweisungen>().HasRequired(x => x.Firmen).WithMany(x => x.KontenZuweisungen).HasForeignKey(x => x.FirmenId);
            mb.Entity<KontenZuweisungen>().HasRequired(x => x.FirmenKunden).WithMany(x => x.KontenZuweisungen).HasForeignKey(x => x.FirmenKundenId);
            mb.Entity<KontenZuweisungen>().HasRequired(x => x.Konten).WithMany(x => x.KontenZuweisungen).HasForeignKey(x => x.KontenId);
            // Konten refers to itself through UnterkontoId: Konten2 is the account named there,
            // and Konten1 collects the accounts that name this one. Only the chart of accounts is
            // required; kind, property and filter may be null.
            mb.Entity<Konten>().HasOptional(x => x.Konten2).WithMany(x => x.Konten1).HasForeignKey(x => x.UnterkontoId);
            mb.Entity<Konten>().HasOptional(x => x.KontenArten).WithMany(x => x.Konten).HasForeignKey(x => x.KontoArtId);
            mb.Entity<Konten>().HasOptional(x => x.KontenEigenschaften).WithMany(x => x.Konten).HasForeignKey(x => x.KontoEigenschaftId);
            mb.Entity<Konten>().HasOptional(x => x.KontenFilter).WithMany(x => x.Konten).HasForeignKey(x => x.KontoFilterId);
            mb.Entity<Konten>().HasRequired(x => x.KontenRahmen).WithMany(x => x.Konten).HasForeignKey(x => x.KontenrahmenId);
            // An account prompt must name an account, but company and customer are optional. A
            // prompt can thus exist with either of these left empty.
            mb.Entity<KontenPrompts>().HasOptional(x => x.Firmen).WithMany(x => x.KontenPrompts).HasForeignKey(x => x.FirmenId);
            mb.Entity<KontenPrompts>().HasOptional(x => x.FirmenKunden).WithMany(x => x.KontenPrompts).HasForeignKey(x => x.FirmenKundenId);
            mb.Entity<KontenPrompts>().HasRequired(x => x.Konten).WithMany(x => x.KontenPrompts).HasForeignKey(x => x.KontenId);
            mb.Entity<KontenEigenschaften>().HasRequired(x => x.KontenArten).WithMany(x => x.KontenEigenschaften).HasForeignKey(x => x.KontoArtId);
            mb.Entity<KaConnectRegistrierungsToken>().HasRequired(x => x.Firmen).WithMany(x => x.KaConnectRegistrierungsToken).HasForeignKey(x => x.FirmenId);
            mb.Entity<KaConnectRegistrierungsToken>().HasRequired(x => x.FirmenKunden).WithMany(x => x.KaConnectRegistrierungsToken).HasForeignKey(x => x.FirmenKundenId);
            mb.Entity<FirmenAnwendungStatus>().HasRequired(x => x.Firmen).WithMany(x => x.FirmenAnwendungStatus).HasForeignKey(x => x.FirmenId);
            mb.Entity<FirmenAbrechnung>().HasRequired(x => x.Firmen).WithMany(x => x.FirmenAbrechnung).HasForeignKey(x => x.FirmaId);
            mb.Entity<Personalbogen>().HasRequired(x => x.StandardSoftware).WithMany(x => x.Personalbogen).HasForeignKey(x => x.StandardSoftwareId);
            mb.Entity<FirmenKundenPersonal_Personalbogen>().HasRequired(x => x.FirmenKundenPersonal).WithMany(x => x.FirmenKundenPersonal_Personalbogen).HasForeignKey(x => x.FirmenKundenPersonalId);
            mb.Entity<FirmenKundenPersonal_Personalbogen>().HasRequired(x => x.Personalbogen).WithMany(x => x.FirmenKundenPersonal_Personalbogen).HasForeignKey(x => x.PersonalbogenId);
            mb.Entity<FirmenKundenPersonal>().HasRequired(x => x.FirmenKunden).WithMany(x => x.FirmenKundenPersonal).HasForeignKey(x => x.FirmenKundenId);
            mb.Entity<LizenzModule>().HasRequired(x => x.StandardSoftware).WithMany(x => x.LizenzModule).HasForeignKey(x => x.StandardSoftwareId);
            mb.Entity<Firmen_LizenzModule>().HasRequired(x => x.Firmen).WithMany(x => x.Firmen_LizenzModule).HasForeignKey(x => x.FirmenId);
            mb.Entity<Firmen_LizenzModule>().HasRequired(x => x.LizenzModule).WithMany(x => x.Firmen_LizenzModule).HasForeignKey(x => x.LizenzModuleId);
            mb.Entity<Firmen_Buchungsschluessel>().HasRequired(x => x.Buchungsschluessel).WithMany(x => x.Firmen_Buchungsschluessel).HasForeignKey(x => x.BuchungsschluesselId);
            mb.Entity<Firmen_Buchungsschluessel>().HasRequired(x => x.Firmen).WithMany(x => x.Firmen_Buchungsschluessel).HasForeignKey(x => x.FirmenId);
            mb.Entity<CompanyPortalCheck>().HasRequired(x => x.Firmen).WithMany(x => x.CompanyPortalCheck).HasForeignKey(x => x.FirmenId);
            mb.Entity<ParserMerkmal>().HasRequired(x => x.Parser).WithMany(x => x.ParserMerkmal).HasForeignKey(x => x.ParserId);
            mb.Entity<ParserAnleitungen>().HasRequired(x => x.Parser).WithMany(x => x.ParserAnleitungen).HasForeignKey(x => x.ParserId);
            // This is a one-to-zero-or-one relation without HasForeignKey. EF6 uses the primary
            // key of FirmenKundenStammdaten as the foreign key, so a master-data row shares its
            // key value with its customer. For example, customer 42 can have at most one
            // FirmenKundenStammdaten, and it must have key 42. FirmenKunden.FirmenKundenStammdaten
            // is null when none exists.
            mb.Entity<FirmenKundenStammdaten>().HasRequired(x => x.FirmenKunden).WithOptional(x => x.FirmenKundenStammdaten);
            // Business years hang off the master data, so their FirmenKundenStammdatenId carries
            // the same value as the customer's key. Year rows of customer 42 have
            // FirmenKundenStammdatenId 42.
            mb.Entity<FirmenKundenStammdatenWirtschaftsjahre>().HasRequired(x => x.FirmenKundenStammdaten).WithMany(x => x.FirmenKundenStammdatenWirtschaftsjahre).HasForeignKey(x => x.FirmenKundenStammdatenId);
            mb.Entity<FirmenKundenPortalbereiche>().HasRequired(x => x.FirmenKunden).WithMany(x => x.FirmenKundenPortalbereiche).HasForeignKey(x => x.FirmenKundenId);
            mb.Entity<FirmenKundenLohnlisten>().HasRequired(x => x.FirmenKunden).WithMany(x => x.FirmenKundenLohnlisten).HasForeignKey(x => x.FirmenKundenId);
            mb.Entity<FirmenKundenLohnlisten_Lohnarten>().HasRequired(x => x.FirmenKundenLohnlisten).WithMany(x => x.FirmenKundenLohnlisten_Lohnarten).HasForeignKey(x => x.FirmenKundenLohnlistenId);
            mb.Entity<FirmenKundenLohnlisten_Lohnarten>().HasRequired(x => x.Lohnarten).WithMany(x => x.FirmenKundenLohnlisten_Lohnarten).HasForeignKey(x => x.LohnartenId);
            // Here every wage type must have a unit, whereas the Lohnarten class of the ZALLABEX
            // block leaves its unit optional.
            mb.Entity<Lohnarten>().HasRequired(x => x.LohnartenEinheiten).WithMany(x => x.Lohnarten).HasForeignKey(x => x.LohnartenEinheitenId);
            mb.Entity<FirmenKunden_Lohnarten>().HasRequired(x => x.FirmenKunden).WithMany(x => x.FirmenKunden_Lohnarten).HasForeignKey(x => x.FirmenKundenId);
            // A customer's wage-type row must have a unit, but its LohnartenId may be null. So the
            // row can carry a unit without referring to an entry of Lohnarten.
            mb.Entity<FirmenKunden_Lohnarten>().HasOptional(x => x.Lohnarten).WithMany(x => x.FirmenKunden_Lohnarten).HasForeignKey(x => x.LohnartenId);
            mb.Entity<FirmenKunden_Lohnarten>().HasRequired(x => x.LohnartenEinheiten).WithMany(x => x.FirmenKunden_Lohnarten).HasForeignKey(x => x.LohnartenEinheitenId);
            mb.Entity<FirmenKundenDebitorenKreditoren>().HasRequired(x => x.FirmenKunden).WithMany(x => x.FirmenKundenDebitorenKreditoren).HasForeignKey(x => x.FirmenKundenId);
            mb.Entity<FirmenKundenAusleseOptionen>().HasRequired(x => x.FirmenKunden).WithMany(x => x.FirmenKundenAusleseOptionen).HasForeignKey(x => x.FirmenKundenId);
            // WithMany() without a collection gives FirmenKunden no navigation to these rows.
            // Sachkonten and SuSa rows are reached only from their own side, through
            // FirmenKundenId.
            mb.Entity<FirmenKundenSachkonten>().HasRequired(x => x.FirmenKunden).WithMany().HasForeignKey(x => x.FirmenKundenId);
            mb.Entity<FirmenKundenKontenSuSa>().HasRequired(x => x.FirmenKunden).WithMany().HasForeignKey(x => x.FirmenKundenId);
            // This works together with the relation configured from the Laender side above.
            // FirmenKunden.Laender is never filled, and only SitzlandId carries the customer's
            // country.
            mb.Entity<FirmenKunden>().Ignore(x => x.Laender);
            // View keys for this context. Rows of the service-entry view merge into one object
            // only when company, object, user, service kind, value and date all match, so two
            // identical entries on the same day come back as one object.
            mb.Entity<vLeistungserfassungLeistungsErfassungen>().HasKey(x => new { x.FirmenId, x.ObjektId, x.FirmenAnwenderId, x.LeistungerfassungLeistungsArtenId, x.ErfassungWert, x.ErfassungDatum });
            mb.Entity<vKonten>().HasKey(x => new { x.KontenrahmenId, x.KontenId, x.KontenWert, x.KontenArtenId, x.KontenFilterId });
            // The service-to-user view is keyed on thirteen columns. Only rows that agree in all
            // of them are treated as the same object.
            mb.Entity<vKaConnectDienstZuUser>().HasKey(x => new { x.KaConnectUserId, x.KaConnectDiensteId, x.KaConnectDiensteStatus, x.KaConnectBuchungszeitenId, x.KaConnectBuchungszeitenWert, x.KaConnectBuchungszeitenNurFuerFirmen, x.KaConnectBuchungszeitenStatus, x.KaConnectZahlungsartenId, x.KaConnectZahlungsartenNurFuerFirmen, x.ZuweisungId, x.ZuweisungWert, x.ZuweisungDatumGebucht, x.DateiArtenId });
            // Expr1 is part of this key as the column stands. Renaming it in the view requires the
            // same change to the property and to this list.
            mb.Entity<vFirmenZuParser>().HasKey(x => new { x.FirmenId, x.FirmenDatenCheck, x.FirmenDatenArchivierung, x.FirmenSystemAdmin, x.FirmenStatus, x.ParserBuchungsartenId, x.ParserId, x.ParserZeilenIgnorieren, x.ParserArtenId, x.DateiArtenId, x.FirmenKundenId, x.ParserArtId, x.LetztesTrennerZeichen, x.Expr1, x.ParserAPI });
            mb.Entity<vFirmenKundenPersonal>().HasKey(x => new { x.FirmenId, x.FirmenKundenId, x.FirmenKundenPersonalId, x.FirmenKundenPersonalInitKomplett, x.FirmenKundenPersonalNummer, x.FirmenKundenPersonalStatus });
        }
    }
}

namespace Ralvitix.DataCS.Zugang
{
    /// <summary>
    /// Configures the two classes of the Zugang namespace that need more than the conventions give.
    /// </summary>
    internal static class Abbildung
    {
        /// <summary>
        /// Applies the table naming, one relation and one explicit key to the given builder.
        /// </summary>
        internal static void Anwenden(DbModelBuilder mb)
        {
            mb.Conventions.Remove<PluralizingTableNameConvention>();
            // A client may belong to a company through FirmenID, which can be null. The company
            // lists its clients in Mandanten.
            mb.Entity<Mandanten>().HasOptional(x => x.Firma).WithMany(x => x.Mandanten).HasForeignKey(x => x.FirmenID);
            // diagram_id matches neither Id nor sysdiagramsId, so EF6 finds no key by convention
            // and needs this one named.
            mb.Entity<sysdiagrams>().HasKey(x => x.diagram_id);
        }
    }
}
