/*
 * Plain record of one payroll line: company and personnel number, wage type, cost centre and cost
 * unit, billing day and period, plus a decimal rate, percentage, days, hours and amount, all
 * starting at zero.
 */
using System;

namespace Ralvitix.AddisonToKK.Models
{
    public class Lohndaten
    {
        /// <summary>
        /// The private setter keeps the record type fixed at L.
        /// </summary>
        public string Satzart { get; private set; } = "L";
        public int Firmennummer { get; set; } = 0;
        public int Personalnummer { get; set; } = 0;
        public int Lohnart { get; set; } = 0;
        public int Kostenstelle { get; set; } = 0;
        public int Kostentraeger { get; set; } = 0;
        public int Abrechnungstag { get; set; } = 0;
        /// <summary>
        /// DateTime.MinValue stands for a period that is not yet set.
        /// </summary>
        public DateTime Abrechnungszeitraum { get; set; } = DateTime.MinValue;
        private decimal _lohnsatz { get; set; } = 0.00m;
        public decimal Lohnsatz { get => _lohnsatz; set => _lohnsatz = value; }
        private decimal _prozentsatz { get; set; } = 0.00m;
        public decimal Prozentsatz { get => _prozentsatz; set => _prozentsatz = value; }
        private decimal _anzahlTage = 0.00m;
        public decimal AnzahlTage { get => _anzahlTage; set => _anzahlTage = value; }
        private decimal _anzahlStunden = 0.00m;
        public decimal AnzahlStunden { get => _anzahlStunden; set => _anzahlStunden = value; }
        private decimal _betrag { get; set; } = 0.00m;
        public decimal Betrag { get => _betrag; set => _betrag = value; }
    }
}
