/*
 * Converts Lightspeed payout rows into two booking records each, using accounts fixed per company
 * number. The records are appended to Daten only after the whole file has been read. The
 * constructor skips InnerDatevDatenErstellen when InnerReadFromFile has set the skip flag. That
 * happens for an unknown company, an unreadable date or a date without a fiscal year. Because
 * records are buffered in a local list, a file stopped part-way leaves nothing in Daten.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Microsoft.VisualBasic.FileIO;

namespace Ralvitix.LogikCS.Konverter;

/// <summary>
/// Konverter für Lightspeed-Kassendateien (CSV).
///
/// Je Zeile mit Umsatz werden zwei Buchungen erstellt:
///
/// Sollkonto an Habenkonto (Betrag aus Spalte 10)
/// Gebührenkonto an Sollkonto (Betrag aus Spalte 11)
///
/// Die Konten sind je Firmennummer hinterlegt. Für Firmen ohne
/// hinterlegte Konten wird die Datei übersprungen.
/// </summary>
public class LightspeedKasse : DatevBase, IReaderBase
{
    private bool _dateiUebersprungen = false;

    public LightspeedKasse(vFirmenZuParser parser) : base(parser)
    {
        InnerReadFromFile();
        if (!_dateiUebersprungen)
        {
            InnerDatevDatenErstellen();
        }
    }

    public void InnerReadFromFile()
    {
        var sollKonto = "9999";
        var habenKonto = "9999";
        var gebuehrenKonto = "9999";

        // Only company number "7" has accounts here; any other value logs and sets the skip flag
        // before the file is even opened.
        switch (_parser.FirmenNummer)
        {
            case "7":
                sollKonto = "1462";
                habenKonto = "4400";
                gebuehrenKonto = "6855";
                break;

            default:
                InnerLog($"In {GetType().Name} muessen zur Firma {_parser.FirmenName}, Id {_parser.FirmenId} individuelle " +
                         $"Konten-Einstellungen vorgenommen werden. Datei wird uebersprungen.", FehlerArten.Laufzeit);
                _dateiUebersprungen = true;
                return;
        }

        var textReader = ToolsAllgemein.CleanDateiInhalt(_parser, "\"");
        // This parser is not configured to treat quoted fields specially.
        using var csvFile = new TextFieldParser(textReader.BaseStream, _parser.Encoding)
        {
            TextFieldType = FieldType.Delimited,
            Delimiters = new[] { _parser.ParserTrenner }
        };
        var lightspeedBuchungen = new List<AddisonBuchungssatz>();

        while (!csvFile.EndOfData)
        {
            // Fields are read by position: 1 date, 2 partner reference, 6 transaction count, 7 and
            // 8 document fields, 9 turnover, 10 fees.
            var zeile = csvFile.ReadFields();
            var datum = DatumsTools.TryParse(zeile[1], "de");
            // DatumsTools.TryParse signals failure with DateTime.MinValue, and the first bad date
            // stops the whole file.
            if (datum == DateTime.MinValue)
            {
                InnerLog(
                    $"Ungültiges Datum '{zeile[1]}' in {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.",
                    FehlerArten.Laufzeit);
                _dateiUebersprungen = true;
                return;
            }

            if (!_kontenErmittler.HatWirtschaftsjahr(datum))
            {
                InnerLog($"Kein Wirtschaftsjahr für das Datum {datum:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. " +
                         $"Kunde: {_parser.AktuelleDatei.FirmenKunden.KundenNummer} (Id: {_parser.FirmenKundenId}, " +
                         $"{_parser.FirmenKundenKurzbezeichnung}). Datei wird übersprungen.",
                    FehlerArten.Laufzeit);
                _dateiUebersprungen = true;
                return;
            }

            // Turnover debits sollKonto and credits habenKonto. Amounts use a dot as decimal
            // point: "12.50" becomes "12,50" and parses as 12.50 under de-DE. Text that does not
            // parse makes decimal.Parse throw a FormatException.
            var lightspeedBuchungVerrechnung = new AddisonBuchungssatz
            {
                SollKonto = sollKonto,
                HabenKonto = habenKonto,
                Beleg1 = zeile[7],
                Beleg2 = zeile[8],
                Betrag = decimal.Parse(zeile[9].Replace(".", ","), CultureInfo.GetCultureInfo("de-DE")),
                BelegDatum = zeile[1],
                Buchungstext = "Anzahl der Transaktionen " + zeile[6] + " | partnerReference " + zeile[2]
            };
            // The fee record debits the fee account and credits sollKonto, which lowers the
            // balance the turnover record put there.
            var lightspeedBuchungGebuehren = new AddisonBuchungssatz
            {
                SollKonto = gebuehrenKonto,
                HabenKonto = sollKonto,
                Beleg1 = zeile[7],
                Beleg2 = zeile[8],
                Betrag = decimal.Parse(zeile[10].Replace(".", ","), CultureInfo.GetCultureInfo("de-DE")),
                BelegDatum = zeile[1],
                Buchungstext = "Anzahl der Transaktionen " + zeile[6] + " | partnerReference " + zeile[2]
            };

            // Sonderfall: Keine Umsaetze (Gesamtumsatz = 0,00) darf nicht in die Zuordnung eingehen
            if (lightspeedBuchungVerrechnung.Betrag == 0)
            {
                // Only the turnover decides: when it is zero, both records are dropped. A nonzero
                // turnover keeps the fee record even when its fee is zero.
                continue;
            }

            lightspeedBuchungen.Add(lightspeedBuchungVerrechnung);
            lightspeedBuchungen.Add(lightspeedBuchungGebuehren);
        }

        if (lightspeedBuchungen.Count > 0)
        {
            Daten.Buchungsstapel.AddRange(lightspeedBuchungen.Select(x => x.DatevBuchungsstapel).ToArray());
            Daten.AddisonBuchungen.AddRange(lightspeedBuchungen);
            // The date list is parsed again from each record's BelegDatum text, which holds the
            // row's original date field.
            Daten.DatumsListe.AddRange(lightspeedBuchungen.Select(p => DatumsTools.TryParse(p.BelegDatum, "de")).ToArray());
        }
    }
}
