using Ralvitix.LogikCS.Konverter;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Ralvitix.LogikCS.Tools
{
    public static class DatevdateiLesen
    {
        /// <summary>
        /// Liest die Datevdatei ein, 
        /// gibt aber Knicks, wenn der Buchungstext Semikolon enthält
        /// </summary>
        public static Container LeseDatevdatei(string path_datei, Encoding enc)
        {
            Container container = new Container();

            bool hadError = false;

            if (!File.Exists(path_datei))
            {
                container.Protokoll.AppendLine($"Datei {path_datei} nicht gefunden");
                return container;
            }

            if (Path.GetExtension(path_datei).ToLower() != ".csv")
            {
                container.Protokoll.AppendLine($"Datei {path_datei} ist keine CSV-Datei");
                hadError = true;
            }

            if (!Path.GetFileNameWithoutExtension(path_datei).ToUpper().StartsWith("DTVF") && !Path.GetFileNameWithoutExtension(path_datei).ToUpper().StartsWith("EXTF"))
            {
                container.Protokoll.AppendLine($"Datei {path_datei} ist keine CSV-Datei");
                hadError = true;
            }

            if (hadError)
                return container;

            List<string> lines = File.ReadAllLines(path_datei, enc).ToList();

            if (lines.Count == 0)
            {
                container.Protokoll.AppendLine($"Datei {path_datei} ist leer");
                return container;
            }

            // Erste Zeile ist der Header, immer
            string[] firstLine = lines[0].Split(';');

            if (firstLine.Length < 31)
            {
                container.Protokoll.AppendLine($"Datei {path_datei} hat keinen gueltigen Header");
                return container;
            }

            // Anführungszeichen entfernen
            for (int i = 0; i < firstLine.Length; i++)
            {
                firstLine[i] = firstLine[i].Replace("\"", string.Empty);
            }

            #region Header

            container.Header = new Header
            {
                Kennzeichen = (DatevFormat)Enum.Parse(typeof(DatevFormat), firstLine[0].ToUpper().Replace("\"", string.Empty), true),
                Versionsnummer = int.Parse(firstLine[1]),
                Formatkategorie = (DatevFormatkategorie)Enum.Parse(typeof(DatevFormatkategorie), firstLine[2].ToUpper().Replace("\"", string.Empty), true),
                Formatname = (DatevFormatName)Enum.Parse(typeof(DatevFormatName), firstLine[3].ToUpper().Replace("\"", string.Empty), true),
                Formatversion = (DatevFormatversion)Enum.Parse(typeof(DatevFormatversion), firstLine[4].ToUpper().Replace("\"", string.Empty), true),
                ErzeugtAm = firstLine[5],
                Importiert = firstLine[6],
                Herkunft = firstLine[7],
                ExportiertVon = firstLine[8],
                ImportiertVon = firstLine[9],
                Beraternummer = int.Parse(firstLine[10]),
                Mandantennummer = firstLine[11],
                WirtschaftsjahrBeginn = firstLine[12],
                Sachkontenlaenge = int.Parse(firstLine[13]),
                DatumVon = firstLine[14],
                DatumBis = firstLine[15],
                Bezeichnung = firstLine[16],
                DiktatKuerzel = firstLine[17],
                Buchungstyp = (DatevBuchungstypHeader)Enum.Parse(typeof(DatevBuchungstypHeader), firstLine[18].ToUpper().Replace("\"", string.Empty), true),
                Rechnungslegungszweck = (DatevRechnungsLegungszweck)Enum.Parse(typeof(DatevRechnungsLegungszweck), firstLine[19].ToUpper().Replace("\"", string.Empty), true),
                Festschreibung = (DatevFestschreibung)Enum.Parse(typeof(DatevFestschreibung), firstLine[20].ToUpper().Replace("\"", string.Empty), true),
                Waehrung = (DatevWaehrung)Enum.Parse(typeof(DatevWaehrung), firstLine[21].ToUpper().Replace("\"", string.Empty), true),
                Reserviert5 = firstLine[22],
                Derivatskennzeichen = firstLine[23],
                Reserviert6 = firstLine[24],
                Reserviert7 = firstLine[25],
                Sachkontenrahmen = (DatevSachkontenrahmen)Enum.Parse(typeof(DatevSachkontenrahmen), firstLine[26].ToUpper().Replace("\"", string.Empty), true),
                IdDerBranchenloesung = firstLine[27],
                Reserviert8 = firstLine[28],
                Reserviert9 = firstLine[29],
                AnwendungsInformation = firstLine[30],
            };

            #endregion

            for (int i = 2; i < lines.Count; i++)
            {
                switch (container.Header.Formatkategorie)
                {
                    case DatevFormatkategorie.BUCHUNGSSTAPEL:
                        {
                            string[] splitti = lines[i].Split(';');

                            // Anführungszeichen entfernen
                            for (int j = 0; j < splitti.Length; j++)
                            {
                                splitti[j] = splitti[j].Replace("\"", string.Empty);
                            }

                            Buchungsstapel b = new Buchungsstapel
                            {
                                Umsatz = decimal.Parse(splitti[0]),
                                SollHabenKennzeichen = (DatevSollHabenKennzeichen)Enum.Parse(typeof(DatevSollHabenKennzeichen), splitti[1].ToUpper().Replace("\"", string.Empty), true),
                                WKZUmsatz = splitti[2],
                                Kurs = string.IsNullOrEmpty(splitti[3]) ? 1 : decimal.Parse(splitti[3]),
                                BasisUmsatz = string.IsNullOrEmpty(splitti[4]) ? 0M : decimal.Parse(splitti[4]),
                                WKZ_BasisUmsatz = splitti[5],
                                Konto = string.IsNullOrEmpty(splitti[6]) ? "0" : splitti[6],
                                Gegenkonto = string.IsNullOrEmpty(splitti[7]) ? "0" : splitti[7],
                                BUSchluessel = splitti[8],
                                Belegdatum = splitti[9],
                                Belegfeld1 = splitti[10],
                                Belegfeld2 = splitti[11],
                                Skonto = string.IsNullOrEmpty(splitti[12]) ? 0M : decimal.Parse(splitti[12]),
                                Buchungstext = splitti[13],
                                Postensperre = string.IsNullOrEmpty(splitti[14]) ? DatevBuchungssperre.Nichts : (DatevBuchungssperre)Enum.Parse(typeof(DatevBuchungssperre), splitti[14].ToUpper().Replace("\"", string.Empty), true),
                                DiverseAdressnummer = splitti[15],
                                Geschaeftspartnerbank = string.IsNullOrEmpty(splitti[16]) ? 0 : int.Parse(splitti[16]),
                                Sachverhalt = string.IsNullOrEmpty(splitti[17]) ? DatevSachverhalt.Buchungshaelftig_EU_TA : (DatevSachverhalt)Enum.Parse(typeof(DatevSachverhalt), splitti[17].ToUpper().Replace("\"", string.Empty), true),
                                Zinssperre = string.IsNullOrEmpty(splitti[18]) ? DatevZinssperre.Freigegeben : (DatevZinssperre)Enum.Parse(typeof(DatevZinssperre), splitti[18].ToUpper().Replace("\"", string.Empty), true),
                                Beleglink = splitti[19],
                                BeleginfoInhalt1 = splitti[21],
                                BeleginfoInhalt2 = splitti[23],
                                BeleginfoInhalt3 = splitti[25],
                                BeleginfoArt4 = splitti[26],
                                BeleginfoInhalt4 = splitti[27],
                                BeleginfoArt5 = splitti[28],
                                BeleginfoInhalt5 = splitti[29],
                                BeleginfoArt6 = splitti[30],
                                BeleginfoInhalt6 = splitti[31],
                                BeleginfoArt7 = splitti[32],
                                BeleginfoInhalt7 = splitti[33],
                                BeleginfoArt8 = splitti[34],
                                BeleginfoInhalt8 = splitti[35],
                                Kostenstelle1 = splitti[36],
                                Kostenstelle2 = splitti[37],
                                KostenstelleMenge = string.IsNullOrEmpty(splitti[38]) ? 0M : decimal.Parse(splitti[38]),
                                EU_Land_UStID = splitti[39],
                                EuSteuersatzBestimmungsland = string.IsNullOrEmpty(splitti[40]) ? 0M : decimal.Parse(splitti[40]),
                                AbwVersteuerungsart = string.IsNullOrEmpty(splitti[41]) ? DatevAbweichendeVersteuerungsart.Nichts : (DatevAbweichendeVersteuerungsart)Enum.Parse(typeof(DatevAbweichendeVersteuerungsart), splitti[41].ToUpper().Replace("\"", string.Empty), true),
                                SachverhaltLL = string.IsNullOrEmpty(splitti[42]) ? 0M : decimal.Parse(splitti[42]),
                                FunktionsergaenzungLL = string.IsNullOrEmpty(splitti[43]) ? 0 : int.Parse(splitti[43]),
                                BU49Hauptfunktiontyp = string.IsNullOrEmpty(splitti[44]) ? 0 : int.Parse(splitti[44]),
                                BU49Hauptfunktionsnummer = string.IsNullOrEmpty(splitti[45]) ? 0 : int.Parse(splitti[45]),
                                BU49Funktionsergaenzung = string.IsNullOrEmpty(splitti[46]) ? 0 : int.Parse(splitti[46]),
                                Zusatzinformation_Art1 = splitti[47],
                                Zusatzinformation_Inhalt1 = splitti[48],
                                Zusatzinformation_Art2 = splitti[49],
                                Zusatzinformation_Inhalt2 = splitti[50],
                                Zusatzinformation_Art3 = splitti[51],
                                Zusatzinformation_Inhalt3 = splitti[52],
                                Zusatzinformation_Art4 = splitti[53],
                                Zusatzinformation_Inhalt4 = splitti[54],
                                Zusatzinformation_Art5 = splitti[55],
                                Zusatzinformation_Inhalt5 = splitti[56],
                                Zusatzinformation_Art6 = splitti[57],
                                Zusatzinformation_Inhalt6 = splitti[58],
                                Zusatzinformation_Art7 = splitti[59],
                                Zusatzinformation_Inhalt7 = splitti[60],
                                Zusatzinformation_Art8 = splitti[61],
                                Zusatzinformation_Inhalt8 = splitti[62],
                                Zusatzinformation_Art9 = splitti[63],
                                Zusatzinformation_Inhalt9 = splitti[64],
                                Zusatzinformation_Art10 = splitti[65],
                                Zusatzinformation_Inhalt10 = splitti[66],
                                Zusatzinformation_Art11 = splitti[67],
                                Zusatzinformation_Inhalt11 = splitti[68],
                                Zusatzinformation_Art12 = splitti[69],
                                Zusatzinformation_Inhalt12 = splitti[70],
                                Zusatzinformation_Art13 = splitti[71],
                                Zusatzinformation_Inhalt13 = splitti[72],
                                Zusatzinformation_Art14 = splitti[73],
                                Zusatzinformation_Inhalt14 = splitti[74],
                                Zusatzinformation_Art15 = splitti[75],
                                Zusatzinformation_Inhalt15 = splitti[76],
                                Zusatzinformation_Art16 = splitti[77],
                                Zusatzinformation_Inhalt16 = splitti[78],
                                Zusatzinformation_Art17 = splitti[79],
                                Zusatzinformation_Inhalt17 = splitti[80],
                                Zusatzinformation_Art18 = splitti[81],
                                Zusatzinformation_Inhalt18 = splitti[82],
                                Zusatzinformation_Art19 = splitti[83],
                                Zusatzinformation_Inhalt19 = splitti[84],
                                Zusatzinformation_Art20 = splitti[85],
                                Zusatzinformation_Inhalt20 = splitti[86],
                                Stueck = string.IsNullOrEmpty(splitti[87]) ? 0M : decimal.Parse(splitti[87]),
                                Gewicht = string.IsNullOrEmpty(splitti[88]) ? 0M : decimal.Parse(splitti[88]),
                                Zahlweise = string.IsNullOrEmpty(splitti[89]) ? DatevZahlweise.Nichts : (DatevZahlweise)Enum.Parse(typeof(DatevZahlweise), splitti[89].ToUpper().Replace("\"", string.Empty), true),
                                Forderungsart = splitti[90],
                                Veranlagungsjahr = splitti[91],
                                ZugeordneteFaelligkeit = splitti[92],
                                Skontotyp = string.IsNullOrEmpty(splitti[93]) ? DatevSkontoTyp.Nichts : (DatevSkontoTyp)Enum.Parse(typeof(DatevSkontoTyp), splitti[93].ToUpper().Replace("\"", string.Empty), true),
                                Auftragsnummer = splitti[94],
                                BuchungsTyp = string.IsNullOrEmpty(splitti[95]) ? DatevBuchungsTyp.B : (DatevBuchungsTyp)Enum.Parse(typeof(DatevBuchungsTyp), splitti[95].ToUpper().Replace("\"", string.Empty), true),
                                UstSchluesselAnzahlungen = splitti[96],
                                EuMitgliedsstaatAnzahlungen = splitti[97],
                                SachverhaltLLAnzahlungen = string.IsNullOrEmpty(splitti[98]) ? 0 : int.Parse(splitti[98]),
                                EuSteuersatzAnzahlungen = string.IsNullOrEmpty(splitti[99]) ? 0M : decimal.Parse(splitti[99]),
                                ErloesKontoAnzahlungen = splitti[100],
                                HerkunftKz = splitti[101],
                                Leerfeld = splitti[102],
                                KostDatum = splitti[103],
                                SepaMandatsreferenz = splitti[104],
                                Skontosperre = string.IsNullOrEmpty(splitti[105]) || splitti[105] == "0" ? false : true,
                                Gesellschaftername = splitti[106],
                                Beteiligtennummer = string.IsNullOrEmpty(splitti[107]) ? 0 : int.Parse(splitti[107]),
                                Identifikationsnummer = splitti[108],
                                Zeichnernummer = splitti[109],
                                PostensperreBis = splitti[110],
                                BezeichnungSoBilSachverhalt = splitti[111],
                                KennzeichenSoBilBuchung = string.IsNullOrEmpty(splitti[112]) || splitti[112] == "0" ? false : true,
                                FestSchreibung = string.IsNullOrEmpty(splitti[113]) ? DatevFestschreibung.Nein : (DatevFestschreibung)Enum.Parse(typeof(DatevFestschreibung), splitti[113].ToUpper().Replace("\"", string.Empty), true),
                                Leistungsdatum = splitti[114],
                                DatumZuordnungSteuerperiode = splitti[115],
                                Faelligkeit = splitti[116],
                                Generalumkehr = string.IsNullOrEmpty(splitti[117]) || splitti[117] == "0" ? false : true,
                                Steuersatz = string.IsNullOrEmpty(splitti[118]) ? 0M : decimal.Parse(splitti[118]),
                                Land = splitti[119],
                                Abrechnungsreferenz = splitti[120],
                                BvvPosition = splitti[121],
                                EuLandUndUStIdUrsprung = splitti[122],
                                EuSteuersatzUrsprung = string.IsNullOrEmpty(splitti[123]) ? 0M : decimal.Parse(splitti[123]),
                                AbwSkontokonto = string.IsNullOrEmpty(splitti[124]) ? 0 : int.Parse(splitti[124]),
                            };

                            container.Buchungsstapel.Add(b);
                            break;
                        }
                    default:
                        throw new NotSupportedException();
                }
            }

            return container;
        }

        public static void SchreibeDatevdatei(Container container, string v, Encoding encoding)
        {
            ToolsAllgemein.SchreibeDatevBuchstapelDatei(v, container.Header, container.Buchungsstapel, encoding);
        }
    }
}
