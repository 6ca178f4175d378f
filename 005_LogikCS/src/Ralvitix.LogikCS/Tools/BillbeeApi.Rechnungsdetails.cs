/*
 * Fetches one order by id from the orders endpoint and deserializes it into a Rootobject. It then
 * fills gaps from the invoice list entry: additional fees when the order has none, plus the
 * customer VAT id and the net and gross totals. A reflection helper reads a VAT amount, and the
 * class holds a timeout, an id list and a cancellation token.
 */
using Ralvitix.ModelsCS;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Collections.Generic;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using Ralvitix.LogikCS;
using static Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate.BillbeeApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;
using Ralvitix.LogikCS.Tools;
using System.Threading;

namespace Ralvitix.LogikCS.Tools
{
    public partial class BillbeeApi
    {
        static readonly TimeSpan BELEG_TIMEOUT = TimeSpan.FromSeconds(60); // Adjust timeout as needed
        /// <summary>
        /// Looks up FormatiereUStBetrag1 by reflection on the runtime type of the argument and
        /// invokes it without arguments.
        /// </summary>
        private decimal HoleArtikelUStBetrag(dynamic bestellung)
        {
            // Suche die Methode "FormatiereUStBetrag1" in der Klasse "Bestellung"
            var formatiereUStBetragMethode = bestellung.GetType().GetMethod("FormatiereUStBetrag1");

            if (formatiereUStBetragMethode != null)
            {
                // Rufe die Methode "FormatiereUStBetrag1" ohne Parameter auf
                decimal ustBetrag = formatiereUStBetragMethode.Invoke(bestellung, new object[] { });
                return ustBetrag;
            }
            else
            {
                // A type without that method yields zero instead of an error.
                return 0.0m;
            }
        }


        private List<long?> _billbeeOrderIds { get; set; } = new List<long?>();
        public System.Threading.CancellationToken AbbruchToken { get; set; } = CancellationToken.None;


        public BillbeeApi()
        {
        }

 

        public async Task<Rootobject> AbrufHoleRechnungsdetailsAsync(
            HttpClient client,
            long billbeeOrderId,
            ApiClientKonfiguration parser,
            JToken invoiceItem)
        {
            // Base URL, query path and id are joined without any separator, so for id 42 the URL
            // simply ends in "/42".
            var urlRechnung = $"{parser.ApiBaseUrl}{_apiQuery_Orders}/{billbeeOrderId}";

            // ---------- Retry mit Backoff ----------
            var httpResponse = await SendeMitRetryAsync(
                                   client,
                                   () => new HttpRequestMessage(
                                            HttpMethod.Get, urlRechnung));

            if (!httpResponse.IsSuccessStatusCode)
            {
                // Callers must handle null for any non-success status.
                return null;
            }


            var responseContent = await httpResponse.Content.ReadAsStringAsync();
            var rechnung = JsonConvert.DeserializeObject<Rootobject>(responseContent);
            // AdditionalFees nachladen, falls das List-Element sie nicht enthielt
            if (rechnung?.Data != null
                && (rechnung.Data.AdditionalFees == null || rechnung.Data.AdditionalFees.Length == 0))
            {
                // PascalCase is tried before camelCase, so either spelling in the list JSON works.
                var af = invoiceItem?["AdditionalFees"] ?? invoiceItem?["additionalFees"];

                if (af != null && af.Type != JTokenType.Null)
                {
                    AdditionalFee[] fees = af.ToObject<AdditionalFee[]>();
                    // An empty fee array leaves the existing value in place.
                    if (fees != null && fees.Length > 0)
                        rechnung.Data.AdditionalFees = fees;
                }
            }

            // Steuernummer & Summenfelder aus der Listen‑JSON übernehmen
            if (rechnung?.Data != null && invoiceItem != null)
            {
                var rechnungsDaten = rechnung.Data;
                // These values are overwritten every time, so a key missing from the list entry
                // sets the field to null.
                rechnungsDaten.InvoiceCustomerVatId = invoiceItem["CustomerVatId"]?.Value<string>();
                rechnungsDaten.InvoiceTotalNet = invoiceItem["TotalNet"]?.Type != JTokenType.Null ? invoiceItem["TotalNet"]?.Value<decimal?>() : null;
                rechnungsDaten.InvoiceTotalGross = invoiceItem["TotalGross"]?.Type != JTokenType.Null ? invoiceItem["TotalGross"]?.Value<decimal?>() : null;
            }

            return rechnung;
        }

    }
}
