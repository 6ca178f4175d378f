/*
 * Converts a delimited payment export into Addison booking lines, one per non-empty row with a
 * non-zero amount. Each row is first copied into a ViveumCsv, with missing columns becoming empty
 * strings and failed numbers left unset. Account numbers are then looked up through
 * _kontenErmittler by date: the credit card account on one side and a brand-specific account on
 * the other, swapped for debits. Finished lines go to Daten row by row. A row that fails parsing
 * or has no fiscal year sets _dateiUebersprungen and ends reading, so the constructor skips
 * InnerDatevDatenErstellen, while rows added earlier stay in Daten.
 */
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Microsoft.VisualBasic.FileIO;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Ralvitix.LogikCS.Konverter
{
    public class ViveumZahlungen : DatevBase, IReaderBase
    {
        // True, wenn ein Zeilenparsing-Fehler aufgetreten ist und die Datei übersprungen wird.
        private bool _dateiUebersprungen = false;

        public ViveumZahlungen(vFirmenZuParser parser) :
          base(parser)
        {
            InnerReadFromFile();
            if (!_dateiUebersprungen) InnerDatevDatenErstellen();
        }

        public void InnerReadFromFile()
        {
            var datei = ToolsAllgemein.CleanDateiInhalt(_parser, "~~");

            using var parser = new TextFieldParser(datei.BaseStream, _parser.Encoding)
            {
                TextFieldType = FieldType.Delimited,
                Delimiters = new[] { _parser.ParserTrenner }
            };

            while (!parser.EndOfData)
            {
                var buchungsListe = new List<AddisonBuchungssatz>();
                // A null result is treated like an empty row and skipped.
                var row = parser.ReadFields() ?? Array.Empty<string>();

                if (row.Length == 0)
                    continue;

                var csv = new ViveumCsv();

                // Nearly every field read is guarded by a length check or TryParse, so a short row
                // still yields a record with empty strings; the catch handles whatever still
                // throws and stops the whole file, not just the row.
                try
                {
                    // Pflichtfelder: nicht null liefern
                    csv.ShortId = row.Length > 0 ? row[0] : string.Empty;
                    csv.UniqueId = row.Length > 1 ? row[1] : string.Empty;
                    csv.PaymentType = row.Length > 2 ? row[2] : string.Empty;
                    csv.PaymentMethod = row.Length > 3 ? row[3] : string.Empty;
                    csv.Mode = row.Length > 4 ? row[4] : string.Empty;

                    // Datum robust parsen (null -> DateTime.MinValue)
                    if (row.Length > 5 && !string.IsNullOrWhiteSpace(row[5]))
                    {
                        // German formats are tried first; if that fails, DatumsTools.TryParse with
                        // "de" is used, and an exception there leaves DateTime.MinValue, which the
                        // date fallback further down handles.
                        if (!DateTime.TryParse(row[5], new CultureInfo("de-DE"),
                            DateTimeStyles.AssumeLocal | DateTimeStyles.AllowWhiteSpaces, out var dt))
                        {
                            try { dt = DatumsTools.TryParse(row[5], "de"); } catch { dt = DateTime.MinValue; }
                        }

                        csv.RequestTimestamp = dt;
                    }

                    csv.TransactionId = row.Length > 6 ? row[6] : string.Empty;
                    csv.ChannelName = row.Length > 7 ? row[7] : string.Empty;
                    csv.CustomerCountry = row.Length > 8 ? row[8] : string.Empty;
                    csv.AccountCountry = row.Length > 9 ? row[9] : string.Empty;

                    csv.AccountNumberLast4 = row.Length > 10 ? row[10] : string.Empty;

                    csv.ReturnCode = row.Length > 11 ? row[11] : string.Empty;
                    csv.AccountHolder = row.Length > 12 ? row[12] : string.Empty;
                    csv.CustomerName = row.Length > 13 ? row[13] : string.Empty;
                    csv.Brand = row.Length > 14 ? row[14] : string.Empty;

                    // Beträge als decimal mit TryParse
                    if (row.Length > 15)
                    {
                        // Dots become commas, so "12.50" and "12,50" both reach
                        // DecimalExtentions.TryParse in the comma-separated form it is told to
                        // expect.
                        csv.Debit = DecimalExtentions.TryParse((row[15] ?? string.Empty).Replace(".", ","), ",");
                    }
                    if (row.Length > 16)
                    {
                        csv.Credit = DecimalExtentions.TryParse((row[16] ?? string.Empty).Replace(".", ","), ",");
                    }

                    csv.Currency = row.Length > 17 ? row[17] : string.Empty;
                    csv.Usage = row.Length > 18 ? row[18] : string.Empty;
                    csv.Result = row.Length > 19 ? row[19] : string.Empty;

                    // Zahlencodes robust parsen
                    if (row.Length > 20 && int.TryParse(row[20], out var sc)) csv.StatusCode = sc;
                    // Codes that are not whole numbers leave the property unchanged instead of
                    // throwing.
                    if (row.Length > 21 && int.TryParse(row[21], out var rc)) csv.ReasonCode = rc;
                    if (row.Length > 22 && int.TryParse(row[22], out var bin)) csv.Bin = bin;
                    if (row.Length > 23 && int.TryParse(row[23], out var shopper)) csv.ShopperId = shopper;

                    csv.BankCode = row.Length > 24 ? row[24] : string.Empty;
                    csv.Ip = row.Length > 25 ? row[25] : string.Empty;
                    csv.Email = row.Length > 26 ? row[26] : string.Empty;
                    csv.Mobile = row.Length > 27 ? row[27] : string.Empty;

                    if (row.Length > 28 && !string.IsNullOrWhiteSpace(row[28]))
                    {
                        // Unlike the request date, this first attempt uses the current culture
                        // before falling back to DatumsTools with "de" and finally
                        // DateTime.MinValue.
                        if (!DateTime.TryParse(row[28], out var bulk))
                        {
                            try { bulk = DatumsTools.TryParse(row[28], "de"); } catch { bulk = DateTime.MinValue; }
                        }

                        csv.BulkId = bulk;
                    }

                    csv.Source = row.Length > 29 ? row[29] : string.Empty;
                    csv.InvoiceId = row.Length > 30 ? row[30] : string.Empty;
                    csv.ChannelId = row.Length > 31 ? row[31] : string.Empty;

                    if (row.Length > 32 && int.TryParse(row[32], out var risk)) csv.RiskScore = risk;
                }
                catch (Exception catchExc)
                {
                    // Returning here stops the loop for the rest of the file; with the flag set
                    // the constructor does not build DATEV data.
                    InnerLog(
                        "Fehler beim Parsen einer Viveum-Zeile in "
                        + _parser.AktuelleDatei.DateiNameOriginal
                        + ": " + catchExc.Message
                        + ". Datei wird uebersprungen.",
                        FehlerArten.Error);
                    _dateiUebersprungen = true;
                    return;
                }

                var zeile = new AddisonBuchungssatz();

                // Kontenermittlung: kein Wirtschaftsjahr für Transaktionsdatum vorhanden.
                // Ohne Wirtschaftsjahr sind die Kontonummern (Kreditkarte-WJ etc.) nicht zuverlässig ermittelbar.
                if (!_kontenErmittler.HatWirtschaftsjahr(csv.RequestTimestamp))
                {
                    // The fiscal-year check runs on the raw timestamp before the today fallback
                    // further down, so a row without a usable date is checked with that unset
                    // value.
                    InnerLog(
                        $"Kein Wirtschaftsjahr für das Datum {csv.RequestTimestamp:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. " +
                        $"Kunde: {_parser.AktuelleDatei.FirmenKunden.KundenNummer} (Id: {_parser.FirmenKundenId}, {_parser.FirmenKundenKurzbezeichnung}). " +
                        $"Datei wird übersprungen.",
                        FehlerArten.Error);
                    _dateiUebersprungen = true;
                    return;
                }

                // Credit wins whenever it is positive; otherwise Debit is taken, e.g. Credit 0 and
                // Debit 12.50 gives 12.50.
                zeile.Betrag = csv.Credit > 0 ? csv.Credit : csv.Debit;
                // Beleg-Regel: Transaction-ID vor dem Unterstrich-Anhängsel, Fallback auf leer.
                if (!string.IsNullOrEmpty(csv.TransactionId))
                {
                    // Empty pieces are dropped, so "ABC_123" gives "ABC", "_ABC" also gives "ABC",
                    // and a lone "_" leaves no piece and keeps "_" itself.
                    var belegTeile = csv.TransactionId.Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                    zeile.Beleg1 = belegTeile.Length > 0 ? belegTeile[0] : csv.TransactionId;
                }
                else
                {
                    zeile.Beleg1 = string.Empty;
                }

                // Fallback bei leerem/ungültigem Transaktionsdatum: auf heutiges Datum setzen, geloggt.
                var buchungsdatum = csv.RequestTimestamp;
                // The replaced date is used for both date fields and for the account lookups
                // below.
                if (buchungsdatum == DateTime.MinValue)
                {
                    buchungsdatum = DateTime.Now;
                    InnerLog(
                        "Viveum: RequestTimestamp leer oder ungültig in " +
                        (_parser?.AktuelleDatei?.DateiNameOriginal ?? "unbekannt") +
                        ". Fallback auf heutiges Datum.",
                        FehlerArten.Warning);
                }

                // Both dates are written as dd.MM.yyyy text and parsed back with "de" rules when
                // they are added to DatumsListe.
                zeile.BuchungsDatum = buchungsdatum.ToString("dd.MM.yyyy");
                zeile.BelegDatum = buchungsdatum.ToString("dd.MM.yyyy");

                zeile.Waehrung = csv.Currency ?? string.Empty;

                zeile.Buchungstext =
                    "Transaktion, Kartenart: " + csv.Brand +
                    ", Kunde: " + csv.AccountHolder +
                    ", Land Kunde: " + csv.CustomerCountry +
                    ", Transaktions-Id: " + csv.TransactionId +
                    " Unique-Id: " + csv.UniqueId;

                // Every line is booked with a tax rate of 0, stored as text.
                zeile.SteuersatzProzent = "0";

                // Haben-Konto ist immer die Kreditkartenabrechnung.
                var kreditKarteKonto = _kontenErmittler.GetKontoByProperty("kreditkarte", buchungsdatum);
                // A lookup result that is not positive falls back to the fixed account number.
                zeile.HabenKonto = (kreditKarteKonto > 0 ? kreditKarteKonto.ToString() : "69998");

                // Soll-Konto = Konto des Kunden beim jeweiligen Payment Service Provider (PSP).
                // Namingkonvention Properties: netsease_<netsease brand name>, brand name = kleingeschrieben.
                const string sollDefaultKonto = "9999";
                // A brand " ABC " becomes "abc" and is looked up as property "netsease_abc"; an
                // empty brand or a non-positive result keeps the default.
                string brandKey = (csv.Brand ?? string.Empty).Trim().ToLowerInvariant();
                string sollKonto = sollDefaultKonto;
                if (!string.IsNullOrEmpty(brandKey))
                {
                    var sollKontoLookup = _kontenErmittler.GetKontoByProperty("netsease_" + brandKey, buchungsdatum);
                    if (sollKontoLookup > 0) sollKonto = sollKontoLookup.ToString();
                }
                zeile.SollKonto = sollKonto;

                // Credit/Debit-Aufteilung (Stornierung tauscht Konten)
                if (csv.Debit > 0)
                {
                    // Stornierung oder Rueckbuchung — Konten tauschen, Betrag bleibt positiv.
                    (zeile.SollKonto, zeile.HabenKonto) = (zeile.HabenKonto, zeile.SollKonto);
                    // Example: Debit 12.50 and Credit 0 give Soll = credit card account, Haben =
                    // brand account, amount 12.50.
                    zeile.Betrag = Math.Abs(zeile.Betrag);
                }

                // 0€-Buchungen werden übersprungen.
                if (zeile.Betrag == 0)
                {
                    // Rows where Credit is not positive and Debit is zero end here without a log
                    // entry and never reach Daten.
                    continue;
                }

                buchungsListe.Add(zeile);

                if (buchungsListe.Count > 0)
                {
                    // buchungsListe is created per row and holds at most this one line; it is
                    // added once in its DatevBuchungsstapel form and once as the Addison record.
                    Daten.Buchungsstapel.AddRange(buchungsListe.Select(p => p.DatevBuchungsstapel).ToArray());
                    Daten.AddisonBuchungen.AddRange(buchungsListe);

                    Daten.DatumsListe.AddRange(
                        buchungsListe.Select(p => DatumsTools.TryParse(p.BelegDatum, "de")).ToArray());
                }
            }
        }
    }
}
