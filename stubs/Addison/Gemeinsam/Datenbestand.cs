// Stand-in for the ADDISON COM interop (shared data store of the ABasic/afibu/AddisonLohn/addisonbasics/AKANZLEILib stand-ins) — NOT the real ADDISON.
// Linked as source into each of the stand-in assemblies; everything here is internal.
#nullable enable
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;

namespace AddisonStub.Daten
{
    /// <summary>Root of addison-daten/addison.json.</summary>
    internal sealed class AddisonDaten
    {
        /// <summary>Organisation id of the ADDISON installation (addisonbasics AddBOManager.OrganisationId).</summary>
        public string OrganisationId { get; set; } = "";
        public List<MandantDaten> Mandanten { get; set; } = new();
        /// <summary>Tax offices (AKANZLEILib AddKanzleiImp).</summary>
        public List<KanzleiDaten> Kanzleien { get; set; } = new();
    }

    internal sealed class KanzleiDaten
    {
        public int Nummer { get; set; }
        public string Name1 { get; set; } = "";
        public string Name2 { get; set; } = "";
        /// <summary>Staff of the Kanzlei (AKANZLEILib GetMitarbeiter[nr]).</summary>
        public List<KanzleiMitarbeiterDaten> Mitarbeiter { get; set; } = new();
    }

    internal sealed class KanzleiMitarbeiterDaten
    {
        public int Nummer { get; set; }
        /// <summary>Surname.</summary>
        public string Name1 { get; set; } = "";
        /// <summary>First name.</summary>
        public string Name2 { get; set; } = "";
        public string Email { get; set; } = "";
        /// <summary>Short name (Kurzwahl).</summary>
        public string KWahl { get; set; } = "";
    }

    internal sealed class MandantDaten
    {
        public int MandantenNr { get; set; }
        public string Kurzname { get; set; } = "";
        public string KurzBezeichnung { get; set; } = "";
        public string Name { get; set; } = "";
        public string Name2 { get; set; } = "";
        public string Steuernummer { get; set; } = "";
        public string Unternehmensgegenstand { get; set; } = "";
        public bool Aktiv { get; set; } = true;
        public string Email { get; set; } = "";
        public string Staat { get; set; } = "";
        /// <summary>Mandant has an ADDISON Fibu project (GetFibuProject() != null).</summary>
        public bool Fibu { get; set; }
        /// <summary>Mandant has an ADDISON Lohn project (GetLohnProject() != null).</summary>
        public bool Lohn { get; set; }
        /// <summary>Lohn firm number (Personal.FirmenNr); default = MandantenNr.</summary>
        public int? LohnFirmenNr { get; set; }
        public AnsprechpartnerDaten Ansprechpartner { get; set; } = new();
        /// <summary>Number ranges used to sort imported KONTO rows into Debitor/Kreditor/Sachkonto.</summary>
        public int DebitorenVon { get; set; } = 10000;
        public int DebitorenBis { get; set; } = 69999;
        public int KreditorenVon { get; set; } = 70000;
        public int KreditorenBis { get; set; } = 99999;
        public List<WirtschaftsjahrDaten> Wirtschaftsjahre { get; set; } = new();
        public List<PersonalDaten> Personal { get; set; } = new();
        /// <summary>Free fields of the Mandant (addisonbasics AddMandant.get_FreiesFeld/set_FreiesFeld), name → value.</summary>
        public Dictionary<string, string>? FreieFelder { get; set; }
    }

    internal sealed class AnsprechpartnerDaten
    {
        public PersonName? Haupt { get; set; }
        public PersonName? Fibu { get; set; }
        public PersonName? Lohn { get; set; }
        public PersonName? Bilanz { get; set; }
        public PersonName? BST { get; set; }
        public PersonName? PrivSt { get; set; }
        public PersonName? STB { get; set; }
        public PersonName? Sonstige { get; set; }
    }

    internal sealed class PersonName
    {
        public string Vorname { get; set; } = "";
        public string Name { get; set; } = "";
    }

    internal sealed class WirtschaftsjahrDaten
    {
        public DateTime Beginn { get; set; }
        public DateTime Ende { get; set; }
        /// <summary>Kontenrahmen number (3 = SKR03, 4 = SKR04).</summary>
        public int Kontenrahmen { get; set; }
        public string Bezeichnung { get; set; } = "";
        public List<KontoDaten> Sachkonten { get; set; } = new();
        public List<KontoDaten> Debitoren { get; set; } = new();
        public List<KontoDaten> Kreditoren { get; set; } = new();
    }

    internal sealed class KontoDaten
    {
        public int KontoNr { get; set; }
        public string Name { get; set; } = "";
        public string Kurzbezeichnung { get; set; } = "";
        /// <summary>15 entries each (index 0 = EB/period 0 ... 14 = total); shorter arrays are padded with 0.</summary>
        public decimal[]? Saldo { get; set; }
        public decimal[]? AB { get; set; }
        public decimal[]? SaldoSoll { get; set; }
        public decimal[]? SaldoHaben { get; set; }
        public decimal Kreditlimit { get; set; }
        public decimal KreditlimitVersichert { get; set; }
        public decimal WarenUmsatz { get; set; }
        public bool Gesperrt { get; set; }
        public string Hinweis { get; set; } = "";
        public string FreiesFeld { get; set; } = "";
        public bool OPVerwaltung { get; set; }
        public int SteuerSL { get; set; }
        public string AZVDaten { get; set; } = "";
        /// <summary>Only for Debitoren/Kreditoren (m_pPersonenKontoData); null for Sachkonten.</summary>
        public PersonenKontoDaten? PersonenKonto { get; set; }
    }

    internal sealed class PersonenKontoDaten
    {
        public string Ansprechpartner { get; set; } = "";
        public string Strasse { get; set; } = "";
        public string PLZ { get; set; } = "";
        public string Ort { get; set; } = "";
        public string Land { get; set; } = "";
        public string Telefon { get; set; } = "";
        public string Autotelefon { get; set; } = "";
        public string Fax { get; set; } = "";
        public string Email { get; set; } = "";
        public string Webadresse { get; set; } = "";
        public string USTID { get; set; } = "";
        public string Steuernummer { get; set; } = "";
        public string IBAN { get; set; } = "";
        public string SWIFT { get; set; } = "";
        public string Bankname { get; set; } = "";
        public string Kurzbezeichnung { get; set; } = "";
        public string Zahlungsart { get; set; } = "";
        public string Zahlungskondition { get; set; } = "";
        public string Steuerschluessel { get; set; } = "";
        public string SEPAMandatReferenz_Basislastschrift { get; set; } = "";
        public string SEPAMandatReferenz_Firmenlastschrift { get; set; } = "";
        public string FreiesFeld1 { get; set; } = "";
        public string FreiesFeld2 { get; set; } = "";
        public string FreiesFeld3 { get; set; } = "";
        public string FreiesFeld4 { get; set; } = "";
        public string FreiesFeld5 { get; set; } = "";
        public string Kundennummer { get; set; } = "";
        public string Sortierschluessel { get; set; } = "";
    }

    internal sealed class PersonalDaten
    {
        public long Nummer { get; set; }
        public string Name { get; set; } = "";
        public string Vorname { get; set; } = "";
        /// <summary>Overrides the mandant's Lohn firm number for this person.</summary>
        public int? FirmenNr { get; set; }
        /// <summary>Further fields (e.g. from DoPersonalImport).</summary>
        public Dictionary<string, string>? Felder { get; set; }
        /// <summary>Payroll movements (AddisonLohn LohnErfassung.CreateByNr ... Close).</summary>
        public List<LohnbewegungDaten>? Lohnbewegungen { get; set; }
    }

    internal sealed class LohnbewegungDaten
    {
        /// <summary>First day of the payroll month.</summary>
        public DateTime Monat { get; set; }
        public long Lohnart { get; set; }
        public double Betrag { get; set; }
        public double Stunden { get; set; }
        public double Tage { get; set; }
        public double Prozentsatz { get; set; }
        public long Kostenstelle { get; set; }
        public long Kostentraeger { get; set; }
    }

    /// <summary>One record in importe.json: one imported row as ADDISON received it.</summary>
    internal sealed class ImportEintrag
    {
        public string ImportId { get; set; } = "";
        public DateTime Zeitpunkt { get; set; }
        public int MandantenNr { get; set; }
        /// <summary>Section of the .cfg (BUCHUNG, KONTO, UNTERKONTO ...) or PERSONAL for DoPersonalImport.</summary>
        public string Art { get; set; } = "";
        public string Stapelname { get; set; } = "";
        public string BuchungsText { get; set; } = "";
        public string ImportVariante { get; set; } = "";
        public bool SichernUndLoeschen { get; set; }
        public string ConfigDatei { get; set; } = "";
        public string ImportDatei { get; set; } = "";
        /// <summary>1-based line number in the import file.</summary>
        public int Zeilennummer { get; set; }
        public Dictionary<string, string> Felder { get; set; } = new();
    }

    internal static class Datenbestand
    {
        public const string UmgebungsVariable = "ADDISON_STUB_DATA";
        public const string OrdnerName = "addison-daten";
        public const string DatenDateiName = "addison.json";
        public const string ImporteDateiName = "importe.json";

        private static readonly object _prozessSperre = new();

        public static readonly JsonSerializerOptions JsonOptionen = new()
        {
            PropertyNameCaseInsensitive = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
            WriteIndented = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        };

        /// <summary>
        /// Data folder: $ADDISON_STUB_DATA, else AppContext.BaseDirectory/addison-daten if it exists,
        /// else addison-daten beside this stand-in dll.
        /// </summary>
        public static string DatenOrdner
        {
            get
            {
                var env = Environment.GetEnvironmentVariable(UmgebungsVariable);
                if (!string.IsNullOrWhiteSpace(env)) return Path.GetFullPath(env);

                var basis = Path.Combine(AppContext.BaseDirectory, OrdnerName);
                if (Directory.Exists(basis)) return basis;

                string? dllOrdner = null;
                try { dllOrdner = Path.GetDirectoryName(typeof(Datenbestand).Assembly.Location); } catch { }
                if (!string.IsNullOrEmpty(dllOrdner)) return Path.Combine(dllOrdner, OrdnerName);
                return basis;
            }
        }

        public static string DatenDatei => Path.Combine(DatenOrdner, DatenDateiName);
        public static string ImporteDatei => Path.Combine(DatenOrdner, ImporteDateiName);

        /// <summary>Reads addison.json fresh from disk (no caching, so imports are seen by later readers).</summary>
        public static AddisonDaten Laden()
        {
            var datei = DatenDatei;
            if (!File.Exists(datei)) return new AddisonDaten();
            return MitSperre(() => InnerLaden(datei));
        }

        /// <summary>Read-modify-write of addison.json under a file lock.</summary>
        public static void Aendern(Action<AddisonDaten> aenderung)
        {
            MitSperre(() =>
            {
                var daten = InnerLaden(DatenDatei);
                aenderung(daten);
                Directory.CreateDirectory(DatenOrdner);
                var tmp = DatenDatei + ".tmp";
                File.WriteAllText(tmp, JsonSerializer.Serialize(daten, JsonOptionen));
                File.Move(tmp, DatenDatei, overwrite: true);
                return 0;
            });
        }

        /// <summary>Appends records to importe.json (a JSON array) under a file lock.</summary>
        public static void ImporteAnhaengen(IReadOnlyCollection<ImportEintrag> eintraege)
        {
            if (eintraege.Count == 0) return;
            MitSperre(() =>
            {
                var datei = ImporteDatei;
                var liste = new List<ImportEintrag>();
                if (File.Exists(datei))
                {
                    var text = File.ReadAllText(datei);
                    if (!string.IsNullOrWhiteSpace(text))
                        liste = JsonSerializer.Deserialize<List<ImportEintrag>>(text, JsonOptionen) ?? new();
                }
                liste.AddRange(eintraege);
                Directory.CreateDirectory(DatenOrdner);
                var tmp = datei + ".tmp";
                File.WriteAllText(tmp, JsonSerializer.Serialize(liste, JsonOptionen));
                File.Move(tmp, datei, overwrite: true);
                return 0;
            });
        }

        /// <summary>Reads importe.json (empty list if there is none).</summary>
        public static List<ImportEintrag> ImporteLaden() => MitSperre(() =>
        {
            if (!File.Exists(ImporteDatei)) return new List<ImportEintrag>();
            var text = File.ReadAllText(ImporteDatei);
            return string.IsNullOrWhiteSpace(text) ? new List<ImportEintrag>() : JsonSerializer.Deserialize<List<ImportEintrag>>(text, JsonOptionen) ?? new();
        });

        public static decimal[] Auf15(decimal[]? werte)
        {
            var r = new decimal[15];
            if (werte != null) Array.Copy(werte, r, Math.Min(15, werte.Length));
            return r;
        }

        private static AddisonDaten InnerLaden(string datei)
        {
            if (!File.Exists(datei)) return new AddisonDaten();
            try
            {
                return JsonSerializer.Deserialize<AddisonDaten>(File.ReadAllText(datei), JsonOptionen) ?? new AddisonDaten();
            }
            catch (JsonException ex)
            {
                throw new InvalidOperationException($"ADDISON stand-in: {datei} is not valid JSON: {ex.Message}", ex);
            }
        }

        /// <summary>Serialises access across threads (lock) and processes (exclusive lock file).</summary>
        private static T MitSperre<T>(Func<T> aktion)
        {
            lock (_prozessSperre)
            {
                FileStream? sperre = null;
                try
                {
                    Directory.CreateDirectory(DatenOrdner);
                    var sperrDatei = Path.Combine(DatenOrdner, ".addison.lock");
                    for (var versuch = 0; sperre == null; versuch++)
                    {
                        try { sperre = new FileStream(sperrDatei, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None); }
                        catch (IOException) when (versuch < 200) { Thread.Sleep(25); }
                    }
                }
                catch (UnauthorizedAccessException) { /* read-only folder: go on without the file lock */ }
                try { return aktion(); }
                finally { sperre?.Dispose(); }
            }
        }
    }
}
