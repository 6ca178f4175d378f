/*
 * Converts a delimited Shopware revenue export into Addison booking records, one per row, which
 * the constructor passes on to the Datev step unless reading stopped early. Each row's date is
 * parsed and checked against a fiscal year, the payment method in column 13 selects the debit
 * account, and HabenErmittler fills the credit side from column 4, the receiving and shipping
 * countries and the customer's VAT id. When the target system is BMD, document numbers are looked
 * up among the file's queue entries so that a PDF can be linked through the export's document
 * index. An unreadable date, a missing fiscal year or an unknown payment method stops reading and
 * sets a flag that suppresses the Datev step.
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

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;


namespace Ralvitix.LogikCS.Konverter
{
	/// <summary>
	/// Liest Shopware-Erlöse ein.
	/// </summary>
	public class ShopwareErloese : DatevBase, IReaderBase
	{
		/// <summary>
		/// Set when a row ends reading of the file; the constructor then skips
		/// InnerDatevDatenErstellen, while rows already added to Daten.AddisonBuchungen stay there.
		/// </summary>
		private bool _dateiUebersprungen = false;

		/// <summary>
		/// Initializes a new instance of the <see cref="ShopwareErloese"/> class.
		/// </summary>
		/// <param name="parser">The parser.</param>
		public ShopwareErloese(vFirmenZuParser parser)
			 : base(parser)
		{
			// Reading must run first, because it fills Daten and sets the skip flag that decides
			// whether Datev data is built at all.
			InnerReadFromFile();
			if (!_dateiUebersprungen) InnerDatevDatenErstellen();
		}

		/// <summary>
		/// Inners the read from file.
		/// </summary>
		public void InnerReadFromFile()
		{
			var datei = ToolsAllgemein.CleanDateiInhalt(_parser, "~~");
			// Maps a document key to the stored file name in the outgoing-documents folder; keys
			// compare without regard to case, and the map is only filled for BMD targets.
			var mappingBeleg1 = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

			var istBmd = InnerErmittleIstBmdZielSystem();
			if (istBmd)
			{
				try
				{
					var queueEntries = _entities.WarteschlangeBelege
						 .Where(b => b.WarteschlangeId == _parser.AktuelleDatei.Id)
						 .ToList();

					foreach (var e in queueEntries)
					{
						if (string.IsNullOrEmpty(e.Dateiname)) continue;

						// An entry keyed by the original file name without extension replaces any
						// earlier one for that key.
						if (!string.IsNullOrEmpty(e.DateinameOriginal))
							mappingBeleg1[Path.GetFileNameWithoutExtension(e.DateinameOriginal)] = e.Dateiname;

						// A document number only adds a key that is not yet present, so when both
						// kinds give the same key, the original-name entry takes precedence
						// whatever the order of the queue entries.
						if (!string.IsNullOrEmpty(e.BelegNummer) && !mappingBeleg1.ContainsKey(e.BelegNummer))
							mappingBeleg1[e.BelegNummer] = e.Dateiname;
					}
				}
				catch (Exception ex)
				{
					// A loading failure only logs a warning; keys collected before it are still
					// used, and rows without a key simply get no PDF.
					InnerLog($"ShopwareErloese: WarteschlangeBelege nicht ladbar: {ex.Message}", FehlerArten.Warning);
				}
			}

			using (var csvReader = new TextFieldParser(datei.BaseStream, _parser.Encoding))
			{
				csvReader.TextFieldType = FieldType.Delimited;
				csvReader.Delimiters = new string[] { _parser.ParserTrenner };

				while (!csvReader.EndOfData)
				{
					var buchungsstapelList = new List<AddisonBuchungssatz>();
					var belegDaten = new AddisonBuchungssatz();
					var feld = csvReader.ReadFields();

					// Column 2 holds the date; a row without fields yields an empty string, which
					// leaves dateValue at MinValue and goes straight to the last parser.
					var datum = (feld.Length == 0 ? string.Empty : feld[2]?.Trim() ?? string.Empty);
					DateTime dateValue;
					bool ok = false;

					if (!string.IsNullOrEmpty(datum))
					{
						// German format is tried first, then US format, then the free-form
						// patterns below; each later attempt runs only if the earlier ones failed.
						ok = DateTime.TryParse(
							 datum,
							 new CultureInfo("de-DE"),
							 DateTimeStyles.AllowLeadingWhite
								  | DateTimeStyles.AllowTrailingWhite
								  | DateTimeStyles.AllowInnerWhite
								  | DateTimeStyles.AssumeLocal,
							 out dateValue
						);
					}
					else
						dateValue = DateTime.MinValue;

					if (!ok && !string.IsNullOrEmpty(datum))
					{
						ok = DateTime.TryParse(
							 datum,
							 new CultureInfo("en-US"),
							 DateTimeStyles.AllowLeadingWhite
								  | DateTimeStyles.AllowTrailingWhite
								  | DateTimeStyles.AllowInnerWhite
								  | DateTimeStyles.AssumeLocal,
							 out dateValue
						);
					}

					if (!ok)
					{
						try
						{
							// Muster:
							//  - 2024-01-31
							//  - 2024-1-31
							//  - 2024.01.31
							//  - 2024/01/31
							//  - 20200930
							//  - 2023-4-16 9:57:00 PM
							//  - 2022-8-11   3:12:06 PM (multiple spaces)
							dateValue = Tools.DatumsTools.TryParse(datum, "de");
							// The helper returns MinValue when it finds no date, so anything later
							// than that counts as parsed.
							ok = dateValue > DateTime.MinValue;
						}
						catch
						{
							
							ok = false;
						}
					}

					if (!ok)
					{
						InnerLog(
							 $"Ungültiges Datum '{datum}' in {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.",
							 FehlerArten.Error
						);
						// Returning here abandons the rest of the file, not just this row.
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

					var ustIdKunde = feld[27];

					// --- Länder, die fürs Reverse-Charge-Mapping gebraucht werden ---
					string mandantIso = null;
					// Any failure while walking the customer's country chain leaves mandantIso
					// null instead of stopping the import.
					try { mandantIso = _parser?.AktuelleDatei?.FirmenKunden?.Laender?.IsoCode2; } catch { }

					var sitzland = AlleLaender.SingleOrDefault(land => land.IsoCode2 == mandantIso);

					var empfangLand = AlleLaender.SingleOrDefault(land => land.IsoCode2 == feld[25]);
					var versandLand = AlleLaender.SingleOrDefault(land => land.IsoCode2 == feld[26]);
					// Without a known shipping country in column 26 the company's own country is
					// used; Single needs exactly one match, and sitzland must have been found for
					// this to work.
					if (versandLand == null)
					{
						versandLand = AlleLaender.Single(land => land.IsoCode2 == sitzland.IsoCode2);
					}

					// Dots become commas before parsing, so "19.99" turns into "19,99";
					// decimal.Parse reads that with the current culture.
					belegDaten.Betrag = decimal.Parse(feld[7].Replace(".", ","));
					belegDaten.BuchungsDatum = dateValue.ToString("dd.MM.yyyy");
					belegDaten.LeistungsDatum = dateValue.ToString("dd.MM.yyyy");
					belegDaten.BelegDatum = dateValue.ToString("dd.MM.yyyy");
					belegDaten.Buchungstext = "Status: " + feld[6] + ", Zahlart: " + feld[13] + ", Senderland: " + feld[26] + ", Empfängerland: " + feld[25];


					// Column 18 holds the document number; the length check keeps short rows from
					// failing here.
					var beleg = (feld.Length <= 18 ? string.Empty : feld[18]?.Trim() ?? string.Empty);

					if (istBmd && !string.IsNullOrEmpty(beleg) && mappingBeleg1.TryGetValue(beleg, out var belegDateiname))
					{
						var pdfPath = Path.Combine(_parser.WarteschlangenPfade.AusgangsBelege, belegDateiname);
						if (File.Exists(pdfPath))
						{
							var klarName = beleg + ".pdf"; // PDF wird im BEDI.xml als BelegName geführt
							// The index entry is keyed by the number plus ".pdf", so several rows
							// with the same number share one entry and its Guid, which BelegName
							// then carries as "BEDI {Guid}".
							var index = Daten.ExportPaket.XmlBelegIndex.FirstOrDefault(x => string.Equals(x.BelegName, klarName, StringComparison.OrdinalIgnoreCase));
							if (index == null)
							{
								index = new BelegIndex { BelegName = klarName, QuellDateiname = belegDateiname };
								Daten.ExportPaket.XmlBelegIndex.Add(index);
							}
							belegDaten.BelegName = $"BEDI {index.Guid}";
						}
					}
					// The payment method is compared after UTF-8 conversion, trimming and
					// lower-casing, so every case label must be lower case.
					switch (Strings.KonvertiereZuUtf8(feld[13]).Trim().ToLower())
					{

						case "klarna pay now | sofort bezahlen":
						case "klarna pay later | später bezahlen":
						case "klarna financing":
						case "pay with klarna":
							// Each known method takes column 9 as first document field (eBay takes
							// column 15) and column 18 as second, and reads its debit account by
							// property name for the booking date.
							belegDaten.Beleg1 = feld[9].Trim();
							belegDaten.Beleg2 = feld[18];
							belegDaten.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoKlarna", dateValue).ToString());
							// Column 4 gets the same dot-to-comma replacement and is parsed with a
							// comma separator before HabenErmittler completes the credit side with
							// it, both countries and the VAT id from column 27.
							HabenErmittler.ErgaenzeHabenseite(belegDaten, DecimalExtentions.TryParse(feld[4].Replace(".", ","), ","), empfangLand, versandLand, ustIdKunde);
							break;

						case "paypal":
							belegDaten.Beleg1 = feld[9].Trim();
							belegDaten.Beleg2 = feld[18];
							belegDaten.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoPaypal", dateValue).ToString());
							HabenErmittler.ErgaenzeHabenseite(belegDaten, DecimalExtentions.TryParse(feld[4].Replace(".", ","), ","), empfangLand, versandLand, ustIdKunde);
							break;

						case "ebaypayments":
							belegDaten.Beleg1 = feld[15].Trim();
							belegDaten.Beleg2 = feld[18];
							belegDaten.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoEbay", dateValue).ToString());
							HabenErmittler.ErgaenzeHabenseite(belegDaten, DecimalExtentions.TryParse(feld[4].Replace(".", ","), ","), empfangLand, versandLand, ustIdKunde);
							break;



						case "easycredit-ratenkauf":
						case "easycredit - ratenkauf":
							belegDaten.Beleg1 = feld[9].Trim();
							belegDaten.Beleg2 = feld[18];
							// easyCredit, prepayment and online or card payments all debit the
							// account stored under SollkontoBank.
							belegDaten.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("SollkontoBank", dateValue).ToString());
							HabenErmittler.ErgaenzeHabenseite(belegDaten, DecimalExtentions.TryParse(feld[4].Replace(".", ","), ","), empfangLand, versandLand, ustIdKunde);
							break;

						case "amazon pay":
							belegDaten.Beleg1 = feld[9].Trim();
							belegDaten.Beleg2 = feld[18];
							belegDaten.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoAmazonPay", dateValue).ToString());
							HabenErmittler.ErgaenzeHabenseite(belegDaten, DecimalExtentions.TryParse(feld[4].Replace(".", ","), ","), empfangLand, versandLand, ustIdKunde);
							break;

						case "vorkasse":
							belegDaten.Beleg1 = feld[9].Trim();
							belegDaten.Beleg2 = feld[18];
							belegDaten.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("SollkontoBank", dateValue).ToString());
							HabenErmittler.ErgaenzeHabenseite(belegDaten, DecimalExtentions.TryParse(feld[4].Replace(".", ","), ","), empfangLand, versandLand, ustIdKunde);
							break;
						case "online zahlen":
						case "kredit- oder debitkarte":
							belegDaten.Beleg1 = feld[9].Trim();
							belegDaten.Beleg2 = feld[18];
							belegDaten.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("SollkontoBank", dateValue).ToString());
							HabenErmittler.ErgaenzeHabenseite(belegDaten, DecimalExtentions.TryParse(feld[4].Replace(".", ","), ","), empfangLand, versandLand, ustIdKunde);
							break;
						default:
							// Any other method stops reading the file; bookings from earlier rows
							// remain in Daten.
							InnerLog(
								 $"Der Sachverhalt {Strings.KonvertiereZuUtf8(feld[13]).Trim()} in {_parser.AktuelleDatei.DateiNameOriginal} wurde nicht programmiert. Datei wird uebersprungen.",
								 FehlerArten.Error
								 );
							_dateiUebersprungen = true;
							return;
					}
					// Only AddisonBuchungen is filled here, and the list holds exactly this one
					// record.
					buchungsstapelList.Add(belegDaten);
					if (buchungsstapelList.Count > 0)
					{
						Daten.AddisonBuchungen.AddRange(buchungsstapelList);
					}

				}

			}

		}
	}
}
