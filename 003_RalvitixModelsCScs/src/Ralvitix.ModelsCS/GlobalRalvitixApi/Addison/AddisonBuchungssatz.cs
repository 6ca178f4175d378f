/*
 * Models one booking record, with Display Name and Order metadata naming each import field.
 * Several getters compute what is read: a stored key of 0 reads as empty, and the booking and
 * document dates each fall back to the other. Both document numbers are cut to 32 characters from
 * a chosen side, and GKost1 and GKost2 fall back to Kosten1 and Kosten2. Older property names pass
 * straight through to the current ones. DatevBuchungsstapel builds a fresh Datev.Buchungsstapel
 * from these computed values on each read, and Clone copies a record by reflection through the
 * same getters.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.Addison
{
    /// <summary>
    /// Diese Klasse wurde u.a. auf der Basis 
    /// Import Dateneingabe-Formate ab Addison-V12.2015 Vorgaben erstellt
    /// https://info.wolterskluwer-online.de/c/kanzleien/import-formate/
    /// Import-Dateneingabe-Formate-ab-AddisonV12-2015-05-27.pdf
    /// Ein paar Extras sind noch mit eingebaut.
    /// </summary>
    public class AddisonBuchungssatz
    {
        /// <summary>
        /// Satzart
        /// Immer B, wenn Buchung!
        /// </summary>
        [Display(Name = "SATZART", Order = 0)]
        [Required()]
        public string Satzart { get; set; } = "B";

        /// <summary>
        /// Maximal 6 oder 9 Stellen für Addison!
        /// </summary>
        [Display(Name = "KONTO", Order = 1)]
        [Required()]
        public string SollKonto { get; set; } = string.Empty;

        [Display(Name = "UKONTO_KONTO", Order = 2)]
        public string SollUnterkonto { get; set; } = string.Empty;
        /// <summary>
        /// Starts at 0, so an unset key and an explicit 0 both read as empty through
        /// Buchungsschluessel; any other value passes through unchanged.
        /// </summary>
        private string _Buchungsschluessel { get; set; } = "0";

        [Display(Name = "BUCHSTEUERSL", Order = 3)]
        [Required()]
        public string Buchungsschluessel
        {
            get { return _Buchungsschluessel == "0" ? string.Empty : _Buchungsschluessel; }
            set { _Buchungsschluessel = value; }
        }

        [Display(Name = "BUCHUNGSSL", Order = 4)]
        public string Buchungssatz { get; set; } = string.Empty;

        /// <summary>
        /// Maximal 6 oder 9 Stellen für Addison!
        /// </summary>
        [Display(Name = "GEGENKONTO", Order = 5)]
        [Required()]
        public string HabenKonto { get; set; } = string.Empty;

        [Display(Name = "UKONTO_GKONTO", Order = 6)]
        public string HabenUnterKonto { get; set; } = string.Empty;
        private string? _Buchungsdatum { get; set; }

        [Display(Name = "BUCHUNGSDATUMTAG", Order = 7)]
        [DisplayFormat(DataFormatString = "TT.MM.JJJJ")]
        [Required()]
        public string BuchungsDatum
        {
            // Treats null or whitespace as missing and then returns BelegDatum's backing value; if
            // both are unset the result is null.
            get {
                return string.IsNullOrWhiteSpace(_Buchungsdatum) ? _Datum : _Buchungsdatum; ;
            }
            set
            {
                _Buchungsdatum = value;
            }
        }
        private string? _Datum { get; set; }

        [Display(Name = "BELEGDATUM", Order = 8)]
        [DisplayFormat(DataFormatString = "TT.MM.JJJJ")]
        [Required()]
        public string BelegDatum
        {
            get
            {
                // This fallback checks only for null or empty, so a whitespace-only booking date
                // is returned here as is, while BuchungsDatum would skip it.
                return string.IsNullOrEmpty(_Datum) ? _Buchungsdatum : _Datum;
            }
            set
            {
                _Datum = value;
            }
        }
        /// <summary>
        /// True keeps the leftmost characters when Beleg1 is cut; false keeps the rightmost.
        /// </summary>
        private bool _Beleg1vonLinksNachRechtsAusgeben { get; set; } = true;
        public bool Beleg1VonLinksNachRechtsAusgeben
        {
            get { return _Beleg1vonLinksNachRechtsAusgeben; }
            set { _Beleg1vonLinksNachRechtsAusgeben = value; }
        }
        private const int _Belegfeld1Laenge = 15;
        /// <summary>
        /// The maximum length applied by the Beleg1 getter.
        /// </summary>
        private const int _Belegfeld1LaengeMax = 32;
        private string _Belegfeld1 { get; set; } = string.Empty;

        [Display(Name = "BELEGNR", Order = 9)]
        [Required()]
        public string Beleg1
        {
            get
            {
                // The setter stores the full text, so only reads are cut, and flipping the flag
                // later changes the result. With 40 characters, left mode returns characters 0 to
                // 31, and right mode calls Substring(8, 32) and returns the last 32; text of 32
                // characters or fewer comes back unchanged.
                return _Beleg1vonLinksNachRechtsAusgeben == true ?
                                        _Belegfeld1.Length > _Belegfeld1LaengeMax ?
                                        _Belegfeld1.Substring(0, _Belegfeld1LaengeMax) : _Belegfeld1
                                    :
                                        _Belegfeld1.Length > _Belegfeld1LaengeMax ?
                                         _Belegfeld1.Substring((_Belegfeld1.Length - _Belegfeld1LaengeMax), _Belegfeld1LaengeMax) : _Belegfeld1;
            }
            set { _Belegfeld1 = value; }
        }
        private bool _beleg2vonLinksNachRechtsAusgeben { get; set; } = true;
        public bool Beleg2VonLinksNachRechtsAusgeben
        {
            get { return _beleg2vonLinksNachRechtsAusgeben; }
            set { _beleg2vonLinksNachRechtsAusgeben = value; }
        }
        private const int _Belegfeld2Laenge = 15;
        private const int _Belegfeld2LaengeMax = 32;
        private string _Belegfeld2 { get; set; } = string.Empty;

        [Display(Name = "BELEGNR2", Order = 10)]
        public string Beleg2
        {
            get
            {
                // Same cut as Beleg1, driven by its own direction flag and the 32-character limit
                // of Beleg2.
                return _beleg2vonLinksNachRechtsAusgeben == true ?
                                        _Belegfeld2.Length > _Belegfeld2LaengeMax ?
                                        _Belegfeld2.Substring(0, _Belegfeld2LaengeMax) : _Belegfeld2
                                    :
                                        _Belegfeld2.Length > _Belegfeld2LaengeMax ?
                                        _Belegfeld2.Substring((_Belegfeld2.Length - _Belegfeld2LaengeMax), _Belegfeld2LaengeMax) : _Belegfeld2;
            }
            set { _Belegfeld2 = value; }
        }
        /// <summary>
        /// The sign carries meaning: in DatevBuchungsstapel a negative amount becomes the H flag,
        /// and the absolute value becomes the turnover.
        /// </summary>
        [Display(Name = "BETRAG", Order = 11)]
        [Required()]
        public decimal Betrag { get; set; } = 0.00m;

        [Display(Name = "BUCHUNGSTEXT", Order = 12)]
        public string Buchungstext { get; set; } = string.Empty;

        [Display(Name = "WAEHRUNGSID", Order = 13)]
        public string Waehrung { get; set; } = "EUR";

        [Display(Name = "BELEGLINK", Order = 14)]
        public string BelegName { get; set; } = string.Empty;

        [Display(Name = "BUCH_USTID", Order = 15)]
        public string UmsatzSteuerId { get; set; } = string.Empty;
        private string _Kost1 { get; set; } = string.Empty;

        [Display(Name = "KOST1", Order = 16)]
        public string Kosten1
        {
            get { return string.IsNullOrEmpty(_Kost1) ? string.Empty : _Kost1; }
            set { _Kost1 = value; }
        }
        /// <summary>
        /// Has no initializer, so it starts as null; Kosten2 still reads as empty.
        /// </summary>
        private string _Kost2 { get; set; }

        [Display(Name = "KOST2", Order = 17)]
        public string Kosten2
        {
            get { return string.IsNullOrEmpty(_Kost2) ? string.Empty : _Kost2; }
            set { _Kost2 = value; }
        }

        [Display(Name = "MOSSEULAND_ISO", Order = 18)]
        public string MOOS_Land { get; set; } = string.Empty;

        [Display(Name = "WKURS", Order = 19)]
        public string Wechselkurs { get; set; } = string.Empty;

        [Display(Name = "BUCHUNGSKREIS", Order = 20)]
        public string Buchungskreis { get; set; } = string.Empty;

        [Display(Name = "NETTODATUM", Order = 21)]
        public string NettoDatum { get; set; } = string.Empty;

        [Display(Name = "LEISTUNGSDATUM", Order = 22)]
        public string LeistungsDatum { get; set; } = string.Empty;

        private decimal _EuSteuersatzBestimmung { get; set; } = 0.00m;

        [Display(Name = "EU_STEUERSATZ_BESTIMMUNG", Order = 23)]
        public decimal EuSteuersatzBestimmung { get => _EuSteuersatzBestimmung; set => _EuSteuersatzBestimmung = value; }

        /// <summary>
        /// Order, not declaration position, puts USTID_URSPRUNG (24) ahead of this rate (25).
        /// </summary>
        [Display(Name = "EU_STEUERSATZ_URSPRUNG", Order = 25)]
        public decimal EuSteuersatzUrsprung { get; set; }

        [Display(Name = "USTID_URSPRUNG", Order = 24)]
        public string UmsatzSteuerIdUrsprung { get; set; } = string.Empty;

        [Display(Name = "FALLART_13b", Order = 26)]
        public string Fallart13b { get; set; } = string.Empty;

        [Display(Name = "BU_FREIESFELD1", Order = 27)]
        public string FreiFeld_Senderland { get; set; } = string.Empty;

        [Display(Name = "BU_FREIESFELD2", Order = 28)]
        public string FreiFeld_Empfaengerland { get; set; } = string.Empty;

        [Display(Name = "BU_FREIESFELD3", Order = 29)]
        public string FreiFeld_3 { get; set; } = string.Empty;

       private string _gkost1 { get; set; }
        [Display(Name = "GKOST1", Order = 30)]
        public string GKost1 { 
            get
            {
                // While _gkost1 is null or empty, this reads Kosten1. For example, Kosten1 100
                // with GKost1 unset reads 100; setting GKost1 to 200 reads 200, and setting it
                // back to an empty string restores the fallback.
                if (string.IsNullOrEmpty(_gkost1) || string.IsNullOrEmpty(_gkost1))
                    if (string.IsNullOrEmpty(Kosten1)) return string.Empty; else return Kosten1;
                else return _gkost1;
            } 
            set { _gkost1 = value; } 
        }
        private string _gkost2 { get; set; }
        [Display(Name = "GKOST2", Order = 31)]
        public string GKost2 {
            get
            {
                // Same fallback as GKost1, here to Kosten2.
                if (string.IsNullOrEmpty(_gkost2) || string.IsNullOrEmpty(_gkost2))
                    if (string.IsNullOrEmpty(Kosten2)) return string.Empty; else return Kosten2;
                else return _gkost2;
            }
            set { _gkost2 = value; }
        } 
        /// <summary>
        /// Verweis auf die Beleg-Datei (relativ zum Ursprungspfad)
        /// </summary>
        public string DocVerweis { get; set; } = string.Empty;

        /// <summary>
        /// Steuersatz bzw. -kennung, wie der Konverter sie notiert (nur Information, nicht im DATEV-Satz)
        /// </summary>
        public string SteuersatzProzent { get; set; } = string.Empty;

        // ältere Namen der Felder (ModelsCS.Addison)
        public string Datum { get => BelegDatum; set => BelegDatum = value; }
        /// <summary>
        /// These aliases, like Datum above, go through the current properties, so their reads get
        /// the same fallbacks and cuts.
        /// </summary>
        public string Soll { get => SollKonto; set => SollKonto = value; }
        public string Haben { get => HabenKonto; set => HabenKonto = value; }
        public string Kost1 { get => Kosten1; set => Kosten1 = value; }
        public string Kost2 { get => Kosten2; set => Kosten2 = value; }
        public string UStID { get => UmsatzSteuerId; set => UmsatzSteuerId = value; }

        /// <summary>
        /// Der Buchungssatz als DATEV-Buchungsstapelzeile: Konto = Soll, Gegenkonto = Haben, negativer Betrag = "H";
        /// Belegdatum "ddMM", Leistungsdatum "ddMMyyyy", Felder auf die DATEV-Längen gekürzt
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Datev.Buchungsstapel DatevBuchungsstapel
        {
            // Builds a new object on every read, so changes to the result never flow back into
            // this record.
            get
            {
                // Null or empty gives an empty string; longer text keeps its first n characters.
                static string Kurz(string s, int n) => string.IsNullOrEmpty(s) ? string.Empty : s.Length > n ? s.Substring(0, n) : s;
                // Accepts only exact dd.MM.yyyy text with a two-digit day and month. Null, other
                // layouts or invalid dates give an empty string; otherwise the date is
                // reformatted, for example from dd.MM.yyyy to ddMM.
                static string Datum(string s, string format) => DateTime.TryParseExact(s, "dd.MM.yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var d) ? d.ToString(format) : string.Empty;
                // Rounding uses the decimal default, round half to even: -12.345 gives the H flag
                // and a turnover of 12.34. Adding 0.00m forces two decimals, so 5 becomes 5.00,
                // and zero or positive amounts get S. Wechselkurs is parsed with the current
                // culture, and empty, unreadable, zero or negative rates give 1. Dates go through
                // the getters, so a record with only BuchungsDatum set still gets a Belegdatum.
                // Beleg1 is already at most 32 characters, so its 36 limit cuts nothing, while
                // Beleg2 keeps its first 12. EU_Land_UStID takes UmsatzSteuerId when it has text,
                // otherwise MOOS_Land.
                return new Datev.Buchungsstapel
                {
                    Umsatz = Math.Round(Math.Abs(Betrag), 2) + 0.00m, // zwei Nachkommastellen wie im DATEV-Format
                    SollHabenKennzeichen = Betrag < 0 ? Enumerations.DatevSollHabenKennzeichen.H : Enumerations.DatevSollHabenKennzeichen.S,
                    WKZUmsatz = string.IsNullOrEmpty(Waehrung) ? "EUR" : Waehrung,
                    Kurs = decimal.TryParse(Wechselkurs, out var kurs) && kurs > 0 ? kurs : 1,
                    Konto = SollKonto ?? string.Empty,
                    Gegenkonto = HabenKonto ?? string.Empty,
                    BUSchluessel = Buchungsschluessel ?? string.Empty,
                    Belegdatum = Datum(BelegDatum, "ddMM"),
                    Belegfeld1 = Kurz(Beleg1, 36),
                    Belegfeld2 = Kurz(Beleg2, 12),
                    Buchungstext = Kurz(Buchungstext, 60),
                    Beleglink = BelegName ?? string.Empty,
                    Kostenstelle1 = Kosten1,
                    Kostenstelle2 = Kosten2,
                    EU_Land_UStID = string.IsNullOrEmpty(UmsatzSteuerId) ? MOOS_Land ?? string.Empty : UmsatzSteuerId,
                    EuSteuersatzBestimmungsland = EuSteuersatzBestimmung,
                    Leistungsdatum = Datum(LeistungsDatum, "ddMMyyyy"),
                    EuLandUndUStIdUrsprung = UmsatzSteuerIdUrsprung ?? string.Empty,
                    EuSteuersatzUrsprung = EuSteuersatzUrsprung,
                };
            }
        }

        /// <summary>
        /// Ignores the instance it is called on and copies from satz into a new record. Each public
        /// property of satz is read and written to the same-named property of the copy. Any read or
        /// write that throws, such as setting the read-only DatevBuchungsstapel, is skipped
        /// silently. Because reads go through the getters, the copy stores computed values: a key
        /// of 0 is stored as empty, and a 40-character Beleg1 is stored as its 32-character cut.
        /// </summary>
        public AddisonBuchungssatz Clone(AddisonBuchungssatz satz)
        {
            var clon = new AddisonBuchungssatz();
            foreach (var prop in satz.GetType().GetProperties())
            {
                try
                {
                    clon.GetType().GetProperty(prop.Name).SetValue(clon, prop.GetValue(satz));
                }
                catch (Exception)
                {

                }
            }
            return clon;
        }
    }
}
