/*
 * Reads the ZUGFeRD invoice embedded in the current file's PDF and turns it into DATEV booking
 * rows. The constructor reads first, so Daten already holds the rows and the invoice date when
 * InnerDatevDatenErstellen runs. Each trade line item becomes one Buchungsstapel entry.
 * Invoice-level values such as number, dates, currency, tax IDs and countries are repeated on
 * every entry, while amount, tax rate, text and destination country come from the line.
 */
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Tools.ERechnung;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;
using s2industries.ZUGFeRD;
using System;
using System.Linq;
using System.Text;

namespace Ralvitix.LogikCS.Konverter
{
    public class ZUGFeRD : DatevBase
    {
        public ZUGFeRD(vFirmenZuParser parser) : base(parser)
        {
            InnerReadFromFile();
            InnerDatevDatenErstellen();
        }

        public void InnerReadFromFile()
        {
            var di = ZugferdHelfer.GetInvoiceDescriptorAusPdf(_parser.AktuelleDatei.DateiPfad);

            string belegfeld1_rg_nr = di.InvoiceNo;
            var belegdatum_rg_datum = di.InvoiceDate;
            // Takes the first payment term that has a due date and no PaymentTermsType; if none
            // matches, Faelligkeit stays null.
            var faelligkeit_faelligkeitsdatum = di.GetTradePaymentTerms().FirstOrDefault(x => x.DueDate.HasValue && x.PaymentTermsType == null)?.DueDate;
            // The ship-from party is preferred, with the seller as fallback; ship-to likewise
            // falls back to the buyer.
            var info_2_land = (di.ShipFrom ?? di.Seller).Country.ToString();
            var info_3_land = (di.ShipTo ?? di.Buyer).Country.ToString();
            var sepaMandatsreferenz = di.PaymentMeans.SEPAMandateReference;
            var eLandIdUrspruenglich = di.GetSellerTaxRegistration().FirstOrDefault(x => x.No != null)?.No;
            var euLandIdDest = di.GetBuyerTaxRegistration().FirstOrDefault(x => x.No != null)?.No;

            foreach (var pos in di.GetTradeLineItems())
            {
                // Belegdatum keeps only day and month, so day 5 of month 3 gives "0503", while
                // Faelligkeit adds the year; a missing LineTotalAmount is booked as 0.
                var stapel = new Buchungsstapel()
                {
                    Umsatz = pos.LineTotalAmount.GetValueOrDefault(),
                    WKZUmsatz = di.Currency.ToString(),
                    Steuersatz = pos.TaxPercent,
                    Belegfeld1 = belegfeld1_rg_nr,
                    Belegdatum = belegdatum_rg_datum == null ? null : ((DateTime)belegdatum_rg_datum).ToString("ddMM"),
                    Faelligkeit = faelligkeit_faelligkeitsdatum == null ? null : ((DateTime)faelligkeit_faelligkeitsdatum).ToString("ddMMyyyy"),
                    Buchungstext = GetBuchungstext(pos),
                    BeleginfoInhalt1 = info_2_land,
                    BeleginfoInhalt2 = info_3_land,
                    EU_Land_UStID = euLandIdDest,
                    EuLandUndUStIdUrsprung = eLandIdUrspruenglich,
                    SepaMandatsreferenz = sepaMandatsreferenz,
                    BeleginfoInhalt3 = (pos.UltimateShipTo ?? pos.ShipTo ?? di.Buyer).Country.ToString(),
                };
                Daten.Buchungsstapel.Add(stapel);
            }
            Daten.DatumsListe.Add((DateTime)di.InvoiceDate);
        }

        protected static string GetBuchungstext(TradeLineItem line)
        {
            // Line name, plus " : " and the description when it is not blank, e.g. "Bolt : M6".
            var sb = new StringBuilder(line.Name);

            if (!string.IsNullOrWhiteSpace(line.Description))
            {
                sb.Append(" : ");
                sb.Append(line.Description);
            }

            return sb.ToString();
        }
    }
}
