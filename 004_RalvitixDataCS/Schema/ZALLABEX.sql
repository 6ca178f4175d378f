-- Schema der Datenbank ZALLABEX (Kontext Ralvitix.DataCS.ZALLABEX.ZALLABEX_Entities) für SQLite: die Tabellen der
-- DataBaseLogik-Klassen (Konfiguration, Logging, Länder, DocuWare-Aktionen, Mandanten, SayHello, Standardkonten).
-- Tabellen und Spalten heißen wie Klassen und Eigenschaften (Abbildung.cs). Die Sichten vStandardKontenrahmen_* sind
-- hier Tabellen, die der Abgleich füllt. SqliteKonfiguration führt das Skript aus, wenn die Datenbank leer ist.

CREATE TABLE GlobalConfig (
    Id INTEGER PRIMARY KEY,
    Name nvarchar,
    Beschreibung nvarchar,
    Wert nvarchar,
    Status bit NOT NULL,
    IstDebugParameter bit NOT NULL
);

CREATE TABLE GlobalLogging (
    Id INTEGER PRIMARY KEY,
    Datum datetime NOT NULL,
    Anwendung nvarchar,
    Anwender nvarchar,
    Thema nvarchar,
    Text nvarchar,
    Gruppierung integer
);

CREATE TABLE Laender (
    Id INTEGER PRIMARY KEY,
    Name nvarchar,
    Locale nvarchar,
    Iso nvarchar,
    EuLand bit,
    WaehrungIso4217 nvarchar,
    LaenderkuerzelAddison nvarchar,
    LaenderkuerzelAddisonSteuerlich nvarchar,
    OssSKR03 int,
    OssSKR04 int,
    NonOssUnterkontoSKR03 int,
    NonOssUnterkontoSKR04 int,
    NonOssDebitor int,
    Synonyme nvarchar,
    UmsatzsteuerIdPattern nvarchar
);

CREATE TABLE LaenderSteuersaetze (
    Id INTEGER PRIMARY KEY,
    LaenderId integer NOT NULL,
    DatumVon datetime NOT NULL,
    DatumBis datetime NOT NULL,
    voll decimal NOT NULL,
    halb1 decimal NOT NULL,
    halb2 decimal,
    halb3 decimal,
    ZwischenSatz decimal
);

CREATE TABLE Bundeslaender (
    Id INTEGER PRIMARY KEY,
    LaenderId integer NOT NULL,
    Name nvarchar,
    Kuerzel nvarchar,
    Hauptstadt nvarchar
);

CREATE TABLE DocuwareAktionen (
    Id INTEGER PRIMARY KEY,
    Name nvarchar,
    Beschreibung nvarchar,
    Sortierung int NOT NULL,
    WhereParameter nvarchar,
    RechnungswesenPruefen bit NOT NULL,
    PfadMitPlatzhaltern nvarchar,
    EndeStatusErfolg nvarchar,
    Status bit NOT NULL
);

CREATE TABLE Mandanten (
    Id INTEGER PRIMARY KEY,
    AddisonId integer NOT NULL,
    KurzName nvarchar,
    Name nvarchar,
    KontenrahmenId integer NOT NULL,
    isVirtuell bit,
    KontoSparkasse nvarchar,
    Bemerkung nvarchar,
    LieferschwelleAktiv bit NOT NULL,
    BetragNullBuchungZulassen bit,
    isOss bit NOT NULL,
    GesellschaftsformenId integer NOT NULL,
    hatFibu bit NOT NULL,
    hatLohn bit NOT NULL,
    hatSteuer bit NOT NULL,
    Status bit NOT NULL
);

CREATE TABLE BuchungsschluesselZuordnung (
    Id INTEGER PRIMARY KEY,
    MandantId integer NOT NULL,
    Buchungsschluessel integer NOT NULL,
    KontoArtenId integer NOT NULL
);

CREATE TABLE KontenZuordnung (
    Id INTEGER PRIMARY KEY,
    MandantId integer NOT NULL,
    Fremdkonto nvarchar,
    AddisonKonto nvarchar,
    KontoArtId integer NOT NULL,
    KontenRahmenId integer NOT NULL
);

CREATE TABLE Kontoarten (
    Id INTEGER PRIMARY KEY,
    Name nvarchar,
    Kuerzel nvarchar
);

CREATE TABLE SteuerschluesselZuordnung (
    ID INTEGER PRIMARY KEY,
    MandantenId integer NOT NULL,
    Fremdbezeichnung_kurz nvarchar,
    Fremdbezeichnung_Lang nvarchar,
    Steuersatz decimal NOT NULL,
    AddisonSteuerschluessel nvarchar,
    AddisonKonto int
);

CREATE TABLE Mandant_DateiSysteme (
    Id INTEGER PRIMARY KEY,
    MandantId integer NOT NULL,
    KurzName nvarchar,
    Beschreibung nvarchar,
    DateiSystemId integer NOT NULL,
    Pfad nvarchar,
    Login nvarchar,
    Passwort nvarchar,
    Status bit
);

CREATE TABLE DateiSysteme (
    Id INTEGER PRIMARY KEY,
    Name nvarchar,
    Beschreibung nvarchar,
    Url nvarchar
);

CREATE TABLE Mandanten_CloudAccount (
    Id INTEGER PRIMARY KEY,
    CloudAccountsId integer NOT NULL,
    MandantenId integer NOT NULL,
    MandantUrsprungsKurzname nvarchar
);

CREATE TABLE CloudAccounts (
    Id INTEGER PRIMARY KEY,
    Login nvarchar,
    DisplayName nvarchar,
    PasswortInitial nvarchar,
    MailAdresse nvarchar,
    LinuxAccount bit NOT NULL,
    LoginMitPasswort bit NOT NULL,
    CloudToSftp bit NOT NULL,
    ArchivTage int NOT NULL,
    ImportPause datetime NOT NULL,
    IstOnBoarding bit NOT NULL,
    IstOffBoarding bit NOT NULL,
    Status bit NOT NULL
);

CREATE TABLE Kontenrahmen (
    Id INTEGER PRIMARY KEY,
    Name nvarchar,
    AddisonId integer NOT NULL
);

CREATE TABLE KontenrahmenKonten (
    Id INTEGER PRIMARY KEY,
    KontenrahmenId integer NOT NULL,
    Kontonummer int NOT NULL,
    AbfrageKuerzel nvarchar,
    Beschreibung nvarchar
);

CREATE TABLE Mandanten_Lohnarten (
    Id INTEGER PRIMARY KEY,
    MandantId integer NOT NULL,
    LohnartId integer NOT NULL,
    Sortierung int,
    LohnartenListeId integer
);

CREATE TABLE Lohnarten (
    Id INTEGER PRIMARY KEY,
    Name nvarchar,
    Beschreibung nvarchar,
    Konto nvarchar,
    LohnartenEinheitId integer
);

CREATE TABLE MandantenKontonummern (
    Id INTEGER PRIMARY KEY,
    MandantenId integer NOT NULL,
    Kontonummer nvarchar,
    Bemerkung nvarchar
);

CREATE TABLE Mandanten_Laender (
    Id INTEGER PRIMARY KEY,
    MandantenId integer NOT NULL,
    LaenderId integer NOT NULL,
    UmsatzSteuerId nvarchar
);

CREATE TABLE Anwender (
    Id INTEGER PRIMARY KEY,
    KurzName nvarchar,
    Name nvarchar,
    DocuwareName nvarchar,
    Admin bit,
    Status bit,
    VertretungId integer,
    siehtAlleMandanten bit NOT NULL,
    PersonalId integer,
    FirmenId integer,
    EssenGruppenId integer,
    FirmenPersonalnr integer
);

CREATE TABLE Anwender_SayHelloKategorien (
    Id INTEGER PRIMARY KEY,
    AnwenderId integer NOT NULL,
    SayHelloKategorieId integer NOT NULL
);

CREATE TABLE Anwender_SayHelloNachrichten (
    Id INTEGER PRIMARY KEY,
    AnwenderId integer NOT NULL,
    SayHelloNachrichtId integer NOT NULL
);

CREATE TABLE Anwender_SayHelloTickets (
    Id INTEGER PRIMARY KEY,
    AnwenderId integer NOT NULL,
    SayHelloTicketId integer NOT NULL
);

CREATE TABLE SayHelloAktionen (
    Id INTEGER PRIMARY KEY,
    Name nvarchar,
    Beschreibung nvarchar,
    Status bit NOT NULL,
    Nachricht nvarchar
);

CREATE TABLE SayHelloDateien (
    Id INTEGER PRIMARY KEY,
    SayHelloTicketId integer NOT NULL,
    DateiName nvarchar,
    DateiInhalt blob
);

CREATE TABLE SayHelloEvents (
    Id INTEGER PRIMARY KEY,
    TicketId integer NOT NULL,
    AnwenderId integer NOT NULL,
    AktionId integer NOT NULL,
    EventDatum datetime NOT NULL,
    Status bit NOT NULL
);

CREATE TABLE SayHelloKategorien (
    Id INTEGER PRIMARY KEY,
    KategorieName nvarchar,
    KategorieBeschreibung nvarchar,
    istFehlerKategorie bit NOT NULL,
    Status bit NOT NULL
);

CREATE TABLE SayHelloNachrichten (
    Id INTEGER PRIMARY KEY,
    AnwenderId integer NOT NULL,
    TeamId integer NOT NULL,
    Datum datetime NOT NULL,
    NachrichtRtfFormat nvarchar,
    Nachricht nvarchar
);

CREATE TABLE SayHelloNachrichtenVerkehr (
    Id INTEGER PRIMARY KEY,
    Datum datetime NOT NULL,
    AnwenderId integer NOT NULL,
    SayHelloTicketId integer NOT NULL,
    Nachricht nvarchar,
    Gelesen bit NOT NULL
);

CREATE TABLE SayHelloTickets (
    Id INTEGER PRIMARY KEY,
    AnwenderId integer NOT NULL,
    SayHelloKategorieId integer NOT NULL,
    Datum datetime NOT NULL,
    NachrichtRtfFormat nvarchar,
    Nachricht nvarchar,
    Erledigt bit NOT NULL,
    BearbeiterId integer
);

CREATE TABLE Konten_Standard (
    ID INTEGER PRIMARY KEY,
    KontoNR int NOT NULL,
    Bezeichnung nvarchar,
    Kurzbezeichnung nvarchar,
    VerdichtungskontoID integer,
    KontorahmenID integer NOT NULL,
    KontenartID integer NOT NULL,
    StandardID integer NOT NULL,
    KontenKategorieID integer NOT NULL
);

CREATE TABLE StandardKontoZuordnungECommerce (
    id INTEGER PRIMARY KEY,
    Property nvarchar,
    Konten_StandardID integer
);

CREATE TABLE vStandardKontenrahmen_Hauptkonten (
    KontoNR int NOT NULL,
    KontenartID integer NOT NULL,
    KontorahmenID integer NOT NULL,
    StandardID integer NOT NULL,
    KontenKategorieID integer NOT NULL,
    Unterkonto nvarchar,
    Bezeichnung nvarchar,
    Kurzbezeichnung nvarchar,
    Verdichtungskonto int,
    Kontenrahmen nvarchar,
    Kontoart nvarchar,
    Standardbezeichnung nvarchar,
    KontenKategorie nvarchar,
    VerdichtungskontoID integer,
    Property nvarchar,
    PRIMARY KEY (KontoNR, KontenartID, KontorahmenID, StandardID, KontenKategorieID)
);

CREATE TABLE vStandardKontenrahmen_Unterkonten_2 (
    KontoNR int NOT NULL,
    KontenartID integer NOT NULL,
    KontorahmenID integer NOT NULL,
    StandardID integer NOT NULL,
    KontenKategorieID integer NOT NULL,
    Unterkonto int,
    Bezeichnung nvarchar,
    Kurzbezeichnung nvarchar,
    Verdichtungskonto integer,
    Kontenrahmen nvarchar,
    Kontoart nvarchar,
    Standardbezeichnung nvarchar,
    KontenKategorie nvarchar,
    VerdichtungskontoID integer,
    Property int,
    PRIMARY KEY (KontoNR, KontenartID, KontorahmenID, StandardID, KontenKategorieID)
);

CREATE VIEW vStandardKontoZuordnungECommerce AS
    SELECT k.ID AS Konten_StandardId, k.KontoNR, k.Bezeichnung, k.Kurzbezeichnung, k.KontorahmenID, z.Property,
           z.id AS StandardKontoZuordnungECommerceId
    FROM StandardKontoZuordnungECommerce z JOIN Konten_Standard k ON k.ID = z.Konten_StandardID;
