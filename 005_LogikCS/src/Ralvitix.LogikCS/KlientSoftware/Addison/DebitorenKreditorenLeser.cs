/*
 * Reads debtor and creditor accounts for each client number from the accounting system through
 * late-bound objects, and appends them as DTOs to the shared container's DebitorenKreditoren list.
 * LeseDebitorenKreditoren walks KundenNummern inside an STA thread. For each client it resolves
 * the last fiscal year, then reads debtor accounts (type 1) followed by creditor accounts (type
 * 2), mapping each through InnerMapKonto. Failures are logged per client or per field, and reading
 * goes on, so one bad client or property does not stop the run. In debug mode reading stops early
 * once the list reaches 10 or 20 entries.
 */
using System;
using System.Linq;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.LogikCS.Tools;

namespace Ralvitix.LogikCS.KlientSoftware.Addison
{
    /// <summary>
    /// Liest Debitoren und Kreditoren aus Addison aus, und zwar die Haupt-Stammdaten (Bezeichnung, Zahlungsbedingungen,
    /// Bankverbindungen, E-Mails, Adresse, Saldo, Warenumsatz, Kreditlimit, Sperren ...). Je Mandant werden die Debitoren-
    /// und Kreditorenkonten des letzten Wirtschaftsjahres gelesen. Das Ergebnis wird im Container abgelegt.
    /// </summary>
    public class DebitorenKreditorenLeser : Connect
    {
        /// <summary>
        /// Hands the container to the base class, whose state the methods below read and fill as
        /// Daten.
        /// </summary>
        public DebitorenKreditorenLeser(Ralvitix.ModelsCS.GlobalRalvitixApi.Addison.Container daten) : base(daten)
        {
        }

        public void LeseDebitorenKreditoren()
        {
            // A null list and an empty list are treated alike: nothing is read and no thread is
            // started.
            if (Daten.KundenNummern == null || Daten.KundenNummern.Count == 0) return;

            // Every accounting-system call happens inside this delegate, which ThreadHelfer runs
            // on an STA thread.
            ThreadHelfer.RunInSTAThread(delegate
            {
                foreach (string kundenNummer in Daten.KundenNummern)
                {
                    // Counts taken before reading let the summary log report only this client's
                    // additions, even if the list already holds entries; for example, 40 debtors
                    // before and 55 after logs 15.
                    int vorh_deb = (from x in Daten.DebitorenKreditoren where x.KontoArt == 1 select x).Count();
                    int vorh_kre = (from x in Daten.DebitorenKreditoren where x.KontoArt == 2 select x).Count();

                    try
                    {
                        // A non-numeric client number throws here; the outer catch logs it and the
                        // loop moves on to the next client.
                        int nummer = int.Parse(kundenNummer);
                        dynamic mandanten = ((dynamic)_addisonConnection).GetMandanten;
                        dynamic mandant = ((dynamic)_addisonConnection).GetMandant[nummer];
                        // Each of the three missing-data checks logs an error and continues with
                        // the next client rather than ending the loop.
                        if (mandant == null)
                        {
                            InnerLogToFile("Mandant " + kundenNummer + " konnte nicht ermittelt werden", FehlerArten.Fehler);
                            continue;
                        }

                        if (mandant.GetFibuProject() == null)
                        {
                            InnerLogToFile("Mandant " + kundenNummer + " hat kein FibuProject", FehlerArten.Fehler);
                            continue;
                        }

                        // A fresh project object is attached to the client number before GetLastWJ
                        // is called, so the fiscal year belongs to this client.
                        dynamic fibuProject = _afibuInterOp.CreateInstance("afibu.AddFibuProjectImpClass");
                        fibuProject.AttachMandantenNr(nummer);
                        dynamic wirtschaftsJahr = fibuProject.GetLastWJ();

                        if (wirtschaftsJahr == null)
                        {
                            InnerLogToFile("Mandant " + kundenNummer + " hat kein Wirtschaftsjahr", FehlerArten.Fehler);
                            continue;
                        }

                        // Debitorenkonten des WJ
                        bool abbruch = false;
                        try
                        {
                            // Cursor-style walk: GetFirst, then GetNext until it yields null. An
                            // exception ends this client's debtors, but accounts already added
                            // stay in the list.
                            dynamic konto = wirtschaftsJahr.m_Debitorkonten.GetFirst;
                            while (konto != null)
                            {
                                Daten.DebitorenKreditoren.Add(InnerMapKonto(konto, kundenNummer, 1));

                                // The debug limit counts the whole list, not just this client's
                                // accounts. If earlier clients already left 10 entries, the first
                                // debtor added here triggers the stop.
                                if (Daten.Anwender.Debug && Daten.DebitorenKreditoren.Count >= 10) { abbruch = true; break; }
                                konto = wirtschaftsJahr.m_Debitorkonten.GetNext;
                            }
                        }
                        catch (Exception x)
                        {
                            LogException("Fehler beim Lesen der Debitoren fuer Mandant " + kundenNummer, x, FehlerArten.Fehler);
                        }

                        // A debtor stop skips this client's creditors and its summary log, and
                        // leaves the client loop entirely.
                        if (abbruch) break;

                        // Kreditorenkonten des WJ
                        try
                        {
                            dynamic konto = wirtschaftsJahr.m_Kreditorkonten.GetFirst;
                            while (konto != null)
                            {
                                Daten.DebitorenKreditoren.Add(InnerMapKonto(konto, kundenNummer, 2));

                                // The threshold of 20 includes the debtors already counted, so in
                                // debug mode at most about ten creditors follow.
                                if (Daten.Anwender.Debug && Daten.DebitorenKreditoren.Count >= 20) { abbruch = true; break; }
                                konto = wirtschaftsJahr.m_Kreditorkonten.GetNext;
                            }
                        }
                        catch (Exception x)
                        {
                            LogException("Fehler beim Lesen der Kreditoren fuer Mandant " + kundenNummer, x, FehlerArten.Fehler);
                        }

                        int nachDeb = (from x in Daten.DebitorenKreditoren where x.KontoArt == 1 select x).Count();
                        int nachKre = (from x in Daten.DebitorenKreditoren where x.KontoArt == 2 select x).Count();
                        // The fiscal-year label is read through SafeStr, so a missing name logs as
                        // an empty string instead of throwing.
                        InnerLogToFile(string.Format("Mandant {0}: {1} Debitoren, {2} Kreditoren aus Addison gelesen (WJ={3}).",
                            kundenNummer, nachDeb - vorh_deb, nachKre - vorh_kre,
                            SafeStr(() => wirtschaftsJahr.m_Bezeichnung)), FehlerArten.Info);

                        // After a creditor stop, the summary is still logged, and then no further
                        // clients are processed.
                        if (abbruch) break;
                    }
                    catch (Exception x)
                    {
                        // Catches the parse error and any failing client or fiscal-year lookup, so
                        // the remaining clients are still read.
                        LogException("Fehler beim Verarbeiten von Mandant " + kundenNummer, x, FehlerArten.Fehler);
                    }
                }
            });
        }

        /// <summary>
        /// Mappt ein Addison-Debitor- oder Kreditorkonto-Objekt (Late-Binding) an unseren DTO.
        /// Alle Property-Zugriffe einzeln sicher (try/catch -> Standardwert), weil Pflichtfelder fehlen koennen.
        /// </summary>
        private Ralvitix.ModelsCS.GlobalRalvitixApi.Addison.DebitorKreditor InnerMapKonto(dynamic konto, string kundenNummer, int kontoArt)
        {
            // Company identity comes from the current user's firm, not from the account. The
            // string fields use SafeStr, so failed reads give empty strings rather than nulls.
            DebitorKreditor dk = new DebitorKreditor()
            {
                FirmenId = Daten.Anwender.Firma.Id,
                FirmenNr = Daten.Anwender.Firma.FirmenNummer,
                KundenNummer = kundenNummer,
                KontoNummer = SafeStr(() => konto.m_KontoNr),
                KontoArt = kontoArt,
                Bezeichnung = SafeStr(() => konto.m_Name),
                KurzBezeichnung = SafeStr(() => konto.m_Kurzbezeichnung),
            };

            // Takes the balance from element 14 of m_Saldo; if the read or the decimal conversion
            // throws, Saldo stays null.
            try { dk.Saldo = (decimal)konto.m_Saldo[14]; } catch { dk.Saldo = null; }

            // Personendaten inkl. Bankverbindung
            try
            {
                // If pers is null, the address, bank and payment fields stay unset. Because each
                // field goes through SafeStr, this catch only sees failures reading pers itself;
                // it logs them at Info level and the account is still returned.
                dynamic pers = konto.m_pPersonenKontoData;
                if (pers != null)
                {
                    dk.Ansprechpartner = SafeStr(() => pers.m_Ansprechpartner);
                    dk.Strasse = SafeStr(() => pers.m_Strasse);
                    dk.PLZ = SafeStr(() => pers.m_PLZ);
                    dk.Ort = SafeStr(() => pers.m_Ort);
                    dk.Telefon1 = SafeStr(() => pers.m_Telefon);
                    dk.Mobil = SafeStr(() => pers.m_Autotelefon);
                    dk.Telefax = SafeStr(() => pers.m_Fax);
                    dk.Email = SafeStr(() => pers.m_Email);
                    dk.WebAdresse = SafeStr(() => pers.m_Webadresse);
                    dk.UstId = SafeStr(() => pers.m_USTID);
                    dk.Steuernummer = SafeStr(() => pers.m_Steuernummer);
                    dk.IBAN1 = SafeStr(() => pers.m_IBAN);
                    dk.BIC1 = SafeStr(() => pers.m_SWIFT);
                    dk.Bankname1 = SafeStr(() => pers.m_Bankname);
                    // The short name from the person data is used only as a fallback;
                    // IsNullOrEmpty also covers the empty string SafeStr returns on failure.
                    if (string.IsNullOrEmpty(dk.KurzBezeichnung)) dk.KurzBezeichnung = SafeStr(() => pers.m_Kurzbezeichnung);
                    dk.Zahlungsart = SafeStr(() => pers.m_Zahlungsart);
                    dk.Zahlungskondition = SafeStr(() => pers.m_Zahlungskondition);
                    dk.Steuerschluessel = SafeStr(() => pers.m_Steuerschluessel);
                    dk.SepaMandatBasis = SafeStr(() => pers.m_SEPAMandatReferenz_Basislastschrift);
                    dk.SepaMandatFirma = SafeStr(() => pers.m_SEPAMandatReferenz_Firmenlastschrift);
                    dk.FreiesFeld1 = SafeStr(() => pers.m_FreiesFeld1);
                    dk.FreiesFeld2 = SafeStr(() => pers.m_FreiesFeld2);
                    dk.FreiesFeld3 = SafeStr(() => pers.m_FreiesFeld3);
                    dk.FreiesFeld4 = SafeStr(() => pers.m_FreiesFeld4);
                    dk.FreiesFeld5 = SafeStr(() => pers.m_FreiesFeld5);
                    dk.PersonenKundennummer = SafeStr(() => pers.m_Kundennummer);
                    dk.Sortierschluessel = SafeStr(() => pers.m_Sortierschluessel);
                }
            }
            catch (Exception x)
            {
                InnerLogToFile("PersKontoData fuer Konto " + dk.KontoNummer + " (Mandant " + kundenNummer + ") nicht lesbar: " + x.Message, FehlerArten.Info);
            }

            // Konto-Stammdaten
            try { dk.Kreditlimit = (decimal?)konto.m_Kreditlimit; } catch { dk.Kreditlimit = null; }
            try { dk.KreditlimitVersichert = (decimal?)konto.m_KreditlimitVersichert; } catch { dk.KreditlimitVersichert = null; }
            try { dk.WarenUmsatz = (decimal?)konto.m_WarenUmsatz; } catch { dk.WarenUmsatz = null; }
            // Any non-zero value counts as locked (1 gives true). A value outside 0 to 255 makes
            // Convert.ToByte throw, which yields false.
            try { dk.Gesperrt = Convert.ToByte(konto.m_Gesperrt) != 0; } catch { dk.Gesperrt = false; }
            dk.Hinweis = SafeStr(() => konto.m_Hinweis);
            dk.FreiesFeld = SafeStr(() => konto.m_FreiesFeld);
            // A read or bool cast that throws leaves the account marked as having no open-item
            // management.
            try { dk.HatOpVerwaltung = (bool)konto.HasOPVerwaltung; } catch { dk.HatOpVerwaltung = false; }
            try { dk.SteuerSL = (int?)konto.m_SteuerSL; } catch { dk.SteuerSL = null; }
            dk.AzvDaten = SafeStr(() => konto.m_AZVDaten);

            return dk;
        }

        /// <summary>
        /// Liefert einen String oder leer, falls der Zugriff wirft.
        /// </summary>
        private static string SafeStr(Func<object> getter)
        {
            // A null value and any exception, whether from the getter or from ToString, give an
            // empty string; a number such as 1234 gives "1234".
            try { dynamic wert = getter(); return wert?.ToString() ?? string.Empty; }
            catch { return string.Empty; }
        }
    }
}
