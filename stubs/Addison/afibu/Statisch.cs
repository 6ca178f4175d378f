// Stand-in for the ADDISON COM interop (Interop.afibu.dll) — NOT the real ADDISON: the surface that 002 Ralvitix.AddisonToKK
// binds to at compile time through 001 (Interop.afibu): the same type and member names and signatures, as plain interfaces,
// so the compiled 002 runs against this assembly. Booking batches, bookings and account sheets are read from the BUCHUNG
// records that RwBuchungsImportClass wrote into importe.json (one batch per import).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AddisonStub.Daten;

namespace afibu
{
    public interface IAddFibuProjectImp
    {
        void AttachMandantenNr(int mandantenNr);
        RwFibuWJ? GetLastWJ { get; }
        RwFibuWJ? this[int monat, int jahr] { get; }
    }
    public interface AddFibuProjectImp : IAddFibuProjectImp { }

    public interface IRwFibuWJ
    {
        DateTime m_Beginn { get; }
        DateTime m_Ende { get; }
        RwSachkonten m_Sachkonten { get; }
        RwDebitorkonten m_Debitorkonten { get; }
        RwKreditorkonten m_Kreditorkonten { get; }
        RwBuchungsstapelWJ getBuchungsstapelWJ { get; }
    }
    public interface RwFibuWJ : IRwFibuWJ { }

    public interface IRwFibuKonto { string m_KontoNr { get; } }
    public interface RwFibuKonto : IRwFibuKonto { }

    public interface IRwSachkonten
    {
        RwFibuKonto? GetFirst { get; }
        RwFibuKonto? GetNext { get; }
        RwFibuKonto? this[string kontoNr] { get; }
        int get_ExistsFibuKonto(string kontoNr);
    }
    public interface RwSachkonten : IRwSachkonten { }
    public interface IRwDebitorkonten
    {
        RwFibuKonto? GetFirst { get; }
        RwFibuKonto? GetNext { get; }
        RwFibuKonto? this[string kontoNr] { get; }
        int get_ExistsFibuKonto(string kontoNr);
    }
    public interface RwDebitorkonten : IRwDebitorkonten { }
    public interface IRwKreditorkonten
    {
        RwFibuKonto? GetFirst { get; }
        RwFibuKonto? GetNext { get; }
        RwFibuKonto? this[string kontoNr] { get; }
        int get_ExistsFibuKonto(string kontoNr);
    }
    public interface RwKreditorkonten : IRwKreditorkonten { }

    public interface IRwBuchungsstapelWJ
    {
        int m_Count { get; }
        RwBuchungsstapel this[int index] { get; }
    }
    public interface RwBuchungsstapelWJ : IRwBuchungsstapelWJ { }

    public interface IRwBuchungsstapel
    {
        string m_Name { get; }
        int m_ObjectID { get; }
        int AnzahlBuchungen { get; }
        DateTime m_Aenderungsdatum { get; }
        DateTime m_BuchungsDatum { get; }
        DateTime m_Erstellungsdatum { get; }
        decimal LetzteKontrollsumme { get; }
        RwBuchung this[int index] { get; }
    }
    public interface RwBuchungsstapel : IRwBuchungsstapel { }

    public interface IRwBuchung
    {
        void SeekKontierZeile(int zeile);
        DateTime m_BelegDatum { get; }
        string m_BelegLink { get; }
        string m_Belegnummer1 { get; }
        string m_Belegnummer2 { get; }
        string m_Belegnummer2Eingabe { get; }
        decimal m_Betrag { get; }
        string m_BuchungsId { get; }
        int m_Buchungskreis { get; }
        int m_Buchungsnr { get; }
        string m_Buchungsschluessel { get; }
        string m_Buchungstext { get; }
        string m_Gegenkonto { get; }
        int m_isAutomatik { get; }
        int m_IsEingabe { get; }
        int m_IsValidPos { get; }
        string m_Konto { get; }
        string m_Kost1 { get; }
        string m_Kost2 { get; }
        decimal m_Steuerbetrag { get; }
        double m_SteuerProzentsatz { get; }
        string m_Steuerschluessel { get; }
    }
    public interface RwBuchung : IRwBuchung { }

    public interface IRwKontenblatt
    {
        void LoadBuchungen(int mandantenNr, string kontoNr, DateTime datum, int vonPeriode, int bisPeriode);
        int ExpandVerdichtung { set; }
        int this[int zeile] { get; }
        RwBuchung GetBuchung { get; }
        DateTime m_BelegDatum { get; }
        DateTime m_BuchungsDatum { get; }
        DateTime m_Erfassungsdatum { get; }
        string m_ErfasstVon { get; }
        string m_BelegNr { get; }
        string m_BelegNr2 { get; }
        decimal m_Betrag { get; }
        int m_Buchungskreis { get; }
        string m_Buchungsschluessel { get; }
        string m_Buchungstext { get; }
        string m_Gegenkonto { get; }
        int m_IsAbgestimmt { get; }
        int m_JournalSeite { get; }
        string m_Konto { get; }
        string m_Kost1 { get; }
        string m_Kost2 { get; }
        double m_Menge { get; }
        string m_Steuerschluessel { get; }
        int m_WaehrungID { get; }
        string m_WaehrungKuerzel { get; }
    }
    public interface RwKontenblatt : IRwKontenblatt { }

    public interface IRwBuchungsImport
    {
        string str_ConfigDatei { set; }
        string strImportDatei { set; }
        string DefaultBuchungsstapelName { set; }
        string str_BuchungsText { set; }
        string str_ImportVariante { set; }
        int m_SichernUndLoeschen { set; }
        object this[int mandantenNr, string importDatei] { get; }
        string? get_FirstErrorDescription(ref string meldung, ref int zeile);
        string get_NextErrorDescription(ref string meldung, ref int zeile);
        int AnzahlImportierteBuchungen { get; }
        int AnzahlImportierteZeilen { get; }
    }
    public interface RwBuchungsImport : IRwBuchungsImport { }

    public partial class RwBuchungsImportClass
    {
        int IRwBuchungsImport.m_SichernUndLoeschen { set => m_SichernUndLoeschen = value; }
        object IRwBuchungsImport.this[int mandantenNr, string importDatei] => StartImport(mandantenNr, importDatei);
        string? IRwBuchungsImport.get_FirstErrorDescription(ref string meldung, ref int zeile) => FirstErrorDescription(out meldung, out zeile);
        string IRwBuchungsImport.get_NextErrorDescription(ref string meldung, ref int zeile) => NextErrorDescription(out meldung, out zeile);
    }

    /// <summary>One imported BUCHUNG row as ADDISON keeps it (read from importe.json).</summary>
    internal sealed class GebuchteZeile
    {
        public GebuchteZeile(ImportEintrag e, DateTime datum)
        {
            Eintrag = e;
            Datum = datum;
        }

        public ImportEintrag Eintrag { get; }
        public DateTime Datum { get; }
        public string Feld(string name) => Eintrag.Felder.TryGetValue(name, out var v) ? (v ?? "").Trim() : "";
        public decimal Betrag => Zahl(Feld("BETRAG"));

        /// <summary>BUCHUNG rows of the Mandant dated within [von, bis], in import order.</summary>
        public static List<GebuchteZeile> Lesen(int mandantenNr, DateTime von, DateTime bis) => Datenbestand.ImporteLaden()
            .Where(e => e.MandantenNr == mandantenNr && e.Art == "BUCHUNG")
            .Select(e => (e, d: Datum_(e)))
            .Where(x => x.d != null && x.d.Value >= von.Date && x.d.Value <= bis.Date)
            .Select(x => new GebuchteZeile(x.e, x.d!.Value))
            .ToList();

        /// <summary>Batch number: position of the import among all BUCHUNG imports of the Mandant (1-based).</summary>
        public static Dictionary<string, int> StapelNummern(int mandantenNr) => Datenbestand.ImporteLaden()
            .Where(e => e.MandantenNr == mandantenNr && e.Art == "BUCHUNG")
            .Select(e => e.ImportId).Distinct()
            .Select((id, i) => (id, i)).ToDictionary(x => x.id, x => x.i + 1);

        private static DateTime? Datum_(ImportEintrag e)
        {
            e.Felder.TryGetValue("BUCHUNGSDATUMTAG", out var t);
            if (string.IsNullOrWhiteSpace(t)) e.Felder.TryGetValue("BELEGDATUM", out t);
            return RwBuchungsImportClass.DatumLesen(t ?? "", out var d) ? d : null;
        }

        internal static decimal Zahl(string text)
        {
            var kultur = text.Contains(',') ? CultureInfo.GetCultureInfo("de-DE") : CultureInfo.InvariantCulture;
            return decimal.TryParse(text, NumberStyles.Number, kultur, out var d) ? d : 0m;
        }
    }

    /// <summary>The booking batches of one fiscal year.</summary>
    public class RwBuchungsstapelWJClass : RwBuchungsstapelWJ
    {
        private readonly List<RwBuchungsstapelClass> _stapel;

        internal RwBuchungsstapelWJClass(int mandantenNr, DateTime beginn, DateTime ende)
        {
            var nummern = GebuchteZeile.StapelNummern(mandantenNr);
            _stapel = GebuchteZeile.Lesen(mandantenNr, beginn, ende)
                .GroupBy(z => z.Eintrag.ImportId)
                .Select(g => new RwBuchungsstapelClass(nummern[g.Key], g.ToList()))
                .OrderBy(s => s.m_ObjectID)
                .ToList();
        }

        public int m_Count => _stapel.Count;
        public RwBuchungsstapel this[int index] => _stapel[index];
    }

    public class RwBuchungsstapelClass : RwBuchungsstapel
    {
        private readonly List<RwBuchungClass> _buchungen;

        internal RwBuchungsstapelClass(int objectId, List<GebuchteZeile> zeilen)
        {
            var erste = zeilen[0].Eintrag;
            m_ObjectID = objectId;
            m_Name = erste.Stapelname;
            m_Erstellungsdatum = m_Aenderungsdatum = erste.Zeitpunkt;
            m_BuchungsDatum = erste.Zeitpunkt.Date;
            LetzteKontrollsumme = zeilen.Sum(z => z.Betrag);
            _buchungen = zeilen.Select((z, i) => new RwBuchungClass(z, i + 1)).ToList();
        }

        public string m_Name { get; }
        public int m_ObjectID { get; }
        public int AnzahlBuchungen => _buchungen.Count;
        public DateTime m_Aenderungsdatum { get; }
        public DateTime m_BuchungsDatum { get; }
        public DateTime m_Erstellungsdatum { get; }
        public decimal LetzteKontrollsumme { get; }
        public RwBuchung this[int index] => _buchungen[index];
    }

    /// <summary>One booking; it has a single Kontierzeile (0): SeekKontierZeile(n &gt; 0) gives an empty one.</summary>
    public class RwBuchungClass : RwBuchung
    {
        private readonly GebuchteZeile _z;
        private bool _leer;

        internal RwBuchungClass(GebuchteZeile z, int nummer)
        {
            _z = z;
            m_Buchungsnr = nummer;
        }

        public void SeekKontierZeile(int zeile) => _leer = zeile != 0;

        private string F(string name) => _leer ? "" : _z.Feld(name);
        public DateTime m_BelegDatum => _leer ? default : _z.Datum;
        public string m_BelegLink => F("BELEGLINK");
        public string m_Belegnummer1 => F("BELEGNR");
        public string m_Belegnummer2 => F("BELEGNR2");
        public string m_Belegnummer2Eingabe => F("BELEGNR2");
        public decimal m_Betrag => _leer ? 0m : _z.Betrag;
        public string m_BuchungsId => _z.Eintrag.ImportId + "-" + _z.Eintrag.Zeilennummer;
        public int m_Buchungskreis => int.TryParse(F("BUCHUNGSKREIS"), out var k) ? k : 0;
        public int m_Buchungsnr { get; }
        public string m_Buchungsschluessel => F("BUCHUNGSSL");
        public string m_Buchungstext => F("BUCHUNGSTEXT");
        public string m_Gegenkonto => F("GEGENKONTO");
        public int m_isAutomatik => 0;
        public int m_IsEingabe => _leer ? 0 : 1;
        public int m_IsValidPos => _leer ? 0 : 1;
        public string m_Konto => F("KONTO");
        public string m_Kost1 => F("KOST1");
        public string m_Kost2 => F("KOST2");
        public decimal m_Steuerbetrag => 0m;
        public double m_SteuerProzentsatz => 0d;
        public string m_Steuerschluessel => F("BUCHSTEUERSL");
    }

    /// <summary>
    /// Account sheet: LoadBuchungen(mandant, konto, datum, vonPeriode, bisPeriode) selects the bookings of the account in the
    /// fiscal year containing <c>datum</c>, periods counted from the start of that year (13–15 = year end); [n] == 0 selects
    /// row n, non-zero past the end. The amount is seen from the account (negative when it is the Gegenkonto).
    /// </summary>
    public class RwKontenblattClass : RwKontenblatt
    {
        private List<GebuchteZeile> _zeilen = new();
        private string _konto = "";
        private int _pos = -1;

        public void LoadBuchungen(int mandantenNr, string kontoNr, DateTime datum, int vonPeriode, int bisPeriode)
        {
            _konto = (kontoNr ?? "").Trim();
            _pos = -1;
            var wj = Datenbestand.Laden().Mandanten.FirstOrDefault(m => m.MandantenNr == mandantenNr)?.Wirtschaftsjahre
                .FirstOrDefault(w => w.Beginn.Date <= datum.Date && w.Ende.Date >= datum.Date);
            if (wj == null)
            {
                _zeilen = new();
                return;
            }
            var von = wj.Beginn.Date.AddMonths(Math.Max(vonPeriode, 1) - 1);
            var bis = bisPeriode >= 12 ? wj.Ende.Date : wj.Beginn.Date.AddMonths(bisPeriode).AddDays(-1);
            _zeilen = GebuchteZeile.Lesen(mandantenNr, von, bis)
                .Where(z => z.Feld("KONTO") == _konto || z.Feld("GEGENKONTO") == _konto)
                .OrderBy(z => z.Datum).ToList();
        }

        public int ExpandVerdichtung { get; set; }

        public int this[int zeile]
        {
            get
            {
                _pos = zeile;
                return zeile >= 0 && zeile < _zeilen.Count ? 0 : 1;
            }
        }

        private GebuchteZeile Z => _pos >= 0 && _pos < _zeilen.Count ? _zeilen[_pos]
            : throw new InvalidOperationException("ADDISON stand-in (afibu): no account sheet row selected.");
        private bool Soll => Z.Feld("KONTO") == _konto;

        public RwBuchung GetBuchung => new RwBuchungClass(Z, _pos + 1);
        public DateTime m_BelegDatum => Z.Datum;
        public DateTime m_BuchungsDatum => Z.Datum;
        public DateTime m_Erfassungsdatum => Z.Eintrag.Zeitpunkt;
        public string m_ErfasstVon => Z.Eintrag.ImportVariante;
        public string m_BelegNr => Z.Feld("BELEGNR");
        public string m_BelegNr2 => Z.Feld("BELEGNR2");
        public decimal m_Betrag => Soll ? Z.Betrag : -Z.Betrag;
        public int m_Buchungskreis => int.TryParse(Z.Feld("BUCHUNGSKREIS"), out var k) ? k : 0;
        public string m_Buchungsschluessel => Z.Feld("BUCHUNGSSL");
        public string m_Buchungstext => Z.Feld("BUCHUNGSTEXT");
        public string m_Gegenkonto => Soll ? Z.Feld("GEGENKONTO") : Z.Feld("KONTO");
        public int m_IsAbgestimmt => 0;
        public int m_JournalSeite => 0;
        public string m_Konto => _konto;
        public string m_Kost1 => Z.Feld("KOST1");
        public string m_Kost2 => Z.Feld("KOST2");
        public double m_Menge => 0d;
        public string m_Steuerschluessel => Z.Feld("BUCHSTEUERSL");
        public int m_WaehrungID => int.TryParse(Z.Feld("WAEHRUNGSID"), out var w) ? w : 0;
        public string m_WaehrungKuerzel => "EUR";
    }
}
