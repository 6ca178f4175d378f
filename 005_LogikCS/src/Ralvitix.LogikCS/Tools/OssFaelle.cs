/*
 * Decides how a cross-border sale is classified and booked. An instance loads, once in its
 * constructor, every configuration parameter whose name starts with "oss". Its instance methods
 * check an import header, a transaction's date and countries, a tax key and a booking key against
 * those values. The static methods need no configuration. GeschaeftsvorfallErmittler sorts a sale
 * into a Geschaeftsvorfall from the warehouse country, the recipient country, the recipient's
 * UStID and two flags. Kontoermitteln then turns that case, the client's Kontenrahmen AddisonId
 * and a tax rate into an Erlöskonto holding account, sub-account, tax key and per-country rates.
 */
using Ralvitix.DataCS.ZALLABEX;
using Ralvitix.LogikCS.DataBaseLogik;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Tools;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Linq;
using Laender = Ralvitix.DataCS.ZALLABEX.Laender;

namespace Ralvitix.LogikCS.Tools
{
    /// <summary>
    /// The instance methods depend on the "oss" parameter list, so create an instance before using
    /// them; the two static method families can be called without one.
    /// </summary>
    public class OssFaelle
    {

        /// <summary>
        /// Holds the "oss" configuration rows. The empty list from the initializer is replaced in
        /// the constructor and is not reloaded afterwards, so each lookup below searches this
        /// snapshot by exact name.
        /// </summary>
        private List<GlobalConfig> _ossParameter = new List<GlobalConfig>();
        /// <summary>
        /// Field initializers run before the constructor body, so _configLogik is already set here
        /// even though it is declared further down. The prefix test lowercases the name, so "OSS…"
        /// and "oss…" rows are both kept. The later lookups use == on the name, so they match only
        /// the exact spelling, e.g. "ossDatevVersionMin".
        /// </summary>
        public OssFaelle()
        {
            this._ossParameter = _configLogik.GetAlleParameter().Where<GlobalConfig>((GlobalConfig x) => x.Name.ToLower().StartsWith("oss")).ToList<GlobalConfig>();
        }
        /// <summary>
        /// Supplies the full parameter set that the constructor filters; it is not used after
        /// construction.
        /// </summary>
        private Config _configLogik = new Config();
        /// <summary>
        /// Returns true only when three checks pass in order: the header version is at least the
        /// configured minimum, header.Bezeichnung occurs in the configured list of released data,
        /// and, if addMandantSteuerrahmenId is positive, header.SachkontenRahmen equals it. The
        /// first failing check returns false without evaluating the later ones.
        /// </summary>
        public bool PruefeDatevHeader(Ralvitix.ModelsCS.Datev.CsvZeile1 header, int addMandantSteuerrahmenId = 0)
        {
            bool result;
            // The minimum version is stored as text and parsed with int.Parse on every call. For
            // example, a minimum of "700" and a header version of 510 gives false.
            if (header.Version < int.Parse(this._ossParameter.SingleOrDefault((GlobalConfig x) => x.Name == "ossDatevVersionMin").Wert))
            {
                result = false;
            }
            else if (!this._ossParameter.SingleOrDefault((GlobalConfig x) => x.Name == "ossFreigegebeneDatevDaten").Wert.ToLower().Contains(header.Bezeichnung.ToLower()))
            {
                result = false;
            }
            else
            {
                // The default of 0, or any negative id, skips the chart comparison entirely, so
                // callers without a client chart only get the version and name checks.
                if (addMandantSteuerrahmenId > 0)
                {
                    if (header.SachkontenRahmen != addMandantSteuerrahmenId)
                    {
                        return false;
                    }
                }
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Returns true only for a transaction dated on or after the configured start date, and
        /// also on or after the second start date when ustId is given. Both countries must be EU
        /// countries, and they must not both be Germany.
        /// </summary>
        public bool IstOssRelevant(DateTime vorfallDatum, Laender versenderLand, Laender empfaengerLand, string ustId = "")
        {
            // The Germany row is fetched from the country table on every call; only its Iso is
            // used, as the value that both sides are compared against.
            Laender land = new DataBaseLogik.Laender().GetLand("DE", string.Empty);
            bool result;
            // DateTime.Compare is greater than 0 when the start date lies after vorfallDatum. With
            // a start of 1 July and a transaction on 30 June the result is false. A transaction at
            // exactly the start instant compares as 0 and continues.
            if (DateTime.Compare(DateTime.Parse(this._ossParameter.SingleOrDefault((GlobalConfig x) => x.Name == "ossStartDatumB2C").Wert), vorfallDatum) > 0)
            {
                result = false;
            }
            else if (ustId != null && ustId.Length > 0 && DateTime.Compare(DateTime.Parse(this._ossParameter.SingleOrDefault((GlobalConfig x) => x.Name == "ossStartDatumB2B").Wert), vorfallDatum) > 0)
            {
                result = false;
            }
            else if (Convert.ToBoolean(versenderLand.EuLand) && Convert.ToBoolean(empfaengerLand.EuLand))
            {
                // ObjTst with false compares as text in binary mode and returns 0 on equality.
                // Germany to Germany is therefore domestic and not relevant, while e.g. Austria to
                // France, or Germany to France, gives true.
                if (ObjectType.ObjTst(land.Iso, versenderLand.Iso, false) == 0 && ObjectType.ObjTst(land.Iso, empfaengerLand.Iso, false) == 0)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
            else
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Maps a sender/recipient/client-seat combination to a numeric tax key; 0 means no special
        /// key. The order of the tests matters: a non-EU recipient is decided first, then a sale
        /// entirely within the seat country, and only then the EU-to-EU cases. With seat DE, DE to
        /// FR gives 240, PL to FR gives 241, and PL to DE gives 286 whatever Steuersatz is. A
        /// non-EU sender with an EU recipient falls through to the final 0.
        /// </summary>
        public int GetSteuerschluessel(Laender senderLand, Laender empfaengerLand, Laender mandantSitzland, Steuersatz Steuersatz = Steuersatz.Voll)
        {
            int result;
            if (empfaengerLand.EuLand == false)
            {
                result = 0;
            }
            else if (mandantSitzland.Iso.Equals(senderLand.Iso) && mandantSitzland.Iso.Equals(empfaengerLand.Iso))
            {
                result = 0;
            }
            else if (Convert.ToBoolean(senderLand.EuLand) && Convert.ToBoolean(empfaengerLand.EuLand))
            {
                if (mandantSitzland.Iso.Equals(senderLand.Iso) && !empfaengerLand.Iso.Equals(mandantSitzland.Iso))
                {
                    result = 240;
                }
                else if (!mandantSitzland.Iso.Equals(empfaengerLand.Iso) && !mandantSitzland.Iso.Equals(senderLand.Iso))
                {
                    result = 241;
                }
                else if (empfaengerLand.Iso.Equals(mandantSitzland.Iso) && !senderLand.Iso.Equals(mandantSitzland.Iso))
                {
                    if (Steuersatz == Steuersatz.Voll)
                    {
                        result = 286;
                    }
                    else
                    {
                        result = 286;
                    }
                }
                else
                {
                    result = 0;
                }
            }
            else
            {
                result = 0;
            }
            return result;
        }
        /// <summary>
        /// Returns true when the key is one exact element of the ';'-separated parameter
        /// "ossSteuerschluesselRelevanz". With a value of "240;241", "241" gives true but "24"
        /// gives false. Elements are not trimmed, so a stored " 241" does not match "241".
        /// </summary>
        public bool PruefeBuchungsschluesselAufOss(string buchungsSchluessel)
        {
            bool result;      


            // Null or empty input returns false before the parameter list is touched.
            if (string.IsNullOrEmpty(buchungsSchluessel))
            {
                result = false;
                return result;
            }
            
            if (((IEnumerable<string>)this._ossParameter.SingleOrDefault((GlobalConfig x) => x.Name == "ossSteuerschluesselRelevanz").Wert.Split(new char[] { ';' })).Contains(buchungsSchluessel))
            {
                result = true;
                return result;
            }
            result = false;
            return result;
        }
        /// <summary>
        /// Convenience overload; Lieferschwelle_Aktiv is passed as false.
        /// </summary>
        public static Geschaeftsvorfall GeschaeftsvorfallErmittler(Laender_ISO Land_des_Lagers, Laender_ISO Land_des_Empfaengers, string UStID_Empfänger, bool EmpfaengerIstFirma)
        {
            return OssFaelle.GeschaeftsvorfallErmittler(Land_des_Lagers, Land_des_Empfaengers, UStID_Empfänger, EmpfaengerIstFirma, false);
        }
        /// <summary>
        /// Convenience overload; the recipient is treated as not a company and Lieferschwelle_Aktiv
        /// as false.
        /// </summary>
        public static Geschaeftsvorfall GeschaeftsvorfallErmittler(Laender_ISO Land_des_Lagers, Laender_ISO Land_des_Empfaengers, string UStID_Empfänger)
        {
            return OssFaelle.GeschaeftsvorfallErmittler(Land_des_Lagers, Land_des_Empfaengers, UStID_Empfänger, false, false);
        }
        /// <summary>
        /// Classifies a sale in a fixed order. A non-EU recipient country gives Drittland. Germany
        /// to Germany gives Inland. A private recipient (not a company and no UStID) is then split
        /// by delivery threshold and country pair, a company without UStID gives Inland, and any
        /// non-blank UStID gives InnergemeinschaftlicheLieferung. Only the recipient's country row
        /// decides EU membership; the warehouse's EU flag is not consulted.
        /// </summary>
        public static Geschaeftsvorfall GeschaeftsvorfallErmittler(Laender_ISO Land_des_Lagers, Laender_ISO Land_des_Empfaengers, string UStID_Empfänger, bool EmpfaengerIstFirma, bool Lieferschwelle_Aktiv)
        {
            // Both country rows are loaded by the enum's name, so the Laender_ISO member names
            // must match the ISO codes in the country table.
            DataBaseLogik.Laender laenderLogik = new DataBaseLogik.Laender();
            Laender laender = laenderLogik.GetLand(Land_des_Empfaengers.ToString(), "");
            Laender land = laenderLogik.GetLand(Land_des_Lagers.ToString(), "");
            Geschaeftsvorfall result;
            // Any recipient country whose EuLand is not true, including one not flagged either
            // way, ends as Drittland regardless of where the goods ship from.
            if (laender.EuLand == true)
            {
                // The non-short-circuit & evaluates both comparisons; the result is the same as
                // &&. Germany to Germany is settled before the UStID is looked at, so it stays
                // Inland even with a UStID.
                if (Land_des_Empfaengers == Laender_ISO.DE & Land_des_Lagers == Laender_ISO.DE)
                {
                    result = Geschaeftsvorfall.Inland;
                }
                else if (!EmpfaengerIstFirma & string.IsNullOrWhiteSpace(UStID_Empfänger))
                {
                    // An active delivery threshold sends every private sale back to Inland before
                    // the country pair is examined.
                    if (Lieferschwelle_Aktiv)
                    {
                        result = Geschaeftsvorfall.Inland;
                    }
                    else if (Land_des_Empfaengers == Land_des_Lagers)
                    {
                        result = Geschaeftsvorfall.AuslandLokal;
                    }
                    else if (Land_des_Lagers == Laender_ISO.DE)
                    {
                        result = Geschaeftsvorfall.OssAusDeutschland;
                    }
                    else if (Land_des_Empfaengers == Laender_ISO.DE)
                    {
                        result = Geschaeftsvorfall.OssNachDeutschland;
                    }
                    else
                    {
                        result = Geschaeftsvorfall.OssEuAusland;
                    }
                }
                else if (EmpfaengerIstFirma & string.IsNullOrWhiteSpace(UStID_Empfänger))
                {
                    result = Geschaeftsvorfall.Inland;
                }
                else
                {
                    result = Geschaeftsvorfall.InnergemeinschaftlicheLieferung;
                }
            }
            else
            {
                result = Geschaeftsvorfall.Drittland;
            }
            return result;
        }
        /// <summary>
        /// Builds the revenue account for an already classified case. Each branch picks the account
        /// from Mandant.Kontenrahmen.AddisonId: 3 gives the 8xxx number or the OssSKR03 and …Skr3
        /// fields, while 4 and 40 give the 4xxx number or the OssSKR04 and …Skr4 fields. For any
        /// other id Konto and Unterkonto keep the values of a new Erlöskonto. UStID_Empfänger is
        /// read only for InnergemeinschaftlicheLieferung and Leistungsdatum only in the three Oss
        /// cases. A case without a branch throws.
        /// </summary>
        public static Erlöskonto Kontoermitteln(Laender Lieferland, Laender Versandland, Geschaeftsvorfall Geschäftsvorfall, Ralvitix.DataCS.ZALLABEX.Mandanten Mandant, Steuersatz Steuer, string UStID_Empfänger, DateTime Leistungsdatum)
        {
            Erlöskonto erlöskonto = new Erlöskonto();
            Geschaeftsvorfall geschaeftsvorfall = Geschäftsvorfall;

            // Inland picks the account by rate: Voll gives 8400/4400, Keine gives 8200/4200, and
            // every other rate gives 8300/4300. The tax key is "0" and all country fields are
            // empty.
            if (geschaeftsvorfall == Geschaeftsvorfall.Inland)
            {
                if (Steuer == Steuersatz.Voll)
                {
                    // The nested ifs act as a switch on the id: 3 gives 8400, and both 4 and 40
                    // give 4400.
                    long aaddisonId = Mandant.Kontenrahmen.AddisonId;
                    if (aaddisonId != 3)
                    {
                        if (aaddisonId != 4)
                        {
                            if (aaddisonId == 40)
                            {
                                erlöskonto.Konto = "4400";
                            }
                        }
                        else
                        {
                            erlöskonto.Konto = "4400";
                        }
                    }
                    else
                    {
                        erlöskonto.Konto = "8400";
                    }
                    
                    erlöskonto.Steuerschlüssel = "0";
                }
                else
                {
                    if (Steuer == Steuersatz.Keine)
                    {
                        long aaddisonId = Mandant.Kontenrahmen.AddisonId;
                        if (aaddisonId != 3)
                        {
                            if (aaddisonId != 4)
                            {
                                if (aaddisonId == 40)
                                {
                                    erlöskonto.Konto = "4200";
                                }
                            }
                            else
                            {
                                erlöskonto.Konto = "4200";
                            }
                        }
                        else
                        {
                            erlöskonto.Konto = "8200";
                        }
                        erlöskonto.Steuerschlüssel = "0";
                    }
                    else
                    {
                        // Any rate other than Voll and Keine lands here and shares one account.
                        long aaddisonId = Mandant.Kontenrahmen.AddisonId;
                        if (aaddisonId != 3)
                        {
                            if (aaddisonId != 4)
                            {
                                if (aaddisonId == 40)
                                {
                                    erlöskonto.Konto = "4300";
                                }
                            }
                            else
                            {
                                erlöskonto.Konto = "4300";
                            }
                        }
                        else
                        {
                            erlöskonto.Konto = "8300";
                        }
                        erlöskonto.Steuerschlüssel = "0";
                    }
                }
                // The country-related fields are set to empty strings here rather than left at
                // their defaults, so consumers of an Inland result see "" in each of them.
                erlöskonto.Unterkonto = string.Empty;
                erlöskonto.Lieferland = string.Empty;
                erlöskonto.Lieferland_Steuer = string.Empty;
                erlöskonto.VersendeLand = string.Empty;
                erlöskonto.VersendeLand_Steuer = string.Empty;
                erlöskonto.MOSSEULAND_ISO = string.Empty;
            }
            else
            {
                // Third-country sales use 8120/4120 with tax key "0" and no country data.
                if (geschaeftsvorfall == Geschaeftsvorfall.Drittland)
                {
                    long aaddisonId = Mandant.Kontenrahmen.AddisonId;
                    if (aaddisonId != 3)
                    {
                        if (aaddisonId != 4)
                        {
                            if (aaddisonId == 40)
                            {
                                erlöskonto.Konto = "4120";
                            }
                        }
                        else
                        {
                            erlöskonto.Konto = "4120";
                        }
                    }
                    else
                    {
                        erlöskonto.Konto = "8120";
                    }
                    erlöskonto.Unterkonto = string.Empty;
                    erlöskonto.Steuerschlüssel = "0";
                    erlöskonto.Lieferland = string.Empty;
                    erlöskonto.Lieferland_Steuer = string.Empty;
                    erlöskonto.VersendeLand = string.Empty;
                    erlöskonto.VersendeLand_Steuer = string.Empty;
                    erlöskonto.MOSSEULAND_ISO = string.Empty;
                }
                else
                {
                    // Intra-community deliveries use 8125/4125 with tax key "0".
                    if (geschaeftsvorfall == Geschaeftsvorfall.InnergemeinschaftlicheLieferung)
                    {
                        long aaddisonId = Mandant.Kontenrahmen.AddisonId;
                        if (aaddisonId != 3)
                        {
                            if (aaddisonId != 4)
                            {
                                if (aaddisonId == 40)
                                {
                                    erlöskonto.Konto = "4125";
                                }
                            }
                            else
                            {
                                erlöskonto.Konto = "4125";
                            }
                        }
                        else
                        {
                            erlöskonto.Konto = "8125";
                        }
                        erlöskonto.Unterkonto = string.Empty;
                        erlöskonto.Steuerschlüssel = "0";
                        // The Lieferland field receives the recipient's UStID text here, not a
                        // country code as in the Oss branches.
                        erlöskonto.Lieferland = UStID_Empfänger;
                        erlöskonto.Lieferland_Steuer = string.Empty;
                        erlöskonto.VersendeLand = string.Empty;
                        erlöskonto.VersendeLand_Steuer = string.Empty;
                        erlöskonto.MOSSEULAND_ISO = string.Empty;
                    }
                    else
                    {
                        // Sale between two foreign EU countries. The account number comes from the
                        // delivery country's OssSKR value and the sub-account from the shipping
                        // country. The tax key is "241", and both countries' rates are recorded
                        // for Leistungsdatum.
                        if (geschaeftsvorfall == Geschaeftsvorfall.OssEuAusland)
                        {
                            long aaddisonId = Mandant.Kontenrahmen.AddisonId;
                            if (aaddisonId != 3)
                            {
                                if (aaddisonId != 4)
                                {
                                    if (aaddisonId == 40)
                                    {
                                        erlöskonto.Konto = Lieferland.OssSKR04.ToString();
                                        erlöskonto.Unterkonto = Versandland.AddUnterKontoNummerSkr4;
                                    }
                                }
                                else
                                {
                                    erlöskonto.Konto = Lieferland.OssSKR04.ToString();
                                    erlöskonto.Unterkonto = Versandland.AddUnterKontoNummerSkr4;
                                }
                            }
                            else
                            {
                                erlöskonto.Konto = Lieferland.OssSKR03.ToString();
                                erlöskonto.Unterkonto = Versandland.AddUnterKontoNummerSkr3;
                            }
                            
                            erlöskonto.Steuerschlüssel = "241";
                            erlöskonto.Lieferland = Lieferland.Iso.ToUpper();
                            Steuersatz steuersatz = Steuer;
                            // Rate mapping used in all three Oss cases: Voll reads voll,
                            // Ermaessigt and Reduziert both read halb2, Reduziert2 reads halb1,
                            // and Keine gives "0". Any other Steuersatz value leaves the field at
                            // its default.
                            if (steuersatz != Steuersatz.Voll)
                            {
                                if (steuersatz == Steuersatz.Ermaessigt)
                                {
                                    // The period row is the first one with DatumVon ≤
                                    // Leistungsdatum ≤ DatumBis, compared including the time of
                                    // day. A row ending at 31 December 00:00 does not cover a
                                    // Leistungsdatum of 31 December 10:00.
                                    erlöskonto.Lieferland_Steuer = Lieferland.LaenderSteuersaetze.Where((LaenderSteuersaetze x) => x.DatumBis >= Leistungsdatum && x.DatumVon <= Leistungsdatum).FirstOrDefault().halb2.ToString();
                                }
                                else if (steuersatz == Steuersatz.Reduziert)
                                {
                                    erlöskonto.Lieferland_Steuer = Lieferland.LaenderSteuersaetze.Where((LaenderSteuersaetze x) => x.DatumBis >= Leistungsdatum && x.DatumVon <= Leistungsdatum).FirstOrDefault().halb2.ToString();
                                }
                                else if (steuersatz == Steuersatz.Reduziert2)
                                {
                                    erlöskonto.Lieferland_Steuer = Lieferland.LaenderSteuersaetze.Where((LaenderSteuersaetze x) => x.DatumBis >= Leistungsdatum && x.DatumVon <= Leistungsdatum).FirstOrDefault().halb1.ToString();
                                }
                                else if (steuersatz == Steuersatz.Keine)
                                {
                                    erlöskonto.Lieferland_Steuer = "0";
                                }
                            }
                            else
                            {
                                erlöskonto.Lieferland_Steuer = Lieferland.LaenderSteuersaetze.Where((LaenderSteuersaetze x) => x.DatumBis >= Leistungsdatum && x.DatumVon <= Leistungsdatum).FirstOrDefault().voll.ToString();
                            }
                            // The shipping country gets the same rate mapping as the delivery
                            // country, with its own period lookup for the same Leistungsdatum.
                            erlöskonto.VersendeLand = Versandland.Iso.ToUpper();
                            Steuersatz steuersatz2 = Steuer;
                            if (steuersatz2 != Steuersatz.Voll)
                            {
                                if (steuersatz2 == Steuersatz.Ermaessigt)
                                {
                                    erlöskonto.VersendeLand_Steuer = Versandland.LaenderSteuersaetze.Where((LaenderSteuersaetze x) => x.DatumBis >= Leistungsdatum && x.DatumVon <= Leistungsdatum).FirstOrDefault().halb2.ToString();
                                }
                                else if (steuersatz2 == Steuersatz.Reduziert)
                                {
                                    erlöskonto.VersendeLand_Steuer = Versandland.LaenderSteuersaetze.Where((LaenderSteuersaetze x) => x.DatumBis >= Leistungsdatum && x.DatumVon <= Leistungsdatum).FirstOrDefault().halb2.ToString();
                                }
                                else if (steuersatz2 == Steuersatz.Reduziert2)
                                {
                                    erlöskonto.VersendeLand_Steuer = Versandland.LaenderSteuersaetze.Where((LaenderSteuersaetze x) => x.DatumBis >= Leistungsdatum && x.DatumVon <= Leistungsdatum).FirstOrDefault().halb1.ToString();
                                }
                                else if (steuersatz2 == Steuersatz.Keine)
                                {
                                    erlöskonto.VersendeLand_Steuer = "0";
                                }
                            }
                            else
                            {
                                erlöskonto.VersendeLand_Steuer = Versandland.LaenderSteuersaetze.Where((LaenderSteuersaetze x) => x.DatumBis >= Leistungsdatum && x.DatumVon <= Leistungsdatum).FirstOrDefault().voll.ToString();
                            }
                            erlöskonto.MOSSEULAND_ISO = string.Empty;
                        }
                        else
                        {
                            // Sale from Germany into another EU country. The tax key is "240", and
                            // only the delivery country's rate is recorded.
                            if (geschaeftsvorfall == Geschaeftsvorfall.OssAusDeutschland)
                            {
                                long aaddisonId = Mandant.Kontenrahmen.AddisonId;
                                if (aaddisonId != 3)
                                {
                                    if (aaddisonId != 4)
                                    {
                                        if (aaddisonId == 40)
                                        {
                                            erlöskonto.Konto = Lieferland.OssSKR04.ToString();
                                            erlöskonto.Unterkonto = Versandland.AddUnterKontoNummerSkr4;
                                        }
                                    }
                                    else
                                    {
                                        erlöskonto.Konto = Lieferland.OssSKR04.ToString();
                                        erlöskonto.Unterkonto = Versandland.AddUnterKontoNummerSkr4;
                                    }
                                }
                                else
                                {
                                    erlöskonto.Konto = Lieferland.OssSKR03.ToString();
                                    erlöskonto.Unterkonto = Versandland.AddUnterKontoNummerSkr3;
                                }
                              
                                erlöskonto.Steuerschlüssel = "240";
                                erlöskonto.Lieferland = Lieferland.Iso.ToUpper();
                                Steuersatz steuersatz3 = Steuer;
                                if (steuersatz3 != Steuersatz.Voll)
                                {
                                    if (steuersatz3 == Steuersatz.Ermaessigt)
                                    {
                                        // Each date is formatted with ToShortDateString and parsed
                                        // back with Convert.ToDateTime, which drops the time of
                                        // day before comparing. The 31 December 10:00 example
                                        // above therefore matches a row ending 31 December. Both
                                        // formatting and parsing use the current culture.
                                        erlöskonto.Lieferland_Steuer = Lieferland.LaenderSteuersaetze.Where((LaenderSteuersaetze x) => Convert.ToDateTime(x.DatumBis.ToShortDateString()) >= Convert.ToDateTime(Leistungsdatum.ToShortDateString()) && Convert.ToDateTime(x.DatumVon.ToShortDateString()) <= Convert.ToDateTime(Leistungsdatum.ToShortDateString())).FirstOrDefault().halb2.ToString();
                                    }
                                    else if (steuersatz3 == Steuersatz.Reduziert)
                                    {
                                        erlöskonto.Lieferland_Steuer = Lieferland.LaenderSteuersaetze.Where((LaenderSteuersaetze x) => Convert.ToDateTime(x.DatumBis.ToShortDateString()) >= Convert.ToDateTime(Leistungsdatum.ToShortDateString()) && Convert.ToDateTime(x.DatumVon.ToShortDateString()) <= Convert.ToDateTime(Leistungsdatum.ToShortDateString())).FirstOrDefault().halb2.ToString();
                                    }
                                    else if (steuersatz3 == Steuersatz.Reduziert2)
                                    {
                                        erlöskonto.Lieferland_Steuer = Lieferland.LaenderSteuersaetze.Where((LaenderSteuersaetze x) => Convert.ToDateTime(x.DatumBis.ToShortDateString()) >= Convert.ToDateTime(Leistungsdatum.ToShortDateString()) && Convert.ToDateTime(x.DatumVon.ToShortDateString()) <= Convert.ToDateTime(Leistungsdatum.ToShortDateString())).FirstOrDefault().halb1.ToString();
                                    }
                                    else if (steuersatz3 == Steuersatz.Keine)
                                    {
                                        erlöskonto.Lieferland_Steuer = "0";
                                    }
                                }
                                else
                                {
                                    erlöskonto.Lieferland_Steuer = Lieferland.LaenderSteuersaetze.Where((LaenderSteuersaetze x) => Convert.ToDateTime(x.DatumBis.ToShortDateString()) >= Convert.ToDateTime(Leistungsdatum.ToShortDateString()) && Convert.ToDateTime(x.DatumVon.ToShortDateString()) <= Convert.ToDateTime(Leistungsdatum.ToShortDateString())).FirstOrDefault().voll.ToString();
                                }
                                // The shipping country is written as stored, without ToUpper, and
                                // no shipping-country rate is filled in this case.
                                erlöskonto.VersendeLand = Versandland.Iso;
                                erlöskonto.VersendeLand_Steuer = string.Empty;
                                erlöskonto.MOSSEULAND_ISO = string.Empty;
                            }
                            else
                            {
                                // Sale from another EU country into Germany. The tax key is "285",
                                // and both countries' rates are recorded as in OssEuAusland.
                                if (geschaeftsvorfall == Geschaeftsvorfall.OssNachDeutschland)
                                {
                                    long aaddisonId = Mandant.Kontenrahmen.AddisonId;
                                    if (aaddisonId != 3)
                                    {
                                        if (aaddisonId != 4)
                                        {
                                            if (aaddisonId == 40)
                                            {
                                                erlöskonto.Konto = Lieferland.OssSKR04.ToString();
                                                erlöskonto.Unterkonto = Versandland.AddUnterKontoNummerSkr4;
                                            }
                                        }
                                        else
                                        {
                                            erlöskonto.Konto = Lieferland.OssSKR04.ToString();
                                            erlöskonto.Unterkonto = Versandland.AddUnterKontoNummerSkr4;
                                        }
                                    }
                                    else
                                    {
                                        erlöskonto.Konto = Lieferland.OssSKR03.ToString();
                                        erlöskonto.Unterkonto = Versandland.AddUnterKontoNummerSkr3;
                                    }              
                                    erlöskonto.Steuerschlüssel = "285";
                                    erlöskonto.Lieferland = Lieferland.Iso.ToUpper();
                                    Steuersatz steuersatz4 = Steuer;
                                    if (steuersatz4 != Steuersatz.Voll)
                                    {
                                        if (steuersatz4 == Steuersatz.Ermaessigt)
                                        {
                                            erlöskonto.Lieferland_Steuer = Lieferland.LaenderSteuersaetze.Where((LaenderSteuersaetze x) => x.DatumBis >= Leistungsdatum && x.DatumVon <= Leistungsdatum).FirstOrDefault().halb2.ToString();
                                        }
                                        else if (steuersatz4 == Steuersatz.Reduziert)
                                        {
                                            erlöskonto.Lieferland_Steuer = Lieferland.LaenderSteuersaetze.Where((LaenderSteuersaetze x) => x.DatumBis >= Leistungsdatum && x.DatumVon <= Leistungsdatum).FirstOrDefault().halb2.ToString();
                                        }
                                        else if (steuersatz4 == Steuersatz.Reduziert2)
                                        {
                                            erlöskonto.Lieferland_Steuer = Lieferland.LaenderSteuersaetze.Where((LaenderSteuersaetze x) => x.DatumBis >= Leistungsdatum && x.DatumVon <= Leistungsdatum).FirstOrDefault().halb1.ToString();
                                        }
                                        else if (steuersatz4 == Steuersatz.Keine)
                                        {
                                            erlöskonto.Lieferland_Steuer = "0";
                                        }
                                    }
                                    else
                                    {
                                        erlöskonto.Lieferland_Steuer = Lieferland.LaenderSteuersaetze.Where((LaenderSteuersaetze x) => x.DatumBis >= Leistungsdatum && x.DatumVon <= Leistungsdatum).FirstOrDefault().voll.ToString();
                                    }
                                    erlöskonto.VersendeLand = Versandland.Iso.ToUpper();
                                    Steuersatz steuersatz5 = Steuer;
                                    if (steuersatz5 != Steuersatz.Voll)
                                    {
                                        if (steuersatz5 == Steuersatz.Ermaessigt)
                                        {
                                            erlöskonto.VersendeLand_Steuer = Versandland.LaenderSteuersaetze.Where((LaenderSteuersaetze x) => x.DatumBis >= Leistungsdatum && x.DatumVon <= Leistungsdatum).FirstOrDefault().halb2.ToString();
                                        }
                                        else if (steuersatz5 == Steuersatz.Reduziert)
                                        {
                                            erlöskonto.VersendeLand_Steuer = Versandland.LaenderSteuersaetze.Where((LaenderSteuersaetze x) => x.DatumBis >= Leistungsdatum && x.DatumVon <= Leistungsdatum).FirstOrDefault().halb2.ToString();
                                        }
                                        else if (steuersatz5 == Steuersatz.Reduziert2)
                                        {
                                            erlöskonto.VersendeLand_Steuer = Versandland.LaenderSteuersaetze.Where((LaenderSteuersaetze x) => x.DatumBis >= Leistungsdatum && x.DatumVon <= Leistungsdatum).FirstOrDefault().halb1.ToString();
                                        }
                                        else if (steuersatz5 == Steuersatz.Keine)
                                        {
                                            erlöskonto.VersendeLand_Steuer = "0";
                                        }
                                    }
                                    else
                                    {
                                        erlöskonto.VersendeLand_Steuer = Versandland.LaenderSteuersaetze.Where((LaenderSteuersaetze x) => x.DatumBis >= Leistungsdatum && x.DatumVon <= Leistungsdatum).FirstOrDefault().voll.ToString();
                                    }
                                    erlöskonto.MOSSEULAND_ISO = string.Empty;
                                }
                                else
                                {
                                    // Every case without its own branch above, other than
                                    // AuslandLokal, throws NotImplementedException. A new
                                    // Geschaeftsvorfall value therefore needs a branch here before
                                    // it can be passed in.
                                    if (geschaeftsvorfall != Geschaeftsvorfall.AuslandLokal)
                                    {
                                        throw new NotImplementedException("Geschäftvorfall noch nicht definiert");
                                    }
                                    // A local sale inside a foreign country uses the fixed
                                    // 8320/4320 account. The delivery country's OssSKR value goes
                                    // into Unterkonto instead of Konto.
                                    long aaddisonId = Mandant.Kontenrahmen.AddisonId;
                                    if (aaddisonId != 3)
                                    {
                                        if (aaddisonId != 4)
                                        {
                                            if (aaddisonId == 40)
                                            {
                                                erlöskonto.Konto = "4320";
                                                erlöskonto.Unterkonto = Lieferland.OssSKR04.ToString();
                                            }
                                        }
                                        else
                                        {
                                            erlöskonto.Konto = "4320";
                                            erlöskonto.Unterkonto = Lieferland.OssSKR04.ToString();
                                        }
                                    }
                                    else
                                    {
                                        erlöskonto.Konto = "8320";
                                        erlöskonto.Unterkonto = Lieferland.OssSKR03.ToString();
                                    }                                    
                                    // Tax key "10" with empty country and rate fields. This is the
                                    // only branch that fills MOSSEULAND_ISO, with the delivery
                                    // country's upper-cased Iso.
                                    erlöskonto.Steuerschlüssel = "10";
                                    erlöskonto.Lieferland = string.Empty;
                                    erlöskonto.Lieferland_Steuer = string.Empty;
                                    erlöskonto.VersendeLand = string.Empty;
                                    erlöskonto.VersendeLand_Steuer = string.Empty;
                                    erlöskonto.MOSSEULAND_ISO = Lieferland.Iso.ToUpper();
                                }
                            }
                        }
                    }
                }
            }
            // Fields of this Erlöskonto that the chosen branch did not set keep the values it had
            // when it was created.
            return erlöskonto;
        }
    }
}
