/*
 * Reads a semicolon-separated CSV export into a Container and can write such a Container back out.
 * LeseDatevdatei first checks the path, extension and file-name prefix, logging each problem to
 * container.Protokoll and returning early. It then maps the first line onto a Header and, for the
 * BUCHUNGSSTAPEL category, maps each line from the third onward onto a Buchungsstapel entry.
 * Problems found before parsing are reported through Protokoll, while malformed values found
 * during parsing surface as exceptions from the Parse calls. SchreibeDatevdatei hands the Header
 * and entries of a Container to ToolsAllgemein for output.
 */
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
    /// <summary>
    /// Stateless: both methods take everything they need as arguments, so no setup or call order is
    /// required.
    /// </summary>
    public static class DatevdateiLesen
    {
        /// <summary>
        /// Liest die Datevdatei ein, 
        /// gibt aber Knicks, wenn der Buchungstext Semikolon enthält
        /// </summary>
        public static Container LeseDatevdatei(string path_datei, Encoding enc)
        {
            // The container is also returned on every early exit, so callers must inspect
            // Protokoll to tell a failed read from a file that simply has no entries; Header is
            // only assigned once the header line passes the length check.
            Container container = new Container();

            // Collects the results of the extension and prefix checks so that both run and both
            // messages are logged before returning; for example, EXTF_daten.txt logs only the
            // extension message, while daten.txt logs two messages.
            bool hadError = false;

            // A missing file returns at once, because none of the later checks make sense without
            // it.
            if (!File.Exists(path_datei))
            {
                container.Protokoll.AppendLine($"Datei {path_datei} nicht gefunden");
                return container;
            }

            // The comparison is case-insensitive through ToLower, so .CSV and .Csv are accepted as
            // well.
            if (Path.GetExtension(path_datei).ToLower() != ".csv")
            {
                container.Protokoll.AppendLine($"Datei {path_datei} ist keine CSV-Datei");
                hadError = true;
            }

            // The name without its extension must start with DTVF or EXTF in any casing; for
            // example, extf_buchungen.csv passes and buchungen.csv does not.
            if (!Path.GetFileNameWithoutExtension(path_datei).ToUpper().StartsWith("DTVF") && !Path.GetFileNameWithoutExtension(path_datei).ToUpper().StartsWith("EXTF"))
            {
                container.Protokoll.AppendLine($"Datei {path_datei} ist keine CSV-Datei");
                hadError = true;
            }

            if (hadError)
                return container;

            // Reads all lines at once with the caller's encoding, so the whole file is held in
            // memory while parsing.
            List<string> lines = File.ReadAllLines(path_datei, enc).ToList();

            // Only a file with no lines at all ends here; a file with just a header line passes
            // and yields a Header with no entries.
            if (lines.Count == 0)
            {
                container.Protokoll.AppendLine($"Datei {path_datei} ist leer");
                return container;
            }

            // Erste Zeile ist der Header, immer
            string[] firstLine = lines[0].Split(';');

            // Fields 0 to 30 are read below, so at least 31 are required; any extra fields beyond
            // that are ignored.
            if (firstLine.Length < 31)
            {
                container.Protokoll.AppendLine($"Datei {path_datei} hat keinen gueltigen Header");
                return container;
            }

            // Anführungszeichen entfernen
            for (int i = 0; i < firstLine.Length; i++)
            {
                // Quotes are stripped before parsing so that values such as "EXTF" or "700" parse
                // as names and numbers; this also removes quote characters that appear inside text
                // values.
                firstLine[i] = firstLine[i].Replace("\"", string.Empty);
            }

            #region Header

            // Enum fields are parsed by name and case-insensitively, and an unknown name makes
            // Enum.Parse throw ArgumentException. The int fields (Versionsnummer, Beraternummer,
            // Sachkontenlaenge) throw FormatException on empty or non-numeric text, and both kinds
            // of exception leave the method uncaught. Date and text fields are kept as raw
            // strings.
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

            // The loop starts at index 2, so lines[1] is never read and entries come only from the
            // third line onward.
            for (int i = 2; i < lines.Count; i++)
            {
                // The category comes from the header and is the same for every line, so the switch
                // picks one record type for the whole file; with only two lines the loop never
                // runs, and an unsupported category then causes no exception.
                switch (container.Header.Formatkategorie)
                {
                    case DatevFormatkategorie.BUCHUNGSSTAPEL:
                        {
                            // A plain Split is used, so each line must yield at least 125 fields
                            // (indices 0 to 124), otherwise the indexing below throws
                            // IndexOutOfRangeException; a blank line yields a single field and
                            // throws as well.
                            string[] felder = lines[i].Split(';');

                            // Anführungszeichen entfernen
                            for (int j = 0; j < felder.Length; j++)
                            {
                                felder[j] = felder[j].Replace("\"", string.Empty);
                            }

                            // Empty optional fields get defaults instead of parse errors: numbers
                            // become 0, Kurs becomes 1, Konto and Gegenkonto become "0", and enums
                            // take a fixed member such as Nichts, Freigegeben or B. Umsatz and
                            // SollHabenKennzeichen have no default, so an empty value there
                            // throws. Flags like Skontosperre are false for empty or "0" and true
                            // for any other text, e.g. "1" or "X". decimal.Parse uses the current
                            // culture, so "12,50" reads as 12.50 under a German culture.
                            Buchungsstapel b = new Buchungsstapel
                            {
                                Umsatz = decimal.Parse(felder[0]),
                                SollHabenKennzeichen = (DatevSollHabenKennzeichen)Enum.Parse(typeof(DatevSollHabenKennzeichen), felder[1].ToUpper().Replace("\"", string.Empty), true),
                                WKZUmsatz = felder[2],
                                Kurs = string.IsNullOrEmpty(felder[3]) ? 1 : decimal.Parse(felder[3]),
                                BasisUmsatz = string.IsNullOrEmpty(felder[4]) ? 0M : decimal.Parse(felder[4]),
                                WKZ_BasisUmsatz = felder[5],
                                Konto = string.IsNullOrEmpty(felder[6]) ? "0" : felder[6],
                                Gegenkonto = string.IsNullOrEmpty(felder[7]) ? "0" : felder[7],
                                BUSchluessel = felder[8],
                                Belegdatum = felder[9],
                                Belegfeld1 = felder[10],
                                Belegfeld2 = felder[11],
                                Skonto = string.IsNullOrEmpty(felder[12]) ? 0M : decimal.Parse(felder[12]),
                                Buchungstext = felder[13],
                                Postensperre = string.IsNullOrEmpty(felder[14]) ? DatevBuchungssperre.Nichts : (DatevBuchungssperre)Enum.Parse(typeof(DatevBuchungssperre), felder[14].ToUpper().Replace("\"", string.Empty), true),
                                DiverseAdressnummer = felder[15],
                                Geschaeftspartnerbank = string.IsNullOrEmpty(felder[16]) ? 0 : int.Parse(felder[16]),
                                Sachverhalt = string.IsNullOrEmpty(felder[17]) ? DatevSachverhalt.Buchungshaelftig_EU_TA : (DatevSachverhalt)Enum.Parse(typeof(DatevSachverhalt), felder[17].ToUpper().Replace("\"", string.Empty), true),
                                Zinssperre = string.IsNullOrEmpty(felder[18]) ? DatevZinssperre.Freigegeben : (DatevZinssperre)Enum.Parse(typeof(DatevZinssperre), felder[18].ToUpper().Replace("\"", string.Empty), true),
                                Beleglink = felder[19],
                                BeleginfoInhalt1 = felder[21],
                                BeleginfoInhalt2 = felder[23],
                                BeleginfoInhalt3 = felder[25],
                                BeleginfoArt4 = felder[26],
                                BeleginfoInhalt4 = felder[27],
                                BeleginfoArt5 = felder[28],
                                BeleginfoInhalt5 = felder[29],
                                BeleginfoArt6 = felder[30],
                                BeleginfoInhalt6 = felder[31],
                                BeleginfoArt7 = felder[32],
                                BeleginfoInhalt7 = felder[33],
                                BeleginfoArt8 = felder[34],
                                BeleginfoInhalt8 = felder[35],
                                Kostenstelle1 = felder[36],
                                Kostenstelle2 = felder[37],
                                KostenstelleMenge = string.IsNullOrEmpty(felder[38]) ? 0M : decimal.Parse(felder[38]),
                                EU_Land_UStID = felder[39],
                                EuSteuersatzBestimmungsland = string.IsNullOrEmpty(felder[40]) ? 0M : decimal.Parse(felder[40]),
                                AbwVersteuerungsart = string.IsNullOrEmpty(felder[41]) ? DatevAbweichendeVersteuerungsart.Nichts : (DatevAbweichendeVersteuerungsart)Enum.Parse(typeof(DatevAbweichendeVersteuerungsart), felder[41].ToUpper().Replace("\"", string.Empty), true),
                                SachverhaltLL = string.IsNullOrEmpty(felder[42]) ? 0M : decimal.Parse(felder[42]),
                                FunktionsergaenzungLL = string.IsNullOrEmpty(felder[43]) ? 0 : int.Parse(felder[43]),
                                BU49Hauptfunktiontyp = string.IsNullOrEmpty(felder[44]) ? 0 : int.Parse(felder[44]),
                                BU49Hauptfunktionsnummer = string.IsNullOrEmpty(felder[45]) ? 0 : int.Parse(felder[45]),
                                BU49Funktionsergaenzung = string.IsNullOrEmpty(felder[46]) ? 0 : int.Parse(felder[46]),
                                Zusatzinformation_Art1 = felder[47],
                                Zusatzinformation_Inhalt1 = felder[48],
                                Zusatzinformation_Art2 = felder[49],
                                Zusatzinformation_Inhalt2 = felder[50],
                                Zusatzinformation_Art3 = felder[51],
                                Zusatzinformation_Inhalt3 = felder[52],
                                Zusatzinformation_Art4 = felder[53],
                                Zusatzinformation_Inhalt4 = felder[54],
                                Zusatzinformation_Art5 = felder[55],
                                Zusatzinformation_Inhalt5 = felder[56],
                                Zusatzinformation_Art6 = felder[57],
                                Zusatzinformation_Inhalt6 = felder[58],
                                Zusatzinformation_Art7 = felder[59],
                                Zusatzinformation_Inhalt7 = felder[60],
                                Zusatzinformation_Art8 = felder[61],
                                Zusatzinformation_Inhalt8 = felder[62],
                                Zusatzinformation_Art9 = felder[63],
                                Zusatzinformation_Inhalt9 = felder[64],
                                Zusatzinformation_Art10 = felder[65],
                                Zusatzinformation_Inhalt10 = felder[66],
                                Zusatzinformation_Art11 = felder[67],
                                Zusatzinformation_Inhalt11 = felder[68],
                                Zusatzinformation_Art12 = felder[69],
                                Zusatzinformation_Inhalt12 = felder[70],
                                Zusatzinformation_Art13 = felder[71],
                                Zusatzinformation_Inhalt13 = felder[72],
                                Zusatzinformation_Art14 = felder[73],
                                Zusatzinformation_Inhalt14 = felder[74],
                                Zusatzinformation_Art15 = felder[75],
                                Zusatzinformation_Inhalt15 = felder[76],
                                Zusatzinformation_Art16 = felder[77],
                                Zusatzinformation_Inhalt16 = felder[78],
                                Zusatzinformation_Art17 = felder[79],
                                Zusatzinformation_Inhalt17 = felder[80],
                                Zusatzinformation_Art18 = felder[81],
                                Zusatzinformation_Inhalt18 = felder[82],
                                Zusatzinformation_Art19 = felder[83],
                                Zusatzinformation_Inhalt19 = felder[84],
                                Zusatzinformation_Art20 = felder[85],
                                Zusatzinformation_Inhalt20 = felder[86],
                                Stueck = string.IsNullOrEmpty(felder[87]) ? 0M : decimal.Parse(felder[87]),
                                Gewicht = string.IsNullOrEmpty(felder[88]) ? 0M : decimal.Parse(felder[88]),
                                Zahlweise = string.IsNullOrEmpty(felder[89]) ? DatevZahlweise.Nichts : (DatevZahlweise)Enum.Parse(typeof(DatevZahlweise), felder[89].ToUpper().Replace("\"", string.Empty), true),
                                Forderungsart = felder[90],
                                Veranlagungsjahr = felder[91],
                                ZugeordneteFaelligkeit = felder[92],
                                Skontotyp = string.IsNullOrEmpty(felder[93]) ? DatevSkontoTyp.Nichts : (DatevSkontoTyp)Enum.Parse(typeof(DatevSkontoTyp), felder[93].ToUpper().Replace("\"", string.Empty), true),
                                Auftragsnummer = felder[94],
                                BuchungsTyp = string.IsNullOrEmpty(felder[95]) ? DatevBuchungsTyp.B : (DatevBuchungsTyp)Enum.Parse(typeof(DatevBuchungsTyp), felder[95].ToUpper().Replace("\"", string.Empty), true),
                                UstSchluesselAnzahlungen = felder[96],
                                EuMitgliedsstaatAnzahlungen = felder[97],
                                SachverhaltLLAnzahlungen = string.IsNullOrEmpty(felder[98]) ? 0 : int.Parse(felder[98]),
                                EuSteuersatzAnzahlungen = string.IsNullOrEmpty(felder[99]) ? 0M : decimal.Parse(felder[99]),
                                ErloesKontoAnzahlungen = felder[100],
                                HerkunftKz = felder[101],
                                Leerfeld = felder[102],
                                KostDatum = felder[103],
                                SepaMandatsreferenz = felder[104],
                                Skontosperre = string.IsNullOrEmpty(felder[105]) || felder[105] == "0" ? false : true,
                                Gesellschaftername = felder[106],
                                Beteiligtennummer = string.IsNullOrEmpty(felder[107]) ? 0 : int.Parse(felder[107]),
                                Identifikationsnummer = felder[108],
                                Zeichnernummer = felder[109],
                                PostensperreBis = felder[110],
                                BezeichnungSoBilSachverhalt = felder[111],
                                KennzeichenSoBilBuchung = string.IsNullOrEmpty(felder[112]) || felder[112] == "0" ? false : true,
                                FestSchreibung = string.IsNullOrEmpty(felder[113]) ? DatevFestschreibung.Nein : (DatevFestschreibung)Enum.Parse(typeof(DatevFestschreibung), felder[113].ToUpper().Replace("\"", string.Empty), true),
                                Leistungsdatum = felder[114],
                                DatumZuordnungSteuerperiode = felder[115],
                                Faelligkeit = felder[116],
                                Generalumkehr = string.IsNullOrEmpty(felder[117]) || felder[117] == "0" ? false : true,
                                Steuersatz = string.IsNullOrEmpty(felder[118]) ? 0M : decimal.Parse(felder[118]),
                                Land = felder[119],
                                Abrechnungsreferenz = felder[120],
                                BvvPosition = felder[121],
                                EuLandUndUStIdUrsprung = felder[122],
                                EuSteuersatzUrsprung = string.IsNullOrEmpty(felder[123]) ? 0M : decimal.Parse(felder[123]),
                                AbwSkontokonto = string.IsNullOrEmpty(felder[124]) ? 0 : int.Parse(felder[124]),
                            };

                            // Entries are added in file order.
                            container.Buchungsstapel.Add(b);
                            break;
                        }
                    default:
                        // Any category other than BUCHUNGSSTAPEL throws on the first data line, so
                        // the caller receives neither the container nor its Protokoll.
                        throw new NotSupportedException();
                }
            }

            // This is reached only when every data line has parsed; in that case Protokoll stays
            // empty, since nothing is appended after the header checks.
            return container;
        }

        /// <summary>
        /// Only Header and Buchungsstapel are passed on and Protokoll is ignored, so a container
        /// from a failed read is written with whatever Header it holds.
        /// </summary>
        public static void SchreibeDatevdatei(Container container, string dateiPfad, Encoding encoding)
        {
            ToolsAllgemein.SchreibeDatevBuchstapelDatei(dateiPfad, container.Header, container.Buchungsstapel, encoding);
        }
    }
}
