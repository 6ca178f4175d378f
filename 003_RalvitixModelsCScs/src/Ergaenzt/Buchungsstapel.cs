namespace Ralvitix.ModelsCS.GlobalRalvitixApi.Datev
{
    /// <summary>
    /// Eine Zeile des DATEV-Formats Buchungsstapel (EXTF), Felder in DATEV-Reihenfolge
    /// </summary>
    public class Buchungsstapel
    {
        public decimal Umsatz { get; set; }
        public Enumerations.DatevSollHabenKennzeichen SollHabenKennzeichen { get; set; }
        public string WKZUmsatz { get; set; } = string.Empty;
        public decimal Kurs { get; set; }
        public decimal BasisUmsatz { get; set; }
        public string WKZ_BasisUmsatz { get; set; } = string.Empty;
        public string Konto { get; set; } = string.Empty;
        public string Gegenkonto { get; set; } = string.Empty;
        public string BUSchluessel { get; set; } = string.Empty;
        public string Belegdatum { get; set; } = string.Empty;
        public string Belegfeld1 { get; set; } = string.Empty;
        public string Belegfeld2 { get; set; } = string.Empty;
        public decimal Skonto { get; set; }
        public string Buchungstext { get; set; } = string.Empty;
        public Enumerations.DatevBuchungssperre Postensperre { get; set; }
        public string DiverseAdressnummer { get; set; } = string.Empty;
        public int Geschaeftspartnerbank { get; set; }
        public Enumerations.DatevSachverhalt Sachverhalt { get; set; }
        public Enumerations.DatevZinssperre Zinssperre { get; set; }
        public string Beleglink { get; set; } = string.Empty;
        public string BeleginfoInhalt1 { get; set; } = string.Empty;
        public string BeleginfoInhalt2 { get; set; } = string.Empty;
        public string BeleginfoInhalt3 { get; set; } = string.Empty;
        public string BeleginfoArt4 { get; set; } = string.Empty;
        public string BeleginfoInhalt4 { get; set; } = string.Empty;
        public string BeleginfoArt5 { get; set; } = string.Empty;
        public string BeleginfoInhalt5 { get; set; } = string.Empty;
        public string BeleginfoArt6 { get; set; } = string.Empty;
        public string BeleginfoInhalt6 { get; set; } = string.Empty;
        public string BeleginfoArt7 { get; set; } = string.Empty;
        public string BeleginfoInhalt7 { get; set; } = string.Empty;
        public string BeleginfoArt8 { get; set; } = string.Empty;
        public string BeleginfoInhalt8 { get; set; } = string.Empty;
        public string Kostenstelle1 { get; set; } = string.Empty;
        public string Kostenstelle2 { get; set; } = string.Empty;
        public decimal KostenstelleMenge { get; set; }
        public string EU_Land_UStID { get; set; } = string.Empty;
        public decimal EuSteuersatzBestimmungsland { get; set; }
        public Enumerations.DatevAbweichendeVersteuerungsart AbwVersteuerungsart { get; set; }
        public decimal SachverhaltLL { get; set; }
        public int FunktionsergaenzungLL { get; set; }
        public int BU49Hauptfunktiontyp { get; set; }
        public int BU49Hauptfunktionsnummer { get; set; }
        public int BU49Funktionsergaenzung { get; set; }
        public string Zusatzinformation_Art1 { get; set; } = string.Empty;
        public string Zusatzinformation_Inhalt1 { get; set; } = string.Empty;
        public string Zusatzinformation_Art2 { get; set; } = string.Empty;
        public string Zusatzinformation_Inhalt2 { get; set; } = string.Empty;
        public string Zusatzinformation_Art3 { get; set; } = string.Empty;
        public string Zusatzinformation_Inhalt3 { get; set; } = string.Empty;
        public string Zusatzinformation_Art4 { get; set; } = string.Empty;
        public string Zusatzinformation_Inhalt4 { get; set; } = string.Empty;
        public string Zusatzinformation_Art5 { get; set; } = string.Empty;
        public string Zusatzinformation_Inhalt5 { get; set; } = string.Empty;
        public string Zusatzinformation_Art6 { get; set; } = string.Empty;
        public string Zusatzinformation_Inhalt6 { get; set; } = string.Empty;
        public string Zusatzinformation_Art7 { get; set; } = string.Empty;
        public string Zusatzinformation_Inhalt7 { get; set; } = string.Empty;
        public string Zusatzinformation_Art8 { get; set; } = string.Empty;
        public string Zusatzinformation_Inhalt8 { get; set; } = string.Empty;
        public string Zusatzinformation_Art9 { get; set; } = string.Empty;
        public string Zusatzinformation_Inhalt9 { get; set; } = string.Empty;
        public string Zusatzinformation_Art10 { get; set; } = string.Empty;
        public string Zusatzinformation_Inhalt10 { get; set; } = string.Empty;
        public string Zusatzinformation_Art11 { get; set; } = string.Empty;
        public string Zusatzinformation_Inhalt11 { get; set; } = string.Empty;
        public string Zusatzinformation_Art12 { get; set; } = string.Empty;
        public string Zusatzinformation_Inhalt12 { get; set; } = string.Empty;
        public string Zusatzinformation_Art13 { get; set; } = string.Empty;
        public string Zusatzinformation_Inhalt13 { get; set; } = string.Empty;
        public string Zusatzinformation_Art14 { get; set; } = string.Empty;
        public string Zusatzinformation_Inhalt14 { get; set; } = string.Empty;
        public string Zusatzinformation_Art15 { get; set; } = string.Empty;
        public string Zusatzinformation_Inhalt15 { get; set; } = string.Empty;
        public string Zusatzinformation_Art16 { get; set; } = string.Empty;
        public string Zusatzinformation_Inhalt16 { get; set; } = string.Empty;
        public string Zusatzinformation_Art17 { get; set; } = string.Empty;
        public string Zusatzinformation_Inhalt17 { get; set; } = string.Empty;
        public string Zusatzinformation_Art18 { get; set; } = string.Empty;
        public string Zusatzinformation_Inhalt18 { get; set; } = string.Empty;
        public string Zusatzinformation_Art19 { get; set; } = string.Empty;
        public string Zusatzinformation_Inhalt19 { get; set; } = string.Empty;
        public string Zusatzinformation_Art20 { get; set; } = string.Empty;
        public string Zusatzinformation_Inhalt20 { get; set; } = string.Empty;
        public decimal Stueck { get; set; }
        public decimal Gewicht { get; set; }
        public Enumerations.DatevZahlweise Zahlweise { get; set; }
        public string Forderungsart { get; set; } = string.Empty;
        public string Veranlagungsjahr { get; set; } = string.Empty;
        public string ZugeordneteFaelligkeit { get; set; } = string.Empty;
        public Enumerations.DatevSkontoTyp Skontotyp { get; set; }
        public string Auftragsnummer { get; set; } = string.Empty;
        public Enumerations.DatevBuchungsTyp BuchungsTyp { get; set; }
        public string UstSchluesselAnzahlungen { get; set; } = string.Empty;
        public string EuMitgliedsstaatAnzahlungen { get; set; } = string.Empty;
        public int SachverhaltLLAnzahlungen { get; set; }
        public decimal EuSteuersatzAnzahlungen { get; set; }
        public int ErloesKontoAnzahlungen { get; set; }
        public string HerkunftKz { get; set; } = string.Empty;
        public string Leerfeld { get; set; } = string.Empty;
        public string KostDatum { get; set; } = string.Empty;
        public string SepaMandatsreferenz { get; set; } = string.Empty;
        public bool Skontosperre { get; set; }
        public string Gesellschaftername { get; set; } = string.Empty;
        public int Beteiligtennummer { get; set; }
        public string Identifikationsnummer { get; set; } = string.Empty;
        public string Zeichnernummer { get; set; } = string.Empty;
        public string PostensperreBis { get; set; } = string.Empty;
        public string BezeichnungSoBilSachverhalt { get; set; } = string.Empty;
        public bool KennzeichenSoBilBuchung { get; set; }
        public Enumerations.DatevFestschreibung FestSchreibung { get; set; }
        public string Leistungsdatum { get; set; } = string.Empty;
        public string DatumZuordnungSteuerperiode { get; set; } = string.Empty;
        public string Faelligkeit { get; set; } = string.Empty;
        public bool Generalumkehr { get; set; }
        public decimal Steuersatz { get; set; }
        public string Land { get; set; } = string.Empty;
        public string Abrechnungsreferenz { get; set; } = string.Empty;
        public string BvvPosition { get; set; } = string.Empty;
        public int EuSteuersatzUrsprung { get; set; }
        public int AbwSkontokonto { get; set; }
        public string EuLandUndUStIdUrsprung { get; set; } = string.Empty;
    }
}
