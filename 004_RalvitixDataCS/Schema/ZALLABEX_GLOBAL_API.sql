-- Schema der Datenbank ZALLABEX_GLOBAL_API (Kontext Ralvitix.DataCS.ZALLABEX_GLOBAL_API.ZALLABEX_GLOBAL_API_Entities) für
-- SQLite: Konfiguration, Logging, Firmen und Kunden, Warteschlange und die Parser-Tabellen der Dateiprüfung. Die Sicht
-- vFirmenZuParser ist hier eine Tabelle, die der Abgleich füllt. SqliteKonfiguration führt das Skript aus, wenn die
-- Datenbank leer ist.

CREATE TABLE GlobalConfiguration (
    Id INTEGER PRIMARY KEY,
    Name nvarchar,
    Beschreibung nvarchar,
    Wert nvarchar,
    Status bit NOT NULL,
    IstDebugParameter bit NOT NULL
);

CREATE TABLE Loggings (
    Id INTEGER PRIMARY KEY,
    FirmenId integer NOT NULL,
    Datum datetime NOT NULL,
    Anwender nvarchar,
    Anwendung nvarchar,
    LoggingsThemenId integer NOT NULL,
    Text nvarchar
);

CREATE TABLE Firmen (
    Id INTEGER PRIMARY KEY,
    FirmenNummer nvarchar,
    Name nvarchar,
    Login nvarchar,
    Passwort nvarchar,
    MailKontakt nvarchar,
    MailRechnung nvarchar,
    DatenCheck bit NOT NULL,
    SystemAdmin bit NOT NULL,
    AnlageDatum datetime NOT NULL,
    StandardSoftwareId integer NOT NULL,
    StandardSoftwareLogin nvarchar,
    StandardSoftwarePasswort nvarchar,
    StandardSoftwarePfadInstallation nvarchar,
    DokumentenSoftwareId integer NOT NULL,
    DokumentenSoftwareVerbindung nvarchar,
    DokumentenSoftwareLogin nvarchar,
    DokumentenSoftwarePasswort nvarchar,
    DokumentenSoftwareArchivName nvarchar,
    DokumentenSoftwareOrganisationsName nvarchar,
    GueltigAb datetime NOT NULL,
    GueltigBis datetime NOT NULL,
    DirektImport bit NOT NULL,
    DatenCheckFreigabeAuto bit NOT NULL,
    IstAkteZielSystem bit NOT NULL,
    AddisonBeleg1Kurz15 bit NOT NULL,
    AddisonBeleg2Kurz15 bit NOT NULL,
    DatenArchivierung bit NOT NULL,
    AocBelegeRootPfad nvarchar,
    LokalerFirmenSpeicherpfad nvarchar,
    Notizen nvarchar,
    DatumUpdateStammdaten datetime,
    DatumUpdatePersonal datetime,
    LoggingDateienAngefordert bit NOT NULL,
    SitzlandId integer NOT NULL,
    Debitor nvarchar,
    BeraternummerDatev nvarchar,
    Status bit NOT NULL,
    DatumUpdateDebitorenKreditoren datetime,
    DatumUpdateKanzleiMitarbeiter datetime
);

CREATE TABLE FirmenKunden (
    Id INTEGER PRIMARY KEY,
    FirmenId integer NOT NULL,
    KundenNummer nvarchar,
    Kurzbezeichnung nvarchar,
    AnlageDatum datetime NOT NULL,
    Login nvarchar,
    Passwort nvarchar,
    Notizen nvarchar,
    UmsatzSteuerId nvarchar,
    SitzlandId integer NOT NULL,
    LieferschwelleAktiv bit NOT NULL,
    Status bit NOT NULL,
    IsDatevKanzlei bit NOT NULL,
    DatevSachkontoLaenge int,
    DatevSachkontenrahmen int,
    VerwendetAutomatikkonten bit NOT NULL,
    IsAkteUnterkontoSplit bit NOT NULL
);

CREATE TABLE Warteschlange (
    Id INTEGER PRIMARY KEY,
    FirmenId integer NOT NULL,
    KundenId integer NOT NULL,
    DateiNameOriginal nvarchar,
    DateiName nvarchar,
    HashWert nvarchar,
    QuellPfad nvarchar,
    ParserId integer,
    Eingang bit NOT NULL,
    EingangDatum datetime NOT NULL,
    Freigabe bit NOT NULL,
    Datencheck bit NOT NULL,
    DatencheckDatum datetime,
    Fehlerhaft bit NOT NULL,
    FehlerhaftDatum datetime,
    Verarbeitet bit NOT NULL,
    DateiNameNachVerarbeitung nvarchar,
    verarbeitetDatum datetime,
    Geloescht datetime,
    Abgeholt bit NOT NULL,
    AbgeholtDatum datetime,
    FehlerText nvarchar,
    IstTest bit NOT NULL,
    TestAbholbar bit NOT NULL,
    PruefungErforderlich bit NOT NULL,
    PruefungBestanden bit,
    PruefungDetails nvarchar,
    PruefungDatum datetime
);

CREATE TABLE WarteschlangeBelege (
    Id INTEGER PRIMARY KEY,
    WarteschlangeId integer,
    Dateiname nvarchar,
    DateinameOriginal nvarchar,
    HashWert nvarchar,
    BelegNummer nvarchar
);

CREATE TABLE Parser (
    Id INTEGER PRIMARY KEY,
    Name nvarchar,
    Beschreibung nvarchar,
    ParserContainer nvarchar,
    SpaltenAnzahl int,
    ZeilenIgnorieren int NOT NULL,
    Trenner nvarchar,
    DateiArtenId integer NOT NULL,
    ParserArtId integer NOT NULL,
    NotizenIntern nvarchar,
    NotizenOeffentlich nvarchar,
    StatusDokumentation bit NOT NULL,
    LetztesTrennerZeichen bit NOT NULL,
    Parameter nvarchar,
    IstApi bit NOT NULL,
    IstTechnisch bit NOT NULL,
    Status bit NOT NULL
);

CREATE TABLE ParserMerkmal (
    Id INTEGER PRIMARY KEY,
    ParserId integer NOT NULL,
    Merkmal nvarchar,
    Regex nvarchar
);

CREATE TABLE DatenCheckParameter (
    Id INTEGER PRIMARY KEY,
    Name nvarchar,
    Beschreibung nvarchar,
    Status bit NOT NULL
);

CREATE TABLE DateiArten (
    Id INTEGER PRIMARY KEY,
    Name nvarchar,
    Endung nvarchar,
    istBeleg bit NOT NULL,
    Status bit
);

CREATE TABLE vFirmenZuParser (
    FirmenId integer NOT NULL,
    FirmenDatenCheck bit NOT NULL,
    FirmenDatenArchivierung bit NOT NULL,
    FirmenSystemAdmin bit NOT NULL,
    FirmenStatus bit NOT NULL,
    ParserBuchungsartenId integer NOT NULL,
    ParserId integer NOT NULL,
    ParserZeilenIgnorieren int NOT NULL,
    ParserArtenId integer NOT NULL,
    DateiArtenId integer NOT NULL,
    FirmenKundenId integer NOT NULL,
    ParserArtId integer NOT NULL,
    LetztesTrennerZeichen bit NOT NULL,
    Expr1 integer NOT NULL,
    ParserAPI bit NOT NULL,
    FirmenNummer nvarchar,
    FirmenName nvarchar,
    Parser_FirmenId integer,
    Parser_FirmenStartDatum datetime,
    Parser_FirmenBeendetDatum datetime,
    Parser_FirmenWert nvarchar,
    ParserBuchungsartenName nvarchar,
    ParserBuchungsartenBeschreibung nvarchar,
    ParserBuchungsartenWert nvarchar,
    ParserName nvarchar,
    ParserBeschreibung nvarchar,
    ParserContainer nvarchar,
    ParserSpaltenAnzahl int,
    ParserTrenner nvarchar,
    ParserStatus bit,
    ParserArtenName nvarchar,
    DateiArtenName nvarchar,
    DateiArtenEndung nvarchar,
    FirmenKundenKundenNummer nvarchar,
    FirmenKundenKurzbezeichnung nvarchar,
    ParserParameter nvarchar,
    PRIMARY KEY (FirmenId, FirmenDatenCheck, FirmenDatenArchivierung, FirmenSystemAdmin, FirmenStatus, ParserBuchungsartenId, ParserId, ParserZeilenIgnorieren, ParserArtenId, DateiArtenId, FirmenKundenId, ParserArtId, LetztesTrennerZeichen, Expr1, ParserAPI)
);
