using System;

namespace Ralvitix.LogikCS.Konverter
{
    /// <summary>
    /// Eine Zeile des Viveum/NetsEase-Transaktionsexports (33 Spalten, Reihenfolge der Datei)
    /// </summary>
    public class ViveumCsv
    {
        public string ShortId { get; set; } = string.Empty;
        public string UniqueId { get; set; } = string.Empty;
        public string PaymentType { get; set; } = string.Empty;
        public string PaymentMethod { get; set; } = string.Empty;
        public string Mode { get; set; } = string.Empty;
        public DateTime RequestTimestamp { get; set; }
        public string TransactionId { get; set; } = string.Empty;
        public string ChannelName { get; set; } = string.Empty;
        public string CustomerCountry { get; set; } = string.Empty;
        public string AccountCountry { get; set; } = string.Empty;
        public string AccountNumberLast4 { get; set; } = string.Empty;
        public string ReturnCode { get; set; } = string.Empty;
        public string AccountHolder { get; set; } = string.Empty;
        public string CustomerName { get; set; } = string.Empty;
        public string Brand { get; set; } = string.Empty;
        public decimal Debit { get; set; }
        public decimal Credit { get; set; }
        public string Currency { get; set; } = string.Empty;
        public string Usage { get; set; } = string.Empty;
        public string Result { get; set; } = string.Empty;
        public int StatusCode { get; set; }
        public int ReasonCode { get; set; }
        public int Bin { get; set; }
        public int ShopperId { get; set; }
        public string BankCode { get; set; } = string.Empty;
        public string Ip { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public string Mobile { get; set; } = string.Empty;
        public DateTime BulkId { get; set; }
        public string Source { get; set; } = string.Empty;
        public string InvoiceId { get; set; } = string.Empty;
        public string ChannelId { get; set; } = string.Empty;
        public int RiskScore { get; set; }
    }
}
