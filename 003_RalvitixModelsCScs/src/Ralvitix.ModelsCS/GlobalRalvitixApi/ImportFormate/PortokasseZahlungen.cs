/*
 * Holds one booking row: status, date, decimal amount and text fields. With no initializers, unset
 * strings are null and Datum is DateTime.MinValue.
 */
using System;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    public class PortokasseZahlungen
    {
        public PortokasseZahlungen()
        {
        }

        public string Status { get; set; }
        public DateTime Datum { get; set; }
        public decimal Betrag { get; set; }
        public string Buchungsart { get; set; }
        public string Marktplatz { get; set; }
        public string Auftragsnr { get; set; }
        public string Belegtext { get; set; }


    }
}
