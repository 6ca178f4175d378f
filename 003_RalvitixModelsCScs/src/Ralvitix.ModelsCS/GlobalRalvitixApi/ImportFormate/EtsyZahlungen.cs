using System;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;

public class EtsyZahlungen
{
    // Genau die 11 Spalten des Etsy-Ledgers, die der Konverter EtsyZahlungen nach Index liest:
    // 0 Eintrag, 1 Referenztyp, 2 Referenzzusatz, 3 Datum, 4 Typ, 5 Beschreibung, 6 Betrag, 7 Waehrung, 8 Saldo, 9 Referenz-ID, 10 Belegreferenz
    public long EintragId { get; set; }

    public string ReferenzTyp { get; set; } = string.Empty;

    public long SequenzNr { get; set; }

    public DateTime Datum { get; set; }

    public string Typ { get; set; } = string.Empty;

    public string Beschreibung { get; set; } = string.Empty;

    /// <summary>
    /// kann positiv oder negativ sein
    /// </summary>
    public decimal Betrag { get; set; }

    public string Waehrung { get; set; } = string.Empty;

    public decimal Saldo { get; set; }

    /// <summary>
    /// Paypal-Transaktionsnummer
    /// </summary>
    public long ReferenzId { get; set; }

    /// <summary>
    /// BestellID
    /// </summary>
    public long ReceiptId { get; set; }
}
