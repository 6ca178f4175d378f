using System;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    /// <summary>
    /// WooCommerce-Erlöse (API-Abruf → CSV, immer ';'); Eigenschaftsreihenfolge = Spaltenreihenfolge, die der Konverter liest
    /// </summary>
    public class WooCommerceErloese
    {
        public string WooCommerceBestellnummer { get; set; } = string.Empty;
        public string KundenNummer { get; set; } = string.Empty;
        public string RechnungsId { get; set; } = string.Empty;
        public string Rechnungsnummer { get; set; } = string.Empty;
        public string Bestellnummer { get; set; } = string.Empty;
        public string TransaktionsId { get; set; } = string.Empty;
        public DateTime Auftragsdatum { get; set; }
        public DateTime Rechnungsdatum { get; set; }
        public DateTime Zahlungsdatum { get; set; }
        public string Status { get; set; } = string.Empty;
        public string Bezahlungsstatus { get; set; } = string.Empty;
        public string Zahlungsart { get; set; } = string.Empty;
        public decimal GesamtpreisBrutto { get; set; }
        public decimal UstBetrag { get; set; }
        public decimal UmsatzSteuerSatz { get; set; }
        public string Waehrung { get; set; } = string.Empty;
        public string Lieferland { get; set; } = string.Empty;
        public string Lagerland { get; set; } = string.Empty;
        public string UstIdKunde { get; set; } = string.Empty;
        public string BelegUrl { get; set; } = string.Empty;
        public string BelegDateiname { get; set; } = string.Empty;
        public bool IsB2B { get; set; }
        public bool IsReverseCharge { get; set; }
        public bool IsEuIntraCommunitySupply { get; set; }
        public bool IsEuCrossBorderSupply { get; set; }
        public bool IsEu { get; set; }
        public bool IsEuVat { get; set; }
        public bool IsThirdCountry { get; set; }
    }
}
