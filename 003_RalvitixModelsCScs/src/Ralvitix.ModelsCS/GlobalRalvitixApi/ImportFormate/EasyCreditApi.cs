/*
 * Maps an easyCredit transaction entry through Newtonsoft.Json, with each transaction nesting its
 * order details and customer. The JsonProperty attributes tie the camelCase response keys to the
 * properties. No property has an initializer, so absent strings and objects stay null and absent
 * decimals stay 0.
 */
using Newtonsoft.Json;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    /// <summary>easyCredit-Antwort (GET /api/merchant/v3/transaction, TransactionList[]).</summary>
    public class EasyCreditApi
    {
        public class TransactionItem
        {
            [JsonProperty("transactionId")] public string TransactionId { get; set; }
            [JsonProperty("creditAccountNumber")] public string CreditAccountNumber { get; set; }
            [JsonProperty("status")] public string Status { get; set; }
            [JsonProperty("refundsTotalValue")] public decimal RefundsTotalValue { get; set; }
            /// <summary>
            /// Kept as raw text, so parsing the date is left to the code that reads it.
            /// </summary>
            [JsonProperty("expirationDateTime")] public string ExpirationDateTime { get; set; }
            /// <summary>
            /// Null when the response has no orderDetails, so OrderDetails and Customer both need
            /// null checks before use.
            /// </summary>
            [JsonProperty("orderDetails")] public OrderDetails OrderDetails { get; set; }
            [JsonProperty("customer")] public Customer Customer { get; set; }
        }

        public class OrderDetails
        {
            [JsonProperty("orderId")] public string OrderId { get; set; }
            [JsonProperty("orderDate")] public string OrderDate { get; set; }
            [JsonProperty("clearingDate")] public string ClearingDate { get; set; }
            [JsonProperty("currentOrderValue")] public decimal CurrentOrderValue { get; set; }
            [JsonProperty("originalOrderValue")] public decimal OriginalOrderValue { get; set; }
        }

        public class Customer
        {
            [JsonProperty("firstName")] public string FirstName { get; set; }
            [JsonProperty("lastName")] public string LastName { get; set; }
        }
    }
}
