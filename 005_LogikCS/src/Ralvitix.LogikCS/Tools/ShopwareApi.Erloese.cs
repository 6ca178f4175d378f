/*
 * Turns Shopware order responses into revenue rows: one row per tax rate in each order, or a
 * single row when an order reports no taxes. Each response's Data holds orders, and each order's
 * calculated taxes become (rate, amount) pairs sorted by amount. The net and gross totals are
 * split across these pairs in proportion to each rate's taxable base. Rounding is left to the last
 * pair, so the rows add up to the order totals. Order-level fields are copied onto every row,
 * including customer, first document and first delivery.
 */
using System;
using System.Net.Http;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.DirectoryServices;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using Ralvitix.DataCS;
using System.Net.Security;
using Ralvitix.ModelsCS;
using Newtonsoft.Json.Linq;
using Microsoft.VisualBasic.FileIO;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.LogikCS.Tools.Logger;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;
using static Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.ShopwareApi;
using Newtonsoft.Json;

namespace Ralvitix.LogikCS.Tools
{
    public partial class ShopwareApi
    {
        /// <summary>
        /// Erzeugt aus den Bestellungen je Bestellung und Steuersatz eine Erlöszeile.
        /// </summary>
        public List<ShopwareErloese> BefuelleErloese(List<ShopwareOrderResponse> kombinierteDaten, ApiClientKonfiguration configuration)
        {
            // Rows from all responses and orders go into one flat list; a null response or one
            // without Data adds nothing.
            List<ShopwareErloese> retList = new List<ShopwareErloese>();
            foreach (dynamic d in kombinierteDaten)
            {
                if (d != null && d.Data != null)
                {
                    foreach (dynamic order in d.Data)
                    {
                        // Fresh per order; holds (TaxRate, Tax) pairs, where a null rate or amount
                        // becomes 0.
                        List<(decimal SatzProzent, decimal MwStBetrag)> steuerList = new List<(decimal SatzProzent, decimal MwStBetrag)>();
                        // Any exception while reading taxes is swallowed and pairs read before it
                        // stay. An order whose taxes cannot be read goes on as if it had none,
                        // giving one row with its full totals.
                        try
                        {
                            if (order != null && order.Price != null && order.Price.CalculatedTaxes != null)
                            {
                                foreach (var tax in order.Price.CalculatedTaxes)
                                {
                                    steuerList.Add((((decimal?)tax?.TaxRate).GetValueOrDefault(),
                                                    ((decimal?)tax?.Tax).GetValueOrDefault()));
                                }
                            }
                        }
                        catch { }

                        // Mehrere Steuersätze: nach MwSt-Betrag absteigend sortieren (höchster Steuerbetrag führt)
                        steuerList = steuerList.OrderByDescending(a => a.MwStBetrag).ToList();

                        // A missing AmountNet or AmountTotal counts as 0 and flows into every
                        // share below.
                        decimal bestellungNetto = order?.AmountNet != null
                                                    ? (decimal)order.AmountNet
                                                    : decimal.Zero;

                        decimal bestellungBrutto = order?.AmountTotal != null
                                                    ? (decimal)order.AmountTotal
                                                    : decimal.Zero;

                        // Hilfsliste: Gewichte je Steuersatz für die anteilige Verteilung
                        decimal restNetto = bestellungNetto - steuerList.Where(a => a.SatzProzent > 0).Sum(a => a.MwStBetrag / (a.SatzProzent / 100));
                        // Rates of zero or below count as tax-free; they never enter the base
                        // division that uses SatzProzent.
                        int anzahlNullsatz = steuerList.Count(a => a.SatzProzent <= 0);
                        // A positive rate's net weight is its taxable base, tax divided by
                        // rate/100, e.g. 11.40 at 19 % gives 60. Tax-free entries share the net
                        // left over equally; that division runs only for such entries, so
                        // anzahlNullsatz is at least 1 there.
                        List<decimal> nettoAnteile = steuerList.Select(a => a.SatzProzent > 0 ? a.MwStBetrag / (a.SatzProzent / 100) : restNetto / anzahlNullsatz).ToList();
                        decimal summeNettoAnteile = nettoAnteile.Sum();
                        // A rate's gross weight is its net weight plus its own tax, so gross is
                        // split by a ratio separate from net.
                        List<decimal> bruttoAnteile = nettoAnteile.Select((n, i) => n + steuerList[i].MwStBetrag).ToList();
                        decimal summeBruttoAnteile = bruttoAnteile.Sum();

                        // Pro Steuersatzzeile wird eine eigene ShopwareErloese-Zeile erzeugt.
                        // Netto/Brutto werden anteilig zur Bemessungsgrundlage je Steuersatz aufgeteilt.
                        if (steuerList.Count > 1 && Logger != null)
                            Logger.Log($"ShopwareApi.BefuelleErloese: Bestellung {order?.OrderNumber} hat {steuerList.Count} Steuersätze ({string.Join(", ", steuerList.Select(a => $"{a.SatzProzent} %"))}). Der Betrag wird anteilig aufgeteilt, es entsteht je Satz eine Buchungszeile.", FehlerArten.Info);

                        // With no tax pairs the loop still runs once, producing a row with rate
                        // and tax 0.
                        int anzahlZeilen = steuerList.Count > 0 ? steuerList.Count : 1;
                        decimal verteiltesBrutto = 0, verteiltesNetto = 0;
                        for (int idx = 0; idx < anzahlZeilen; idx++)
                        {
                            decimal satzProzent = steuerList.Count > 0 ? steuerList[idx].SatzProzent : 0;
                            decimal mwstBetrag  = steuerList.Count > 0 ? steuerList[idx].MwStBetrag  : 0;

                            decimal anteilNetto, anteilBrutto;
                            // A lone row takes the order totals unchanged and unrounded.
                            if (anzahlZeilen == 1)
                            {
                                anteilNetto = bestellungNetto;
                                anteilBrutto = bestellungBrutto;
                            }
                            else if (idx == anzahlZeilen - 1)
                            {
                                // Rundungsrest den letzten Satz zuordnen, damit die Summe stimmt.
                                anteilNetto  = bestellungNetto - verteiltesNetto;
                                // The last row takes what is left after the rounded earlier rows,
                                // so the rows sum exactly to the order totals. Because of the
                                // sort, this is the pair with the smallest tax amount.
                                anteilBrutto = bestellungBrutto - verteiltesBrutto;
                            }
                            else
                            {
                                // Example: net 100, gross 114.20, pairs 19 %/11.40 and 7 %/2.80
                                // give net weights 60 and 40 and gross weights 71.40 and 42.80.
                                // The first row gets 100 × 0.6 = 60.00 net and 71.40 gross, and
                                // the last row gets 40.00 and 42.80. A zero weight sum yields
                                // share 0 instead of a division by zero.
                                decimal anteil = summeNettoAnteile != 0 ? nettoAnteile[idx] / summeNettoAnteile : 0;
                                // Math.Round with two digits rounds midpoints to even; any
                                // difference lands in the last row.
                                anteilNetto  = Math.Round(bestellungNetto * anteil, 2);
                                anteilBrutto = Math.Round(bestellungBrutto * (summeBruttoAnteile != 0 ? bruttoAnteile[idx] / summeBruttoAnteile : 0), 2);
                                verteiltesNetto  += anteilNetto;
                                verteiltesBrutto += anteilBrutto;

                            }

                            // Empty when OrderNumber is null; every row of the order repeats this
                            // number.
                            string bestId = "";
                            if (order.OrderNumber != null) bestId = order.OrderNumber.ToString();

                            ShopwareErloese m = new ShopwareErloese();
                            m.Bestellnummer = bestId;
                            m.OrderVersionId = order?.OrderCustomer?.OrderVersionId;
                            m.Id = order?.OrderCustomer?.Id;
                            m.OrderId = order?.CustomFields?.CbaxExternalOrderOrdernumber;
                            m.DeepLinkCode = order?.DeepLinkCode;
                            // DateTime.Parse reads the value's string form under the current
                            // culture, and an unparseable value throws out of the whole call.
                            // Missing order and creation dates become DateTime.MinValue.
                            m.Bestelldatum = order?.OrderDate != null ? DateTime.Parse(order?.OrderDate.ToString()) : DateTime.MinValue;
                            m.Auftragsdatum = order?.CreatedAt != null ? DateTime.Parse(order?.CreatedAt.ToString()) : DateTime.MinValue;
                            // The invoice date also comes from CreatedAt, like the order-entry
                            // date, but stays null when it is missing.
                            m.Rechnungsdatum = order?.CreatedAt != null ? DateTime.Parse(order?.CreatedAt.ToString()) : null;
                            m.GesamtpreisNetto = anteilNetto;
                            m.GesamtpreisBrutto = anteilBrutto;
                            // Only this row's own rate and tax are stored; without taxes both are
                            // 0.
                            m.UmsatzSteuerSatz1 = satzProzent;
                            m.UstBetrag1 = mwstBetrag;
                            // Shipping is not split: each row of an order carries the full
                            // ShippingTotal, or 0 when it is absent.
                            m.VersandkostenBrutto = ((decimal?)order?.ShippingTotal).GetValueOrDefault();
                            m.Email = order?.OrderCustomer?.Email;
                            m.RechnungsadresseName = string.Join(" ", new[] { order?.OrderCustomer?.FirstName, order?.OrderCustomer?.LastName }.Where(str => !string.IsNullOrWhiteSpace(str)));
                            // StatusName receives the state id as text, not a readable state name.
                            m.StatusName = order?.StateId != null ? order?.StateId.ToString() : (string.Empty);
                            // Only the first transaction and the first document are read.
                            m.Zahlungsmethode = (order?.Transactions != null && order.Transactions.Count > 0) ? order.Transactions[0]?.PaymentMethodName : (string.Empty);
                            m.DokumentNummer = (order?.Documents != null && order.Documents.Count > 0) ? order.Documents[0]?.DocumentNumber : (string.Empty);
                            m.DocumentDeepLinkCode = (order?.Documents != null && order.Documents.Count > 0) ? order.Documents[0]?.DeepLinkCode : (string.Empty);
                            m.DokumentTypId = (order?.Documents != null && order.Documents.Count > 0) ? order.Documents[0]?.DocumentTypeId : (string.Empty);
                            m.DokumentId = (order?.Documents != null && order.Documents.Count > 0) ? order.Documents[0]?.Id : (string.Empty);
                            m.DokumentMediaDateiId = (order?.Documents != null && order.Documents.Count > 0) ? order.Documents[0]?.DocumentMediaFileId : (string.Empty);
                            // Joins the first document's number and file type with a dot, e.g.
                            // 1001 and pdf give "1001.pdf".
                            m.Beleglink = (order?.Documents != null && order.Documents.Count > 0) ? string.Format("{0}.{1}", order.Documents[0]?.DocumentNumber, order.Documents[0]?.FileType) : (string.Empty);
                            // Country ISO code and VAT id come from the first delivery's shipping
                            // address.
                            m.Lieferland = (order?.Deliveries != null && order.Deliveries.Count > 0) ? order.Deliveries[0]?.ShippingOrderAddress?.Country?.Iso : (string.Empty);
                            m.Lagerplatz = string.Empty;
                            m.UStIdNr = (order?.Deliveries != null && order.Deliveries.Count > 0) ? order.Deliveries[0]?.ShippingOrderAddress?.VatId : (string.Empty);

                            retList.Add(m);
                        }
                    }
                }
            }

            return retList;
        }
    }
}
