/*
 * Reads a ManoMano payment export and builds booking records for order, refund and invoice item
 * rows. It then adds per-month fee balancing records and one bank transfer for the total of all
 * payouts. Amounts, dates and row types are taken by position, and unparseable values fall back to
 * zero or DateTime.MinValue instead of failing. All records are collected in a local list and
 * appended to Daten only at the end, so a file rejected for filled shipping or commission columns
 * adds nothing. The constructor builds the export data only while the skip flag stays unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Ralvitix.LogikCS.Tools;
using Microsoft.VisualBasic.FileIO;

namespace Ralvitix.LogikCS.Konverter;

/// <summary>
/// ManoMano zahlungen csv Konverter
/// </summary>
public class ManoManoZahlungen : DatevBase, IReaderBase
{
    /// <summary>
    /// Set only when the shipping or commission totals are nonzero; an empty file returns without
    /// setting it.
    /// </summary>
    private bool _dateiUebersprungen = false;

    public ManoManoZahlungen(vFirmenZuParser parser) : base(parser)
    {
        InnerReadFromFile();
        if (!_dateiUebersprungen)
        {
            InnerDatevDatenErstellen();
        }
    }

    /// <summary>
    /// Einlesen der ManoMano-Zahlungen.
    ///
    /// Bestellzeilen (Commande, Remboursement) und Rechnungszeilen (Element de facture, Invoice_item)
    /// werden gebucht. Die Gebuehren der Bestellzeilen werden je Monat ausgeglichen, die Summe der
    /// Auszahlungen wird als Bankuebertrag gebucht.
    ///
    /// Sind in der Datei Shipping_total oder TVA_comission gefuellt, wird die Datei uebersprungen
    /// statt falsch zu buchen.
    /// </summary>
    public void InnerReadFromFile()
    {
        var textReader = ToolsAllgemein.CleanDateiInhalt(_parser);
        // kontenVariante is fixed at 4, so the second branch below chooses the accounts; the first
        // branch applies only when the value is 1.
        var kontenVariante = 4;
        // The customer's ISO country code picks the bank account. DE and FR have their own
        // numbers, and any other code, including an empty one, keeps the default bank account.
        var landCode = _parser?.AktuelleDatei?.FirmenKunden?.Laender?.IsoCode2 ?? string.Empty;

        var kontoPlattformhonorar = "60600";           // Plattformhonorar
        var eaKontoBank = "1760";           // Bank
        var kontoGebuehrenausgleich = "90100";           // Gegenkonto Gebuehrenausgleich
        var kontoSammelAuszahlung = "1466";             // Sammelkonto Auszahlung
        var kontoSammelGebuehren = "1465";             // Sammelkonto Gebuehren

        if (kontenVariante == 1)
        {
            kontoPlattformhonorar = "60600";
            if (landCode == "DE")
            {
                eaKontoBank = "1160";
            }
            else if (landCode == "FR")
            {
                eaKontoBank = "1161";
            }
            kontoGebuehrenausgleich = "90100";
            kontoSammelAuszahlung = "1366";
            kontoSammelGebuehren = "1591";
        }
        else if (kontenVariante == 2 || kontenVariante == 4)
        {
            kontoPlattformhonorar = "60600";
            if (landCode == "DE")
            {
                eaKontoBank = "1760";
            }
            else if (landCode == "FR")
            {
                eaKontoBank = "1761";
            }
            kontoGebuehrenausgleich = "90100";
            kontoSammelAuszahlung = "1466";
            kontoSammelGebuehren = "1465";
        }

        var summeShipping = decimal.Zero;
        var summeTvaComission = decimal.Zero;
        var summeAuszahlung = decimal.Zero;
        var letztesBelegdatum = DateTime.MinValue;
        var letztesTransferDatum = DateTime.MinValue;
        var monate = new List<int>();
        var gebuehrenJeMonat = new Dictionary<int, decimal>();
        // The same country code as landCode; it goes into Beleg1 or Beleg2 of fee, invoice and
        // closing records.
        var belegLand = _parser?.AktuelleDatei?.FirmenKunden?.Laender?.IsoCode2 ?? string.Empty;
        var manoManoBuchungen = new List<AddisonBuchungssatz>();
        // Tells an empty file apart from one whose rows produced no records.
        var zeilenGelesen = false;

        using (var csvFile = new TextFieldParser(textReader.BaseStream, _parser.Encoding))
        {
            csvFile.TextFieldType = FieldType.Delimited;
            csvFile.Delimiters = new[] { _parser.ParserTrenner };

            while (!csvFile.EndOfData)
            {
                var zeile = csvFile.ReadFields();
                zeilenGelesen = true;

                var belegdatum = DateTime.MinValue;
                // DateTime.TryParse uses the current culture. A failed parse leaves MinValue,
                // which is written as "01.01.0001" and counted as month 1.
                if (zeile.Length > 0 && DateTime.TryParse(zeile[0], out var parsedBelegdatum))
                {
                    belegdatum = parsedBelegdatum;
                }
                var belegdatumText = belegdatum.ToString("dd.MM.yyyy");
                // Each field is read only when the row is long enough; shorter rows get empty text
                // or zero instead of an error.
                var bestellNummer = zeile.Length > 3 ? zeile[3] : string.Empty;
                var abrechnungsMerkmal = zeile.Length > 4 ? zeile[4] : string.Empty;
                // The row type is compared trimmed and in upper case, so "Commande" and " commande
                // " match alike.
                var normalisiert = (abrechnungsMerkmal ?? string.Empty).Trim().ToUpper();
                var zusatzInfo = zeile.Length > 5 ? zeile[5] : string.Empty;

                var betrag = Decimal.Zero;
                // Dots are turned into commas before parsing with de-DE, so "12.50" reads as
                // 12.50; a failed parse leaves zero.
                if (zeile.Length > 9 && decimal.TryParse(zeile[9].Replace(".", ","), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.GetCultureInfo("de-DE"), out var parsedBetrag))
                {
                    betrag = parsedBetrag;
                }
                var shippingTotal = Decimal.Zero;
                if (zeile.Length > 12 && decimal.TryParse(zeile[12].Replace(".", ","), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.GetCultureInfo("de-DE"), out var parsedShipping))
                {
                    shippingTotal = parsedShipping;
                }
                var tvaComission = Decimal.Zero;
                if (zeile.Length > 14 && decimal.TryParse(zeile[14].Replace(".", ","), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.GetCultureInfo("de-DE"), out var parsedComission))
                {
                    tvaComission = parsedComission;
                }
                var gebuehren = Decimal.Zero;
                if (zeile.Length > 15 && decimal.TryParse(zeile[15].Replace(".", ","), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.GetCultureInfo("de-DE"), out var parsedGebuehren))
                {
                    gebuehren = parsedGebuehren;
                }
                var auszahlung = Decimal.Zero;
                if (zeile.Length > 16 && decimal.TryParse(zeile[16].Replace(".", ","), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.GetCultureInfo("de-DE"), out var parsedAuszahlung))
                {
                    auszahlung = parsedAuszahlung;
                }

                var waehrung = zeile.Length > 18 ? zeile[18] : string.Empty;
                var transferReferenz = zeile.Length > 19 ? zeile[19] : string.Empty;
                var transferDatum = DateTime.MinValue;
                if (zeile.Length > 20 && DateTime.TryParse(zeile[20], out var parsedTransferDatum))
                {
                    transferDatum = parsedTransferDatum;
                }

                // These totals include every row, whatever its type, so payouts on rows of other
                // types still reach the bank transfer.
                summeShipping += shippingTotal;
                summeTvaComission += tvaComission;
                summeAuszahlung += auszahlung;

                // Commande und Remboursement dokumentieren Bestellzeilen in einer ManoMano csv-Datei
                if (normalisiert == "COMMANDE" || normalisiert == "REMBOURSEMENT")
                {
                    if (belegdatum > letztesBelegdatum)
                    {
                        letztesBelegdatum = belegdatum;
                    }
                    if (transferDatum > letztesTransferDatum)
                    {
                        letztesTransferDatum = transferDatum;
                    }
                    // Months are keyed by month number only, so rows from March of two different
                    // years share one monthly balance.
                    if (!monate.Contains(belegdatum.Month))
                    {
                        monate.Add(belegdatum.Month);
                    }
                    if (!gebuehrenJeMonat.ContainsKey(belegdatum.Month))
                    {
                        gebuehrenJeMonat[belegdatum.Month] = decimal.Zero;
                    }
                    // Only order and refund rows add to the monthly fee totals that are balanced
                    // after reading.
                    gebuehrenJeMonat[belegdatum.Month] += gebuehren;

                    // The sign of column 9 is flipped: an amount of -19,90 debits the platform fee
                    // account and credits the bank account with 19.90.
                    var zahlung = new AddisonBuchungssatz
                    {
                        HabenKonto = eaKontoBank,
                        SollKonto = kontoPlattformhonorar,
                        Beleg1 = bestellNummer,
                        Beleg2 = zusatzInfo,
                        Betrag = decimal.MinusOne * betrag,
                        BuchungsDatum = belegdatumText,
                        BelegDatum = belegdatumText,
                        Buchungstext = $"Zahlung der BestellNr: {bestellNummer} Typ: {abrechnungsMerkmal} Bank Transfer Ref.: {transferReferenz} {transferDatum.ToShortDateString()}",
                        SteuersatzProzent = string.Empty,
                        UmsatzSteuerId = string.Empty,
                        Wechselkurs = "0",
                        Waehrung = waehrung,
                    };
                    if (zahlung.Betrag != 0)
                    {
                        manoManoBuchungen.Add(zahlung);
                    }

                    // The fee is booked with its sign as read, debiting the fee collector account
                    // with the bank as sub-account and crediting the bank.
                    var gebuehr = new AddisonBuchungssatz
                    {
                        HabenKonto = eaKontoBank,
                        SollKonto = kontoSammelGebuehren,
                        SollUnterkonto = eaKontoBank,
                        Beleg1 = bestellNummer,
                        Beleg2 = belegLand,
                        Betrag = gebuehren,
                        BuchungsDatum = belegdatumText,
                        BelegDatum = belegdatumText,
                        Buchungstext = $"Gebühren Bestellnummer: {bestellNummer} , {zusatzInfo}",
                        SteuersatzProzent = string.Empty,
                        UmsatzSteuerId = string.Empty,
                        Waehrung = waehrung,
                    };
                    if (gebuehr.Betrag != 0)
                    {
                        manoManoBuchungen.Add(gebuehr);
                    }
                }

                // Element de facture und Invoice_item dokumentieren Rechnungszeilen in einer ManoMano csv-Datei
                else if (normalisiert == "ELEMENT DE FACTURE" || normalisiert == "INVOICE_ITEM")
                {
                    // The invoice amount is negated in the same way as order payments and debits
                    // the fee collector account against the bank.
                    var plattformgebuehr = new AddisonBuchungssatz
                    {
                        HabenKonto = eaKontoBank,
                        SollKonto = kontoSammelGebuehren,
                        SollUnterkonto = eaKontoBank,
                        Beleg1 = belegLand,
                        Beleg2 = belegLand,
                        Betrag = decimal.MinusOne * betrag,
                        BuchungsDatum = belegdatumText,
                        BelegDatum = belegdatumText,
                        Buchungstext = $"Plattformgebühr , {transferReferenz}",
                        SteuersatzProzent = string.Empty,
                        UmsatzSteuerId = string.Empty,
                        Wechselkurs = "0",
                        Waehrung = waehrung,
                    };
                    if (plattformgebuehr.Betrag != 0)
                    {
                        manoManoBuchungen.Add(plattformgebuehr);
                    }

                    // Carries the same amount as the record above, debiting the balancing account
                    // and crediting the fee collector. Each invoice item therefore leaves the
                    // collector at zero; e.g. -3,00 gives 3.00 in and 3.00 out.
                    var ausgleich = new AddisonBuchungssatz
                    {
                        HabenKonto = kontoSammelGebuehren,
                        HabenUnterKonto = eaKontoBank,
                        SollKonto = kontoGebuehrenausgleich,
                        Beleg1 = belegLand,
                        Beleg2 = belegLand,
                        Betrag = decimal.MinusOne * betrag,
                        BuchungsDatum = belegdatumText,
                        BelegDatum = belegdatumText,
                        Buchungstext = "Ausgleich Gebühenrechnung Gebühren",
                        SteuersatzProzent = string.Empty,
                        UmsatzSteuerId = string.Empty,
                        Waehrung = waehrung,
                    };
                    if (ausgleich.Betrag != 0)
                    {
                        manoManoBuchungen.Add(ausgleich);
                    }
                }
            }
        }

        // With no rows read, the method returns before any check and leaves the skip flag unset.
        if (!zeilenGelesen)
        {
            return;
        }

        // This check runs only after all rows are read. The records already built are discarded,
        // because nothing has been added to Daten yet.
        if (summeShipping != 0 || summeTvaComission != 0)
        {
            InnerLog($"Spalteneigenschaft bei ManoMano hat sich geaendert Shipping_total={summeShipping} TVA_comission={summeTvaComission} in {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", FehlerArten.Laufzeit);
            _dateiUebersprungen = true;
            return;
        }

        // Closing records use the latest transfer date from order rows, or their latest document
        // date when none had a transfer date. With no order rows, both stay MinValue.
        var abschlussDatum = letztesTransferDatum == DateTime.MinValue ? letztesBelegdatum : letztesTransferDatum;

        // One balancing record per month that had order or refund rows, crediting that month's fee
        // total to the fee collector account. Months with a zero total produce no record.
        foreach (var monat in monate)
        {
            var monatsGebuehren = gebuehrenJeMonat.ContainsKey(monat) ? gebuehrenJeMonat[monat] : decimal.Zero;
            var monatsAusgleich = new AddisonBuchungssatz
            {
                HabenKonto = kontoSammelGebuehren,
                HabenUnterKonto = eaKontoBank,
                SollKonto = kontoGebuehrenausgleich,
                Beleg1 = belegLand,
                Beleg2 = belegLand,
                Betrag = monatsGebuehren,
                BuchungsDatum = abschlussDatum.ToString("dd.MM.yyyy"),
                BelegDatum = abschlussDatum.ToString("dd.MM.yyyy"),
                Buchungstext = "Ausgleich Gebühenrechnung Gebühren",
                SteuersatzProzent = string.Empty,
                UmsatzSteuerId = string.Empty,
                Waehrung = "EUR",
            };
            if (monatsAusgleich.Betrag != 0)
            {
                manoManoBuchungen.Add(monatsAusgleich);
            }
        }

        // A single transfer for the sum of all payouts debits the payout collector account and
        // credits the bank; a total of zero produces no record.
        var bankuebertrag = new AddisonBuchungssatz
        {
            HabenKonto = eaKontoBank,
            SollKonto = kontoSammelAuszahlung,
            SollUnterkonto = eaKontoBank,
            Beleg1 = belegLand,
            Beleg2 = belegLand,
            Betrag = summeAuszahlung,
            BuchungsDatum = abschlussDatum.ToString("dd.MM.yyyy"),
            BelegDatum = abschlussDatum.ToString("dd.MM.yyyy"),
            Buchungstext = "Bankübertrag von Konto " + eaKontoBank,
            SteuersatzProzent = string.Empty,
            UmsatzSteuerId = string.Empty,
            Waehrung = "EUR",
        };
        if (bankuebertrag.Betrag != 0)
        {
            manoManoBuchungen.Add(bankuebertrag);
        }

        if (manoManoBuchungen.Count > 0)
        {
            // The three Daten lists receive one entry per record in the same order; dates are read
            // back from each record's BelegDatum text.
            Daten.Buchungsstapel.AddRange(manoManoBuchungen.Select(x => x.DatevBuchungsstapel).ToArray());
            Daten.AddisonBuchungen.AddRange(manoManoBuchungen);
            Daten.DatumsListe.AddRange(manoManoBuchungen.Select(p => DatumsTools.TryParse(p.BelegDatum, "de")).ToArray());
        }
    }
}
