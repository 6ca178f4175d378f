using System;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;

public class EtsyZahlungen
{
    public long EintragId { get; set; }

    public long LedgerId { get; set; }

    public long SequenzNr { get; set; }

    public DateTime Datum { get; set; }

    public string Typ { get; set; } = string.Empty;

    public string Beschreibung { get; set; } = string.Empty;

    public string Waehrung { get; set; } = string.Empty;

    /// <summary>
    /// kann positiv oder negativ sein
    /// </summary>
    public decimal Betrag { get; set; }

    public decimal Saldo { get; set; }

    /// <summary>
    /// Paypal-Transaktionsnummer
    /// </summary>
    public long ReferenzId { get; set; }

    public string ReferenzTyp { get; set; } = string.Empty;

    /// <summary>
    /// BestellID
    /// </summary>
    public long ReceiptId { get; set; }
}
