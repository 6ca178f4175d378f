using System;
using System.Collections.Generic;

namespace Ralvitix.AddisonToKK.Models.Import.Lohn
{
    /// <summary>
    /// Marshal-Typ zur Übermittlung eines gruppierten Bereiches
    /// von Addisons Lohn-Arten.
    /// </summary>
    public class Liste
    {
        /// <summary>
        /// Wert einer Anzeige-Bezeichnung einer Lohnart-Gruppe.
        /// </summary>
        public string DisplayString { get; set; }

        /// <summary>
        /// Zahl der Mandanten Nummer der Lohnart-Gruppe.
        /// </summary>
        public int MandantNummer { get; set; } = 0;

        /// <summary>
        /// Bezeichnung der Gruppe.
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Gruppierter Wert etwa eines Bankkontos oder
        /// einer Auftrags-Nummer lt. Vertrag des Addison-Produkts.
        /// </summary>
        public uint Nummer { get; set; } = 0;

        /// <summary>
        /// Liste von Lohn-Arten-Werten.
        /// </summary>
        public List<Art> Lohnarten { get; set; } = new List<Art>();

        /// <summary>
        /// Zeitraums-Wert.
        /// </summary>
        public DateTime AbrechnungsZeitraum { get; set; } = DateTime.MinValue;
    }
}
