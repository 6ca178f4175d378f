/*
 * Reads a delimited DATEV revenue export and turns each data row into an AddisonBuchungssatz,
 * which it appends to Daten.AddisonBuchungen. The constructor runs the reading step first and
 * calls InnerDatevDatenErstellen only when no row has set _dateiUebersprungen. The cleaned stream
 * from ToolsAllgemein.CleanDateiInhalt is split on the parser's separator, and the first remaining
 * line is skipped as column headings. Fixed field positions map to amount, accounts, dates,
 * receipts, cost centres and VAT data, and HabenErmittler then completes the credit side. If a
 * row's date has no fiscal year, or mapping throws, an error is logged and reading stops, while
 * rows already appended stay in place.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Enumerations = Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;

namespace Ralvitix.LogikCS.Konverter;

public class DatevErloese : DatevBase, IReaderBase
{
    /// <summary>Wahr gesetzt, wenn eine Zeile der aktuellen Datei nicht
    /// verarbeitet werden konnte (kein Wirtschaftsjahr oder Fehler beim Parsen).
    /// Die ganze Datei wird dann nicht weiterverarbeitet.</summary>
    private bool _dateiUebersprungen = false;

    /// <summary>Konstruktuer</summary>
    public DatevErloese(vFirmenZuParser parser) : base(parser)
    {
        // Reading must run first because it alone sets _dateiUebersprungen, which gates the data
        // creation step.
        InnerReadFromFile();
        if (!_dateiUebersprungen)
        {
            InnerDatevDatenErstellen();
        }

    }

    #region DatevgEinlesen;

    /// <summary>
    /// Liest die uebergebene Datev-Datei ein und konvertiert den ganzen Inhalt
    /// zeilenweise in Datensaetze, die an die Datev-Daten angehaengt werden
    /// </summary>
    public void InnerReadFromFile()
    {
        // The parser reads the cleaned stream, not the raw file, in the company parser's encoding,
        // and is disposed when the block ends.
        using (Microsoft.VisualBasic.FileIO.TextFieldParser parser = new(ToolsAllgemein.CleanDateiInhalt(_parser).BaseStream, _parser.Encoding))
        {
            parser.TextFieldType = Microsoft.VisualBasic.FileIO.FieldType.Delimited;
            parser.Delimiters = new string[] { _parser.ParserTrenner };

            int zeile = 0;
            while (!parser.EndOfData)
            {
                // If ReadFields returns null, the empty array sends every length-guarded index
                // below to its default value.
                string[] felder = parser.ReadFields() ?? Array.Empty<string>();

                // Only the first row is skipped; after that, zeile just counts rows and plays no
                // part in the mapping.
                if (zeile < 1) // Spaltenüberschriften; die EXTF-Kopfzeile entfernt schon CleanDateiInhalt
                {
                    zeile++;
                    continue;
                }

                List<AddisonBuchungssatz> liste = [];
                AddisonBuchungssatz bs = new AddisonBuchungssatz();

                try
                {
                    string betragsText = felder.Length > 0 ? felder[0] : "0"; // Betrag
                    // Points become commas before parsing with a comma separator, so "12.50" is
                    // read as 12,50.
                    decimal betrag = DecimalExtentions.TryParse(betragsText.Replace(".", ","), ",");
                    // An "H" marker forces the amount negative whatever its sign: 100 gives -100,
                    // and -100 stays -100. Any other marker keeps the parsed sign.
                    if (felder.Length > 1 && felder[1]?.Trim().ToUpper() == "H")
                    {
                        betrag = -Math.Abs(betrag); // manchmal steht im Betrag ein positiver Wert, aber ein H im Feld[1]
                    }

                    bs.Betrag = betrag;
                    bs.Waehrung = felder.Length > 2 ? felder[2] : string.Empty;

                    int nSoll = 0, nHaben = 0;
                    // A missing or unparseable account number stays 0 and is stored as the string
                    // "0".
                    if (felder.Length > 6) int.TryParse(felder[6], out nSoll);
                    if (felder.Length > 7) int.TryParse(felder[7], out nHaben);

                    bs.SollKonto = nSoll.ToString();
                    bs.HabenKonto = nHaben.ToString();

                    bs.Buchungsschluessel = felder.Length > 8 ? felder[8] : string.Empty;

                    // Datum
                    string datumText = felder.Length > 9 ? felder[9] : string.Empty;
                    // Receipt date and posting date are both set from this one parsed date,
                    // formatted dd.MM.yyyy.
                    DateTime d = DatumsTools.TryParse(datumText, "de");
                    bs.BelegDatum = d.ToString("dd.MM.yyyy");
                    bs.BuchungsDatum = d.ToString("dd.MM.yyyy");

                    // The check runs per row, so a single date outside every fiscal year skips the
                    // rest of the file.
                    if (!_kontenErmittler.HatWirtschaftsjahr(d))
                    {
                        // Kein Wirtschaftsjahr -> Datei kann nicht eindeutig
                        // eingebucht werden, daher die ganze Datei uebergehen
                        InnerLog($"Kein Wirtschaftsjahr für das Datum {d:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. " +
                                 $"Kunde: {_parser.AktuelleDatei.FirmenKunden.KundenNummer} " +
                                 $"(Id: {_parser.FirmenKundenId}, {_parser.FirmenKundenKurzbezeichnung}). Datei wird übersprungen.", 
                                 Enumerations.FehlerArten.DateiManuellMoeglich);
                        _dateiUebersprungen = true;
                        return;
                    }

                    // Belege & Buchungstext
                    bs.Beleg1 = felder.Length > 10 ? felder[10] : string.Empty;
                    bs.Beleg2 = felder.Length > 11 ? felder[11] : string.Empty;
                    bs.Buchungstext = felder.Length > 13 ? felder[13] : string.Empty;
                    bs.BelegName = felder.Length > 19 ? felder[19].Replace("\"", "") : string.Empty; // manchmal kommt auch Anführungszeichen im Feld vor...

                    // Kostenstellen
                    bs.Kosten1 = felder.Length > 36 ? felder[36] : string.Empty;
                    bs.Kosten2 = felder.Length > 37 ? felder[37] : string.Empty;

                    bs.UmsatzSteuerId = felder.Length > 39 ? felder[39] : string.Empty;
                    // The tax rate stays 0 when field 40 is missing or not parseable under de-DE.
                    decimal umsatzsteuer = 0;
                    if (felder.Length > 40)
                        decimal.TryParse((felder[40] ?? "0").Replace(".", ","),
                            NumberStyles.Any, CultureInfo.GetCultureInfo("de-DE"), out umsatzsteuer);

                    // The country code is the first two characters of the VAT ID, so "ATU1" gives
                    // "AT". Values shorter than two characters, or missing, fall back to "DE".
                    string senderIso = felder.Length > 122 && felder[122].Length >= 2 ? felder[122].Substring(0, 2) : "DE"; // EU-Mitgliedstaat u. UStID (Ursprung)
                    string empfaengerIso = felder.Length > 39 && felder[39].Length >= 2 ? felder[39].Substring(0, 2) : "DE"; // EU-Land u. UStID (Bestimmung)

                    // SingleOrDefault throws if two countries share a code, and that exception
                    // lands in the catch below.
                    var senderLand = AlleLaender.SingleOrDefault(l => string.Equals(l.IsoCode2, senderIso, StringComparison.OrdinalIgnoreCase));
                    var empfaegerLand = AlleLaender.SingleOrDefault(l => string.Equals(l.IsoCode2, empfaengerIso, StringComparison.OrdinalIgnoreCase));

                    // An unknown code falls back to Germany. Single throws unless exactly one
                    // country has code "DE".
                    if (senderLand == null) senderLand = AlleLaender.Single(l => l.IsoCode2 == "DE");
                    if (empfaegerLand == null) empfaegerLand = AlleLaender.Single(l => l.IsoCode2 == "DE");

                    // Fehlende Habenseite der Buchung ergaenzen
                    HabenErmittler.ErgaenzeHabenseite(bs, umsatzsteuer, empfaegerLand, senderLand, bs.UmsatzSteuerId);
                }
                catch (Exception ex)
                {
                    // Any exception from the mapping, including one from HabenErmittler, ends
                    // reading of the whole file.
                    InnerLog("Fehler beim Parsen einer Datev-Zeile in " + _parser.AktuelleDatei.DateiNameOriginal + ": " + ex.Message +
                             ". Datei wird uebersprungen.", Enumerations.FehlerArten.DateiManuellMoeglich);
                    _dateiUebersprungen = true;
                    return;
                }
                liste.Add(bs);

                // The list holds only this row's record, so the whole row is appended at once.
                if (liste.Count > 0)
                {
                    Daten.AddisonBuchungen.AddRange(liste);
                }

                zeile++;
            }
        }
    }

    #endregion
}
