using Newtonsoft.Json;
using System.ComponentModel;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    namespace Enumerations
    {

        public enum AddisonDatumsPerioden
        {
            Jan = 1,
            Feb = 2,
            Mar = 3,
            Apr = 4,
            Mai = 5,
            Jun = 6,
            Jul = 7,
            Aug = 8,
            Sep = 9,
            Okt = 10,
            Nov = 11,
            Dez = 12,
            Nachbuchung13 = 13,
            Bilanz14 = 14
        }

        public enum AdsUserFlags
        {
            Script = 1,
            AccountDisabled = 2,
            HomeDirectoryRequired = 8,
            AccountLockedOut = 16,
            PasswordNotRequired = 32,
            PasswordCannotChange = 64,
            EncryptedTextPasswordAllowed = 128,
            TempDuplicateAccount = 256,
            NormalAccount = 512,
            InterDomainTrustAccount = 2048,
            WorkstationTrustAccount = 4096,
            ServerTrustAccount = 8192,
            PasswordDoesNotExpire = 65536,
            MnsLogonAccount = 131072,
            SmartCardRequired = 262144,
            TrustedForDelegation = 524288,
            AccountNotDelegated = 1048576,
            UseDesKeyOnly = 2097152,
            DontRequirePreauth = 4194304,
            PasswordExpired = 8388608,
            TrustedToAuthenticateForDelegation = 16777216,
            NoAuthDataRequired = 33554432
        }

        public enum AmazonPay
        {
            TransactionPostedDate, //	Transaction Posted Date	
            SettlementId, //Settlement ID	
            AmazonTransactionId, //Amazon.com transaction ID	
            SellerReferenceId, //Seller Reference ID	
            TransactionType, //Transaction Type	
            AmazonOrderReferenceId, //Amazon Order Reference ID	
            SellerOrderId, //Seller Order ID	
            StoreName, //Store Name	
            CurrencyCode, //Currency Code	
            TransactionDescription, //Transaction Description	
            TransactionAmount, //Transaction Amount	
            TransactionPercentageFee, //Transaction Amazon Pay Percentage Fee (%)	
            TransactionFixedFee, //Transaction Amazon Pay Fixed Fee	
            TotalTransactionFee, //Total Transaction Amazon Pay Fees	
            NetTransactionAmount, //Net Transaction Amount	
        }

        public enum AmazonTransaktion_DE
        {
             //	Abrechnungsnummer	Typ	Bestellnummer	SKU	Beschreibung	Menge	Marketplace	Versand	Ort der Bestellung	Bundesland	Postleitzahl	Steuererhebungsmodell	Umsätze 						Produktumsatzsteuer		Gutschrift für Versandkosten		Steuer auf Versandgutschrift	Gutschrift für Geschenkverpackung	Steuer auf Geschenkverpackungsgutschriften	Rabatte aus Werbeaktionen	Steuer auf Aktionsrabatte	Einbehaltene Steuer auf Marketplace	Verkaufsgebühren	Gebühren zu Versand durch Amazon	Andere-Transaktionsgebühren	Andere	Gesamt
            Datum_Uhrzeit,
            Abrechnungsnummer,
            Typ,
            Bestellnummer,
            SKU,
            Beschreibung,
            Menge,
            Marketplace,
            Versand,
            Ort_der_Bestellung,
            Bundesland,
            Postleitzahl,
            Steuererhebungsmodell,
            Umsätze,
            Produktumsatzsteuer,
            Gutschrift_für_Versandkosten,
            Steuer_auf_Versandgutschrift,
            Gutschrift_für_Geschenkverpackung,
            Steuer_auf_Geschenkverpackungsgutschriften,
            Rabatte_aus_Werbeaktionen,
            Steuer_auf_Aktionsrabatte,
            Einbehaltene_Steuer_auf_Marketplace,
            Verkaufsgebühren,
            Gebühren_zu_Versand_durch_Amazon,
            Andere_Transaktionsgebühren,
            Andere,
            Gesamt
        }
        public enum AmazonTransaktion_ES
        {
             //	Abrechnungsnummer	Typ	Bestellnummer	SKU	Beschreibung	Menge	Marketplace	Versand	
                            //Ort de la orden	Provincia	Código postal	Modelo de recaudación del impuesto	Ingresos 						
                            //Derechos aduaneros del producto	
                            //Crédito por gastos de envío Cargo por tasas de envío		
                            //Impuesto sobre envío Cargo por envío impuesto sobre	
                            //Crédito por envoltorio de regalo carga por reciclaje de envoltorios 	
                            //Impuesto sobre la envoltura de regalo	
                            //Promociones de marketing	
                            //Impuesto sobre las promociones 	
                            //Impuesto retenido por el marketplace	
                            //Tarifas de venta	
                            //Tarifas por el servicio de Amazon	
                            //Costes de la transacción 	
                            //Otras 	Total
            Datum_Uhrzeit,
            Abrechnungsnummer,
            Typ,
            Bestellnummer,
            SKU,
            Beschreibung,
            Menge,
            Marketplace,
            Versand,
            Ort_der_Bestellung,
            Bundesland,
            Postleitzahl,
            Steuererhebungsmodell,
            Umsätze,
            Produktumsatzsteuer,
            Gutschrift_für_Versandkosten,
            Steuer_auf_Versandgutschrift,
            Gutschrift_für_Geschenkverpackung,
            Steuer_auf_Geschenkverpackungsgutschriften,
            Rabatte_aus_Werbeaktionen,
            Steuer_auf_Aktionsrabatte,
            Einbehaltene_Steuer_auf_Marketplace,
            Verkaufsgebühren,
            Gebühren_zu_Versand_durch_Amazon,
            Andere_Transaktionsgebühren,
            Andere,
            Gesamt
        }
        public enum AmazonTransaktion_FR
        {
             //Abrechnungsnummer	Typ	Bestellnummer	SKU	Beschreibung	Menge	Marketplace	Versand	
                            //Ville de l’ordre	Région	Code postal	Modèle de recouvrement de la taxe 	Produits	
                            //Frais d'Expédition “Activité - Frais d'Expédition”	
                            //Taxe sur l'Expédition “Activité - Taxe sur l'expédition”	
                            //Frais d'Expédition en cadeau “Activité- Frais d'Emballage Cadeau”	
                            //Taxe sur l'Emballage “Activité - Taxe de l'Emballage Cadeau”	
                            //Remises promotionnelles	
                            //Taxe sur la Promotion	
                            //Taxe contrôlée par le market place	
                            //Frais de Vente	
                            //Frais de gestion d'Amazon	
                            //Autres frais de transaction	
                            //Autres	Total
            Datum_Uhrzeit,
            Abrechnungsnummer,
            Typ,
            Bestellnummer,
            SKU,
            Beschreibung,
            Menge,
            Marketplace,
            Versand,
            Ort_der_Bestellung,
            Bundesland,
            Postleitzahl,
            Steuererhebungsmodell,
            Umsätze,
            Produktumsatzsteuer,
            Gutschrift_für_Versandkosten,
            Steuer_auf_Versandgutschrift,
            Gutschrift_für_Geschenkverpackung,
            Steuer_auf_Geschenkverpackungsgutschriften,
            Rabatte_aus_Werbeaktionen,
            Steuer_auf_Aktionsrabatte,
            Einbehaltene_Steuer_auf_Marketplace,
            Verkaufsgebühren,
            Gebühren_zu_Versand_durch_Amazon,
            Andere_Transaktionsgebühren,
            Andere,
            Gesamt
        }
        public enum AmazonTransaktion_IT
        {
            Datum_Uhrzeit,
            Abrechnungsnummer,
            Typ,
            Bestellnummer,
            SKU,
            Beschreibung,
            Menge,
            Marketplace,
            Versand,
            Ort_der_Bestellung,
            Bundesland,
            Postleitzahl,
            Steuererhebungsmodell,
            Umsätze,
            Produktumsatzsteuer,
            Gutschrift_für_Versandkosten,
            Steuer_auf_Versandgutschrift,
            Gutschrift_für_Geschenkverpackung,
            Steuer_auf_Geschenkverpackungsgutschriften,
            Rabatte_aus_Werbeaktionen,
            Steuer_auf_Aktionsrabatte,
            Einbehaltene_Steuer_auf_Marketplace,
            Verkaufsgebühren,
            Gebühren_zu_Versand_durch_Amazon,
            Andere_Transaktionsgebühren,
            Andere,
            Gesamt
        }
        public enum AmazonTransaktion_NL
        {
             //	Abrechnungsnummer	Typ	Bestellnummer	SKU	Beschreibung	Menge	Marketplace	Versand	
                    //Plaats van Orde	Provincie	Postcode	Collectie	BTW-inhoudingsmodel	Opbrengst	
                    //Gift in Verzendkosten	
                    //BTW op verzending 	
                    //bonus inpak gecadeauwd 	
                    //Belasting op cadeau inpak	
                    //los reductie	
                    //belasting op uitverkoop	
                    //Ingehouden belasting op marktplaats	
                    //Verkoopkosten	
                    //Amazon vervoerkosten in rekening 	
                    //Andere transactiekosten	
                    //Andere 	Gesamt
            Datum_Uhrzeit,
            Abrechnungsnummer,
            Typ,
            Bestellnummer,
            SKU,
            Beschreibung,
            Menge,
            Marketplace,
            Versand,
            Ort_der_Bestellung,
            Bundesland,
            Postleitzahl,
            Umsätze,
            Gutschrift_für_Versandkosten,
            Gutschrift_für_Geschenkverpackung,
            Rabatte_aus_Werbeaktionen,
            Steuer_auf_Aktionsrabatte,
            Einbehaltene_Steuer_auf_Marketplace,
            Verkaufsgebühren,
            Gebühren_zu_Versand_durch_Amazon,
            Andere_Transaktionsgebühren,
            Andere,
            Gesamt
        }
        public enum AmazonTransaktion_PL
        {
             //	Abrechnungsnummer	Typ	Bestellnummer	SKU	Beschreibung	Menge	Marketplace	Versand	
                    //Miejsce Zamówienia	Województwo	Kod pocztowy	MODEL POBIERANIA PODATKU VAT “Produkt”	
                    //Kredyt za koszty wysyłki
                    //Podatek od wysyły		
                    //kredyt za pakowanie prezentów	
                    //Naliczanie VAT za pakowanie prezentów	
                    //Promocje marketingowe	
                    //Podatek od Promocji	
                    //Podatek potrącony przez markteplace	
                    //opłaty za sprzedaż	
                    //opłaty za Amazon Fullfilment	
                    //Inne opłaty transakcyjne	
                    //Inne  Gesamte
            Datum_Uhrzeit,
            Abrechnungsnummer,
            Typ,
            Bestellnummer,
            SKU,
            Beschreibung,
            Menge,
            Marketplace,
            Versand,
            Ort_der_Bestellung,
            Bundesland,
            Postleitzahl,
            Umsätze,
            Gutschrift_für_Versandkosten,
            Gutschrift_für_Geschenkverpackung,
            Rabatte_aus_Werbeaktionen,
            Steuer_auf_Aktionsrabatte,
            Einbehaltene_Steuer_auf_Marketplace,
            Verkaufsgebühren,
            Gebühren_zu_Versand_durch_Amazon,
            Andere_Transaktionsgebühren,
            Andere,
            Gesamt
        }
        public enum AmazonTransaktion_SE
        {
             //	Abrechnungsnummer	Typ	Bestellnummer	SKU	Beschreibung	Menge	Marketplace	Versand	
                    //Ort der Bestellung	Region	Postleitzahl	Collection	Steuererhebungsmodell 	Umsätze	
                    //Kredit für Versandkosten	
                    //Versandmehrwertsteuer	
                    //bonus inpak gecadeauwd 	
                    //Belasting op cadeau inpak	
                    //Pauschal reduzierung	
                    //Sale Mehrwertsteuer	
                    //Im Verkaufsstland einbehaltene Mehrwertsteuer	
                    //Verkaufsgebühren	
                    //Amazon FBA Kosten	
                    //Andere Transaktionskosten Andere Total
            Datum_Uhrzeit,
            Abrechnungsnummer,
            Typ,
            Bestellnummer,
            SKU,
            Beschreibung,
            Menge,
            Marketplace,
            Versand,
            Ort_der_Bestellung,
            Bundesland,
            Postleitzahl,
            Umsätze,
            Gutschrift_für_Versandkosten,
            Gutschrift_für_Geschenkverpackung,
            Rabatte_aus_Werbeaktionen,
            Steuer_auf_Aktionsrabatte,
            Einbehaltene_Steuer_auf_Marketplace,
            Verkaufsgebühren,
            Gebühren_zu_Versand_durch_Amazon,
            Andere_Transaktionsgebühren,
            Andere,
            Gesamt
        }
        public enum AmazonTransaktion_UK
        {
             //	Abrechnungsnummer	Typ	Bestellnummer	SKU	Beschreibung	Menge	Marketplace	Versand	
                            //Order City	Order State	Order Postal	Tax Collection Model	Products	
                            //Shipping Credits	
                            //Shipping credits tax	
                            //Shipping credits	
                            //Shipping credits tax	
                            //(B2B) Shipping Credits
                            //(B2B) Shipping Credits Tax				
                            // (B2B) Giftwrap Credits
                            // (B2B) Giftwrap Credits Tax	
                            //Promotional Rebates	
                            //Promotional Rebates Tax	
                            //Marketplace Facilitator Tax	
                            //Selling Fees	
                            //Fulfilment Fees	
                            //Other Transaction Fees	
                            //Other Total
            Datum_Uhrzeit,
            Abrechnungsnummer,
            Typ,
            Bestellnummer,
            SKU,
            Beschreibung,
            Menge,
            Marketplace,
            Versand,
            Ort_der_Bestellung,
            Bundesland,
            Postleitzahl,
            Steuererhebungsmodell,
            Umsätze,
            Produktumsatzsteuer,
            Gutschrift_für_Versandkosten,
            Steuer_auf_Versandgutschrift,
            Gutschrift_für_Geschenkverpackung,
            Steuer_auf_Geschenkverpackungsgutschriften,
            Rabatte_aus_Werbeaktionen,
            Steuer_auf_Aktionsrabatte,
            Einbehaltene_Steuer_auf_Marketplace,
            Verkaufsgebühren,
            Gebühren_zu_Versand_durch_Amazon,
            Andere_Transaktionsgebühren,
            Andere,
            Gesamt
        }

        public enum Anreden
        {
            Herr = 1,
            Frau = 2,
            Firma = 3
        }
        
        public enum AnredenTitel
        {
            Ohne = 0,
            Doktor = 1,
            Professor = 2
        }
        
        public enum AnwendungenEinstellungenArt
        {
            Vorlage = 0
        }

        public enum Bearbeitungsstatus
        {
            offen = 0,
            erledigt = 1,
            geloescht = 2,
            inArbeit = 3,
            Kontiert = 4
        }

        public enum TalvinoBelegarten
        {
            AA = 0, // Anlagezugang
            AB = 1, // A8 Anlagenabgang (Buchg.schl:x75)
            AF = 2, // T1, T2 Feststellausschlag (afaabhängig) (Buchg.schl:68)
            AG = 3, // Ausgangsgutschriften UmsatzStSchlüssel-STStLA3(kein Zahlungsausgang)
            AN = 4, // Anlagen-Auskunft-Beleg A8 (Buchg.schl:x80, x81, x82 Rest BD des Datensatzes egal)
            AP = 5, // Preisdifferenzbeleg für Bestandskonto
            BB = 6, // BC Bestandsbucher (Buchg.schl:85 Rest BD des Datensatzes egal)
            BD = 7, // BB Bestandskarte (Buchg.schl:80 bis 83 Rest BD des Datensatzes egal)
            BK = 8, // BK Bestandskonten-Auskunft-Beleg (Buchg.schl:90 bis 93 Rest BD dgl.)
            CH = 9, // CN Chargen-Nachweisliste (Buchg.schl:58 Rest BD des Datensatzes egal)
            CO = 10, // CO Korrekturbeleg für Kontokorrentbuchungen (Buchg.schl:05 Rest BD des Datensatzes egal)
            DA = 11, // DAuskunftsbeleg (n zum Buchgschl. passende Beleg) A8 (Buchg.schl:x60, x64 Rest BD des Datensatzes egal)
            DB = 12, // DB Anlagenbucher/-journal  (Buchg.schl:65 Rest BD des Datensatzes egal)
            DG = 13, // Direkt-Ausgangsgutschriften UmsatzStSchlüssel-STTK(kein Zahlungsausgang)
            DR = 14, // DD Dispodifferenz- FK Inventurbeleg (Buchg.schl:63 Rest BD des Datensatzes egal)
            DS = 15, // Dispo-Saldenkonto
            DZ = 16, // Zahlungsdifferenzen
            EU = 17, // Eingangsrechnungen EU mit Vorsteuerabzugsberechtigung
            EX = 18, // Eingangsrechnungen Ausland ohne Vorsteuerabzugsberechtigung
            FC = 19, // Forderungssaldenkonto
            IB = 20, // Inventurbeleg - normale Sachkonten (Buchg.schl:x89, x99 Rest BD des Datensatzes egal)
            IR = 21, // Skontierung ER-Vorsteuer Buchgschl 20 o. 21
            IV = 22, // Skontierung ER-Vorsteuer Buchgschl 30 o. 31
            JV = 23, // Jahresvortrag für SA-Konten (Eröffnungsbilanz)
            KA = 24, // K7 Kostenartenbuchung in KST-Buchung  (Buchg.schl:40 bis 47 Rest nach BD des DS)
            KB = 25, // KB Kostenartenbuchung (Buchg.schl:40 bis 47 Rest BD des Datensatzes egal)
            KG = 26, // Korrekturbeleg für Gutschriftenbuchung 
            KN = 27, // KT KostenträgerBelegbuchung (Buchg.schl:40 Rest BD des Datensatzes egal)
            KP = 28, // Preisdifferenzbeleg
            KR = 29, // Saldenbeleg K-KST-Komb. (Buchg.schl:40 bis 47 Rest nach BD des DS)
            KS = 30, // KC Kostenstellenbuchung (Buchg.schl:40 bis 47 Rest BD des Datensatzes egal)
            KZ = 31, // KF Kostenartenbelegbuchung (Buchg.schl:40 Rest BD des Datensatzes egal)
            LV = 32, // Jahresvortrag für S/M-Konten (Eröffnungsbilanz)
            ML = 33, // ML Mahnliste (Buchg.schl:x64 Rest BD des Datensatzes egal)
            PB = 34, // PP Preisdifferenzbeleg für Bestandskonto
            PR = 35, // NR Preisdifferenzbeleg
            RA = 36, // RA Rechnungsausgangsbeleg (Buchg.schl:33, 37 Rest BD des Datensatzes egal)
            RB = 37, // RB Rechnungsbeleg (Buchg.schl:10, 11, 20, 21, 30, 31 Rest BD des Datensatzes egal)
            RE = 38, // RE Rechnungseingangsbeleg (Buchg.schl:34, 38 Rest BD des Datensatzes egal)
            RI = 39, // RI Rechnungsbeleg-Allgemeine Verrechnungen (Buchg.schl:37, SU Summenausgangsrechnung (BD des DS egal)
            RN = 40, // SR Summeneingangsrechnungsbeleg
            RV = 41, // RV Rechnungsbeleg - Zahlungsläufe (Buchg.schl:38, 39 Rest BD des Datensatzes egal)
            SA = 42, // SA Saldenliste  (SA-Bestandskonten)
            SB = 43, // SA Saldenliste unterschiedliche SA-Jahresabschlussgliederungen
            SD = 44, // SD Summendatenbeleg
            SK = 45, // SB Saldenbeleg K-Konten (Buchg.schl:80 Rest BD des Datensatzes egal)
            SL = 46, // Saldenliste K-Konten
            SR = 47, // UZ UmsatzsteuerZwischenbuchung (kein Zahlungseingang!)
            SU = 48, // Summenausgangsrechnungsbeleg
            UD = 49, // UD Statistikspesenbeleg (Buchg.schl:08 Rest BD des Datensatzes egal)
            UK = 50, // UK Kasseneinnahmebeleg (Buchg.schl:31, 35 Rest BD des Datensatzes egal)
            UM = 51, // UM Mahnbeleg (Buchg.schl:x64 Rest BD des Datensatzes egal)
            US = 52, // US Eigenbeleg Summenausgang
            UT = 53, // UT Eigenbelegsteuer
            UX = 54, // UX Kurzbuchung 1
            VK = 55, // VK Kasseneinlage (Buchg.schl:32, 36 Rest BD des Datensatzes egal)
            VL = 56, // VB Verbindlichkeiten-Saldenliste je Buchungsart (Buchg.schl:x37, x38, x39 Rest BD des Datensatzes egal)
            VZ = 57, // VZ Verbindlichkeiten-Saldenliste je Zahlung (Buchg.schl:x30 bis x37 Rest BD des Datensatzes egal)
            WA = 58, // FA Forderungsabschreibung KapgesG (Buchg.schl:km-Eintrag...=85)
            WE = 59, // WE Wareneingang (Buchg.schl:85 Rest BD des Datensatzes egal)
            WI = 60, // WK WE-Karte (Buchg.schl:86 Rest BD des Datensatzes egal)
            WL = 61, // BI Bestandsinverntar (Buchg.schl:95 Rest BD des Datensatzes egal)
            WN = 62, // WB WE-Bucher (Buchg.schl: 89-95 Rest BD des Datensatzes egal)
            X1 = 63, // X1 Kurzbuchung
            ZA = 64, // Zahlungsausgängen
            ZP = 65, // (ZP 3.70)Zahlungsplanbeleg 
            ZR = 66, // Zahlungsrelele
            ZS = 67, // Übernahme SKR49
            ZT = 68, // Zahlungseingang-Auskunftsbeleg A8 (Buchg.schl:x40, x44, x49 Rest BD des Datensatzes egal)
            ZV = 69  // Verbindlichkeiten-Saldenliste je Zahlung nur WV-Einträge, also Buchg.schl:x92 oder x37
        }

        public enum TalvinoBuchungsschluessel
        {
            Kontierungsmuster = 0,
            Rechnung1 = 1,
            StornoGutschrift1 = 2,
            Spesen = 3, // Bevor ein Ausgang abgerechnet (verbucht) Buch.-Schl. 3010, ansonsten 3009 nutzen
            SonstigeForderung1 = 4,
            Zahlungsausgang = 5,
            Zahlungsdifferenz1 = 6,
            SonstigeVerrechnung1 = 7,
            Zahlungsverrechnung1 = 8,
            Sond_HauptbD_Soll = 9,
            Gutschrift1 = 11,
            StornoRechnung1 = 12,
            StornoSpesen = 13,
            SonstigeVerbindlichkeiten = 14,
            Zahlungseingang1 = 15,
            Zahlungsdifferenz2 = 16,
            SonstigeVerrechnung2 = 17,
            Zahlungsverrechnung2 = 18,
            Sond_HauptbD_Haben = 19,
            Gutschrift2 = 21,
            StornoRechnung2 = 22,
            SonstigeForderung2 = 24,
            Zahlungausgang = 25,
            Zahlungsdifferenz = 26,
            Verrechnung = 27,
            Zahlungsverrechnung3 = 28,
            SondHauptbK_Soll = 29,
            Rechnung2 = 31,
            StornoGutschrift2 = 32,
            SonstVerbindlichkeiten = 34,
            Zahlungseingang2 = 35,
            Zahlungsdifferenz3 = 36,
            SonstigeVerrechnung = 37,
            Zahlungsverrechnung4 = 38,
            SondHauptb_K_Haben = 39,
            SollBuchung = 40,
            HabenBuchung = 50,
            AnlagenSoll = 70,
            AnlagenHaben = 75,
            Bestandsaufnahme1 = 80,
            Kosten1 = 81,
            Preisdifferenz1 = 83,
            Verbrauch1 = 84,
            Bestandsveraenderung1 = 85, // Bestandsveränderung (Herstellung, Sollbuchung)
            WE_RE_Soll = 86, // WE/RE (Herstellung, reine Sollbuchung)
            ZugangBestand = 89,
            Bestandsaufnahme2 = 90,
            Kosten2 = 91,
            Preisdifferenz2 = 93,
            Verbrauch2 = 94,
            Bestandsveraenderung2 = 95, // Bestandsveränderung (Herstellung, Habenbuchung)
            WE_RE_Haben = 96, // WE/RE (Herstellung, reine Habenbuchung)
            AbgangBestand = 99
        }

        public enum TalvinoKontoart
        {
            D = 2,
            K = 3,
            S = 1,
            A = 1,
            M = 1
        }

        public enum TalvinoSteuerSchluessel
        {
            D6 = 1,
            D2 = 2,
            D8 = 3,
            A5 = 4,
            A6 = 5,
            A2 = 6,
            A8 = 7,
            V3 = 8,
            I8 = 9,
            I2 = 10,
            I1 = 11,
            DL = 12,
            D0 = 13,
            V0 = 14,
            VA = 15,
            VC = 16,
            VB = 17,
            VD = 18,
            V9 = 19,
            V5 = 20,
            V6 = 21,
            V4 = 22,
            V2 = 23,
            V8 = 24,
            L8 = 25,
            L4 = 26,
            G4 = 27,
            A0 = 28
        }

        public enum Betriebssysteme
        {
            WINDOWS = 0,
            UNIX = 1,
            MacOS = 2
        }

        public enum Check24
        {
            Shop = 0,																	//	Shop	AB
            Datum_Bestellung = 1,														//	Datum_Bestellung	AB
            Datum_Versand = 2,															//	Datum_Versand	AB
            Bestell_Nr_Marktplatz	 =3,												//	Bestell-Nr.Marktplatz	AB
            Bestell_Nr_Shop = 4,														//	Bestell-Nr.Shop	AB
            Artikelanzahl = 5,															//	Artikelanzahl	AB
            Vor_und_Nachname = 6,														//	Vor und Nachname	AB
            Marktplatzumsatz_in_Euro_Brutto = 7,										//	Marktplatzumsatz_in_Euro_Brutto	AB
            Marktplatzumsatz_in_Euro_Netto = 8,											//	Marktplatzumsatz_in_Euro_Netto	AB
            Marktplatzgebühr_in_Euro_Brutto = 9,										//	Marktplatzgebühr_in_Euro_Brutto	AB
            Marktplatzgebühr_in_Euro_Netto = 10,										//	Marktplatzgebühr_in_Euro_Netto	AB
            Zahlungsgebühr_in_Euro_Brutto = 11,											//	Zahlungsgebühr_in_Euro_Brutto	AB
            Zahlungsgebühr_in_Euro_Netto = 12,											//	Zahlungsgebühr_in_Euro_Netto	AB
            Korrekturbuchungen_in_Euro_Brutto = 13,										//	Korrekturbuchungen_in_Euro_Brutto	AB
            Korrekturbuchungen_in_Euro_Netto = 14,										//	Korrekturbuchungen_in_Euro_Netto	AB
            Korrekturtext = 15,															//	Korrekturtext	AB
            Partnernummer = 16,															//	Partnernummer	AB
            Produktname = 17,															//	Produktname	AB
            Steuersatz = 18,															//	Steuersatz	AB
            Zolltarifnummer = 19														//	Zolltarifnummer 

        }

        public enum CloudEditorStatus
        {
            OHNE = 0,
            NEU = 1,
            EDIT = 2,
            DELETE = 3
        }

        public enum CloudScannerContent
        {
            Lohn = 0,
            RE_Eingang = 1,
            RE_Ausgang = 2,
            Sonstiges = 3
        }
        public enum DatevAbweichendeVersteuerungsart
        {
            I = 0, // Import
            K = 1, // Innergemeinschaftlicher Erwerb
            P = 2, // Passiver Veredelungsverkehr
            S = 3, // Steuerpflicht im Sinne des Umsatzsteuergesetzes
            Offen, // nicht gesetzt: leeres Feld
            Nichts = Offen
        }
        
        public enum DatevBuchungsTyp
        {
            AA = 0, // Ausgangsrechnung  
            AG = 1, // Ausgangsgutschrift   
            AV = 2, // Avalprovision  

            SR = 3, // Einziehung Sonstige Rechnung (SOLL)   
            SU = 4, // Sonstige Rechnung   
            SG = 5, // Sonstige Gutschrift   
            SO = 6, // Sonstiger Vorgang (HABEN) 
            Offen, // nicht gesetzt: leeres Feld
            B = Offen
        }
        
        public enum DatevAdressatentyp
        {
            KeineAngabe = 0,
            Privatperson = 1,
            Unternehmen = 2
        }

        public enum DatevBuchungssperre
        {
            KeineSperre = 0,
            Sperre = 1,
            Nichts = KeineSperre
        }
        
        public enum DatevBuchungstypHeader
        {
            Fibu = 0, // Fibu/ASt/Asv/Urlaub/Krankheit/DV-Informationen
            Finanzbuchfuehrung = 1, // Finanzbuchführung
            Jahresabschluss = 2, // Jahresabschluss
        }
        
        public enum DatevDatenkategorie
        {
            Buchungsstapel = 21,
            WiederkehrendeBuchung = 65, // nur txt
            Buchungstextkonstanten = 67,
            Sachkontenbeschriftungen = 20,
            KontoNotizen = 47, // Nur XML
            Debitoren_Kreditoren = 16, // Stammdaten
            Textschluessel = 44, // Nur XML
            Zahlungsbedingungen = 46, // Nur txt
            DiverseAdressen = 48, // Nur txt
            BuchungssaetzeDerAnlagenbuchfuehrung = 63,
            FilialenDerAnlagenbuchfuehrung = 62 // Nur txt
        }
      
        public enum DatevFestschreibung
        {
            keine = 0,
            Festschreibung = 1,
            Nein = keine
        }
        
        public enum DatevFormat
        {
            DTVF = 0,
            EXTF = 1
        }
        
        public enum DatevFormatName
        {
            Buchungsstapel = 0,
            Buchungstextkonstanten = 1,
            DebitorenKreditoren = 2,
            Kontenbeschriftungen = 3,
            Verbringungen
        }
        
        public enum DatevFormatkategorie
        {
            DebitorenKreditoren = 16, // Stammdaten 
            Kontenbeschriftungen = 20, // Bewegungsdaten Sachkonto 20
            Buchungsstapel = 21, // Buchungsdaten
            Zahlungsbedingungen = 46, // only txt
            DiverseAdressen = 48, // only txt
            WiederkehrendeBuchungen = 65, // only txt
            BUCHUNGSSTAPEL = Buchungsstapel
        }
        
        public enum DatevFormatversion
        {
            DebitorenKreditoren = 5,
            Kontenbeschriftungen = 3,
            Buchungsstapel = 12,
            Zahlungsbedingungen = 2,
            WiederkehrendeBuchungen = 4,
            DiverseAdressen = 2,
        }

        public enum DatevRechnungsLegungszweck
        {
            ohne = 0,
            Handelsrecht = 50,
            Steuerrecht = 30,
            IFRS = 64,
            Kalkulatorik = 40
        }

        public enum DatevSachverhalt
        {
            Mahnzins = 31,
            Mahngebuehr = 40,
            Buchungshaelftig_EU_TA = 0 // leeres Feld
        }
        
        public enum DatevSkontoTyp
        {
            EinkaufVonWaren = 1, // oder leer
            ErwerbVonRohHilfsUndBetriebsstoffen = 2,
            Nichts = 0
        }
        
        public enum DatevSollHabenKennzeichen
        {
            H = 0, // Credit
            S = 1 // Debet
        }

        public enum DatevWaehrung
        {
            EUR = 0,
            GBP = 1 // Leerstring == EUR
        }

        public enum DatevZahlweise
        {
            Lastschrift = 1,
            Mahnung = 2,
            Zahlung = 3,
            Nichts = 0
        }

        public enum DatevZinssperre
        {
            KeineSperre = 0,
            Zinssperre = 1,
            Freigegeben = KeineSperre
        }

        public enum DokuwareBereiche
        {
            Steuer = 0,
            Fibu = 1,
            Buchhaltung = Fibu,
            Abschluss = 2,
            Kanzlei = 3,
            Dauerakte = 4,
            ZMIS = 5,
            SBA = 6,
            Lohn = 7,
            Hausverwaltung = 8
        }
        public enum FehlerArten
        {
            INFO = 1,
            Info = INFO,
            Information = INFO,
            WARNUNG = 2,
            Warnung = WARNUNG,
            Warning = WARNUNG,
            warning = WARNUNG,
            FEHLER = 3,
            Fehler = FEHLER,
            Error = FEHLER,
            ERROR = FEHLER,
            error = FEHLER,
            Errors = FEHLER,
            BLOCKER = 4,

            MAPPINGKONTO = 5,
            MAPPINGPERSONAL = 6,
            DEBUG = 7,
            Debug = DEBUG,
            UPDATE = 8,
            BACKOFFICE = 9,
            Fatal = 10,
            FatalerFehler = Fatal,
            KritischerFehler = Fatal,
            Kritisch = Fatal,
            Critical = Fatal,
            Schwerwiegend = Fatal,
            Systemfehler = 11,
            Abbruch = 12,
            Systemabbruch = 13,
            AbbruchDatei = 14,
            Hinweis = 15,
            Meldung = 16,
            Pruefung = 17,
            _07_Daten_fehlen = 18,
            Parser_Fehler = 19,
            Laufzeit = 20,
            Kuerzung = 21,
            DateiManuellMoeglich = 22,
            Logik = 23,
            InterneLogikFehler = 24,
            ImportFormatUeberschreitung = 25,
            ImportFormatEingabe = 26,
            x_Warnungslog = 27,
            Wurschtigkeit = 28,
            Netzwerk = 29,
            Leer = 30
        }

        public enum Geschaeftsvorfall //nach https://www.datev.de/dnlexom/client/id/b2bbestellportal/dnlOutboundHandler/filePath/0909/b2b-aimercialcommercial101089/downloadFormat/p
        {
            Unklar = 0,
            OSS_EU = 1,
            OSS_EU_nach_DE = 2,
            OSS_EU_von_DE = 3,
            EU_Steuerpflicht = 4,
            Innland_DE = 5,
            IG_Lieferung = 6,
            Drittstaat = 7,
            DrittstaatVonEU = 8,
            IGL_EU = 9,
            Von_DrittstaatNachDrittstaat = 10,
            InnerhalbDrittstaat = 11,
            DropshippingInEUStaat = 12,
            // Namen aus OssFaelle
            Inland = Innland_DE,
            AuslandLokal = EU_Steuerpflicht,
            OssAusDeutschland = OSS_EU_von_DE,
            OssNachDeutschland = OSS_EU_nach_DE,
            OssEuAusland = OSS_EU,
            InnergemeinschaftlicheLieferung = IG_Lieferung,
            Drittland = Drittstaat,
            // Namen aus HabenErmittlerErlöse (VB-Übertragung)
            Undefined = Unklar,
            InnerhalbDomestic = Innland_DE,
            Innerhalb_EU_Ohne_LS = EU_Steuerpflicht,
            Vom_EUmitLandNachDeutschland = OSS_EU_von_DE, // Lager im Sitzland, Lieferung in ein anderes EU-Land
            VonDeutschlandmitLandNachEU_OhneLS = OSS_EU_nach_DE, // Lager im EU-Ausland, Lieferung ins Sitzland
            Von_EU_MitLand_Nach_EUO_LS = OSS_EU,
            Vom_EU_Nach_DEmitIGL = IG_Lieferung,
            VonEUInsEUmitIGL = IGL_EU,
            Von_Drittstaat_FOB = Drittstaat,
            Von_Drittstaat_Nach_EU = DrittstaatVonEU,
            VomDrittstaatInDeutschlandNachEU = DropshippingInEUStaat
        }
        public enum GlobalApiFirmenProtokollArt
        {
            ALLGEMEIN = 0,
            DATENCHECK = 1,
            VERARBEITUNG = 2,
            Json = 3 // Logbuch der KaConnect-Dienste
        }

        public enum GlobalApiWarteschlange
        {
            Empfang = 0,
            DatenCheck = 1,
            Verarbeitung = 2,
            Fertig = 3,
            Fehlerhaft = 4,
            Protokolle = 5
        }

        public enum IDEALO_Zahlung
        {
            report_id,
            report_date,
            psp_reference,
            order_date,
            order_id,
            order_amount,
            order_currency,
            order_merchant_reference,
            transaction,
            transactions_amount,
            transactions_type,
            transactions_currency,
            transactions_date,
            payment_fee,
            payment_fee_amount,
            transactions_type_comment,
            reserved_90,
            reserved_91
        }

        public enum IniSections
        {
            FORMAT,
            BUCHUNG,
            KONTO,
            KOMBI,
            FILIALE,
            SEPAMANDANT,
            ZAHLSL
        }
        public enum JTL_Spalten
        {
            Interner_Schlüssel,
            Rechnungsnummer,	//hier Rechnungsnummer oder API: Belegnummer (anstelle Auftragsnummer)	API: Auftragsnummer
            Bestellnummer,
            Betrag_Netto_gruppiert_nach_USt,
            Betrag_Netto_2_Nachkommastellen,
            Betrag_Brutto_gruppiert_nach_USt,
            Betrag_Brutto_2_Nachkommastellen,
            Betrag_USt,
            Betrag_USt_2_Nachkommastellen,
            USt,
            Gesamtbetrag_Brutto_alle_Ust,
            Gesamtbetrag_Netto_alle_Ust,
            Steuerschlüssel,
            Steuerschlüsselnummer,
            Buchungskonto,
            Debitorennummer,
            Erstelldatum_Rechnung,
            Erstelldatum_Bestellung,
            Zahlungsziel,
            Bezahlt,
            Typ,
            Rabatt,
            Versanddatum,
            Lieferdatum,
            Versandinfo,
            IdentCode,
            Bestellhinweis,
            Datum_Druck_der_Bestellung,
            Datum_Emailversand_der_Bestellung,
            Externe_Bestellnummer,
            UStfrei,
            Datum_Versandemail,
            Datum_Zahlungsemail,
            Verwendungszweck1,
            Skonto,
            Logistiker,
            Sprache,
            Sprache_ISO,
            Bearbeiter,
            Webshop,
            Ebayname,
            Kunden_Kategorie,
            Kunden_Gruppe,
            Plattform,
            PUI_Zahlungsdaten,
            Externe_TransaktionID,
            Zahlung_TransaktionID,
            Auftragswährung,
            Währungsfaktor,
            Versandland_Länder_ISO,	//hier Versandland_ISO oder API: ShippingCountryIso	API: ShippingCountryISO
            Versandland_Währung,
            Versandland_Währungsfaktor,
            Zahlungsartname,
            Zahlungtext_vor_Zahlung,
            Zahlungtext_nach_Zahlung,
            Lastschrift_ZA,
            SKR03_04_Konto1,
            Zahlungsname,
            Zahlungsdatum,
            Zahlungsbetrag,
            Zahlungsbetrag_2_Nachkommastellen,
            Anzahlung,
            SKR03_04_Konto2,
            Zahlungshinweis,
            Verwendungszweck2,
            Sender_der_Zahlung,
            Mahngebühren_Brutto,
            Mahngebühren_Brutto_2_Nachkommastellen,
            Mahndatum,
            Mahnstufe,
            RA_Kundennummer,
            RA_USTID,
            RA_Firma,
            RA_Firma_RA_Vorname_RA_Nachname,
            RA_Firmenzusatz,
            RA_Zu_Händen,
            RA_Anrede,
            RA_Titel,
            RA_Vorname,
            RA_Vorname_RA_Nachname,
            RA_Nachname,
            RA_Strasse,
            RA_PLZ,
            RA_Ort,
            RA_Adresszusatz,
            RA_Bundesland,
            RA_Land,
            RA_Land_ISO,
            RA_Tel,
            RA_Fax,
            RA_Mobil,
            RA_Email,
            RA_PostID,
            LA_Firma,
            LA_Firma_LA_Vorname_LA_Nachname,
            LA_Firmenzusatz,
            LA_Anrede,
            LA_Titel,
            LA_Vorname,
            LA_Vorname_LA_Nachname,
            LA_Nachname,
            LA_Strasse,
            LA_PLZ,
            LA_Ort,
            LA_Adresszusatz,
            LA_Bundesland,
            LA_Land,
            LA_Land_ISO,
            LA_Tel,
            LA_Fax,
            LA_Mobil,
            LA_Email,
            LA_PostID,
            Firma_Name,
            Firma_Inhaber,
            Firma_Strasse,
            Firma_PLZ,
            Firma_Ort,
            Firma_Land,
            Firma_Tel,
            Firma_Fax,
            Firma_Email,
            Firma_WWW,
            Firma_BLZ,
            Firma_KontoNr,
            Firma_Bank,
            Firma_IBAN,
            Firma_BIC,
            Firma_KontoInhaber,
            Firma_USTID,
            Firma_SteuerNr,
            Firma_Intraship_KdNr,
            Firma_UPS_KdNr
        }

        public enum JTL_Spalten_Gutschriften_Solletra
        {
            Interner_Schlüssel, // //Interner_Schlüssel
            Gutschriftsnummer, //Rechnungsnummer
            Bezug_Rechnungsnummer,  //Bestellnummer
            Betrag_Netto_gruppiert_nach_USt,    //Betrag_Netto_gruppiert_nach_USt	
            Betrag_Netto_2_Nachkommastellen,    //Betrag_Netto_2_Nachkommastellen
            Betrag_Brutto_gruppiert_nach_USt,   //Betrag_Brutto_gruppiert_nach_USt
            Betrag_Brutto_2_Nachkommastellen,   //Betrag_Brutto_2_Nachkommastellen
            Betrag_USt,  //Betrag_USt	
            Betrag_USt_2_Nachkommastellen, //Betrag_USt_2_Nachkommastellen
            USt, //USt
            Gesamtbetrag_Brutto_alle_Ust,   //Gesamtbetrag_Brutto_alle_Ust	
            Gesamtbetrag_Netto_alle_Ust, //Gesamtbetrag_Netto_alle_Ust
            Steuerschlüssel, //Steuerschlüssel,
            Steuerschlüsselnummer,  //Steuerschlüsselnummer	
            Buchungskonto,  //Buchungskonto	
            Debitorennummer,    //Debitorennummer	
            Erstelldatum, //Erstelldatum	
            Anmerkung,  //Anmerkung	
            Kurztext,    //Kurztext	
            Währung,    //Währung	
            Währungsfaktor, //Währungsfaktor	
            Erlöskonto, //Erlöskonto
            Bearbeiter, //Bearbeiter
            Status, //Status
            Externe_Bestellnummer, //Externe_Bestellnummer	
            Zahlungsart, //Zahlungsart
            Plattform, //Plattform	
            Versandland_ISO,    //Versandland_ISO	
            Versandland_Währung,    //Versandland_Währung	
            Versandland_Währungsfaktor, //Versandland_Währungsfaktor	
            Lieferland_ISO, //Lieferland_ISO
            Versanddatum, //Versanddatum	
            Bezug_Rechnungsdatum, //	Bezug_Rechnungsdatum	
            RA_Kundennummer, //RA_Kundennummer	
            RA_USTID, //RA_USTID
            RA_Firma, //RA_Firma	
            RA_Firma__RA_Vorname_RA_Nachname,   //RA_Firma__RA_Vorname_RA_Nachname	
            RA_Firmenzusatz, //RA_Firmenzusatz	
            RA_Zu_Händen, //RA_Zu_Händen	
            RA_Anrede, //RA_Anrede	
            RA_Titel, //RA_Titel
            RA_Vorname, //RA_Vorname	
            RA_Vorname_RA_Nachname, //RA_Vorname_RA_Nachname
            RA_Nachname, //RA_Nachname	
            RA_Strasse, //RA_Strasse	
            RA_PLZ, //RA_PLZ	
            RA_Ort, //RA_Ort	
            RA_Adresszusatz, //RA_Adresszusatz	
            RA_Bundesland, //RA_Bundesland	
            RA_Land, //RA_Land	
            RA_Land_ISO, //RA_Land_ISO	
            RA_Tel, //RA_Tel	
            RA_Fax, //RA_Fax	
            RA_Mobil, //RA_Mobil	
            RA_Email, //RA_Email	
            RA_PostID, //RA_PostID	
            Firma_Name, //Firma_Name	
            Firma_Inhaber, //Firma_Inhaber	
            Firma_Strasse, //Firma_Strasse	
            Firma_PLZ, //Firma_PLZ	
            Firma_Ort, //Firma_Ort	
            Firma_Land, //Firma_Land	
            Firma_Tel, //Firma_Tel	
            Firma_Fax, //Firma_Fax	
            Firma_Email,  //Firma_Email	
            Firma_WWW,  //Firma_WWW	
            Firma_BLZ,  //Firma_BLZ	
            Firma_KontoNr,  //Firma_KontoNr	
            Firma_Bank, //Firma_Bank	
            Firma_IBAN, //Firma_IBAN	
            Firma_BIC,  //Firma_BIC	
            Firma_KontoInhaber, //Firma_KontoInhaber	
            Firma_USTID, //Firma_USTID	
            Firma_SteuerNr, //Firma_SteuerNr	
            Firma_Intraship_KdNr,   //Firma_Intraship_KdNr	
            Firma_UPS_KdNr  //Firma_UPS_KdNr
        }

        public enum JTL_Spalten_Gutschriften_telvaBex
        {
            Interner_Schlüssel,// //Interner_Schlüssel
            Gutschriftsnummer, //Rechnungsnummer
            Bezug_Rechnungsnummer,  //Bestellnummer
            Betrag_Netto_gruppiert_nach_USt,    //Betrag_Netto_gruppiert_nach_USt	
            Betrag_Netto_2_Nachkommastellen,    //Betrag_Netto_2_Nachkommastellen
            Betrag_Brutto_gruppiert_nach_USt,   //Betrag_Brutto_gruppiert_nach_USt
            Betrag_Brutto_2_Nachkommastellen,   //Betrag_Brutto_2_Nachkommastellen
            Betrag_USt,  //Betrag_USt	
            Betrag_USt_2_Nachkommastellen, //Betrag_USt_2_Nachkommastellen
            USt, //USt
            Gesamtbetrag_Brutto_alle_Ust,   //Gesamtbetrag_Brutto_alle_Ust	
            Gesamtbetrag_Netto_alle_Ust, //Gesamtbetrag_Netto_alle_Ust
            Steuerschlüssel, //Steuerschlüssel,
            Steuerschlüsselnummer,  //Steuerschlüsselnummer	
            Buchungskonto,  //Buchungskonto	
            Debitorennummer,    //Debitorennummer	
            Erstelldatum, //Erstelldatum		
            Kurztext,    //Kurztext	
            Währung,    //Währung	
            Währungsfaktor, //Währungsfaktor	
            Erlöskonto, //Erlöskonto
            Bearbeiter, //Bearbeiter
            Status, //Status
            Externe_Bestellnummer, //Externe_Bestellnummer	
            Zahlungsart, //Zahlungsart
            Plattform, //Plattform	
            Versandland_ISO,    //Versandland_ISO	
            Versandland_Währung,    //Versandland_Währung	
            Versandland_Währungsfaktor, //Versandland_Währungsfaktor	
            Lieferland_ISO, //Lieferland_ISO
            Versanddatum, //Versanddatum	
            Bezug_Rechnungsdatum, //	Bezug_Rechnungsdatum	
            RA_Kundennummer, //RA_Kundennummer	
            RA_USTID, //RA_USTID
            RA_Firma, //RA_Firma	
            RA_Firma__RA_Vorname_RA_Nachname,   //RA_Firma__RA_Vorname_RA_Nachname	
            RA_Firmenzusatz, //RA_Firmenzusatz	
            RA_Zu_Händen, //RA_Zu_Händen	
            RA_Anrede, //RA_Anrede	
            RA_Titel, //RA_Titel
            RA_Vorname, //RA_Vorname	
            RA_Vorname_RA_Nachname, //RA_Vorname_RA_Nachname
            RA_Nachname, //RA_Nachname	
            RA_Strasse, //RA_Strasse	
            RA_PLZ, //RA_PLZ	
            RA_Ort, //RA_Ort	
            RA_Adresszusatz, //RA_Adresszusatz	
            RA_Bundesland, //RA_Bundesland	
            RA_Land, //RA_Land	
            RA_Land_ISO, //RA_Land_ISO	
            RA_Tel, //RA_Tel	
            RA_Fax, //RA_Fax	
            RA_Mobil, //RA_Mobil	
            RA_Email, //RA_Email	
            RA_PostID, //RA_PostID	
            Firma_Name, //Firma_Name	
            Firma_Inhaber, //Firma_Inhaber	
            Firma_Strasse, //Firma_Strasse	
            Firma_PLZ, //Firma_PLZ	
            Firma_Ort, //Firma_Ort	
            Firma_Land, //Firma_Land	
            Firma_Tel, //Firma_Tel	
            Firma_Fax, //Firma_Fax	
            Firma_Email,  //Firma_Email	
            Firma_WWW,  //Firma_WWW	
            Firma_BLZ,  //Firma_BLZ	
            Firma_KontoNr,  //Firma_KontoNr	
            Firma_Bank, //Firma_Bank	
            Firma_IBAN, //Firma_IBAN	
            Firma_BIC,  //Firma_BIC	
            Firma_KontoInhaber, //Firma_KontoInhaber	
            Firma_USTID, //Firma_USTID	
            Firma_SteuerNr, //Firma_SteuerNr	
            Firma_Intraship_KdNr,   //Firma_Intraship_KdNr	
            Firma_UPS_KdNr  //Firma_UPS_KdNr
        }

        public enum JTL_Spalten_Solletra
        {
            Interner_Schlüssel,
            Rechnungsnummer,
            Bestellnummer,
            Betrag_Netto_gruppiert_nach_USt,
            Betrag_Netto_2_Nachkommastellen,
            Betrag_Brutto_gruppiert_nach_USt,
            Betrag_Brutto_2_Nachkommastellen,
            Betrag_USt,
            Betrag_USt_2_Nachkommastellen,
            USt,
            Gesamtbetrag_Brutto_alle_Ust,
            Gesamtbetrag_Netto_alle_Ust,
            Steuerschlüssel,
            Steuerschlüsselnummer,
            Buchungskonto,
            Debitorennummer,
            Erstelldatum_Rechnung,
            Erstelldatum_Bestellung,
            Zahlungsziel,
            Bezahlt,
            Typ,
            Rabatt = 22,
            Versanddatum,
            Lieferdatum,
            Versandinfo,
            IdentCode,
            Bestellhinweis,
            Datum_Druck_der_Bestellung,
            Datum_Emailversand_der_Bestellung,
            Externe_Bestellnummer,
            UStfrei,
            Datum_Versandemail,
            Datum_Zahlungsemail,
            Verwendungszweck1,
            Skonto,
            Logistiker,
            Sprache,
            Sprache_ISO,
            Bearbeiter,
            Webshop,
            Ebayname,
            Kunden_Kategorie,
            Kunden_Gruppe,
            Plattform,
            PUI_Zahlungsdaten,
            Externe_TransaktionID,
            Zahlung_TransaktionID,
            Auftragswährung,
            Währungsfaktor,
            Versandland_Länder_ISO,
            Versandland_Währung,
            Versandland_Währungsfaktor,
            Zahlungsartname,
            Zahlungtext_vor_Zahlung,
            Zahlungtext_nach_Zahlung,
            Lastschrift_ZA,
            SKR03_04_Konto1,
            Zahlungsname,
            Zahlungsdatum,
            Zahlungsbetrag,
            Zahlungsbetrag_2_Nachkommastellen,
            Anzahlung,
            SKR03_04_Konto2,
            Zahlungshinweis,
            Verwendungszweck2,
            Sender_der_Zahlung,
            Mahngebühren_Brutto,
            Mahngebühren_Brutto_2_Nachkommastellen,
            Mahndatum,
            Mahnstufe,
            RA_Kundennummer,
            RA_USTID,
            RA_Firma,
            RA_Firma_RA_Vorname_RA_Nachname,
            RA_Firmenzusatz,
            RA_Zu_Händen,
            RA_Anrede,
            RA_Titel,
            RA_Vorname,
            RA_Vorname_RA_Nachname,
            RA_Nachname,
            RA_Strasse,
            RA_PLZ,
            RA_Ort,
            RA_Adresszusatz,
            RA_Bundesland,
            RA_Land,
            RA_Land_ISO,
            RA_Tel,
            RA_Fax,
            RA_Mobil,
            RA_Email,
            RA_PostID,
            LA_Firma,
            LA_Firma_LA_Vorname_LA_Nachname,
            LA_Firmenzusatz,
            LA_Anrede,
            LA_Titel,
            LA_Vorname,
            LA_Vorname_LA_Nachname,
            LA_Nachname,
            LA_Strasse,
            LA_PLZ,
            LA_Ort,
            LA_Adresszusatz,
            LA_Bundesland,
            LA_Land,
            LA_Land_ISO,
            LA_Tel,
            LA_Fax,
            LA_Mobil,
            LA_Email,
            LA_PostID,
            Firma_Name,
            Firma_Inhaber,
            Firma_Strasse,
            Firma_PLZ,
            Firma_Ort,
            Firma_Land,
            Firma_Tel,
            Firma_Fax,
            Firma_Email,
            Firma_WWW,
            Firma_BLZ,
            Firma_KontoNr,
            Firma_Bank,
            Firma_IBAN,
            Firma_BIC,
            Firma_KontoInhaber,
            Firma_USTID,
            Firma_SteuerNr,
            Firma_Intraship_KdNr,
            Firma_UPS_KdNr
        }


        public enum JaNein
        {
            Ja = 1,
            Nein = 0
        }

        public enum RalvitixFarben
        {
            schoenesRot,
            schoenesGruen,
            schoenesBlau,
            schoenesRotDunkel,
            schoenesCyan,
            schoenesOrange
        }

        public enum Kaufland
        {
            booking_date,	//OK: TransactionDate
            booking_text,
            order_date,	// OK: OrderCreationDate
            order_number,	// OK: OrderNumber
            amount,
            balance,
            price_gross,
            shipping_charges_gross,
            sum_price_gross,
            fee_Pr,
            fee_net,
            fee_vat_Pr,
            fee_gross,
            payout,
            ean,
            id_item,
            title_item,
            offer_id,
            unit_condition,
            delivery_time_min,
            delivery_time_max,
            note,
            unit_sent_timestamp,
            delivery_time_expires,
            buyer_id_buyer,
            buyer_email,
            pseudonym,
            shipping_first_name,
            shipping_last_name,
            shipping_gender,
            shipping_company_name,
            shipping_street,
            shipping_house_number,
            shipping_additional_field,
            shipping_postcode,
            shipping_city,
            shipping_country,
            shipping_phone,
            billing_first_name,
            billing_last_name,
            billing_gender,
            billing_company_name,
            billing_street,
            billing_house_number,
            billing_additional_field,
            billing_postcode,
            billing_city,
            billing_country,
            billing_phone,
            is_marketplace_deemed_supplier,
            price_net,
            price_vat_Pr,
            shipping_charges_net
        }

        // alle bisher bekannten KontoArten
        public enum KontoArten
        {
            Debitor = 2,
            Kreditor = 3,
            Sachkonten = 1,
            ohne = 0,
            Sachkonto = 1,
            Debitorkonto = 2,
            Kreditorkonto = 3
        }

        public enum Laender_ISO
        {
            AT,
            BA,
            BE,
            CA,
            CH,
            CN,
            CZ,
            DE,
            DK,
            ES,
            FI,
            FR,
            GB,
            GR,
            HU,
            IE,
            IT,
            NL,
            PL,
            PT,
            RO,
            RU,
            SE,
            SI,
            SK,
            SL,
            US,
            ZA,
            LU,
            EL,
            BG,
            EE,
            HR,
            CY,
            LV,
            LT,
            MT,
            NO,
            LI,
            TW
        }

        public enum Laender_LOCALE
        {
            DE_de
        }

        public enum LizenzServerThema
        {
            zaehlen = 0, // Generiert eine Zählung
            loggings = 1, // Speichert jedes Login eines MItarbeiters
            mandantanlegen = 2 // Erlaubt diesem pc einen neuen Mandanten anzulegen
        }

        public enum LizenzServerZaehlThema
        {
            buchung = 5,
            beleg = 4,
            lohn = 3,
            konverterNachDatev = 6,
            AddisonOneClickBelegversand = 7,
            RemoteLogin = 8,
            LokalerDatevImport = 9,
            OhneBerechnung = 10,
            KaConnectDienst = 11,
            konverterDebKred = 12,
            konverterKontenbeschriftungen = 13,
            Importe = 14,
            // Namen aus DatevGlobal (Buchungsstapel, Debitoren/Kreditoren, Kontenbeschriftungen)
            Buchungen_Beleg = konverterNachDatev,
            Konvertierungen = konverterDebKred,
            Regel_greift_nicht = konverterKontenbeschriftungen
        }

        public enum Valmetra_JTL_Gutschrift
        {
            Gutschriftsnummer,
            Steuerschlüsselnummer,
            Steuerkonto,
            Gesamtbetrag_Brutto_alle_Ust,
            Erstelldatum,
            Externe_Bestellnummer,
            Zahlungsart,
            RA_Kundennummer,
            RA_USTID, 
            RA_Firma_RA_Vorname_RA_Nachname, 
            Währung, 
            Währungsfaktor, 
            Gesamtbetrag_Netto_alle_Ust,
            Lieferland_ISO, 
            Versandland_ISO 
        }

        public enum Valmetra_JTL_Rechnung
        {
            Rechnungsnummer, 
            Steuerschlüsselnummer, 
            Steuerkonto, 
            Gesamtbetrag_Brutto_alle_Ust, 
            Erstelldatum_Rechnung, 
            Externe_Bestellnummer, 
            Ebayname, 
            Währung, 
            Externe_Transaktion_ID, 
            Zahlungsartname, 
            SKR03_04_Konto, 
            Mahngebühren_Brutto, 
            RA_Kundennummer, 
            RA_USTID, 
            RA_Firma_RA_Vorname_RA_Nachname, 
            Zahlungshinweis, 
            Währungsfaktor, 
            Gesamtbetrag_Netto_alle_Ust, 
            LA_Land_ISO, 
            Versandland_Länder_ISO 
        }

        public enum Valmetra_porto
        {
            Status,			
            Datum,
            Betrag,
            Buchungsart,
            Marktplatz,
            Auftragsnr,
            Belegtext
        }

        public enum MandantFachbereich
        {
            Hauptansprechpartner = 0,
            Hauptverantwortlich = Hauptansprechpartner,
            Fibu = 1,
            Lohn = 2,
            Bilanz = 3,
            Jahresabschluss = Bilanz,
            BetrieblicheSteuern = 4,
            Assistenz = BetrieblicheSteuern,
            PrivateSteuern = 5,
            PrivatSteuern = PrivateSteuern,
            Steuerberatung = 6,
            SteuerlicheBeratung = Steuerberatung,
            Sonstiges = 7
        }

        public enum ManoMano
        {
            Item_create_time,
            Customer_Last_Name,
            Customer_First_Name,
            Item_ref,
            Item_type,
            Order_Product_ID,
            Product_Name,
            Quantity,
            Installment,
            Amount_VAT_incl,
            Amount_VAT_excl,
            Products_total,
            Shipping_total,
            Commission_VAT_excl,
            TVA_comission,
            Commission_VAT_incl,
            Net_amount,
            Coupons,
            Currency,
            Bank_transfer_ref,
            Transfer_date,
            VAT_Liability,
            VAT_Amount
        }

        public enum MollieSpalten
        {
            Datum,
            Art_der_Transaktion,
            Zahlungsmethode,
            Transaktionsreferenz,
            Verbraucher_benennen,
            Verbraucherkonto,
            Beschreibung,
            Auszahlungsbetrag,
            Auszahlungswährung,
        }

        public enum MollieZahlungsmethoden
        {
            BanContact,
            BankTransfer,
            Belfius,
            CreditCard,
            EPS,
            GiftCards,
            GiroPay,
            iDEAL,
            KbcCbc,
            Klarna,
            MealVouchers,
            PayPal,
            paysavecard,
            Przelewy24,
            SepaDirectDebit,
            SofortBanking,
            ApplePay
        }

        public enum OttoVorgangsTyp
        {
            PAYMENT,
            PROVISION,
            PROVISION_CORRECTION,
            REFUND,
            SALE,
            SALE_REFUND,
            COMMISSION,
            COMMISSION_REVERSAL,
            PAYMENTFEE,
            PAYMENTFEE_REFUND
        }

        public enum PlentyMarketsBelegTyp
        {
            invoice,			// Rechnung
            creditNote,		// Gutschrift
            invoiceExternal	// Rechnung eines externen Dienstleister
        }

        public enum Satzart
        {
            B,	// Buchungsstapel
            K,	// Debitoren- und Kreditoren-Stammdaten
            UK     // Verbindlichkeiten-AP
        }

        public enum SchTasksSC
        {
            MINUTE,
            HOURLY,
            DAILY,
            WEEKLY,
            MONTHLY,
            ONCE,
            ONSTART,
            ONLOGON,
            ONIDLE
        }

        public enum Valdanor_Paypal
        {
            Datum,
            Uhrzeit,
            Zeitzone,
            Name,
            Typ,
            Status,
            Währung,
            Brutto,
            Gebühr,
            Netto,
            Absender_EMailAdresse,
            Empfänger_EMailAdresse,
            Transaktionscode,
            Status_Gegenpartei,
            Lieferadresse,
            AdressStatus,
            Artikelbezeichnung,
            Artikelnummer,
            Versand_und_Bearbeitungsgebühr,
            Versicherungsbetrag,
            Umsatzsteuer,
            Option_1_Name,
            Option_1_Wert,
            Option_2_Name,
            Option_2_Wert,
            AuktionsSite,
            KäuferID,
            ArtikelURL,
            Enddatum,
            VorgangsNr,
            Zugehöriger_Transaktionscode,
            Rechnungsnummer1,
            Zollnummer,
            Anzahl,
            Empfangsnummer,
            Guthaben,
            Adresszeile_1,
            Adresszusatz,
            Ort,
            Bundesland,
            PLZ,
            Land,
            Telefon,
            Betreff,
            Hinweis,
            Zahlungsquelle,
            Kartentyp,
            Transaktionsereigniscode,
            ZahlungsverfolgungsID,
            Bankreferenz,
            Ländercode_des_Käufers,
            Artikeldetails,
            Gutscheine,
            Sonderangebote,
            Kundenkartennummer,
            Autorisierungsstatus,
            Anspruch_auf_Verkäuferschutz,
            Ländervorwahl,
            Auswirkung_auf_Guthaben,
            EBörse_des_Käufers,
            Anmerkung_1,
            Anmerkung_2,
            Rechnungsnummer2,
            Bestellnummer,
            Kundenreferenznummer,
            PayflowTransaktionscode_PNREF,
            Trinkgeld,
            Rabatt,
            VerkäuferID,
            Risikofilter,
            Transaktionsgebühr_für_Ratenzahlungen,
            Zusatzgebühr_für_NullProzentFinanzierung,
            Zahlungsziel,
            Art_des_Kreditangebots,
            Ursprüngliche_Rechnungsnummer,
            Unterart_der_Zahlungsquelle,
            Kampagnengebühr,
            Name_der_Kampagne,
            Kampagnenrabatt,
            Währung_des_Kampagnenrabatts
        }

        public enum Steuersatz
        {
            Voll,
            Halb,
            Ermaessigt1,
            Ermaessigt2,
            Ohne,
            // Namen aus OssFaelle, HabenErmittlerErlöse und Buchungsschluessel (Spalten voll/halb1/halb2/halb3 der Ländersteuersätze)
            Steuersatz_19_Prozent = Voll,
            Halb1 = Halb,
            Reduziert2 = Halb,
            Halb2 = Ermaessigt1,
            Ermaessigt = Ermaessigt1,
            Reduziert = Ermaessigt1,
            Halb3 = Ermaessigt2,
            Frei = Ohne,
            Keine = Ohne
        }

        public enum ZugriffsArt
        {
            global,
            ralvitix,
            privat
        }
    }
}
