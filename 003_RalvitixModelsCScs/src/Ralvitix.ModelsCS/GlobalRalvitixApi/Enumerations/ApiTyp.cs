/*
 * Numbers the API providers that a connection can use, with 0 meaning none.
 */
namespace Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations
{
    /// <summary>API-Anbieter einer Anbindung (ApiServiceManager.ApiTypErkennen); Grossschreibungen aus Komponenten sind Synonyme.</summary>
    public enum ApiTyp
    {
        None = 0,
        Api = 1,
        PayPal = 2,
        Ebay = 3,
        Billbee = 4,
        easybill = 5,
        Shopify = 6,
        /// <summary>
        /// SHOPIFY is an alias with the same value 6. Parsing either spelling yields 6, but
        /// ToString of 6 may return either name.
        /// </summary>
        SHOPIFY = Shopify,
        Klarna = 7,
        Kaufland = 8,
        otto = 9,
        Stripe = 10,
        EasyCredit = 11,
        Mollie = 12,
        MOLLIE = Mollie,
        Woocommerce = 13,
        Etsy = 14,
        sevDesk = 15,
        Scalapay = 16,
        JtlCloud = 17
    }
}
