/*
 * Turns a delimited Otto sales export into Addison bookings. The constructor reads the file first
 * and calls InnerDatevDatenErstellen only if no row forced the file to be skipped. Each usable row
 * yields one main booking, plus a commission booking when the commission rate is nonzero. When
 * InnerErmittleIstBmdZielSystem returns true, order numbers are matched to queued receipt file
 * names so the main booking can point to a receipt index entry. A bad date, a missing fiscal year
 * or certain article names end reading at once; bookings added for earlier rows stay in Daten.
 */
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.LogikCS.Tools;
using Microsoft.VisualBasic.FileIO;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;

namespace Ralvitix.LogikCS.Konverter
{
    public class OttoErloese : DatevBase, IReaderBase
    {
        #region ===== Fehler-Erfassung im internen Log =====
        /// <summary>
        /// Set by InnerReadFromFile when a row forces the whole file to be abandoned. The
        /// constructor checks it before building any further output.
        /// </summary>
        private bool _dateiUebersprungen = false;
        #endregion ===== Fehler-Erfassung im internen Log =====

        public OttoErloese(vFirmenZuParser parser)
            : base(parser)
        {
            // Reading must come first because it fills Daten.AddisonBuchungen and sets the skip
            // flag checked on the next line.
            InnerReadFromFile();
            if (!_dateiUebersprungen)
                InnerDatevDatenErstellen();
        }

        public void InnerReadFromFile()
        {
            var sw = ToolsAllgemein.CleanDateiInhalt(_parser);
			
            string mandantIso = null;
            // Any exception in the chain from parser to country is treated like a missing code,
            // which leads to the DE fallback below.
            try
            {
                mandantIso = _parser?.AktuelleDatei?.FirmenKunden?.Laender?.IsoCode2;
            }
            catch
            {
                mandantIso = null;
            }

            // A null or unknown ISO code falls back to the DE entry. SingleOrDefault throws if
            // more than one country matches, and Single throws unless exactly one DE entry exists.
            var land = AlleLaender.SingleOrDefault(land => land.IsoCode2 == mandantIso)
                     ?? AlleLaender.Single(land => land.IsoCode2 == "DE"); // Fallback
			
            // Maps receipt number to queued file name, ignoring case. Only filled when the BMD
            // check is true, so otherwise no booking gets a receipt link.
            var belegIdZuDateiname = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            bool _istBmd = InnerErmittleIstBmdZielSystem();
            if (_istBmd)
            {
                try
                {
                    // If loading fails, only a warning is logged and reading continues with an
                    // empty map.
                    var myWarteschlangeBelege = _entities.WarteschlangeBelege
                        .Where(b => b.WarteschlangeId == _parser.AktuelleDatei.Id).ToList();

                    foreach (var beleg in myWarteschlangeBelege)
                    {
                        if (string.IsNullOrEmpty(beleg.Dateiname) || string.IsNullOrEmpty(beleg.BelegNummer))
                            continue;
						
                        // When a receipt number appears more than once, the first file name is
                        // kept.
                        if (!belegIdZuDateiname.ContainsKey(beleg.BelegNummer))
                            belegIdZuDateiname[beleg.BelegNummer] = beleg.Dateiname;
                    }
                }
                catch (Exception ex)
                {
                    InnerLog("OttoErloese: WarteschlangeBelege nicht ladbar: " + ex.Message, FehlerArten.Warnung);
                }
            }

            // Parses the cleaned content stream using the parser's encoding and its single
            // delimiter.
            using (TextFieldParser tp = new(sw.BaseStream, _parser.Encoding)
            {
                TextFieldType = FieldType.Delimited,
                Delimiters = new[] { _parser.ParserTrenner }
            })
            {
                while (!tp.EndOfData)
                {
                    var felderWerte = tp.ReadFields() ?? Array.Empty<string>();
                    // Rows with fewer than 19 fields are skipped without a log entry. This also
                    // guarantees that indices up to 17 exist.
                    if (felderWerte.Length < 19)
                        continue;

                    string orderNumber   = felderWerte[0]?.Trim() ?? string.Empty;
                    string articleName   = felderWerte[3]?.Trim() ?? string.Empty;
                    string sku           = felderWerte[4]?.Trim() ?? string.Empty;
                    string auftragsNr    = felderWerte[9]?.Trim() ?? string.Empty;
                    string orderDateRaw  = felderWerte[10]?.Trim() ?? string.Empty;

                    // Field 14 is the net price. A blank or unparsable value becomes 0.
                    decimal priceExclVat = ParseOttoDecimal(felderWerte[14]);

                    string belegId       = felderWerte[7]?.Trim() ?? string.Empty;
                    // A non-empty field 7 marks the row as a return. The price is then forced
                    // negative whatever its sign in the file, so both "19,99" and "-19,99" become
                    // -19.99.
                    bool istRetoure      = !string.IsNullOrEmpty(belegId);
                    if (istRetoure)
                        priceExclVat = -Math.Abs(priceExclVat);

                    decimal commissionRate = ParseOttoDecimal(felderWerte[16]);  // commission_rate
                    decimal commissionVat  = ParseOttoDecimal(felderWerte[17]);  // commission_vat

                    bool datumGueltig = false;
                    // Parsed with de-DE rules. datumGueltig reports success because a failed parse
                    // still returns a DateTime.
                    DateTime buchungsDatum = DatumsHelfer.DatumParsen(orderDateRaw, ref datumGueltig, _parser, "de-DE");
                    if (!datumGueltig)
                    {
                        InnerLog("Ungültiges Datum '" + orderDateRaw + "' in " + _parser.AktuelleDatei.DateiNameOriginal + ". Datei wird uebersprungen.", Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations.FehlerArten.Schwerwiegend);
                        _dateiUebersprungen = true;
                        // Stops the whole file, not just this row.
                        return;
                    }
                    if (!_kontenErmittler.HatWirtschaftsjahr(buchungsDatum))
                    {
                        InnerLog("Kein Wirtschaftsjahr für " + buchungsDatum.ToString("dd.MM.yyyy") + " in " + _parser.AktuelleDatei.DateiNameOriginal + ". Datei wird uebersprungen.", FehlerArten.Schwerwiegend);
                        _dateiUebersprungen = true;
                        return;
                    }
				
                    // Compared in lowercase, so "Monatliche Gebühren" also matches. Rows with
                    // these names are not handled, so the file is skipped.
                    switch (articleName.ToLowerInvariant())
                    {
                        case "standardversandkosten":
                        case "monatliche gebühren":
                        case "monatliche grundgebühr":
                            InnerLog("Sonderfall Artikelbezeichnung '" + articleName + "' (Belegnr " + orderNumber + ") in " + _parser.AktuelleDatei.DateiNameOriginal + " noch nicht programmiert. Datei wird uebersprungen.", FehlerArten.Schwerwiegend);
                            _dateiUebersprungen = true;
                            return;
                    }

                    // The commission is booked as a negative amount, debit Bank_OTTO, credit the
                    // Otto commission account. When that account is missing, the Gebühren account
                    // is used instead. istFallback is not read afterwards.
                    if (commissionRate != 0)
                    {
                        AddisonBuchungssatz provisionsSatz = new AddisonBuchungssatz();
                        var providerProvisionAccount = _kontenErmittler.GetKontoMitSpezifischemFallback("Verkaufsprovision_Otto", "Gebühren", buchungsDatum, out bool istFallback);
                        provisionsSatz.BelegDatum = buchungsDatum.ToString("dd.MM.yyyy");
                        provisionsSatz.BuchungsDatum = buchungsDatum.ToString("dd.MM.yyyy");
                        provisionsSatz.Beleg1 = orderNumber;
                        provisionsSatz.Beleg2 = auftragsNr;
                        provisionsSatz.Betrag = -Math.Abs(commissionRate);
                        provisionsSatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_OTTO", buchungsDatum).ToString();
                        provisionsSatz.HabenKonto = providerProvisionAccount.ToString();
                        provisionsSatz.Buchungstext = "Otto Verkaufsprovision: " + articleName + " | Beleg " + orderNumber;
                        Daten.AddisonBuchungen.Add(provisionsSatz);
                    }

                    AddisonBuchungssatz haupt = new AddisonBuchungssatz();
                    haupt.BelegDatum = buchungsDatum.ToString("dd.MM.yyyy");
                    haupt.BuchungsDatum = buchungsDatum.ToString("dd.MM.yyyy");
                    haupt.Beleg1 = orderNumber;
                    haupt.Beleg2 = auftragsNr;
                    haupt.Betrag = priceExclVat;
                    // HabenKonto is left unset here. The booking is passed to
                    // HabenErmittler.ErgaenzeHabenseite together with the commission VAT and the
                    // country, which is given for both country arguments.
                    haupt.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoOtto", buchungsDatum).ToString());
                    haupt.Buchungstext = istRetoure
                        ? "Otto Retoure: " + articleName + " | SKU " + sku + " | Beleg " + orderNumber + " | zu " + belegId
                        : "Otto Sale: " + articleName + " | SKU " + sku + " | Beleg " + orderNumber;

                    // A receipt link is added only when the BMD check is true, the order number is
                    // non-empty, it maps to a queued file, and that file exists in the outgoing
                    // receipts folder.
                    if (_istBmd && !string.IsNullOrEmpty(orderNumber) && belegIdZuDateiname.TryGetValue(orderNumber, out var pdfDateiname))
                    {
                        var belegPfad = Path.Combine(_parser.WarteschlangenPfade.AusgangsBelege, pdfDateiname);
                        if (File.Exists(belegPfad))
                        {
                            var klarName = orderNumber + ".pdf";
                            // An existing index entry named after the order is reused, so several
                            // rows of the same order share one entry. For example, two rows for
                            // order 123 both point to the Guid of "123.pdf".
                            var beleg = Daten.ExportPaket.XmlBelegIndex
                                           .FirstOrDefault(x => string.Equals(x.BelegName, klarName, StringComparison.OrdinalIgnoreCase));

                            if (beleg is null)
                            {
                                beleg = new BelegIndex
                                {
                                    BelegName     = klarName,
                                    QuellDateiname = pdfDateiname
                                };
                                Daten.ExportPaket.XmlBelegIndex.Add(beleg);
                            }

                            // Refers to the receipt through the Guid of its index entry, not
                            // through its file name.
                            haupt.BelegName = $"BEDI {beleg.Guid}";
                        }
                    }

                    HabenErmittler.ErgaenzeHabenseite(
                        haupt,
                        commissionVat,
                        land,
                        land,
                        string.Empty);

                    Daten.AddisonBuchungen.Add(haupt);
                }
            }
        }

        /// <summary>
        /// Blank input gives 0. The rest is parsed with NumberStyles.Any and de-DE rules, so
        /// "1.234,56" becomes 1234.56. Unparsable text leaves the TryParse result at 0, and 0 is
        /// returned.
        /// </summary>
        private static decimal ParseOttoDecimal(string rohwert)
        {
            if (string.IsNullOrWhiteSpace(rohwert))
                return 0M;

            decimal.TryParse(rohwert.Trim(), NumberStyles.Any, CultureInfo.GetCultureInfo("de-DE"), out var wert);
            return wert;
        }
    }
}
