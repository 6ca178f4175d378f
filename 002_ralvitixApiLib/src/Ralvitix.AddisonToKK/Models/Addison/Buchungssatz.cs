/*
 * Data models for Addison bookings: Buchungssatz holds one booking line, and Buchungsstapel holds
 * a batch of such lines with summary values. Every property starts from a neutral default (zero,
 * empty string or DateTime.MinValue), so a new object carries no null strings.
 */
using System;
using System.Collections.Generic;

namespace Ralvitix.AddisonToKK.Models.Addison
{
    public class Buchungssatz
    {
        public decimal Betrag { get; set; } = 0;
        /// <summary>
        /// DateTime.MinValue is the initial value, since a non-nullable DateTime cannot hold null.
        /// </summary>
        public DateTime BelegDatum { get; set; } = DateTime.MinValue;
        public string BelegLink { get; set; } = string.Empty;
        public string Belegnummer1 { get; set; } = string.Empty;
        public string Belegnummer2 { get; set; } = string.Empty;
        public string Belegnummer2Eingabe { get; set; } = string.Empty;
        public string BuchungsId { get; set; } = string.Empty;
        public int Buchungskreis { get; set; } = 0;
        public int Buchungsnummer { get; set; } = 0;
        public string Buchungsschluessel { get; set; } = string.Empty;
        public string Buchungstext { get; set; } = string.Empty;
        public string Gegenkonto { get; set; } = string.Empty;
        public int isAutomatik { get; set; } = 0;
        public int IsEingabe { get; set; } = 0;
        public int IsValidPos { get; set; } = 0;
        public string Konto { get; set; } = string.Empty;
        public string Kost1 { get; set; } = string.Empty;
        public string Kost2 { get; set; } = string.Empty;
        /// <summary>
        /// The tax rate is a double while Betrag and Steuerbetrag are decimal, so combining them in
        /// arithmetic needs an explicit conversion.
        /// </summary>
        public double SteuerProzentsatz { get; set; } = 0;
        public string Steuerschluessel { get; set; } = string.Empty;
        public decimal Steuerbetrag { get; set; } = 0;
    }

    public class Buchungsstapel
    {
        public int AnzahlBuchungen { get; set; } = 0;
        public decimal LetzteKontrollsumme { get; set; } = 0;
        public DateTime Aenderungsdatum { get; set; } = DateTime.MinValue;
        public DateTime Buchungsdatum { get; set; } = DateTime.MinValue;
        public DateTime Erstellungsdatum { get; set; } = DateTime.MinValue;
        public string Name { get; set; } = string.Empty;
        public int ObjektId { get; set; } = 0;
        /// <summary>
        /// Buchungsaetze is a public field rather than a property, so property reflection of the
        /// kind ConfigGenerator uses does not see it; it starts as an empty list.
        /// </summary>
        public List<Buchungssatz> Buchungsaetze = new List<Buchungssatz>();
    }
}
