/*
 * Converts each row of a delimited Shopify payments export into bookings between the Shopify bank
 * account, a transit account and the Shopify customer account. The row type in column 1 picks the
 * case. "transfer" books a payout, "charge" and "refund" book the customer payment plus an
 * optional separate fee record, and every other type books like a payment but with payout texts.
 * Each kept row appends its records to the DATEV batch, the Addison list and the date list in
 * Daten. A bad date or a missing fiscal year stops reading and suppresses the inherited DATEV
 * creation in the constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Ralvitix.LogikCS;
using Ralvitix.LogikCS.Tools;
using Microsoft.VisualBasic.FileIO;

namespace Ralvitix.LogikCS.Konverter
{
    public class ShopifyZahlungen : DatevBase, IReaderBase
    {
        /// <summary>
        /// Set when a row stops reading early; the constructor then leaves out
        /// InnerDatevDatenErstellen.
        /// </summary>
        private bool _dateiUebersprungen = false;

        public ShopifyZahlungen(vFirmenZuParser parser) : base(parser)
        {
            InnerReadFromFile();
            if (!_dateiUebersprungen) InnerDatevDatenErstellen();
        }

        public void InnerReadFromFile()
        {
            StreamWriter datei = ToolsAllgemein.CleanDateiInhalt(_parser, new[] {"~~"});

            // Rows are read from the BaseStream of the writer returned by the cleaning call above.
            using (var parser = new TextFieldParser(datei.BaseStream, _parser.Encoding))
            {
                parser.TextFieldType = FieldType.Delimited;
                parser.Delimiters = new[] { _parser.ParserTrenner };

                while (!parser.EndOfData)
                {
                    List<AddisonBuchungssatz> ausgabeListe = new List<AddisonBuchungssatz>();
                    AddisonBuchungssatz addisonBuchungssatz = new AddisonBuchungssatz();
                    // Created for every row but filled only for charge and refund with a non-zero
                    // fee; its default Betrag of 0 keeps it out of the output otherwise.
                    AddisonBuchungssatz gebuehrenEintrag = new AddisonBuchungssatz();
                    string[] fields = parser.ReadFields();
                    // A date that cannot be parsed comes back as DateTime.MinValue, which is
                    // treated as failure on the next line.
                    DateTime buchungsdatum = Tools.DatumsTools.TryParse(fields[0], "de");
                    if (buchungsdatum == DateTime.MinValue) { InnerLog("Ungültiges Datum '" + fields[0] + "' in " + _parser.AktuelleDatei.DateiNameOriginal + ". Datei wird uebersprungen.", FehlerArten.Kuerzung); _dateiUebersprungen = true; return; }
                    if (!_kontenErmittler.HatWirtschaftsjahr(buchungsdatum)) { InnerLog(string.Format("Kein Wirtschaftsjahr für das Datum {0:dd.MM.yyyy} in {1}. Kunde: {2} (Id: {3}, {4}). Datei wird übersprungen.", buchungsdatum, _parser.AktuelleDatei.DateiNameOriginal, _parser.AktuelleDatei.FirmenKunden.KundenNummer, _parser.FirmenKundenId, _parser.FirmenKundenKurzbezeichnung), FehlerArten.Kuerzung); _dateiUebersprungen = true; return; }

                    // Lower-casing makes the type checks case-insensitive, e.g. "Charge" and
                    // "charge" take the same branch.
                    string typ = fields[1].Trim().ToLower();

                    if (typ == "transfer")
                    {
                        // Auszahlung vom Shopify-Konto auf die Bank.
                        bool fallbackGenutzt;
                        // Asks for the specific property Banktransit_Shopify, with Banktransit as
                        // the fallback name.
                        int bankKonto = _kontenErmittler.GetKontoMitSpezifischemFallback("Banktransit_Shopify", "Banktransit", buchungsdatum, out fallbackGenutzt);
                        addisonBuchungssatz.SollKonto = bankKonto.ToString();
                        addisonBuchungssatz.HabenKonto = _kontenErmittler.GetKontoByProperty("Bank_Shopify", buchungsdatum).ToString();
                        addisonBuchungssatz.Beleg1 = "Auszahlung";
                        addisonBuchungssatz.Beleg2 = "Zahlung " + buchungsdatum.ToShortDateString();
                        // The sign is dropped, e.g. "-500.00" becomes 500.00, so the direction
                        // comes only from debiting transit and crediting the Shopify bank account.
                        addisonBuchungssatz.Betrag = Math.Abs(decimal.Parse(fields[8].Replace(".", ",")));
                        addisonBuchungssatz.Waehrung = fields[14];
                        addisonBuchungssatz.BuchungsDatum = buchungsdatum.ToString("dd.MM.yyyy");
                        addisonBuchungssatz.BelegDatum = buchungsdatum.ToString("dd.MM.yyyy");
                        addisonBuchungssatz.Buchungstext = "shopify payout, Auszahlung " + buchungsdatum.ToShortDateString();
                    }
                    else if (typ == "charge" || typ == "refund")
                    {
                        // Zahlung vom Kunden (charge) bzw. Rueckerstattung
                        // (refund) -- Vorzeicheneffekt steckt bereits im Betrag (Spalte 9).
                        string orderNr = fields[2].Trim();
                        // "#" is prefixed when missing, e.g. "1001" becomes "#1001", while "#1001"
                        // stays as it is.
                        string folge = orderNr.StartsWith("#") ? orderNr : "#" + orderNr;

                        addisonBuchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_Shopify", buchungsdatum).ToString();
                        addisonBuchungssatz.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoShopify", buchungsdatum).ToString());
                        addisonBuchungssatz.Beleg1 = folge;
                        // The amount keeps its sign, so a refund's negative value reverses the
                        // booking without swapping the accounts.
                        addisonBuchungssatz.Betrag = decimal.Parse(fields[8].Replace(".", ","));
                        addisonBuchungssatz.Waehrung = fields[14];
                        addisonBuchungssatz.BuchungsDatum = buchungsdatum.ToString("dd.MM.yyyy");
                        addisonBuchungssatz.BelegDatum = buchungsdatum.ToString("dd.MM.yyyy");
                        addisonBuchungssatz.Buchungstext = "Typ: " + fields[1] + ", Zahlungs-Methode: " + fields[12] + ", Währung: " + fields[14];

                        // Gebuehr als eigenstaendiger Buchungssatz.
                        decimal fee = decimal.Parse(fields[9].Replace(".", ","));
                        // A fee of 0 leaves gebuehrenEintrag unfilled, so only the main record is
                        // booked.
                        if (fee != 0)
                        {
                            bool gebuehrenFallbackGenutzt;
                            int gebuehrenKonto = _kontenErmittler.GetKontoMitSpezifischemFallback("Gebuehren_Shopify", "Gebühren", buchungsdatum, out gebuehrenFallbackGenutzt);
                            gebuehrenEintrag.SollKonto = gebuehrenKonto.ToString();
                            gebuehrenEintrag.HabenKonto = _kontenErmittler.GetKontoByProperty("Bank_Shopify", buchungsdatum).ToString();
                            // The fee record uses the raw order number, without the "#" added
                            // above.
                            gebuehrenEintrag.Beleg1 = orderNr;
                            if (gebuehrenFallbackGenutzt)
                            {
                                // Buchungsschluessel 506 is set only when the general fee property
                                // was used instead of Gebuehren_Shopify.
                                gebuehrenEintrag.Buchungsschluessel = "506";
                            }
                            gebuehrenEintrag.Betrag = fee;
                            gebuehrenEintrag.Waehrung = fields[14];
                            gebuehrenEintrag.BuchungsDatum = buchungsdatum.ToString("dd.MM.yyyy");
                            gebuehrenEintrag.BelegDatum = buchungsdatum.ToString("dd.MM.yyyy");
                            gebuehrenEintrag.Buchungstext = "Fee shopify " + orderNr;
                        }
                    }
                    else
                    {
                        // Alle weiteren Typen verbleiben als Fallback im Shopify-Geldtransit.
                        addisonBuchungssatz.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_Shopify", buchungsdatum).ToString();
                        addisonBuchungssatz.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoShopify", buchungsdatum).ToString());
                        addisonBuchungssatz.Beleg1 = "Auszahlung";
                        addisonBuchungssatz.Beleg2 = "Zahlung " + buchungsdatum.ToShortDateString();
                        addisonBuchungssatz.Betrag = decimal.Parse(fields[8].Replace(".", ","));
                        addisonBuchungssatz.Waehrung = fields[14];
                        addisonBuchungssatz.BuchungsDatum = buchungsdatum.ToString("dd.MM.yyyy");
                        addisonBuchungssatz.BelegDatum = buchungsdatum.ToString("dd.MM.yyyy");
                        addisonBuchungssatz.Buchungstext = "Auszahlung auf Bank am " + buchungsdatum.ToShortDateString();
                    }

                    // Eine Zeile ohne Hauptbetrag wird nicht gebucht.
                    if (addisonBuchungssatz.Betrag == 0)
                    {
                        // Moves to the next row before anything is added, so the fee of a row with
                        // a zero main amount is dropped too; e.g. amount 0.00 with fee 0.30 books
                        // nothing.
                        continue;
                    }

                    ausgabeListe.Add(addisonBuchungssatz);
                    if (gebuehrenEintrag.Betrag != 0)
                    {
                        ausgabeListe.Add(gebuehrenEintrag);
                    }
                    if (ausgabeListe.Count > 0)
                    {
                        // Each record adds its DatevBuchungsstapel, itself and its BelegDatum
                        // parsed back to a date, so the three lists stay in the same order, with
                        // the main record before its fee.
                        Daten.Buchungsstapel.AddRange(ausgabeListe.Select(p => p.DatevBuchungsstapel).ToArray());
                        Daten.AddisonBuchungen.AddRange(ausgabeListe);
                        Daten.DatumsListe.AddRange(ausgabeListe.Select(p => Tools.DatumsTools.TryParse(p.BelegDatum, "de")).ToArray());
                    }
                }
            }
        }
    }
}
