/*
 * Holds one record of 27 properties. The first nine repeat the item columns of ManoManoZahlung,
 * followed by amount, commission, currency, transfer and invoice fields. There are no initializers
 * or attributes, so unset strings are null, decimals and InvoiceNumber are zero, and dates are
 * DateTime.MinValue. Unlike ManoManoZahlung, Quantity starts at 0 here.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    public class ManoManoZahlungen
    {
        public DateTime Item_create_time { get; set; }
        public string Customer_Last_Name { get; set; }
        public string Customer_First_Name { get; set; }
        public string Item_ref { get; set; }
        public string Item_type { get; set; }
        public string Order_Product_ID { get; set; }
        public string Product_Name { get; set; }
        public decimal Quantity { get; set; }
        public string SkuSeller { get; set; }
        public string Installment { get; set; }
        /// <summary>
        /// The amounts are decimal, so base-10 values such as 12.34 are held exactly, unlike the
        /// float amounts in OttoApi.
        /// </summary>
        public decimal Amount_VAT_incl { get; set; }
        public decimal Amount_VAT_excl { get; set; }
        public decimal Products_total { get; set; }
        public decimal Shipping_total { get; set; }
        public decimal Commission_VAT_excl { get; set; }
        public decimal TVA_comission { get; set; }
        public decimal Commission_VAT_incl { get; set; }
        public decimal Net_amount { get; set; }
        public decimal Coupons { get; set; }
        public string Currency { get; set; }
        public string Bank_transfer_ref { get; set; }
        public DateTime Transfer_date { get; set; }
        public string VAT_Liability { get; set; }
        public decimal VAT_Amount { get; set; }
        public string InvoiceIssuer { get; set; }
        public string InvoiceReference { get; set; }
        public int InvoiceNumber { get; set; }

    }
}
