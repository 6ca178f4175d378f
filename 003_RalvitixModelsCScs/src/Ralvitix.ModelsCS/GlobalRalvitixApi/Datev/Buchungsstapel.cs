/*
 * Models one row of the DATEV Buchungsstapel as 125 properties, one per column, each with its
 * column heading in Display(Name). Amounts and rates are decimals, codes and account numbers are
 * strings, fixed choices are enums, and dates are plain strings whose format the caller supplies.
 * Strings default to empty, numbers to 0 and enums to their zero value. The exceptions are
 * currency EUR, rate 1 and two enum columns preset to Offen, so a fresh row is a euro booking with
 * every optional column blank.
 */
using System.ComponentModel.DataAnnotations;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.Datev
{
    /// <summary>
    /// Eine Zeile des DATEV-Formats Buchungsstapel (EXTF 700, Version 12): die 125 Spalten in Dateireihenfolge,
    /// [Display(Name)] = Spaltenüberschrift (ToolsAllgemein.SchreibeDatevBuchstapelDatei schreibt nach dieser Reihenfolge)
    /// </summary>
    public class Buchungsstapel
    {
        /// <summary>
        /// Holds the amount only, while the booking direction lives in the separate
        /// SollHabenKennzeichen column. Nothing here checks the sign, so whoever fills the row
        /// decides how a source amount is split into amount and indicator.
        /// </summary>
        [Display(Name = "Umsatz (ohne Soll/Haben-Kz)")] public decimal Umsatz { get; set; }
        [Display(Name = "Soll/Haben-Kennzeichen")] public Enumerations.DatevSollHabenKennzeichen SollHabenKennzeichen { get; set; }
        /// <summary>
        /// Preset to EUR together with Kurs 1 below, so a row that never touches the currency
        /// fields is a plain euro booking.
        /// </summary>
        [Display(Name = "WKZ Umsatz")] public string WKZUmsatz { get; set; } = "EUR";
        /// <summary>
        /// A decimal 1 keeps the rate neutral. A foreign-currency row needs Kurs set alongside
        /// WKZUmsatz, otherwise it keeps rate 1.
        /// </summary>
        [Display(Name = "Kurs")] public decimal Kurs { get; set; } = 1;
        /// <summary>
        /// The base amount and its currency start as 0 and empty, and they stay that way unless a
        /// converter fills them.
        /// </summary>
        [Display(Name = "Basis-Umsatz")] public decimal BasisUmsatz { get; set; }
        [Display(Name = "WKZ Basis-Umsatz")] public string WKZ_BasisUmsatz { get; set; } = string.Empty;
        /// <summary>
        /// Account and counter account are strings, so account numbers keep their exact digits,
        /// including leading zeros. Their length is not checked here.
        /// </summary>
        [Display(Name = "Konto")] public string Konto { get; set; } = string.Empty;
        [Display(Name = "Gegenkonto (ohne BU-Schlüssel)")] public string Gegenkonto { get; set; } = string.Empty;
        /// <summary>
        /// A string, so a key such as 09 keeps its leading zero, which an int would drop.
        /// </summary>
        [Display(Name = "BU-Schlüssel")] public string BUSchluessel { get; set; } = string.Empty;
        /// <summary>
        /// A date as text, with no format imposed by the class: whatever text is set is what the
        /// row carries.
        /// </summary>
        [Display(Name = "Belegdatum")] public string Belegdatum { get; set; } = string.Empty;
        [Display(Name = "Belegfeld 1")] public string Belegfeld1 { get; set; } = string.Empty;
        [Display(Name = "Belegfeld 2")] public string Belegfeld2 { get; set; } = string.Empty;
        [Display(Name = "Skonto")] public decimal Skonto { get; set; }
        [Display(Name = "Buchungstext")] public string Buchungstext { get; set; } = string.Empty;
        /// <summary>
        /// An enum with no initialiser, so it starts at its zero value. Sachverhalt, Zinssperre,
        /// Zahlweise, Skontotyp and FestSchreibung behave the same way.
        /// </summary>
        [Display(Name = "Postensperre")] public Enumerations.DatevBuchungssperre Postensperre { get; set; }
        [Display(Name = "Diverse Adressnummer")] public string DiverseAdressnummer { get; set; } = string.Empty;
        /// <summary>
        /// An int that defaults to 0, unlike the neighbouring string columns, which default to
        /// empty.
        /// </summary>
        [Display(Name = "Geschäftspartnerbank")] public int Geschaeftspartnerbank { get; set; }
        [Display(Name = "Sachverhalt")] public Enumerations.DatevSachverhalt Sachverhalt { get; set; }
        [Display(Name = "Zinssperre")] public Enumerations.DatevZinssperre Zinssperre { get; set; }
        [Display(Name = "Beleglink")] public string Beleglink { get; set; } = string.Empty;
        /// <summary>
        /// Eight Art/Inhalt pairs follow in alternating order, 16 columns in all. Column position
        /// follows declaration order, so each pair must stay adjacent and in sequence.
        /// </summary>
        [Display(Name = "Beleginfo - Art 1")] public string BeleginfoArt1 { get; set; } = string.Empty;
        [Display(Name = "Beleginfo - Inhalt 1")] public string BeleginfoInhalt1 { get; set; } = string.Empty;
        [Display(Name = "Beleginfo - Art 2")] public string BeleginfoArt2 { get; set; } = string.Empty;
        [Display(Name = "Beleginfo - Inhalt 2")] public string BeleginfoInhalt2 { get; set; } = string.Empty;
        [Display(Name = "Beleginfo - Art 3")] public string BeleginfoArt3 { get; set; } = string.Empty;
        [Display(Name = "Beleginfo - Inhalt 3")] public string BeleginfoInhalt3 { get; set; } = string.Empty;
        [Display(Name = "Beleginfo - Art 4")] public string BeleginfoArt4 { get; set; } = string.Empty;
        [Display(Name = "Beleginfo - Inhalt 4")] public string BeleginfoInhalt4 { get; set; } = string.Empty;
        [Display(Name = "Beleginfo - Art 5")] public string BeleginfoArt5 { get; set; } = string.Empty;
        [Display(Name = "Beleginfo - Inhalt 5")] public string BeleginfoInhalt5 { get; set; } = string.Empty;
        [Display(Name = "Beleginfo - Art 6")] public string BeleginfoArt6 { get; set; } = string.Empty;
        [Display(Name = "Beleginfo - Inhalt 6")] public string BeleginfoInhalt6 { get; set; } = string.Empty;
        [Display(Name = "Beleginfo - Art 7")] public string BeleginfoArt7 { get; set; } = string.Empty;
        [Display(Name = "Beleginfo - Inhalt 7")] public string BeleginfoInhalt7 { get; set; } = string.Empty;
        [Display(Name = "Beleginfo - Art 8")] public string BeleginfoArt8 { get; set; } = string.Empty;
        [Display(Name = "Beleginfo - Inhalt 8")] public string BeleginfoInhalt8 { get; set; } = string.Empty;
        /// <summary>
        /// Two cost centres are strings, while Kost-Menge is a decimal quantity that defaults to 0.
        /// </summary>
        [Display(Name = "KOST1 - Kostenstelle")] public string Kostenstelle1 { get; set; } = string.Empty;
        [Display(Name = "KOST2 - Kostenstelle")] public string Kostenstelle2 { get; set; } = string.Empty;
        [Display(Name = "Kost-Menge")] public decimal KostenstelleMenge { get; set; }
        [Display(Name = "EU-Land u. UStID (Bestimmung)")] public string EU_Land_UStID { get; set; } = string.Empty;
        /// <summary>
        /// A decimal rate, 0 when unset, like EuSteuersatzAnzahlungen and EuSteuersatzUrsprung.
        /// </summary>
        [Display(Name = "EU-Steuersatz (Bestimmung)")] public decimal EuSteuersatzBestimmungsland { get; set; }
        /// <summary>
        /// Explicitly preset to Offen, as BuchungsTyp is, instead of taking the enum's default.
        /// </summary>
        [Display(Name = "Abw. Versteuerungsart")] public Enumerations.DatevAbweichendeVersteuerungsart AbwVersteuerungsart { get; set; } = Enumerations.DatevAbweichendeVersteuerungsart.Offen;
        /// <summary>
        /// Sachverhalt L+L is a decimal here, while its counterpart SachverhaltLLAnzahlungen is an
        /// int, so the two columns are typed independently.
        /// </summary>
        [Display(Name = "Sachverhalt L+L")] public decimal SachverhaltLL { get; set; }
        [Display(Name = "Funktionsergänzung L+L")] public int FunktionsergaenzungLL { get; set; }
        /// <summary>
        /// Three int columns for BU 49, all 0 unless filled.
        /// </summary>
        [Display(Name = "BU 49 Hauptfunktionstyp")] public int BU49Hauptfunktiontyp { get; set; }
        [Display(Name = "BU 49 Hauptfunktionsnummer")] public int BU49Hauptfunktionsnummer { get; set; }
        [Display(Name = "BU 49 Funktionsergänzung")] public int BU49Funktionsergaenzung { get; set; }
        /// <summary>
        /// Twenty Art/Inhalt pairs follow, 40 columns in all. Each pair takes two adjacent columns,
        /// so inserting or removing a pair shifts every column after it and the heading no longer
        /// matches its data.
        /// </summary>
        [Display(Name = "Zusatzinformation - Art 1")] public string Zusatzinformation_Art1 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Inhalt 1")] public string Zusatzinformation_Inhalt1 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Art 2")] public string Zusatzinformation_Art2 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Inhalt 2")] public string Zusatzinformation_Inhalt2 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Art 3")] public string Zusatzinformation_Art3 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Inhalt 3")] public string Zusatzinformation_Inhalt3 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Art 4")] public string Zusatzinformation_Art4 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Inhalt 4")] public string Zusatzinformation_Inhalt4 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Art 5")] public string Zusatzinformation_Art5 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Inhalt 5")] public string Zusatzinformation_Inhalt5 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Art 6")] public string Zusatzinformation_Art6 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Inhalt 6")] public string Zusatzinformation_Inhalt6 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Art 7")] public string Zusatzinformation_Art7 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Inhalt 7")] public string Zusatzinformation_Inhalt7 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Art 8")] public string Zusatzinformation_Art8 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Inhalt 8")] public string Zusatzinformation_Inhalt8 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Art 9")] public string Zusatzinformation_Art9 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Inhalt 9")] public string Zusatzinformation_Inhalt9 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Art 10")] public string Zusatzinformation_Art10 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Inhalt 10")] public string Zusatzinformation_Inhalt10 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Art 11")] public string Zusatzinformation_Art11 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Inhalt 11")] public string Zusatzinformation_Inhalt11 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Art 12")] public string Zusatzinformation_Art12 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Inhalt 12")] public string Zusatzinformation_Inhalt12 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Art 13")] public string Zusatzinformation_Art13 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Inhalt 13")] public string Zusatzinformation_Inhalt13 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Art 14")] public string Zusatzinformation_Art14 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Inhalt 14")] public string Zusatzinformation_Inhalt14 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Art 15")] public string Zusatzinformation_Art15 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Inhalt 15")] public string Zusatzinformation_Inhalt15 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Art 16")] public string Zusatzinformation_Art16 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Inhalt 16")] public string Zusatzinformation_Inhalt16 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Art 17")] public string Zusatzinformation_Art17 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Inhalt 17")] public string Zusatzinformation_Inhalt17 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Art 18")] public string Zusatzinformation_Art18 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Inhalt 18")] public string Zusatzinformation_Inhalt18 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Art 19")] public string Zusatzinformation_Art19 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Inhalt 19")] public string Zusatzinformation_Inhalt19 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Art 20")] public string Zusatzinformation_Art20 { get; set; } = string.Empty;
        [Display(Name = "Zusatzinformation - Inhalt 20")] public string Zusatzinformation_Inhalt20 { get; set; } = string.Empty;
        /// <summary>
        /// Quantity and weight are decimals that default to 0.
        /// </summary>
        [Display(Name = "Stück")] public decimal Stueck { get; set; }
        [Display(Name = "Gewicht")] public decimal Gewicht { get; set; }
        [Display(Name = "Zahlweise")] public Enumerations.DatevZahlweise Zahlweise { get; set; }
        [Display(Name = "Forderungsart")] public string Forderungsart { get; set; } = string.Empty;
        [Display(Name = "Veranlagungsjahr")] public string Veranlagungsjahr { get; set; } = string.Empty;
        [Display(Name = "Zugeordnete Fälligkeit")] public string ZugeordneteFaelligkeit { get; set; } = string.Empty;
        [Display(Name = "Skontotyp")] public Enumerations.DatevSkontoTyp Skontotyp { get; set; }
        [Display(Name = "Auftragsnummer")] public string Auftragsnummer { get; set; } = string.Empty;
        /// <summary>
        /// Preset to Offen, like AbwVersteuerungsart.
        /// </summary>
        [Display(Name = "Buchungstyp")] public Enumerations.DatevBuchungsTyp BuchungsTyp { get; set; } = Enumerations.DatevBuchungsTyp.Offen;
        [Display(Name = "USt-Schlüssel (Anzahlungen)")] public string UstSchluesselAnzahlungen { get; set; } = string.Empty;
        [Display(Name = "EU-Mitgliedstaat (Anzahlungen)")] public string EuMitgliedsstaatAnzahlungen { get; set; } = string.Empty;
        [Display(Name = "Sachverhalt L+L (Anzahlungen)")] public int SachverhaltLLAnzahlungen { get; set; }
        [Display(Name = "EU-Steuersatz (Anzahlungen)")] public decimal EuSteuersatzAnzahlungen { get; set; }
        [Display(Name = "Erlöskonto (Anzahlungen)")] public string ErloesKontoAnzahlungen { get; set; } = string.Empty;
        /// <summary>
        /// A free-text origin marker, empty by default.
        /// </summary>
        [Display(Name = "Herkunft-Kz")] public string HerkunftKz { get; set; } = string.Empty;
        /// <summary>
        /// A placeholder column with no content of its own. Keeping it here holds the following
        /// columns in their places.
        /// </summary>
        [Display(Name = "Leerfeld")] public string Leerfeld { get; set; } = string.Empty;
        [Display(Name = "KOST-Datum")] public string KostDatum { get; set; } = string.Empty;
        [Display(Name = "SEPA-Mandatsreferenz")] public string SepaMandatsreferenz { get; set; } = string.Empty;
        /// <summary>
        /// This bool column starts as false, as Generalumkehr and KennzeichenSoBilBuchung do; the
        /// class does not fix how true and false are written out.
        /// </summary>
        [Display(Name = "Skontosperre")] public bool Skontosperre { get; set; }
        [Display(Name = "Gesellschaftername")] public string Gesellschaftername { get; set; } = string.Empty;
        [Display(Name = "Beteiligtennummer")] public int Beteiligtennummer { get; set; }
        [Display(Name = "Identifikationsnummer")] public string Identifikationsnummer { get; set; } = string.Empty;
        [Display(Name = "Zeichnernummer")] public string Zeichnernummer { get; set; } = string.Empty;
        [Display(Name = "Postensperre bis")] public string PostensperreBis { get; set; } = string.Empty;
        [Display(Name = "Bezeichnung SoBil-Sachverhalt")] public string BezeichnungSoBilSachverhalt { get; set; } = string.Empty;
        [Display(Name = "Kennzeichen SoBil-Buchung")] public bool KennzeichenSoBilBuchung { get; set; }
        [Display(Name = "Festschreibung")] public Enumerations.DatevFestschreibung FestSchreibung { get; set; }
        /// <summary>
        /// Leistungsdatum, Datum Zuord. Steuerperiode and Fälligkeit are strings like Belegdatum,
        /// so their format is whatever the caller writes.
        /// </summary>
        [Display(Name = "Leistungsdatum")] public string Leistungsdatum { get; set; } = string.Empty;
        [Display(Name = "Datum Zuord. Steuerperiode")] public string DatumZuordnungSteuerperiode { get; set; } = string.Empty;
        [Display(Name = "Fälligkeit")] public string Faelligkeit { get; set; } = string.Empty;
        [Display(Name = "Generalumkehr")] public bool Generalumkehr { get; set; }
        /// <summary>
        /// A decimal rate, 0 when unset, with nothing in this class linking it to BUSchluessel or
        /// Land.
        /// </summary>
        [Display(Name = "Steuersatz")] public decimal Steuersatz { get; set; }
        [Display(Name = "Land")] public string Land { get; set; } = string.Empty;
        [Display(Name = "Abrechnungsreferenz")] public string Abrechnungsreferenz { get; set; } = string.Empty;
        [Display(Name = "BVV-Position")] public string BvvPosition { get; set; } = string.Empty;
        [Display(Name = "EU-Mitgliedstaat u. UStID (Ursprung)")] public string EuLandUndUStIdUrsprung { get; set; } = string.Empty;
        [Display(Name = "EU-Steuersatz (Ursprung)")] public decimal EuSteuersatzUrsprung { get; set; }
        /// <summary>
        /// The last of the 125 columns. Because order is position, a new column goes here only if
        /// it really comes last in the file layout.
        /// </summary>
        [Display(Name = "Abw. Skontokonto")] public int AbwSkontokonto { get; set; }
    }
}
