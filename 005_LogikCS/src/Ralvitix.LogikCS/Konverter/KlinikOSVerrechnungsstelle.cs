/*
 * Reads settlement rows from a delimited, quote-aware text file and turns each row into a small
 * set of Addison booking records, which are appended to the shared Daten lists. The constructor
 * runs InnerReadFromFile first and calls InnerDatevDatenErstellen only when no row has set the
 * skip flag. For each row, ParseEuroBetrag reads the five amounts and IstNullAbrechnung drops
 * settlements with no values. BaueSplitBuchungen then builds the records from the five accounts
 * resolved for the row's date. A date without a fiscal year stops the file, but records from
 * earlier rows stay in Daten.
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
/// Verrechnungsstelle KlinikOS: CSV-Abrechnungen.
/// Pro Abrechnung ein Splitbuchungsstapel:
/// 1 Zahlung = Bank an Verrechnungsstelle,
/// 2 Forderung = Verrechnungsstelle an Erloese KlinikOS Heilbehandlung stfr,
/// 3 Absetzung/Verrechnung = Erloesminderung KlinikOS an Verrechnungsstelle,
/// 4 Abrechnungsgebuehr = Aufwand Abrechnungsgebuehr an Verrechnungsstelle.
/// BU-Schluessel 1 fuer Zahlung, Forderung, Absetzung und Verrechnung, 9 fuer die Abrechnungsgebuehr.
/// </summary>
public class KlinikOSVerrechnungsstelle : DatevBase, IReaderBase
{
    /// <summary>
    /// Set by InnerReadFromFile when a row's date falls in no fiscal year; the constructor reads it
    /// to decide whether to build the export data.
    /// </summary>
    private bool _dateiUebersprungen = false;

    public KlinikOSVerrechnungsstelle(vFirmenZuParser parser) : base(parser)
    {
        // The order matters: reading fills Daten and the skip flag, and InnerDatevDatenErstellen
        // depends on both.
        InnerReadFromFile();
        if (!_dateiUebersprungen)
        {
            InnerDatevDatenErstellen();
        }
    }

    public void InnerReadFromFile()
    {
        var textReader = ToolsAllgemein.CleanDateiInhalt(_parser);
        using var csvFile = new TextFieldParser(textReader.BaseStream, _parser.Encoding)
        {
            TextFieldType = FieldType.Delimited,
            Delimiters = new[] { _parser.ParserTrenner },
            HasFieldsEnclosedInQuotes = true
        };

        while (!csvFile.EndOfData)
        {
            var zeile = csvFile.ReadFields() ?? Array.Empty<string>();
            // Rows with fewer than seven fields are skipped without a log entry, because fields 0
            // to 6 are read by position below.
            if (zeile.Length < 7)
            {
                continue;
            }

            // Expected column order: date, settlement number, claim, deductions, offsets, fees,
            // payment.
            var datumText = zeile[0]?.Trim() ?? string.Empty;
            var abrechnungsnummer = zeile[1]?.Trim() ?? string.Empty;
            var forderung = ParseEuroBetrag(zeile[2]);
            var absetzungen = ParseEuroBetrag(zeile[3]);
            var verrechnungen = ParseEuroBetrag(zeile[4]);
            var gebuehren = ParseEuroBetrag(zeile[5]);
            var zahlung = ParseEuroBetrag(zeile[6]);

            var datumGueltig = false;
            var datum = DatumsHelfer.DatumParsen(datumText, ref datumGueltig, _parser, "de-DE");
            // An unreadable date skips only this row and logs it; later rows are still processed.
            if (!datumGueltig)
            {
                InnerLog($"Ungueltiges Datum '{datumText}' in {_parser.AktuelleDatei.DateiNameOriginal}. Abrechnung {abrechnungsnummer} uebersprungen.", FehlerArten.Logik);
                continue;
            }

            // Unlike a bad date, a date outside every fiscal year ends the whole file. Records
            // from earlier rows are already in Daten and are not removed.
            if (!_kontenErmittler.HatWirtschaftsjahr(datum))
            {
                InnerLog($"Kein Wirtschaftsjahr fuer {datum:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", FehlerArten.Laufzeit);
                _dateiUebersprungen = true;
                return;
            }

            // A row whose five amounts all come out as zero yields no records. Unreadable amount
            // text also counts as zero here.
            if (IstNullAbrechnung(forderung, absetzungen, verrechnungen, gebuehren, zahlung))
            {
                InnerLog($"Abrechnung {abrechnungsnummer} ohne Beiwerte, uebersprungen.", FehlerArten.Hinweis);
                continue;
            }

            // Accounts are looked up per row by date, so rows in different fiscal years can map to
            // different account numbers; the lookup only runs after the fiscal-year check has
            // passed.
            var saetze = BaueSplitBuchungen(datum, abrechnungsnummer, forderung, absetzungen, verrechnungen, gebuehren, zahlung,
                _kontenErmittler.GetKontoByProperty("Bank_KlinikOS", datum).ToString(),
                _kontenErmittler.GetKontoByProperty("KlinikOS_Verrechnungsstelle", datum).ToString(),
                _kontenErmittler.GetKontoByProperty("Erloese_KlinikOS_Heilbehandlung_stfr", datum).ToString(),
                _kontenErmittler.GetKontoByProperty("Erloesminderung_KlinikOS", datum).ToString(),
                _kontenErmittler.GetKontoByProperty("Aufwand_KlinikOS_Abrechnungsgebuehr", datum).ToString());
            PruefeSaldo(saetze, abrechnungsnummer);

            // The three Daten lists are appended in step, one entry per record, so the same index
            // in each list refers to the same booking.
            Daten.Buchungsstapel.AddRange(saetze.Select(x => x.DatevBuchungsstapel).ToArray());
            Daten.AddisonBuchungen.AddRange(saetze);
            Daten.DatumsListe.AddRange(saetze.Select(_ => datum).ToArray());
        }
    }

    /// <summary>
    /// Converts amounts written with German or English separators to decimal; blank or unparseable
    /// text yields zero rather than an error.
    /// </summary>
    public static decimal ParseEuroBetrag(string wert)
    {
        if (string.IsNullOrWhiteSpace(wert))
        {
            return decimal.Zero;
        }

        // Whitespace and the currency markers are removed first, e.g. "1.234,56 €" becomes
        // "1.234,56".
        var bereinigt = new string(wert.Where(c => !char.IsWhiteSpace(c)).ToArray())
            .Replace("€", string.Empty)
            .Replace("EUR", string.Empty);

        // With both separators present, the dot is taken as the thousands mark and the comma as
        // the decimal mark: "1.234,56" becomes "1234.56".
        if (bereinigt.Contains(",") && bereinigt.Contains("."))
        {
            bereinigt = bereinigt.Replace(".", string.Empty).Replace(",", ".");
        }
        else if (bereinigt.Contains(","))
        {
            // A lone comma is the decimal mark: "12,5" becomes "12.5".
            bereinigt = bereinigt.Replace(",", ".");
        }
        else if (bereinigt.Contains(".") && bereinigt.Split('.').Skip(1).All(t => t.Length == 3))
        {
            bereinigt = bereinigt.Replace(".", string.Empty);
        }

        // NumberStyles.Number still accepts a leading or trailing sign, so "-5,00" yields -5.00.
        return decimal.TryParse(bereinigt, NumberStyles.Number, CultureInfo.InvariantCulture, out var betrag) ? betrag : decimal.Zero;
    }

    public static bool IstNullAbrechnung(decimal forderung, decimal absetzungen, decimal verrechnungen, decimal gebuehren, decimal zahlung)
    {
        return forderung == decimal.Zero
               && absetzungen == decimal.Zero
               && verrechnungen == decimal.Zero
               && gebuehren == decimal.Zero
               && zahlung == decimal.Zero;
    }

    /// <summary>
    /// Builds up to five records in the fixed order payment, claim, deduction, offset, fee, and a
    /// zero amount produces no record. Signs are dropped with Math.Abs, so the debit and credit
    /// side of each record comes only from the account order. For example, a payment of -250.00
    /// still books 250.00 from the bank against the clearing account.
    /// </summary>
    public static List<AddisonBuchungssatz> BaueSplitBuchungen(DateTime datum, string abrechnungsnummer, decimal forderung, decimal absetzungen,
        decimal verrechnungen, decimal gebuehrenBrutto, decimal zahlungsbetrag, string kontoBank, string kontoVerrechnung,
        string kontoErloeseStfr, string kontoMinderung, string kontoGebuehr)
    {
        var saetze = new List<AddisonBuchungssatz>();
        // The document date and the booking date are both the settlement date as "dd.MM.yyyy"
        // text.
        var belegDatum = datum.ToString("dd.MM.yyyy");

        if (zahlungsbetrag != decimal.Zero)
        {
            saetze.Add(NeuerSatz(belegDatum, abrechnungsnummer, Math.Abs(zahlungsbetrag), kontoBank, kontoVerrechnung, "1", $"Abr. {abrechnungsnummer} Zahlungseingang"));
        }

        if (forderung != decimal.Zero)
        {
            saetze.Add(NeuerSatz(belegDatum, abrechnungsnummer, Math.Abs(forderung), kontoVerrechnung, kontoErloeseStfr, "1", $"Abr. {abrechnungsnummer} Forderung"));
        }

        if (absetzungen != decimal.Zero)
        {
            saetze.Add(NeuerSatz(belegDatum, abrechnungsnummer, Math.Abs(absetzungen), kontoMinderung, kontoVerrechnung, "1", $"Abr. {abrechnungsnummer} Absetzung"));
        }

        if (verrechnungen != decimal.Zero)
        {
            // Offsets use the same account pair and key as deductions and differ only in the
            // booking text.
            saetze.Add(NeuerSatz(belegDatum, abrechnungsnummer, Math.Abs(verrechnungen), kontoMinderung, kontoVerrechnung, "1", $"Abr. {abrechnungsnummer} Verrechnung VorPer"));
        }

        if (gebuehrenBrutto != decimal.Zero)
        {
            saetze.Add(NeuerSatz(belegDatum, abrechnungsnummer, Math.Abs(gebuehrenBrutto), kontoGebuehr, kontoVerrechnung, "9", $"Abr. {abrechnungsnummer} Abrechnungsgebuehr"));
        }

        return saetze;
    }

    private static AddisonBuchungssatz NeuerSatz(string belegDatum, string beleg1, decimal betrag, string sollKonto, string habenKonto, string buStl, string text)
    {
        return new AddisonBuchungssatz
        {
            BelegDatum = belegDatum,
            BuchungsDatum = belegDatum,
            Beleg1 = beleg1,
            Betrag = betrag,
            SollKonto = sollKonto,
            HabenKonto = habenKonto,
            Buchungsschluessel = buStl,
            Buchungstext = text
        };
    }

    /// <summary>
    /// Only logs when no record was produced; the amounts themselves are not compared here.
    /// </summary>
    private void PruefeSaldo(List<AddisonBuchungssatz> stapel, string abrechnungsnummer)
    {
        if (stapel.Count == 0)
        {
            InnerLog($"Abrechnung {abrechnungsnummer} hat keine buchbaren Zeilen erzeugt.", FehlerArten.Logik);
        }
    }
}
