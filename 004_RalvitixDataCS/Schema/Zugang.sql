-- Schema der Datenbank Zugang (Kontext Ralvitix.DataCS.Zugang.ZugangEntities) für SQLite. SqliteKonfiguration führt das
-- Skript aus, wenn die Datenbank leer ist.

CREATE TABLE Firma (
    ID INTEGER PRIMARY KEY,
    SSH_Port int,
    Local_Port int,
    Remote_Port int,
    Ziel_IP nvarchar,
    SSH_URL nvarchar,
    AnzeigeURL nvarchar,
    Kanzlei nvarchar,
    Domaine nvarchar
);

CREATE TABLE Mandanten (
    ID INTEGER PRIMARY KEY,
    FirmenID integer,
    MdtNr nvarchar,
    Mandantenname nvarchar,
    Gesperrt nvarchar,
    ZielIP nvarchar,
    Zielport decimal,
    Hostport decimal,
    Windowsuser nvarchar,
    SSH_User nvarchar,
    StickID nvarchar,
    Passwort nvarchar,
    Schluesseldatei nvarchar,
    MailExtern nvarchar
);

CREATE TABLE Logging (
    Id INTEGER PRIMARY KEY,
    StickID nvarchar,
    IP nvarchar,
    Abfragedatum datetime
);

CREATE TABLE sysdiagrams (
    diagram_id INTEGER PRIMARY KEY,
    name nvarchar,
    principal_id int NOT NULL,
    version int,
    definition blob
);

CREATE TABLE TerminalServer (
    Id INTEGER PRIMARY KEY,
    Name nvarchar,
    Beschreibung nvarchar,
    Ip nvarchar
);

CREATE TABLE Abfragen (
    Id INTEGER PRIMARY KEY,
    StickID nvarchar,
    IP nvarchar,
    Abfragedatum datetime,
    Expr1 integer,
    FirmenID integer,
    MdtNr nvarchar,
    Mandantenname nvarchar,
    Gesperrt nvarchar,
    ZielIP nvarchar,
    Zielport decimal,
    Hostport decimal,
    Windowsuser nvarchar,
    SSH_User nvarchar,
    Expr2 nvarchar,
    Passwort nvarchar,
    Schluesseldatei nvarchar,
    Expr3 integer,
    SSH_Port int,
    Local_Port int,
    Remote_Port int,
    Ziel_IP nvarchar,
    SSH_URL nvarchar,
    AnzeigeURL nvarchar,
    Kanzlei nvarchar,
    Domaine nvarchar
);
