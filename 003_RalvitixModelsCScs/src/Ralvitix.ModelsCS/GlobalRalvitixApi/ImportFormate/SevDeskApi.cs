/*
 * Maps accounting-API JSON onto German-named classes through Newtonsoft JsonProperty attributes,
 * which bind each camelCase key, such as "invoiceNumber", to a property such as RechnungsNummer.
 * SevDeskAntwort<T> wraps a list response, where T can be SevDeskRechnung or SevDeskTransaktion,
 * and both of those point to the shared SevDeskKontaktReferenz. Ids, dates and amounts are all
 * kept as strings, so any conversion happens outside these types.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    public class SevDeskApi
    {
        public class SevDeskAntwort<T>
        {
            /// <summary>
            /// Total is nullable, so a response without a "total" key gives null rather than 0.
            /// </summary>
            [JsonProperty("total")]
            public int? Total { get; set; }

            /// <summary>
            /// Objects starts as an empty list, so a response with no "objects" key yields zero
            /// items instead of null.
            /// </summary>
            [JsonProperty("objects")]
            public List<T> Objects { get; set; } = new List<T>();
        }

        public class SevDeskRechnung
        {
            [JsonProperty("id")]
            public string Id { get; set; }

            [JsonProperty("objectName")]
            public string ObjectName { get; set; }

            [JsonProperty("invoiceNumber")]
            public string RechnungsNummer { get; set; }

            [JsonProperty("invoiceDate")]
            public string RechnungsDatum { get; set; }

            /// <summary>
            /// ZahlungsZielTage is kept as the text sent in "timeToPay", and nothing here turns it
            /// into a number or a due date.
            /// </summary>
            [JsonProperty("timeToPay")]
            public string ZahlungsZielTage { get; set; }

            [JsonProperty("sumNet")]
            public string SummeNetto { get; set; }

            [JsonProperty("sumTax")]
            public string SummeSteuer { get; set; }

            [JsonProperty("sumGross")]
            public string SummeBrutto { get; set; }

            [JsonProperty("currency")]
            public string Waehrung { get; set; }

            [JsonProperty("status")]
            public string Status { get; set; }

            [JsonProperty("paymentStatus")]
            public string ZahlungsStatus { get; set; }

            /// <summary>
            /// Kontakt is a nested reference object and is null when the invoice JSON has no
            /// contact.
            /// </summary>
            [JsonProperty("contact")]
            public SevDeskKontaktReferenz Kontakt { get; set; }

            [JsonProperty("description")]
            public string Beschreibung { get; set; }
        }

        public class SevDeskKontaktReferenz
        {
            [JsonProperty("id")]
            public string Id { get; set; }

            [JsonProperty("objectName")]
            public string ObjectName { get; set; }

            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("customerNumber")]
            public string KundenNummer { get; set; }
        }

        public class SevDeskTransaktion
        {
            [JsonProperty("id")]
            public string Id { get; set; }

            [JsonProperty("objectName")]
            public string ObjectName { get; set; }

            [JsonProperty("valueDate")]
            public string Buchungsdatum { get; set; }

            /// <summary>
            /// Betrag is text, for example "-12.50", so turning it into a decimal depends on the
            /// culture used for parsing.
            /// </summary>
            [JsonProperty("amount")]
            public string Betrag { get; set; }

            [JsonProperty("payeePayerName")]
            public string ZahlungsPartnerName { get; set; }

            [JsonProperty("entryText")]
            public string Verwendungszweck { get; set; }

            [JsonProperty("status")]
            public string Status { get; set; }

            [JsonProperty("contact")]
            public SevDeskKontaktReferenz Kontakt { get; set; }
        }
    }
}
