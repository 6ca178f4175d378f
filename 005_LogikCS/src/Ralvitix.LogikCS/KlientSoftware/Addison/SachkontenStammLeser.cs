/*
 * Reads the posted general-ledger accounts of every client number in Daten.KundenNummern from
 * Addison and appends them to Daten.SachkontenStamm. LeseSachkontenStamm runs the whole pass
 * inside one delegate given to ThreadHelfer.RunInSTAThread. For each client it resolves the
 * client, opens its last fiscal year and walks that year's accounts. IstBebucht filters each
 * account, and InnerMapSachkonto turns the ones that pass into a SachkontoStamm, with SafeStr
 * guarding every field read. Errors are caught and logged per client, so one failing client does
 * not stop the others.
 */
using System;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.LogikCS.Tools;

namespace Ralvitix.LogikCS.KlientSoftware.Addison
{
    /// <summary>
    /// Liest den Sachkontenstamm (bebuchte Konten) aus einer
    /// Addison-Installation über die Afibu-Schnittstelle.
    /// 
    /// Für jede KundenNummer wird der jeweilige Mandant über GetMandant
    /// angesprochen, das letzte Wirtschaftsjahr ermittelt und anschließend
    /// alle Sachkonten über Sachkonto.GetFirst / GetNext eingelesen. Pro Konto
    /// werden Nummer, Name und Kurzbezeichnung übernommen; Konten ohne
    /// Salden werden übersprungen.
    /// </summary>
    public class SachkontenStammLeser : Connect
    {
        public SachkontenStammLeser(Container daten) : base(daten)
        {
        }

        /// <summary>
        /// Results accumulate in the shared list and nothing is cleared first, so repeated calls
        /// append the same accounts again.
        /// </summary>
        public void LeseSachkontenStamm()
        {
            // A null or empty list of client numbers returns before any thread is started.
            if (Daten.KundenNummern == null || Daten.KundenNummern.Count == 0) return;

            // All Addison calls below happen inside this delegate.
            ThreadHelfer.RunInSTAThread(() =>
            {
                foreach (string kundenNummer in Daten.KundenNummern)
                {
                    // Remembers the list size before this client so that the per-client count can
                    // later be taken as a difference.
                    int anfangsAnzahl = Daten.SachkontenStamm.Count;

                    try
                    {
                        // A non-numeric client number throws here and is caught by the outer
                        // handler, which logs it and moves on to the next number.
                        int mandantenNr = int.Parse(kundenNummer);

                        dynamic dynMandanten = _addisonConnection.GetMandanten;
                        dynamic dynMandant = _addisonConnection.GetMandant[mandantenNr];

                        if (dynMandant == null)
                        {
                            InnerLogToFile("Mandant " + kundenNummer + " konnte nicht ermittelt werden", FehlerArten.Warnung);
                            continue;
                        }

                        dynamic dynMandFibuPro = dynMandant.GetFibuProject();

                        if (dynMandFibuPro == null)
                        {
                            InnerLogToFile("Mandant " + kundenNummer + " hat kein FibuProject", FehlerArten.Warnung);
                            continue;
                        }

                        dynamic dynFibuProject = _afibuInterOp.CreateInstance("afibu.AddFibuProjectImpClass");

                        // Mandant zuordnen und Wirtschaftsjahr ermitteln
                        dynFibuProject.AttachMandantenNr(mandantenNr);

                        // Accounts are read only from the fiscal year returned here; a null result
                        // skips the client with a warning.
                        dynamic dynWJ = dynFibuProject.GetLastWJ();

                        if (dynWJ == null)
                        {
                            InnerLogToFile("Mandant " + kundenNummer + " hat kein Wirtschaftsjahr", FehlerArten.Warnung);
                            continue;
                        }

                        // Sachkonten über GetFirst / GetNext iterieren
                        int uebersprungen = 0;
                        // This inner handler ends the walk for the current client on the first
                        // error. It keeps the accounts already added and still lets the summary
                        // line be written.
                        try
                        {
                            dynamic konto = dynWJ.m_Sachkonten.GetFirst;
                            while (konto != null)
                            {
                                if (IstBebucht(konto))
                                {
                                    Daten.SachkontenStamm.Add(InnerMapSachkonto(konto, kundenNummer));
                                }
                                else
                                {
                                    uebersprungen++;
                                }

                                // In debug mode the loop stops once the whole list holds 50
                                // entries, counting earlier clients too. If earlier clients
                                // already filled it, a later client handles at most one account.
                                if (Daten.Anwender.Debug && Daten.SachkontenStamm.Count >= 50) break;

                                // A null result from GetNext ends the loop.
                                konto = dynWJ.m_Sachkonten.GetNext;
                            }
                        }
                        catch (Exception e)
                        {
                            LogException("Fehler beim Lesen der Sachkonten für Mandant " + kundenNummer, e, FehlerArten.Warnung);
                        }

                        // For example, 30 entries before this client and 42 after give 12 accounts
                        // read.
                        int gelesen = Daten.SachkontenStamm.Count - anfangsAnzahl;
                        InnerLogToFile(string.Format("Mandant {0}: {1} bebuchte Sachkonten gelesen, {2} leer übersprungen.", kundenNummer, gelesen, uebersprungen), FehlerArten.Information);
                    }
                    catch (Exception e)
                    {
                        // Catches failures from parsing, client lookup and project creation, so
                        // the foreach continues with the next client.
                        LogException("Fehler beim Verarbeiten von Mandant " + kundenNummer, e, FehlerArten.Warnung);
                    }
                }
            });
        }

        /// <summary>
        /// Prüft anhand der Saldeninformationen, ob das Konto bebucht ist
        /// (mindestens einer der Werte Saldo, AB, Soll oder Haben ungleich Null).
        /// </summary>
        private static bool IstBebucht(dynamic konto)
        {
            try
            {
                decimal saldo = 0;
                decimal ab = 0;
                decimal soll = 0;
                decimal haben = 0;
                // Each value is read in its own try, so a missing or non-numeric field counts as
                // zero without hiding the other three. Example: saldo, soll and haben all 0 with
                // ab at 100 still returns true.
                try { saldo = Convert.ToDecimal(konto.m_Saldo[14], System.Globalization.CultureInfo.InvariantCulture); } catch { }
                try { ab = Convert.ToDecimal(konto.m_AB[0], System.Globalization.CultureInfo.InvariantCulture); } catch { }
                try { soll = Convert.ToDecimal(konto.m_SaldoSoll[14], System.Globalization.CultureInfo.InvariantCulture); } catch { }
                try { haben = Convert.ToDecimal(konto.m_SaldoHaben[14], System.Globalization.CultureInfo.InvariantCulture); } catch { }

                return saldo != 0 || ab != 0 || soll != 0 || haben != 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Builds one record per posted account, stamped with the current user's firm data and the
        /// local time of reading. The text fields fall back to empty strings through SafeStr.
        /// </summary>
        private SachkontoStamm InnerMapSachkonto(dynamic konto, string kundenNummer)
        {
            return new SachkontoStamm
            {
                FirmenId = Daten.Anwender.Firma.Id,
                FirmenNr = Daten.Anwender.Firma.FirmenNummer,
                KundenNummer = kundenNummer,
                KontoNummer = SafeStr(() => konto.m_KontoNr),
                Bezeichnung = SafeStr(() => konto.m_Name),
                Kurzbezeichnung = SafeStr(() => konto.m_Kurzbezeichnung),
                LetzteAktualisierung = DateTime.Now
            };
        }

        private static string SafeStr(Func<object> getter)
        {
            try
            {
                object value = getter();
                // A getter that throws also yields an empty string, so a single unreadable field
                // never drops the whole record.
                return Convert.ToString(value) ?? string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
