/*
 * Holds one Etsy sales record as a plain data object with no methods: order and buyer identifiers,
 * shipping address, dates and money amounts. Amounts are decimal and default to 0, dates are
 * non-nullable DateTime, and text fields are nullable strings. No property is computed from
 * another, so whatever code fills it must keep totals, fees and net values consistent.
 */
using System;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;

public class EtsyErloese
{
    /// <summary>
    /// Non-nullable, so an unset sale date holds default(DateTime) rather than null, and a missing
    /// value cannot be detected with a null check.
    /// </summary>
    public DateTime Verkaufsdatum { get; set; }

    public string? Bestell_ID { get; set; }

    public string? Mitgliedsnummer_des_Kaeufer { get; set; }

    public string? Name { get; set; }

    public string? Vorname { get; set; }

    public string? Nachname { get; set; }

    /// <summary>
    /// Stored as a string rather than a number, so a caller must parse it before doing any
    /// arithmetic on the count.
    /// </summary>
    public string? Anzahl_der_Artikel { get; set; }

    /// <summary>
    /// CreditCard = Kreditkarte (Rechnungsanschrift auf Österreich lässt auslandskunde vermuten, Steuer aber auf Inland)
    /// </summary>
    public string? Zahlungsmethode { get; set; }

    /// <summary>
    /// wann es verschickt wurde
    /// </summary>
    public DateTime Versanddatum { get; set; }

    public string? Strasse_1 { get; set; }

    public string? Strasse_2 { get; set; }

    public string? Stadt_des_Versands { get; set; }

    public string? Bundesland_des_Versands { get; set; }

    public string? Versand_Postleitzahl { get; set; }

    public string? Versandland { get; set; }

    public string? Waehrung { get; set; }

    /// <summary>
    /// Nettowert abzüglich Rabatte
    /// </summary>
    public decimal Wert_der_Bestellung { get; set; }

    public string? Coupon { get; set; }

    public string? Coupondetails { get; set; }

    public decimal Nachlassbetrag { get; set; }

    public decimal Versandrabatt { get; set; }

    public decimal Versand { get; set; }

    /// <summary>
    /// Mehrwertsteuersumme auf der höchsten MWST Stufe, hier 20%
    /// </summary>
    public decimal Sales_Tax { get; set; }

    /// <summary>
    /// Gesamtsumme inklusive Steuer (s.o.)
    /// </summary>
    public decimal Gesamtsumme { get; set; }

    public string? Status { get; set; }

    public decimal Kartenbearbeitungsgebuehr { get; set; }

    public decimal Bestellung_Netto { get; set; }

    public decimal Neue_Gesamtsumme { get; set; }


    public decimal Angepasste_Kartenbearbeitungsgebuehr { get; set; }

    public decimal Neuer_Nettobetrag { get; set; }

    public string? Kaeufer { get; set; }

    public string? Typ_der_Bestellung { get; set; }

    /// <summary>
    /// This payment-method field is separate from Zahlungsmethode, and this class never keeps the
    /// two in step.
    /// </summary>
    public string? Zahlungsmethode1 { get; set; }

    public string? InPerson_Rabatt { get; set; }

    public string? InPerson_Ort { get; set; }

    public string? Bestandseinheit { get; set; }
}
