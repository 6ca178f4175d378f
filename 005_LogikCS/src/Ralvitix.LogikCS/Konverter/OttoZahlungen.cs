/*
 * Reads a delimited payment export and turns each row into an AddisonBuchungssatz, which is
 * appended to the shared Daten lists. The constructor reads first and builds DATEV data only if
 * reading finished without a skip. Each row's two dates are parsed and the booking date is checked
 * against a fiscal year. The type in column 1 then picks the debit and credit accounts, the sign
 * and which date is used. An invalid date, a missing fiscal year or an unknown type sets
 * _dateiUebersprungen and stops reading, but rows added earlier stay in Daten.
 */
using System;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.LogikCS.Tools;
using Microsoft.VisualBasic.FileIO;
using System.Collections.Generic;
using System.Linq;
using Ralvitix.ModelsCS.Import.Schnittstellen;

namespace Ralvitix.LogikCS.Konverter
{
    public class OttoZahlungen : DatevBase, IReaderBase
    {
        /// <summary>
        /// Set by InnerReadFromFile and read by the constructor; once true,
        /// InnerDatevDatenErstellen is never called for this instance.
        /// </summary>
        private bool _dateiUebersprungen = false;

        public OttoZahlungen(vFirmenZuParser parser) : base(parser)
        {
            // Reading must come first, because InnerDatevDatenErstellen works on the Daten lists
            // this call fills.
            InnerReadFromFile();
            if (_dateiUebersprungen) return;
            InnerDatevDatenErstellen();
        }

        public void InnerReadFromFile()
        {
            // The cleaned content is read through its BaseStream, decoded with the parser's
            // configured encoding.
            var sr = ToolsAllgemein.CleanDateiInhalt(_parser, new[] { "~~" });

            using (TextFieldParser csv = new TextFieldParser(sr.BaseStream, _parser.Encoding))
            {
                csv.TextFieldType = FieldType.Delimited;
                csv.Delimiters = new string[] { _parser.ParserTrenner };

                while (!csv.EndOfData)
                {
                    // A new list is made for each row, so it holds at most one booking and the
                    // Count check below is true whenever Add has run.
                    List<AddisonBuchungssatz> addisonBuchungen = new List<AddisonBuchungssatz>();

                    var buchung = new AddisonBuchungssatz();

                    // Columns used: 1 type, 2 due date, 3, 5 and 8 receipt numbers, 4 amount, 6
                    // booking date, 7 transaction id.
                    var field = csv.ReadFields() ?? Array.Empty<string>();

                    string buchungsdatumText = field.Length == 0 ? string.Empty : field[6]?.Trim() ?? string.Empty;
                    string zahlungszielText = field.Length == 0 ? string.Empty : field[2]?.Trim() ?? string.Empty;

                    var erg = false;
                    var ergZahlungsziel = false;
                    // Both parses report success through their ref flags, and both must succeed
                    // for the row to be used.
                    var d = DatumsHelfer.DatumParsen(buchungsdatumText, ref erg, _parser, "de-DE");
                    var dZahlungsziel = DatumsHelfer.DatumParsen(zahlungszielText, ref ergZahlungsziel, _parser, "de-DE");

                    if (!erg || !ergZahlungsziel)
                    {
                        InnerLog($"Ungültiges Datum '{buchungsdatumText}' in {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", FehlerArten.Errors);
                        _dateiUebersprungen = true;
                        // break leaves the while loop, so no later rows are read.
                        break;
                    }

                    // Only the booking date is checked here; the due date is not.
                    if (!_kontenErmittler.HatWirtschaftsjahr(d))
                    {
                        InnerLog($"Kein Wirtschaftsjahr für das Datum {d:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. Kunde: {_parser.AktuelleDatei.FirmenKunden.KundenNummer} (Id: {_parser.FirmenKundenId}, {_parser.FirmenKundenKurzbezeichnung}). Datei wird übersprungen.", FehlerArten.Errors);
                        _dateiUebersprungen = true;
                        break;
                    }

                    buchung.Beleg1 = field[3];
                    buchung.Beleg2 = field[5];
                    buchung.Betrag = ToolsAllgemein.ParseBetragPunktOderDeutsch(field[4]);
                    // Zero-amount rows are dropped before the type switch, so a zero row with an
                    // unknown type does not skip the file.
                    if (buchung.Betrag == 0) continue;
                    // All three dates default to the booking date; every case that adds a row
                    // replaces LeistungsDatum and BuchungsDatum with the due date, so only
                    // BelegDatum keeps it.
                    buchung.BuchungsDatum = d.ToString("dd.MM.yyyy");
                    buchung.LeistungsDatum = d.ToString("dd.MM.yyyy");
                    buchung.BelegDatum = d.ToString("dd.MM.yyyy");
                    buchung.Buchungstext = "Vorgangstyp: " + field[1] + ", Auftragsnummer: " + field[5] + ", Vorgangs-Id: " + field[7];
                    // Default credit account, padded as a personal account; the provision,
                    // commission and fee cases overwrite it.
                    buchung.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoOtto", d).ToString());

                    // Matching ignores case and surrounding spaces, so " sale " matches SALE.
                    switch (field[1].ToString().Trim().ToUpper())
                    {
                        // These types keep the default credit account and the amount's sign as
                        // parsed.
                        case "PURCHASE":
                        case "PAYMENT":
                        case "SALE":
                        case "VAT_REFUND":

                            buchung.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_OTTO", d).ToString();
                            buchung.LeistungsDatum = dZahlungsziel.ToString("dd.MM.yyyy");
                            buchung.BuchungsDatum = dZahlungsziel.ToString("dd.MM.yyyy");
                            break;

                        case "PROVISION":
                            buchung.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_OTTO", d).ToString();
                            // The found flag from this lookup is not read.
                            buchung.HabenKonto = _kontenErmittler.GetKontoMitSpezifischemFallback("Verkaufsprovision_Otto", "Gebühren", d, out var found).ToString();
                            buchung.LeistungsDatum = dZahlungsziel.ToString("dd.MM.yyyy");
                            buchung.BuchungsDatum = dZahlungsziel.ToString("dd.MM.yyyy");
                            break;

                        case "PROVISION_CORRECTION":
                            buchung.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_OTTO", d).ToString();
                            buchung.HabenKonto = _kontenErmittler.GetKontoMitSpezifischemFallback("Verkaufsprovision_Otto", "Gebühren", d, out var found1).ToString();
                            buchung.LeistungsDatum = dZahlungsziel.ToString("dd.MM.yyyy");
                            buchung.BuchungsDatum = dZahlungsziel.ToString("dd.MM.yyyy");
                            break;

                        case "REFUND":
                        case "SALE_REFUND":
                        case "VAT_CORRECTION":
                            buchung.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_OTTO", d).ToString();
                            // Forces a negative amount whatever the input sign: 12.5 becomes -12.5
                            // and -12.5 stays -12.5.
                            buchung.Betrag = -Math.Abs(buchung.Betrag);
                            buchung.LeistungsDatum = dZahlungsziel.ToString("dd.MM.yyyy");
                            buchung.BuchungsDatum = dZahlungsziel.ToString("dd.MM.yyyy");
                            break;

                        case "COMMISSION":
                        case "COMMISSION_REVERSAL":
                            buchung.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_OTTO", d).ToString();
                            buchung.HabenKonto = _kontenErmittler.GetKontoMitSpezifischemFallback("Verkaufsprovision_Otto", "Gebühren", d, out var found2).ToString();
                            // The bank account is also written to HabenUnterKonto, and Beleg2
                            // comes from column 8 instead of column 5.
                            buchung.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_OTTO", d).ToString();
                            buchung.Beleg1 = field[3];
                            buchung.Beleg2 = field[8];
                            buchung.LeistungsDatum = dZahlungsziel.ToString("dd.MM.yyyy");
                            buchung.BuchungsDatum = dZahlungsziel.ToString("dd.MM.yyyy");
                            break;

                        case "SERVICE":
                        case "PAYMENTFEE":
                        case "PAYMENTFEE_REFUND":
                        case "PAYMENTFEE_CANCELLATION":
                            buchung.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_OTTO", d).ToString();
                            buchung.HabenKonto = _kontenErmittler.GetKontoMitSpezifischemFallback("Gebuehren_Otto", "Gebühren", d, out var found3).ToString();
                            buchung.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_OTTO", d).ToString();
                            buchung.Beleg1 = field[3];
                            buchung.Beleg2 = field[8];
                            buchung.LeistungsDatum = dZahlungsziel.ToString("dd.MM.yyyy");
                            buchung.BuchungsDatum = dZahlungsziel.ToString("dd.MM.yyyy");
                            break;

                        case "MANDATE_CHECK_CREDIT":
                            // continue skips this row without adding it and without setting the
                            // skip flag.
                            continue;

                        default:
                            InnerLog("Der Sachverhalt " + field[1].ToString().Trim() + " in " + _parser.AktuelleDatei.DateiNameOriginal + " wurde nicht programmiert. Datei wird uebersprungen.", FehlerArten.Errors);
                            _dateiUebersprungen = true;
                            // This break leaves only the switch; the flag check below ends
                            // reading.
                            break;
                    }

                    // return also disposes the TextFieldParser through the using block.
                    if (_dateiUebersprungen) return;

                    addisonBuchungen.Add(buchung);

                    if (addisonBuchungen.Count > 0)
                    {
                        // The three lists grow together, one entry per booking; DatumsListe gets
                        // BelegDatum, which is the booking date.
                        Daten.Buchungsstapel.AddRange(addisonBuchungen.Select(p => p.DatevBuchungsstapel).ToArray());
                        Daten.AddisonBuchungen.AddRange(addisonBuchungen);
                        Daten.DatumsListe.AddRange(addisonBuchungen.Select(p => DatumsTools.TryParse(p.BelegDatum, "de")).ToArray());
                    }
                }
            }
        }
    }
}
