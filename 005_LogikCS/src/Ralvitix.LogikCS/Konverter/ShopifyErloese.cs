/*
 * Converts each row of a delimited Shopify order export into one Addison booking record. The debit
 * account is chosen from the payment method text, and the credit side is completed from the parsed
 * tax rate and the delivery country. The constructor reads the whole file first and runs the
 * inherited InnerDatevDatenErstellen only if no row set _dateiUebersprungen. Before any row is
 * read, the client's home country and, for a BMD target system, a map from order names to queued
 * document files are built once and shared by all rows. A row with a bad date, a date outside any
 * fiscal year or an unknown payment method stops reading at once, and rows already appended to
 * Daten.AddisonBuchungen stay there.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Ralvitix.LogikCS;
using Ralvitix.LogikCS.Tools;
using Microsoft.VisualBasic.FileIO;

namespace Ralvitix.LogikCS.Konverter
{
    public class ShopifyErloese : DatevBase, IReaderBase
    {
        /// <summary>
        /// Set by any row that ends reading early; the constructor checks it and then leaves out
        /// the inherited DATEV data creation for the whole file.
        /// </summary>
        private bool _dateiUebersprungen = false;

        public ShopifyErloese(vFirmenZuParser parser) : base(parser)
        {
            // The order matters: all rows must be in Daten before the inherited creation step runs
            // on them.
            InnerReadFromFile();
            if (!_dateiUebersprungen) InnerDatevDatenErstellen();
        }

        public void InnerReadFromFile()
        {
            // The TextFieldParser below reads its rows from the BaseStream of the writer returned
            // here, not from a path.
            StreamWriter datei = ToolsAllgemein.CleanDateiInhalt(_parser, new[] {"~~"});

            // Mandanten-Heimatland ISO-Code: dient als Fallback-Land.
            string mandantIso = null;
            // Any exception while walking the navigation chain is swallowed, so a missing client
            // country only leaves mandantIso null instead of aborting the import.
            try
            {
                mandantIso = _parser?.AktuelleDatei?.FirmenKunden?.Laender?.IsoCode2;
            }
            catch
            {
                mandantIso = null;
            }
            // SingleOrDefault yields null when no country carries that code and throws if several
            // do; a null here later falls through to DE.
            Land mandantLand = AlleLaender.SingleOrDefault(land => land.IsoCode2 == mandantIso);

            // Beleg-Zuordnung (nur BMD-Zielsystem): Originalname bzw. Belegnummer auf Dateiname.
            var dateinamenNachKlarname = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            bool istBmdZielSystem = InnerErmittleIstBmdZielSystem();
            if (istBmdZielSystem)
            {
                try
                {
                    // All documents queued under the current file's Id are loaded at once; a
                    // failure only logs a warning, and no row then gets a BelegName from the map.
                    var belege = _entities.WarteschlangeBelege.Where(b => b.WarteschlangeId == _parser.AktuelleDatei.Id).ToList();
                    foreach (var beleg in belege)
                    {
                        // The map's values are the stored file names, so entries without one
                        // cannot serve a lookup.
                        if (string.IsNullOrEmpty(beleg.Dateiname)) continue;
                        if (!string.IsNullOrEmpty(beleg.DateinameOriginal))
                            dateinamenNachKlarname[Path.GetFileNameWithoutExtension(beleg.DateinameOriginal)] = beleg.Dateiname;
                        // Document numbers only fill keys that are still free, while original
                        // names are written unconditionally, so for the same key an original name
                        // wins over a number; the comparer makes all lookups case-insensitive.
                        if (!string.IsNullOrEmpty(beleg.BelegNummer) && !dateinamenNachKlarname.ContainsKey(beleg.BelegNummer))
                            dateinamenNachKlarname[beleg.BelegNummer] = beleg.Dateiname;
                    }
                }
                catch (Exception ex)
                {
                    InnerLog("ShopifyErloese: WarteschlangeBelege nicht ladbar: " + ex.Message, FehlerArten.Warnung);
                }
            }

            using (var parser = new TextFieldParser(datei.BaseStream, _parser.Encoding))
            {
                parser.TextFieldType = FieldType.Delimited;
                // Fields are split on the delimiter configured for the parser; TextFieldParser
                // also handles quoted fields.
                parser.Delimiters = new[] { _parser.ParserTrenner };

                while (!parser.EndOfData)
                {
                    // A fresh list and record are made per row, so the list never holds more than
                    // this row's single record.
                    List<AddisonBuchungssatz> ausgabeListe = new List<AddisonBuchungssatz>();
                    AddisonBuchungssatz addisonBuchungssatz = new AddisonBuchungssatz();
                    string[] fields = parser.ReadFields();
                    // The order date is read from zero-based column 6.
                    string strDatum = fields.Length >= 1 ? (fields[6]?.Trim() ?? string.Empty) : string.Empty;
                    bool datumOk = false;
                    // DatumParsen reports success through datumOk instead of throwing, and de-DE
                    // is passed as the culture.
                    DateTime buchungsdatum = Tools.DatumsHelfer.DatumParsen(strDatum, ref datumOk, _parser, "de-DE");
                    // Returning here leaves the rest of the file unread and, through the flag,
                    // suppresses the DATEV creation step in the constructor.
                    if (!datumOk) { InnerLog("Ungültiges Datum '" + strDatum + "' in " + _parser.AktuelleDatei.DateiNameOriginal + ". Datei wird uebersprungen.", FehlerArten.Kuerzung); _dateiUebersprungen = true; return; }
                    // _kontenErmittler must know a fiscal year for the date, because every account
                    // lookup below is made for the booking date.
                    if (!_kontenErmittler.HatWirtschaftsjahr(buchungsdatum)) { InnerLog(string.Format("Kein Wirtschaftsjahr für das Datum {0:dd.MM.yyyy} in {1}. Kunde: {2} (Id: {3}, {4}). Datei wird übersprungen.", buchungsdatum, _parser.AktuelleDatei.DateiNameOriginal, _parser.AktuelleDatei.FirmenKunden.KundenNummer, _parser.FirmenKundenId, _parser.FirmenKundenKurzbezeichnung), FehlerArten.Kuerzung); _dateiUebersprungen = true; return; }

                    addisonBuchungssatz.BelegDatum = buchungsdatum.ToString("dd.MM.yyyy");
                    addisonBuchungssatz.BuchungsDatum = buchungsdatum.ToString("dd.MM.yyyy");
                    // Dots become commas before parsing, e.g. "49.90" becomes "49,90"; the parse
                    // uses the current culture, so it yields 49.90 only where the comma is the
                    // decimal separator, and it throws on non-numeric text.
                    addisonBuchungssatz.Betrag = decimal.Parse(fields[12].Replace(".", ","));
                    addisonBuchungssatz.Waehrung = fields[8];
                    // Order name (column 0), payment method (50), delivery country (45) and
                    // reference (52) form the text; some cases below append column 18 to it.
                    addisonBuchungssatz.Buchungstext = "Bestellung " + fields[0] + " | Bezahlart: " + fields[50] + " | Lieferland: " + fields[45] + " | Referenz: " + fields[52];

                    // Spalte 67 liefert, soweit vorhanden, die Belegnummer fuer Klarna.
                    string klarnaBelegnummer = fields.Length > 66 ? (fields[66]?.Trim() ?? string.Empty) : string.Empty;

                    // Order-Name (Spalte 1, ohne "#") fuer die BelegIndex-Zuordnung.
                    string strOrderName = fields.Length > 0 ? (fields[0]?.Trim().Replace("#", string.Empty) ?? string.Empty) : string.Empty;

                    // BMD only: the order name, e.g. "#1001" turned into "1001", is looked up
                    // case-insensitively in the map built above.
                    if (istBmdZielSystem && !string.IsNullOrEmpty(strOrderName)
                        && dateinamenNachKlarname.TryGetValue(strOrderName, out var shopifyOriginalName))
                    {
                        string tatsaechlicherDateiname = Path.Combine(_parser.WarteschlangenPfade.AusgangsBelege, shopifyOriginalName);
                        // A BelegIndex entry is made only when the stored file really exists in
                        // the outgoing documents folder.
                        if (File.Exists(tatsaechlicherDateiname))
                        {
                            string klarName = strOrderName + ".pdf";
                            // Several rows of the same order share one BelegIndex entry, found by
                            // the name "<order>.pdf" ignoring case, so the index gets no
                            // duplicates.
                            var eintrag = Daten.ExportPaket.XmlBelegIndex.FirstOrDefault(x => string.Equals(x.BelegName, klarName, StringComparison.OrdinalIgnoreCase));
                            if (eintrag == null)
                            {
                                eintrag = new BelegIndex { BelegName = klarName, QuellDateiname = shopifyOriginalName };
                                Daten.ExportPaket.XmlBelegIndex.Add(eintrag);
                            }
                            // The booking points to the document through its index entry's Guid,
                            // with the prefix "BEDI ".
                            addisonBuchungssatz.BelegName = "BEDI " + eintrag.Guid;
                        }
                    }

                    // Matching is on the exact trimmed, lower-cased payment method text, including
                    // combined values with commas, "+" or double spaces; each group names the
                    // account property read from _kontenErmittler for the booking date.
                    switch (fields[50].Trim().ToLower())
                    {
                        // Scalapay alone has its own debit property, while scalapay in
                        // combinations falls into the generic group below.
                        case "scalapay":
                            addisonBuchungssatz.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoScalapay", buchungsdatum).ToString());
                            addisonBuchungssatz.Beleg1 = fields[0];
                            addisonBuchungssatz.Beleg2 = fields[0];
                            addisonBuchungssatz.Buchungstext += " | " + fields[18];
                            break;
                        // An empty payment method and most mixed combinations use the generic
                        // sollKonto property; only this group and scalapay set Beleg2 and append
                        // column 18 to the text.
                        case "":
                        case "dhl nachnahme - nur deutschland möglich":
                        case "mollie - cards, mollie - sepa bank transfer":
                        case "mollie - cards, klarna":
                        case "klarna, mollie - cards":
                        case "mollie - cards, dhl nachnahme - nur deutschland möglich":
                        case "scalapay, mollie - billie, klarna":
                        case "mollie - billie, dhl nachnahme - nur deutschland möglich":
                        case "klarna, mollie - ideal":
                        case "scalapay, mollie - cards":
                        case "mollie - billie, mollie - sepa bank transfer":
                        case "mollie - billie, mollie - eps, mollie - cards, mollie - sepa bank transfer":
                        case "mollie - billie, scalapay, mollie - ideal":
                        case "klarna, scalapay":
                        case "scalapay, klarna":
                        case "mollie - sepa bank transfer, mollie - cards":
                        case "scalapay, mollie - sepa bank transfer":
                        case "klarna, dhl nachnahme - nur deutschland möglich":
                        case "klarna, mollie - bancontact":
                        case "klarna, mollie - cards, dhl nachnahme - nur deutschland möglich":
                        case "klarna, mollie - sepa bank transfer":
                        case "klarna, mollie - billie":
                        case "mollie - billie, klarna":
                        case "mollie - billie, scalapay, mollie - sepa bank transfer":
                        case "mollie - cards, mollie - billie":
                        case "mollie - cards, mollie - ideal":
                        case "mollie - cards, scalapay":
                        case "scalapay, klarna, mollie - cards":
                        case "mollie - cards, mollie - billie, mollie - sepa bank transfer":
                        case "mollie - ideal, mollie - cards":
                        case "scalapay, dhl nachnahme - nur deutschland möglich":
                        case "shopify_payments, paypal":
                        case "paypal, shopify_payments":
                        case "mollie - billie, mollie - cards":
                        case "mollie - bancontact, mollie - sepa bank transfer":
                        case "mollie - billie, scalapay":
                        case "mollie - eps, mollie - cards":
                        case "scalapay, mollie - billie, dhl nachnahme - nur deutschland möglich":
                        case "klarna, vorkasse":
                            addisonBuchungssatz.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKonto", buchungsdatum).ToString());
                            addisonBuchungssatz.Beleg1 = fields[0];
                            addisonBuchungssatz.Beleg2 = fields[0];
                            addisonBuchungssatz.Buchungstext += " | " + fields[18];
                            break;
                        case "vorkasse (banküberweisung)  klarna":
                        // Beleg1 takes column 67 when it is filled and the order name otherwise,
                        // while Beleg2 keeps the order name.
                        case "klarna":
                            addisonBuchungssatz.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoKlarna", buchungsdatum).ToString());
                            addisonBuchungssatz.Beleg1 = !string.IsNullOrEmpty(klarnaBelegnummer) ? klarnaBelegnummer : fields[0];
                            addisonBuchungssatz.Beleg2 = fields[0];
                            // Schluessel aus Spalte 70 ueberschreibt den Belegnamen, nur ohne BMD-Zielsystem.
                            string belegSchluessel = fields.Length > 69 ? (fields[69]?.Trim() ?? string.Empty) : string.Empty;
                            // In the BMD case the BelegName set from the document index above is
                            // kept; otherwise a non-empty key replaces any BelegName.
                            if (!istBmdZielSystem && !string.IsNullOrEmpty(belegSchluessel))
                            {
                                addisonBuchungssatz.BelegName = belegSchluessel;
                            }
                            break;
                        case "stripe standard":
                        // Stripe values read the sollKontoKlarna property for their debit account
                        // and set only Beleg1.
                        case "stripe":
                            addisonBuchungssatz.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoKlarna", buchungsdatum).ToString());
                            addisonBuchungssatz.Beleg1 = fields[0];
                            break;
                        case "shopify payments + paypal express checkout":
                        // All Shopify Payments variants, including mixes with PayPal, store credit
                        // and Google Pay, debit the sollKontoShopify account.
                        case "shopify payments":
                        case "shopify_payments  klarna":
                        case "shopify_payments, klarna":
                        case "klarna, shopify_payments":
                        case "paypal express checkout + shopify payments":
                        case "shopify payments + custom":
                        case "custom + shopify payments":
                        case "shopify_payments":
                        case "shopify_payments  barzahlung":
                        case "shopify_payments barzahlung":
                        case "vorkasse(banküberweisung)  shopify_payments":
                        case "shopify_payments  vorkasse (banküberweisung)":
                        case "vorkasse (banküberweisung)  shopify_payments":
                        case "paypal  shopify_payments":
                        case "shopify_payments  paypal":
                        case "shopify payments + paypal":
                        case "shopify_payments paypal":
                        case "googlepay":
                        case "shopify store credit":
                        case "shopify payments + shopify store credit":
                        case "shopify store credit + shopify payments":
                        case "shopify store credit + paypal express checkout":
                        case "shopify payments + shopify store credit + paypal express checkout":
                        case "shopify store credit + shopify payments + paypal express checkout":
                            addisonBuchungssatz.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoShopify", buchungsdatum).ToString());
                            addisonBuchungssatz.Beleg1 = fields[0];
                            break;
                        case "paypal express checkout":
                        case "custom + paypal express checkout":
                        case "paypal":
                        case "vorkasse (banküberweisung)  paypal":
                        case "paypal payments":
                        case "paypal express checkout + paypal":
                        case "paypal checkout":
                            addisonBuchungssatz.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoPaypal", buchungsdatum).ToString());
                            addisonBuchungssatz.Beleg1 = fields[0];
                            break;
                        case "manual":
                        case "custom + manual":
                        case "barzahlung  manual":
                        case "vorkasse (banküberweisung)  manual":
                            // Manual payments read the SollKontoCardMarket property.
                            addisonBuchungssatz.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("SollKontoCardMarket", buchungsdatum).ToString());
                            addisonBuchungssatz.Beleg1 = fields[0];
                            break;
                        case "vorkasse (banküberweisung)":
                        case "vorkasse (banküberweisung)  barzahlung":
                        case "vorkasse":
                            addisonBuchungssatz.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoRechnung", buchungsdatum).ToString());
                            addisonBuchungssatz.Beleg1 = fields[0];
                            break;
                        case "cash":
                        case "barzahlung":
                            // Cash uses the same generic sollKonto property as an empty payment
                            // method.
                            addisonBuchungssatz.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKonto", buchungsdatum).ToString());
                            addisonBuchungssatz.Beleg1 = fields[0];
                            break;
                        case "mollie - ideal in3  paypal":
                        case "mollie - riverty":
                        case "mollie - riverty  mollie - ideal in3  vorkasse (banküberweisung)":
                        case "mollie - credit card  shopify_payments":
                        case "mollie - cards":
                        case "mollie - sepa bank transfer":
                        case "mollie - ideal":
                        case "mollie - bancontact":
                        case "mollie - billie":
                        case "mollie - eps":
                        case "mollie - przelewy24":
                            addisonBuchungssatz.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("SollKontoMollie", buchungsdatum).ToString());
                            addisonBuchungssatz.Beleg1 = fields[0];
                            break;
                        default:
                            // Any text not listed, even one that differs only in spacing, stops
                            // the import of the whole file; earlier rows remain in
                            // Daten.AddisonBuchungen.
                            InnerLog("Der Sachverhalt " + fields[50].Trim() + " in " + _parser.AktuelleDatei.DateiNameOriginal + " wurde nicht programmiert. Datei wird uebersprungen.", FehlerArten.Kuerzung);
                            _dateiUebersprungen = true;
                            return;
                    }

                    // Habenseite ueber den gemeinsamen Ermittler.
                    string shopifyLieferlandIso = fields.Length > 45 ? (fields[45]?.Trim() ?? string.Empty) : string.Empty;
                    // Example: "AT" in column 45 picks Austria if it is listed; an unknown or
                    // empty code falls back to the client's country and then to DE, and Single
                    // throws if there is no DE.
                    Land shopifyLieferland = AlleLaender.SingleOrDefault(l => l.IsoCode2 == shopifyLieferlandIso)
                                          ?? mandantLand                                          // Fallback: Heimatland des Mandanten
                                          ?? AlleLaender.Single(l => l.IsoCode2 == "DE");
                    // Herkunftsland ist das Heimatland des Mandanten.
                    Land herkunftLand = mandantLand ?? AlleLaender.Single(l => l.IsoCode2 == "DE");

                    // Steuersatz aus der Steuerzeile (Spalte 65) parsen.
                    decimal habenSteuersatz = 0;
                    string shopifyMehrwertsteuerZeile = fields.Length > 64 ? (fields[64]?.Trim() ?? string.Empty) : string.Empty;
                    // The first number followed by "%" is taken, e.g. "MwSt 19% 3,19" gives "19"
                    // and "USt 7.7 %" gives "7.7".
                    Match steuersatzMatch = Regex.Match(shopifyMehrwertsteuerZeile, @"(\d+[,.]?\d*)\s*%");
                    if (steuersatzMatch.Success)
                    {
                        // The dot is made a comma for de-DE, so "7.7" is read as 7.7; with no
                        // match or a failed parse the rate stays 0.
                        decimal.TryParse(steuersatzMatch.Groups[1].Value.Replace(".", ","),
                            NumberStyles.Any, CultureInfo.GetCultureInfo("de-DE"), out habenSteuersatz);
                    }

                    // The credit side is completed from the rate, the delivery country and the
                    // origin country, with an empty string as the last argument.
                    HabenErmittler.ErgaenzeHabenseite(
                        addisonBuchungssatz,
                        habenSteuersatz,
                        shopifyLieferland,
                        herkunftLand,
                        string.Empty);

                    // Each row adds exactly one record, and nothing is merged across rows of the
                    // same order.
                    ausgabeListe.Add(addisonBuchungssatz);
                    if (ausgabeListe.Count > 0)
                    {
                        Daten.AddisonBuchungen.AddRange(ausgabeListe);
                    }
                }
            }
        }
    }
}
