// Stand-in for the ADDISON COM interop (Interop.AddisonLohn.dll, AddisonLohn.LohnErfassung/Lohnbewegung/PersonalVersion: payroll movements) — NOT the real ADDISON.
// Used statically by 002 Ralvitix.AddisonToKK (Lohn.ImportLohnListe, Personal.GetPersonen).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AddisonStub.Daten;

namespace AddisonLohn
{
    /// <summary>Entry of payroll movements: OpenLohn, CreateByNr (one per movement), set the values, Close.</summary>
    public class LohnErfassung
    {
        private Lohn? _lohn;
        private readonly List<Lohnbewegung> _neu = new();

        /// <summary>Opens the entry for the Mandant that <paramref name="lohn"/> is attached to.</summary>
        public void OpenLohn(Lohn lohn)
        {
            if (lohn == null || lohn.m_MandantenNr == 0)
                throw new InvalidOperationException("ADDISON stand-in (AddisonLohn): Lohn is not attached (call AttachMandantenNr first).");
            _lohn = lohn;
            _neu.Clear();
        }

        /// <summary>
        /// New movement for the employee <paramref name="personalNr"/> and the wage type <paramref name="lohnart"/>
        /// in the month of <paramref name="abrechnungszeitraum"/>. Throws for an unknown employee.
        /// </summary>
        public Lohnbewegung CreateByNr(DateTime abrechnungszeitraum, uint personalNr, uint lohnart)
        {
            var lohn = _lohn ?? throw new InvalidOperationException("ADDISON stand-in (AddisonLohn): LohnErfassung is not open (call OpenLohn first).");
            if (!lohn.Personal.Any(p => p.Nummer == personalNr))
                throw new InvalidOperationException($"ADDISON stand-in (AddisonLohn): Personalnummer {personalNr} not found for Mandant {lohn.m_MandantenNr}.");
            var bewegung = new Lohnbewegung(new DateTime(abrechnungszeitraum.Year, abrechnungszeitraum.Month, 1), personalNr, lohnart);
            _neu.Add(bewegung);
            return bewegung;
        }

        /// <summary>
        /// Saves the movements made since OpenLohn (addison.json: Personal[].Lohnbewegungen; importe.json: one
        /// record Art = "LOHN" each) and closes the entry. <paramref name="modus"/> is not evaluated.
        /// </summary>
        public void Close(int modus)
        {
            var lohn = _lohn;
            _lohn = null;
            if (lohn == null || _neu.Count == 0)
            {
                _neu.Clear();
                return;
            }
            var neu = _neu.ToList();
            _neu.Clear();

            var mandantenNr = lohn.m_MandantenNr;
            Datenbestand.Aendern(daten =>
            {
                var m = daten.Mandanten.FirstOrDefault(x => x.MandantenNr == mandantenNr)
                    ?? throw new InvalidOperationException($"ADDISON stand-in (AddisonLohn): Mandant {mandantenNr} not found.");
                foreach (var b in neu)
                {
                    var p = m.Personal?.FirstOrDefault(x => x.Nummer == b.Personalnummer)
                        ?? throw new InvalidOperationException($"ADDISON stand-in (AddisonLohn): Personalnummer {b.Personalnummer} not found for Mandant {mandantenNr}.");
                    p.Lohnbewegungen ??= new List<LohnbewegungDaten>();
                    p.Lohnbewegungen.Add(new LohnbewegungDaten
                    {
                        Monat = b.Monat,
                        Lohnart = b.Lohnart,
                        Betrag = b.Betrag,
                        Stunden = b.Stunden,
                        Tage = b.Tage,
                        Prozentsatz = b.Prozentsatz,
                        Kostenstelle = b.Kostenstelle,
                        Kostentraeger = b.Kostentraeger,
                    });
                }
            });

            var importId = Guid.NewGuid().ToString("N");
            var jetzt = DateTime.Now;
            var inv = CultureInfo.InvariantCulture;
            Datenbestand.ImporteAnhaengen(neu.Select((b, i) => new ImportEintrag
            {
                ImportId = importId,
                Zeitpunkt = jetzt,
                MandantenNr = mandantenNr,
                Art = "LOHN",
                Zeilennummer = i + 1,
                Felder = new Dictionary<string, string>
                {
                    ["PERSONALNUMMER"] = b.Personalnummer.ToString(inv),
                    ["LOHNART"] = b.Lohnart.ToString(inv),
                    ["ABRECHNUNGSZEITRAUM"] = b.Monat.ToString("yyyy-MM", inv),
                    ["BETRAG"] = b.Betrag.ToString(inv),
                    ["ANZAHLSTUNDEN"] = b.Stunden.ToString(inv),
                    ["ANZAHLTAGE"] = b.Tage.ToString(inv),
                    ["PROZENTSATZ"] = b.Prozentsatz.ToString(inv),
                    ["KOSTENSTELLE"] = b.Kostenstelle.ToString(inv),
                    ["KOSTENTRAEGER"] = b.Kostentraeger.ToString(inv),
                },
            }).ToList());
        }
    }

    /// <summary>One payroll movement. Values set on it are saved by LohnErfassung.Close (not for movements read from a PersonalVersion).</summary>
    public class Lohnbewegung
    {
        internal Lohnbewegung(DateTime monat, uint personalnummer, uint lohnart)
        {
            Monat = monat;
            Personalnummer = personalnummer;
            Lohnart = lohnart;
        }

        /// <summary>First day of the payroll month.</summary>
        public DateTime Monat { get; }
        public uint Personalnummer { get; }
        public uint Lohnart { get; }
        public double Betrag { get; set; }
        public uint Kostenstelle { get; set; }
        public uint Kostentraeger { get; set; }
        public double Stunden { get; set; }
        public double Tage { get; set; }
        public double Prozentsatz { get; set; }
    }

    /// <summary>Movements of one PersonalVersion; Count is a property.</summary>
    public class LohnbewegungListe : IEnumerable<Lohnbewegung>
    {
        private readonly List<Lohnbewegung> _liste;

        internal LohnbewegungListe(List<Lohnbewegung> liste) => _liste = liste;

        public int Count => _liste.Count;

        public IEnumerator<Lohnbewegung> GetEnumerator() => _liste.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>An employee in one payroll month (Personal[monat, version]).</summary>
    public class PersonalVersion
    {
        private readonly Dictionary<string, string> _daten;

        internal PersonalVersion(DateTime monat, PersonalDaten person, List<LohnbewegungDaten> bewegungen)
        {
            Monat = monat;
            _daten = new Dictionary<string, string>(person.Felder ?? new Dictionary<string, string>(), StringComparer.Ordinal);
            if (!string.IsNullOrEmpty(person.Name)) _daten["Name"] = person.Name;
            if (!string.IsNullOrEmpty(person.Vorname)) _daten["Vorname"] = person.Vorname;
            var personalnummer = (uint)person.Nummer;
            Bewegungen = new LohnbewegungListe(bewegungen.Select(b => new Lohnbewegung(b.Monat, personalnummer, (uint)b.Lohnart)
            {
                Betrag = b.Betrag,
                Kostenstelle = (uint)b.Kostenstelle,
                Kostentraeger = (uint)b.Kostentraeger,
                Stunden = b.Stunden,
                Tage = b.Tage,
                Prozentsatz = b.Prozentsatz,
            }).ToList());
        }

        /// <summary>First day of the month of this version.</summary>
        public DateTime Monat { get; }

        /// <summary>Movements of the employee in this month.</summary>
        public LohnbewegungListe Bewegungen { get; }

        /// <summary>
        /// Master-data field <paramref name="name"/> (Name, Vorname and the fields of DoPersonalImport), or null if unknown.
        /// Values written as dd.MM.yyyy come back as an OLE date number (days since 30.12.1899; 0 = not set), as a
        /// date VARIANT of ADDISON would; all others as strings.
        /// </summary>
        public object? Daten(string name)
        {
            if (!_daten.TryGetValue(name, out var wert)) return null;
            if (DateTime.TryParseExact(wert, "dd.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var datum))
                return datum.Year < 1900 ? 0d : datum.ToOADate();
            return wert;
        }
    }
}
