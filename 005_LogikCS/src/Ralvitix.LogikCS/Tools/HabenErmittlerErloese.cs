/*
 * Works out the credit (Haben) revenue account, sub-account and tax key for a sales booking record
 * from where the goods are stored, where they are delivered, the client's seat country, whether
 * the buyer is a business with a VAT ID, and the delivery-threshold and OSS settings. The
 * constructors build one chart-of-accounts object per accounting period from the client's chart
 * history. The public overloads fill in defaults and call the core method. The core method picks
 * the period's chart by booking date, sorts the sale into a business case, then writes account,
 * tax key and VAT fields for that case. Afterwards it may wrap the tax key in a marker record for
 * a rate that does not fit the delivery country. Any failure inside the core method reaches the
 * caller as a HabenKontenErmittlerErloeseException.
 */
using Ralvitix.LogikCS.Import;
using Ralvitix.ModelsCS.Addison;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Ralvitix.LogikCS.Tools
{
    /// <summary>
    /// The attribute marks the class obsolete and points callers to the Habenermittler class. Holds
    /// the client's base chart plus a per-period chart list, and turns booking records into
    /// credit-side revenue postings.
    /// </summary>
    [Obsolete("Bitte die Habenermittler-Klasse verwenden. Das hier ist eine Übertragung des Habenermittlers aus dem VB-System und sollte mit dem Tax Pilot nicht funktionieren.")]
    public class HabenErmittlerErlöse
    {
        /// <summary>
        /// Base chart object passed in or built in the constructor. The core method does not post
        /// against it; the wrappers only read LieferschwelleAktiv from it and Konten_pro_WJ reads
        /// Mdt from it. The period list is built only in the constructors, so assigning a new value
        /// later does not rebuild that list.
        /// </summary>
        public Import.Sachkonten Sachkonten { get; set; }

        /// <summary>
        /// One entry per period in the client's chart history; Kontoermittler searches it by date.
        /// </summary>
        List<WJ_Sachkonten> Sachkontenliste { get; set; }


        /// <summary>
        /// Takes an existing chart object and builds the period list from its client.
        /// </summary>
        public HabenErmittlerErlöse(Import.Sachkonten Sachkonten)
        {
            this.Sachkonten = Sachkonten;
            Konten_pro_WJ();
        }

        /// <summary>
        /// Builds the base chart from the client's own chart id and seat country, then builds the
        /// period list from that client.
        /// </summary>
        public HabenErmittlerErlöse(DataCS.ZALLABEX.Mandanten Mandant)
        {
            this.Sachkonten = new Sachkonten(Mandant, Mandant.KontenrahmenId, Mandant.Sitzland);
            Konten_pro_WJ();
        }

        /// <summary>
        /// Rebuilds the period list from scratch. Entries keep the order of
        /// MandantenKontenrahmenVerlauf, and that order decides which entry wins when periods
        /// overlap.
        /// </summary>
        private void Konten_pro_WJ()
        {
            Sachkontenliste = new List<WJ_Sachkonten>();

            foreach(var itm in Sachkonten.Mdt.MandantenKontenrahmenVerlauf)
            {
                // Each period gets its own Sachkonten for that period's chart id, with the same
                // client and seat country as the base chart.
                Sachkontenliste.Add(new WJ_Sachkonten() { DatumBis = itm.DatumBis, DatumVon = itm.DatumVon, Sachkonten = new Sachkonten(Sachkonten.Mdt, itm.KontenrahmenId, Sachkonten.Mdt.Sitzland) });
            }

        }


        /// <summary>
        /// Returns the chart of the first period whose range holds the date, with both ends
        /// inclusive. A date on DatumBis still matches. If no period covers the date, First throws
        /// InvalidOperationException; called from the core method, that is wrapped like any other
        /// error.
        /// </summary>
        public Import.Sachkonten Kontoermittler(DateTime Datum)
        {
            // Example: periods A and B follow each other with different chart ids. A date inside
            // B's range fails A's test and returns B's chart; a date after B's DatumBis matches
            // nothing and throws.
            return Sachkontenliste.Where(x => x.DatumVon <= Datum & x.DatumBis >= Datum).First().Sachkonten;
        }

        /// <summary>
        /// Returns the updated booking record and ignores the business case. Treats the buyer as a
        /// business whenever a VAT ID is given, and takes the threshold flag from the base chart.
        /// The rate string is converted with the Visual Basic runtime conversion before the core
        /// method runs.
        /// </summary>
        public AddisonBuchungssatz HabenErmittelnErloese(AddisonBuchungssatz Buchungssatz, string Steuersatz, DataCS.ZALLABEX.Laender Lieferland, DataCS.ZALLABEX.Laender Lagerland, string UstID)
        {

            if (UstID == null)
                UstID = string.Empty;

            // Example: UstID " " is not empty, so Firma is true; the core method trims it to empty
            // and books the sale as a domestic case.
            HabenErmittelnErlöse(ref Buchungssatz, Conversions.ToDecimal(Steuersatz), Lieferland, Lagerland, UstID, !string.IsNullOrEmpty(UstID), this.Sachkonten.LieferschwelleAktiv);

            return Buchungssatz;
        }

        /// <summary>
        /// As above, but the caller decides whether the buyer counts as a business, independent of
        /// the VAT ID.
        /// </summary>
        public AddisonBuchungssatz HabenErmittelnErloese(AddisonBuchungssatz Buchungssatz, string Steuersatz, DataCS.ZALLABEX.Laender Lieferland, DataCS.ZALLABEX.Laender Lagerland, string UstID, bool Firma)
        {
            if (UstID == null)
                UstID = string.Empty;

            HabenErmittelnErlöse(ref Buchungssatz, Conversions.ToDecimal(Steuersatz), Lieferland, Lagerland, UstID, Firma, this.Sachkonten.LieferschwelleAktiv);

            return Buchungssatz;

        }

        /// <summary>
        /// Lets the caller set both the business flag and the delivery-threshold flag instead of
        /// taking the threshold from the base chart.
        /// </summary>
        public AddisonBuchungssatz HabenErmittelnErloese(AddisonBuchungssatz Buchungssatz, string Steuersatz, DataCS.ZALLABEX.Laender Lieferland, DataCS.ZALLABEX.Laender Lagerland, string UstID, bool Firma, bool Lieferschwelle)
        {
            if (UstID == null)
                UstID = string.Empty;

            HabenErmittelnErlöse(ref Buchungssatz, Conversions.ToDecimal(Steuersatz), Lieferland, Lagerland, UstID, Firma, Lieferschwelle);

            return Buchungssatz;
        }

        /// <summary>
        /// Same defaults as the first overload, but returns only the business case found. The core
        /// method sets fields on the record but does not replace it.
        /// </summary>
        public ModelsCS.Enumerations.Geschaeftsvorfall HabenErmittelnErlöse(AddisonBuchungssatz Buchungssatz, string Steuersatz, DataCS.ZALLABEX.Laender Lieferland, DataCS.ZALLABEX.Laender Lagerland, string UstID)
        {
            if (UstID == null)
                UstID = string.Empty;

            return HabenErmittelnErlöse(ref Buchungssatz, Conversions.ToDecimal(Steuersatz), Lieferland, Lagerland, UstID, !string.IsNullOrEmpty(UstID), this.Sachkonten.LieferschwelleAktiv);
        }

        /// <summary>
        /// Returns the business case, with the business flag given by the caller and the threshold
        /// flag taken from the base chart.
        /// </summary>
        public ModelsCS.Enumerations.Geschaeftsvorfall HabenErmittelnErlöse(AddisonBuchungssatz Buchungssatz, string Steuersatz, DataCS.ZALLABEX.Laender Lieferland, DataCS.ZALLABEX.Laender Lagerland, string UstID, bool Firma)
        {
            if (UstID == null)
                UstID = string.Empty;

            return HabenErmittelnErlöse(ref Buchungssatz, Conversions.ToDecimal(Steuersatz), Lieferland, Lagerland, UstID, Firma, this.Sachkonten.LieferschwelleAktiv);
        }
        /// <summary>
        /// Core method. It validates inputs, picks the period's chart, classifies the sale, and
        /// writes Haben, Haben_Unterkonto, Steuersatz, UStID and related fields on the record. Then
        /// it may replace the tax key with an "XY|" record. Every exception raised in the body,
        /// including its own ArgumentException and NotImplementedException, is rethrown as
        /// HabenKontenErmittlerErloeseException.
        /// </summary>
        public ModelsCS.Enumerations.Geschaeftsvorfall HabenErmittelnErlöse(ref AddisonBuchungssatz Buchungssatz, decimal Steuersatz, DataCS.ZALLABEX.Laender Lieferland, DataCS.ZALLABEX.Laender Lagerland, string UstID, bool Firma, bool Lieferschwelle)
        {
            if (UstID == null)
                UstID = string.Empty;

            try
            {
                DateTime Prüfdatum;
                string Fehler = string.Empty;
                // The null checks collect all messages before throwing, so a call missing all
                // three inputs reports three lines at once.
                if (Buchungssatz == null)
                    Fehler = "Buchungssatz darf nicht Nothing ein Bitte übergeben Sie einen Buchungssatz" + '\r' + '\n';
                if (Lieferland == null)
                    Fehler += "Lieferland darf nicht Nothing ein Bitte übergeben Sie ein Lieferland" + '\r' + '\n';
                if (Lagerland == null)
                    Fehler += "Lagerland darf nicht Nothing ein Bitte übergeben Sie ein Lagerland" + '\r' + '\n';
                if (!string.IsNullOrEmpty(Fehler))
                    throw new ArgumentException(Fehler);
                // This local hides the Sachkonten property. From here on every account comes from
                // the chart of the period holding the booking date (Datum), not from the base
                // chart. Datum is parsed with the current culture.
                var Sachkonten = Kontoermittler(DateTime.Parse(Buchungssatz.Datum));
                var Geschaeftsvorfall = ModelsCS.Enumerations.Geschaeftsvorfall.Undefined;
                // A null EuLand counts as non-EU here and in every later EuLand check. Only the
                // client's ISO code is upper-cased before comparing, so the delivery and storage
                // ISO codes must already be upper case to match the seat country.
                if (Lieferland.EuLand.GetValueOrDefault())
                {
                    // Delivered within the seat country from stock in the seat country: domestic,
                    // whatever the buyer or VAT ID.
                    if ((Lieferland.Iso ?? "") == ((Sachkonten.Sitzland_Mandant.Iso.ToUpper()) ?? "") & (Lagerland.Iso ?? "") == ((Sachkonten.Sitzland_Mandant.Iso.ToUpper()) ?? ""))
                    {
                        Geschaeftsvorfall = ModelsCS.Enumerations.Geschaeftsvorfall.InnerhalbDomestic;
                    }
                    else if (!Firma & string.IsNullOrEmpty(UstID.Trim()))
                    {
                        // Reached by private buyers without a VAT ID. A private buyer with a
                        // non-empty VAT ID skips this branch and falls through to the VAT-ID
                        // branches below. With the threshold flag set, the sale is booked as
                        // domestic no matter where it is delivered.
                        if (Lieferschwelle)
                        {
                            Geschaeftsvorfall = ModelsCS.Enumerations.Geschaeftsvorfall.InnerhalbDomestic;
                        }
                        else if (Lagerland.EuLand.GetValueOrDefault())
                        {
                            // Trace for EU stock and EU delivery, seat DE. Stock FR to FR gives
                            // Innerhalb_EU_Ohne_LS. Stock DE to FR gives
                            // Vom_EUmitLandNachDeutschland. Stock FR to DE gives
                            // VonDeutschlandmitLandNachEU_OhneLS. Stock FR to IT gives
                            // Von_EU_MitLand_Nach_EUO_LS. The order of the tests matters: same
                            // country is tested before the seat-country tests.
                            if ((Lagerland.Iso ?? "") == (Lieferland.Iso ?? ""))
                            {
                                Geschaeftsvorfall = ModelsCS.Enumerations.Geschaeftsvorfall.Innerhalb_EU_Ohne_LS;
                            }
                            else if ((Lagerland.Iso ?? "") == ((Sachkonten.Sitzland_Mandant.Iso.ToUpper()) ?? ""))
                            {
                                Geschaeftsvorfall = ModelsCS.Enumerations.Geschaeftsvorfall.Vom_EUmitLandNachDeutschland;
                            }
                            else if ((Lieferland.Iso ?? "") == ((Sachkonten.Sitzland_Mandant.Iso.ToUpper()) ?? ""))
                            {
                                Geschaeftsvorfall = ModelsCS.Enumerations.Geschaeftsvorfall.VonDeutschlandmitLandNachEU_OhneLS;
                            }
                            else
                            {
                                Geschaeftsvorfall = ModelsCS.Enumerations.Geschaeftsvorfall.Von_EU_MitLand_Nach_EUO_LS;
                            }
                        }
                        else if ((Lieferland.Iso ?? "") == ((Sachkonten.Sitzland_Mandant.Iso.ToUpper()) ?? ""))
                        {
                            // Stock outside the EU: delivery into the seat country is domestic,
                            // and any other EU delivery becomes VomDrittstaatInDeutschlandNachEU.
                            Geschaeftsvorfall = ModelsCS.Enumerations.Geschaeftsvorfall.InnerhalbDomestic;
                        }
                        else
                        {
                            Geschaeftsvorfall = ModelsCS.Enumerations.Geschaeftsvorfall.VomDrittstaatInDeutschlandNachEU;
                        }
                    }
                    else if (Firma & string.IsNullOrEmpty(UstID.Trim()))
                    {
                        // A business buyer without a VAT ID is booked as domestic.
                        Geschaeftsvorfall = ModelsCS.Enumerations.Geschaeftsvorfall.InnerhalbDomestic;
                    }
                    else if ((Lagerland.Iso ?? "") == ((Sachkonten.Sitzland_Mandant.Iso.ToUpper()) ?? ""))
                    {
                        // From here on a VAT ID is present. Stock in the seat country gives
                        // Vom_EU_Nach_DEmitIGL, and any other stock country gives
                        // VonEUInsEUmitIGL.
                        Geschaeftsvorfall = ModelsCS.Enumerations.Geschaeftsvorfall.Vom_EU_Nach_DEmitIGL;
                    }
                    else
                    {
                        Geschaeftsvorfall = ModelsCS.Enumerations.Geschaeftsvorfall.VonEUInsEUmitIGL;
                    }
                }
                else if (Lagerland.EuLand.GetValueOrDefault())
                {
                    // Delivery outside the EU from EU stock. Seat-country stock gives
                    // Von_Drittstaat_FOB, and other EU stock gives Von_Drittstaat_Nach_EU.
                    if ((Lagerland.Iso ?? "") == ((Sachkonten.Sitzland_Mandant.Iso.ToUpper()) ?? ""))
                    {
                        Geschaeftsvorfall = ModelsCS.Enumerations.Geschaeftsvorfall.Von_Drittstaat_FOB;
                    }
                    else
                    {
                        Geschaeftsvorfall = ModelsCS.Enumerations.Geschaeftsvorfall.Von_Drittstaat_Nach_EU;
                    }
                }
                else if ((Lagerland.Iso ?? "") == (Lieferland.Iso ?? ""))
                {
                    // Neither country is in the EU. Both resulting cases throw in the switch
                    // below.
                    Geschaeftsvorfall = ModelsCS.Enumerations.Geschaeftsvorfall.InnerhalbDrittstaat;
                }
                else
                {
                    Geschaeftsvorfall = ModelsCS.Enumerations.Geschaeftsvorfall.Von_DrittstaatNachDrittstaat;
                }
                // Stays true unless the rate check below runs and fails. It is acted on only after
                // the switch has written the fields.
                bool Rechtersteuersatz = true;
                // The service date wins when it parses as a date; otherwise the booking date is
                // used. All rate-period lookups below use this date, while the chart period was
                // chosen by Datum.
                if (Information.IsDate(Buchungssatz.LEISTUNGSDATUM))
                {
                    Prüfdatum = DateTime.Parse(Buchungssatz.LEISTUNGSDATUM);
                }
                else
                {
                    Prüfdatum = DateTime.Parse(Buchungssatz.Datum);
                }

                // The rate is checked only for private buyers with no VAT ID delivering to a
                // country whose ISO code is not "DE". Unlike the trimmed tests above, UstID is not
                // trimmed here, so a space-only ID skips the check.
                if (string.IsNullOrEmpty(UstID) & !Firma & !(Lieferland.Iso.ToUpper() == "DE"))
                {
                    Rechtersteuersatz = IstSteuersatzGueltig(Lieferland, Steuersatz, Prüfdatum);
                }

                // Used to look up the tax key for the OSS-style cases.
                var OssFälle = new OssFaelle();

                switch (Geschaeftsvorfall)
                {
                    // Domestic booking. The rate is matched against the seat country's full rate,
                    // then its first reduced rate, then zero. Each test looks up the seat-country
                    // rate period holding the test date, and First throws if there is none.
                    case ModelsCS.Enumerations.Geschaeftsvorfall.InnerhalbDomestic:
                        {
                            // Both sides are rounded to two decimals, so 19.004 matches a full
                            // rate of 19 and gets key "3" on the full-rate account. All VAT and
                            // OSS fields are cleared so no value from before the call survives.
                            if (Math.Round(Steuersatz, 2) == Math.Round(Sachkonten.Sitzland_Mandant.LaenderSteuersaetze.Where(x => x.DatumVon <= Prüfdatum & Prüfdatum <= x.DatumBis).First().voll, 2))
                            {
                                Buchungssatz.Haben = Sachkonten.DE_Erlöse_Voll;
                                Buchungssatz.Haben_Unterkonto = "";
                                Buchungssatz.Steuersatz = "3";
                                Buchungssatz.UStID = "";
                                Buchungssatz.EuSteuersatzBestimmung = "";
                                Buchungssatz.UstIdUrsprung = "";
                                Buchungssatz.EuSteuersatzUrsprung = "";
                                Buchungssatz.MOOS_Land = "";
                                Buchungssatz.Fallart13b = "";
                            }
                            else if (Math.Round(Steuersatz, 2) == Math.Round(Sachkonten.Sitzland_Mandant.LaenderSteuersaetze.Where(x => x.DatumVon <= Prüfdatum & Prüfdatum <= x.DatumBis).First().halb1, 2))
                            {
                                Buchungssatz.Haben = Sachkonten.DE_Erlöse_Halb;
                                Buchungssatz.Haben_Unterkonto = "";
                                Buchungssatz.Steuersatz = "9";
                                Buchungssatz.UStID = "";
                                Buchungssatz.EuSteuersatzBestimmung = "";
                                Buchungssatz.UstIdUrsprung = "";
                                Buchungssatz.EuSteuersatzUrsprung = "";
                                Buchungssatz.MOOS_Land = "";
                                Buchungssatz.Fallart13b = "";
                            }
                            else if (Math.Round(Steuersatz, 2) == 0m)
                            {
                                Buchungssatz.Haben = Sachkonten.DE_Erlöse_Frei;
                                Buchungssatz.Haben_Unterkonto = "";
                                Buchungssatz.Steuersatz = "1";
                                Buchungssatz.UStID = "";
                                Buchungssatz.EuSteuersatzBestimmung = "";
                                Buchungssatz.UstIdUrsprung = "";
                                Buchungssatz.EuSteuersatzUrsprung = "";
                                Buchungssatz.MOOS_Land = "";
                                Buchungssatz.Fallart13b = "";
                            }
                            else
                            {
                                // A rate matching neither stored rate nor zero is treated as a
                                // mixed invoice. The credit account becomes the literal 9999 with
                                // key "1", and the booking text is prefixed with a note asking for
                                // a split booking.
                                Buchungssatz.Haben = Conversions.ToString(9999);
                                Buchungssatz.Haben_Unterkonto = "";
                                Buchungssatz.Steuersatz = "1";
                                Buchungssatz.UStID = "";
                                Buchungssatz.EuSteuersatzBestimmung = "";
                                Buchungssatz.UstIdUrsprung = "";
                                Buchungssatz.EuSteuersatzUrsprung = "";
                                Buchungssatz.MOOS_Land = "";
                                Buchungssatz.Fallart13b = "";
                                Buchungssatz.Buchungstext = "Gemischte Rechnung --> Splittbuchung erstellen |" + Buchungssatz.Buchungstext;
                            }

                            break;
                        }
                    case ModelsCS.Enumerations.Geschaeftsvorfall.Von_Drittstaat_FOB:
                        {
                            // Non-EU delivery from seat-country stock: a fixed account, with the
                            // tax key and all VAT fields cleared.
                            Buchungssatz.Haben = Sachkonten.Erlöse_Drittstaat_DE;
                            Buchungssatz.Haben_Unterkonto = "";
                            Buchungssatz.Steuersatz = "";
                            Buchungssatz.UStID = "";
                            Buchungssatz.EuSteuersatzBestimmung = "";
                            Buchungssatz.UstIdUrsprung = "";
                            Buchungssatz.EuSteuersatzUrsprung = "";
                            Buchungssatz.MOOS_Land = "";
                            Buchungssatz.Fallart13b = "";
                            break;
                        }
                    case ModelsCS.Enumerations.Geschaeftsvorfall.Von_Drittstaat_Nach_EU:
                        {
                            Buchungssatz.Haben = Sachkonten.Erlöse_Drittstaat_EU;
                            // A KontenRahmenID of 1 selects the stock country's OssSKR03 value;
                            // any other id selects OssSKR04. Every other IIf on chart id in this
                            // method follows the same rule.
                            Buchungssatz.Haben_Unterkonto = Conversions.ToString(Interaction.IIf(Sachkonten.KontenRahmenID == 1L, Lagerland.OssSKR03, Lagerland.OssSKR04));
                            Buchungssatz.Steuersatz = "";
                            Buchungssatz.UStID = "";
                            Buchungssatz.EuSteuersatzBestimmung = "";
                            Buchungssatz.UstIdUrsprung = "";
                            Buchungssatz.EuSteuersatzUrsprung = "";
                            Buchungssatz.MOOS_Land = "";
                            Buchungssatz.Fallart13b = "";
                            // A null result is turned into an empty string; only this case does
                            // so.
                            if (Buchungssatz.Haben_Unterkonto == null)
                                Buchungssatz.Haben_Unterkonto = string.Empty;

                            break;
                        }
                    case ModelsCS.Enumerations.Geschaeftsvorfall.VonDeutschlandmitLandNachEU_OhneLS:
                        {
                            // Only the OSS-registration branch writes the VAT fields. Otherwise
                            // only the tax key and credit account are set here, and the
                            // sub-account is set after the if.
                            if (Sachkonten.OSSAnmeldungAktiv == true)
                            {
                                Buchungssatz.Haben = Conversions.ToString(Interaction.IIf(Sachkonten.KontenRahmenID == 1L, Lieferland.OssSKR03, Lieferland.OssSKR04));
                                // The key comes from OssFaelle, using stock, delivery and seat
                                // country and the rate class worked out by Steuersatzart for the
                                // delivery country.
                                Buchungssatz.Steuersatz = OssFälle.GetSteuerschluessel(Lagerland, Lieferland, Sachkonten.Sitzland_Mandant, (ModelsCS.Enumerations.Steuersatz)Steuersatzart(Lieferland, Steuersatz, Prüfdatum)).ToString();
                                // The UStID field takes the delivery country's tax code when one
                                // is stored, and the plain ISO code otherwise.
                                if (Lieferland.LaenderkuerzelAddisonSteuerlich != null)
                                {
                                    Buchungssatz.UStID = Lieferland.LaenderkuerzelAddisonSteuerlich;
                                }
                                else
                                {
                                    Buchungssatz.UStID = Lieferland.Iso;
                                }
                                Buchungssatz.EuSteuersatzBestimmung = Steuersatz.ToString();
                                // A stored warehouse VAT ID equal to the warehouse ISO code itself
                                // is taken as missing, and the booking text is prefixed with a
                                // note. The stored value is still copied to UstIdUrsprung.
                                if ((Sachkonten.Lager_UstID[Lagerland.Iso] ?? "") == (Lagerland.Iso ?? ""))
                                {
                                    Buchungssatz.Buchungstext = string.Concat(new string[] { "UstID für ", Lagerland.Iso, " war nicht gepflegt | ", Buchungssatz.Buchungstext });
                                }
                                Buchungssatz.UstIdUrsprung = Sachkonten.Lager_UstID[Lagerland.Iso];
                                Buchungssatz.EuSteuersatzUrsprung = "";
                                Buchungssatz.MOOS_Land = "";
                                Buchungssatz.Fallart13b = "";
                            }
                            else
                            {
                                // Compared unrounded with the seat country's full rate: 19 against
                                // 19 gives key "291", and 19.001 gives "290".
                                if (Steuersatz == Sachkonten.Sitzland_Mandant.LaenderSteuersaetze.Where(x => x.DatumVon <= Prüfdatum & x.DatumBis >= Prüfdatum).First().voll)
                                {
                                    Buchungssatz.Steuersatz = "291";
                                }
                                else
                                {
                                    Buchungssatz.Steuersatz = "290";
                                }
                                Buchungssatz.Haben = Sachkonten.Erloese_EU_nach_DE_ohne_OSS;
                            }
                            // Set in both branches from the stock country's OSS account.
                            Buchungssatz.Haben_Unterkonto = Conversions.ToString(Interaction.IIf(Sachkonten.KontenRahmenID == 1L, Lagerland.OssSKR03, Lagerland.OssSKR04));
                            break;
                        }
                    case ModelsCS.Enumerations.Geschaeftsvorfall.Von_EU_MitLand_Nach_EUO_LS:
                        {
                            // Same OSS-style postings as the OSS branch above, applied whatever
                            // the OSS-registration flag says.
                            Buchungssatz.Haben = Conversions.ToString(Interaction.IIf(Sachkonten.KontenRahmenID == 1L, Lieferland.OssSKR03, Lieferland.OssSKR04));
                            Buchungssatz.Haben_Unterkonto = Conversions.ToString(Interaction.IIf(Sachkonten.KontenRahmenID == 1L, Lagerland.OssSKR03, Lagerland.OssSKR04));
                            Buchungssatz.Steuersatz = OssFälle.GetSteuerschluessel(Lagerland, Lieferland, Sachkonten.Sitzland_Mandant, (ModelsCS.Enumerations.Steuersatz)Steuersatzart(Lieferland, Steuersatz, Prüfdatum)).ToString();
                            if (Lieferland.LaenderkuerzelAddisonSteuerlich != null)
                            {
                                Buchungssatz.UStID = Lieferland.LaenderkuerzelAddisonSteuerlich;
                            }
                            else
                            {
                                Buchungssatz.UStID = Lieferland.Iso;
                            }
                            Buchungssatz.EuSteuersatzBestimmung = Steuersatz.ToString();
                            if ((Sachkonten.Lager_UstID[Lagerland.Iso] ?? "") == (Lagerland.Iso ?? ""))
                            {
                                Buchungssatz.Buchungstext = string.Concat(new string[] { "UstID für ", Lagerland.Iso, " war nicht gepflegt | ", Buchungssatz.Buchungstext });
                            }
                            Buchungssatz.UstIdUrsprung = Sachkonten.Lager_UstID[Lagerland.Iso];
                            Buchungssatz.EuSteuersatzUrsprung = "";
                            Buchungssatz.MOOS_Land = "";
                            Buchungssatz.Fallart13b = "";
                            break;
                        }
                    case ModelsCS.Enumerations.Geschaeftsvorfall.Vom_EUmitLandNachDeutschland:
                        {
                            // Same postings as the previous case; only the missing-VAT-ID check
                            // differs.
                            Buchungssatz.Haben = Conversions.ToString(Interaction.IIf(Sachkonten.KontenRahmenID == 1L, Lieferland.OssSKR03, Lieferland.OssSKR04));
                            Buchungssatz.Haben_Unterkonto = Conversions.ToString(Interaction.IIf(Sachkonten.KontenRahmenID == 1L, Lagerland.OssSKR03, Lagerland.OssSKR04));
                            Buchungssatz.Steuersatz = OssFälle.GetSteuerschluessel(Lagerland, Lieferland, Sachkonten.Sitzland_Mandant, (ModelsCS.Enumerations.Steuersatz)Steuersatzart(Lieferland, Steuersatz, Prüfdatum)).ToString();
                            if (Lieferland.LaenderkuerzelAddisonSteuerlich != null)
                            {
                                Buchungssatz.UStID = Lieferland.LaenderkuerzelAddisonSteuerlich;
                            }
                            else
                            {
                                Buchungssatz.UStID = Lieferland.Iso;
                            }
                            Buchungssatz.EuSteuersatzBestimmung = Steuersatz.ToString();
                            // This test lower-cases both sides, so it ignores case, unlike the
                            // checks in the two cases before it.
                            if ((Sachkonten.Lager_UstID[Lagerland.Iso].ToLower() ?? "") == (Lagerland.Iso.ToLower() ?? ""))
                            {
                                Buchungssatz.Buchungstext = string.Concat(new string[] { "UstID für ", Lagerland.Iso, " war nicht gepflegt | ", Buchungssatz.Buchungstext });
                            }
                            Buchungssatz.UstIdUrsprung = Sachkonten.Lager_UstID[Lagerland.Iso];
                            Buchungssatz.EuSteuersatzUrsprung = "";
                            Buchungssatz.MOOS_Land = "";
                            Buchungssatz.Fallart13b = "";
                            break;
                        }
                    case ModelsCS.Enumerations.Geschaeftsvorfall.Innerhalb_EU_Ohne_LS:
                        {
                            Buchungssatz.Haben = Sachkonten.Erlöse_Im_anderen_EU_Steuerbar;
                            Buchungssatz.Haben_Unterkonto = Conversions.ToString(Interaction.IIf(Sachkonten.KontenRahmenID == 1L, Lagerland.OssSKR03, Lagerland.OssSKR04));
                            // Fixed key "241". The declared rate is kept in EuSteuersatzBestimmung
                            // for the rate-check step at the end.
                            Buchungssatz.Steuersatz = "241";
                            if (Lieferland.LaenderkuerzelAddisonSteuerlich != null)
                            {
                                Buchungssatz.UStID = Lieferland.LaenderkuerzelAddisonSteuerlich;
                            }
                            else
                            {
                                Buchungssatz.UStID = Lieferland.Iso;
                            }
                            Buchungssatz.EuSteuersatzBestimmung = Steuersatz.ToString();
                            if ((Sachkonten.Lager_UstID[Lagerland.Iso].ToLower() ?? "") == (Lagerland.Iso.ToLower() ?? ""))
                            {
                                Buchungssatz.Buchungstext = string.Concat(new string[] { "UstID für ", Lagerland.Iso, " war nicht gepflegt | ", Buchungssatz.Buchungstext });
                            }
                            Buchungssatz.UstIdUrsprung = Sachkonten.Lager_UstID[Lagerland.Iso];
                            Buchungssatz.EuSteuersatzUrsprung = "";
                            Buchungssatz.MOOS_Land = "";
                            Buchungssatz.Fallart13b = "";
                            break;
                        }
                    case ModelsCS.Enumerations.Geschaeftsvorfall.Vom_EU_Nach_DEmitIGL:
                        {
                            // VAT-ID case with seat-country stock: key "11", and the buyer's VAT
                            // ID goes into UStID as passed, untrimmed.
                            Buchungssatz.Haben = Sachkonten.Erlöse_IGL;
                            Buchungssatz.Haben_Unterkonto = "";
                            Buchungssatz.Steuersatz = "11";
                            Buchungssatz.UStID = UstID;
                            Buchungssatz.EuSteuersatzBestimmung = "";
                            Buchungssatz.UstIdUrsprung = "";
                            Buchungssatz.EuSteuersatzUrsprung = "";
                            Buchungssatz.MOOS_Land = "";
                            Buchungssatz.Fallart13b = "";
                            break;
                        }
                    case ModelsCS.Enumerations.Geschaeftsvorfall.VonEUInsEUmitIGL:
                        {
                            // Same as the previous case, but posted to the EU-stock account.
                            Buchungssatz.Haben = Sachkonten.Erlöse_IGL_EU;
                            Buchungssatz.Haben_Unterkonto = "";
                            Buchungssatz.Steuersatz = "11";
                            Buchungssatz.UStID = UstID;
                            Buchungssatz.EuSteuersatzBestimmung = "";
                            Buchungssatz.UstIdUrsprung = "";
                            Buchungssatz.EuSteuersatzUrsprung = "";
                            Buchungssatz.MOOS_Land = "";
                            Buchungssatz.Fallart13b = "";
                            break;
                        }
                    case ModelsCS.Enumerations.Geschaeftsvorfall.VomDrittstaatInDeutschlandNachEU:
                        {
                            // Stock outside the EU delivered into another EU country. The
                            // sub-account uses the delivery country's OSS value.
                            Buchungssatz.Haben = Sachkonten.Erloese_Dropshipping_in_EU;
                            if (Sachkonten.KontenRahmenID == 1L)
                            {
                                Buchungssatz.Haben_Unterkonto = Lieferland.OssSKR03.ToString();
                            }
                            else
                            {
                                Buchungssatz.Haben_Unterkonto = Lieferland.OssSKR04.ToString();
                            }
                            // The key is a composite "XX|rate|tax". The rate is formatted with two
                            // decimals in the current culture, so 19 becomes 19.00, or 19,00 under
                            // a culture that uses a decimal comma.
                            Buchungssatz.Steuersatz = "XX|" + (Steuersatz).ToString("0.00") + "|" + Sachkonten.Steuer_Dropshipping_in_EU;
                            Buchungssatz.UStID = "";
                            Buchungssatz.EuSteuersatzBestimmung = "";
                            Buchungssatz.UstIdUrsprung = "";
                            Buchungssatz.EuSteuersatzUrsprung = "";
                            Buchungssatz.MOOS_Land = "";
                            Buchungssatz.Fallart13b = "";
                            break;
                        }
                    case ModelsCS.Enumerations.Geschaeftsvorfall.Undefined:
                        {
                            // Thrown inside the try block, so callers receive it wrapped in
                            // HabenKontenErmittlerErloeseException.
                            throw new NotImplementedException("Geschäftsvorfall konnte nicht ermittelt werden.");
                        }

                    case ModelsCS.Enumerations.Geschaeftsvorfall.InnerhalbDrittstaat:
                        {
                            throw new NotImplementedException("Geschäftsvorfall InnerhalbDrittstaat ist noch keine Buchungslogik festgelegt.");
                        }

                    case ModelsCS.Enumerations.Geschaeftsvorfall.Von_DrittstaatNachDrittstaat:
                        {
                            // Stops in an attached debugger before throwing; with no debugger the
                            // exception is thrown straight away.
                            if (Debugger.IsAttached)
                                Debugger.Break();
                            throw new NotImplementedException("Geschäftsvorfall Von_DrittstaatNachDrittstaat ist noch keine Buchungslogik festgelegt.");
                        }
                }

                // Runs after the switch because the replacement record quotes the Haben account
                // and the tax key the switch has just chosen.
                if (!Rechtersteuersatz)
                {
                    // Builds "XY|rate|wrong-tax account|counter account|message|previous key". The
                    // message contains Soll, Haben, date, both receipt numbers and the amount, and
                    // the previous key is appended last.
                    string Steuersatzschlüssel = "XY|" + Steuersatz.ToString("0.00") + "|" + Sachkonten.KontoFalscheSteuer + "|" + Sachkonten.GegenKontoFalscheSteuer + "|" + string.Format("Steuer nicht Richtig bei Buchung? {0} an {1} am {2} Beleg1 {3} Beleg2 {4} Betrag  {5}", Buchungssatz.Soll, Buchungssatz.Haben, Buchungssatz.Datum, Buchungssatz.Beleg1, Buchungssatz.Beleg2, Buchungssatz.Betrag) + '|' + Buchungssatz.Steuersatz;
                    Buchungssatz.Steuersatz = Steuersatzschlüssel;
                    if (!string.IsNullOrEmpty(Buchungssatz.EuSteuersatzBestimmung))
                    {
                        // A non-empty EU rate field is overwritten with the delivery country's
                        // full rate for the test date, so the OSS cases report that rate instead
                        // of the one passed in.
                        Buchungssatz.EuSteuersatzBestimmung = Lieferland.LaenderSteuersaetze.Where(x => x.DatumVon <= Prüfdatum & x.DatumBis >= Prüfdatum).First().voll.ToString();
                    }
                }

                return Geschaeftsvorfall;
            }
            catch (Exception ex)
            {
                // Stops in an attached debugger, then rethrows with "Fehler: " plus the message
                // and any inner message. The original exception is not passed on as the inner
                // exception.
                if (Debugger.IsAttached)
                    Debugger.Break();
                throw new LogikCS.Exceptions.HabenKontenErmittlerErloeseException("Fehler: " + ex.Message + " " + ex.InnerException?.Message);
            }
        }

        /// <summary>
        /// Classifies a rate against the country's rates for the date. Non-EU countries, a rate of
        /// zero and rates that fit none of the stored rates all return Frei.
        /// </summary>
        private ModelsCS.Enumerations.Steuersatz Steuersatzart(DataCS.ZALLABEX.Laender Land, decimal Steuersatz, DateTime belegdatum)
        {
            decimal voll = default;
            decimal halb1 = default;
            decimal halb2 = default;
            decimal halb3 = default;
            // SingleOrDefault throws if two periods of the country cover the date. With no period,
            // every stored rate stays zero.
            var steuersatz = Land.LaenderSteuersaetze.SingleOrDefault(x => x.DatumVon <= belegdatum & x.DatumBis >= belegdatum);
            if (steuersatz != null)
            {
                voll = steuersatz.voll;
                halb1 = steuersatz.halb1;
                if (steuersatz.halb2 != null)
                    halb2 = (decimal)steuersatz.halb2;
                if (steuersatz.halb3 != null)
                    halb3 = (decimal)steuersatz.halb3;
            }
            if (Land.EuLand.GetValueOrDefault())
            {
                if (Math.Round(voll, 2) == Math.Round(Steuersatz, 2))
                {
                    return ModelsCS.Enumerations.Steuersatz.Voll;
                }
                else if (Math.Round(halb1, 2) == Math.Round(Steuersatz, 2))
                {
                    return ModelsCS.Enumerations.Steuersatz.Halb1;
                }
                else if (steuersatz?.halb2 != null && Math.Round(halb2, 2) == Math.Round(Steuersatz, 2))
                {
                    return ModelsCS.Enumerations.Steuersatz.Halb2;
                }
                else if (steuersatz?.halb3 != null && Math.Round(halb3, 2) == Math.Round(Steuersatz, 2))
                {
                    return ModelsCS.Enumerations.Steuersatz.Halb3;
                }
            }
            // Reached for non-EU countries and for every EU rate that matches no stored rate.
            return ModelsCS.Enumerations.Steuersatz.Frei;
        }
        /// <summary>
        /// Tells whether the rate is allowed in the country on the date. Non-EU countries accept
        /// any rate; EU countries accept their full rate, any reduced rate, or zero.
        /// </summary>
        private bool IstSteuersatzGueltig(DataCS.ZALLABEX.Laender Land, decimal Steuersatz, DateTime belegdatum)
        {
            decimal voll = default;
            decimal halb1 = default;
            decimal halb2 = default;
            decimal halb3 = default;
            // Same period lookup as Steuersatzart: more than one matching period throws, and no
            // match leaves every stored rate at zero, so only a zero rate then passes.
            var steuersatz = Land.LaenderSteuersaetze.SingleOrDefault(x => x.DatumVon <= belegdatum & x.DatumBis >= belegdatum);
            if (steuersatz != null)
            {
                voll = steuersatz.voll;
                halb1 = steuersatz.halb1;
                if (steuersatz.halb2 != null)
                    halb2 = (decimal)steuersatz.halb2;
                if (steuersatz.halb3 != null)
                    halb3 = (decimal)steuersatz.halb3;
            }
            // Missing reduced rates stay zero here and are compared without a null guard, which
            // makes no difference because a zero rate is accepted anyway. Example: full 21 and
            // reduced 10, rate 19 matches nothing and returns false.
            if (Land.EuLand.GetValueOrDefault())
            {
                if (Math.Round(voll, 2) == Math.Round(Steuersatz, 2))
                {
                    return true;
                }
                else if (Math.Round(halb1, 2) == Math.Round(Steuersatz, 2))
                {
                    return true;
                }
                else if (Math.Round(halb2, 2) == Math.Round(Steuersatz, 2))
                {
                    return true;
                }
                else if (Math.Round(halb3, 2) == Math.Round(Steuersatz, 2))
                {
                    return true;
                }
                else if (0 == Math.Round(Steuersatz, 2))
                {
                    return true;
                }
                else
                    return false;
            }
            else
                return true;
        }
        /// <summary>
        /// One period of the client's chart history, valid from DatumVon to DatumBis with both days
        /// included, together with the chart built for that period.
        /// </summary>
        private class WJ_Sachkonten
        {
            public DateTime DatumVon { get; set; }
            public DateTime DatumBis { get; set; }
            public Sachkonten Sachkonten { get; set; }


            public WJ_Sachkonten()
            {

            }
        }
    }
}
