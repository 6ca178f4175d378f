/*
 * Prepares booking import records in two steps: zero-amount bookings on certain Haben accounts can
 * be split into a +0.01/−0.01 pair, and records whose Steuersatz holds a special key starting with
 * X get an extra tax booking. The AddisonBuchungerweiterung overloads pick out records whose
 * runtime type is exactly AddisonBuchungssatz. They run InnerSetNullBuchungen only when the
 * mandant allows zero bookings, and then pass the bookings to
 * AufloesenSteuerschluesselerweiterung. Input records are changed in place, and
 * InnerSetNullBuchungen also writes the KontenrahmenId of the passed mandant. An undefined special
 * key, or a date outside every chart period, aborts the whole batch with an exception.
 */
using Ralvitix.ModelsCS.Addison;
using Ralvitix.ModelsCS.Schnittstellen;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralvitix.LogikCS
{
    public class Addisonerweiterung
    {

        /// <summary>
        /// Bereitet Datensätze auf, in welchen zur Verarbeitung der Datensätze ein Steuerschlüssel angegeben wird
        /// </summary>
        /// <param name="Addisonimportsatz"></param>
        /// <returns></returns>
        public static List<IAddisonImportSatz> AddisonBuchungerweiterung(IEnumerable<IAddisonImportSatz> Addisonimportsatz, Ralvitix.DataCS.ZALLABEX.Mandanten kkMandant) { 
            var returnlist = new List<IAddisonImportSatz>();
            var addlist = new List<AddisonBuchungssatz>();
            var dontaddlist = new List<IAddisonImportSatz>();

            // Only records whose runtime type equals AddisonBuchungssatz exactly count as
            // bookings; subclasses and other IAddisonImportSatz types go to dontaddlist and pass
            // through untouched.
            foreach (var item in Addisonimportsatz) {
                    if (typeof(AddisonBuchungssatz) == item.GetType()) {
                        addlist.Add((AddisonBuchungssatz)item);
                    } else {
                        dontaddlist.Add(item);
                    }

                }
        

                // Zero-amount handling runs before the tax-key step, so a split +0.01/−0.01 pair
                // that copied an X key still gets its own tax booking.
                if (kkMandant.BetragNullBuchungZulassen == true)
                {
                    addlist = InnerSetNullBuchungen(addlist, kkMandant);
                }

                // Result order: the pass-through records first, then the bookings, then any tax
                // bookings generated for them.
                returnlist.AddRange(dontaddlist.ToArray());
                returnlist.AddRange(AufloesenSteuerschluesselerweiterung(addlist));
            
          
            return returnlist;
        }

        /// <summary>
        /// Bereitet Datensätze auf, in welchen zur Verarbeitung der Datensätze ein Steuerschlüssel angegeben wird
        /// </summary>
        /// <param name="Addisonimportsatz"></param>
        /// <returns></returns>
        public static List<AddisonBuchungssatz> AddisonBuchungerweiterung(IEnumerable<AddisonBuchungssatz> Addisonimportsatz, Ralvitix.DataCS.ZALLABEX.Mandanten kkMandant)
        {
            List<AddisonBuchungssatz> returnlist = new List<AddisonBuchungssatz>();
            List<AddisonBuchungssatz> addlist = new List<AddisonBuchungssatz>();
            // Copying into a new list means InnerSetNullBuchungen adds and removes on this list,
            // not on the caller's collection; the record objects themselves are still shared.
            addlist.AddRange(Addisonimportsatz.ToArray());

            if (kkMandant.BetragNullBuchungZulassen == true)
            {
                addlist = InnerSetNullBuchungen(addlist, kkMandant);
            }
            
                returnlist.AddRange(AufloesenSteuerschluesselerweiterung(addlist));
            
            

            return returnlist;
        }


        /// <summary>
        /// Bereitet Datensätze auf, in welchen zur Verarbeitung der Datensätze ein Steuerschlüssel angegeben wird
        /// </summary>
        /// <param name="Addisonimportsatz"></param>
        /// <returns></returns>
        public static List<IAddisonImportSatz> AufloesenSteuerschluesselerweiterung(IEnumerable<IAddisonImportSatz> Addisonimportsatz)
        {
            // Mirrors the split in the first overload: exact AddisonBuchungssatz instances are
            // resolved, and everything else is placed ahead of them in the result.
            List<AddisonBuchungssatz> finalAddData = new List<AddisonBuchungssatz>();

            List<IAddisonImportSatz> items = new List<IAddisonImportSatz>();
            foreach (var item in Addisonimportsatz)
            {
                if (typeof(AddisonBuchungssatz) == item.GetType())
                {
                    finalAddData.Add((AddisonBuchungssatz)item);
                }
                else
                {
                    items.Add(item);
                }
            }
            // finalAddData is a List<AddisonBuchungssatz>, so this calls the typed overload below,
            // not this method again.
            items.AddRange(AufloesenSteuerschluesselerweiterung(finalAddData).ToArray());
            return items;

        }

        public static IEnumerable<AddisonBuchungssatz> AufloesenSteuerschluesselerweiterung(IEnumerable<AddisonBuchungssatz> Addisonimportsatz)
        {

          

            List<AddisonBuchungssatz> returnAddsaetze = new List<AddisonBuchungssatz>();

            // Only records whose Steuersatz starts with X are touched, and every record needs a
            // non-null Steuersatz because StartsWith is called on each one. ToList takes the
            // matches before any Steuersatz is rewritten.
            foreach (var addData in Addisonimportsatz.Where(x => x.Steuersatz.StartsWith("X") == true).ToList()) {
                // The key is pipe-separated, as XX|rate|account or
                // XY|rate|soll|haben|steuerHaben|text; the first part selects the case, and the
                // part count must match exactly.
                var addEx = addData.Steuersatz.Split('|');
                switch (addEx[0] ?? "") {
                    case "XX":   
                        if (addEx.Length == 3) {
                            // The original keeps its amount but gets rate 0; this happens before
                            // Clone, so the clone is made from the already changed record.
                            addData.Steuersatz = "0";
                            // Tax is the gross amount minus the net amount, with the rate read as
                            // a fraction: if addEx[1] parses to 0.19 and Betrag is 119, steuer =
                            // 119 − 119/1.19 = 19.00.
                            var steuer = Math.Round(addData.Betrag - (addData.Betrag / (1 + decimal.Parse(addEx[1].Trim()))), 2);
                            var haben = addEx[2].Trim();
                            var buchungstext = "Steuerumbuchung " + addEx[1] + "% | " + addData.Buchungstext;
                            // Only Haben, Betrag and Buchungstext are overwritten on the clone;
                            // all other fields stay as Clone returns them.
                            var steuerBuchung = addData.Clone(addData);
                            steuerBuchung.Haben = haben;
                            steuerBuchung.Betrag = steuer;
                            steuerBuchung.Buchungstext = buchungstext;
                            returnAddsaetze.Add(steuerBuchung);
                            continue;
                        }
                        // An XX key with the wrong number of parts reaches this throw instead of
                        // being skipped.
                        throw new NotImplementedException("Der Sondersteuerschlüssel " + addEx[0] + " wurde nicht Definiert");
                    case "XY":
                        if (addEx.Length == 6) {
                            var steuersatz = addEx[1].Trim();
                            var soll = addEx[2].Trim();
                            var haben = addEx[3].Trim();
                            var steuerHaben = addEx[4].Trim();
                            var steuerZeitText = addEx[5].Trim();
                            // The original's Steuersatz is replaced by the sixth part of the key.
                            addData.Steuersatz = steuerZeitText;

                            var steuer = Math.Round(addData.Betrag - (addData.Betrag / (1 + decimal.Parse(steuersatz))), 2); ;
                            var steuerBuchung = addData.Clone(addData);
                           
                            steuerBuchung.Soll = soll;
                            steuerBuchung.Haben = haben;
                            steuerBuchung.Betrag = steuer;
                            // The tax booking takes Soll and Haben from the key, gets rate 0, and
                            // has its EU, country and net-date fields cleared.
                            steuerBuchung.EuSteuersatzBestimmung = string.Empty;
                            steuerBuchung.EuSteuersatzUrsprung = string.Empty;
                            steuerBuchung.MOOS_Land = string.Empty;
                            steuerBuchung.NettoDatum = string.Empty;
                            steuerBuchung.Steuersatz = "0";
                            returnAddsaetze.Add(steuerBuchung);
                            continue;
                        }
                        throw new NotImplementedException("Der Sondersteuerschlüssel " + addEx[0] + " wurde nicht Definiert");
                    // Any other key starting with X aborts the whole call; records handled before
                    // it have already been changed in place.
                    default:
                        throw new NotImplementedException("Der Sondersteuerschlüssel " + addEx[0] + " wurde nicht Definiert");
                }

            }
            List<AddisonBuchungssatz> returnValue = new List<AddisonBuchungssatz>() ;
            returnValue.Clear();
            // Originals, with any rewritten Steuersatz, come first; the generated tax bookings
            // follow in input order.
            returnValue.AddRange(Addisonimportsatz.ToArray());
            returnValue.AddRange(returnAddsaetze.ToArray());
           
            return returnValue;
        }

        public static List<AddisonBuchungssatz> InnerSetNullBuchungen(List<AddisonBuchungssatz> addDaten, Ralvitix.DataCS.ZALLABEX.Mandanten kkMandant)
        {
            // Returns the same list instance it received, modified in place.
            if (addDaten.Count == 0) return addDaten;
            var addDatenNull = addDaten.Where(x => x.Betrag == 0).ToList();
            if (addDatenNull.Count == 0) return addDaten;
            // Iterating the separate addDatenNull list lets addDaten be added to and removed from
            // inside the loop.
            foreach (var datensatz in addDatenNull)
            {
                // Datum is a string converted per record. SingleOrDefault throws if two chart
                // periods of the mandant both contain the date, and no match leads to the
                // exception below.
                var kr = kkMandant.MandantenKontenrahmenVerlauf.SingleOrDefault(x => x.DatumVon <= Microsoft.VisualBasic.CompilerServices.Conversions.ToDate(datensatz.Datum) && x.DatumBis >= Microsoft.VisualBasic.CompilerServices.Conversions.ToDate(datensatz.Datum));

                if (kr != null)
                {
                    // The matching period's KontenrahmenId is written onto the shared mandant
                    // object, so it stays set after this method returns.
                    kkMandant.KontenrahmenId = kr.KontenrahmenId;
                }
                else {
                    throw new NullReferenceException("Kein Kontenrahmen beim Mandanten vorhanden");
                }
                // With KontenrahmenId 1 the range 8000–8999 and counter account 8201 are used; any
                // other id gives 4000–4999 and 4201.
                int[] geldkonto = kkMandant.KontenrahmenId == 1 ? new int[] { 8000, 8999 } : new int[] { 4000, 4999 };
                int kasse = kkMandant.KontenrahmenId == 1 ? 8201 : 4201;
                // Haben must be a numeric string; it is parsed as long and then cast to int.
                int haben = (int)long.Parse(datensatz.Haben);
                // Example with KontenrahmenId 1: Haben 8100 lies in 8000–8999, so the zero booking
                // is replaced by two bookings on Haben 8201 with 0.01 and −0.01, which sum to
                // zero. Haben 1200 leaves the record unchanged.
                if (haben >= geldkonto.First() && haben <= geldkonto.Last())
                {
                    // Pauses only when a debugger is attached; without one this line has no
                    // effect.
                    if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                    // The new records copy only the fields set here from the zero booking; every
                    // other field keeps whatever the constructor gives it.
                    var findAdd = new AddisonBuchungssatz()
                    {
                        Beleg1 = datensatz.Beleg1,
                        Beleg2 = datensatz.Beleg2,
                        Betrag = 0.01M,
                        Buchungsdatum = datensatz.Buchungsdatum,
                        Buchungstext = "Null-RE zu: "+ datensatz.Buchungstext,
                        Datum = datensatz.Datum,
                        Haben = kasse.ToString(),
                        Soll = datensatz.Soll,
                        Steuersatz = datensatz.Steuersatz,
                        Waehrung = datensatz.Waehrung
                    };
                    addDaten.Add(findAdd);

                    var findAdd2 = new AddisonBuchungssatz()
                    {
                        Beleg1 = datensatz.Beleg1,
                        Beleg2 = datensatz.Beleg2,
                        Betrag = -0.01M,
                        Buchungsdatum = datensatz.Buchungsdatum,
                        Buchungstext = "Null-RE zu: " + datensatz.Buchungstext,
                        Datum = datensatz.Datum,
                        Haben = kasse.ToString(),
                        Soll = datensatz.Soll,
                        Steuersatz = datensatz.Steuersatz,
                        Waehrung = datensatz.Waehrung
                    };
                    addDaten.Add(findAdd2);
                    // The replaced zero booking is removed, so the pair ends up at the end of the
                    // list rather than at its position.
                    addDaten.Remove(datensatz);
                }

            }
            
            return addDaten;
        }
    }
}
