/*
 * Turns a delimited eBay payments export into Addison booking records and DATEV booking-batch
 * entries. The constructor reads the whole file first and then calls the inherited DATEV creation
 * step, but only if reading did not set the skip flag. For each row the reader parses the date,
 * checks that a fiscal year exists for it, and branches on the transaction type in column 1.
 * Depending on the type it builds one booking, or a main booking plus a fee counterpart, and
 * appends the non-zero ones to the shared Daten lists. An invalid date, a missing fiscal year, an
 * empty document number or an unknown type stops reading at that row and marks the file as
 * skipped, while rows appended earlier stay in Daten.
 */
using System.Collections.Generic;
using Microsoft.VisualBasic.FileIO;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Ralvitix.LogikCS;
using System.Linq;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi;

namespace Ralvitix.LogikCS.Konverter
{
	public class EbayZahlungen : DatevBase, IReaderBase
	{
		//http://pages.ebay.de/seller_information/payments/releasefundsandfacilitypaymentearnings.html

		#region Objekte, Variablen, Eigenschaften

		private bool _dateiUebersprungen = false;

		#endregion

		/// <summary>
		/// Reading happens inside the constructor, so a new instance already holds its parsed data;
		/// DATEV data is produced only when no row caused the file to be skipped.
		/// </summary>
		public EbayZahlungen(vFirmenZuParser parser) : base(parser)
		{
			InnerReadFromFile();

			if (!_dateiUebersprungen)
				InnerDatevDatenErstellen();
		}

		public void InnerReadFromFile()
		{
			var _land = new Land();
			// The booking key depends on the customer id: 129046 gives "9", 129027 gives an empty
			// key, and every other customer gets "401". It is applied only to fee-type bookings
			// whose account lookup reports the flag as true.
			var buchungsschluessel = _parser.FirmenKundenId == 129046 ? "9" : _parser.FirmenKundenId == 129027 ? string.Empty : "401";

			// The cleaned content's underlying stream, not the raw file, is what the field parser
			// reads, using the encoding configured on the parser.
			var bereinigterInhalt = ToolsAllgemein.CleanDateiInhalt(_parser, "~~");
			using (var objReader = new TextFieldParser(bereinigterInhalt.BaseStream, _parser.Encoding))
			{
				objReader.TextFieldType = FieldType.Delimited;
				// The field delimiter comes from the parser configuration, so the same reader
				// handles exports with different separators.
				objReader.Delimiters = new[] { _parser.ParserTrenner };

				// Single forward pass; each record is handled on its own and can add zero, one or
				// two bookings.
				while (!objReader.EndOfData)
				{
					//Da eBay pro positive Zeile 1-2 negative Zeilen zu der Positiven braucht gibt es 2 Buchungssätze in diesem Objekt.
					var buchungen = new List<AddisonBuchungssatz>();
					// New booking objects are created for every row, so no account, key or
					// sub-account set for an earlier row carries over; the second object is used
					// only by the sale and refund cases.
					var buchungSaleEbay = new AddisonBuchungssatz();
					var buchungKostenEbay = new AddisonBuchungssatz();


					var zeile = objReader.ReadFields();

					//Format Datum YYYY-MM-DD

					var datumText = (zeile.Length == 0 ? string.Empty : zeile[0]?.Trim()) ?? string.Empty;
					bool success = false;
					// DatumParsen reports success through the ref flag instead of throwing; the
					// culture passed in is "de-DE".
					var datum = Ralvitix.LogikCS.Tools.DatumsHelfer.DatumParsen(datumText, ref success, _parser, "de-DE");
					// Any row whose first field does not parse ends reading for the whole file,
					// not just that row.
					if (!success)
					{
						InnerLog("Ungültiges Datum '" + datumText + "' in " + _parser.AktuelleDatei.DateiNameOriginal + ". Datei wird uebersprungen.", FehlerArten.Warnung);
						_dateiUebersprungen = true;
						return;
					}

					// A date that falls outside every configured fiscal year also aborts the file,
					// because account lookups below are made per date.
					if (!_kontenErmittler.HatWirtschaftsjahr(datum))
					{
                        InnerLog(string.Format("Kein Wirtschaftsjahr für das Datum {0:dd.MM.yyyy} in {1}. Kunde: {2} (Id: {3}, {4}). Datei wird übersprungen.",
                            datum, _parser.AktuelleDatei.DateiNameOriginal, _parser.AktuelleDatei.FirmenKunden.KundenNummer, _parser.FirmenKundenId, _parser.FirmenKundenKurzbezeichnung), FehlerArten.Warnung);
                        _dateiUebersprungen = true;
						return;
					}

                    // The type is converted to UTF-8, trimmed and lowercased before matching, so
                    // "Sale", " SALE " and "sale" all reach the same case.
                    switch (Strings.KonvertiereZuUtf8(zeile[1]).Trim().ToLower())
                    {
                        case "sale":
							//hier kommen die positiven Beträge (Verkauf von Waren)

                            buchungSaleEbay.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_ebay", datum).ToString();
                            buchungSaleEbay.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoEbay", datum).ToString());

							buchungSaleEbay.Beleg1VonLinksNachRechtsAusgeben = true;
							// Document number fallback: use column 12 if the row has it and it is
							// non-empty, otherwise column 2 if non-empty, otherwise column 11.
							// Example: a 12-field row with an empty column 2 takes column 11.
							buchungSaleEbay.Beleg1 = (!string.IsNullOrEmpty(zeile.Length > 12 ? zeile[12] : null)) ? zeile[12] : string.IsNullOrEmpty(zeile[2]) ? zeile[11] : zeile[2];
							buchungSaleEbay.Beleg2 = string.Empty;

							buchungSaleEbay.BelegDatum = datum.ToString("dd.MM.yyyy");
							buchungSaleEbay.BuchungsDatum = datum.ToString("dd.MM.yyyy");
							// Dots are replaced with commas before decimal.Parse, which uses the
							// current culture, so "12.50" becomes 12.50 only where comma is the
							// decimal separator. Sale amounts keep the sign from the file.
							buchungSaleEbay.Betrag = decimal.Parse(zeile[6].Replace(".", ","));
							buchungSaleEbay.Waehrung = zeile[5];
							// Reading column 13 here means a sale row needs at least 14 fields;
							// shorter rows throw.
							buchungSaleEbay.Buchungstext = "Typ: " + zeile[1] + ", " +
														   "Bestellnummer: " + zeile[2] + ", " +
														   "Beschreibung: " + zeile[13];

							if (buchungSaleEbay.Beleg1 == string.Empty)
							{
								InnerLog("Die TransaktionsId ist leer bei " + zeile[3] + " in " + _parser.AktuelleDatei.DateiNameOriginal + ". Datei wird uebersprungen.", FehlerArten.Warnung);
								_dateiUebersprungen = true;
								return;
							}



							//Hier jetzt die negativen zugehörigen Beträge
							var provision = _kontenErmittler.GetKontoMitSpezifischemFallback("Verkaufsprovision_eBay", "Gebühren", datum, out var isProvisionSachverhaltsbezogen);
							buchungKostenEbay.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_ebay", datum).ToString();
							buchungKostenEbay.HabenKonto = provision.ToString();
							if (isProvisionSachverhaltsbezogen)
							{
								buchungKostenEbay.Buchungsschluessel = buchungsschluessel;
							}
							else
							{
								buchungKostenEbay.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_ebay", datum).ToString();
							}
							
                            // The fee booking always takes its document number from column 11,
                            // unlike the refund case, which prefers column 2.
                            buchungKostenEbay.Beleg1 = zeile[11];
                            buchungKostenEbay.Beleg2 = string.Empty;

                            buchungKostenEbay.BelegDatum = datum.ToString("dd.MM.yyyy");
                            buchungKostenEbay.BuchungsDatum = datum.ToString("dd.MM.yyyy");
                            // The fee from column 7 is negated, so "1.20" becomes -1.20 against
                            // the positive sale amount.
                            buchungKostenEbay.Betrag = decimal.Parse(zeile[7].Replace(".", ",")) * decimal.MinusOne;
                            buchungKostenEbay.Waehrung = zeile[5];
                            // This text reads Beleg1 and Betrag from the sale booking, so it must
                            // be built after that booking is filled.
                            buchungKostenEbay.Buchungstext = "Kosten aus " + buchungSaleEbay.Beleg1 + ", Betrag: " + buchungSaleEbay.Betrag;

							if (buchungKostenEbay.Beleg1 == string.Empty)
							{
								InnerLog("Die TransaktionsId ist leer bei " + zeile[3] + " in " + _parser.AktuelleDatei.DateiNameOriginal + ". Datei wird uebersprungen.", FehlerArten.Warnung);
								_dateiUebersprungen = true;
								return;
							}

							// The fee booking is added to the list before the sale booking, so in
							// the Daten lists a fee always comes before its sale.
							if (buchungKostenEbay.Betrag != 0)
							{
								//Erst bei != null, da es auch Buchungen ohne "Performance-Ad-Fee" gibt, bzw. diese auch 0 sein können.
								buchungen.Add(buchungKostenEbay);
							}
							break;
                        case "refund":
							//hier kommen die positiven Beträge (Verkauf von Waren)
							//vom selben Buchungstext als normaler Verkauf (Ich kenne leider keine andere Art das zu erkennen...)


                            buchungSaleEbay.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_ebay", datum).ToString();
                            buchungSaleEbay.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoEbay", datum).ToString());

							buchungSaleEbay.Beleg1 = (!string.IsNullOrEmpty(zeile.Length > 12 ? zeile[12] : null)) ? zeile[12] : string.IsNullOrEmpty(zeile[2]) ? zeile[11] : zeile[2];
							buchungSaleEbay.Beleg2 = string.Empty;

							buchungSaleEbay.BelegDatum = datum.ToString("dd.MM.yyyy");
							buchungSaleEbay.BuchungsDatum = datum.ToString("dd.MM.yyyy");
							buchungSaleEbay.Betrag = decimal.Parse(zeile[6].Replace(".", ",")) * decimal.MinusOne;
							buchungSaleEbay.Waehrung = zeile[5];
							// The refund text reads column 14, so refund rows need at least 15
							// fields.
							buchungSaleEbay.Buchungstext = "Typ: " + zeile[1] + ", " +
														   "Bestellnummer: " + zeile[2] + ", " +
														   "Referenznummer: " + zeile[14];

							if (buchungSaleEbay.Beleg1 == string.Empty)
							{
								InnerLog("Die TransaktionsId ist leer bei " + zeile[3] + " in " + _parser.AktuelleDatei.DateiNameOriginal + ". Datei wird uebersprungen.", FehlerArten.Warnung);
								_dateiUebersprungen = true;
								return;
							}


							//Hier jetzt die negativen zugehörigen Beträge
							var kontoProvision = _kontenErmittler.GetKontoMitSpezifischemFallback("Verkaufsprovision_eBay", "Gebühren", datum, out var isKontoProvisionSachverhaltsbezogen);
                            buchungKostenEbay.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_ebay", datum).ToString();
							buchungKostenEbay.HabenKonto = kontoProvision.ToString();
							if (isKontoProvisionSachverhaltsbezogen)
							{
								buchungKostenEbay.Buchungsschluessel = buchungsschluessel;
							}
							else
							{
								buchungKostenEbay.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_ebay", datum).ToString();
							}
							
                            // For refund fees the document number is column 2, falling back to
                            // column 11 when it is empty.
                            buchungKostenEbay.Beleg1 = string.IsNullOrEmpty(zeile[2]) ? zeile[11] : zeile[2];
                            buchungKostenEbay.Beleg2 = string.Empty;

                            buchungKostenEbay.BelegDatum = datum.ToString("dd.MM.yyyy");
                            buchungKostenEbay.BuchungsDatum = datum.ToString("dd.MM.yyyy");
							// Here the fee from column 7 keeps its sign, while the sale-side
							// amount is negated, which mirrors the signs used in the sale case.
							buchungKostenEbay.Betrag = decimal.Parse(zeile[7].Replace(".", ","));
                            buchungKostenEbay.Waehrung = zeile[5];
                            // The "Kosten" value written into the text is the negated refund
                            // amount from the main booking, not the fee itself.
                            buchungKostenEbay.Buchungstext = string.Format("Typ: {0}, Bestellnummer: {1}, Referenznummer: {2}, Kosten: {3}", zeile[1], zeile[2], zeile[14], buchungSaleEbay.Betrag);

							if (buchungKostenEbay.Beleg1 == string.Empty)
							{
								InnerLog("Die TransaktionsId ist leer bei " + zeile[3] + " in " + _parser.AktuelleDatei.DateiNameOriginal + ". Datei wird uebersprungen.", FehlerArten.Warnung);
								_dateiUebersprungen = true;
								return;
							}
							
                            if (buchungKostenEbay.Betrag != 0)
                            {
								//Erst bei != null, da es auch Buchungen ohne "Performance-Ad-Fee" gibt, bzw. diese auch 0 sein können.
								buchungen.Add(buchungKostenEbay);
                            }
                            break;
                        case "non_sale_charge":
							//hier kommen die positiven und negativen Beträge für Gebühren (zusätztliche Fotos, usw)


							//Gegenbuchung 
							var gebuehren = _kontenErmittler.GetKontoMitSpezifischemFallback("Gebuehren_eBay", "Gebühren", datum, out var isGebuehrenSachverhaltsbezogen);
							buchungSaleEbay.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_ebay", datum).ToString();
							buchungSaleEbay.HabenKonto = gebuehren.ToString();
							if (isGebuehrenSachverhaltsbezogen)
							{
								buchungSaleEbay.Buchungsschluessel = buchungsschluessel;
							}
							else
								buchungSaleEbay.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_ebay", datum).ToString();
							
                            // The document number is column 2, falling back to column 14 when
                            // column 2 is empty.
                            buchungSaleEbay.Beleg1 = (string.IsNullOrEmpty(zeile[2]) ? zeile[14] : zeile[2]);
                            buchungSaleEbay.Beleg2 = string.Empty;

                            buchungSaleEbay.BelegDatum = datum.ToString("dd.MM.yyyy");
                            buchungSaleEbay.BuchungsDatum = datum.ToString("dd.MM.yyyy");
							// Non-sale charges take their amount from column 4, not column 6, and
							// negate it.
							buchungSaleEbay.Betrag = decimal.Parse(zeile[4].Replace(".", ",")) * decimal.MinusOne;
							buchungSaleEbay.Waehrung = zeile[5];
							buchungSaleEbay.Buchungstext = "Typ: " + zeile[1] + " | Referenznummer: " + zeile[14] + " | Einstellgebühr: " + zeile[13] + " | TransaktionsID: " + zeile[11];
							break;
                        case "credit":
							//hier kommen die positiven und negativen Beträge für Kreditnachlässe von eBay, wenn was schief gegangen ist

							    
							buchungSaleEbay.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_ebay", datum).ToString();
							buchungSaleEbay.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoEbay", datum).ToString());

                            // Same fallback chain as a sale, except that the last fallback is
                            // column 14 instead of column 11.
                            buchungSaleEbay.Beleg1 = (!string.IsNullOrEmpty(zeile.Length > 12 ? zeile[12] : null)) ? zeile[12] : string.IsNullOrEmpty(zeile[2]) ? zeile[14] : zeile[2];
                            buchungSaleEbay.Beleg2 = string.Empty;

                            buchungSaleEbay.BelegDatum = datum.ToString("dd.MM.yyyy");
                            buchungSaleEbay.BuchungsDatum = datum.ToString("dd.MM.yyyy");
							buchungSaleEbay.Betrag = decimal.Parse(zeile[6].Replace(".", ",")) * decimal.MinusOne;
							buchungSaleEbay.Waehrung = zeile[5];
                            buchungSaleEbay.Buchungstext = "Typ: " + zeile[1] + " | Referenznummer: " + zeile[14] + " | Einstellgebühr: " + zeile[13] + " | TransaktionsID: " + zeile[11];

                            if (buchungSaleEbay.Beleg1 == string.Empty)
                            {
                                InnerLog("Die TransaktionsId ist leer bei " + zeile[3] + " in " + _parser.AktuelleDatei.DateiNameOriginal + ". Datei wird uebersprungen.", FehlerArten.Warnung);
                                _dateiUebersprungen = true;
                                return;
                            }

                            break;
						case "dispute":
							//hier kommen die positiven und negativen Beträge für payPal_einbehalt, wenn was schief gegangen ist

							buchungSaleEbay.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_ebay", datum).ToString();
							buchungSaleEbay.HabenKonto = _kontenErmittler.GetKontoByProperty("Paypal_Einbehalt", datum).ToString();
							buchungSaleEbay.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_ebay", datum).ToString();

							buchungSaleEbay.Beleg1 = (string.IsNullOrEmpty(zeile[2]) ? zeile[14] : zeile[2]);
							buchungSaleEbay.Beleg2 = string.Empty;

							buchungSaleEbay.BelegDatum = datum.ToString("dd.MM.yyyy");
							buchungSaleEbay.BuchungsDatum = datum.ToString("dd.MM.yyyy");
							buchungSaleEbay.Betrag = decimal.Parse(zeile[6].Replace(".", ",")) * decimal.MinusOne;
							buchungSaleEbay.Waehrung = zeile[5];
							buchungSaleEbay.Buchungstext = "Typ: " + zeile[1] + " | Referenznummer: " + zeile[14] + " | Einstellgebühr: " + zeile[13] + " | TransaktionsID: " + zeile[11];

							if (buchungSaleEbay.Beleg1 == string.Empty)
							{
								InnerLog("Die TransaktionsId ist leer bei " + zeile[3] + " in " + _parser.AktuelleDatei.DateiNameOriginal + ". Datei wird uebersprungen.", FehlerArten.Warnung);
								_dateiUebersprungen = true;
								return;
							}

							break;
						case "payout": //vorher payment

							//hier gehen die Banktransits Buchungen (vom Ebaykonto zum Bankkonto)
							var banktransit = _kontenErmittler.GetKontoMitSpezifischemFallback("Banktransit_eBay", "Banktransit", datum, out var isBanktransit);
                            buchungSaleEbay.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_ebay", datum).ToString();
							buchungSaleEbay.HabenKonto = banktransit.ToString();
							if(!isBanktransit)
								buchungSaleEbay.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_ebay", datum).ToString();

							buchungSaleEbay.Beleg1 = zeile[14];
							// Beleg2 comes from column 19, so payout rows need at least 20 fields.
							buchungSaleEbay.Beleg2 = zeile[19];

							buchungSaleEbay.BelegDatum = datum.ToString("dd.MM.yyyy");
							buchungSaleEbay.BuchungsDatum = datum.ToString("dd.MM.yyyy");
							// The payout amount comes from column 4 and is negated.
							buchungSaleEbay.Betrag = decimal.Parse(zeile[4].Replace(".", ",")) * decimal.MinusOne;
                            buchungSaleEbay.Waehrung = zeile[5];
							buchungSaleEbay.Buchungstext = "Typ: " + zeile[1] + " | Referenznummer: " + zeile[14] + " | Einstellgebühr: " + zeile[13] + " | TransaktionsID: " + zeile[11];
							break;
                        case "transfer": //eBay Capital

							//hier gehen die Banktransits Buchungen (vom Ebaykonto zum Bankkonto)
							var banktransitEbay = _kontenErmittler.GetKontoMitSpezifischemFallback("Banktransit_eBay", "Banktransit", datum, out var isBanktransitEbay);
                            buchungSaleEbay.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_ebay", datum).ToString();
							buchungSaleEbay.HabenKonto = banktransitEbay.ToString();
							if (!isBanktransitEbay)
								buchungSaleEbay.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_ebay", datum).ToString();
                            // Transfers take Beleg1 from column 11 and keep the column 4 amount's
                            // sign, so they differ from payouts in both document number and sign.
                            buchungSaleEbay.Beleg1 = zeile[11];
                            buchungSaleEbay.Beleg2 = zeile[19];
                            buchungSaleEbay.BelegDatum = datum.ToString("dd.MM.yyyy");
                            buchungSaleEbay.BuchungsDatum = datum.ToString("dd.MM.yyyy");
                            buchungSaleEbay.Betrag = decimal.Parse(zeile[4].Replace(".", ","));
							buchungSaleEbay.Waehrung = zeile[5];
							buchungSaleEbay.Buchungstext = "Typ: " + zeile[1] + " | TransaktionsID: " + zeile[11] + " | Notiz: " + zeile[13];
							break;
                        default:
							//hier landet alles andere was ich noch nicht programmiert und bewusst so belassen habe

							var meldung = "Der Sachverhalt " + Strings.KonvertiereZuUtf8(zeile[1]).Trim().ToLower() + " in " + _parser.AktuelleDatei.DateiNameOriginal + " wurde nicht programmiert. Datei wird uebersprungen.";
							InnerLog(meldung, FehlerArten.Warnung);
							_dateiUebersprungen = true;
							return;
                    }

                    //Buchungen mit Betrag 0 ueberspringen: sonst entstehen
                    //3 Buchungssaetze statt 2. Buchungssaetze mit einem Betrag
                    //von 0 duerfen nicht in die Buchungsstapel eingefuegt werden.
                    if (buchungSaleEbay.Betrag == 0)
                    {
                        InnerLog("Betrag 0 übersprungen: Typ '" + zeile[1] + "', Datum " + datumText + ", Datei " + _parser.AktuelleDatei.DateiNameOriginal + ".", Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations.FehlerArten.Info);
                    }
                    else
                    {
                        buchungen.Add(buchungSaleEbay);
                        if (buchungen.Count > 0)
                        {
                            // The batch entries, Addison bookings and dates are appended in the
                            // same order, so matching indices in the three Daten lists refer to
                            // the same booking. The dates are parsed back from the "dd.MM.yyyy"
                            // document date using "de".
                            Daten.Buchungsstapel.AddRange(buchungen.Select(p => p.DatevBuchungsstapel).ToArray());
                            Daten.AddisonBuchungen.AddRange(buchungen);
                            Daten.DatumsListe.AddRange(buchungen.Select(p => DatumsTools.TryParse(p.BelegDatum, "de")).ToArray());
                        }
                    }
                }
            }

		}
	}
}
