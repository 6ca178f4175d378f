/*
 * Books each row of a delimited invoice export as Addison bookings, debiting a personal account
 * and crediting revenue accounts chosen by tax rate. Each row passes a document-type filter and a
 * date check. ErmittleSteuerAnteile then splits the gross amount into one or two tax shares, and
 * every share becomes one AddisonBuchungssatz whose credit account, tax key and text follow from
 * the share's rate through IstSatz. Rows with a bad date or a non-invoice type are skipped
 * individually. A date outside every financial year stops reading and prevents
 * InnerDatevDatenErstellen. Only Daten.AddisonBuchungen is filled here.
 */
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Microsoft.VisualBasic.FileIO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralvitix.LogikCS.Konverter
{
    /// <summary>
    /// Importer für "Rechnungen_*.csv" der Klinik OS GmbH.
    /// CSV-Struktur (Header, Semikolon-getrennt, Dezimalkomma):
    ///   Nr Rg;Datum;Emfänger;Netto Betrag;Brutto Betrag;MWST Betrag;Dokumenttyp;VNr;Emfängerart;Adresse 1;Adresse 2;PLZ;Ort;Sozialversicherungsnummer;BSNR;KSV-Nr;Sparten;DVNr;...
    ///
    /// Zeilen mit eindeutigem Steuersatz (19 %, 7 % oder steuerfrei) werden mit dem vollen
    /// Bruttobetrag auf das passende Erlöskonto gebucht.
    ///
    /// Mischsatz-Zeilen werden auf mehrere Buchungssätze verteilt – Steueranteil aus der
    /// MWST-Spalte zu 19 %, Rest stfr.
    /// </summary>
    public class KlinikOSRechnungen : DatevBase, IReaderBase
    {
        private bool _dateiUebersprungen = false;
        /// <summary>
        /// Same order as the other importers: read first, then convert, and skip the conversion
        /// once the flag is set.
        /// </summary>
        public KlinikOSRechnungen(vFirmenZuParser parser) : base(parser)
        {
            InnerReadFromFile();
            if (!_dateiUebersprungen) InnerDatevDatenErstellen();
        }

        public void InnerReadFromFile()
        {
            // No marker strings are passed for cleaning. Because quoted fields are enabled, a
            // delimiter inside quotes stays part of the field.
            var bereinigterInhalt = ToolsAllgemein.CleanDateiInhalt(_parser, []);

            using var tfp = new TextFieldParser(bereinigterInhalt.BaseStream, _parser.Encoding)
            {
                TextFieldType = FieldType.Delimited,
                Delimiters = new string[] { _parser.ParserTrenner },
                HasFieldsEnclosedInQuotes = true
            };

            while (!tfp.EndOfData)
            {
                var felder = tfp.ReadFields() ?? [];
                // Rows with fewer than six fields are dropped without a log entry. Number, date,
                // recipient and the three amounts must all be present.
                if (felder.Length < 6) continue;

                string rgNr = felder[0]?.Trim() ?? string.Empty;
                string datum = felder[1]?.Trim() ?? string.Empty;
                string empfaenger = felder[2]?.Trim() ?? string.Empty;
                string nettoRaw = felder[3]?.Trim() ?? string.Empty;
                string bruttoRaw = felder[4]?.Trim() ?? string.Empty;
                string mwstRaw = felder[5]?.Trim() ?? string.Empty;
                // A missing or empty document type counts as an invoice. A header line like the
                // one in the class summary has "Dokumenttyp" in this column, so it is skipped here
                // with a log entry.
                string dokTyp = felder.Length > 6 ? felder[6]?.Trim() ?? string.Empty : string.Empty;

                if (!IstBuchungsrelevant(dokTyp))
                {
                    InnerLog($"Dokumenttyp '{dokTyp}' fuer Rechnung {rgNr} uebersprungen (nur 'Rechnung' wird gebucht).", FehlerArten.ImportFormatEingabe);
                    continue;
                }

                bool parsedDate = false;
                DateTime dt = DatumsHelfer.DatumParsen(datum, ref parsedDate, _parser, "de-DE");
                // An unreadable date skips only this row and is logged as
                // ImportFormatUeberschreitung.
                if (!parsedDate)
                {
                    InnerLog($"Ungueltiges Datum '{datum}' in {_parser.AktuelleDatei.DateiNameOriginal}. Zeile Rg {rgNr} uebersprungen.", FehlerArten.ImportFormatUeberschreitung);
                    continue;
                }
                // A missing financial year aborts the rest of the file, although bookings from
                // earlier rows are already in Daten.AddisonBuchungen.
                if (!_kontenErmittler.HatWirtschaftsjahr(dt))
                {
                    InnerLog($"Kein Wirtschaftsjahr fuer {dt:dd.MM.yyyy} in {_parser.AktuelleDatei.DateiNameOriginal}. Datei wird uebersprungen.", FehlerArten.AbbruchDatei);
                    _dateiUebersprungen = true;
                    return;
                }

                // Missing or unparsable amounts become zero, so a row without a VAT amount is
                // booked entirely tax-free at its gross amount.
                decimal netto = ParseDezimal(nettoRaw);
                decimal brutto = ParseDezimal(bruttoRaw);
                decimal mwst = ParseDezimal(mwstRaw);

                var anteile = ErmittleSteuerAnteile(netto, brutto, mwst);

                var zeilen = new List<AddisonBuchungssatz>();
                foreach (var anteil in anteile)
                {
                    // Every share of one invoice carries the same document number and date. The
                    // debit account is looked up from "sollKontoKlinikOS" for the invoice date,
                    // and the amount is the share's gross part.
                    var bs = new AddisonBuchungssatz
                    {
                        BelegDatum = dt.ToString("dd.MM.yyyy"),
                        BuchungsDatum = dt.ToString("dd.MM.yyyy"),
                        Beleg1 = rgNr,
                        Betrag = anteil.BruttoAnteil,
                        SollKonto = GetPersonenkontoPadded(_kontenErmittler.GetKontoByProperty("sollKontoKlinikOS", dt).ToString()),
                        HabenKonto = GetHabenKontoFuerSteuersatz(anteil.Steuersatz, dt),
                        Buchungsschluessel = GetBuchungsschluessel(anteil.Steuersatz),
                        Buchungstext = BaueBuchungstext(rgNr, empfaenger, anteil.Steuersatz),
                    };
                    zeilen.Add(bs);
                }

                // ErmittleSteuerAnteile always returns at least one share, so every row that
                // reaches this point adds bookings.
                if (zeilen.Count > 0)
                {
                    Daten.AddisonBuchungen.AddRange(zeilen);
                }
            }
        }

        /// <summary>
        /// Nur Dokumenttyp "Rechnung" wird gebucht.
        /// Leer: als Rechnung behandelt.
        /// </summary>
        public static bool IstBuchungsrelevant(string dokumenttyp)
        {
            // Null, empty or whitespace counts as relevant. Otherwise the value is trimmed and
            // compared ignoring case, so " rechnung " passes.
            if (string.IsNullOrWhiteSpace(dokumenttyp)) return true;
            return string.Equals(dokumenttyp.Trim(), "Rechnung", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Dezimalkomma ("22,25") oder Punkt ("22.25"), auch mit Tausenderpunkt ("1.234,56").
        /// </summary>
        public static decimal ParseDezimal(string wert)
        {
            if (string.IsNullOrWhiteSpace(wert)) return decimal.Zero;
            // Spaces and the euro sign are removed first. When both separators occur, the point is
            // taken as the thousands separator, so "1.234,56" becomes "1234.56". A lone comma is
            // the decimal separator, so "22,25" becomes "22.25". A lone point is left for the
            // invariant parse.
            string s = wert.Replace(" ", string.Empty).Replace("€", string.Empty);
            if (s.Contains(",") && s.Contains("."))
                s = s.Replace(".", string.Empty).Replace(",", ".");
            else if (s.Contains(","))
                s = s.Replace(",", ".");
            return decimal.TryParse(s, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out var d) ? d : decimal.Zero;
        }

        /// <summary>
        /// Leitet die Steuersatz-Aufteilung der Brutto-Position ab. Reihenfolge:
        /// 1) MWST = 0 → voll stfr per Brutto.
        /// 2) MWST / Netto ≈ 19 / 7 → voller Brutto in diesen Satz (Toleranz 0,3 Prozentpunkte).
        /// 3) Sonst (Mischsatz): Netto zu 19 % = MWST / 0,19 (kaufmännisch gerundet), Brutto
        ///    zu 19 % = Netto + MWST, den Rest stfr.
        /// </summary>
        public static List<SteuerAnteil> ErmittleSteuerAnteile(decimal netto, decimal brutto, decimal mwst)
        {
            var result = new List<SteuerAnteil>();

            // Zero VAT yields a single tax-free share of the full gross amount, whatever the net
            // amount is.
            if (mwst == decimal.Zero)
            {
                result.Add(new SteuerAnteil { Steuersatz = decimal.Zero, BruttoAnteil = brutto });
                return result;
            }

            // The effective rate is in percent: net 100 with VAT 19 gives 19. A zero net amount
            // with non-zero VAT gives 0 here, which matches neither rate and falls through to the
            // mixed split.
            decimal effektiv = (netto == decimal.Zero) ? decimal.Zero : (mwst / netto) * 100m;

            // The tolerance absorbs rounding; for example, net 10.00 with VAT 1.88 gives 18.8,
            // which counts as 19.
            if (IstSatz(effektiv, 19m))
            {
                result.Add(new SteuerAnteil { Steuersatz = 19m, BruttoAnteil = brutto });
                return result;
            }
            if (IstSatz(effektiv, 7m))
            {
                result.Add(new SteuerAnteil { Steuersatz = 7m, BruttoAnteil = brutto });
                return result;
            }

            // Mischsatz: 19-%-Anteil kaufmännisch gerundet ermitteln.
            decimal nettoFuer19 = System.Math.Round(mwst / 0.19m, 2, System.MidpointRounding.AwayFromZero);
            // Mixed example: net 150, VAT 19 and gross 169 give an effective rate of about 12.67.
            // The 19 % net is then 19 / 0.19 = 100.00, the 19 % gross is 119.00, and the tax-free
            // rest is 50.00.
            decimal bruttoFuer19 = System.Math.Round(nettoFuer19 + mwst, 2, System.MidpointRounding.AwayFromZero);
            decimal bruttoFuerStfr = System.Math.Round(brutto - bruttoFuer19, 2, System.MidpointRounding.AwayFromZero);

            // A remainder of zero or less adds no tax-free share. Only the 19 % share remains, and
            // its gross part can then differ from the row's gross amount.
            if (bruttoFuerStfr > decimal.Zero)
            {
                result.Add(new SteuerAnteil { Steuersatz = decimal.Zero, BruttoAnteil = bruttoFuerStfr });
            }
            // When both shares exist, the tax-free share comes first in the list, followed by the
            // 19 % share.
            result.Add(new SteuerAnteil { Steuersatz = 19m, BruttoAnteil = bruttoFuer19 });
            return result;
        }

        private static bool IstSatz(decimal effektiv, decimal soll, decimal toleranz = 0.3m)
        {
            // The boundary is inclusive, so 18.7 and 19.3 both count as 19.
            return System.Math.Abs(effektiv - soll) <= toleranz;
        }

        /// <summary>
        /// Mapping Steuersatz → Haben-Konto-Eigenschaft aus den KONTENBEZ.
        /// </summary>
        public static string GetHabenKontoProperty(decimal steuersatz)
        {
            // Every rate not within 0.3 of 19 or 7, including 0, maps to the tax-free revenue
            // property.
            if (IstSatz(steuersatz, 19m)) return "Erloese_KlinikOS_19";
            if (IstSatz(steuersatz, 7m)) return "Erloese_KlinikOS_7";
            return "Erloese_KlinikOS_Heilbehandlung_stfr";
        }

        private string GetHabenKontoFuerSteuersatz(decimal steuersatz, DateTime datum)
        {
            string prop = GetHabenKontoProperty(steuersatz);
            // The property name is resolved to an account number for the invoice date.
            return _kontenErmittler.GetKontoByProperty(prop, datum).ToString();
        }

        /// <summary>
        /// DATEV-Steuerschlüssel: "3" = 19 %, "2" = 7 %, sonst "1" (§ 4 Nr. 14 stfr).
        /// </summary>
        public static string GetBuchungsschluessel(decimal steuersatz)
        {
            // Uses the same tolerance as the account mapping, so a share's tax key and revenue
            // account always refer to the same rate.
            if (IstSatz(steuersatz, 19m)) return "3";
            if (IstSatz(steuersatz, 7m)) return "2";
            return "1";
        }

        private static string BaueBuchungstext(string rechnungsnummer, string empfaenger, decimal steuersatz)
        {
            // Texts take the form "Rg 4711 B******l 19%". The recipient is masked first and then
            // cut to 30 characters, so the stars count toward the limit.
            string satzBezeichnung = IstSatz(steuersatz, 19m)
                ? "19%"
                : IstSatz(steuersatz, 7m) ? "7%" : "§4 Nr.14 stfr";
            string emp = MaskiereName(empfaenger);
            string kurz = emp.Length > 30 ? emp.Substring(0, 30) : emp;
            return $"Rg {rechnungsnummer} {kurz} {satzBezeichnung}";
        }

        /// <summary>
        /// DSGVO-Maskierung: erster und letzter Buchstabe pro Wort bleiben, alles dazwischen wird durch Sterne ersetzt.
        /// Ausnahme: 1- und 2-Zeichen-Wörter (z. B. "N.") bleiben unverändert.
        /// </summary>
        public static string MaskiereName(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) return string.Empty;
            // Splits on any whitespace and drops empty parts, so runs of spaces collapse to one.
            // One-character words stay as they are, and two-character words also come out
            // unchanged because zero stars are inserted. For example, "Beispiel" becomes
            // "B******l".
            var woerter = name.Trim().Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries)
                .Select(t => t.Length <= 1 ? t : t.Substring(0, 1) + new string('*', t.Length - 2) + t.Substring(t.Length - 1, 1));
            return string.Join(" ", woerter);
        }

        /// <summary>
        /// Ein Satz (Steuersatz + Brutto-Anteil) einer Brutto-Position.
        /// </summary>
        public class SteuerAnteil
        {
            /// <summary>
            /// Rate in percent; ErmittleSteuerAnteile sets only 0, 7 or 19.
            /// </summary>
            public decimal Steuersatz { get; set; }
            /// <summary>
            /// Gross part of the invoice, used directly as the booking amount.
            /// </summary>
            public decimal BruttoAnteil { get; set; }
        }
    }
}
