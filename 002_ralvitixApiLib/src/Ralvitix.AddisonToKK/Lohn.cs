/*
 * Imports payroll entries into Addison in two passes inside the ThreadHelper.RunInSTAThread
 * callback. The first pass parses every wage type of every list into a Lohnzeile. Each Lohnzeile
 * carries the period, firm number, personnel number, wage-type number and one value picked by the
 * unit id. The second pass skips rows that sum to zero. For each remaining row it opens an Addison
 * payroll entry for the firm, creates a movement, copies the set values and closes the entry.
 * ImportZaehler counts the rows written, and any exception only turns the returned flag false.
 */
using AddisonLohn;
using Ralvitix.AddisonToKK.Logik;
using Ralvitix.AddisonToKK.Models.Import;
using Ralvitix.AddisonToKK.Models.Import.Lohn;
using System;
using System.Collections.Generic;

namespace Ralvitix.AddisonToKK
{
    public class Lohn : AddisonBaseConnect
    {
        public Lohn(string addisonUser, string addisonPasswort) : base(addisonUser, addisonPasswort)
        {
        }

        [STAThread]
        public bool ImportLohnListe(List<Models.Import.Lohn.Liste> liste)
        {
            // An empty list returns false without touching Addison or ImportZaehler. A null list
            // throws here, outside the try block.
            if (liste.Count == 0)
                return false;

            bool erfolgreich = true;

            ThreadHelper.RunInSTAThread(() => 
            {
                try
                {
                    // All parsing happens in this first pass. A non-numeric Konto or Wert
                    // therefore throws before any Addison call, and the result is false with
                    // nothing written.
                    List<Lohnzeile> importList = new List<Lohnzeile>();

                    foreach (Liste l in liste)
                    {
                        if (l.Lohnarten.Count == 0)
                            continue;

                        foreach (Art art in l.Lohnarten)
                        {
                            Lohnzeile zeile = new Lohnzeile()
                            {
                                Abrechnungszeitraum = l.AbrechnungsZeitraum,
                                Firmennummer = l.MandantNummer,
                                Lohnart = uint.Parse(art.Konto),
                                Personalnummer = l.Nummer
                            };

                            // Unit ids: 1 is days, 2 is hours, 3 is rate, 4 is percent and 5 is
                            // amount. Any other id leaves every value field unset. Such a row is
                            // then skipped in the second pass unless Kostenstelle or Kostentraeger
                            // are non-zero.
                            switch (art.EinheitId)
                            {
                                case 1:
                                    zeile.AnzahlTage = double.Parse(art.Wert);
                                    break;

                                case 2:
                                    zeile.AnzahlStunden = double.Parse(art.Wert);
                                    break;

                                case 3:
                                    zeile.Lohnsatz = decimal.Parse(art.Wert);
                                    break;

                                case 4:
                                    zeile.Prozentsatz = double.Parse(art.Wert);
                                    break;

                                case 5:
                                    zeile.Betrag = double.Parse(art.Wert);
                                    break;

                                default:
                                    break;
                            }

                            importList.Add(zeile);
                        }
                    }

                    // Lohnzeilen in Addison erzeugen
                    if (importList.Count > 0)
                    {
                        // Reset before the second pass, so after a mid-way exception it holds the
                        // number of rows already written.
                        ImportZaehler = 0;

                        foreach (Lohnzeile zeile in importList)
                        {
                            // The rows are skipped when the values cancel out. For example, Betrag
                            // -5 and AnzahlStunden 5 sum to 0. Lohnsatz is not part of the sum, so
                            // a unit-3 row alone is skipped.
                            if (zeile.Betrag + zeile.Kostenstelle + zeile.Kostentraeger + zeile.AnzahlStunden + zeile.AnzahlTage + zeile.Prozentsatz == 0)
                                continue;

                            AddisonLohn.Lohn einLohn = new AddisonLohn.Lohn();
                            einLohn.AttachMandantenNr((int)zeile.Firmennummer);

                            LohnErfassung lohnErfassung = new LohnErfassung();
                            lohnErfassung.OpenLohn(einLohn);

                            // The round trip through the current culture's short date format drops
                            // the time of day from the period.
                            Lohnbewegung lohnbewegung = lohnErfassung.CreateByNr(DateTime.Parse(zeile.Abrechnungszeitraum.ToShortDateString()), zeile.Personalnummer, zeile.Lohnart);

                            #region Betrag

                            // Only positive amounts, hours, days and percentages are assigned. A
                            // negative Betrag passes the zero check but leaves the movement's
                            // amount unset. Cost centre and cost unit only need to be non-zero.
                            if (zeile.Betrag > 0)
                                lohnbewegung.Betrag = zeile.Betrag;

                            if (zeile.Kostenstelle != 0)
                                lohnbewegung.Kostenstelle = zeile.Kostenstelle;

                            if (zeile.Kostentraeger != 0)
                                lohnbewegung.Kostentraeger = zeile.Kostentraeger;

                            if (zeile.AnzahlStunden > 0)
                                lohnbewegung.Stunden = zeile.AnzahlStunden;

                            if (zeile.AnzahlTage > 0)
                                lohnbewegung.Tage = zeile.AnzahlTage;

                            if (zeile.Prozentsatz > 0)
                                lohnbewegung.Prozentsatz = zeile.Prozentsatz;

                            #endregion Betrag

                            ImportZaehler++;

                            // Each row opens and closes its own Lohn and LohnErfassung pair, so
                            // there is no shared session between rows.
                            lohnErfassung.Close(0);
                            lohnErfassung = null;

                            einLohn = null;
                        }
                    }
                }
                catch (Exception)
                {
                    erfolgreich = false;
                }
                finally
                {
                }
            });

            return erfolgreich;
        }
    }
}
