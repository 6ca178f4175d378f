/*
 * Loads the client master data (Mandanten) from Addison into Daten.Stammdaten and answers queries
 * about individual clients. All reads go through _addisonConnection, and each public method runs
 * its work in a delegate passed to Tools.ThreadHelfer.RunInSTAThread. The constructor loads the
 * data right away. For active clients, GetStammdaten also reads contact persons through
 * MapAnsprechpartner and fiscal years through InnerGetWirtschaftsjahre. The two filter methods
 * share one routine and differ only in which project accessor they call on a client object.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Schnittstellen;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralvitix.LogikCS.KlientSoftware.Addison
{
    /// <summary>
    /// Stammdaten Addison
    /// </summary>
    public class Stammdaten : Connect, IStammdaten
    {
        /// <summary>
        /// Stammdaten Addison
        /// </summary>
        public Stammdaten(Container daten) : base(daten)
        {
            // The base constructor runs before this body, so _addisonConnection is set up from
            // Connect before the load starts, and a new instance already has Daten.Stammdaten
            // populated.
            GetStammdaten();
        }

        /// <summary>
        /// Behält nur Mandanten, die in Addison Fibu verwaltet werden. Mandant ohne Projektobjekt oder mit m_Projekt == NULL
        /// werden ausgeschlossen. Nicht existierende oder ungültige Nummern werden ebenfalls ausgeschlossen.
        /// </summary>
        /// <param name="kundenNummern">Kundennummern (Mandantennummern) zum Prüfen</param>
        /// <returns>Liste mit Mandanten, die zu Fibu gehören</returns>
        public List<string> FiltereMandantenMitFibu(List<string> kundenNummern) =>
            FiltereMandantenMitProjekt(kundenNummern, "Fibu", m => m.GetFibuProject());

        /// <summary>
        /// Behält nur Mandanten, die in Addison Lohn verwaltet werden. Mandant ohne Projektobjekt oder mit m_Projekt == NULL
        /// werden ausgeschlossen. Nicht existierende oder ungültige Nummern werden ebenfalls ausgeschlossen.
        /// </summary>
        /// <param name="kundenNummern">Kundennummern (Mandantennummern) zum Prüfen</param>
        /// <returns>Liste mit Mandanten, die zu Lohn gehören</returns>
        public List<string> FiltereMandantenMitLohn(List<string> kundenNummern) =>
            FiltereMandantenMitProjekt(kundenNummern, "Lohn", m => m.GetLohnProject());

        /// <summary>
        /// Checks each entry on its own, so the result keeps input order and repeats duplicates.
        /// getProjekt picks the project to test, and projektName is used only in the log line.
        /// </summary>
        private List<string> FiltereMandantenMitProjekt(List<string> kundenNummern, string projektName, Func<dynamic, dynamic> getProjekt)
        {
            var ret = new List<string>();
            // Null or empty input returns an empty list without entering the STA thread or writing
            // a log entry.
            if (kundenNummern == null || kundenNummern.Count == 0)
                return ret;

            // ret is filled inside the delegate and returned after RunInSTAThread comes back.
            Tools.ThreadHelfer.RunInSTAThread(() =>
            {
                dynamic mandanten = _addisonConnection.GetMandanten;
                var mitProjekt = 0;
                var ohneProjekt = 0;
                var ungueltig = 0;

                foreach (var kundenNr in kundenNummern)
                {
                    try
                    {
                        // Entries that are not integers, such as "A12" or "", count as invalid and
                        // are never looked up.
                        if (!int.TryParse(kundenNr, out var intMandantenNr))
                        {
                            ungueltig++;
                            continue;
                        }

                        dynamic mandant = _addisonConnection.GetMandant[intMandantenNr];
                        if (mandant == null)
                        {
                            ungueltig++;
                            continue;
                        }

                        // The client exists, but the chosen project accessor returned null, so it
                        // counts as having no project.
                        dynamic projekt = getProjekt(mandant);
                        if (projekt == null)
                        {
                            ohneProjekt++;
                            continue;
                        }

                        // Adds the original string, not the parsed number, so "007" comes back as
                        // "007".
                        ret.Add(kundenNr);
                        mitProjekt++;
                    }
                    catch
                    {
                        // Any exception while reading one client counts it as invalid and moves on
                        // to the next entry.
                        ungueltig++;
                    }
                }

                // Each entry increments exactly one counter, so the three counts add up to the
                // request count. For example, 5 requested might give 3 with, 1 without and 1
                // unknown.
                InnerLogToFile($"FiltereMandantenMit{projektName}: {kundenNummern.Count} angefragt, {mitProjekt} mit {projektName}, {ohneProjekt} ohne {projektName}, {ungueltig} unbekannt/Fehler.", FehlerArten.Information);
            });

            return ret;
        }

        /// <summary>
        /// Holt den kurzen Namen eines Mandanten.
        /// </summary>
        public string GetMandantKurzname(int mandantenNr)
        {
            // Stays empty when the client number is not found.
            string result = string.Empty;
            Tools.ThreadHelfer.RunInSTAThread(() =>
            {
                dynamic mandanten = _addisonConnection.GetMandanten;
                dynamic mandant = _addisonConnection.GetMandant[mandantenNr];
                if (mandant == null) return;

                // Falls back to m_Name when the short name is null or empty. The result is never
                // null.
                result = mandant.m_Kurzname?.ToString();

                if (string.IsNullOrEmpty(result))
                {
                    result = mandant.m_Name?.ToString() ?? string.Empty;
                }
            });
            return result;
        }

        /// <summary>
        /// Ermittelt alle Stammdaten aus Addison
        /// </summary>
        public void GetStammdaten()
        {
            // Only appends to Daten.Stammdaten and never clears it, so each call adds the clients
            // again.
            Tools.ThreadHelfer.RunInSTAThread(() =>
            {
                dynamic mandanten = _addisonConnection.GetMandanten;

                if (mandanten == null)
                {
                    InnerLogToFile("Objekt Mandanten is NULL", FehlerArten.Warning);
                }
                else
                {
                    // mandanten is dynamic, so Count() is called on the Addison object itself and
                    // not through LINQ.
                    if (mandanten.Count() == 0)
                    {
                        InnerLogToFile("Es konnten keine Mandanten ermittelt werden", FehlerArten.Warning);
                    }
                    else
                    {
                        var c = 0;
                        try
                        {
                            foreach (dynamic mandant in mandanten)
                            {
                                try
                                {
                                // A client is treated as active only when m_IsAktiv renders as the
                                // string "1".
                                bool istAktiv = mandant.m_IsAktiv?.ToString() == "1";

                                Mandant addMandant = new Mandant()
                                {
                                    KurzName = mandant.m_Kurzname,
                                    KurzBezeichnung = mandant.m_KurzBezeichnung?.ToString() ?? string.Empty,
                                    Name = mandant.m_Name,
                                    Name2 = mandant.m_Name2,
                                    KundenNummer = mandant.m_MandantenNr,
                                    Steuernummer = mandant.m_Steuernummer,
                                    IstAktiv = istAktiv,
                                    Unternehmensgegenstand = mandant.m_Unternehmensgegenstand,
                                    Wirtschaftsjahre = (istAktiv) ? InnerGetWirtschaftsjahre(mandant) : new List<Wirtschaftsjahr>(),
                                    Branche = string.Empty,
                                    UmsatzSteuerId = string.Empty
                                };

                                // Inactive clients are stored with only the initializer fields and
                                // no fiscal years. They skip the short-name fallback, the mail
                                // address and the contact persons.
                                if (!istAktiv)
                                {
                                    Daten.Stammdaten.Add(addMandant);
                                    c++;
                                    continue;
                                }

                                // Active clients without a short name get their name as KurzName.
                                if (string.IsNullOrEmpty(addMandant.KurzName))
                                    addMandant.KurzName = addMandant.Name;

                                // E-Mail-Addresse
                                if ((dynamic)mandant.m_pFirmenMandant != null)
                                {
                                    // A missing or whitespace-only address is stored as an empty
                                    // string.
                                    string val = ((dynamic)mandant.m_pFirmenMandant).m_Email?.ToString() ?? string.Empty;
                                    addMandant.Mail = !string.IsNullOrWhiteSpace(val) ? val : string.Empty;
                                }

                                // Ansprechpartner
                                try
                                {
                                    // This inner try lets a failure while reading contact persons
                                    // log only a warning. The client is still added with whatever
                                    // contacts were mapped before the failure.
                                    var fb = mandant.m_pAnsprPartnerFachbereich;
                                    if (fb != null)
                                    {
                                        // Each property read is passed as a lambda, so an
                                        // exception in one read is caught inside
                                        // MapAnsprechpartner and leaves only that contact null.
                                        addMandant.AnsprechpartnerHaupt = MapAnsprechpartner(() => ((dynamic)fb).m_pHauptAnsprechPartner);
                                        addMandant.AnsprechpartnerFibu = MapAnsprechpartner(() => ((dynamic)fb).m_pFibuAnsprechPartner);
                                        addMandant.AnsprechpartnerLohn = MapAnsprechpartner(() => ((dynamic)fb).m_pLohnAnsprechPartner);
                                        addMandant.AnsprechpartnerBilanz = MapAnsprechpartner(() => ((dynamic)fb).m_pBilanzAnsprechPartner);
                                        addMandant.AnsprechpartnerBST = MapAnsprechpartner(() => ((dynamic)fb).m_pBSTAnsprechPartner);
                                        addMandant.AnsprechpartnerPrivSt = MapAnsprechpartner(() => ((dynamic)fb).m_pPrivStAnsprechPartner);
                                        addMandant.AnsprechpartnerSTB = MapAnsprechpartner(() => ((dynamic)fb).m_pSTBAnsprechPartner);
                                        addMandant.AnsprechpartnerSonstige = MapAnsprechpartner(() => ((dynamic)fb).m_pSonstigeAnsprechPartner);
                                    }
                                }
                                catch (Exception exAp)
                                {
                                    LogException($"Fehler beim Lesen der Ansprechpartner fuer Mandant {addMandant.KundenNummer}", exAp, FehlerArten.Warning);
                                }

                                addMandant.UmsatzSteuerId = string.Empty;
                                Daten.Stammdaten.Add(addMandant);
                                c++;
                                }
                                catch (Exception exMandant)
                                {
                                    // A failure on one client skips that client and continues with
                                    // the next one.
                                    LogException("Fehler beim Verarbeiten eines Mandanten", exMandant, FehlerArten.Error);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Catches failures of the enumeration itself. Clients added before the
                            // failure stay in Daten.Stammdaten.
                            LogException("Fehler beim Verarbeiten der Mandanten", ex, FehlerArten.Error);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Returns null when the accessor throws, yields null, or both names are empty after
        /// trimming. For example, " Anna " and null give Vorname "Anna" and Nachname "".
        /// </summary>
        private MandantAnsprechpartner MapAnsprechpartner(Func<object> getAp)
        {
            try
            {
                dynamic ap = getAp();
                if (ap == null)
                    return null;
                string vorname = ap.m_Vorname?.ToString()?.Trim() ?? string.Empty;
                string nachname = ap.m_Name?.ToString()?.Trim() ?? string.Empty;
                if (string.IsNullOrEmpty(vorname) && string.IsNullOrEmpty(nachname))
                    return null;
                return new MandantAnsprechpartner { Vorname = vorname, Nachname = nachname };
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Collects the client's fiscal years, newest first, by walking backwards from the last
        /// one. A client without a Fibu project gets an empty list.
        /// </summary>
        private List<Wirtschaftsjahr> InnerGetWirtschaftsjahre(dynamic mandant)
        {
            var ret = new List<Wirtschaftsjahr>();
            dynamic fibuProjekt = mandant.GetFibuProject();
            if (fibuProjekt != null)
            {
                // Uses a separate project instance attached to this client number to query the
                // fiscal years.
                dynamic Projekt = _afibuInterOp.CreateInstance("afibu.AddFibuProjectImpClass");
                Projekt.AttachMandantenNr(mandant.m_MandantenNr);
                dynamic FibuWirtschaftsJahrAktuell = Projekt.GetLastWJ();

                while (FibuWirtschaftsJahrAktuell != null)
                {
                    // Stops as soon as the search returns a year whose start date is already
                    // collected, so the loop ends even if the search keeps returning the same
                    // year. Because duplicates are never added, SingleOrDefault finds at most one
                    // match.
                    if (ret.SingleOrDefault(x => x.Beginn == FibuWirtschaftsJahrAktuell.m_Beginn) != null)
                    {
                        FibuWirtschaftsJahrAktuell = null;
                    }
                    else
                    {
                        // Beginn is set to 00:00:00 and Ende to 23:59:59, so the stored range
                        // covers both boundary days in full.
                        ret.Add(new Wirtschaftsjahr
                        {
                            Beginn = new DateTime(FibuWirtschaftsJahrAktuell.m_Beginn.Year, FibuWirtschaftsJahrAktuell.m_Beginn.Month, FibuWirtschaftsJahrAktuell.m_Beginn.Day, 0, 0, 0),
                            Ende = new DateTime(FibuWirtschaftsJahrAktuell.m_Ende.Year, FibuWirtschaftsJahrAktuell.m_Ende.Month, FibuWirtschaftsJahrAktuell.m_Ende.Day, 23, 59, 59),
                            Kontenrahmen = FibuWirtschaftsJahrAktuell.m_Kontenrahmen
                        });

                        // Searches by the day before the current year's start. For a year that
                        // begins in January of year Y, that day falls in month 12 of Y-1, so
                        // SearchFibuWJ finds the preceding year. The loop also ends when the
                        // search returns null.
                        DateTime nextSearchDate = FibuWirtschaftsJahrAktuell.m_Beginn.AddDays(-1);
                        FibuWirtschaftsJahrAktuell = Projekt.SearchFibuWJ(nextSearchDate.Month, nextSearchDate.Year);
                    }
                }
            }
            return ret;
        }
    }
}
