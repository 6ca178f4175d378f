/*
 * Reads a delimited payment-provider export, turns each row into an accounting booking record, and
 * appends the results to the shared data collections. The constructor runs the reader first and
 * the base creation step only if no row caused the file to be skipped. While the rows are read,
 * every posted amount is also summed by settlement id and payment method. After the last row,
 * those sums become offsetting payout bookings from the provider bank account to a transit
 * account. A row with an invalid date, or a date outside any fiscal year, discards the whole file,
 * including rows already read.
 */
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Microsoft.VisualBasic.FileIO;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Ralvitix.LogikCS.Konverter
{
    /// <summary>
    /// Relies on the base class for the parser settings, the account resolver, the log and the
    /// shared Daten collections that InnerReadFromFile fills.
    /// </summary>
    public class MollieZahlungen : DatevBase, IReaderBase
    {
        #region ===== Fehler-Erfassung im internen Log =====
        /// <summary>
        /// Set by InnerReadFromFile when it aborts on a bad row; the constructor reads it to skip
        /// the creation step for that file.
        /// </summary>
        private bool _dateiUebersprungen = false;
        #endregion ===== Fehler-Erfassung im internen Log =====

        /// <summary>
        /// The order matters: the read must finish and set the skip flag before the flag is
        /// checked.
        /// </summary>
        public MollieZahlungen(vFirmenZuParser parser)
			: base(parser)
        {
            InnerReadFromFile();
            if (!_dateiUebersprungen)
            InnerDatevDatenErstellen();
        }

        /// <summary>
        /// Collects the amounts of one settlement so they can later be posted as one or more payout
        /// bookings.
        /// </summary>
        private class AuszahlungsSammlung
        {
            public string Referenz { get; set; } = string.Empty;
            public DateTime? AuszahlungsDatum { get; set; }
            /// <summary>
            /// The key is the lowercased method name, or "refund", "chargeback" or "gebuehren";
            /// values are signed sums.
            /// </summary>
            public Dictionary<string, decimal> BetraegeJeMethode { get; } = new Dictionary<string, decimal>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Adds one amount to the group for a settlement id, creating the group on first use; the
        /// callers pass the row's settlement id from column 9, not column 5.
        /// </summary>
        private static void MerkeAuszahlungsBetrag(Dictionary<string, AuszahlungsSammlung> sammlungen, string settlementReferenz, DateTime? settlementDatum, string zahlungsMethode, decimal betrag)
        {
            // Null or whitespace ids map to the empty key, so all rows without a settlement id
            // share one group.
            string vorgang = string.IsNullOrWhiteSpace(settlementReferenz) ? string.Empty : settlementReferenz;
            if (!sammlungen.TryGetValue(vorgang, out AuszahlungsSammlung? sammlung))
            {
                sammlung = new AuszahlungsSammlung { Referenz = vorgang, AuszahlungsDatum = settlementDatum };
                sammlungen.Add(vorgang, sammlung);
            }
            // The first non-null settlement date wins; a later row only fills the date if it is
            // still missing.
            if (!sammlung.AuszahlungsDatum.HasValue)
                sammlung.AuszahlungsDatum = settlementDatum;
            // Repeated methods accumulate, e.g. creditcard 30 then creditcard 20 gives 50.
            if (sammlung.BetraegeJeMethode.ContainsKey(zahlungsMethode))
            {
                sammlung.BetraegeJeMethode[zahlungsMethode] += betrag;
            }
            else
            {
                sammlung.BetraegeJeMethode.Add(zahlungsMethode, betrag);
            }
        }

        public void InnerReadFromFile()
        {
            // The field parser reads from the stream of this cleaned content rather than from the
            // raw file.
            var sw = ToolsAllgemein.CleanDateiInhalt(_parser, new[] { "~~" });
            var buchungstabelle = new List<AddisonBuchungssatz>();
            // Keyed case-insensitively by settlement id; only filled for rows that are actually
            // booked.
            var auszahlungsSammlungen = new Dictionary<string, AuszahlungsSammlung>(StringComparer.OrdinalIgnoreCase);

            using (TextFieldParser tp = new(sw.BaseStream, _parser.Encoding)
            {
                TextFieldType = FieldType.Delimited,
                Delimiters = new[] { _parser.ParserTrenner }
            })
            {
                while (!tp.EndOfData)
                {
                    // A fresh record per row; it is kept only if its amount is non-zero.
                    AddisonBuchungssatz buchung = new AddisonBuchungssatz();

                    var felderWerte = tp.ReadFields();
                    // Column 0 is the booking date; a missing or null field becomes an empty
                    // string, which then fails parsing.
                    string datumRoh = felderWerte.Length > 0 ? (felderWerte[0]?.Trim() ?? string.Empty) : string.Empty;
                    bool datumGueltig = false;
                    // datumGueltig is set by the helper through ref and decides whether the file
                    // is kept.
                    var buchungsDatum = DatumsHelfer.DatumParsen(datumRoh, ref datumGueltig, _parser, "de-DE");
                    if (!datumGueltig)
                    {
                        InnerLog("Ungültiges Datum '" + datumRoh + "' in " + _parser.AktuelleDatei.DateiNameOriginal + ". Datei wird uebersprungen.", Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations.FehlerArten.Schwerwiegend);
                        _dateiUebersprungen = true;
                        // Returning here leaves buchungstabelle local and unsaved, so no row of
                        // this file reaches Daten.
                        return;
                    }
                    // A date the resolver has no fiscal year for would have no accounts, so the
                    // file is dropped the same way.
                    if (!_kontenErmittler.HatWirtschaftsjahr(buchungsDatum))
                    {
                        InnerLog(
                            $"Kein Wirtschaftsjahr für das Datum {buchungsDatum:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. " +
                            $"Kunde: {_parser.AktuelleDatei.FirmenKunden.KundenNummer} " +
                            $"(Id: {_parser.FirmenKundenId}, {_parser.FirmenKundenKurzbezeichnung}). " +
                            $"Datei wird übersprungen.",
                            Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations.FehlerArten.Schwerwiegend);
                        _dateiUebersprungen = true;
                        return;
                    }

                    string typ = felderWerte[1];
                    string methode = felderWerte[2];
                    string referenz = felderWerte[3];
                    string kunde = felderWerte[4];
                    string settlementReferenz = felderWerte[5];
                    string buchungstextOriginal = felderWerte[6];
                    // Dots are turned into commas before a German-culture parse, e.g. "12.50"
                    // becomes "12,50" and parses to 12.50.
                    decimal betrag = decimal.Parse(felderWerte[7].Replace(".", ","), NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"));
                    string mandatReferenz = felderWerte[8];
                    // Columns 9 and 10 are optional; shorter rows get an empty settlement id and
                    // no settlement date.
                    string settlementId = felderWerte.Length > 9 ? (felderWerte[9]?.Trim() ?? string.Empty) : string.Empty;
                    string settlementDatumRoh = felderWerte.Length > 10 ? (felderWerte[10]?.Trim() ?? string.Empty) : string.Empty;
                    DateTime? settlementDatum = null;
                    // Parsed with the current culture; the time of day is dropped, and an
                    // unparsable value leaves the date null so the payout later falls back to
                    // another date.
                    if (!string.IsNullOrWhiteSpace(settlementDatumRoh) && DateTimeOffset.TryParse(settlementDatumRoh, out var settlementDatumWert))
                    {
                        settlementDatum = settlementDatumWert.DateTime.Date;
                    }
                    // The reference is preferred and the description used only when it is blank;
                    // e.g. a 40-character reference keeps its first 36 characters.
                    string belegGrundlage = string.IsNullOrWhiteSpace(referenz) ? buchungstextOriginal : referenz;
                    string beleg1 = belegGrundlage.Length > 36 ? belegGrundlage.Substring(0, 36) : belegGrundlage;

                    buchung.BelegDatum = buchungsDatum.ToString("dd.MM.yyyy");
                    buchung.BuchungsDatum = buchungsDatum.ToString("dd.MM.yyyy");
                    buchung.LeistungsDatum = buchungsDatum.ToString("dd.MM.yyyy");
                    buchung.Betrag = betrag;
                    buchung.Beleg1 = beleg1;
                    buchung.Buchungstext = buchungstextOriginal;

                    // Trimmed and lowercased so case and padding don't affect the switch; an empty
                    // method column lands in the fee case.
                    string methodeKlein = methode.Trim().ToLowerInvariant();
                    switch (methodeKlein)
                    {
                        // Kundenzahlung: Banküberweisung, Kartenzahlung etc.
                        case "creditcard" or "sofort" or "eps" or "giropay" or "klarnapaylater" or "banktransfer"
                             or "klarnapaynow" or "klarnasliceit" or "klarna" or "ideal" or "applepay"
                             or "bancontact" or "przelewy24" or "belfius" or "kbc" or "mybank"
                            or "payconiq" or "riverty" or "in3" or "trustly" or "voucher" or "billie"
                            or "alma" or "satispay" or "twint" or "blik" or "bancomatpay" or "payment":
                            buchung.Beleg1 = beleg1;
                            // A customer payment debits the provider bank account and credits the
                            // padded personal account.
                            buchung.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_Mollie", buchungsDatum).ToString();
                            buchung.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("SollKontoMollie", buchungsDatum).ToString());
                            buchung.Buchungstext = "Kunde: " + kunde + " | Typ: " + typ + " | Ref: " + referenz + " | " + buchungstextOriginal;
                            // Zero amounts are neither booked nor added to any settlement sum.
                            if (buchung.Betrag == 0) break;
                            buchungstabelle.Add(buchung);
                            // The signed amount is summed under the payment's own method name.
                            MerkeAuszahlungsBetrag(auszahlungsSammlungen, settlementId, settlementDatum, methodeKlein, betrag);
                            break;

                        // Rückerstattung
                        case "refund":
                            // A refund reverses the payment accounts: the personal account is
                            // debited, the bank credited.
                            buchung.Beleg1 = beleg1;
                            buchung.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("SollKontoMollie", buchungsDatum).ToString());
                            buchung.HabenKonto = _kontenErmittler.GetKontoByProperty("Bank_Mollie", buchungsDatum).ToString();
                            // The booking uses the absolute amount, while the settlement sum below
                            // keeps the sign as read.
                            buchung.Betrag = Math.Abs(betrag);
                            buchung.Buchungstext = "Rueckerstattung | Kunde: " + kunde + " | Ref: " + referenz + " | " + buchungstextOriginal;
                            if (buchung.Betrag == 0) break;
                            buchungstabelle.Add(buchung);
                            // All refunds share the single key "refund" within their settlement.
                            MerkeAuszahlungsBetrag(auszahlungsSammlungen, settlementId, settlementDatum, "refund", betrag);
                            break;

                        // Chargeback
                        case "chargeback":
                            // Chargebacks use the same reversed accounts as refunds but their own
                            // settlement key.
                            buchung.Beleg1 = beleg1;
                            buchung.SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("SollKontoMollie", buchungsDatum).ToString());
                            buchung.HabenKonto = _kontenErmittler.GetKontoByProperty("Bank_Mollie", buchungsDatum).ToString();
                            buchung.Betrag = Math.Abs(betrag);
                            buchung.Buchungstext = "Chargeback | Ref: " + referenz + " | " + buchungstextOriginal;
                            if (buchung.Betrag == 0) break;
                            buchungstabelle.Add(buchung);
                            MerkeAuszahlungsBetrag(auszahlungsSammlungen, settlementId, settlementDatum, "chargeback", betrag);
                            break;

                        // Mollie-Gebühren
                        case "" or "fee":
                            // fallbackGenutzt reports whether the resolver had to use its fallback
                            // instead of the specific fee account.
                            int gebuehrenKonto = _kontenErmittler.GetKontoMitSpezifischemFallback(
                                "Gebuehren_Mollie", "Gebühren", buchungsDatum, out bool fallbackGenutzt);
                            buchung.Beleg1 = beleg1;
                            // The booking key is only set on the fallback path; otherwise it is
                            // left unset.
                            if (fallbackGenutzt)
                            {
                                // Fallback-Konto genutzt -> Buchungsschluessel 506.
                                buchung.Buchungsschluessel = "506";
                            }
                            // The fee is posted between the bank account and the fee account, with
                            // the bank account also as credit sub-account.
                            buchung.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_Mollie", buchungsDatum).ToString();
                            buchung.HabenKonto = gebuehrenKonto.ToString();
                            buchung.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_Mollie", buchungsDatum).ToString();
                            buchung.Buchungstext = "Gebuehren auf Abrechnung " + buchungstextOriginal;
                            if (buchung.Betrag == 0) break;
                            buchungstabelle.Add(buchung);
                            // Fees are summed under "gebuehren", so they appear as their own
                            // payout line per settlement.
                            MerkeAuszahlungsBetrag(auszahlungsSammlungen, settlementId, settlementDatum, "gebuehren", betrag);
                            break;

                        default:
                            // An unknown method is logged as a warning, not an error, and then
                            // booked like a customer payment.
                            InnerLog(
                                "Unbekannte Mollie-Zahlungsmethode '" + methode.Trim() + "' in " + _parser.AktuelleDatei.DateiNameOriginal + ". Wird als Standard-Zahlung verarbeitet.",
                                Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations.FehlerArten.Warnung);
                            buchung.Beleg1 = beleg1;
                            buchung.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_Mollie", buchungsDatum).ToString();
                            buchung.HabenKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("SollKontoMollie", buchungsDatum).ToString());
                            buchung.Buchungstext = "Kunde: " + kunde + " | Typ: " + typ + " (" + methode + ") | Ref: " + referenz + " | " + buchungstextOriginal;
                            if (buchung.Betrag == 0) break;
                            buchungstabelle.Add(buchung);
                            // Its amount is summed under the unknown method's own lowercase name.
                            MerkeAuszahlungsBetrag(auszahlungsSammlungen, settlementId, settlementDatum, methodeKlein, betrag);
                            break;
                    }
                }
            }

            // Payouts are only built when rows were booked; groups are only filled by booked rows.
            if (auszahlungsSammlungen.Count > 0 && buchungstabelle.Count > 0)
            {
                // At this point the table holds only row bookings; the last one's date serves
                // groups without a settlement date.
                string standardDatum = buchungstabelle.Last().BelegDatum;
                // For this one customer id, each settlement is posted as a single summed line
                // instead of one line per method.
                bool sammelBuchungNachKundenId = (_parser.FirmenKundenId == 129027);

                foreach (AuszahlungsSammlung sammlung in auszahlungsSammlungen.Values)
                {
                    // Settlement date if known, otherwise the fallback date from the last booking.
                    string auszahlungsDatum = sammlung.AuszahlungsDatum.HasValue
                        ? sammlung.AuszahlungsDatum.Value.ToString("dd.MM.yyyy")
                        : standardDatum;
                    // Converted back to a date so the account lookups use the payout date.
                    DateTime auszahlungsDatumAlsDateTime = DatumsTools.TryParse(auszahlungsDatum, "de");
                    // E.g. creditcard 100, refund -20 and gebuehren -3 give three lines per
                    // method, or one "Auszahlung" line of 77 in summed mode.
                    var betraegeFuerAuszahlung = !sammelBuchungNachKundenId
                        ? sammlung.BetraegeJeMethode.ToList()
                        : new List<KeyValuePair<string, decimal>>
                        {
                            new KeyValuePair<string, decimal>("Auszahlung", sammlung.BetraegeJeMethode.Values.Sum())
                        };
                    // Groups without a settlement id are labelled with their payout date instead.
                    string abrechnungsKennung = string.IsNullOrWhiteSpace(sammlung.Referenz)
                        ? auszahlungsDatumAlsDateTime.ToString("dd.MM.yyyy")
                        : sammlung.Referenz;
                    foreach (KeyValuePair<string, decimal> eineZahlung in betraegeFuerAuszahlung)
                    {
                        // Methods whose amounts cancel out, e.g. 20 and -20, produce no payout
                        // line.
                        if (eineZahlung.Value == 0)
                            continue;
                        AddisonBuchungssatz auszahlungsbuchung = new AddisonBuchungssatz();
                        auszahlungsbuchung.BelegDatum = auszahlungsDatum;
                        auszahlungsbuchung.BuchungsDatum = auszahlungsDatum;
                        auszahlungsbuchung.LeistungsDatum = auszahlungsDatum;
                        // The sign is flipped so the payout offsets the collected amounts, e.g. 77
                        // becomes -77.
                        auszahlungsbuchung.Betrag = eineZahlung.Value * -1M;
                        // The receipt field carries the method key, or "Auszahlung" in summed
                        // mode.
                        auszahlungsbuchung.Beleg1 = eineZahlung.Key;
                        // Debit is the provider bank account and credit the transit account, both
                        // resolved for the payout date.
                        auszahlungsbuchung.SollKonto = _kontenErmittler.GetKontoByProperty("Bank_Mollie", auszahlungsDatumAlsDateTime).ToString();
                        auszahlungsbuchung.HabenKonto = _kontenErmittler.GetKontoByProperty("Banktransit", auszahlungsDatumAlsDateTime).ToString();
                        auszahlungsbuchung.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Bank_Mollie", auszahlungsDatumAlsDateTime).ToString();
                        auszahlungsbuchung.Buchungstext = sammelBuchungNachKundenId
                            ? "Auszahlung auf Bank, Abrechnung " + abrechnungsKennung
                            : "Auszahlung auf Bank, Transaktion " + eineZahlung.Key + " | Abrechnung " + abrechnungsKennung;
                        // Payout lines go into the same table, so they are exported together with
                        // the row bookings.
                        buchungstabelle.Add(auszahlungsbuchung);
                    }
                }
            }

            // Nothing is added for a file that produced no bookings.
            if (buchungstabelle.Count > 0)
            {
                // The three collections are filled from the same list in the same order: batch
                // entries, the booking records and their receipt dates.
                Daten.Buchungsstapel.AddRange(buchungstabelle.Select(p => p.DatevBuchungsstapel).ToArray());
                Daten.AddisonBuchungen.AddRange(buchungstabelle);
                Daten.DatumsListe.AddRange(buchungstabelle.Select(p => DatumsTools.TryParse(p.BelegDatum, "de")).ToArray());
            }
        }
    }
}
