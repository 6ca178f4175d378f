/*
 * Converts a delimited Stripe balance export into Addison bookings: a main booking for each row's
 * amount and a second booking of the Stripe fee against the fees account whenever that fee
 * record's amount is not zero. Each row's date in column 3 is parsed and checked against a fiscal
 * year, then the type or status in column 23 selects accounts and document fields. Accepted
 * bookings go to Daten.Buchungsstapel as Datev records, to Daten.AddisonBuchungen and, as dates,
 * to Daten.DatumsListe. An unreadable date, a missing fiscal year or an unknown type stops reading
 * and sets the flag that keeps the constructor from building Datev data, while rows of the two
 * skipped statuses are simply left out.
 */
using Ralvitix.DataCS;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Import.Schnittstellen;

using Microsoft.VisualBasic.FileIO;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;


namespace Ralvitix.LogikCS.Konverter
{
	/// <summary>
	/// Creating an instance does all the work: the constructor reads the parser's current file and,
	/// unless reading stopped early, builds the Datev data from Daten.
	/// </summary>
	public class StripeZahlungen : DatevBase, IReaderBase
	{
		/// <summary>
		/// Set when an unusable row ends reading; bookings added to Daten before that row remain.
		/// </summary>
		private bool _dateiUebersprungen = false;

		/// <summary>
		/// Initializes a new instance of the <see cref="StripeZahlungen"/> class.
		/// </summary>
		/// <param name="parser">The parser.</param>
		public StripeZahlungen(vFirmenZuParser parser)
			 : base(parser)
		{
			InnerReadFromFile();
			if (!_dateiUebersprungen) InnerDatevDatenErstellen();
		}

		/// <summary>
		/// Inners the read from file.
		/// </summary>
		public void InnerReadFromFile()
		{
			var datei = ToolsAllgemein.CleanDateiInhalt(_parser, "~~");

			// The cleaned content is split by TextFieldParser with the parser's encoding and
			// separator, which also copes with quoted fields.
			using (var csvReader = new TextFieldParser(datei.BaseStream, _parser.Encoding))
			{
				csvReader.TextFieldType = FieldType.Delimited;
				csvReader.Delimiters = new string[] { _parser.ParserTrenner };


				while (!csvReader.EndOfData)
				{
					var buchungsstapelList = new List<AddisonBuchungssatz>();
					var belegDaten = new AddisonBuchungssatz();
					// Second record of the same row for the Stripe fee; it is only booked when its
					// amount ends up non-zero.
					var belegFooter = new AddisonBuchungssatz();
					var feld = csvReader.ReadFields();
					var datum = (feld.Length == 0 ? string.Empty : feld[3]?.Trim() ?? string.Empty);
					DateTime dateValue;
					bool ok = false;
					// DatumsHelfer reports success through ok; a row without fields gives an empty
					// date string.
					dateValue = Tools.DatumsHelfer.DatumParsen(datum, ref ok, _parser, "de-DE");

					if (!ok)
					{
						InnerLog(
							 $"Ungültiges Datum '{datum}' in {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.",
							 FehlerArten.Error
						);
						_dateiUebersprungen = true;
						return;
					}

					if (!_kontenErmittler.HatWirtschaftsjahr(dateValue))
					{
						InnerLog(
							 $"Kein Wirtschaftsjahr für das Datum {dateValue:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. Kunde: {_parser.AktuelleDatei.FirmenKunden.KundenNummer} (Id: {_parser.FirmenKundenId}, {_parser.FirmenKundenKurzbezeichnung}). Datei wird übersprungen.",
							 FehlerArten.Error
						);
						_dateiUebersprungen = true;
						return;
					}

					belegDaten.BuchungsDatum = dateValue.ToString("dd.MM.yyyy");
					belegDaten.BelegDatum = dateValue.ToString("dd.MM.yyyy");

					belegDaten.Waehrung = feld[7].ToUpper();
					// The text joins the description from column 8, the fee from column 9 with the
					// currency from column 7, and the id from column 0.
					belegDaten.Buchungstext = "Beschreibung: " + feld[8] + ", Rückzahlung Gebühr " + feld[9] + " " + feld[7] + ", Transaktions - Id: " + feld[0] + " Unique - Id: " + feld[0];

					belegFooter.BuchungsDatum = dateValue.ToString("dd.MM.yyyy");
					belegFooter.BelegDatum = dateValue.ToString("dd.MM.yyyy");

					belegFooter.Beleg1 = feld[25];
					belegFooter.Beleg2 = feld[0];
					belegFooter.Waehrung = feld[7].ToUpper();
					belegFooter.Buchungstext = "Beschreibung: " + feld[8] + ", Rückzahlung Gebühr " + feld[9] + " " + feld[7] + ", Transaktions - Id: " + feld[0] + " Unique - Id: " + feld[0]; ;


					// The value is UTF-8 converted, trimmed and lower-cased before matching, so
					// every case label must be lower case.
					switch (Strings.KonvertiereZuUtf8(feld[23]).Trim().ToLower())
					{



						case "requires_payment_method":
							{
								// Rows still waiting for a payment method produce no booking at
								// all.
								continue;
							}
						case "payout":
						case "bank_account":
							// Payouts book from the Stripe bank account to the transit account;
							// the fee record gets no amount in this branch.
							belegDaten.Beleg1 = feld[25];
							belegDaten.Beleg2 = feld[0];
							belegDaten.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_Stripe", dateValue).ToString();
							belegDaten.HabenKonto = _kontenErmittler.GetKontoByProperty("Banktransit", dateValue).ToString();
							belegDaten.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_Stripe", dateValue).ToString();


							// The dot becomes a comma before parsing, so "25.00" is read as
							// "25,00" under the current culture.
							belegDaten.Betrag = decimal.Parse(feld[2].Replace(".", ","));
							break;
						case "paid":
						case "card, link":
						case "payment":
						case "charge":
							belegDaten.Beleg1 = feld[25];
							// Beleg2 is the first whole word of exactly five letters or digits in
							// the description, upper-cased; for "Bestellung 10042" that is
							// "10042", and without a match it is empty.
							belegDaten.Beleg2 = System.Text.RegularExpressions.Regex.Match((feld[8]?.ToString() ?? string.Empty), @"\b([A-Z0-9]{5})\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase).ToString().ToUpperInvariant();
							belegDaten.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_Stripe", dateValue).ToString();
							belegDaten.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoStripe", dateValue).ToString());

							belegDaten.Betrag = decimal.Parse(feld[2].Replace(".", ","));

							belegFooter.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_Stripe", dateValue).ToString();
							belegFooter.HabenKonto = _kontenErmittler.GetKontoByProperty("Gebühren", dateValue).ToString();
							belegFooter.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_Stripe", dateValue).ToString();

							// The fee from column 9 is negated, so a fee of "0.50" becomes -0.50,
							// booked from Bank_Stripe to Gebühren.
							belegFooter.Betrag = decimal.Parse(feld[9].Replace(".", ",")) * decimal.MinusOne;


							break;

						case "transfer":
							// Transfers take the first document field from column 1 instead of
							// column 25; the rest matches the payment branch.
							belegDaten.Beleg1 = feld[1]; 
							belegDaten.Beleg2 = System.Text.RegularExpressions.Regex.Match((feld[8]?.ToString() ?? string.Empty), @"\b([A-Z0-9]{5})\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase).ToString().ToUpperInvariant();
							belegDaten.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_Stripe", dateValue).ToString();
							belegDaten.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoStripe", dateValue).ToString());

							belegDaten.Betrag = decimal.Parse(feld[2].Replace(".", ","));

							belegFooter.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_Stripe", dateValue).ToString();
							belegFooter.HabenKonto = _kontenErmittler.GetKontoByProperty("Gebühren", dateValue).ToString();
							belegFooter.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_Stripe", dateValue).ToString();

							belegFooter.Betrag = decimal.Parse(feld[9].Replace(".", ",")) * decimal.MinusOne;


							break;

						case "refunded":
						case "payment_refund":
						case "refund":
							// Refunds append "-GS" to the order code for the first field, so
							// "10042" gives "10042-GS", and keep the bare code as second field;
							// the amount in column 2 is taken as it stands.
							belegDaten.Beleg1 = System.Text.RegularExpressions.Regex.Match((feld[8]?.ToString() ?? string.Empty), @"\b([A-Z0-9]{5})\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase).ToString().ToUpperInvariant() + "-GS";

							belegDaten.Beleg2 = System.Text.RegularExpressions.Regex.Match((feld[8]?.ToString() ?? string.Empty), @"\b([A-Z0-9]{5})\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase).ToString().ToUpperInvariant();
							belegDaten.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_Stripe", dateValue).ToString();
							belegDaten.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoStripe", dateValue).ToString());




							belegDaten.Betrag = decimal.Parse(feld[2].Replace(".", ","));

							belegFooter.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_Stripe", dateValue).ToString();
							belegFooter.HabenKonto = _kontenErmittler.GetKontoByProperty("Gebühren", dateValue).ToString();
							belegFooter.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_Stripe", dateValue).ToString();
							belegFooter.Betrag = decimal.Parse(feld[9].Replace(".", ",")) * decimal.MinusOne;
							break;

						case "adjustment":
						case "adjustments":
							// Adjustments sind häufig ± bezogen auf frühere Transaktionen/Refunds usw.
							// Sachlich: wir können es nicht 1:1 einer Rechnung zuordnen.
							var amount = decimal.Parse(feld[2].Replace(".", ","));

							// Both branches book the amount unchanged; only the fee sign differs:
							// for an amount of zero or more a fee of 0.30 becomes -0.30, for a
							// negative amount it stays 0.30.
							if (amount >= 0)
							{
								belegDaten.Beleg1 = feld[25];
								belegDaten.Beleg2 = feld[0];
								belegDaten.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_Stripe", dateValue).ToString();
								belegDaten.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoStripe", dateValue).ToString());
								belegDaten.Betrag = amount;

								belegFooter.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_Stripe", dateValue).ToString();
								belegFooter.HabenKonto = _kontenErmittler.GetKontoByProperty("Gebühren", dateValue).ToString();
								belegFooter.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_Stripe", dateValue).ToString();

								belegFooter.Betrag = decimal.Parse(feld[9].Replace(".", ",")) * decimal.MinusOne;
							}

							else
							{
								belegDaten.Beleg1 = feld[25];
								belegDaten.Beleg2 = feld[0];
								belegDaten.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_Stripe", dateValue).ToString();
								belegDaten.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoStripe", dateValue).ToString());
								belegDaten.Betrag = amount;

								belegFooter.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_Stripe", dateValue).ToString();
								belegFooter.HabenKonto = _kontenErmittler.GetKontoByProperty("Gebühren", dateValue).ToString();
								belegFooter.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_Stripe", dateValue).ToString();

								belegFooter.Betrag = decimal.Parse(feld[9].Replace(".", ","));
							}
							break;
						case "stripe_fee":
							// Fee rows use column 25 as document number when it is filled and
							// otherwise the id from column 0, and book column 2 between
							// Bank_Stripe and Gebühren.
							belegDaten.Beleg1 = string.IsNullOrEmpty(feld[25]) ? feld[0] : feld[25];
							belegDaten.Beleg2 = feld[0];
							belegDaten.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_Stripe", dateValue).ToString();
							belegDaten.HabenKonto = _kontenErmittler.GetKontoByProperty("Gebühren", dateValue).ToString();
							belegDaten.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_Stripe", dateValue).ToString();

							belegDaten.Betrag = decimal.Parse(feld[2].Replace(".", ","));
							break;
						case "failed": // Stripe schreibt häufig payout-Zeilen als "failed" und die Transfers sind die echten Zahlungen.
							{

								// überspringen, weil sie sonst doppelt wären
								continue;
							}
						default:
							// Any other type stops reading the file; bookings from earlier rows
							// stay in Daten.
							InnerLog(
								 "Der Sachverhalt " + feld[23].Trim() + " in " + _parser.AktuelleDatei.DateiNameOriginal + " wurde nicht programmiert. Datei wird uebersprungen.",
								 FehlerArten.Error
							);
							_dateiUebersprungen = true;
							return;
					}

					// A zero main amount drops the whole row, including its fee booking.
					if (belegDaten.Betrag == 0) continue;

					buchungsstapelList.Add(belegDaten);


					if (belegFooter.Betrag != 0)
					{
						buchungsstapelList.Add(belegFooter);
					}

					if (buchungsstapelList.Count > 0)
					{
						// The three lists are filled in step: one Datev record per Addison
						// booking, and one date per booking parsed back from its dd.MM.yyyy
						// document date.
						Daten.Buchungsstapel.AddRange(buchungsstapelList.Select(p => p.DatevBuchungsstapel).ToArray());
						Daten.AddisonBuchungen.AddRange(buchungsstapelList);

						Daten.DatumsListe.AddRange(
							 buchungsstapelList.Select(p => DatumsTools.TryParse(p.BelegDatum, "de")).ToArray()
						);

					}
				}

			}

		}


	}
}
