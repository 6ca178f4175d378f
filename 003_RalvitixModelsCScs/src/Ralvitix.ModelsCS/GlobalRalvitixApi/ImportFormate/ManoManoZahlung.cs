/*
 * Holds one record of a nine-column import layout. Each property carries a Description and a
 * Display Name equal to its own name, plus a Display Order from 1 to 9 that gives the column
 * sequence to anything reading DataAnnotations. Strings start as empty strings and Quantity starts
 * at one, so a new instance has no null members.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    public class ManoManoZahlung
    {
        /// <summary>
        /// This is the only property with a DisplayFormat: an empty format string and
        /// NullDisplayText "0". If it is never set, it holds DateTime.MinValue.
        /// </summary>
        [System.ComponentModel.Description("Item_create_time")]
        [Display(Name = "Item_create_time", Order = 1)]
        [DisplayFormat(DataFormatString = "", NullDisplayText = "0")]
        public DateTime Item_create_time { get; set; }

        [System.ComponentModel.Description("Customer_Last_Name")]
        [Display(Name = "Customer_Last_Name", Order = 2)]
        public string Customer_Last_Name { get; set; } = string.Empty;

        [System.ComponentModel.Description("Customer_First_Name")]
        [Display(Name = "Customer_First_Name", Order = 3)]
        public string Customer_First_Name { get; set; } = string.Empty;

        [System.ComponentModel.Description("Item_ref")]
        [Display(Name = "Item_ref", Order = 4)]
        public string Item_ref { get; set; } = string.Empty;

        [System.ComponentModel.Description("Item_type")]
        [Display(Name = "Item_type", Order = 5)]
        public string Item_type { get; set; } = string.Empty;

        [System.ComponentModel.Description("Order_Product_ID")]
        [Display(Name = "Order_Product_ID", Order = 6)]
        public string Order_Product_ID { get; set; } = string.Empty;

        [System.ComponentModel.Description("Product_Name")]
        [Display(Name = "Product_Name", Order = 7)]
        public string Product_Name { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to decimal.One, so an instance whose Quantity is never assigned counts as one
        /// unit, not zero.
        /// </summary>
        [System.ComponentModel.Description("Quantity")]
        [Display(Name = "Quantity", Order = 8)]
        public decimal Quantity { get; set; } = decimal.One;

        [System.ComponentModel.Description("SkuSeller")]
        [Display(Name = "SkuSeller", Order = 9)]
        public string SkuSeller { get; set; } = string.Empty;

    }
}
