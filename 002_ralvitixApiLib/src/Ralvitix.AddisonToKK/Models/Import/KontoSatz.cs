using System.ComponentModel.DataAnnotations;

namespace Ralvitix.AddisonToKK.Models.Import
{
    /// <summary>
    /// Das Modell-Objekt einer Konto-Zeile, 
    /// die von Addison im .asc-Format zurmücgeliefert wird.
    /// </summary>
    public class KontoSatz : IKontoImport
    {
        /* Pflicht-Felder bei einem Konto-Import */

        /// <summary>
        /// [1-Zeichen] Fixer Wert 'K' für eine Konto-Zeile.
        /// </summary>
        [Display(Name = "SATZART", Order = 0)]
        public string Satzart { get; set; } = "K";

        /// <summary>
        /// [2- bis 10-Zeichen] Kundennummer.
        /// </summary>
        [Display(Name = "KONTO", Order = 1)]
        public long Konto { get; set; } = 0;

        /// <summary>
        /// Bis zu acht Zeichen langer, alphanumerischer Wert.
        /// </summary>
        [Display(Name = "KOSTENART", Order = 6)]
        public string Kostenart { get; set; } = string.Empty;

        /// <summary>
        /// Bis zu zehn Zeichen langer alphanumerischer Wert.
        /// </summary>
        [Display(Name = "KONTOBEZ", Order = 7)]
        public string Kontobezeichnung { get; set; } = string.Empty;


        /// <summary>
        /// Private Variable zur Handlung von Namen-Umwandlung geingeneder Daten.
        /// </summary>
        private string _Bezeichnung = string.Empty;

        /// <summary>
        /// [40-Zeichen] 1. Adresszeile nach DIN 5008&1676 .
        /// </summary>
        [Display(Name = "BEZEICHNUNG", Order = 2)]
        public string Bezeichnung
        {
            get
            {
                if (string.IsNullOrEmpty(_Bezeichnung)) return _Bezeichnung3;
                else return _Bezeichnung;
            }

            set { _Bezeichnung = value; }
        }


        /// <summary>
        /// Private Variable für die Zwischen-Lagerung des Wertes für Adresszeile 2.
        /// </summary>
        private string _Bezeichnung2 = string.Empty;

        /// <summary>
        /// [40-Zeichen] 2. Adresszeile nach DIN 5008.
        /// </summary>
        [Display(Name = "BEZEICHNUNG2", Order = 3)]
        public string Bezeichnung2
        {
            get { return _Bezeichnung2; }
            set { _Bezeichnung2 = value; }
        }


        /// <summary>
        /// Private Variable zum Handling von dynamischem Namens-Umwandlung.
        /// </summary>
        private string _Bezeichnung3 = string.Empty;

        /// <summary>
        /// [40-Zeichen] 3. Adresszeile nach DIN 5008.
        /// </summary>
        [Display(Name = "BEZEICHNUNG3", Order = 4)]
        public string Bezeichnung3 
        {
            get
            {
                if (string.IsNullOrEmpty(_Bezeichnung)) return string.Empty;
                else return _Bezeichnung3;
            }

            set { _Bezeichnung3 = value; }
        }


        /// <summary>
        /// Private Variabel zum Handling von dynamischem Kurzbezeichnungs-Umwandlung.
        /// </summary>
        private string _Kurzbez = string.Empty;

        /// <summary>
        /// [21-Zeichen] Kurzbezeichnung ohne Leerzeichen.
        /// </summary>
        [Display(Name = "KURZBEZ", Order = 5)]
        public string Kurzbezeichnung
        {
            get 
            {
                if (string.IsNullOrEmpty(_Kurzbez))
                {
                    if (string.IsNullOrEmpty(_Bezeichnung)) return _Bezeichnung3 + ", " + _Bezeichnung2;
                    else return _Bezeichnung;
                }
                else return _Kurzbez;
            }

            set { _Kurzbez = value; }
        }

        /* Optionale Felder bei einem Konto-Datensatz */

        /// <summary>
        /// Branche des Kontos.
        /// </summary>
        [Display(Name = "BRANCHE", Order = 8)]
        public string Branche { get; set; } = string.Empty;

        /// <summary>
        /// [32-Zeichen] Straße + Hausnummer.
        /// </summary>
        [Display(Name = "STRASSE", Order = 9)]
        public string Strasse { get; set; } = string.Empty;

        /// <summary>
        /// [2-Zeichen] ISO-Laendercode 2-stellig.
        /// </summary>
        [Display(Name = "LAND", Order = 10)]
        public string Land { get; set; } = string.Empty;

        /// <summary>
        /// [20-Zeichen] Postleitzahl.
        /// </summary>
        [Display(Name = "PLZ", Order = 11)]
        public string PLZ { get; set; } = string.Empty;

        /// <summary>
        /// [28-Zeichen] Ort.
        /// </summary>
        [Display(Name = "ORT", Order = 12)]
        public string Ort { get; set; } = string.Empty;

        /// <summary>
        /// [32-Zeichen] Name des Ansprechpartners.
        /// </summary>
        [Display(Name = "ANSPRECHPARTNER", Order = 13)]
        public string Ansprechpartner { get; set; } = string.Empty;

        /// <summary>
        /// [8-Zeichen] Postfach.
        /// </summary>
        [Display(Name = "POSTFACH", Order = 14)]
        public string Postfach { get; set; } = string.Empty;

        /// <summary>
        /// [20-Zeichen] Postleitzahl des Postfachs.
        /// </summary>
        [Display(Name = "PLZPOSTFACH", Order = 15)]
        public string PlzPostfach { get; set; } = string.Empty;

        /// <summary>
        /// [20-Zeichen] Postleitzahl bei Grossempfänger
        /// </summary>
        [Display(Name = "PLZ_GROSS", Order = 16)]
        public string PlzGross { get; set; } = string.Empty;

        /// <summary>
        /// [20-Zeichen] Telefonnummer 1
        /// </summary>
        [Display(Name = "TELEFON1", Order = 17)]
        public string Telefon1 { get; set; } = string.Empty;

        /// <summary>
        /// [20-Zeichen] Telefonnummer 2
        /// </summary>
        [Display(Name = "TELEFON2", Order = 18)]
        public string Telefon2 { get; set; } = string.Empty;

        /// <summary>
        /// [128-Zeichen] E-Mail-Adresse.
        /// </summary>
        [Display(Name = "EMAIL", Order = 19)]
        public string Email { get; set; } = string.Empty;

        /// <summary>
        /// [64-Zeichen] Web-Adresse.
        /// </summary>
        [Display(Name = "WEBADRESSE", Order = 20)]
        public string Webadresse { get; set; } = string.Empty;

        /// <summary>
        /// [20-Zeichen] Mobilnummer.
        /// </summary>
        [Display(Name = "MOBIL", Order = 21)]
        public string Mobil { get; set; } = string.Empty;

        /// <summary>
        /// [64-Zeichen] Telefax-Adresse.
        /// </summary>
        [Display(Name = "TELEFAX", Order = 22)]
        public string Telefax { get; set; } = string.Empty;

        /// <summary>
        /// [30-Zeichen] Umsatzsteuer-Identifikationsnummer.
        /// </summary>
        [Display(Name = "USTID", Order = 23)]
        public string UstId { get; set; } = string.Empty;

        /// <summary>
        /// Bis zu zwei Zeichen langer, alphanumerischer Wert.
        /// </summary>
        [Display(Name = "ZAHLUNGSART", Order = 24)]
        public string Zahlungsart { get; set; } = string.Empty;

        /// <summary>
        /// [20-Zeichen] Bankleitzahl 1
        /// </summary>
        [Display(Name = "BLZ1", Order = 25)]
        public string BLZ1 { get; set; } = string.Empty;

        /// <summary>
        /// [20-Zeichen] Bankkonto 1
        /// </summary>
        [Display(Name = "BANKKONTO1", Order = 26)]
        public string Bankkonto1 { get; set; } = string.Empty;

        /// <summary>
        /// [32-Zeichen] Bankname 1
        /// </summary>
        [Display(Name = "BANKNAME1", Order = 27)]
        public string Bankname1 { get; set; } = string.Empty;

        /// <summary>
        /// [bool 1-Zeichen]
        /// </summary>
        [Display(Name = "BANKLOESCHEN", Order = 28)]
        public string Bankloeschen { get; set; } = string.Empty;

        /// <summary>
        /// [20-Zeichen] Bankleitzahl 2.
        /// </summary>
        [Display(Name = "BLZ2", Order = 29)]
        public string BLZ2 { get; set; } = string.Empty;

        /// <summary>
        /// [20-Zeichen] Bankkonto 2.
        /// </summary>
        [Display(Name = "BANKKONTO2", Order = 30)]
        public string Bankkonto2 { get; set; } = string.Empty;

        /// <summary>
        /// [32-Zeichen] Bankname 2.
        /// </summary>
        [Display(Name = "BANKNAME2", Order = 31)]
        public string Bankname2 { get; set; } = string.Empty;


        /// <summary>
        /// [bool 1-Zeichen]
        /// </summary>
        [Display(Name = "BANKLOESCHEN2", Order = 32)]
        public string Bankloeschen2 { get; set; } = string.Empty;

        /// <summary>
        /// [20-Zeichen] Bankleitzahl3.
        /// </summary>
        [Display(Name = "BLZ3", Order = 33)]
        public string BLZ3 { get; set; } = string.Empty;

        /// <summary>
        /// [20-Zeichen] Bankkonto3.
        /// </summary>
        [Display(Name = "BANKKONTO3", Order = 34)]
        public string Bankkonto3 { get; set; } = string.Empty;

        /// <summary>
        /// [32-Zeichen] Bankname3.
        /// </summary>
        [Display(Name = "BANKNAME3", Order = 35)]
        public string Bankname3 { get; set; } = string.Empty;

        /// <summary>
        /// [bool 1-Zeichen]
        /// </summary>
        [Display(Name = "BANKLOESCHEN3", Order = 36)]
        public string Bankloeschen3 { get; set; } = string.Empty;

        /// <summary>
        /// [4-Zeichen] CPD-Kontonummer als Referenz auf das Mandanten-Konto.
        /// </summary>
        [Display(Name = "CPDKONTO", Order = 37)]
        public string CpdKonto { get; set; } = string.Empty;

        /// <summary>
        /// Bis zu zwei Zeichen langer, alphanumerischer Wert.
        /// </summary>
        [Display(Name = "SORTSL1", Order = 38)]
        public string SortSl1 { get; set; } = string.Empty;

        /// <summary>
        ///[60-Zeichen] 
        /// </summary>
        [Display(Name = "SORTSL1BEZ", Order = 39)]
        public string SortSl1Bezeichnung { get; set; } = string.Empty;

        /// <summary>
        /// Bis zu zwei Zeichen langer, alphanumerischer Wert.
        /// </summary>
        [Display(Name = "SORTSL2", Order = 40)]
        public string SortSl2 { get; set; } = string.Empty;

        /// <summary>
        ///[60-Zeichen] 
        /// </summary>
        [Display(Name = "SORTSL2BEZ", Order = 41)]
        public string SortSl2Bezeichnung { get; set; } = string.Empty;

        /// <summary>
        /// Bis zu zwei Zeichen langer, alphanumerischer Wert.
        /// </summary>
        [Display(Name = "SORTSL3", Order = 42)]
        public string SortSl3 { get; set; } = string.Empty;

        /// <summary>
        ///[60-Zeichen] 
        /// </summary>
        [Display(Name = "SORTSL3BEZ", Order = 43)]
        public string SortSl3Bezeichnung { get; set; } = string.Empty;

        /// <summary>
        ///[4-Zeichen] 
        /// </summary>
        [Display(Name = "VERDICHTKONTO", Order = 44)]
        public string Verdichtkonto { get; set; } = string.Empty;

        /// <summary>
        ///[4-Zeichen] 
        /// </summary>
        [Display(Name = "MAHNKONTO", Order = 45)]
        public string Mahnkonto { get; set; } = string.Empty;

        /// <summary>
        /// Bis zu 4-stelliger, numerischer Wert.
        /// </summary>
        [Display(Name = "MISCHKONTO", Order = 46)]
        public string Mischkonto { get; set; } = string.Empty;

        /// <summary>
        ///[2-Zeichen] 
        /// </summary>
        [Display(Name = "SPRACHSCHLUESSEL", Order = 47)]
        public string Sprachschluessel { get; set; } = string.Empty;

        /// <summary>
        ///[11-Zeichen] 
        /// </summary>
        [Display(Name = "KREDITLIMIT", Order = 48)]
        public string Kreditlimit { get; set; } = string.Empty;

        /// <summary>
        ///[11-Zeichen] 
        /// </summary>
        [Display(Name = "KREDITLIMITVERSICHERT", Order = 49)]
        public string Kreditlimitversichert { get; set; } = string.Empty;

        /// <summary>
        ///[20-Zeichen] 
        /// </summary>
        [Display(Name = "VERSICHERUNGSNR", Order = 50)]
        public string VersicherungsNummer { get; set; } = string.Empty;

        /// <summary>
        /// Bis zu zwei Zeichen langer, alphanumerischer Wert.
        /// </summary>
        [Display(Name = "VERSICHERUNG", Order = 51)]
        public string Versicherung { get; set; } = string.Empty;

        /// <summary>
        /// Bis zu zehn Zeichen langer alphanumerischer Wert.
        /// </summary>
        [Display(Name = "KUNDENNUMMER", Order = 52)]
        public string Kundennummer { get; set; } = string.Empty;

        /// <summary>
        ///[20-Zeichen] 
        /// </summary>
        [Display(Name = "VERBANDSNR", Order = 53)]
        public string Verbandsnummer { get; set; } = string.Empty;

        /// <summary>
        ///[8-Zeichen] 
        /// </summary>
        [Display(Name = "VERBAND", Order = 54)]
        public string Verband { get; set; } = string.Empty;

        /// <summary>
        /// Bis zu zwei Zeichen langer, alphanumerischer Wert.
        /// </summary>
        [Display(Name = "WARNSTUFE", Order = 55)]
        public string Warnstufe { get; set; } = string.Empty;

        /// <summary>
        ///[100-Zeichen] 
        /// </summary>
        [Display(Name = "HINWEIS", Order = 56)]
        public string Hinweis { get; set; } = string.Empty;

        /// <summary>
        ///[0-Zeichen] 
        /// </summary>
        [Display(Name = "ZAHLSL", Order = 57)]
        public string ZahlSl { get; set; } = string.Empty;

        /// <summary>
        ///[64-Zeichen] 
        /// </summary>
        [Display(Name = "GRUSSFORMEL", Order = 58)]
        public string Grussformel { get; set; } = string.Empty;

        /// <summary>
        ///[64-Zeichen] 
        /// </summary>
        [Display(Name = "ANREDE", Order = 59)]
        public string Anrede { get; set; } = string.Empty;

        /// <summary>
        ///[64-Zeichen] 
        /// </summary>
        [Display(Name = "BRIEFANREDE", Order = 60)]
        public string Briefanrede { get; set; } = string.Empty;

        /// <summary>
        ///[5-Zeichen] 
        /// </summary>
        [Display(Name = "SKONTOTOLERANZ", Order = 61)]
        public string Skontotoleranz { get; set; } = string.Empty;

        /// <summary>
        ///[4-Zeichen] 
        /// </summary>
        [Display(Name = "WID_KONTO", Order = 62)]
        public string WidKonto { get; set; } = string.Empty;

        /// <summary>
        ///[4-Zeichen] 
        /// </summary>
        [Display(Name = "MAHNKONDITION", Order = 63)]
        public string Mahnkondition { get; set; } = string.Empty;

        /// <summary>
        ///[5-Zeichen] 
        /// </summary>
        [Display(Name = "ZUSATZDATENERFASSEN", Order = 64)]
        public string Zusatzdatenerfassen { get; set; } = string.Empty;

        /// <summary>
        ///[1-Zeichen] 
        /// </summary>
        [Display(Name = "AZV_ZAHLUNGSART", Order = 65)]
        public string AzvZahlungsart { get; set; } = string.Empty;

        /// <summary>
        ///[2-Zeichen] 
        /// </summary>
        [Display(Name = "AZV_ISOLAND", Order = 66)]
        public string AzvIsoland { get; set; } = string.Empty;

        /// <summary>
        ///[2-Zeichen] 
        /// </summary>
        [Display(Name = "AZV_BIC", Order = 67)]
        public string AzvBIC { get; set; } = string.Empty;

        /// <summary>
        ///[30-Zeichen] 
        /// </summary>
        [Display(Name = "AZV_IBAN_CHECK", Order = 68)]
        public string AzvIbanCheck { get; set; } = string.Empty;

        /// <summary>
        ///[20-Zeichen] 
        /// </summary>
        [Display(Name = "AZV_KONTONUMMER", Order = 69)]
        public string AzvKontonummer { get; set; } = string.Empty;

        /// <summary>
        ///[32-Zeichen] 
        /// </summary>
        [Display(Name = "AZV_BANKNAME1", Order = 70)]
        public string AzvBankname1 { get; set; } = string.Empty;

        /// <summary>
        ///[32-Zeichen] 
        /// </summary>
        [Display(Name = "AZV_BANKNAME2", Order = 71)]
        public string AzvBankname2 { get; set; } = string.Empty;

        /// <summary>
        ///[32-Zeichen] 
        /// </summary>
        [Display(Name = "AZV_BANKSTRASSE", Order = 72)]
        public string AzvBankstrasse { get; set; } = string.Empty;

        /// <summary>
        ///[20-Zeichen] 
        /// </summary>
        [Display(Name = "AZV_BANKLAND", Order = 73)]
        public string AzvBankland { get; set; } = string.Empty;

        /// <summary>
        ///[32-Zeichen] 
        /// </summary>
        [Display(Name = "AZV_BANKPLZ", Order = 74)]
        public string AzvBankPlz { get; set; } = string.Empty;

        /// <summary>
        ///[32-Zeichen] 
        /// </summary>
        [Display(Name = "AZV_BANKORT", Order = 75)]
        public string AzvBankort { get; set; } = string.Empty;

        /// <summary>
        ///[20-Zeichen] 
        /// </summary>
        [Display(Name = "AZV_BANKISOLAND", Order = 76)]
        public string AzvBankisoland { get; set; } = string.Empty;

        /// <summary>
        ///[one character value i.e. "X"]
        /// </summary>
        [Display(Name = "AZV_ENTGELTREGELUNG", Order = 77)]
        public string AzvEntgeltregelung { get; set; } = string.Empty;

        /// <summary>
        ///[35-Zeichen] 
        /// </summary>
        [Display(Name = "AZV_WEISUNG1", Order = 78)]
        public string AzvWeisung1 { get; set; } = string.Empty;

        /// <summary>
        ///[35-Zeichen] 
        /// </summary>
        [Display(Name = "AZV_WEISUNG2", Order = 79)]
        public string AzvWeisung2 { get; set; } = string.Empty;

        /// <summary>
        ///[35-Zeichen] 
        /// </summary>
        [Display(Name = "AZV_WEISUNG3", Order = 80)]
        public string AzvWeisung3 { get; set; } = string.Empty;

        /// <summary>
        ///[35-Zeichen] 
        /// </summary>
        [Display(Name = "AZV_WEISUNG4", Order = 81)]
        public string AzvWeisung4 { get; set; } = string.Empty;

        /// <summary>
        ///[35-Zeichen] 
        /// </summary>
        [Display(Name = "AZV_ZUSATZINFO", Order = 82)]
        public string AzvZusatzinfo { get; set; } = string.Empty;

        /// <summary>
        ///[58-Zeichen] 
        /// </summary>
        [Display(Name = "AZV_ORDERVERMERK", Order = 83)]
        public string AzvOrdervermerk { get; set; } = string.Empty;

        /// <summary>
        ///[20-Zeichen] 
        /// </summary>
        [Display(Name = "SALDOVORTRAG", Order = 84)]
        public string Saldovortrag { get; set; } = string.Empty;

        /// <summary>
        ///[1-Zeichen] 
        /// </summary>
        [Display(Name = "VERBANDSREGULIERUNG", Order = 85)]
        public string Verbandsregulierung { get; set; } = string.Empty;

        /// <summary>
        ///[40-Zeichen] 
        /// </summary>
        [Display(Name = "IBAN1", Order = 86)]
        public string Iban1 { get; set; } = string.Empty;

        /// <summary>
        ///[40-Zeichen] 
        /// </summary>
        [Display(Name = "IBAN2", Order = 87)]
        public string Iban2 { get; set; } = string.Empty;

        /// <summary>
        ///[40-Zeichen] 
        /// </summary>
        [Display(Name = "IBAN3", Order = 88)]
        public string Iban3 { get; set; } = string.Empty;

        /// <summary>
        ///[20-Zeichen] 
        /// </summary>
        [Display(Name = "SWIFT1", Order = 89)]
        public string Swift1 { get; set; } = string.Empty;

        /// <summary>
        ///[20-Zeichen] 
        /// </summary>
        [Display(Name = "SWIFT2", Order = 90)]
        public string Swift2 { get; set; } = string.Empty;

        /// <summary>
        ///[20-Zeichen] 
        /// </summary>
        [Display(Name = "SWIFT3", Order = 91)]
        public string Swift3 { get; set; } = string.Empty;

        /// <summary>
        ///[1-Zeichen] boolean-Flag
        /// </summary>
        [Display(Name = "ABWIN1", Order = 92)]
        public string Abwin1 { get; set; } = string.Empty;

        /// <summary>
        ///[1-Zeichen] boolean-Flag
        /// </summary>
        [Display(Name = "ABWIN2", Order = 93)]
        public string Abwin2 { get; set; } = string.Empty;

        /// <summary>
        ///[1-Zeichen] boolean-Flag
        /// </summary>
        [Display(Name = "ABWIN3", Order = 94)]
        public string Abwin3 { get; set; } = string.Empty;

        /// <summary>
        ///[32-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_STRASSE_1", Order = 95)]
        public string AbwktoInhStrasse1 { get; set; } = string.Empty;

        /// <summary>
        ///[32-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_STRASSE_2", Order = 96)]
        public string AbwktoInhStrasse2 { get; set; } = string.Empty;

        /// <summary>
        ///[32-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_STRASSE_3", Order = 97)]
        public string AbwktoInhStrasse3 { get; set; } = string.Empty;
        
        /// <summary>
        ///[20-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_PLZ_1", Order = 98)]
        public string AbwktoInhPlz1 { get; set; } = string.Empty;

        /// <summary>
        ///[20-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_PLZ_2", Order = 99)]
        public string AbwktoInhPlz2 { get; set; } = string.Empty;

        /// <summary>
        ///[20-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_PLZ_3", Order = 100)]
        public string AbwktoInhPlz3 { get; set; } = string.Empty;
        
        /// <summary>
        ///[28-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_ORT_1", Order = 101)]
        public string AbwktoInhOrt1 { get; set; } = string.Empty;

        /// <summary>
        ///[28-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_ORT_2", Order = 102)]
        public string AbwktoInhOrt2 { get; set; } = string.Empty;

        /// <summary>
        ///[28-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_ORT_3", Order = 103)]
        public string AbwktoInhOrt3 { get; set; } = string.Empty;
        
        /// <summary>
        ///[20-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_PLZPOSTFACH_1", Order = 104)]
        public string AbwktoInhPlzPostfach1 { get; set; } = string.Empty;

        /// <summary>
        ///[20-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_PLZPOSTFACH_2", Order = 105)]
        public string AbwktoInhPlzPostfach2 { get; set; } = string.Empty;

        /// <summary>
        ///[20-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_PLZPOSTFACH_3", Order = 106)]
        public string AbwktoInhPlzPostfach3 { get; set; } = string.Empty;

        /// <summary>
        ///[8-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_POSTFACH_1", Order = 107)]
        public string AbwktoInhPostfach1 { get; set; } = string.Empty;

        /// <summary>
        ///[8-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_POSTFACH_2", Order = 108)]
        public string AbwktoInhPostfach2 { get; set; } = string.Empty;

        /// <summary>
        ///[8-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_POSTFACH_3", Order = 109)]
        public string AbwktoInhPostfach3 { get; set; } = string.Empty;

        /// <summary>
        ///[20-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_PLZGROSSEMPF_1", Order = 110)]
        public string AbwktoInhPlzGrossempf1 { get; set; } = string.Empty;

        /// <summary>
        ///[20-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_PLZGROSSEMPF_2", Order = 111)]
        public string AbwktoInhPlzGrossempf2 { get; set; } = string.Empty;

        /// <summary>
        ///[20-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_PLZGROSSEMPF_3", Order = 112)]
        public string AbwktoInhPlzGrossempf3 { get; set; } = string.Empty;

        /// <summary>
        ///[2-Zeichen]  ISO-Laendercode 2-stellig groß gemeint.
        /// </summary>
        [Display(Name = "ABWKTOINH_LAND_1", Order = 113)]
        public string AbwktoInhLand1 { get; set; } = string.Empty;

        /// <summary>
        ///[2-Zeichen]  ISO-Laendercode 2-stellig groß gemeint.
        /// </summary>
        [Display(Name = "ABWKTOINH_LAND_2", Order = 114)]
        public string AbwktoInhLand2 { get; set; } = string.Empty;

        /// <summary>
        ///[2-Zeichen]  ISO-Laendercode 2-stellig groß gemeint.
        /// </summary>
        [Display(Name = "ABWKTOINH_LAND_3", Order = 115)]
        public string AbwktoInhLand3 { get; set; } = string.Empty;

        /// <summary>
        ///[64-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_ANREDE_1", Order = 116)]
        public string AbwktoInhAnrede1 { get; set; } = string.Empty;
        
        /// <summary>
        ///[64-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_ANREDE_2", Order = 117)]
        public string AbwktoInhAnrede2 { get; set; } = string.Empty;
        
        /// <summary>
        ///[64-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_ANREDE_3", Order = 118)]
        public string AbwktoInhAnrede3 { get; set; } = string.Empty;
        
        /// <summary>
        ///[64-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_BRIEFANREDE_1", Order = 119)]
        public string AbwktoInhBriefanrede1 { get; set; } = string.Empty;
        
        /// <summary>
        ///[64-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_BRIEFANREDE_2", Order = 120)]
        public string AbwktoInhBriefanrede2 { get; set; } = string.Empty;
        
        /// <summary>
        ///[64-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_BRIEFANREDE_3", Order = 121)]
        public string AbwktoInhBriefanrede3 { get; set; } = string.Empty;
        
        /// <summary>
        ///[64-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_GRUSSFORMEL_1", Order = 122)]
        public string AbwktoInhGrussformel1 { get; set; } = string.Empty;
        
        /// <summary>
        ///[64-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_GRUSSFORMEL_2", Order = 123)]
        public string AbwktoInhGrussformel2 { get; set; } = string.Empty;
        
        /// <summary>
        ///[64-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_GRUSSFORMEL_3", Order = 124)]
        public string AbwktoInhGrussformel3 { get; set; } = string.Empty;

        /// <summary>
        ///[20-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_TELEFON_1", Order = 125)]
        public string AbwktoInhTelefon1 { get; set; } = string.Empty;

        /// <summary>
        ///[20-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_TELEFON_2", Order = 126)]
        public string AbwktoInhTelefon2 { get; set; } = string.Empty;
        
        /// <summary>
        ///[20-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_TELEFON_3", Order = 127)]
        public string AbwktoInhTelefon3 { get; set; } = string.Empty;

        /// <summary>
        ///[64-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_FAX_1", Order = 128)]
        public string AbwktoInhFax1 { get; set; } = string.Empty;
        
        /// <summary>
        ///[64-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_FAX_2", Order = 129)]
        public string AbwktoInhFax2 { get; set; } = string.Empty;
        
        /// <summary>
        ///[64-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_FAX_3", Order = 130)]
        public string AbwktoInhFax3 { get; set; } = string.Empty;

        /// <summary>
        ///[128-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_EMAIL_1", Order = 131)]
        public string AbwktoInhEmail1 { get; set; } = string.Empty;
        
        /// <summary>
        ///[128-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_EMAIL_2", Order = 132)]
        public string AbwktoInhEmail2 { get; set; } = string.Empty;
        
        /// <summary>
        ///[128-Zeichen] 
        /// </summary>
        [Display(Name = "ABWKTOINH_EMAIL_3", Order = 133)]
        public string AbwktoInhEmail3 { get; set; } = string.Empty;

        /// <summary>
        ///[2-Zeichen] 
        /// </summary>
        [Display(Name = "BUCHUNGSDATUMTAG", Order = 134)]
        public string BuchungsdatumTag { get; set; } = string.Empty;

        /// <summary>
        ///[32-Zeichen] 
        /// </summary>
        [Display(Name = "VERRECHNUNGSKTOKUNDE", Order = 135)]
        public string VerrechnungskontoKunde { get; set; } = string.Empty;

        /// <summary>
        ///[20-Zeichen] 
        /// </summary>
        [Display(Name = "STEUERNUMMER", Order = 136)]
        public string Steuernummer { get; set; } = string.Empty;

        /// <summary>
        ///[1-Zeichen] 
        /// </summary>
        [Display(Name = "SACHKONTOKONTIERHILFE", Order = 137)]
        public string SachkontoKontierhilfe { get; set; } = string.Empty;

        /// <summary>
        ///[12-Zeichen] 
        /// </summary>
        [Display(Name = "SLKONTIERHILFE", Order = 138)]
        public string SlKontierhilfe { get; set; } = string.Empty;

        /// <summary>
        ///[1-Zeichen] 
        /// </summary>
        [Display(Name = "EINZELUEBERWPROOP", Order = 139)]
        public string Einzelueberwproop { get; set; } = string.Empty;
    }
}
